using System;

namespace Host
{
    /// <summary>
    /// The start: does the engine's part for the game's scripts, playing the lines typed on stdin.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            return new Session(Console.In, Console.Out).Run();
        }
    }
}
