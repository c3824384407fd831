/*
 * Stand-in for Windows Installer's managed custom-action API (the real DLL needs Windows' msi.dll).
 * Holds only what the custom actions use: a session whose properties are read and written by name,
 * the CustomActionData property, ActionResult and the CustomAction attribute.
 */
using System;
using System.Collections.Generic;

namespace Microsoft.Deployment.WindowsInstaller
{
    public enum ActionResult
    {
        Success,
        Failure
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CustomActionAttribute : Attribute
    {
    }

    public class CustomActionData
    {
        private readonly string data;

        public CustomActionData(string data)
        {
            this.data = data;
        }

        public override string ToString()
        {
            return data;
        }
    }

    public class Session
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        // Like Windows Installer, an unset property reads as an empty string.
        public string this[string property]
        {
            get { return properties.TryGetValue(property, out string value) ? value : ""; }
            set { properties[property] = value; }
        }

        public CustomActionData CustomActionData
        {
            get { return new CustomActionData(this["CustomActionData"]); }
        }
    }
}
