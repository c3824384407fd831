/*
 * Resolves a host name to one IPv4 address string under time limits, returning IP literals
 * unchanged and an empty string on failure. DNSLookup reduces the name to its short form and, when
 * a domain suffix was given to the constructor, builds the full name from it. _DNSLookup tries the
 * full name with a 400 ms wait and falls back to the short name with a 1000 ms wait. Each attempt
 * runs Dns.GetHostEntry on a pool task, so the caller can stop waiting even when the resolver
 * itself does not time out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;


namespace ValreTro
{
    class ObriLinDNSClient
    {
        /// <summary>
        /// Domain suffix appended to short names; when empty, only the short name is tried.
        /// </summary>
        private string _FQDN = "";
        private bool starting = true;
        public ObriLinDNSClient(string FQDN)
        {
            _FQDN = FQDN;
        }

        // Perform lookup on Device FQDN -> DNS Name lookup does not timeout within 1 TimeSpan!!!
        public string DNSLookup(string hostIn)
        {
            try
            {


                string host = hostIn.Trim();
                string hostFQDN = host;

                // Return if host is an IP
                if (IPAddress.TryParse(host, out IPAddress result))
                {
                    return host;
                }

                // Strip off domain if included
                if (host.Contains("."))
                {
                    // Any domain in the input is dropped. For example, "pc01.other.net" becomes
                    // "pc01", and with suffix "corp.local" the full name is "pc01.corp.local".
                    hostFQDN = host = host.Substring(0, host.IndexOf("."));
                }

                // Add FQDN to host if not there
                if (_FQDN.Length != 0)
                {
                    hostFQDN = hostFQDN + "." + _FQDN;
                }


                return _DNSLookup(hostFQDN, host);
            }

            catch
            {
                // Any exception, such as a null hostIn, yields an empty string instead of
                // propagating.
                return "";
            }
        }

        public String _DNSLookup(string hostFQDN, string host)
        {
            string ODNSPrimeResult = "";
            int timeOut = 400;

            if (starting)
            {
                timeOut = 400;
                starting = false;
            }

            // The full and short names are equal only when no suffix is configured, and then the
            // first attempt is skipped.
            if (hostFQDN != host)
            {
                var _ODNSPrimeDNSLookup = Task.Run<string>(() => _ODNSLocalLookup(hostFQDN));

                // A timed-out task is abandoned, not cancelled: it keeps running in the background
                // and its result is ignored.
                if (_ODNSPrimeDNSLookup.Wait(TimeSpan.FromMilliseconds(timeOut)))
                {
                    ODNSPrimeResult = _ODNSPrimeDNSLookup.Result;
                }
                else
                {
                    ODNSPrimeResult = "";
                }
            }

            // Attempt lookup with Host if FQDN failed or FQDN not supplied
            if (ODNSPrimeResult == "")
            {
                var _ODNSPrimeDNSLookup = Task.Run<string>(() => _ODNSLocalLookup(host));

                if (_ODNSPrimeDNSLookup.Wait(TimeSpan.FromMilliseconds(1000)))
                {
                    ODNSPrimeResult = _ODNSPrimeDNSLookup.Result;
                }
                else
                {
                    ODNSPrimeResult = "";
                }
            }

            return ODNSPrimeResult;
        }

        private string _ODNSLocalLookup(string hostname)
        {
            try
            {
                IPHostEntry ipprimehost = Dns.GetHostEntry(hostname);

                foreach (IPAddress ip in ipprimehost.AddressList)
                {
                    // Returns the first IPv4 address other than the single excluded literal and
                    // skips IPv6 entries; an empty string means no match or a lookup error.
                    if (ip.AddressFamily == AddressFamily.InterNetwork && ip.ToString() != "192.168.56.1")
                    {
                        return ip.ToString();
                    }
                }
            }
            catch
            {
            }
            return "";
        }


        private void InitialiseLookupDNSClient()
        {
            List<IPAddress> cliIPAddrs = new List<IPAddress>();

            foreach (var netInterfaceItem in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (netInterfaceItem.OperationalStatus != OperationalStatus.Down)
                {
                    IPAddressCollection dnsAddrs = netInterfaceItem.GetIPProperties().DnsAddresses;
                    if (dnsAddrs.Count > 0)
                    {
                        foreach (IPAddress dnsAddrItem in dnsAddrs)
                        {
                            if (dnsAddrItem.AddressFamily == AddressFamily.InterNetwork)
                            {
                                cliIPAddrs.Add(dnsAddrItem);
                            }
                        }
                    }
                }
            }
        }
    }
}
