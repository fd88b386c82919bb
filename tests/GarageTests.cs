// The garage jobs, run through player commands.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GarageTests
{
    /// <summary>
    /// Starts a run on the given data path, or a fresh one when it is null. Cash is set only for a
    /// value of 0 or more, so -1 keeps the default. Then it opens the garage scene, advances frames
    /// and opens the shop.
    /// </summary>
    static VehicleSelection Shop(string path = null, int cash = -1)
    {
        Play.Start(path);
        if (cash >= 0) PlayerPrefs.SetInt("cash", cash);
        Play.Run("scene Garrage", "frames", "click Shop");
        return Play.Get<VehicleSelection>("Vehicle Selection");
    }

    /// <summary>
    /// Whether each vehicle's object is active, in list order.
    /// </summary>
    static bool[] Shown(VehicleSelection vs) { return vs.vehicles.Select(v => v.vehicleObject.activeSelf).ToArray(); }

    [Fact]
    public void BrowseWrapsAndShowsOnlyTheCurrentVehicle()
    {
        VehicleSelection vs = Shop();
        // Next from the first vehicle shows only the second one, the Truck at 6000 coins, and the
        // camera follows it.
        Play.Run("click Next");
        Assert.Equal(new[] { false, true, false }, Shown(vs));
        Assert.Equal("Truck", vs.productName.text);
        Assert.Equal("6000 Coins", vs.productCost.text);
        Assert.Equal("Truck", Play.Get<EVP.VehicleCameraController>("Main Camera").target.name);
        // Two Previous steps go from index 1 to 0 and then wrap to 2, the Monster; Next from 2
        // wraps back to 0.
        Play.Run("click Previous", "click Previous");
        Assert.Equal(new[] { false, false, true }, Shown(vs));
        Assert.Equal("Monster", vs.productName.text);
        Assert.Equal("Monster", Play.Get<EVP.VehicleCameraController>("Main Camera").target.name);
        Play.Run("click Next");
        Assert.Equal(new[] { true, false, false }, Shown(vs));
    }

    [Fact]
    public void BuyAndSelectAreKeptAfterANewStart()
    {
        string path = Play.Start();
        VehicleSelection vs = Shop(path);
        // A fresh start has 10000 cash. Buying the Truck takes 6000, leaving 4000, and marks it
        // purchased and selected.
        Assert.Equal(10000, vs.totalCash);
        Play.Run("click Next", "click Purchase");
        Assert.Equal(4000, PlayerPrefs.GetInt("cash"));
        Assert.Equal("4000", vs.cashText.text);
        Assert.Equal("purchased", PlayerPrefs.GetString("Truck"));
        Assert.Equal(1, PlayerPrefs.GetInt("Selected Vehicle"));
        // For the selected, owned vehicle, both purchase and select are disabled.
        Assert.False(vs.purchaseButton.interactable || vs.selectButton.interactable);
        Assert.Equal(new[] { false, true, false }, vs.vehicles.Select(v => v.selected));
        // The Monster costs more than the 4000 left, so Purchase opens the Watch Video panel and
        // changes nothing.
        Play.Run("click Next", "click Purchase");
        Assert.True(Play.Get<Transform>("Watch Video Panel").gameObject.activeSelf);
        Assert.Equal(4000, vs.totalCash);
        Assert.False(vs.vehicles[2].purchased);
        // Selecting the Buggy at index 0 stores 0 and disables Select.
        Play.Run("click Close", "click Previous", "click Previous", "click Select");
        Assert.Equal(0, PlayerPrefs.GetInt("Selected Vehicle"));
        Assert.False(vs.selectButton.interactable);

        // A new start on the same data path restores cash and ownership, and makes the selected
        // vehicle the current index.
        vs = Shop(path);
        Assert.Equal(4000, vs.totalCash);
        Assert.True(vs.vehicles[1].purchased);
        Assert.False(vs.vehicles[2].purchased);
        Assert.Equal(0, vs.currentIndex);
    }

    [Fact]
    public void PaintNeedsABoughtVehicleAndCashAndIsKept()
    {
        string path = Play.Start();
        // With 600 cash, Paint 2 on the Buggy costs 500, leaving 100, and stores color index 1,
        // which is red; buttons count from 1 while stored indices count from 0.
        VehicleSelection vs = Shop(path, 600);
        Play.Run("click Paint", "click \"Paint 2\"");
        Assert.Equal(100, PlayerPrefs.GetInt("cash"));
        Assert.Equal(1, PlayerPrefs.GetInt("Buggy/color"));
        Assert.Equal(Color.red, vs.vehicles[0].mat.color);
        // Paint 3 with 100 left opens the Watch Video panel and keeps the red.
        Play.Run("click \"Paint 3\"");
        Assert.True(Play.Get<Transform>("Watch Video Panel").gameObject.activeSelf);
        Assert.Equal(Color.red, vs.vehicles[0].mat.color);
        // On the unbought Truck, Paint 1 stores nothing, and Paint 2 logs that the vehicle needs
        // to be purchased.
        Play.Run("click Close", "click \"Paint Done\"", "click Next", "click Paint", "click \"Paint 1\"");
        Assert.False(PlayerPrefs.HasKey("Truck/color"));
        Assert.Contains("Vehicle needs to be purchased", Play.Run("click \"Paint 2\""));

        vs = Shop(path);
        // After a restart the red is back, and the vehicle's mat is the same material the first
        // body renderer shares.
        Assert.Equal(Color.red, vs.vehicles[0].mat.color);
        Assert.Same(vs.vehicles[0].mat, vs.vehicles[0].vehicleBody[0].sharedMaterials[0]);
    }

    [Fact]
    public void WeaponsAreBoughtSelectedAndRestored()
    {
        string path = Play.Start();
        VehicleSelection vs = Shop(path);
        // Picking the rocket launcher, weapon 1, shows it and puts its name and its 2500 cost in
        // the product fields.
        Play.Run("click Weapons", "click \"Pick Rocket Launcher\"");
        Assert.True(vs.vehicles[0].weapons[1].weaponObject.activeSelf);
        Assert.Equal("Rocket Launcher", vs.productName.text);
        Assert.Equal("2500 Coins", vs.productCost.text);
        // Buying and equipping takes 2500 from 10000. It stores the purchase, and weapon 1 as last
        // selected, under keys that start with the vehicle name.
        Play.Run("click \"Buy Weapon\"", "click Equip");
        Assert.Equal(7500, PlayerPrefs.GetInt("cash"));
        Assert.Equal("purchased", PlayerPrefs.GetString("Buggy/weapon/Rocket Launcher"));
        Assert.Equal(1, PlayerPrefs.GetInt("Buggy/last selected weapon/"));

        // After a restart, weapon 1 is bought, selected and shown, weapon 0 is neither bought nor
        // shown, and the vehicle's last used index is 1.
        vs = Shop(path);
        var w = vs.vehicles[0].weapons;
        Assert.True(w[1].purchased && w[1].selected && w[1].weaponObject.activeSelf);
        Assert.False(w[0].purchased || w[0].weaponObject.activeSelf);
        Assert.Equal(1, vs.vehicles[0].lastUsedWeaponIndex);
        // Buys and equips the machine gun, then equips the rocket launcher again, so the stored
        // last selection ends as 1.
        Play.Run("click Weapons", "click \"Pick Machine Gun\"", "click \"Buy Weapon\"", "click Equip", "click \"Pick Rocket Launcher\"", "click Equip");
        Assert.Equal(1, PlayerPrefs.GetInt("Buggy/last selected weapon/"));
    }

    [Fact]
    public void WatchVideoRewardsOnceAndClosesThePanel()
    {
        VehicleSelection vs = Shop(null, 100);
        // With 100 cash the Truck can't be bought, so the Watch Video panel opens.
        Play.Run("click Next", "click Purchase");
        string log = Play.Run("click \"Watch Video\"");
        // One watch logs 'Rewarded.' exactly once, adds 1000 to reach 1100, updates the cash text
        // and closes the panel.
        Assert.Single(Regex.Matches(log, "Rewarded\\."));
        Assert.Equal(1100, PlayerPrefs.GetInt("cash"));
        Assert.Equal("1100", vs.cashText.text);
        Assert.False(Play.Get<Transform>("Watch Video Panel").gameObject.activeSelf);
    }

    [Fact]
    public void MenusSwitchPanelsSetsAndScenes()
    {
        Play.Start();
        Play.Run("scene Garrage", "frames");
        var gm = Play.Get<garageMainController>("Garage Main");
        // Showcase turns on set 1 and sub object 1, and turns off set 0, sub object 0 and the main
        // canvas.
        Play.Run("click Showcase");
        Assert.Equal(new[] { false, true, false, true, false }, new[] { gm.objectSets[0], gm.objectSets[1], gm.mainSubObjects[0], gm.mainSubObjects[1], gm.mainCanvas }.Select(g => g.activeSelf));
        // Calling buttonSub 0 directly switches to set 0 and sub object 0.
        Play.Run("call \"Garage Main\" buttonSub 0");
        Assert.True(gm.objectSets[0].activeSelf && gm.mainSubObjects[0].activeSelf && !gm.mainSubObjects[1].activeSelf);
        var menu = Play.Get<garageMenuController>("Garage Menu");
        bool[] Init() { return new[] { menu.mainPanelAnim, menu.weaponPanelAnim, menu.paintPanel }.Select(a => a.GetBool("init")).ToArray(); }
        // Each panel button sets init only on its own panel's animator; Weapons Done returns it to
        // the main panel.
        Play.Run("click Paint");
        Assert.Equal(new[] { false, false, true }, Init());
        Play.Run("click Weapons");
        Assert.Equal(new[] { false, true, false }, Init());
        Play.Run("click \"Weapons Done\"");
        Assert.Equal(new[] { true, false, false }, Init());
        Animator drawer = Play.Get<Animator>("Drawer");
        // Each click of the drawer toggle flips the animator's open flag.
        Play.Run("click \"Drawer Toggle\"");
        Assert.True(drawer.GetBool("open"));
        Play.Run("click \"Drawer Toggle\"");
        Assert.False(drawer.GetBool("open"));
        // Back loads level 0.
        Play.Run("click Back", "frames");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void EscapeShowsTheReturnAdThenQuits()
    {
        Play.Start();
        Play.Run("scene Garrage", "frames");
        // The first Escape only shows the return ad; the second one calls Application.Quit.
        Assert.Contains("[StartApp] return ad shown", Play.Run("key Escape"));
        Assert.False(Host.QuitRequested);
        Assert.Contains("Application.Quit", Play.Run("key Escape"));
        Assert.True(Host.QuitRequested);
    }
}
