/*
 * Runs the touch-screen front-desk till. Operators pick products into a sale list and attach a
 * member, then park the bill, settle it in a combined checkout view, or pay with one payment way
 * chosen by button or shortcut key. Product picks arrive through responseDelegate, toolbar buttons
 * through listBtnClick and payment buttons through delegateCheckoutWay, all wired in
 * MainWindow_Loaded, so that handler must run before any of them fire. checkout_Click checks the
 * bill and the member, then opens a payment dialog with a CheckOutObject whose callbacks load the
 * shared CheckoutManager and CommodityManger state and later reset the screen with a new bill
 * number. The current member lives in the static MemberManager.MemberData, which dialogs share, so
 * the window reads it back from the member panel after they close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Printing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using CalneZa;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.ReserveManagement;
using GarviTro.Common;
using static QuaviNex.Core.DataServerHelper;
using QuaviNex.Device;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.CommissionManger;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.DoubleScreenView;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ResourceManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.SystemManager;
using VeltaVia.Modules.ZenrarenPayManager;
using VeltaVia.Views.FrontDeskViews.AppointmentManage;
using VeltaVia.Views.FrontDeskViews.BusinessParameterSetting;
using VeltaVia.Views.FrontDeskViews.Checkout;
using VeltaVia.Views.FrontDeskViews.CommodityExpend;
using VeltaVia.Views.FrontDeskViews.DocumentsQuery;
using VeltaVia.Views.FrontDeskViews.FastConsumption;
using VeltaVia.Views.FrontDeskViews.MemberPage;
using VeltaVia.Views.FrontDeskViews.OrderBills;
using VeltaVia.Views.FrontDeskViews.TouchUserControl;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;
using StaffCommissionModel = VallaNia.Models.Model.StaffCommissionModel;

namespace VeltaVia.Views.FrontDeskViews.FrontDeskViews
{
    /// <summary>
    /// TouchScreenModelFrontMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TouchScreenModelFrontMainWindow : WindowBase
    {
        #region 属性

        /// <summary>
        /// Current bill number shown on screen. It is set from OrderBillManager.CurrentBillsNo
        /// whenever a new number is made or a parked bill is loaded, and it raises change
        /// notification so bound controls refresh.
        /// </summary>
        string billNo;
        public string BillNo
        {
            get { return billNo; }
            set
            {
                billNo = value;
                OnPropertyChanged("BillNo");
            }
        }

        /// <summary>
        /// Backing field for HandwordNo, the hand-written bill number. resetBillsUIInfo empties it
        /// and GetHangBillMethod fills it from the parked bill's v_handwork_no.
        /// </summary>
        string handworkNo;
        public string HandwordNo
        {
            get { return handworkNo; }
            set
            {
                handworkNo = value;
                OnPropertyChanged("HandwordNo");
            }
        }

        /// <summary>
        /// Set by getHangBillClick while its combined checkout is open. resetBillsUIInfo shows the
        /// success message only while this is true and then clears it, and parking a bill also
        /// clears it.
        /// </summary>
        bool isHangBillProcess;

        /// <summary>
        /// Static slot for a second-screen checkout handler of the delegate type declared at the
        /// end of the class.
        /// </summary>
        public static DoubleScreenCheckOutDelegate doubleScreenCheckOutDelegate;

        /// <summary>
        /// Second-screen idle interval in seconds. It starts at 30 and MainWindow_Loaded replaces
        /// it with DoubleScreenManager.NoServeSwitchAdvertisingInterval before the timer is built.
        /// </summary>
        int time;

        /// <summary>
        /// Time of the last product pick. Before the first pick it holds DateTime's default value,
        /// so every tick until then finds far more than 30 seconds elapsed.
        /// </summary>
        DateTime timeNum;

        /// <summary>
        /// Created once in InitTimer; responseDelegate stops and restarts it so each period counts
        /// from the latest pick.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timer;

        #endregion

        public TouchScreenModelFrontMainWindow()
        {
            isHangBillProcess = false;

            time = 30;

            InitializeComponent();

            // The wait uses an infinite timeout (-1) and executeOnlyOnce false, so
            // OnProgramStarted runs on a thread-pool thread each time the shared start handle is
            // signaled, not just once. No wait is registered when the handle is null.
            if (SingleInstance.FrontProgramStarted != null)
            {
                ThreadPool.RegisterWaitForSingleObject(SingleInstance.FrontProgramStarted, OnProgramStarted, null, -1, false);
            }

            string frontCCCVersion = PublicVariables.CurrentVersionNumberStr;

            this.Title = PublicVariables.SoftClientName + "  V" + frontCCCVersion;
            // Loads item info with the flags false and true at construction time.
            // MainWindow_Loaded builds the full product list later from device settings.
            CommodityManger.LoadItemsInfo(false, true);
        }

        /// <summary>
        /// This callback runs off the UI thread, so it only queues ShowMainWindow on the
        /// application dispatcher at Background priority, where windows may be touched.
        /// </summary>
        private void OnProgramStarted(object state, bool timedOut)
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(ShowMainWindow));
        }

        /// <summary>
        /// Follows the chain of owned windows, taking the last entry of OwnedWindows at each level,
        /// and returns the window at the bottom of the chain. A window that owns nothing is
        /// returned as is; for example, main owning A and A owning B yields B.
        /// </summary>
        private Window FindWindow(Window window)
        {
            WindowCollection windowCollection = window.OwnedWindows;
            if (windowCollection == null || windowCollection.Count == 0)
            {
                return window;
            }
            else
            {
                int index = windowCollection.Count - 1;
                Window subWindow = windowCollection[index];
                return FindWindow(subWindow);
            }

        }


        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The refresh button reloads store and staff data through RefreshWindow.
            RefreshClickEvent = (s, a) => RefreshWindow();
            DoubleScreenManager.ShowDoubleScreenView();

            // The item-type setting is optional. When the device key is missing the product list
            // loads with type 0; otherwise the stored text is parsed as an integer.
            int selectItemsType = 0;
            var selectItemTypeStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_select_Items_type_show);
            if (selectItemTypeStr != null)
            {
                selectItemsType = int.Parse(selectItemTypeStr);

            }
            var setItemShowTypeStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_Items_type_show);
            CommodityManger.loadAllProductInfoList(selectItemsType, setItemShowTypeStr, false);
            // These three delegates are the only routes by which product picks, payment buttons
            // and toolbar buttons reach this window, so they must be set before the user can
            // interact.
            this.touchCommodityInfoUCtrl.delegateSelectedEvent = responseDelegate;
            touchPayTypeInfoUserControl.clickDelegate = delegateCheckoutWay;
            this.touchToolsBarControl.delegateTouchToop = listBtnClick;

            //加载单号 

            OrderBillManager.CurrentBillsNo = OrderBillManager.createOrderNo();
            // Issues a fresh bill number on load. clearUIBillInfo repeats the same two steps after
            // each finished or parked bill.
            BillNo = OrderBillManager.CurrentBillsNo;

            // The timer period comes from the second-screen setting, so InitTimer has to run after
            // time is assigned here.
            time = DoubleScreenManager.NoServeSwitchAdvertisingInterval;
            InitTimer();

            // A stored value of "1" in this local machine setting puts the window into Normal
            // state. Any other value leaves the state the XAML gave it.
            string appointmentWindowMax = FrontOfficeParameterSetting.GetLoaclMacParamSetting(FrontOfficeParameterSetting.i_front_view_max);
            if (appointmentWindowMax == "1")
            {
                this.WindowState = WindowState.Normal;
            }

            PublicVariables.MainView = this;

            // The expiry reminder runs on a background task, so the loaded window does not wait
            // for it.
            Task.Factory.StartNew(() =>
            {
                ExpiredReminderManager.ExpiredReminder();
            });


        }

        /// <summary>
        /// Builds the second-screen timer on the UI dispatcher. time is in seconds, so a value of
        /// 30 gives a 30000 ms interval.
        /// </summary>
        private void InitTimer()
        {
            timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(time * 1000);
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
        }


        /// <summary>
        /// Each tick switches the second screen to its default view once more than a fixed 30
        /// seconds have passed since the last pick, whatever the interval is. With a 20-second
        /// interval and a pick at t=0, the tick near 20 s does nothing and the tick near 40 s
        /// switches the view.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            double tempMiao = (DateTime.Now - timeNum).TotalSeconds;
            if (tempMiao > 30)
            {
                DoubleScreenManager.ShowDoubleScreenView();
            }
        }

        /// <summary>
        /// 处理Touch菜单按钮点击事件分发
        /// </summary>
        /// <param name="type"></param>
        private void listBtnClick(string type)
        {
            // The toolbar sends fixed string keys; a null key or any key not listed below is
            // ignored.
            if (type == null)
            {
                return;
            }

            switch (type)
            {
                case "appointment":
                    appointmentBtnClick();
                    break;
                case "addCommidity":
                    // The product-expense and fast-consumption dialogs receive
                    // clearUIMemberAndProductListInfo, so they can empty this window's sale list
                    // and member.
                    CommodityExpendWindow temCommodityExpendWindow = new CommodityExpendWindow();
                    temCommodityExpendWindow.Owner = PublicVariables.CurrentWindow;
                    temCommodityExpendWindow.delegateClearMainMemberInfo = clearUIMemberAndProductListInfo;
                    // MemberManager.MemberData is static and shared with the dialog. After the
                    // dialog closes it is set back from the member panel, so this window works
                    // with its own member again.
                    temCommodityExpendWindow.ShowDialog();

                    //解读会员资料
                    MemberManager.MemberData = touchMemberInfoUserControl.MemberData;
                    break;
                case "addCustomer":
                    FastConsumptionWindow temFastConsumptionWindow = new FastConsumptionWindow();
                    temFastConsumptionWindow.Owner = PublicVariables.CurrentWindow;
                    temFastConsumptionWindow.delegateClearMainMemberInfo = clearUIMemberAndProductListInfo;
                    temFastConsumptionWindow.ShowDialog();

                    //解读会员资料
                    MemberManager.MemberData = touchMemberInfoUserControl.MemberData;
                    break;
                case "seekClient":
                    var searchMem = new SeekMemberWindow();
                    searchMem.Owner = PublicVariables.CurrentWindow;
                    searchMem.ShowDialog();
                    // The member from the search dialog replaces the current one only when one was
                    // picked. The panel and the sale list's member discount are then refreshed to
                    // match.
                    if (searchMem.MemberData != null)
                    {
                        MemberManager.MemberData = searchMem.MemberData;
                        this.touchMemberInfoUserControl.LoadMemberData();
                        this.touchCommodityListControl.SetMemberDiscount();
                    }
                    break;
                // The "refresh" key opens the combined checkout through getHangBillClick, the same
                // path as payment way "1".
                case "refresh":
                    this.getHangBillClick();
                    break;
                case "frontSetting":
                    var ParameterSetting = new ParameterSettingWindow();
                    ParameterSetting.Owner = PublicVariables.CurrentWindow;
                    ParameterSetting.ShowDialog();
                    break;
            }

        }

        /// <summary>
        /// 选中商品后加入消费列表
        /// </summary>
        /// <param name="model"></param>
        private void responseDelegate(ListBoxsModel model)
        {
            // Null picks are ignored.
            if (model == null)
            {
                return;
            }

            // A pick switches the second screen to its alone view and restarts the timer from
            // zero, so the default view returns only after the screen has been idle. timeNum is
            // stamped first, so timer_Tick measures from this pick.
            DoubleScreenManager.ShowDoubleScreenAloneView();
            timeNum = DateTime.Now;
            timer.Stop();
            timer.Interval = TimeSpan.FromMilliseconds(time * 1000);
            timer.Start();
            this.touchCommodityListControl.addItemInfoRow(model);
        }

        /// <summary>
        /// 清空单据界面信息
        /// </summary>
        public void clearBillsUIInfo()
        {
            // Queued at Background priority on this window's dispatcher. resetBillsUIInfo
            // therefore runs after the caller, such as a closing payment dialog, has finished, and
            // the reset can be requested from a non-UI thread.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(resetBillsUIInfo));
        }

        /// <summary>
        /// 清空会员及消费项目
        /// </summary>
        public void clearUIMemberAndProductListInfo()
        {
            // Clearing the list and then calling calTotalData keeps the totals in step with the
            // now-empty list.
            this.touchCommodityListControl.SellProductInfoList.Clear();
            this.touchCommodityListControl.calTotalData();
            // Setting index 0 raises cmbClientType_SelectionChanged when the index actually
            // changes, which drops the member and resets points and commission. LoadMemberData
            // then redraws the panel for whatever member remains.
            cmbClientType.SelectedIndex = 0;
            this.touchMemberInfoUserControl.LoadMemberData();
            DoubleScreenManager.ShowDoubleScreenView();
        }

        /// <summary>
        /// 重新生成单号
        /// </summary>
        public void clearUIBillInfo()
        {
            // Updates both the shared CurrentBillsNo and the bound BillNo, so checkout code and
            // the screen show the same number.
            OrderBillManager.CurrentBillsNo = OrderBillManager.createOrderNo();
            BillNo = OrderBillManager.CurrentBillsNo;
        }

        /// <summary>
        /// 显示主界面
        /// </summary>
        private void ShowMainWindow()
        {
            // Starts from the recorded current window, or this one when none is recorded, and
            // activates the deepest owned window, so an open dialog comes up above its owner.
            Window mMainWindow = null;
            Window mAppearWindow = null;

            if (PublicVariables.CurrentShowWindow != null)
            {
                mAppearWindow = PublicVariables.CurrentShowWindow;
            }
            else
            {
                mAppearWindow = this;
            }
            mMainWindow = FindWindow(mAppearWindow);
            if (mMainWindow == null)
            {
                mMainWindow = mAppearWindow;
            }
            if (mMainWindow != null)
            {
                if (this.WindowState == WindowState.Minimized)
                {
                    this.WindowState = WindowState.Normal;
                }
                // Only this window is restored from minimized; the target window is then
                // activated. Setting Topmost on and then off raises the target above other
                // applications without leaving it pinned there.
                mMainWindow.Topmost = true;
                mMainWindow.ShowInTaskbar = true;
                mMainWindow.Visibility = Visibility.Visible;
                mMainWindow.Activate();
                mMainWindow.Topmost = false;
            }
        }

        /// <summary>
        /// 重置单据界面
        /// </summary>
        private void resetBillsUIInfo()
        {
            // The steps run in a fixed order: record the second-screen checkout start time, clear
            // the sale list and member, then issue a new bill number, so the next sale does not
            // reuse the finished bill's number.
            DoubleScreenManager.CheckoutStartTime();
            clearUIMemberAndProductListInfo();
            clearUIBillInfo();
            HandwordNo = "";
            // The success message appears only for checkouts started through getHangBillClick. The
            // flag is cleared so a later reset does not repeat the message.
            if (isHangBillProcess)
            {
                MessageBoxHelper.Show("结账成功！", "提示");
                isHangBillProcess = false;
            }
        }

        /// <summary>
        /// Logs the operator's name and number, then empties the sale and recalculates totals. The
        /// attached member is kept.
        /// </summary>
        private void btnEmpty_Click(object sender, RoutedEventArgs e)
        {
            string desc = string.Format("操作员：{0}【{1}】。， 清空所有商品", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("UI点击", desc, 0);
            this.touchCommodityListControl.SellProductInfoList.Clear();
            this.touchCommodityListControl.calTotalData();
        }

        /// <summary>
        /// 结账委托
        /// </summary>
        /// <param name="CheckOutPaymentWayNo"></param>
        public void delegateCheckoutWay(string CheckOutPaymentWayNo)
        {
            // Payment way "1" is routed to the combined checkout view; any other non-empty number
            // goes to single-way checkout.
            if (String.IsNullOrEmpty(CheckOutPaymentWayNo)) return;

            switch (CheckOutPaymentWayNo)
            {
                case "1":
                    this.getHangBillClick();
                    break;
                default:
                    checkout_Click(CheckOutPaymentWayNo);
                    break;
            }


        }

        /// <summary>
        /// 处理支付方式结账
        /// </summary>
        /// <param name="CheckOutPaymentWayNo"></param>
        public void checkout_Click(string CheckOutPaymentWayNo)
        {
            //默认不是不允许积分抵扣
            MemberManager.Instance.onlyMemberIntegral = false;


            //应收金额。     前台以应收作为唯一结算支付依据，不是以需要支付总额。原因是会有其他赠送金额。比如会员折扣，抹零，赠送。而且需要收的金额=实收金额
            decimal shouldIncomeMoney = this.touchCommodityListControl.ZhehouMoney;


            // Takes a snapshot list of the sale rows, so later changes to the on-screen collection
            // do not change the list handed to the payment window. ToList copies references, not
            // the rows themselves. The amount due is the discounted total ZhehouMoney read just
            // above.
            List<SellProductInfoModel> temCommodityList = this.touchCommodityListControl.SellProductInfoList.ToList();

            if (String.IsNullOrEmpty(CheckOutPaymentWayNo)) return;

            #region 校验

            // Checks run in a fixed order: an empty sale, an unknown payment way (which returns
            // with no message), then a disabled way. Member rules are applied only after these
            // pass.
            if (temCommodityList == null || temCommodityList.Count == 0)
            {
                MessageBoxHelper.Show("请添加商品消费项目!", "提示");
                return;
            }



            //检查支付方式是否可用
            var temModel = CashierWayManager.Instance.GetCashierWayModelByNo(CheckOutPaymentWayNo);
            if (temModel == null)
            {
                return;
            }

            // An i_disable_flag of 1 marks a disabled way. Window_KeyDown tests the same flag
            // before it calls here.
            if (temModel.i_disable_flag == 1)
            {
                MessageBoxHelper.Show(temModel.v_payment_way + "已禁用！", "提示");
                return;
            }

            #endregion

            // Gift money worked out by cheackMemCheckOutIfCanCosume on the balance path. It stays
            // 0 for non-members and for non-balance ways, and is passed to the member pay window.
            decimal memberChange = 0;
            // 检查会员状态
            if (MemberManager.MemberData != null)
            {
                // IsWebMemberInfo receives the shared member by reference and may replace it. A
                // false result cancels the checkout with no message from this method.
                if (!MemberManager.IsWebMemberInfo(ref MemberManager.MemberData))
                {
                    return;
                }

                // A member whose type record cannot be found cannot check out.
                var memLeixingModel = MemberProfileManager.Instance.getLxModel(MemberManager.MemberData.v_hy_lx_no);
                if (memLeixingModel == null)
                {
                    return;
                }

                // Members with card type 1 must present their own card. The IC card is read, and
                // the member found by its card ID must have the attached member's card number, or
                // the checkout stops.
                if (MemberManager.MemberData.i_card_type == 1)
                {
                    bool readRe = ICCardFunction.ReadInfoFromICCard(true, true);

                    if (!readRe)
                    {
                        return;
                    }
                    var tempMem = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);

                    if (tempMem == null || tempMem.v_card_no != MemberManager.MemberData.v_card_no)
                    {
                        MessageBoxHelper.Show("请刷正确的会员号，划卡时，请使用会员本人的会员卡！", "提示");
                        return;
                    }

                }

                #region 判断是否只能划卡才允许使用会员卡余额支付
                if (temModel.i_payment_type != 1)
                {
                    //不属于余额账户支付
                    string memCardBalanceAllow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_member_card_balance_allow_else_pay);
                    // Unless this device setting is exactly "是", a member may not pay with a
                    // non-balance way at all. The operator is told to top up when the balance is
                    // below the amount due, or else to pay from the balance first; the checkout
                    // stops in both cases.
                    if (memCardBalanceAllow != "是")
                    {
                        if ((MemberManager.MemberData.f_total_money) < shouldIncomeMoney)
                        {
                            MessageBoxHelper.Show("使用会员卡余额支付，该支付方式功能需要与余额账户同时使用，目前余额不足，请增加会员余额！", "提示");
                            return;
                        }
                        else
                        {
                            MessageBoxHelper.Show("使用会员卡余额支付，该支付方式功能需要与余额账户同时使用，请先使用余额账户支付", "提示");
                            return;
                        }
                    }

                    // A limit type of 4 from swipingCardLimitType refuses the checkout. Passing
                    // this check sets onlyMemberIntegral for the rest of the flow.
                    if (MemberManager.Instance.swipingCardLimitType(memLeixingModel) == 4)
                    {
                        MessageBoxHelper.Show("会员类型设置为刷卡", "提示");
                        return;
                    }

                    //这里只允许积分抵扣，则开启，不允许使用其他支付方式
                    MemberManager.Instance.onlyMemberIntegral = true;
                }
                else
                {
                    // On the balance way, any row whose goods type has i_support_mem_card 0 blocks
                    // the whole bill. Rows whose type is not found do not block.
                    bool ifSkip = false;
                    var tempTypeList = GoodsManagement.Instance.GetGoodsTypeModelListNoAllType();
                    foreach (var item in temCommodityList)
                    {
                        var tempType = tempTypeList.FirstOrDefault(e => e.pk == item.ItemType);
                        if (tempType != null && tempType.i_support_mem_card == 0)
                        {
                            ifSkip = true;
                            break;
                        }
                    }

                    //刷卡扣费不允许以需要扣费商品
                    if (ifSkip)
                    {
                        MessageBoxHelper.Show("该商品不允许使用会员折扣扣费", "提示");
                        return;
                    }

                    bool isCanUse = false;
                    decimal accountMoney = 0;
                    // memberCheckoutUsable is given the amount due twice and fills accountMoney,
                    // which is then passed to the gift-money check. A false result ends the
                    // checkout with no message from this method.
                    if (!MemberManager.Instance.memberCheckoutUsable(memLeixingModel, shouldIncomeMoney, false, shouldIncomeMoney, ref accountMoney, ref isCanUse))
                    {
                        return;
                    }

                    //根据计算判断是否能够实现会员折扣。如果够算，则代表可满足该支付方式
                    if (!cheackMemCheckOutIfCanCosume(MemberManager.MemberData, accountMoney, ref memberChange))
                    {
                        MessageBoxHelper.Show("存在无法使用会员赠送金额扣费的，请重新调整要购买的消费项目", "提示");
                        return;
                    }
                }
                #endregion
            }

            // The checkout object carries the sale snapshot, the chosen payment way and two
            // callbacks. clearBillsUIInfo resets the screen; prepareCheckOut loads the shared
            // checkout state and starts BeginCheckOut.
            var temCheckOutObject = new CheckoutManager.CheckOutObject();
            temCheckOutObject.ClearMethod = clearBillsUIInfo;
            temCheckOutObject.CommodityList = temCommodityList;

            temCheckOutObject.PaymentModel = temModel;
            temCheckOutObject.prepareCheckoutDataMethod = prepareCheckOut;

            // i_payment_type selects the payment dialog. Types other than 0, 1, 13, 14 and 15 fall
            // through and open no dialog.
            switch (temModel.i_payment_type)
            {
                case 0: //对应现金支付

                    CashPaymentWindow tempWindow = new CashPaymentWindow();
                    tempWindow.ShouldIncomeMoney = shouldIncomeMoney;
                    tempWindow.checkOutObject = temCheckOutObject;
                    tempWindow.ShowDialog();

                    break;
                case 1: //对应会员支付
                    // The member rules above run only when a member is attached, so the balance
                    // way needs its own check for a missing member.
                    if (MemberManager.MemberData == null)
                    {
                        MessageBoxHelper.Show("请先添加会员信息", "提示");
                        return;
                    }
                    MemberPayWindow tempMemberPayWindow = new MemberPayWindow();
                    tempMemberPayWindow.ShouldIncomeMoney = shouldIncomeMoney;
                    tempMemberPayWindow.checkOutObject = temCheckOutObject;
                    // The gift money worked out above is passed to the window together with the
                    // member.
                    tempMemberPayWindow.memZsMoney = memberChange;
                    tempMemberPayWindow.MemberData = MemberManager.MemberData;
                    tempMemberPayWindow.ShowDialog();

                    break;
                case 13: //微信支付
                    // WeChat and Alipay share one window class, told apart by StrPayment and
                    // Title.
                    WechatOrAilPayWindow tempWechatPayWindow = new WechatOrAilPayWindow();
                    tempWechatPayWindow.ShouldIncomeMoney = shouldIncomeMoney;
                    tempWechatPayWindow.StrPayment = "微信";
                    tempWechatPayWindow.Title = "微信";
                    tempWechatPayWindow.checkOutObject = temCheckOutObject;
                    tempWechatPayWindow.ShowDialog();
                    break;
                case 14: //支付宝支付
                    WechatOrAilPayWindow tempAliPayWindow = new WechatOrAilPayWindow();
                    tempAliPayWindow.ShouldIncomeMoney = shouldIncomeMoney;
                    tempAliPayWindow.StrPayment = "支付宝";
                    tempAliPayWindow.Title = "支付宝";
                    tempAliPayWindow.checkOutObject = temCheckOutObject;
                    tempAliPayWindow.ShowDialog();
                    break;
                case 15: //银联扫码支付
                    unionPay(temCheckOutObject);
                    break;
                default:
                    break;
            }
        }

        #region 检查账户是否可用。

        /// <summary>
        /// systemSetAmount starts from the caller's value (0 from checkout_Click) and first adds
        /// Price × Quantity for each Status 0 row whose goods type allows member cards and that is
        /// not flagged IsMemZsMoney. It then becomes ZhehouMoney minus that sum, the share gift
        /// money may pay. Example: total 100 and eligible sum 60 give 40. With f_zs_money 50, gift
        /// covers 40 and stored money must cover 60. With f_sc_money 30 and i_qiankuan 0, stored
        /// money drops to 30, so usable money is 70 &lt; 100 and the result is false.
        /// </summary>
        private bool cheackMemCheckOutIfCanCosume(mem_data model, decimal accountmoney, ref decimal systemSetAmount)
        {

            bool overkind = false;
            var tempAllGoodType = GoodsManagement.Instance.GetGoodsTypeModelListNoAllType();

            //检查能够赠送的商品以及对应的对应的金额
            foreach (var item in this.touchCommodityListControl.SellProductInfoList)
            {
                // Rows with a Status other than 0 add nothing to the eligible sum.
                if (item.Status != 0)
                {
                    continue;
                }

                var tempGood = tempAllGoodType.FirstOrDefault(e => e.pk == item.ItemType);
                if (tempGood != null && tempGood.i_support_mem_card == 1 && !item.IsMemZsMoney)
                {
                    systemSetAmount = systemSetAmount + item.Price * item.Quantity;
                }

            }

            //系统允许赠送的金额
            systemSetAmount = touchCommodityListControl.ZhehouMoney - systemSetAmount;

            decimal zengsongAmount = 0;
            decimal shishouAmount = 0;
            //这里交赠送金额全部计算完毕
            if (model.f_zs_money > systemSetAmount)
            {
                zengsongAmount = systemSetAmount;
                shishouAmount = touchCommodityListControl.ZhehouMoney - zengsongAmount;
                if (model.f_sc_money < shishouAmount && model.i_qiankuan == 0)
                {
                    shishouAmount = model.f_sc_money.Value;
                }

                // accountmoney is a value parameter, so this new figure stays inside the method
                // and the caller's accountMoney does not change. When gift money does not exceed
                // the share, the figure passed in is used unchanged.
                accountmoney = shishouAmount + zengsongAmount;

            }

            //根据上面计算判断是否能够实现会员折扣。如果够算，则代表可满足该支付方式
            if (touchCommodityListControl.ZhehouMoney > accountmoney)
            {
                overkind = false;
            }
            else
            {
                overkind = true;
            }

            return overkind;

        }


        #endregion
        /// <summary>
        /// 银联扫码
        /// </summary>
        private void unionPay(CheckoutManager.CheckOutObject checkOutObject)
        {
            // initTzxPayWindow may return null, in which case no window opens. The amount charged
            // is the discounted total, the same figure checkout_Click uses as the amount due.
            TZXPayWindow zenrarenPayWindow = Modules.TzxPayManager.TzxPayManager.Instance.initTzxPayWindow();

            if (zenrarenPayWindow == null)
            {
                return;
            }

            zenrarenPayWindow.m_payMoney = this.touchCommodityListControl.ZhehouMoney;
            zenrarenPayWindow.checkOutObject = checkOutObject;
            // m_InCheckout and currentBillsNo tie the scan payment to the bill in progress.
            zenrarenPayWindow.m_InCheckout = true;
            zenrarenPayWindow.currentBillsNo = OrderBillManager.CurrentBillsNo;
            zenrarenPayWindow.Owner = this;
            zenrarenPayWindow.ShowDialog();
        }

        /// <summary>
        /// 预处理结账操作
        /// </summary>
        /// <param name="clearMethod"></param>
        /// <param name="commodityList"></param>
        /// <param name="model"></param>
        /// <param name="changeMoney"></param>
        public bool prepareCheckOut(Action clearMethod, List<SellProductInfoModel> commodityList, base_cashier_way model, decimal shishouMoney, decimal changeMoney = 0, decimal scMoney = 0, decimal zsMoney = 0, string remake = "", decimal memZsMoney = 0)
        {

            // Reached through the checkout object's prepareCheckoutDataMethod. It replaces the
            // shared payment-way list with a single entry built from the chosen way and the
            // amounts the payment window passes in.
            var temModel = new CheckoutManager.CheckOutPaymentWayModel();
            temModel.PaymentWayName = model.v_payment_way;
            temModel.Money = shishouMoney;
            temModel.PaymentWayNo = model.v_no;
            temModel.ChangeMoney = changeMoney;
            temModel.baseCashierWay = model;
            temModel.MemZsMoney = memZsMoney;
            temModel.ZsMoney = zsMoney;
            temModel.ScMoney = scMoney;

            CheckoutManager.checkOutPaymentWayList.Clear();
            CheckoutManager.checkOutPaymentWayList.Add(temModel);


            // Totals come from the sale list: XiaofeiMoney fills need-to-pay, consumption and
            // member consumption alike. The discount is YouhuiMoney minus whatever molingMoney
            // CheckoutManager already holds; for example, 20 off with 3 rounding records 17.
            CheckoutManager.Instance().needPay = this.touchCommodityListControl.XiaofeiMoney;     //需要支付总额
            CheckoutManager.Instance().dishesCount = this.touchCommodityListControl.Amount;           //消费项目总数
            CheckoutManager.Instance().youhuiMoney = 0;    //会员优惠金额为 
            CheckoutManager.Instance().zhekouMoney = this.touchCommodityListControl.YouhuiMoney - CheckoutManager.Instance().molingMoney; //折扣金额
            CheckoutManager.Instance().zengsongMoney = 0;    //赠送金额
            CheckoutManager.Instance().xiaoFeiMoney = this.touchCommodityListControl.XiaofeiMoney;
            CheckoutManager.Instance().memberConsumeMoney = this.touchCommodityListControl.XiaofeiMoney;


            // The hand number and both remarks are blanked for this checkout.
            CheckoutManager.Instance().handworkNo = "";
            CheckoutManager.Instance().remark = "";
            CheckoutManager.orderRemark = "";


            // The shared commodity list receives a cloned copy. Each clone's CommissionStaffList
            // is then replaced with a separate clone of the source row's list, matched on Guid
            // (first match when Guids repeat); rows without a staff list are skipped.
            CommodityManger.CurrentCommodityList = (commodityList.DeepCloneList()).ToList();
            //员工数据需要重新组合
            foreach (var item in commodityList)
            {
                if (item.CommissionStaffList == null)
                {
                    continue;
                }
                var tempItem = CommodityManger.CurrentCommodityList.Where(e => e.Guid == item.Guid).FirstOrDefault();
                if (tempItem != null)
                {
                    tempItem.CommissionStaffList = item.CommissionStaffList.DeepCloneList().ToList();
                }
            }

            // The result of BeginCheckOut in normal-bill mode is returned to the payment window.
            return CheckoutManager.Instance().BeginCheckOut(clearMethod, SpecialPayment.SpecialPaymentNormalBills);
        }

        /// <summary>
        /// 结账
        /// </summary>
        private void getHangBillClick()
        {
            //获取可供结账的
            var items = this.touchCommodityListControl.SellProductInfoList.Where(item => item.SelectAllProductInfo != null && !string.IsNullOrEmpty(item.SelectAllProductInfo.No)).ToList();
            // Only rows linked to a catalogue product with a non-empty No count; rows without a
            // linked product are left out of the checkout.
            if (items == null || items.Count == 0)
            {
                MessageBoxHelper.Show("请添加商品消费项目!", "提示");
                return;
            }

            #region 调整添加已退字符串在在前面

            // Returned rows (Status 2) get a prefix on their name, and the Contains test keeps
            // repeated attempts from adding it twice. These are the on-screen row objects, so the
            // displayed names change as well.
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Status == 2 && !items[i].Name.Contains("(已退)"))
                {
                    items[i].Name = "(已退)" + items[i].Name;
                }
            }

            #endregion

            //保存结算前，无修改的结算项目数据
            var itemsBeforeBalance = items.DeepCloneList().ToList();
            // The checkout view works on clones, with staff lists cloned separately as in
            // prepareCheckOut, so edits made while balancing act on copies rather than on this
            // window's rows.
            foreach (var item in items)
            {
                if (item.CommissionStaffList == null)
                {
                    continue;
                }
                var tempItem = itemsBeforeBalance.Where(e => e.Guid == item.Guid).FirstOrDefault();
                if (tempItem != null)
                {
                    tempItem.CommissionStaffList = item.CommissionStaffList.DeepCloneList().ToList();
                }
            }

            //标记挂单结账的流程
            this.isHangBillProcess = true;

            string desc = string.Format("操作员：{0}【{1}】。准备结账 单据号{2}  ， ", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, BillNo);
            SystemLogger.InsertLoggerToSystem("UI点击", desc, 0);

            // The flag set just above makes resetBillsUIInfo, passed in as clearMethod, show the
            // success message when the view finishes the bill.
            UnionPayView tempUnionPayView = new UnionPayView();
            tempUnionPayView.Owner = PublicVariables.CurrentWindow;
            tempUnionPayView.Checkout_ProductListUCtrl.SellProductInfoList = new ObservableCollection<SellProductInfoModel>(itemsBeforeBalance);
            tempUnionPayView.Checkout_ProductListUCtrl.HandwordNo = HandwordNo;
            tempUnionPayView.Checkout_ProductListUCtrl.BillNo = BillNo;
            tempUnionPayView.clearMethod = clearBillsUIInfo;
            tempUnionPayView.ShowDialog();

            //解读会员资料
            MemberManager.MemberData = touchMemberInfoUserControl.MemberData;
            // After the modal view closes, the shared member is read back from the panel and this
            // window is reactivated.
            this.Activate();
        }

        #region 单据统筹管理
        /// <summary>
        /// 打开预约界面
        /// </summary>
        private void appointmentBtnClick()
        {
            AppointmentManageWindow temAppointmentWindow = new AppointmentManageWindow();
            temAppointmentWindow.Owner = PublicVariables.CurrentWindow;
            temAppointmentWindow.ShowDialog();

        }
        /// <summary>
        /// 点击全部预约
        /// </summary>
        private void allAppointmentBtnClick()
        {
            // A reservation chosen in this window replaces the current bill through
            // coverageBillsUIInfo.
            AppointmentAllWindow temAppointmentAllWindow = new AppointmentAllWindow();
            temAppointmentAllWindow.Owner = PublicVariables.CurrentWindow;
            temAppointmentAllWindow.appointmentDalegate = coverageBillsUIInfo;
            temAppointmentAllWindow.ShowDialog();
        }


        /// <summary>
        /// 覆盖当前主界面单据
        /// </summary>
        /// <param name="model"></param>
        /// <param name="SellProductlist"></param>
        public void coverageBillsUIInfo(base_reservation_info model, ObservableCollection<SellProductInfoModel> SellProductlist)
        {
            // Queued at Background priority, so the calling dialog can finish first. The old rows
            // are cleared and the caller's collection is then assigned, so afterwards the list
            // control holds that collection instance itself.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate ()
            {
                //数据加载UI骨架上
                this.touchCommodityListControl.SellProductInfoList.Clear();
                this.touchCommodityListControl.SellProductInfoList = SellProductlist;
                //加载统计
                this.touchCommodityListControl.calTotalData();

                //会员
                if (model.i_type == 1)
                {
                    //会员资料
                    mem_data tempMem = MemberProfileManager.Instance.getZLModel(model.i_member_pk.Value); //会员资料
                    // Reservation type 1 is a member booking: the member is loaded by i_member_pk
                    // and the search box is emptied. If no member is found, MemberData keeps its
                    // previous value. Other reservation types reset the client type and drop the
                    // member.
                    if (tempMem != null)
                    {
                        MemberManager.MemberData = tempMem;
                        this.SearchTextMemberKey.Text = null;
                    }

                }
                else
                {
                    cmbClientType.SelectedIndex = 0;
                    MemberManager.MemberData = null;
                }

                this.touchMemberInfoUserControl.LoadMemberData();

            }));

        }


        #endregion

        #region 控件交互处理

        /// <summary>
        /// 下拉选择人员 普通用户或者会员用户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbClientType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a switch to index 0, the ordinary customer, does work here: the member is
            // dropped, the panel hidden, discounts cleared, every row's points zeroed and staff
            // commission recalculated. The null checks cover the event firing while the XAML is
            // still creating controls.
            if (cmbClientType.SelectedIndex == 0)
            {
                MemberManager.MemberData = null;

                if (this.touchMemberInfoUserControl != null)
                {
                    this.SearchTextMemberKey.Text = null;
                    this.touchMemberInfoUserControl.LoadMemberData();
                    this.touchMemberInfoUserControl.Visibility = Visibility.Collapsed;

                    #region 普通用戶屏蔽掉赠送积分显示

                    this.touchCommodityListControl.clearDiscount();

                    #endregion
                }

                #region 普通用戶把所有商品的积分都置为0
                if (this.touchCommodityListControl != null && this.touchCommodityListControl.SellProductInfoList != null)
                {
                    foreach (var item in this.touchCommodityListControl.SellProductInfoList)
                    {
                        item.Integral = 0;
                    }
                }

                #endregion

                #region 普通用户时候完善员工分配的提成金额计算
                if (this.touchCommodityListControl != null)
                {
                    CommissionManger.Instance.ModeifyDdStaffCommission(this.touchCommodityListControl.SellProductInfoList);
                }
                #endregion
            }

        }

        private void SearchTextMemberKey_OnSearch(object sender, SearchEventArgs e)
        {
            // The search is refused unless the operator holds the member-card permission (the same
            // check the general-mode window makes).
            if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("Open_Membership_card_info"))
            {
                return;
            }

            //放开电子锁
            MemberLockManager.Instance.UnLockMemeber();

            // The electronic member lock is released and the previous member cleared before every
            // search, so a failed search leaves no member attached.
            MemberManager.MemberData = null;
            // An empty search box means a card read: after SelectWebMemberInfo accepts the card
            // ID, the member is loaded by that ID. A failed read leaves no member.
            if (string.IsNullOrEmpty(this.SearchTextMemberKey.Text))
            {
                var readRe = ICCardFunction.ReadInfoFromICCard(true, true);
                if (readRe == true)
                {
                    if (!MemberManager.SelectWebMemberInfo
                        (MwrfCard.vipCardID, 1, true))
                    {
                        return;
                    }
                    MemberManager.MemberData = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
                }

            }
            else
            {
                bool isAbort = false;
                // Typed search. isAbort ends the handler without redrawing the panel, and
                // card-type-1 members found by typing are rejected because they must swipe their
                // card.
                MemberManager.MemberData = MemberManager.searchMemberModel(SearchTextMemberKey.Text.Trim(), this, ref isAbort);
                if (isAbort)
                {
                    return;
                }
                if (MemberManager.MemberData != null && MemberManager.MemberData.i_card_type == 1)
                {
                    MessageBoxHelper.Show("会员刷卡会员，不允许手输查找，请刷卡", "提示");
                    MemberManager.MemberData = null;
                }
            }

            //电子会员锁验证
            if (MemberManager.MemberData != null)
            {
                // The member must pass the lock check for in-use status, or it is dropped and the
                // handler ends.
                var memberCode = MemberManager.MemberData.v_no;
                var cardNo = MemberManager.MemberData.v_card_no;

                bool lockRead = MemberLockManager.Instance.GetMemberStatus(memberCode, cardNo, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.MemberOnUse);
                if (!lockRead)
                {
                    MemberManager.MemberData = null;
                    return;
                }
            }

            bool isCanUse = false;
            // A member is accepted only when both the use-status check and the password prompt
            // pass. Index 1 is then selected, which the SelectionChanged handler ignores; discount
            // and commission are recomputed and the metered-card reminder is shown. Otherwise the
            // client type goes back to ordinary.
            if (MemberManager.Instance.checkMemberUseStatus(MemberManager.MemberData) == true)
            {
                //判断是否需要密码
                if (MemberManager.Instance.judgeMemberPassword(this, MemberManager.MemberData) == true)
                {
                    isCanUse = true;
                }
            }

            if (isCanUse)
            {
                cmbClientType.SelectedIndex = 1;
                this.touchMemberInfoUserControl.Visibility = Visibility.Visible;
                this.touchCommodityListControl.SetMemberDiscount(); //会员折扣

                //提成人员需要计算
                CommissionManger.Instance.ModeifyDdStaffCommission(this.touchCommodityListControl.SellProductInfoList);

                //月卡，次卡，时间卡提醒
                MemberManager.showMemberMeteringSurplus(MemberManager.MemberData);
            }
            else
            {
                cmbClientType.SelectedIndex = 0;
                MemberManager.MemberData = null;
                this.touchMemberInfoUserControl.Visibility = Visibility.Collapsed;
            }

            this.touchMemberInfoUserControl.LoadMemberData();

        }

        /// <summary>
        /// 会员新增入口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonExMemberInfo_Click(object sender, RoutedEventArgs e)
        {
            MemberInfoWindow tempMemberInfoWindow = new MemberInfoWindow();
            tempMemberInfoWindow.Owner = PublicVariables.CurrentWindow;

            string desc = string.Format("操作员：{0}【{1}】。进入新增会员界面 ", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("UI点击", desc, 0);

            tempMemberInfoWindow.ShowDialog();
        }

        /// <summary>
        /// 挂单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnHangBill_Click(object sender, RoutedEventArgs e)
        {
            //获取可供挂单的
            var items = this.touchCommodityListControl.SellProductInfoList.Where(item => item.SelectAllProductInfo != null && !string.IsNullOrEmpty(item.SelectAllProductInfo.No)).ToList();
            // Uses the same filter as getHangBillClick: only rows linked to a catalogue product
            // with a non-empty No are parked.
            if (items == null || items.Count == 0)
            {
                MessageBoxHelper.Show("请添加商品消费项目!", "提示");
                return;
            }

            //重新赋值挂单：挂单信息。并不是结算项目信息！
            CommodityManger.CurrentCommodityList = items;

            // The parked rows are handed over through the shared
            // CommodityManger.CurrentCommodityList set just above, together with the hand number
            // and the total; the remark passed is empty.
            string remake = "";
            if (!CheckoutManager.HangBillOperation(HandwordNo, this.touchCommodityListControl.XiaofeiMoney, remake))
            {
                return;
            }

            // On success the parking is logged, the shared list is reset to null, the flag is
            // cleared and the screen is reset with a new bill number. On failure the sale stays on
            // screen.
            MessageBoxHelper.Show("挂单成功！", "提示");

            //挂单操作写入系统日志
            string desc1 = string.Format("操作员：{0}【{1}】。单据号边号： {2}  ， 本次挂单金额为：{3}"
                , PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, BillNo, this.touchCommodityListControl.XiaofeiMoney);
            SystemLogger.InsertLoggerToSystem("UI点击", desc1, 0);

            //设置为初始状态
            CommodityManger.CurrentCommodityList = null;
            isHangBillProcess = false;

            //清空数据
            this.clearBillsUIInfo();
        }

        /// <summary>
        /// 取单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGetHangBill_Click(object sender, RoutedEventArgs e)
        {
            EntryOrdersBillsListWindow temEntryOrdersBillsListWindow = new EntryOrdersBillsListWindow();
            temEntryOrdersBillsListWindow.Owner = this;
            // The parked bill the operator picks comes back through GetHangBillMethod.
            temEntryOrdersBillsListWindow.GetHangBillMethod = this.GetHangBillMethod;

            string desc = string.Format("操作员：{0}【{1}】。进入挂单界面 ", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("UI点击", desc, 0);

            temEntryOrdersBillsListWindow.ShowDialog();
        }


        /// <summary>
        /// 处理获取挂单的数据
        /// </summary>
        /// <param name="billOrderData"></param>
        /// <param name="billOrderItemList"></param>
        public void GetHangBillMethod(bill_order_data billOrderData, List<bill_order_item> billOrderItemList)
        {
            //单据界面信息
            OrderBillManager.CurrentBillsNo = billOrderData.v_no;
            // Loading a parked bill makes its number the current bill number.
            this.BillNo = OrderBillManager.CurrentBillsNo;
            this.HandwordNo = billOrderData.v_handwork_no;   //手工单号

            // 获得提成员工
            List<base_reservation_com> depositOrderComList = ReserveManager.Instance.GetNoReservationComModelList(this.BillNo);//挂单中的项目
            // Staff choices start with a placeholder entry numbered "00000", placed ahead of the
            // employees from GetJSEmployeeInfoModelLists(0), so every row's staff picker offers
            // it.
            List<emp_staff_info> empStaffInfoLists = new List<emp_staff_info>();
            emp_staff_info tempEmpStaffInfo = new emp_staff_info();
            tempEmpStaffInfo.v_no = "00000";
            empStaffInfoLists.Add(tempEmpStaffInfo);
            empStaffInfoLists.AddRange(EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0)); //员工
            this.touchCommodityListControl.SellProductInfoList.Clear();
            // Each stored item is rebuilt as a sale row from its nullable fields, which are read
            // with .Value. The catalogue entry is matched on goods number and type. Types 0, 1 and
            // 2 get display labels; other types leave StrType unset.
            foreach (var item in billOrderItemList)
            {
                SellProductInfoModel temSellProductInfoModel = new SellProductInfoModel();
                temSellProductInfoModel.Pk = item.i_goods_pk.Value;
                temSellProductInfoModel.Name = item.v_goods_name;
                temSellProductInfoModel.Price = item.f_modify_price.Value;
                temSellProductInfoModel.MrPrice = item.f_price.Value;
                temSellProductInfoModel.Type = item.i_goods_type.Value;
                temSellProductInfoModel.Integral = item.f_integral.Value;
                temSellProductInfoModel.Quantity = item.f_amount.Value;
                temSellProductInfoModel.Guid = item.v_guid;
                temSellProductInfoModel.Discount = item.i_discount.Value;
                temSellProductInfoModel.StrCommissionStaff = item.v_commission_staff_name;
                temSellProductInfoModel.AfterDiscountPrice = item.f_total_money.Value;
                temSellProductInfoModel.AllProductInfos = new ObservableCollection<AllProductInfoModel>(CommodityManger.AllProductInfoList);
                temSellProductInfoModel.SelectAllProductInfo = temSellProductInfoModel.AllProductInfos.Where(e =>
                {
                    if (e.No == item.v_goods_no && e.Type == temSellProductInfoModel.Type)
                    {
                        return true;
                    }
                    return false;

                }).FirstOrDefault();

                if (temSellProductInfoModel.Type == 0)
                {
                    temSellProductInfoModel.StrType = "项目";
                }
                else if (temSellProductInfoModel.Type == 1)
                {
                    temSellProductInfoModel.StrType = "商品";
                }
                else if (temSellProductInfoModel.Type == 2)
                {
                    temSellProductInfoModel.StrType = "服务";
                }

                // 挂单是判断预约点单有消费提成人员
                List<base_reservation_com> tempCommissionStaffList = depositOrderComList.Where(e => e.v_guid == item.v_guid).ToList();
                //默认组合种类列表
                List<StaffCommissionModel> staffCommissionModels = new List<StaffCommissionModel>();
                // Commission staff rows are matched to the item by v_guid. i_type 1 marks
                // assigned-guest staff, and the staff member is looked up by pk in the shared
                // choices, giving null when absent.
                StaffCommissionModel temStaffCommissionModel = null;
                foreach (var staffComItem in tempCommissionStaffList)
                {
                    temStaffCommissionModel = new StaffCommissionModel();
                    temStaffCommissionModel.AllEmpStaffInfo = new ObservableCollection<emp_staff_info>(empStaffInfoLists);
                    temStaffCommissionModel.CommissionType = staffComItem.i_commission_type.Value;
                    temStaffCommissionModel.FixedMoney = staffComItem.f_fixed_money.Value;
                    if (staffComItem.i_type == 1)
                    {
                        temStaffCommissionModel.IsAssignGuest = true;
                    }
                    else
                    {
                        temStaffCommissionModel.IsAssignGuest = false;
                    }
                    temStaffCommissionModel.Position = staffComItem.v_position;
                    temStaffCommissionModel.Ratio = staffComItem.f_ratio.Value;
                    temStaffCommissionModel.SelectStaffInfo = temStaffCommissionModel.AllEmpStaffInfo.Where(e => e.pk == staffComItem.i_staff_pk).FirstOrDefault();
                    staffCommissionModels.Add(temStaffCommissionModel);
                }
                temSellProductInfoModel.CommissionStaffList = staffCommissionModels;
                this.touchCommodityListControl.SellProductInfoList.Add(temSellProductInfoModel);
            }

            // Totals are recalculated once, after all rows are added.
            this.touchCommodityListControl.calTotalData();

            //会员信息
            if (!string.IsNullOrEmpty(billOrderData.v_entryorders_mem_no))
            {
                // The bill's member number goes into the search box and the normal search handler
                // runs, so the permission, lock and password checks apply. The handler does not
                // read its arguments, so null is passed.
                this.SearchTextMemberKey.Text = billOrderData.v_entryorders_mem_no;
                this.SearchTextMemberKey_OnSearch(null, null);
            }

            #region 获取挂单数据后删除对应预约数据
            // Once the rows are on screen, the reservation commission records stored under this
            // bill number are deleted.
            ReserveManager.Instance.DeleteNoReservationCom(BillNo);
            #endregion
        }

        /// <summary>
        /// 软件退出操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenMainWindow_OnClosed(object sender, EventArgs e)
        {
            // Begins logout and releases the bill's serial number when BillNo is set. Any error is
            // swallowed, and the finally block ends the process with code 0 in every case.
            try
            {
                OrderBillManager.CurrentBillsNo = null;
                IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);

                if (!String.IsNullOrEmpty(BillNo))
                {
                    OrderBillManager.deleteSerialNumber(0, BillNo);
                }
            }
            catch
            {
            }
            finally
            {
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// 控制软件关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenMainWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Show returns true when the operator confirms, so check is true only when they
            // decline, and the close is then cancelled.
            bool check = !MessageBoxHelper.Show(LanauageManager.GetStringByKey("closeCCCAlery", "确定退出CCC客户端吗？"), "提示", MessageBoxButton.OKCancel);
            if (check)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 键盘快捷键触发的事件处理分发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // The key's name, such as "F5" for Key.F5, is looked up as a payment shortcut. Keys
            // with no matching way are ignored, and a disabled way shows a message instead of
            // checking out.
            base_cashier_way ifModel = CashierWayManager.Instance.GetCashierWayModelByShortcutKey(e.Key.ToString());
            if (ifModel != null)
            {
                if (ifModel.i_disable_flag == 1)
                {
                    MessageBoxHelper.Show("该支付方式已被禁用", "提示");
                    return;
                }

                checkout_Click(ifModel.v_no);
            }



        }

        #endregion



        /// <summary>
        /// 刷新界面
        /// </summary>
        private void RefreshWindow()
        {
            //重新获取门店列表及门店信息
            VeltaVia.Modules.PermissionManager.GetStoreListAndMain();
            // Reloads the store list and the employee choices in the commission control.
            this.touchCommodityListControl.staffCommissionUCtrl.LoadAllempStaffInfo();

        }

        /// <summary>
        /// Signature for handlers that receive second-screen checkout info.
        /// </summary>
        public delegate void DoubleScreenCheckOutDelegate(DoubleScreen.CheckInfoModel checkInfoModel);
    }
}
