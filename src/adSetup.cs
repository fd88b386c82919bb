/*
 * Serializable records for icon and interstitial ads, each pairing a name, link and image with a
 * UI Button.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class iconAd
{
    public string name;
    public string link; 
    public Texture2D image;
    public Sprite sprite;
    [Space(10)]
    public Button assingedButton;
}

[System.Serializable]
public class interstitialAd
{
    public string name;
    public string link; 
    public Texture2D image;
    [Space(10)]
    public Button assingedButton;
}
