/*
 * Writes log lines to one text file per day in a configured folder. The static constructor loads
 * the level and folder from app settings into one Settings object that every Logger reads, so
 * threshold and folder are shared by all loggers, and then creates the Default logger. GetLogger
 * hands out one cached Logger per name, and each level-named method funnels into Write, which
 * filters by level, renders message, exception chain and timestamp, and appends under the same
 * syncRoot lock that guards the logger cache. Errors while rendering or writing are swallowed, so
 * a failed write loses only that line.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace Dalnetec.Utility
{
    public sealed class LogManager
    {
        /// <summary>
        /// A named logger holding only its name; all other state is the shared settings. The
        /// constructor is internal, so code outside this assembly gets loggers through GetLogger or
        /// Default.
        /// </summary>
        public class Logger
        {
            /// <summary>
            /// Added once per step down the exception chain in Write, so each inner exception is
            /// pushed further right.
            /// </summary>
            public static readonly string Indent = "   "; // 3 spaces

            /// <summary>
            /// Indexed by position. Nothing in this project reads it.
            /// </summary>
            public static readonly ConsoleColor[] ConsoleColors =
            {
                ConsoleColor.White,
                ConsoleColor.Green,
                ConsoleColor.Yellow,
                ConsoleColor.Red,
                ConsoleColor.DarkRed,
            };

            /// <summary>
            /// Set by the constructor and written into every line between angle brackets.
            /// </summary>
            private string name = string.Empty;

            internal Logger(string name)
            {
                this.name = name;

                // Each new logger announces itself through Write when debug is enabled.
                if (IsDebugEnabled)
                {
                    Debug(name + " Logger initialized.");
                }
            }

            public string Name
            {
                get { return name; }
            }

            /// <summary>
            /// This and the following properties read the one static settings object, so every
            /// logger reports the same values.
            /// </summary>
            public LogLevel LogLevel
            {
                get { return settings.LogLevel; }
            }

            public string LogFolder
            {
                get
                {
                    return settings.LogFolder;
                }
            }

            public bool IsDebugEnabled
            {
                get { return settings.IsDebugEnabled; }
            }

            public bool IsInfoEnabled
            {
                get { return settings.IsInfoEnabled; }
            }

            public bool IsWarnEnabled
            {
                get { return settings.IsWarnEnabled; }
            }

            public bool IsErrorEnabled
            {
                get { return settings.IsErrorEnabled; }
            }

            public bool IsFatalEnabled
            {
                get { return settings.IsFatalEnabled; }
            }

            // The Core Functions

            public void Write(
                LogLevel level,
                IFormatProvider formatProvider,
                Exception exception,
                string message,
                object[] args)
            {
                // Drops calls whose level compares below the configured one before any formatting
                // work; the enabled flags in Settings come from the same comparison turned around.
                if (level < settings.LogLevel)
                {
                    return;
                }

                // A line carrying an exception of exactly ThreadAbortException type is dropped
                // entirely, message included.
                if (exception != null && exception.GetType() == typeof (System.Threading.ThreadAbortException))
                {
                    return;
                }

                // Formatting and the file append both run inside this try, so a bad format string,
                // a missing folder or a locked file loses the line without an exception reaching
                // the caller.
                try
                {
                    // Render Message
                    string renderedMessage = message;

                    // A null message renders empty even when args are given, and with null or
                    // empty args the message is written verbatim, so Log(level, "a {0}") keeps the
                    // braces literally; only with args does string.Format run with formatProvider.
                    if (message == null)
                    {
                        renderedMessage = string.Empty;
                    }
                    else if (args != null && args.Length > 0)
                    {
                        renderedMessage = string.Format(formatProvider, message, args);
                    }
                    // Render Exception
                    var renderedException = new StringBuilder();

                    // One block per exception in the InnerException chain: a newline, the message
                    // with its own newlines removed, another newline, then the stack trace with
                    // every line re-indented. The first exception's message gets 3 spaces and its
                    // stack trace none, the next gets 6 and 3, and so on; an exception that was
                    // never thrown has a null stack trace and adds an empty line.
                    if (exception != null)
                    {
                        string indentLeft = Indent;
                        string indentRight = string.Empty;

                        do
                        {
                            renderedException.AppendFormat("{0}{1}{2}{3}",
                                System.Environment.NewLine + indentLeft,
                                (exception.Message == null
                                    ? string.Empty
                                    : exception.Message.Replace(System.Environment.NewLine, string.Empty)),
                                System.Environment.NewLine + indentRight,
                                (exception.StackTrace == null
                                    ? string.Empty
                                    : exception.StackTrace.Replace(System.Environment.NewLine,
                                        System.Environment.NewLine + indentRight)));

                            indentLeft += Indent;
                            indentRight += Indent;
                            exception = exception.InnerException;
                        } while (exception != null);
                    }
                    // Render Full Log
                    DateTime dt = DateTime.Now;
                    // Fields are joined by single spaces: the timestamp in invariant culture with
                    // four fractional-second digits, the level name right-padded to six characters
                    // (four characters gain two spaces), the logger name in angle brackets, the
                    // message, then the exception text, which starts with its own newline and so
                    // continues on the following lines.
                    string log = string.Format("{0} {1} <{2}> {3} {4}",
                        dt.ToString("yyyy-MM-dd HH:mm:ss.ffff", System.Globalization.CultureInfo.InvariantCulture),
                        level.ToString().PadRight(6, ' '), name, renderedMessage, renderedException.ToString());
                    // Write it.
                    lock (LogManager.syncRoot)
                    {
                        // The file is named from the same DateTime as the timestamp, so a line
                        // goes to the file for the day in its own time; because all loggers append
                        // to this shared path, the write sits under syncRoot and is serialized
                        // across every logger.
                        string path = settings.LogFolder + "\\" + dt.ToString("yyyy-MM-dd") + ".txt";

                        using (var writer = File.AppendText(path))
                        {
                            writer.WriteLine(log);
                            writer.Close();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// The Log overloads only choose which of formatProvider, exception, message and args
            /// to pass; the missing ones reach Write as null.
            /// </summary>
            public void Log(LogLevel level, Exception exception)
            {
                Write(level, null, exception, null, null);
            }

            public void Log(LogLevel level, string message)
            {
                Write(level, null, null, message, null);
            }

            public void Log(LogLevel level, Exception exception, string message)
            {
                Write(level, null, exception, message, null);
            }

            public void Log(LogLevel level, string message, params object[] args)
            {
                Write(level, null, null, message, args);
            }

            public void Log(LogLevel level, Exception exception, string message, params object[] args)
            {
                Write(level, null, exception, message, args);
            }

            public void Log(LogLevel level, IFormatProvider formatProvider, string message, params object[] args)
            {
                Write(level, formatProvider, null, message, args);
            }

            public void Log(LogLevel level, IFormatProvider formatProvider, Exception exception, string message,
                params object[] args)
            {
                Write(level, formatProvider, exception, message, args);
            }

            // Debug
            public void Debug(Exception exception)
            {
                // Debug, Info, Warn, Error and Fatal each repeat the Log overload set with the
                // level fixed; an exception-only call writes an empty message followed by the
                // exception text.
                Write(LogLevel.Debug, null, exception, null, null);
            }

            public void Debug(string message)
            {
                Write(LogLevel.Debug, null, null, message, null);
            }

            public void Debug(Exception exception, string message)
            {
                Write(LogLevel.Debug, null, exception, message, null);
            }

            public void Debug(string message, params object[] args)
            {
                Write(LogLevel.Debug, null, null, message, args);
            }

            public void Debug(Exception exception, string message, params object[] args)
            {
                Write(LogLevel.Debug, null, exception, message, args);
            }

            public void Debug(IFormatProvider formatProvider, string message, params object[] args)
            {
                Write(LogLevel.Debug, formatProvider, null, message, args);
            }

            public void Debug(IFormatProvider formatProvider, Exception exception, string message, params object[] args)
            {
                Write(LogLevel.Debug, formatProvider, exception, message, args);
            }

            // Info
            public void Info(Exception exception)
            {
                Write(LogLevel.Info, null, exception, null, null);
            }

            public void Info(string message)
            {
                Write(LogLevel.Info, null, null, message, null);
            }

            public void Info(Exception exception, string message)
            {
                Write(LogLevel.Info, null, exception, message, null);
            }

            public void Info(string message, params object[] args)
            {
                Write(LogLevel.Info, null, null, message, args);
            }

            public void Info(Exception exception, string message, params object[] args)
            {
                Write(LogLevel.Info, null, exception, message, args);
            }

            public void Info(IFormatProvider formatProvider, string message, params object[] args)
            {
                Write(LogLevel.Info, formatProvider, null, message, args);
            }

            public void Info(IFormatProvider formatProvider, Exception exception, string message, params object[] args)
            {
                Write(LogLevel.Info, formatProvider, exception, message, args);
            }

            // Warn
            public void Warn(Exception exception)
            {
                Write(LogLevel.Warn, null, exception, null, null);
            }

            public void Warn(string message)
            {
                Write(LogLevel.Warn, null, null, message, null);
            }

            public void Warn(Exception exception, string message)
            {
                Write(LogLevel.Warn, null, exception, message, null);
            }

            public void Warn(string message, params object[] args)
            {
                Write(LogLevel.Warn, null, null, message, args);
            }

            public void Warn(Exception exception, string message, params object[] args)
            {
                Write(LogLevel.Warn, null, exception, message, args);
            }

            public void Warn(IFormatProvider formatProvider, string message, params object[] args)
            {
                Write(LogLevel.Warn, formatProvider, null, message, args);
            }

            public void Warn(IFormatProvider formatProvider, Exception exception, string message, params object[] args)
            {
                Write(LogLevel.Warn, formatProvider, exception, message, args);
            }

            // Error
            public void Error(Exception exception)
            {
                Write(LogLevel.Error, null, exception, null, null);
            }

            public void Error(string message)
            {
                Write(LogLevel.Error, null, null, message, null);
            }

            public void Error(Exception exception, string message)
            {
                Write(LogLevel.Error, null, exception, message, null);
            }

            public void Error(string message, params object[] args)
            {
                Write(LogLevel.Error, null, null, message, args);
            }

            public void Error(Exception exception, string message, params object[] args)
            {
                Write(LogLevel.Error, null, exception, message, args);
            }

            public void Error(IFormatProvider formatProvider, string message, params object[] args)
            {
                Write(LogLevel.Error, formatProvider, null, message, args);
            }

            public void Error(IFormatProvider formatProvider, Exception exception, string message, params object[] args)
            {
                Write(LogLevel.Error, formatProvider, exception, message, args);
            }

            // Fatal
            public void Fatal(Exception exception)
            {
                Write(LogLevel.Fatal, null, exception, null, null);
            }

            public void Fatal(string message)
            {
                Write(LogLevel.Fatal, null, null, message, null);
            }

            public void Fatal(Exception exception, string message)
            {
                Write(LogLevel.Fatal, null, exception, message, null);
            }

            public void Fatal(string message, params object[] args)
            {
                Write(LogLevel.Fatal, null, null, message, args);
            }

            public void Fatal(Exception exception, string message, params object[] args)
            {
                Write(LogLevel.Fatal, null, exception, message, args);
            }

            public void Fatal(IFormatProvider formatProvider, string message, params object[] args)
            {
                Write(LogLevel.Fatal, formatProvider, null, message, args);
            }

            public void Fatal(IFormatProvider formatProvider, Exception exception, string message, params object[] args)
            {
                Write(LogLevel.Fatal, formatProvider, exception, message, args);
            }
        }

        /// <summary>
        /// The configuration that every Logger reads through the static settings field; LogFolder
        /// is a plain field, while the level goes through a setter that keeps the five enabled
        /// flags in step.
        /// </summary>
        internal class Settings
        {
            public string LogFolder = string.Empty;
            private bool isDebugEnabled;
            private bool isErrorEnabled;
            private bool isFatalEnabled;
            private bool isInfoEnabled;
            /// <summary>
            /// Starts at Off, which remains if reading the configured level fails in the static
            /// constructor.
            /// </summary>
            private LogLevel logLevel = LogLevel.Off;
            private bool isWarnEnabled;

            public LogLevel LogLevel
            {
                get { return logLevel; }
                // Recomputes all five flags on each assignment, since they have no setters of
                // their own; a level counts as enabled when it compares at or above the new
                // threshold.
                set
                {
                    logLevel = value;
                    isDebugEnabled = (LogLevel.Debug >= logLevel);
                    isInfoEnabled = (LogLevel.Info >= logLevel);
                    isWarnEnabled = (LogLevel.Warn >= logLevel);
                    isErrorEnabled = (LogLevel.Error >= logLevel);
                    isFatalEnabled = (LogLevel.Fatal >= logLevel);
                }
            }

            public bool IsDebugEnabled
            {
                get { return isDebugEnabled; }
            }

            public bool IsInfoEnabled
            {
                get { return isInfoEnabled; }
            }

            public bool IsWarnEnabled
            {
                get { return isWarnEnabled; }
            }

            public bool IsErrorEnabled
            {
                get { return isErrorEnabled; }
            }

            public bool IsFatalEnabled
            {
                get { return isFatalEnabled; }
            }
        }

        /// <summary>
        /// Assigned at the end of the static constructor and returned by Default; it is never put
        /// in loggerInstances, so GetLogger("Default") returns a different Logger with the same
        /// name.
        /// </summary>
        private static LogManager.Logger logger = null;
        /// <summary>
        /// Created by its field initializer before the static constructor body runs, so it exists
        /// when that body fills it in.
        /// </summary>
        private static LogManager.Settings settings = new LogManager.Settings();
        /// <summary>
        /// One lock for both the logger cache and the file appends.
        /// </summary>
        private static readonly object syncRoot = new object();
        /// <summary>
        /// Keyed by logger name with the default ordinal, case-sensitive comparer, so names
        /// differing only in case get separate loggers.
        /// </summary>
        private static readonly Dictionary<string, LogManager.Logger> loggerInstances = new Dictionary<string, LogManager.Logger>();

        public static LogManager.Logger Default
        {
            get { return logger; }
        }
        static LogManager()
        {
            // Missing keys become an empty string rather than null.
            Func<string, string> getConfig = key => ConfigurationManager.AppSettings[key] ?? string.Empty;
            string logFolder = getConfig("Dalnetec.LogFolder");

            // Level, folder path and folder creation run in order inside one try; a failure keeps
            // whatever was already assigned, so the level may be set while LogFolder stays empty,
            // and nothing is rethrown.
            try
            {
                settings.LogLevel = LogLevel.FromString(getConfig("Dalnetec.LogLevel"));
                settings.LogFolder = KudySharp.Utility.Utils.GetFullPath(logFolder);
                // Creates the log folder up front, because File.AppendText in Write does not
                // create missing folders.
                var info = new DirectoryInfo(settings.LogFolder);
                if (!info.Exists)
                {
                    info.Create();
                }
            }
            catch
            {
                // ignored
            }

            // Built after the settings are loaded, so its constructor's debug check sees the
            // configured level.
            logger = new Logger("Default");
        }

        public static LogManager.Logger GetLogger(Type type)
        {
            // The type's full name is the cache key, so a type and its full-name string share one
            // logger.
            return GetLogger(type.FullName);
        }

        /// <summary>
        /// Returns the cached logger for a name and creates it on first request. The dictionary is
        /// locked, so concurrent first calls get the same logger.
        /// </summary>
        public static LogManager.Logger GetLogger(string name)
        {
            lock (LogManager.syncRoot)
            {
                LogManager.Logger item;
                if (loggerInstances.TryGetValue(name, out item))
                {
                    return item;
                }
                // The Logger constructor may log its own creation, re-entering syncRoot on this
                // thread; Monitor-based locks allow re-entry, so this does not deadlock.
                loggerInstances[name] = new LogManager.Logger(name);
                return loggerInstances[name];
            }
        }

        /// <summary>
        /// NoInlining keeps this method as its own stack frame, so frame 1 is the direct caller; if
        /// the JIT inlines that caller into its own caller, the logger is named after the outer
        /// method's type instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LogManager.Logger GetCurrentClassLogger()
        {
            var frame = new StackFrame(1, false);
            // Named by the calling method's declaring type, so all methods of one class share a
            // logger.
            return GetLogger(frame.GetMethod().DeclaringType.FullName);
        }
    }
}
