/*
 * Runs the sound settings panel: it starts sound picks through ChangeValueDemo, labels slot
 * buttons and previews a chosen clip on its own audio source. Sound file paths are saved under
 * AudioSaveFile0 to AudioSaveFile20. Unless isactive is set, enabling the panel silences all other
 * playing sources, and disabling it restarts them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ClickChangeSound : MonoBehaviour {
    /// <summary>
    /// Original clips indexed by sound slot; ResetAudioClip puts them back.
    /// </summary>
    public AudioClip [] audioCliped;
    /// <summary>
    /// Last loaded clip per slot; null means that slot has nothing to preview.
    /// </summary>
    public AudioClip[] audiocollectionchangefile = new AudioClip[21];
    public Image [] ButtonClipsBrowser;
    public Text [] SoundTextCollectionChangeFile;
    public   static ClickChangeSound instance;
    public AudioListener listner;
    public AudioSource ASource;
     float soundtime;
     public bool isactive;
     /// <summary>
     /// Slot now previewing; 150 lies outside slots 0–20 and means none.
     /// </summary>
     private int playingclipnumber=150;
     public List<AudioSource> collectionofaudioSource;
     [Header("Pause button configuare")]
     public GameObject [] pauseButton;
     private string AudiosaveFile="AudioSaveFile";
     void Awake()
     {
         instance=this;
     }
     public void ChangeTheSOund(int soundpart)
     {
         ChangeValueDemo.instance.FindSound(soundpart);
     }
     
     
     public void ChangeButtonColor(int soundnumber,Color color,string soundName,AudioClip newsound)
     {
         ButtonClipsBrowser[soundnumber].color=color;
         print(soundName+"sound file name");
         SoundTextCollectionChangeFile[soundnumber].text=soundName;
         audiocollectionchangefile[soundnumber]=newsound;
     }
     
     /// <summary>
     /// Restores each original clip in audioCliped order, so its indices must follow SetSound's
     /// slot numbers, then deletes saved paths and stops the preview.
     /// </summary>
     public void ResetAudioClip()
     {
         for(int i=0,j=audioCliped.Length;i< j;i++)
         {
             ChangeValueDemo.instance.SetSound(i,audioCliped[i]);
             ChangeButtonColor(i,Color.white,"Not Changed",null);
         }
         SetDefaultAudioSystem();
         ASource.Stop();
         DisablePauseButton();
     }
     /// <summary>
     /// Toggles the preview. Pressing the slot that is playing disables the listener and source;
     /// any other slot plays and shows only its own pause button. For example, 3 then 3 stops, and
     /// 3 then 5 switches to 5.
     /// </summary>
     public void PlaySelection(int clipnumber)
     {
         print(clipnumber.ToString()+"button configuration");
        if(audiocollectionchangefile[clipnumber]==null)
         return;
       
        if(playingclipnumber==clipnumber)
        {
            listner.enabled=false;
            ASource.enabled=false;
            DisablePauseButton();
            playingclipnumber=150;
        }
        else
        {
            listner.enabled=true;
            ASource.enabled=true;
            ASource.clip=audiocollectionchangefile[clipnumber];
            ASource.Play();
            DisablePauseButton();
            pauseButton[clipnumber].SetActive(true);
            playingclipnumber=clipnumber;
        }
        
         
    }
    
     /// <summary>
     /// Re-enables and restarts the sources that OnEnable silenced, skipping entries that are now
     /// null.
     /// </summary>
     public void OnDisable()
     {
         if(isactive) 
         return;
         listner.enabled=false;
         ASource.enabled=false;
         foreach(AudioSource audio in collectionofaudioSource)
         {
             if(audio != null)
             {
                audio.enabled=true;
                 audio.Play();
             }
         }
         collectionofaudioSource.Clear();
     }
     public void OnEnable()
     {
          // The list is cleared before the isactive check so it is never left stale.
          collectionofaudioSource.Clear();
         if(isactive) 
         return;
         // Only sources both enabled and playing are silenced, so the restore touches exactly
         // those.
         AudioSource[] sources = FindObjectsOfType<AudioSource>();
         foreach (AudioSource audio in sources)
         {
             if(audio.enabled)
             {
                 if(audio.isPlaying)
                 {
                     audio.enabled=false;
                     collectionofaudioSource.Add(audio);
                 }
             }
         }
         DisablePauseButton();
    }

    /// <summary>
    /// Starts one load coroutine for each slot that has a saved path.
    /// </summary>
    public void LoadTheAudioSystem()
    {
        // The panel may not have woken yet, and the loads report back through instance.
        instance=this;
        for(int i=0;i<21;i++)
        {
            if(PlayerPrefs.HasKey(AudiosaveFile+i.ToString()))
            {
                string path=PlayerPrefs.GetString(AudiosaveFile+i.ToString());
                print("save data load"+i.ToString()+path);
                ChangeValueDemo.instance.SetTheAudioLoad(path,i);
            }
        }
    }

    public void saveAudiofilesystem (int loadfile,string loadDataFile)
	{
		print("save data"+loadfile.ToString()+"  "+loadDataFile);
        // Empty paths are not stored.
        if(loadDataFile!=string.Empty)
        {
            PlayerPrefs.SetString(AudiosaveFile+loadfile.ToString(),loadDataFile);
        }
	}

    public void SetDefaultAudioSystem()
	{
		for(int i=0;i<21;i++)
		{
			PlayerPrefs.DeleteKey(AudiosaveFile+i.ToString());
		}
	}
        public void PlayButtonShow()
    {

    }
    public void DisablePauseButton()
    {
        for(int i=0,j=pauseButton.Length;i < j;i++)
        {
            pauseButton[i].SetActive(false);
        }
    }
   








}
