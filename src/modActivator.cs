using System.Collections.Generic;
using UnityEngine;

public class modActivator : MonoBehaviour {
    // Summary:
    //     This is the addon which enables a mod and its subsequent levels and locks others.
    //     
    //  YOU ARE ONLY ALLOWED TO USE ONE MOD AT A TIME BECAUSE OF A UNITY INSTANTIATION BUG.
    //          
    #region singleton
    public static modActivator instance;
    #endregion

    [System.Serializable]
    public class mod {
        public string modName;
        public GameObject modLevelsObject;
        [System.Serializable]
        public class level {
            public string playerprefsString;
            public GameObject levelObject;
            public bool isCompleted;
            [TextArea(5, 10), Space(10)]
            public string discription;
        }

        [Header("Levels: ")]
        public List<level> levels;
    }

    [Space(10)]
    public List<mod> mods;

    public int modIndex;
    public int currentLevelIndex;

    /// <summary>player prefs key for mod index.</summary>
    public string modString = "mod";

    /// <summary>player prefs key for current level index.</summary>
    [Space(10)]
    public string currentLevelString = "Current Level";


    [Space(10)]
    public scoresManager scoresManager;
    public gameManager gameManager;
    public inGameUiManager uiManager;

    /// <summary>If the player wants to reset thier game. just make this true.</summary> 
    public bool removePrefs;

    void Awake() {
        if (removePrefs) {
            PlayerPrefs.DeleteAll();
        }

        instance = this;

        modIndex = PlayerPrefs.GetInt(modString);
        currentLevelIndex = PlayerPrefs.GetInt(currentLevelString);

        if (global::gameManager.instance && !this.gameManager) {
            this.gameManager = global::gameManager.instance;
        }
        if (global::scoresManager.instance && !this.scoresManager) {
            this.scoresManager = global::scoresManager.instance;
        }


        for (int i = 0; i < mods.Count; i++) {
            if (i == modIndex) {
                mods[i].modLevelsObject.SetActive(true);
            }
        }

        for (int i = 0; i < mods[modIndex].levels.Count; i++) {
            if (PlayerPrefs.GetString(mods[modIndex].levels[i].playerprefsString) == "finished") {
                mods[modIndex].levels[i].isCompleted = true;
            }

            if (i == currentLevelIndex) {
                mods[modIndex].levels[currentLevelIndex].levelObject.SetActive(true);

                if (this.scoresManager) {
                    this.scoresManager.scoresToWin = mods[modIndex].levels[currentLevelIndex].levelObject.transform.GetChild(1).GetComponentsInChildren<completionPoint>(true).Length;
                }

                if (this.gameManager) {
                    this.gameManager.scoresToWin = mods[modIndex].levels[currentLevelIndex].levelObject.transform.GetChild(1).GetComponentsInChildren<completionPoint>(true).Length;
                }

                uiManager.objectiveDescription = mods[modIndex].levels[i].discription;
                print(mods[modIndex].modName + "/" + mods[modIndex].levels[currentLevelIndex].playerprefsString + " activated.");
            }
        }
    }

    /// <summary>
    /// This method is for saving the player progress.
    /// Call this method whenever there is success.
    /// Attach this method to the win panel continue button.
    /// </summary>
    public void saveProgress() {
        PlayerPrefs.SetString(mods[modIndex].levels[currentLevelIndex].playerprefsString, "finished");

        //enables the next scene.
        if (currentLevelIndex + 1 < mods[modIndex].levels.Count) {
            currentLevelIndex++;
        }

        PlayerPrefs.SetInt(currentLevelString, currentLevelIndex);
        print("Level " + mods[modIndex].levels[currentLevelIndex].playerprefsString + " saved.");
    }
}
