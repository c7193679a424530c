/*
 * Defines six fixed LogLevel instances ordered by an ordinal from Debug (0) to Off (5). The
 * private constructor allows no others, and the comparison operators compare ordinals.
 */
using System;

namespace Dalnetec.Utility
{
    /// <summary>
    /// 日志级别，由低到高：Debug、Info、Warn、Error、Fatal、Off
    /// </summary>
    public sealed class LogLevel
    {
        public static readonly LogLevel Debug = new LogLevel("Debug", 0);
        public static readonly LogLevel Info = new LogLevel("Info", 1);
        public static readonly LogLevel Warn = new LogLevel("Warn", 2);
        public static readonly LogLevel Error = new LogLevel("Error", 3);
        public static readonly LogLevel Fatal = new LogLevel("Fatal", 4);
        public static readonly LogLevel Off = new LogLevel("Off", 5);

        /// <summary>
        /// This array must stay below the six fields: static initializers run in text order, so if
        /// it were placed above them it would hold nulls.
        /// </summary>
        private static readonly LogLevel[] levels = { Debug, Info, Warn, Error, Fatal, Off };

        private readonly string name;
        private readonly int ordinal;

        private LogLevel(string name, int ordinal)
        {
            this.name = name;
            this.ordinal = ordinal;
        }

        /// <summary>
        /// 按名称（不区分大小写）取级别；无法识别时抛出异常
        /// </summary>
        public static LogLevel FromString(string levelName)
        {
            foreach (LogLevel level in levels)
            {
                if (string.Equals(level.name, levelName, StringComparison.OrdinalIgnoreCase))
                {
                    return level;
                }
            }
            // Matching ignores case, so "WARN" gives Warn; a null or unknown name reaches this
            // throw.
            throw new ArgumentException("Unknown log level: " + levelName);
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// No == is defined, so equality compares references, which works because each level exists
        /// once. A null operand here throws NullReferenceException.
        /// </summary>
        public static bool operator <(LogLevel a, LogLevel b) { return a.ordinal < b.ordinal; }
        public static bool operator >(LogLevel a, LogLevel b) { return a.ordinal > b.ordinal; }
        public static bool operator <=(LogLevel a, LogLevel b) { return a.ordinal <= b.ordinal; }
        public static bool operator >=(LogLevel a, LogLevel b) { return a.ordinal >= b.ordinal; }
    }
}
