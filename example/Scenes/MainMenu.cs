// Scene 0, "mainmenu": the menu, its panels, the level locks and the loading screen.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class MainMenuScene
{
    /// <summary>The mods and their level keys, shared with the level scene.</summary>
    public static readonly string[] Mods = { "City", "Desert" };
    /// <summary>
    /// Levels are zero-based here but one-based in the key: LevelKey(1, 0) gives "Desert Level 1".
    /// </summary>
    public static string LevelKey(int mod, int level) { return Mods[mod] + " Level " + (level + 1); }

    public static void Build()
    {
        Ads();
        Transform canvas = Ui("Canvas").transform;
        mainUi m = Ui("Main Menu", canvas).AddComponent<mainUi>();
        Transform t = m.transform;
        m.rateUsLinkAndroid = "market://details?id=com.example.cargame";
        m.moreGamesLinkAndroid = "market://search?q=pub:Example";
        m.email = "support@example.com";
        m.packageName = "com.example.cargame";
        m.delay = 1;

        m.mainPanel = Ui("Main Panel", t);
        Btn("Play", m.mainPanel.transform, m.showLevelSelection);
        Btn("Help", m.mainPanel.transform, m.showHelpPanel);
        Btn("Rate", m.mainPanel.transform, m.rateGame);
        Btn("More Games", m.mainPanel.transform, m.moreGames);
        Btn("Feedback", m.mainPanel.transform, m.sendFeedback);
        Btn("Exit", m.mainPanel.transform, m.showExitPanel);

        m.levelSelectionPanel = Ui("Level Selection Panel", t, false);
        Transform ls = m.levelSelectionPanel.transform;
        // Missions and Level Editor go into totalScenes, each paired with a playerprefsString;
        // Garage and Back are created only as buttons.
        m.totalScenes.Add(new mainUi.scenes { playerprefsString = "Missions", sceneButton = Btn("Missions", ls, m.showModSelection) });
        m.totalScenes.Add(new mainUi.scenes { playerprefsString = "Level Editor", sceneButton = Btn("Level Editor", ls, () => m.loadLevel("editor"), true, false) });
        Btn("Garage", ls, () => m.loadLevel("Garrage"));
        // Each panel's Back, Close or No button calls the same mainUi method as the button that
        // opened the panel.
        Btn("Back", ls, m.showLevelSelection);

        m.modSelection = Ui("Mod Selection Panel", t, false);
        for (int i = 0; i < Mods.Length; i++)
        {
            // Copies of the loop counter for the lambdas: capturing i itself would leave every
            // click seeing its final value, 2, and Mods[2] is out of range.
            int mod = i;
            // Each mod gets its own level panel, nested under the mod selection panel.
            var entry = new mainUi.mod { modName = Mods[i], levels = new List<mainUi.mod.level>(), levelPanel = Ui(Mods[i] + " Levels", m.modSelection.transform, false) };
            // setMod runs before showSubLevelSelection, both with the same index.
            Btn(Mods[i], m.modSelection.transform, () => { m.setMod(mod); m.showSubLevelSelection(mod); });
            // Three levels per mod give six level buttons, keyed "City Level 1" to "Desert Level
            // 3".
            for (int j = 0; j < 3; j++)
            {
                int level = j;
                // LevelKey gets i and j directly because it runs now; only the click lambda needs
                // the captured level. The last argument is true just for each mod's first level.
                entry.levels.Add(new mainUi.mod.level { playerprefsString = LevelKey(i, j), sceneButton = Btn(LevelKey(i, j), entry.levelPanel.transform, () => { m.loadLevel("level"); m.setLevel(level); }, true, j == 0) });
            }
            // This Back hides the level panel directly instead of going through mainUi.
            Btn("Back", entry.levelPanel.transform, () => entry.levelPanel.SetActive(false));
            m.mods.Add(entry);
        }
        Btn("Back", m.modSelection.transform, m.showModSelection);

        m.helpPanel = Ui("Help Panel", t, false);
        Txt("Help Text", m.helpPanel.transform, "Drive through the targets before the time runs out.");
        Btn("Close", m.helpPanel.transform, m.showHelpPanel);

        m.exitPanel = Ui("Exit Panel", t, false);
        // Both house-ad lambdas capture exit, so they call LinkOpen on the component added here.
        exitJsonPanel exit = m.exitPanel.AddComponent<exitJsonPanel>();
        exit.Btn1 = Btn("House Ad 1", m.exitPanel.transform, () => exit.LinkOpen(0));
        exit.Btn2 = Btn("House Ad 2", m.exitPanel.transform, () => exit.LinkOpen(2));
        Btn("Yes", m.exitPanel.transform, m.quit);
        Btn("No", m.exitPanel.transform, m.showExitPanel);

        m.loadingPanel = Ui("Loading Panel", t, false);
        m.progressText = Txt("Progress Text", m.loadingPanel.transform, "0%");
        m.loadingBar = Img("Loading Bar", m.loadingPanel.transform);
        // Continue gets no click handler here; it is kept in loadingButton with progressText and
        // loadingBar.
        m.loadingButton = Btn("Continue", m.loadingPanel.transform, null, false);
    }
}
