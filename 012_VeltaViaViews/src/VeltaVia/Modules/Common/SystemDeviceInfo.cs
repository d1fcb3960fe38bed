using System.Collections.Generic;
using System.IO;
using QuaviNex.Common;

namespace VeltaVia.Modules.Common
{
    /// <summary>
    /// 本机设备信息：磁盘的名称、总大小和剩余空间
    /// </summary>
    public class SystemDeviceInfo
    {
        public List<HardDiskInfo> GetLogicalDrives()
        {
            List<HardDiskInfo> list = new List<HardDiskInfo>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (!drive.IsReady || drive.DriveType != DriveType.Fixed)
                {
                    continue;
                }
                list.Add(new HardDiskInfo
                {
                    HardDiskName = drive.Name.TrimEnd('\\', '/'),
                    HardDiskTotalSpace = drive.TotalSize,
                    HardDiskFreeSpace = drive.TotalFreeSpace
                });
            }
            return list;
        }
    }
}
