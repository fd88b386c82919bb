using UnityEngine.UI;
using UnityEngine;
using System.Collections;

public class inGameUiManager : MonoBehaviour {
    // Summary:
    //     This addon is used to manager in game UI panels.

    #region singleton

    public static inGameUiManager instance;

    #endregion

    /// <summary>Pause panel (used as dependency).</summary>
    public GameObject pausePanel;

    /// <summary>Game over panel (used as dependency).</summary>
    public GameObject gameOverPanel;

    /// <summary>Lose panel (used as dependency, for some occasions lose and game over panel gets called at the same time).</summary>
    public GameObject losePanel;

    /// <summary>Win panel (used as dependency).</summary>
    public GameObject winPanel;

    /// <summary>Objective panel (used as dependency).</summary>
    public GameObject objectivePanel;

    /// <summary>Game over panel with rewarded video option (used as dependency).</summary>
    public GameObject gameOverPanelRewardedVideo;

    /// <summary>Default panel or environment panel (used as dependency).</summary>
    [Space(10)]
    public GameObject cfPanel;


    /// <summary>Is the game paused?</summary>
    [Space(10)]
    public bool paused;

    /// <summary>Is the game game over?</summary>
    public bool gameOver;

    /// <summary>Is the game started?</summary>
    public bool gameStarted;

    /// <summary>Is level won?</summary>
    public bool win;

    /// <summary>Win sound.</summary>
    [Space(10)]
    public AudioClip winClip;

    /// <summary>Lose sound.</summary>
    public AudioClip loseClip;

    /// <summary>Game over sound.</summary>
    public AudioClip gameOverClip;

    /// <summary>Objective panel sound.</summary>
    public AudioClip objectiveClip;

    /// <summary>The source of all sounds.</summary>
    public AudioSource aSource;


    /// <summary>Objective description of the level.</summary>
    [TextArea(5, 10)]
    public string objectiveDescription;

    /// <summary>Text componenet to show objective description.</summary>
    public Text objectiveText;


    /// <summary>Win message.</summary>
    [TextArea(5, 10)]
    public string winMessage;

    /// <summary>Win message text component to show win message.</summary>
    public Text winText;


    /// <summary>Lose message.</summary>
    [TextArea(5, 10)]
    public string loseMessage;

    /// <summary>Lose message text component to lose win message.</summary>
    public Text loseText;
    

    /// <summary>Game over message.</summary>
    [TextArea(5, 10)]
    public string gameoverMessage;

    /// <summary>Game over message text component to show game over message.</summary>
    public Text gameoverText;
    
    
    /// <summary>Game over message when player uses rewarded video.</summary>
    [TextArea(5, 10)]
    public string gameoverMessageRewardVideo;

    /// <summary>Text component to show game over message when player uses rewarded video.</summary>
    public Text gameoverTextRewardVideo;



    /// <summary>Use objective panel which doesn't require a completion or exit point?</summary>
    public bool useLegacyObjectivePanel;

    void Awake() {
        Time.timeScale = 1f;
        instance = this;

        aSource = GetComponent<AudioSource>() ? GetComponent<AudioSource>() : gameObject.AddComponent<AudioSource>();
    }

    // Use this for initialization
    void Start() {
        if (useLegacyObjectivePanel) {
            showObjectivePanel(true);
            objectiveText.text = objectiveDescription;
        }

        if (customAds.instance) {
            customAds.instance.showCustomIconAds(false);
        }
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetKeyUp(KeyCode.Escape) || ControlFreak2.CF2Input.GetKeyUp(KeyCode.P)) {
            showPausePanel(!pausePanel.activeSelf);
        }
    }

    /// <summary>
    /// method to show the game over ui .
    /// </summary>
    public void showGameOverPanel(bool value) {

        adsController.instance.showInterstitial();

        if (gameOverClip) {
            aSource.PlayOneShot(gameOverClip);
        }

        gameOver = value;
        gameoverText.text = gameoverMessage;
        gameOverPanel.SetActive(value);
        cfPanel.SetActive(!value);
        print("Game over panel called.");

        customAds.instance.showCustomIconAds(value);
    }
    

    public IEnumerator showGameOverPanel(bool value, float delay) {
        yield return new WaitForSecondsRealtime(delay);

        if (!win) {
            adsController.instance.showInterstitial();

            if (gameOverClip) {
                aSource.PlayOneShot(gameOverClip);
            }

            gameOver = value;
            gameoverText.text = gameoverMessage;
            gameOverPanel.SetActive(value);
            cfPanel.SetActive(!value);
            print("Game over panel called.");

            customAds.instance.showCustomIconAds(value);
        }
    }

    public IEnumerator showGameOverPanel(bool value, string message, float delay) {
        yield return new WaitForSecondsRealtime(delay);
        adsController.instance.showInterstitial();

        if (gameOverClip) {
            aSource.PlayOneShot(gameOverClip);
        }

        gameOver = value;
        gameoverText.text = message;
        gameOverPanel.SetActive(value);
        cfPanel.SetActive(!value);
        print("Game over panel called.");

        customAds.instance.showCustomIconAds(value);
    }

    public void showGameOverRewardedVideoPanel(bool value) {
        adsController.instance.showInterstitial();

        if (gameOverClip) {
            aSource.PlayOneShot(gameOverClip);
        }

        gameOver = value;
        gameoverTextRewardVideo.text = gameoverMessageRewardVideo;
        gameOverPanelRewardedVideo.SetActive(value);
        cfPanel.SetActive(!value);
        print("Game over rewarded video panel called.");

        customAds.instance.showCustomIconAds(value);
    }

    /// <summary>
    /// method to show the lose UI .
    /// </summary>
    public void showLosePanel(bool value) {
        if (loseClip) {
            aSource.PlayOneShot(loseClip);
        }
        adsController.instance.showInterstitial();
        gameOver = value;
        loseText.text = loseMessage;
        losePanel.SetActive(value);
        cfPanel.SetActive(!value);
        print("Lose panel called.");

        customAds.instance.showCustomIconAds(value);
    }

    public void showLosePanel(bool value, bool playAudio) {
        if (loseClip && playAudio) {
            aSource.PlayOneShot(loseClip);
        }
        adsController.instance.showInterstitial();
        gameOver = value;
        loseText.text = loseMessage;
        losePanel.SetActive(value);
        cfPanel.SetActive(!value);
        print("Lose panel called.");

        customAds.instance.showCustomIconAds(value);
    }

    public void showLosePanel(bool value, bool playAudio, AudioClip clip) {
        if (clip && playAudio) {
            aSource.PlayOneShot(clip);
        }
        adsController.instance.showInterstitial();
        gameOver = value;
        loseText.text = loseMessage;
        losePanel.SetActive(value);
        cfPanel.SetActive(!value);
        print("Lose panel called.");

        customAds.instance.showCustomIconAds(value);
    }

    public void showLosePanel(bool value, string message) {
        if (loseClip) {
            aSource.PlayOneShot(loseClip);
        }
        adsController.instance.showInterstitial();
        gameOver = value;
        loseText.text = message;
        losePanel.SetActive(value);
        cfPanel.SetActive(!value);
        print("Lose panel called.");

        customAds.instance.showCustomIconAds(value);
    }

    public IEnumerator showLosePanel(bool value, string message, float delay) {
        yield return new WaitForSecondsRealtime(delay);
        if (loseClip) {
            aSource.PlayOneShot(loseClip);
        }
        adsController.instance.showInterstitial();
        gameOver = value;
        loseText.text = message;
        losePanel.SetActive(value);
        cfPanel.SetActive(!value);
        print("Lose panel called.");

        customAds.instance.showCustomIconAds(value);
    }

    /// <summary>
    /// method to show the win UI .
    /// </summary>
    public void showWinPanel(bool value) {
        adsController.instance.showInterstitial();

        if (winClip) {
            aSource.PlayOneShot(winClip);
        }

        win = value;
        winText.text = winMessage;
        winPanel.SetActive(value);
        cfPanel.SetActive(!value);
        print("Win panel called.");

        customAds.instance.showCustomIconAds(value);
    }

    public void showWinPanel(bool value, bool playAudio) {
        adsController.instance.showInterstitial();

        if (winClip && playAudio) {
            aSource.PlayOneShot(winClip);
        }

        win = value;
        winText.text = winMessage;
        winPanel.SetActive(value);
        cfPanel.SetActive(!value);
        print("Win panel called.");

        customAds.instance.showCustomIconAds(value);
    }

    public void showWinPanel(bool value, bool playAudio, AudioClip clip) {
        adsController.instance.showInterstitial();

        if (clip && playAudio) {
            aSource.PlayOneShot(clip);
        }

        win = value;
        winText.text = winMessage;
        winPanel.SetActive(value);
        cfPanel.SetActive(!value);
        print("Win panel called.");

        customAds.instance.showCustomIconAds(value);
    }

    public void showWinPanel(bool value, string message) {
        adsController.instance.showInterstitial();

        if (winClip) {
            aSource.PlayOneShot(winClip);
        }

        win = value;
        winText.text = message;
        winPanel.SetActive(value);
        cfPanel.SetActive(!value);
        print("Win panel called.");

        customAds.instance.showCustomIconAds(value);
    }

    public IEnumerator showWinPanel(bool value, string message, float delay) {
        yield return new WaitForSecondsRealtime(delay);
        adsController.instance.showInterstitial();

        if (winClip) {
            aSource.PlayOneShot(winClip);
        }

        win = value;
        winText.text = message;
        winPanel.SetActive(value);
        cfPanel.SetActive(!value);
        print("Win panel called.");

        customAds.instance.showCustomIconAds(value);
    }

    /// <summary>
    /// method to show the pause ui .
    /// </summary>
    public void showPausePanel(bool value) {
        pausePanel.SetActive(value);
        paused = value;
        StartAppAd.instance.showOfferAd();
        customAds.instance.showCustomIconAds(value);

        if (value) {
            Time.timeScale = 0.001f; //causes a minor osscilation of the camera when the game is paused.
        }
        else {
            Time.timeScale = 1;
        }

        cfPanel.SetActive(!value);
        print("Pause panel called.");
    }

    /// <summary>
    /// method to show the objective ui .
    /// Objective panel only shows the description of the level. 
    /// </summary>
    public void showObjectivePanel(bool value) {
        if (objectiveClip) {
            aSource.PlayOneShot(objectiveClip);
        }

        gameStarted = !value;
        objectivePanel.SetActive(value);
        cfPanel.SetActive(!value);
        print("Objective panel called.");

        if (customAds.instance) {
            customAds.instance.showCustomIconAds(value);
        }
    }

    /// <summary>
    /// method to reload the current scene. 
    /// this button is attached to the restart button.
    /// </summary>
    public void restartButton() {
        if (adsController.instance) {
            adsController.instance.showInterstitial();
        }

        Time.timeScale = 1;
        Application.LoadLevel(Application.loadedLevel); //avoid changing.
    }

    /// <summary>
    /// method to load the mainmenu scene.
    /// attach this method to the mainmenu button.
    /// </summary>
    public void mainmenuButton() {
        Application.LoadLevel("mainmenu"); //change name to your main menu.
    }

    public void watchVideoButton() {
        print("Watch video is requested.");
        print("Rewarded Video Called.");
        adsController.instance.showRewardedVideo();
    }

}
