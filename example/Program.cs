// The start: does the engine's part of launching the game, then quits after the given game time.
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 30f;
        EngineHost.LoadScene(0);
        EngineHost.Run(seconds);
        if (!EngineHost.HasQuit)
        {
            Application.Quit();
        }
        // The save thread writes at most every 500 ms; let its last pass finish before the process ends.
        Thread.Sleep(1000);
        Environment.Exit(0);
    }
}
