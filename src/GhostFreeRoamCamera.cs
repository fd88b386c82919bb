/*
 * Free-fly camera driven by ControlFreak2 input. Awake publishes the static instance and Start
 * records the pose used for resets. Each Update runs pending resets and stored-pose loads, then
 * WASD movement whose speed builds while keys stay held, then mouse-look and an edge-triggered
 * cursor lock toggle. It finally clamps the position into a box sized by functionalArea's scale,
 * so resets and loads are clamped too. Movement is skipped while stateManager.instance.isTyping is
 * set.
 */
using System;
using ControlFreak2;
using UnityEngine;

/**
 * Camera Controller- simple flythrough camera logic
 */

[RequireComponent(typeof (Camera))]
public class GhostFreeRoamCamera : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently woken camera is the one other code reaches.
    /// </summary>
    public static GhostFreeRoamCamera instance;

    public float initialSpeed = 10f;
    public float increaseSpeed = 1.25f;
    /// <summary>
    /// Example with the defaults: the first moving frame sets 10; each further held frame adds 1.25
    /// per second, so two seconds of holding reach 12.5.
    /// </summary>
    float currentSpeed;
    bool moving;

    public bool allowMovement = true;
    public bool allowRotation = true;

    public KeyCode forwardButton = KeyCode.W;
    public KeyCode backwardButton = KeyCode.S;
    public KeyCode rightButton = KeyCode.D;
    public KeyCode leftButton = KeyCode.A;


    public float cursorSensitivity = 0.025f;
    public bool cursorToggleAllowed = true;
    public KeyCode cursorToggleButton = KeyCode.Escape;
    /// <summary>
    /// Makes the cursor toggle fire once per press instead of every frame the key is held.
    /// </summary>
    bool togglePressed;

    [Space(10)]
    public KeyCode resetKey = KeyCode.O;

    Vector3 initPosition;
    Quaternion initRotation;

    /// <summary>
    /// Set by resetKey; resetPosRot snaps to the Start pose and then clears it once the pose
    /// matches to two decimals.
    /// </summary>
    public bool reset;
    public float resetSpeed;

    public Transform functionalArea;
    public Vector3 clampOffset = new Vector3(0, 1, 0);

    [Space(10)]
    public AnimationCurve resetCurve;

    [Space(10)]
    public Vector3 storedPosition;
    public Quaternion storedRotation;
    public bool loadCameraTransforms;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        initPosition = transform.position;
        initRotation = transform.rotation;
    }

    void OnEnable()
    {
        if (cursorToggleAllowed)
        {
            // Lock and hide the cursor whenever the component is enabled, not only at startup.
            CFScreen.lockCursor = true;
            CFCursor.visible = false;
        }
    }

    void Update()
    {
        if (CF2Input.GetKeyDown(resetKey))
        {
            reset = true;
        }

        // Runs before movement, so keys held in the same frame still move the camera away from the
        // reset or loaded pose.
        resetPosRot();
        LoadCameraTransform();

        if (allowMovement && !stateManager.instance.isTyping)
        {
            // prev tells whether the last frame moved, so a fresh press restarts at initialSpeed
            // instead of keeping the grown speed.
            bool prev = moving;
            Vector3 deltaPosition = Vector3.zero;
            if (moving)
            {
                currentSpeed += increaseSpeed * Time.deltaTime;
            }
            moving = false;
            // Opposite keys cancel out; the sum is not normalized, so forward plus right moves
            // about 1.41 times as fast.
            CheckMove(forwardButton, ref deltaPosition, transform.forward);
            CheckMove(backwardButton, ref deltaPosition, -transform.forward);
            CheckMove(rightButton, ref deltaPosition, transform.right);
            CheckMove(leftButton, ref deltaPosition, -transform.right);
            if (moving)
            {
                if (moving != prev)
                {
                    currentSpeed = initialSpeed;
                }
                transform.position += deltaPosition * currentSpeed * Time.deltaTime;
            }
            else
            {
                // Zeroing while idle means the speed growth only ever builds during one continuous
                // press.
                currentSpeed = 0;
            }
        }

        if (allowRotation)
        {
            Vector3 currentEuler = transform.eulerAngles;
            // With sensitivity 0.025, one axis unit turns about 8.975 degrees; pitch is not
            // limited.
            currentEuler.x += -CF2Input.GetAxis("Mouse Y") * 359 * cursorSensitivity;
            currentEuler.y += CF2Input.GetAxis("Mouse X") * 359 * cursorSensitivity;
            transform.eulerAngles = currentEuler;
        }


        if (cursorToggleAllowed)
        {
            if (CF2Input.GetKey(cursorToggleButton))
            {
                if (!togglePressed)
                {
                    togglePressed = true;
                    // Lock state and visibility are each flipped rather than set, so both stay in
                    // step only if they start in step.
                    CFScreen.lockCursor = !CFScreen.lockCursor;
                    CFCursor.visible = !CFCursor.visible;
                }
            }
            else
            {
                togglePressed = false;
            }
        }
        else
        {
            togglePressed = false;
            // When toggling is disallowed, the cursor is forced hidden every frame.
            CFCursor.visible = false;
        }

        clampMovement();
    }

    public void resetPosRot()
    {
        if (reset)
        {
            transform.position = initPosition;
            transform.rotation = initRotation;
        }

        // The pose was just assigned when reset is set, so this check normally clears the flag in
        // the same call.
        if (approximatePositions(transform.position, initPosition) && approximateRotations(transform.rotation, initRotation))
        {
            reset = false;
        }
    }

    void LoadCameraTransform()
    {
        if (loadCameraTransforms)
        {
            transform.position = storedPosition;
            transform.rotation = storedRotation;
            // Position is compared right after being assigned, so the load normally applies once
            // and clears.
            if (approximatePositions(transform.position, storedPosition))
            {
                loadCameraTransforms = false;
            }
        }
    }

    public void setCameraTransforms(bool val, Vector3 pos, Quaternion rot)
    {
        storedPosition = pos;
        storedRotation = rot;
        loadCameraTransforms = val;
        print("Camera Transforms all set.");
    }

    /// <summary>
    /// Stores a rotation that faces the world origin, where new objects are placed.
    /// </summary>
    public void setCameraTransforms(bool val, Vector3 pos)
    {
        storedPosition = pos;
        storedRotation = Quaternion.LookRotation(-pos);
        loadCameraTransforms = val;
        print("Camera Transforms all set.");
    }

    void CheckMove(KeyCode keyCode, ref Vector3 deltaPosition, Vector3 directionVector)
    {
        if (CF2Input.GetKey(keyCode))
        {
            moving = true;
            deltaPosition += directionVector;
        }
    }

    void clampMovement()
    {
        // The box is centered on the world origin in x and z and ignores functionalArea's
        // position. With scale (20,5,20), x and z stay within -10..10 and y within
        // clampOffset.y..5.
        var faScale = functionalArea.transform.lossyScale;
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, -faScale.x / 2, faScale.x / 2),
            Mathf.Clamp(transform.position.y, clampOffset.y, faScale.y),
            Mathf.Clamp(transform.position.z, -faScale.z / 2, faScale.z / 2));
    }

    bool approximatePositions(Vector3 a, Vector3 b)
    {
        bool didClear = false;
        // Rounding to two decimals treats values as equal only when they round to the same
        // hundredth: 0.004 and 0.001 match, but 0.004 and 0.006 do not.
        Vector3 appoxA = new Vector3((float)Math.Round(a.x, 2), (float)Math.Round(a.y, 2), (float)Math.Round(a.z, 2));
        Vector3 appoxB = new Vector3((float)Math.Round(b.x, 2), (float)Math.Round(b.y, 2), (float)Math.Round(b.z, 2));

        if(Equals(appoxA, appoxB))
        {
            didClear = true;
        }
        else
        {
            didClear = false;
        }

        return didClear;
    }

    bool approximateRotations(Quaternion a, Quaternion b)
    {
        bool didClear = false;
        // q and -q describe the same rotation but round to different components, so they compare
        // unequal here.
        Quaternion appoxA = new Quaternion((float)Math.Round(a.x, 2), (float)Math.Round(a.y, 2), (float)Math.Round(a.z, 2), (float)Math.Round(a.w, 2));
        Quaternion appoxB = new Quaternion((float)Math.Round(b.x, 2), (float)Math.Round(b.y, 2), (float)Math.Round(b.z, 2), (float)Math.Round(b.w, 2));

        if (Equals(appoxA, appoxB))
        {
            didClear = true;
        }
        else
        {
            didClear = false;
        }

        return didClear;
    }
}
