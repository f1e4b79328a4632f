/*
 * Loads user-picked image and audio files into the slot game: pictures become reel icon sprites or
 * the background, and sounds replace clips on the sound controller. File pickers and saved-path
 * reloads share the path, setImagenumber and issetbackground fields, which GetImage and
 * UpdateImage then read, so those fields must be set before each load. Images are resized to fit
 * their target, shown through ClickChangeImage and saved by slot number, with 12 meaning the
 * background. The isSetsomething flag asks ClickChangeImage to refresh the slots on close, and the
 * loadThesave preference marks that saved images exist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using SFB;
using B83.Image.BMP;

public class ChangeValueDemo : MonoBehaviour {

	/// <summary>
	/// Set to the last instance to wake; the other panel scripts reach this component through it.
	/// </summary>
	public static ChangeValueDemo instance;
	/// <summary>
	/// Image picker filter for jpg, png and bmp files.
	/// </summary>
	List<ExtensionFilter> extensions;
	/// <summary>
	/// Holds the audio filter (wav, ogg, mp3) used by FindSound.
	/// </summary>
	List<ExtensionFilter> Soundextensions;
	[HideInInspector]
	public bool isSetsomething=false;
	public SpriteRenderer BackGroundImage;
	public ClickChangeImage clickchangeimage;
	/// <summary>
	/// The file being loaded, written by the pickers and LoadImageData and read by GetImage and
	/// UpdateImage.
	/// </summary>
	string path;
	/// <summary>
	/// Reel icon index used by the next load with issetbackground false.
	/// </summary>
	int setImagenumber;
	/// <summary>
	/// True routes the next image to the background and false to reel icon setImagenumber, in both
	/// eStart and LoadBmp.
	/// </summary>
	bool issetbackground;
	bool bitmap;
	public AudioClip audiofiles;
	/// <summary>
	/// Name of the last loaded sound file, shown on its slot button.
	/// </summary>
	string Soundname;
	void Awake()
	{
		instance=this;
		// Clears the saved-images marker on every wake; it returns to 1 when an image load
		// finishes or LoadTheImageData finds a saved key.
		PlayerPrefs.SetInt("loadThesave",0);
	}
	void Start()
	{
		
		extensions = new List<ExtensionFilter>();
		extensions.Add(new ExtensionFilter("*", new string[3] { "jpg", "png", "bmp" }));
		Soundextensions = new List<ExtensionFilter>();
		Soundextensions.Add(new ExtensionFilter("*", new string[3] { "wav","ogg","mp3" }));
	}
	/// <summary>
	/// Scales by drawing the source into a temporary render target and reading the pixels back into
	/// a new texture. Point filtering copies pixels without blending, and the source's filterMode
	/// is changed to Point too. The active target is cleared and the temporary released before
	/// returning.
	/// </summary>
	public static Texture2D Resize(Texture2D source, int newWidth, int newHeight)
	{
		source.filterMode = FilterMode.Point;
		RenderTexture rt = RenderTexture.GetTemporary(newWidth, newHeight);
		rt.filterMode = FilterMode.Point;
		RenderTexture.active = rt;
		Graphics.Blit(source, rt);
		Texture2D nTex = new Texture2D(newWidth, newHeight);
		nTex.ReadPixels(new Rect(0, 0, newWidth, newHeight), 0, 0);
		nTex.Apply();
		RenderTexture.active = null;
		RenderTexture.ReleaseTemporary(rt);
		return nTex;
	}
	
	/// <summary>
	/// Applies a texture read through WWW to the background or to reel icon setImagenumber, then
	/// shows it in the panel, saves its path and sets the saved-images marker.
	/// </summary>
	public void eStart(Texture loadedTexture)
	{
		if(issetbackground)
		{
			// A background must be at least 512 on both sides; 800×400 fails on height and only
			// opens the PixelDefineSection notice.
			if(loadedTexture.width<512  || loadedTexture.height<512)
			{
				ClickChangeImage.instance.PixelDefineSection.SetActive(true);
				return;
			}
			// The new background takes the current background texture's size and pixels-per-unit,
			// so it fills the same area.
			Sprite sprite1 = Sprite.Create (Resize((Texture2D)loadedTexture,BackGroundImage.sprite.texture.width,BackGroundImage.sprite.texture.height), new Rect (0, 0, BackGroundImage.sprite.texture.width, BackGroundImage.sprite.texture.height), new Vector2 (0.5f, 0.5f), BackGroundImage.sprite.pixelsPerUnit);
			BackGroundImage.sprite=sprite1;
			isSetsomething=true;
			ClickChangeImage.instance.ChangeTheBackgroundImage(sprite1);
			ClickChangeImage.instance.SaveTheimagefile(12,path);
			PlayerPrefs.SetInt("loadThesave",1);
		}
		else
		{
			print("Running");
			Mkey.SlotController SC = FindObjectOfType<Mkey.SlotController> ();
			print (SC.slotIcons[0].iconSprite.texture.width.ToString () + " " + SC.slotIcons[0].iconSprite.texture.height.ToString ());
			// Every icon is forced to 400×300, so a 1000×1000 picture is squashed to 4:3.
			Texture2D newTexture = Resize ((Texture2D)loadedTexture, 400, 300);
			// Using icon 0's pixels-per-unit keeps every replaced icon at the same world size.
			Sprite sprite = Sprite.Create (newTexture, new Rect (0, 0, 400, 300), new Vector2 (0.5f, 0.5f), SC.slotIcons [0].iconSprite.pixelsPerUnit);
			SC.slotIcons[setImagenumber].iconSprite = sprite;
			isSetsomething=true;
			ClickChangeImage.instance.SetTheImage(SC.slotIcons[setImagenumber].iconSprite);
			ClickChangeImage.instance.SaveTheimagefile(setImagenumber,path);
			PlayerPrefs.SetInt("loadThesave",1);
		}
		
		
	}
	
	/// <summary>
	/// Same flow as eStart, but first decodes the .bmp at path with BMPLoader; the parameter
	/// shadows the path field and gets the same value from UpdateImage.
	/// </summary>
	public void LoadBmp(string path)
	{   
		
		if(issetbackground)
		{
			BMPLoader bmpLoader = new BMPLoader ();
			Texture2D returnTexture = bmpLoader.LoadBMP (path).ToTexture2D ();
			if(returnTexture.width<512 || returnTexture.height<512)
			{
				ClickChangeImage.instance.PixelDefineSection.SetActive(true);
				return;
			}
			Sprite sprite1 = Sprite.Create (Resize(returnTexture,BackGroundImage.sprite.texture.width,BackGroundImage.sprite.texture.height), new Rect (0, 0, BackGroundImage.sprite.texture.width, BackGroundImage.sprite.texture.height), new Vector2 (0.5f, 0.5f), BackGroundImage.sprite.pixelsPerUnit);
			BackGroundImage.sprite=sprite1;
			isSetsomething=true;
			ClickChangeImage.instance.ChangeTheBackgroundImage(sprite1);
			ClickChangeImage.instance.SaveTheimagefile(12,path);
			PlayerPrefs.SetInt("loadThesave",1);
		}
		else
		{
			print("Running"+setImagenumber.ToString());
			BMPLoader bmpLoader = new BMPLoader ();
			Texture2D returnTexture = bmpLoader.LoadBMP (path).ToTexture2D ();
			Mkey.SlotController SC = FindObjectOfType<Mkey.SlotController> ();
			print (SC.slotIcons[0].iconSprite.texture.width.ToString () + " " + SC.slotIcons[0].iconSprite.texture.height.ToString ());
			Texture2D newTexture = Resize (returnTexture, 400, 300);
			Sprite sprite = Sprite.Create (newTexture, new Rect (0, 0, 400, 300), new Vector2 (0.5f, 0.5f), SC.slotIcons [0].iconSprite.pixelsPerUnit);
			SC.slotIcons[setImagenumber].iconSprite = sprite;
			isSetsomething=true;
			ClickChangeImage.instance.SetTheImage(SC.slotIcons[setImagenumber].iconSprite);
			PlayerPrefs.SetInt("loadThesave",1);
			ClickChangeImage.instance.SaveTheimagefile(setImagenumber,path);
		}
			
	}
	
	 /// <summary>
	 /// Opens a single-file picker for reel icon SetTheNumber; path and slot index change only when
	 /// a file comes back.
	 /// </summary>
	 public void OpenExplorer(int SetTheNumber)
	 {
		 issetbackground=false;
		 string[] paths = StandaloneFileBrowser.OpenFilePanel("Open File", "", extensions.ToArray(), false);
            if (paths.Length > 0)
            {
                path = paths[0];
				setImagenumber=SetTheNumber;
                GetImage();
            }
	 }
	 public void SetBackGround()
	 {
		 // The flag is set before the dialog opens, so it stays true even if no file is chosen,
		 // until OpenExplorer or LoadImageData sets it again.
		 issetbackground=true;
		 string[] paths = StandaloneFileBrowser.OpenFilePanel("Open File", "", extensions.ToArray(), false);
            if (paths.Length > 0)
            {
                path = paths[0];
                GetImage();
            }


	 }
	/// <summary>
	/// Puts a given sprite back on one reel icon and flags the change so the slots refresh on
	/// close.
	/// </summary>
	public void ResetTheFeature(int number,Sprite spritefound)
	{
		Mkey.SlotController SC = FindObjectOfType<Mkey.SlotController> ();
		SC.slotIcons[number].iconSprite = spritefound;
		isSetsomething=true;
	}
	public void ResetTheBackground(Sprite spritefound)
	{
		BackGroundImage.sprite=spritefound;
		 isSetsomething=true;
	}
	/// <summary>
	/// Reload entry for saved paths: sets the same shared fields a picker would, then runs the
	/// normal load, which saves the path again.
	/// </summary>
	public void LoadImageData(int imagenumber,string pathway,bool isbackground)
	{
		issetbackground=isbackground;
		setImagenumber=imagenumber;
		path=pathway;
		GetImage();
	}
	/// <summary>
	/// Only a non-null path goes on to UpdateImage.
	/// </summary>
	private void GetImage()
            {
				
				
                	if (path != null)
                	{
                    	UpdateImage();
                	}
           }
             /// <summary>
             /// Routes files by extension in any case: ".bmp" goes to LoadBmp and any other to eStart
             /// with the WWW texture once the request is done.
             /// </summary>
             private void UpdateImage()
	          {
				WWW wwwLoader = new WWW ("file:///" + path);
				print(issetbackground.ToString()+setImagenumber.ToString()+"file:///" + path);
				 // A path that no longer exists is skipped without any message.
				 if (File.Exists(path))
                {
						if(new FileInfo(path).Extension.ToLower()==".bmp")
						{
							LoadBmp(path);
						}
						else
						{
							// Until the request is done its texture is only a placeholder.
							while(!wwwLoader.isDone){}
                   			 eStart(wwwLoader.texture);
						}
					}
				wwwLoader.Dispose();
		  }
		  
		  /// <summary>
		  /// Picks an audio file for sound slot soundselection and loads it in a coroutine;
		  /// Soundname is cleared before the result is checked.
		  /// </summary>
		  public void FindSound(int soundselection)
		  {
			  string[] paths = StandaloneFileBrowser.OpenFilePanel("Open File", "", Soundextensions.ToArray(), false);
              Soundname="";
			  if (paths.Length > 0)
              {
                path = paths[0];
				
                StartCoroutine(LoadSoundFile(path,soundselection));
              }
		  }

		  /// <summary>
		  /// Reload entry for saved sound paths that bypasses the picker.
		  /// </summary>
		  public void SetTheAudioLoad(string newpath,int position)
		  {
			  StartCoroutine(LoadSoundFile(newpath,position));
		  }
		  
		  /// <summary>
		  /// Waits for the file request to finish and stops if it failed, takes the file name for the
		  /// button label, turns the data into an AudioClip, saves the path under the slot number and
		  /// then applies the clip.
		  /// </summary>
		  IEnumerator LoadSoundFile(string pathway,int soundselection)
		 {
			print(soundselection.ToString()+"soundnumber");
			WWW www = new WWW( "file:///"+pathway);
			print( "file:///"+pathway);
			yield return www;
			// A file that can't be read leaves the slot, its button and the saved path as they were.
			if(www.error!=null)
			{
				www.Dispose();
				yield break;
			}
			// An empty path leaves Soundname unchanged.
			if(pathway!=string.Empty)
			{
				FileInfo fileInformation=new FileInfo(pathway);
				Soundname=fileInformation.Name;
			}
			
			audiofiles = www.GetAudioClip();
			www.Dispose();
			// saveAudiofilesystem ignores an empty path, so only non-empty paths are remembered.
			ClickChangeSound.instance.saveAudiofilesystem(soundselection,pathway);
			SetSound(soundselection,audiofiles);
		 }


		/// <summary>
		/// Maps sound slots 0–20 to clip fields on the sound controller, with 16–20 filling
		/// reelSpin entries 0–4. Any other number assigns nothing but still updates that button.
		/// </summary>
		public void SetSound(int soundselection,AudioClip audiofile)
		{
			switch (soundselection) 
				{
					case 0:
					FindObjectOfType<Mkey.SoundMasterController>().menuClick=audiofile;
					
					break;
					case 1:
					FindObjectOfType<Mkey.SoundMasterController>().menuPopup=audiofile;
					
					break;
					case 2:
					FindObjectOfType<Mkey.SoundMasterController>().menuCheck=audiofile;
					
					break;
					case 3:
					FindObjectOfType<Mkey.SoundMasterController>().bkgMusic=audiofile;
					// Background music also replaces the clip on its audio source.
					FindObjectOfType<Mkey.SoundMasterController>().aSbkg.clip=audiofile;
					break;
					case 4:
					FindObjectOfType<Mkey.SoundMasterController>().featuredMusic=audiofile;
					
					break;
					case 5:
					FindObjectOfType<Mkey.SoundMasterController>().featuredBuzz=audiofile;
					
					break;
					case 6:
					FindObjectOfType<Mkey.SoundMasterController>().scatter=audiofile;
					
					break;
					case 7:
					FindObjectOfType<Mkey.SoundMasterController>().winCoins3=audiofile;
					break;
					case 8:
					FindObjectOfType<Mkey.SoundMasterController>().winCoins4=audiofile;
					
					break;
					case 9:

					FindObjectOfType<Mkey.SoundMasterController>().winCoins5=audiofile;
					break;
					case 10:

					FindObjectOfType<Mkey.SoundMasterController>().bigWin=audiofile;
					break;
					case 11:
					FindObjectOfType<Mkey.SoundMasterController>().slotRotation=audiofile;
					break;
					case 12:
					FindObjectOfType<Mkey.SoundMasterController>().clickCredit=audiofile;
					break;
					case 13:
					FindObjectOfType<Mkey.SoundMasterController>().clickCollect=audiofile;
					break;
					case 14:
					FindObjectOfType<Mkey.SoundMasterController>().winFreeSpin=audiofile;
					break;
					case 15:
					FindObjectOfType<Mkey.SoundMasterController>().slotLastSpinSound=audiofile;
					break;
					case 16:
					FindObjectOfType<Mkey.SoundMasterController>().reelSpin[0]=audiofile;
					break;
					case 17:
					FindObjectOfType<Mkey.SoundMasterController>().reelSpin[1]=audiofile;
					break;
					case 18:
					FindObjectOfType<Mkey.SoundMasterController>().reelSpin[2]=audiofile;
					break;
					case 19:
					FindObjectOfType<Mkey.SoundMasterController>().reelSpin[3]=audiofile;
					break;
					case 20:
					FindObjectOfType<Mkey.SoundMasterController>().reelSpin[4]=audiofile;
					break;
				}
				// Labels the button with Soundname; ResetAudioClip then overwrites this label with
				// its own text.
				ClickChangeSound.instance.ChangeButtonColor(soundselection,Color.white,Soundname,audiofile);

		}

	
}
