/*
 * Eases a turret's rotation each frame toward the camera transform's facing, using only the yaw
 * part of the camera's look rotation. If no camera transform is assigned, Start takes the one from
 * the vehicle camera controller instance.
 */
using UnityEngine;


public class turretController : MonoBehaviour
{
    public float turnSpeed;
    [Range(-1, 1)]
    public float movement;
    [Range(-1, 1)]
    public float slide;
    [Range(-1, 1)]
    public float turnInput;
    [Range(-1, 1)]
    public float liftInput;
    public Transform camController;
    public Transform turretObject;
    Quaternion initRotation;
    void Awake()
    {

        initRotation = turretObject.rotation;
    }

    void Start()
    {
        if (!camController)
        {
            // Only used when no camera transform was assigned in the inspector.
            camController = EVP.VehicleCameraController.instance.transform;
        }
    }
    void Update()
    {
        turnInput = Mathf.Lerp(turnInput, ControlFreak2.CF2Input.GetAxis("Mouse X"), Time.deltaTime * turnSpeed);
        Quaternion rootRotation = Quaternion.LookRotation(camController.forward, turretObject.up);
        rootRotation.x = 0;
        rootRotation.z = 0;
        // The blend fraction scales with frame time, so with turnSpeed 5 at 60 fps the turret
        // covers about 8% of the remaining gap per frame.
        turretObject.rotation = Quaternion.Lerp(turretObject.rotation, rootRotation, Time.deltaTime * turnSpeed);
    }

}
