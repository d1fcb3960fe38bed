/*
 * Holds image data as a string, starting empty, and a using_usrimg flag left at 0.
 */
using System;

namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class DeviceBGImage
    {
        public String img_data;
        public int using_usrimg;
        public DeviceBGImage()
        {
            this.img_data = "";
        }
    }
}
