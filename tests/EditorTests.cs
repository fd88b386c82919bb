// The level editor's jobs and the map save system, run as a player would in the editor scene.
using System.IO;
using System.Linq;
using ControlFreak2;
using RuntimeGizmos;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests
{
    /// <summary>
    /// Data folder path handed back by Play.Start. Tests read the Saved Games folder under it and
    /// pass it back to Play.Start to restart with the same saves.
    /// </summary>
    static string data;

    /// <summary>
    /// Starts a fresh run, opens the editor scene and lets two frames pass, then runs the given
    /// commands and returns Play.Run's output, which tests search for logged messages.
    /// </summary>
    static string Editor(params string[] lines)
    {
        data = Play.Start();
        Play.Run("scene editor", "frames 2");
        return Play.Run(lines);
    }

    static Transform T(string name) { return Play.Get<Transform>(name); }
    static Transform Cam { get { return T("Main Camera"); } }
    /// <summary>
    /// Vector check with a 0.01 distance tolerance, for positions that come from float movement
    /// rather than whole-unit placement; the failure message shows both vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual); }
    /// <summary>
    /// Counts scene transforms with exactly this name, such as copies of a placed prefab.
    /// </summary>
    static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }
    /// <summary>
    /// Commands that open the save panel, type the name into the Save Name field, save, wait three
    /// frames and close the panel with Cancel. Tests spread them into Editor or Play.Run.
    /// </summary>
    static string[] Save(string name) { return new[] { "click \"Save Map\"", "type \"Save Name\" " + name, "click Save", "frames 3", "click Cancel" }; }
    /// <summary>
    /// Places spawn and finish points, waits two frames and presses Y; the play mode test shows Y
    /// only posts a message unless both points exist.
    /// </summary>
    static string[] PlayMode = { "click \"Spawn Point Button\"", "click \"Finish Point Button\"", "frames 2", "key Y" };

    [Fact]
    public void PlaceSpawnsThePrefabAndAOnceEntryWaitsForItsCopyToGo()
    {
        // An empty map is saved first, so that loading it later through its list button clears the
        // spawn point.
        Editor(Save("empty"));
        Play.Run("click \"Spawn Point Button\"", "frames 2");
        Transform sp = T("Spawn Point");
        Assert.Equal("Spawn Point", sp.GetComponent<ObjectIdentifier>().prefabName);
        // A new spawn point sits at the origin, becomes the gizmo target and brings the camera to
        // (0, 8, -10).
        Assert.Equal(Vector3.zero, sp.position);
        Assert.Same(sp, TransformGizmo.instance.target);
        Near(new Vector3(0, 8, -10), Cam.position);
        // A second click while one exists only logs that the point is already generated and adds
        // no copy.
        Assert.Contains("already generated", Play.Run("click \"Spawn Point Button\"", "frames 1"));
        Assert.Equal(1, Object.FindObjectsOfType<spawnPoint>().Length);
        // Loading the empty map removes the spawn point within two frames.
        Play.Run("click \"Map Button(Clone)\"", "frames 2");
        Assert.Equal(0, Object.FindObjectsOfType<spawnPoint>().Length);
        // One frame after the load is enough for the button to place a new point, so the once-only
        // check no longer counts the removed copy.
        Play.Run("click \"Spawn Point Button\"", "frames 1");
        Assert.Equal(1, Object.FindObjectsOfType<spawnPoint>().Length);
    }

    [Fact]
    public void HierarchyButtonsSelectAndIcentresOrResets()
    {
        // Holding S moves the camera back before the save, so the saved camera lies behind z = -20
        // and the check after loading can tell it apart from the start position.
        Editor("hold S", "frames 5", "release S");
        Play.Run(Save("empty"));
        // Ramp and Obstacle are placed in that order, so they become the first and second
        // hierarchy rows; clicking the Ramp row selects it.
        Play.Run("click \"Ramp Button\"", "click \"Obstacle Button\"", "frames 2", "click Ramp", "frames 1");
        Button ramp = T("Hierarchy").GetChild(0).GetComponent<Button>(), obstacle = T("Hierarchy").GetChild(1).GetComponent<Button>();
        Assert.Equal("Obstacle", obstacle.name);
        Assert.Same(T("Ramp"), TransformGizmo.instance.target);
        // Selecting the ramp at the origin moves the camera to (0, 10, -14). Its forward equals
        // the unit direction from the camera to the origin, so it faces the ramp.
        Near(new Vector3(0, 10, -14), Cam.position);
        Near(-Cam.position.normalized, Cam.forward);
        // The selected row turns blue with white text, while the other row stays white with black
        // text.
        Assert.Equal(Color.blue, ramp.image.color);
        Assert.Equal(Color.white, ramp.GetComponentInChildren<Text>().color);
        Assert.Equal(Color.white, obstacle.image.color);
        Assert.Equal(Color.black, obstacle.GetComponentInChildren<Text>().color);
        Play.Run("key I");
        Near(new Vector3(0, 20, -25), Cam.position);
        Near(-Cam.position.normalized, Cam.forward);
        // Removing another object through the hierarchy leaves the current gizmo target unchanged.
        hierarchyComponent.instance.removeObject(T("Obstacle").gameObject);
        Assert.Same(T("Ramp"), TransformGizmo.instance.target);
        Play.Run("click Ramp", "pointer 400 300", "press Ramp", "pointer 450 350", "frames 1", "unpress Ramp", "key I");
        Near(new Vector3(5, 20, -22), Cam.position);
        Play.Run("click \"Map Button(Clone)\"", "frames 2");
        // Loading the empty map brings back the camera saved after the S move, which is behind z =
        // -20.
        Assert.True(Cam.position.z < -20);
        Play.Run("key I");
        Assert.Equal(0, T("Hierarchy").childCount);
        Near(new Vector3(0, 10, -20), Cam.position);
    }

    [Fact]
    public void FreeCameraMovesTurnsResetsTogglesAndStaysInTheArea()
    {
        // Fifty frames of W move the camera 10.6125 units along its starting forward, the unit
        // vector from (0, 10, -20) toward the origin.
        Editor("hold W", "frames 50", "release W");
        Near(new Vector3(0, 10, -20) + new Vector3(0, -10, 20).normalized * 10.6125f, Cam.position);
        float yaw = Cam.eulerAngles.y;
        Play.Run("mouse 1 0");
        // A horizontal mouse move of one unit turns the yaw by between 8.97 and 8.98 degrees.
        Assert.InRange(Cam.eulerAngles.y - yaw, 8.97f, 8.98f);
        Play.Run("key O");
        // Key O puts the camera back at its start, facing the origin.
        Near(new Vector3(0, 10, -20), Cam.position);
        Near(new Vector3(0, -10, 20).normalized, Cam.forward);
        // At this point the cursor is locked and hidden; Escape unlocks it and shows it.
        Assert.True(CFScreen.lockCursor && !CFCursor.visible);
        Play.Run("key Escape");
        Assert.True(!CFScreen.lockCursor && CFCursor.visible);
        Play.Run("hold A", "wait 6", "release A");
        // Six seconds of A stop exactly at x = -50, the edge of the area.
        Assert.Equal(-50, Cam.position.x);
        // With the save panel open and 'd' typed into its name field, ten frames of D leave the
        // camera at x = -50, so the key does not move the camera there.
        Play.Run("click \"Save Map\"", "type \"Save Name\" d", "hold D", "frames 10");
        Assert.Equal(-50, Cam.position.x);
    }

    [Fact]
    public void DragMovesOnWholeUnitsAtItsHeightInsideTheArea()
    {
        // Dragging Ramp with the pointer from (400, 300) to (450, 350) puts it at (5, 0, 3): whole
        // numbers, with y kept at its height of 0.
        Editor("click \"Ramp Button\"", "frames 2", "pointer 400 300", "press Ramp", "pointer 450 350", "frames 1");
        Assert.Equal(new Vector3(5, 0, 3), T("Ramp").position);
        // Pointer x 900 reaches past the area, so x stops at 50. After release, moving the pointer
        // back leaves the ramp where it was.
        Play.Run("pointer 900 300", "frames 1", "unpress Ramp", "pointer 400 300", "frames 1");
        Assert.Equal(new Vector3(50, 0, 2), T("Ramp").position);
    }

    [Fact]
    public void SaveThenLoadGivesBackTheSavedMapAndCamera()
    {
        // Builds a ramp at (5, 0, 3) with a spawn point, then moves and turns the camera, so the
        // save holds a camera that differs from the default.
        Editor("click \"Ramp Button\"", "click \"Spawn Point Button\"", "frames 2", "pointer 400 300", "press Ramp", "pointer 450 350", "frames 1", "unpress Ramp", "hold W", "frames 5", "release W");
        Play.Run("mouse 1 0");
        Vector3 cam = Cam.position;
        Quaternion turn = Cam.rotation;
        Play.Run(Save("map 1"));
        string folder = Path.Combine(data, "Saved Games");
        // A save writes a PNG and a JSON file named after the map into Saved Games. The camera
        // goes into PlayerPrefs under keys that start with the map name.
        Assert.True(File.Exists(Path.Combine(folder, "map 1.png")) && File.Exists(Path.Combine(folder, "map 1.json")));
        Assert.Equal(cam.z, PlayerPrefs.GetFloat("map 1/Camera/Position.z"));
        Assert.Contains("map 1 Map Saved.", Play.Get<Text>("Message").text);
        // The save also adds a load list button whose sprite and label carry the map name.
        Button b = T("Saved Maps").GetChild(0).GetComponent<Button>();
        Assert.Equal("map 1", b.image.sprite.name);
        Assert.Equal("map 1", b.GetComponentInChildren<Text>().text);
        // Changes the map after saving by moving the ramp and adding an obstacle, then loads map 1
        // through its button.
        Play.Run("pointer 400 300", "press Ramp", "pointer 350 300", "frames 1", "unpress Ramp", "click \"Obstacle Button\"", "frames 2", "click \"Map Button(Clone)\"", "frames 2");
        Assert.Equal(new[] { "Ramp", "Spawn Point" }, Object.FindObjectsOfType<ObjectIdentifier>().Select(o => o.name).OrderBy(n => n));
        Assert.Equal(new Vector3(5, 0, 3), T("Ramp").position);
        Near(cam, Cam.position);
        // Rotation is checked with Quaternion's tolerant ==, which compares by dot product rather
        // than exact fields.
        Assert.True(turn == Cam.rotation, turn + " != " + Cam.rotation);
        Assert.Equal("map 1 Map Loaded.", Play.Get<Text>("Message").text);
    }

    [Fact]
    public void LoadListIsBuiltAtStartAndReplayLoadsTheLastSave()
    {
        // Saves b, then a, then a name with a newline set straight into the field, giving three
        // list entries.
        Editor("click \"Ramp Button\"", "frames 2");
        Play.Run(Save("b"));
        Play.Run("click \"Spawn Point Button\"", "frames 2");
        Play.Run(Save("a"));
        Play.Run("click \"Save Map\"");
        Play.Get<InputField>("Save Name").text = "a\n";
        Play.Run("click Save", "frames 3", "click Cancel");
        Assert.Equal(3, T("Saved Maps").childCount);
        Play.Start(data);
        Play.Run("scene editor", "frames 2");
        // After a restart on the same data folder, the list is rebuilt from the saves and is
        // expected in the reverse of the order they were saved.
        Assert.Equal(new[] { "a\n", "a", "b" }, Object.FindObjectsOfType<Text>().Where(t => t.transform.parent.parent == T("Saved Maps")).Select(t => t.text));
        Play.Run("click \"Load Map\"");
        Assert.True(T("Load Game Panel").gameObject.activeSelf);
        // Saves c, adds a ramp, cancels and replays. Replay loads c, so the ramp placed after the
        // save is gone and the save panel is closed.
        Play.Run("click Close", "click \"Save Map\"", "type \"Save Name\" c", "click Save", "frames 3", "click \"Ramp Button\"", "click Cancel", "click \"Load Map\"", "click Replay", "frames 2");
        Assert.False(T("Save Game Panel").gameObject.activeSelf);
        Assert.Equal("c Map Loaded.", Play.Get<Text>("Message").text);
        Assert.Equal(0, Count("Ramp"));
        Play.Run("click Close", "click Garage", "frames 1");
        // The Garage button loads level 1.
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void AnIrregularNameIsReported()
    {
        // A name containing a slash is reported as an irregular expression, and no file is
        // written.
        string log = Editor(Save("maps/one"));
        Assert.Contains("Irregular expression detected", log);
        Assert.Empty(Directory.GetFiles(Path.Combine(data, "Saved Games")));
        // A scene that doesn't exist logs that it couldn't be loaded, and the editor still places
        // a ramp afterwards.
        Assert.Contains("couldn't be loaded", Play.Run("scene nowhere", "click \"Ramp Button\"", "frames 1"));
        Assert.True(T("Ramp"));
    }

    [Fact]
    public void PlayModeNeedsBothPointsAndSwitchesBack()
    {
        // Y with no spawn point only asks for one.
        Editor("key Y");
        Assert.Equal("Add a 'Spawn Point' to enter play mode.", Play.Get<Text>("Message").text);
        // With a spawn point dragged to (5, 0, 3) but no finish point, Y asks for the finish point
        // and the mode stays level editor.
        Play.Run("click \"Spawn Point Button\"", "frames 2", "pointer 400 300", "press \"Spawn Point\"", "pointer 450 350", "frames 1", "unpress \"Spawn Point\"", "key Y");
        Assert.Equal("Add a 'Finish Point' to enter play mode.", Play.Get<Text>("Message").text);
        Assert.Equal(stateManager.mod.levelEditor, stateManager.instance.modeType);
        Play.Run("click \"Finish Point Button\"", "frames 2", "key Y");
        var sm = stateManager.instance;
        // Entering play mode turns off the editor canvas, ghost camera, gizmo and editor controls,
        // and turns on the gameplay controls and the vehicle camera.
        Assert.False(sm.levelEditor.levelEditorCanvas.activeSelf || sm.levelEditor.ghostCamera.enabled || sm.levelEditor.transformGizmo.enabled || sm.levelEditor.editorControls.activeSelf);
        Assert.True(sm.gamePlay.gameplayControls.activeSelf && sm.gamePlay.vehicleCam.enabled);
        // The Buggy starts at the spawn point, and the vehicle camera follows it from (5, 2, -3),
        // which is 2 above and 6 behind.
        Assert.Equal(new Vector3(5, 0, 3), T("Buggy").position);
        Assert.Same(T("Buggy"), sm.gamePlay.vehicleCam.target);
        Near(new Vector3(5, 2, -3), Cam.position);
        // The renderers of both markers are hidden during play.
        Assert.False(spawnPoint.instance.rend.enabled || finishingPoint.instance.rend.enabled);
        // Pressing Y again brings back the editor and the markers, hides the Buggy and returns the
        // camera to (0, 10, -20).
        Play.Run("key Y");
        Assert.True(sm.levelEditor.levelEditorCanvas.activeSelf && sm.levelEditor.ghostCamera.enabled && spawnPoint.instance.rend.enabled && finishingPoint.instance.rend.enabled);
        Assert.False(T("Buggy").gameObject.activeSelf || sm.gamePlay.gameplayControls.activeSelf);
        Near(new Vector3(0, 10, -20), Cam.position);
    }

    [Fact]
    public void FinishPlaysParticlesShowsTheWinPanelAndPays()
    {
        Editor(PlayMode);
        // After 1.9 seconds inside the finish point the confetti plays and cash is 5000, but the
        // win panel appears only after another 0.2 seconds.
        Play.Run("enter Buggy \"Finish Point\"", "wait 1.9");
        Assert.True(Play.Get<ParticleSystem>("Confetti").isPlaying);
        Assert.Equal(5000, PlayerPrefs.GetInt("cash"));
        Assert.False(T("Win Panel").gameObject.activeSelf);
        Play.Run("wait 0.2");
        Assert.True(T("Win Panel").gameObject.activeSelf);
        Assert.StartsWith("You've reached the finishing point", Play.Get<Text>("Win Text").text);
    }

    [Fact]
    public void TheGarageVehicleIsUsedPaintedAndArmed()
    {
        // Garage choices are written to PlayerPrefs before the editor scene loads: vehicle 1,
        // paint 2, a bought rocket launcher and weapon 1 as last selected.
        Play.Start();
        PlayerPrefs.SetInt("Selected Vehicle", 1);
        PlayerPrefs.SetInt("Truck/color", 2);
        PlayerPrefs.SetString("Truck/weapon/Rocket Launcher", "purchased");
        PlayerPrefs.SetInt("Truck/last selected weapon/", 1);
        Play.Run("scene editor", "frames 2", "click \"Spawn Point Button\"", "click \"Finish Point Button\"", "frames 2");
        // The spawn point is turned 90 degrees in yaw before play starts.
        T("Spawn Point").rotation = Quaternion.Euler(0, 90, 0);
        Play.Run("key Y", "wait 2");
        Transform truck = T("Truck");
        Assert.True(truck.gameObject.activeSelf);
        // Paint 2 gives a blue first material on the truck's first child. For the chosen weapon,
        // child 2 is shown and child 1 is hidden.
        Assert.Equal(Color.blue, truck.GetChild(0).GetComponent<Renderer>().sharedMaterials[0].color);
        Assert.True(truck.GetChild(2).gameObject.activeSelf);
        Assert.False(truck.GetChild(1).gameObject.activeSelf);
        // The turret's yaw matches the camera's to one decimal place.
        Assert.Equal(Cam.eulerAngles.y, T("Turret").rotation.eulerAngles.y, 1);
    }

    [Fact]
    public void ObstaclesAnimateInPlayModeAndFastHitsBreakWalls()
    {
        Editor("click \"Obstacle Button\"", "click \"Breakable Wall Button\"", "frames 2");
        // The obstacle's animator stays off in the editor and runs one frame into play mode.
        Assert.False(Play.Get<Animator>("Obstacle").enabled);
        Play.Run(PlayMode);
        Play.Run("frames 1");
        Assert.True(Play.Get<Animator>("Obstacle").enabled);
        // A hit of (0, 0, 19) leaves the bricks kinematic. After leaving the trigger, a hit of (0,
        // 0, 20) frees every brick.
        Play.Run("hit Buggy \"Breakable Wall\" 0 0 19", "enter Buggy \"Breakable Wall\"");
        Assert.True(Play.Get<Rigidbody>("Brick 1").isKinematic);
        Play.Run("leave Buggy \"Breakable Wall\"", "hit Buggy \"Breakable Wall\" 0 0 20", "enter Buggy \"Breakable Wall\"");
        Assert.All(T("Breakable Wall").GetComponentsInChildren<Rigidbody>(), r => Assert.False(r.isKinematic));
    }

    [Fact]
    public void HelpIsDrawnEveryFrame()
    {
        Editor(PlayMode);
        Play.Run("frames 1");
        // Host.Gui records each GUI call. The first entries of a play mode frame are the help box
        // and the camera icon, followed by the label with the help text.
        Assert.Equal(new[] { "Box: Ghost Free Roam Camera!", "Texture: Camera Icon" }, Host.Gui.Take(2));
        Assert.StartsWith("Label: Now you can have a free fly camera", Host.Gui[2]);
    }
}
