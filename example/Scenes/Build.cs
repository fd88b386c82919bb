// Small helpers the scene builders share: objects, UI pieces, prefabs and the "Ads" object that
// every scene holds, as the engine's scene files would.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
    /// <summary>Names, prices and paint jobs the garage, editor and level scenes share.</summary>
    public static readonly string[] Vehicles = { "Buggy", "Truck", "Monster" };
    public static readonly int[] VehiclePrices = { 0, 6000, 15000 };
    public static readonly string[] Weapons = { "Machine Gun", "Rocket Launcher" };
    public static readonly int[] WeaponPrices = { 500, 2500 };
    public static readonly Color[] PaintJobs = { Color.white, Color.red, Color.blue, Color.black };

    /// <summary>A vehicle: a "Body" renderer painted with material "NAME Paint", one inactive child per weapon;
    /// a drivable one also has the Player tag, Rigidbody, BoxCollider, RCC_CarControllerV3 and a turret.</summary>
    public static GameObject Vehicle(string name, Transform parent, bool drivable, out Material paint)
    {
        GameObject v = Obj(name, parent, false);
        paint = Mat(name + " Paint", Color.white);
        Add<Renderer>("Body", v.transform).sharedMaterials = new[] { paint, Mat("Glass", Color.gray) };
        foreach (string w in Weapons) Obj(w, v.transform, false);
        if (!drivable) return v;
        v.tag = "Player";
        v.AddComponent<Rigidbody>();
        v.AddComponent<BoxCollider>();
        v.AddComponent<RCC_CarControllerV3>();
        var turret = Add<turretController>("Turret", v.transform);
        turret.turretObject = turret.transform;
        turret.turnSpeed = 5;
        return v;
    }

    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent) g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    public static GameObject Ui(string name, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name, typeof(RectTransform));
        if (parent) g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }

    public static Text Txt(string name, Transform parent, string text = "", bool active = true)
    {
        Text t = Ui(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Img(string name, Transform parent, bool active = true)
    {
        return Ui(name, parent, active).AddComponent<Image>();
    }

    /// <summary>A button with its image and a child "Text"; onClick is the Inspector's event.</summary>
    public static Button Btn(string name, Transform parent, UnityAction onClick = null, bool active = true, bool interactable = true)
    {
        GameObject g = Ui(name, parent, active);
        g.AddComponent<Image>();
        Button b = g.AddComponent<Button>();
        b.interactable = interactable;
        Txt("Text", g.transform, name);
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>An inactive panel holding its message text, named after the panel ("Win Panel": "Win Text").</summary>
    public static GameObject Panel(string name, Transform parent, out Text text)
    {
        GameObject p = Ui(name, parent, false);
        text = Txt(name.Replace("Panel", "Text"), p.transform);
        return p;
    }

    public static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    public static Sprite Icon(string name)
    {
        var t = new Texture2D(64, 64);
        t.name = name;
        return Sprite.Create(t, new Rect(0, 0, 64, 64), Vector2.zero);
    }

    public static Material Mat(string name, Color color)
    {
        return new Material { name = name, color = color };
    }

    public static Animator Anim(string name, Transform parent = null)
    {
        return Add<Animator>(name, parent);
    }

    /// <summary>The "Ads" object: adsController, customAds with three icon ads and a house interstitial, StartAppAd.</summary>
    public static GameObject Ads()
    {
        GameObject ads = Obj("Ads");
        var ac = ads.AddComponent<adsController>();
        ac.OurInterstitialAd = Ui("Our Interstitial Ad", ads.transform);
        var ca = ads.AddComponent<customAds>();
        string[] games = { "Monster Truck", "Police Chase", "Tank Battle" };
        for (int i = 0; i < games.Length; i++)
            ca.iconParameters.iconAds.Add(new iconAd { name = games[i], link = "market://details?id=com.example." + games[i].Replace(" ", "").ToLower(), sprite = Icon(games[i]), assingedButton = Btn("Icon Ad " + (i + 1), ads.transform, null, false) });
        var tex = new Texture2D(512, 512);
        tex.name = "House Interstitial";
        ca.interstitialParameters.interstitialAds.Add(new interstitialAd { name = "Monster Truck", link = "market://details?id=com.example.monstertruck", image = tex, assingedButton = Btn("House Interstitial", ads.transform, null, false) });
        Btn("Close Ad", ca.interstitialParameters.interstitialAds[0].assingedButton.transform, () => ca.showCustomInterstitials(false));
        Ui("Our Ad 1", ac.OurInterstitialAd.transform, false);
        ads.AddComponent<StartAppAd>();
        return ads;
    }
}
