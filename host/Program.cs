// The engine player's part: builds the named scene, starts the time server stand-in, then runs the commands of a file or stdin.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = null, file = null, prefs = "prefs.json";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else if (args[i] == "--platform" && i + 1 < args.Length) Application.platform = Enum.Parse<RuntimePlatform>(args[++i], true);
            else if (scene == null) scene = args[i];
            else file = args[i];
        }
        if (scene == null)
        {
            Console.WriteLine("usage: dotnet run --project host -- <Scene> [commands-file] [--prefs FILE] [--platform Android]");
            Console.WriteLine("scenes: " + string.Join(", ", Scenes.Names()));
            return 1;
        }
        var host = new Commands();
        host.Start(scene, prefs);
        TextReader input = file != null ? new StreamReader(file) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null && !Application.isQuitting)
        {
            string output = host.Execute(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        // The player writes the saved values when the application closes, as the engine does.
        PlayerPrefs.Save();
        host.Stop();
        return 0;
    }
}
