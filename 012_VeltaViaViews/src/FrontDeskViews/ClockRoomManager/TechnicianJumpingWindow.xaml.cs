/*
 * Moves a technician to a new position in the shared rotation list
 * SchedulingWorkManager.m_trueWorkList. The staff number in the search box picks the technician,
 * and the number typed into txtNo sets that entry's i_now_number, after which
 * UpTrueWorkList(false) is called. Saving first checks a system parameter and refuses when it
 * matches a set value, then reruns the search so EmpModel always reflects the current box text.
 * Pressing Enter in the position box saves in the same way as the button.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.SchedulingManager;

namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    /// <summary>
    /// 技师跳牌
    /// </summary>
    public partial class TechnicianJumpingWindow : WindowBase
    {
        /// <summary>
        /// 需要跳钟的员工信息
        /// </summary>
        public AttendanceStaffInfo EmpStaffModel;

        /// <summary>
        /// 需要跳钟的员工Model
        /// </summary>
        private emp_staff_info EmpModel;

        /// <summary>
        /// 技师跳牌构造函数
        /// </summary>
        public TechnicianJumpingWindow()
        {
            InitializeComponent(); 
        }

        #region - - - - - - 事件 - - - - - -

        /// <summary>
        /// 保存
        /// </summary>
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            string isRemoveCard = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_card_insertion_allowed);
            // When the parameter equals Tips0005, the move is refused and only a message is shown.
            if (isRemoveCard == Constants.Tips0005)
            {
                MessageBoxHelper.Show(Constants.Tips0146);
            }
            else
            {
                // Rerunning the search refreshes EmpModel from the current text; when nothing is
                // found, the search has already shown its message and saving stops here.
                SearchBox_TextChanged(null, null);
                if (EmpModel == null) return;

                if (string.IsNullOrEmpty(this.txtNo.Text.Trim()))
                {
                    MessageBoxHelper.Show(Constants.Tips0147);
                    return;
                }

                var tempInt = DataExtensions.ConvertStringToInt(this.txtNo.Text.Trim());

                // The technician must already be in the current rotation list, or a message is
                // shown and nothing changes.
                var empJumpModel = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(t =>
                    t.empData.pk == EmpModel.pk);
                if (empJumpModel == null) 
                {
                    MessageBoxHelper.Show(Constants.Tips0148);
                    return;
                }

                // A target past the end is clamped to Count + 1; for example, with 5 technicians,
                // typing 9 stores 6.
                if (tempInt > SchedulingWorkManager.m_trueWorkList.Count)
                {
                    empJumpModel.ItemData.i_now_number = SchedulingWorkManager.m_trueWorkList.Count() + 1;
                }
                else
                {
                    // A target of zero or below stores 0.
                    if (tempInt <= 0)
                    {
                        empJumpModel.ItemData.i_now_number = 0;
                    }
                    else
                    {
                        // An in-range target below the current number stores target minus one,
                        // otherwise target plus one; for example, current 5 and target 2 stores 1,
                        // while current 2 and target 4 stores 5.
                        if (tempInt<empJumpModel.ItemData.i_now_number)
                        {
                            empJumpModel.ItemData.i_now_number = --tempInt;
                        }
                        else
                        {
                            empJumpModel.ItemData.i_now_number = ++tempInt;
                        }
                    }
                }
                // The list is updated only after i_now_number has been written.
                SchedulingWorkManager.UpTrueWorkList(false);

                string logContent = string.Format(@"{0}-{1} 进行了技师【跳钟】操作，跳转目标员工编号为【{2}】，目标员姓名为【{3}】", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, empJumpModel.empData.v_no, empJumpModel.empData.v_name);
                SystemLogger.InsertLoggerToSystem("技师跳钟", logContent, 0);

                //关闭窗体
                MessageBoxHelper.Show(Constants.Tips0149);
                Close();
            }
          
        }
        /// <summary>
        /// 搜索框内容已修改
        /// </summary>
        private void SearchBox_TextChanged(object sender, SearchEventArgs e)
        {
            var searchStr = this.zenrarenTextBoxExSearch.Text.Trim();
            if (searchStr == null)
            {
                MessageBoxHelper.Show(Constants.Tips0103, Constants.Tips0017);
                return;
            }

            //根据搜索条件查询该员工
            EmpModel = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(searchStr);
            // EmpModel is overwritten by every search, including with null, so a save after a
            // failed search stops early.
            if (EmpModel == null) 
            {
                MessageBoxHelper.Show(Constants.Tips0150);
                return; 
            }
            // Focus moves to the position box only on success, so the user can type the target and
            // press Enter.
            this.txtNo.Focus();
        }

        /// <summary>
        /// 窗体初始化完成时触发
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.zenrarenTextBoxExSearch.GetFocus();
            // Unlike the inquiry window, loading only fills the search box and does not call the
            // search directly; the lookup runs at save time at the latest.
            if (EmpStaffModel != null) 
            {
                this.zenrarenTextBoxExSearch.Text = EmpStaffModel.StaffModel.v_no;
            }
        }

        /// <summary>
        /// 按下回车键时触发
        /// </summary>
        private void txtNo_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // SaveBtn_Click is called with null arguments, which it never reads.
            if (e.Key == Key.Enter)
            {
                this.SaveBtn_Click(null,null);
            }
        }


        #endregion
    }
}
