namespace VeltaVia.Views.FrontDeskViews.LadderPlayer
{
    /// <summary>
    /// 员工状态(emp_staff_info.i_type)：0 空闲，1 上钟工作中，2 休息
    /// </summary>
    public enum SYS_EMP_STYPE_Enum
    {
        空闲 = 0,
        工作中 = 1
    }

    /// <summary>
    /// 陪玩员工类型(emp_staff_info.i_type)：空闲的员工，预约后离开空闲列表
    /// </summary>
    public enum EmpStaffType
    {
        fire = 0,
        makeAppointment = 2
    }

    /// <summary>
    /// 系统日志业务编号
    /// </summary>
    public static class SYS_SYSLOG_TYPE
    {
        public const string 操作统计 = "操作统计";
    }
}
