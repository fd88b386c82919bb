using UnityEngine;

/// <summary>
/// Marks a placed object for the map save system: its prefab, its own id and its parent's id.
/// </summary>
public class ObjectIdentifier : MonoBehaviour {

	public string prefabName;
	public string id;
	public string idParent;

	// Every new object, a copy included, gets its own id; loading sets the saved one afterwards.
	void Awake(){

		id = System.Guid.NewGuid ().ToString ();

	}

}
