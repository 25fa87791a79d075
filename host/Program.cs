using System;

namespace Host
{
    /// <summary>
    /// The start: does the engine's part for the game's scripts.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("The start is not built yet.");
            return 0;
        }
    }
}
