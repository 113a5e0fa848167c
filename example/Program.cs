using System;
using System.IO;

/// <summary>
/// Starts the game at a scene (Menu by default) and runs the commands read from standard input.
/// The saved settings are kept between runs in the user's config folder, as Unity keeps PlayerPrefs.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "rhythm-puzzle", "playerprefs.txt");
        Host.Open(args.Length > 0 ? args[0] : "Menu", prefs);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Host.Run(line);
        }
    }
}
