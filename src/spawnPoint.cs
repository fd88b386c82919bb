/*
 * Singleton marker that copies its position and rotation onto a given object and toggles its child
 * renderer. On destroy it tells objectsContainer, so its placeable entry can spawn again.
 */
using UnityEngine;
using UnityEngine.UI;

public class spawnPoint : MonoBehaviour {

	public static spawnPoint instance;

	public Renderer rend;

	void Awake(){
	
		instance = this;

		rend = GetComponentInChildren<Renderer> ();
	
	}

	public void setPosition(GameObject go){

		go.transform.position = transform.position;
		go.transform.rotation = transform.rotation;
	
	}

	public void showHide(bool val){
	
		rend.enabled = val;
	
	}

	public void OnDestroy(){
	
		print ("On Destroy Function Called.");
	
		objectsContainer.instance.findObject (gameObject);
	
	}

}
