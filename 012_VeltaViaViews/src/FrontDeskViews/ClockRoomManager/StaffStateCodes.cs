using ElmeVia.Modules.EmployeeManagerMCB;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;

namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    /// <summary>
    /// 员工类型（emp_staff_info.i_type）及上下牌写入的考勤类型（emp_attendance_record.i_status）
    /// </summary>
    public enum ZenrarenEmploeeTypesCatalog
    {
        /// <summary>空闲员工 i_type 0</summary>
        普通员工 = 0,
        /// <summary>上钟中 i_type 1</summary>
        上钟员工 = 1,
        /// <summary>已下钟 i_type 2</summary>
        下钟员工 = 2,
        /// <summary>考勤：上班</summary>
        工作 = 1,
        /// <summary>考勤：下班</summary>
        下钟 = 0
    }

    /// <summary>
    /// 员工的上班状态（emp_staff_info.i_status）
    /// </summary>
    public enum ZenrarenAttendCalculation
    {
        未工作 = 0,
        正在工作 = 1,
        /// <summary>中途休息</summary>
        中途下钟 = 2
    }

    /// <summary>
    /// 员工的服务状态（emp_staff_info.i_serve_state）
    /// </summary>
    public enum ZenrarenServiceStates
    {
        空闲 = 0
    }

    /// <summary>
    /// 上牌/下牌窗口共用的员工处理
    /// </summary>
    internal static class EmployeeManipulation
    {
        /// <summary>
        /// 中途休息（i_status 2）的员工不直接上下牌：经确认后结束休息，回到在岗状态（1），记人事日志与考勤，之后再行上下牌
        /// </summary>
        public static void HandleMidwayOffClock(emp_staff_info empModel)
        {
            if (empModel == null)
            {
                return;
            }
            if (!MessageBoxHelper.ShowQuestion("员工【" + empModel.v_no + "】" + empModel.v_name + "正在中途休息，是否结束休息？", "提示"))
            {
                return;
            }
            empModel.i_type = (int)ZenrarenEmploeeTypesCatalog.普通员工;
            empModel.i_status = (int)ZenrarenAttendCalculation.正在工作;
            empModel.t_xx_time = null;
            if (EmployeeManager.Instance.UpdateEmployeeInfo(empModel))
            {
                EmpMcbManager.EmpSystemLoggerMessage(empModel, null, "结束休息");
                EmpMcbManager.AddAttendanceRecord(empModel, (int)ZenrarenEmploeeTypesCatalog.工作, 0, "", true);
            }
        }
    }
}
