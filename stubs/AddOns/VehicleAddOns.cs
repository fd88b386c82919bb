// Stand-ins for the vehicle add-ons: the EVP vehicle camera, the RCC car controller and the
// RuntimeGizmos transform gizmo.
using UnityEngine;

namespace EVP
{
    public class VehicleCameraController : MonoBehaviour
    {
        public static VehicleCameraController instance;
        public Transform target;
        public float distance = 6;
        public float height = 2;

        void Awake() { instance = this; }

        public void setTarget(Transform newTarget) { target = newTarget; }

        void LateUpdate()
        {
            if (!target) return;
            transform.position = target.position - target.forward * distance + Vector3.up * height;
            transform.LookAt(target);
        }
    }
}

namespace RuntimeGizmos
{
    /// <summary>
    /// This stub draws no handles and selects nothing; the RuntimeGizmos gizmo lets users pick and
    /// move objects.
    /// </summary>
    public class TransformGizmo : MonoBehaviour
    {
        public static TransformGizmo instance;
        public Transform target;

        void Awake() { instance = this; }
    }
}

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl = true;
}
