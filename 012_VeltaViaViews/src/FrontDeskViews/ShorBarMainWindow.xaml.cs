/*
 * Runs the shoe-bar front desk screen for hands. A tool bar, shortcut keys, list selections and a
 * card reader all lead into HandBarAction, callBack_InfoSelected or ReadSmartLockInfo, which open
 * modal dialogs or send a hand and then call updataHandBillsDataShow to reload the list and detail
 * panels. A 5-second DispatcherTimer repeats that refresh and re-attaches the smart lock read
 * handler if it has been cleared. Shared state lives in static PublicVariables fields:
 * CurrentWindow is the owner of every dialog, and CurrentReceptionPattern gates which keys and
 * send paths are allowed. FrontWindowLoad must run before any of this, because it sets those
 * fields and wires the delegates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using System.Threading;
using QuaviNex.Common;
using VeltaVia.Views.FunctionViews;
using VeltaVia.Views.FrontDeskViews.FrontUserControl;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.ForegroundManager;
using VeltaVia.Modules.ShoeCabinetLock;
using VeltaVia.Modules.ResourceManager;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.SystemManager;
using VeltaVia.Views.FrontDeskViews.HandManagementControls;
using GarviTro.BLL.BillsManagement;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.LogManager;
using QuaviNex.Core;
using ElmeVia.Modules.PrintManagerHelper;
using GarviTro.VersionManager;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Views.FrontDeskViews.HandOverWork;
using BribeRo;
using static VeltaVia.Modules.StaticVariables.PublicVariables;
using StaticVariables = VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Common;
using VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting;
using VeltaVia.Modules.LockHandManager;
using VeltaVia.Views.FrontDeskViews.BusinessParameterSetting;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Views.FrontDeskViews.FrontDeskViews;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// ShorBarMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ShorBarMainWindow : WindowBase
    {
        /// <summary>
        /// Builds the XAML tree, then listens for the single-instance signal. It also appends the
        /// version to the title.
        /// </summary>
        public ShorBarMainWindow()
        {
            InitializeComponent();

            // A timeout of -1 means the wait never expires, and executeOnlyOnce false re-arms it,
            // so RestoreApp runs on every signal rather than only the first. If the handle is
            // null, nothing is registered and later signals cannot bring this window forward.
            if (SingleInstance.FrontProgramStarted != null)
                ThreadPool.RegisterWaitForSingleObject(SingleInstance.FrontProgramStarted, RestoreApp, null, -1, false);

            string versionNumberStr = StaticVariables.PublicVariables.CurrentVersionNumberStr;
            // The title from XAML gets "V" and the version string appended with no space, so a
            // title "X" with version "1.2" becomes "XV1.2".
            this.Title = this.Title + "V" + versionNumberStr;
        }
        /// <summary>
        /// Called on a thread-pool thread by the registered wait, so all window work is marshalled
        /// to the UI dispatcher at Background priority. The state and timedOut arguments are not
        /// read.
        /// </summary>
        private void RestoreApp(object state, bool timedOut)
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,new Action(() =>
            {
                Window windowT = null;
                Window windowShowT = null;
                // Starts from the window published as currently shown, falling back to this main
                // window when none is set.
                if (StaticVariables.PublicVariables.CurrentShowWindow != null)
                {
                    windowT = StaticVariables.PublicVariables.CurrentShowWindow;
                }
                else
                {
                    windowT = this;
                }
                // Descends to the deepest last-owned window, so that the dialog on top of the
                // ownership chain is the one activated instead of its owner underneath.
                windowShowT = GetLastOpenWindow(windowT);
                if (windowShowT == null)
                {
                    windowShowT = windowT;
                }
                if (windowShowT != null)
                {
                    // Only this main window's minimized state is restored. A different target
                    // window is made visible and activated, but its WindowState is left as it is.
                    if (this.WindowState == WindowState.Minimized)
                        this.WindowState = WindowState.Normal;
                    // Setting Topmost to true and then back to false lifts the window above other
                    // applications and then returns it to normal z-order. Activate between the two
                    // gives it focus.
                    windowShowT.Topmost = true;
                    windowShowT.ShowInTaskbar = true;
                    windowShowT.Visibility = Visibility.Visible;
                    windowShowT.Activate();
                    windowShowT.Topmost = false;
                }
            }));

        }
        /// <summary>
        /// Follows the last entry of OwnedWindows at each level until it reaches a window that owns
        /// none, and returns that window. For example, if the main window owns A and B, and B owns
        /// C, the result is C. Recursion depth equals the length of the ownership chain.
        /// </summary>
        private Window GetLastOpenWindow(Window f)
        {
            var windows = f.OwnedWindows;
            if (windows == null || windows.Count == 0)
                return f;
            var index = windows.Count - 1;
            var lastWin = windows[index];
            return GetLastOpenWindow(lastWin);
        }
        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrontWindowLoad(object sender, RoutedEventArgs e)
        {
            // Publishing this window as CurrentWindow matters because every dialog opened from
            // HandBarAction uses it as Owner. Shoe-bar mode is the pattern that FrontWindowKeyDown
            // and the send-hand paths test against.
            StaticVariables.PublicVariables.CurrentWindow = this;
            StaticVariables.PublicVariables.CurrentReceptionPattern = StaticVariables.PublicVariables.RoomHandPattern.ShoeBarMode;
            //加载工具栏按钮信息 
            ShortCutKeysToolStripManager.loadToolStripShortCutKeys();
            // Shortcut captions are loaded after the key map above, so the tool bar shows the keys
            // that responseShortcutKey will actually resolve.
            ShoeBarToolsControl.loadShortcutKeyText();
            // The first refresh also re-selects the current list entry, which fills the bill and
            // item panels through callBack_InfoSelected.
            updataHandBillsDataShow();
            // The list control reports selections here, the card reader reports barcodes to the
            // read handler, and tool bar clicks go to HandBarAction. All three delegates are set
            // before the timer starts, so its first tick finds the read handler already present.
            handListUserControl.delegateSelectedEvent = callBack_InfoSelected;
            //通道闸门
            StaticVariables.PublicDelegate.ReadSmartLockCompletedEvent = PublicDelegate_ReadSmartLockCompletedEventHander;
            ShoeBarToolsControl.handToolBarDalegate = HandBarAction;
            //未处理的消费账单
            StartNoDelWindow();
            // Focus goes to the search box so that typed or scanned input lands there.
            handListUserControl.txtCommoditySearch.GetFocus();
            StaticVariables.PublicVariables.MainView = this;
            // The expiry reminder runs on a pool thread, and loading does not wait for it to
            // finish.
            Task.Factory.StartNew(() =>
            {
                ExpiredReminderManager.ExpiredReminder();
            });
        }
        /// <summary>
        /// 未处理开台申请通知
        /// </summary>
        private void StartNoDelWindow()
        {
            // The DispatcherTimer ticks on the UI thread, so the tick can touch controls directly.
            // Every 5000 ms it reloads the list and re-selects the current hand, which also
            // reloads both detail panels.
            DispatcherTimer time = new DispatcherTimer();
            time.Interval = TimeSpan.FromMilliseconds(5000);
            time.Tick += (ee, ev) =>
            {
                updataHandBillsDataShow();
                // The handler is re-attached only when the delegate is null, so a handler set by
                // another window is not replaced. While IsSmartCleringLock is true, nothing is
                // attached.
                if (PublicDelegate.ReadSmartLockCompletedEvent == null)
                {
                    //通道闸门
                    if (PublicVariables.IsSmartCleringLock == false)
                    {
                        PublicDelegate.ReadSmartLockCompletedEvent = PublicDelegate_ReadSmartLockCompletedEventHander;
                    }
                }
            };
            time.Start();
        }
        /// <summary>
        /// 客房管理工具栏功能
        /// </summary>
        /// <param name="keyStr"></param>
        private void HandBarAction(string keyStr)
        {
            //读卡器上有手牌时选中对应手牌
            base_hand_info localHandInfo = LockHandHelper.GetHandInfoFormLockReader();
            // Before any key is dispatched, a hand lying on the lock reader is matched by pk
            // against the list and made the selection, so the dialog opened below receives that
            // hand. With no hand on the reader, or no match, the selection is unchanged. This runs
            // for every key, including exit.
            if (localHandInfo != null)
            {
                if (handListUserControl.AllProductInfoDataList != null)
                {
                    ListHandModel chooseModel = handListUserControl.AllProductInfoDataList.FirstOrDefault(e => e.HandData != null && e.HandData.pk == localHandInfo.pk);
                    if (chooseModel != null)
                    {
                        handListUserControl.SelectProductInfoData = chooseModel;
                    }

                }
            }
            // Most branches open a modal dialog owned by CurrentWindow and preload the selected
            // hand when one with HandData is selected. A key with no case skips straight to the
            // refresh at the end.
            switch (keyStr)
            {
                //发牌    
                case "F5":
                case "Ctrl+D":
                    {
                        // The SNTC version uses SendOutHandWindow and every other version uses
                        // SendOutHandView. Both receive the same preselected hand.
                        if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.SNTCVersion)
                        {
                            SendOutHandWindow f = new SendOutHandWindow();
                            f.Owner = PublicVariables.CurrentWindow;
                            if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null)
                            {
                                f.m_handModel = handListUserControl.SelectProductInfoData.HandData;
                            }
                            f.ShowDialog();
                        }
                        else
                        {
                            SendOutHandView f = new SendOutHandView();
                            f.Owner = PublicVariables.CurrentWindow;
                            if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null)
                            {
                                f.m_handModel = handListUserControl.SelectProductInfoData.HandData;
                            }
                            f.ShowDialog();
                        }
                    }
                    break;
                case "F6":
                    {
                        // The selected hand number, or an empty string when nothing is selected,
                        // seeds the input dialog. SendHandCardAction is passed as the callback,
                        // and it acts only on hands with status 0.
                        var handNo = "";
                        if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            handNo = handListUserControl.SelectProductInfoData.HandData.v_no;
                        }
                        HandSelectInput.SendHandCardDelegate sendHandCardEvent = SendHandCardAction;
                        HandSelectInput f = new HandSelectInput(HandInputOperate.SendHandCard);
                        f.Owner = PublicVariables.CurrentWindow;
                        f.SendHandCardEvent = sendHandCardEvent;
                        f.CurrentHandNo = handNo;
                        f.ShowDialog();
                    }
                    break;
                //收鞋
                case "F7":
                    {
                        // Take-shoe passes only the hand number and registers no callback, so the
                        // dialog itself does all the work.
                        var handNo = "";
                        if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            handNo = handListUserControl.SelectProductInfoData.HandData.v_no;
                        }
                        HandSelectInput f = new HandSelectInput(HandInputOperate.TakeShoe);
                        f.Owner = PublicVariables.CurrentWindow;
                        f.CurrentHandNo = handNo;
                        f.ShowDialog();
                    }
                    break;
                //换手牌
                case "F8":
                case "Ctrl+N":
                    {
                        // The exchange dialog gets the selected hand as m_handInfo when one
                        // exists, and otherwise opens empty.
                        ExchangeHandWindow f = new ExchangeHandWindow();
                        f.Owner = PublicVariables.CurrentWindow;
                        if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            f.m_handInfo = handListUserControl.SelectProductInfoData.HandData;

                        }
                        f.ShowDialog();
                    }
                    break;
                //收手牌
                case "Ctrl+B":
                case "F9":
                    {
                        ReturnHandWindow f = new ReturnHandWindow();
                        f.Owner = PublicVariables.CurrentWindow;
                        if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            f.m_handInfo = handListUserControl.SelectProductInfoData.HandData;
                        }
                        f.ShowDialog();
                    }
                    break;
                //转账
                case "F10":
                case "Ctrl+V":
                    {
                        HandTransferAccountsWindow f = new HandTransferAccountsWindow();
                        f.Owner = PublicVariables.CurrentWindow;
                        if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            f.m_handInfo = handListUserControl.SelectProductInfoData.HandData;
                        }
                        f.ShowDialog();
                    }
                    break;
                //手牌成组
                case "F11":
                case "Ctrl+G":
                    {
                        // The same LockHandWindow serves grouping, technician change, lock,
                        // unlock, clear bill and departure. The HandType passed to its constructor
                        // chooses the mode.
                        LockHandWindow f = new LockHandWindow(LockHandWindow.HandType.HandGroups);
                        f.Owner = PublicVariables.CurrentWindow;
                        if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            f.m_handInfo = handListUserControl.SelectProductInfoData.HandData;
                        }
                        f.ShowDialog();
                    }
                    break;
                //手牌转技师
                case "F12":
                    {
                        ExchangeHandRommWindow f = new ExchangeHandRommWindow();
                        f.Owner = PublicVariables.CurrentWindow;
                        if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            f.m_handInfo = handListUserControl.SelectProductInfoData.HandData;
                        }
                        f.ShowDialog();
                    }
                    break;
                //换技师
                case "Ctrl+E":
                    {
                        // Unlike the other LockHandWindow branches, no selected hand is passed
                        // here. The operator's name and number are logged before the dialog opens,
                        // so a cancelled dialog still leaves a log entry.
                        LockHandWindow f = new LockHandWindow(LockHandWindow.HandType.ChangeTechnician);
                        f.Owner = PublicVariables.CurrentWindow;
                        SystemLogger.InsertLoggerToSystem("手牌转技师", "手牌操作员：【" + StaticVariables.PublicVariables.CurrentUser.v_name + "】【" + StaticVariables.PublicVariables.CurrentUser.v_no + "】点击【换技师】按钮", 0);
                        f.ShowDialog();
                    }
                    break;
                //手牌封控
                case "Ctrl+Shift+B":
                    {
                        LockHandWindow f = new LockHandWindow(LockHandWindow.HandType.HandLock);
                        f.Owner = PublicVariables.CurrentWindow;
                        if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            f.m_handInfo = handListUserControl.SelectProductInfoData.HandData;
                        }
                        f.ShowDialog();
                    }
                    break;
                //手牌解控
                case "Ctrl+Shift+D":
                    {
                        LockHandWindow f = new LockHandWindow(LockHandWindow.HandType.HandUnlock);
                        f.Owner = PublicVariables.CurrentWindow;
                        if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            f.m_handInfo = handListUserControl.SelectProductInfoData.HandData;
                        }
                        f.ShowDialog();
                    }
                    break;
                //手牌清台
                case "Ctrl+Shift+F":
                    {
                        // When a hand is selected, its bill is loaded by v_dd_no. A positive
                        // deposit or i_leave_order equal to 1 blocks clearing. Each return here
                        // also skips the refresh at the end of the method. With no selection,
                        // these checks are skipped and the flow goes straight to authorization.
                        if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            var handInfoModel = BillsManager.Instance.GetBillOrderDataModel(handListUserControl.SelectProductInfoData.HandData.v_dd_no);
                            if (handInfoModel != null && handInfoModel.f_deposit_money > 0)
                            {
                                MessageBoxHelper.ErrorMessage("该手牌有押金金额,请退还押金!", "");
                                return;
                            }
                            else if (handInfoModel != null && handInfoModel.i_leave_order == 1)
                            {
                                MessageBoxHelper.ErrorMessage("该手牌已经下单过,请先完成收银流程!", "");
                                return;
                            }
                        }
                        //进入授权窗口
                        if (PublicVariables.CurrentUser.v_no != QuaviNex.Utilities.StringHelper.Decrypt("DTmH/waBwko="))
                        {
                            // Reached only when the current user's number differs from the value
                            // returned by StringHelper.Decrypt. The password dialog runs with
                            // function code A005, and if okSave is false the method returns
                            // without opening the clear-bill window.
                            InputSystemPWDWindow f = new InputSystemPWDWindow();
                            f.Owner = StaticVariables.PublicVariables.CurrentWindow;
                            f.functionCode = "A005";
                            f.ShowDialog();
                            //返回参数
                            if (f.okSave == false)
                            {
                                return;
                            }
                        }
                        // The clear-bill dialog opens only after the deposit, order and
                        // authorization checks above have passed.
                        LockHandWindow fkt = new LockHandWindow(LockHandWindow.HandType.HandClearBill);
                        fkt.Owner = PublicVariables.CurrentWindow;
                        if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            fkt.m_handInfo = handListUserControl.SelectProductInfoData.HandData;
                        }
                        fkt.ShowDialog();
                    }
                    break;
                //退场
                case "Ctrl+Shift+L":
                    {
                        LockHandWindow f = new LockHandWindow(LockHandWindow.HandType.DepartureHandGroups);
                        f.Owner = PublicVariables.CurrentWindow;
                        if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            f.m_handInfo = handListUserControl.SelectProductInfoData.HandData;
                        }
                        f.ShowDialog();
                    }
                    break;
                //补缴押金
                case "Ctrl+Y":
                    {
                        // Deposit top-up needs a selected hand whose i_status is 1. Any other
                        // status shows an error and returns before the dialog.
                        if (handListUserControl.SelectProductInfoData == null || handListUserControl.SelectProductInfoData.HandData == null)
                        {
                            MessageBoxHelper.ErrorMessage("请选择房台", "");
                            return;
                        }
                        if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            if (handListUserControl.SelectProductInfoData.HandData.i_status != 1)
                            {
                                MessageBoxHelper.ErrorMessage("选择手牌必须为开牌状态", "");
                                return;
                            }
                            UpdateDepositMoneyWindow wind = new UpdateDepositMoneyWindow();
                            wind.Owner = PublicVariables.CurrentWindow;
                            wind.handInforModel = handListUserControl.SelectProductInfoData.HandData;
                            wind.ShowDialog();
                        }
                    }
                    break;
                //消费单
                case "Ctrl+I":
                    {
                        // The consumption document window is opened without an Owner, and isHand
                        // marks the data it receives as a hand rather than a room.
                        if (handListUserControl.SelectProductInfoData == null || handListUserControl.SelectProductInfoData.HandData == null)
                        {
                            MessageBoxHelper.ErrorMessage("请选择手牌", "");
                            return;
                        }
                        ConsumptionDocumentsWindow wind = new ConsumptionDocumentsWindow();
                        wind.handInfoModel = handListUserControl.SelectProductInfoData.HandData;
                        wind.isHand = true;
                        wind.ShowDialog();
                    }
                    break;
                //结账
                case "F2":
                    {
                        // The guard tests only the control and the selection. HandData is
                        // forwarded to the checkout manager as is, together with two true flags.
                        if (handListUserControl != null && handListUserControl.SelectProductInfoData != null)
                        {
                            CheckoutManager.StripButtonCheckOutTable(handListUserControl.SelectProductInfoData.HandData, true, true);
                        }
                    }
                    break;
                //补单
                case "Ctrl+P":
                case "F3":
                    {
                        // A reprint needs a bill number. The JSON map carries the bill number,
                        // printInvoice true, a list holding only the hand's v_zuhao_no, an empty
                        // unpaid list, PrintCount 0, posPrint false, the current member data and
                        // the current commodity list. JsonHelper serializes it and
                        // PrintBillAdvance receives the string.
                        if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null && handListUserControl.SelectProductInfoData.HandData.v_dd_no != null)
                        {
                            var PayCommodityList = new List<string>();
                            PayCommodityList.Add(handListUserControl.SelectProductInfoData.HandData.v_zuhao_no);
                            var notPayList = new List<string>();
                            Dictionary<string, object> printerDataMap = new Dictionary<string, object>();
                            printerDataMap.Add("billNo", @handListUserControl.SelectProductInfoData.HandData.v_dd_no);
                            printerDataMap.Add("printInvoice", true);
                            printerDataMap.Add("PayCommodityList", PayCommodityList);
                            printerDataMap.Add("memberData", MemberManager.MemberData);
                            printerDataMap.Add("notPayList", @notPayList);
                            printerDataMap.Add("PrintCount", 0);
                            printerDataMap.Add("posPrint", false);
                            printerDataMap.Add("commodityPackageData", ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList);
                            PrintManager.PrintBillAdvance(QuaviNex.Common.JsonHelper.ToJson(printerDataMap));
                            // Status 2 is written to the selected in-memory model in this method.
                            // The refresh that follows rebuilds the list, and the log entry is
                            // written after that refresh.
                            handListUserControl.SelectProductInfoData.HandData.i_status = 2;
                            updataHandBillsDataShow();
                            var infoStr = "补单操作员：【" + StaticVariables.PublicVariables.CurrentUser.v_name + "】【" + StaticVariables.PublicVariables.CurrentUser.v_no + "】【挂账," + handListUserControl.SelectProductInfoData.HandData.v_dd_no + "】";
                            SystemLogger.InsertLoggerToSystem("补单", infoStr, 0);
                        }
                    }
                    break;
                //房台管理
                case "Ctrl+F10":
                case "Ctrl+[":
                    {
                        // The hand management window is hidden if it exists. An existing room
                        // table window is shown and activated again without changing
                        // CurrentWindow. A new one is created, cached in App and made
                        // CurrentWindow. This shoe-bar window itself is not hidden.
                        if (App.m_HandManagementFrontMainWindow != null)
                        {
                            App.m_HandManagementFrontMainWindow.Hide();
                        }
                        if (App.m_RoomTableModelFrontMainWindow != null)
                        {
                            App.m_RoomTableModelFrontMainWindow.Show();
                            App.m_RoomTableModelFrontMainWindow.Activate();
                        }
                        else
                        {
                            RoomTableModelFrontMainWindow roomWindow = new RoomTableModelFrontMainWindow();
                            StaticVariables.PublicVariables.CurrentWindow = roomWindow;
                            App.m_RoomTableModelFrontMainWindow = roomWindow;
                            roomWindow.Show();
                        }
                    }
                    break;
                //参数设置
                case "Ctrl+S":
                case "Ctrl+Shift+S":
                    {
                        // After the settings dialog closes, the reception pattern is forced back
                        // to ShoeBarMode whatever the dialog did, and the list control reloads its
                        // auto-read parameters.
                        RoomTableSettingWindow settingWindow = new RoomTableSettingWindow();
                        settingWindow.Owner = StaticVariables.PublicVariables.CurrentWindow;
                        settingWindow.ShowDialog();
                        StaticVariables.PublicVariables.CurrentReceptionPattern = StaticVariables.PublicVariables.RoomHandPattern.ShoeBarMode;
                        handListUserControl.StartLoadAutoReadHandParams();
                    }
                    break;
                //交班
                case "F4":
                case "Ctrl+K":
                    {
                        // The handover is logged before the dialog opens, so the entry exists even
                        // if the operator cancels.
                        var infoStr = "交接班操作员：【" + StaticVariables.PublicVariables.CurrentUser.v_name + "】【" + StaticVariables.PublicVariables.CurrentUser.v_no + "】";
                        SystemLogger.InsertLoggerToSystem("交接班", infoStr, 0);
                        HandOverWorkWindow f = new HandOverWorkWindow();
                        f.Owner = StaticVariables.PublicVariables.CurrentWindow;
                        f.ShowDialog();
                    }
                    break;
                //退出
                case "Ctrl+Shift+Q":
                case "Ctrl+Q":
                    {
                        // After confirmation, logout is only begun asynchronously, and any
                        // exception from it is swallowed so that exit proceeds.
                        // Environment.Exit(0) then ends the process, and the refresh after the
                        // switch is not reached. Declining the prompt simply falls through to that
                        // refresh.
                        if (MessageBoxHelper.ShowDialog("确定要退出" + PublicVariables.SoftClientName + "吗？", ""))
                        {
                            try
                            {
                                DataServerHelper.IServer.BeginLogoutServer(StaticVariables.PublicVariables.CurrentClientStation, null, null);
                            }
                            catch (Exception)
                            {
                            }
                            var infoStr = "操作员退出：【" + StaticVariables.PublicVariables.CurrentUser.v_name + "】【" + StaticVariables.PublicVariables.CurrentUser.v_no + "】";
                            SystemLogger.InsertLoggerToSystem("系统关闭", infoStr, 0);
                            System.Environment.Exit(0);
                        }
                    }
                    break;
            }
            //刷新
            updataHandBillsDataShow();
        }
        /// <summary>
        /// 参数设置与退出工具栏功能
        /// </summary>
        /// <param name="keyStr"></param>
        private void SettingBarAction(string keyStr)
        {
            // Mirrors the settings and exit keys of HandBarAction. Here settings opens
            // ParameterSettingWindow with m_InterPattern 2 and does not reset the reception
            // pattern afterwards.
            switch (keyStr)
            {
                //参数设置
                case "Ctrl+S":
                case "Ctrl+Shift+S":
                    {
                        ParameterSettingWindow f = new ParameterSettingWindow();
                        f.Owner = StaticVariables.PublicVariables.CurrentWindow;
                        f.m_InterPattern = 2;
                        f.ShowDialog();
                    }
                    break;
                //退出
                case "Ctrl+Shift+Q":
                case "Ctrl+Q":
                    {
                        if (MessageBoxHelper.ShowDialog("确定要退出" + PublicVariables.SoftClientName + "吗？", ""))
                        {
                            try
                            {
                                DataServerHelper.IServer.BeginLogoutServer(StaticVariables.PublicVariables.CurrentClientStation, null, null);
                            }
                            catch (Exception)
                            {
                            }
                            var infoStr = "操作员退出：【" + StaticVariables.PublicVariables.CurrentUser.v_name + "】【" + StaticVariables.PublicVariables.CurrentUser.v_no + "】";
                            SystemLogger.InsertLoggerToSystem("系统关闭", infoStr, 0);
                            System.Environment.Exit(0);
                        }
                    }
                    break;
            }
            //刷新
            updataHandBillsDataShow();
        }
        /// <summary>
        /// 发牌
        /// </summary>
        /// <param name="handModel"></param>
        private void SendOutHandAction(base_hand_info handModel)
        {
            // Makes the same version choice as the F5 branch, but the hand passed in is used
            // directly instead of the list selection.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.SNTCVersion)
            {
                SendOutHandWindow f = new SendOutHandWindow();
                f.Owner = PublicVariables.CurrentWindow;
                f.m_handModel = handModel;
                f.ShowDialog();
            }
            else
            {
                SendOutHandView f = new SendOutHandView();
                f.Owner = PublicVariables.CurrentWindow;
                f.m_handModel = handModel;
                f.ShowDialog();
            }
        }


        /// <summary>
        /// 发牌
        /// </summary>
        /// <param name="handModel"></param>
        private void SendOutHandConfirm(base_hand_info handModel)
        {
            // Rejects a null hand or the lobby pattern. Confirmation is shown only when the
            // i_confirm_hand_infor setting is exactly the string "true", and the dialog is owned
            // by this window rather than CurrentWindow. If isDetermine is false, nothing is sent.
            if (handModel == null || PublicVariables.CurrentReceptionPattern == StaticVariables.PublicVariables.RoomHandPattern.HandLobbyPattern)
            {
                MessageBoxHelper.ErrorMessage("手牌信息有误或操作模式有误，请重试", "");
                return;
            }
            var passSendHand = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_confirm_hand_infor);
            if (passSendHand == "true")
            {
                ConfirmHandInforWindow f = new ConfirmHandInforWindow();
                f.Owner = this;
                f.HandInfor = handModel;
                f.ShowDialog();
                if (f.isDetermine == false)
                {
                    return;
                }

            }
            // The hand is sent with the last hand group. The result text returned through ref is
            // shown in a message box whatever it says, and a non-empty group number becomes
            // LastGroupHandNo for the next send.
            var lastGroup = VeltaVia.Modules.Common.CommonFunction.GetLastHandGroup();
            string result = "";
            HandInfoManager.SendHandDataModel(handModel, ref result, lastGroup, null);
            MessageBoxHelper.ErrorMessage(result, "");
            if (!string.IsNullOrEmpty(handModel.v_zuhao_no))
            {
                //记录最后使用的手牌
                PublicVariables.LastGroupHandNo = handModel.v_zuhao_no;
            }
        }
        /// <summary>
        /// 发手牌
        /// </summary>
        /// <param name="handModel"></param>
        private void SendHandCardAction(base_hand_info handModel)
        {
            // Only idle hands (status 0) are handled, and other statuses return with no message.
            // Lobby and foot-tech patterns are rejected. The authority check uses the "F5" right,
            // the same one as the send-out shortcut. The i_hand_open_self_motion_deal setting
            // chooses the confirm-and-send path when it equals "true", and otherwise the send-out
            // dialog.
            if (handModel.i_status == 0)
            {
                //7位数以上的手牌，柜台模式和自助模式都可发牌
                if (PublicVariables.CurrentReceptionPattern == StaticVariables.PublicVariables.RoomHandPattern.HandLobbyPattern || PublicVariables.CurrentReceptionPattern == StaticVariables.PublicVariables.RoomHandPattern.FootTechHelpPattern)
                {
                    MessageBoxHelper.ErrorMessage("手牌信息有误或模式有误，请重试", "");
                }
                else
                {
                    #region 授权
                    if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("F5"))
                    {
                        return;
                    }
                    #endregion

                    string verifyMemberIdentyIsEnable = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_open_self_motion_deal);
                    if (verifyMemberIdentyIsEnable == "true")
                    {
                        SendOutHandConfirm(handModel);
                    }
                    else
                    {
                        SendOutHandAction(handModel);
                    }
                }
            }
        }
        //手牌列表点击或上下切换指定选中客房
        private void callBack_InfoSelected(ListHandModel infoModel, bool isSelected, bool isSaoMa = false)
        {
            // Focus returns to the search box before anything else, even when the call carries no
            // hand and returns at once.
            handListUserControl.txtCommoditySearch.GetFocus();
            if (infoModel == null || infoModel.HandData == null)
            {
                return;
            }
            // When isSelected is true, only the bill and item panels are reloaded for that hand.
            if (isSelected == true)
            {
                handBillsControl.getHandBillDataInfo(infoModel.HandData);
                handTypeListsControl.getHandItemsInfo(infoModel.HandData);
            }
            else
            {
                // When isSelected is false, an idle hand goes through the same pattern and
                // authority gate as SendHandCardAction. The confirm path is taken only if the
                // setting is "true" and isSaoMa is also true, so a plain click always uses the
                // send-out dialog.
                if (infoModel.HandData.i_status == 0)
                {
                    if (PublicVariables.CurrentReceptionPattern == StaticVariables.PublicVariables.RoomHandPattern.HandLobbyPattern || PublicVariables.CurrentReceptionPattern == StaticVariables.PublicVariables.RoomHandPattern.FootTechHelpPattern)
                    {
                        MessageBoxHelper.ErrorMessage("手牌信息有误或模式有误，请重试", "");
                        return;
                    }
                    else
                    {
                        #region 授权
                        if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("F5"))
                        {
                            return;
                        }
                        #endregion

                        string verifyMemberIdentyIsEnable = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_open_self_motion_deal);
                        if (verifyMemberIdentyIsEnable == "true" && isSaoMa == true)
                        {
                            SendOutHandConfirm(infoModel.HandData);
                        }
                        else
                        {
                            SendOutHandAction(infoModel.HandData);
                        }
                    }
                }
                // This refresh calls back into this method with isSelected true, so the recursion
                // stops after one level. The rejection and authority returns above skip it.
                updataHandBillsDataShow();

            }

        }
        /// <summary>
        /// Reloads the list with the false argument and restores focus. It then replays the current
        /// selection with isSelected true, so both detail panels follow the list. When nothing is
        /// selected, the replay returns at the null check.
        /// </summary>
        public void updataHandBillsDataShow()
        {
            handListUserControl.UpDataHandListInfo(false);

            handListUserControl.txtCommoditySearch.GetFocus();
            ListHandModel selectInfoModel = handListUserControl.SelectProductInfoData;
            callBack_InfoSelected(selectInfoModel, true);
        }
        #region 防止客房管理开播放器在读卡器上操作客房
        private void PublicDelegate_ReadSmartLockCompletedEventHander(string readBarCode)
        {
            // A read is ignored while this window owns any open window, so a card placed on the
            // reader while a dialog is up does not act on a hand behind it.
            var ownWindows = this.OwnedWindows;
            if (ownWindows == null || ownWindows.Count == 0)
            {
                ReadSmartLockInfo(readBarCode);
            }
        }
        /// <summary>
        /// 读卡
        /// </summary>
        /// <param name="readBarCode"></param>
        private void ReadSmartLockInfo(String readBarCode)
        {
            // The barcode is resolved to a hand. A missing hand, a locked hand (status 2), a hand
            // awaiting cleanup (status 3) and a hand without a cabinet lock number each stop with
            // a message. A hand with status 1 passes these checks and then does nothing, because
            // only status 0 is handled below.
            base_hand_info _hand = HandManager.Instance.GetLockHandModel(readBarCode);
            if (_hand == null)
            {
                MessageBoxHelper.ErrorMessage("没有此手牌的信息！", "");
                return;
            }
            if (_hand.i_status == 2)
            {
                MessageBoxHelper.ErrorMessage("手牌处于锁牌不允许开启柜子!", "");
                return;
            }
            if (_hand.i_status == 3)
            {
                MessageBoxHelper.ErrorMessage("手牌处于离开待清理状态不允许开启柜子!", "");
                return;
            }
            if (string.IsNullOrEmpty(_hand.v_cabinet_lock_isn))
            {
                MessageBoxHelper.ErrorMessage("没有对应手牌的柜子!", "");
                return;
            }
            // This prefix names the operator and the hand, and it becomes the description of the
            // read log written after the hand is opened.
            var strLocLogDes = "【" + StaticVariables.PublicVariables.CurrentUser.v_name + "】操作给【" + _hand.v_name + "】开启柜门方式：";
            //鞋柜封牌 0.空闲状态手牌开启 
            if (_hand.i_status == 0)
            {
                decimal minute;
                //检查智能柜锁是否可用，[密码锁/电子锁可用]一般存在柜体柜锁
                bool isEnable = SmartCabinetLockManagment.HasEnableSmartLock(out minute);
                if (isEnable == true)
                {
                    bool result = ChargeSmartCabinetLockAction(_hand, minute);
                    if (result == false)
                    {
                        MessageBoxHelper.ErrorMessage("柜子读写数据失败,请把手牌或柜门卡归位后重新读卡!", "");
                        return;
                    }
                }
                // The hand is sent first, then the read is logged, and the online shoe lock is
                // opened last by hand number.
                this.OpenHandFromLockReader(_hand);
                SystemLogger.InsertLoggerToSystem("手牌管理【鞋柜封牌】读卡", strLocLogDes, 0);
                ShoeCabinetLockManagment.OpenOnlineShoeLock(_hand.v_no, true);
            }
        }
        /// <summary>
        /// 写入智能柜锁卡号
        /// </summary>
        /// <param name="handInfo"></param>
        /// <param name="minute"></param>
        /// <returns></returns>
        private bool ChargeSmartCabinetLockAction(base_hand_info handInfo, decimal minute)
        {
            // The code is the current local time formatted as 12 digits (yyyyMMddHHmm), parsed to
            // decimal, plus minute. A time ending in 0930 with minute 15 gives a value ending in
            // 0945. The sum is plain decimal addition, with no carry into the hour digits.
            bool result = false;
            decimal lockCodeValue = decimal.Parse(DateTime.Now.ToString("yyyyMMddHHmm")) + minute;
            string lockCode = lockCodeValue.ToString();
            string readLockIsn = SmartCabinetLockManagment.WriteCabinetLockCode(lockCode);
            string logStr = "";
            // WriteCabinetLockCode returns the lock number it read back. Success requires that
            // number to be non-empty and equal to the hand's v_cabinet_lock_isn. On success the
            // code is set on the passed model and also on a fresh copy loaded by pk, which
            // UpdateHand saves.
            if (!string.IsNullOrEmpty(readLockIsn) && readLockIsn == handInfo.v_cabinet_lock_isn)
            {
                result = true;
                handInfo.v_cabinet_lock_card_isn = lockCode;
                logStr = "【" + StaticVariables.PublicVariables.CurrentUser.v_name + "】操作给【" + handInfo.v_name + "】写入柜锁卡号：" + lockCode;
                SystemLogger.InsertLoggerToSystem("手牌管理【鞋柜封牌】读卡", logStr, 0);
                base_hand_info handModel = HandManager.Instance.GetHandModel(handInfo.pk);
                if (handModel != null)
                {
                    handModel.v_cabinet_lock_card_isn = lockCode;
                    HandManager.Instance.UpdateHand(handModel);
                    logStr = "【" + StaticVariables.PublicVariables.CurrentUser.v_name + "】更新手牌柜锁卡号：" + lockCode;
                    SystemLogger.InsertLoggerToSystem("手牌管理【鞋柜封牌】读卡", logStr, 0);
                }
            }
            else
            {
                logStr = "【" + StaticVariables.PublicVariables.CurrentUser.v_name + "】操作给【" + handInfo.v_name + "】写入柜锁失败，读取柜锁号：" + readLockIsn;
            }
            // Whatever logStr holds last is logged again here. After a full success that is the
            // update message, after a success with no stored copy it is the write message, and on
            // failure it is the failure text with the lock number that was read.
            SystemLogger.InsertLoggerToSystem("手牌管理【鞋柜封牌】读卡", logStr, 0);
            return result;
        }
        /// <summary>
        /// 设置手牌状态
        /// </summary>
        /// <param name="handModel"></param>
        private void OpenHandFromLockReader(base_hand_info handModel)
        {
            // The same send sequence as SendOutHandConfirm, but without the confirmation dialog,
            // for hands opened from the lock reader.
            if (handModel == null || PublicVariables.CurrentReceptionPattern == StaticVariables.PublicVariables.RoomHandPattern.HandLobbyPattern)
            {
                MessageBoxHelper.ErrorMessage("手牌信息有误或操作模式有误，请重试", "");
                return;
            }
            var lastGroup = VeltaVia.Modules.Common.CommonFunction.GetLastHandGroup();
            string result = "";
            HandInfoManager.SendHandDataModel(handModel, ref result, lastGroup, null);
            MessageBoxHelper.ErrorMessage(result, "");
            if (!string.IsNullOrEmpty(handModel.v_zuhao_no))
            {
                //记录最后使用的手牌
                VeltaVia.Modules.StaticVariables.PublicVariables.LastGroupHandNo = handModel.v_zuhao_no;
            }
        }

        #endregion

        #region 界面事件

        private void FrontWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is cancelled unless the operator confirms. The prompt text is looked up
            // under frontmessage39, with a built-in fallback string.
            if (!MessageBoxHelper.ShowDialog(LanauageManager.GetStringByKey("frontmessage39", "确定要退出系统吗？"), ""))
            {
                e.Cancel = true;
            }
        }

        private void ToolStripWindowActivated(object sender, EventArgs e)
        {
            // Each activation, including the return from a modal dialog, moves the focus back to
            // the list's input field.
            handListUserControl.SetInputFouse();
        }
        private void FrontWindowKeyDown(object sender, KeyEventArgs e)
        {
            // Every shortcut is ignored in foot-tech help mode.
            if (StaticVariables.PublicVariables.CurrentReceptionPattern == StaticVariables.PublicVariables.RoomHandPattern.FootTechHelpPattern)
            {
                return;
            }
            // The key event is resolved into a shortcut string, and an empty result means the key
            // is not a shortcut. Authority is checked against that exact string before anything
            // runs.
            var res = ShortCutKeysToolStripManager.responseShortcutKey(ShortCutKeysToolStripManager.DealAllToolStripButtonKeysEvent(e), 0);
            if (!string.IsNullOrEmpty(res))
            {
                if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(res))
                {
                    return;
                }
                // In lobby mode only the listed keys are forwarded. Ctrl+F and Ctrl+T have no case
                // in HandBarAction, so they only trigger the reader selection and the refresh. All
                // other modes forward every key.
                if (StaticVariables.PublicVariables.CurrentReceptionPattern == StaticVariables.PublicVariables.RoomHandPattern.HandLobbyPattern)
                {
                    switch (res)
                    {
                        case "Ctrl+Shift+Q":
                        case "Ctrl+S":
                        case "Ctrl+F":
                        case "Ctrl+P":
                        case "Ctrl+T":
                        case "F11":
                            {
                                HandBarAction(res);
                            }
                            break;
                    }
                }
                else
                {
                    HandBarAction(res);
                }
            }

        }
        private void FrontWindow_Click(object sender, MouseButtonEventArgs e)
        {
            var stilusPoint = new Point();
            var mousePoint = new Point();
            // Only stylus input is examined. When the stylus and mouse positions relative to this
            // window differ, the event is marked handled so that it goes no further. Equal
            // positions, or no stylus at all, leave the event untouched.
            if (e.StylusDevice != null)
            {
                stilusPoint = e.StylusDevice.GetPosition(this);
                mousePoint = e.GetPosition(this);

                if ((stilusPoint.X != mousePoint.X) || (stilusPoint.Y != mousePoint.Y))
                {
                    e.Handled = true;
                }
            }
        }

        private void FrontWindowClosed(object sender, EventArgs e)
        {
            // Logout is only begun, and any exception from it is swallowed. Environment.Exit(0)
            // then ends the process without waiting for the logout call to complete.
            try
            {
                DataServerHelper.IServer.BeginLogoutServer(StaticVariables.PublicVariables.CurrentClientStation, null, null);
            }
            catch (Exception)
            {
            }
            System.Environment.Exit(0);
        }
        #endregion
    }

}
