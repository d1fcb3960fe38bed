using System;
using System.Collections.Generic;
using GarviTro.BLL.EmployeeManagement;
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
        #region 技师排钟相关参数

        public static int m_i_row_clock_type = 0; // 排钟类型 0 :系统默认 1：自定义列

        // 排钟列数设定
        public static int m_i_row_clock_mode = 4;

        /// <summary>
        /// 钟牌数字达到并列情况可否插牌（1-可插牌，0-不可插牌）
        /// </summary>
        private static int m_i_insert_card_allow;
        /// <summary>
        /// 插钟号后，点钟的钟号取这个牌后面未上钟的技师钟号
        /// </summary>
        public static int m_i_staff_autosort_staff_state;
        // 小项为0不能点钟
        private static int m_i_small_items_no_click;
        // 技师回钟规则
        private static int m_i_clock_way;
        // 点钟是否轮转类型
        private static int m_i_select_clock_return_rules;
        // 轮钟回钟类型
        private static int m_i_wheel_clock_return_rules;
        // 加钟回钟类型
        private static int m_i_jia_clock_return_rules;
        // 钟数回钟类型
        private static int m_i_oclock_return_rules;
        // 点钟回钟类型
        private static int m_i_clock_rules_return_technician;
        // 上钟改为何种状态
        private static int m_i_clock_rules_change_technician;
        // 加钟回钟规则
        private static int m_i_overtime_return_rules;
        // 叫钟回钟规则
        private static int m_i_call_return_rules;
        // 叫钟优先选钟回钟规则
        private static int m_i_call_select_clock_add_one_wheel;
        // 排钟插牌机制
        private static int m_i_clock_identical_sort_mode;
        // 点钟几号牌方式
        private static int m_i_click_number_type;
        // 先上钟更改排钟机制
        private static int m_i_pre_sent_emp_setting;
        // 钟班重叠机制
        private static int m_i_shif_overlap;
        #endregion

        /// <summary>
        /// These lists are static and shared by the UI and background threads. m_trueWorkList is
        /// replaced by a new sorted list on each refresh, not sorted in place.
        /// </summary>
        public static List<base_new_server_work> m_newServerWork = new List<base_new_server_work>();
        public static List<emp_staff_info> m_empModelList = new List<emp_staff_info>();
        public static List<base_attendance_shift> m_attendanceShiftList = new List<base_attendance_shift>();
        public static List<base_attendance_shift_user> m_attendanceStaffList = new List<base_attendance_shift_user>();
        public static List<WordStaffInfo> m_workList = new List<WordStaffInfo>();
        // 排除禁钟等状态的技师数据
        // 当前排钟技师组数据
        public static List<WordStaffInfo> m_trueWorkList = new List<WordStaffInfo>();
        // 排除禁钟等状态的技师状态集合
        public static Dictionary<int, EmpStatus> m_emp_status_dic = new Dictionary<int, EmpStatus>();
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
