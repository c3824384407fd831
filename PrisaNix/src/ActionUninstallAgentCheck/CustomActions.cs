using System;
using System.Text;
using System.IO;
using System.Security.AccessControl;
using Microsoft.Win32;
using System.Diagnostics;
using Newtonsoft.Json;
using Microsoft.Deployment.WindowsInstaller;

using PrisaNix;
using ObriLinAgentCommon;

namespace ActionUninstallAgentCheck
{
    public class CustomActions
    {
        [CustomAction]
        public static ActionResult ActionUninstallAgentCheck(Session session)
        {
            string product = session.CustomActionData.ToString();
            string logfile = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\" + product + "UnInstaller.log";
            try
            {
                EventLog eventLog = new EventLog("Application");
                if (product == "EESMAgent")
                {
                    eventLog.Source = "EESM Agent";
                    OCRAgentCommon.regHive = "EESMAgent";
                }
                else
                {
                    eventLog.Source = "EESM Web Logon";
                }
                try
                {
                    if (!EventLog.SourceExists(eventLog.Source))
                    {
                        EventLog.CreateEventSource(eventLog.Source, "Application");
                    }
                }
                catch { }
                string messagingUrl = "/AgentMessenger/";
                AgentOSDetails agentOSDetails = new AgentOSDetails();
                agentOSDetails.hostname = Environment.MachineName;
                agentOSDetails.eesmproduct = OCRAgentCommon.regHive;
                if (product == "EESMAgent")
                {
                    OCRAgentCommon.RefreshRegistry(eventLog, false, "");
                }
                else
                {
                    messagingUrl = "/ChromeDriverCheck/";
                    using (RegistryKey LocalMachineX64View =
                            RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                    {
                        if (LocalMachineX64View == null)
                        {
                            throw new Exception("Cannot open Registry");
                        }
                        string keyname = @"SOFTWARE\WOW6432Node\Fenlevo Limited\EESM Web Logon Client";
                        using (RegistryKey runkey = LocalMachineX64View.OpenSubKey(keyname, false))
                        {
                            OCRAgentCommon.TCPStreamPort = Convert.ToInt32(runkey.GetValue("ServerPort"));
                            OCRAgentCommon.fsserver1 = runkey.GetValue("SERVER1").ToString();
                            agentOSDetails.hostname = runkey.GetValue("CLIENTIPADDRESS").ToString();
                        }
                    }
                }
                string serializedObject = JsonConvert.SerializeObject(agentOSDetails, Formatting.Indented);
                string b64serializedObject = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(serializedObject));

                string retval = "";
                // Send message
                string bstring = string.Format("{0}\t{1}", "OnUninstall", b64serializedObject);
                if (OCRAgentCommon.PostSyncManagerMessage(messagingUrl, bstring, "AgentUninstall", OCRAgentCommon.regHive, ref retval, true))
                {
                    if ( product == "EESMAgent")
                    {
                        if (OCRAgentCommon.UninstallEnabled)
                        {
                            File.AppendAllText(logfile, DateTime.Now.ToString("T") + " Agent Uninstall is enabled." + Environment.NewLine);
                        }
                        else
                        {
                            throw new Exception(product + " Uninstall is disabled.");
                        }
                    }
                }
                else
                {
                    if (product == "EESMAgent")
                    {
                        throw new Exception(retval);
                    }
                }
            }
            catch (Exception e)
            {
                session["ERRORMESSAGE"] = e.Message;
                File.AppendAllText(logfile, DateTime.Now.ToString("T") + " " + e.Message + Environment.NewLine);
                return ActionResult.Failure;
            }
            return ActionResult.Success;
        }
    }
}
