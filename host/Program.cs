// The example that does Unity's part: loads the title scene, then reads one command a line from
// standard input and runs one frame after each, until input ends or the game quits. An argument
// seeds Random, so that a map and its fights can be played again.
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length != 0)
        {
            UnityEngine.Random.InitState(int.Parse(args[0]));
        }
        Host.Start();
        string line;
        while (!Engine.QuitRequested && (line = System.Console.ReadLine()) != null)
        {
            Host.Run(line);
        }
    }
}
