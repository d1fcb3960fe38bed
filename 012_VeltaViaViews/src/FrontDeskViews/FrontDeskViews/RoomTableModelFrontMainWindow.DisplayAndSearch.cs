/*
 * Handles the front-desk main window's staff timing actions and its layout. TimeRuleHanlder
 * starts, stops or ends a staff member's timing row on the selected room's bill, saves the row
 * through BillOrderEmpTimeRuleManager, logs the change and then reloads PoolRoomEmpUC.
 * ConfigurePageTileItemDisplay sets panel visibility and the title from the reception pattern, the
 * hand-pattern flag and the software version. It also wires a toolbar delegate to one of two
 * dispatchers, which route button names to table operations or else refresh the list.
 * LoadedControlSize restores sizes and the staff-image setting from per-site parameters, and the
 * splitter handlers write new sizes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.LadderPlayer;
using VeltaVia.Views.FrontDeskViews.RoomControls;
using VeltaVia.Views;
using GarviTro.Common;
using GarviTro.BLL.BillsManagement;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.FrontSettingManagement;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.RulesManager;
using QuaviNex.Common;
using App = VeltaVia.App;

namespace VeltaVia.Views.FrontDeskViews.FrontDeskViews
{
    /// <summary>
    /// 前台主界面
    /// </summary>
    public partial class RoomTableModelFrontMainWindow : FenteTia.Template.WindowBase
    {
        #region 初始加载床台  
        /// <summary>
        /// 点击罗汉，弹出时间规则
        /// </summary>
        /// <param name="empInfoModel"></param>
        /// <param name="i">0开台 1停止 2结束</param>
        private void TimeRuleHanlder(EmpInfoModelClass empInfoModel, int i)
        {
            // Every action needs a selected room with loaded data. This guard and the two after it
            // return before any row is read, so PoolRoomEmpUC is not reloaded on these paths.
            if (this.RoomTableListUCtrls.RoomDataModel == null || this.RoomTableListUCtrls.RoomDataModel.Data == null)
            {
                MessageBox.Show("请选择一桌具体的台！", "提示");
                return;
            }

            // Only a room in STATUS_USING (1) accepts timing changes; a room in any other status
            // gets a prompt and nothing changes.
            if (RoomTableListUCtrls.RoomDataModel.Data.i_status != (int)FrontRoomInfoStatusValue.STATUS_USING)
            {
                MessageBox.Show("只有结账的时候才能结束时间，结帐之后无法进行计时操作！", "提示");
                return;
            }

            // A room whose i_op_type equals TIMECHARGE (100) is refused for all three actions
            // alike.
            if (RoomTableListUCtrls.RoomDataModel.Data.i_op_type == (int)FrontTablesOpType.TIMECHARGE)
            {
                MessageBox.Show("当前计时中，无法进行计时操作！", "提示");
                return;
            }

            // Read once up front, but only the start branch for a staff member already tied to a
            // bill consults it, comparing against the literal "YES".
            string i_allow_multiple_tables = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_allow_multiple_tables);
            // Holds all timing rows for the selected bill number; each branch below finds the
            // staff member's row in this list by matching v_dd_no.
            List<bill_order_emp_time_rules> billDataList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(RoomTableListUCtrls.RoomDataModel.Data.v_dd_no);

            // Start: an idle staff member is added to the bill through a dialog, while a staff
            // member already tied to a bill is resumed from a pause.
            if (i == 0)
            {
                // Idle staff (i_type 0) have no timing row to resume, so the add-player dialog is
                // opened instead.
                if (empInfoModel.StaffInfoModel.i_type == (int)StaffStatusValue.IDLE_EMP)
                {
                    List<emp_staff_info> curLadderPlayers = new List<emp_staff_info>();
                    if (billDataList != null && billDataList.Count > 0)
                    {
                        foreach (bill_order_emp_time_rules data in billDataList)
                        {
                            // Only rows in BillDataUserStatus (1) count as current players, so a
                            // staff member whose time was ended is not listed again.
                            if (data.i_state != (int)BillsDataStatus.BillDataUserStatus)
                                continue;
                            // i_emp_pk.Value throws if a row has no staff key; lookups that return
                            // null are dropped from the list.
                            emp_staff_info empModel =
                       EmployeeManager.Instance.GetEmployeeInfoModel(data.i_emp_pk.Value);

                            if (empModel != null)
                            {
                                curLadderPlayers.Add(empModel);
                            }
                        }
                    }

                    // The dialog is modal, and the log lines below run after it closes, whatever
                    // its result.
                    AddLaddderPlayerWindow addLadderWindow = new AddLaddderPlayerWindow();
                    addLadderWindow.selectLadderPlayer = curLadderPlayers;
                    addLadderWindow.playerType = AddLaddderPlayerWindow.AddLadderPlayerType.addLadderPlayer;
                    addLadderWindow.selectModel = this.RoomTableListUCtrls.RoomDataModel;
                    addLadderWindow.selectStaffInfoModel = empInfoModel.StaffInfoModel;
                    addLadderWindow.Owner = this;
                    addLadderWindow.ShowDialog();

                    //日志;
                    string message = string.Format("值班人：[{0}]，工号：[{1}],员工：[{2}],加入了房子号：[{3}]的计时明细", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, empInfoModel.StaffInfoModel.v_name, RoomTableListUCtrls.RoomDataModel.Data.v_dd_no);
                    SystemLogger.InsertLoggerToSystem("更换促销计费员工", message);
                }
                else
                {
                    // Staff with an i_type other than 0 or 1 pass both checks untouched and only
                    // reach the panel reload at the end.
                    if (empInfoModel.StaffInfoModel.i_type == (int)StaffStatusValue.STARTORSTOP_EMP)
                    {
                        // In this branch the staff record's v_sparring_dd_no is matched against
                        // each timing row's v_dd_no, which finds the row that belongs to
                        // this staff member on the current bill.
                        bill_order_emp_time_rules model =
                            billDataList.FirstOrDefault(c => c.v_dd_no == empInfoModel.StaffInfoModel.v_sparring_dd_no);

                        //智能陪练状态下，不让编辑
                        if (i_allow_multiple_tables == "YES")
                        {
                            // In multi-table mode a freed row (i_state 0) cannot be started or
                            // stopped; a missing row instead leads to the add dialog below.
                            if (model != null && model.i_state == (int)BillsDataStatus.BillDataFreeStatus)
                            {
                                MessageBox.Show("员工下机状态下，无法开始或停止员工", "提示");
                                return;
                            }
                            else
                            {
                                // With no row on this bill for the staff member's recorded bill
                                // number, the add dialog is offered, listing staff from every row
                                // without the i_state filter of the idle branch. The method then
                                // returns without reaching the panel reload.
                                if (model == null)
                                {
                                    List<emp_staff_info> curLadderPlayers = new List<emp_staff_info>();
                                    if (billDataList != null && billDataList.Count > 0)
                                    {
                                        foreach (bill_order_emp_time_rules data in billDataList)
                                        {
                                            emp_staff_info empModel =
                                       EmployeeManager.Instance.GetEmployeeInfoModel(data.i_emp_pk.Value);

                                            if (empModel != null)
                                            {
                                                curLadderPlayers.Add(empModel);
                                            }
                                        }
                                    }

                                    AddLaddderPlayerWindow addLadderWindow = new AddLaddderPlayerWindow();
                                    addLadderWindow.selectLadderPlayer = curLadderPlayers;
                                    addLadderWindow.playerType = AddLaddderPlayerWindow.AddLadderPlayerType.addLadderPlayer;
                                    addLadderWindow.selectModel = this.RoomTableListUCtrls.RoomDataModel;
                                    addLadderWindow.selectStaffInfoModel = empInfoModel.StaffInfoModel;
                                    addLadderWindow.Owner = this;
                                    addLadderWindow.ShowDialog();

                                    //日志;
                                    string message1 = string.Format("值班人：[{0}]，工号：[{1}],员工：[{2}],加入了房子号：[{3}]的计时明细", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, empInfoModel.StaffInfoModel.v_name, RoomTableListUCtrls.RoomDataModel.Data.v_dd_no);
                                    SystemLogger.InsertLoggerToSystem("更换促销计费员工", message1);

                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Without multi-table mode a missing row ends with a prompt made of
                            // the staff name followed by a string-table text.
                            if (model == null)
                            {
                                string msg = "" + empInfoModel.StaffInfoModel.v_name + StringTable.Get(39);
                                MessageBox.Show(msg, "提示");
                                return;
                            }
                        }
                        // From here model is non-null. An i_ztjf of 0 means the row is already
                        // counting, so only a paused row (1) can be restarted.
                        if (model.i_ztjf == (int)ParameterSettingValue.ZIDONGJISHOU)
                        {
                            MessageBox.Show("员工下机状态下，无法重新开始，结账后再起桌吧!", "提示");
                            return;
                        }

                        // Both times pass through the same timestamp conversion, so their
                        // difference is the paused span; t_zanting_time.Value throws if no pause
                        // time was recorded.
                        string currentTime = ToolsFunction.timeToTimeStamp(DateTime.Now);
                        string ztTime = ToolsFunction.timeToTimeStamp(model.t_zanting_time.Value);

                        // A missing time rule returns quietly, leaving the row paused and unsaved.
                        base_time_rules jfgzModel = TimeRulesManager.Instance.getJfgzModel(model.i_jfgz_pk.Value);
                        if (jfgzModel == null)
                            return;

                        //服务费
                        if (jfgzModel.i_xs_fwf == (int)ParameterSettingValue.IsUseChargeRule)
                        {
                            // Paused service-fee time is added only when the rule uses a service
                            // fee (i_xs_fwf 1) and a fee record exists; otherwise zero is added.
                            // getFWTimeInDay measures that part from the pause time to now, and
                            // the long result is cast to int.
                            long i_fwftime = 0;

                            base_time_rules_fee fwfModel = TimeRulesManager.Instance.getFwfModel(jfgzModel.pk, jfgzModel.i_jfgz_type.Value, jfgzModel.i_fsdjf_type.Value);
                            if (fwfModel != null)
                            {
                                i_fwftime = PaymentRuleManager.Instance.getFWTimeInDay(model.t_zanting_time.Value, DateTime.Now, jfgzModel);
                            }
                            model.i_fwf_ztsc = model.i_fwf_ztsc + (int)i_fwftime;
                        }

                        // Both strings are parsed back to numbers. For example, a pause stamp of
                        // 1000 and a current stamp of 1600 add 600 to i_ztsc, so repeated pause
                        // and resume cycles accumulate.
                        long currentTimes = long.Parse(currentTime);
                        long ztTimes = long.Parse(ztTime);

                        model.i_ztsc = model.i_ztsc + (int)(currentTimes - ztTimes);

                        // Marks the row as counting again (0); the next stop writes a new pause
                        // time and sets it back to 1.
                        model.i_ztjf = (int)ParameterSettingValue.ZIDONGJISHOU;

                        // The row change is persisted only here; until then the edits live on the
                        // object from the list fetched above.
                        BillOrderEmpTimeRuleManager.Instance.UpdateBillOrderEmpTimeRule(model);

                        MessageBox.Show("员工重新开钟成功!", "提示");

                        //日志;
                        string message = string.Format("值班人：[{0}]，工号：[{1}],员工：[{2}],调整了房子号：[{3}]的计时明细", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, empInfoModel.StaffInfoModel.v_name, RoomTableListUCtrls.RoomDataModel.Data.v_dd_no);
                        SystemLogger.InsertLoggerToSystem("更换促销计费员工", message);
                    }
                }
            }
            else if (i == 1)
            {
                // Stop: a missing row returns silently and skips the panel reload.
                bill_order_emp_time_rules curModel =
                    billDataList.FirstOrDefault(c => c.v_dd_no == empInfoModel.StaffInfoModel.v_sparring_dd_no);

                if (curModel == null) return;
                // Stopping twice is refused; a second stop would move the pause time later and
                // shorten the span that the next restart adds.
                if (curModel.i_ztjf == (int)ParameterSettingValue.TINGJISTOP)
                {
                    MessageBox.Show("已经停机的员工，不能进行结束钟操作!", "提示");
                    return;
                }

                // This pause time is what a later restart subtracts from the current time.
                curModel.t_zanting_time = DateTime.Now;
                curModel.i_ztjf = (int)ParameterSettingValue.TINGJISTOP;

                BillOrderEmpTimeRuleManager.Instance.UpdateBillOrderEmpTimeRule(curModel);

                //日志;
                string message = string.Format("值班人：[{0}]，工号：[{1}],员工：[{2}],调整了房子号：[{3}]的计时明细", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, empInfoModel.StaffInfoModel.v_name, RoomTableListUCtrls.RoomDataModel.Data.v_dd_no);
                SystemLogger.InsertLoggerToSystem("停止员工", message);
            }
            else if (i == 2)
            {
                // End: the row, if found, is both paused and freed (i_state 0), so it drops out of
                // the idle-branch player list and blocks restarts in multi-table mode.
                bill_order_emp_time_rules curModel =
                   billDataList.FirstOrDefault(c => c.v_dd_no == empInfoModel.StaffInfoModel.v_sparring_dd_no);

                if (curModel != null)
                {
                    curModel.i_ztjf = (int)ParameterSettingValue.TINGJISTOP;
                    curModel.i_state = (int)BillsDataStatus.BillDataFreeStatus;
                    curModel.t_zanting_time = DateTime.Now;
                    BillOrderEmpTimeRuleManager.Instance.UpdateBillOrderEmpTimeRule(curModel);
                }

                // Only staff of type 1 are released; other types return here after the row update,
                // without the logs or the panel reload.
                if (empInfoModel.StaffInfoModel.i_type != (int)StaffStatusValue.STARTORSTOP_EMP)
                    return;

                // Fetches the staff member's remaining rows by the manager's own status query.
                // Only when none remain is the staff member set back to idle with an empty bill
                // number.
                List<bill_order_emp_time_rules> list =
                    BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpStatusTimeRuleLists(empInfoModel.StaffInfoModel.pk);

                if (list == null || list.Count == 0)
                {
                    empInfoModel.StaffInfoModel.i_type = (int)StaffStatusValue.IDLE_EMP;
                    empInfoModel.StaffInfoModel.v_sparring_dd_no = "";//桌号不存在
                    EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empInfoModel.StaffInfoModel);
                }

                //记录员工日志流水账
                EmpMcbManager.EmpSystemLoggerMessage(empInfoModel.StaffInfoModel, null, "结束钟");

                MessageBox.Show("员工结束钟成功!", "提示");

                //日志;
                string message = string.Format("值班人：[{0}]，工号：[{1}],员工：[{2}],删除了房子号：[{3}]的计时明细", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, empInfoModel.StaffInfoModel.v_name, RoomTableListUCtrls.RoomDataModel.Data.v_dd_no);
                SystemLogger.InsertLoggerToSystem("员工结束钟", message);
            }

            // Reached only by paths that did not return early; it refreshes the pool-room panel
            // and its staff for the selected room.
            PoolRoomEmpUC.loeadPoolRoomInfo();
            PoolRoomEmpUC.loeadPoolSstaffInfo(RoomTableListUCtrls.RoomDataModel.Data);
        }
        #endregion

        #region 设置页面模式
        /// <summary>
        /// 根据模式判断页面显示
        /// </summary>
        public void ConfigurePageTileItemDisplay()
        {
            //设置标题
            string vStr = PublicVariables.CurrentVersionNumberStr;

            // The reception pattern picks layout and title. The toolbar visibility set in this
            // switch can be overridden by the hand-pattern block further down, which runs
            // afterwards for every pattern.
            var receptionPattern = PublicVariables.CurrentReceptionPattern;
            switch (receptionPattern)
            {
                case PublicVariables.RoomHandPattern.FootTechHelpPattern:

                    this.WindowState = WindowState.Maximized;
                    RoomToolBarUCtrl.Visibility = Visibility.Collapsed;
                    handToolsBarUserControl.Visibility = Visibility.Collapsed;
                    roomTopGrid.Visibility = Visibility.Collapsed;
                    footTechHelpControl.Visibility = Visibility.Visible;

                    WrapPanelShuKa.Visibility = Visibility.Visible;
                    gridSplitterStaff.Visibility = Visibility.Collapsed;
                    GridEmpList.Visibility = Visibility.Collapsed;
                    consumptionStatisticalUser.Visibility = Visibility.Collapsed;
                    RoomInfoUControl.GridColumnEmp.Visibility = Visibility.Collapsed;

                    // The title is the resource text, three spaces, then the version string; only
                    // this branch also sets WindowTitle. FindResource throws on a missing key, so
                    // the null check only covers a resource whose value is null.
                    object resource = Application.Current.FindResource("title_tech_help");
                    if (resource != null)
                    {
                        this.Title = WindowTitle = resource.ToString() + "   " + vStr;
                    }

                    // In the financial version the room info panel stays visible but disabled.
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.FiniancialSoftVersion)
                    {
                        RoomInfoUControl.IsEnabled = false;
                    }

                    break;
                case PublicVariables.RoomHandPattern.RooomHandPattern:

                    object resource2 = Application.Current.FindResource("title_room_window");
                    if (resource2 != null)
                    {
                        this.Title = resource2.ToString() + "   " + vStr;
                    }

                    break;
                default:

                    // Any pattern other than the two above uses this title key.
                    object resource3 = Application.Current.FindResource("title_room_windows");
                    if (resource3 != null)
                    {
                        this.Title = resource3.ToString() + "   " + vStr;
                    }

                    break;
            }

            //异常修复
            Console.WriteLine("发送异常修复数据到服务器");
            // This runs each time the layout is configured, whatever the mode: upload records that
            // failed (status 2) are set back to 0 so they are sent to the server again.
            GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.UpdateWebSjscjlSql();

            // Each call adds another handler with +=, so running this method twice makes every
            // toolbar click dispatch twice. The hand toolbar is wired to the hand-operation
            // dispatcher.
            if (App.m_isHandPattern)
            {
                RoomToolBarUCtrl.Visibility = Visibility.Collapsed;
                handToolsBarUserControl.Visibility = Visibility.Visible;
                handToolsBarUserControl.roomToolBarDalegate += SearchHandRoomStatus;
            }
            else
            {
                RoomToolBarUCtrl.Visibility = Visibility.Visible;
                handToolsBarUserControl.Visibility = Visibility.Collapsed;
                // SearchRoomStatus is overloaded; the overload bound here is the one matching the
                // toolbar delegate's signature.
                RoomToolBarUCtrl.roomToolBarDalegate += SearchRoomStatus;
            }

            // The portion-checkout button shows only when the device setting converts to 1; any
            // other value hides it.
            int hShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_portion_checkout).ConvertStringToInt();
            if (hShow == (int)ParameterSettingValue.USE_YES)
            {
                RoomToolBarUCtrl.btnPortionCheckout.Visibility = Visibility.Visible;
            }
            else
            {
                RoomToolBarUCtrl.btnPortionCheckout.Visibility = Visibility.Collapsed;
            }

            // In the KTV version the pool-room staff panel replaces the room employee list.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.KtvFrontSoftVersion)
            {
                RoomEmployeeListUC.Visibility = Visibility.Collapsed;
                PoolRoomEmpUC.Visibility = Visibility.Visible;
            }
        }
        #endregion  

        /// <summary>
        /// 搜索床台
        /// </summary>
        /// <param name="call"></param>
        private void SearchRoomStatus(int call)
        {
            // The status code is stored on the list control before LoadedRoomTableList runs, so
            // the reload sees the new value.
            RoomTableListUCtrls.m_roomStatus = call;
            //初始化
            RoomTableListUCtrls.LoadedRoomTableList();
        }

        /// <summary>
        /// 房台工具栏按钮：按按钮名执行选中房台的操作
        /// </summary>
        private void SearchRoomStatus(string toolBtnName)
        {
            // The selected room is read once and passed to each case; it may be null when no room
            // is selected. Unknown names, including an empty one, fall to a plain list refresh.
            ElmeVia.Models.Model.ListBoxsModel roomModel = RoomTableListUCtrls.RoomDataModel;
            switch (toolBtnName)
            {
                case "btnOpenTab": OpenTable(roomModel); break;
                case "btnTurnTab": ChangeTable(roomModel); break;
                case "btnCombineTab": MergeTablesOperation(roomModel); break;
                case "btnDisassemblTab": CutTablesOperation(roomModel); break;
                case "btnCancelTab": CancelOrderOperation(roomModel); break;
                case "btnAccomplishSweep": StripButtonSweepTable(roomModel); break;
                case "btnFastPosting": FastPostingMethod(roomModel); break;
                case "btnRoomConsumption": ShowUsingItemsSelectTable(roomModel); break;
                case "btnGoodsConsumption": WuPingXiaoFeiMethod(); break;
                case "btnMemberSearch": MemberInfoMgt(); break;
                case "btnDocumentsQuery": DocumentQueryMethod(); break;
                case "btnShift": BanCiJiaoJie(); break;
                case "btnBusinessParameterSetting": showBusinessParameterSetting(); break;
                case "btnExit": Btn_Quit_Click(); break;
                default: UpdateTableInfoListUIControl(); break;
            }
        }

        /// <summary>
        /// 手牌工具栏按钮：按按钮名执行选中房台的操作，空名只刷新
        /// </summary>
        private void SearchHandRoomStatus(string toolBtnName)
        {
            // The hand-pattern set swaps sweep, fast posting and the other room-mode buttons for
            // pre-bill and re-checkout; any other name refreshes the list.
            ElmeVia.Models.Model.ListBoxsModel roomModel = RoomTableListUCtrls.RoomDataModel;
            switch (toolBtnName)
            {
                case "btnOpenTab": OpenTable(roomModel); break;
                case "btnTurnTab": ChangeTable(roomModel); break;
                case "btnCombineTab": MergeTablesOperation(roomModel); break;
                case "btnDisassemblTab": CutTablesOperation(roomModel); break;
                case "btnCancelTab": CancelOrderOperation(roomModel); break;
                case "btnPreBill": CheckoutRoomHands(roomModel); break;
                case "btnReCheckOut": reCheckoutPatternOperationHandler(); break;
                case "btnDocumentsQuery": DocumentQueryMethod(); break;
                default: UpdateTableInfoListUIControl(); break;
            }
        }

        #region 加载统计
        /// <summary>
        /// 加载统计尺寸
        /// </summary>
        public void LoadedControlSize()
        {
            //获取站点
            string siteno = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            // The width is read per site, with the site number looked up from the MAC address. An
            // empty value keeps the current WindowBJTWidth, and int.Parse throws on non-numeric
            // text.
            var key0 = FrontOfficeParameterSetting.i_room_pattern_panel_body_right_width;
            string valueStr0 = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(key0, siteno);
            if (!string.IsNullOrEmpty(valueStr0))
            {
                WindowBJTWidth = int.Parse(valueStr0);
            }
            // Only negative widths fall back to 420; zero is kept as a zero-pixel column.
            if (WindowBJTWidth < 0)
            {
                WindowBJTWidth = 420;
            }
            ColumnWidth.Width = new GridLength(WindowBJTWidth, GridUnitType.Pixel);

            var key1 = FrontOfficeParameterSetting.i_staff_pattern_panel_body_button_height;
            string valueStr1 = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(key1, siteno);
            // Stored heights are raised to at least 200, so 150 becomes 200 while 350 stays 350.
            // An empty value keeps the current height without this clamp.
            if (!string.IsNullOrEmpty(valueStr1))
            {
                 WindowBJTHeight = int.Parse(valueStr1);
                if (WindowBJTHeight <= 200)
                    WindowBJTHeight = 200;
            }

            gridStaff.Height = WindowBJTHeight;

            var key3 = FrontOfficeParameterSetting.i_staff_img_isclose;
            string valueStr3 = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(key3, siteno);
            // Exactly "YES" gives (true, true); any other text or a missing value gives (false,
            // false).
            if (valueStr3 != null)
            {
                if (valueStr3 == "YES")
                {
                    ImageStaffCloseAndUnfold(true, true);
                }
                else
                {
                    ImageStaffCloseAndUnfold(false, false);
                }
            }
            else
            {
                //默认不折叠
                ImageStaffCloseAndUnfold(false, false);
            }

        }
        #endregion

        #region 拖动GridSplitter调整宽度
        /// <summary>
        /// Runs on every size change and saves the width each time. A non-positive width is stored
        /// as 400, unlike the 420 fallback used on load.
        /// </summary>
        private void GridBillListSizeChanged(object sender, RoutedEventArgs e)
        {
             WindowBJTWidth = Convert.ToInt32(gridBillList.ActualWidth);
            if (WindowBJTWidth <= 0)
            {
                WindowBJTWidth = 400;
            }
            //保存数据
            FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_room_pattern_panel_body_right_width, WindowBJTWidth.ToString());
        }
        //按钮高度
        private void ResizeDragCompleted(object sender, MouseButtonEventArgs e)
        {
            // There is no lower bound here; a height under 200 is saved as is and only raised to
            // 200 at the next load.
            WindowBJTHeight = (int)rowDefRoomEmp.ActualHeight;
            gridStaff.Height = WindowBJTHeight;
            //保存数据
            FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_staff_pattern_panel_body_button_height, WindowBJTHeight.ToString());
        }

        /// <summary>
        /// Passes (true, false), a combination the load path never uses.
        /// </summary>
        private void imgStaffChange(object sender, MouseButtonEventArgs e)
        {
            ImageStaffCloseAndUnfold(true, false);
        }

        #endregion
    }

    /// <summary>
    /// 计时规则与计费开关的取值（bill_order_emp_time_rules.i_ztjf：0 自动计时，1 停计；base_time_rules.i_xs_fwf：1 使用；设备参数：1 启用）
    /// </summary>
    public enum ParameterSettingValue
    {
        /// <summary>
        /// Stored in i_ztjf: a restart refuses rows already at 0 and writes 0 back after adding the
        /// paused span.
        /// </summary>
        ZIDONGJISHOU = 0,
        /// <summary>
        /// Stop and end write 1 together with the pause time; stop refuses rows already at 1.
        /// </summary>
        TINGJISTOP = 1,
        /// <summary>
        /// IsUseChargeRule and USE_YES share the value 1 with TINGJISTOP, so the three are equal as
        /// integers; each one is compared against a different field.
        /// </summary>
        IsUseChargeRule = 1,
        USE_YES = 1
    }

    /// <summary>
    /// 员工计时规则状态（bill_order_emp_time_rules.i_ztjf）
    /// </summary>
    public enum TimeRuleStatus
    {
        /// <summary>
        /// Uses the same codes as ZIDONGJISHOU and TINGJISTOP.
        /// </summary>
        Running = 0,
        Paused = 1
    }

    /// <summary>
    /// 房台状态（base_room_Info.i_status）
    /// </summary>
    public enum FrontRoomInfoStatusValue
    {
        /// <summary>
        /// TimeRuleHanlder acts only on rooms with this status.
        /// </summary>
        STATUS_USING = 1
    }

    /// <summary>
    /// 计时明细状态（bill_order_emp_time_rules.i_state）
    /// </summary>
    public enum BillsDataStatus
    {
        /// <summary>
        /// Set by the end action; in multi-table mode rows in this state cannot be restarted.
        /// </summary>
        BillDataFreeStatus = 0,
        /// <summary>
        /// Only rows in this state are listed as current players when an idle staff member is
        /// added.
        /// </summary>
        BillDataUserStatus = 1
    }

    /// <summary>
    /// 员工计时类型（emp_staff_info.i_type：0 空闲，1 挂在账单计时上）
    /// </summary>
    public enum StaffStatusValue
    {
        /// <summary>
        /// Idle staff start through the add-player dialog, and the end action returns staff to this
        /// value once no rows remain.
        /// </summary>
        IDLE_EMP = 0,
        STARTORSTOP_EMP = 1
    }

    /// <summary>
    /// 房台操作类型（base_room_Info.i_op_type：0 无，1 结算中）；整台计时没有已存的取值，取 100
    /// </summary>
    public enum FrontTablesOpType
    {
        /// <summary>
        /// A room at this op type blocks start, stop and end alike.
        /// </summary>
        TIMECHARGE = 100
    }
}
