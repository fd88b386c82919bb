/*
 * Switches from a main canvas to one of several garage sub-views and back.
 */
using UnityEngine;
using System.Collections.Generic;

public class garageMainController : MonoBehaviour {

	public GameObject mainCanvas;
	public GameObject[] mainSubObjects;
	public List<GameObject> objectSets;

	void Start () {

		mainCanvas.SetActive(true);
		
	}
	
	void Update () {
		
	}
	
	public void buttonSub(int i)
	{
		mainCanvas.SetActive (false);

		// Loops over mainSubObjects' length and indexes objectSets in step, so objectSets needs at
		// least as many entries; only index i stays active.
		for (int x = 0; x < mainSubObjects.Length; x++){
			if (x == i){
				objectSets[x].SetActive (true);
				mainSubObjects[x].SetActive (true);
			}else{
				objectSets[x].SetActive (false);
				mainSubObjects[x].SetActive (false);
			}
		}
	}

	/// <summary>
	/// Shows the main canvas again without hiding the open sub-view.
	/// </summary>
	void back()
	{
		mainCanvas.SetActive (true);
	}

}
