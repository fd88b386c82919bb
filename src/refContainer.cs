/*
 * Registers its object with hierarchyComponent on start and unregisters it on destroy. Each frame
 * it keeps the object inside the Bounds-tagged object's scale.
 */
using UnityEngine;

public class refContainer : MonoBehaviour {


	public Transform nextObjectPosition;
	public Vector3 initCameraPosition;

	public Transform functionalArea;

	// Use this for initialization
	void Start () {
	
		functionalArea = GameObject.FindGameObjectWithTag ("Bounds").transform;
		hierarchyComponent.instance.addObject (gameObject);

	}
	
	// Update is called once per frame
	void Update () {
	
		if (functionalArea) {
		
			clampMovement ();
		
		}
	
	}

	void clampMovement(){
	
		Vector3 scale = functionalArea.transform.lossyScale;
		// The limits are centred on the origin in x and z and run upward from 0 in y, so a scale
		// of 20 in x allows -10 to 10.
		transform.position = new Vector3 (Mathf.Clamp (transform.position.x, -scale.x / 2, scale.x / 2), Mathf.Clamp (transform.position.y, 0, scale.y), Mathf.Clamp (transform.position.z, -scale.z / 2, scale.z / 2));
	
	}

	void OnDestroy(){
	
		if (hierarchyComponent.instance) {
		
			hierarchyComponent.instance.removeObject (gameObject);
		
		}	
	
	}

}
