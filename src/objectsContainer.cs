/*
 * Builds one UI button per placeable entry. A click spawns that entry's prefab at the origin,
 * selects it with the transform gizmo and moves the camera to the prefab's stored start position.
 * Entries of type once are blocked after one spawn until findObject sees one of their spawned
 * objects and clears the flag.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class objectsContainer : MonoBehaviour {

	public static objectsContainer instance;

	public Button refButton;
	public RectTransform parent;
	public Transform objectsParent;
	public List<objects> placeableObjects;

	[System.Serializable]
	public class objects{

		public enum type {
			infinity,
			once
		};

		public type generateType;

		[Space(10)]
		public string name;
		public Sprite icon;
		public GameObject prefab;

		public Button assignedButton;

		[HideInInspector]
		public bool createOnce;
		public List<GameObject> generatedObjects;

	}

	void Awake(){
	
		instance = this;

	}


	void Start () {

		//Generating Placeable Objects Here...

		for (int i = 0; i < placeableObjects.Count; i++) {

			// Copied so each listener captures its own index; capturing i would give every button
			// the final loop count.
			int index = i;

			Button b = Instantiate(refButton, parent);

			placeableObjects[i].assignedButton = b;

			b.image.sprite = placeableObjects[i].icon;

			b.gameObject.name = placeableObjects[i].name + " Button";

			print("Button For " + placeableObjects[i].name + " Is Generated.");

			b.GetComponentInChildren<Text>().text = placeableObjects[i].name;

			b.onClick.AddListener(() => {

				instantiateFunction (index);

			});

		}

	}

	void instantiateFunction(int i){

		// A once entry that has already spawned returns here without creating anything.
		if (placeableObjects [i].generateType == objects.type.once && placeableObjects [i].createOnce) {

			print (placeableObjects [i].name + " is set to generate only once and it is already generated.");
		
			return;

		}

		GameObject g = Instantiate (placeableObjects [i].prefab);
		g.GetComponent<ObjectIdentifier> ().prefabName = placeableObjects [i].prefab.name;
		g.name = placeableObjects [i].name;

		placeableObjects [i].generatedObjects.Add (g);

		g.transform.position = Vector3.zero;

		RuntimeGizmos.TransformGizmo.instance.target = g.transform;


		// The once flag is set only after the object has been created and registered.
		if (placeableObjects [i].generateType == objects.type.once) {

			placeableObjects [i].createOnce = true;

		}


		GhostFreeRoamCamera.instance.setCameraTransforms (true, g.GetComponent<refContainer> ().initCameraPosition);			

	}

	/// <summary>
	/// Clears createOnce on every entry whose generatedObjects holds the given object, so a once
	/// entry can spawn again. The object itself stays in the list.
	/// </summary>
	public void findObject(GameObject go){
	
		for (int i = 0; i < placeableObjects.Count; i++) {
		
			if (placeableObjects [i].generatedObjects.Contains (go)) {
			
				placeableObjects [i].createOnce = false;
			
			}
		
		}
	
	}

}
