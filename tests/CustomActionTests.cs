using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Both custom actions, called as Windows Installer calls them, against the primary-server stand-in.
    public class CustomActionTests : IDisposable
    {
        const int KeyPort = 18481, NoKeyPort = 18482, ClosedPort = 18483;
        static readonly string Desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        readonly HttpListener withKey = PrimaryServer.Program.Start(KeyPort, true, true);
        readonly HttpListener withoutKey = PrimaryServer.Program.Start(NoKeyPort, false, false);

        public CustomActionTests()
        {
            Directory.CreateDirectory(Desktop);
            foreach (string log in Directory.GetFiles(Desktop, "*.log"))
            {
                File.Delete(log);
            }
        }

        public void Dispose()
        {
            withKey.Close();
            withoutKey.Close();
        }

        static Session PreReqSession(string server, string streamPort)
        {
            Session session = new Session();
            session["SERVER1"] = server;
            session["TCPADMINPORT"] = "9000";
            session["TCPSTREAMPORT"] = streamPort;
            session["ProductName"] = "EESMAgent";
            session["ProductVersion"] = "1.0";
            return session;
        }

        // Plays the user: presses OK on the error dialog that a failing check shows.
        static ActionResult PressingOk(Func<ActionResult> action)
        {
            using (Timer timer = new Timer { Interval = 300 })
            {
                timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Close());
                timer.Start();
                return action();
            }
        }

        [Fact]
        public void PreInstallCheckSucceedsWhenServerHasSshKey()
        {
            Session session = PreReqSession("127.0.0.1", KeyPort.ToString());
            Assert.Equal(ActionResult.Success, ActionAgentPreReqs.CustomActions.CustomActionAgentPreReqs(session));
            Assert.False(File.Exists(Path.Combine(Desktop, "ForestSafeInstall.log")));
        }

        [Theory]
        [InlineData("", "18481", "Primary Server IP Address is not set")]
        [InlineData("127.0.0.1", "abc", "Http Stream Port is not numeric")]
        [InlineData("primary.example", "18481", "'primary.example' is invalid IP Address")]
        [InlineData("127.0.0.1", "18483", "No response from 127.0.0.1 on port 18483.")]
        [InlineData("127.0.0.1", "18482", "No SSH Key installed on Primary Server.")]
        public void PreInstallCheckFailsAndLogsReason(string server, string streamPort, string reason)
        {
            Session session = PreReqSession(server, streamPort);
            Assert.Equal(ActionResult.Failure, PressingOk(() => ActionAgentPreReqs.CustomActions.CustomActionAgentPreReqs(session)));
            Assert.Contains(" Error " + reason, File.ReadAllText(Path.Combine(Desktop, "ForestSafeInstall.log")));
        }

        static ActionResult Uninstall(string product, out string errorMessage)
        {
            Session session = new Session();
            session["CustomActionData"] = product;
            ActionResult result = ActionUninstallAgentCheck.CustomActions.ActionUninstallAgentCheck(session);
            errorMessage = session["ERRORMESSAGE"];
            return result;
        }

        static void AgentSettings(int port)
        {
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                .CreateSubKey(@"SOFTWARE\WOW6432Node\Fenlevo Limited\EESMAgent"))
            {
                key.SetValue("SERVER1", "127.0.0.1");
                key.SetValue("TCPSTREAMPORT", port.ToString());
            }
        }

        [Fact]
        public void UninstallCheckSucceedsWhenServerEnablesUninstall()
        {
            AgentSettings(KeyPort);
            Assert.Equal(ActionResult.Success, Uninstall("EESMAgent", out string error));
            Assert.Contains("Agent Uninstall is enabled.", File.ReadAllText(Path.Combine(Desktop, "EESMAgentUnInstaller.log")));
        }

        [Fact]
        public void UninstallCheckFailsWhenServerDisablesUninstall()
        {
            AgentSettings(NoKeyPort);
            Assert.Equal(ActionResult.Failure, Uninstall("EESMAgent", out string error));
            Assert.Equal("EESMAgent Uninstall is disabled.", error);
            Assert.Contains(error, File.ReadAllText(Path.Combine(Desktop, "EESMAgentUnInstaller.log")));
        }

        [Fact]
        public void UninstallCheckFailsWithPostErrorWhenNoServerAnswers()
        {
            AgentSettings(ClosedPort);
            Assert.Equal(ActionResult.Failure, Uninstall("EESMAgent", out string error));
            Assert.StartsWith("URLPost http://127.0.0.1:18483/AgentMessenger/ failed: ", error);
        }

        [Fact]
        public void WebLogonUninstallCheckSucceedsWhateverTheAnswer()
        {
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                .CreateSubKey(@"SOFTWARE\WOW6432Node\Fenlevo Limited\EESM Web Logon Client"))
            {
                key.SetValue("SERVER1", "127.0.0.1");
                key.SetValue("ServerPort", NoKeyPort);
                key.SetValue("CLIENTIPADDRESS", "127.0.0.1");
            }
            Assert.Equal(ActionResult.Success, Uninstall("EESM Web Logon", out string error));
            Assert.Equal("", error);
        }
    }
}
