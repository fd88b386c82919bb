// Scene 3, "level": a mission level: the mods and their levels with targets, score, timer, triggers,
// characters, a breakable wall, the finishing point, the garage's vehicles and the in-game panels.
using System.Collections.Generic;
using EVP;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using static Build;
using AT = awesomeTrigger.action;
using SA = scoresManager.action;

/// <summary>
/// Builds the mission level scene in code and wires its managers together. For each mod in
/// MainMenuScene.Mods it makes an inactive mod object holding three inactive levels, keyed by
/// MainMenuScene.LevelKey, each with a row of completion points that raise the score in both
/// gameManager and scoresManager. It then builds the in-game panels, the timer, three characters,
/// two awesomeTrigger objects, a breakable wall, the finishing point and the vehicles. The
/// scoresManager and trigger action lists mix animator, message, activate, deactivate, enable and
/// disable steps that point at characters and props, so those objects are created before the lists
/// are filled.
/// </summary>
public static class LevelScene
{
    public static void Build()
    {
        Ads();
        modActivator ma = Add<modActivator>("Mods");
        gameManager gm = Add<gameManager>("Game Manager");
        scoresManager sm = Add<scoresManager>("Scores Manager");
        inGameUiManager ui = Add<inGameUiManager>("UI Manager");
        // The mod activator gets all three managers before any mod is added.
        ma.gameManager = gm; ma.scoresManager = sm; ma.uiManager = ui;
        for (int i = 0; i < MainMenuScene.Mods.Length; i++)
        {
            var mod = new modActivator.mod { modName = MainMenuScene.Mods[i], modLevelsObject = Obj(MainMenuScene.Mods[i], ma.transform, false), levels = new List<modActivator.mod.level>() };
            // Three levels per mod; level j holds j + 2 targets, so 2, 3 and 4.
            for (int j = 0; j < 3; j++)
            {
                string key = MainMenuScene.LevelKey(i, j);
                GameObject lv = Obj(key, mod.modLevelsObject.transform, false);
                Obj("Scenery", lv.transform);
                Transform targets = Obj("Targets", lv.transform).transform;
                for (int k = 0; k < j + 2; k++)
                {
                    var cp = Add<completionPoint>("Target " + (k + 1), targets);
                    cp.gameObject.AddComponent<BoxCollider>();
                    cp.tags.Add("Player");
                    // Listeners run in the order added: gameManager's score first, then
                    // scoresManager's, then the target hides itself.
                    cp.events.Add(Event(gm.increaseScore));
                    // cp is declared inside the loop, so each lambda hides its own target.
                    cp.events.Add(Event(sm.increaseScore, () => cp.gameObject.SetActive(false)));
                }
                // The description counts the same j + 2 targets.
                mod.levels.Add(new modActivator.mod.level { playerprefsString = key, levelObject = lv, discription = "Drive through the " + (j + 2) + " targets before the time runs out." });
            }
            ma.mods.Add(mod);
        }

        Transform canvas = Ui("Canvas").transform;
        ui.aSource = ui.gameObject.AddComponent<AudioSource>();
        ui.useLegacyObjectivePanel = true;
        ui.winClip = Clip("Win"); ui.loseClip = Clip("Lose"); ui.gameOverClip = Clip("Game Over"); ui.objectiveClip = Clip("Objective");
        ui.winMessage = "Level Complete!"; ui.loseMessage = "You Lose!"; ui.gameoverMessage = "Game Over!";
        ui.gameoverMessageRewardVideo = "Time's up! Watch a video for more time.";
        Transform cf = (ui.cfPanel = Ui("Controls", canvas)).transform;
        Btn("Pause", cf, () => ui.showPausePanel(true));
        gm.scoreText = Txt("Score Text", cf, "0 / 0");
        sm.scoresText = Txt("Targets Text", cf);
        // The hostage counters start inactive.
        gm.numberOfHostagesText = Txt("Hostages Text", cf, "0", false);
        gm.totalHostagesText = Txt("Total Hostages Text", cf, "/ 2", false);
        ui.objectivePanel = Ui("Objective Panel", canvas, false);
        ui.objectiveText = Txt("Objective Text", ui.objectivePanel.transform);
        Btn("Start", ui.objectivePanel.transform, () => ui.showObjectivePanel(false));
        // The pause panel gets Restart and Main Menu from this class's Panel, plus Resume; its
        // text is set afterwards.
        ui.pausePanel = Panel("Pause Panel", canvas, ui, out Text paused);
        paused.text = "Paused";
        Btn("Resume", ui.pausePanel.transform, () => ui.showPausePanel(false));
        ui.gameOverPanel = Panel("Game Over Panel", canvas, ui, out ui.gameoverText);
        ui.losePanel = Panel("Lose Panel", canvas, ui, out ui.loseText);
        ui.winPanel = Panel("Win Panel", canvas, ui, out ui.winText);
        // Only the win panel offers Next, wired to gameManager.loadLevel.
        Btn("Next", ui.winPanel.transform, gm.loadLevel);
        ui.gameOverPanelRewardedVideo = Panel("Rewarded Game Over Panel", canvas, ui, out ui.gameoverTextRewardVideo);
        Btn("Watch Video", ui.gameOverPanelRewardedVideo.transform, ui.watchVideoButton);

        gm.playerprefsString = "Missions";
        gm.nextPrefsString = "Level Editor";
        gm.sceneName = "level";
        gm.delay = 1;
        gm.delayBetweenWin = 2;
        gm.loadingPanel = Ui("Loading Panel", canvas, false);
        gm.progressText = Txt("Progress Text", gm.loadingPanel.transform, "0");
        gm.loadingBar = Img("Loading Bar", gm.loadingPanel.transform);
        gm.loadingButton = Btn("Continue", gm.loadingPanel.transform, null, false);

        TimeController tc = Add<TimeController>("Timer");
        // Both the maximum and the remaining time start at 30.
        tc.maxTime = tc.remainingTime = 30;
        tc.timeText = Txt("Timer Text", cf);
        // The timer's action sends showGameOverRewardedVideoPanel with true to the UI manager's
        // object, with a delay of 0.5.
        tc.actions.Add(new TimeController.action { actionName = "Rewarded Game Over", triggerType = TimeController.action.type.sendMessage, sendMessageClass = new TimeController.action.sendMessage { functionName = "showGameOverRewardedVideoPanel", otherGameObject = ui.gameObject, booleanValue = true, delay = 0.5f } });

        // The robot gets no AICharacterControl or ThirdPersonCharacter, so only the pedestrian and
        // the enemy have them.
        CharHealth ped = Character("Pedestrian", CharHealth.type.Pedestrian), enemy = Character("Enemy", CharHealth.type.Enemy), robot = Character("Robot", CharHealth.type.Robot);
        enemy.weaponObject = Obj("Rifle", enemy.transform);
        enemy.muzzle = Add<ParticleSystem>("Muzzle", enemy.weaponObject.transform);
        // The pedestrian starts with both behaviours off; the scores manager's Hostage Walks Out
        // re-enables AICharacterControl and the checkpoint's Hostage Moves re-enables
        // ThirdPersonCharacter.
        ped.GetComponent<AICharacterControl>().enabled = ped.GetComponent<ThirdPersonCharacter>().enabled = false;

        awesomeTrigger cp1 = Trigger("Checkpoint"), cage = Trigger("Cage");
        var exit = new List<GameObject> { Obj("Exit Sign", null, false), Obj("Exit Barrier") };
        var targetsOf = new List<SA.sendMessage.go>();
        // The message targets are the enemy and the robot, each paired with its object's name.
        foreach (CharHealth c in new[] { enemy, robot }) targetsOf.Add(new SA.sendMessage.go { targetObjectName = c.name, otherGameObject = c.gameObject });
        sm.actions.Add(new SA { actionName = "Open Exit Gate", triggerType = SA.type.animator, animatorClass = new SA.animator { anim = Anim("Exit Gate"), conditiontype = SA.animator.type.boolean, conditionName = "open", value = true } });
        sm.actions.Add(new SA { actionName = "Finish Off Enemies", triggerType = SA.type.sendMessage, sendMessageClass = new SA.sendMessage { functionName = "OnHitCar", otherGameObject = targetsOf } });
        // GetRange(0, 1) is the inactive exit sign, to be activated; GetRange(1, 1) is the active
        // barrier, to be deactivated. Each call returns a new one-item list.
        sm.actions.Add(new SA { actionName = "Show Exit Sign", triggerType = SA.type.activate, activateDeactivateClass = new SA.activateDeactivate { gameobjects = exit.GetRange(0, 1) } });
        sm.actions.Add(new SA { actionName = "Lift Exit Barrier", triggerType = SA.type.deactivate, activateDeactivateClass = new SA.activateDeactivate { gameobjects = exit.GetRange(1, 1) } });
        sm.actions.Add(new SA { actionName = "Hostage Walks Out", triggerType = SA.type.enable, enableDisableClass = new SA.enableDisable { scripts = new List<MonoBehaviour> { ped.GetComponent<AICharacterControl>() } } });
        // Disabling the cage's trigger component is one of the score actions.
        sm.actions.Add(new SA { actionName = "Close Cage", triggerType = SA.type.disable, enableDisableClass = new SA.enableDisable { scripts = new List<MonoBehaviour> { cage } } });

        cp1.defaultClip = Clip("Checkpoint");
        // One sendMessage object targeting gameManager's increaseScore, shared by both Free
        // Hostage actions.
        var free = new AT.sendMessage { functionName = "increaseScore", otherGameObject = gm.gameObject };
        cp1.actions.Add(new AT { actionName = "Raise Flag", triggerType = AT.type.animator, animatorClass = new AT.animator { anim = Anim("Flag"), conditionName = "raise" } });
        // Sent with a bool argument of true.
        cp1.actions.Add(new AT { actionName = "Free Hostage", triggerType = AT.type.sendMessage, sendMessageClass = free, sendmessageType = AT.sendType.Bool, booleanValue = true });
        // Only this action has updateScores set.
        cp1.actions.Add(new AT { actionName = "Open Ramp", triggerType = AT.type.activate, updateScores = true, activateDeactivateClass = new AT.activateDeactivate { gameobjects = new List<GameObject> { Obj("Ramp", null, false) }, activateClip = Clip("Ramp Up") } });
        cp1.actions.Add(new AT { actionName = "Clear Roadblock", triggerType = AT.type.deactivate, activateDeactivateClass = new AT.activateDeactivate { gameobjects = new List<GameObject> { Obj("Roadblock") }, deactivateClip = Clip("Roadblock Down") } });
        cp1.actions.Add(new AT { actionName = "Hostage Moves", triggerType = AT.type.enable, enableDisableClass = new AT.enableDisable { scripts = new List<MonoBehaviour> { ped.GetComponent<ThirdPersonCharacter>() }, enableClip = Clip("Hostage Free") } });
        // The checkpoint's last action disables the checkpoint's own trigger component.
        cp1.actions.Add(new AT { actionName = "Close Checkpoint", triggerType = AT.type.disable, enableDisableClass = new AT.enableDisable { scripts = new List<MonoBehaviour> { cp1 }, disableClip = Clip("Checkpoint Closed") } });
        cage.actions.Add(new AT { actionName = "Sound Alarm", triggerType = AT.type.animator, animatorClass = new AT.animator { anim = Anim("Alarm"), conditionName = "ring" } });
        // Unlike the others, this one uses the onKeypress subtype with key E.
        cage.actions.Add(new AT { actionName = "Free Hostage", triggerType = AT.type.sendMessage, subType = AT.subtype.onKeypress, key = KeyCode.E, sendMessageClass = free });

        breakableObject wall = Add<breakableObject>("Wall");
        wall.gameObject.AddComponent<BoxCollider>();
        // Three kinematic bricks, one fewer than the editor's wall.
        for (int i = 1; i <= 3; i++) Add<Rigidbody>("Brick " + i, wall.transform).isKinematic = true;
        finishingPoint fp = Add<finishingPoint>("Finish");
        fp.finishType = finishingPoint.type.playMode;
        fp.gameObject.AddComponent<BoxCollider>();
        // The finish renderer sits on the same object, not on a Model child as in the editor.
        fp.rend = fp.gameObject.AddComponent<Renderer>();
        Add<ParticleSystem>("Confetti", fp.transform);

        VehicleCameraController cam = Add<VehicleCameraController>("Main Camera");
        cam.tag = "MainCamera";
        cam.gameObject.AddComponent<Camera>();
        VehiclesManager vm = Add<VehiclesManager>("Vehicles");
        // Auto activation, unlike the editor's manual one.
        vm.activationType = VehiclesManager.type.auto;
        vm.lastSelectedColor = "Selected Color";
        vm.paintJobs.AddRange(PaintJobs);
        foreach (string n in Vehicles)
        {
            GameObject v = Vehicle(n, vm.transform, true, out Material paint);
            // Unlike the editor, vehicleBody is left unset here.
            var entry = new VehiclesManager.vehicle { name = n, vehicleObject = v, mat = paint, weapons = new List<VehiclesManager.vehicle.weapon>() };
            // Drivable vehicles add their Turret after the weapons, so weapon w is still child w +
            // 1.
            for (int w = 0; w < Weapons.Length; w++) entry.weapons.Add(new VehiclesManager.vehicle.weapon { name = Weapons[w], state = "locked", weaponObject = v.transform.GetChild(w + 1).gameObject });
            vm.vehicles.Add(entry);
        }
    }

    /// <summary>
    /// Builds a UnityEvent whose listeners run in argument order.
    /// </summary>
    static UnityEvent Event(params UnityAction[] calls)
    {
        var e = new UnityEvent();
        foreach (UnityAction c in calls) e.AddListener(c);
        return e;
    }

    static awesomeTrigger Trigger(string name)
    {
        awesomeTrigger t = Add<awesomeTrigger>(name);
        t.gameObject.AddComponent<BoxCollider>();
        // tag here is the trigger's own list, given Player, not the GameObject's tag.
        t.tag.Add("Player");
        return t;
    }

    /// <summary>An inactive panel with its message text and the restart and main menu buttons.</summary>
    static GameObject Panel(string name, Transform canvas, inGameUiManager ui, out Text text)
    {
        // global:: is needed because inside LevelScene the name Build means the Build method, and
        // this Panel overload would hide the imported one.
        GameObject p = global::Build.Panel(name, canvas, out text);
        Btn("Restart", p.transform, ui.restartButton);
        Btn("Main Menu", p.transform, ui.mainmenuButton);
        return p;
    }

    /// <summary>A character tagged with its name: Rigidbody, CapsuleCollider, Animator, NavMeshAgent, the
    /// character behaviours (not for a robot), three ragdoll pieces and a health bar.</summary>
    static CharHealth Character(string name, CharHealth.type type)
    {
        GameObject g = Obj(name);
        // Each character's tag is its own name: Pedestrian, Enemy or Robot.
        g.tag = name;
        g.AddComponent<Rigidbody>();
        g.AddComponent<CapsuleCollider>();
        g.AddComponent<Animator>();
        g.AddComponent<NavMeshAgent>();
        if (type != CharHealth.type.Robot) { g.AddComponent<AICharacterControl>(); g.AddComponent<ThirdPersonCharacter>(); }
        // Hips, Spine and Head each get a Rigidbody and a BoxCollider as children.
        foreach (string piece in new[] { "Hips", "Spine", "Head" }) Add<Rigidbody>(piece, g.transform).gameObject.AddComponent<BoxCollider>();
        CharHealth c = g.AddComponent<CharHealth>();
        c.charType = type;
        // The health script's own tags list gets Player, as the completion points and triggers do.
        c.tags.Add("Player");
        c.healthBar = Img(name + " Health Bar", g.transform);
        return c;
    }
}
