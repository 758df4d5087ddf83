// Starts the game from its launch page and feeds it the player's commands, one a line, from
// standard input (wait S, click PATH, drag PATH TO|X Y, key NAME, tree [PATH], prefs).
using System;
using System.IO;
using Example;
using StubEngine;

var dataPath = Host.FindDataPath();
Host.Init(dataPath, Path.Combine(dataPath, "game.prefs"));
Host.Start();
Engine.Step();
string line;
while ((line = Console.ReadLine()) != null)
{
    try
    {
        if (!Host.Execute(line))
        {
            break;
        }
    }
    catch (ArgumentException e)
    {
        Engine.Output("error: " + e.Message);
    }
}
UnityEngine.PlayerPrefs.Save();
