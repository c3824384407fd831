using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Diagnostics;

namespace RalnoVia
{
    class SocketTester
    {
        public static int EESMWINDOWSAGENTPORT;
        // The address GetHostIPAddress routes towards to find this machine's outgoing address; a run
        // that must not reach outside sets it to this machine (127.0.0.1).
        public static string ROUTEPROBEADDRESS = "203.0.113.66";

        public static List<string> AllServerAddresses(string machinename, bool onlyIPV4)
        {
            List<string> addresses = new List<string>();
            IPHostEntry heserver = Dns.GetHostEntry(machinename);
            foreach (IPAddress curAdd in heserver.AddressList)
            {
                if (curAdd.AddressFamily == AddressFamily.InterNetwork)
                {
                    if (onlyIPV4)
                    {
                        if (!curAdd.IsIPv6SiteLocal)
                        {
                            addresses.Add(curAdd.ToString());
                        }
                    }
                    else
                    {
                        addresses.Add(curAdd.ToString());
                    }
                }
            }
            return addresses;
        }

        public static bool SocketTest(string hostname, int port, int timeout)
        {
            IPAddress ipaddress;
            if (!IPAddress.TryParse(hostname, out ipaddress))
            {
                // not an IP Address, try to resolve dns
                try
                {
                    if (hostname == "")
                    {
                        return false;
                    }
                    IPHostEntry heserver = null;
                    try
                    {
                        heserver = Dns.GetHostEntry(hostname);
                    }
                    catch
                    {
                        // cant find it so no good
                        return false;
                    }
                    // Ok find the first IPV4
                    foreach (IPAddress curAdd in heserver.AddressList)
                    {
                        if (curAdd.AddressFamily == AddressFamily.InterNetwork)
                        {
                            hostname = curAdd.ToString();
                            break;
                        }
                    }
                    if (!IPAddress.TryParse(hostname, out ipaddress))
                    {
                        throw new Exception("No DNS, no IP Address");
                    }
                }
                catch
                {
                    if (timeout == 401)
                    {
                        return false;
                    }
                    return true;
                }
            }
            if (IPAddress.TryParse(hostname, out ipaddress))
            {
                try
                {
                    using (var client = new TcpClient(ipaddress.AddressFamily))
                    {
                        var result = client.BeginConnect(hostname, port, null, null);
                        bool success = result.AsyncWaitHandle.WaitOne(TimeSpan.FromMilliseconds(timeout));
                        if (success)
                        {
                            client.EndConnect(result);
                            return success;
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        public static string GetHostIPAddress(string hostname)
        {
            string myIP = "";
            // return the IP address of the remote host.
            IPAddress retIPAddr;
            if (IPAddress.TryParse(hostname, out retIPAddr))
            {
                return hostname;
            }
            if (hostname.ToUpper().Equals(Environment.MachineName.ToUpper()) && RalteZa.ServiceEnvironment.UserDomainName() != "HUB")
            {
                try
                {
                    using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, 0))
                    {
                        socket.Connect(ROUTEPROBEADDRESS, 8888);

                        myIP = (socket.LocalEndPoint as IPEndPoint).Address.ToString();
                    }
                }
                catch
                {
                    NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();

                    foreach (NetworkInterface adapter in adapters)
                    {
                        if (myIP.Length > 0 && myIP != "127.0.0.1")
                        {
                            break;
                        }
                        if (adapter.OperationalStatus == OperationalStatus.Up)
                        {
                            IPInterfaceProperties properties = adapter.GetIPProperties();

                            if (properties.GatewayAddresses.FirstOrDefault() != null)
                            {
                                foreach (UnicastIPAddressInformation ip in properties.UnicastAddresses)
                                {
                                    if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                                    {
                                        myIP = ip.Address.ToString();
                                        if (!myIP.EndsWith(".56.1"))
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (myIP.Length > 0 && myIP != "127.0.0.1")
            {
                return myIP;
            }
            try
            {
                IPHostEntry heserver = Dns.GetHostEntry(hostname);
                foreach (IPAddress curAdd in heserver.AddressList)
                {
                    if (curAdd.AddressFamily == AddressFamily.InterNetwork && curAdd.ToString() != "192.168.56.1")
                    {
                        return curAdd.ToString();
                    }
                }
            }
            catch
            { }
            if (myIP.Length > 0 && myIP != "127.0.0.1")
            {
                return myIP;
            }
            return "";
        }

        public static IPAddress GetSocketIPv6Address(string ipaddress)
        {
            return IPAddress.Parse(ipaddress.Replace(".ipv6-literal.net", "").Replace('-', ':'));
        }

        public static int GetPostgresPort(string postGresConnectionString)
        {
            int port = 0;
            string[] words = postGresConnectionString.Split(';');
            foreach (string word in words)
            {
                if (word.ToLower().StartsWith("port="))
                {
                    port = Convert.ToInt32(word.Substring(5));
                    break;
                }
            }
            if (port == 0)
            {
                throw new Exception("Portgres connection string contains no port setting " + postGresConnectionString);
            }
            return port;
        }

        public static string GetAssemblyVersion(string assembly)
        {
            string commonver = "0.0.0.0";
            if (File.Exists(assembly))
            {
                FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(assembly);
                if (myFileVersionInfo.FileVersion != null)
                {
                    commonver = myFileVersionInfo.FileVersion;
                }
            }
            return commonver;
        }

        public static string GetLiteralIPv6String(string ipaddress)
        {
            // we want a version of the string that does not contain colons
            IPAddress ipv6bytes;
            if (IPAddress.TryParse(ipaddress, out ipv6bytes))
            {
                if (ipv6bytes.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    // also add .ipv6-literal.net
                    return ipaddress.Replace(':', '-') + ".ipv6-literal.net";
                }
            }
            return ipaddress;
        }
    }
}
