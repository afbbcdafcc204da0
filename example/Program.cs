// Starts the game as Unity would: lays out the scene, then reads the host's commands from standard
// input until its end or the game's Application.Quit.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        SceneLayout.Build();
        string line;
        while (!Host.quitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                Commands.Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }
    }
}
