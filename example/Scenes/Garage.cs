// Scene 1, "Garrage": the vehicle shop with its paint and weapon panels, the watch-video offer and the garage camera.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Builds the garage scene in code: the Ads object, a platform holding one display vehicle per name
/// in Build.Vehicles, a camera that follows the platform, and a canvas whose shop UI is wired to
/// VehicleSelection for buying, picking and painting and to garageMenuController for switching its
/// animated panels. garageMainController owns two inactive sub-UIs and two inactive object sets,
/// chosen by index through the Shop and Showcase buttons.
/// </summary>
public static class GarageScene
{
    public static void Build()
    {
        Ads();
        Transform platform = Obj("Platform").transform;
        Camera cam = Add<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.gameObject.AddComponent<EVP.VehicleCameraController>().target = platform;
        Obj("StartApp Back").AddComponent<StartAppBackPlugin>();

        Transform canvas = Ui("Canvas").transform;
        var gm = Obj("Garage Main").AddComponent<garageMainController>();
        gm.mainCanvas = Ui("Main Canvas", canvas);
        // Index 0 is the shop and 1 the showcase, matching buttonSub(0) and buttonSub(1).
        gm.mainSubObjects = new[] { Ui("Shop UI", canvas, false), Ui("Showcase UI", canvas, false) };
        gm.objectSets = new List<GameObject> { Obj("Shop Set", null, false), Obj("Showcase Set", null, false) };
        Btn("Shop", gm.mainCanvas.transform, () => gm.buttonSub(0));
        Btn("Showcase", gm.mainCanvas.transform, () => gm.buttonSub(1));
        Transform ui = gm.mainSubObjects[0].transform;

        var vs = Obj("Vehicle Selection").AddComponent<VehicleSelection>();
        var menu = Obj("Garage Menu").AddComponent<garageMenuController>();
        vs.lastSelectedVehicle = "Selected Vehicle";
        vs.cashString = "cash";
        vs.paintCost = 500;
        vs.paintJobs.AddRange(PaintJobs);
        vs.cashText = Txt("Cash", ui);
        vs.productName = Txt("Product Name", ui);
        vs.productCost = Txt("Product Cost", ui);
        for (int i = 0; i < Vehicles.Length; i++)
        {
            GameObject v = Vehicle(Vehicles[i], platform, false, out Material paint);
            // Only the first vehicle, price 0, starts purchased; Truck and Monster start
            // unpurchased at 6000 and 15000.
            var entry = new VehicleSelection.vehicle { name = Vehicles[i], amount = VehiclePrices[i], state = i == 0 ? "purchased" : "unpurchased", purchased = i == 0, mat = paint, vehicleObject = v, vehicleBody = new List<Renderer>(), weapons = new List<VehicleSelection.vehicle.weapon>() };
            // Child 0 of a vehicle is Body and the weapons follow in Weapons order, so weapon w is
            // child w + 1; display vehicles have no turret after them.
            for (int w = 0; w < Weapons.Length; w++)
                entry.weapons.Add(new VehicleSelection.vehicle.weapon { name = Weapons[w], state = "unpurchased", amount = WeaponPrices[w], weaponObject = v.transform.GetChild(w + 1).gameObject });
            vs.vehicles.Add(entry);
        }

        // Each panel is an Animator object, stored in the menu controller.
        Transform main = (menu.mainPanelAnim = Anim("Main Panel", ui)).transform;
        Btn("Previous", main, vs.PreviousVehicle);
        Btn("Next", main, vs.NextVehicle);
        vs.purchaseButton = Btn("Purchase", main, vs.purchase);
        vs.selectButton = Btn("Select", main, vs.selectVehicle);
        Btn("Weapons", main, menu.showWeaponPanel);
        Btn("Paint", main, menu.showPaintPanel);
        Btn("Back", main, () => vs.Return("mainmenu"));

        Transform weapons = (menu.weaponPanelAnim = Anim("Weapon Panel", ui)).transform;
        for (int w = 0; w < Weapons.Length; w++)
        {
            // A copy made on each pass: the lambdas would otherwise share w and all see its final
            // value, 2.
            int index = w;
            vs.weaponButtons.Add(Btn("Pick " + Weapons[w], weapons, () => vs.pickWeapon(index)));
        }
        vs.weaponPurchaseButton = Btn("Buy Weapon", weapons, vs.purchaseWeapon);
        vs.weaponSelectButton = Btn("Equip", weapons, vs.selectWeapon);
        Btn("Weapons Done", weapons, menu.showMainPanel);

        Transform paints = (menu.paintPanel = Anim("Paint Panel", ui)).transform;
        for (int c = 0; c < PaintJobs.Length; c++)
        {
            // The same copy as above, so Paint 1 to Paint 4 select colours 0 to 3.
            int index = c;
            Btn("Paint " + (c + 1), paints, () => vs.selectColor(index));
        }
        Btn("Paint Done", paints, menu.showMainPanel);

        menu.watchVideoPanel = Ui("Watch Video Panel", ui, false);
        // The reward is read once while building, so the text keeps that number.
        Txt("Offer", menu.watchVideoPanel.transform, "Not enough coins. Watch a video for " + vs.cashReward + " coins?");
        Btn("Watch Video", menu.watchVideoPanel.transform, menu.watchVideo);
        Btn("Close", menu.watchVideoPanel.transform, () => menu.showWatchVideoPanel(false));

        var drawer = Anim("Drawer", ui).gameObject.AddComponent<animDrawer>();
        // The drawer keeps the Animator that Anim added to its object.
        drawer.anim = drawer.GetComponent<Animator>();
        Btn("Drawer Toggle", ui, () => drawer.setBool("open"));
        Btn("Main Menu", gm.mainSubObjects[1].transform, () => vs.Return(0));
    }
}
