/*
 * Runs the main menu: it rebuilds lock state for standalone scenes and for levels grouped in mods
 * from PlayerPrefs strings set to "finished" or "unfinished", toggles menu panels, and loads a
 * chosen scene asynchronously behind a loading panel. loadLevel starts the load with activation
 * held back, and handleLoading polls it every Update until it reaches the hold point, then
 * activates the scene after a delay or through a continue button. setMod and setLevel write the
 * "mod" and current-level keys that modActivator reads in the game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class mainUi : MonoBehaviour
{
    public GameObject mainPanel, levelSelectionPanel, modSelection;

    public GameObject exitPanel;

    public GameObject helpPanel;

    #region loading
    /// <summary>
    /// autoDelayed activates the loaded scene after delay seconds; onButton waits for loadingButton
    /// to be pressed.
    /// </summary>
    public enum type { autoDelayed, onButton }

    [Space(10)]
    [Header("Loading Area:")]
    public type loadingType;

    public GameObject loadingPanel;

    public Text progressText;
    public Image loadingBar;

    public Button loadingButton;

    public bool isLoading, loadCompleted;

    public float delay;
    public AsyncOperation async;
    #endregion

    [Space(10)]
    public string rateUsLinkAndroid = "market://details?id=YOUR_ID";
    public string rateUsLinkIOS;

    [Space(10)]
    public string moreGamesLinkAndroid;
    public string moreGamesLinkIOS;

    [Space(10)]
    public string email;
    public string packageName;

    [System.Serializable]
    public class scenes
    {
        public string playerprefsString;
        public Button sceneButton;

        public bool locked;
    }

    [Space(10)]
    public List<scenes> totalScenes;

    [System.Serializable]
    public class mod
    {
        public string modName;
        [System.Serializable]
        public class level
        {
            public string playerprefsString;
            public Button sceneButton;

            public bool locked;
        }
        public List<level> levels;

        [Space(10)]
        public GameObject levelPanel;

    }

    [Space(10)]
    public List<mod> mods;

    /// <summary>
    /// Index of the mod last chosen through setMod, used by setLevel to name the level it stores.
    /// </summary>
    int currentModIndex;

    public string currentLevelString = "Current Level";

    public bool removePrefs;

    void Awake()
    {
        Time.timeScale = 1;

        if (removePrefs)
        {
            PlayerPrefs.DeleteAll();
        }
        // A scene with no key yet gets "unfinished" and keeps its inspector locked value; an
        // existing key unlocks the scene only when it reads "finished".
        for (int i = 0; i < totalScenes.Count; i++)
        {
            if (!PlayerPrefs.HasKey(totalScenes[i].playerprefsString))
            {
                PlayerPrefs.SetString(totalScenes[i].playerprefsString, "unfinished");
                PlayerPrefs.Save();
                print("String for: " + totalScenes[i].playerprefsString + " has been generated.");
            }

            else if (PlayerPrefs.GetString(totalScenes[i].playerprefsString) == "finished")
            {
                totalScenes[i].locked = false;
            }
            else
            {
                totalScenes[i].locked = true;
            }
        }

        // The stored mod index is reset to the first mod every time the menu loads.
        PlayerPrefs.SetInt("mod", 0);
        for (int i = 0; i < mods.Count; i++)
        {
            // On first run every level after the first is locked and its button disabled, while a
            // finished level unlocks itself and the next one. An existing "unfinished" level is
            // not touched here, so with A finished and B and C unfinished, B becomes playable and
            // C keeps its earlier state.
            for (int j = 0; j < mods[i].levels.Count; j++)
            {
                if (!PlayerPrefs.HasKey(mods[i].levels[j].playerprefsString))
                {
                    PlayerPrefs.SetString(mods[i].levels[j].playerprefsString, "unfinished");
                    PlayerPrefs.Save();
                    if (j > 0)
                    {
                        mods[i].levels[j].locked = true;
                        mods[i].levels[j].sceneButton.interactable = false;
                    }
                    print("String for: " + mods[i].levels[j].playerprefsString + " has been generated.");
                }

                else if (PlayerPrefs.GetString(mods[i].levels[j].playerprefsString) == "finished")
                {
                    mods[i].levels[j].locked = false;
                    if (j + 1 < mods[i].levels.Count)
                    {
                        mods[i].levels[j + 1].locked = false;
                        mods[i].levels[j + 1].sceneButton.interactable = true;
                    }
                }
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Makes the button after each finished scene interactable; the last scene has no
        // successor, hence the bound check.
        for (int i = 0; i < totalScenes.Count; i++)
        {
            if (PlayerPrefs.GetString(totalScenes[i].playerprefsString) == "finished" && i + 1 < totalScenes.Count)
            {
                print("Index: " + i.ToString() + " unlocked.");
                totalScenes[i + 1].sceneButton.interactable = true;
            }
        }

        //call in singleton
        try
        {
            // The empty catch lets the menu run when either ad singleton is absent.
            adsController.instance.showHideBanner(true);
            customAds.instance.showCustomIconAds(true);
        }
        catch { }
    }

    // Update is called once per frame
    void Update()
    {
        handleLoading();

        if (ControlFreak2.CF2Input.GetKeyUp(KeyCode.Escape))
        {
            showExitPanel();
        }
    }

    public void showLevelSelection()
    {
        adsController.instance.showInterstitial();
        levelSelectionPanel.SetActive(!levelSelectionPanel.activeSelf);
    }

    public void showMainMenu()
    {
        mainPanel.SetActive(!mainPanel.activeSelf);
    }

    public void showExitPanel()
    {
        adsController.instance.showInterstitial();
        exitPanel.SetActive(!exitPanel.activeSelf);
    }

    public void showModSelection()
    {
        modSelection.SetActive(!modSelection.activeSelf);
    }

    public void showHelpPanel()
    {
        helpPanel.SetActive(!helpPanel.activeSelf);
    }

    public void showSubLevelSelection(int index)
    {
        mods[index].levelPanel.SetActive(true);
    }

    public void quit()
    {
        // Quitting happens only when customAds reports exit as true; otherwise the call does
        // nothing.
        if (!customAds.instance.exit)
        {
            return;
        }
        Application.Quit();
    }

    public void showHideCustomIconAds(bool val)
    {
        //call in singleton
        customAds.instance.showCustomIconAds(val);
    }

    public void showHideCustomInterstitialAds(bool val)
    {
        //call in singleton
        customAds.instance.showCustomInterstitials(val);
    }

    //loading

    void handleLoading()
    {
        if (isLoading && !loadCompleted)
        {
            // With activation held, AsyncOperation progress stops at 0.9, so adding 0.1 maps the
            // load onto a full 0 to 1 bar; progress 0.45 gives a bar scale of 0.55 and the text
            // "55%".
            loadingBar.rectTransform.localScale = new Vector3(async.progress + 0.1f, loadingBar.rectTransform.localScale.y, loadingBar.rectTransform.localScale.z);
            progressText.text = ((async.progress + 0.1f) * 100).ToString("##") + "%";
            if (async.progress >= 0.9f)
            {
                async.allowSceneActivation = false;
                // loadCompleted is set before the branch so this block, and the button listener it
                // adds, run only once per load.
                loadCompleted = true;

                switch (loadingType)
                {
                    case type.autoDelayed:
                        Invoke("activateScene", delay);
                        break;

                    case type.onButton:
                        loadingButton.gameObject.SetActive(true);
                        loadingButton.onClick.AddListener(() =>
                        {
                            activateScene();
                        });
                        print("Loading is finished and continue button is enabled.");
                        break;
                }
            }
        }
    }

    public void loadLevel(string sceneName)
    {
        adsController.instance.showHideBanner(false);

        isLoading = true;
        loadingPanel.SetActive(isLoading);
        // Holding activation lets handleLoading show progress and decide when the new scene
        // replaces the menu.
        async = Application.LoadLevelAsync(sceneName);
        async.allowSceneActivation = false;
        print("Loading " + sceneName + "Level...");
    }

    public void activateScene()
    {
        async.allowSceneActivation = true;
    }

    public void setMod(int modIndex)
    {
        PlayerPrefs.SetInt("mod", modIndex);
        currentModIndex = modIndex;
        print("Mod Set to: " + mods[modIndex].modName);
    }

    public void setLevel(int levelIndex)
    {
        if (!isLoading)
        {
            return;
        }
        // The index is stored only while a load is in progress, so setLevel has to be called after
        // loadLevel.
        PlayerPrefs.SetInt(currentLevelString, levelIndex);
        print("Current Level Set To: " + mods[currentModIndex].levels[levelIndex].playerprefsString);
    }

    public void rateGame()
    {
        Application.OpenURL(rateUsLinkAndroid);
    }

    public void moreGames()
    {
        Application.OpenURL(moreGamesLinkAndroid);
    }

    public void sendFeedback()
    {
        // The subject is the package name, and %0D%0A is a URL-encoded line break inside the body
        // text.
        Application.OpenURL("mailto:" + email + "?subject=" + packageName + "&body=Email%0D%0ABody");
    }
}
