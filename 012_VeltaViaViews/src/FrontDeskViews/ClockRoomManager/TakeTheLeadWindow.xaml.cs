/*
 * Lets a front-desk operator pick an employee by staff number and, once confirmed, zero that
 * employee's current number in the live scheduling work list. The lookup result is kept in a
 * field, and the confirm action reruns the lookup before using it. After the change it refreshes
 * the list, writes a system log entry and closes the window. A caller may set EmpStaffModel before
 * the window loads to prefill the search box.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    /// <summary>
    /// 接牌钟管理...
    /// </summary>
    public partial class TakeTheLeadWindow : WindowBase
    {
        /// <summary>
        /// 接牌员工...
        /// </summary>
        public AttendanceStaffInfo EmpStaffModel;
        /// <summary>
        /// Result of the most recent staff-number lookup, or null after a miss.
        /// </summary>
        private GarviTro.emp_staff_info empInfo;
        public TakeTheLeadWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on load: focuses the search box and, if the caller supplied EmpStaffModel, fills in
        /// its number so the operator can confirm without typing.
        /// </summary>
        private void GridEnd(object sender, System.Windows.RoutedEventArgs e)
        {
            this.tzxTextBoxExSearch.GetFocus();
            if(EmpStaffModel != null)
            {
                this.tzxTextBoxExSearch.Text = EmpStaffModel.StaffModel.v_no;
            }
        }
        /// <summary>
        /// 进行抢中...
        /// </summary>
        private void TakeTheLead(object sender, RoutedEventArgs e)
        {
            // Reruns the lookup against the current text so empInfo never reflects an earlier
            // search. The null arguments are fine because the handler does not read them.
            TzxSearchTextBoxEx_OnSearch(null,null);
            if (empInfo == null)
            {
                return;
            }
            // Matches on pk, so an employee who exists but is not in the work list gets the
            // not-found message below.
            var staffInfo = ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.m_trueWorkList.FirstOrDefault(x =>
            {
                return x.empData.pk == empInfo.pk;
            });
            if(staffInfo == null)
            {
                MessageBoxHelper.Instance.Show("未获取到工号","提示");
                return;
            }
            if (MessageBoxHelper.Show("确定抢中?", "提示", MessageBoxButton.YesNo))
            {
                // The list change is refreshed through UpTrueWorkList before logging, so the log
                // follows the applied update.
                staffInfo.ItemData.i_now_number = 0;
                ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.UpTrueWorkList(false);
                var msg = string.Format("{0}{1}进行了操牌,员工{2}-{3}接成功排钟的员工",
                    PublicVariables.CurrentUser.v_name,PublicVariables.CurrentUser.v_no,
                    staffInfo.empData.v_no,staffInfo.empData.v_name);
                SystemLogger.InsertLoggerToSystem(SystemLogger.LoggerType.排钟管理, msg);
                this.Close();
            }
        }
        /// <summary>
        /// 按工号查询员工...
        /// </summary>
        private void TzxSearchTextBoxEx_OnSearch(object sender, SearchEventArgs e)
        {
            var key = tzxTextBoxExSearch.Text.Trim();
            if (key == null)
            {
                MessageBoxHelper.Instance.Show("请输入工号", "提示");
                return;
            }
            // A miss sets empInfo to null, which makes TakeTheLead stop.
            empInfo = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(key);
            if (empInfo == null)
            {
                MessageBoxHelper.Instance.Show("未查询到员工信息", "提示");
                return;
            }
        }
    }
}
