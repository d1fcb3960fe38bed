/*
 * Swaps the current scheduling numbers of two employees in today's work list, which is held in the
 * static SchedulingWorkManager.m_trueWorkList. The save handler checks both typed employee
 * numbers. It resolves each one to an employee and then to an entry in that list. It exchanges
 * their i_now_number values, re-sorts the list, calls UpTrueWorkList(false), writes a log line and
 * closes. Window_Loaded can prefill the first number from EmpStaffModel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ElmeVia.Modules.SchedulingManager;
using FenteTia.Template;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    using System;

    /// <summary>
    /// ExchangeofTabletsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ExchangeofTabletsWindow : WindowBase
    {
        /// <summary>
        /// When set before the window loads, its StaffModel.v_no is copied into the original-number
        /// box.
        /// </summary>
        public AttendanceStaffInfo EmpStaffModel;

        public ExchangeofTabletsWindow()
        {
            this.InitializeComponent();
        }

        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each failed check shows a prompt and returns before the shared list is touched,
                // so a rejected save changes nothing.
                string v_EmpNo = txtOriginalNo.Text.Trim();
                if (string.IsNullOrEmpty(v_EmpNo))
                {

                    this.ShowMsgBox("請輸入工號", "提示");
                    return;
                }
                string v_IncreaseEmpNo = txtAdjustmentNo.Text.Trim();
                if (string.IsNullOrEmpty(v_IncreaseEmpNo))
                {

                    this.ShowMsgBox("請輸入調增工號", "提示");
                    return;
                }
                var empModel = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(v_EmpNo);
                if (empModel == null)
                {

                    this.ShowMsgBox("工號有誤或此員工不存在", "提示");
                    return;
                }
                // The first employee's entry is matched on ItemData.i_emp_pk, while the second is
                // matched on empData.pk below.
                WordStaffInfo item = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(b => b.ItemData.i_emp_pk == empModel.pk);
                if (item == null)
                {
                    this.ShowMsgBox("此人沒有參與今日排版", "提示");
                    return;
                }

                // Read before any write, because this entry's number is overwritten in the swap
                // below.
                int v_EmpltWorkNo = item.ItemData.i_now_number.Value;




                var increaseEmpModel = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(v_IncreaseEmpNo);
                if (increaseEmpModel == null)
                {
                    this.ShowMsgBox("调增工號有誤或此員工不存在", "提示");
                    return;
                }

                var imIncreaseItem = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(i => i.empData.pk == increaseEmpModel.pk);
                if (imIncreaseItem == null)
                {
                    this.ShowMsgBox("此人没有参与今日排班", "提示");
                    return;
                }
                int v_IncreaseNowNo = imIncreaseItem.ItemData.i_now_number.Value;


                // Example: if the first employee holds 3 and the second holds 7, afterwards the
                // first holds 7 and the second holds 3.
                var itemEmp = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(i => i.ItemData.i_emp_pk == item.empData.pk);
                itemEmp.ItemData.i_now_number = v_IncreaseNowNo;


                var itemIncrease = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(i => i.empData.pk == imIncreaseItem.empData.pk);
                itemIncrease.ItemData.i_now_number = v_EmpltWorkNo;

                // Reassigns the static list, sorted by the swapped numbers, so list order follows
                // the new numbering before UpTrueWorkList runs.
                SchedulingWorkManager.m_trueWorkList = SchedulingWorkManager.m_trueWorkList.OrderBy(w => w.ItemData.i_now_number).ToList();
                SchedulingWorkManager.UpTrueWorkList(false);






                string v_optionStr = string.Format("操作人：{0}({1})将排班成员{2}({3})的排班号与{4}({5})的排班号互换走牌", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, item.empData.v_no, item.empData.v_name, imIncreaseItem.empData.v_no, imIncreaseItem.empData.v_name);
                SystemLogger.InsertLoggerToSystem(Constants.BanBalance, v_optionStr, 0);


                this.ShowMsgBox("完成调牌", "提示");
                // The window closes only on success; any exception goes to the catch, which shows
                // its message and leaves the window open.
                this.Close();


            }
            catch (Exception ex)
            {
                this.ShowMsgBox(ex.Message, "提示");

            }

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus goes to the original-number box whether or not it gets prefilled.
            txtOriginalNo.Focus();
            if (EmpStaffModel != null)
            {
                txtOriginalNo.Text = EmpStaffModel.StaffModel.v_no;
            }
        }
    }
}
