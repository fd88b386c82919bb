/*
 * Drives the main menu scene from a fresh game: level keys in PlayerPrefs and the buttons they
 * unlock, panel switching, delayed and button-gated scene loads, link buttons, the exit panel with
 * house ads, and the ads controller's singleton and ad calls. Every test calls Play.Start first.
 * The first test keeps the returned data folder to restart with preset keys. ComponentExtensions
 * checks helper methods on a hand-built two-object hierarchy.
 */
using System.Linq;
using DalraRo.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void StartCreatesLevelKeysUnlocksAfterFinishedAndShowsAds()
    {
        // The data path is kept so the restart below reuses this folder with the keys set in
        // between. The first start writes "unfinished" for each locked level.
        string data = Play.Start();
        string log = Play.Run("frames 1");
        Assert.Equal("unfinished", PlayerPrefs.GetString("City Level 2"));
        Assert.False(Play.Get<Button>("City Level 2").interactable);
        Assert.False(Play.Get<Button>("Level Editor").interactable);
        Assert.Contains("[Appodeal] show BANNER_TOP", log);
        Assert.True(GameObject.Find("Icon Ad 3"));

        // City Level 1 finished unlocks only City Level 2, leaving Level 3 locked. Missions
        // finished unlocks the Level Editor.
        PlayerPrefs.SetString("City Level 1", "finished");
        PlayerPrefs.SetString("Missions", "finished");
        Play.Start(data);
        Play.Run("frames 1");
        Assert.True(Play.Get<Button>("City Level 2").interactable);
        Assert.False(Play.Get<Button>("City Level 3").interactable);
        Assert.True(Play.Get<Button>("Level Editor").interactable);
    }

    [Fact]
    public void PanelsOpenAndClose()
    {
        Play.Start();
        string log = Play.Run("frames 1", "click Play");
        Assert.Contains("Show Interstitial function called.", log);
        // GameObject.Find returns only active objects, so these checks test visibility.
        Assert.True(GameObject.Find("Level Selection Panel"));
        Play.Run("click Missions", "click Desert");
        Assert.True(GameObject.Find("Desert Levels"));
        // Running these three calls in order leaves only the help panel showing.
        Play.Run("call \"Main Menu\" showModSelection", "call \"Main Menu\" showHelpPanel", "call \"Main Menu\" showMainMenu");
        Assert.False(GameObject.Find("Mod Selection Panel"));
        Assert.True(GameObject.Find("Help Panel"));
        Assert.False(GameObject.Find("Main Panel"));
        Play.Run("click Close", "call \"Main Menu\" showLevelSelection");
        Assert.False(GameObject.Find("Help Panel"));
        Assert.False(GameObject.Find("Level Selection Panel"));
    }

    [Fact]
    public void ChoosingALevelLoadsItAfterTheDelay()
    {
        Play.Start();
        // setLevel on its own does not write Current Level.
        Play.Run("frames 1", "call \"Main Menu\" setLevel 1");
        Assert.False(PlayerPrefs.HasKey("Current Level"));
        // Choosing a level logs it and stores mod 1. The progress text reads 50% after 5 frames
        // and 100% after 10, and the scene at build index 3 loads between 0.9 and 1.1 seconds
        // later.
        string log = Play.Run("click Play", "click Missions", "click Desert", "click \"Desert Level 1\"", "frames 5");
        Assert.Contains("Current Level Set To: Desert Level 1", log);
        Assert.Equal(1, PlayerPrefs.GetInt("mod"));
        Assert.Equal("50%", Play.Get<Text>("Progress Text").text);
        Play.Run("frames 5");
        Assert.Equal("100%", Play.Get<Text>("Progress Text").text);
        Play.Run("wait 0.9");
        Assert.Equal(0, Application.loadedLevel);
        Play.Run("wait 0.2");
        Assert.Equal(3, Application.loadedLevel);
    }

    [Fact]
    public void OnButtonLoadingWaitsForContinue()
    {
        Play.Start();
        Play.Get<mainUi>("Main Menu").loadingType = mainUi.type.onButton;
        // With onButton loading, the scene is still index 0 after loading and two more seconds.
        // Continue then loads index 1.
        Play.Run("frames 1", "call \"Main Menu\" loadLevel Garrage", "frames 10", "wait 2");
        Assert.Equal(0, Application.loadedLevel);
        Play.Run("click Continue", "frames 1");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void RateMoreGamesAndFeedbackOpenTheirAddresses()
    {
        Play.Start();
        // Each button is expected to log one Application.OpenURL line with its own address.
        string log = Play.Run("frames 1", "click Rate", "click \"More Games\"", "click Feedback");
        Assert.Contains("Application.OpenURL: market://details?id=com.example.cargame", log);
        Assert.Contains("Application.OpenURL: market://search?q=pub:Example", log);
        Assert.Contains("Application.OpenURL: mailto:support@example.com?subject=com.example.cargame&body=Email%0D%0ABody", log);
    }

    [Fact]
    public void ExitPanelShowsHouseAdsAndQuitsWhenAllowed()
    {
        Play.Start();
        // Escape opens the exit panel and hides the icon ad and the banner.
        string log = Play.Run("frames 1", "key Escape");
        Assert.True(GameObject.Find("Exit Panel"));
        Assert.False(GameObject.Find("Icon Ad 1"));
        Assert.Contains("[Appodeal] hide BANNER", log);
        var icons = customAds.instance.iconParameters.iconAds;
        // The two house ad buttons take their sprites from iconAds entries 0 and 2, and House Ad 2
        // opens entry 2's link.
        Assert.Same(icons[0].sprite, Play.Get<Button>("House Ad 1").image.sprite);
        Assert.Same(icons[2].sprite, Play.Get<Button>("House Ad 2").image.sprite);
        Assert.Contains("OpenURL: " + icons[2].link, Play.Run("click \"House Ad 2\""));

        // With exit false, Yes requests no quit. No restores the icon ad and the banner. With exit
        // true, Yes requests a quit.
        customAds.instance.exit = false;
        Play.Run("click Yes");
        Assert.False(Host.QuitRequested);
        log = Play.Run("click No");
        Assert.True(GameObject.Find("Icon Ad 1"));
        Assert.Contains("banner opened", log);
        customAds.instance.exit = true;
        Play.Run("click Exit", "click Yes");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void HouseAdsOpenTheirLinksAndClose()
    {
        Play.Start();
        Play.Run("frames 1", "click Play");
        Assert.True(GameObject.Find("House Interstitial"));
        Assert.Contains("OpenURL: market://details?id=com.example.monstertruck", Play.Run("click \"House Interstitial\""));
        Assert.Contains("OpenURL: market://details?id=com.example.policechase", Play.Run("click \"Icon Ad 2\""));
        Play.Run("click \"Close Ad\"");
        Assert.False(GameObject.Find("House Interstitial"));
    }

    [Fact]
    public void OneAdsControllerSurvivesAndTheNewerStays()
    {
        Play.Start();
        adsController first = adsController.instance;
        // Reloading the menu leaves a single adsController, the newer one. With no result_gdpr key
        // the initialize line reports consent True. Setting result_gdpr to 0 turns it False.
        string log = Play.Run("frames 1", "scene mainmenu", "frames 1");
        Assert.Single(Object.FindObjectsOfType<adsController>());
        Assert.NotSame(first, adsController.instance);
        Assert.True(adsController.instance);
        Assert.Contains("[Appodeal] initialize 25 consent True", log);
        PlayerPrefs.SetInt("result_gdpr", 0);
        Assert.Contains("consent False", Play.Run("scene mainmenu"));
    }

    [Fact]
    public void AdsControllerShowsInterstitialsBannerVideoAndJsonAd()
    {
        Play.Start();
        // In the editor scene, an interstitial shows the house ad and hides the UI panel until
        // Close Ad is clicked. showHideJsonAdObject 0 true shows the first JSON ad.
        Play.Run("scene editor", "frames 1", "call Ads showInterstitial", "call Ads showHideJsonAdObject 0 true");
        Assert.True(GameObject.Find("Our Ad 1"));
        Assert.True(GameObject.Find("House Interstitial"));
        Assert.False(GameObject.Find("UI Panel"));
        Play.Run("click \"Close Ad\"");
        Assert.True(GameObject.Find("UI Panel"));
        string log = Play.Run("call Ads showInterstitial", "call Ads showHideBanner false", "call Ads showRewardedVideo");
        Assert.Contains("Interstitial closed", log);
        Assert.Contains("[Appodeal] hide BANNER", log);
        Assert.Contains("Rewarded.", log);
        Assert.True(adsController.instance.awarded);
    }

    [Fact]
    public void ComponentExtensions()
    {
        Play.Start();
        var parent = new GameObject("Parent");
        var child = new GameObject("Child");
        child.transform.parent = parent.transform;
        child.SetActive(false);
        BoxCollider own = parent.AddComponent<BoxCollider>(), inner = child.AddComponent<BoxCollider>();
        // Even with the child inactive, these helpers find only the other object's collider, never
        // the caller's own.
        Assert.Equal(new[] { inner }, own.GetComponentsOnlyInChildren<BoxCollider>(true).ToArray());
        Assert.Equal(new[] { own }, inner.GetComponentsOnlyInParents<BoxCollider>(true).ToArray());
        Rigidbody body = child.AddComponent<Rigidbody>();
        // GetOrAddComponent with true returns the child's existing Rigidbody. Without the flag it
        // returns the parent's own collider. A type found nowhere is added to the parent.
        Assert.Same(body, parent.GetOrAddComponent<Rigidbody>(true));
        Assert.Same(own, parent.GetOrAddComponent<BoxCollider>());
        Assert.Same(parent, parent.GetOrAddComponent<SphereCollider>(true).gameObject);

        // The count is 2, but the child's collider survives until a frame passes. The Transform
        // overload then removes the child's Rigidbody with no frame wait.
        Assert.Equal(2, parent.RemoveComponentsInChildren<BoxCollider>());
        Assert.True(inner);
        Play.Run("frames 1");
        Assert.False(inner);
        Assert.Equal(1, own.transform.RemoveComponentsInChildren<Rigidbody>(true));
        Assert.Null(child.GetComponent<Rigidbody>());
    }
}
