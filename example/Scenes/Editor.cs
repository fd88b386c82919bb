// Scene 2, "editor": the level editor (free camera, palette, hierarchy, map saves) and its play mode.
using System.Collections.Generic;
using System.Linq;
using EVP;
using RuntimeGizmos;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Builds the level editor scene in code: the shared Ads object, a Bounds-tagged area, a
/// stateManager, the camera, the editor canvas with palette, hierarchy and save and load dialogs,
/// three drivable vehicles and an inactive set of gameplay panels. The stateManager is created
/// first so that the camera components, canvas, editor controls, input field and gameplay panels
/// made afterwards can be stored in its levelEditor and gamePlay fields as soon as they exist.
/// Button templates and placeable objects are registered through Host.Prefab, and the palette lists
/// each placeable together with a generated icon and a generate type.
/// </summary>
public static class EditorScene
{
    public static void Build()
    {
        Ads();
        Ui("UI Panel");
        GameObject area = Obj("Functional Area");
        area.tag = "Bounds";
        // The 100 by 40 by 100 area becomes the ghost camera's functionalArea.
        area.transform.localScale = new Vector3(100, 40, 100);
        stateManager sm = Obj("State Manager").AddComponent<stateManager>();

        GameObject cam = Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 10, -20);
        cam.transform.LookAt(Vector3.zero);
        cam.AddComponent<Camera>();
        // One camera object carries the ghost, gizmo and vehicle camera components; the vehicle
        // camera starts disabled.
        var ghost = sm.levelEditor.ghostCamera = cam.AddComponent<GhostFreeRoamCamera>();
        ghost.functionalArea = area.transform;
        ghost.resetSpeed = 1;
        // A straight line from (0, 0) to (1, 1) used as the reset curve.
        ghost.resetCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        var icon = new Texture2D(32, 32);
        icon.name = "Camera Icon";
        cam.AddComponent<GUIHelper>().icon = icon;
        sm.levelEditor.transformGizmo = cam.AddComponent<TransformGizmo>();
        sm.gamePlay.vehicleCam = cam.AddComponent<VehicleCameraController>();
        sm.gamePlay.vehicleCam.enabled = false;

        Transform canvas = Ui("Editor Canvas").transform;
        sm.levelEditor.levelEditorCanvas = canvas.gameObject;
        var oc = Ui("Palette", canvas).AddComponent<objectsContainer>();
        oc.parent = (RectTransform)oc.transform;
        oc.refButton = Template("Palette Button");
        // once is true for the spawn and finishing points, giving type.once; ramps, obstacles and
        // walls get type.infinity.
        Place(oc, Placeable("Spawn Point", new Vector3(0, 8, -10)).AddComponent<spawnPoint>().gameObject, true);
        GameObject finish = Placeable("Finish Point", new Vector3(0, 8, -10));
        var fp = finish.AddComponent<finishingPoint>();
        // Finds the Model renderer that Placeable added as a child.
        fp.rend = finish.GetComponentInChildren<Renderer>();
        Add<ParticleSystem>("Confetti", finish.transform);
        Place(oc, finish, true);
        Place(oc, Placeable("Ramp", new Vector3(0, 10, -14)), false);
        GameObject obstacle = Placeable("Obstacle", new Vector3(0, 10, -12));
        obstacle.AddComponent<ObstacleController>().anim = obstacle.AddComponent<Animator>();
        Place(oc, obstacle, false);
        GameObject wall = Placeable("Breakable Wall", new Vector3(0, 10, -14));
        wall.AddComponent<breakableObject>();
        // Four kinematic bricks, against three in the level scene's wall.
        for (int i = 1; i <= 4; i++) Add<Rigidbody>("Brick " + i, wall.transform).isKinematic = true;
        Place(oc, wall, false);

        var hc = Ui("Hierarchy", canvas).AddComponent<hierarchyComponent>();
        hc.buttonsParent = (RectTransform)hc.transform;
        hc.refButton = Template("Hierarchy Button");
        hc.offset = new Vector3(0, 20, -25);

        GameObject save = Obj("Save Load", canvas);
        var ui = save.AddComponent<SaveLoadUI>();
        ui.slu = save.AddComponent<SaveLoadUtility>();
        ui.slu.usePersistentDataPath = true;
        ui.buttonRef = Template("Map Button");
        ui.saveGamePanel = Ui("Save Game Panel", canvas, false);
        // The same field serves the save dialog and the stateManager; the type command reaches it
        // by its name, Save Name.
        ui.inputField = sm.inputField = Ui("Save Name", ui.saveGamePanel.transform).AddComponent<InputField>();
        Btn("Save", ui.saveGamePanel.transform, ui.saveScene);
        // Cancel and Close use lambdas because the dialog methods take a bool.
        Btn("Cancel", ui.saveGamePanel.transform, () => ui.saveSceneDialouge(false));
        ui.parentScrollView = Ui("Saved Maps", canvas);
        ui.loadGamePanel = Ui("Load Game Panel", canvas, false);
        Btn("Replay", ui.loadGamePanel.transform, ui.replayCurrentLevel);
        Btn("Close", ui.loadGamePanel.transform, () => ui.loadSceneDialouge(false));
        Btn("Save Map", canvas, () => ui.saveSceneDialouge(true));
        Btn("Load Map", canvas, () => ui.loadSceneDialouge(true));
        // The lambda reads ui.garageScene at click time, not at build time.
        Btn("Garage", canvas, () => ui.loadScene(ui.garageScene));
        // Created at the root, not under the editor canvas.
        sm.levelEditor.editorControls = Ui("Editor Controls");
        Txt("Hint", sm.levelEditor.editorControls.transform, "Y: play mode, I: centre camera, O: reset camera");

        var mh = Ui("Message Panel").AddComponent<messageHandler>();
        mh.anim = mh.gameObject.AddComponent<Animator>();
        mh.messageText = Txt("Message", mh.transform);

        var vm = Obj("Vehicles Manager").AddComponent<VehiclesManager>();
        // Manual activation here; the level scene uses auto.
        vm.activationType = VehiclesManager.type.manual;
        vm.lastSelectedColor = "Selected Color";
        vm.paintJobs = new List<Color>(PaintJobs);
        foreach (string name in Vehicles)
        {
            GameObject v = Vehicle(name, vm.transform, true, out Material paint);
            var entry = new VehiclesManager.vehicle { name = name, vehicleObject = v, mat = paint, vehicleBody = new List<Renderer>(), weapons = new List<VehiclesManager.vehicle.weapon>() };
            // Weapon children are found by name with inactive ones included, since Vehicle creates
            // them inactive.
            foreach (string w in Weapons)
                entry.weapons.Add(new VehiclesManager.vehicle.weapon { name = w, state = "locked", weaponObject = v.GetComponentsInChildren<Transform>(true).First(t => t.name == w).gameObject });
            vm.vehicles.Add(entry);
        }

        // The gameplay panels start inactive; the stateManager holds them as gameplayControls.
        GameObject play = Ui("Gameplay Controls", null, false);
        sm.gamePlay.gameplayControls = play;
        var gm = play.AddComponent<inGameUiManager>();
        Transform p = play.transform;
        gm.cfPanel = Ui("Controls", p);
        Btn("Pause", gm.cfPanel.transform, () => gm.showPausePanel(true));
        gm.pausePanel = Ui("Pause Panel", p, false);
        Btn("Resume", gm.pausePanel.transform, () => gm.showPausePanel(false));
        Btn("Main Menu", gm.pausePanel.transform, gm.mainmenuButton);
        gm.objectivePanel = Ui("Objective Panel", p, false);
        gm.objectiveText = Txt("Objective Text", gm.objectivePanel.transform);
        gm.objectiveDescription = "Drive from the spawn point to the finishing point.";
        // Panel names its text after itself, as in Win Text, and passes it straight into the
        // manager's field.
        gm.winPanel = Panel("Win Panel", p, out gm.winText);
        gm.winMessage = "Level completed!";
        Btn("Restart", gm.winPanel.transform, gm.restartButton);
        gm.losePanel = Panel("Lose Panel", p, out gm.loseText);
        gm.loseMessage = "You lost.";
        gm.gameOverPanel = Panel("Game Over Panel", p, out gm.gameoverText);
        gm.gameoverMessage = "Game over.";
        gm.gameOverPanelRewardedVideo = Panel("Game Over Video Panel", p, out gm.gameoverTextRewardVideo);
        gm.gameoverMessageRewardVideo = "Game over. Watch a video to go on?";
        Btn("Watch Video", gm.gameOverPanelRewardedVideo.transform, gm.watchVideoButton);
        gm.winClip = Clip("Win"); gm.loseClip = Clip("Lose"); gm.gameOverClip = Clip("Game Over"); gm.objectiveClip = Clip("Objective");
    }

    /// <summary>
    /// Creates a root-level button, registers it with Host.Prefab and returns it for a refButton or
    /// buttonRef field.
    /// </summary>
    static Button Template(string name)
    {
        Button b = Btn(name, null);
        Host.Prefab(b.gameObject);
        return b;
    }

    /// <summary>A placeable prefab: ObjectIdentifier, refContainer, mouseDrag, a collider and a "Model" renderer.</summary>
    static GameObject Placeable(string name, Vector3 cameraPosition)
    {
        GameObject g = Obj(name);
        g.AddComponent<ObjectIdentifier>();
        // Each placeable carries the camera position given by its caller.
        g.AddComponent<refContainer>().initCameraPosition = cameraPosition;
        g.AddComponent<mouseDrag>();
        g.AddComponent<BoxCollider>();
        Add<Renderer>("Model", g.transform).sharedMaterials = new[] { Mat(name, Color.gray) };
        return g;
    }

    static void Place(objectsContainer oc, GameObject prefab, bool once)
    {
        // Registers the prefab before listing it with its name, a generated 64 by 64 icon and its
        // generate type.
        Host.Prefab(prefab);
        oc.placeableObjects.Add(new objectsContainer.objects { name = prefab.name, icon = Icon(prefab.name), prefab = prefab, generateType = once ? objectsContainer.objects.type.once : objectsContainer.objects.type.infinity });
    }
}
