// The start: does the engine's part of launching the game (load build scene 0, run the frame loop, show what is on
// screen as text lines), then quits after the given game time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using GameFrameWork;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 30f;
        EngineHost.LoadScene(0);
        string shown = null;
        for (float t = 0; t < seconds && !EngineHost.HasQuit; t += Time.deltaTime)
        {
            EngineHost.Step();
            string screen = Screen();
            if (screen != shown)
            {
                Console.WriteLine("[screen " + t.ToString("0.0", CultureInfo.InvariantCulture) + " s] " + screen);
                shown = screen;
            }
        }
        if (!EngineHost.HasQuit)
        {
            Application.Quit();
        }
        // The save thread writes at most every 500 ms; its last pass finishes before the process ends.
        Thread.Sleep(1000);
        Environment.Exit(0);
    }

    // What a person would see: the logo, the loading bar, or the forms on the UI root with the main counters.
    private static string Screen()
    {
        List<string> parts = new List<string>();
        if (GameObject.Find("LogoLayer(Clone)") != null)
        {
            parts.Add("logo");
        }
        GameObject loading = GameObject.Find("GameLoading(Clone)");
        if (loading != null)
        {
            parts.Add("loading " + loading.FindTheChildNode("loadingStr").GetComponent<Text>().text);
        }
        GameObject root = GameObject.Find("Canvas");
        for (int i = 0; root != null && i < root.transform.childCount; i++)
        {
            GameObject form = root.transform.GetChild(i).gameObject;
            if (form.activeSelf)
            {
                parts.Add(form.name);
            }
        }
        GameObject main = GameObject.Find("Canvas/Gamemainlayer");
        if (main != null)
        {
            parts.Add("| coins " + Label(main, "coinNum") + ", gems " + Label(main, "diamondNum") + ", " + Label(main, "lvstr"));
        }
        return string.Join(" ", parts);
    }

    private static string Label(GameObject form, string node)
    {
        return form.FindTheChildNode(node).GetComponent<Text>().text;
    }
}
