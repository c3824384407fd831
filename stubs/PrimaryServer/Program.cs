/*
 * Stand-in for the primary server that the agent talks to, for runs and tests on this machine.
 * It listens on 127.0.0.1 and answers POST /AgentMessenger/ and /ChromeDriverCheck/, whose body is
 * "action|parameter[|id]" encrypted with the protocol's ObriLinDes3Strings:
 *   PreReqSSH      405 MethodNotAllowed unless started with --ssh-key, else 200
 *   AgentUninstall 200 with an AgentMessageResult whose Agent_UninstallEnabled is --uninstall-enabled
 * Usage: PrimaryServer.exe [--port N] [--ssh-key] [--uninstall-enabled]
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using PrisaNix;
using ZaldaNex;

namespace PrimaryServer
{
    public class Program
    {
        public static void Main(string[] args)
        {
            int port = 8080;
            int i = Array.IndexOf(args, "--port");
            if (i >= 0 && i + 1 < args.Length)
            {
                port = int.Parse(args[i + 1]);
            }
            Start(port, Array.IndexOf(args, "--ssh-key") >= 0, Array.IndexOf(args, "--uninstall-enabled") >= 0);
            Console.WriteLine("Primary server stand-in listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(int port, bool sshKey, bool uninstallEnabled)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (HttpListenerException)
                    {
                        return;
                    }
                    Answer(context, sshKey, uninstallEnabled);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context, bool sshKey, bool uninstallEnabled)
        {
            HttpListenerResponse response = context.Response;
            string body = "";
            string path = context.Request.Url.AbsolutePath;
            string action = "";
            if (context.Request.HttpMethod == "POST" && (path == "/AgentMessenger/" || path == "/ChromeDriverCheck/"))
            {
                using (StreamReader reader = new StreamReader(context.Request.InputStream))
                {
                    try
                    {
                        action = ObriLinDes3Strings.Decrypt(reader.ReadToEnd()).Split('|')[0];
                    }
                    catch (Exception)
                    {
                        action = "";
                    }
                }
            }
            Console.WriteLine("POST " + path + " " + action);
            if (action == "PreReqSSH")
            {
                response.StatusCode = sshKey ? 200 : 405;
            }
            else if (action == "AgentUninstall")
            {
                body = JsonConvert.SerializeObject(new AgentMessageResult { Agent_UninstallEnabled = uninstallEnabled });
            }
            else
            {
                response.StatusCode = 400;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
