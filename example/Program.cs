using System;
using UnityEngine;

/// <summary>
/// The console host: `[SCENE] [--steam NAME]` (default LaunchMenu; with --steam the Steam
/// stand-in is signed in as NAME), then one command a line from standard input until quit, the
/// end of input or the game's own Quit.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "LaunchMenu";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--steam" && i + 1 < args.Length)
            {
                new Facepunch.Steamworks.Client(args[++i], 76561198000000001UL);
            }
            else
            {
                scene = args[i];
            }
        }

        Scenes.Register();
        Engine.Load(scene);
        Engine.Frame();

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            try
            {
                if (!Commands.Run(line, Console.Out))
                {
                    break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
        return 0;
    }
}
