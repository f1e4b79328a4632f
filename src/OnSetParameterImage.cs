/*
 * Shows a preview grid of reel icon images. It captures their starting sprites on wake, puts them
 * back each time it is enabled, and then reloads saved images when the marker is 1. Panelset and
 * Panelsets are shown and hidden together.
 */
using UnityEngine;
using UnityEngine.UI;
public class OnSetParameterImage : MonoBehaviour {
    public   static OnSetParameterImage instance;
    public GameObject Panelset;
    public GameObject Panelsets;
    public Image [] InformImage;
    /// <summary>
    /// Room for 12 defaults, so InformImage may have at most 12 entries.
    /// </summary>
    Sprite[] defaultimagesprite=new Sprite [12];
    void Awake()
    {
        instance=this;
        for(int i=0,j=InformImage.Length;i<j;i++)
        {
            defaultimagesprite[i]=InformImage[i].sprite;
        }
    }
    public void SetDefaultImageshow()
    {
        for(int i=0,j=InformImage.Length;i<j;i++)
        {
           InformImage[i].sprite=defaultimagesprite[i];
        }
    }
    private void OnEnable()
    {
         // Defaults go in first, so the saved images loaded next sit on top and any cleared slot
         // shows its default.
         SetDefaultImageshow();
        if(PlayerPrefs.GetInt("loadThesave")==1)
        {
            ChangeValueDemo.instance.clickchangeimage.LoadTheImageData();
        }
    }
       public void SetInformImage(int setnumber,Sprite sprite)
       {
            print("Set the image");
            InformImage[setnumber].sprite=sprite;
       }
      public void Exitbutton()
      {
        Panelset.SetActive(false);
        Panelsets.SetActive(false);
      }
      public void ShowButton()
      {
        Panelset.SetActive(true);
        Panelsets.SetActive(true);
      }

}
