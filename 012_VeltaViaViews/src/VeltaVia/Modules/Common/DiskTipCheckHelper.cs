using System;
using System.Collections.Generic;
using System.IO;
using GarviTro.Common;

namespace VeltaVia.Modules.Common
{
    /// <summary>
    /// 磁盘提示：数据库、操作系统和程序所在磁盘的剩余空间不足时给出提示
    /// </summary>
    public class DiskTipCheckHelper
    {
        /// <summary>剩余空间低于此值（字节）时提示</summary>
        private const long MinFreeSpace = 2L * 1024 * 1024 * 1024;

        public List<DiskTipModel> DiskTipModels { get; private set; }

        public DiskTipCheckHelper()
        {
            DiskTipModels = new List<DiskTipModel>();
            string serverHost = EfConstantHelper.GetServerHost();
            // 数据库在本机时才检查数据库所在磁盘
            if (serverHost == "localhost" || serverHost == "127.0.0.1")
            {
                CheckDisk(EfConstantHelper.GetDBPath(), DiskErrorType.DBDiskError, DiskType.ServiceDisk);
            }
            CheckDisk(Environment.SystemDirectory, DiskErrorType.SystemDiskError, DiskType.ClientDisk);
            CheckDisk(AppDomain.CurrentDomain.BaseDirectory, DiskErrorType.AppDiskError, DiskType.ClientDisk);
        }

        private void CheckDisk(string path, DiskErrorType errorType, DiskType diskType)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }
                string root = Path.GetPathRoot(Path.GetFullPath(path));
                DriveInfo drive = new DriveInfo(root);
                if (drive.IsReady && drive.AvailableFreeSpace < MinFreeSpace)
                {
                    DiskTipModels.Add(new DiskTipModel
                    {
                        EDiskErrorType = errorType,
                        EDiskType = diskType,
                        DiskName = drive.Name,
                        DiskRemark = path,
                        DiskTip = "剩余空间不足 " + (drive.AvailableFreeSpace / 1024 / 1024) + " MB"
                    });
                }
            }
            catch (Exception)
            {
                // 读不到的磁盘不提示
            }
        }
    }

    public class DiskTipModel
    {
        public DiskErrorType EDiskErrorType { get; set; }
        public DiskType EDiskType { get; set; }
        public string DiskName { get; set; }
        public string DiskRemark { get; set; }
        public string DiskTip { get; set; }
    }
}
