/*
 * Holds two int flags, ca_enable and ca_file_exist, both left at 0.
 */
namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class SslCa
    {
        public int ca_enable;
        public int ca_file_exist;
    }
}
