// The start: loads the game's scene and reads the player's commands, one a line, until the input ends.
using System;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var session = new Session(Options.Parse(args), Console.Out);
            string line;
            while ((line = Console.ReadLine()) != null) session.Run(line);
            session.Quit();
        }
    }
}
