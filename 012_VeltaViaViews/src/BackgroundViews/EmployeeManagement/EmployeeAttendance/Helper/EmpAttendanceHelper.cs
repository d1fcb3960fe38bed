using GarviTro;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeAttendance.Helper
{
    /// <summary>
    /// 员工考勤提示：请假中的员工（i_status == 3）不能休息、上班或下班打卡，提示其请假时间。
    /// </summary>
    public class EmpAttendanceHelper
    {
        private static readonly EmpAttendanceHelper _instance = new EmpAttendanceHelper();

        public static EmpAttendanceHelper Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 显示员工的请假信息
        /// </summary>
        public void ShowQingJiaInfo(emp_staff_info info)
        {
            if (info == null)
            {
                return;
            }
            string start = info.t_qj_ks_time.HasValue ? info.t_qj_ks_time.Value.ToString("yyyy-MM-dd HH:mm") : "";
            string end = info.t_qj_js_time.HasValue ? info.t_qj_js_time.Value.ToString("yyyy-MM-dd HH:mm") : "";
            MessageBoxHelper.Show(string.Format("员工【{0}-{1}】正在请假，请假时间：{2} 至 {3}", info.v_no, info.v_name, start, end), "提示");
        }
    }
}
