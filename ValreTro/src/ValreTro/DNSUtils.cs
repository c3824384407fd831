/*
 * Collects the IPv4 identities a machine can be known by. It optionally starts with the given name
 * in upper case, adds the IPv4 addresses of the local Ethernet and wireless adapters, then the
 * IPv4 addresses DNS returns for the name. When the input is an IP literal, it also adds the short
 * host name DNS gives back for it. Each stage catches its own errors, so one failing stage still
 * returns what the others found, and the list may be empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Net.Http;

namespace ValreTro
{
    class DNSUtils
    {
        /// <summary>
        /// Adapter addresses are added without a duplicate check; DNS addresses and the short name
        /// are added only when not already present.
        /// </summary>
        static internal List<string> GetAllHostIPAddresses( string hostname, bool includeHostname = false)
        {
            List<string> hostIPAddresses = new List<string>();

            // Add hostname if includeHostname is set
            if (includeHostname)
            {
                hostIPAddresses.Add(hostname.ToUpper());
            }

            try
            {
                // First take all of the device's network adapters IPv4 addresses (AddressFamily.InterNetwork)

                // Get all network interfaces
                NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

                // Check in all network interfaces
                foreach (NetworkInterface ni in networkInterfaces)
                {
                    // lookup Wireless80211 / Ethernet
                    if (ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211
                        || ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    {
                        // Get Address propeties
                        foreach (UnicastIPAddressInformation unicastIPAddressInformation in ni.GetIPProperties().UnicastAddresses)
                        {
                            if (unicastIPAddressInformation.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                hostIPAddresses.Add(unicastIPAddressInformation.Address.ToString());
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            IPHostEntry host;

            try
            {
                // Lookup hostname
                host = Dns.GetHostEntry(hostname);
                foreach (IPAddress ip in host.AddressList)

                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        if (!hostIPAddresses.Contains(ip.ToString()))
                        {
                            hostIPAddresses.Add(ip.ToString());
                        }
                    }
                }

                // Add in Hostname of address
                string ipaddr = "";
                if (IPAddress.TryParse(hostname, out IPAddress reqip))
                {
                    ipaddr = host.HostName.ToUpper();
                    if (ipaddr.Contains("."))
                    {
                        ipaddr = ipaddr.Substring(0, ipaddr.IndexOf("."));
                    }
                }
                // An empty ipaddr means the input was a name or DNS returned no host name, so
                // nothing is added.
                if (ipaddr.Length > 0 && !hostIPAddresses.Contains(ipaddr))
                {
                    hostIPAddresses.Add(ipaddr);
                }
            }
            catch
            {
            }

            return hostIPAddresses;
        }
    }
}
