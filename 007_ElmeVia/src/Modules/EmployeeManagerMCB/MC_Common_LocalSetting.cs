using ElmeVia.Modules.ParameterSetting;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    /// <summary>
    /// 技师平板的提醒设置（自动呼叫、报钟提前分钟数），存于排钟参数
    /// </summary>
    public static class MC_Common_LocalSetting
    {
        public static string i_technician_app_auto_call = "i_technician_app_auto_call";
        public static string i_technician_report_clock_delay_minutes = "i_technician_report_clock_delay_minutes";

        /// <summary>
        /// 技师平板自动呼叫；未设置时为空字符串（不提醒）
        /// </summary>
        public static string GetTechnicianAppAutoCallSetting()
        {
            return WorkParamenterSetting.GetSystemParameterSettingForKey(i_technician_app_auto_call) ?? "";
        }

        /// <summary>
        /// 报钟提前提醒的分钟数；未设置时为空字符串
        /// </summary>
        public static string GetTechnicianReportClockDelayMinutes()
        {
            return WorkParamenterSetting.GetSystemParameterSettingForKey(i_technician_report_clock_delay_minutes) ?? "";
        }
    }
}
