/*
 * Keeps one object alive across scenes that initializes the Appodeal SDK for banner, interstitial
 * and rewarded video ads, registers itself as the listener for all three, and gives other scripts
 * show and hide calls through the static instance. Every listener callback except one only logs; a
 * finished rewarded video runs reward(), which sets awarded and notifies TimeController and
 * VehicleSelection when they exist. When no interstitial is ready, showInterstitial falls back to
 * customAds and hides the scene's UI Panel.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class adsController : MonoBehaviour, IInterstitialAdListener, IBannerAdListener, IRewardedVideoAdListener
{

    public string appKey = "YOUR_APPODEAL_APP_KEY";

    /// <summary>
    /// Set in Awake; other scripts reach the ad calls through this field.
    /// </summary>
    public static adsController instance;

    public GameObject OurInterstitialAd;

    public int award;

    public float point = 100f;

    public bool awarded;

    public GameObject uiPanel;

    void Awake()
    {
        // A newer copy replaces the old one: the earlier instance's GameObject is destroyed and
        // this one is kept across scene loads, so init() runs again for each new copy.
        if(instance != null && instance != this)
        {
            Destroy(instance.gameObject);
        }
        DontDestroyOnLoad(this);
        instance = this;
        init();
    }


    public void onInterstitialLoaded(bool isPrecache)
    {
        print("Interstitial loaded");
    }


    public void onInterstitialFailedToLoad()
    {
        print("Interstitial failed");
    }

    public void onInterstitialShown()
    {
        print("Interstitial opened");
    }

    public void onInterstitialClosed()
    {
        print("Interstitial closed");
    }

    public void onInterstitialClicked()
    {
        print("Interstitial clicked");
    }

    public void onRewardedVideoLoaded(bool isLoaded)
    {
        print("Video loaded");
    }

    public void onRewardedVideoFailedToLoad()
    {
        print("Video failed");
    }

    public void onRewardedVideoShown()
    {
        print("Video shown");
    }

    public void onRewardedVideoClosed(bool finished)
    {
        print("Video closed");      
    }

    /// <summary>
    /// The amount and name from the SDK are ignored; reward() runs the same way for any rewarded
    /// video.
    /// </summary>
    public void onRewardedVideoFinished(double amount, string name)
    {
        reward(); 

    }

    public void onBannerLoaded(bool precache)
    {
        print("banner loaded");
    }

    public void onBannerFailedToLoad()
    {
        print("banner failed");
    }

    public void onBannerShown()
    {
        print("banner opened");
    }

    public void onBannerClicked()
    {
        print("banner clicked");
    }



    public void init()
    {
        Appodeal.disableNetwork("startapp");
        Appodeal.disableLocationPermissionCheck();
        // The third argument is true when the stored result_gdpr value is 1; a missing key reads
        // as 1, so it is also true then.
        Appodeal.initialize(appKey, Appodeal.BANNER_VIEW | Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO, PlayerPrefs.GetInt("result_gdpr", 1) == 1);
        // Listeners are registered right after initialize, with this object handling all three ad
        // types.
        Appodeal.setRewardedVideoCallbacks(this);
        Appodeal.setBannerCallbacks(this);
        Appodeal.setInterstitialCallbacks(this);
        print("Appodeal initialized.");
    }

    public void showInterstitial()
    {
        print("Show Interstitial function called.");

        // When no interstitial is ready, a load is requested for a later call and the custom
        // interstitial is shown instead.
        if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
        {
            Appodeal.show(Appodeal.INTERSTITIAL);
        }
        else
        {
            Appodeal.cache(Appodeal.INTERSTITIAL);

            customAds.instance.showCustomInterstitials(true);

            // GameObject.Find only returns active objects, so the panel is hidden only if it is
            // showing; the found object is also kept in uiPanel.
            if (GameObject.Find("UI Panel"))
            {
                uiPanel = GameObject.Find("UI Panel");
                uiPanel.SetActive(false);
            }
                
        }

    }


    /// <summary>
    /// Toggles the child at index i under OurInterstitialAd.
    /// </summary>
    public void showHideJsonAdObject(int i , bool value)
    {
        OurInterstitialAd.transform.GetChild(i).gameObject.SetActive(value);
    }


    public void showRewardedVideo()
    {
        print("Rewarded function called.");

        // Unlike the interstitial, this shows without an isLoaded check.
        Appodeal.show(Appodeal.REWARDED_VIDEO);
        
    }

    public void showHideBanner(bool value)
    {
        // Shown at the top position but hidden through the general BANNER type.
        if (value)
        {
            print("Show Banner function called.");
            Appodeal.show(Appodeal.BANNER_TOP);
        }
        else
        {
            print("Hide Banner function called.");
            Appodeal.hide(Appodeal.BANNER);
        }
    }


    /// <summary>
    /// Each target is tested with Unity's object bool, so a scene without TimeController or
    /// VehicleSelection skips that step.
    /// </summary>
    void reward()
    {
        awarded = true;
        print("Rewarded.");
        if (TimeController.instance)
        {
            TimeController.instance.reset();
        }
        if (VehicleSelection.instance)
        {
            VehicleSelection.instance.reward();
        }
    }
}
