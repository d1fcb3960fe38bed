namespace VeltaVia.Views.FrontDeskViews.EmployeeWindow.ClockUpControl
{
    /// <summary>
    /// 上钟技师的服务状态（emp_staff_info.i_serve_state）：轮钟、点钟、加钟、CALL钟、选钟
    /// </summary>
    public enum ShiftState
    {
        /// <summary>轮钟（不指定）</summary>
        Ok = 1,
        /// <summary>点钟（指定）</summary>
        Wash = 2,
        /// <summary>加钟</summary>
        Toilet = 3,
        /// <summary>CALL钟</summary>
        Answering = 4,
        /// <summary>选钟</summary>
        Break = 5
    }
}
