/*
 * Switches the scene between a level-editing mode and a play mode when Y is pressed, read through
 * ControlFreak2's CF2Input. Update refuses to enter play mode until both a spawn point and a
 * finish point exist, and setMod then turns on one mode's camera, controls and canvas while
 * turning off the other's. In play mode the current vehicle from VehiclesManager is activated,
 * placed at the spawn point and followed by the vehicle camera. In editor mode it is deactivated
 * and the spawn and finish markers are shown again.
 */
using UnityEngine;
using RuntimeGizmos;
using EVP;
using UnityEngine.UI;
using ControlFreak2;

public class stateManager : MonoBehaviour {

    public static stateManager instance;
    
    public mod modeType;
    public enum mod { levelEditor,gameplay}

    // interfaces.
    [System.Serializable]
    public class gameplay
    {
        public VehicleCameraController vehicleCam;
        public GameObject gameplayControls;
    }
    public gameplay gamePlay;

    [System.Serializable]
    public class lvlEditor
    {
        public GhostFreeRoamCamera ghostCamera;
        public TransformGizmo transformGizmo;
        public GameObject levelEditorCanvas;
        public GameObject editorControls;
    }
    public lvlEditor levelEditor;

    public GameObject vehicle;

    [Space(10)]
    public InputField inputField;
    /// <summary>
    /// Copied from the input field's focus every frame so other scripts can read it.
    /// </summary>
    public bool isTyping;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        isTyping = inputField.isFocused;

        // Each accepted press flips the mode; the early returns below leave the mode unchanged and
        // skip setMod.
        if (CF2Input.GetKeyDown(KeyCode.Y))
        {
            if (modeType == mod.levelEditor)
            {
                if (!spawnPoint.instance)
                {
                    messageHandler.instance.showMessagePanel("Add a 'Spawn Point' to enter play mode.");
                    return;
                }

                if (!finishingPoint.instance)
                {
                    messageHandler.instance.showMessagePanel("Add a 'Finish Point' to enter play mode.");
                    return;
                }

                modeType = mod.gameplay;                
            }
            else if (modeType == mod.gameplay)
            {
                modeType = mod.levelEditor;
            }
            
            setMod(modeType);
        }
    }

    void setMod(mod mode)
    {
        // Re-read on every switch, so the vehicle used is whichever one VehiclesManager holds at
        // that moment.
        vehicle = VehiclesManager.instance.currentVehicle;

        if (mode==mod.gameplay)
        {
            // panel switch.
            levelEditor.levelEditorCanvas.SetActive(false);
            levelEditor.ghostCamera.enabled = false;
            levelEditor.transformGizmo.enabled = false;
            levelEditor.editorControls.SetActive(false);

            gamePlay.gameplayControls.SetActive(true);
            gamePlay.vehicleCam.enabled = true;

            // vehicle active.
            vehicle.SetActive(true);
            // The vehicle is activated first and then moved to the spawn point each time play mode
            // starts.
            spawnPoint.instance.setPosition(vehicle);

            // camera target
            gamePlay.vehicleCam.setTarget(vehicle.transform);

            // display
            spawnPoint.instance.showHide(false);
            finishingPoint.instance.showHide(false);

        }
        else
        {
            // panel switch.
            levelEditor.levelEditorCanvas.SetActive(true);
            levelEditor.ghostCamera.enabled = true;
            levelEditor.transformGizmo.enabled = true;
            levelEditor.editorControls.SetActive(true);
            levelEditor.ghostCamera.reset = true;

            gamePlay.gameplayControls.SetActive(false);
            gamePlay.vehicleCam.enabled = false;
            
            // display
            spawnPoint.instance.showHide(true);

            // vehicle active.
            vehicle.SetActive(false);
            // Mirrors the play branch in reverse: both markers are shown again while the vehicle
            // is deactivated.
            finishingPoint.instance.showHide(true);
        }
    }


}
