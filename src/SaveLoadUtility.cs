/*
 * Writes every object that carries ObjectIdentifier to one JSON file and rebuilds those objects
 * from it. SaveGame records, per component, the Transform's name and local values, and for
 * MonoBehaviours their public instance fields of the plain types or enums, filtered by the
 * SaveNoMembers, SaveMember and DontSaveMember attributes; pack turns vectors, quaternions,
 * colours, enums and floats into values LitJson can write. LoadGame destroys the marked objects,
 * instantiates each saved prefab from Resources, and restores ids, enabled flags and fields
 * through unpack. Only in a second pass does it set parents and transforms, because a parent can
 * come after its child in the list. Both methods build the file path through SaveLoad.Folder with
 * the same two settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;

/// <summary>
/// Saves every object carrying ObjectIdentifier to <folder><name>.json (transform and the scripts'
/// plain public fields) and rebuilds the map from the prefabs when loading.
/// </summary>
public class SaveLoadUtility : MonoBehaviour {

	/// <summary>
	/// Passed to SaveLoad.Folder, which uses the persistent data folder instead when
	/// usePersistentDataPath is set or this path is empty.
	/// </summary>
	public string saveGamePath;
	public bool usePersistentDataPath;

	/// <summary>
	/// Only fields of exactly these types, or enums, are saved, so a List, an array or a Vector2
	/// field is skipped.
	/// </summary>
	static readonly Type[] plainTypes = { typeof(int), typeof(float), typeof(double), typeof(bool), typeof(string), typeof(Vector3), typeof(Quaternion), typeof(Color) };

	public void SaveGame(string name){

		List<SceneObject> sceneObjects = new List<SceneObject> ();

		foreach (ObjectIdentifier oi in FindObjectsOfType<ObjectIdentifier> ()) {

			GameObject go = oi.gameObject;
			Transform parent = go.transform.parent;
			// idParent is refreshed from the current parent at save time; a parent without
			// ObjectIdentifier gives null, and that object loads at the root.
			ObjectIdentifier p = parent ? parent.gameObject.GetComponent<ObjectIdentifier> () : null;
			oi.idParent = p ? p.id : null;

			SceneObject so = new SceneObject { prefabName = oi.prefabName, id = oi.id, idParent = oi.idParent, active = go.activeSelf, layer = go.layer, tag = go.tag };

			// GetComponents<Component> includes the Transform, so every saved object gets a
			// Transform entry, which LoadGame's second pass reads with First.
			foreach (Component c in go.GetComponents<Component> ()) {

				// Only the short type name is kept, and LoadGame matches components by this name
				// alone.
				ObjectComponent oc = new ObjectComponent { componentName = c.GetType ().Name, fields = new Dictionary<string, object> () };

				if (c is Behaviour) {
					oc.isEnabled = ((Behaviour)c).enabled;
				}

				if (c is Transform) {

					oc.fields ["name"] = go.name;
					oc.fields ["localPosition"] = pack (c.transform.localPosition);
					oc.fields ["localRotation"] = pack (c.transform.localRotation);
					oc.fields ["localScale"] = pack (c.transform.localScale);

				} else if (c is MonoBehaviour) {

					bool noMembers = c.GetType ().IsDefined (typeof(SaveNoMembers), true);

					foreach (FieldInfo f in c.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance)) {

						// With SaveNoMembers on the class, only fields marked SaveMember pass;
						// DontSaveMember excludes a field either way.
						if ((f.FieldType.IsEnum || plainTypes.Contains (f.FieldType)) && !f.IsDefined (typeof(DontSaveMember), true)
							&& (!noMembers || f.IsDefined (typeof(SaveMember), true))) {
							oc.fields [f.Name] = pack (f.GetValue (c));
						}

					}

				}

				so.objectComponents.Add (oc);

			}

			sceneObjects.Add (so);

		}

		SaveGame save = new SaveGame (name, DateTime.Now.ToString (CultureInfo.InvariantCulture), sceneObjects);
		File.WriteAllText (SaveLoad.Folder (saveGamePath, usePersistentDataPath) + name + ".json", JsonMapper.ToJson (save));

		print ("Map saved as " + name + " with " + sceneObjects.Count + " objects.");

	}

	public void LoadGame(string name){

		// The file is read before anything is destroyed, so a missing or unreadable save throws
		// and leaves the scene as it was.
		SaveGame save = JsonMapper.ToObject<SaveGame> (File.ReadAllText (SaveLoad.Folder (saveGamePath, usePersistentDataPath) + name + ".json"));

		foreach (ObjectIdentifier oi in FindObjectsOfType<ObjectIdentifier> ()) {
			Destroy (oi.gameObject);
		}

		Dictionary<string, GameObject> made = new Dictionary<string, GameObject> ();

		foreach (SceneObject so in save.sceneObjects) {

			// The prefab must carry ObjectIdentifier: oi is used below without a null check.
			GameObject go = Instantiate ((GameObject)Resources.Load (so.prefabName));
			go.layer = so.layer;
			go.tag = so.tag;

			ObjectIdentifier oi = go.GetComponent<ObjectIdentifier> ();
			oi.prefabName = so.prefabName;
			// Awake has just given the copy a new Guid; the saved id replaces it so that the
			// idParent links in the file still match.
			oi.id = so.id;
			oi.idParent = so.idParent;

			List<Component> components = go.GetComponents<Component> ().ToList ();

			foreach (ObjectComponent oc in so.objectComponents) {

				// Takes the first still-unused component with that type name; removing it
				// afterwards sends a second saved component of the same type to the next one, in
				// order.
				Component c = components.FirstOrDefault (x => x.GetType ().Name == oc.componentName);

				// Transforms are set in the second pass. A component that the prefab no longer has
				// is skipped.
				if (c == null || c is Transform) {
					continue;
				}

				components.Remove (c);

				if (c is Behaviour) {
					((Behaviour)c).enabled = oc.isEnabled;
				}

				foreach (KeyValuePair<string, object> field in oc.fields) {

					// Fields that no longer exist on the type give null here and are ignored.
					FieldInfo f = c.GetType ().GetField (field.Key);

					if (f != null) {
						f.SetValue (c, unpack (field.Value, f.FieldType));
					}

				}

			}

			go.SetActive (so.active);
			// Keyed by saved id; if two entries share an id, the later object replaces the earlier
			// one in this map.
			made [so.id] = go;

		}

		// Parents first, then the transforms, so the local values apply under the restored parent.
		foreach (SceneObject so in save.sceneObjects) {

			Transform t = made [so.id].transform;

			// A parent id missing from the file leaves the object at the root.
			if (!string.IsNullOrEmpty (so.idParent) && made.ContainsKey (so.idParent)) {
				// The parent setter keeps the world pose, but the local values set just below
				// overwrite it.
				t.parent = made [so.idParent].transform;
			}

			Dictionary<string, object> fields = so.objectComponents.First (oc => oc.componentName == t.GetType ().Name).fields;
			made [so.id].name = (string)fields ["name"];
			t.localPosition = (Vector3)unpack (fields ["localPosition"], typeof(Vector3));
			t.localRotation = (Quaternion)unpack (fields ["localRotation"], typeof(Quaternion));
			t.localScale = (Vector3)unpack (fields ["localScale"], typeof(Vector3));

		}

		print ("Map " + name + " loaded with " + save.sceneObjects.Count + " objects.");

	}

	// Vectors, quaternions and colours as "x;y;z(;w)" text, enums as their name: LitJson reads these back.
	static object pack(object v){

		// Vector3(1, 2.5, 0) becomes "1;2.5;0".
		if (v is Vector3 a) return join (a.x, a.y, a.z);
		if (v is Quaternion q) return join (q.x, q.y, q.z, q.w);
		if (v is Color c) return join (c.r, c.g, c.b, c.a);
		if (v is Enum) return v.ToString ();
		// Floats are widened to double for the writer; unpack's Convert.ChangeType narrows them
		// back.
		if (v is float f) return (double)f;
		return v;

	}

	static string join(params float[] values){

		// "R" keeps the exact float value, and the invariant culture keeps '.' as the decimal
		// mark, so the ';' split and float.Parse work in any locale.
		return string.Join (";", values.Select (x => x.ToString ("R", CultureInfo.InvariantCulture)));

	}

	static object unpack(object v, Type t){

		// Enums are stored by name: reordering values keeps saves readable, but renaming one makes
		// Enum.Parse throw.
		if (t.IsEnum) return Enum.Parse (t, (string)v);

		if (t == typeof(Vector3) || t == typeof(Quaternion) || t == typeof(Color)) {

			float[] a = ((string)v).Split (';').Select (x => float.Parse (x, CultureInfo.InvariantCulture)).ToArray ();
			if (t == typeof(Vector3)) return new Vector3 (a [0], a [1], a [2]);
			if (t == typeof(Quaternion)) return new Quaternion (a [0], a [1], a [2], a [3]);
			return new Color (a [0], a [1], a [2], a [3]);

		}

		// Any other type is converted from its stored value, so a stored 3 goes into an int field
		// as 3.
		return Convert.ChangeType (v, t, CultureInfo.InvariantCulture);

	}

}
