/*
 * Takes one blocking position reading from the Windows location service and stores it in static
 * Latitude and Longitude fields. When a reading fails, these fields keep their last successful
 * values, which start at 0. The text built here is only logged; callers use the boolean result and
 * the fields.
 */
using System;
using System.Device.Location;
using QuaviNex.Log;

namespace QuaviNex.Common
{
    public class LocationHelper
    {
        public static double Latitude = 0;
        public static double Longitude = 0;
        /// <summary>
        /// 获取地理位置信息
        /// </summary>
        /// <param name="timeout">位置获取超时时间</param>
        /// <returns></returns>
        public static bool GetLocationInfo(double timeout)
        {
            bool bFind = false;
            //定义watcher并启动
            GeoCoordinateWatcher watcher = new GeoCoordinateWatcher();
            // This waits up to timeout milliseconds, and true suppresses the permission prompt.
            // Its return value is ignored, and success is judged from Position below.
            watcher.TryStart(true, TimeSpan.FromMilliseconds(timeout));
            string retStr = "";
            if (!watcher.Position.Location.IsUnknown)
            {
                retStr = "东经:" + watcher.Position.Location.Longitude.ToString() + " " + "北纬:" + watcher.Position.Location.Latitude.ToString() + "\n";
                bFind = true;
                Latitude = watcher.Position.Location.Latitude;
                Longitude = watcher.Position.Location.Longitude;
            }
            else
            {
                retStr = "地理未知";
                bFind = false;
            }
            // The watcher is stopped and disposed on both branches, so each call starts a new one.
            watcher.Stop();
            watcher.Dispose();
            LogHelper.WriteInfoLog(typeof(LocationHelper), retStr);
            return bFind;
        }
    }
}
