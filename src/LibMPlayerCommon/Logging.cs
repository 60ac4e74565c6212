using System;
using System.IO;

namespace LibMPlayerCommon
{
    /// <summary>
    /// Appends errors to a log file in the temporary folder.
    /// </summary>
    public class Logging
    {
        private static readonly Logging _instance = new Logging();
        private readonly string _logFile = Path.Combine(Path.GetTempPath(), "LibMPlayerCommon.log");

        public static Logging Instance { get { return _instance; } }

        public void WriteLine(Exception ex)
        {
            lock (this)
            {
                File.AppendAllText(_logFile, DateTime.Now + " " + ex + Environment.NewLine);
            }
        }
    }
}
