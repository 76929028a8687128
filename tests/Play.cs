using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GameFrameWork;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    // What a player's device does: start the app as the example does, look at the screen, and read the save.
    public static class Play
    {
        public static StringWriter Log;

        // Boots from build scene 0 and runs the given game time (the main screen is up after about 4.5 s).
        public static void Start(float seconds = 8f)
        {
            Log = new StringWriter();
            Console.SetOut(Log);
            EngineHost.LoadScene(0);
            EngineHost.Run(seconds);
        }

        public static GameObject Form(string name)
        {
            return GameObject.Find("Canvas/" + name);
        }

        public static bool Shown(string name)
        {
            GameObject form = Form(name);
            return form != null && form.activeInHierarchy;
        }

        public static GameObject Node(string form, string name)
        {
            return Form(form).FindTheChildNode(name).gameObject;
        }

        public static void Click(string form, string name)
        {
            EngineHost.Click(Node(form, name));
        }

        public static string Text(string form, string node)
        {
            return Node(form, node).GetComponent<Text>().text;
        }

        // A save whose first-start install is done and whose tutorial is over (step 26).
        public static void PastTutorial()
        {
            UserFileData.GetInstance().SetBoolForKey("id_1", true);
            UserFileData.GetInstance().SetIntForKey("id_14", 26);
        }

        // Holds the fingers at these points for one frame.
        public static void Touches(TouchPhase phase, params Vector2[] points)
        {
            EngineHost.SetTouches(points.Select(p => new Touch { position = p, phase = phase }).ToArray());
            EngineHost.Step();
        }

        // Runs the body on a device whose culture is the given one (e.g. "de-DE", which writes a decimal comma).
        public static void InCulture(string name, Action body)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(name);
            try
            {
                body();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        public static int Int(string key)
        {
            return UserFileData.GetInstance().GetIntForKey(key);
        }
    }
}
