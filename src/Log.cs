using System;

namespace TiffSplitter
{
    /// <summary>
    /// Appends to SavingLog.txt (the split report that Show Report opens) and ErrorLog.txt in the
    /// work folder ~/Desktop/TalsaTix/PRODUCTNAMEDIR. The export writes from its background thread.
    /// </summary>
    public static class Log
    {
        static readonly object locker = new object();

        public static void WriteLog(string text)
        {
            Write("SavingLog.txt", text);
        }

        public static void WriteErrorLog(string text)
        {
            Write("ErrorLog.txt", DateTime.Now.ToString() + text);
        }

        static void Write(string fileName, string text)
        {
            try
            {
                string logPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/TalsaTix/" + Constants.PRODUCTNAMEDIR;
                lock (locker)
                {
                    System.IO.Directory.CreateDirectory(logPath);
                    System.IO.File.AppendAllText(logPath + "/" + fileName, text + Environment.NewLine);
                }
            }
            catch (System.Exception)
            {
                // A log that cannot be written has nowhere to report to.
            }
        }
    }
}
