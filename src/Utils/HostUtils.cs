/*
 * Captures, once at construction, the machine name plus the MAC and IPv4 address of the first
 * active adapter that reports a non-empty physical address. The getters only return these stored
 * values, which stay null when no adapter qualifies.
 */
using System;
using System.Net.NetworkInformation;

namespace JalnoLia.Utils
{
    class HostUtils
    {
        private String nombrePC;
        private String mac;
        private String ipStr;

        public HostUtils()
        {
            nombrePC = Environment.MachineName;
            NetworkInterface[] nicArr = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in nicArr)
            {
                if (adapter.OperationalStatus == OperationalStatus.Up)
                {
                    // Overwritten for every active adapter until one has a non-empty address, so
                    // mac can end up holding an empty string when none does.
                    mac = adapter.GetPhysicalAddress().ToString();
                    if(mac != null && !mac.Equals(""))
                    {
                        foreach (UnicastIPAddressInformation ip in adapter.GetIPProperties().UnicastAddresses)
                        {
                            //IPv4
                            if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                ipStr = ip.Address.ToString();
                                break;
                            }
                        }
                        // Inserts a dash after every two hex digits, at indexes 2, 5, 8, 11 and
                        // 14. For example, 001122334455 becomes 00-11-22-33-44-55.
                        for (int i = 1; i < 6; i++)
                            mac = mac.Insert((2 * i) + (i - 1), "-");
                        // Stops at the first such adapter even when it has no IPv4 address, which
                        // leaves ipStr null.
                        break;
                    }
                }
            }

        }

        public String getNombreHost()
        {
            return nombrePC;
        }

        public String getIPHost()
        {
            return ipStr;
        }

        public String getMACHost()
        {
            return mac;
        }
    }
}
