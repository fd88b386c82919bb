/*
 * Lets the player drag this object with the mouse, snapping x and z to whole units while y stays
 * fixed. OnMouseDown records the grab offset and sets the drag flag, LateUpdate follows the cursor
 * while it is set, and OnMouseUp clears it.
 */
using UnityEngine;

public class mouseDrag : MonoBehaviour {

	Vector3 grabOffset;

	bool canDrag;

	Rigidbody rb;
	BoxCollider bc;
	Renderer rend;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if(canDrag){
			Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
        	Vector3 cursorPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPos.z));
			// Subtracting the grab offset keeps the clicked point under the cursor: a cursor x of
			// 5.4 with an offset of 0.3 gives 5.1, which rounds to 5.
			transform.position = new Vector3(Mathf.RoundToInt(cursorPos.x - grabOffset.x), transform.position.y , Mathf.RoundToInt(cursorPos.z - grabOffset.z));
		}
	}

	void OnMouseDown() {
		canDrag = true;
		Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
        Vector3 cursorPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPos.z));
        grabOffset = cursorPos - transform.position;
	}

	void OnMouseUp() {
		canDrag = false;
	}

	void ResetMass(){
	
		rb.mass = 1f;
		rend.material.color = new Color(1, 1, 1, 1) ;
	
	}

}
