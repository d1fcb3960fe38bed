/*
 * Shows a self-refreshing board of staff who hold a bill item, and lets the front desk act on the
 * selected row. On load and every five seconds, bindEmpClockInfoList rebuilds UpClockModelList
 * from employee, bill item and serve records. It computes bellfall, remaining and overrun minutes,
 * copies overrun rows into EmpSuperClockList, and restores the previous selection by staff pk.
 * Selecting a row fills EmpUpItemList with that staff's serve records for items on the same bill.
 * btn_Click routes each button by its Name to checks, a system log entry and a dialog or service
 * call, then rebuilds the board and pushes room info to the main screen through
 * BellMessageManager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using ElmeVia.Modules.BellDeviceMsgManager;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.SchedulingManager;
using VeltaVia.Modules.ClockRowRulesManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.EmployeeWindow.ClockUpControl;
using VeltaVia.Views.FrontDeskViews.EmpTechnician;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using FenteTia.Template;
using FenteTia.Controls.Buttons;
using GarviTro;
using System.Windows.Threading;
using GarviTro.VersionManager;
using QuaviNex.Common;

namespace VeltaVia.Views.FrontDeskViews.EmployeeWindow
{
    /// <summary>
    /// ClockUpControlWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ClockUpControlWindow : WindowBase
    {
        /// <summary>
        /// One row per employee who has a resolvable bill item and a serve record. The list is
        /// cleared and refilled on each refresh, so rows are new objects every time, and each row
        /// holds a non-null StaffModel, PrestoreModel and ServerModel.
        /// </summary>
        private ObservableCollection<EmpUpClockClassModel> _upClockModelList = new ObservableCollection<EmpUpClockClassModel>();
        public ObservableCollection<EmpUpClockClassModel> UpClockModelList
        {
            get { return _upClockModelList; }
            set { _upClockModelList = value; OnPropertyChanged("UpClockModelList"); }
        }

        /// <summary>
        /// Row the action buttons work on; they read StaffModel and PrestoreModel from it. A
        /// refresh reassigns it to the fresh row object for the same staff.
        /// </summary>
        private EmpUpClockClassModel _selectClockModel;
        public EmpUpClockClassModel SelectClockModel
        {
            get { return _selectClockModel; }
            set { _selectClockModel = value; OnPropertyChanged("SelectClockModel"); }
        }
        /// <summary>
        /// Subset of UpClockModelList holding the same row objects whose computed bellfall time has
        /// already passed, that is, where csTime is below zero.
        /// </summary>
        private ObservableCollection<EmpUpClockClassModel> _empSuperClockList = new ObservableCollection<EmpUpClockClassModel>();
        public ObservableCollection<EmpUpClockClassModel> EmpSuperClockList
        {
            get { return _empSuperClockList; }
            set { _empSuperClockList = value; OnPropertyChanged("EmpSuperClockList"); }
        }
        /// <summary>
        /// Detail rows for the selected staff, filled by bindEmpClockInfoModelList and emptied when
        /// nothing is selected.
        /// </summary>
        private ObservableCollection<EmpUpClockClassModel> _empUpItemList = new ObservableCollection<EmpUpClockClassModel>();
        public ObservableCollection<EmpUpClockClassModel> EmpUpItemList
        {
            get { return _empUpItemList; }
            set { _empUpItemList = value; OnPropertyChanged("EmpUpItemList"); }
        }

        /// <summary>
        /// Last non-null selection, kept across refreshes so bindEmpClockInfoList can find the same
        /// staff again by pk. Once set, the shown code only ever replaces it with another non-null
        /// row.
        /// </summary>
        private EmpUpClockClassModel lastSelectClockModel = null;
        public ClockUpControlWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the board once right away, then hands refreshing to a timer so the minute counts
        /// keep moving while the window is open.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            bindEmpClockInfoList();
            // DispatcherTimer ticks on the UI thread, so Dt_Tick can clear and refill the bound
            // collections directly. With a 5000 ms interval, the remaining and overrun minutes
            // shown are at most about five seconds old.
            DispatcherTimer dt = new DispatcherTimer();
            dt.Interval = TimeSpan.FromMilliseconds(5000);
            dt.Tick += Dt_Tick;
            dt.Start();
        }

        private void Dt_Tick(object sender, EventArgs e)
        {
            bindEmpClockInfoList();
        }

        /// <summary>
        /// 获取技师管理对应的计时数据
        /// </summary>
        private void bindEmpClockInfoModelList(EmpUpClockClassModel selectClockModel)
        {
            // Rebuilds the detail list. For each bill item that shares the selected row's bill
            // number (v_bills_no), it looks up the selected staff's serve records for that item's
            // dish key. It then adds rows labelled and timed the same way as the main board.
            EmpUpItemList.Clear();
            if (selectClockModel.StaffModel != null)
            {
                var itemList = BillsManager.Instance.GetPrestoreItemsDDModel(selectClockModel.PrestoreModel.v_bills_no,false);
                EmpUpClockClassModel temp1;
                foreach (var item in itemList)
                {
                    temp1 = new EmpUpClockClassModel();
                    temp1.StaffModel = selectClockModel.StaffModel;
                    temp1.PrestoreModel = item;
                    var serverList = EmployeeManager.Instance.getEmpServerItemList(selectClockModel.StaffModel.pk, item.v_dishes_key);
                    if (serverList != null && serverList.Count > 0)
                    {
                        foreach (var temp2 in serverList)
                        {
                            temp1.ServerModel = temp2;
                            // i_clock_way codes 0 to 5 map to fixed display labels; any other code
                            // leaves Type as the new model had it.
                            switch (temp2.i_clock_way)
                            {
                                case 0: temp1.Type = "钟"; break;
                                case 1: temp1.Type = "点钟"; break;
                                case 2: temp1.Type = "超点"; break;
                                case 3: temp1.Type = "包钟"; break;
                                case 4: temp1.Type = "留客"; break;
                                case 5: temp1.Type = "点异钟"; break;
                            }
                            // Bellfall time adds the staff's own i_service_time, not an
                            // item-specific length, to the record's t_sz_time. For example,
                            // t_sz_time 14:00 with i_service_time 90 gives 15:30:00. Records
                            // without t_sz_time get no bellfall text.
                            if (temp2.t_sz_time != null)
                                temp1.BellfallTime = temp2.t_sz_time.Value.AddMinutes(selectClockModel.StaffModel.i_service_time.Value).ToString("yyyy-MM-dd HH:mm:ss");
                            EmpUpItemList.Add(temp1);
                        }
                    }
                }
            }
        }
        private void bindEmpClockInfoList()
        {
            // Both lists are emptied together so that EmpSuperClockList is rebuilt as a subset of
            // the new board and keeps no stale rows.
            UpClockModelList.Clear(); EmpSuperClockList.Clear();
            var itemList = EmployeeManager.Instance.GetJSDepartmentEmployeeInfoModelLists(0);
            if (itemList != null && itemList.Count > 0)
            {
                EmpUpClockClassModel temp1;
                foreach (var temp2 in itemList)
                {
                    temp1 = new EmpUpClockClassModel();
                    // Staff with no current bill item key are not put on the board, and neither
                    // are staff whose item key no longer resolves to a bill item.
                    if (string.IsNullOrEmpty(temp2.v_prestore_item_key)) continue;
                    temp1.StaffModel = temp2;
                    var itemTemp1 = BillsManager.Instance.GetPrestoreItemModel(temp2.v_prestore_item_key);
                    if (itemTemp1 == null) continue;
                    var serverTemp1 = EmployeeManager.Instance.getEmpServeItemModel(temp2.pk, temp2.v_prestore_item_key);
                    // When the staff has a bill item but no serve record for it, one is created on
                    // the fly. The tag is 1 if t_alone_time is set and 0 otherwise. The lookup is
                    // then repeated, and the staff is skipped if it still finds nothing. After
                    // this block, serverTemp1 is non-null for the rest of the loop body.
                    if (serverTemp1 == null)
                    {
                        #region
                        int i_tag = 0;
                        if (temp2.t_alone_time != null)
                        {
                            i_tag = 1;
                        }
                        EmpMcbManager.AddEmpServeItem(temp2, itemTemp1, i_tag);
                        serverTemp1 = EmployeeManager.Instance.getEmpServeItemModel(temp2.pk, temp2.v_prestore_item_key);
                        if (serverTemp1 == null)
                        {
                            continue;
                        }
                        #endregion
                    }
                    if (serverTemp1 != null)
                    {
                        temp1.ServerModel = serverTemp1;
                        // For i_status 0, the start time is blanked on ServerModel, which is the
                        // same object as serverTemp1. The bellfall check further down therefore
                        // also sees null, so the row shows no bellfall time and no overrun.
                        if (temp1.ServerModel.i_status == 0)
                        {
                            temp1.ServerModel.t_sz_time = null;
                        }
                        switch (serverTemp1.i_clock_way)
                        {
                            case 0: temp1.Type = "钟"; break;
                            case 1: temp1.Type = "点钟"; break;
                            case 2: temp1.Type = "超点"; break;
                            case 3: temp1.Type = "包钟"; break;
                            case 4: temp1.Type = "留客"; break;
                            case 5: temp1.Type = "点异钟"; break;
                        }
                    }
                    // csTime is the number of minutes until bellfall: positive while time remains,
                    // negative once overrun, and left at 0 when there is no start time.
                    double csTime = 0d;
                    temp1.PrestoreModel = itemTemp1;
                    // SyTime starts as the full service length, and is replaced below only for
                    // i_status 1 or 3.
                    temp1.SyTime = temp2.i_service_time.Value;
                    if (serverTemp1.t_sz_time != null)
                    {
                        // Example: t_sz_time 10:00 with i_service_time 60 gives bellfall 11:00. At
                        // exactly 10:45, csTime is 15; at exactly 11:10, it is -10.
                        var bellfallTimeTemp1 = serverTemp1.t_sz_time.Value.AddMinutes(temp2.i_service_time.Value);
                        temp1.BellfallTime = bellfallTimeTemp1.ToString("yyyy-MM-dd HH:mm:ss");
                        csTime = (bellfallTimeTemp1 - DateTime.Now).TotalMinutes;
                    }
                    // For i_status 1 or 3, the remaining time comes from the clock: csTime 15 sets
                    // SyTime to 15, and csTime -10 sets CsTime to 10 and SyTime to 0. The negation
                    // is applied after ConvertObjectToInt. A csTime of exactly 0, which includes
                    // the no-start-time case, also takes the overrun branch and gives CsTime 0 and
                    // SyTime 0.
                    if (temp1.ServerModel.i_status == 1 || temp1.ServerModel.i_status == 3)
                    {
                        if (csTime > 0)
                        {
                            temp1.SyTime = csTime.ConvertObjectToInt();
                        }
                        else//超时
                        {
                            temp1.CsTime = -csTime.ConvertObjectToInt();
                            temp1.SyTime = 0;
                        }
                    }
                    // Overrun rows go to EmpSuperClockList regardless of i_status, provided
                    // t_sz_time survived the i_status 0 reset. They are also added to the main
                    // list, so the same object appears in both.
                    if (csTime < 0)
                    {
                        EmpSuperClockList.Add(temp1);
                    }
                    UpClockModelList.Add(temp1);
                }
            }
            // On first load, the first row is selected. Later refreshes look up the previous staff
            // by pk, because each refresh creates new row objects and a reference match would
            // fail. If that staff has left the board, the selection is not reassigned here.
            if (lastSelectClockModel == null)
            {
                if (UpClockModelList.Count > 0)
                    SelectClockModel = UpClockModelList[0];
            }
            else
            {
                var temp = UpClockModelList.FirstOrDefault(e => e.StaffModel.pk == lastSelectClockModel.StaffModel.pk);
                if (temp != null)
                    SelectClockModel = temp;
            }
        }

        /// <summary>
        /// Buttons share this handler and are told apart by Name. Most cases check that a row is
        /// selected and that the staff's t_alone_time is set or unset as the action requires. They
        /// then write a system log entry and run the action. Cases that return early, including
        /// guard failures and the late returns inside btnBellFall, skip the closing
        /// bindEmpClockInfoList call, so the board catches up at the next timer tick.
        /// </summary>
        private void btn_Click(object sender, RoutedEventArgs e)
        {
            // Clicks from any sender that is not a ZenrarenButtonSave are ignored.
            ZenrarenButtonSave btn = sender as ZenrarenButtonSave;
            if (btn == null) return;
            switch (btn.Name)
            {
                case "btnClockUp"://上钟
                    if (SelectClockModel == null || SelectClockModel.StaffModel == null)
                    {
                        MessageBoxHelper.ShowMessageBox("请先选择人员", "提示信息");
                        return;
                    }
                    // Clock-up only applies while t_alone_time is null. btnUpSendClock uses the
                    // same check, and bell fall, the time edits and add clock use the inverse.
                    if (SelectClockModel.StaffModel.t_alone_time != null)
                    {
                        MessageBoxHelper.ShowMessageBox("人员已上钟", "提示信息");
                        return;
                    }
                    // Dereferencing PrestoreModel here relies on every board row having a bill
                    // item, which the refresh guarantees.
                    string LogStrtemp5 = string.Format("技师{0}单独上钟", SelectClockModel.StaffModel.v_no + "-" + SelectClockModel.PrestoreModel.v_room_no + "-" + SelectClockModel.PrestoreModel.v_bills_no);
                    SystemLogger.InsertLoggerToSystem("技师单独上钟", LogStrtemp5, 0);
                    ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.empUpClock(SelectClockModel.StaffModel);
                    break;
                case "btnBellFall"://落钟
                    if (SelectClockModel == null || SelectClockModel.StaffModel == null)
                    {
                        MessageBoxHelper.ShowMessageBox("请先选择人员", "提示信息");
                        return;
                    }
                    if (SelectClockModel.StaffModel.t_alone_time == null)
                    {
                        MessageBoxHelper.ShowMessageBox("人员未上钟", "提示信息");
                        return;
                    }
                    // The confirmation text depends on the edition: the Family edition gets a
                    // specific prompt, and other editions pass an empty string.
                    string shopTypeTemp2 = PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.Family ? "亲民落钟" : "";

                    if (MessageBoxHelper.ShowConfirmMessageBox(shopTypeTemp2, "提示信息"))
                    {

                        string tempMsg = "";
                        // JudgeEmpWhetherTheClock returns false, with a reason in tempMsg, when
                        // bell fall is refused. The refusal can be overridden only when device
                        // setting i_clock_down_authorization is "1", the operator answers yes, and
                        // LockHandWindow does not leave IsFlag false. Answering no returns
                        // silently; a failed LockHandWindow, or the setting being off, shows
                        // tempMsg and returns.
                        if (!ItemsComManager.JudgeEmpWhetherTheClock(SelectClockModel.StaffModel, ref tempMsg, false))
                        {
                            string clockDownAuthorization = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_clock_down_authorization);
                            if (clockDownAuthorization == "1")
                            {
                                if (MessageBoxHelper.ShowYesOrNoMessageBox("人员服务状态异常，是否授权落钟？", "提示信息"))
                                {
                                    var lockHandWindow = new LockHandWindow(LockHandWindow.HandType.ClockDownAuthorization);
                                    lockHandWindow.Owner = PublicVariables.CurrentWindow;
                                    lockHandWindow.ShowDialog();
                                    if (lockHandWindow.IsFlag == false)
                                    {
                                        MessageBoxHelper.ShowMessageBox(tempMsg, "提示信息");
                                        return;
                                    }
                                    else
                                    {
                                        // The authorizer is logged only when LockHandWindow
                                        // returns an authorization record; bell fall continues
                                        // either way.
                                        if (lockHandWindow.authorization != null)
                                        {
                                            string LogStrtemp2 = "授权码为[" + lockHandWindow.authorization.v_no + ":" + lockHandWindow.authorization.v_name + "]授权对[" + SelectClockModel.StaffModel.v_name + "]进行了落钟操作";
                                            SystemLogger.InsertLoggerToSystem("授权人操作落钟", LogStrtemp2, 0);
                                        }
                                    }
                                }
                                else
                                    return;
                            }
                            else
                            {
                                MessageBoxHelper.ShowMessageBox(tempMsg, "提示信息");
                                return;
                            }
                        }

                        // The main path needs the staff's current bill item. When the item cannot
                        // be found, only the serve record is closed through xiaClockEmpServeItem,
                        // and the common reset below still runs.
                        var temp = BillsManager.Instance.GetPrestoreItemModel(SelectClockModel.StaffModel.v_prestore_item_key);
                        if (temp != null)
                        {
                            // i_serve_state is read before the print, service-record and reset
                            // calls that follow. The overrun check at the end of this block
                            // therefore tests the state as it was when the button was pressed.
                            var statusTemp = SelectClockModel.StaffModel.i_serve_state.Value;
                            var shopTemp = SoftShopManagement.Instance.GetShopInfoModel();
                            // The ticket payload is a dictionary with the keys data, employee,
                            // shop and state. It carries the bill item, the staff model, the shop
                            // info and i_serve_state, and is serialized to JSON for
                            // PrintManager.NextBellPrint.
                            var temp1 = new Dictionary<string, object>();
                            temp1.Add("data", temp);//账单项目小票
                            temp1.Add("employee", SelectClockModel.StaffModel);
                            temp1.Add("shop", shopTemp);//店铺信息小票
                            temp1.Add("state", SelectClockModel.StaffModel.i_serve_state);//人员服务状态
                            PrintManager.NextBellPrint(temp1.ToJson());
                            string LogStrtemp3 = "操作员：" + PublicVariables.CurrentUser.v_name + "--给技师" + SelectClockModel.StaffModel.v_name + "给%" + temp.v_item_name + "%的" + temp.v_room_no + "-" + temp.v_bills_no;
                            SystemLogger.InsertLoggerToSystem("技师落钟", LogStrtemp3, 0);
                            // Room info for the bill item's room is pushed to the main screen
                            // before the serve record is written. A second push follows at the
                            // end, for the room the staff holds after the reset.
                            var lbModelTemp3 = RoomInfoManager.Instance.getCzzlLbModelByNo(temp.v_room_no);
                            if (lbModelTemp3 != null)
                            {
                                BellMessageManager.Instance.SendMainScreenInfo(lbModelTemp3.pk);
                            }

                            // Tag 2 is used here, compared with tags 0 and 1 when the refresh
                            // creates a missing serve record.
                            EmpMcbManager.AddEmpServeItem(SelectClockModel.StaffModel, temp, 2);

                            #region 判断超时落钟是否将时间归零
                            // When the captured state was 2,
                            // ClockRowRulesManagment.OverSpecifyClock is called with the item pk
                            // and the staff pk.
                            if (statusTemp == 2)
                            {
                                //超钟状态下
                                ClockRowRulesManagment.OverSpecifyClock(temp.i_item_pk.Value, SelectClockModel.StaffModel.pk);
                            }
                            #endregion

                            // The block is skipped only when system parameter
                            // i_add_Clock_Amount_no_accumulate is "1" and the item has
                            // i_add_clock_flag 1. Bell fall required t_alone_time to be set, so
                            // the inner branch runs only if the calls above cleared it on this
                            // same StaffModel object. It then stamps the current time and records
                            // a work entry with the first flag false.
                            var tempFlage = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);
                            if (!(tempFlage == "1" && temp.i_add_clock_flag == 1))
                            {
                                //加钟时间是否进入服务时间标记
                                if (SelectClockModel.StaffModel.t_alone_time == null)
                                {
                                    SelectClockModel.StaffModel.t_alone_time = DateTime.Now;
                                    SchedulingWorkManager.EditWorkInfo(SelectClockModel.StaffModel, StaffClockType.LandingLag, false, true, false);
                                }
                            }
                        }
                        else
                        {
                            EmpMcbManager.xiaClockEmpServeItem(SelectClockModel.StaffModel.v_prestore_item_key, SelectClockModel.StaffModel.pk);
                        }
                        // This tail is shared by both paths. It records a work entry with the
                        // first flag true, then calls resetEmpInfo through a ref local, which may
                        // hand back a different instance. Everything after it uses tempModel
                        // rather than SelectClockModel.StaffModel.
                        SchedulingWorkManager.EditWorkInfo(SelectClockModel.StaffModel, StaffClockType.LandingLag, true, true, false);
                        var tempModel = SelectClockModel.StaffModel;
                        EmpMcbManager.resetEmpInfo(ref tempModel);
                        EmpMcbManager.EmpSystemLoggerMessage(tempModel, null, "员工手工落钟");
                        DispatchSequenceManager.upDataEmpInfo(tempModel);
                        // The employee is re-read by pk. If it still holds a bill item whose room
                        // resolves, that room is pushed to the main screen. A missing step at any
                        // point returns, which also skips the closing refresh.
                        var modelTemp = EmployeeManager.Instance.GetEmployeeInfoModel(tempModel.pk);
                        if (modelTemp == null || string.IsNullOrEmpty(modelTemp.v_prestore_item_key))
                        {
                            return;
                        }
                        var prestoreItemTEmp = BillsManager.Instance.GetPrestoreItemModel(modelTemp.v_prestore_item_key);
                        if (prestoreItemTEmp == null || string.IsNullOrEmpty(prestoreItemTEmp.v_room_no))
                        {
                            return;
                        }
                        var lbModelTemp = RoomInfoManager.Instance.getCzzlLbModelByNo(prestoreItemTEmp.v_room_no);
                        if (lbModelTemp == null)
                        {
                            return;
                        }
                        BellMessageManager.Instance.SendMainScreenInfo(lbModelTemp.pk);
                    }

                    break;
                case "btnUpdateClockUp"://修改上钟时间
                    if (SelectClockModel == null || SelectClockModel.StaffModel == null)
                    {
                        return;
                    }
                    // The handler exits without a message when i_serve_state is 0. A null
                    // i_serve_state does not equal 0, so it passes this guard.
                    if (SelectClockModel.StaffModel.i_serve_state == 0)
                    {
                        return;
                    }
                    if (SelectClockModel.StaffModel.t_alone_time == null)
                    {
                        MessageBoxHelper.ShowMessageBox("人员未上钟", "提示信息");
                        return;
                    }
                    string LogStrtemp4 = "操作员：" + PublicVariables.CurrentUser.v_name + "--给技师" + SelectClockModel.StaffModel.v_name + "的"  + SelectClockModel.PrestoreModel.v_room_no + "-" + SelectClockModel.PrestoreModel.v_bills_no;
                    SystemLogger.InsertLoggerToSystem("技师修改上钟时间", LogStrtemp4, 0);
                    // UpdateClockWindow serves three edits, chosen by ClockType: start time here,
                    // and remaining time and clock type below. It receives both the staff model
                    // and the whole row. The room is pushed to the main screen after the dialog
                    // closes, whatever was done in it.
                    var updateClockWindow = new UpdateClockWindow(UpdateClockWindow.ClockType.updateClockTime);
                    updateClockWindow.Owner = PublicVariables.CurrentWindow;
                    updateClockWindow.StaffModel = SelectClockModel.StaffModel;
                    updateClockWindow.ClockModel = SelectClockModel;
                    updateClockWindow.ShowDialog();
                    if (SelectClockModel.PrestoreModel != null)
                    {
                        var lbModelTemp=RoomInfoManager.Instance.getCzzlLbModelByNo(SelectClockModel.PrestoreModel.v_room_no);
                        if (lbModelTemp != null)
                        {
                            BellMessageManager.Instance.SendMainScreenInfo(lbModelTemp.pk);
                        }
                    }
                    break;
                case "btnUpdateRemainingTime"://修改剩余时间
                    if (SelectClockModel == null || SelectClockModel.StaffModel == null)
                    {
                        MessageBoxHelper.ShowMessageBox("请先选择人员", "提示信息");
                        return;
                    }
                    if (SelectClockModel.StaffModel.t_alone_time == null)
                    {
                        MessageBoxHelper.ShowMessageBox("人员未上钟", "提示信息");
                        return;
                    }
                    string LogStrtemp = "操作员：" + PublicVariables.CurrentUser.v_name + "--给技师" + SelectClockModel.StaffModel.v_name + "的" + SelectClockModel.PrestoreModel.v_room_no + "-" + SelectClockModel.PrestoreModel.v_bills_no;
                    SystemLogger.InsertLoggerToSystem("技师修改剩余时间", LogStrtemp, 0);
                    var updateRemainingTimeWindow = new UpdateClockWindow(UpdateClockWindow.ClockType.updateSyTime);
                    updateRemainingTimeWindow.Owner = PublicVariables.CurrentWindow;
                    updateRemainingTimeWindow.StaffModel = SelectClockModel.StaffModel;
                    updateRemainingTimeWindow.ClockModel = SelectClockModel;
                    updateRemainingTimeWindow.ShowDialog();
                    if (SelectClockModel.PrestoreModel != null)
                    {
                        var lbModelTemp = RoomInfoManager.Instance.getCzzlLbModelByNo(SelectClockModel.PrestoreModel.v_room_no);
                        if (lbModelTemp != null)
                        {
                            BellMessageManager.Instance.SendMainScreenInfo(lbModelTemp.pk);
                        }
                    }
                    break;
                case "btnAddClock":
                    if (SelectClockModel == null || SelectClockModel.StaffModel == null)
                    {
                        MessageBoxHelper.ShowMessageBox("请先选择人员", "提示信息");
                        return;
                    }
                    if (SelectClockModel.StaffModel.t_alone_time == null)
                    {
                        MessageBoxHelper.ShowMessageBox("人员未上钟", "提示信息");
                        return;
                    }
                    string LogStrtemp1 = "操作员：" + PublicVariables.CurrentUser.v_name + "--给技师" + SelectClockModel.StaffModel.v_name + "的" + SelectClockModel.PrestoreModel.v_room_no + "-" + SelectClockModel.PrestoreModel.v_bills_no;
                    SystemLogger.InsertLoggerToSystem("技师加钟", LogStrtemp1, 0);
                    // Add clock opens EmpBellCanada for the selected staff. Unlike the other edit
                    // dialogs, no main screen push follows.
                    var empBellCanada = new EmpBellCanada();
                    empBellCanada.Owner = PublicVariables.CurrentWindow;
                    empBellCanada.m_model = SelectClockModel.StaffModel;
                    empBellCanada.ShowDialog();
                    break;
                case "btnUpdateEmpAddClock"://修改加钟时长
                    break;
                case "btnWaitingManage"://候客管理
                    // Waiting management needs no selection. It logs only when a row with a bill
                    // item is selected, and opens EmpDispatchSequenceWindow either way.
                    if (SelectClockModel != null && SelectClockModel.PrestoreModel != null)
                    {
                        string LogStrtemp9 = "操作员：" + PublicVariables.CurrentUser.v_name + "--的" + SelectClockModel.PrestoreModel.v_room_no + "-" + SelectClockModel.PrestoreModel.v_bills_no;
                        SystemLogger.InsertLoggerToSystem("候客管理", LogStrtemp9, 0);
                    }
                    var dispatchSequenceWindow1 = new EmpDispatchSequenceWindow();
                    dispatchSequenceWindow1.Owner = PublicVariables.CurrentWindow;
                    dispatchSequenceWindow1.ShowDialog();
                    break;
                case "btnUpdateUpClockType"://更新登钟类型
                    if (SelectClockModel == null || SelectClockModel.StaffModel == null)
                    {
                        MessageBoxHelper.ShowMessageBox("请先选择人员", "提示信息");
                        return;
                    }
                    // Same silent i_serve_state 0 guard as the start-time edit.
                    if (SelectClockModel.StaffModel.i_serve_state == 0)
                    {
                        return;
                    }
                    string LogStrtemp10 = "操作员：" + PublicVariables.CurrentUser.v_name + "给技师" + SelectClockModel.StaffModel.v_name + "的" + SelectClockModel.PrestoreModel.v_room_no + "-" + SelectClockModel.PrestoreModel.v_bills_no;
                    SystemLogger.InsertLoggerToSystem("技师修改上钟类型", LogStrtemp10, 0);
                    var updateClockClockType = new UpdateClockWindow(UpdateClockWindow.ClockType.updateClockType);
                    updateClockClockType.Owner = PublicVariables.CurrentWindow;
                    updateClockClockType.StaffModel = SelectClockModel.StaffModel;
                    updateClockClockType.ClockModel = SelectClockModel;
                    updateClockClockType.ShowDialog();
                    if (SelectClockModel.PrestoreModel != null)
                    {
                        var lbModelTemp = RoomInfoManager.Instance.getCzzlLbModelByNo(SelectClockModel.PrestoreModel.v_room_no);
                        if (lbModelTemp != null)
                        {
                            BellMessageManager.Instance.SendMainScreenInfo(lbModelTemp.pk);
                        }
                    }
                    break;
                case "btnServerItem":
                    if (SelectClockModel == null || SelectClockModel.StaffModel == null)
                    {
                        MessageBoxHelper.ShowMessageBox("请先选择人员", "提示信息");
                        return;
                    }
                    string LogStrtemp7 = "操作员：" + PublicVariables.CurrentUser.v_name + "给技师" + SelectClockModel.StaffModel.v_name + "的" + SelectClockModel.PrestoreModel.v_room_no + "-" + SelectClockModel.PrestoreModel.v_bills_no;
                    SystemLogger.InsertLoggerToSystem("维护基础工时操作", LogStrtemp7, 0);
                    // This case has no clock-state guard, so StaffSelectItemsWindow opens for the
                    // staff whether or not t_alone_time is set.
                    var staffSelectItemsWindow = new StaffSelectItemsWindow();
                    staffSelectItemsWindow.Owner = PublicVariables.CurrentWindow;
                    staffSelectItemsWindow.m_staffModel = SelectClockModel.StaffModel;
                    staffSelectItemsWindow.ShowDialog();

                    if (SelectClockModel.PrestoreModel != null)
                    {
                        var lbModelTemp = RoomInfoManager.Instance.getCzzlLbModelByNo(SelectClockModel.PrestoreModel.v_room_no);
                        if (lbModelTemp != null)
                        {
                            BellMessageManager.Instance.SendMainScreenInfo(lbModelTemp.pk);
                        }
                    }
                    break;
                case "btnUpSendClock":
                    if (SelectClockModel == null || SelectClockModel.StaffModel == null)
                    {
                        MessageBoxHelper.ShowMessageBox("请先选择人员", "提示信息");
                        return;
                    }
                    // The send-clock edit is only for staff not yet on the clock, the reverse of
                    // btnUpdateUpClockEmp below. Both open UpdateUpClockEmpWindow with the staff
                    // and its bill item, and differ only in EmpStateType.
                    if (SelectClockModel.StaffModel.t_alone_time != null)
                    {
                        MessageBoxHelper.ShowMessageBox("人员已上钟", "提示信息");
                        return;
                    }
                    string LogStrtemp8 = "操作员：" + PublicVariables.CurrentUser.v_name + "--修改送钟时间" + SelectClockModel.PrestoreModel.v_room_no + "-" + SelectClockModel.PrestoreModel.v_bills_no;
                    SystemLogger.InsertLoggerToSystem("技师修改送钟时间", LogStrtemp8, 0);
                    var updateUpClockEmpWindow1 = new UpdateUpClockEmpWindow(UpdateUpClockEmpWindow.EmpStateType.updateSendClock);
                    updateUpClockEmpWindow1.Owner = PublicVariables.CurrentWindow;
                    updateUpClockEmpWindow1.StaffModel = SelectClockModel.StaffModel;
                    updateUpClockEmpWindow1.prestoreItem = SelectClockModel.PrestoreModel;
                    updateUpClockEmpWindow1.ShowDialog();
                    if (SelectClockModel.PrestoreModel != null)
                    {
                        var lbModelTemp = RoomInfoManager.Instance.getCzzlLbModelByNo(SelectClockModel.PrestoreModel.v_room_no);
                        if (lbModelTemp != null)
                        {
                            BellMessageManager.Instance.SendMainScreenInfo(lbModelTemp.pk);
                        }
                    }
                    break;
                case "btnUpdateUpClockEmp":
                    if (SelectClockModel == null || SelectClockModel.StaffModel == null)
                    {
                        MessageBoxHelper.ShowMessageBox("请先选择人员", "提示信息");
                        return;
                    }
                    if (SelectClockModel.StaffModel.t_alone_time == null)
                    {
                        MessageBoxHelper.ShowMessageBox("人员未上钟", "提示信息");
                        return;
                    }
                    string LogStrtemp6 = "操作员：" + PublicVariables.CurrentUser.v_name + "--修改服务时间" + SelectClockModel.PrestoreModel.v_room_no + "-" + SelectClockModel.PrestoreModel.v_bills_no;
                    SystemLogger.InsertLoggerToSystem("技师修改服务时间", LogStrtemp6, 0);
                    var updateUpClockEmpWindow2 = new UpdateUpClockEmpWindow(UpdateUpClockEmpWindow.EmpStateType.updateClockEmp);
                    updateUpClockEmpWindow2.Owner = PublicVariables.CurrentWindow;
                    updateUpClockEmpWindow2.StaffModel = SelectClockModel.StaffModel;
                    updateUpClockEmpWindow2.prestoreItem = SelectClockModel.PrestoreModel;
                    updateUpClockEmpWindow2.ShowDialog();
                    if (SelectClockModel.PrestoreModel != null)
                    {
                        var lbModelTemp = RoomInfoManager.Instance.getCzzlLbModelByNo(SelectClockModel.PrestoreModel.v_room_no);
                        if (lbModelTemp != null)
                        {
                            BellMessageManager.Instance.SendMainScreenInfo(lbModelTemp.pk);
                        }
                    }
                    break;
                default:
                    break;
            }
            // Every action that reaches break ends with a full rebuild, so values edited in the
            // dialogs show at once instead of at the next tick.
            bindEmpClockInfoList();
        }

        /// <summary>
        /// A null selection clears the detail list but leaves lastSelectClockModel alone, so a
        /// refresh can still restore the earlier staff. A non-null selection is remembered and its
        /// detail rows are rebuilt.
        /// </summary>
        private void dataGridStaffCommissionList1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectClockModel == null)
            {
                EmpUpItemList.Clear();
                return;
            }
            lastSelectClockModel = SelectClockModel;
            bindEmpClockInfoModelList(SelectClockModel);
        }
    }
}
