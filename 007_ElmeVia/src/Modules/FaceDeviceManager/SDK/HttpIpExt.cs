/*
 * Holds a list of strings, created empty so callers can add without a null check.
 */
using System;
using System.Collections.Generic;

namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class HttpIpExt
    {
        public List<String> IpExt;
        public HttpIpExt()
        {
            this.IpExt = new List<string>();
        }
    }
}
