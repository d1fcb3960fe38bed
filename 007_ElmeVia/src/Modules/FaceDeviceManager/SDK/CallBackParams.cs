/*
 * Wraps a CallBackBody with version and cmd strings from resources J and fV; the body is created
 * at once, with all its nested defaults.
 */
using System;

namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class CallBackParams
    {
        public String version;
        public String cmd;
        public CallBackBody body;
        public CallBackParams()
        {
            this.version = Properties.Resources.J;
            this.cmd = Properties.Resources.fV;
            this.body = new CallBackBody();
        }
    }
}
