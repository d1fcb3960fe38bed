/*
 * Handles front-desk actions on the room table window: moving a room's bill to another room,
 * stopping and starting per-employee timed charges on a bill, quick posting and deposit edits for
 * reserved rooms, re-checkout, and opening modal management windows. Most handlers check the
 * selected ListBoxsModel's Data (a base_room_Info), open a dialog owned by this window or
 * PublicVariables.CurrentWindow, and call UpdateTableInfoListUIControl afterwards when room data
 * may have changed. The two timer methods share bill_order_emp_time_rules rows through
 * BillOrderEmpTimeRuleManager. LockPosition sets rows to Running and stamps t_zanting_time.
 * LockOfUnlockPosition adds the time elapsed since that stamp to i_ztsc and sets them to Paused.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.OperateShow;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation;
using ElmeVia.Models.Model;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using VeltaVia.Views.FrontDeskViews;
using VeltaVia.Views.FrontDeskViews.BusinessParameterSetting;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Views.FrontDeskViews.Checkout;
using GarviTro;
using VeltaVia.Views.FrontDeskViews.Checkout.Recheckout;
using ElmeVia.Modules.RulesManager;
using VeltaVia.Views.BackgroundViews;
using VeltaVia.Views.FrontDeskViews.DocumentsQuery;
using VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules;
using VeltaVia.Views.FrontDeskViews.FrontDeskViews;
using VeltaVia.Views.FrontDeskViews.RoomControls;
using VeltaVia.Views.FrontDeskViews.HandOverWork;
using VeltaVia.Views.FrontDeskViews.CommodityExpend;

namespace VeltaVia.Views.FrontDeskViews.FrontDeskViews
{
    /// <summary>
    /// RoomTableModelFrontMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTableModelFrontMainWindow : FenteTia.Template.WindowBase
    {

        #region 消费 转账
        /// <summary>
        /// 转账响应
        /// </summary>
        /// <param name="e"></param>
        private void ListBoxSelectionchanged(ElmeVia.Models.Model.ListBoxsModel e)
        {
            // With no selection the error is shown and the else branch is skipped, so no dialog
            // opens and nothing changes.
            if (e == null || e.Data == null) MessageBoxHelper.ShowError(Constants.TABLEINFO_IS_USED, Constants.SYSTEM_TIP);
            else
            {
                // This checks i_op_type, not i_status; a room whose i_op_type equals the reserved
                // status cannot have its bill moved.
                if (e.Data.i_op_type == Convert.ToInt32(GarviTro.BLL.BaseDataManagement.TableStatus.TableStatusYuDing))
                {
                    MessageBoxHelper.ShowError(Constants.TABLEINFO_IS_COST_ACCOUNT_TIP, Constants.SYSTEM_TIP);
                    return;
                }
                // A room without an order number v_dd_no has no open bill to move, so it is
                // rejected before the dialog opens.
                if (string.IsNullOrEmpty(e.Data.v_dd_no)) { MessageBoxHelper.ShowError(Constants.TABLEINFO_IS_NOTUSED, Constants.SYSTEM_TIP); return; }
                // The target-room dialog receives the source room through selectRoomData and
                // blocks in ShowDialog until the user closes it.
                RoomTransferAccountsWindow roomSelectOnWin = new RoomTransferAccountsWindow();
                roomSelectOnWin.selectRoomData = e.Data;
                roomSelectOnWin.Owner = this;
                roomSelectOnWin.ShowDialog();
                // The move goes ahead only if the dialog set IsFlag and a target room was chosen;
                // cancelling leaves both rooms untouched.
                if (roomSelectOnWin.IsFlag && roomSelectOnWin.SelectRoomInfo != null)
                {
                    // The confirmation text is built from the source room number, its order amount
                    // f_dd_money and the target room number, in that order.
                    string message = string.Format(Constants.TABLEINFO_IS_COST_ACCOUNT_QUERY_TIP, e.Data.v_no, e.Data.f_dd_money, roomSelectOnWin.SelectRoomInfo.RoomInfoModel.v_no);
                    if (!MessageBoxHelper.ShowAsk(message, Constants.SYSTEM_TIP)) return;
                    // The list is refreshed only after the transfer, so both rooms show their new
                    // state.
                    ElmeVia.Modules.RoomManager.RoomTransferMoneyManager.roomTransfer(e.Data, roomSelectOnWin.SelectRoomInfo.RoomInfoModel);
                    UpdateTableInfoListUIControl();
                }
            }
        }
        #endregion
        /// <summary>
        /// 结账 房间锁位 逻辑
        /// </summary>
        /// <param name="e"></param>
        void LockOfUnlockPosition(GarviTro.base_room_Info e)
        {
            // Timer handling applies only in the TypicallyOperated version; in any other version
            // the method returns without reading rules.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion != GarviTro.VersionManager.SoftVersionType.TypicallyOperated) return;
            // All employee time-rule rows attached to this room's order number are loaded; a null
            // or empty list means nothing to stop and no prompt.
            List<GarviTro.bill_order_emp_time_rules> tempRuleList = GarviTro.BLL.BillsManagement.BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(e.v_dd_no);
            if (tempRuleList != null && tempRuleList.Count > 0)
            {
                // Any answer other than 0 returns before the loop, so every row stays unchanged.
                if (MessageBoxHelper.ShowQuestion(Constants.GETOUT_RULE_TIP, 4, Constants.SYSTEM_TIP) != 0) return;
                foreach (GarviTro.bill_order_emp_time_rules item in tempRuleList)
                {
                    // Rows already Paused are skipped so their elapsed time is not added a second
                    // time.
                    if (item.i_ztjf != Convert.ToInt32(TimeRuleStatus.Paused))
                    {
                        //当前时间 和 计费开始时间
                        GarviTro.base_time_rules tempTRule = GarviTro.BLL.BaseDataManagement.TimeRulesManager.Instance.getJfgzModel(item.i_jfgz_pk.Value);
                        // Without its charging rule a row is left as it is, neither timed nor
                        // paused.
                        if (tempTRule == null) continue;
                        // Both times become timestamp strings and are later subtracted as longs;
                        // t_zanting_time, set by LockPosition, is the start.
                        string endTimeString = QuaviNex.Common.ToolsFunction.timeToTimeStamp(System.DateTime.Now);
                        string startTimeString = QuaviNex.Common.ToolsFunction.timeToTimeStamp(item.t_zanting_time.Value);
                        //处理服务费时间
                        //此处 加上 服务费时间
                        if (tempTRule.i_xs_fwf == 1)
                        {
                            long serTime = 0;
                            GarviTro.base_time_rules_fee serTimeRuleFee = GarviTro.BLL.BaseDataManagement.TimeRulesManager.Instance.getFwfModel(tempTRule.pk, tempTRule.i_jfgz_type.Value, tempTRule.i_fsdjf_type.Value);
                            if (serTimeRuleFee != null) serTime = ElmeVia.Modules.RulesManager.PaymentRuleManager.Instance.getFWTimeInDay(item.t_zanting_time.Value, System.DateTime.Now, tempTRule);
                            item.i_fwf_ztsc = item.i_fwf_ztsc + (int)serTime;
                        }

                        //不进行上下取整的处理
                        long res = long.Parse(endTimeString) - long.Parse(startTimeString);
                        item.i_ztsc = item.i_ztsc + (int)res;
                        // Marking the row Paused makes a repeat call skip it, as the check above
                        // requires.
                        item.i_ztjf = Convert.ToInt32(TimeRuleStatus.Paused);

                        // The whole row is written back, including the updated i_ztsc, i_fwf_ztsc
                        // and status.
                        GarviTro.BLL.BillsManagement.BillOrderEmpTimeRuleManager.Instance.UpdateBillOrderEmpTimeRule(item);

                        // The log names the employee when the employee record is found and
                        // otherwise uses the format without employee details.
                        GarviTro.emp_staff_info empo = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModel(item.i_emp_pk.Value);
                        if (empo != null)
                        {
                            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.ROOMINFO_COUNT_TIME_TITLE, string.Format(Constants.EMSTAFF_COUNT_TIME_LOG, e.v_name, e.v_no, e.v_dd_no, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, empo.v_name, empo.v_no), 0);
                        }
                        else
                        {
                            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.ROOMINFO_COUNT_TIME_TITLE, string.Format(Constants.EMSTAFF_COUNT_TIME_LOG_NO, e.v_name, e.v_no, e.v_dd_no, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no), 0);
                        }
                    }
                }
            }
        }
        /// <summary>
        ///  结账 房间锁位 逻辑
        /// </summary>
        /// <param name="e"></param>
        void LockPosition(GarviTro.base_room_Info e)
        {
            // Same version gate as LockOfUnlockPosition; other versions never start timers here.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion != GarviTro.VersionManager.SoftVersionType.TypicallyOperated) return;
            List<GarviTro.bill_order_emp_time_rules> tempRuleList = GarviTro.BLL.BillsManagement.BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(e.v_dd_no);
            if (tempRuleList != null && tempRuleList.Count > 0)
            {
                // The prompt is shown once for the whole order; any answer other than 0 leaves
                // every row unchanged.
                if (MessageBoxHelper.ShowQuestion(Constants.GETOUT_RULE_TIP, 3, Constants.SYSTEM_TIP) != 0) return;
                foreach (GarviTro.bill_order_emp_time_rules item in tempRuleList)
                {
                    // Rows already Running are skipped so their start stamp is not reset and
                    // earlier time is not lost.
                    if (item.i_ztjf == Convert.ToInt32(TimeRuleStatus.Running))
                    {
                        continue;
                    }
                    // This stamp is the start time that LockOfUnlockPosition later subtracts from
                    // the current time.
                    item.t_zanting_time = System.DateTime.Now;
                    item.i_ztjf = Convert.ToInt32(TimeRuleStatus.Running);
                    // Only pk, status and stamp are written here, not the whole row.
                    GarviTro.BLL.BillsManagement.BillOrderEmpTimeRuleManager.Instance.UpdateTimesRuleZtjf(item.pk, item.i_ztjf.Value, item.t_zanting_time.Value);
                    // As in LockOfUnlockPosition, the log includes the employee only when the
                    // employee record exists.
                    GarviTro.emp_staff_info empo = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModel(item.i_emp_pk.Value);
                    if (empo != null)
                    {
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.ROOMINFO_COUNT_TIME_TITLE, string.Format(Constants.EMSTAFF_COUNT_TIME_LOG2, e.v_name, e.v_no, e.v_dd_no, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, empo.v_name, empo.v_no), 0);
                    }
                    else VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.ROOMINFO_COUNT_TIME_TITLE, string.Format(Constants.EMSTAFF_COUNT_TIME_LOG2_NO, e.v_name, e.v_no, e.v_dd_no, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no), 0);
                }
            }
        }
        /// <summary>
        /// 快速入账
        /// </summary>
        /// <param name="e"></param>
        private void FastPostingMethod(ElmeVia.Models.Model.ListBoxsModel e)
        {
            // Quick posting needs a selection and a room whose i_status is reserved; in any other
            // case only a warning is shown.
            if (e == null || e.Data == null) MessageBoxHelper.ShowWarning(Constants.TABLEINFO_NOT_SELECTED, Constants.SYSTEM_TIP);
            else if (e.Data.i_status != Convert.ToInt32(GarviTro.BLL.BaseDataManagement.TableStatus.TableStatusYuDing)) MessageBoxHelper.ShowWarning(Constants.TABLEINFO_STATUS_NOT_ALLOWED, Constants.SYSTEM_TIP);
            else VeltaVia.Modules.OperateShow.OperateShowManager.ShowFastPostingWindow(null, e.Data, default(ElmeVia.Modules.HandManagers.PatternType));
        }
        #region 重新结账

        /// <summary>
        /// 结账 重新结账
        /// </summary>
        private void reCheckoutPatternOperationHandler()
        {
            // The re-checkout window calls reCheckoutBillListMethod through its delegate when a
            // bill is picked, while the dialog is still open.
            RecheckoutWindow recheckoutWindow = new RecheckoutWindow();
            recheckoutWindow.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
            recheckoutWindow.delegateReCheckoutBillListForm = new RecheckoutWindow.ReCheckoutBillListFormDelegate(reCheckoutBillListMethod);
            recheckoutWindow.ShowDialog();
        }
        /// <summary>
        /// 重新结账响应
        /// </summary>
        /// <param name="id"></param>
        private void reCheckoutBillListMethod(string id)
        {
            // An empty id means no bill was picked, so nothing is re-checked-out and the list is
            // not refreshed.
            if (string.IsNullOrEmpty(id)) return;
            // The list is refreshed only when fixedReCheckoutOperation reports success.
            bool isSuccess = VeltaVia.Modules.CheckoutManager.ReCheckoutManager.Instance.fixedReCheckoutOperation(id, true);
            if (isSuccess)
            {
                UpdateTableInfoListUIControl();
            }
        }
        #endregion


        #region 固定菜单按钮

        /// <summary>
        /// 显示系统参数设置窗体
        /// </summary>
        public void showBusinessParameterSetting()
        {
            // The parameter window runs with m_InterPattern set to 1; the code below runs only
            // after it closes, so it reads any saved changes.
            ParameterSettingWindow message = new ParameterSettingWindow();
            message.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
            message.m_InterPattern = 1;
            message.ShowDialog();

            // The room types that are not to be shown are read again because the settings dialog
            // may have changed them.
            List<int> tempList = ElmeVia.Modules.RoomManager.TableInfoManager.getNotShowSelectRoomType();
            //更改是否显示某房间类型
            if(tempList != RoomInfoUControl.m_NoSelectList)
            {
                RoomInfoUControl.m_NoSelectList = tempList;
                // 重新加载类型选择UI
                RoomTableListUCtrls.LoadTableTypeList();
            }
            // The room list is refreshed after every settings dialog, whether or not the hidden
            // types changed.
            UpdateTableInfoListUIControl();
        }

        private void DocumentQueryMethod()
        {
            BusinessDocumentsWindow queryBss = new BusinessDocumentsWindow();
            // The log entry with the current user's name and number is written before the dialog
            // opens, so it is recorded even if the window is closed at once.
            queryBss.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;

            string message = string.Format("{0} {1} <translated: no打开了单据查询界面>", Modules.StaticVariables.PublicVariables.CurrentUser.v_name, Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.QUERY_BUINESS_DOC_LOGTITLE, message, 0);
            queryBss.ShowDialog();

        }
        /// <summary>
        /// 按钮 班次交接
        /// </summary>
        private void BanCiJiaoJie()
        {
            // Like the other menu handlers, the opening is logged with the user's name and number
            // before the modal window is shown.
            HandOverWorkWindow tableStatus = new HandOverWorkWindow();
            tableStatus.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
            string message = string.Format("{0} {1} <translated: no打开了班次交接界面>", Modules.StaticVariables.PublicVariables.CurrentUser.v_name, Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.RELIEVEINFO_TITLE, message, 0);
            tableStatus.ShowDialog();
        }

        private void Btn_Quit_Click()
        {
            // Nothing happens unless the user confirms; the prompt includes the client name
            // between the two message parts.
            if (MessageBoxHelper.ShowAsk(Constants.APPLICATION_IS_EXIT + VeltaVia.Modules.StaticVariables.PublicVariables.SoftClientName + Constants.APPLICATION_IS_EXIT_END, Constants.SYSTEM_TIP))
            {
                try
                {
                    // The logout is started asynchronously with no callback, and any exception is
                    // swallowed so a server failure cannot block exiting.
                    QuaviNex.Core.DataServerHelper.IServer.BeginLogoutServer(Modules.StaticVariables.PublicVariables.CurrentClientStation, null, null);
                }
                catch
                { }
                string message = string.Format("{0} {1} <translated: no按退出键退出了系统>", Modules.StaticVariables.PublicVariables.CurrentUser.v_name, Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.SYSTEM_OPERATE_TIP, message, 0);
                // Environment.Exit ends the process at once, so the log entry above must be
                // written first.
                System.Environment.Exit(0);
            }
        }
        /// <summary>
        /// 会员信息管理
        /// </summary>
        private void MemberInfoMgt()
        {
            MemberInfoWindow memberInfo = new MemberInfoWindow();
            memberInfo.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
            string message = string.Format("{0} {1} <translated: no打开了顾客信息窗体>", Modules.StaticVariables.PublicVariables.CurrentUser.v_name, Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.BILL_INFO_TITLE, message, 0);
            memberInfo.ShowDialog();
        }
        /// <summary>
        /// 会员充值 会员
        /// </summary>
        private void MemberPaymentMgt()
        {
            // The member setting for top-up bonuses decides which top-up window opens: the value
            // "2" selects MemberChargeNewWindow, any other value selects MemberChargeWindow.
            string value = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.
                       GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song);
            if (value == "2")
            {
                MemberChargeNewWindow memberCharge = new MemberChargeNewWindow();
                memberCharge.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                memberCharge.ShowDialog();
            }
            else
            {
                MemberChargeWindow memberCharge = new MemberChargeWindow();
                memberCharge.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                memberCharge.ShowDialog();
            }
            
            // Unlike the other handlers, this log entry is written after the top-up dialog closes.
            string message = string.Format("{0} {1} <translated: no打开了会员充值窗体>", Modules.StaticVariables.PublicVariables.CurrentUser.v_name, Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.MEMBER_CHARGE_TITLE, message, 0);
        }
        /// <summary>
        /// 会员添加
        /// </summary>
        private void MemberAddMgt()
        {
            // The add window is created with an empty string argument.
            MemberAddWindow memberAddWin = new MemberAddWindow("");
            memberAddWin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
            string message = string.Format("{0} {1} <translated: no打开了会员添加窗体>", Modules.StaticVariables.PublicVariables.CurrentUser.v_name, Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.MEMBER_ADD_TITLE, message, 0);
            memberAddWin.ShowDialog();
        }
        #endregion 
        /// <summary>
        /// 修改定金
        /// </summary>
        /// <param name="e"></param>
        private void DingJinMethod(ElmeVia.Models.Model.ListBoxsModel e)
        {

            // With no selection the method returns without any message.
            if (e == null || e.Data == null) return;
            // The room is read again by pk, so the status check uses stored data rather than the
            // list's copy.
            GarviTro.base_room_Info roomInfo = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(e.Data.pk);
            if (roomInfo == null) { return; }
            // Deposits can be changed only for reserved rooms; others get a warning and no window.
            if (roomInfo.i_status != Convert.ToInt32(GarviTro.BLL.BaseDataManagement.TableStatus.TableStatusYuDing))
            {
                MessageBoxHelper.ShowWarning(Constants.RESERVE_TIP_NOT, Constants.SYSTEM_TIP);
                return;
            }
            HandOperation.UpdateDepositMoneyWindow updateDepositWin = new HandOperation.UpdateDepositMoneyWindow();
            updateDepositWin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
            // The deposit window edits the freshly loaded room record; this method does not
            // refresh the list afterwards.
            updateDepositWin.roomInforModel = roomInfo;
            updateDepositWin.ShowDialog();
        }

        /// <summary>
        /// 按钮 物品消费
        /// </summary>
        private void WuPingXiaoFeiMethod()
        {
            // The goods-sale window is logged and then shown modally, owned by the current window.
            CommodityExpendWindow commodityExpendWin = new CommodityExpendWindow();
            commodityExpendWin.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
            string message = string.Format("{0} {1} <translated: no打开了物品销售模块>", Modules.StaticVariables.PublicVariables.CurrentUser.v_name, Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.DATAQUERY_COMMODITYEXPEND_TITLE, message, 0);
            commodityExpendWin.ShowDialog();
        }

    }
}
