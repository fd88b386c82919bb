using UnityEngine;

/// <summary>
/// Draws a label and an icon on the GUI.
/// </summary>
public class GUIHelper : MonoBehaviour
{
    public Texture icon;

    /// <summary>
    /// Runs on every GUI event, so the help box and icon are redrawn each frame.
    /// </summary>
    void OnGUI()
    {
        GUI.Box(new Rect(10, 10, 430, 120), "Ghost Free Roam Camera!");
        GUI.DrawTexture(new Rect(20, 20, 32, 32), icon);
        GUI.Label(new Rect(20, 52, 500, 500), "Now you can have a free fly camera in your game, or for debugging!\nUse the mouse to turn\nUse W,A,S,D to move\nUse Escape to toggle the cursor (maximize on play in editor)");
    }
}
