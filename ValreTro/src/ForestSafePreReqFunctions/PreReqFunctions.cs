/*
 * The pre-install check's log: each line is appended to ForestSafeInstall.log on the desktop.
 */
using System;
using System.IO;

namespace ForestSafePreReqFunctions
{
    public class PreReqFunctions
    {
        public static void Logger(string line)
        {
            string mylogfilename = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + @"\ForestSafeInstall.log";
            File.AppendAllText(mylogfilename, line + Environment.NewLine);
        }
    }
}
