/*
 * Restores the player's chosen vehicle, paint colours and weapon unlocks from PlayerPrefs when the
 * scene starts. Awake publishes the component as a static instance, and Start then runs initialize
 * before initializeWeapons. initialize points the camera at the saved vehicle, gives every vehicle
 * its own copy of its body material tinted with its saved paint job, and puts that copy on each
 * renderer that used the original. initializeWeapons reads each weapon's purchase state, activates
 * the purchased weapon whose index was stored as last selected, and writes a default entry for any
 * weapon without a saved key.
 */
using System.Collections.Generic;
using System.Linq;
using EVP; 
using UnityEngine;

public class VehiclesManager : MonoBehaviour {

	public static VehiclesManager instance;

	public int selectedVehicle;

	public enum type
    {
		manual,
		auto
    };

	public type activationType;

	[Space(10f)]
	public List<vehicle> vehicles;

	[System.Serializable]
	public class vehicle
    {
		public string name;
		public GameObject vehicleObject;

		[Space(10f)]
		public List<Renderer> vehicleBody;

		public Material mat;
		public Material originalMat;

		public int colorIndex;
		public Color chosenColor;

		[Header("Weapon Attachments")]
		public List<weapon> weapons;
		public int lastUsedWeaponIndex;
		public string lastUsedWeaponString;


		[System.Serializable]
		public class weapon
        {
			public string name;
			public string state;
			[Space(10f)] public bool selected;

			[Space(10f)]
			public GameObject weaponObject;
		}
    }

	[Space(10f)]
	public List<Color> paintJobs;

	public string lastSelectedVehicle = "Selected Vehicle";
	public string lastSelectedColor;

	public int selectedColor;
	public GameObject currentVehicle;

	void Awake()
	{
		instance = this;
	}

	void Start () {

		initialize();
		initializeWeapons();
	}
	
	void initialize()
    {
		// PlayerPrefs.GetInt returns 0 for a missing key, so on a first run vehicle 0 is selected.
		selectedVehicle = PlayerPrefs.GetInt(lastSelectedVehicle);
		selectedColor = PlayerPrefs.GetInt(lastSelectedColor);

		for (int i = 0; i < vehicles.Count; i++)
        {
			if (i == selectedVehicle)
            {
				currentVehicle = vehicles[i].vehicleObject;
				EVP.VehicleCameraController.instance.setTarget(currentVehicle.transform);

				// In manual mode the camera still targets the saved vehicle, but the vehicle is
				// not activated here.
				if (activationType == type.auto)
                {
					vehicles[i].vehicleObject.SetActive(true);
					
                }
            }
        }

		for (int i = 0; i < vehicles.Count; i++)
		{
			// The shared asset is kept so the third loop can match renderer slots by its name
			// after mat has been replaced by the copy.
			vehicles[i].originalMat = vehicles[i].mat;
			Material m = Instantiate(vehicles[i].mat);
			// The key "<name>/color" holds an index into paintJobs; a missing key gives 0, the
			// first paint job.
			vehicles[i].chosenColor = paintJobs[PlayerPrefs.GetInt(vehicles[i].name + "/color")];
			m.color = vehicles[i].chosenColor;

			// Passing true also collects renderers on inactive children.
			for (int j = 0; j < vehicles[i].vehicleObject.GetComponentsInChildren<Renderer>(true).Length; j++)
            {
				if (vehicles[i].vehicleObject.GetComponentsInChildren<Renderer>(true)[j].sharedMaterials.ToList().Contains(vehicles[i].mat))
                {
					vehicles[i].vehicleBody.Add(vehicles[i].vehicleObject.GetComponentsInChildren<Renderer>(true)[j]);
				}
            }
			// mat is reassigned only after the body scan, because the scan must compare against
			// the original shared material.
			vehicles[i].mat = m;
		}

		for (int i = 0; i < vehicles.Count; i++)
        {
            for (int j = 0; j < vehicles[i].vehicleBody.Count; j++)
            {
                for (int x = 0; x < vehicles[i].vehicleBody[j].sharedMaterials.Length; x++)
                {
                    if (vehicles[i].vehicleBody[j].sharedMaterials[x].name == vehicles[i].originalMat.name)
                    {
						print("Material Found.");
                        Material[] m = vehicles[i].vehicleBody[j].sharedMaterials;
                        m[x] = vehicles[i].mat;
                        // The copied sharedMaterials array is written back whole, with only slot x
                        // changed to the tinted copy.
                        vehicles[i].vehicleBody[j].materials = m;
                    }
                }
            }
        }
    }

	void initializeWeapons()
    {
        for (int i = 0; i < vehicles.Count; i++)
        {
            for (int j = 0; j < vehicles[i].weapons.Count; j++)
            {
                // Keys take the form "<vehicle>/weapon/<weapon>" and hold a state string such as
                // "purchased".
                if (PlayerPrefs.HasKey(vehicles[i].name + "/weapon/" + vehicles[i].weapons[j].name))
                {
                    print("String against: " + vehicles[i].weapons[j].name + " Found.");

                    if (PlayerPrefs.GetString(vehicles[i].name + "/weapon/" + vehicles[i].weapons[j].name) == "purchased")
                    {
                        print("String against: " + vehicles[i].name + "/weapon/" + vehicles[i].weapons[j].name + " is purchased.");

                        vehicles[i].weapons[j].state = "purchased";

                        // The index is stored per vehicle; a missing key yields 0, so the first
                        // weapon counts as last selected if it is purchased.
                        if (j == PlayerPrefs.GetInt(vehicles[i].name + "/last selected weapon/"))
                        {
                            print("String against: " + vehicles[i].name + "/last selected weapon/" + vehicles[i].weapons[j].name + " was last selected.");

                            vehicles[i].lastUsedWeaponString = vehicles[i].name + "/last selected weapon/" + vehicles[i].weapons[j].name;
                            vehicles[i].lastUsedWeaponIndex = j;
                            vehicles[i].weapons[j].weaponObject.SetActive(true);
                            vehicles[i].weapons[j].selected = true;
                        }
                    }
                }
                else
                {
                    print("String against: " + vehicles[i].weapons[j].name + " is created.");
                    // Seeds the key with the state set in the inspector, so later runs take the
                    // branch above.
                    PlayerPrefs.SetString(vehicles[i].name + "/weapon/" + vehicles[i].weapons[j].name, vehicles[i].weapons[j].state);
                }
            }
        }
    }
}
