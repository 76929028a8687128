// Host API of the Unity engine stand-in (not Unity's): lets the example and the tests drive frames, scenes and input.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static void Reset() { World.Reset(); }
        public static void LoadScene(int buildIndex) { World.LoadScene(buildIndex); }
        public static void Step() { World.Step(); }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / World.dt);
            for (int i = 0; i < frames && !World.quit; i++) World.Step();
        }

        public static bool HasQuit { get { return World.quit; } }
        // The app goes to the background (true) or comes back (false), as Unity's OnApplicationPause(bool).
        public static void ApplicationPause(bool paused) { World.ApplicationPause(paused); }
        public static void PressKey(KeyCode key) { World.nextKeys.Add(key); }
        public static void SetTouches(params Touch[] t) { World.nextTouches = t; }
        public static void SetAxis(string name, float v) { World.nextAxes[name] = v; }

        // A tap on the object's screen point (see Under).
        public static void Click(GameObject go)
        {
            Vector2 p = ScreenPoint(go);
            GameObject over = Under(go, p);
            PointerInput.Down(over, p);
            PointerInput.Up(over, p);
            World.Step();
        }

        public static void Press(GameObject go)
        {
            PointerInput.Down(go, ScreenPoint(go));
            World.Step();
        }

        public static void Release(GameObject go)
        {
            PointerInput.Release(go);
            World.Step();
        }

        // A finger put on the object's screen point (as for Click) and moved to the given point over the frames.
        public static void Drag(GameObject go, Vector2 toScreen, int frames = 10)
        {
            Vector2 from = ScreenPoint(go);
            PointerInput.Down(Under(go, from), from);
            World.Step();
            for (int i = 1; i <= frames; i++)
            {
                Vector2 p = from + (toScreen - from) * ((float)i / frames);
                PointerInput.Move(PointerInput.HitTest(p), p);
                World.Step();
            }
            PointerInput.Up(PointerInput.HitTest(toScreen), toScreen);
            World.Step();
        }

        // What a finger on the object's screen point touches: for a UI object, whatever lies on top there.
        static GameObject Under(GameObject go, Vector2 p)
        {
            return go.transform is RectTransform ? PointerInput.HitTest(p) : go;
        }

        public static Vector2 ScreenPoint(GameObject go)
        {
            if (go.transform is RectTransform) return go.transform.position;
            foreach (var r in World.roots)
                foreach (var cam in r.GetComponentsInChildren<Camera>())
                    if (cam.isActiveAndEnabled) return cam.WorldToScreen(go.transform.position);
            return go.transform.position;
        }
    }
}
