/*
 * While enabled, hides the icon ads and banner, restoring both when disabled. Its two buttons show
 * sprites from customAds icon entries 0 and 2 unless sprites are already assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class exitJsonPanel : MonoBehaviour {

    public Button Btn1;
    public Button Btn2;

    public string link1;
    public string link2;

    public Sprite spriteA;
    public Sprite spriteB;

    void Start () {

       
    }


    private void OnEnable()
    {
        customAds.instance.showCustomIconAds(false);
        adsController.instance.showHideBanner(false);

        ShowImgs();
    }
    private void OnDisable()
    {
        adsController.instance.showHideBanner(true);
        customAds.instance.showCustomIconAds(true);
    }

    void ShowImgs()
    {
        // Link and sprite are loaded together only when no sprite is set, so an assigned sprite
        // keeps its Inspector link.
        if (!spriteA)
        {
            link1 = customAds.instance.iconParameters.iconAds[0].link;
            spriteA = customAds.instance.iconParameters.iconAds[0].sprite;
        }

        if (spriteA)
        {
            Btn1.image.sprite = spriteA;
        }


        if (!spriteB)
        {
            link2 = customAds.instance.iconParameters.iconAds[2].link;
            spriteB = customAds.instance.iconParameters.iconAds[2].sprite;
        }


        if (spriteB)
        {
            Btn2.image.sprite = spriteB;
        }
    }

    /// <summary>
    /// Opens the link stored at index i in customAds, not link1 or link2.
    /// </summary>
    public void LinkOpen(int i)
    {
        Application.OpenURL(customAds.instance.iconParameters.iconAds[i].link);
    }

}
