using System;

/// <summary>
/// Starts the game at a scene (Menu by default) and runs the commands read from standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Open(args.Length > 0 ? args[0] : "Menu");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Host.Run(line);
        }
    }
}
