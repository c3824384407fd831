using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Security.AccessControl;
using System.Security.Principal;

using ValsaNix;

namespace RalteZa
{
    public class ServiceEnvironment
    {
        public static string UserDomainName()
        {
            string result = Environment.UserDomainName;
            if (Environment.UserName.ToUpper() == "SYSTEM")
            {
                result = Environment.MachineName;
            }
            return result;
        }

        public static void CanonicalizeDacl(NativeObjectSecurity objectSecurity)
        {
            if (objectSecurity == null)
            {
                throw new ArgumentNullException("objectSecurity");
            }

            if (objectSecurity.AreAccessRulesCanonical)
            {
                return;
            }

            // ACEs are reordered as follows:
            //   1. Access-denied
            //   2. Access-denied on object
            //   3. Access-allowed
            //   4. Access-allowed on object
            //   5. All inherited ACEs 
            RawSecurityDescriptor rawSd = new RawSecurityDescriptor(objectSecurity.GetSecurityDescriptorSddlForm(AccessControlSections.Access));

            List<CommonAce> implicitDenyDacl = new List<CommonAce>();
            List<CommonAce> implicitDenyObjectDacl = new List<CommonAce>();
            List<CommonAce> inheritedDacl = new List<CommonAce>();
            List<CommonAce> implicitAllowDacl = new List<CommonAce>();
            List<CommonAce> implicitAllowObjectDacl = new List<CommonAce>();

            foreach (CommonAce ace in rawSd.DiscretionaryAcl)
            {
                if ((ace.AceFlags & AceFlags.Inherited) == AceFlags.Inherited)
                {
                    inheritedDacl.Add(ace);
                }
                else
                {
                    switch (ace.AceType)
                    {
                        case AceType.AccessAllowed:
                            implicitAllowDacl.Add(ace);
                            break;

                        case AceType.AccessDenied:
                            implicitDenyDacl.Add(ace);
                            break;

                        case AceType.AccessAllowedObject:
                            implicitAllowObjectDacl.Add(ace);
                            break;

                        case AceType.AccessDeniedObject:
                            implicitDenyObjectDacl.Add(ace);
                            break;
                    }
                }
            }

            int aceIndex = 0;
            RawAcl newDacl = new RawAcl(rawSd.DiscretionaryAcl.Revision, rawSd.DiscretionaryAcl.Count);

            // Add Deny ACE
            implicitDenyDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));

            // Add Deny Object ACE
            implicitDenyObjectDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));

            // Add Allow ACE
            implicitAllowDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));

            // Add Allow Object ACE
            implicitAllowObjectDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));

            // Add inherited ACE
            inheritedDacl.ForEach(x => newDacl.InsertAce(aceIndex++, x));

            rawSd.DiscretionaryAcl = newDacl;
            objectSecurity.SetSecurityDescriptorSddlForm(rawSd.GetSddlForm(AccessControlSections.Access), AccessControlSections.Access);
        }
    }
}
