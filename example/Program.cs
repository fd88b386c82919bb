// The player stand-in: what the engine's player does for the game. It registers the scenes in
// build order, loads scene 0 and turns typed commands into frames, input, contacts and UI clicks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs a read-evaluate loop over standard input, with Host as the only engine it talks to. Main
/// sets up the game through Start, then hands each line to Run, which splits it into words,
/// dispatches on the first word in Do and logs any exception so one bad line never ends the loop.
/// Commands either step frames themselves or only change input state that later frames read. The
/// one value kept between lines is the focused input field, which "type" sets and "click" and
/// "call" clear.
/// </summary>
public static class Player
{
    /// <summary>
    /// Set by "type" and kept across later commands; EndFocus unfocuses it and resets it to null
    /// before a click or call.
    /// </summary>
    static InputField focused;

    public static void Main()
    {
        Start("PersistentData");
        // The loop ends when input runs out or after a "quit" line has set QuitRequested.
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null) Run(line);
    }

    /// <summary>Starts the game at scene 0 with PlayerPrefs and saves in the given folder.</summary>
    public static void Start(string dataPath)
    {
        Host.Reset(dataPath);
        // Registration order gives the build indices: mainmenu 0, Garrage 1, editor 2, level 3, so
        // Load(0) opens the main menu.
        Host.Register("mainmenu", MainMenuScene.Build);
        Host.Register("Garrage", GarageScene.Build);
        Host.Register("editor", EditorScene.Build);
        Host.Register("level", LevelScene.Build);
        Host.Load(0);
    }

    static List<string> Split(string line)
    {
        var words = new List<string>();
        // A split on quote marks leaves the quoted runs at odd indexes; each gets a leading quote
        // as a tag so the loop keeps it whole while other pieces split on spaces: type "Save Name"
        // my map gives type, Save Name, my, map.
        foreach (string part in line.Split('"').Select((p, i) => i % 2 == 1 ? "\"" + p : p))
            if (part.StartsWith("\"")) words.Add(part.Substring(1));
            else words.AddRange(part.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        return words;
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// GameObject.Find sees only active objects; on a miss this prints a note and returns null,
    /// which callers test with Unity's bool conversion.
    /// </summary>
    static GameObject Obj(string name)
    {
        GameObject g = GameObject.Find(name);
        if (!g) Console.WriteLine("No active object named '" + name + "'.");
        return g;
    }

    static void EndFocus() { if (focused) Host.Focus(focused, false); focused = null; }

    /// <summary>Runs one command line; see the README for the commands.</summary>
    public static void Run(string line)
    {
        try { Do(Split(line)); }
        catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message); }
    }

    static void Do(List<string> w)
    {
        if (w.Count == 0) return;
        GameObject a = null, b = null;
        switch (w[0])
        {
            case "scene": Host.Load(Host.SceneIndex(w[1])); break;
            case "frames": for (int i = w.Count > 1 ? int.Parse(w[1]) : 1; i > 0; i--) Host.Step(); break;
            case "wait":
                float end = Time.time + F(w[1]);
                // Steps until Time.time reaches the target, with 0.0001 slack for float rounding:
                // from time 2.0, wait 0.5 sets end 2.5 and stepping stops once time reaches
                // 2.4999. The 100000-step cap ends the loop even if time stops advancing.
                for (int i = 0; Time.time < end - 0.0001f && i < 100000; i++) Host.Step();
                break;
            case "key":
                var k = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]);
                // Held contains the key for exactly one stepped frame, and the next frame runs
                // without it.
                Host.Held.Add(k); Host.Step(); Host.Held.Remove(k); Host.Step();
                break;
            case "hold": Host.Held.Add((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
            case "release": Host.Held.Remove((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
            case "mouse": Host.Axes["Mouse X"] = F(w[1]); Host.Axes["Mouse Y"] = F(w[2]); Host.Step(); break;
            case "pointer": Input.mousePosition = new Vector3(F(w[1]), F(w[2]), 0); break;
            case "press": case "unpress": if (a = Obj(w[1])) Host.Mouse(a, w[0] == "press"); break;
            case "click":
                EndFocus();
                // Takes the first active Button with that name and invokes onClick directly, with
                // no pointer events.
                Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(x => x.name == w[1]);
                if (button && button.interactable && button.enabled) button.onClick.Invoke();
                else Console.WriteLine("No active, interactable button named '" + w[1] + "'.");
                break;
            case "call":
                EndFocus();
                if (a = Obj(w[1])) Host.UiCall(a, w[2], w.Skip(3).Select(Arg).ToArray());
                break;
            case "type":
                if (!(a = Obj(w[1]))) break;
                focused = a.GetComponent<InputField>();
                Host.Focus(focused, true);
                focused.text = string.Join(" ", w.Skip(2));
                break;
            case "enter": case "leave": case "hit":
                if (!(a = Obj(w[1])) || !(b = Obj(w[2]))) break;
                if (w[0] == "enter") Host.Enter(a, b);
                else if (w[0] == "leave") Host.Leave(a, b);
                else Host.Hit(a, b, new Vector3(F(w[3]), F(w[4]), F(w[5])));
                break;
            case "show": Show(w.Count > 1 ? w[1] : null); break;
            case "quit": Host.QuitRequested = true; break;
            default: Console.WriteLine("Unknown command: " + w[0]); break;
        }
    }

    static object Arg(string s)
    {
        // Tried in this order, so "3" becomes an int, "2.5" or "1e3" a float, "true" a bool and
        // anything else stays a string.
        if (int.TryParse(s, out int i)) return i;
        if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
        if (bool.TryParse(s, out bool v)) return v;
        return s;
    }

    static void Show(string name)
    {
        if (name == null)
        {
            // Button labels are children named "Text", so they print with their parent's name, as
            // in "Save/Text: Save".
            foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>()) Console.WriteLine((t.name == "Text" ? t.transform.parent.name + "/" : "") + t.name + ": " + t.text);
            foreach (string g in Host.Gui) Console.WriteLine("GUI " + g);
            return;
        }
        GameObject o = Host.Find(name, false);
        if (!o) { Console.WriteLine("No object named '" + name + "'."); return; }
        Console.WriteLine(o.name + " active=" + o.activeInHierarchy + " position=" + o.transform.position + " rotation=" + o.transform.eulerAngles);
        foreach (MonoBehaviour m in o.GetComponents<MonoBehaviour>())
            foreach (FieldInfo f in m.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object v = f.GetValue(m);
                if (v is System.Collections.ICollection c) v = "[" + c.Count + "]";
                Console.WriteLine("  " + m.GetType().Name + "." + f.Name + " = " + (v is UnityEngine.Object u ? (u ? u.name : "null") : v));
            }
    }
}
