/*
 * Holds an enable flag and a uri; enable stays 0, and uri comes from resource fY.
 */
using System;

namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class CSDevGeg
    {
        public int enable;
        public String uri;
        public CSDevGeg()
        {
            this.uri = Properties.Resources.fY;
        }
    }
}
