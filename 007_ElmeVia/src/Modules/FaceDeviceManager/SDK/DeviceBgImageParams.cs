/*
 * Carries version, cmd and module strings from resources J, eQ and fQ; body is not created here
 * and stays null until assigned.
 */
using System;

namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
   public  class DeviceBgImageParams
    {
        public String version;
        public String cmd;
        public String module;
        public DeviceBGImage body;
        public DeviceBgImageParams()
        {
            this.version = Properties.Resources.J;
            this.cmd = Properties.Resources.eQ;
            this.module = Properties.Resources.fQ;
        }
    }
}
