/*
 * Runs a front-desk dialog for picking one staff member and checking that they can be assigned
 * work. On load it fetches employees, filters them by device settings (a department list or a
 * gender setting), and binds them to a combo box and a popup list. A pick can come from the combo
 * box, a touch in the popup, or an employee number typed (or entered on the on-screen keypad)
 * followed by Enter; each path stores it in m_empInfo. The save handler runs CheckEmpState on
 * m_empInfo and sets DialogResult only if every check passes. If exactly one employee is found,
 * the window picks that one and closes during load without running the checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using FenteTia.Template;
using System.Collections.ObjectModel;
using GarviTro;
using VeltaVia.Modules.Common;
using GarviTro.BLL.EmployeeManagement;
using System.Transactions;
using ElmeVia.Modules.ParameterSetting;
using QuaviNex;
using ElmeVia.Common;
using System.Windows.Markup;
using System.Data;
namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// HandSelectEmpWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HandSelectEmpWindow
        : WindowBase
    {
        /// <summary>
        /// Backing field for SelectEmpModel.
        /// </summary>
        private emp_staff_info m_selectEmpModel;

        /// <summary>
        /// 选择的员工
        /// </summary>
        public emp_staff_info SelectEmpModel
        {
            get { return m_selectEmpModel; }
            set
            {
                m_selectEmpModel = value;

                // Also writes m_empInfo, so a pick made through this property (for example a popup
                // touch) is the one the save handler checks.
                m_empInfo = m_selectEmpModel;

                if (m_empInfo != null)
                {
                    this.TzxTextBoxExEmpNo.Text = m_empInfo.v_no;
                    this.TzxTextBoxExEmpName.Text = m_empInfo.v_name;
                }
                else
                {
                    this.TzxTextBoxExEmpNo.Text = "";
                    this.TzxTextBoxExEmpName.Text = "";
                }
                OnPropertyChanged("SelectEmpModel");

            }
        }

        /// <summary>
        /// Backing field for EmpListModels, which is rebuilt from the filtered list on each load.
        /// </summary>
        private ObservableCollection<emp_staff_info> m_empListModels;
        public ObservableCollection<emp_staff_info> EmpListModels
        {
            get { return m_empListModels; }
            set
            {
                m_empListModels = value;
                OnPropertyChanged("EmpListModels");
            }
        }

        /// <summary>
        /// 查询的人员
        /// </summary>
        public emp_staff_info m_empInfo;
        /// <summary>
        /// Callers may set this. When its pk equals the pk of the chosen employee, CheckEmpState
        /// returns true at once and skips the lookups.
        /// </summary>
        public emp_staff_info m_crEmpInfo;

        /// <summary>
        /// The filtered list searched by FindEmpForEmpNo when an employee number or job card is
        /// typed.
        /// </summary>
        List<emp_staff_info> m_empInfoLists;

        public HandSelectEmpWindow()
        {
            m_empInfo = null;
            m_crEmpInfo = null;
            m_empInfoLists = new List<emp_staff_info>();
            // Popup offset, filled in by btnSelectEmp_Click and read by CallBackCheck.
            m_point = new Point();
            InitializeComponent();
            // Makes the window its own binding source so the XAML can bind to EmpListModels and
            // SelectEmpModel.
            this.DataContext = this;
        }

        #region 事件
        /// <summary>
        /// 加载员工数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandSelectEmpWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus goes to the number box after loading so typed or keypad digits land there.
            GetSelectEmpData();

            this.TzxTextBoxExEmpNo.Focus();
        }

        private void GetSelectEmpData()
        {
            // The default list. Department mode below replaces it, and gender mode filters it.
            List<emp_staff_info> empInfos = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
            //请选择员工是 性别
            string genderOrDepOrBoyAndGirl = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_gender_whole_or_sex_dep);
            string[] deps = null;

            // Setting "1" selects department mode. A comma-separated value such as "A,B" becomes
            // ["A","B"], and an empty value leaves deps null for the query.
            if (genderOrDepOrBoyAndGirl != null && genderOrDepOrBoyAndGirl == "1")
            {
                //获得选择员工的部门
                string showSelectEmpDep = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_dep_show);

                if (!string.IsNullOrEmpty(showSelectEmpDep))
                {
                    //根据部门名称查找改部门及其下属的人员信息
                    deps = showSelectEmpDep.Split(new Char[] { ',' });
                }
                //查询人员信息
                empInfos = EmployeeManager.Instance.GetEmployeeInfoModelLists(0, deps);
            }
            else
            {
                // In gender mode, "1" keeps i_gender 0 and "2" keeps i_gender 1. Any other value
                // keeps everyone.
                string sex  = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_gender_whole_or_boy_girl);
                if (empInfos != null && empInfos.Count > 0)
                {
                    if (sex == "1")
                    {
                        empInfos = empInfos.Where(x => x.i_gender == 0).ToList();

                    }
                    else if(sex=="2")
                    {
                        empInfos = empInfos.Where(q => q.i_gender == 1).ToList();

                    }
                }
               
                
            }
            // Binds the combo box directly. The popup list binds through EmpListModels, set at the
            // end.
            TzxComboBoxEmpData.ItemsSource = empInfos;

            // A single match is chosen and the dialog closes with DialogResult true. CheckEmpState
            // is not called on this path.
            if (empInfos != null && empInfos.Count == 1)
            {
                //绑定
                TzxComboBoxEmpData.SelectedIndex = 0;
                m_empInfo= empInfos.FirstOrDefault();
                this.DialogResult = true;
                this.Close();
            }
            else
            {
                m_empInfoLists = empInfos;
            }
            EmpListModels = new ObservableCollection<emp_staff_info>(empInfos);
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Saving needs a chosen employee. Then CheckEmpState shows its own message and blocks
            // the close when it returns false.
            if (m_empInfo == null)
            {
                MessageBoxHelper.ShowBox("请选择员工,在保存数据.","警告");
                return;
            }
            bool blnFlag= CheckEmpState(m_empInfo);
            if (blnFlag==false)
            {
                return;
            }
            //检查当前选择服务人员的数据
            this.DialogResult = true;
        }

        /// <summary>
        /// 员工选择发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxComboBoxEmpData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns early if the combo box field is not yet assigned.
            if (TzxComboBoxEmpData == null)
            {
                return;
            }
            // A cleared selection gives null here, which empties both text boxes.
            m_empInfo = TzxComboBoxEmpData.SelectedItem as emp_staff_info;

            if (m_empInfo != null)
            {
                this.TzxTextBoxExEmpNo.Text = m_empInfo.v_no;
                this.TzxTextBoxExEmpName.Text = m_empInfo.v_name;
            }
            else
            {
                this.TzxTextBoxExEmpNo.Text = "";
                this.TzxTextBoxExEmpName.Text = "";
            }
            //赋值
            SelectEmpModel = m_empInfo;
        }

        /// <summary>
        /// 按了员工号的回车，直接查询员工信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxTextBoxExEmpNo_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is the only key that starts a lookup. Digits just edit the text.
            if (e.Key == Key.Return)
            {
                FindEmpForEmpNo();
            }
        }

        /// <summary>
        /// 按员工查询
        /// </summary>
        private void FindEmpForEmpNo()
        {
            // An empty box does nothing, with no message.
            string strEmpNo = this.TzxTextBoxExEmpNo.Text;
            if (string.IsNullOrEmpty(strEmpNo))
            {
                return;
            }

            //查询结果
            if (m_empInfoLists == null || m_empInfoLists.Count == 0)
            {
                string strFormat = string.Format("没有查询服务人员的员工号或工作牌为{0}的人员.", strEmpNo);
                MessageBoxHelper.ShowBox(strFormat,"警告");
                this.TzxTextBoxExEmpNo.Text = "";
                this.TzxTextBoxExEmpName.Text = "";

                return;
            }

            // The first employee whose v_no or v_job_card equals the text exactly wins. Typing
            // "1001" matches either field holding "1001".
            m_empInfo = m_empInfoLists.FirstOrDefault(q => q.v_no == strEmpNo || q.v_job_card == strEmpNo);
            if (m_empInfo != null)
            {
                this.TzxTextBoxExEmpNo.Text = m_empInfo.v_no;
                this.TzxTextBoxExEmpName.Text = m_empInfo.v_name;
                // A match goes straight to the save handler with null arguments, so a valid number
                // plus Enter validates the pick and can close the dialog.
                tzxButtonSave_Click(null, null);
            }
            else
            {
                string strFormat = string.Format("没有查询服务人员的员工号或工作牌为{0}的人员.", strEmpNo);
                MessageBoxHelper.ShowBox(strFormat,"警告");

                // On a miss both boxes are cleared, but m_empInfo is left null from the search.
                this.TzxTextBoxExEmpNo.Text = "";
                this.TzxTextBoxExEmpName.Text = "";
            }

        }

        /// <summary>
        /// 检查当前服务的员工
        /// 正常，休假，休息，处理结算中
        /// </summary>
        /// <returns></returns>
        private bool CheckEmpState(emp_staff_info selEmp)
        {
            //选择的人员
            if (m_crEmpInfo != null && m_crEmpInfo.pk == selEmp.pk)
            {
                // The employee already held in m_crEmpInfo passes without reloading.
                return true;
            }

            bool blnFlag = true;
            string strEmpNo = selEmp.v_no;
            //员工信息
            emp_staff_info empItem = EmployeeManager.Instance.GetEmployeeInfoModel(selEmp.pk);
            if (empItem == null)
            {
                string strFromat = string.Format("员工编码或工牌为[{0}]的员工没有当前门店权限.不允许派工", strEmpNo);
                MessageBoxHelper.ShowBox(strFromat,"警告");
                blnFlag = false;
                return blnFlag;
            }


            //休假
            if (empItem.i_js_flag == 0)
            {
                // The checks run in order: missing record, i_js_flag 0 (on leave), i_type 2, then
                // the i_type 1 schedule check. The first failure shows a box and returns false.
                string strFormat = string.Format("员工编码或工牌号为[{0}]的人员正在休假.\n不允许派工！", strEmpNo);
                MessageBoxHelper.ShowBox(strFormat,"警告");
                blnFlag = false;
                return blnFlag;
            }
                //判断其无员状态
            else if (empItem.i_type == 2)
            {
                // i_type 2 always fails. i_status 2 and 3 replace this default message with a more
                // specific one.
                string strFormat = string.Format("员工编码或工牌号为[{0}]的人员正在无员服务中.\n不允许派工！", empItem.v_no);

                if (empItem.i_status == 2)
                {
                   

                    // Time left until t_xx_time is computed against the local clock.
                    TimeSpan timeSpan = empItem.t_xx_time.Value - System.DateTime.Now;
                    // Minutes is the minutes part of the span (0 to 59), so an end 25 minutes
                    // ahead shows 25. A past end, or one less than a minute away, keeps the
                    // default of 1.
                    int minute = 1;
                    if (timeSpan.Minutes > 0)
                    {
                        minute = timeSpan.Minutes;
                    }


                    strFormat = string.Format("员工编码或工牌号为[{0}]的人员正在休息中.\n预计[{1}]分钟之后结束,不允许派工.", empItem.v_no, minute);
                }
                else if (empItem.i_status == 3)
                {
                    // Shows only the hour and minute of t_qj_js_time, for example 14 and 5 for
                    // 14:05.
                    strFormat = string.Format("员工编码或工牌号为[{0}]的人员数据计算处理中.\n预计[{1}点{2}分]之后结束,不允许派工.", empItem.v_no, empItem.t_qj_js_time.Value.Hour,empItem.t_qj_js_time.Value.Minute);
                }
                MessageBoxHelper.ShowBox(strFormat,"警告");
                blnFlag = false;
                return blnFlag;
            }

            // Only i_type 1 employees get the schedule check, and only when the automatic
            // management setting is "1".
            if (empItem.i_type == 1)
            {
                //可以编班
                string strIsShiftgroupClassed = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_automatic_managementopen_state);
                if (strIsShiftgroupClassed == "1")
                {
                    base_attendance_shift_user currentShift = null;
                    base_server_work_user serverinfo = null;

                    // Defaults to "0" and is read from the system parameter only when auto-sorting
                    // is "1". With auto-sorting off, neither lookup runs, both records stay null,
                    // and the check passes.
                    string v_row_clock_type = "0";
                    //排钟是否启用排钟
                    string i_staff_autosort_staff_state = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_autosort_staff_state);
                    if (i_staff_autosort_staff_state == "1")
                    {
                        v_row_clock_type = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_row_clock_type);
                        // "1" looks up the attendance shift and "0" looks up the reservation
                        // record. Any other value runs neither lookup, and the else branch below
                        // then sees a null serverinfo.
                        if (v_row_clock_type == "1")
                        {
                            currentShift = GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.GetEmpPkToAttendanceShitModel(empItem.pk);
                        }
                        else if (v_row_clock_type == "0")
                        {
                            //排期编班
                            serverinfo = GarviTro.BLL.ServerRulesManagment.RulesManager.Instance.GetUserReservationInfoToStaffModel(empItem.pk);

                        }
                    }

                    // Each branch shows the message and clears blnFlag when its looked-up record
                    // is not null.
                    if (v_row_clock_type == "1")
                    {
                        //人事班次
                        if (currentShift != null)
                        {
                            string strFormat = string.Format("员工编码或工牌号为[{0}]的员工没有排班.禁止派工.", empItem.v_no);
                            MessageBoxHelper.ShowBox(strFormat,"警告");
                            blnFlag = false;
                        }
                    }
                    else
                    {
                        //排期编班数据
                        if (serverinfo != null)
                        {
                            string strFormat = string.Format("员工编码或工牌号为[{0}]的员工没有排班.禁止派工.", empItem.v_no);
                            MessageBoxHelper.ShowBox(strFormat,"警告");
                            blnFlag = false;
                        }

                    }

                }
            }


            // Still true unless the schedule branch cleared it.
            return blnFlag;
        }
        #endregion

        #region 按钮数据

        /// <summary>
        /// 点击数字时的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void numberButton_Click(object sender, RoutedEventArgs e)
        {
            // Focus must be on the number box before SendKeys, because SendKeys posts to whatever
            // GetFocus returns.
            this.TzxTextBoxExEmpNo.Focus();
            //获得当前字符
            Button btn = (sender as Button);
            // The button's content is used as the digit. Content outside 0 to 9 matches no case
            // and sends nothing.
            string strNumb = btn.Content.ToString();
            // Each digit maps to its own fixed key code, which is posted as a key-down.
            switch (strNumb)
            {
                case "0":
                    SendKeys(byte.Parse("96"));
                    break;
                case "1":
                    SendKeys(byte.Parse("97"));
                    break;
                case "2":
                    SendKeys(byte.Parse("98"));
                    break;
                case "3":
                    SendKeys(byte.Parse("99"));
                    break;
                case "4":
                    SendKeys(byte.Parse("100"));
                    break;
                case "5":
                    SendKeys(byte.Parse("101"));
                    break;
                case "6":
                    SendKeys(byte.Parse("102"));
                    break;
                case "7":
                    SendKeys(byte.Parse("103"));
                    break;
                case "8":
                    SendKeys(byte.Parse("104"));
                    break;
                case "9":
                    SendKeys(byte.Parse("105"));
                    break;
            }
        }

        /// <summary>
        /// 点击退格箭头
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonBackSpace_Click(object sender, RoutedEventArgs e)
        {
            // Does not move focus first, so the key goes to whatever control holds focus.
            SendKeys(byte.Parse("8"));
        }

        /// <summary>
        /// 点击清除按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            // Clears only the text. m_empInfo keeps the earlier pick, so saving still checks that
            // employee.
            this.TzxTextBoxExEmpNo.Text = "";
            this.TzxTextBoxExEmpName.Text = "";
        }

        #endregion

        #region 


        /// <summary>
        /// 输入文本
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private void SendKeys(byte key)
        {
            //链接当前线程输入
            AttachThreadInput();

            // GetFocus reports focus for the caller's input queue. The attach above lets it see
            // the foreground thread's focus. PostMessage queues the key-down without waiting for
            // it to be handled.
            int IparentProcessMainWindow = Win32API.GetFocus();
            Win32API.PostMessage(IparentProcessMainWindow, Win32API.WM_KEYDOWN, key, 0);
            //释放资源
            ReleaseThreadInputs();
        }

        /// <summary>
        /// 附件一个线程里边的输入
        /// </summary>
        private void AttachThreadInput()
        {
            int foregroundWindow = Win32API.GetForegroundWindow();
            int processId = 0;
            // Finds the thread that owns the foreground window, so its input can be joined with
            // this thread's input.
            int windowThreadId = Win32API.GetWindowThreadProcessId(foregroundWindow, processId);
            int currentThreadId = Win32API.GetCurrentThreadId();
            int attach = 1;
            // A value of 1 attaches the two input queues. ReleaseThreadInputs must undo this after
            // the key is posted.
            Win32API.AttachThreadInput(windowThreadId, currentThreadId, attach);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        private void ReleaseThreadInputs()
        {
            int foregroundWindow = Win32API.GetForegroundWindow();
            int processId = 0;
            int windowThreadId = Win32API.GetWindowThreadProcessId(foregroundWindow, processId);
            int currentThreadId = Win32API.GetCurrentThreadId();

            // A value of 0 detaches the queues joined by AttachThreadInput. The foreground thread
            // is looked up again rather than saved.
            int attach = Convert.ToInt32(0);
            Win32API.AttachThreadInput(windowThreadId, currentThreadId, attach);
        }



        #endregion

        #region popup

        Point m_point;
        private void btnSelectEmp_Click(object sender, RoutedEventArgs e)
        {
            // Takes the button's top-left corner in window coordinates and shifts it by (-15,
            // -70). A button at (200, 300) gives (185, 230).
            Window window = Window.GetWindow(btnSelectEmp);
            this.m_point = this.btnSelectEmp.TransformToAncestor(window).Transform(new Point(0, 0));
            m_point = new Point(m_point.X - 15, m_point.Y - 70);
            // With Placement set to Custom, WPF calls CallBackCheck to position the popup relative
            // to wrapSelectEmp.
            this.popSelectEmps.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(CallBackCheck);
            this.popSelectEmps.PlacementTarget = wrapSelectEmp;
            this.popSelectEmps.Placement = PlacementMode.Custom;
            this.popSelectEmps.IsOpen = true;
        }


        /// <summary>
        /// 回调
        /// </summary>
        /// <param name="popupSize"></param>
        /// <param name="targetSize"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private CustomPopupPlacement[] CallBackCheck(Size popupSize, Size targetSize, Point offset)
        {
            // Offers exactly one placement, using the offset stored by btnSelectEmp_Click and
            // ignoring the sizes passed in. CustomPopupPlacement is a struct, so the array element
            // can be assigned in place.
            CustomPopupPlacement[] ttplist = new CustomPopupPlacement[1];

            ttplist[0].Point = m_point;

            return ttplist;

        }


        /// <summary>
        /// 触摸时选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_TouchDown(object sender, TouchEventArgs e)
        {
            // Each popup item's Border carries its employee as DataContext. Touching an item sets
            // SelectEmpModel, which also fills the text boxes and m_empInfo.
            Border border = sender as Border;
            emp_staff_info empInfo = border != null ? border.DataContext as emp_staff_info : null;
            if (empInfo != null)
            {
                SelectEmpModel = empInfo;
            }
        }



        #endregion







    }
}
