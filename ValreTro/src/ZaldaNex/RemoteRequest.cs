/*
 * Carries one remote account request and converts it to and from a pipe-delimited token of fifteen
 * fields. TokenString writes the fields in a fixed order with random numbers at positions 1, 7 and
 * 14. The string constructor reads the same positions and skips those three, so the two methods
 * must change together.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace ZaldaNex
{
    class RemoteRequest
    {
        public int fstkey;
        public int fstpkey;
        public string requestor = "";
        public string requestorhostname;
        public string username = "";
        public string hostname = "";
        public string ipaddress = "";
        public int resetMins;
        public string action = "";
        public string reason = "";
        public string domain = "";
        public SecureString securepassword = new SecureString();
        public string fullname = "";
        public string usergroup = "";


        /// <summary>
        /// Expects at least 14 fields, with fields 0 and 6 numeric; fewer fields or non-numbers
        /// make it throw. A '|' inside any value would shift every later field.
        /// </summary>
        public RemoteRequest(String args)
        {
            string[] argsa = args.Split('|');
            fstpkey = int.Parse(argsa[0]);
            requestor = argsa[2];
            requestorhostname = argsa[3];
            hostname = argsa[4];
            username = argsa[5];
            resetMins = int.Parse(argsa[6]);
            action = argsa[8];
            reason = argsa[9];
            domain = argsa[10];
            securepassword = ObriLinDes3Strings.ConvertToSecureString(argsa[11]);
            fullname = argsa[12];
            usergroup = argsa[13];
        }

        /// <summary>
        /// Leaves domain, password, full name and user group at their empty defaults.
        /// </summary>
        public RemoteRequest(int fstpkey, string requestor, string requestorhostname, string username, string hostname, int resetMins, string action, string reason)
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
            // An empty secure password becomes an empty field without any conversion.
            if (securepassword.Length > 0)
            {
                password = ObriLinDes3Strings.ConvertToUnsecureString(securepassword);
            }

            using (RandomNumberGenerator rand = new RNGCryptoServiceProvider())
            {
                return fstpkey.ToString() + "|" + NextRandom(rand, 10000).ToString() + "|" + requestor + "|" + requestorhostname + "|" + hostname + "|" + username + "|" + resetMins.ToString() + "|" + NextRandom(rand, 10000).ToString() + "|" + action + "|" + reason + "|" + domain + "|" + password + "|" + fullname + "|" + usergroup + "|" + NextRandom(rand, 10000).ToString();
            }
        }

        private static int NextRandom(RandomNumberGenerator rand, int maxValue)
        {
            byte[] bytes = new byte[4];
            rand.GetBytes(bytes);
            // Maps four random bytes to 0..maxValue-1; for example, a value of 123456789 % 10000
            // gives 6789.
            return (int)(BitConverter.ToUInt32(bytes, 0) % (uint)maxValue);
        }
    }
}
