/*
 * Holds enable, uri and four int settings; only enable (set to 1) and uri (resource fY) get
 * constructor defaults, while the other four stay 0.
 */
using System;

namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class CSAlarmPlate
    {
        public int big_img;
        public int enable;
        public int plate_rlt_level;
        public int retransmission;
        public int small_img;
        public String uri;
        public CSAlarmPlate()
        {
            this.enable = 1;
            this.uri = Properties.Resources.fY;
        }
    }
}
