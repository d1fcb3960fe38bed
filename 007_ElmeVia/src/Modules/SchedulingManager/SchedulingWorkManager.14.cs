using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Printing;
using System.IO.Ports;
using GarviTro;
using System.Windows;

namespace ElmeVia.Modules.SchedulingManager
{
    /// <summary>
    /// 排班工作管理
    /// </summary>
    public partial class SchedulingWorkManager
    {
    }

    /// <summary>
    /// Each field starts with its initializer, so ItemData and empData are never null on a new
    /// instance, Status is 0 (resting), and startTime is the time of day when the object was
    /// created, not when service begins.
    /// </summary>
    public class WordStaffInfo
    {
        /// <summary>
        /// 项目数据
        /// </summary>
        public base_new_server_work ItemData = new base_new_server_work();

        /// <summary>
        /// 服务状态 0-休息中 1-空闲中 2-服务中 3-背钟中 4-钟钟中
        /// </summary>
        public int Status = 0;

        /// <summary>
        /// 选中标识
        /// </summary>
        public int WorkFlag = 0;

        /// <summary>
        /// 员工数据
        /// </summary>
        public emp_staff_info empData = new emp_staff_info();

        /// <summary>
        /// 钟上提成金额
        /// </summary>
        public decimal OnClockAmount = 0;

        /// <summary>
        /// 排序
        /// </summary>
        public int sort = 0;

        /// <summary>
        /// 开始时间（精确到时分秒）
        /// </summary>
        public TimeSpan startTime = DateTime.Now.TimeOfDay;
    }
}
