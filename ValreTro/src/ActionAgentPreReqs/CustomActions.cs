/*
 * A Windows Installer custom action that checks the agent's setup properties before installation
 * continues. It removes the previous log from the desktop and requires SERVER1 to be non-empty.
 * Both port properties must parse as integers. It then passes the server and the stream port to
 * EESMAgentPreReq.Validate. Any failure is logged, shown in a message box and returned as Failure;
 * otherwise the action returns Success.
 */
using System;
using System.Windows.Forms;
using Microsoft.Deployment.WindowsInstaller;
using ForestSafePreReqFunctions;
using TestEESMAgentPreReq;

namespace ActionAgentPreReqs
{
    public class CustomActions
    {
        [CustomAction]
        public static ActionResult CustomActionAgentPreReqs(Session session)
        {
            string productName = "";
            string productversion = "";
            try
            {
                // Removed at the start so that each run begins without the previous log file.
                string mylogfilename = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + @"\ForestSafeInstall.log";
                if (System.IO.File.Exists(mylogfilename))
                {
                    System.IO.File.Delete(mylogfilename);
                }
                if (Environment.UserDomainName == "HUB") PreReqFunctions.Logger(DateTime.Now.ToString() + " Custom Action AgentPreReqs = " + session["SERVER1"]);

                string mainserver = session["SERVER1"];
                if (mainserver.Length == 0 )
                {
                    throw new Exception("Primary Server IP Address is not set");
                }
                int port = 0;
                if (!int.TryParse(session["TCPADMINPORT"], out port))
                {
                    throw new Exception("Management Port is not numeric");
                }
                // port is reused, so after this check it holds the stream port, and that is the
                // value handed to Validate; the admin port is only checked for being numeric. For
                // example, TCPADMINPORT 9000 and TCPSTREAMPORT 8080 passes 8080.
                if (!int.TryParse(session["TCPSTREAMPORT"], out port))
                {
                    throw new Exception("Http Stream Port is not numeric");
                }

                // These are read only after the checks, so an error thrown earlier shows a caption
                // of just " Setup".
                productName = session["ProductName"];
                productversion = session["ProductVersion"];
                string aError = "";
                // Validate reports its reason through aError, which becomes the message shown to
                // the user.
                if (!EESMAgentPreReq.Validate(mainserver, port, ref aError))
                {
                    throw new Exception(aError);
                }
            }
            catch (Exception e)
            {
                PreReqFunctions.Logger(DateTime.Now.ToString() + " AgentPreReqs Error " + session["SERVER1"] + " Error " + e.Message);
                MessageBox.Show(e.Message, productName + " " + productversion + " Setup", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return ActionResult.Failure;
            }
            if (Environment.UserDomainName == "HUB") PreReqFunctions.Logger(DateTime.Now.ToString() + " Leaving Custom Action AgentPreReqs ActionResult.Success");
            return ActionResult.Success;
        }
    }
}
