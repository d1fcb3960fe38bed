using System;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace QuaviNex.Common
{
    /// <summary>
    /// Facts about this computer that go into the station's registration and the cloud reports:
    /// network address, MAC, names, hardware ids. A fact the system cannot give reads as "".
    /// </summary>
    public static class Computer
    {
        /// <summary>
        /// The IPv4 address of the first working non-loopback network interface.
        /// </summary>
        public static string IpAddress
        {
            get
            {
                NetworkInterface nic = FirstInterface();
                if (nic == null)
                {
                    return "";
                }
                UnicastIPAddressInformation address = nic.GetIPProperties().UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
                return address == null ? "" : address.Address.ToString();
            }
        }

        public static string LocalIPAddress
        {
            get { return IpAddress; }
        }

        /// <summary>
        /// The MAC address of the same interface as IpAddress, as 12 hex digits in pairs
        /// separated by ':' (for example 00:1A:2B:3C:4D:5E).
        /// </summary>
        public static string MacAddress
        {
            get
            {
                NetworkInterface nic = FirstInterface();
                if (nic == null)
                {
                    return "";
                }
                byte[] bytes = nic.GetPhysicalAddress().GetAddressBytes();
                return string.Join(":", bytes.Select(b => b.ToString("X2")).ToArray());
            }
        }

        public static string ComputerName
        {
            get { return Environment.MachineName; }
        }

        public static string LoginUserName
        {
            get { return Environment.UserName; }
        }

        public static string SystemType
        {
            get { return Environment.Is64BitOperatingSystem ? "x64" : "x86"; }
        }

        public static string TotalPhysicalMemory
        {
            get { return Query("Win32_ComputerSystem", "TotalPhysicalMemory"); }
        }

        public static string CpuID
        {
            get { return Query("Win32_Processor", "ProcessorId"); }
        }

        public static string DiskID
        {
            get { return Query("Win32_DiskDrive", "SerialNumber"); }
        }

        private static NetworkInterface FirstInterface()
        {
            try
            {
                return NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up
                    && n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && n.GetPhysicalAddress().GetAddressBytes().Length == 6);
            }
            catch (NetworkInformationException)
            {
                return null;
            }
        }

        private static string Query(string wmiClass, string property)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT " + property + " FROM " + wmiClass))
                {
                    foreach (ManagementObject item in searcher.Get())
                    {
                        object value = item[property];
                        if (value != null)
                        {
                            return value.ToString().Trim();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return "";
        }
    }
}
