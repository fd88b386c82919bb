using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;



//This attribute can be used on various Components to control how SSS should devise saving information
public class USLUAttribute : System.Attribute {}
//When a Member is tagged by this, SSS will not save it
public class DontSaveMember : USLUAttribute {}
//When a Member is tagged by this, SSS will save it (in case you SaveNoMembers for a specific Component)
public class SaveMember : USLUAttribute {}
//This tag will tell SSS not to save any members of this component, use SaveMembers to tag specific members that should still be saved.
public class SaveNoMembers : USLUAttribute {}


//This class tags a Component that should always be created when spawning a GameObject
public class PersistenceMarker : MonoBehaviour{
	
}

//Test class to test specific datatypes
[System.Serializable]
public class TestClass{
	public GameObject mygameObject; //references are not yet supported
	public string myString ="My text";
	public Vector3 myVector3 = Vector3.left;
	public int[]myIntArray = new int[]{2,43,12};
	public List<Vector3> myVector3List = new List<Vector3>();
}


//This class contains all necessary Informationof a Component with everything necessary to store it on a string
[System.Serializable]
public class ObjectComponent{
	public string componentName; 									//This is the class name of the Component
	/// <summary>
	/// This defaults to true, so a component counts as enabled unless saved otherwise.
	/// </summary>
	public bool isEnabled =true;
	/// <summary>
	/// Each key is a member name and each value is that member's stored value.
	/// </summary>
	public Dictionary<string,object> fields;						//This list contains all relevant information of all fields in that component
}

//This class contains all Information necessary to save a full GameObject (including all its Components)
[System.Serializable]
public class SaveGame{
	public string saveDate;
	public string savegameName ="New SaveGame";
																	//This List can directly be converted to a XML File
	public List<SceneObject> sceneObjects = new List<SceneObject>();
	/// <summary>
	/// The name comes first and the date second, the reverse of the field order.
	/// </summary>
	public SaveGame(string s,string d,List<SceneObject> list){
		savegameName = s;
		saveDate = d;
		sceneObjects = list;
	}
	/// <summary>
	/// XmlSerializer and LitJson need a parameterless constructor to rebuild this type when
	/// loading.
	/// </summary>
	public SaveGame(){}
}
[System.Serializable]
public class SceneObject{
	public string prefabName;									//This is used to instantiate that prefab again
	public List<ObjectComponent> objectComponents = new List<ObjectComponent> ();
	public string id;
	public string idParent ;
	public bool active;
	public int layer;
	public string tag;
}
