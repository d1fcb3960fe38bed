/*
 * Manages one group of hands that share a group number, showing a checkbox grid of their open
 * bills beside a per-hand panel of consumed items. The caller sets m_handInfo and m_handInfoList
 * before the window loads. Window_Loaded takes the group number from m_handInfo, and LoadDataList
 * fills both collections from m_handInfoList. Hands join through typed numbers, the confirm
 * button, a smart-lock read or the HandSelectInput dialog; the first three go through
 * AddHandToGroup, and every path ends in ReLoadDataList, which re-reads the group's members.
 * Checkout, group splitting and gift operations act on the checked rows or the selected item. The
 * global PublicDelegate.ReadSmartLockCompletedEvent is set by ExecuteSmartLock and cleared on
 * construction, on close, on checkout and whenever the list ends up empty.
 */
using NPOI.SS.Formula;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.Common;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using QuaviNex.Log;
using ElmeVia.Modules.CheckoutManager;
using System.Windows.Threading;
using ElmeVia.Modules.ParameterSetting;
using System.ComponentModel;
using VeltaVia.Modules.ForegroundManager;
using VeltaVia.Modules.ShoeCabinetLock;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Models.Model;
using FenteTia.Controls.ListBoxs;
using VallaNia.Models.Model;
using VersionManager = GarviTro.VersionManager;

namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// HandGroupManageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HandGroupManageWindow
    {
        /// <summary>
        /// Backing field for the grid row the consumption button acts on; it stays null until the
        /// user selects a row.
        /// </summary>
        private ZenrarenDataGridModel _selectDataGridModel;
        /// <summary>
        /// LoadDataList clears and refills this collection instead of replacing it, so whatever is
        /// bound to DataGridModelList keeps the same instance.
        /// </summary>
        private ObservableCollection<ZenrarenDataGridModel> _dataGridModelList = new ObservableCollection<ZenrarenDataGridModel>();
        /// <summary>
        /// Set by Button_Click to the panel whose expand state it toggles.
        /// </summary>
        private ListHandModel _selectProductInfoData;
        /// <summary>
        /// Holds one ListHandModel per hand, each carrying that hand's consumed items; LoadDataList
        /// and loadSellProductInfoList rebuild it.
        /// </summary>
        private ObservableCollection<ListHandModel> _sellProductInfoList = new ObservableCollection<ListHandModel>();
        /// <summary>
        /// Starts true, matching LoadDataList, which adds every row already checked.
        /// </summary>
        private bool _isAllChecked = true;

        /// <summary>
        /// Each setter raises OnPropertyChanged with the property name as a literal string, so
        /// renaming a property also means changing that string.
        /// </summary>
        public ElmeVia.Models.Model.ZenrarenDataGridModel SelectDataGridModel { get => _selectDataGridModel; set { _selectDataGridModel = value; this.OnPropertyChanged("SelectDataGridModel"); } }

        public System.Collections.ObjectModel.ObservableCollection<ElmeVia.Models.Model.ZenrarenDataGridModel> DataGridModelList { get => _dataGridModelList; set { _dataGridModelList = value; this.OnPropertyChanged("DataGridModelList"); } }

        public ListHandModel SelectProductInfoData { get => _selectProductInfoData; set { _selectProductInfoData = value; this.OnPropertyChanged("SelectProductInfoData"); } }

        public ObservableCollection<ListHandModel> SellProductInfoList { get => _sellProductInfoList; set { _sellProductInfoList = value; this.OnPropertyChanged("SellProductInfoList"); } }
        /// <summary>
        /// The header checkbox state: CheckBox_Click pushes it to every row, and CheckBox_Click2
        /// recomputes it from the rows.
        /// </summary>
        public bool IsAllChecked { get => _isAllChecked; set { _isAllChecked = value; this.OnPropertyChanged("IsAllChecked"); } }

        /// <summary>
        /// Passed unchanged as the third argument of ManyHandsCheckOutTable.
        /// </summary>
        public bool m_isPortionCheckout = false;//是否部分结账
        private List<base_hand_info> palHandInfoList = new List<base_hand_info>();  //需要结账的手牌列表
        /// <summary>
        /// Set by the caller before loading; Window_Loaded copies its v_zuhao_no into
        /// strHandGroupNo. If it is null, the group number stays at its initial empty value.
        /// </summary>
        public base_hand_info m_handInfo;
        /// <summary>
        /// The hands currently in the group. ReLoadDataList replaces it from the store by group
        /// number, LoadDataList closes the window when it is null or empty, and the gift handlers
        /// search it by v_no.
        /// </summary>
        public List<base_hand_info> m_handInfoList;

        /// <summary>
        /// Signature of the optional caller callback that runs after checkout.
        /// </summary>
        public delegate void DelegateUnionPayViewClearMethod();

        /// <summary>
        /// 组号
        /// </summary>
        private string strHandGroupNo = "";

        /// <summary>
        /// 浴室手牌，一对一消费
        /// </summary>
        private BathHallAloneWindow winRoomTableConsumption;
        /// <summary>
        /// The item last picked in the goods panel, set by ListBoxs_SelectionChanged; the gift and
        /// reverse-gift buttons do nothing while it is null.
        /// </summary>
        public SellProductInfoModel m_SellProductInfoModel = null;
        /// <summary>
        /// Read once in Window_Loaded, so it has to be set before the window is shown.
        /// </summary>
        public bool ShowHandComsBtn = true;                 //是否显示浴资发放按钮

        /// <summary>
        /// Optional callback supplied by the caller; it is invoked after ManyHandsCheckOutTable
        /// returns, or when the checkout module calls delegateUnionPayViewClearMethodLocal.
        /// </summary>
        public HandGroupManageWindow.DelegateUnionPayViewClearMethod delegateUnionPayViewClearMethod = null;

        /// <summary>
        /// 构造方法
        /// </summary>
        public HandGroupManageWindow()
        {
            InitializeComponent();
            // Makes this window the binding source, so the XAML bindings resolve to the properties
            // above.
            this.DataContext = this;
            // Drops any smart-lock handler left by another window; ExecuteSmartLock registers this
            // window's handler only after a non-empty list has loaded.
            PublicDelegate.ReadSmartLockCompletedEvent = null;
            

            // Lets mouse-wheel scrolling over the goods list reach the enclosing scroll area.
            this.UseTheScrollViewerScrolling(listBoxsGoods);
        }

        /// <summary>
        /// Handles PreviewMouseWheel on the element and re-raises it as a plain MouseWheel event
        /// from the same element, with sender as its source; any exception from that raise is
        /// ignored.
        /// </summary>
        public void UseTheScrollViewerScrolling(FrameworkElement fElement)
        {
            fElement.PreviewMouseWheel += delegate (object sender, MouseWheelEventArgs args)
            {
                try
                {
                    // Copies the device, timestamp and delta, so the re-raised event scrolls by
                    // the same amount as the original.
                    var eventArg = new MouseWheelEventArgs(args.MouseDevice, args.Timestamp, args.Delta);
                    eventArg.RoutedEvent = MouseWheelEvent;
                    eventArg.Source = sender;
                    fElement.RaiseEvent(eventArg);
                }
                catch (Exception)
                {
                }
            };
        }

        /// <summary>
        /// 添加手牌
        /// </summary>
        /// <param name="sender">参数1</param>
        /// <param name="e">参数2</param>
        private void ZenrarenButtonADDHand_Click(object sender, RoutedEventArgs e)
        {
            // Logs the operator's name and number before the add-hand dialog opens.
            string msg = string.Format("售卖浴资 组手入口操作者姓名:[{0}],工号:[{1}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("操作日志", msg, 0);

            // The dialog receives the group number. Once it closes, ReLoadDataList re-reads the
            // members from the store, so hands added inside the dialog appear here.
            HandSelectInput views = new HandSelectInput(HandInputOperate.GroupHandCard, strHandGroupNo);
            views.Owner = PublicVariables.CurrentWindow;
            views.ShowDialog();
            ReLoadDataList();
        }

        private void ReLoadDataList()
        {
            // GetZuHaoNoHandModel returns the hands whose group number matches. If it returns
            // none, the following LoadDataList closes the window.
            m_handInfoList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetZuHaoNoHandModel(strHandGroupNo);
            LoadDataList();
        }

        /// <summary>
        /// 浴室消费
        /// </summary>
        /// <param name="sender">参数1</param>
        /// <param name="e">参数2</param>
        private void ZenrarenButtonADDConSumption_Click(object sender, RoutedEventArgs e)
        {
            string msg = string.Format("售卖浴资 浴室消费操作者姓名:[{0}],工号:[{1}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("操作日志", msg, 0);
            // Both reception patterns below read SelectDataGridModel.HandInfoData, so a row has to
            // be selected first.
            if (this.SelectDataGridModel == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请先选择浴客列表信息!", "提示");
                return;
            }


            // Stays null unless the SY version has the consumption setting at "1"; the consumption
            // windows below then receive null for the employee.
            GarviTro.emp_staff_info m_CurrentEmpModel = null;
            //装备分销版
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == VersionManager.SoftVersionType.SY)
            {
                // Only the exact value "1" of this device setting triggers the employee choice.
                string consumption = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_consumption_item_set);
                //装备分销版浴资消费，弹出员工选择，确认消费人信息
                if (consumption == "1")
                {
                    // Uses the logged-in employee when there is one and otherwise asks through a
                    // dialog. Cancelling that dialog (DialogResult false) abandons the whole
                    // consumption.
                    if (PublicVariables.CurrentLoginEmp == null)
                    {
                        HandSelectEmpWindow selectView = new HandSelectEmpWindow();
                        selectView.Owner = PublicVariables.CurrentWindow;
                        selectView.ShowDialog();
                        if (selectView.DialogResult == false)
                            return;

                        m_CurrentEmpModel = selectView.m_empInfo;
                    }
                    else
                    {
                        m_CurrentEmpModel = PublicVariables.CurrentLoginEmp;
                    }
                }
            }

            // HandLobbyPattern uses the hall windows below; every other reception pattern takes
            // the default branch and its room-table consumption window.
            switch (PublicVariables.CurrentReceptionPattern)
            {
                default:
                    // If ShowDialog throws, for example on a cached window that can no longer be
                    // shown, the cached instance is dropped and a new one is created on the next
                    // pass. A normal return, or a freshly created window that throws too, leaves the loop.
                    while (true)
                    {
                        bool freshWindow = false;
                        // The consumption window is shared through PublicVariables and reused,
                        // unless it is missing or its state says it was closed.
                        if (PublicVariables.RoomTableConsView == null || PublicVariables.RoomTableConsView.CurrentViewState == ViewState.VideClosed)
                        {
                            PublicVariables.RoomTableConsView = new RoomTableConsumptionWindow();
                            freshWindow = true;
                        }
                        PublicVariables.RoomTableConsView.Owner = this;
                        
                        // Data is loaded before ShowDialog: consumption mode, no first argument,
                        // the selected hand, the employee chosen above (or null), and true.
                        PublicVariables.RoomTableConsView.LoadConsumptionWindow(ElmeVia.Modules.HandManagers.PatternType.ConsumptionPattern, null, SelectDataGridModel.HandInfoData, m_CurrentEmpModel, true);
                        try
                        {
                            PublicVariables.RoomTableConsView.ShowDialog();
                        }
                        catch (Exception)
                        {
                            PublicVariables.RoomTableConsView = null;
                            if (freshWindow)
                            {
                                break;
                            }
                            continue;
                        }
                       
                        break;
                    }
                    break;

                case PublicVariables.RoomHandPattern.HandLobbyPattern://手牌大厅模式
                    // The selected row can hold no hand, so this is checked separately from the
                    // row itself.
                    if (this.SelectDataGridModel.HandInfoData == null)
                    {
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show("当前未选择手牌", "提示");
                        return;
                    }


                    // A hand with i_status 0 is refused, with the message that it has no open
                    // bill.
                    if (this.SelectDataGridModel.HandInfoData.i_status == 0)
                    {
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show("手牌未开单！", "提示");
                        return;
                    }
                    // The device setting, converted to an int, picks the hall window: 0 reuses the
                    // shared BathHallAloneWindow, 1 builds a new HandBathConsumptionWindow each
                    // time, and any other value opens nothing.
                    string strConsMode = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_new_or_old_hall_bealone_interface);

                    switch (strConsMode.ConvertStringToInt())
                    {
                        case 0://新

                            // Here any exception from ShowDialog discards the shared instance, and
                            // the next pass creates a new one.
                            while (true)
                            {
                                if (PublicVariables.CurrentHallAloneView == null || PublicVariables.CurrentHallAloneView.CurrentViewState == ViewState.VideClosed)
                                    PublicVariables.CurrentHallAloneView = new BathHallAloneWindow();
                                // The owner here is the global current window, not this window as
                                // in the default branch.
                                PublicVariables.CurrentHallAloneView.Owner = PublicVariables.CurrentWindow;
                                PublicVariables.CurrentHallAloneView.LoadBathHallAloneData(ElmeVia.Modules.HandManagers.PatternType.ConsumptionPattern, this.SelectDataGridModel.HandInfoData, null, m_CurrentEmpModel, null, false, false);
                                try
                                {
                                    PublicVariables.CurrentHallAloneView.ShowDialog();
                                }
                                catch (Exception)
                                {
                                    PublicVariables.CurrentHallAloneView = null;
                                    continue;
                                }
                                break;
                            }
                            break;
                        case 1:
                            HandBathConsumptionWindow winView = new HandBathConsumptionWindow();
                            winView.Owner = PublicVariables.CurrentWindow;
                            winView.m_PatternType = ElmeVia.Modules.HandManagers.PatternType.ConsumptionPattern;
                            winView.m_CurrentHnadModel = this.SelectDataGridModel.HandInfoData;
                            winView.m_CurrentEmpModel = m_CurrentEmpModel;
                            winView.ShowDialog();
                            break;
                    }

                    // Returns keyboard focus to the grid after the hall window closes.
                    this.zenrarenDataGrid.Focus();
                    break;
            }

            // Rebuilds the item panel from the current m_handInfoList so that items just consumed
            // appear; the grid rows and m_handInfoList themselves are not re-read.
            loadSellProductInfoList();
        }

        /// <summary>
        /// This rebuilds only the item panel, from the current m_handInfoList and without
        /// re-reading bills. Unlike LoadDataList, it applies no bill-status filter, and it resets
        /// every panel to expanded (status "1").
        /// </summary>
        public void loadSellProductInfoList()
        {
            this.SellProductInfoList.Clear();
            ListHandModel lastHandModel = null;

            foreach (var handInfo in this.m_handInfoList)
            {
                // CheckOutItem yields the items billed to this hand, which become the panel's
                // list.
                var selgProductInfolist = VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckOutItem(handInfo);

                lastHandModel = new ListHandModel();
                lastHandModel.HandData = handInfo;
                lastHandModel.RoomId = handInfo.v_no;
                lastHandModel.Status = "1";
                // i_jfsc is cast to int and handed to SecondToHour as a count of seconds.
                lastHandModel.UseDuration = ElmeVia.Modules.HandManagers.HandInfoManager.Instance.SecondToHour((int)handInfo.i_jfsc);
                lastHandModel.SellProductInfoModelList = new ObservableCollection<SellProductInfoModel>(selgProductInfolist);
                // ToList only supplies something to iterate; the items are the same objects held
                // in the panel, so each keeps the StrHandNo tag that the gift handlers use to find
                // its hand.
                lastHandModel.SellProductInfoModelList.ToList().ForEach(p => p.StrHandNo = handInfo.v_no);
                SellProductInfoList.Add(lastHandModel);
            }
        }

        /// <summary>
        /// 确认结账
        /// </summary>
        /// <param name="sender">参数1</param>
        /// <param name="e">参数2</param>
        private void ZenrarenButtonCheckOut_Click(object sender, RoutedEventArgs e)
        {
            string msg = string.Format("售卖浴资 确认结账操作者姓名:[{0}],工号:[{1}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("操作日志", msg, 0);


            // Only rows whose checkbox is ticked are checked out; an unticked hand stays open.
            List<base_hand_info> checkOutHandList = new List<base_hand_info>();

            foreach (var m in this.DataGridModelList)
            {
                if (m.IsChecked)
                {
                    checkOutHandList.Add(m.HandInfoData);
                }
            }

            // The list is never null here, so only the zero-count case ever shows the message.
            if (checkOutHandList == null || checkOutHandList.Count == 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("当前没有需要结账的数据!", "提示");
                return;
            }

            try
            {
                // The window closes before checkout runs; the method keeps executing after Close
                // returns.
                base.Close();
                // Registers this window's cleanup method as the checkout module's static hook, so
                // the checkout flow can call back into this window.
                VeltaVia.Modules.CheckoutManager.CheckoutManager.delegateUnionPayViewClearMethod = new VeltaVia.Modules.CheckoutManager.CheckoutManager.DelegateUnionPayViewClearMethod(delegateUnionPayViewClearMethodLocal);

                // Checks out every collected hand together; false is the second argument, and the
                // portion flag is the third.
                Modules.CheckoutManager.CheckoutManager.ManyHandsCheckOutTable(checkOutHandList, false, m_isPortionCheckout);

                try
                {
                    // The static hook is cleared before the caller's callback runs, so the
                    // checkout module no longer points at this window's method.
                    if (delegateUnionPayViewClearMethod != null)
                    {
                        VeltaVia.Modules.CheckoutManager.CheckoutManager.delegateUnionPayViewClearMethod = null;
                        delegateUnionPayViewClearMethod();
                    }

                    // Clears the global smart-lock handler so a later lock read cannot reach this
                    // closed window.
                    PublicDelegate.ReadSmartLockCompletedEvent = null;
                }
                catch (Exception ex)
                {
                }
                try
                {
                    // Forces a collection and then brings the main window back to the front. A
                    // failure here is kept apart from the cleanup above by its own try block.
                    GC.Collect();
                    if (PublicVariables.MainView != null)
                    {
                        PublicVariables.MainView.Activate();
                    }
                }
                catch (Exception ex)
                { }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// 清空或关闭系统时调用
        /// </summary>
        private void delegateUnionPayViewClearMethodLocal()
        {
            // Runs the same cleanup as the tail of the checkout handler and also closes the
            // window; the checkout module reaches it through its static hook.
            try
            {
                if (delegateUnionPayViewClearMethod != null)
                {
                    VeltaVia.Modules.CheckoutManager.CheckoutManager.delegateUnionPayViewClearMethod = null;
                    delegateUnionPayViewClearMethod();
                }

                PublicDelegate.ReadSmartLockCompletedEvent = null;

                // Close sits inside the first try block, so if it throws, the second block still
                // reactivates the main window.
                base.Close();
            }
            catch (Exception ex)
            { }
            try
            {
                GC.Collect();
                if (PublicVariables.MainView != null)
                {
                    PublicVariables.MainView.Activate();
                }
            }
            catch (Exception ex)
            { }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Hides the consumption button when the caller set ShowHandComsBtn to false.
            if (!this.ShowHandComsBtn)//不显示浴资发放
            {
                this.ZenrarenButtonADDConSumption.Visibility = Visibility.Collapsed;
            }

            // Background priority defers the shortcut label until the dispatcher has handled
            // higher-priority work such as layout and rendering.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate ()
            {
                this.SetShortCutKeysTips();
            });
            if (m_handInfo != null)
            {
                // The group number has to be set before LoadDataList and before any hand is added,
                // because AddHandToGroup compares against it and writes it into hands.
                this.strHandGroupNo = m_handInfo.v_zuhao_no;
            }

            //如果是手牌大厅模式。直接关闭结账按钮
            if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern || PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.ShoeBarMode)
            {
                // Checkout is hidden in the hand-lobby and shoe-bar reception patterns.
                this.ZenrarenButtonCheckOut.Visibility = Visibility.Collapsed;
            }

            // May close the window straight away if no hand in the list has a usable bill.
            this.LoadDataList();

            // Puts focus on the hand-number box so a typed number followed by Enter adds a hand.
            this.ZenrarenTextBoxExHandNo.Focus();
        }

        /// <summary>
        /// 启用智能柜时,注册智能柜手牌锁读取
        /// </summary>
        private void ExecuteSmartLock()
        {
            decimal decChangeTime;
            // Only the enabled flag matters here; the change-time out value is not used by this
            // method.
            bool result = SmartCabinetLockManagment.HasEnableSmartLock(out decChangeTime);
            if (!result)
            {
                return;
            }
            // Plain assignment, so this replaces any handler another window registered. Because
            // LoadDataList calls this method on each successful reload, the handler is re-set
            // after every change.
            PublicDelegate.ReadSmartLockCompletedEvent = ReadSmartLockCompleted;
        }

        private void ReadSmartLockCompleted(string strCode)
        {
            // Resolves the lock code to a hand. A miss only writes an info log; the operator sees
            // no message.
            base_hand_info m_HandInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetLockHandModel(strCode);
            if (m_HandInfo != null)
            {
                this.AddHandToGroup(m_HandInfo);
            }
            else
            {
                LogHelper.WriteInfoLog(typeof(HandGroupManageWindow), "没有读取到智能柜锁对应手牌信息，锁号" + strCode + "。");
            }
        }

        /// <summary>
        /// 装载列表
        /// </summary>
        private void LoadDataList()
        {
            // Both collections are emptied first, so hands that leave the group disappear even
            // when none remain.
            DataGridModelList.Clear();
            SellProductInfoList.Clear();
            ZenrarenDataGridModel tMode = null;
            bill_order_data billOrder = null;
            ListHandModel lastHandModel = null;
            // With no hands at all, the smart-lock handler is cleared and the window closes at
            // once.
            if (this.m_handInfoList == null || this.m_handInfoList.Count == 0)
            {
                PublicDelegate.ReadSmartLockCompletedEvent = null;
                base.Close();
                return;
            }
            foreach (var handInfo in this.m_handInfoList)
            {
                // Each hand's bill is looked up by its v_dd_no. A hand with no bill, or with a
                // bill whose i_status is 2, gets neither a grid row nor an item panel.
                billOrder = BillsManager.Instance.GetBillOrderDataModel(handInfo.v_dd_no);
                if (billOrder == null || billOrder.i_status == 2)
                {
                    continue;
                }

                tMode = new ZenrarenDataGridModel();
                tMode.HandInfoData = handInfo;
                // f_deposit_money is nullable, and .Value throws InvalidOperationException on a
                // bill that has no deposit value.
                tMode.YajinMoney = billOrder.f_deposit_money.Value;
                tMode.YxName = billOrder.v_yx_name;
                tMode.OpenBillingStaffName = billOrder.v_operator_name;
                tMode.Remark = billOrder.v_mark;
                // Rows start checked, so by default checkout and splitting take every listed hand.
                tMode.IsChecked = true;
                DataGridModelList.Add(tMode);

                // Builds the same per-hand panel as loadSellProductInfoList, but only for hands
                // that passed the bill filter above.
                var selgProductInfolist = VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckOutItem(handInfo);

                lastHandModel = new ListHandModel();
                lastHandModel.HandData = handInfo;
                lastHandModel.RoomId = handInfo.v_no;
                lastHandModel.Status = "1";
                lastHandModel.UseDuration = ElmeVia.Modules.HandManagers.HandInfoManager.Instance.SecondToHour((int)handInfo.i_jfsc);
                lastHandModel.SellProductInfoModelList = new ObservableCollection<SellProductInfoModel>(selgProductInfolist);
                lastHandModel.SellProductInfoModelList.ToList().ForEach
                    (p =>
                    {
                        p.StrHandNo = handInfo.v_no;
                    }
                    );
                SellProductInfoList.Add(lastHandModel);
            }

            // lastHandModel is still null only when every hand was skipped. For example, three
            // hands whose bills all have status 2 close the window; if even one passes, the smart
            // lock is registered and the window is activated.
            if (lastHandModel == null)
            {
                try
                {
                    PublicDelegate.ReadSmartLockCompletedEvent = null;
                    base.Close();
                }
                catch { }
            }
            else
            {
                this.IsAllChecked = true;
                ExecuteSmartLock();
                this.Activate();
            }
        }

        /// <summary>
        /// 更新2
        /// </summary>
        /// <param name="sender">参数1</param>
        /// <param name="e">参数2</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag carries a hand number, matched against RoomId (the hand's v_no); a
            // missing Tag does nothing.
            Button btn = sender as Button;
            if (btn == null || btn.Tag == null)
            {
                return;
            }

            this.SelectProductInfoData = this.SellProductInfoList.FirstOrDefault(p => p.RoomId == btn.Tag.ToString());
            if (this.SelectProductInfoData == null)
            {
                return;
            }
            // Toggles the panel's Status between "1" and "2"; any other value becomes "1".
            if (this.SelectProductInfoData.Status == "1")
            {
                this.SelectProductInfoData.Status = "2";
            }
            else
            {
                this.SelectProductInfoData.Status = "1";
            }

        }

        #region CheckBox
        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender">参数1</param>
        /// <param name="e">参数2</param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Copies the current IsAllChecked value onto every row.
            foreach (var m in this.DataGridModelList)
            {
                m.IsChecked = this.IsAllChecked;
            }
        }

        private void CheckBox_Click2(object sender, RoutedEventArgs e)
        {
            // IsAllChecked becomes true only when no row is unchecked, which includes the case of
            // an empty list.
            var v = this.DataGridModelList.FirstOrDefault(p => p.IsChecked == false);
            if (v == null)
            {
                this.IsAllChecked = true;
            }
            else
            {
                this.IsAllChecked = false;
            }
        }

        #endregion


        #region 增送&退增送




        /// <summary>
        /// 增送
        /// </summary>
        /// <param name="sender">参数1</param>
        /// <param name="e">参数2</param>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // The authority key is obtained by decrypting a fixed string, and the reverse-gift
            // handler uses the same key. The handler returns when the check fails.
            string itemNo = ("2006xMU7YFUbW1m2POwNbKC6iA==".DesDecryptOrNull());

            string errMsg = "";
            if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(itemNo))
            {
                if (!string.IsNullOrEmpty(errMsg))
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show(errMsg);
                }
                return;
            }

            // Nothing is selected in the goods panel, so the handler returns without a message.
            if (this.m_SellProductInfoModel == null)
            {
                return;
            }
            // Gifting is refused for items whose Status is 1 or 2, and for items whose
            // I_item_list_type is 2.
            if (this.m_SellProductInfoModel.Status == 1)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("当前账单已经结账,不能增送消费商品！", "提示");
                return;
            }
            else if (this.m_SellProductInfoModel.Status == 2)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("当前账单已经挂账,不能增送消费商品！", "提示");
                return;
            }
            else if (this.m_SellProductInfoModel.I_item_list_type == 2)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("自助售卖机商品不能增送！", "提示");
                return;
            }
            else
            {
                // The order matters: the item is gifted at its full f_amount, the hand's bill
                // total is recalculated, and the panel is rebuilt so the new totals show.
                // Rebuilding also resets every panel to expanded.
                ItemsComManager.Instance.zengSongItemInfo(this.m_SellProductInfoModel.PrestoreItem.f_amount.Value, this.m_SellProductInfoModel.PrestoreItem);
                // The hand is found by the StrHandNo tag set when the panel is built.
                base_hand_info handInfo = this.m_handInfoList.FirstOrDefault(p => p.v_no == this.m_SellProductInfoModel.StrHandNo);
                ItemsComManager.Instance.calculateHandBillMoeny(handInfo);
                this.loadSellProductInfoList();
            }

        }

        /// <summary>
        /// 退赠送
        /// </summary>
        /// <param name="sender">参数1</param>
        /// <param name="e">参数2</param>
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            string itemNo = ("2006xMU7YFUbW1m2POwNbKC6iA==".DesDecryptOrNull());


            string errMsg = "";
            if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(itemNo))
            {
                if (!string.IsNullOrEmpty(errMsg))
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show(errMsg);
                }
                return;
            }
            if (this.m_SellProductInfoModel == null)
            {
                return;
            }
            // Unlike the gift handler, a Status of 2 is not refused here; only Status 1 and
            // I_item_list_type 2 block the reverse.
            if (this.m_SellProductInfoModel.Status == 1)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("当前账单已经结账,不能退赠消费商品！", "提示");
                return;
            }
            else if (this.m_SellProductInfoModel.I_item_list_type == 2)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("自助售卖机商品不能退增送！", "提示");
                return;
            }
            else
            {
                // Reverses the gift for the full f_amount, with null as the third argument, and
                // then recalculates and rebuilds in the same order as the gift handler.
                ItemsComManager.Instance.tuiPrestoreItem(this.m_SellProductInfoModel.PrestoreItem.f_amount.Value, this.m_SellProductInfoModel.PrestoreItem, null);
                base_hand_info handInfo = this.m_handInfoList.FirstOrDefault(p => p.v_no == this.m_SellProductInfoModel.StrHandNo);
                ItemsComManager.Instance.calculateHandBillMoeny(handInfo);
                this.loadSellProductInfoList();
            }
        }

        private void ListBoxs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change that only removes a selection, such as the reset at the end of this method,
            // carries no added item and returns here.
            if (e.AddedItems == null || e.AddedItems.Count == 0) return;

            SellProductInfoModel m = e.AddedItems[0] as SellProductInfoModel;
            if (m == null)
            {
                return;
            }

            // IsChecked is used inverted as a selection marker. Every item in every panel is set
            // to true, and then only the chosen one is set to false; picking item B in the second
            // hand's panel leaves B as the single false item.
            foreach (var p in this.SellProductInfoList)
            {
                p.SellProductInfoModelList.Where(s => s.IsChecked == false).ToList().ForEach(s => s.IsChecked = true);
            }

            this.m_SellProductInfoModel = null;

            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                this.m_SellProductInfoModel = e.AddedItems[0] as SellProductInfoModel;
            }

            if (this.m_SellProductInfoModel != null)
            {
                this.m_SellProductInfoModel.IsChecked = false;
            }
            var l = sender as ZenrarenListBoxEx;
            if (l != null)
            {
                // Clearing the list's selection lets the same item be picked again. The
                // SelectionChanged raised by this reset has no added items and stops at the first
                // check.
                l.SelectedIndex = -1;
            }
        } 
        #endregion



        /// <summary>
        /// 解组
        /// </summary>
        /// <param name="sender">参数1</param>
        /// <param name="e">参数2</param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Splitting needs at least one checked hand, but not all of them: with four rows,
            // checking all four is refused, while checking two moves those two out of the group.
            if (this.DataGridModelList == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("当前没有可用的手牌数据！", "提示");
                return;
            }
            var v = this.DataGridModelList.Where(p => p.IsChecked).ToList();
            if (v == null || v.Count == 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("当前没有可用的手牌数据！", "提示");
                return;
            }
            if (v.Count == this.DataGridModelList.Count)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("不能选择整组的手牌进行拆组操作！", "提示");
                return;
            }


            string message = "";
            message = "[确认拆组],请确认是否拆组？";
            // The split only proceeds when the operator answers Yes.
            bool result = FenteTia.MessageBoxs.ZenrarenMessageBox.Show(message, "提示", FenteTia.MessageBoxs.MessageBoxStyleOptions.YesNo);
            if (!result)
                return;

            string opDetailStr = string.Format("操作者姓名:[{0}],工号:[{1}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("操作日志", opDetailStr, 0);

            string strHandNos = "";
            string strToHandNo = "";
            foreach (var m in v)
            {
                //更新组号
                base_hand_info m_UpHandInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetNoHandModel(m.HandInfoData.v_no);
                strToHandNo = m_UpHandInfo.v_zuhao_no;
                m_UpHandInfo.v_zuhao_no = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandGroup();
                // result is overwritten on every pass, so only the last hand's update decides
                // whether the success message appears.
                result = HandManager.Instance.UpdateHand(m_UpHandInfo);

                // Collects "name:number," pairs; the trailing comma is trimmed after the loop.
                strHandNos += m_UpHandInfo.v_name + ":" + m_UpHandInfo.v_no + ",";
            }
            strHandNos = strHandNos.TrimEnd(',');


            string strLastHand = "";
            // The hands left unchecked stay in the group; they are listed only for the log entry.
            var lastHandInfos = this.DataGridModelList.Where(p => p.IsChecked == false).ToList();
            if (lastHandInfos != null && lastHandInfos.Count > 0)
            {
                foreach (var m in lastHandInfos)
                {
                    base_hand_info m_UpHandInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetNoHandModel(m.HandInfoData.v_no);
                    strLastHand += m_UpHandInfo.v_name + ":" + m_UpHandInfo.v_no + ",";
                }
            }
            strLastHand = strLastHand.TrimEnd(',');

            // The log entry holds the operator, the split hands, the old group number and the
            // remaining hands, in that order.
            string opDetailStr2 = string.Format("操作者姓名:[{0}],工号:[{1}],原手牌:[{2}],原组号:[{3}],新组号:[{4}] ", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, strHandNos, strToHandNo, strLastHand);
            SystemLogger.InsertLoggerToSystem("操作日志", opDetailStr2, 0);

            if (result)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("解组成功!", "提示");
            }
            // Reloads whether or not the updates succeeded. Hands that were split no longer carry
            // this group number, so they drop out of the list.
            this.ReLoadDataList();
        }

        /// <summary>
        /// 窗口关闭时
        /// </summary>
        /// <param name="sender">参数1</param>
        /// <param name="e">参数2</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clears the global smart-lock handler as the window starts closing, so a lock read
            // cannot add a hand to a closing window.
            PublicDelegate.ReadSmartLockCompletedEvent = null;
        }



        /// <summary>
        /// 关闭拥有的窗口
        /// </summary>
        /// <param name="subWindowViewName">Sub window view name.</param>
        private void clostOwnedWindows(string subWindowViewName)
        {
            WindowCollection ownedWindows = this.OwnedWindows;
            if (ownedWindows == null || ownedWindows.Count == 0)
            {
                return;
            }
        }

        /// <summary>
        /// 卡号TextBox的回车键事件
        /// </summary>
        /// <param name="sender">参数1</param>
        /// <param name="e">参数2</param>
        private void ZenrarenTextBoxExHandNo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The typed value is the hand number; it is looked up with GetISNHandModel.
                string m_CardNo = this.ZenrarenTextBoxExHandNo.InputValue.ToString();
                if (string.IsNullOrEmpty(m_CardNo))
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请输入手牌编号！", "提示");
                    this.ZenrarenTextBoxExHandNo.Focus();
                    return;
                }
                base_hand_info m_HandInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetISNHandModel(m_CardNo);
                if (m_HandInfo == null)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("没有找到对应手牌,请重新输入！", "提示");
                    // On a miss, the text is selected so the next scan or typing replaces it.
                    this.ZenrarenTextBoxExHandNo.SelectAll();
                    this.ZenrarenTextBoxExHandNo.Focus();
                    return;
                }

                // After a successful add, the text is selected again, ready for the next hand.
                this.AddHandToGroup(m_HandInfo);
                this.ZenrarenTextBoxExHandNo.SelectAll();
                this.ZenrarenTextBoxExHandNo.Focus();
            }
        }

        /// <summary>
        /// 查台确认按钮
        /// </summary>
        /// <param name="sender">参数1</param>
        /// <param name="e">参数2</param>
        private void zenrarenButtonConfirm_Click(object sender, RoutedEventArgs e)
        {
            decimal decChangeTime;
            // The change-time value is not used here; only whether the smart lock is enabled
            // decides the lookup path.
            bool result = SmartCabinetLockManagment.HasEnableSmartLock(out decChangeTime);
            base_hand_info m_HandInfo = null;
            // Without a smart lock enabled, the typed hand number is looked up. With one, the
            // cabinet lock is read and its code is resolved to a hand.
            if (!result)
            {
                string m_CardNo = this.ZenrarenTextBoxExHandNo.InputValue.ToString();

                if (string.IsNullOrEmpty(m_CardNo))
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请输入手牌编号！", "提示");
                    this.ZenrarenTextBoxExHandNo.Focus();
                    return;
                }
                m_HandInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetISNHandModel(m_CardNo);
                if (m_HandInfo == null)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("没有找到对应手牌,请重新输入！", "提示");
                    this.ZenrarenTextBoxExHandNo.SelectAll();
                    this.ZenrarenTextBoxExHandNo.Focus();
                    return;
                }
            }
            else
            {
                // Reads the unique code from the cabinet lock; an empty result means the read
                // failed, and the operator is asked to swipe again.
                string isn = SmartCabinetLockManagment.GetCabinetLockUniqueCode();

                if (string.IsNullOrEmpty(isn))
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("智能柜锁读取失败,请重新刷卡！", "提示");
                    return;
                }
                // The lock code is resolved to a hand in the same way as a background lock read.
                m_HandInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetLockHandModel(isn);
                if (m_HandInfo == null)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("没有找到智能柜锁号" + isn + "对应手牌,请重新输入！", "提示");
                    this.ZenrarenTextBoxExHandNo.SelectAll();
                    this.ZenrarenTextBoxExHandNo.Focus();
                    return;
                }
            }

            // Every successful lookup path ends in AddHandToGroup and then re-selects the input
            // text.
            this.AddHandToGroup(m_HandInfo);
            this.ZenrarenTextBoxExHandNo.SelectAll();
            this.ZenrarenTextBoxExHandNo.Focus();
        }

        /// <summary>
        /// 查台
        /// </summary>
        private void zenrarenButtonConfirm_Click_1()
        {
            // Looks a hand up with GetNoHandModel, or through the cabinet lock, but the found hand
            // is not passed anywhere; only the messages for failed lookups have an effect.
            base_hand_info m_HandInfo = null;
            decimal decChangeTime;
            bool result = SmartCabinetLockManagment.HasEnableSmartLock(out decChangeTime);
            if (!result)
            {
                string m_CardNo = this.ZenrarenTextBoxExHandNo.InputValue.ToString();
                if (string.IsNullOrEmpty(m_CardNo))
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请输入手牌编号！", "提示");
                    this.ZenrarenTextBoxExHandNo.Focus();
                }
                else
                {
                    m_HandInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetNoHandModel(m_CardNo);
                    if (m_HandInfo == null)
                    {
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show("没有找到对应手牌,请重新输入！", "提示");
                        this.ZenrarenTextBoxExHandNo.SelectAll();
                        this.ZenrarenTextBoxExHandNo.Focus();
                    }
                }
            }
            else
            {
                string isn = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                if (string.IsNullOrEmpty(isn))
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("智能柜锁读取失败,请重新刷卡！", "提示");
                }
                else
                {
                    m_HandInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetLockHandModel(isn);
                    if (m_HandInfo == null)
                    {
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show("没有找到智能柜锁号" + isn + "对应手牌,请重新输入！", "提示");
                        this.ZenrarenTextBoxExHandNo.SelectAll();
                        this.ZenrarenTextBoxExHandNo.Focus();
                    }
                }

            }
        }

        /// <summary>
        /// 查台
        /// </summary>
        /// <param name="m_HandInfo">M_ hand info.</param>
        private void AddHandToGroup(base_hand_info m_HandInfo)
        {
            // A null hand is refused with a message.
            if (m_HandInfo == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("没有该手牌的使用记录！", "提示");
                return;
            }

            // An open hand (i_status 1) whose bill has i_recheckout set to 1 is refused before the
            // group check.
            if (m_HandInfo.i_status == 1 && !string.IsNullOrEmpty(m_HandInfo.v_no))
            {
                bill_order_data m_BillInfo = BillsManager.Instance.GetBillOrderDataModel(m_HandInfo.v_dd_no);
                if (m_BillInfo != null && m_BillInfo.i_recheckout == 1)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("手牌账单已挂账,不能送入后厅房！", "提示");
                    return;
                }
            }

            // A hand whose group number already equals this group's is refused, and its text is
            // selected for re-entry.
            if (m_HandInfo.v_zuhao_no == strHandGroupNo)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("手牌已经在组中！", "提示");
                this.ZenrarenTextBoxExHandNo.SelectAll();
                this.ZenrarenTextBoxExHandNo.Focus();
                return;
            }



            // Hands with i_status 2 or 3 only get a message; these branches skip the reload at the
            // end.
            if (m_HandInfo.i_status == 2)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("手牌在吧台！", "提示");
            }
            else if (m_HandInfo.i_status == 3)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("手牌被领走拿！", "提示");
            }
            else
            {
                string content = "操作人:[" + PublicVariables.CurrentUser.v_name + "],手牌:[" + m_HandInfo.v_name + "]到入厅房。";


                // For an idle hand (i_status 0), the device setting decides whether the hand is
                // sent out directly ("2") or through the send-out dialog (any other value).
                if (m_HandInfo.i_status == 0)
                {
                    string tipValue = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_hand_open_self_motion_deal);  //绑定和临时开单处理方式
                    if (tipValue == "2")
                    {
                        // In HandLobbyPattern, SendOutHandClear shows its refusal message, and the
                        // return skips the reload.
                        if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern)
                        {
                            SendOutHandClear(m_HandInfo);
                            return;
                        }
                        //智能柜环境下手牌的取出要先判断柜门密码
                        decimal decChangeTime;
                        bool result = SmartCabinetLockManagment.HasEnableSmartLock(out decChangeTime);
                        // With a smart lock enabled, the lock card code has to be written first;
                        // if that fails, the send-out is abandoned with a message.
                        if (result)
                        {
                            bool result2 = SMCardSendAndCancel(m_HandInfo, decChangeTime);
                            if (!result2)
                            {
                                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("取出手牌,写入锁卡密码失败！", "提示");
                                return;
                            }
                        }
                        // Sends the hand out into the group, logs the operator and hand, and then
                        // opens the online shoe lock for the hand's number.
                        SendOutHandClear(m_HandInfo);
                        SystemLogger.InsertLoggerToSystem("操作日志", content, 0);
                        ShoeCabinetLockManagment.OpenOnlineShoeLock(m_HandInfo.v_no, true);
                    }
                    else
                    {
                        // The dialog receives this group number as its group argument.
                        SelectEnteringShoeCabinet(m_HandInfo, strHandGroupNo);
                    }
                }
                else if (m_HandInfo.i_status == 1)
                {
                    // An open hand simply takes this group number and is saved.
                    m_HandInfo.v_zuhao_no = strHandGroupNo;
                    bool result = GarviTro.BLL.BaseDataManagement.HandManager.Instance.UpdateHand(m_HandInfo);
                    if (result)
                    {
                        string strPaiHao = "";
                        // On success, the group's members are re-read from the store so that the
                        // log lists the whole group, including the new hand.
                        var list = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetZuHaoNoHandModel(strHandGroupNo);
                        if (list != null && list.Count > 0)
                        {
                            foreach (var t in list)
                            {
                                strPaiHao += t.v_name + ":" + t.v_no + ",";
                            }
                            strPaiHao = strPaiHao.TrimEnd(',');
                        }
                        string opDetailStr2 = string.Format("操作者姓名:[{0}],工号:[{1}],手牌:[{2}],手牌编号:[{3}],组号:[{4}],组手牌编号：[{5}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_HandInfo.v_name, m_HandInfo.v_no, strHandGroupNo, strPaiHao);
                        SystemLogger.InsertLoggerToSystem("操作日志", opDetailStr2, 0);
                    }
                }
                // Runs for idle hands, open hands and any other status outside 2 and 3, so the
                // grid reflects whatever the steps above changed.
                ReLoadDataList();
            }
        }

        /// <summary>
        /// 执行发卡操作(浴室)
        /// </summary>
        /// <param name="m_DestModel">M_ destmode l.</param>
        /// <param name="oldHandNo">Old hand no.</param>
        private void SelectEnteringShoeCabinet(base_hand_info m_DestModel, string oldHandNo = "")
        {
            // The HLHT version uses SendOutHandWindow, which receives no group number; any other
            // version uses SendOutHandView, which receives it.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == VersionManager.SoftVersionType.HLHT)
            {
                SendOutHandWindow sendHandWin = new SendOutHandWindow();
                sendHandWin.Owner = PublicVariables.CurrentWindow;
                sendHandWin.m_handModel = m_DestModel;
                sendHandWin.ShowDialog();
            }
            else
            {
                SendOutHandView winView = new SendOutHandView();
                winView.Owner = PublicVariables.CurrentWindow;
                winView.m_handModel = m_DestModel;
                winView.m_strHandGropuNo = oldHandNo;
                winView.ShowDialog();
            }
        }

        /// <summary>
        /// 拿单处理(发卡与送卡)
        /// </summary>
        /// <param name="m_HandInfo">M_ hand info.</param>
        private void SendOutHandClear(base_hand_info m_HandInfo)
        {
            string strPaiHao = "";
            // Refused when the hand is null or the reception pattern is HandLobbyPattern; this is
            // the message AddHandToGroup's lobby branch ends in.
            if (m_HandInfo == null || PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("该手牌没有使用记录！", "提示");
                return;
            }
            else
            {
                // SendHandDataModel fills strPaiHao through ref, with this group number, and the
                // result is shown to the operator.
                HandInfoManager.SendHandDataModel(m_HandInfo, ref strPaiHao, strHandGroupNo);
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show(strPaiHao, "提示");
            }
           
        }

        /// <summary>
        /// 智能柜手牌取出，写入手牌号。
        /// </summary>
        /// <param name="m_HandInfo">M_ hand info.</param>
        /// <param name="ChangeTime">Change time.</param>
        private bool SMCardSendAndCancel(base_hand_info m_HandInfo, decimal ChangeTime)
        {
            // Stays false unless the lock echoes back the expected code.
            bool resultValue = false;


            //写入时间到智能柜锁

            decimal changeTime = decimal.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmss")) + ChangeTime;

            // The code is the current local time formatted as yyyyMMddHHmmss and parsed as a
            // decimal, plus ChangeTime, using plain decimal addition: a ChangeTime of 100 raises
            // the 14-digit value by exactly 100.
            string strChangeTime = changeTime.ToString();

            //1.写入智能柜锁卡号

            string returnValue = SmartCabinetLockManagment.WriteCabinetLockCode(strChangeTime);


            string strLog = "";
            // The write counts as successful only when the lock returns a non-empty value equal to
            // the hand's v_cabinet_lock_isn; any other reply is logged together with the returned
            // value.
            if (!string.IsNullOrEmpty(returnValue) && returnValue == m_HandInfo.v_cabinet_lock_isn)
            {
                //读卡成功.写入数据库
                resultValue = true;

                // The new card code goes onto the in-memory hand first, and then onto a copy
                // re-read from the store by pk, which is the one saved.
                m_HandInfo.v_cabinet_lock_card_isn = strChangeTime;


                strLog = "操作人:[" + PublicVariables.CurrentUser.v_name + "],手牌:[" + m_HandInfo.v_name + "],智能柜卡号写入成功,写入卡号" + strChangeTime;
                SystemLogger.InsertLoggerToSystem("操作日志", strLog, 0);


                base_hand_info m_DbHandInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandModel(m_HandInfo.pk);
                if (m_DbHandInfo != null)
                {
                    m_DbHandInfo.v_cabinet_lock_card_isn = strChangeTime;
                    GarviTro.BLL.BaseDataManagement.HandManager.Instance.UpdateHand(m_DbHandInfo);
                    strLog = "操作人:[" + PublicVariables.CurrentUser.v_name + "],更新手牌表智能柜卡号成功,卡号" + strChangeTime;
                    SystemLogger.InsertLoggerToSystem("操作日志", strLog, 0);
                }
            }
            else
            {
                strLog = "操作人:[" + PublicVariables.CurrentUser.v_name + "],手牌:[" + m_HandInfo.v_name + "],智能柜卡号写入失败,返回结果为" + returnValue;
                SystemLogger.InsertLoggerToSystem("操作日志", strLog, 0);

            }

            return resultValue;
        }

        /// <summary>
        /// 窗口关闭后
        /// </summary>
        /// <param name="sender">参数1</param>
        /// <param name="e">参数2</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Clears the smart-lock handler once more. It then hands CurrentWindow back to this
            // window's owner, so later dialogs owned by PublicVariables.CurrentWindow attach to
            // that owner.
            PublicDelegate.ReadSmartLockCompletedEvent = null;
            try
            {
                if (this.Owner != null)
                {
                    PublicVariables.CurrentWindow = this.Owner;
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 设置快捷键提示
        /// </summary>
        private void SetShortCutKeysTips()
        {
            // Replaces the checkout button's text with the label returned for the "确认结账" shortcut
            // entry, passing 0 as the third argument.
            this.ZenrarenButtonCheckOut.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic("确认结账", this.ZenrarenButtonCheckOut.Content.ToString(), 0);
        }

        /// <summary>
        /// 快捷键处理
        /// </summary>
        /// <param name="sender">参数1</param>
        /// <param name="e">参数2</param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A key that maps to no toolbar shortcut yields null and is ignored.
            string keyName = ShortCutKeysToolStripManager.DealAllToolStripButtonKeysEvent(e);
            if (keyName == null)
            {
                return;
            }
            string operation = ShortCutKeysToolStripManager.responseShortcutKey(keyName, 0);
            // The checkout shortcut calls the click handler directly with null arguments, which
            // that handler never reads.
            if (operation == "确认结账")
            {
                ZenrarenButtonCheckOut_Click(null, null);
            }
        }
    }



}
