/*
 * Runs the image settings panel: it sends icon and background picks to ChangeValueDemo and shows
 * results in the panel and the optional OnSetParameterImage preview. Chosen file paths are stored
 * and cleared in PlayerPrefs under ImageData0 to ImageData12, where 12 is the background.
 * setnumber tells SetTheImage which panel image a finished load belongs to, so it must be set
 * before each load.
 */
using UnityEngine;
using UnityEngine.UI;
public class ClickChangeImage : MonoBehaviour {
	public static ClickChangeImage instance;
	public GameObject ObjectTovisible;
	public GameObject BackgroundPrefab;
	public Image GameBackground;
	public Sprite PreviousBackground;
	public Image [] CollectionofSprite;
	public Sprite [] PreviousCollectionofSprite;
	public Texture [] PreviousCollection;
	public GameObject PixelDefineSection;
	int setnumber;
	void Awake()
	{
		instance=this;
	}

	public void CalltheImageChange (int changenumber)
	{
		 setnumber=changenumber;
		ChangeValueDemo.instance.OpenExplorer(changenumber);
	}


	/// <summary>
	/// Reloads each saved path in index order and sets setnumber before each load so SetTheImage
	/// fills the matching image; key 12 loads as the background.
	/// </summary>
	public void LoadTheImageData()
	{
		for(int i=0;i<13;i++)
		{
			setnumber=i;
			if(PlayerPrefs.HasKey("ImageData"+i.ToString()))
			{
				PlayerPrefs.SetInt("loadThesave",1);
				if(i==12)
				{
					print("save data load"+i.ToString());
					string path=PlayerPrefs.GetString("ImageData"+i.ToString());
					ChangeValueDemo.instance.LoadImageData(i,path,true);
				}
				else
				{
					print("save data load"+i.ToString());
					string path=PlayerPrefs.GetString("ImageData"+i.ToString());
					ChangeValueDemo.instance.LoadImageData(i,path,false);
				}
			}
		}
	}

	/// <summary>
	/// Called after each successful load, so reloading a saved image rewrites the same key.
	/// </summary>
	public void SaveTheimagefile (int loadfile,string loadDataFile)
	{
		print("save data"+loadfile.ToString()+"  "+loadDataFile);
		PlayerPrefs.SetString("ImageData"+loadfile.ToString(),loadDataFile);
	}

	/// <summary>
	/// Deletes all 13 saved image keys, the 12 icons and the background.
	/// </summary>
	public void DefaultTheImageData()
	{
		for(int i=0;i<13;i++)
		{
			PlayerPrefs.DeleteKey("ImageData"+i.ToString());
		}
	}
	
	public void ChangeTheSOund ()
	{
	}
	public void ChangetheBackground()
	{
		ChangeValueDemo.instance.SetBackGround();
	}
	public void VisibleAtGame()
	{
		ObjectTovisible.SetActive(true);
		BackgroundPrefab.SetActive(true);
	}
	public void SetTheImage(Sprite sprite)
	{
		print("Set the image");
		CollectionofSprite[setnumber].sprite=sprite;
		if(OnSetParameterImage.instance!=null )
		OnSetParameterImage.instance.SetInformImage(setnumber,sprite);
	}
	public void ChangeTheBackgroundImage(Sprite sprite)
	{
		GameBackground.sprite=sprite;
	}
	public void CloseButton()
	{
		ObjectTovisible.SetActive(false);
		BackgroundPrefab.SetActive(false);
		// Slots are rebuilt only when something changed since the last close.
		if(ChangeValueDemo.instance.isSetsomething)
		{
			Mkey.SlotController.Instance.Refreshslots();
			ChangeValueDemo.instance.isSetsomething=false;
		}
	}
	/// <summary>
	/// Restores the 12 icons and the background from the stored originals, clears the marker and
	/// all saved keys, and resets the preview grid.
	/// </summary>
	public void ResetButton()
	{
		for(int i=0;i<12;i++)
		{
			CollectionofSprite[i].sprite=PreviousCollectionofSprite[i];
			ChangeValueDemo.instance.ResetTheFeature(i,PreviousCollectionofSprite[i]);
		}	
		GameBackground.sprite=PreviousBackground;
		ChangeValueDemo.instance.ResetTheBackground(PreviousBackground);
		PlayerPrefs.SetInt("loadThesave",0);
		DefaultTheImageData();
		if(OnSetParameterImage.instance!=null )
			OnSetParameterImage.instance.SetDefaultImageshow();
	}
}
