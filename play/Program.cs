// The start: loads the title and reads one command a line from standard input (see README.md).
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Game.Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!Game.Run(line)) break;
        }
    }
}
