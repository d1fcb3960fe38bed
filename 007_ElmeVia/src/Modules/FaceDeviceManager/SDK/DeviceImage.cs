/*
 * Holds an image's name, data, width, height, position, time and enable flag, with defaults set in
 * the constructor.
 */
using System;

namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class DeviceImage
    {
        public int enable;
        public String img_data;
        public String img_name;
        public uint picw;
        public uint pich;
        public uint px;
        public uint py;
        public uint time;
        public DeviceImage()
        {
            this.enable = 1;
            this.img_data = "";
            this.img_name = "";
            this.picw = 200;
            this.pich = 200;
            this.time = 30;
            // Only py is set, and px stays 0, so a new instance starts at (0, 1200) with picw and
            // pich of 200.
            this.py = 1200;
        }
    }
}
