// The mission level's jobs, played through the player stand-in.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Tests read activeSelf on the result for objects they expect to be hidden, so this lookup has
    /// to return inactive objects as well as active ones.
    /// </summary>
    static GameObject Find(string name) { return Host.Find(name, false); }
    /// <summary>
    /// Counts only whole log lines equal to the given text. Splitting on '\n' matches how Play.Log
    /// joins the lines. For example, "a\nb\na" with "a" gives 2, and a line with extra text after
    /// "a" is not counted.
    /// </summary>
    static int Count(string log, string line) { return log.Split('\n').Count(l => l == line); }

    /// <summary>
    /// Prefix of the log line for each one-shot sound. The trigger test strips it to compare the
    /// clip names in the order they played.
    /// </summary>
    const string Shot = "AudioSource.PlayOneShot: ";

    /// <summary>
    /// Add is private and is reached only by name, through a trigger's sendMessage action added in
    /// the trigger test. Each call adds the action's integer, so one call with 3 leaves total at 3.
    /// </summary>
    class Tally : MonoBehaviour { public int total; void Add(int n) { total += n; } }

    /// <summary>A new game straight in the level (City Level 1), its objective panel closed unless asked.</summary>
    static void Level(bool start = true)
    {
        // With no argument, Play.Start picks a new temp data folder for this game.
        Play.Start();
        Play.Run("scene level", "frames 1");
        // With start false the objective panel stays open. The timer test relies on this to check
        // that the clock does not run before Start is clicked.
        if (start) Play.Run("click Start");
    }

    [Fact]
    public void StartActivatesTheChosenLevelAndShowsItsObjective()
    {
        Play.Start();
        // Marking Desert Level 1 finished before the menu opens is what the test expects to make
        // Desert Level 2 clickable. It is also why levels[0].isCompleted reads true below.
        PlayerPrefs.SetString("Desert Level 1", "finished");
        // The 1.5 second wait covers the menu's loading delay. The main menu test shows the scene
        // switch lands between 0.9 and 1.1 seconds after the bar fills. The two frames then let
        // the level scene set itself up.
        Play.Run("scene mainmenu", "frames 1", "click Play", "click Missions", "click Desert", "click \"Desert Level 2\"", "wait 1.5", "frames 2");
        var ma = modActivator.instance;
        // Both indices are zero-based: Desert is mod 1 and its second level is level 1, the same
        // as mods[1].levels[1] below.
        Assert.Equal(1, ma.modIndex);
        Assert.Equal(1, ma.currentLevelIndex);
        Assert.True(Find("Desert Level 2").activeInHierarchy);
        Assert.False(Find("City").activeSelf);
        Assert.False(Find("Desert Level 1").activeSelf);
        Assert.True(ma.mods[1].levels[0].isCompleted);
        Assert.False(ma.mods[1].levels[1].isCompleted);
        // Both managers carry this level's target count of 3, where City Level 1 uses 2. The score
        // text and the objective sentence both show that number.
        Assert.Equal(3, gameManager.instance.scoresToWin);
        Assert.Equal(3, scoresManager.instance.scoresToWin);
        Assert.Equal("0 / 3", Play.Get<Text>("Score Text").text);
        Assert.Equal("Drive through the 3 targets before the time runs out.", Play.Get<Text>("Objective Text").text);
        Assert.True(Find("Objective Panel").activeSelf);
        Assert.False(Find("Controls").activeSelf);
        Play.Run("click Start");
        Assert.False(Find("Objective Panel").activeSelf);
        Assert.True(Find("Controls").activeSelf);
        Assert.True(inGameUiManager.instance.gameStarted);
    }

    [Fact]
    public void TargetsWinTheLevelAndUnlockTheNext()
    {
        Level();
        // Driving into one target logs exactly two vibrations and moves the score from 0 to 1 of
        // 2.
        string log = Play.Run("enter Buggy \"Target 1\"");
        Assert.Equal(2, Count(log, "Handheld.Vibrate"));
        Assert.Equal("1 / 2", Play.Get<Text>("Score Text").text);
        // The win panel is expected between 1.9 and 2.1 seconds after the second target, not at
        // the moment of the last score.
        Play.Run("enter Buggy \"Target 2\"", "wait 1.9");
        Assert.False(Find("Win Panel").activeSelf);
        Play.Run("wait 0.2");
        Assert.True(Find("Win Panel").activeSelf);
        Assert.Equal("Mission Accomplished!", Play.Get<Text>("Win Text").text);
        // A win writes the level's and the mission's progress to PlayerPrefs, unlocks the editor,
        // pays 500 cash and stores 1 as the current level.
        Assert.Equal("finished", PlayerPrefs.GetString("City Level 1"));
        Assert.Equal("finished", PlayerPrefs.GetString("Missions"));
        Assert.Equal("unlocked", PlayerPrefs.GetString("Level Editor"));
        Assert.Equal(500, PlayerPrefs.GetInt("cash"));
        Assert.Equal(1, PlayerPrefs.GetInt("Current Level"));
        // Cash stays at 500 after another score, so the reward is paid only once per win.
        Play.Run("call \"Game Manager\" increaseScore");
        Assert.Equal(500, PlayerPrefs.GetInt("cash"));

        // With true, the call also counts a freed hostage: the hostage count goes to 1 and its
        // text shows, while scores stays at its target of 2.
        Play.Run("call \"Game Manager\" increaseScore true");
        Assert.Equal(1, gameManager.instance.numberOfHostagesFreed);
        Assert.Equal(2, gameManager.instance.scores);
        Assert.Equal("1", Play.Get<Text>("Hostages Text").text);
        Assert.True(Find("Total Hostages Text").activeSelf);

        // Returning to the menu re-reads the saved keys, so the next City level and the Level
        // Editor button become clickable.
        Play.Run("click \"Main Menu\"", "frames 2", "click Play", "click Missions", "click City");
        Assert.True(Play.Get<Button>("City Level 2").interactable);
        Assert.True(Play.Get<Button>("Level Editor").interactable);
    }

    [Fact]
    public void ScoresManagerRunsItsActionsAtItsTarget()
    {
        Level();
        // With a target of 2, the first call leaves the manager incomplete and its exit sign
        // hidden.
        string log = Play.Run("call \"Scores Manager\" increaseScore");
        Assert.False(scoresManager.instance.completed);
        Assert.False(Find("Exit Sign").activeSelf);
        // The second call reaches the target and runs every configured action: opening the gate,
        // messages that kill Enemy and Robot, showing the sign, dropping the barrier, enabling the
        // pedestrian's AI and disabling the cage trigger.
        log = Play.Run("call \"Scores Manager\" increaseScore");
        Assert.True(scoresManager.instance.completed);
        Assert.Equal("2 / 2", Play.Get<Text>("Targets Text").text);
        Assert.True(Play.Get<Animator>("Exit Gate").GetBool("open"));
        Assert.Contains("Sending messages to: Enemy", log);
        Assert.Contains("Sending messages to: Robot", log);
        Assert.True(Play.Get<CharHealth>("Enemy").dead && Play.Get<CharHealth>("Robot").dead);
        Assert.True(Find("Exit Sign").activeSelf);
        Assert.False(Find("Exit Barrier").activeSelf);
        Assert.True(Play.Get<AICharacterControl>("Pedestrian").enabled);
        Assert.False(Play.Get<awesomeTrigger>("Cage").enabled);
        // A third call leaves currentScores at 2, so the count stops at the target.
        Play.Run("call \"Scores Manager\" increaseScore");
        Assert.Equal(2, scoresManager.instance.currentScores);
    }

    [Fact]
    public void TriggersRunTheirActionsForTaggedColliders()
    {
        Level();
        // An empty log means the Enemy's entry ran none of the checkpoint's actions, while the
        // Buggy's entry runs all of them.
        Assert.Equal("", Play.Run("enter Enemy Checkpoint"));
        string log = Play.Run("enter Buggy Checkpoint");
        Assert.True(Play.Get<Animator>("Flag").GetBool("raise"));
        Assert.Equal(1, gameManager.instance.numberOfHostagesFreed);
        Assert.True(Find("Ramp").activeSelf);
        Assert.False(Find("Roadblock").activeSelf);
        Assert.True(Play.Get<ThirdPersonCharacter>("Pedestrian").enabled);
        Assert.False(Play.Get<awesomeTrigger>("Checkpoint").enabled);
        Assert.Equal(1, gameManager.instance.scores);
        // Only sound lines are compared, in order, so this also checks that the actions run in
        // their listed order.
        Assert.Equal(new[] { "Ramp Up", "Roadblock Down", "Hostage Free", "Checkpoint Closed" },
            log.Split('\n').Where(l => l.StartsWith(Shot)).Select(l => l.Substring(Shot.Length)));

        // A Tally is attached to the cage, and an action is appended that sends Add with
        // integerValue 3 to it. This proves that integer values reach the message target.
        Tally tally = Find("Cage").AddComponent<Tally>();
        Play.Get<awesomeTrigger>("Cage").actions.Add(new awesomeTrigger.action { integerValue = 3, sendMessageClass = new awesomeTrigger.action.sendMessage { functionName = "Add", otherGameObject = tally.gameObject } });
        // An untagged Enemy pressing E frees no one. The Buggy holding E for three frames also
        // frees no one until the key is released; the release then raises the count from 1 to 2.
        Play.Run("enter Enemy Cage", "key E");
        Assert.Equal(1, gameManager.instance.numberOfHostagesFreed);
        Play.Run("enter Buggy Cage", "hold E", "frames 3");
        Assert.Equal(1, gameManager.instance.numberOfHostagesFreed);
        Play.Run("release E", "frames 1");
        Assert.Equal(2, gameManager.instance.numberOfHostagesFreed);
        Assert.Equal(3, tally.total);
        // Further presses after the release free no one, so the cage acts once.
        Play.Run("key E", "key E");
        Assert.Equal(2, gameManager.instance.numberOfHostagesFreed);
    }

    [Fact]
    public void TimerCountsDownShowsTheRewardedPanelAndResets()
    {
        // Without clicking Start, three seconds pass and remainingTime stays at 30.
        Level(false);
        var tc = TimeController.instance;
        Play.Run("wait 3");
        Assert.Equal(30, tc.remainingTime);
        Play.Run("click Start", "wait 5");
        // Five seconds after Start, 30 counts down to 25 or 26 depending on frame timing. The
        // label embeds the same number, for example "Timer: 25 / 30".
        Assert.InRange(tc.remainingTime, 25, 26);
        Assert.Equal("Timer: " + tc.remainingTime + " / 30", tc.timeText.text);
        // Twenty-seven more seconds, 32 in all, run past the 30-second limit, setting timeUp and
        // opening the rewarded panel.
        Play.Run("wait 27");
        Assert.True(tc.timeUp);
        Assert.True(Find("Rewarded Game Over Panel").activeSelf);
        Assert.Equal("Time's up! Watch a video for more time.", Play.Get<Text>("Rewarded Game Over Text").text);
        Play.Run("wait 2");
        // Time keeps running at scale 1 after the rewarded panel opens, so running out does not
        // pause the game here.
        Assert.Equal(1, Time.timeScale);

        // Watching the video closes the panel, clears timeUp and restores 30 seconds. After 1.1
        // seconds the count reads 29.
        Play.Run("click \"Watch Video\"");
        Assert.False(Find("Rewarded Game Over Panel").activeSelf);
        Assert.False(tc.timeUp);
        Assert.Equal(30, tc.remainingTime);
        Play.Run("wait 1.1");
        Assert.Equal(29, tc.remainingTime);

        // Nothing ends the game before the next tick: the timer stops it.
        tc.actions[0].sendMessageClass.delay = 5;
        // Runs the clock out again. With the first action delayed, the check is that time stops at
        // scale 0 and the rewarded panel stays hidden.
        Play.Run("frames 1600");
        Assert.Equal(0, Time.timeScale);
        Assert.False(Find("Rewarded Game Over Panel").activeSelf);
    }

    [Fact]
    public void CharactersDieFromFastHitsAndTakeDamage()
    {
        Level();
        CharHealth ped = Play.Get<CharHealth>("Pedestrian"), enemy = Play.Get<CharHealth>("Enemy"), robot = Play.Get<CharHealth>("Robot");
        // A hit at speed 9 leaves the pedestrian alive, with a kinematic ragdoll and disabled
        // colliders. A hit at 10 kills it, so the lethal threshold lies between 9 and 10.
        Play.Run("hit Buggy Pedestrian 0 0 9");
        Assert.False(ped.dead);
        Assert.All(ped.ragdollObject, r => Assert.True(r.isKinematic));
        Assert.All(ped.colliderObject, c => Assert.False(c.enabled));
        Assert.Contains("Hostage killed, mission failed.", Play.Run("hit Buggy Pedestrian 0 0 10"));
        Assert.True(ped.dead);
        Assert.All(ped.ragdollObject, r => Assert.False(r.isKinematic));
        Assert.All(ped.colliderObject, c => Assert.True(c.enabled));
        // Two upward pushes of 50 are expected to leave the first ragdoll body moving up at 1, to
        // three decimals.
        ped.applyForce(Vector3.up * 50);
        ped.applyForce(Vector3.up * 50);
        Assert.Equal(1, ped.ragdollObject[0].velocity.y, 3);

        // One OnHit is expected to take between 10 and 50 health off 100. The bar fill follows
        // health / 100, so 70 health gives 0.7, and the hit animation plays on animator layer 2.
        Play.Run("call Enemy OnHit", "frames 1");
        Assert.InRange(enemy.currentHealth, 50, 90);
        Assert.True(enemy.GetComponent<Animator>().GetCurrentAnimatorStateInfo(2).IsName("hit"));
        Assert.Equal(enemy.currentHealth / 100, enemy.healthBar.fillAmount, 3);
        // A hit of magnitude 11 from the other direction also kills. Death drops the weapon loose
        // with its own Rigidbody and BoxCollider, removes the muzzle and empties the bar.
        Play.Run("hit Buggy Enemy 0 0 -11", "frames 1");
        Assert.True(enemy.dead);
        Assert.Null(enemy.weaponObject.transform.parent);
        Assert.NotNull(enemy.weaponObject.GetComponent<Rigidbody>());
        Assert.NotNull(enemy.weaponObject.GetComponent<BoxCollider>());
        // Compares with Unity's overloaded == because a destroyed object only equals null through
        // that operator.
        Assert.True(enemy.muzzle == null);
        Assert.Equal(0, enemy.healthBar.fillAmount);

        // While invincible, OnHitCar leaves health at 100. Once the flag is cleared, a single call
        // kills the robot, sets fallback and enables its colliders.
        robot.invincible = true;
        Play.Run("call Robot OnHitCar");
        Assert.Equal(100, robot.currentHealth);
        robot.invincible = false;
        Play.Run("call Robot OnHitCar");
        Assert.True(robot.dead);
        Assert.True(robot.GetComponent<Animator>().GetBool("fallback"));
        Assert.All(robot.colliderObject, c => Assert.True(c.enabled));
    }

    [Fact]
    public void InGameUiPausesShowsPanelsAndLoadsScenes()
    {
        Level();
        var ui = inGameUiManager.instance;
        // Escape pauses at a time scale of 0.001 rather than 0, shows an offer ad and an icon ad.
        // P resumes at scale 1.
        string log = Play.Run("key Escape");
        Assert.True(ui.pausePanel.activeSelf);
        Assert.Equal(0.001f, Time.timeScale);
        Assert.Contains("[StartApp] offer ad shown", log);
        Assert.True(Find("Icon Ad 1").activeSelf);
        Play.Run("key P");
        Assert.False(ui.pausePanel.activeSelf);
        Assert.Equal(1, Time.timeScale);

        // Hides the panel first so each call must show it again. With a delay, the panel must
        // still be hidden right after the call and visible after the wait plus five frames. A
        // one-shot sound must be logged exactly when sound is not null, and it must carry that
        // clip's name.
        void Shows(Action show, GameObject panel, Text text, string message, string sound, float delay = 0)
        {
            panel.SetActive(false);
            string log = Play.Log(show);
            if (delay > 0) { Assert.False(panel.activeSelf); log += Play.Run("wait " + delay, "frames 5"); }
            Assert.True(panel.activeSelf);
            Assert.Equal(message, text.text);
            Assert.Contains("Show Interstitial function called.", log);
            Assert.Equal(sound != null, log.Contains("AudioSource.PlayOneShot"));
            if (sound != null) Assert.Contains(Shot + sound, log);
        }
        // The clip named Crash is passed as a custom sound, and the test expects it to replace the
        // default Lose or Win sound.
        var clip = new AudioClip { name = "Crash" };
        Shows(() => ui.StartCoroutine(ui.showGameOverPanel(true, 1)), ui.gameOverPanel, ui.gameoverText, "Game Over!", "Game Over", 1);
        Shows(() => ui.showGameOverPanel(true), ui.gameOverPanel, ui.gameoverText, "Game Over!", "Game Over");
        Shows(() => ui.StartCoroutine(ui.showGameOverPanel(true, "Wrecked!", 1)), ui.gameOverPanel, ui.gameoverText, "Wrecked!", "Game Over", 1);
        Shows(() => ui.showGameOverRewardedVideoPanel(true), ui.gameOverPanelRewardedVideo, ui.gameoverTextRewardVideo, "Time's up! Watch a video for more time.", "Game Over");
        Shows(() => ui.showLosePanel(true), ui.losePanel, ui.loseText, "You Lose!", "Lose");
        Shows(() => ui.showLosePanel(true, false), ui.losePanel, ui.loseText, "You Lose!", null);
        Shows(() => ui.showLosePanel(true, true, clip), ui.losePanel, ui.loseText, "You Lose!", "Crash");
        Shows(() => ui.showLosePanel(true, "Busted!"), ui.losePanel, ui.loseText, "Busted!", "Lose");
        Shows(() => ui.StartCoroutine(ui.showLosePanel(true, "Caught!", 1)), ui.losePanel, ui.loseText, "Caught!", "Lose", 1);
        Shows(() => ui.showWinPanel(true), ui.winPanel, ui.winText, "Level Complete!", "Win");
        Shows(() => ui.showWinPanel(true, false), ui.winPanel, ui.winText, "Level Complete!", null);
        Shows(() => ui.showWinPanel(true, true, clip), ui.winPanel, ui.winText, "Level Complete!", "Crash");
        Shows(() => ui.showWinPanel(true, "Well done!"), ui.winPanel, ui.winText, "Well done!", "Win");
        Shows(() => ui.StartCoroutine(ui.showWinPanel(true, "Great!", 1)), ui.winPanel, ui.winText, "Great!", "Win", 1);
        // After the lose and win panels the on-screen controls are expected hidden.
        Assert.False(Find("Controls").activeSelf);
        // A delayed game over does not come after a win.
        ui.gameOverPanel.SetActive(false);
        Play.Run("call \"UI Manager\" showGameOverPanel false");
        ui.StartCoroutine(ui.showGameOverPanel(true, 0.5f));
        Play.Run("wait 1");
        Assert.False(ui.gameOverPanel.activeSelf);

        ui.gameOverPanelRewardedVideo.SetActive(true);
        // The Watch Video button on the rewarded panel requests an Appodeal rewarded video.
        Assert.Contains("[Appodeal] show REWARDED_VIDEO", Play.Run("click \"Watch Video\""));
        ui.losePanel.SetActive(true);
        // Restart reloads the level: a new UI manager instance, gameOver false and the objective
        // panel open again. Pause and Main Menu then load scene index 0.
        Play.Run("click Restart", "frames 2");
        Assert.NotSame(ui, inGameUiManager.instance);
        Assert.False(inGameUiManager.instance.gameOver);
        Assert.True(Find("Objective Panel").activeSelf);
        Play.Run("click Start", "click Pause", "click \"Main Menu\"", "frames 1");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void NextLevelLoadsAfterTheDelayOrOnContinue()
    {
        Level();
        // Waiting 2.1 seconds lets the win panel appear before Next is clicked. After 3 frames the
        // bar reads 0.3 and "30", after 7 more it reads 1 and "100", a step of 0.1 per frame.
        Play.Run("enter Buggy \"Target 1\"", "enter Buggy \"Target 2\"", "wait 2.1", "click Next", "frames 3");
        var gm = gameManager.instance;
        Assert.True(gm.loadingPanel.activeSelf);
        Assert.Equal(0.3f, gm.loadingBar.fillAmount, 3);
        Assert.Equal("30", gm.progressText.text);
        Play.Run("frames 7");
        Assert.Equal("100", gm.progressText.text);
        Assert.Equal(1, gm.loadingBar.fillAmount, 3);
        // The scene switch is expected between 0.9 and 1.1 seconds after the bar fills, which the
        // manager instance check detects.
        Play.Run("wait 0.9");
        Assert.Same(gm, gameManager.instance);
        Play.Run("wait 0.2");
        Assert.NotSame(gm, gameManager.instance);
        Assert.True(Find("City Level 2").activeInHierarchy);

        gm = gameManager.instance;
        // With onButton loading, the bar finishes and the Continue button appears, but the scene
        // stays until Continue is clicked.
        gm.loadingType = gameManager.type.onButton;
        Play.Run("call \"Game Manager\" loadLevel", "frames 12", "wait 2");
        Assert.True(gm.loadingButton.gameObject.activeSelf);
        Assert.Same(gm, gameManager.instance);
        Play.Run("click Continue", "frames 1");
        Assert.NotSame(gm, gameManager.instance);
    }

    [Fact]
    public void FinishingPointStopsTheVehicle()
    {
        Level();
        // Reaching Finish takes control away from the car and plays the confetti.
        Play.Run("enter Buggy Finish");
        Assert.False(Play.Get<RCC_CarControllerV3>("Buggy").canControl);
        Assert.True(Play.Get<ParticleSystem>("Confetti").isPlaying);
    }
}
