using UnityEngine;
using UnityEngine.UI;
using RuntimeGizmos;
using System.Collections.Generic;

public class hierarchyComponent : MonoBehaviour {
    #region singleton

    public static hierarchyComponent instance;

    [System.Serializable]
    public class objs {
        public GameObject obj;
        public Button assignedButton;
    }


    #endregion

    public List<objs> objects;

    public Button refButton;
    public RectTransform buttonsParent;

    public Vector3 offset;

    public bool center;

    public Bounds bounds;


    void Awake() {
        instance = this;
    }

    public void addObject(GameObject obj) {
        objs entry = new objs();
        
        Button but = Instantiate(refButton, buttonsParent);

        var text = but.GetComponentInChildren<Text>();
        var objName = obj.name;
        but.name = objName;
        text.text = objName;

        but.onClick.AddListener(() => {
            setTarget(obj.transform, but);
        });

        entry.assignedButton = but;
        entry.obj = obj;

        objects.Add(entry);
    }

    public void removeObject(GameObject obj) {
        for (int i = 0; i < objects.Count; i++) {
            if (objects[i].obj == obj) {
                // When another entry remains, the gizmo moves to the previous entry, or to the
                // last entry in the list when the removed one is first; with a single entry the
                // gizmo target is left as it is.
                if (objects.Count > 1) {
                    if (i - 1 >= 0) {
                        if (objects[i - 1] != null) {
                            TransformGizmo.instance.target = objects[i - 1].obj.transform;
                        }
                    }
                    else {
                        TransformGizmo.instance.target = objects[objects.Count - 1].obj.transform;
                    }
                }

                Destroy(objects[i].obj);
                Destroy(objects[i].assignedButton.gameObject);
                objects.Remove(objects[i]);
            }
        }
    }

    void Update() {
        if (ControlFreak2.CF2Input.GetKey(KeyCode.I) || center) {
            centreObjects();
        }
    }

    public void centreObjects() {
        print("Camera Centered.");
        if (objects.Count == 0) {
            GhostFreeRoamCamera.instance.reset = true;
            GhostFreeRoamCamera.instance.resetPosRot();
        }
        else {
            // The camera sits at the bounding-box centre plus offset and then turns to face that
            // centre.
            Camera.main.transform.position = centrePoint() + offset;
            Camera.main.transform.LookAt(centrePoint());
        }

        
    }


    Vector3 centrePoint() {

        var centre = new Vector3();

        if (objects.Count == 1) {
            centre = objects[0].obj.transform.position;
        }

        if (objects.Count > 0) {

            // Starting from a zero-size box at the first position and encapsulating every position
            // gives the midpoint of the extremes. For example, positions (0,0,0) and (4,2,0) give
            // a centre of (2,1,0); an empty list returns the zero vector.
            bounds = new Bounds(objects[0].obj.transform.position, Vector3.zero);
            for (int i = 0; i < objects.Count; i++) {
                bounds.Encapsulate(objects[i].obj.transform.position);
            }
            centre = bounds.center;
        }

        return centre;
    }

    public void setTarget(Transform target, Button but) {
        TransformGizmo.instance.target = target;
        var initCamPos = target.GetComponent<refContainer>().initCameraPosition;

        // The camera keeps the target's x, rises above it by the stored y and uses the stored z as
        // an absolute value, so a target at (3,1,5) with initCameraPosition (0,2,-10) puts the
        // camera at (3,3,-10); the target needs a refContainer component.
        var levelCenterPos = new Vector3(target.position.x, target.position.y + initCamPos.y, initCamPos.z);

        Camera.main.transform.position = levelCenterPos;
        Camera.main.transform.LookAt(target);

        for (int i = 0; i < objects.Count; i++) {
            objects[i].assignedButton.image.color = Color.white;
            objects[i].assignedButton.GetComponentInChildren<Text>().color = Color.black;
            if (TransformGizmo.instance.target == target) {
                but.image.color = Color.blue;
                but.GetComponentInChildren<Text>().color = Color.white;
            }
        }
    }
}
