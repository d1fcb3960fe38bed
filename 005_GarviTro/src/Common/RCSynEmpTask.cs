namespace GarviTro.Common
{
    public enum RCSynEmpTask
    {
        /// <summary>
        /// ZPU is -1, below the 0 to 13 range; default 0 is UpClock.
        /// </summary>
        ZPU = -1,

        // 上钟 / 下钟
        UpClock = 0,
        CloseClock = 1,
        JZU = 2,
        QFW = 3,
        JSU = 4,
        XMU = 5,

        // 换钟
        ChangeClock = 6,
        DKU = 7,
        FSU = 8,
        GSU = 9,
        APU = 10,
        // 派钟 (安排)
        DispatchClock = APU,

        HFU = 11,
        // 重置员工
        ResetEmployee = 12,

        BXGZPU = 13,

        // 请假与删除员工没有对应的任务编码，推送为 T99
        EmpAskLeave = 14,
        EmpDelete = 15,

        // 以下任务同样没有对应的任务编码，推送为 T99
        None = 16,
        All = 17,
        EmpReceiveItem = 18,
        ServingComplete = 19,
        delete_current = 20,
        indb_next_work_end_time = 21,
        updateempstate = 22,
        AloneCallTimer = 23
    }

    /// <summary>
    /// 技师的工作状态（emp_staff_info.JiShiState）；PreJob 为已预约、尚未上本项目的技师
    /// </summary>
    public enum RCEmpState
    {
        None = 0,
        PreJob = 1
    }
}
