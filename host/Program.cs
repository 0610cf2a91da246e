// The start: options, the scene, then one typed command a line from standard input (shared/DESIGN.md, "The host").
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Each option takes exactly one value; --world can be given several times.
    /// </summary>
    const string Usage = "options: --prefs DIR, --url URL, --seed N, --world FIELD=VALUE (repeatable), --scene main|test_slot_machine";

    static int Main(string[] args)
    {
        var world = new List<KeyValuePair<string, string>>();
        string scene = "main";
        // Arguments are read in pairs. An option with no value fails: "--seed 5 --scene" reaches i
        // = 2, and 3 >= 3 fails.
        for (int i = 0; i < args.Length; i += 2)
        {
            if (i + 1 >= args.Length) return Fail(args[i] + " needs a value; " + Usage);
            string val = args[i + 1];
            switch (args[i])
            {
                case "--prefs": Application.persistentDataPath = Path.GetFullPath(val); break;
                case "--url": Application.absoluteURL = val; break;
                case "--scene": scene = val; break;
                case "--seed":
                    if (!int.TryParse(val, out int seed)) return Fail("--seed takes a whole number");
                    UnityEngine.Random.seed = seed;
                    break;
                case "--world":
                    int eq = val.IndexOf('=');
                    // Rejects a missing '=' (-1) and an empty field ("=x" gives 0). The split is
                    // at the first '=', so a value may be empty or contain '='.
                    if (eq <= 0) return Fail("--world takes FIELD=VALUE");
                    world.Add(new KeyValuePair<string, string>(val.Substring(0, eq), val.Substring(eq + 1)));
                    break;
                default: return Fail("unknown option " + args[i] + "; " + Usage);
            }
        }

        // Output is hooked before prefabs and the scene are built, so placeholder reports made
        // while building are already printed.
        EngineLoop.Output += line => Console.WriteLine(line);
        // Builders must be registered before the scene is built, because the scene's loads go
        // through Resources.
        Prefabs.RegisterAll();
        if (scene == "main")
        {
            string error = MainScene.Build(world);
            if (error != null) return Fail(error);
        }
        else if (scene == "test_slot_machine") MainScene.BuildTestSlotMachine();
        else return Fail("unknown scene " + scene + "; " + Usage);

        // The scene's Starts load the lobby; the lobby's own Starts run in the next frame.
        Watch.Frame();
        Watch.Frame();
        string input;
        while ((input = Console.ReadLine()) != null)
        {
            input = input.Trim();
            // Blank lines and lines starting with '#' are skipped and not echoed.
            if (input.Length == 0 || input.StartsWith("#")) continue;
            Console.WriteLine("> " + input);
            // The loop ends when Commands.Run returns false or standard input ends; both then quit
            // the engine.
            if (!Commands.Run(input)) break;
        }
        EngineLoop.Quit();
        return 0;
    }

    static int Fail(string why)
    {
        Console.Error.WriteLine("host: " + why);
        // Exit code 2 marks a bad option or a failed scene build; a normal run returns 0.
        return 2;
    }
}
