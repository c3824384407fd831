/*
 * Example that does Windows Installer's part for one custom action, and no more: it loads the
 * custom-action DLL, finds the [CustomAction] method by name, gives it a session holding the
 * NAME=VALUE arguments (CustomActionData=... sets what a deferred action reads), calls it and prints
 * the ActionResult and the session's ERRORMESSAGE.
 * With --ok-after SECONDS it also plays the user, pressing OK on any dialog still open by then.
 * Usage: MsiRunner.exe <custom-action DLL> <method> [NAME=VALUE ...] [--ok-after SECONDS]
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Deployment.WindowsInstaller;

namespace MsiRunner
{
    public class Program
    {
        public static int Main(string[] args)
        {
            Session session = new Session();
            for (int i = 2; i < args.Length; i++)
            {
                if (args[i] == "--ok-after")
                {
                    Timer timer = new Timer { Interval = int.Parse(args[++i]) * 1000 };
                    timer.Tick += (sender, e) =>
                    {
                        foreach (Form dialog in Application.OpenForms.Cast<Form>().ToArray())
                        {
                            Console.WriteLine("OK pressed on dialog: " + dialog.Text);
                            dialog.Close();
                        }
                    };
                    timer.Start();
                }
                else
                {
                    int eq = args[i].IndexOf('=');
                    session[args[i].Substring(0, eq)] = args[i].Substring(eq + 1);
                }
            }
            MethodInfo action = Assembly.LoadFrom(args[0]).GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .First(m => m.Name == args[1] && m.GetCustomAttribute<CustomActionAttribute>() != null);
            ActionResult result = (ActionResult)action.Invoke(null, new object[] { session });
            Console.WriteLine("ActionResult: " + result);
            Console.WriteLine("ERRORMESSAGE: " + session["ERRORMESSAGE"]);
            return result == ActionResult.Success ? 0 : 1;
        }
    }
}
