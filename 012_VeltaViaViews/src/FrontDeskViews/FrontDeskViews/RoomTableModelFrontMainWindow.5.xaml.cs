/*
 * Routes a room-menu command tag from the front-desk main window to the matching room or table
 * operation, always acting on the room model currently held in RoomTableListUCtrls.RoomDataModel.
 * Many commands accept both an English tag and a Chinese alias that share one branch. Most
 * branches only log the operator and call a helper defined elsewhere in this partial class. The
 * time-setting branch does the work inline: it folds the time since t_zanting_time into the room's
 * i_ztsc, saves the room and then its bill, refreshes the lights and reselects the room. The
 * delayed-settlement branch picks one of two dialogs by rule type, and every guard leaves the
 * whole method through return rather than break.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.VersionManager;
using VeltaVia.Modules;
using VeltaVia.Modules.ClockRowRulesManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.RulesManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.FrontDeskViews;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using VeltaVia.Views.FrontDeskViews.LadderPlayer;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using VeltaVia.Views.FrontDeskViews.RulesWindow;
using QuaviNex.Common;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Modules.ClockTelegraph;
using System.Diagnostics.Contracts;
using VeltaVia.Views.FrontDeskViews.MeteringConsumption;
using System.Windows.Controls;

namespace VeltaVia.Views.FrontDeskViews.FrontDeskViews
{
    /// <summary>
    /// RoomTableModelFrontMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTableModelFrontMainWindow : WindowBase
    {
        /// <summary>
        /// NoInlining keeps this dispatcher as its own stack frame. The tag is matched by exact,
        /// case-sensitive string comparison, so any tag not listed falls through the switch and
        /// nothing happens.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExecuteRoomMenuCommand(string e)
        {
            string tag = e;

            // There is no default branch, so an unrecognised tag is ignored silently rather than
            // reported.
            switch (tag)
            {
                // Both tag spellings land here. The operator's name and number are logged before
                // the helper runs, so the log records the attempt even if RoomCashTransactions
                // later refuses to proceed.
                case "RoomTransaction":
                case "房内交易":
                    {
                        string conternt = string.Format("员工：{0}编号：{1}的房内交易操作！",
                                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        // The first argument is the log category. Branches pass either the English
                        // tag or a Chinese label here, so searches by category must allow for both
                        // forms.
                        SystemLogger.InsertLoggerToSystem("RoomTransaction", conternt, 0);
                        RoomCashTransactions(RoomTableListUCtrls.RoomDataModel);
                    }
                    break;

                case "ReSettle":
                case "重新结算":
                    {
                        string conternt = string.Format("员工：{0}编号：{1}的重新结算操作！",
                                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("ReSettle", conternt, 0);
                        ReSettleRoomTable(RoomTableListUCtrls.RoomDataModel);
                    }
                    break;

                // This command has only the English tag; the Chinese text appears only as its log
                // category.
                case "ArcadeCoinWashBill":
                    {
                        string conternt = string.Format("员工：{0}编号：{1}的投币洗单操作！",
                                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("投币洗单", conternt, 0);
                        arcadeCoinWashBill(RoomTableListUCtrls.RoomDataModel);
                    }
                    break;

                case "createNewOrder":
                case "生成新单":
                    {
                        string conternt = string.Format("员工：{0}编号：{1}的生成新单操作！",
                                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("createNewOrder", conternt, 0);
                        createNewOrder(RoomTableListUCtrls.RoomDataModel);
                    }
                    break;

                case "TimeRecord":
                case "时间补记":
                    // Passing false as the second argument selects one of TimeReRecord's two
                    // modes; unlike the branches above, no log entry is written here.
                    TimeReRecord(RoomTableListUCtrls.RoomDataModel, false);
                    break;

                case "调换条件":
                case "LowerRuleTime":
                    clockOut();
                    break;

                case "ShowRightAutoPlayCashbox":
                case "UseingItemsSelectTable":
                    ShowUsingItemsSelectTable(RoomTableListUCtrls.RoomDataModel);
                    break;

                case "Pausescharging":
                case "暂停计费":
                    RoomSuspendCharging(RoomTableListUCtrls.RoomDataModel);
                    break;

                case "ReStartCharging":
                case "解除暂停计费":
                    RoomRelieveSuspendCharging(RoomTableListUCtrls.RoomDataModel);
                    break;

                case "JumpWindow":
                    RoomRest2FrontWindow(RoomTableListUCtrls.RoomDataModel);
                    break;

                case "电子卡查询":
                case "QueryEcardView":
                    showEcardQueryView();
                    break;

                case "SecondOpenRoom":
                case "连开":
                    multipleOpenRoom();
                    break;

                case "CancelOpenRoom":
                case "退房":
                case "OutOpenRoom":
                    cancelRoom();
                    break;

                case "ContinuedOperation":
                case "续包房单":
                    continuedOperation(RoomTableListUCtrls.RoomDataModel);
                    break;

                case "ContinuedOperationDeduction":
                case "续包抵扣":
                    continuedOperationDeduction(RoomTableListUCtrls.RoomDataModel);
                    break;

                case "ReplaceRoomKey":
                case "换钥匙":
                    ChangeRoomKey();
                    break;

                case "AnimationRemind":
                case "活动提醒":
                    ActivityRemind();
                    break;

                case "CardClearZero":
                case "CarClearZero":
                    ClearCardZeorWindow();
                    break;

                case "SaveReminderGiveInfo":
                case "提醒赠送信息":
                    ConfigureReminderInformation();
                    break;

                case "UpdataConfigServerInfo":
                case "更新配置服务器信息":
                    updateConfigServerInfo();
                    break;

                case "业务参数设置":
                case "ReStartServer":
                    showBusinessParameterSetting();
                    break;

                case "JumpToMemberChargePage":
                case "会员充值":
                    ShowMemberChargeWindow();
                    break;

                case "OpenRoom":
                case "开房":
                    // A room that already carries an order number (v_dd_no) is treated as
                    // occupied, so the command adds to that order through AddBill. A room with no
                    // model, no data or an empty v_dd_no goes to openRoom instead. For example, a
                    // room with v_dd_no "A1" calls AddBill(data, false, false).
                    if (RoomTableListUCtrls.RoomDataModel != null && RoomTableListUCtrls.RoomDataModel.Data != null && !string.IsNullOrEmpty(RoomTableListUCtrls.RoomDataModel.Data.v_dd_no))
                    {
                        AddBill(RoomTableListUCtrls.RoomDataModel.Data, false, false);
                    }
                    else
                    {
                        openRoom(RoomTableListUCtrls.RoomDataModel);
                    }
                    break;

                case "ContinuedService":
                    // This check does not test Data for null, so AddBill can receive a null room
                    // record. It differs from OpenRoom only in the third AddBill flag, which is
                    // true here.
                    if (RoomTableListUCtrls.RoomDataModel != null)
                    {
                        AddBill(RoomTableListUCtrls.RoomDataModel.Data, false, true);
                    }
                    break;

                // The press is logged before ClockTelegraphOperation.bzqClockJinJiAnNiu is called,
                // so the log entry exists even if that call throws.
                case "ClockEmergencyButton":
                    {
                        string conternt = string.Format("员工：{0}编号：{1}的紧急按钮操作！",
                                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("紧急按钮", conternt, 0);
                        ClockTelegraphOperation.bzqClockJinJiAnNiu();
                    }
                    break;

                case "ClockUrgeClock":
                    ClockRowRulesManagment.bzqClockCuiZhong();
                    break;

                case "RebookingItems":
                case "续订项目":
                    BookKaikProgram(RoomTableListUCtrls.RoomDataModel);
                    break;

                case "ManageRemoteControlOfPower":
                case "Head_Manage_Remote_Control":
                    {
                        // The three guards run in order: missing data, then a room that is not in
                        // use (i_status not Yes or no order number), then an order whose
                        // i_recheckout is Yes. Each guard shows its prompt and returns from the
                        // whole method.
                        if (RoomTableListUCtrls.RoomDataModel == null || RoomTableListUCtrls.RoomDataModel.Data == null)
                        {
                            MessageBoxHelper.Show("正在使用的台位数据信息为空，请刷新后重试！", "友情提示！");
                            return;
                        }

                        if (RoomTableListUCtrls.RoomDataModel.Data.i_status != (int)YesOrNoEnum.Yes || string.IsNullOrEmpty(RoomTableListUCtrls.RoomDataModel.Data.v_dd_no))
                        {
                            MessageBoxHelper.Show("台位不是正在使用状态，无法进行此操作。", "友情提示！");
                            return;
                        }

                        bill_order_data billInfo = BillsManager.Instance.GetBillOrderDataModel(RoomTableListUCtrls.RoomDataModel.Data.v_dd_no);
                        if (billInfo != null && billInfo.i_recheckout == (int)YesOrNoEnum.Yes)
                        {
                            MessageBoxHelper.ShowAlert("台位使用单已重新结账，无法进行此操作。", "友情提示！");
                            return;
                        }

                        string conternt = string.Format("员工：{0}编号：{1}的遥控器管理操作！",
                                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("ManageRemoteControlOfPower", conternt, 0);

                        // The dialog receives the whole RoomDataModel rather than its Data record,
                        // and ShowDialog blocks until the dialog closes.
                        LadderPlayerWindow ladderPlayer = new LadderPlayerWindow() { selectModel = RoomTableListUCtrls.RoomDataModel };
                        ladderPlayer.ShowDialog();
                    }
                    break;

                case "TimeManage":
                    {
                        TimeManageWindow timeManageWindow = new TimeManageWindow();
                        // The owner here is PublicVariables.CurrentWindow rather than this, so the
                        // dialog is centred over whichever window the program treats as current.
                        timeManageWindow.Owner = PublicVariables.CurrentWindow;
                        timeManageWindow.ShowDialog();
                    }
                    break;

                case "HeadPackageTimeSetting":
                case "ClockRoomTimeSetting":
                    {
                        if (RoomTableListUCtrls.RoomDataModel == null || RoomTableListUCtrls.RoomDataModel.Data == null)
                        {
                            MessageBoxHelper.ShowAlert("正在使用的台位数据信息为空，请刷新后重试！", "友情提示！");
                            return;
                        }

                        // Rooms opened in OpenModelEnum.Single mode are rejected before any time
                        // values are read.
                        if (RoomTableListUCtrls.RoomDataModel.Data.i_op_type == (int)OpenModelEnum.Single)
                        {
                            MessageBoxHelper.ShowAlert("台位是散单状态，无法进行此操作。", "友情提示！");
                            return;
                        }

                        if (string.IsNullOrEmpty(RoomTableListUCtrls.RoomDataModel.Data.v_dd_no))
                        {
                            MessageBoxHelper.ShowAlert("台位使用单据信息为空，无法进行此操作。", "友情提示！");
                            return;
                        }

                        // Rejected when i_jfgz_pk is null or negative, or when it is 0 while
                        // i_jfgz_pk_wait is positive. For example, pk 0 with wait 3 is rejected.
                        // Pk 0 with wait 0 passes this check and depends on the rule lookup below
                        // returning a rule.
                        if (RoomTableListUCtrls.RoomDataModel.Data.i_jfgz_pk == null || RoomTableListUCtrls.RoomDataModel.Data.i_jfgz_pk < 0 || (RoomTableListUCtrls.RoomDataModel.Data.i_jfgz_pk == 0 && RoomTableListUCtrls.RoomDataModel.Data.i_jfgz_pk_wait > 0))
                        {
                            MessageBoxHelper.ShowAlert("台位能进行计费时状态运行时间。", "友情提示！");
                            return;
                        }

                        var nowTimeStempString = ToolsFunction.timeToTimeStamp(DateTime.Now);
                        // This cast requires t_zanting_time to be set; casting a null nullable
                        // DateTime throws InvalidOperationException.
                        var zantingTimeStersString = ToolsFunction.timeToTimeStamp((DateTime)RoomTableListUCtrls.RoomDataModel.Data.t_zanting_time);

                        base_time_rules ruleInfo = TimeRulesManager.Instance.getJfgzModel((int)RoomTableListUCtrls.RoomDataModel.Data.i_jfgz_pk);
                        if (ruleInfo == null)
                        {
                            MessageBoxHelper.ShowAlert("台位计费规则为空，无法进行此操作。", "友情提示！");
                            return;
                        }

                        // The deposit check applies only when i_czkz_type is No.
                        if (RoomTableListUCtrls.RoomDataModel.Data.i_czkz_type == (int)WhetherType.No)
                        {
                            // 获取开房单详细数据
                            bill_order_data billInfo = BillsManager.Instance.GetBillOrderDataModel(RoomTableListUCtrls.RoomDataModel.Data.v_dd_no);
                            // A nonzero deposit that is no larger than the order amount blocks the
                            // operation. For example, deposit 200 with f_dd_money 250 is blocked,
                            // and deposit 300 passes. A zero deposit always passes.
                            if (billInfo != null && billInfo.f_deposit_money != 0.0m && billInfo.f_deposit_money <= RoomTableListUCtrls.RoomDataModel.Data.f_dd_money)
                            {
                                MessageBoxHelper.Show("台位使用单单为预付台位且使用单余额为零或小于等于使用单金额，无法进行此操作。", "友情提示！");
                                return;
                            }
                        }

                        var kaiTaiTimeString = ToolsFunction.timeToTimeStamp((DateTime)RoomTableListUCtrls.RoomDataModel.Data.t_kaitai_time);

                        // Both stamps come back as strings and are parsed to long, so the
                        // difference is in whatever unit timeToTimeStamp uses. i_ztsc is
                        // subtracted before this branch adds the new paused span to it, so
                        // ztscNewAddLong reflects the older total.
                        var diYuTimeTimeLong = long.Parse(nowTimeStempString) - long.Parse(kaiTaiTimeString);
                        long ztscNewAddLong = diYuTimeTimeLong - (int)RoomTableListUCtrls.RoomDataModel.Data.i_ztsc;

                        if (RoomTableListUCtrls.RoomDataModel.Data.i_czkz_type == (int)WhetherType.Yes)
                        {
                            // i_tzjfsc is scaled by 60 before it is compared with the stamp
                            // difference. For example: now 10000, open 4000, i_ztsc 1200 gives
                            // 4800, and i_tzjfsc 60 gives 3600 ≤ 4800, so the edit window opens.
                            // This happens only for the ShenZhenNT version when i_czkz_type is
                            // Yes.
                            if (RoomTableListUCtrls.RoomDataModel.Data.i_tzjfsc > 0 && RoomTableListUCtrls.RoomDataModel.Data.i_tzjfsc * 60 <= ztscNewAddLong)
                            {
                                if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.ShenZhenNT)
                                {
                                    EditCeaseRuleTimeWindow editCeaseRuleTime = new EditCeaseRuleTimeWindow(); ;
                                    editCeaseRuleTime.Owner = this;
                                    editCeaseRuleTime.roomInfo = RoomTableListUCtrls.RoomDataModel.Data;
                                    editCeaseRuleTime.ShowDialog();
                                    // Closing the edit window without saving returns here, before
                                    // any field is changed or saved, so the room record stays
                                    // untouched.
                                    if (editCeaseRuleTime.saveFlag == false)
                                    {
                                        return;
                                    }
                                }
                            }
                        }

                        // Called before i_ztsc and i_ztjf are updated, so it receives the room's
                        // values as they stood before this branch changed them.
                        ElmeVia.Modules.RoomManager.TableInfoManager.IsRoomLightControlDevice(RoomTableListUCtrls.RoomDataModel.Data, true, false);
                        // Only rules with i_xs_fwf set to Yes accumulate i_fwf_ztsc. If no fee
                        // model is found, dayNumCount stays 0, and the addition then leaves the
                        // value unchanged.
                        if (ruleInfo.i_xs_fwf == (int)YesOrNoEnum.Yes)
                        {
                            long dayNumCount = 0;
                            base_time_rules_fee fwfRuleInfo = TimeRulesManager.Instance.getFwfModel((int)ruleInfo.pk,
                                (int)ruleInfo.i_jfgz_type, (int)ruleInfo.i_fsdjf_type);

                            if (fwfRuleInfo != null)
                            {
                                dayNumCount = ElmeVia.Modules.RulesManager.PaymentRuleManager.Instance.getFWTimeInDay(
                                            (DateTime)RoomTableListUCtrls.RoomDataModel.Data.t_zanting_time, DateTime.Now, ruleInfo);//天数
                            }

                            RoomTableListUCtrls.RoomDataModel.Data.i_fwf_ztsc = RoomTableListUCtrls.RoomDataModel.Data.i_fwf_ztsc + (int)dayNumCount;
                        }

                        // Adds the span from t_zanting_time to now onto i_ztsc. For example,
                        // paused at 5000 and now at 5900 adds 900. The (int) cast narrows the long
                        // difference.
                        var ztjfscNewAdd = long.Parse(nowTimeStempString) - long.Parse(zantingTimeStersString);

                        RoomTableListUCtrls.RoomDataModel.Data.i_ztsc = RoomTableListUCtrls.RoomDataModel.Data.i_ztsc + (int)ztjfscNewAdd;

                        RoomTableListUCtrls.RoomDataModel.Data.i_ztjf = 0;

                        // When the order started at the same moment as t_zanting_time, under a
                        // SpecialRule rule priced by Time, the start time is moved to now. The
                        // stored start then matches the moment this branch ran.
                        if (RoomTableListUCtrls.RoomDataModel.Data.t_kaitai_time == RoomTableListUCtrls.RoomDataModel.Data.t_zanting_time && ruleInfo.i_jfgz_type == (int)RuleTypeEnum.SpecialRule && ruleInfo.i_fsdjf_type == (int)PricingModelEnum.Time)
                        {
                            RoomTableListUCtrls.RoomDataModel.Data.t_kaitai_time = DateTime.Now;
                        }

                        // 更新台位信息
                        RoomInfoManager.Instance.UpdateRoomInfo(RoomTableListUCtrls.RoomDataModel.Data);

                        // 更新账单暂停时间
                        bill_order_data entityBill = BillsManager.Instance.GetBillOrderDataModel(RoomTableListUCtrls.RoomDataModel.Data.v_dd_no);
                        // The bill is reloaded only after the room has been saved, and it copies
                        // the room's accumulated i_ztsc into i_ztjfsc so that the room and the
                        // bill report the same total.
                        entityBill.i_ztjfsc = RoomTableListUCtrls.RoomDataModel.Data.i_ztsc;
                        BillsManager.Instance.UpdateBillOrderData(entityBill);

                        // 重新刷新灯光
                        FourHardwareClass.Instance.KtLEDFourHardware(RoomTableListUCtrls.RoomDataModel.Data, ruleInfo, (int)RoomTableListUCtrls.RoomDataModel.Data.i_jfsc);

                        // 记录系统日志
                        SystemLogger.InsertLoggerToSystem("HeadPackageTimeSetting",
                            string.Format("台位{0} | 编号：{1}的使用单据开始时间已修改；单号：{2}；操作员：{3} | {4}", RoomTableListUCtrls.RoomDataModel.Data.v_name,
                            RoomTableListUCtrls.RoomDataModel.Data.v_no, RoomTableListUCtrls.RoomDataModel.Data.v_dd_no,
                            PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no), 0);

                        // The room is reselected with StartRoomTableInfoSelected and only then
                        // redrawn. The delayed-settlement branch uses UpdateRoomTableInfoSelected
                        // instead.
                        StartRoomTableInfoSelected(RoomTableListUCtrls.RoomDataModel.Data);

                        RefreshRoomTableView(RoomTableListUCtrls.RoomDataModel.Data);
                    }
                    break;

                case "HeadPackageDelayedSettlementDeduction":
                case "ClockRoomDelayedSettlementDeduction":
                    {
                        if (RoomTableListUCtrls.RoomDataModel == null || RoomTableListUCtrls.RoomDataModel.Data == null)
                        {
                            MessageBoxHelper.ShowAlert("正在使用的台位数据信息为空，请刷新后重试！", "友情提示！");
                            return;
                        }

                        if (RoomTableListUCtrls.RoomDataModel.Data.i_op_type == (int)OpenModelEnum.Single)
                        {
                            MessageBoxHelper.ShowAlert("台位是散单状态，无法进行此操作。", "友情提示！");
                            return;
                        }

                        if (string.IsNullOrEmpty(RoomTableListUCtrls.RoomDataModel.Data.v_dd_no))
                        {
                            MessageBoxHelper.ShowAlert("台位使用单单号信息为空，无法进行此操作。", "友情提示！");
                            return;
                        }

                        // This check is stricter than the one in the time-setting branch: any
                        // i_jfgz_pk of 0 or below is rejected, with no exception for
                        // i_jfgz_pk_wait.
                        if (RoomTableListUCtrls.RoomDataModel.Data.i_jfgz_pk == null || RoomTableListUCtrls.RoomDataModel.Data.i_jfgz_pk <= 0)
                        {
                            MessageBoxHelper.ShowAlert("台位未运行中。", "友情提示！");
                            return;
                        }

                        base_time_rules ruleInfo4 = TimeRulesManager.Instance.getJfgzModel((int)RoomTableListUCtrls.RoomDataModel.Data.i_jfgz_pk);
                        if (ruleInfo4 == null)
                        {
                            // A missing rule returns without any prompt, unlike the other guards
                            // in this branch.
                            return;
                        }

                        // SpecialRule rules open ReturnRuleTimeWindow. Every other rule type opens
                        // ReturnRuleTimeWindows. Both dialogs receive the same room record and
                        // block until they are closed.
                        if (ruleInfo4.i_jfgz_type == (int)RuleTypeEnum.SpecialRule)
                        {
                            {
                                ReturnRuleTimeWindow returnRuleTime = new ReturnRuleTimeWindow();
                                returnRuleTime.Owner = this;
                                returnRuleTime.RoomInfoModel = RoomTableListUCtrls.RoomDataModel.Data;
                                returnRuleTime.ShowDialog();
                            }
                        }
                        else
                        {
                            {
                                ReturnRuleTimeWindows returnRuleTime = new ReturnRuleTimeWindows();
                                returnRuleTime.Owner = this;
                                returnRuleTime.RoomInfoModel = RoomTableListUCtrls.RoomDataModel.Data;
                                returnRuleTime.ShowDialog();
                            }
                        }

                        // The log entry is written however the dialog was closed, so it records
                        // that the dialog was opened, not that a change was saved.
                        SystemLogger.InsertLoggerToSystem("HeadPackageDelayedSettlementDeduction",
                            string.Format("台位{0} | 编号：{1}的使用单据延时结算扣项目；单号：{2}；操作员：{3} | {4}", RoomTableListUCtrls.RoomDataModel.Data.v_name,
                            RoomTableListUCtrls.RoomDataModel.Data.v_no, RoomTableListUCtrls.RoomDataModel.Data.v_dd_no,
                            PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no), 0);

                        // Reselection and redraw run after the dialog, so the view picks up
                        // whatever the dialog changed in the room record.
                        UpdateRoomTableInfoSelected(RoomTableListUCtrls.RoomDataModel.Data);

                        RefreshRoomTableView(RoomTableListUCtrls.RoomDataModel.Data);
                    }
                    break;

                case "MeteringConsumption":
                    {
                        // The window is built and given its owner before the log entry is written.
                        // ShowDialog then blocks this method until the window closes.
                        MeteringConsumptionWindow MeteringView = new MeteringConsumptionWindow();
                        MeteringView.Owner = PublicVariables.CurrentWindow;
                        string conternt = string.Format("员工：{0}编号：{1}的忙闲统计统计信息！",
                                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("MeteringConsumption", conternt, 0);

                        MeteringView.ShowDialog();
                    }
                    break;
            }
        }
    }
}
