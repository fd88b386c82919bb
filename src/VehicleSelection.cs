/*
 * Runs a garage screen where the player browses vehicles, buys and paints them, and buys and
 * equips mounted weapons, with cash and ownership stored in PlayerPrefs. Awake publishes the
 * instance, then initialize restores the selection, cash, ownership and paint, and
 * initializeWeapons restores weapon ownership and the equipped weapon. currentIndex is the vehicle
 * on display and is shared by browsing, purchase, paint and weapon calls. pickWeapon stores the
 * index that purchaseWeapon and selectWeapon act on, so it must come first. When cash is short the
 * watch-video panel opens, and reward adds cash and closes it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class VehicleSelection : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake; the last instance to wake wins.
	/// </summary>
	public static VehicleSelection instance;

	public List<vehicle> vehicles;

	[Header("Paint Parameters")]
	public int paintCost;
	public List<Color> paintJobs;

    [Space(10)]
    public string lastSelectedVehicle;
    public int selectedVehicle;

    /// <summary>
    /// PlayerPrefs key read into selectedColor at startup.
    /// </summary>
    public string lastSelectedColor;
    public int selectedColor;

    [Space(10), Header("Cash Parameters")]
    public int totalCash;
    /// <summary>
    /// PlayerPrefs key that holds the cash total.
    /// </summary>
    public string cashString;

    [Space(10)]
    public Text cashText;

    [Space(10)]
    public int currentIndex;
    [Space(10)]
    public Button selectButton;
    public Button purchaseButton;

    [Header("Test Purposes:")]
    public bool removePrefs;

    [Space(10)]
    public int cashReward = 1000;


    /// <summary>
    /// Written by pickWeapon and read by purchaseWeapon and selectWeapon; it is 0 until a weapon is
    /// picked.
    /// </summary>
    private int pickedWeaponIndex;

    [Space(10)]
    public List<Button> weaponButtons;

    public Button weaponPurchaseButton;
    public Button weaponSelectButton;

    [Space(10)]
    public Text productName;

    public Text productCost;

	void Awake () 
	{
		instance = this;

        if (removePrefs)
        {
            // Runs before initialize, so the wipe resets all progress for this session.
            PlayerPrefs.DeleteAll();
        }

		initialize ();
        initializeWeapons();
	}

	void Start () 
	{
		
	}

	void initialize()
	{
        // GetInt returns 0 for a missing key, so a first run starts on vehicle 0.
        selectedVehicle = PlayerPrefs.GetInt(lastSelectedVehicle);
        selectedColor = PlayerPrefs.GetInt(lastSelectedColor);

        if (PlayerPrefs.HasKey(cashString)) 
		{
			totalCash = PlayerPrefs.GetInt (cashString);
        }
		else
		{
			// Starting cash is saved immediately, so later runs take the HasKey branch.
			totalCash = 10000;
            PlayerPrefs.SetInt(cashString, totalCash);
        }

        cashText.text = totalCash.ToString();

        // If the saved index is out of range, no vehicle is shown and currentIndex keeps its
        // inspector value.
        for (int i = 0; i < vehicles.Count; i++)
        {
            if(i == selectedVehicle)
            {
                currentIndex = i;

                vehicles[i].vehicleObject.SetActive(true);
                vehicles[i].selected = true;

                productName.text = vehicles[i].name;
                productCost.text = vehicles[i].amount.ToString();

            }
        }

		//Find Material//
		for (int a = 0; a < vehicles.Count; a++) {
			// The shared asset is kept in originalMat before mat is replaced by a copy, because
			// the assign loop below matches renderers by the original's name.
			vehicles [a].originalMat = vehicles [a].mat;

			// Each vehicle's ownership is stored under its name as the key; a missing key gets the
			// inspector state written.
			if (PlayerPrefs.HasKey (vehicles [a].name)) {
				if (PlayerPrefs.GetString (vehicles [a].name) == "purchased") {
					vehicles [a].state = "purchased";
					vehicles [a].purchased = true;
				}
			} else {
				PlayerPrefs.SetString (vehicles [a].name, vehicles [a].state);
			}

			// A per-vehicle copy lets recoloring change only this vehicle, not every user of the
			// shared asset.
			Material vehMat = Instantiate (vehicles [a].mat);

			// The color index is saved under "name/color"; a missing key reads 0, so paintJobs
			// needs at least one entry and saved indexes must stay in range.
			vehMat.color = vehicles [a].chosenColor = paintJobs [PlayerPrefs.GetInt (vehicles [a].name + "/color")];

			for (int i = 0; i < vehicles [a].vehicleObject.GetComponentsInChildren<Renderer> (true).Length; i++) {
				// Renderers that use the shared material are collected before mat is swapped
				// below.
				if (vehicles [a].vehicleObject.GetComponentsInChildren<Renderer> (true) [i].sharedMaterials.ToList ().Contains (vehicles [a].mat)) {
					vehicles [a].vehicleBody.Add (vehicles [a].vehicleObject.GetComponentsInChildren<Renderer> (true) [i]);
				}
			}

			vehicles [a].mat = vehMat;
		}
		//End Find Material//

		//Assign Material//
		for (int veh = 0; veh < vehicles.Count; veh++) {
			for (int rend = 0; rend < vehicles [veh].vehicleBody.Count; rend++) {
				for (int i = 0; i < vehicles [veh].vehicleBody [rend].sharedMaterials.Length; i++) {
					if (vehicles [veh].vehicleBody [rend].sharedMaterials [i].name == vehicles [veh].originalMat.name) {
						print ("Material Found.");

						// The edited array is written back because changing the returned array
						// alone does not change the renderer.
						Material[] materialTemp = vehicles [veh].vehicleBody [rend].sharedMaterials;

						materialTemp [i] = vehicles [veh].mat;

						vehicles [veh].vehicleBody [rend].materials = materialTemp;
					}
				}
			}
		}
		//End Assign Material//
		updateButtons ();
	}

	/// <summary>
	/// The loop visits every vehicle, but the money check always concerns currentIndex. Example
	/// with 3 vehicles, current 1 unowned, cash 5000 and price 3000: at i=0 the purchase runs, cash
	/// drops to 2000 and vehicle 0 is deselected. At i=1 and i=2 the vehicle now counts as owned,
	/// so the else branch flags only vehicle 1 as selected.
	/// </summary>
	public void purchase()
	{
		for (int i = 0; i < vehicles.Count; i++) 
		{
			if (!vehicles [currentIndex].purchased) 
			{
				if (totalCash - vehicles [currentIndex].amount >= 0) 
				{
					totalCash -= vehicles [currentIndex].amount;

                    cashText.text = totalCash.ToString();

					PlayerPrefs.SetInt (cashString, totalCash);

                    vehicles [currentIndex].purchased = true;

					vehicles [currentIndex].state = "purchased";

					selectedVehicle = currentIndex;

					PlayerPrefs.SetInt (lastSelectedVehicle, selectedVehicle);

					PlayerPrefs.SetString (vehicles [currentIndex].name, vehicles [currentIndex].state);

					vehicles [i].selected = i == selectedVehicle;
				} 
				else 
				{
                    garageMenuController.instance.showWatchVideoPanel(true);
					print ("Transaction declined, insufficent funds.");
				}
			} 
			else 
			{
				vehicles [i].selected = i == selectedVehicle;
			}
		}

		updateButtons ();
	}

	/// <summary>
	/// Every other vehicle is deselected on each call; the current one becomes selected only if it
	/// is owned and not already selected.
	/// </summary>
	public void selectVehicle()
	{
		for(int i = 0; i < vehicles.Count; i++)
		{
			if (i == currentIndex) 
			{
				if (vehicles [currentIndex].purchased && !vehicles [currentIndex].selected) 
				{
					selectedVehicle = i;

					PlayerPrefs.SetInt (lastSelectedVehicle, selectedVehicle);

					vehicles [currentIndex].selected = true;
				}
			} 
			else 
			{
				vehicles [i].selected = false;
			}
		}

		updateButtons ();
	}

	/// <summary>
	/// Wraps forward: with 3 vehicles, index 2 goes to 0. The camera follows the new vehicle when a
	/// camera controller instance exists.
	/// </summary>
	public void NextVehicle()
	{
		vehicles [currentIndex].vehicleObject.SetActive (false);

		currentIndex++;

		if (currentIndex >= vehicles.Count) 
		{
			currentIndex = 0;
		}

        productName.text = vehicles[currentIndex].name;
        productCost.text = vehicles[currentIndex].amount.ToString() + " Coins";

        vehicles [currentIndex].vehicleObject.SetActive (true);

		if (EVP.VehicleCameraController.instance) 
		{
			EVP.VehicleCameraController.instance.setTarget (vehicles [currentIndex].vehicleObject.transform);
		}

		updateButtons ();
	}

	/// <summary>
	/// Wraps backward: index 0 goes to vehicles.Count - 1.
	/// </summary>
	public void PreviousVehicle()
	{
		vehicles [currentIndex].vehicleObject.SetActive (false);

		currentIndex--;

		if (currentIndex <= -1) 
		{
			currentIndex = vehicles.Count - 1;
		}

        productName.text = vehicles[currentIndex].name;
        productCost.text = vehicles[currentIndex].amount.ToString() + " Coins";

        vehicles [currentIndex].vehicleObject.SetActive (true);

		if (EVP.VehicleCameraController.instance) 
		{
			EVP.VehicleCameraController.instance.setTarget (vehicles [currentIndex].vehicleObject.transform);
		}

		updateButtons ();
	}

	/// <summary>
	/// Owned and unselected enables only Select; owned and selected disables both; unowned enables
	/// Purchase and leaves Select as it was.
	/// </summary>
	void updateButtons()
	{

		if (vehicles [currentIndex].purchased && !vehicles [currentIndex].selected) 
		{
			purchaseButton.interactable = false;
			selectButton.interactable = true;
		} 
		else if (vehicles [currentIndex].purchased && vehicles [currentIndex].selected) 
		{
			purchaseButton.interactable = false;
			selectButton.interactable = false;
		} 
		else 
		{
			purchaseButton.interactable = true;
		}

        for (int i = 0; i < weaponButtons.Count; i++)
        {
            weaponButtons[i].gameObject.SetActive(false);
        }

        // Shows the first N weapon buttons, where N is the current vehicle's weapon count, so
        // weaponButtons needs at least that many entries.
        for (int i = 0; i < vehicles[currentIndex].weapons.Count; i++)
        {
           weaponButtons[i].gameObject.SetActive(true);
        }

	}

	public void selectColor(int index)
	{
		if (!vehicles [currentIndex].purchased) 
		{
			print ("Vehicle needs to be purchased before applying paintjob.");

			return;
		}

		// Picking the current color again costs nothing.
		if (vehicles [currentIndex].chosenColor != paintJobs [index]) 
		{
			if (totalCash - paintCost >= 0)
			{
				// Setting the color on the per-vehicle copy recolors every body renderer that uses
				// it at once.
				vehicles [currentIndex].mat.color = vehicles [currentIndex].chosenColor = paintJobs [index];
				vehicles [currentIndex].colorIndex = index;

				PlayerPrefs.SetInt (vehicles [currentIndex].name + "/color", index);

				totalCash -= paintCost;

                cashText.text = totalCash.ToString();

				PlayerPrefs.SetInt (cashString, totalCash);
			} 
			else 
			{
                garageMenuController.instance.showWatchVideoPanel(true);
                print ("Paint Job Failed, Insufficent Funds.");
			}
		}
	}

    /// <summary>
    /// The index is stored even when the vehicle is unowned. For an owned vehicle, the picked
    /// weapon is shown as a preview and the others are hidden; an out-of-range index changes
    /// nothing else.
    /// </summary>
    public void pickWeapon(int index)
    {
        pickedWeaponIndex = index;

        if (!vehicles[currentIndex].purchased)
        {
            print("Vehicle Needs To Be Purchased Before Weapon Purchase.");

            return;
        }

        if(index < vehicles[currentIndex].weapons.Count)
        {
            for (int i = 0; i < vehicles[currentIndex].weapons.Count; i++)
            {

                if(i == index)
                {
                    if (vehicles[currentIndex].weapons[index].weaponObject.activeSelf)
                    {
                    }
                    else
                    {
                        vehicles[currentIndex].weapons[index].weaponObject.SetActive(true);
                    }

                    productName.text = vehicles[currentIndex].weapons[i].name;
                    productCost.text = vehicles[currentIndex].weapons[i].amount.ToString() + " Coins";
                }
                else
                {
                    vehicles[currentIndex].weapons[i].weaponObject.SetActive(false);
                }
            }
        }
    }

    public void purchaseWeapon()
    {
        int index = pickedWeaponIndex;

        if (vehicles[currentIndex].purchased && !vehicles[currentIndex].weapons[index].purchased)
        {
            if (totalCash - vehicles[currentIndex].weapons[index].amount >= 0)
            {
                totalCash -= vehicles[currentIndex].weapons[index].amount;

                cashText.text = totalCash.ToString();

                PlayerPrefs.SetInt(cashString, totalCash);

                vehicles[currentIndex].weapons[index].purchased = true;

                vehicles[currentIndex].weapons[index].state = "purchased";

                // Ownership is saved under "vehicleName/weapon/weaponName", the key
                // initializeWeapons reads.
                PlayerPrefs.SetString(vehicles[currentIndex].name + "/weapon/" + vehicles[currentIndex].weapons[index].name, vehicles[currentIndex].weapons[index].state);

                print("Weapon purchase, confirmed.");
            }
            else
            {
                garageMenuController.instance.showWatchVideoPanel(true);
            }
        }
    }

    public void selectWeapon()
    {
        int index = pickedWeaponIndex;

        // Only an owned weapon on an owned vehicle can be equipped; selecting marks it alone as
        // selected.
        if (vehicles[currentIndex].purchased && vehicles[currentIndex].weapons[index].purchased && !vehicles[currentIndex].weapons[index].selected)
        {
            for (int i = 0; i < vehicles[currentIndex].weapons.Count; i++)
            {
                vehicles[currentIndex].weapons[i].selected = i == index;
            }

            vehicles[currentIndex].lastUsedWeaponIndex = index;

            vehicles[currentIndex].lastUsedWeaponString = vehicles[currentIndex].name + "/last selected weapon/" + vehicles[currentIndex].weapons[index].name;

            // Saves the index under "vehicleName/last selected weapon/", the key initializeWeapons
            // compares against.
            PlayerPrefs.SetInt(vehicles[currentIndex].name + "/last selected weapon/", index);
        }
    }

    /// <summary>
    /// For each weapon, a purchased weapon whose index matches the saved one is shown and selected,
    /// and other weapons with a saved state are hidden. A weapon with no saved state gets its
    /// inspector state written and its object left as it is. A missing saved index reads 0, so an
    /// owned weapon 0 counts as equipped.
    /// </summary>
    public void initializeWeapons()
    {
        for (int k = 0; k < vehicles.Count; k++)
        {
            for (int i = 0; i < vehicles[k].weapons.Count; i++)
            {
                if (PlayerPrefs.HasKey(vehicles[k].name + "/weapon/" + vehicles[k].weapons[i].name))
                {
                    print("String against: " + vehicles[k].weapons[i].name + " Found.");

                    if (PlayerPrefs.GetString(vehicles[k].name + "/weapon/" + vehicles[k].weapons[i].name) == "purchased")
                    {
                        print("String against: " + vehicles[k].name + "/weapon/" + vehicles[k].weapons[i].name + " is purchased.");

                        vehicles[k].weapons[i].state = "purchased";
                        vehicles[k].weapons[i].purchased = true;

                        if (i == PlayerPrefs.GetInt(vehicles[k].name + "/last selected weapon/"))
                        {
                            print("String against: " + vehicles[k].name + "/last selected weapon/" + vehicles[k].weapons[i].name + " was last selected.");

                            vehicles[k].lastUsedWeaponString = vehicles[k].name + "/last selected weapon/" + vehicles[k].weapons[i].name;

                            vehicles[k].lastUsedWeaponIndex = i;

                            vehicles[k].weapons[i].weaponObject.SetActive(true);

                            vehicles[k].weapons[i].selected = true;
                        }
                        else
                        {
                            vehicles[k].weapons[i].weaponObject.SetActive(false);
                        }
                    }
                    else
                    {
                        vehicles[k].weapons[i].weaponObject.SetActive(false);
                    }
                }
                else
                {
                    print("String against: " + vehicles[k].weapons[i].name + " is created.");

                    PlayerPrefs.SetString(vehicles[k].name + "/weapon/" + vehicles[k].weapons[i].name, vehicles[k].weapons[i].state);
                }
            }
        }
    }

	[System.Serializable]
	public class vehicle
	{
		public string name;

		/// <summary>
		/// "purchased" is the only value the code checks; any other value means not owned.
		/// </summary>
		public string state;

		[Space(10)]
		public int amount;

		[Space(10)]
		public bool purchased;

		public bool selected;

		[Space(10)]
		public List<Renderer> vehicleBody;
		/// <summary>
		/// After initialize runs, this holds the per-vehicle copy, not the asset.
		/// </summary>
		public Material mat;

		public Material originalMat;
		public int colorIndex;

		public Color chosenColor;

		[Space(10)]
		public GameObject vehicleObject;

        [Header("Weapon Attachments")]
        public List<weapon> weapons;

        public int lastUsedWeaponIndex;
        public string lastUsedWeaponString;

        [System.Serializable]
        public class weapon
        {
            public string name;

            public string state;

            [Space(10)]
            public int amount;

            [Space(10)]
            public bool purchased;

            public bool selected;

            [Space(10)]
            public GameObject weaponObject;
        }
	}

	public void Return(string scenename)
	{
		Application.LoadLevel (scenename);
	}

	public void Return(int sceneIndex)
	{
		Application.LoadLevel (sceneIndex);
	}

	public void currentProductInfo()
	{
		productName.text = vehicles [currentIndex].name;
		productCost.text = vehicles [currentIndex].amount.ToString () + " Coins";
	}

    /// <summary>
    /// Adds cashReward, saves the new total and closes the watch-video panel.
    /// </summary>
    public void reward()
    {
        totalCash += cashReward;

        cashText.text = totalCash.ToString();

        PlayerPrefs.SetInt(cashString, totalCash);

        garageMenuController.instance.showWatchVideoPanel(false);
    }
}
