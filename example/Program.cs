using System;

/// <summary>
/// The host: starts the game at the given scene (garage2 by default) and reads commands from
/// standard input until quit, the end of the input, or the game quits.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Start(args.Length > 0 ? args[0] : "garage2");
        string line;
        while ((line = Console.ReadLine()) != null && Commands.Run(line)) { }
    }
}
