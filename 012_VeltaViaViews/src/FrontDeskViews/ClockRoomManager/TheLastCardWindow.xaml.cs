/*
 * Marks an on-duty employee as the last to clock in. Load only fills the search box from
 * EmpStaffModel, and the lookup itself runs when the user searches or saves. Save looks up the
 * number again and finds the employee in SchedulingWorkManager.m_trueWorkList. After the user
 * confirms, it raises the employee's order number past the list size, calls the list refresh, logs
 * the action and closes.
 */
using System;
using System.Linq;
using System.Windows;
using FenteTia.Controls.TextBoxs;
using ElmeVia.Modules.SchedulingManager;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using GarviTro;
using VeltaVia.Modules.LogManager;

namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    ///<summary>
    /// 标记最后一个上钟
    /// </summary>
    public partial class TheLastCardWindow
    {
        //员工信息

        #region 变量
        public AttendanceStaffInfo EmpStaffModel;

        /// <summary>
        /// Holds the last search result. A failed search leaves it null, so save returns without a
        /// further message after the search's error.
        /// </summary>
        private emp_staff_info empStaffModel;

        #endregion
        #region 构造函数

        public TheLastCardWindow()
        {
            InitializeComponent();
        }

        #endregion

        #region 事件

        #region 加载事件
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tzxTextBoxExSearch.GetFocus();
            if (EmpStaffModel != null)
            {
                // No search runs on load here. The employee is only resolved when the user
                // searches or saves.
                this.tzxTextBoxExSearch.Text = EmpStaffModel.StaffModel.v_no;
            }
        }
        #endregion

        #region 保存
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            tzxTextBoxExSearch_OnSearch(null, null);
            if (empStaffModel == null)
            {
                return;
            }
            // Only employees in the on-duty list can be marked. Others get an error and nothing
            // changes.
            var bcModel = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(x => x.empData.pk == empStaffModel.pk);
            if (bcModel == null)
            {
                MessageBoxHelper.ShowError("此员工没有在班!");
                return;
            }
            if (!MessageBoxHelper.ShowQuestion("确定要将此员工标记为最后一个上钟?"))
            {
                return;
            }
            // The order number becomes one more than the on-duty count. For example, with 5
            // entries the value is 6. UpTrueWorkList(false) is then called with the list holding
            // that number.
            bcModel.ItemData.i_now_number = SchedulingWorkManager.m_trueWorkList.Count + 1;
            MessageBoxHelper.ShowSuccess("操作完成!");
            SchedulingWorkManager.UpTrueWorkList(false);
            var loggerStr = string.Format(@"{0}-{1}成功将{2}:{3}标记为最后一个上钟厅",
                        PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                        bcModel.empData.v_no, bcModel.empData.v_name);
            SystemLogger.InsertLoggerToSystem("摸钟房上下钟管理", loggerStr, 0);
            this.Close();
        }
        #endregion

        #region 搜索员工事件

        /// <summary>
        /// 搜索员工
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Only the text box is read, so save can call this method with null sender and args.
            var vipNumber = this.tzxTextBoxExSearch.Text.Trim();

            if (vipNumber == null)
                MessageBoxHelper.ShowError("工号无效");
            else
            {
                empStaffModel = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(vipNumber);
                if (empStaffModel == null)
                    MessageBoxHelper.ShowError("当前搜索工号不存在");
            }
        }
        #endregion

        #endregion
    }
}
