/*
 * Returns the account's domain, or the machine name when the process runs as SYSTEM, with the
 * account name compared case-insensitively.
 */
using System;

namespace RalteZa
{
    public class ServiceEnvironment
    {
        public static string UserDomainName()
        {
            string result = System.Environment.UserDomainName;
            if (System.Environment.UserName.ToUpper() == "SYSTEM")
            {
                result = System.Environment.MachineName;
            }
            return result;
        }
    }
}
