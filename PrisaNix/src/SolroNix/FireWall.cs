using NetFwTypeLib;
using System;
using System.Linq;

namespace SolroNix
{
    public class FireWall
    {
        public string messages = "";
        private string productName;
        private static INetFwProfile sm_fwProfile;
        private enum FirewallProfiles
        {
            Domain = 1,
            Private = 2,
            Public = 4,
        }
        public FireWall(string productName)
        {
            this.productName = productName;
        }
        public void AddRule(string ruleName, string localPorts, string remoteAddresses)
        {
            if (!ruleExists(ruleName, localPorts, remoteAddresses))
            {
                Type tNetFwRule = Type.GetTypeFromProgID("HNetCfg.FWRule");
                INetFwRule2 firewallRule = (INetFwRule2)Activator.CreateInstance(tNetFwRule);
                firewallRule.Enabled = true;
                firewallRule.Action = NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
                firewallRule.Protocol = (int)NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP;
                firewallRule.LocalPorts = localPorts;
                firewallRule.Name = ruleName;
                firewallRule.Grouping = productName;


                firewallRule.Profiles = (int)(FirewallProfiles.Domain | FirewallProfiles.Public | FirewallProfiles.Private);
                firewallRule.RemoteAddresses = remoteAddresses;
                Type tfwType = System.Type.GetTypeFromProgID("HNetCfg.FwPolicy2");
                INetFwPolicy2 firewallPolicy = (INetFwPolicy2)Activator.CreateInstance(tfwType);
                firewallPolicy.Rules.Add(firewallRule);
                messages = "Added/Changed FireWall Rule " + ruleName;
            }
            else
                messages = "FireWall Rule " + ruleName + " no change";

        }

        private string[] CleanRuleAddrs(string remoteAddresses)
        {
            System.Collections.Generic.List<string> newArray = new System.Collections.Generic.List<string>();

            foreach (string addr in remoteAddresses.Split(','))
            {
                if (addr.Contains("/"))
                {
                    newArray.Add(addr.Substring(0, addr.IndexOf("/")));
                }
                else
                    newArray.Add(addr);
            }
            return newArray.ToArray();
        }

        private bool ruleExists(string name, string localPorts, string remoteAddresses)
        {

            Type tfwType = System.Type.GetTypeFromProgID("HNetCfg.FwPolicy2");

            // Get the Firewall policy object.
            INetFwPolicy2 firewallPolicy = (INetFwPolicy2)Activator.CreateInstance(tfwType);

            // Get the Profile associated with this firewall policy.
            NET_FW_PROFILE_TYPE2_ enumType = firewallPolicy.CurrentProfileTypes;

            string[] addrs = remoteAddresses.Split(',');
            foreach (INetFwRule Rule in firewallPolicy.Rules)
            {
                if (Rule.Name.IndexOf(name) != -1)
                {
                    if (Rule.LocalPorts == localPorts)
                    {
                        if (addrs.OrderBy(e => e).SequenceEqual(CleanRuleAddrs(Rule.RemoteAddresses).OrderBy(e => e)))
                            return true;
                    }
                    firewallPolicy.Rules.Remove(name);
                    break;
                }

            }
            return false;
        }
    }

}
