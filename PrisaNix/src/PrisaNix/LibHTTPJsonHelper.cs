using System;
using System.Collections.Generic;

namespace PrisaNix
{
    public class AgentOSDetails
    {
        public string guid { get; set; }
        public string sid { get; set; }
        public string hostname { get; set; }
        public string os { get; set; }
        public DateTime installdate { get; set; }
        public string eesmproduct { get; set; }
        public string eesmproductversion { get; set; }
        public List<AgentMacAddress> macaddresses { get; set; } = new List<AgentMacAddress>();
    }

    public class AgentMacAddress
    {
        public string ipaddress { get; set; }
        public string macaddress { get; set; }

        public AgentMacAddress(string ipaddress, string macaddress)
        {
            this.ipaddress = ipaddress;
            this.macaddress = macaddress;
        }
    }

    public class AgentMessageResult
    {
        public string Agent_UserName { get; set; }
        public string Agent_PublicKey { get; set; }
        public int OCR_RestrictedHoursEnabled { get; set; }
        public string OCR_RestrictedHours { get; set; }
        public string OCR_GuacamoleServers { get; set; }
        public bool Agent_UninstallEnabled { get; set; }
        public string Agent_ReverseShellStatus { get; set; }
        public string Agent_ElevationHeartBeat { get; set; }
        public bool isUninstall { get; set; }
        public string base64Driver { get; set; }
    }

    public class RealTimeOCRSTartArgs
    {
        public string filehead { get; set; }
        public int ocrSampleRate { get; set; }
        public string searchtemplateJson { get; set; }
        public int RestrictedHoursEnabled { get; set; }
        public string RestrictedHours { get; set; }
    }
}
