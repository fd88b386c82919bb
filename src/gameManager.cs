/*
 * Tracks the level's score toward scoresToWin, records win progress in PlayerPrefs, and drives
 * asynchronous loading of the next scene behind a loading panel. loadLevel starts the load with
 * scene activation held back; Update then feeds progress to the bar each frame, and once the load
 * reaches 0.9 it activates the scene after a delay or through a continue button, depending on
 * loadingType. Other scripts count objectives or hostages through the static instance's
 * increaseScore overloads.
 */
using UnityEngine;
using UnityEngine.UI;

public class gameManager : MonoBehaviour {


	public static gameManager instance;

	public enum score {scorebased, free}
	public score scoreType;

	public int scores;
	public int scoresToWin;

	public Text scoreText;


	[Space(10)]
	[Header("Loading Area:")]
	public type loadingType;
	public enum type{autoDelayed, onButton}

	public AsyncOperation async;

	public GameObject loadingPanel;
	[Space(5)]
	public Image loadingBar;
	public Text progressText;
	[Space(5)]
	public bool loadCompleted;
	public bool isLoading;
	public float delay;
	[Space(5)]
	public Button loadingButton;

	public string sceneName;

	[Space(10)]
	public string playerprefsString;
	public string nextPrefsString;

	[Space(10)]
	public Text numberOfKills;
	public Text cashEarned;
	public Text totalCash;
	public int totalCashEarned;

	public Text HoverCashText;

	public Text numberOfHostagesText;
	public int numberOfHostagesFreed;
	public Text totalHostagesText;

	public int CashReward = 500;

	[Space(10)]
	public float delayBetweenWin = 5f;

	void Awake ()
	{
		instance = this;

		if (scoreText)
		{
			scoreText.text = scores + " / " + scoresToWin;
		}

		// The first run of a level records it as unfinished; an existing value, including
		// finished, is left alone.
		if (!PlayerPrefs.HasKey (playerprefsString))
		{
			PlayerPrefs.SetString (playerprefsString, "unfinished");
			PlayerPrefs.Save ();
		}

		if (loadingType == type.onButton)
		{
			// The continue button stays hidden until handleLoading enables it.
			loadingButton.gameObject.SetActive (false);
		}

	}


	void Update ()
	{
		handleLoading ();
	}

	void handleLoading ()
	{
		if (isLoading && !loadCompleted)
		{
			// While activation is held back, Unity's progress stops at 0.9, so adding 0.1 lets the
			// bar fill. Example: progress 0.45 shows a fill of 0.55 and the text 55.
			loadingBar.fillAmount = async.progress + 0.1f;
			progressText.text = ((async.progress + 0.1f) * 100).ToString ("##");

			if (async.progress >= 0.9f)
			{
				async.allowSceneActivation = false;
				// loadCompleted keeps this block to one pass, so the Invoke runs once and the
				// listener is added once.
				loadCompleted = true;

				switch (loadingType)
				{
				case type.autoDelayed:

					Invoke ("activateScene", delay);

					break;

				case type.onButton:

					loadingButton.gameObject.SetActive (true);

					loadingButton.onClick.AddListener (() =>
					{
						activateScene ();
					});

					print ("Loading is finished and continue button is enabled.");

					break;
				}
			}
		}
	}

	public void loadLevel ()
	{
		isLoading = true;
		loadingPanel.SetActive (isLoading);

		// Activation stays off until activateScene, so the new scene does not replace this one
		// while the bar is showing.
		async = Application.LoadLevelAsync (sceneName);
		async.allowSceneActivation = false;
		print ("Loading " + sceneName + "Level...");
	}

	public void activateScene ()
	{
		async.allowSceneActivation = true;
	}

	/// <summary>
	/// Scores are capped at scoresToWin. With scoresToWin 3, the third call triggers the win,
	/// unless the game is over or already won.
	/// </summary>
	public void increaseScore ()
	{
		if (scoreType == score.scorebased)
		{
			if (scores < scoresToWin)
			{
				scores += 1;
			}


			// Setting win here keeps later calls from repeating the reward; they only refresh the
			// text.
			if (scores >= scoresToWin && !inGameUiManager.instance.gameOver && !inGameUiManager.instance.win)
			{
				inGameUiManager.instance.win = true;

				StartCoroutine (inGameUiManager.instance.showWinPanel (true, "Mission Accomplished!", delayBetweenWin));

				PlayerPrefs.SetString (playerprefsString, "finished");

				PlayerPrefs.SetString (nextPrefsString, "unlocked");

				PlayerPrefs.Save ();

				// Adds CashReward to the saved cash; 1000 becomes 1500 with the default.
				int val = PlayerPrefs.GetInt("cash");
				print("Prev Cash: "+val);
				val += CashReward;
				PlayerPrefs.SetInt("cash", val);
				print("Cash: " + val);

				modActivator.instance.saveProgress ();

			}

			if (scoreText)
			{
				scoreText.text = scores + " / " + scoresToWin;
			}
		}
	}

	/// <summary>
	/// Counts freed hostages instead of scores and never triggers a win; it counts only when
	/// scoring is score-based and trackHostages is true, showing the text objects on first use.
	/// </summary>
	public void increaseScore (bool trackHostages)
	{
		if (scoreType == score.scorebased && trackHostages)
		{
			numberOfHostagesFreed += 1;
            if (numberOfHostagesText)
            {
                if (!numberOfHostagesText.gameObject.activeSelf)
                {
                    numberOfHostagesText.gameObject.SetActive(true);
                }
                numberOfHostagesText.text = numberOfHostagesFreed.ToString();
            }

            if (totalHostagesText)
            {
                if (!totalHostagesText.gameObject.activeSelf)
                {
                    totalHostagesText.gameObject.SetActive(true);
                }
            }

        }
	}


}
