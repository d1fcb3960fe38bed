using System;

namespace QuaviNex.Common
{
    /// <summary>
    /// This station's identity as the program keys its data by it (site number by MAC address,
    /// station IP).
    /// </summary>
    public static class GetSystemInfo
    {
        public static string GetMacAddress()
        {
            return Computer.MacAddress;
        }

        public static string GetIPAddress()
        {
            return Computer.IpAddress;
        }

        /// <summary>
        /// True when the program runs on Windows XP / Server 2003 (NT 5.1 or 5.2).
        /// </summary>
        public static bool getCurrentXPSystem()
        {
            OperatingSystem os = Environment.OSVersion;
            return os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && os.Version.Minor >= 1;
        }
    }
}
