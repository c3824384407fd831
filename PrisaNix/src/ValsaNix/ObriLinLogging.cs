using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Threading;

namespace ValsaNix
{
    class ObriLinLogging
    {
        internal static int logFileLevel = (int)LogLevel.Normal;
        // Level1 (Normal) - Necessary (non debugging)
        //  Exceptions
        //  Registry events
        //  Decision points
        //   Startup and Service config
        //  New connections
        //  Connected lost
        //  User login
        //  Causal features ie shadowing
        //  Backgound functionality
        // Level 2 (Verbose) as per Normal plus debugging
        //  Connection request received
        // Level3 (Prolix) - Full debugging
        //  As level 1 and 2 plus anything else you like for fault analysis
        internal static int LOGFILETRIM = 0;
        internal static int LOGFILEMINLINES = 0;
        public static string logFileLocation = "C:\\Temp\\logs";
        private static bool trimmerBusy = false;
        public static string lasterrormsg = "";
        public static string lasterrortime = "";
        public static bool isConsoleRunning = true;
        public static EventLog eventLog;
        private static string _globalProductName;

        public enum LogLevel
        {
            Error = 0,
            Normal = 1,
            Verbose = 2,
            Prolix = 3
        };
        private const long OneKb = 1024;
        private const long OneMb = OneKb * OneKb;
        private const long OneGb = OneMb * OneKb;
        private const long OneTb = OneGb * OneKb;

        /// <summary>
        /// Convert a byte count into a human readable format 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decimalPlaces"></param>
        /// <returns></returns>
        public static string niceSize(long value, int decimalPlaces = 2)
        {
            var asTb = Math.Round((double)value / OneTb, decimalPlaces);
            var asGb = Math.Round((double)value / OneGb, decimalPlaces);
            var asMb = Math.Round((double)value / OneMb, decimalPlaces);
            var asKb = Math.Round((double)value / OneKb, decimalPlaces);

            return asTb > 1 ? $"{asTb} TB"
                : asGb > 1 ? $"{asGb} GB"
                : asMb > 1 ? $"{asMb} MB"
                : asKb > 1 ? $"{asKb} KB"
                : $"{Math.Round((double)value, decimalPlaces)} Byte";
        }

        public static void SetLogFileLevel(int newlevel)
        {
            logFileLevel = newlevel;
        }

        public static int GetLogFileLevel()
        {
            return logFileLevel;
        }

        public static void ReportServiceRunning(string logfile)
        {
            isConsoleRunning = false;
        }

        public static void SetLogFileLocation(string LogFileLocation, string globalProductName)
        {
            logFileLocation = LogFileLocation;
            _globalProductName = globalProductName;
        }

        public static void WriteLogfile(string msg, int loglevelIn, String logfilelabel)
        {
            if (loglevelIn > logFileLevel)
            {
                return;
            }
            if (logfilelabel != null)
            {
                logfilelabel = logfilelabel.Replace("EESMAgent", "Agent");
            }

            if (logfilelabel != null)
            {
                WriteLogfile(msg, loglevelIn, logfilelabel, "");
            }
        }

        public static void WriteLogfile(string msg, int loglevelIn, string logfilelabel, string method)
        {
            if (loglevelIn > logFileLevel)
            {
                return;
            }
            if (logFileLocation == null || logFileLocation.Length == 0)
            {
                return;
            }
            string[] Level = new string[] { "ERROR  ", "NORMAL ", "VERBOSE", "PROLIX "};
            if (isConsoleRunning)
            {
                if (loglevelIn != (int)LogLevel.Prolix) // not console output if prolix
                {
                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + Level[loglevelIn] + " " + method + " " + msg);
                }
            }

            if (loglevelIn == (int)LogLevel.Error)
            {
                WriteRawLogfile(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + method + " " + msg, logFileLocation + "\\" + _globalProductName + "Errors.log");
            }

            string bodyout = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + Level[loglevelIn] + " " + method + " " + msg;
            
            if (logFileLocation == null)
            {
                logFileLocation = @"C:\Temp\logs";
            }
            WriteRawLogfile(bodyout, logFileLocation + "\\" + logfilelabel + ".log");
        }

        private static void WriteRawLogfile(string msg, string logfile)
        {
            Thread.CurrentThread.IsBackground = true;
            while (trimmerBusy)
            {
                Thread.Sleep(123);
            }

            ReaderWriterLock readerWriterLock = new ReaderWriterLock();
            try
            {
                readerWriterLock.AcquireWriterLock(500); //timeout 0.5 secs

                using (StreamWriter w = new StreamWriter(logfile, true))
                {
                    w.WriteLine(msg);
                    w.Flush();// added as workaround for a concurrency issue where time does not appear in logfile when network connections are very busy
                }
            }
            catch (Exception e)
            {
                string directory = Path.GetDirectoryName(logfile);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                string callingAccount = Thread.CurrentPrincipal.Identity.Name;
                string processAccount = WindowsIdentity.GetCurrent().Name;
                String excep = "Failed to open StreamWriter to <" + logfile + ">\n\r" + e.Message + "'" + callingAccount + "'";
                return;
            }
            finally
            {
                try
                {
                    readerWriterLock.ReleaseWriterLock();
                }
                catch { }
            }
            return;
        }
    }
}
