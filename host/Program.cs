using System;

namespace Host
{
    public static class Program
    {
        /// <summary>Loads the menu, then runs one command a line from standard input until quit or its end.</summary>
        public static void Main()
        {
            var game = new GameHost(Console.Out);
            string line;
            while (!game.Quit && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line.Trim());
                if (!game.Run(line)) break;
            }
        }
    }
}
