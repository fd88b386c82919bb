using UnityEngine;

public class ObstacleController : MonoBehaviour {

	public Animator anim;

	// Use this for initialization
	void Start () {
	
		anim = GetComponent<Animator> ();
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// Checked every frame, so obstacles stop the moment the mode leaves gameplay and resume
		// when it returns.
		if (stateManager.instance.modeType == stateManager.mod.gameplay) {
		
			anim.enabled = true;
		
		} else {
		
			anim.enabled = false;
		
		}
	
	}

}
