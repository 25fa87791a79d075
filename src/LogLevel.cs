/*
 * Closed set of log severities, each a fixed instance carrying an integer rank: NORMAL 0, WARNING
 * 1, ERROR 2.
 */
namespace Game
{
    public class LogLevel
    {
        private readonly int value;

        /// <summary>
        /// Private, so the three static fields below are the only instances that exist.
        /// </summary>
        private LogLevel(int value)
        {
            this.value = value;
        }
        
        public int Value => value;
        
        public static readonly LogLevel NORMAL = new LogLevel(0);
        public static readonly LogLevel WARNING = new LogLevel(1);
        public static readonly LogLevel ERROR = new LogLevel(2);
        
    }
}
