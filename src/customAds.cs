using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// House ads for the maker's other games: icon buttons and an interstitial, each opening its link.
/// </summary>
public class customAds : MonoBehaviour {

	[System.Serializable]
	public class IconParameters {
		public List<iconAd> iconAds;
	}

	[System.Serializable]
	public class InterstitialParameters {
		public List<interstitialAd> interstitialAds;
	}

	public static customAds instance;

	public IconParameters iconParameters;
	public InterstitialParameters interstitialParameters;

	// mainUi.quit closes the game only while this is set.
	public bool exit = true;

	void Awake(){

		instance = this;

	}

	void Start(){

		foreach (iconAd ad in iconParameters.iconAds) {

			ad.assingedButton.onClick.AddListener (() => Application.OpenURL (ad.link));

		}

		foreach (interstitialAd ad in interstitialParameters.interstitialAds) {

			ad.assingedButton.onClick.AddListener (() => Application.OpenURL (ad.link));

		}
	}

	public void showCustomIconAds(bool value){

		foreach (iconAd ad in iconParameters.iconAds) {

			if (ad.sprite) {
				ad.assingedButton.image.sprite = ad.sprite;
			}

			ad.assingedButton.gameObject.SetActive (value);

		}
	}

	// Shows or hides the first house interstitial. Hiding it brings back the panel adsController hid.
	public void showCustomInterstitials(bool value){

		interstitialAd ad = interstitialParameters.interstitialAds [0];

		if (value && ad.image) {
			ad.assingedButton.image.sprite = Sprite.Create (ad.image, new Rect (0, 0, ad.image.width, ad.image.height), new Vector2 (0, 0));
		}

		ad.assingedButton.gameObject.SetActive (value);

		if (!value && adsController.instance.uiPanel) {
			adsController.instance.uiPanel.SetActive (true);
		}
	}

}
