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
}
