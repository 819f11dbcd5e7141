using System;
using System.IO;

namespace ST.SYMETRO.Classes
{
    public enum LogEntryType
    {
        Error,
    }

    /// <summary>
    /// Writes logged exceptions to log.txt in the program folder; logging never throws.
    /// </summary>
    public static class Helper
    {
        public static void LogException(LogEntryType type, string message, Exception exception)
        {
            try
            {
                using (StreamWriter writer = File.AppendText(Program.ProgramFolder + "log.txt"))
                {
                    writer.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1}: {2}", DateTime.Now, type, message);
                    writer.WriteLine(exception);
                }
            }
            catch { }
        }
    }
}
