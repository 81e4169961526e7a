/*
 * Points PlayerPrefs at a file in the user's config folder, reads the debug flag, then registers,
 * loads and steps the scene once. After that it feeds standard-input lines to Commands until input
 * ends, a command returns false or the engine asks to quit.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's part: builds the game's scene, registers it, and drives frames from typed commands.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        string folder = Path.Combine(home, ".config", "rn-game");
        Directory.CreateDirectory(folder);
        PlayerPrefs.FilePath = Path.Combine(folder, "PlayerPrefs.txt");

        // "debug" may appear anywhere among the arguments.
        GameScene.bIsDebug = Array.IndexOf(args, "debug") >= 0;
        Engine.RegisterScene(GameScene.Name, GameScene.Build);
        Engine.LoadScene(GameScene.Name);
        Engine.Step();
        Console.WriteLine("Commands: wait SECONDS, click X Y, rclick X Y, click-object NAME, key NAME, gui, objects [TEXT], quit");

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && Commands.Execute(line, Console.Out))
        {
        }
    }
}
