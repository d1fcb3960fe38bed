/*
 * Chooses which staff member gets the next pre-dispatched card and holds the shared static
 * scheduling state that choice reads. ServeUpYuPaiJiShi walks m_trueWorkList and filters each
 * entry by status, selection flag, gender, bill number and service ability. It then scores each
 * remaining staff member by pending workload, taken from prestore items filtered through
 * getBillPrestoreItemContainEmp, and returns the lowest score. Smaller helpers read a
 * two-parameter switch, compute a next sort number and look up an employee's status with an idle
 * default. WordStaffInfo is the per-staff entry those lists hold.
 */
using System;
using System.Collections.Generic;
using GarviTro.BLL.EmployeeManagement;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Printing;
using System.IO.Ports;
using GarviTro;
using System.Windows;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using System.Linq;
using ElmeVia.Modules.ParameterSetting;

namespace ElmeVia.Modules.SchedulingManager
{
    /// <summary>
    /// 排班工作管理
    /// </summary>
    public partial class SchedulingWorkManager
    {
        /// <summary>
        /// 读取开房提钟参数
        /// </summary>
        /// <returns></returns>
        public static bool loadOpenClockRoomParament()
        {
            // Both values go through Convert.ToInt32, so each stored setting must be numeric text
            // for this to return rather than throw.
            int i_show = Convert.ToInt32(WorkParamenterSetting.GetSystemParameterSettingForKey("qzgzpskqfs"));
            int i_row_clock_type = Convert.ToInt32(WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_row_clock_type));

            // The row clock type is checked first, so the other parameter only matters when the
            // type is 1 (custom columns); the method returns true only when both values equal 1.
            if (i_row_clock_type != 1)
            {
                return false;
            }
            if (i_show == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 运牌计数方式：0-不派 1-按待服务分钟数 2-按待服务项目数（与 DispatchSequenceManager.getMinOrderBillEmpInfo 一样按分钟）
        /// </summary>
        private static int m_preDispatchCountMode = 1;

        /// <summary>
        /// 运牌逻辑时间
        /// </summary>
        /// <param name="i_server_pk">手牌编号</param>
        /// <param name="ddno">客户编号</param>
        /// <param name="strJiShiType">计时方式 0-不判断性别,1-男按摩师，2-女按摩师</param>
        /// <returns></returns>
        public static emp_staff_info ServeUpYuPaiJiShi(int i_server_pk, string ddno, int strJiShiType = 0)
        {
            // Any of these guards returns null, which callers get as "no staff member chosen", the
            // same result as when no one passes the filters.
            if (m_trueWorkList == null)
                return null;
            if (i_server_pk == 0)
            {
                return null;
            }
            if (m_preDispatchCountMode == 0)
            {
                return null;
            }
            emp_staff_info empInfo = null;
            // minClockCounter is only compared once a candidate exists, because the empInfo ==
            // null test below always takes the first eligible staff member.
            int minClockCounter = 0;
            int columnClockCounter = 0;
            // The item list is fetched once before the loop, so every staff member is filtered
            // against the same data.
            List<bill_prestore_item> billItemList = new BillsManager().GetPrestoreItemModelList(1);
            base_attendance_staff_server serveInfo = null;

            foreach (WordStaffInfo staff in m_trueWorkList)
            {
                // Only the three statuses listed in WordStaffInfo.i_work_ststus (idle, in use,
                // dispatching) are eligible; every other status is skipped.
                if (staff.Status != (int)EmpStatus.EmpKongXian && staff.Status != (int)EmpStatus.EmpShiYong && staff.Status != (int)EmpStatus.EmpPaiGongZhong)
                {
                    continue;
                }
                if (staff.WorkFlag == 0)
                {
                    continue;
                }
                // Gender filter: gender 0 matches type 1 and gender 1 matches type 2, while type 0
                // lets everyone through.
                if (strJiShiType != 0 && strJiShiType != staff.empData.i_gender + 1)
                {
                    continue;
                }
                if (!getEmpNoBillNo(staff.empData, ddno))
                {
                    continue;
                }

                // A staff member with no server record for this card number cannot provide the
                // service and is dropped.
                serveInfo = AttendanceShiftManager.Instance.GetStaffServerList(staff.ItemData.i_emp_pk.Value, i_server_pk);
                if (serveInfo == null)
                {
                    continue;
                }

                List<bill_prestore_item> billItemModelList = getBillPrestoreItemContainEmp(billItemList, staff.empData);
                if (billItemModelList != null && billItemModelList.Count() != 0)
                {
                    if (m_preDispatchCountMode == 1)
                    {
                        // Minutes mode: the pending item durations are summed, then the minutes
                        // left in the current service are added. Example: items of 30 and 45 give
                        // 75; a service of 60 minutes that started at 10:00, checked at 10:40,
                        // leaves 20, for a total of 95.
                        columnClockCounter = billItemModelList.Sum(b => Convert.ToInt32(b.i_service_duration));
                        if (staff.empData.t_alone_time != null)
                        {
                            TimeSpan span = staff.empData.t_alone_time.Value.AddMinutes(staff.empData.i_service_time.Value) - DateTime.Now;
                            int remainTime = (int)span.TotalMinutes;
                            // Once a service has overrun its time, the remaining minutes are
                            // negative and nothing is added, so the score never drops below the
                            // pending items.
                            if (remainTime > 0)
                            {
                                columnClockCounter += remainTime;
                            }
                        }
                        else
                        {
                            // With no start time recorded, the full service time counts as
                            // remaining.
                            columnClockCounter += staff.empData.i_service_time.Value;
                        }
                    }
                    else if (m_preDispatchCountMode == 2)
                    {
                        // Count mode scores only the number of pending items; the time of the
                        // current service is ignored.
                        columnClockCounter = billItemModelList.Count();
                    }
                }
                else
                {
                    // With no pending items the score is reset to 0. In minutes mode only the
                    // current service's remaining time is then counted, and in count mode the
                    // score stays 0.
                    columnClockCounter = 0;
                    if (m_preDispatchCountMode == 1)
                    {
                        if (staff.empData.t_alone_time != null)
                        {
                            TimeSpan span = staff.empData.t_alone_time.Value.AddMinutes(staff.empData.i_service_time.Value) - DateTime.Now;
                            int remainTime = (int)span.TotalMinutes;
                            if (remainTime > 0)
                            {
                                columnClockCounter += remainTime;
                            }
                        }
                        else
                        {
                            columnClockCounter += staff.empData.i_service_time.Value;
                        }
                    }
                }

                // Because the comparison is strict, ties keep the earlier entry in m_trueWorkList,
                // so list order breaks ties.
                if (empInfo == null || columnClockCounter < minClockCounter)
                {
                    empInfo = staff.empData;
                    minClockCounter = columnClockCounter;
                }
            }
            return empInfo;
        }

        #region 员工业绩
        /// <summary>
        /// 抽成商品
        /// 含有权重项目
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<bill_prestore_item> getBillPrestoreItemContainEmp(List<bill_prestore_item> prestoreItemList, emp_staff_info empData)
        {
            // Null input gives null, but an empty input list gives an empty list, so callers must
            // handle both cases, as ServeUpYuPaiJiShi does.
            List<bill_prestore_item> prestoreItemResultList = null;
            if ((prestoreItemList == null) || (empData == null))
            {
                return prestoreItemResultList;
            }
            // Each record is kept only if MatchEmpBillNo accepts this staff member against the
            // record's bill number. The input order is preserved, and an empty input list gives an
            // empty list rather than null.
            prestoreItemResultList = prestoreItemList.Where(model => MatchEmpBillNo(empData, model.v_bills_no)).ToList<bill_prestore_item>();
            return prestoreItemResultList;
        }
        #endregion

        internal static bool MatchEmpBillNo(object staff, object billNo)
        {
            // The object arguments are cast directly, so passing any other type throws
            // InvalidCastException.
            return getEmpNoBillNo((emp_staff_info)staff, (string)billNo);
        }

        /// <summary>
        /// 队列外员工的排序号：工作列表最大排序号加一（列表为空时为 1）
        /// </summary>
        public static int getEmpWorkListMaxSort(List<WordStaffInfo> workList)
        {
            // Example: sort values 3, 7 and 5 give 8; a null or empty list gives 1.
            if (workList == null || workList.Count == 0)
            {
                return 1;
            }
            return workList.Max(x => x.sort) + 1;
        }

        /// <summary>
        /// 员工当前排钟状态（EmpStatus 值）；状态集合中没有的员工按空闲计，与 UpTrueWorkList 相同
        /// </summary>
        public static int getEmpinfoStatus(object employeeManager, int staffPk)
        {
            // The status map is read fresh on every call; a staff key missing from the map counts
            // as idle, the same as a null map.
            Dictionary<int, EmpStatus> statusDic = ((EmployeeManager)employeeManager).GetEmployeeModelStatus();
            if (statusDic != null && statusDic.ContainsKey(staffPk))
            {
                return (int)statusDic[staffPk];
            }
            return (int)EmpStatus.EmpKongXian;
        }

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
        /// Shared static collections for the scheduling screens. ServeUpYuPaiJiShi reads only
        /// m_trueWorkList, whose entries must have empData and ItemData set, because their fields
        /// are dereferenced there.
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
    /// One staff member's row in the work lists. It pairs the service work record with employee
    /// data, and carries the status and selection flag that ServeUpYuPaiJiShi filters on, plus a
    /// sort number used by getEmpWorkListMaxSort. startTime is taken from the clock's time of day
    /// when the row is created.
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

        /// <summary>
        /// Status 的排钟状态值（取自员工状态 EmpStatus）：空闲、使用中、排钟中
        /// </summary>
        public enum i_work_ststus
        {
            /// <summary>
            /// These members take their values from EmpStatus, so a Status field can be compared
            /// against this enum and against EmpStatus without any conversion.
            /// </summary>
            IDLE = EmpStatus.EmpKongXian,
            Waiting = EmpStatus.EmpShiYong,
            WAITTECH = EmpStatus.EmpPaiGongZhong
        }
    }
}
