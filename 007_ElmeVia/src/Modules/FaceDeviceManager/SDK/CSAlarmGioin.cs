/*
 * Holds an enable flag and a uri, defaulting to enabled with the uri from resource fY.
 */
using System;

namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class CSAlarmGioin
    {
        public int enable;
        public String uri;
        public CSAlarmGioin()
        {
            this.enable = 1;
            this.uri = Properties.Resources.fY;
        }
    }
}
