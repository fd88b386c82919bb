using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text.RegularExpressions;

/// <summary>
/// Lists save games as thumbnail buttons. Saving writes a screenshot, the camera pose in
/// PlayerPrefs, and the map.
/// </summary>
public class SaveLoadUI : MonoBehaviour {

	public static SaveLoadUI instance;

	// The component that contains SaveGame(string) and LoadGame(string) functions
	public SaveLoadUtility slu;
	
	// (Optional) The name to save the game file as, if this is left blank you MUST override the SaveGame(string) and LoadGame(string) functions
	public string saveGameName;
	
	// The index of the currently selected save game
	public int selectedSaveGameIndex = -99;

	[Space(10)]

	// All the current savegames
	public List<SaveGame> saveGames;
	public List<Button> buttons;

	char[] newLine = "\n\r".ToCharArray();
	/// <summary>
	/// Allows letters, digits, underscore, quote, space and asterisk.
	/// </summary>
	Regex regularExpression = new Regex("^[a-zA-Z0-9_\"  *\"]*$");

	[Header("UI Area")]
	public Button buttonRef;
	public GameObject parentScrollView;

	[Space(10)]
	public GameObject saveGamePanel;
	public GameObject loadGamePanel;

	[Space(10)]
	public InputField inputField;


	Texture2D tempTexture;

	public int currentMapIndex;


	[Space(10)]
	public string garageScene = "Garrage";

	void Awake(){
	
		instance = this;
	
	}

	// Use this for initialization
	void Start () {
	
		if (customAds.instance) {
		
			customAds.instance.showCustomIconAds (false);
		
		}

		if(slu == null)
		{
			// Grab the SaveLoadUtility component from this gameobject if it is not already set
			slu = gameObject.GetComponent<SaveLoadUtility>();
			
			// If there is no SaveLoadUtility component then give an error to let the developer know
			if(slu == null)
			{
				Debug.Log("[SaveLoadMenu] Start(): Warning! SaveLoadUtility not assigned!");
			}
		}
		else
		{
			// Get a list of available save games
			saveGames = SaveLoad.GetSaveGames(slu.saveGamePath, slu.usePersistentDataPath);

			// We should have a lot more error checking here but I have omitted it for simplicity
			// In other words, if you haven't set your SaveLoadUtility's saveGamePath to something that exists then this will fail
			for (int i = 0; i < saveGames.Count; i++) {
			
				// The copy keeps each button's load index fixed. Capturing i would give every
				// button the final count.
				int index = i;

				Button b = Instantiate (buttonRef, parentScrollView.transform);
				buttons.Add (b);

				Texture2D tex = new Texture2D (100, 100);

				string name = saveGames [i].savegameName;

				string path = slu.saveGamePath;

				if (slu.usePersistentDataPath) {

					// The persistent path overrides saveGamePath. The thumbnail is <name>.png in
					// the same folder.
					path = Application.persistentDataPath + "/Saved Games/";

				}

				// A save without a matching png keeps the blank texture.
				if (System.IO.File.Exists (path + name + ".png")) {
					byte[] bytes = System.IO.File.ReadAllBytes (path + name + ".png");

					// LoadImage resizes the texture to the image, so 100x100 is only a placeholder.
					tex.LoadImage (bytes);
				}
				tex.name = name;

				// The pivot sits at the bottom-left corner.
				Sprite sp = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0, 0));

				b.image.sprite = sp;

				b.GetComponentInChildren<Text> ().text = saveGames [index].savegameName;

				//Adding The Function..

				b.onClick.AddListener (() => {

					loadScene (index);

				});



			}

		}
	}

	public void saveSceneDialouge(bool val){
	
		saveGamePanel.SetActive (val);

	}

	//This Function is called when we clicked on save button.
	public void saveScene(){

		// At -1 no existing save is selected, so the DeleteFile guards are skipped.
		int i = -1;

		while(i < saveGames.Count){

			string name = inputField.text;

			saveGameName = name;

			// A name holding a newline or carriage return is saved without a thumbnail or camera
			// pose.
			if (regularExpression.IsMatch (name)) {

				if (name.IndexOfAny (newLine) != -1) {

					if (i >= 0) {

						SaveLoad.DeleteFile (slu.saveGamePath, saveGames [i].savegameName);

					}

					slu.SaveGame (saveGameName);

					selectedSaveGameIndex = -99;

					refreshButtons ();

					return;

				}

				saveGameName = name;

			} else {

				Debug.Log ("Irregular expression detected");

				return;

			}



			if (i >= 0) {

				SaveLoad.DeleteFile (slu.saveGamePath, saveGames [i].savegameName);

			}

			// Renders the main camera off-screen into a 512x512 target with a 24-bit depth buffer.
			RenderTexture rt = new RenderTexture(512, 512, 24);
			Camera cam = Camera.main;
			cam.targetTexture = rt;
			Texture2D screenShot = new Texture2D(512, 512, TextureFormat.RGB24, false);
			cam.Render();
			// ReadPixels reads from the active RenderTexture, so this must follow Render. Both
			// targets are cleared afterwards so the camera draws to the screen again.
			RenderTexture.active = rt;
			screenShot.ReadPixels (new Rect(0, 0, 512, 512), 0, 0);
			screenShot.Apply();
			Destroy (tempTexture);
			tempTexture = screenShot;
			cam.targetTexture = null;
			RenderTexture.active = null;
			Destroy(rt);
			byte[] bytes = screenShot.EncodeToPNG();

			string path = slu.saveGamePath;
			if (slu.usePersistentDataPath) {

				path = Application.persistentDataPath + "/Saved Games/";

			}

			// Start and recreateButtons read the thumbnail back as <name>.png from this folder.
			System.IO.File.WriteAllBytes(path + "/" + saveGameName + ".png", bytes);



			// Save Camera Position..

			PlayerPrefs.SetFloat (saveGameName + "/Camera/Position.x", Camera.main.transform.position.x);
			// The key pattern <name>/Camera/Position.x must stay identical in loadCameraPosition.
			PlayerPrefs.SetFloat (saveGameName + "/Camera/Position.y", Camera.main.transform.position.y);
			PlayerPrefs.SetFloat (saveGameName + "/Camera/Position.z", Camera.main.transform.position.z);
			// These are raw quaternion components, not Euler angles. loadCameraRotation rebuilds
			// the quaternion from the same four keys.
			PlayerPrefs.SetFloat (saveGameName + "/Camera/Rotation.x", Camera.main.transform.rotation.x);
			PlayerPrefs.SetFloat (saveGameName + "/Camera/Rotation.y", Camera.main.transform.rotation.y);
			PlayerPrefs.SetFloat (saveGameName + "/Camera/Rotation.z", Camera.main.transform.rotation.z);
			PlayerPrefs.SetFloat (saveGameName + "/Camera/Rotation.w", Camera.main.transform.rotation.w);

			print ("Camera.main.transform.position.x,y,z and Camera.main.transform.rotation.x,y,z,w saved in " + saveGameName + "/Camera/Rotation and " + saveGameName + "/Camera/Position.");

			
			//Save Map..
		slu.SaveGame (saveGameName);

		// -99 marks no save as selected.
		selectedSaveGameIndex = -99;
		saveGames = SaveLoad.GetSaveGames(slu.saveGamePath, slu.usePersistentDataPath);


		refreshButtons ();

		//Show Dialouge About Saving Map Successfully.
		messageHandler.instance.showMessagePanel(saveGameName + " Map Saved.");

		return;

		}

	}

	void refreshButtons(){
	
		// This runs as a coroutine because the rebuild must wait for end of frame.
		StartCoroutine (recreateButtons ());

		print ("Buttons Refreshed.");
	
	}

	IEnumerator recreateButtons(){
	

		// Destroy takes effect at end of frame, so the list is cleared and rebuilt only after the
		// wait.
		for (int i = 0; i < buttons.Count; i++) {
		
			Destroy (buttons [i].image.sprite.texture);
			Destroy (buttons [i].image.sprite);
			Destroy (buttons [i].gameObject);
		
		}

		print ("Buttons Destroyed.");
	
		yield return new WaitForEndOfFrame ();

		buttons.Clear ();

		saveGames = SaveLoad.GetSaveGames (slu.saveGamePath, slu.usePersistentDataPath);

		yield return new WaitForEndOfFrame ();

		print ("Save Games: " + saveGames.Count);

		for (int i = 0; i < saveGames.Count; i++) {

			int index = i;

			Button b = Instantiate (buttonRef, parentScrollView.transform);
			buttons.Add (b);


			// Tracks the map just saved for replayCurrentLevel. With no name match it keeps its
			// old value.
			if (saveGames [i].savegameName == saveGameName) {
			
				currentMapIndex = i;
			
			}


			Texture2D tex = new Texture2D (100, 100);

			string name = saveGames [i].savegameName;

			string path = slu.saveGamePath;

			if (slu.usePersistentDataPath) {

				path = Application.persistentDataPath + "/Saved Games/";

			}

			if (System.IO.File.Exists (path + name + ".png")) {
				byte[] bytes = System.IO.File.ReadAllBytes (path + name + ".png");

				tex.LoadImage (bytes);
			}
			tex.name = name;

			Sprite sp = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0, 0));

			b.image.sprite = sp;

			b.GetComponentInChildren<Text> ().text = saveGames [index].savegameName;

			//Adding The Function..

			b.onClick.AddListener (() => {

				loadScene (index);

			});



		}

	}

	public void replayCurrentLevel(){
	
		loadScene (currentMapIndex);
	
	}

	public void loadSceneDialouge(bool val){

		loadGamePanel.SetActive (val);

	}

	public void loadScene(int index){
		

		// The map loads first, then the camera pose stored under the same name is applied.
		slu.LoadGame(saveGames[index].savegameName);

		string sceneToLoad = saveGames[index].savegameName;

		// Load Camera Position & Rotation..
		Vector3 position = loadCameraPosition(sceneToLoad);
		// A missing key reads as 0, so a save with no stored pose yields position (0,0,0) and
		// components (0,0,0,0).
		Quaternion rotation = loadCameraRotation (sceneToLoad);

		GhostFreeRoamCamera.instance.setCameraTransforms(true, position , rotation);


		//Show Dialouge About Loading Map Successfully.
		messageHandler.instance.showMessagePanel(saveGames[index].savegameName + " Map Loaded.");


	}

	public void loadScene(string scene){

		// Switches Unity scenes by name. Unlike loadScene(int), it reads no save files.
		Application.LoadLevel (scene);

	}

	Vector3 loadCameraPosition(string saveGameName){

		float x = PlayerPrefs.GetFloat (saveGameName + "/Camera/Position.x");
		float y = PlayerPrefs.GetFloat (saveGameName + "/Camera/Position.y");
		float z = PlayerPrefs.GetFloat (saveGameName + "/Camera/Position.z");

		Vector3 position = new Vector3 (x, y, z);

		print ("Camera.main.transform.position.x,y,z loaded from " + saveGameName + "/Camera/Position.");

		return position;

	}

	Quaternion loadCameraRotation(string saveGameName){
	
		float x = PlayerPrefs.GetFloat (saveGameName + "/Camera/Rotation.x");
		float y = PlayerPrefs.GetFloat (saveGameName + "/Camera/Rotation.y");
		float z = PlayerPrefs.GetFloat (saveGameName + "/Camera/Rotation.z");
		float w = PlayerPrefs.GetFloat (saveGameName + "/Camera/Rotation.w");

		Quaternion rotation = new Quaternion (x, y, z, w);

		print ("Camera.main.transform.rotation.x,y,z,w loaded from " + saveGameName + "/Camera/Rotation.");

		return rotation;
	
	}

}
