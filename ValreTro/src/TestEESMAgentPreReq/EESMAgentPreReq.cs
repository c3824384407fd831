/*
 * Checks that the primary server address is a non-empty IP literal and answers a TCP probe on the
 * port within half a second, then posts an encrypted command to the server's messenger path. Every
 * failure returns false with its reason in retString; a post error still returns true unless its
 * inner message is the specific exit code.
 */
using ZaldaNex;
using MideVio;
using RalnoVia;
using Microsoft.Win32;
using System;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Security.Principal;

namespace TestEESMAgentPreReq {
    class EESMAgentPreReq {
        public static bool Validate(string server1, int port, ref String retString ) {
            try {
                string fsServer = "http://" + server1 + ":" + port;
                string UrlPath = "/AgentMessenger/";
                string Command = "PreReqSSH";
                string Param = "PreReqKeyExists";

                if (server1.Length == 0) {
                    throw new Exception("Primary Server ip address is blank");
                }

                IPAddress ipaddr;
                if (!IPAddress.TryParse(server1, out ipaddr)) {
                    throw new Exception("'" + server1 + "' is invalid IP Address");
                }
                if (SocketTester.SocketTest(server1, port, 500)) { // Fast 0.5 sec TimeOut
                    try {
                        // The body is the text PreReqSSH|PreReqKeyExists, encrypted before
                        // sending.
                        var c = new StringContent(ObriLinDes3Strings.Encrypt(string.Join("|", new string[] { Command, Param })));
                        HTTPHelper.UrlPost(fsServer, UrlPath, c);
                    }                    
                    catch (Exception postError) {
                        // Only this exact inner message is read as a missing key; any other post
                        // error falls through to true.
                        if (postError.InnerException != null && postError.InnerException.Message == "Exit code MethodNotAllowed") {
                            retString = "No SSH Key installed on Primary Server.\n\nPlease create SSH Key.\n\nSee Agent install guide for details.";
                            return false;
                        }                        
                    }
                } else {
                    throw new Exception(string.Format("No response from {0} on port {1}.\n\nPlease add Primary Server Firewall exception.\n\nSee Agent install guide for details.", server1, port));
                }
            }
            catch (Exception ex) {
                // Blank, unparsable or unreachable addresses all arrive here, their message
                // becoming the result text.
                retString = ex.Message;
                return false;
            }
            return true;
        }
    }
}
