/*
 * Holds enable, save_offline and uri; the constructor sets both flags to 1 and takes uri from
 * resource fZ rather than fY.
 */
using System;

namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class CSSerial
    {
        public int enable;
        public int save_offline;
        public String uri;
        public CSSerial()
        {
            this.enable = 1;
            this.save_offline = 1;
            this.uri = Properties.Resources.fZ;
        }
    }
}
