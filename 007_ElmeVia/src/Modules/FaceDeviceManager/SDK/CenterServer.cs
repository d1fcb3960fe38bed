/*
 * Holds connection settings: hostname from resource fX, http_timeout 60, port 9989 and ssl_port
 * 443, while enable_ssl stays 0.
 */
using System;

namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class CenterServer
    {
        public int enable_ssl;
        public String hostname;
        public int http_timeout;
        public int port;
        public int ssl_port;
        public CenterServer()
        {
            this.hostname = Properties.Resources.fX;
            this.http_timeout = 60;
            this.port = 9989;
            this.ssl_port = 443;
        }
    }
}
