/*
 * Puts staff on rest from the front desk, either one employee found by badge number or every
 * active member of a chosen attendance shift, depending on which tab is selected. Loaded fills the
 * shift list and the two sets of rest-length choices. Save turns the chosen preset or custom
 * length into minutes. An idle employee goes on rest at once with an end time; a busy one only
 * gets a pending rest flag and length. Each successful update is logged, and idle employees also
 * get an attendance record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.EmployeeManagerMCB;

namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    /// <summary>
    /// TechnicianCircleWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TechnicianCircleWindow : WindowBase
    {

        /// <summary>
        /// Set by the caller before the window is shown; when present, its badge number pre-fills
        /// the search box on load.
        /// </summary>
        public AttendanceStaffInfo EmpStaffModel;

        /// <summary>
        /// Result of the last badge search, or null when the box was empty or no match was found;
        /// the save handler reads and changes it.
        /// </summary>
        emp_staff_info mySelectedStaffModel = null;

        public TechnicianCircleWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Items are cleared before being added so a second Loaded event does not duplicate the
        /// choices.
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            tzxTextBoxExSearch.GetFocus();

            if(EmpStaffModel!=null)
            {
                // Only fills the text; the lookup runs when the search event fires or when Save
                // calls the search handler.
                tzxTextBoxExSearch.Text = EmpStaffModel.StaffModel.v_no;
            }

            // The shift list feeds the combo box whose SelectedValue the shift tab later casts to
            // int.
            var empCircleModleList = AttendanceShiftManager.Instance.GetAllCouponsModelList();

            ComboBoxsAttendanceItems.ItemsSource = empCircleModleList;

            if(empCircleModleList!=null&& empCircleModleList.Count>0)
            {
                ComboBoxsAttendanceItems.SelectedIndex = 0;
            }

            // Index order matters: the save handler maps 0, 1 and 2 to 30, 60 and 120 minutes and
            // treats 3 as a custom length. Setting index 0 also fires SelectionChanged, which
            // hides the custom-length panel.
            cmbLengthOfRestItem.Items.Clear();
            cmbLengthOfRestItem.Items.Add("半小时");
            cmbLengthOfRestItem.Items.Add("一个小时");
            cmbLengthOfRestItem.Items.Add("二个小时");
            cmbLengthOfRestItem.Items.Add("其他时间");
            cmbLengthOfRestItem.SelectedIndex = 0;

            // Index 0 means the custom value is in minutes; any other index multiplies it by 60.
            tzxComboTimeUnit.Items.Clear();
            tzxComboTimeUnit.Items.Add("分钟");
            tzxComboTimeUnit.Items.Add("小时");
            tzxComboTimeUnit.SelectedIndex = 0;

            cmbLengthOfRest.Items.Clear();
            cmbLengthOfRest.Items.Add("半小时");
            cmbLengthOfRest.Items.Add("一个小时");
            cmbLengthOfRest.Items.Add("二个小时");
            cmbLengthOfRest.Items.Add("其他时间");
            cmbLengthOfRest.SelectedIndex = 0;

            tzxComboBCTimeUnit.Items.Clear();
            tzxComboBCTimeUnit.Items.Add("分钟");
            tzxComboBCTimeUnit.Items.Add("小时");
            tzxComboBCTimeUnit.SelectedIndex = 0;
        }

        /// <summary>
        /// 按工牌号进行搜索
        /// </summary>
        private void tzxTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Trim means a box holding only spaces counts as empty.
            string value = tzxTextBoxExSearch.Text.Trim();
            if (string.IsNullOrEmpty(value))
            {
                "请输入员工工牌号！".TipTextBox("提示");
                // Clearing the selection here makes the save handler stop at its null check.
                mySelectedStaffModel = null;
                return;
            }

            //工牌号码
            mySelectedStaffModel = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(value);
            // The model stays null on a miss, so a later Save does nothing beyond this tip.
            if (mySelectedStaffModel == null)
            {
                "无此工牌的员工！".TipTextBox("提示");
            }
        }


        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
             
            bool isOK;

            // Tab 0 handles one employee by badge number, tab 1 handles a whole attendance shift;
            // any other index does nothing.
            if (TabControlType.SelectedIndex==0)
            {
                // Reruns the lookup from the current text, because the box may have been edited
                // since the last search; the handler ignores its sender and event arguments, so
                // null is fine.
                tzxTextBoxExSearch_OnSearch(null, null);

                //按工牌号

                if (mySelectedStaffModel == null)
                {
                    return;
                }

                // Only staff whose i_status is 1 can continue.
                if (mySelectedStaffModel.i_status != 1)
                {
                    "此员工已经请假，不能选择插牌！".TipTextBox("提示");
                    return;
                }

                // A nonzero i_serve_state needs the user's confirmation; declining leaves the
                // record untouched.
                if (mySelectedStaffModel.i_serve_state != 0)
                {
                    if (!"员工没有服务,是否要进行操作！".MyConfirmMessageBox("提示"))
                    {
                        return;
                    }
                }

                // The default of 30 matches the first preset, index 0.
                int intMiuRest = 30;

                switch (cmbLengthOfRestItem.SelectedIndex)
                {
                    case 0:
                        intMiuRest = 30;
                        break;
                    case 1:
                        intMiuRest = 60;
                        break;
                    case 2:
                        intMiuRest = 120;
                        break;
                    // Custom length: for example, 1.5 with the hours unit becomes 1.5 * 60 = 90
                    // minutes; with the minutes unit, 45 stays 45.
                    case 3:

                        if (string.IsNullOrEmpty(TzxDecmalRestTime.Text))
                        {
                            "请输入休息时长！".TipTextBox("提示");
                            TzxDecmalRestTime.Focus();
                            return;
                        }

                        // Rejects zero and negative values, so the rest length is always positive
                        // when it reaches the update.
                        if (TzxDecmalRestTime.InputValue <= 0)
                        {
                            "请输入正确休息时长！小于0".TipTextBox("提示");
                            TzxDecmalRestTime.Focus();
                            return;
                        }

                        if (tzxComboTimeUnit.SelectedIndex == 0)
                        {
                            intMiuRest = TzxDecmalRestTime.InputValue.ConvertObjectToInt();
                        }
                        else
                            intMiuRest = (TzxDecmalRestTime.InputValue * 60).ConvertObjectToInt();
                        break;
                }




                //如果是空场，直接插牌
                if (mySelectedStaffModel.i_serve_state == 0)
                {
                    // Idle employee: any pending rest is cleared, i_type and i_status become 2,
                    // and the rest ends now plus the minutes, for example now + 60 for the
                    // one-hour preset.
                    mySelectedStaffModel.i_xz_xx_flag = 0;
                    mySelectedStaffModel.i_xz_xx_time = 0;

                    mySelectedStaffModel.i_type = 2;
                    mySelectedStaffModel.i_status = 2;

                    mySelectedStaffModel.t_xx_time = DateTime.Now.AddMinutes(intMiuRest);
                }
                else
                {
                    // Busy employee: the status is left as it is, and the rest is only recorded as
                    // pending with its length in minutes.
                    mySelectedStaffModel.i_xz_xx_flag = 1;
                    mySelectedStaffModel.i_xz_xx_time = intMiuRest;
                }

                // If the update returns false, nothing is logged and the window stays open without
                // a message.
                isOK = EmployeeManager.Instance.UpdateEmployeeInfo(mySelectedStaffModel);
                if (isOK)
                {
                    // The flag was set just above, so this matches the idle or busy split made
                    // there.
                    if (mySelectedStaffModel.i_xz_xx_flag == 1)
                    {
                        string v_remarks = string.Format("[{0}({1})]服务此钟!服务员工[{2}({3})]排队服务分钟[{4}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, mySelectedStaffModel.v_name, mySelectedStaffModel.v_no, mySelectedStaffModel.i_xz_xx_time);
                        SystemLogger.InsertLoggerToSystem("选择服务", v_remarks);

                    }
                    else
                    {
                        // Immediate rest writes two log entries and then an attendance record of
                        // type 2 carrying the rest minutes.
                        EmpMcbManager.EmpSystemLoggerMessage(mySelectedStaffModel, null, "选择服务");

                        string v_remarks = string.Format("[{0}({1})]服务此钟!服务员工[{2}({3})]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, mySelectedStaffModel.v_name, mySelectedStaffModel.v_no);
                        SystemLogger.InsertLoggerToSystem("员工操作", v_remarks);


                        EmpMcbManager.AddAttendanceRecord(mySelectedStaffModel, 2, intMiuRest, "");
                    }

                    // The window closes only after a successful update in this tab.
                    Close();
                }
            }
            else  if (TabControlType.SelectedIndex==1)
            {



                // All four preset cases overwrite this 15; it survives only when nothing is
                // selected.
                int intMiuRest = 15;

                switch (cmbLengthOfRest.SelectedIndex)
                {
                    case 0:
                        intMiuRest = 30;
                        break;
                    case 1:
                        intMiuRest = 60;
                        break;
                    case 2:
                        intMiuRest = 120;
                        break;
                    case 3:

                        if (string.IsNullOrEmpty(TzxDecmalBCRestTime.Text))
                        {
                            "请输入休息时长！".TipTextBox("提示");
                            TzxDecmalBCRestTime.Focus();
                            return;
                        }

                        if (TzxDecmalBCRestTime.InputValue <= 0)
                        {
                            "请输入正确休息时长！小于0".TipTextBox("提示");
                            TzxDecmalBCRestTime.Focus();
                            return;
                        }

                        if (tzxComboBCTimeUnit.SelectedIndex == 0)
                        {
                            intMiuRest = TzxDecmalBCRestTime.InputValue.ConvertObjectToInt();
                        }
                        else
                            intMiuRest = (TzxDecmalBCRestTime.InputValue * 60).ConvertObjectToInt();
                        break;
                }



                // SelectedValue must be a boxed int for this cast. With no shift selected the list
                // is null, and the code falls through to the completion tip.
                var empInfoList = ComboBoxsAttendanceItems.SelectedValue == null ? null : AttendanceShiftManager.Instance.GetAllAttendancePKtoUserModelList((int)ComboBoxsAttendanceItems.SelectedValue);
                if (empInfoList != null && empInfoList.Count > 0)
                {

                    var list = new List<emp_staff_info>();

                    // Each shift member is reloaded by primary key; missing records and any with
                    // i_status other than 1 are skipped.
                    foreach (var item in empInfoList)
                    {
                        var empInfo = EmployeeManager.Instance.GetEmployeeInfoModel((int)item.i_staff_pk);
                        if (empInfo == null)
                            continue;

                        if (empInfo.i_status != 1)
                        {
                            continue;
                        }

                        list.Add(empInfo);
                    }

                    // One confirmation covers the whole batch. Declining keeps only idle staff,
                    // and accepting processes busy staff as pending rest as well.
                    if (list.Count(staff => staff.i_serve_state != 0) > 0)
                    {
                        if (!"员工没有服务,是否要进行操作！".MyConfirmMessageBox("提示"))
                        {
                            list = list.Where(staff => staff.i_serve_state == 0).ToList();
                        }
                    }


                    //如果是空场，直接插牌

                    foreach (var employeeInfoModel in list)
                    {
                        // Same per-employee rule as the badge tab: idle staff go on rest now, and
                        // busy staff get a pending rest.
                        if (employeeInfoModel.i_serve_state == 0)
                        {
                            employeeInfoModel.i_xz_xx_flag = 0;
                            employeeInfoModel.i_xz_xx_time = 0;

                            employeeInfoModel.i_type = 2;
                            employeeInfoModel.i_status = 2;

                            employeeInfoModel.t_xx_time = DateTime.Now.AddMinutes(intMiuRest);
                        }
                        else
                        {
                            employeeInfoModel.i_xz_xx_flag = 1;
                            employeeInfoModel.i_xz_xx_time = intMiuRest;
                        }


                        // A failed update skips only that employee's logging; the loop goes on
                        // with the rest.
                        isOK = EmployeeManager.Instance.UpdateEmployeeInfo(employeeInfoModel);
                        if (isOK)
                        {
                            if (employeeInfoModel.i_xz_xx_flag == 1)
                            {
                                string v_remarks = string.Format("[{0}({1})]服务此钟!服务员工[{2}({3})]排队服务分钟[{4}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, employeeInfoModel.v_name, employeeInfoModel.v_no, employeeInfoModel.i_xz_xx_time);
                                SystemLogger.InsertLoggerToSystem("选择服务", v_remarks);

                            }
                            else
                            {
                                EmpMcbManager.EmpSystemLoggerMessage(employeeInfoModel, null, "选择服务");

                                string v_remarks = string.Format("[{0}({1})]服务此钟!服务员工[{2}({3})]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, employeeInfoModel.v_name, employeeInfoModel.v_no);
                                SystemLogger.InsertLoggerToSystem("员工操作", v_remarks);

                                EmpMcbManager.AddAttendanceRecord(employeeInfoModel, 2, intMiuRest, "");
                            }
                        }
                    }
                }

                "操作完成！".TipTextBox("提示");

                // Unlike the badge tab, this tab shows the completion tip and closes whatever the
                // update results were, even when no one was processed.
                Close();
            }
             
        }

        /// <summary>
        /// The null check covers a SelectionChanged that may fire before the named field is
        /// assigned during initialization.
        /// </summary>
        private void cmbLengthOfRestItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbLengthOfRestItem == null)
                return;

            // Index 3 is the custom choice, so only it shows the custom-length input; -1 after
            // Items.Clear also hides it.
            if (cmbLengthOfRestItem.SelectedIndex < 3)
            {
                WrapPanelOtherTime.Visibility = Visibility.Hidden;
            }
            else
                WrapPanelOtherTime.Visibility = Visibility.Visible;
        }

        private void cmbLengthOfRest_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbLengthOfRest == null)
                return;

            if (cmbLengthOfRest.SelectedIndex < 3)
            {
                WrapPanelBCOtherTime.Visibility = Visibility.Hidden;
            }
            else
                WrapPanelBCOtherTime.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Enter raises the save button's Click event, so typing a custom length and pressing Enter
        /// runs the same save logic.
        /// </summary>
        private void TzxDecmalRestTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tzxButtonSave.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
        }

        private void TzxDecmalBCRestTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tzxButtonSave.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
        }
    }
}
