using Microsoft.Deployment.WindowsInstaller;
using System;
using System.Security;

namespace ZaldaNex
{
    class RemoteRequest
    {
        public int fstkey = 0;
        public int fstpkey = 0;
        public string requestor = "";
        public string requestorhostname;
        public string username = "";
        public string hostname = "";
        public string ipaddress = "";
        public int resetMins = 0;
        public string action = "";
        public string reason = "";
        public string domain = "";
        public SecureString securepassword = new System.Security.SecureString();
        public string fullname = "";
        public string usergroup = "";

        public RemoteRequest(string args)
        {
            string[] requestQuery = args.Split('|');
            // "FSTPKEY", "RANDOMNO1", "REQUESTOR", "HOMENAME","HOSTNAME","USERNAME","RESETMINS", "RANDOMNO2", "ACTION","REASON","DOMAIN","PASSWORD","FULLNAME","USERGROUP","RANDOMNO3"
            fstpkey = Int32.Parse(requestQuery[0]); 
            requestor = requestQuery[2];
            requestorhostname = requestQuery[3];
            hostname = requestQuery[4];
            username = requestQuery[5];
            resetMins = Int32.Parse(requestQuery[6]);
            action = requestQuery[8];
            reason = requestQuery[9];
            domain = requestQuery[10];
            securepassword = ObriLinDes3Strings.ConvertToSecureString(requestQuery[11]);
            fullname = requestQuery[12];
            usergroup = requestQuery[13];
        }

        public  RemoteRequest(int fstpkey, string requestor, string requestorhostname, string username, string hostname, int resetMins, string action,string reason)
        {
            this.fstpkey = fstpkey;
            this.requestor = requestor;
            this.requestorhostname = requestorhostname;
            this.username = username;
            this.hostname = hostname;
            this.resetMins = resetMins;
            this.action = action;
            this.reason = reason;
        }

        public string TokenString()
        {
            string password = "";
            if (securepassword.Length > 0)
                password = ObriLinDes3Strings.ConvertToUnsecureString(securepassword);

            Random random = new Random(DateTime.Now.Millisecond);

            return fstpkey.ToString()+"|" + random.Next(10000) + 
                "|" + requestor + 
                "|" + requestorhostname + 
                "|" + hostname + 
                "|" + username + 
                "|" + resetMins + 
                "|" + random.Next(10000) + 
                "|" + action +
                "|" + reason +
                "|" + domain +
                "|" + password +
                "|" + fullname +
                "|" + usergroup +
                "|" + random.Next(10000);
        }
    }

}
