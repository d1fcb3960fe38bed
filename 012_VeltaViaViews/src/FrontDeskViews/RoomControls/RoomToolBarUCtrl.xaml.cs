/*
 * Turns clicks on a WPF room toolbar and its "more" popup menu into named commands for whichever
 * host set the public roomToolBarDalegate field. Each click handler branches on the clicked
 * button's x:Name. Several room operations first require a room selected in the static
 * RoomTableListUCtrl.m_roomTableModel, and most paths write an operator log entry through
 * SystemLogger before forwarding the name. A few popup items open their own modal dialogs instead
 * of forwarding. Button visibility depends on PublicVariables.CurrentVersion, set once on Loaded
 * and again per room through LoadBtnShow, and loadShortcutKeyText relabels buttons with shortcut
 * text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.Buttons;
using GarviTro;
using VeltaVia.Modules.ForegroundManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.SystemManagement;
using VeltaVia.Views.BackgroundViews.SystemManagement.Operator;
using VeltaVia.Views.FrontDeskViews.BusinessParameterSetting;
using VeltaVia.Views.FrontDeskViews.DocumentsQuery;
using VeltaVia.Views.FrontDeskViews.FastConsumption;
using VeltaVia.Views.FrontDeskViews.MeteringConsumption;
using VeltaVia.Views.BackgroundViews.SystemManagement.About;
using QuaviNex.Core;
using GarviTro.VersionManager;

namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    /// <summary>
    /// RoomToolBarUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class RoomToolBarUCtrl : UserControl
    {
        /// <summary>
        /// The callback receives the Name of the clicked button, or a mapped name for one popup
        /// item, and the host decides what the command does; this control only validates, logs and
        /// forwards.
        /// </summary>
        public delegate void RoomToolBarDalegate(string toolBtnName);
        /// <summary>
        /// 点击后的事件，用来打开订单信息列表
        /// </summary>
        public RoomToolBarDalegate roomToolBarDalegate = null;

        public RoomToolBarUCtrl()
        {
            // Builds the XAML-defined buttons and popup that every handler below reaches by field
            // name, so none of them can be touched before this call.
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // SystemParameters.WorkArea is the primary screen's area minus the taskbar, in
            // device-independent units, so the toolbar spans the usable screen width.
            this.Width = SystemParameters.WorkArea.Width;
            // Hotel and any version without its own case share one branch, because default is
            // stacked on the Hotel label.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.Hotel:
                default:
                    {
                        // Hidden rather than Collapsed keeps each button's slot in the layout, so
                        // the remaining buttons stay where they are in every version.
                        this.btnOpenRuleTime.Visibility = Visibility.Hidden;    //开规则房
                        this.btnReturnRuleTime.Visibility = Visibility.Hidden;  //归还规则房
                        this.btnLadderPlayer.Visibility = Visibility.Hidden;    //阶梯谅解
                    }
                    break;
                // Under InnInternet the two rule-room buttons are left visible here; LoadBtnShow
                // later shows exactly one of them for the current room.
                case SoftVersionType.InnInternet:
                    {
                        this.btnFastPosting.Visibility = Visibility.Hidden;
                        this.BtnUpdateDepositMoney.Visibility = Visibility.Hidden;
                        this.BtnHandExTimeManage.Visibility = Visibility.Hidden;
                    }
                    break;
            }

        }

        /// <summary>
        /// 顶部快捷命令工具栏点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolBar_Click(object sender, RoutedEventArgs e)
        {
            // The handler is shared by the toolbar buttons; a sender that is not an ImageButton is
            // ignored without logging or forwarding.
            ImageButton bt = sender as ImageButton;
            if (bt == null) return;
            // The XAML x:Name is the dispatch key, so renaming a button in XAML moves it to the
            // default branch, which forwards the new name with no check or log.
            string toolName = bt.Name;
            {
                switch (toolName)
                {
                    // Selection guard: when no room is selected it logs under the "no room
                    // selected" category, shows the "please select a room" prompt and returns
                    // before the callback. This log entry is written only on that failed attempt.
                    case "btnOpenTab":
                        {
                            if (RoomTableListUCtrl.m_roomTableModel == null)
                            {
                                string MString = string.Format("操作员[{0}-{1}]切换至预约关房页面。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                                SystemLogger.InsertLoggerToSystem("未选择房态", MString, 0);
                                MessageBoxHelper.ShowMessage("请选择房台！", System.Windows.Forms.Application.ProductName);
                                return;
                            }
                            // A successful open is forwarded without a usage log entry; only the
                            // guard branch above logs.
                            if (roomToolBarDalegate != null)
                                roomToolBarDalegate(toolName);
                        }
                        break;
                    case "btnTurnTab":
                        {
                            if (RoomTableListUCtrl.m_roomTableModel == null)
                            {
                                string MString = string.Format("操作员[{0}-{1}]切换至换房页面。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                                SystemLogger.InsertLoggerToSystem("未选择房态", MString, 0);
                                MessageBoxHelper.ShowMessage("请选择房台！", System.Windows.Forms.Application.ProductName);
                                return;
                            }
                            if (roomToolBarDalegate != null)
                                roomToolBarDalegate(toolName);
                        }
                        break;
                    // Same guard as above, but after it passes a usage entry is written before
                    // forwarding. That entry is only written when a callback is set, so with no
                    // host nothing is logged on success.
                    case "btnCombineTab":
                        {
                            if (RoomTableListUCtrl.m_roomTableModel == null)
                            {
                                string MString = string.Format("操作员[{0}-{1}]切换至并房房间页面。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                                SystemLogger.InsertLoggerToSystem("未选择房态", MString, 0);
                                MessageBoxHelper.ShowMessage("请选择房台！", System.Windows.Forms.Application.ProductName);
                                return;
                            }
                            if (roomToolBarDalegate != null)
                            {
                                string LoggerMString = string.Format("操作员[{0}-{1}]使用并房。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                                SystemLogger.InsertLoggerToSystem("未选择房态", LoggerMString, 0);
                                roomToolBarDalegate(toolName);
                            }
                        }
                        break;
                    case "btnDisassemblTab":
                        {
                            if (RoomTableListUCtrl.m_roomTableModel == null)
                            {
                                string MString = string.Format("操作员[{0}-{1}]切换至拆房页面。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                                SystemLogger.InsertLoggerToSystem("未选择房态", MString, 0);
                                MessageBoxHelper.ShowMessage("请选择房台！", System.Windows.Forms.Application.ProductName);
                                return;
                            }
                            if (roomToolBarDalegate != null)
                            {
                                string LoggerMString = string.Format("操作员[{0}-{1}]使用拆房。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                                SystemLogger.InsertLoggerToSystem("未选择房态", LoggerMString, 0);
                                roomToolBarDalegate(toolName);
                            }
                        }
                        break;
                    // Same guard-then-log pattern, but both the failure and the usage entries use
                    // this operation's own log category instead of the shared "no room selected"
                    // one.
                    case "btnCancelTab":
                        {
                            if (RoomTableListUCtrl.m_roomTableModel == null)
                            {
                                string MString = string.Format("操作员[{0}-{1}]切换至清房页面。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                                SystemLogger.InsertLoggerToSystem("清房", MString, 0);
                                MessageBoxHelper.ShowMessage("请选择房台！", System.Windows.Forms.Application.ProductName);
                                return;
                            }
                            if (roomToolBarDalegate != null)
                            {
                                string LoggerMString = string.Format("操作员[{0}-{1}]使用清房。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                                SystemLogger.InsertLoggerToSystem("清房", LoggerMString, 0);
                                roomToolBarDalegate(toolName);
                            }
                        }
                        break;
                    // Same pattern as the case above, again with an operation-specific category
                    // for both entries.
                    case "btnUpdateRoom":
                        {
                            if (RoomTableListUCtrl.m_roomTableModel == null)
                            {
                                string MString = string.Format("操作员[{0}-{1}]切换至修改房态页面。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                                SystemLogger.InsertLoggerToSystem("修改房态", MString, 0);
                                MessageBoxHelper.ShowMessage("请选择房台！", System.Windows.Forms.Application.ProductName);
                                return;
                            }
                            if (roomToolBarDalegate != null)
                            {
                                string LoggerMString = string.Format("操作员[{0}-{1}]使用修改房态。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                                SystemLogger.InsertLoggerToSystem("修改房态", LoggerMString, 0);
                                roomToolBarDalegate(toolName);
                            }
                        }
                        break;
                    // No selection guard here; the usage entry and the forwarded name both depend
                    // only on a callback being set.
                    case "btnAccomplishSweep":
                        {
                            if (roomToolBarDalegate != null)
                            {
                                string LoggerMString = string.Format("操作员[{0}-{1}]使用完成打扫。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                                SystemLogger.InsertLoggerToSystem("完成打扫", LoggerMString, 0);
                                roomToolBarDalegate(toolName);
                            }
                        }
                        break;
                    // This button is hidden on Loaded for Hotel and unlisted versions, so it is
                    // only clickable under InnInternet when LoadBtnShow has made it visible.
                    case "btnOpenRuleTime":     //开规则房
                        {
                            if (roomToolBarDalegate != null)
                            {
                                string MString = string.Format("操作员[{0}-{1}]使用开规则房。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                                SystemLogger.InsertLoggerToSystem("开规则房", MString, 0);
                                roomToolBarDalegate(toolName);
                            }
                        }
                        break;
                    // Forwards the name with no selection guard and no log entry.
                    case "btnReturnRuleTime":   //归还规则房
                        {
                            roomToolBarDalegate(toolName);
                        }
                        break;
                    // Hidden on Loaded under InnInternet, so this case is reached from Hotel and
                    // the other versions.
                    case "btnFastPosting":
                        {
                            if (roomToolBarDalegate != null)
                            {
                                string MString = string.Format("操作员[{0}-{1}]使用快速入账。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                                SystemLogger.InsertLoggerToSystem("快速入账", MString, 0);
                                roomToolBarDalegate(toolName);
                            }
                        }
                        break;
                    case "btnRoomConsumption":
                        {
                            if (roomToolBarDalegate != null)
                            {
                                string LoggerMString = string.Format("操作员[{0}-{1}]使用房费消费。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                                SystemLogger.InsertLoggerToSystem("房费消费", LoggerMString, 0);
                                roomToolBarDalegate(toolName);
                            }
                        }
                        break;
                    case "btnGoodsConsumption":
                        {
                            if (roomToolBarDalegate != null)
                            {
                                string LoggerMString = string.Format("操作员[{0}-{1}]使用商品消费。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                                SystemLogger.InsertLoggerToSystem("商品消费", LoggerMString, 0);
                                roomToolBarDalegate(toolName);
                            }
                        }
                        break;                  
                    // This case and the btnDocumentsQuery, btnShift, btnExit and
                    // BtnUpdateDepositMoney cases below only forward the name, with no selection
                    // guard and no log entry.
                    case "btnMemberSearch":
                        {
                            roomToolBarDalegate(toolName);
                        }
                        break;
                    case "btnDocumentsQuery":
                        {
                            roomToolBarDalegate(toolName);
                        }
                        break;
                    case "btnShift":
                        {
                            roomToolBarDalegate(toolName);
                        }
                        break;
                    case "btnBusinessParameterSetting":
                        {
                            if (roomToolBarDalegate != null)
                            {
                                string LoggerMString = string.Format("操作员[{0}-{1}]使用业务参数设置。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                                SystemLogger.InsertLoggerToSystem("业务参数设置", LoggerMString, 0);
                                roomToolBarDalegate(toolName);
                            }
                        }
                        break;
                    // Only forwards the name; the confirm, logout and process exit in
                    // btnSwitchClient_Click are not run from this path.
                    case "btnExit":
                        {
                            roomToolBarDalegate(toolName);
                        }
                        break;
                    // The popup item BtnElseUpdateDepositMoney is mapped to this same name in
                    // btnConsumer_Click, so the host sees one command from both entry points.
                    case "BtnUpdateDepositMoney":
                        {
                            roomToolBarDalegate(toolName);
                        }
                        break;


                    // Any other button, whether or not it has a case here, is forwarded unchanged
                    // when a callback is set. New toolbar buttons therefore work without a new
                    // case unless they need a guard or log.
                    default:
                        {
                            if (roomToolBarDalegate != null)
                                roomToolBarDalegate(toolName);
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// 加载所有快捷键
        /// </summary>
        public void loadShortcutKeyText()
        {
            // Each caption is rebuilt by passing the button's FunctionCode and its current text to
            // loadShortCutKeysDic and storing the result back in Content, so every listed button
            // must already have a Content. The list includes btnMeteringConsumption from the popup
            // but not the rule-room, update-room, sweep or fast-posting buttons.
            this.btnOpenTab.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnOpenTab.FunctionCode, this.btnOpenTab.Content.ToString(), 0);
            this.btnTurnTab.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnTurnTab.FunctionCode, this.btnTurnTab.Content.ToString(), 0);
            this.btnCombineTab.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnCombineTab.FunctionCode, this.btnCombineTab.Content.ToString(), 0);
            this.btnDisassemblTab.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnDisassemblTab.FunctionCode, this.btnDisassemblTab.Content.ToString(), 0);
            this.btnCancelTab.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnCancelTab.FunctionCode, this.btnCancelTab.Content.ToString(), 0);
            this.btnReserve.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnReserve.FunctionCode, this.btnReserve.Content.ToString(), 0);
            this.btnAddMember.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnAddMember.FunctionCode, this.btnAddMember.Content.ToString(), 0);
            this.btnAddMoney.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnAddMoney.FunctionCode, this.btnAddMoney.Content.ToString(), 0);
            this.btnRoomConsumption.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnRoomConsumption.FunctionCode, this.btnRoomConsumption.Content.ToString(), 0);
            this.btnGoodsConsumption.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnGoodsConsumption.FunctionCode, this.btnGoodsConsumption.Content.ToString(), 0);
            this.btnMemberSearch.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnMemberSearch.FunctionCode, this.btnMemberSearch.Content.ToString(), 0);
            this.btnDocumentsQuery.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnDocumentsQuery.FunctionCode, this.btnDocumentsQuery.Content.ToString(), 0);
            this.btnPreBill.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnPreBill.FunctionCode, this.btnPreBill.Content.ToString(), 0);
            this.btnReCheckOut.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnReCheckOut.FunctionCode, this.btnReCheckOut.Content.ToString(), 0);
            this.btnCheckOut.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnCheckOut.FunctionCode, this.btnCheckOut.Content.ToString(), 0);
            this.btnShift.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnShift.FunctionCode, this.btnShift.Content.ToString(), 0);
            this.btnBusinessParameterSetting.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnBusinessParameterSetting.FunctionCode, this.btnBusinessParameterSetting.Content.ToString(), 0);
            this.btnExit.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnExit.FunctionCode, this.btnExit.Content.ToString(), 0);
            this.btnMeteringConsumption.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(this.btnMeteringConsumption.FunctionCode, this.btnMeteringConsumption.Content.ToString(), 0);
        }

        public void LoadBtnShow(base_room_Info roomInfo)
        {
            // Only InnInternet changes anything; Hotel and unlisted versions keep the visibility
            // set on Loaded.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.Hotel:
                    break;
                case SoftVersionType.InnInternet:
                    {
                        // The two rule-room buttons are kept mutually exclusive. For example, a
                        // null room or i_ztjf of 0 shows only the return button, while i_ztjf of 1
                        // shows only the open button.
                        if (roomInfo == null || roomInfo.i_ztjf == 0)
                        {
                            this.btnOpenRuleTime.Visibility = Visibility.Hidden;
                            this.btnReturnRuleTime.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            this.btnOpenRuleTime.Visibility = Visibility.Visible;
                            this.btnReturnRuleTime.Visibility = Visibility.Hidden;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 点击快捷菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConsumptionSet_Click(object sender, RoutedEventArgs e)
        {
            // Opens the popup menu; marking the routed Click as handled stops it from bubbling to
            // ancestor elements that might also handle Click.
            this.menuPop.IsOpen = true;
            e.Handled = true;
        }

        #region 更多菜单

        private void btnConsumer_Click(object sender, RoutedEventArgs e)
        {
            // The popup items are ZenrarenButtonEx rather than ImageButton, so they use this
            // separate handler; any other sender is ignored.
            ZenrarenButtonEx bu = sender as ZenrarenButtonEx;
            if (bu == null)
                return;
            string name = bu.Name;

            switch (name)
            {
                case "btnMeteringConsumption"://计时消费
                    {
                        // These dialogs are handled here rather than by the host. Owner ties each
                        // one to the main window, keeping it above that window, and ShowDialog
                        // blocks until it closes. The log entry is written before ShowDialog, so
                        // it records opening the dialog and not what was done in it.
                        MeteringConsumptionWindow info = new MeteringConsumptionWindow();
                        info.Owner = PublicVariables.CurrentWindow;
                        string LoggerMString = string.Format("操作员[{0}-{1}]使用计时消费。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("计时消费", LoggerMString, 0);
                        info.ShowDialog();
                    }
                    break;
                case "btnConsumptionReturn"://消费退单  
                    {
                        // Unlike fast consumption below, this dialog opens without requiring a
                        // selected room.
                        ConsumerReturnWindow info = new ConsumerReturnWindow();
                        info.Owner = PublicVariables.CurrentWindow;
                        string LoggerMString = string.Format("操作员[{0}-{1}]使用消费退单。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("消费退单", LoggerMString, 0);
                        info.ShowDialog();
                    }
                    break;
                case "btnFastConsumption":
                    {
                        // Same guard as the inline checks in toolBar_Click, with the operation
                        // name placed into the logged message; on false nothing is logged as used
                        // and no dialog opens.
                        if (!RoomOperationHelper.CheckSelectedRoom("快速消费"))
                            return;
                        FastConsumptionWindow info = new FastConsumptionWindow();
                        info.Owner = PublicVariables.CurrentWindow;
                        string LoggerMString = string.Format("操作员[{0}-{1}]使用快速消费。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("快速消费", LoggerMString, 0);
                        info.ShowDialog();
                    }
                    break;
                case "BtnElseUpdateDepositMoney":
                    {
                        // The popup name is translated into the toolbar button's name so the host
                        // handles both sources with one case.
                        if (roomToolBarDalegate != null)
                            roomToolBarDalegate("BtnUpdateDepositMoney");
                    }
                    break;
                default:
                    {
                        // Other popup items are forwarded under their own names when a callback is
                        // set, with no guard or log.
                        if (roomToolBarDalegate != null)
                            roomToolBarDalegate(name);
                        break;
                    }
            }
        }

        #endregion

        #region 公共方法

        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            // Opened modally; unlike the consumption dialogs, no Owner is set.
            AboutUsWindow info = new AboutUsWindow();
            info.ShowDialog();
        }
        /// <summary>
        /// 密码重置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPwdReset_Click(object sender, RoutedEventArgs e)
        {
            // The password reset dialog is also opened modally without an Owner.
            OperatorPwdReset info = new OperatorPwdReset();
            info.ShowDialog();
        }

        /// <summary>
        /// 系统退出。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSwitchClient_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless the user confirms; the question text includes
            // PublicVariables.SoftClientName.
            if (MessageBoxHelper.ShowQuestion("是否确认退出" + PublicVariables.SoftClientName + "系统？", System.Windows.Forms.Application.ProductName))
            {
                // The Begin-style asynchronous logout is started with no callback or state and is
                // never awaited. The empty catch keeps a failure to reach the server from stopping
                // the exit.
                try
                {
                    // 退出服务器
                    DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
                }
                catch { }
                // 记录日志。
                string MString = string.Format("操作员[{0}-{1}]退出系统。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                // The log entry must come before Environment.Exit, which ends the process with
                // code 0 and never returns to this handler.
                SystemLogger.InsertLoggerToSystem("退出系统", MString, 0);
                Environment.Exit(0);
            }
        }
        #endregion




    }

    /// <summary>
    /// 房台操作前的选中检查
    /// </summary>
    public static class RoomOperationHelper
    {
        /// <summary>
        /// 未选中房台时记录日志并提示，返回false
        /// </summary>
        public static bool CheckSelectedRoom(string operationName)
        {
            // The selection check shared with the popup handler. It returns false after logging
            // under the "no room selected" category and showing the prompt, so the caller only has
            // to return on false. For example, passing the fast-consumption name with no room
            // selected logs a message naming the operator and that operation, then returns false.
            if (RoomTableListUCtrl.m_roomTableModel == null)
            {
                string MString = string.Format("操作员[{0}-{1}]切换至{2}页面。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, operationName);
                SystemLogger.InsertLoggerToSystem("未选择房态", MString, 0);
                MessageBoxHelper.ShowMessage("请选择房台！", System.Windows.Forms.Application.ProductName);
                return false;
            }
            return true;
        }
    }
}
