// Stand-in for the ControlFreak2 touch-input add-on: answers from the engine's own input state.
using UnityEngine;

namespace ControlFreak2
{
    public static class CF2Input
    {
        public static bool GetKey(KeyCode key) { return Input.GetKey(key); }
        public static bool GetKeyDown(KeyCode key) { return Input.GetKeyDown(key); }
        public static bool GetKeyUp(KeyCode key) { return Input.GetKeyUp(key); }
        public static float GetAxis(string axisName) { return Input.GetAxis(axisName); }
    }

    public static class CFScreen
    {
        public static bool lockCursor;
    }

    public static class CFCursor
    {
        public static bool visible = true;
    }
}
