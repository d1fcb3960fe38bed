/*
 * Runs the front-desk sales screen: the operator builds a sale list in ProductListUCtrl,
 * optionally binds a member, and settles the bill through one of several payment dialogs. The
 * member is found by typed text, an IC card read, a fingerprint or a face scan, then locked on the
 * server and checked for status and password. ReadyCheckOut checks the chosen cashier way and the
 * member's balance rules, then builds a CheckOutObject whose prepareCheckOut callback fills
 * CheckoutManager before checkout and whose clearBillsUIInfo callback resets the screen and issues
 * a new bill number. The bound member lives in the static MemberManager.MemberManager.MemberData
 * and is mirrored into MemBerInfoUCtrl.MemberData and cmbClientType, where index 0 means no member
 * and 1 means member. Bills can also be hung and restored, started from reservations, or sent to
 * the union pay view, and closing logs out and drops the open bill's serial number.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Printing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using static QuaviNex.Core.DataServerHelper;
using VeltaVia.Modules;
using FenteTia.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.ReserveManagement;
using GarviTro.BLL.ReturnVisitServiceManager;
using GarviTro.Common;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.CommissionManger;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.DoubleScreenView;
using VeltaVia.Modules.LogManager;
using MemberManager = VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ResourceManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.ZenrarenPayManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.SystemManager;
using VeltaVia.Views.FrontDeskViews.AppointmentManage;
using VeltaVia.Views.FrontDeskViews.Checkout;
using VeltaVia.Views.FrontDeskViews.DocumentsQuery;
using VeltaVia.Views.FrontDeskViews.FrontUserControl;
using VeltaVia.Views.FrontDeskViews.MemberPage;
using VeltaVia.Views.FrontDeskViews.OrderBills;
using VeltaVia.Views.FrontDeskViews.ReturnVisitService;
using FenteTia.Controls.TextBoxs;
using QuaviNex.Device;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;
using StaffCommissionModel = VallaNia.Models.Model.StaffCommissionModel;

namespace VeltaVia.Views.FrontDeskViews.FrontDeskViews
{
    public partial class GeneralModelFrontMainWindow : WindowBase
    {
        /// <summary>
        /// Backing field for BillNo; every place that changes the bill sets
        /// OrderBillManager.CurrentBillsNo first and then copies it here, so the two must stay
        /// equal.
        /// </summary>
        private string billNo;
        /// <summary>
        /// Raises a "BillNo" change notification on set so bound controls show the current bill,
        /// and the closing handlers use its value to delete the unused serial number.
        /// </summary>
        public string BillNo
        {
            get { return billNo; }
            set { billNo = value; OnPropertyChanged("BillNo"); }
        }
        /// <summary>
        /// Hand-written ticket number; it is passed to HangBillOperation, copied into
        /// CheckoutManager.handworkNo in prepareCheckOut, reset to null after each bill and
        /// restored from a hung bill.
        /// </summary>
        private string handwordNo;
        public string HandwordNo
        {
            get { return handwordNo; }
            set { handwordNo = value; OnPropertyChanged("HandwordNo"); }
        }

        /// <summary>
        /// Flags are reset before InitializeComponent: isAutoReadICCard false lets BeginReadIC
        /// start polling, isfingerprintVerification false sends the next fingerprint result to
        /// member lookup, and isActivate false suppresses the reactivation message.
        /// </summary>
        public GeneralModelFrontMainWindow()
        {
            isAutoReadICCard = false;
            isfingerprintVerification = false;
            isActivate = false;
            InitializeComponent();
            // A timeout of -1 waits forever and false keeps the registration alive after each
            // signal, so every time FrontProgramStarted is set (for example by a second launch)
            // ShowToHead brings this program to the front.
            ThreadPool.RegisterWaitForSingleObject(SingleInstance.FrontProgramStarted, ShowToHead, null,
                   -1, false);

            string versionNumberStr = PublicVariables.CurrentVersionNumberStr;
            this.Title = PublicVariables.SoftClientName + " " + versionNumberStr;
            // Item data is loaded here so that loadAllProductInfoList in Window_Loaded works on
            // it.
            CommodityManger.LoadItemsInfo();
        }

        /// <summary>
        /// Wires the child controls to each other and to this window, issues the first bill number,
        /// starts IC card polling and the return-visit timer, and applies the front-office
        /// settings; the delegates must be set before the user can click any child control.
        /// </summary>
        private void Window_Loaded( object sender, RoutedEventArgs e ) {
            RefreshClickEvent = (s, a) => RefreshData();
            DoubleScreenManager.ShowDoubleScreenView();

            if ( PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.Cosmetology || PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.Med )
            {
                // Assigns the window's own Visibility value to the return-visit panel, only for
                // the two soft version types tested above.
                wpReturnVisit.Visibility = Visibility;
            }

            // Defaults to 0 when the setting is missing; a stored value that is not an integer
            // makes int.Parse throw.
            int selectType = 0;
            var settingValue = FrontOfficeParameterSetting.GetDeviceSettingForKey( FrontOfficeParameterSetting.i_select_Items_type_show );
            if ( settingValue != null )
            {
                selectType = int.Parse( settingValue );
            }
            string lexingModel = FrontOfficeParameterSetting.GetDeviceSettingForKey( FrontOfficeParameterSetting.v_select_Items_type_show );
            CommodityManger.loadAllProductInfoList( selectType , lexingModel );

            // Cross-wires the child controls: staff text flows from the commission control into
            // the product list, the selected row's staff flows back, a payment click calls
            // ReadyCheckOut with the cashier way number, and the product list pushes its payable
            // total into the payment control.
            StaffCommissionUCtrl.SetStaffInfoStrDelegate = new StaffCommissionUCtrl.setStaffInfoStr( ProductListUCtrl.SetStaffInfoStr );
            ProductListUCtrl.setStaffInfoDelegate = new ProductListUCtrl.SetStaffInfoDelegate( StaffCommissionUCtrl.setStaffInfoDelegateMethod );
            PayMentPayUCtrl.clickDelegate = new PayMentPayUCtrl.ClickDelegate( ReadyCheckOut );
            ProductListUCtrl.payableDelegate = new ProductListUCtrl.PayableDelegate( PayMentPayUCtrl.SetPayableMoney );

            // 点击银联
            PayMentPayUCtrl.clickUnionPayDalegate = new PayMentPayUCtrl.ClickUnionPayDalegate( OpenUnionView );

            // 预约
            ReserveMemBerUCtrl.reserveMemBerDalegate = new ReserveMemBerUCtrl.ReserveMemBerDalegate( ReadyReserve );
            // The toolbar checkout button and the union pay click both open OpenUnionView.
            FrontToolBarUCtrl.Btn_checkout_Click = OpenUnionView;
            FrontToolBarUCtrl.Btn_Reserve_Click = Btn_Reserve_Click;
            FrontToolBarUCtrl.delegateClearMainMemberInfo = clearUIMemberAndProductListInfo;
            FrontToolBarUCtrl.AutoReadICCradHandle = SetAutoReadICCrad;
            // The first bill number is created at load, so a bill exists even before any item is
            // added; if the window closes without checkout, the closing handlers delete this
            // serial number.
            OrderBillManager.CurrentBillsNo = OrderBillManager.createOrderNo();
            BillNo = OrderBillManager.CurrentBillsNo;
            SearchTextMemberKey.GetFocus();
            // Starts the one-second IC card polling only when both card settings are "1".
            SetAutoReadICCrad();
            StartReturnVisitTimer();
            // The days setting is converted and reduced by one before the query, e.g. a setting of
            // "3" queries with 2; Window_Loaded, ReFreshReturnVisitNumber and
            // wpReturnVisit_Copy_Click repeat this same computation and must stay in step.
            string dayString = MemberManagerParameterSetting.GetMemberManagerSettingForKey( MemberManagerParameterSetting.i_return_visit_days );
            int dayInt = dayString.ConvertStringToInt();
            int todayReturnVisitNumber = ReturnVisitServiceLog.Instance.GetReturnVisitServiceTodaysList( dayInt - 1 );
            // Counts above 99 are shown as "99+", e.g. 120 shows "99+" while 99 shows "99".
            if ( todayReturnVisitNumber > 99 )
            {
                serverNum.Text = "99+";
            }
            else
                serverNum.Text = todayReturnVisitNumber.ToString();
            // 获取设置参数-回访记录
            string isReturnVisitRecordSetting = FrontOfficeParameterSetting.GetDeviceSettingForKey( FrontOfficeParameterSetting.i_return_visit_record );
            // wpReturnVisit_Copy_Click opens its window with ShowDialog, so the rest of
            // Window_Loaded (window state, MainView, expiry reminder, face button) waits until the
            // operator closes it.
            if ( isReturnVisitRecordSetting == "1" )
            {
                //打开 回访记录窗口
                wpReturnVisit_Copy_Click( null , null );
            }
            //打开窗口查看
            string maxWindowView = FrontOfficeParameterSetting.GetLoaclMacParamSetting( FrontOfficeParameterSetting.i_front_view_max );
            // Only "0" switches to Normal; any other value, or none, keeps the window state set in
            // XAML.
            if ( maxWindowView == "0" )
            {
                this.WindowState = WindowState.Normal;
            }
            // Published so other modules can reach this window.
            PublicVariables.MainView = this;
            // The expiry reminder runs on a thread-pool task that is not awaited, so loading does
            // not wait for it and any exception it throws is not observed here.
            Task.Factory.StartNew( () => ExpiredReminderManager.ExpiredReminder() );
            // 设置参数-是否开启人脸识别功能
            string isNeedOpenFaceDevice = DeviceParamenterSetting.GetSystemParameterSettingForKey( DeviceParamenterSetting.i_enable_face_device );
            // The face-recognition member button stays hidden unless this device setting is "1".
            if ( isNeedOpenFaceDevice == "1" )
            {
                // 显示
                ZenrarenButtonExFaceMemberInfo.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 启动回访计时器
        /// </summary>
        private void StartReturnVisitTimer()
        {
            // A DispatcherTimer raises Tick on the UI thread, so ReFreshReturnVisitNumber can set
            // serverNum.Text directly; no reference to the timer is kept, so nothing in this class
            // stops it and it ticks every 5000 ms for the rest of the session.
            System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds( 5000 );
            timer.Tick += ReFreshReturnVisitNumber;
            timer.Start();
        }

        /// <summary>
        /// 定时刷新回访提示数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReFreshReturnVisitNumber( object sender , EventArgs e )
        {
            // The days setting is read again on each tick, so a change to it shows in the badge
            // within about five seconds.
            string dayString = MemberManagerParameterSetting.GetMemberManagerSettingForKey( MemberManagerParameterSetting.i_return_visit_days );
            int dayInt = dayString.ConvertStringToInt();
            int todayReturnVisitNumber = ReturnVisitServiceLog.Instance.GetReturnVisitServiceTodaysList( dayInt - 1 );
            if ( todayReturnVisitNumber > 99 )
            {
                serverNum.Text = "99+";
            }
            else
                serverNum.Text = todayReturnVisitNumber.ToString();
        }

        /// <summary>
        /// Runs on a thread-pool thread from the wait registration, so all window work is posted to
        /// the UI dispatcher at Background priority.
        /// </summary>
        private void ShowToHead( object state , bool timedOut )
        {
            Application.Current.Dispatcher.BeginInvoke( DispatcherPriority.Background , new Action( () =>
            {
                // The start window is the currently shown window when one is recorded, otherwise
                // this main window; its newest owned window is then raised so that an open dialog
                // is not hidden behind its owner.
                Window window = null;
                Window window1 = null;
                if ( PublicVariables.CurrentShowWindow != null )
                {
                    window = PublicVariables.CurrentShowWindow;
                }
                else
                {
                    window = this;
                }

                window1 = CycleFindFirstWindow( window );

                if ( window1 == null )
                {
                    window1 = window;
                }

                if ( window1 != null )
                {
                    // This tests and restores the main window's state, not window1's, so a
                    // minimized main window is brought back before its child is activated.
                    if ( WindowState == WindowState.Minimized )
                    {
                        WindowState = WindowState.Normal;
                    }
                    // Topmost is set and then cleared so the window jumps above other applications
                    // once without staying pinned above them.
                    window1.Topmost = true;
                    window1.ShowInTaskbar = true;
                    window1.Visibility = Visibility.Visible;
                    window1.Activate();

                    window1.Topmost = false;
                }
            } ) );
        }

        //获取最上层的Window
        private Window CycleFindFirstWindow( Window window )
        {
            // Follows the last entry of OwnedWindows at each level until a window owns none; e.g.
            // if the main window owns A and B and B owns C, the result is C.
            WindowCollection windows = window.OwnedWindows;

            if ( windows == null || windows.Count == 0 )
            {
                return window;
            }
            int num = windows.Count - 1;
            Window formFirst = windows[ num ];
            return CycleFindFirstWindow( formFirst ); // 递归
        }

        /// <summary>
        /// 会员查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchTextMemberKey_OnSearch( object sender , SearchEventArgs e )
        {
            // Sender and event args are not used, so the IC polling loop, fingerprint login and
            // hung-bill restore call this with nulls to run the full member flow; without the
            // permission the current member stays bound and unchanged.
            if ( !VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority( "Open_Membership_card_info" ) )
            {
                return;
            }
            //切换会员之前需要取消上一个会员的锁定
            MemberLockManager.Instance.UnLockMemeber();
            // Clearing the member first means every early return below leaves no member bound.
            MemberManager.MemberManager.MemberData = null;

            // An empty search box means read the IC card: the card id is checked through
            // SelectWebMemberInfo and then the local record is loaded by card number; if the card
            // cannot be read, no member is set.
            if ( string.IsNullOrEmpty( SearchTextMemberKey.Text.Trim() ) )
            {
                if ( ICCardFunction.ReadInfoFromICCard( true , true ) )
                {
                    if ( !MemberManager.MemberManager.SelectWebMemberInfo( MwrfCard.vipCardID , 1 , true ) )
                    {
                        return;
                    }
                    MemberManager.MemberManager.MemberData = MemberProfileManager.Instance.getZLModelByCardNoModel( MwrfCard.vipCardID );
                }
            }
            else
            {
                // Typed text goes to searchMemberModel, which may itself take the fingerprint
                // route; in that case it reports so through the ref flag and this method stops.
                bool isSearchFinger = false;
                MemberManager.MemberManager.MemberData = MemberManager.MemberManager.searchMemberModel( SearchTextMemberKey.Text.Trim() , this , ref isSearchFinger );
                if ( isSearchFinger )
                {
                    //正常逻辑下，指纹登录会直接返回会员信息
                    return;
                }
                else if ( MemberManager.MemberManager.MemberData != null && MemberManager.MemberManager.MemberData.i_card_type == 1 )
                {
                    //检查IC卡是否和FG卡相同
                    MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "br_member_check_IC_card_is_same_text" ) , Modules.ResourceManager.LanauageManager.GetStringByKey( "11" ) );
                    MemberManager.MemberManager.MemberData = null;
                }
            }

            // The member is locked on the server with the status passed below; when
            // GetMemberStatus returns false the member is in use elsewhere and is dropped without
            // further message here.
            if ( MemberManager.MemberManager.MemberData != null )
            {
                //在服务端锁定会员
                string memNo = MemberManager.MemberManager.MemberData.v_no;
                string memCardNo = MemberManager.MemberManager.MemberData.v_card_no;
                bool flag = MemberLockManager.Instance.GetMemberStatus( memNo , memCardNo , EMemberStatus.全局最新消费 );
                if ( false == flag )
                {
                    MemberManager.MemberManager.MemberData = null;
                    //锁定失败会员已被其他人使用
                    return;
                }
            }

            // The member is bound only if both the use-status check and the password check pass.
            bool isMarchCardStatus = false;
            if ( MemberManager.MemberManager.Instance.checkMemberUseStatus( MemberManager.MemberManager.MemberData ) )
            {
                //如果只是查询会员信息，可以不需要密码
                if ( MemberManager.MemberManager.Instance.judgeMemberPassword( this , MemberManager.MemberManager.MemberData ) )
                {
                    isMarchCardStatus = true;
                }
            }

            // On success the member is bound, client type becomes member, member discounts are
            // applied to the rows and staff commissions are recalculated from the new prices;
            // setting index 1 does not trigger the clearing in cmbClientType_SelectionChanged,
            // which acts only on index 0.
            if ( isMarchCardStatus )
            {
                MemBerInfoUCtrl.MemberData = MemberManager.MemberManager.MemberData;
                cmbClientType.SelectedIndex = 1;
                this.ProductListUCtrl.SetMemberDiscount();
                CommissionManger.Instance.ModeifyDdStaffCommission( this.ProductListUCtrl.SellProductInfoList );
                //会员储值内容显示
                MemberManager.MemberManager.showMemberMeteringSurplus( MemBerInfoUCtrl.MemberData );
            }
            else
            {
                // On failure client type returns to non-member (which, if it was 1, also clears
                // discounts through cmbClientType_SelectionChanged) and every row's points are
                // zeroed.
                cmbClientType.SelectedIndex = 0;
                MemberManager.MemberManager.MemberData = null;
                MemBerInfoUCtrl.MemberData = null;
                foreach ( SellProductInfoModel item in ProductListUCtrl.SellProductInfoList )
                {
                    item.Integral = 0;
                }
            }
        }

        /// <summary>
        /// Clears all rows, refreshes the staff commission list to match, logs the operator, and
        /// redraws the second screen.
        /// </summary>
        private void wpRefresh_Click( object sender , RoutedEventArgs e )
        {
            ProductListUCtrl.ClearRow();
            StaffCommissionUCtrl.RefreshData();
            string content = String.Format( "操作员:{0},操作员编号:{1},执行清除商品列表成功" , PublicVariables.CurrentUser.v_name , PublicVariables.CurrentUser.v_no );
            SystemLogger.InsertLoggerToSystem( Constants.Business , content );
            DoubleScreenManager.ShowDoubleScreenView();
        }

        private void wpDeleteProduct_Click( object sender , RoutedEventArgs e )
        {
            // When DeleteSelectRow returns false nothing is refreshed or logged.
            bool nextFlag = ProductListUCtrl.DeleteSelectRow();
            if ( !nextFlag ) { return; }
            StaffCommissionUCtrl.RefreshData();
            string content = String.Format( "操作员:{0},操作员编号:{1},执行删除选择商品列表商品成功" , PublicVariables.CurrentUser.v_name , PublicVariables.CurrentUser.v_no );

            SystemLogger.InsertLoggerToSystem( Constants.Business , content );
        }

        /// <summary>
        /// 查询商品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mbxSearchName_OnSearch( object sender , SearchEventArgs e ) {
            // 查询
            string searchKey = tbxSearchName.Text.Trim();
            // An empty keyword shows a prompt instead of listing every item.
            if (string.IsNullOrEmpty( searchKey )) {
                MessageBoxHelper.ShowBox( "请输入查询关键词。" , "提 示" );
                return;
            }
            var allList = CommodityManger.AllProductInfoList;
            // Name, number and barcode are matched case-sensitively against the keyword as typed,
            // while short codes are matched against the upper-cased keyword, so typing "abc" still
            // finds short code "ABC".
            List<AllProductInfoModel> goodsList = allList.Where( p => p.Name.Contains( searchKey ) || p.No.Contains( searchKey ) ||
                                                    p.ShortCode.Contains( searchKey.ToUpper() ) || p.BarCodes.Contains( searchKey ) ).ToList();

            // No match ends the search silently, leaving the keyword in the box.
            if (goodsList == null || goodsList.Count == 0) {
                return;
            }
            // 查出来数据量为1的情况再处理。
            if (goodsList.Count == 1) {
                ProductListUCtrl.addDataRow( goodsList[ 0 ] );
                tbxSearchName.Text = "";
            }
            else {
                // 如果查出来数据，那么就应该匹配到符合查询条件的项目，进行产品查询。
                dataGridGoodList.ItemsSource = goodsList;
                // Keyboard focus goes to the grid and the first row is selected so that Up, Down
                // and Enter are handled by dataGridGoodList_PreviewKeyDown at once.
                PopupMoreInfo.IsOpen = true;
                Keyboard.Focus( dataGridGoodList );
                // ContainerFromIndex returns null if the row has not been generated yet, in which
                // case focus stays on the grid itself.
                if (dataGridGoodList.ItemContainerGenerator.ContainerFromIndex( 0 ) is FrameworkElement row) {
                    Keyboard.Focus( row );
                }
                dataGridGoodList.SelectedIndex = 0;

            }
        }

        /// <summary>
        /// Also called with nulls from dataGridGoodList_PreviewKeyDown on Enter; nothing happens
        /// when no row is selected.
        /// </summary>
        private void dataGridGoodList_MouseDoubleClick( object sender , System.Windows.Input.MouseButtonEventArgs e )
        {
            AllProductInfoModel selectModel = dataGridGoodList.SelectedItem as AllProductInfoModel;
            if ( selectModel == null ) { return; }
            // The list's selection is set to its last row (null for an empty list) before
            // addDataRow adds the chosen item.
            ProductListUCtrl.SelectSellProductInfo = ProductListUCtrl.SellProductInfoList.LastOrDefault();
            ProductListUCtrl.addDataRow( selectModel );
            // After adding, the popup closes and focus returns to the search box for the next
            // item.
            PopupMoreInfo.IsOpen = false;
            tbxSearchName.Text = "";
            tbxSearchName.GetFocus();
        }

        /// <summary>
        /// Clears the shared bill number, sends an asynchronous logout for this station and deletes
        /// the open bill's serial number; any exception from these is swallowed so the fingerprint
        /// delegate is still freed and the process still exits.
        /// </summary>
        private void Window_Closed( object sender , EventArgs e ) {
            OrderBillManager.CurrentBillsNo = null;
            try {
                // 登出指令，强制清空上次登录站点记录
                IServer.BeginLogoutServer( PublicVariables.CurrentClientStation , null , null );
                if (!string.IsNullOrEmpty( BillNo )) {
                    // 清除流水
                    OrderBillManager.deleteSerialNumber( 0 , BillNo );
                }
            }
            catch {
            }

            FingerReaderManager.FreeFingerprintDelegate();
            System.Environment.Exit( 0 );
        }

        /// <summary>
        /// 关闭窗口前确认退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing( object sender , CancelEventArgs e )
        {
            // Declining the confirmation cancels the close; confirming runs the same logout and
            // serial cleanup as Window_Closed, then Environment.Exit(0) ends the process at once.
            if ( !MessageBoxHelper.ShowConfirm( LanauageManager.GetStringByKey( "front_exit_confirm_text" , "front_exit_confirm_section" ) , "提 示" ) )
            {
                e.Cancel = true;
                return;
            }
            try
            {
                OrderBillManager.CurrentBillsNo = null;
                // 登出指令，强制清空上次登录站点记录
                IServer.BeginLogoutServer( PublicVariables.CurrentClientStation , null , null );
                if ( !string.IsNullOrEmpty( BillNo ) )
                {
                    // 清除流水
                    OrderBillManager.deleteSerialNumber( 0 , BillNo );
                }
            }
            catch
            {
            }
            System.Environment.Exit( 0 );
        }

        /// <summary>
        /// Only a switch to index 0 acts: the member is unbound, member discounts are removed and
        /// commissions recalculated; the null check covers the event firing before MemBerInfoUCtrl
        /// exists.
        /// </summary>
        private void cmbClientType_SelectionChanged( object sender , SelectionChangedEventArgs e )
        {
            if ( cmbClientType.SelectedIndex == 0 && MemBerInfoUCtrl != null )
            {
                MemberManager.MemberManager.MemberData = null;
                MemBerInfoUCtrl.MemberData = null;
                //取消会员折扣
                ProductListUCtrl.clearDiscount();
                CommissionManger.Instance.ModeifyDdStaffCommission( ProductListUCtrl.SellProductInfoList );
            }
        }

        /// <summary>
        /// Enter adds the selected item, Up stops at the first row, Down moves one row on; every
        /// key is marked handled, including keys not listed, so none reaches the grid's own
        /// handling.
        /// </summary>
        private void dataGridGoodList_PreviewKeyDown( object sender , System.Windows.Input.KeyEventArgs e )
        {
            if ( e.Key == Key.Return )
            {
                dataGridGoodList_MouseDoubleClick( null , null );
            }
            else if ( e.Key == Key.Up )
            {
                if ( dataGridGoodList.SelectedIndex > 0 )
                {
                    dataGridGoodList.SelectedIndex--;
                }
            }
            else if ( e.Key == Key.Down )
            {
                dataGridGoodList.SelectedIndex++;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Empties both lists and adds a blank row back to each, zeroes the payable amount and
        /// clears ticket number, search text and remarks; MemberManager.MemberData itself is
        /// cleared only through cmbClientType_SelectionChanged, which runs only if the index
        /// actually changes to 0.
        /// </summary>
        public void clearUIMemberAndProductListInfo()
        {
            ProductListUCtrl.SellProductInfoList.Clear();
            ProductListUCtrl.addNewSpaceRow();

            StaffCommissionUCtrl.StaffCommissionModelList.Clear();
            StaffCommissionUCtrl.addNewSpaceRow();
            PayMentPayUCtrl.textMoney.Text = "0";

            HandwordNo = null;
            MemBerInfoUCtrl.MemberData = null;
            SearchTextMemberKey.Text = null;
            textHandworkNo.Text = null;
            MemBerInfoUCtrl.Remark = null;
            cmbClientType.SelectedIndex = 0;
            CheckoutManager.Instance().remark = "";
            CheckoutManager.orderRemark = "";
            DoubleScreenManager.ShowDoubleScreenView();
        }

        /// <summary>
        /// Issues a new bill number and mirrors it into BillNo; called after each settled or hung
        /// bill.
        /// </summary>
        public void clearUIBillInfo()
        {
            OrderBillManager.CurrentBillsNo = OrderBillManager.createOrderNo();
            BillNo = OrderBillManager.CurrentBillsNo;
        }

        /// <summary>
        /// 准备结账 
        /// </summary>
        private void ReadyCheckOut( string cashierWayNo )
        {
            // The remark is copied before any check, and onlyMemberIntegral is reset on every
            // attempt; only the non-member-payment branch below sets it back to true.
            CheckoutManager.orderRemark = MemBerInfoUCtrl.Remark;
            MemberManager.MemberManager.Instance.onlyMemberIntegral = false;
            // Rows without a chosen product or with an empty product number are left out, so the
            // blank entry row never reaches checkout; a hung-bill row whose product was not found
            // is dropped here too.
            List<SellProductInfoModel> commodityList = new List<SellProductInfoModel>( ProductListUCtrl.SellProductInfoList.Where( e => e.SelectAllProductInfo != null && !string.IsNullOrEmpty( e.SelectAllProductInfo.No ) ) );
            // An empty cashier way number ends checkout silently.
            if ( string.IsNullOrEmpty( cashierWayNo ) ) { return; }
            if ( commodityList == null || commodityList.Count == 0 )
            {
                MessageBoxHelper.ShowBox( "商品列表为空，无法结算" , "提 示" );
                return;
            }

            // An unknown cashier way ends silently; a disabled one (i_disable_flag 1) shows its
            // name with the forbidden message.
            base_cashier_way model = CashierWayManager.Instance.GetCashierWayModelByNo( cashierWayNo );
            if ( model == null ) { return; }
            if ( model.i_disable_flag == 1 )
            {
                MessageBoxHelper.ShowBox( model.v_payment_way + Modules.ResourceManager.LanauageManager.GetStringByKey( "cashier_way_is_forbidden_text" ) , Modules.ResourceManager.LanauageManager.GetStringByKey( "11" ) );
                return;
            }

            // Stays 0 unless the member-payment branch computes it in memberZSValueCostBypass; it
            // is handed to MemberPayWindow.
            Decimal memZsMoney = 0;

            if ( MemberManager.MemberManager.MemberData != null )
            {
                // A member whose type record cannot be loaded cannot check out; the method returns
                // without a message.
                mem_type memType = MemberProfileManager.Instance.getLxModel( MemberManager.MemberManager.MemberData.v_hy_lx_no );
                if ( memType == null ) { return; }

                // For card-type 1 members the card must be on the reader at checkout and match the
                // bound member, e.g. a member bound with card A and card B on the reader gets the
                // change-card message.
                if ( MemberManager.MemberManager.MemberData.i_card_type == 1 )
                {
                    //判断磁卡是否可用
                    bool b = ICCardFunction.ReadInfoFromICCard( true , true );
                    if ( !b ) { return; }
                    if ( !MemberManager.MemberManager.SelectWebMemberInfo( MwrfCard.vipCardID , 1 , true ) )
                    {
                        return;
                    }
                    mem_data model1 = MemberProfileManager.Instance.getZLModelByCardNoModel( MwrfCard.vipCardID );
                    if ( model1.v_card_no != MemberManager.MemberManager.MemberData.v_card_no )
                    {
                        MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "please_change_emp_card_text" ) , Modules.ResourceManager.LanauageManager.GetStringByKey( "11" ) );
                        return;
                    }
                }

                // Paying by a non-member way while a member is bound depends on the allow-else-pay
                // setting: unless it is "1", checkout always stops, either with the
                // insufficient-balance prompt or with the prompt to use the member card first.
                if ( model.i_payment_type != ( int ) EnumCashierWayType.MemberPayment )
                {
                    string checkoutMemberType = FrontOfficeParameterSetting.GetDeviceSettingForKey( FrontOfficeParameterSetting.i_member_card_balance_allow_else_pay );
                    if ( checkoutMemberType != "1" )
                    {
                        // A null f_total_money makes this comparison false, so such a member gets
                        // the second prompt.
                        if ( MemberManager.MemberManager.MemberData.f_total_money < ProductListUCtrl.AfterDiscountTotal )
                        {
                            MessageBoxHelper.ShowBox( "会员卡余额不足，请用其他支付方式结算。" , "提 示" );
                            return;
                        }

                        MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "mem_checkout_allow_member_card_consume_other_first_text" ) , Modules.ResourceManager.LanauageManager.GetStringByKey( "11" ) );
                        return;
                    }
                    else
                    {
                        //禁止储值二消耗
                        if ( MemberManager.MemberManager.Instance.swipingCardLimitType( memType ) == 4 )
                        {
                            MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "mem_limit_metering_member_card_payment_text" ) , Modules.ResourceManager.LanauageManager.GetStringByKey( "11" ) );
                            return;
                        }
                        //仅仅消耗积分
                        MemberManager.MemberManager.Instance.onlyMemberIntegral = true;
                    }
                }
                else
                {
                    //判断会员是否能使用储值
                    bool flag = false;
                    // Member payment is refused if any row's goods type has i_support_mem_card 0;
                    // rows whose type is not found are ignored.
                    List<base_goods_type> goodsTypeLists = GoodsManagement.Instance.GetGoodsTypeModelListNoAllType();
                    foreach ( var item in ProductListUCtrl.SellProductInfoList )
                    {
                        base_goods_type goodsTypeModel = goodsTypeLists.Where( e => e.pk == item.ItemType ).FirstOrDefault();
                        if ( goodsTypeModel != null && goodsTypeModel.i_support_mem_card == 0 )
                        {
                            flag = true;
                            break;
                        }
                    }

                    if ( flag == true )
                    {
                        MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "mem_class_not_supported_by_checkout_by_metering_text" ) , Modules.ResourceManager.LanauageManager.GetStringByKey( "11" ) );
                        return;
                    }

                    //判断储值余额是否充足
                    decimal sjsMoney = MemberManager.MemberManager.MemberData.f_total_money.Value;
                    decimal memSHMoney = 0;
                    bool tipFlag = false;
                    bool isUsable = false;
                    while ( true )
                    {
                        isUsable = MemberManager.MemberManager.Instance.memberCheckoutUsable( memType , ProductListUCtrl.AfterDiscountTotal , false , ProductListUCtrl.AfterDiscountTotal , ref memSHMoney , ref tipFlag );
                        if ( isUsable )
                        {
                            break;
                        }
                        if ( memType.i_balance_no_discount != 1 || !tipFlag )
                        {
                            return;
                        }
                        mem_data memData = MemberProfileManager.Instance.getZLModel( MemberManager.MemberManager.MemberData.pk );
                        if ( memData == null || memData.f_total_money == sjsMoney )
                        {
                            break;
                        }
                        sjsMoney = memData.f_total_money.Value;
                    }

                    // When the balance is still not usable, the member is unbound, client type set
                    // to non-member and all row points zeroed before returning.
                    if ( !isUsable )
                    {
                        //会员储值余额不足
                        MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "mem_balance_insufficient_other_payments_discounts_text" ) , Modules.ResourceManager.LanauageManager.GetStringByKey( "11" ) );
                        cmbClientType.SelectedIndex = 0;
                        MemberManager.MemberManager.MemberData = null;
                        MemBerInfoUCtrl.MemberData = null;
                        foreach ( SellProductInfoModel item in ProductListUCtrl.SellProductInfoList )
                        {
                            item.Integral = 0;
                        }
                        return;
                    }
                    // memSHMoney from the balance check is passed on, and the stored-value amount
                    // this sale needs comes back in memZsMoney.
                    bool isNeedMemberZSMoney = memberZSValueCostBypass( MemberManager.MemberManager.MemberData , memSHMoney , ref memZsMoney );
                    if ( !isNeedMemberZSMoney )
                    {
                        //会员储值余额不足
                        MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "mem_balance_insufficient_other_payments_discounts_text" ) , Modules.ResourceManager.LanauageManager.GetStringByKey( "11" ) );
                        return;
                    }
                }
            }

            //定义收银对象并给收银对象赋值
            currentCheckOutObject = new CheckoutManager.CheckOutObject();
            currentCheckOutObject.ClearMethod = new System.Action( clearBillsUIInfo );
            currentCheckOutObject.CommodityList = commodityList;
            currentCheckOutObject.PaymentModel = model;
            currentCheckOutObject.prepareCheckoutDataMethod = prepareCheckOut;

            if ( MemberManager.MemberManager.MemberData == null )
            {
                // For non-members with this setting "1", a changed price becomes the base price,
                // e.g. MrPrice 100 and Price 80 both end up 80.
                string isChangePrice = FrontOfficeParameterSetting.GetDeviceSettingForKey( FrontOfficeParameterSetting.i_change_price_not_youhui );
                if ( isChangePrice == "1" )
                {
                    foreach ( SellProductInfoModel item in ProductListUCtrl.SellProductInfoList )
                    {
                        if ( item.MrPrice != item.Price )
                        {
                            item.MrPrice = item.Price;
                        }
                    }
                }
            }
            // Each known payment type opens its own modal dialog; an unknown type does nothing
            // after the object has been built.
            switch ( model.i_payment_type )
            {
                case ( int ) EnumCashierWayType.CashPayment:
                    var cashPaymentWindow = new CashPaymentWindow();
                    cashPaymentWindow.ShouldIncomeMoney = ProductListUCtrl.AfterDiscountTotal;
                    cashPaymentWindow.checkOutObject = currentCheckOutObject;
                    cashPaymentWindow.ShowDialog();
                    break;
                case ( int ) EnumCashierWayType.MemberPayment:
                    // Member payment without a bound member stops with a message.
                    if ( MemberManager.MemberManager.MemberData == null )
                    {
                        MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "mem_pay_card_no_check_member_text" ) , Modules.ResourceManager.LanauageManager.GetStringByKey( "11" ) );
                        return;
                    }

                    // Password type 1 goes straight to the payment window; type 2 collects the
                    // member's up to three stored fingerprints.
                    if ( MemberManager.MemberManager.MemberData.i_pwd_type == 1 )
                    {
                        //不需要密码，直接进结账
                    }
                    else if ( MemberManager.MemberManager.MemberData.i_pwd_type == 2 )
                    {
                        List<string> fingerprintBase64s = new List<string>();
                        if ( !String.IsNullOrEmpty( MemberManager.MemberManager.MemberData.v_zhiwen1 ) )
                            fingerprintBase64s.Add( MemberManager.MemberManager.MemberData.v_zhiwen1 );
                        if ( !String.IsNullOrEmpty( MemberManager.MemberManager.MemberData.v_zhiwen2 ) )
                            fingerprintBase64s.Add( MemberManager.MemberManager.MemberData.v_zhiwen2 );
                        if ( !String.IsNullOrEmpty( MemberManager.MemberManager.MemberData.v_zhiwen3 ) )
                            fingerprintBase64s.Add( MemberManager.MemberManager.MemberData.v_zhiwen3 );
                        // With at least one stored fingerprint, verification starts and the switch
                        // breaks without opening MemberPayWindow; FingerVerifyMove opens it later
                        // once the fingerprint matches. Type 2 without fingerprints, and any other
                        // type, fall through to the window below.
                        if ( fingerprintBase64s != null && fingerprintBase64s.Count > 0 )
                        {
                            FingerReaderManager.FingerprintVerification( fingerprintBase64s , FingerprintVerificationComplete , FingerprintDeviceOpen );
                            MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "身份验证中..." ) );
                            isfingerprintVerification = true;
                            break;
                        }
                    }
                    var memberPayWindow = new MemberPayWindow();
                    memberPayWindow.ShouldIncomeMoney = ProductListUCtrl.AfterDiscountTotal;
                    memberPayWindow.checkOutObject = currentCheckOutObject;
                    memberPayWindow.memZsMoney = memZsMoney;
                    memberPayWindow.MemberData = MemberManager.MemberManager.MemberData;
                    memberPayWindow.ShowDialog();
                    break;
                case ( int ) EnumCashierWayType.WeXinPay:
                    // WeChat and Alipay share one dialog class and differ only in StrPayment and
                    // Title.
                    var WeXinPayWindow = new WechatOrAilPayWindow();
                    WeXinPayWindow.ShouldIncomeMoney = ProductListUCtrl.AfterDiscountTotal;
                    WeXinPayWindow.StrPayment = "微信";
                    WeXinPayWindow.Title = "微信";
                    WeXinPayWindow.checkOutObject = currentCheckOutObject;
                    WeXinPayWindow.ShowDialog();
                    break;
                case ( int ) EnumCashierWayType.AliPay:
                    var aliPayWindow = new WechatOrAilPayWindow();
                    aliPayWindow.ShouldIncomeMoney = ProductListUCtrl.AfterDiscountTotal;
                    aliPayWindow.StrPayment = "支付宝";
                    aliPayWindow.Title = "支付宝";
                    aliPayWindow.checkOutObject = currentCheckOutObject;
                    aliPayWindow.ShowDialog();
                    break;
                case ( int ) EnumCashierWayType.ZenrarenPay:
                    // This payment type is handed to QianDanPay with the same checkout object.
                    QianDanPay( currentCheckOutObject );
                    break;
            }
        }

        /// <summary>
        /// 判断会员是否能使用储值
        /// </summary>
        /// <param name="memData"></param>
        /// <param name="needZSMoney"></param>
        /// <param name="memberZSValueCost"></param>
        /// <returns></returns>
        private bool memberZSValueCostBypass( mem_data memData , decimal needZSMoney , ref Decimal memberZSValueCost )
        {
            // Starts from the ref value the caller passes in (0 from ReadyCheckOut) and adds Price
            // times Quantity for rows with Status 0 whose goods type supports the member card and
            // that are not IsMemZsMoney.
            bool flag = false;

            List<base_goods_type> goodsTypeLists = GoodsManagement.Instance.GetGoodsTypeModelListNoAllType();
            foreach ( var item in ProductListUCtrl.SellProductInfoList )
            {
                if ( item.Status != 0 )
                    continue;
                base_goods_type goodsTypeModel = goodsTypeLists.Where( e => e.pk == item.ItemType ).FirstOrDefault();
                if ( goodsTypeModel != null && goodsTypeModel.i_support_mem_card == 1 && !item.IsMemZsMoney )
                {
                    memberZSValueCost = memberZSValueCost + ( item.Price * item.Quantity );
                }
            }
            // The ref value now holds the part of the total not covered by those rows, e.g. total
            // 200 minus 150 gives 50; this is returned to the caller as the stored-value figure.
            memberZSValueCost = ProductListUCtrl.AfterDiscountTotal - memberZSValueCost;

            //判断金额是限制使用储值
            Decimal dmemType_zsBalance = 0;
            Decimal dmemType_scBalance = 0;
            // Only when the gift balance exceeds that remainder is a split computed: the gift part
            // is the remainder and the stored part is the rest of the total, capped at f_sc_money
            // unless i_qiankuan is nonzero; e.g. gift 80 > 50, stored part 150, f_sc_money 120
            // with i_qiankuan 0 gives 120, so the need is 170.
            if ( memData.f_zs_money > memberZSValueCost )
            {
                dmemType_zsBalance = memberZSValueCost;
                dmemType_scBalance = ProductListUCtrl.AfterDiscountTotal - dmemType_zsBalance;
                if ( memData.f_sc_money < dmemType_scBalance )
                {
                    if ( memData.i_qiankuan == 0 )
                    {
                        dmemType_scBalance = memData.f_sc_money.Value;
                    }
                }
                needZSMoney = dmemType_scBalance + dmemType_zsBalance;
            }
            // Returns true only when the total does not exceed the amount computed above; in the
            // example 200 > 170 gives false, while with i_qiankuan nonzero the need is 200 and the
            // result is true; without a split the caller's memSHMoney is compared as given.
            if ( ProductListUCtrl.AfterDiscountTotal > needZSMoney )
            {
                flag = false;
            }
            else
                flag = true;

            return flag;
        }

        /// <summary>
        /// 准备结账数据
        /// </summary>
        /// <param name="clearMethod"></param>
        /// <param name="commodityList"></param>
        /// <param name="model"></param>
        /// <param name="shishouMoney"></param>
        /// <param name="changeMoney"></param>
        /// <param name="scMoeny"></param>
        /// <param name="zsMoney"></param>
        /// <param name="remake"></param>
        /// <param name="MemZsMoney"></param>
        /// <returns></returns>
        public bool prepareCheckOut( System.Action clearMethod , List<SellProductInfoModel> commodityList , base_cashier_way model , decimal shishouMoney , decimal changeMoney = 0 , decimal scMoeny = 0 , decimal zsMoney = 0 , string remake = "" , decimal MemZsMoney = 0 )
        {
            // Assigned as the checkout object's prepareCheckoutDataMethod; the payment list is
            // cleared and this one way added, so each checkout through this path records exactly
            // one payment way.
            CheckoutManager.CheckOutPaymentWayModel paymentWay = new CheckoutManager.CheckOutPaymentWayModel();
            paymentWay.PaymentWayName = model.v_payment_way;
            paymentWay.Money = shishouMoney;
            paymentWay.PaymentWayNo = model.v_no;
            paymentWay.ChangeMoney = changeMoney;
            paymentWay.baseCashierWay = model;
            paymentWay.MemZsMoney = MemZsMoney;
            paymentWay.ZsMoney = zsMoney;
            paymentWay.ScMoney = scMoeny;
            CheckoutManager.checkOutPaymentWayList.Clear();
            CheckoutManager.checkOutPaymentWayList.Add( paymentWay );
            // Totals come from the product list at the moment of the call, so rows must not change
            // between the dialog opening and this callback.
            CheckoutManager.Instance().needPay = ProductListUCtrl.ConsumptionTotal;
            CheckoutManager.Instance().dishesCount = ProductListUCtrl.NumberTotal;
            CheckoutManager.Instance().youhuiMoney = 0;
            // Discount excludes donations and the rounding already set in CheckoutManager, e.g.
            // discounts 30, donations 10 and rounding 2 give 18.
            CheckoutManager.Instance().zhekouMoney = ProductListUCtrl.DiscountsTotal - ProductListUCtrl.DonateTotal - CheckoutManager.Instance().molingMoney;
            CheckoutManager.Instance().zengsongMoney = ProductListUCtrl.DonateTotal;
            CheckoutManager.Instance().xiaoFeiMoney = ProductListUCtrl.ConsumptionTotal;
            CheckoutManager.Instance().memberConsumeMoney = ProductListUCtrl.ConsumptionTotal;
            CheckoutManager.Instance().handworkNo = HandwordNo;
            CheckoutManager.Instance().remark = MemBerInfoUCtrl.Remark;
            CheckoutManager.orderRemark = MemBerInfoUCtrl.Remark;
            CheckoutManager.Instance().IsPrintBill = true;
            // CheckoutManager works on a deep copy of the rows, so later edits to the screen list
            // do not reach the bill being settled.
            CommodityManger.CurrentCommodityList = GarviTro.Common.CloneExtends.DeepCloneList( commodityList ).ToList();

            // Each row's staff list is copied again into the matching copy by Guid; rows with no
            // staff list are skipped, and with duplicate Guids only the first copy gets it.
            foreach ( var item in commodityList )
            {
                if ( item.CommissionStaffList == null )
                    continue;
                var sellpro = CommodityManger.CurrentCommodityList.Where( e => e.Guid == item.Guid ).FirstOrDefault();
                if ( sellpro != null )
                {
                    sellpro.CommissionStaffList = GarviTro.Common.CloneExtends.DeepCloneList( item.CommissionStaffList ).ToList();
                }
            }
            // The result of BeginCheckOut is returned to the payment window, and clearMethod is
            // passed on for the reset after payment.
            return CheckoutManager.Instance().BeginCheckOut( clearMethod , SpecialPayment.SpecialPaymentNormalBills );
        }

        /// <summary>
        /// 清除界面信息
        /// </summary>
        public void clearBillsUIInfo()
        {
            // Posted at Background priority, so it runs on the UI thread even when called from a
            // payment callback and only after the current work finishes; it clears member and rows
            // and then issues a new bill number.
            this.Dispatcher.BeginInvoke( DispatcherPriority.Background , new System.Action( () =>
            {
                clearUIMemberAndProductListInfo();
                clearUIBillInfo();
                // isActivate is set by OpenUnionView, so the reactivation message and remark reset
                // follow only bills settled from the union pay view; the flag is then cleared.
                if ( isActivate )
                {
                    MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "entryOrdersBills_reactivated_successfully_text" ) , Modules.ResourceManager.LanauageManager.GetStringByKey( "11" ) );
                    isActivate = false;
                    MemBerInfoUCtrl.Remark = "";
                }
            } ) );
        }

        /// <summary>
        /// When the pay window cannot be created the sale simply stays open; otherwise it is given
        /// the discounted total, the checkout object and the current bill number, and shown modally
        /// over this window.
        /// </summary>
        private void QianDanPay( CheckoutManager.CheckOutObject checkOutObject )
        {
            TZXPayWindow zenrarenPayWindow = Modules.TzxPayManager.TzxPayManager.Instance.initTzxPayWindow();
            if ( zenrarenPayWindow == null ) { return; }
            zenrarenPayWindow.m_payMoney = ProductListUCtrl.AfterDiscountTotal;
            zenrarenPayWindow.checkOutObject = checkOutObject;
            zenrarenPayWindow.m_InCheckout = true;
            zenrarenPayWindow.currentBillsNo = OrderBillManager.CurrentBillsNo;
            zenrarenPayWindow.Owner = this;
            zenrarenPayWindow.ShowDialog();
        }

        /// <summary>
        /// 打开银联界面
        /// </summary>
        private void OpenUnionView()
        {
            // Only rows with a chosen product are sent; an empty list shows a message instead of
            // opening the view.
            List<SellProductInfoModel> tempList = new List<SellProductInfoModel>( ProductListUCtrl.SellProductInfoList.Where( e => e.SelectAllProductInfo != null && !string.IsNullOrEmpty( e.SelectAllProductInfo.No ) ) );
            if ( tempList == null || tempList.Count == 0 )
            {
                MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "productlist_is_null" ) , Modules.ResourceManager.LanauageManager.GetStringByKey( "11" ) );
                return;
            }
            // Rows with Status 2 get the "[扣减]" name prefix once, and the Contains check stops it
            // being added again on a second opening; these are the screen rows themselves, so the
            // prefix stays on screen.
            for ( int i = 0 ; i < tempList.Count ; i++ )
            {
                if ( tempList[ i ].Status == 2 && !tempList[ i ].Name.Contains( "[扣减]" ) )
                {
                    tempList[ i ].Name = "[扣减]" + tempList[ i ].Name;
                }
            }
            // The view gets a deep copy of the rows, and each staff list is copied again by Guid
            // as in prepareCheckOut, so edits in the view do not touch this window's rows.
            List<SellProductInfoModel> newTempList = new List<SellProductInfoModel>( tempList.DeepCloneList().ToList() );

            foreach ( var item in tempList )
            {
                if ( item.CommissionStaffList == null )
                    continue;
                var sellpro = newTempList.Where( e => e.Guid == item.Guid ).FirstOrDefault();
                if ( sellpro != null )
                {
                    sellpro.CommissionStaffList = GarviTro.Common.CloneExtends.DeepCloneList( item.CommissionStaffList ).ToList();
                }
            }
            // Marks that clearBillsUIInfo, passed to the view below, should show the reactivation
            // message after a payment from here.
            isActivate = true;
            string content = String.Format( "操作员:{0},操作员编号:{1},订单号:{2} 发起银联二维码支付" , PublicVariables.CurrentUser.v_name , PublicVariables.CurrentUser.v_no , BillNo );
            SystemLogger.InsertLoggerToSystem( Constants.Checkout , content );
            CheckoutManager.Instance().remark = MemBerInfoUCtrl.Remark;
            CheckoutManager.orderRemark = MemBerInfoUCtrl.Remark;
            UnionPayView unionPayView = new UnionPayView();
            unionPayView.Owner = PublicVariables.CurrentWindow;
            unionPayView.Checkout_ProductListUCtrl.SellProductInfoList = new ObservableCollection<SellProductInfoModel>( newTempList );
            unionPayView.Checkout_ProductListUCtrl.HandwordNo = HandwordNo;
            unionPayView.Checkout_ProductListUCtrl.BillNo = BillNo;
            unionPayView.clearMethod = this.clearBillsUIInfo;
            // After the modal view closes, the remark and member are read back from the shared
            // state because the view may have changed them, and client type follows whether a
            // member is still bound.
            unionPayView.ShowDialog();
            //重新绑定会员
            MemBerInfoUCtrl.Remark = CheckoutManager.orderRemark;
            MemBerInfoUCtrl.MemberData = MemberManager.MemberManager.MemberData;
            if ( MemBerInfoUCtrl.MemberData == null )
            {
                cmbClientType.SelectedIndex = 0;
            }
            else
            {
                cmbClientType.SelectedIndex = 1;
            }
            this.Activate();
        }

        /// <summary>
        /// 新增预约
        /// </summary>
        private void Btn_Reserve_Click()
        {
            // Opens the appointment editor modally and reloads the reservation list once it
            // closes.
            AppointmentManageWindow view = new AppointmentManageWindow();
            view.Owner = PublicVariables.CurrentWindow;
            view.ShowDialog();

            ReserveMemBerUCtrl.LoadTextList();
        }

        /// <summary>
        /// Lets the operator pick a reservation; coverageBillsUIInfo receives the chosen one and
        /// the list is reloaded after the dialog closes.
        /// </summary>
        private void ReadyReserve()
        {
            AppointmentAllWindow view = new AppointmentAllWindow();
            view.Owner = PublicVariables.CurrentWindow;
            view.appointmentDalegate = coverageBillsUIInfo;
            view.ShowDialog();

            ReserveMemBerUCtrl.LoadTextList();
        }

        /// <summary>
        /// Posted at Background priority: the old rows are cleared and the reservation's own
        /// collection becomes the product list, with a blank entry row and fresh totals.
        /// </summary>
        public void coverageBillsUIInfo( base_reservation_info model , ObservableCollection<SellProductInfoModel> SellProductlist )
        {
            Action action = () =>
            {
                // 首先刷新预约界面。
                ReserveMemBerUCtrl.LoadTextList();
                ProductListUCtrl.SellProductInfoList.Clear();
                ProductListUCtrl.SellProductInfoList = SellProductlist;
                ProductListUCtrl.addNewSpaceRow();
                ProductListUCtrl.calTotalData();
                // Reservation type 1 binds its member by i_member_pk and switches client type to
                // member; if the record is not found client type stays member while no member is
                // bound; any other type clears the member.
                if ( model.i_type == 1 )
                {
                    cmbClientType.SelectedIndex = 1;
                    mem_data memData = MemberProfileManager.Instance.getZLModel( model.i_member_pk.Value );
                    if ( memData != null )
                    {
                        MemBerInfoUCtrl.MemberData = memData;
                        MemberManager.MemberManager.MemberData = memData;
                        // 写入数据之后清空查询框
                        SearchTextMemberKey.Text = null;
                    }
                }
                else
                {
                    cmbClientType.SelectedIndex = 0;
                    MemBerInfoUCtrl.MemberData = null;
                    MemberManager.MemberManager.MemberData = null;
                }
            };
            this.Dispatcher.BeginInvoke( DispatcherPriority.Background , action );
        }

        /// <summary>
        /// Only rows with a chosen product are hung; an empty list shows a message.
        /// </summary>
        private void wpHangBill_Click( object sender , RoutedEventArgs e )
        {
            List<SellProductInfoModel> productList = new List<SellProductInfoModel>( ProductListUCtrl.SellProductInfoList.Where( p => p.SelectAllProductInfo != null && !string.IsNullOrEmpty( p.SelectAllProductInfo.No ) ) );
            if ( productList == null || productList.Count == 0 )
            {
                MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "productlist_is_null" ) , Modules.ResourceManager.LanauageManager.GetStringByKey( "11" ) );
                return;
            }

            // The rows are put in the shared current list before HangBillOperation runs, and the
            // list is set back to null only when hanging succeeds.
            CommodityManger.CurrentCommodityList = productList;

            string remark = MemBerInfoUCtrl.Remark;
            if ( CheckoutManager.HangBillOperation( HandwordNo , ProductListUCtrl.ConsumptionTotal , remark ) )
            {
                MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "entryorersbills_hangup_success_text" ) , Modules.ResourceManager.LanauageManager.GetStringByKey( "11" ) );
                string content = String.Format( "操作员:{0},操作员编号:{1},成功挂单，订单号码:{2},金额:{3}" , PublicVariables.CurrentUser.v_name , PublicVariables.CurrentUser.v_no , BillNo , ProductListUCtrl.ConsumptionTotal );
                SystemLogger.InsertLoggerToSystem( Constants.Business , content );
                CommodityManger.CurrentCommodityList = null;

                // isActivate is cleared so clearBillsUIInfo does not show the reactivation message
                // for a hung bill.
                isActivate = false;
                clearBillsUIInfo();
            }
        }

        //获取挂单信息
        private void wpGetHangBill_Click( object sender , RoutedEventArgs e )
        {
            // GetHangBillMethod is handed to the list window, which uses it to load the chosen
            // bill into this screen.
            EntryOrdersBillsListWindow ordersBillsListWindow = new EntryOrdersBillsListWindow();
            ordersBillsListWindow.Owner = this;
            ordersBillsListWindow.GetHangBillMethod = this.GetHangBillMethod;
            ordersBillsListWindow.ShowDialog();
        }

        /// <summary>
        /// The hung bill's number replaces the current one in both places, together with its remark
        /// and ticket number.
        /// </summary>
        public void GetHangBillMethod( bill_order_data billOrderData , List<bill_order_item> billOrderItemList )
        {
            OrderBillManager.CurrentBillsNo = billOrderData.v_no;
            BillNo = OrderBillManager.CurrentBillsNo;
            MemBerInfoUCtrl.Remark = billOrderData.v_mark;
            HandwordNo = billOrderData.v_handwork_no;
            List<base_reservation_com> resCom = ReserveManager.Instance.GetNoReservationComModelList( BillNo );
            // The staff choices start with a placeholder whose v_no is "-1", followed by the
            // employees from GetJSEmployeeInfoModelLists(0).
            List<emp_staff_info> allStaffInfoList = new List<emp_staff_info>();
            emp_staff_info tempStaffModel1 = new emp_staff_info();
            tempStaffModel1.v_no = "-1";
            allStaffInfoList.Add( tempStaffModel1 );
            allStaffInfoList.AddRange( EmployeeManager.Instance.GetJSEmployeeInfoModelLists( 0 ) );

            ProductListUCtrl.SellProductInfoList.Clear();
            foreach ( var item in billOrderItemList )
            {
                // 解决出现自定义项目带来的问题。
                if (item.v_goods_name.Contains("[自定义]") && item.i_goods_type.GetValueOrDefault() == 2) {
                    continue;
                }
                SellProductInfoModel tempModel = new SellProductInfoModel();
                {
                    tempModel.Pk = item.i_goods_pk.Value;
                    tempModel.Name = item.v_goods_name;
                    tempModel.Price = item.f_modify_price.Value;
                    tempModel.MrPrice = item.f_price.Value;
                    tempModel.Type = item.i_goods_type.Value;
                    tempModel.Integral = item.f_integral.Value;
                    tempModel.Quantity = item.f_amount.Value;
                    tempModel.Guid = item.v_guid;
                    tempModel.Discount = ( decimal ) item.i_discount.Value;
                    tempModel.StrCommissionStaff = item.v_commission_staff_name;
                    tempModel.AfterDiscountPrice = item.f_total_money.Value;
                }
                tempModel.AllProductInfos = new ObservableCollection<AllProductInfoModel>( CommodityManger.AllProductInfoList );
                // The product is matched by number and type; if none matches, SelectAllProductInfo
                // is null and ReadyCheckOut later drops that row.
                tempModel.SelectAllProductInfo = tempModel.AllProductInfos.Where( e => e.No == item.v_goods_no && e.Type == tempModel.Type ).FirstOrDefault();
                // Type 0, 1 and 2 get their labels; any other type leaves StrType unset.
                if ( tempModel.Type == 0 )
                {
                    tempModel.StrType = "[项目]";
                }
                else if ( tempModel.Type == 1 )
                {
                    tempModel.StrType = "[产品]";
                }
                else if ( tempModel.Type == 2 )
                {
                    tempModel.StrType = "[服务]";
                }
                // Staff commissions for a row come from the reservation-commission records with
                // the same Guid; i_type 1 marks the staff member as assigned by the guest.
                List<base_reservation_com> tempResCom = resCom.Where( e => e.v_guid == item.v_guid ).ToList();
                List<StaffCommissionModel> staffCommissionModelList = new List<StaffCommissionModel>();
                StaffCommissionModel staffCommissionModel = null;
                foreach ( var item1 in tempResCom )
                {
                    staffCommissionModel = new StaffCommissionModel();
                    staffCommissionModel.AllEmpStaffInfo = new ObservableCollection<emp_staff_info>( allStaffInfoList );
                    staffCommissionModel.CommissionType = item1.i_commission_type.Value;
                    staffCommissionModel.FixedMoney = item1.f_fixed_money.Value;
                    if ( item1.i_type == 1 ) { staffCommissionModel.IsAssignGuest = true; }
                    else { staffCommissionModel.IsAssignGuest = false; }
                    staffCommissionModel.Position = item1.v_position;
                    staffCommissionModel.Ratio = item1.f_ratio.Value;
                    staffCommissionModel.SelectStaffInfo = staffCommissionModel.AllEmpStaffInfo.Where( e => e.pk == item1.i_staff_pk ).FirstOrDefault();
                    staffCommissionModelList.Add( staffCommissionModel );
                }
                tempModel.CommissionStaffList = staffCommissionModelList;
                ProductListUCtrl.SellProductInfoList.Add( tempModel );
            }
            ProductListUCtrl.calTotalData();
            ProductListUCtrl.addNewSpaceRow();
            // A stored member number is put in the search box and the full member search runs,
            // including permission, server lock and password checks.
            if ( !string.IsNullOrEmpty( billOrderData.v_entryorders_mem_no ) )
            {
                SearchTextMemberKey.Text = billOrderData.v_entryorders_mem_no;
                SearchTextMemberKey_OnSearch( null , null );
            }
            // The commission records for this bill are deleted after they have been read, so they
            // are loaded only once.
            ReserveManager.Instance.DeleteNoReservationCom( BillNo );
        }

        /// <summary>
        /// 会员信息界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonExMemberInfo_Click( object sender , RoutedEventArgs e )
        {
            // Without the membership-info permission the window does not open.
            if ( !VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority( "Open_Membership_card_info" ) )
            {
                return;
            }
            MemberInfoWindow memberInfoWindow = new MemberInfoWindow();
            memberInfoWindow.Owner = PublicVariables.CurrentWindow;
            memberInfoWindow.ShowDialog();
        }

        private void wpDonate_Click( object sender , RoutedEventArgs e )
        {
            // The log entry records ProductListUCtrl.DonateTotal after donating, alongside the
            // operator's name and number.
            ProductListUCtrl.DonateSelectRow();
            StaffCommissionUCtrl.RefreshData();
            string content = String.Format( "操作员:{0},操作员编号:{1},执行{2}商品赠送操作" , PublicVariables.CurrentUser.v_name , PublicVariables.CurrentUser.v_no , ProductListUCtrl.DonateTotal );

            SystemLogger.InsertLoggerToSystem( Constants.Business , content );
        }

        /// <summary>
        /// 快捷键结算
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonEx_Click( object sender , KeyEventArgs e )
        {
            //1 通过快捷键查询单条支付方式
            var model = CashierWayManager.Instance.GetCashierWayModelByShortcutKey( e.Key.ToString() );
            // The pressed key's name is used as the shortcut, e.g. Key.F5 looks up "F5"; keys with
            // no cashier way do nothing, and a disabled way shows the forbidden message without
            // its name.
            if ( model != null )
            {
                //2 判断支付方式是否启用
                if ( model.i_disable_flag == 1 )
                {
                    MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "cashier_way_is_forbidden_text" ) , Modules.ResourceManager.LanauageManager.GetStringByKey( "11" ) );
                    return;
                }
                ReadyCheckOut( model.v_no );
            }
        }

        /// <summary>
        /// 开始自动读取IC卡
        /// </summary>
        private void SetAutoReadICCrad()
        {
            // Polling starts only if both the front-office auto-read setting and the member IC
            // card setting are "1"; BeginInvoke starts it after the current handler returns.
            string isAllowAutoReadICCard = FrontOfficeParameterSetting.GetGeneralSettingForKey( FrontOfficeParameterSetting.i_iccard_read_auto );
            string readICCard = MemberManagerParameterSetting.GetMemberManagerSettingForKey( MemberManagerParameterSetting.i_enable_ic_card );
            if ( readICCard == "1" && isAllowAutoReadICCard == "1" )
            {
                this.Dispatcher.BeginInvoke( new Action( BeginReadIC ) );
            }
        }

        /// <summary>
        /// Runs as async void on the UI thread, reading the card once a second and awaiting
        /// Task.Delay between reads so the UI stays responsive; it returns at once if
        /// isAutoReadICCard is already true.
        /// </summary>
        private async void BeginReadIC()
        {
            if ( isAutoReadICCard )
            {
                return;
            }
            while ( true )
            {
                // Setting PublicVariables.StopAutoReadICCard ends polling and resets that flag;
                // isAutoReadICCard is false while polling and ends true after the loop, so later
                // calls return at the guard above.
                if ( PublicVariables.StopAutoReadICCard )
                {
                    isAutoReadICCard = false;
                    PublicVariables.StopAutoReadICCard = false;
                    break;
                }
                else
                {
                    bool isRead = ICCardFunction.ReadInfoFromICCard( false , false );
                    if ( isRead )
                    {
                        // A search runs only when no member is bound or the card on the reader
                        // differs from the bound member's card, so a card left on the reader is
                        // not searched again every second.
                        if ( MemberManager.MemberManager.MemberData == null || MwrfCard.vipCardID != MemberManager.MemberManager.MemberData.v_card_no )
                        {
                            SearchTextMemberKey_OnSearch( null , null );
                        }
                    }
                    await Task.Delay( 1000 );
                }
            }
            isAutoReadICCard = true;
        }

        /// <summary>
        /// The fingerprint reader reports here; Dispatcher.Invoke runs FingerVerifyMove on the UI
        /// thread and blocks the caller until it finishes.
        /// </summary>
        private void FingerprintVerificationComplete( bool bVerificationSuccess , string strIdentifyFingerprintBase64 , int nIdentifyScore )
        {
            this.Dispatcher.Invoke( new VerificationCompleteDelegate( FingerVerifyMove ) , bVerificationSuccess , strIdentifyFingerprintBase64 , nIdentifyScore );
        }

        delegate void VerificationCompleteDelegate( bool bVerificationSuccess , string strIdentifyFingerprintBase64 , int nIdentifyScore );

        /// <summary>
        /// A failed match shows a message; an empty fingerprint string is ignored without message.
        /// </summary>
        private void FingerVerifyMove( bool bVerificationSuccess , string strIdentifyFingerprintBase64 , int nIdentifyScore )
        {
            if ( !bVerificationSuccess )
            {
                MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "mem_check_fingerprint_fail_text" ) );
                return;
            }

            if ( strIdentifyFingerprintBase64 == null || strIdentifyFingerprintBase64.Length <= 0 )
                return;

            // Checkout mode applies when ReadyCheckOut started verification for a bound type-2
            // member: the fingerprint must belong to that member's card, then web and use-status
            // checks run before MemberPayWindow opens with the saved checkout object.
            if ( isfingerprintVerification && MemberManager.MemberManager.MemberData != null && MemberManager.MemberManager.MemberData.i_pwd_type == 2 )
            {
                mem_data memData = MemberProfileManager.Instance.getNormalZLModelByFinger( strIdentifyFingerprintBase64 , MemberManager.MemberManager.MemberData.v_card_no );
                if ( memData == null )
                {
                    MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "mem_check_fingerprint_fail_text" ) );
                    return;
                }
                if ( !MemberManager.MemberManager.IsWebMemberInfo( ref memData ) )
                {
                    return;
                }
                if ( !MemberManager.MemberManager.Instance.checkMemberUseStatus( memData ) )
                {
                    return;
                }
                if ( currentCheckOutObject != null )
                {
                    var memberPayWindow = new MemberPayWindow();
                    memberPayWindow.ShouldIncomeMoney = ProductListUCtrl.AfterDiscountTotal;
                    memberPayWindow.checkOutObject = currentCheckOutObject;
                    memberPayWindow.MemberData = MemberManager.MemberManager.MemberData;
                    memberPayWindow.ShowDialog();
                    // The checkout flag is cleared only after the payment window closes, and only
                    // when a checkout object exists.
                    isfingerprintVerification = false;
                }
            }
            else
            {
                // Otherwise the fingerprint is used as a login: the member is looked up, checked
                // online by card number, reloaded by pk and status-checked, then placed in the
                // search box so SearchTextMemberKey_OnSearch binds it.
                mem_data memData = MemberProfileManager.Instance.getZLModelByFinger( strIdentifyFingerprintBase64 );
                if ( memData == null )
                {
                    MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "mem_check_fingerprint_fail_text" ) );
                    return;
                }

                if ( memData != null )
                {
                    if ( !MemberManager.MemberManager.SelectWebMemberInfo( memData.v_card_no , 1 , true ) )
                    {
                        return;
                    }
                    memData = MemberProfileManager.Instance.getZLModel( memData.pk );
                }

                if ( !MemberManager.MemberManager.Instance.checkMemberUseStatus( memData ) )
                {
                    return;
                }

                SearchTextMemberKey.Text = memData.v_card_no;
                SearchTextMemberKey_OnSearch( null , null );
            }
        }

        private void FingerprintDeviceOpen( FingerReaderManager.FingerprintDeviceOpenCode openCode )
        {
            // Like FingerprintVerificationComplete, marshals the device result onto the UI thread
            // synchronously.
            this.Dispatcher.Invoke( new DeviceOpenDelegate( DeviceOpenMove ) , openCode );
        }

        delegate void DeviceOpenDelegate( FingerReaderManager.FingerprintDeviceOpenCode openCode );

        private void DeviceOpenMove( FingerReaderManager.FingerprintDeviceOpenCode openCode )
        {
            // Only DeviceOpenSuccess shows the success message; every other open code shows the
            // failure message.
            if ( openCode == FingerReaderManager.FingerprintDeviceOpenCode.DeviceOpenSuccess )
            {
                MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "打开指纹设备成功" ) );
            }
            else
                MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "打开指纹设备失败" ) );
        }

        /// <summary>
        /// 指纹验证会员
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fingerMemberInfoBuntton_Click( object sender , RoutedEventArgs e )
        {
            // Verification starts against every stored member fingerprint; with none stored
            // nothing happens. The result reaches FingerVerifyMove's login branch unless checkout
            // verification is still pending.
            List<string> fingerprintBase64s = MemberProfileManager.Instance.getFingerMemberFingerList();
            if ( null != fingerprintBase64s && fingerprintBase64s.Count > 0 )
            {
                PublicVariables.FingerprintDeviceFromView = "前台非会员登录";
                FingerReaderManager.FingerprintVerification( fingerprintBase64s , FingerprintVerificationComplete , FingerprintDeviceOpen );
            }
        }

        /// <summary>
        /// 清空会员信息点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonrcuCleatMemberInfoClick( object sender , RoutedEventArgs e )
        {
            // A message is shown unless both the shared member and the control's member are set.
            if ( MemberManager.MemberManager.MemberData == null || MemBerInfoUCtrl.MemberData == null )
            {
                MessageBoxHelper.ShowBox( Modules.ResourceManager.LanauageManager.GetStringByKey( "mem_no_had_clear" ) , Modules.ResourceManager.LanauageManager.GetStringByKey( "11" ) );
                return;
            }

            //结账完以后点击清空会员需要消除会员的锁定，避免其他人还可以修改
            MemberLockManager.Instance.UnLockMemeber();

            // Switching to index 0 also removes member discounts through
            // cmbClientType_SelectionChanged when the index was 1; the row points are then zeroed.
            cmbClientType.SelectedIndex = 0;
            MemberManager.MemberManager.MemberData = null;
            MemBerInfoUCtrl.MemberData = null;

            SearchTextMemberKey.Text = "";
            foreach ( var item in ProductListUCtrl.SellProductInfoList )
            {
                item.Integral = 0;
            }
        }

        /// <summary>
        /// 回访记录界面
        /// </summary>
        private void wpReturnVisit_Copy_Click( object sender , RoutedEventArgs e )
        {
            // IsFollowUpReminder is set before the modal window opens; after it closes the badge
            // count is recomputed the same way as in Window_Loaded.
            ReturnVisitRecordWindow returnVisitRecordWindow = new ReturnVisitRecordWindow();
            returnVisitRecordWindow.Owner = PublicVariables.CurrentWindow;
            returnVisitRecordWindow.IsFollowUpReminder = true;
            returnVisitRecordWindow.ShowDialog();

            string dayString = MemberManagerParameterSetting.GetMemberManagerSettingForKey( MemberManagerParameterSetting.i_return_visit_days );
            int dayInt = dayString.ConvertStringToInt();
            int todayReturnVisitNumber = ReturnVisitServiceLog.Instance.GetReturnVisitServiceTodaysList( dayInt - 1 );
            if ( todayReturnVisitNumber > 99 )
            {
                serverNum.Text = "99+";
            }
            else
                serverNum.Text = todayReturnVisitNumber.ToString();
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        private void RefreshData()
        {
            // Assigned to RefreshClickEvent in Window_Loaded; it reloads base data and then the
            // staff list of the commission control.
            BCCallManager.ReloadBaseData();
            StaffCommissionUCtrl.LoadAllempStaffInfo();
        }

        /// <summary>
        /// 是否允许启动自动识别IC卡
        /// </summary>
        private bool isAutoReadICCard;

        /// <summary>
        /// 是否走过一波程序
        /// </summary>
        private bool isActivate;

        /// <summary>
        /// 收银对象
        /// </summary>
        private CheckoutManager.CheckOutObject currentCheckOutObject;

        /// <summary>
        /// 是否开启指纹识别
        /// </summary>
        private bool isfingerprintVerification;

        /// <summary>
        /// 跳转人脸识别页面
        /// </summary>
        private void faceMemberInfoBuntton_Click( object sender , RoutedEventArgs e )
        {
            // The member is cleared before the scan, so a cancelled or empty scan leaves no member
            // bound; only the two member references are set on success, while client type is left
            // as it was.
            MemberManager.MemberManager.MemberData = null;
            MemBerInfoUCtrl.MemberData = null;
            FaceScanView faceScanView = new FaceScanView();
            faceScanView.Owner = this;
            Boolean? bo = faceScanView.ShowDialog();
            if ( bo == true )
            {
                if ( faceScanView.CurrentMemData != null )
                {
                    MemberManager.MemberManager.MemberData = faceScanView.CurrentMemData;
                    MemBerInfoUCtrl.MemberData = faceScanView.CurrentMemData;
                }
            }
        }
    }
}
