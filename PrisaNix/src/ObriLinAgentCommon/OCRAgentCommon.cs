/*
 * The agent's settings and its messages to the primary server. RefreshRegistry reads the primary
 * server (SERVER1) and the http stream port (TCPSTREAMPORT) from the agent's key under the vendor
 * key in HKLM's 64-bit view. PostSyncManagerMessage posts a message to that server and keeps what
 * its answer says about uninstalling.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;

using PrisaNix;

namespace ObriLinAgentCommon
{
    public class OCRAgentCommon
    {
        public static string regHive = "";
        public static string fsserver1 = "";
        public static int TCPStreamPort;
        public static bool UninstallEnabled;

        public static void RefreshRegistry(EventLog eventLog, bool verbose, string logLabel)
        {
            using (RegistryKey LocalMachineX64View = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                string keyname = @"SOFTWARE\WOW6432Node\Fenlevo Limited\" + regHive;
                using (RegistryKey runkey = LocalMachineX64View.OpenSubKey(keyname, false))
                {
                    if (runkey == null)
                    {
                        eventLog.WriteEntry("Cannot open Registry " + keyname, EventLogEntryType.Warning);
                        return;
                    }
                    fsserver1 = Convert.ToString(runkey.GetValue("SERVER1", ""));
                    TCPStreamPort = Convert.ToInt32(runkey.GetValue("TCPSTREAMPORT", 0));
                }
            }
            if (verbose)
            {
                eventLog.WriteEntry(logLabel + " SERVER1 " + fsserver1 + " TCPSTREAMPORT " + TCPStreamPort, EventLogEntryType.Information);
            }
        }

        public static bool PostSyncManagerMessage(string url, string message, string action, string regHive, ref string retval, bool sync)
        {
            HelperResult result = HTTPJsonHelper.PostOCRAdminMessageSync("http://" + fsserver1 + ":" + TCPStreamPort, url, action, message, out retval);
            if (result.hasError)
            {
                return false;
            }
            // The Web Logon client's server may answer without a body.
            if (result.agentMessageResult != null)
            {
                UninstallEnabled = result.agentMessageResult.Agent_UninstallEnabled;
            }
            return true;
        }
    }
}
