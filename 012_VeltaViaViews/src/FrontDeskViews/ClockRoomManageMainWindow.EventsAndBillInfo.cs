/*
 * Handles the staff window's user actions and builds display text for bill items. Button_Click
 * reads an employee number, looks the employee up and checks their shift data, then switches
 * status between 0 and 1, or opens the leave window for status 3. It then saves the record,
 * records attendance, reloads the lists and writes an operator log. The selection handler shares
 * dic_ListBoxAll and m_lastSelectedDepartmentPk with the rest of the partial class, and the drag
 * handler shares m_isDragging, _currentEmpStaffModel and _adornerLayer. Closing the window needs
 * an authority check; once it is closed, a server logout is started and the process exits. The two
 * CreateBillItemInfo overloads turn a bill item into text with &#10; line escapes, and parameter
 * settings decide which parts are included.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using FenteTia.Template;
using FenteTia.Controls.ListBoxs;
using VeltaVia.Modules;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using QuaviNex;
using QuaviNex.Core;
using static QuaviNex.Core.DataServerHelper;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.SchedulingManager;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// 经理助理管理
    /// </summary>
    public partial class ClockRoomManageMainWindow : WindowBase
    {
        //================================================================

        #region 自定义方法
        /// <summary>
        /// 置底
        /// </summary>
        /// <param name="model"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToDownSequenceNo(WordStaffInfo model)
        {
            // Any exception ends the method silently, and then no status message is shown.
            try
            {
                // List.Remove drops only the first matching entry. A model listed once therefore
                // ends up at the end with a single entry, and a model not yet listed is simply
                // appended.
                SchedulingWorkManager.m_trueWorkList.Remove(model);
                if (SchedulingWorkManager.m_trueWorkList == null || SchedulingWorkManager.m_trueWorkList.Count == 0)
                {
                    SchedulingWorkManager.m_trueWorkList.Add(model);
                }
                else
                {
                    // Inserting at index Count puts the model after the last element, the same
                    // position Add gives in the other branch. For example, with 3 entries left it
                    // lands at index 3.
                    SchedulingWorkManager.m_trueWorkList.Insert(SchedulingWorkManager.m_trueWorkList.Count, model);
                }
                new StatusWindow().TransitStatus("修改成功", 2);
            }
            catch { }
        }
        #endregion

        //================================================================

        #region 事件及方法

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnVisibleNav_Click(object sender, RoutedEventArgs e)
        {
            // After either branch, btnVisibleNav and btnCollapseNav show opposite states. A Hidden
            // btnVisibleNav matches neither branch, so nothing changes.
            if (btnVisibleNav.Visibility == Visibility.Visible)
            {
                btnVisibleNav.Visibility = Visibility.Collapsed;
                gridBtnList.Visibility = Visibility.Collapsed;
                btnCollapseNav.Visibility = Visibility.Visible;
            }
            else if (btnVisibleNav.Visibility == Visibility.Collapsed)
            {
                btnVisibleNav.Visibility = Visibility.Visible;
                gridBtnList.Visibility = Visibility.Visible;
                btnCollapseNav.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 显示或收起操作面板：0 为操作按钮列表（与展开、收起按钮联动），1 为整个操作栏
        /// </summary>
        /// <param name="index">面板序号</param>
        /// <param name="isShow">是否显示</param>
        private void PanelControlGridShow(int index, bool isShow)
        {
            // Index 0 sets the same three states as btnVisibleNav_Click, where isShow true is the
            // expanded state. Any index other than 0 or 1 changes nothing.
            if (index == 0)
            {
                btnVisibleNav.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
                gridBtnList.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
                btnCollapseNav.Visibility = isShow ? Visibility.Collapsed : Visibility.Visible;
            }
            else if (index == 1)
            {
                gridOperation.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 开始加载员工班牌（派钟的员工加入语音播报）并开启状态的定时刷新
        /// </summary>
        private void OnLeaderMessageAndSpeak()
        {
            // The data load is started before the refresh loop.
            StartLoadData();
            StartRefreshLoop();
        }

        /// <summary>
        /// 搜索员工信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Any exception ends the method without a message. Steps already done, such as
            // UpdateEmployeeInfo, stay done.
            try
            {
                // Because of Trim, a box holding only spaces counts as empty and shows the prompt.
                String empNO = this.ZenrarenTextBoxExNo.Text.Trim();
                if (String.IsNullOrEmpty(empNO))
                {
                    new StatusWindow().TransitStatus("请输员工编号", 2);
                    return;
                }
                emp_staff_info model = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(empNO);
                if (model == null)
                {
                    new StatusWindow().TransitStatus("员工编号错误", 2);
                    // SelectAll keeps the wrong number highlighted, so the next typing replaces
                    // it.
                    this.ZenrarenTextBoxExNo.SelectAll();
                    return;
                }
                // The employee needs a server work record whose shift resolves before any status
                // change. Each missing piece stops the method with its own message.
                base_new_server_work work = AttendanceShiftManager.Instance.GetEmpPKToServerWorkModel(model.pk);
                if (work == null)
                {
                    new StatusWindow().TransitStatus("该员工未安排班次信息！", 2);
                    return;
                }
                // i_bc_pk is read with .Value, so a work record without a shift key throws and the
                // outer catch ends the method silently.
                base_attendance_shift shiftmodel = AttendanceShiftManager.Instance.GetAllCouponsModel(work.i_bc_pk.Value);
                if (shiftmodel == null)
                {
                    new StatusWindow().TransitStatus("该员工未安排班次休息时间信息！", 2);
                    return;
                }
                // Status 3 (on leave) opens the end-leave window for the employee and returns straight away, so
                // none of the on/off duty updates or the operator log at the end of this method
                // run for it.
                if (model.i_status == 3)
                {
                    new ClockRoomManager.ReportonLeaveWindow { Owner = this, staffInfoModel = model }.ShowDialog();
                    LoadListBoxData();
                    return;
                }
                // Status 1 switches the employee to status 0. Every other status, except 3 handled
                // above, switches them to status 1.
                if (model.i_status == 1)
                {
                    bool ip;
                    // An employee is blocked only when a prestore item key is set and i_type is 1.
                    // For example, a key with i_type 2 is not blocked, and the key is cleared
                    // below.
                    if (!String.IsNullOrEmpty(model.v_prestore_item_key) && model.i_type == 1)
                    {
                        ip = true;
                    }
                    else ip = false;
                    if (ip)
                    {
                        new StatusWindow().TransitStatus("员工正在消费中", 2);
                        return;
                    }
                    // Type, alone time and item key are reset together, so the record returns to a
                    // plain status 0.
                    model.i_type = 0;
                    model.i_status = 0;
                    model.t_alone_time = null;
                    model.v_prestore_item_key = null;
                    EmployeeManager.Instance.UpdateEmployeeInfo(model);
                    ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.EmpSystemLoggerMessage(model, null, "取消在钟");
                    // The second argument, 0 here and 1 in the other branch, matches the new
                    // i_status value.
                    ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.AddAttendanceRecord(model, 0, 0, "", true);
                    this.ZenrarenTextBoxExNo.Text = "";
                }
                else
                {
                    // Any positive i_type is reset to 0, and a negative value is left as it is.
                    if (model.i_type > 0)
                    {
                        model.i_type = 0;
                    }
                    // t_sb_time is stamped with the local clock when the employee moves to status
                    // 1.
                    model.t_sb_time = DateTime.Now;
                    model.i_status = 1;
                    EmployeeManager.Instance.UpdateEmployeeInfo(model);
                    ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.EmpSystemLoggerMessage(model, null, "在钟");
                    ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.AddAttendanceRecord(model, 1, 0, "", true);
                    this.ZenrarenTextBoxExNo.Text = "";
                }
                // Refresh the view through LoadListBoxData before writing the operator log. Both
                // branches that toggle duty reach this point; the early returns above do not.
                LoadListBoxData();
                // The log text names the current operator, the employee and the local time, but
                // not which way the status moved.
                string context = String.Format("操作人【{0}】【{1}】修改员工【{2}】【{3}】状态！{4}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, model.v_no, model.v_name, DateTime.Now);
                SystemLogger.InsertLoggerToSystem("修改其他", context, 0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 点击回车
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxTextBoxExNo_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the same path as the search button, but only after the authority check
            // passes. Other keys are ignored.
            if (e.Key == Key.Enter)
            {
                if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(""))
                {
                    return;
                }
                // Button_Click does not read its arguments, so null sender and args are fine.
                Button_Click(null, null);
            }
        }

        #endregion

        /// <summary>
        /// 定时查询操作界面关闭方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void notifyIcon1_Click(object sender, EventArgs e)
        {

            try
            {
                // The logout is started with no callback and is not waited on before
                // Environment.Exit ends the process with code 0. Errors from starting it are
                // ignored.
                QuaviNex.Core.DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch { }
            Environment.Exit(0);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ListBox_SelectionChanged(object sender, MouseButtonEventArgs e)
        {
            //获取选择的对象
            try
            {
                // A click does something only if the sender is a ZenrarenListBoxEx whose selected
                // item is an AttendanceStaffInfo. Other senders or items leave the stored
                // selection unchanged.
                AttendanceStaffInfo eventList = null;
                FenteTia.Controls.ListBoxs.ZenrarenListBoxEx candView = sender as FenteTia.Controls.ListBoxs.ZenrarenListBoxEx;
                if (candView != null)
                {
                    eventList = candView.SelectedItem as AttendanceStaffInfo;
                }
                if (eventList != null)
                {
                    FenteTia.Controls.ListBoxs.ZenrarenListBoxEx listBoxEx = sender as FenteTia.Controls.ListBoxs.ZenrarenListBoxEx;
                    // dic_ListBoxAll keeps the first list box seen for each department key. Later
                    // clicks in that department do not replace it.
                    if (!dic_ListBoxAll.ContainsKey(eventList.StaffModel.i_department_pk.Value))
                    {
                        // i_department_pk is read with .Value, so a staff record without a
                        // department throws and the catch drops the click.
                        dic_ListBoxAll.Add(eventList.StaffModel.i_department_pk.Value, listBoxEx);
                    }
                    // When the selection moves to another department, clear the selection in the
                    // list box stored for the previous key in m_lastSelectedDepartmentPk. That way only one list
                    // shows a selected staff member at a time.
                    if (eventList.StaffModel.i_department_pk != m_lastSelectedDepartmentPk)
                    {
                        if (dic_ListBoxAll.ContainsKey(m_lastSelectedDepartmentPk))
                        {
                            dic_ListBoxAll[m_lastSelectedDepartmentPk].SelectedItem = null;
                        }
                        // Example: select in department 5, then in department 8. The list stored
                        // for 5 loses its selection, and m_lastSelectedDepartmentPk becomes 8.
                        m_lastSelectedDepartmentPk = eventList.StaffModel.i_department_pk.Value;
                    }

                    // The clicked entry is stored even when it is in the same department as the
                    // previous one.
                    SelectEmpStaffModel = eventList;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// 显示登录的窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // When the authority check fails, the close is cancelled, the window stays open and
            // Window_Closed does not run.
            if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(""))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 窗体关闭：注销服务连接并结束程序
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Same shutdown as notifyIcon1_Click: an unawaited logout start with errors
                // ignored, then the process exits.
                IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch
            {
            }
            Environment.Exit(0);
        }

        /// <summary>
        /// 指定拉牌记录
        /// </summary>
        /// <param name="e"></param>
        private string CreateBillItemInfo(string num, bill_prestore_item e)
        {

            // The text is built in this order: optional clock type, number, input-time label,
            // optional room and order number, a fixed label, and the item line when enabled.
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            string detil = "";

            try
            {
                //点钟类型     2016-04
                string _clockWayString = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_play_clock_itme_way);
                // Clock-type text is added only when the setting is the string "1". The first
                // non-empty source field wins in the order shown. If none is set, an empty type
                // plus the separator is still appended. With this setting on and e null, the field
                // reads throw and the method returns the empty detil.
                if (_clockWayString == "1")
                {
                    string clock = "";
                    if (!String.IsNullOrEmpty(e.v_no_specify_guest_no))
                    {
                        clock = "不指定";
                    }
                    else if (!String.IsNullOrEmpty(e.v_specify_guest_no))
                    {
                        clock = "指定";
                    }
                    else if (!String.IsNullOrEmpty(e.v_call_clock_no))
                    {
                        clock = "呼叫";
                    }
                    else if (!String.IsNullOrEmpty(e.v_select_clock_no))
                    {
                        clock = "翻牌";
                    }
                    else if (!String.IsNullOrEmpty(e.v_overtime_no))
                    {
                        clock = "钟加";
                    }
                    else if (!String.IsNullOrEmpty(e.v_addbell_clock_no))
                    {
                        clock = "升钟";
                    }
                    // &#10; is the XML escape for a line feed. The text is built with these
                    // escapes instead of real newlines.
                    str.Append(clock + "; &#10;");
                }

                //编号                
                string print_num = "";
                // Copying num char by char gives the same text as num. A null num throws here, and
                // the method returns empty.
                foreach (var s in num)
                {
                    print_num += s;
                }
                str = str.Append("编号: " + print_num + "&#10;");

                str.Append("输入时间: &#10;");

                string model = "";
                if (e != null)
                {
                    //房号，单号的选择
                    if (!String.IsNullOrEmpty(e.v_room_no))
                    {
                        // Room setting "1" prints the room name. Any other value spells the room
                        // number char by char with spaces, so "305" becomes "房间: 3 0 5 ; &#10;".
                        string clock = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_play_room_way);
                        if (clock == "1")
                        {
                            str.Append(e.v_room_name + "; &#10;");
                        }
                        else
                        {
                            string rv = "";
                            foreach (var s in e.v_room_no)
                            {
                                rv += s + " ";
                            }
                            str.Append("房间: " + rv + "; &#10;");
                        }
                    }
                    if (!String.IsNullOrEmpty(e.v_sp_no))
                    {
                        // The order number is printed only when its own setting is "1". Otherwise
                        // nothing is added for it.
                        string clock = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_play_handno);
                        if (clock == "1")
                        {
                            str.Append("单号：" + e.v_sp_no + "; &#10; ");
                        }
                    }
                    // The item text is prepared here but appended only at the end, after the fixed
                    // label, and only when the item setting is "1".
                    model = "项目：" + e.v_item_name + "; &#10; ";
                }
                str.Append("编号+房间+口岸 &#10; ");

                //服务项目
                string itemname = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_play_clock_itme);
                // When e is null, model stays empty, so the item line is skipped whatever the
                // setting.
                if (itemname == "1" && !string.IsNullOrEmpty(model))
                {
                    str.Append(model);
                }
                return str.ToString();
            }
            catch
            { }
            // Reached only after an exception, when detil is still empty.
            return detil;
        }

        /// <summary>
        /// Returns text only when the clock-type setting is "1" and one of the six source fields is
        /// set, and an empty string in every other case. Unlike the other overload, it adds nothing
        /// for an empty type and adds no number, room or item parts. There is no try block, so a
        /// null e raises the exception to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CreateBillItemInfo(bill_prestore_item e)
        {
            String datil = "";
            //点钟类型     2016-04
            string _clockWayString = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_play_clock_itme_way);
            if (_clockWayString == "1")
            {
                string clock = "";
                if (!String.IsNullOrEmpty(e.v_no_specify_guest_no))
                {
                    clock = "不指定";
                }
                else if (!String.IsNullOrEmpty(e.v_specify_guest_no))
                {
                    clock = "指定";
                }
                else if (!String.IsNullOrEmpty(e.v_call_clock_no))
                {
                    clock = "呼叫";
                }
                else if (!String.IsNullOrEmpty(e.v_select_clock_no))
                {
                    clock = "翻牌";
                }
                else if (!String.IsNullOrEmpty(e.v_overtime_no))
                {
                    clock = "钟加";
                }
                else if (!String.IsNullOrEmpty(e.v_addbell_clock_no))
                {
                    clock = "升钟";
                }
                // Example: with only v_call_clock_no set, the result is "打印时间:&#10;呼叫;&#10;".
                if (!String.IsNullOrEmpty(clock))
                {
                    datil = "打印时间:&#10;" + clock + ";&#10;";
                }


            }
            return datil;
        }

        //=======================拖动员工上班位置========================
        #region
        private void Listview_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                FenteTia.Controls.ListBoxs.ZenrarenListBoxEx listBox = sender as FenteTia.Controls.ListBoxs.ZenrarenListBoxEx;
                if (listBox == null) return;
                // Only a left-button press can start a drag. Other buttons do nothing.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // m_isDragging is set before the hit test and reset to false on every path that
                    // does not start a drag.
                    m_isDragging = true;
                    Point location = e.GetPosition(listBox);  //获取鼠标相对控件的位置
                    // The visual hit at the mouse point is where the search for the enclosing
                    // ListBoxItem and list box starts.
                    var hitTest = VisualTreeHelper.HitTest(listBox, location); //获取鼠标下具体的的某个元素
                    if (hitTest == null)
                    {
                        m_isDragging = false;
                        return;
                    }
                    var nodeElement = VeltaVia.Common.ZenrarenHelpr.FindAncestor<ListBoxItem>(hitTest.VisualHit);//找到位于拖拽节点上的某个元素，比如ListBoxItem。
                    var sourceView = VeltaVia.Common.ZenrarenHelpr.FindAncestor<FenteTia.Controls.ListBoxs.ZenrarenListBoxEx>(hitTest.VisualHit);

                    if (sourceView != null && nodeElement != null)
                    {
                        try
                        {
                            // The dragged staff entry is kept in _currentEmpStaffModel. If the
                            // item's content is not an AttendanceStaffInfo, the drag is cancelled.
                            _currentEmpStaffModel = nodeElement.Content as AttendanceStaffInfo;
                            if (_currentEmpStaffModel == null)
                            {
                                this.m_isDragging = false;
                                return;
                            }
                            var pool = sender as Button;
                            var adorner = new VeltaVia.Modules.DragDropHelper.DragDropAdorner(nodeElement);
                            this._adornerLayer = AdornerLayer.GetAdornerLayer(listBox);
                            // If the list box has no adorner layer, Add throws and the inner catch
                            // clears m_isDragging.
                            this._adornerLayer.Add(adorner);

                            DataObject data = new DataObject(_currentEmpStaffModel);
                            // DoDragDrop blocks until the drag ends and offers only the Copy
                            // effect, with the staff object as the data.
                            DragDrop.DoDragDrop(listBox, data, DragDropEffects.Copy);
                            if (this._adornerLayer != null)
                            {
                                // Clearing _adornerLayer after removal ensures the adorner is not
                                // removed twice.
                                this._adornerLayer.Remove(adorner);
                                this._adornerLayer = null;
                            }
                        }
                        catch
                        {
                            this.m_isDragging = false;
                        }
                    }
                    else
                    {
                        this.m_isDragging = false;
                    }

                }
            }
            catch
            {
                // Any other failure also clears the drag flag.
                this.m_isDragging = false;
            }
        }
        #endregion
    }
}
