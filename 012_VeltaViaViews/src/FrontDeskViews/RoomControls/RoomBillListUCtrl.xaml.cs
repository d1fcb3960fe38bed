/*
 * A WPF user control that shows the open bill of one room. LoadRoomTabelOrderData is the entry
 * point: on the UI dispatcher it picks a layout from App.m_isHandPattern. In hand mode it builds
 * one row per hand, each with that hand's item list. Otherwise it fills the room's item list, the
 * count and unpaid-total labels and, in a further dispatcher pass, the room-charge rows. The
 * hideRoomMoney field is re-read from the device setting by several methods and carries its last
 * value between calls. Separate panels mirror the static lists of DispatchSequenceManager, the
 * layout follows the running software version, and the coupon and checkout buttons are forwarded
 * to the host through a delegate.
 */
#pragma warning disable CS0162
#pragma warning disable CS0219
#pragma warning disable CS0414
#pragma warning disable CS1693
#pragma warning disable CS0168
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Models.Model;
using FenteTia.Controls;
using System.Windows.Threading;
using GarviTro.VersionManager;
using QuaviNex.Common;
using ElmeVia.Modules.EmployeeManagerMCB;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.ResourceManager;
using GarviTro.BLL.FrontSettingManagement;
using System.Data;
using ElmeVia.Modules.MemberManager;
using System.Windows.Controls.Primitives;
using VeltaVia.Views.FrontDeskViews.RoomControls;
using EmployeeManager = GarviTro.BLL.EmployeeManagement.EmployeeManager;

namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    /// <summary>
    /// RoomBillListUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class RoomBillListUCtrl : System.Windows.Controls.UserControl
    {
        #region ItemBillList回调
        /// <summary>
        /// Callback type the host supplies to learn which button was pressed; the argument is a
        /// fixed name such as "Coupon" or "CheckOut".
        /// </summary>
        public delegate void ItemBillListControlDelegate(string buttonName);
        /// <summary>
        /// Stays null until the host assigns it, and each click handler checks for null, so clicks
        /// do nothing while it is unset.
        /// </summary>
        public ItemBillListControlDelegate delegateItemBillListControl = null;
        #endregion

        #region  DependencyProperty

        private int _CornerRadius = 3;
        /// <summary>
        /// 设置圆角值
        /// </summary>
        public int CornerRadius
        {
            get { return _CornerRadius; }
            set
            {
                _CornerRadius = value;
                OnPropertyChanged("CornerRadius");
            }
        }

        private string _TableBackgroundImage = "/CalneZa;component/Image/Table/Default_hide.png";
        public string TableBackgroundImage
        {
            get { return _TableBackgroundImage; }
            set
            {
                _TableBackgroundImage = value;
                OnPropertyChanged("TableBackgroundImage");
            }
        }

        /// <summary>
        /// Item rows for room mode. LoadOrderData clears and refills this same instance in place;
        /// only assigning a new collection through the setter raises a change notification.
        /// </summary>
        private ObservableCollection<PrestoreItemModel> allRoomDDProductDataLists = new ObservableCollection<PrestoreItemModel>();
        public ObservableCollection<PrestoreItemModel> AllRoomDDProductDataLists
        {
            get { return allRoomDDProductDataLists; }
            set
            {
                allRoomDDProductDataLists = value;
                OnPropertyChanged("AllRoomDDProductDataLists");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name, and only when at least one handler is
        /// attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }

        /// <summary>
        /// Rows for the room-charge grid, rebuilt by LoadRoomData each time it runs.
        /// </summary>
        private ObservableCollection<RoomOperatrInfo> _RoomMoneyDataLists = new ObservableCollection<RoomOperatrInfo>();
        public ObservableCollection<RoomOperatrInfo> RoomMoneyDataLists
        {
            get { return _RoomMoneyDataLists; }
            set
            {
                _RoomMoneyDataLists = value;
                OnPropertyChanged("RoomMoneyDataLists");
            }
        }

        /// <summary>
        /// One entry per active hand in hand mode, rebuilt by LoadHandTableOrderData.
        /// </summary>
        private ObservableCollection<ListHandModel> sellProductInfoLists = new ObservableCollection<ListHandModel>();
        public ObservableCollection<ListHandModel> SellProductInfoList
        {
            get { return sellProductInfoLists; }
            set
            {
                sellProductInfoLists = value;
                OnPropertyChanged("SellProductInfoList");
            }
        }

        /// <summary>
        /// 第一个钟点工(钉钉)
        /// </summary>
        private ObservableCollection<PreDispatchListBoxsModel> firstClockDownDataLists = new ObservableCollection<PreDispatchListBoxsModel>();
        /// <summary>
        /// Mirror of DispatchSequenceManager.AllClockDataLists, copied in by LoadFirstUnClockInfo.
        /// </summary>
        public ObservableCollection<PreDispatchListBoxsModel> FirstClockDownDataLists
        {
            get { return firstClockDownDataLists; }
            set
            {
                firstClockDownDataLists = value;
                OnPropertyChanged("FirstClockDownDataLists");
            }
        }
        /// <summary>
        /// 第一次上房
        /// </summary>
        private ObservableCollection<PreDispatchListBoxsModel> firstOutRommDataLists = new ObservableCollection<PreDispatchListBoxsModel>();
        /// <summary>
        /// Holds one entry per room taken from the shared clock list, filled by
        /// LoadFirstOutRommInfo.
        /// </summary>
        public ObservableCollection<PreDispatchListBoxsModel> FirstOutRommDataLists
        {
            get { return firstOutRommDataLists; }
            set
            {
                firstOutRommDataLists = value;
                OnPropertyChanged("FirstOutRommDataLists");
            }
        }
        #endregion

        /// <summary>
        /// 本地默认值 PreDispatch模式默认高度
        /// </summary>
        int pictureHeight = 200;

        /// <summary>
        /// Mode flag read from the device setting i_table_hide_room_money; 1 switches which money
        /// column is shown, and the value is copied as text into each hand and item row.
        /// </summary>
        int hideRoomMoney = 0;

        public RoomBillListUCtrl()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this control's own properties because the
            // control is its own DataContext.
            this.DataContext = this;

        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public void LoadRoomTabelOrderData(base_room_Info roomTableData)
        {
            // Queued at Background priority, so loading runs later on the UI thread and the caller
            // returns before any list or grid has changed.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                if (App.m_isHandPattern)
                {
                    gridHandPattern.Visibility = Visibility.Visible;
                    gridRoomPattern.Visibility = Visibility.Hidden;
                    this.LoadHandTableOrderData(roomTableData);
                }
                else
                {
                    gridHandPattern.Visibility = Visibility.Hidden;
                    gridRoomPattern.Visibility = Visibility.Visible;
                    this.LoadOrderData(roomTableData);
                    // LoadRoomMoneyList queues a further dispatcher call, so the room-charge rows
                    // fill after the item rows.
                    LoadRoomMoneyList(roomTableData);
                }
            }));

        }

        /// <summary>
        /// Fills AllRoomDDProductDataLists and the two summary labels for a room's order. Every run
        /// first clears the list and zeroes the labels.
        /// </summary>
        private void LoadOrderData(base_room_Info e)
        {
            //获取服务器设置
            string sHideRoomMoney = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_hide_room_money);

            if (sHideRoomMoney != null)
            {
                // int.Parse throws if the setting is present but not an integer; when the setting
                // is absent, the previous hideRoomMoney value stays in force.
                hideRoomMoney = int.Parse(sHideRoomMoney);
            }

            // Columns 4 and 5 are shown one at a time: with the flag at 1, column 5 is visible and
            // column 4 is hidden; with any other value it is the reverse.
            if (hideRoomMoney == 1)
            {
                zenrarenDataGrid.Columns[4].Visibility = Visibility.Hidden;
                zenrarenDataGrid.Columns[5].Visibility = Visibility.Visible;
            }
            else
            {
                zenrarenDataGrid.Columns[4].Visibility = Visibility.Visible;
                zenrarenDataGrid.Columns[5].Visibility = Visibility.Hidden;
            }

            // Forces the room layout even when called as the fallback from LoadHandTableOrderData.
            gridHandPattern.Visibility = Visibility.Hidden;
            gridRoomPattern.Visibility = Visibility.Visible;
            AllRoomDDProductDataLists.Clear();
            labelCount.Content = "0";
            labelMoneyCount.Content = "0.00";

            // A null room, a room with status 0 or one without an order number ends here with an
            // empty list and labels at "0" and "0.00".
            if (e == null || e.i_status == 0 || e.v_dd_no == null)
            {
                return;
            }


            List<emp_staff_info> allEmpInfoList = EmployeeManager.Instance.GetEmployeeInfoModelList();

            // Only items whose i_op_status is 1 are kept; a null status counts as 0 and drops the
            // item.
            List<bill_prestore_item> prestoreItemList = BillsManager.Instance.GetPrestoreItemsDDModel(e.v_dd_no, false).Where(prestore => prestore.i_op_status.GetValueOrDefault() == 1).ToList();
            if (prestoreItemList == null || prestoreItemList.Count == 0)
            {
                return;
            }
            PrestoreItemModel itemModel = null;

            foreach (var item in prestoreItemList)
            {
                itemModel = new PrestoreItemModel();
                itemModel.ItemName = item.v_item_name;
                // Status 2 and status 1 add different prefix flags. The Contains check keeps a
                // flag from being added twice if the stored name already carries it.
                if (item.i_status == 2 && !itemModel.ItemName.Contains(Constants.LoginCanTesFlag))
                {
                    itemModel.ItemName = Constants.LoginCanTesFlag + item.v_item_name;
                }
                if (item.i_status == 1 && !itemModel.ItemName.Contains(Constants.LoginGiveFlag))
                {
                    itemModel.ItemName = Constants.LoginGiveFlag + item.v_item_name;
                }
                itemModel.HandNo = item.v_hand_no;
                itemModel.ItemTypeName = item.v_item_type_name;
                // .Value throws when the nullable is empty, so every item must carry a modify
                // price, total and amount. A positive member price replaces the modify price.
                itemModel.ItemModifyPrice = item.f_modify_price.Value;
                if (item.f_member_price != null && item.f_member_price > 0)
                {
                    itemModel.ItemModifyPrice = item.f_member_price.Value;
                }
                itemModel.ItemTotalPrice = item.f_total_money.Value;
                itemModel.ItemAmount = item.f_amount.Value;
                if (item.v_salesman_name != null)
                {
                    itemModel.ItemSalesman = item.v_salesman_name;
                }
                if (item.v_mark != null)
                {
                    itemModel.ItemRemark = item.v_mark;
                }

                #region 商品点钟人数
                // For each role pair whose number and name are both present, the number and the
                // name are appended to two parallel strings in a fixed order, with no separator.
                string ItemWaiterNo = "";
                string ItemWaiter = "";
                if (item.v_no_specify_guest_name != null && item.v_no_specify_guest_no != null)
                {
                    ItemWaiterNo += item.v_no_specify_guest_no;
                    ItemWaiter += item.v_no_specify_guest_name;
                }
                if (item.v_specify_guest_name != null && item.v_specify_guest_no != null)
                {
                    ItemWaiterNo += item.v_specify_guest_no;
                    ItemWaiter += item.v_specify_guest_name;
                }
                if (item.v_overtime_name != null && item.v_overtime_no != null)
                {
                    ItemWaiterNo += item.v_overtime_no;
                    ItemWaiter += item.v_overtime_name;
                }
                if (item.v_call_clock_name != null && item.v_call_clock_no != null)
                {
                    ItemWaiterNo += item.v_call_clock_no;
                    ItemWaiter += item.v_call_clock_name;
                }
                if (item.v_select_clock_name != null && item.v_select_clock_no != null)
                {
                    ItemWaiterNo += item.v_select_clock_no;
                    ItemWaiter += item.v_select_clock_name;
                }
                if (item.v_addbell_clock_name != null && item.v_addbell_clock_no != null)
                {
                    ItemWaiterNo += item.v_addbell_clock_no;
                    ItemWaiter += item.v_addbell_clock_name;
                }
                itemModel.ItemWaiterNo = ItemWaiterNo;
                itemModel.ItemWaiter = ItemWaiter;
                #endregion

                #region 商品钟点点钟人员
                string ItemWaiterStatus = null;
                // The employee lookup runs only if at least one role number was collected and the
                // staff list is non-empty.
                if (!string.IsNullOrEmpty(ItemWaiterNo) && allEmpInfoList != null && allEmpInfoList.Count > 0)
                {
                    List<emp_staff_info> pitemDispatchEmpInfoList = ItemsComManager.getPrestoreEmployee(item, allEmpInfoList);
                    if (pitemDispatchEmpInfoList != null && pitemDispatchEmpInfoList.Count > 0)
                    {
                        foreach (var empitem in pitemDispatchEmpInfoList)
                        {
                            // Default tag for an employee tied to another item.
                            string strFlagPoint = Environment.NewLine + "(调钟)";

                            // For the employee bound to this item, a null alone time gives "(下钟)".
                            // Otherwise the remaining minutes are alone time + service time − now,
                            // with no decimals. For example, 14:00 + 60 min at 14:25 shows
                            // "(剩余35分)".
                            if (empitem.v_prestore_item_key == item.v_dishes_key)
                            {
                                if (empitem.t_alone_time == null)
                                {
                                    strFlagPoint = Environment.NewLine + "(下钟)";
                                }
                                else
                                {
                                    DateTime timeToday = empitem.t_alone_time.Value;
                                    TimeSpan ts = timeToday.AddMinutes(empitem.i_service_time.Value) - DateTime.Now;
                                    strFlagPoint = String.Format(Environment.NewLine + "(剩余{0}分)", ts.TotalMinutes.ToString("f0"));
                                }
                            }
                            else
                            {
                                // When the employee is bound to a different item and
                                // i_item_emp_serve is 1, the tag becomes "(下钟)" with no leading
                                // newline.
                                if (item.i_item_emp_serve == 1)
                                {
                                    strFlagPoint = "(下钟)";
                                }
                            }
                            string servestateStr = EmployeeManager.Instance.getEmpServevStatus(empitem.i_serve_state.Value);
                            servestateStr = VeltaVia.Modules.SubjectManager.BallManager.ConvertClockType(servestateStr);

                            if (item.i_item_classify == 1)
                            {
                                ItemWaiterStatus = String.Format("{0}", empitem.v_name);
                            }
                            else
                            {
                                // Each employee adds "name(state)tag;". The Substring after the
                                // loop removes the final character, which drops the trailing
                                // semicolon.
                                ItemWaiterStatus += String.Format("{0}({1}){2};", empitem.v_name, servestateStr, strFlagPoint);
                            }
                        }
                        ItemWaiterStatus = ItemWaiterStatus.Substring(0, ItemWaiterStatus.Length - 1);
                    }
                }
                // Items with classify 1 show an empty status in ItemWaiterStatus, while
                // ItemNoWaiterStatus still receives the computed text.
                if (item.i_item_classify == 1)
                {
                    itemModel.ItemWaiterStatus = "";
                }
                else
                {
                    itemModel.ItemWaiterStatus = ItemWaiterStatus;
                }
                itemModel.ItemNoWaiterStatus = ItemWaiterStatus;

                // For classify 0 the end time is place time + service duration. If that is still
                // ahead, the remaining time is shown, and uServerTime becomes 1 when fewer than 10
                // minutes are left. If it has passed, the text is "已超时" and uServerTime becomes 2.
                // Example: placed 13:00 for 90 minutes, checked at 14:25, gives an end of 14:30
                // and uServerTime 1.
                if (item.i_item_classify == 0)
                {
                    if (item.t_place_order_time != null && item.i_service_duration != null && item.i_service_duration != 0)
                    {
                        DateTime surePlaceTime = item.t_place_order_time.Value;
                        if (item.i_service_duration != null)
                        {
                            surePlaceTime = surePlaceTime.AddMinutes(item.i_service_duration.Value);
                        }
                        string clockTime = "计算中";
                        if (surePlaceTime >= System.DateTime.Now)
                        {
                            clockTime = execDateDiff(surePlaceTime, System.DateTime.Now);
                            if (surePlaceTime < System.DateTime.Now.AddMinutes(10))
                            {
                                itemModel.uServerTime = 1;
                            }
                        }
                        else
                        {
                            clockTime = "已超时";
                            itemModel.uServerTime = 2;
                        }
                        itemModel.ItemTime = clockTime;
                    }
                    else
                    {
                        // A missing place time, or a null or zero duration, shows "已超时" without
                        // setting uServerTime.
                        itemModel.ItemTime = "已超时";
                    }
                }
                else
                {
                    itemModel.ItemTime = "--";
                }
                if (item.t_place_order_time == null)
                {
                    itemModel.PlaceOrderTime = "--";
                }
                else
                {
                    itemModel.PlaceOrderTime = item.t_place_order_time.Value.ToString("HH:mm:ss");
                }
                //服务状态
                if (item.i_item_classify == 0 && item.i_service_duration > 0)
                {
                    itemModel.ServicesDuration = item.i_service_duration.Value + "分钟";
                }
                else
                {
                    itemModel.ServicesDuration = "--";
                }

                //支付状态
                if (item.i_pay_status == 0)
                {
                    itemModel.ItemPayStatue = "未支付";
                }
                else
                {
                    itemModel.ItemPayStatue = "已支付";
                }
                #endregion
                itemModel.BillPrestoreItem = item;
                AllRoomDDProductDataLists.Add(itemModel);
            }
            // The count sums only positive amounts; the money label sums positive totals of unpaid
            // items only, to two decimals. Amounts 2, 1 and −1 give a count of 3.
            labelCount.Content = prestoreItemList.Where(m => m.i_op_status.GetValueOrDefault() == 1 && m.f_amount.Value > (decimal)0).Sum(m => m.f_amount.Value).ToString();
            labelMoneyCount.Content = prestoreItemList.Where(m => m.i_op_status.GetValueOrDefault() == 1 && m.f_total_money.Value > (decimal)0 && m.i_pay_status == 0).Sum(m => m.f_total_money.Value).ToString("f2");



        }

        /// <summary>
        /// Hand mode. Builds one ListHandModel per hand of the room whose order is still usable,
        /// each with its own item rows.
        /// </summary>
        private void LoadHandTableOrderData(base_room_Info e)
        {
            //获取服务器设置
            string sHideRoomMoney = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_hide_room_money);

            if (sHideRoomMoney != null)
            {
                hideRoomMoney = int.Parse(sHideRoomMoney);
            }

            SellProductInfoList.Clear();

            // A null room or status 0 leaves SellProductInfoList empty.
            if (e == null)
                return;

            if (e.i_status == 0)
            {
                return;
            }

            //获取改房小间
            List<base_hand_info> HandInfoModelst = HandManager.Instance.GetRoomPkHandInfoModelList(e.pk);

            // A room without hands falls back to LoadOrderData, which switches the visible grid to
            // the room layout.
            if (HandInfoModelst == null || HandInfoModelst.Count == 0)
            {
                LoadOrderData(e);
                return;
            }

            bill_order_data billOrderData = null;
            ListHandModel listHandModel = null;
            foreach (base_hand_info item in HandInfoModelst)
            {
                billOrderData = BillsManager.Instance.GetBillOrderDataModel(item.v_dd_no);
                // Hands without an order record, or whose order has status 2, produce no row.
                if (billOrderData == null || billOrderData.i_status == 2)
                {
                    continue;
                }
                listHandModel = new ListHandModel();
                listHandModel.HideConInfor = hideRoomMoney.ToString();
                listHandModel.HandData = item;
                // The used time is converted from the hand's i_jfsc seconds; .Value throws if
                // i_jfsc is null.
                listHandModel.UseDuration = HandInfoManager.Instance.SecondToHour(item.i_jfsc.Value);
                listHandModel.SellPrestoreItemModelList = getSellProductByHand(item);

                SellProductInfoList.Add(listHandModel);
            }


        }

        /// <summary>
        /// Builds the item rows for one hand's order. It returns an empty list, never null, when
        /// the order has no kept items.
        /// </summary>
        private List<PrestoreItemModel> getSellProductByHand(base_hand_info handInfoModel)
        {
            List<PrestoreItemModel> allHandItems = new List<PrestoreItemModel>();
            //获取订单数据
            List<bill_prestore_item> prestoreItemList = BillsManager.Instance.GetPrestoreItemsDDModel(handInfoModel.v_dd_no, false).Where(prestore => prestore.i_op_status.GetValueOrDefault() == 1).ToList();

            if (prestoreItemList == null || prestoreItemList.Count == 0)
            {
                return allHandItems;
            }

            List<emp_staff_info> allEmpInfoList = EmployeeManager.Instance.GetEmployeeInfoModelsList();

            emp_staff_info emp_info = null;

            PrestoreItemModel itemModel = null;
            foreach (var item in prestoreItemList)
            {
                itemModel = new PrestoreItemModel();
                itemModel.ItemName = item.v_item_name;
                itemModel.HideRoomMoney = hideRoomMoney.ToString();
                if (item.i_status == 2 && !itemModel.ItemName.Contains(Constants.LoginCanTesFlag))
                {
                    itemModel.ItemName = Constants.LoginCanTesFlag + item.v_item_name;
                }
                if (item.i_status == 1 && !itemModel.ItemName.Contains(Constants.LoginGiveFlag))
                {
                    itemModel.ItemName = Constants.LoginGiveFlag + item.v_item_name;
                }
                itemModel.ItemModifyPrice = item.f_modify_price.Value;
                if (item.f_member_price != null && item.f_member_price > 0)
                {
                    itemModel.ItemModifyPrice = item.f_member_price.Value;
                }
                itemModel.ItemTotalPrice = item.f_total_money.Value;
                itemModel.ItemAmount = item.f_amount.Value;
                // Each role field is a comma-separated list of numbers. Empty entries are skipped,
                // and every number gets its role tag and a newline; for example, "12,15," in
                // v_overtime_no yields "12(加钟)\n15(加钟)\n".
                string ItemWaiterNo = "";
                if (!string.IsNullOrEmpty(item.v_no_specify_guest_no))
                {
                    // The first two role tags come from the language resources, with the Chinese
                    // text as the fallback; the others are fixed text.
                    string[] waiters = item.v_no_specify_guest_no.Split(',');
                    foreach (string waiter in waiters)
                    {
                        if (!string.IsNullOrEmpty(waiter))
                            ItemWaiterNo += waiter + LanauageManager.GetStringByKey("T_bills_siweidian", "(随意)") + "\n";
                    }
                }
                if (!string.IsNullOrEmpty(item.v_specify_guest_no))
                {
                    string[] waiters = item.v_specify_guest_no.Split(',');
                    foreach (string waiter in waiters)
                    {
                        if (!string.IsNullOrEmpty(waiter))
                            ItemWaiterNo += waiter + LanauageManager.GetStringByKey("T_bills_dd", "(点钟)") + "\n";
                    }
                }
                if (!string.IsNullOrEmpty(item.v_overtime_no))
                {
                    string[] waiters = item.v_overtime_no.Split(',');
                    foreach (string waiter in waiters)
                    {
                        if (!string.IsNullOrEmpty(waiter))
                            ItemWaiterNo += waiter + "(加钟)\n";
                    }
                }
                if (!string.IsNullOrEmpty(item.v_call_clock_no))
                {
                    string[] waiters = item.v_call_clock_no.Split(',');
                    foreach (string waiter in waiters)
                    {
                        if (!string.IsNullOrEmpty(waiter))
                            ItemWaiterNo += waiter + "(呼钟)\n";
                    }
                }
                if (!string.IsNullOrEmpty(item.v_select_clock_no))
                {
                    string[] waiters = item.v_select_clock_no.Split(',');
                    foreach (string waiter in waiters)
                    {
                        if (!string.IsNullOrEmpty(waiter))
                            ItemWaiterNo += waiter + "(换钟)\n";
                    }
                }
                if (!string.IsNullOrEmpty(item.v_addbell_clock_no))
                {
                    string[] waiters = item.v_addbell_clock_no.Split(',');
                    foreach (string waiter in waiters)
                    {
                        if (!string.IsNullOrEmpty(waiter))
                            ItemWaiterNo += waiter + "(订钟)\n";
                    }
                }
                itemModel.ItemWaiterNo = ItemWaiterNo;

                // For service items (classify 0), the first employee whose prestore item key
                // equals the item's dishes key drives the countdown; if no employee matches, the
                // item shows "已超时".
                if (item.i_item_classify == 0)
                {
                    emp_info = null;
                    if (allEmpInfoList != null && allEmpInfoList.Count > 0)
                    {
                        emp_info = allEmpInfoList.FirstOrDefault(x => x.v_prestore_item_key == item.v_dishes_key);
                    }

                    if (emp_info == null)
                    {
                        itemModel.ItemTime = "已超时";
                    }
                    else
                    {

                        // The countdown starts from the employee's alone time, or from now when
                        // that is null. With a null alone time, the end is now + service time and
                        // is therefore never in the past.
                        DateTime timeToday = System.DateTime.Now;
                        if (emp_info.t_alone_time != null)
                        {
                            timeToday = emp_info.t_alone_time.Value;
                        }
                        timeToday = timeToday.AddMinutes(emp_info.i_service_time.Value);
                        string clockTime = "--";
                        if (timeToday >= System.DateTime.Now)
                        {
                            clockTime = execDateDiff(timeToday, System.DateTime.Now);
                        }
                        else
                        {
                            clockTime = "已超时";
                        }
                        itemModel.ItemTime = clockTime;
                    }

                }
                else
                {
                    itemModel.ItemTime = "--";
                }
                itemModel.BillPrestoreItem = item;
                allHandItems.Add(itemModel);
            }
            return allHandItems;
        }


        /// <summary>
        /// Thin wrapper that forwards to DataExtensions.execDateDiff with its third argument set to
        /// true; both countdowns use it for the remaining-time text.
        /// </summary>
        public static string execDateDiff(DateTime dateBegin, DateTime dateEnd)
        {
            return GarviTro.Common.DataExtensions.execDateDiff(dateBegin, dateEnd, true);
        }


        /// <summary>
        /// Adjusts the layout once the control is loaded, according to the running software
        /// version. It reads ActualHeight at that moment to cap the pre-dispatch row.
        /// </summary>
        private void itemData_Loaded(object sender, RoutedEventArgs e)
        {
            //获取服务器设置
            string sHideRoomMoney = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_hide_room_money);

            if (sHideRoomMoney != null)
            {
                hideRoomMoney = int.Parse(sHideRoomMoney);
            }

            double height = this.ActualHeight;
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                // These versions have no pre-dispatch panel, so the panel and its splitter are
                // hidden.
                case SoftVersionType.point:
                case SoftVersionType.fixtime:
                    GridPreDispatch.Visibility = Visibility.Hidden;
                    gridSplitterPreDispatch.Visibility = Visibility.Hidden;
                    break;
                case SoftVersionType.predispatch:

                    // Opens on the room-money tab and hides the three pre-dispatch tabs.
                    tcOtherControl.SelectedItem = tbRoomMoney;
                    tbFastUnClock.Visibility = Visibility.Hidden;
                    tbFastOutRoom.Visibility = Visibility.Hidden;
                    tbLessTeach.Visibility = Visibility.Hidden;
                    // The stored panel height is looked up per client site, using the site number
                    // resolved from this machine's MAC address.
                    string siteNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
                    string valueStr = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(FrontOfficeParameterSetting.i_PreDispatch_pattern_panel_body_button_height, siteNo);
                    if (!string.IsNullOrEmpty(valueStr))
                    {
                        // int.Parse throws on a non-numeric value. Values at or below 200 are
                        // raised to 200, and an empty setting keeps the current pictureHeight.
                        pictureHeight = int.Parse(valueStr);
                        if (pictureHeight <= 200)
                        {
                            pictureHeight = 200;
                        }
                    }
                    rowPreDispatch.Height = new GridLength(pictureHeight, GridUnitType.Pixel);
                    rowRoomPattern.MinHeight = 200;

                    // The row can grow to ActualHeight − 315; a control 900 pixels tall caps the
                    // pre-dispatch row at 585.
                    rowPreDispatch.MaxHeight = height - 315;
                    break;
                case SoftVersionType.predispatchNoUnClockFIRST:
                case SoftVersionType.predispatchNoOutRommFirst:
                case SoftVersionType.YPStaffInterface:
                    int staffAutoSortStaffState = DataExtensions.ConvertStringToInt(FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_autosort_staff_state));
                    // These versions hide the pre-dispatch tabs only when the auto-sort setting is
                    // 0; the height handling below matches the predispatch case.
                    if (staffAutoSortStaffState == 0)
                    {
                        tbFastUnClock.Visibility = Visibility.Hidden;
                        gridFastUnClock.Visibility = Visibility.Hidden;
                        tbFastOutRoom.Visibility = Visibility.Hidden;
                        gridFastUnClock.Visibility = Visibility.Hidden;
                        tbLessTeach.Visibility = Visibility.Hidden;
                        gridLessTeach.Visibility = Visibility.Hidden;
                        tcOtherControl.SelectedItem = tbRoomMoney;
                    }
                    string siteNo1 = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
                    string valueStr1 = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(FrontOfficeParameterSetting.i_PreDispatch_pattern_panel_body_button_height, siteNo1);
                    if (!string.IsNullOrEmpty(valueStr1))
                    {
                        pictureHeight = int.Parse(valueStr1);
                        if (pictureHeight <= 200)
                        {
                            pictureHeight = 200;
                        }
                    }
                    rowPreDispatch.Height = new GridLength(pictureHeight, GridUnitType.Pixel);
                    rowRoomPattern.MinHeight = 200;

                    rowPreDispatch.MaxHeight = height - 315;
                    break;
            }
        }

        public void LoadYPStaff()
        {
            LoadYPStaffInfo();
        }
        /// <summary>
        /// 加载迎宾
        /// </summary>
        public void LoadYPStaffInfo()
        {
            double height = this.ActualHeight;
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.point:
                case SoftVersionType.fixtime:
                    GridPreDispatch.Visibility = Visibility.Hidden;
                    gridSplitterPreDispatch.Visibility = Visibility.Hidden;
                    break;
                case SoftVersionType.predispatch:
                    break;
                case SoftVersionType.predispatchNoUnClockFIRST:
                    break;
                case SoftVersionType.predispatchNoOutRommFirst:
                    break;
                case SoftVersionType.YPStaffInterface:
                    break;

            }
            int staffAutoSortStaffState = DataExtensions.ConvertStringToInt(FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_autosort_staff_state));
            if (staffAutoSortStaffState == 0)
            {
                return;
            }
            // Order matters: LoadFirstOutRommInfo counts against WaitForClockProjectList as it
            // stands before LoadWaitForClockLack reloads that list, so reordering these calls
            // changes the Number values shown.
            LoadFirstUnClockInfo();
            LoadFirstOutRommInfo();
            LoadWaitForClockLack();
        }

        private void ThreadLoadFirstOutRommInfo()
        {
            System.Windows.Forms.MethodInvoker worker = new System.Windows.Forms.MethodInvoker(LoadFirstUnClockInfo);
            IAsyncResult result = worker.BeginInvoke(null, null);
        }


        /// <summary>
        /// Copies the shared static clock list into FirstClockDownDataLists. When the shared list
        /// is null or empty, the grid is unbound and the collection keeps its old contents.
        /// </summary>
        private void LoadFirstUnClockInfo()
        {
            //第一个钟点工(钉钉)
            if (DispatchSequenceManager.AllClockDataLists == null || DispatchSequenceManager.AllClockDataLists.Count == 0)
            {
                ZenrarenDataGridFirstClockDown.ItemsSource = null;
                return;
            }

            FirstClockDownDataLists.Clear();

            foreach (PreDispatchListBoxsModel item in DispatchSequenceManager.AllClockDataLists)
            {
                FirstClockDownDataLists.Add(item);
            }

            // Setting ItemsSource to null before rebinding makes the grid re-read the collection.
            ZenrarenDataGridFirstClockDown.ItemsSource = null;
            ZenrarenDataGridFirstClockDown.ItemsSource = FirstClockDownDataLists;
        }

        /// <summary>
        /// Shows, for each room in the shared clock list, the first entry in list order that
        /// belongs to that room.
        /// </summary>
        private void LoadFirstOutRommInfo()
        {
            if (DispatchSequenceManager.AllClockDataLists == null || DispatchSequenceManager.AllClockDataLists.Count == 0)
            {
                ZenrarenDataGridFirstOutRomm.ItemsSource = null;
                return;
            }

            // Collects the distinct room keys among the entries that have a room; a list with
            // rooms A, B, A yields two keys.
            var result = ElmeVia.Modules.EmployeeManagerMCB.DispatchSequenceManager.AllClockDataLists.Where(s => s.Room != null).GroupBy(s => new { s.Room.pk })
           .Select(g => new { g.Key.pk }).ToList();
            FirstOutRommDataLists.Clear();

            foreach (var item in result)
            {
                // A room key of 0 is skipped.
                if (item.pk == 0)
                    continue;

                var first = DispatchSequenceManager.AllClockDataLists.FirstOrDefault(e => e.Room != null && e.Room.pk == item.pk);

                if (first != null)
                {
                    // Number is written onto the shared entry object itself and counts the waiting
                    // projects that share that entry's bill number.
                    first.Number = DispatchSequenceManager.WaitForClockProjectList.Where(e => e.ItemModel.v_bills_no == first.PrestoreItem.v_bills_no).Count();

                    FirstOutRommDataLists.Add(first);
                }

            }

            ZenrarenDataGridFirstOutRomm.ItemsSource = null;
            ZenrarenDataGridFirstOutRomm.ItemsSource = FirstOutRommDataLists;
        }
        /// <summary>
        /// Reloads the waiting-project list through DispatchSequenceManager and then binds the grid
        /// directly to that shared list.
        /// </summary>
        private void LoadWaitForClockLack()
        {
            DispatchSequenceManager.loeadWaitForClockProject();
            //待调钟房间(缺钟)
            if (DispatchSequenceManager.WaitForClockProjectList == null || DispatchSequenceManager.WaitForClockProjectList.Count == 0)
            {
                ZenrarenDataGridLackStaffRoom.ItemsSource = null;
                return;
            }
            ZenrarenDataGridLackStaffRoom.ItemsSource = null;
            ZenrarenDataGridLackStaffRoom.ItemsSource = DispatchSequenceManager.WaitForClockProjectList;

        }

        /// <summary>
        /// Queued on this control's dispatcher, so the rows appear after the work already waiting
        /// in the queue.
        /// </summary>
        public void LoadRoomMoneyList(base_room_Info roomTableData)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                LoadRoomData(roomTableData);
            }), null);

        }

        /// <summary>
        /// Builds the room-charge rows: one per extra charge record, then one row for the room's
        /// own remaining charge.
        /// </summary>
        private void LoadRoomData(base_room_Info e)
        {
            RoomMoneyDataLists.Clear();
            // A null room, status 0 or a missing order number leaves the list empty.
            if (e == null || e.i_status == 0 || e.v_dd_no == null)
            {

            }
            else
            {
                // These totals hold the money already shown in the extra rows, so it can be
                // subtracted from the room's overall figures later.
                decimal f_bj_money = 0;
                decimal f_fwf_money = 0;
                List<bill_data_room_money> alllfjfymodel = BillsManager.Instance.getAllfjfyModelList(e.v_dd_no);
                if (alllfjfymodel != null && alllfjfymodel.Count > 0)
                {
                    foreach (var item in alllfjfymodel)
                    {
                        RoomOperatrInfo room_info = new RoomOperatrInfo();
                        room_info.RoomMoney = item.f_bj_money.Value;
                        f_bj_money = f_bj_money + item.f_bj_money.Value;
                        room_info.RoomName = item.v_czzl_name;
                        room_info.RoomOpenTime = item.t_kt_time.Value.ToString("yyyy-MM-dd HH:mm");

                        // An empty mark, or one containing "上房", is labelled 上房; a mark containing
                        // "续房" is labelled 续房; any other mark is labelled 加钟.
                        if (string.IsNullOrEmpty(item.v_mark) || item.v_mark.Contains("上房"))
                        {
                            room_info.RoomOperateStatus = "上房";
                        }
                        else if (item.v_mark.Contains("续房"))
                        {
                            room_info.RoomOperateStatus = "续房";
                        }
                        else
                        {
                            room_info.RoomOperateStatus = "加钟";
                        }
                        room_info.RoomRuleName = item.v_jfgz_name;

                        room_info.RoomServerMoney = item.f_fwf_money.Value;
                        f_fwf_money = f_fwf_money + item.f_fwf_money.Value;
                        // Seconds are turned into text. Under an hour, only minutes are shown;
                        // otherwise hours plus the leftover minutes, so 5430 s gives 1小时30分.
                        if (item.i_jfsc < 3600)
                        {
                            room_info.RoomUserTime = item.i_jfsc / 60 + "分";
                        }
                        else
                        {
                            int sc = item.i_jfsc % 3600;
                            room_info.RoomUserTime = item.i_jfsc / 3600 + "小时" + sc / 60 + "分";
                        }
                        RoomMoneyDataLists.Add(room_info);
                    }

                }

                // Without billed time, only the extra-charge rows are shown.
                if (e.i_jfsc == null || e.i_jfsc == 0)
                {
                    return;
                }

                var billOrderData = BillsManager.Instance.GetBillOrderDataModel(e.v_dd_no);
                if ((billOrderData != null))
                {
                    RoomOperatrInfo room_info1 = new RoomOperatrInfo();
                    room_info1.RoomName = billOrderData.v_room_name;
                    // The main row shows the room total minus what the extra rows already show; a
                    // room at 300 with extra rows summing to 120 shows 180.
                    room_info1.RoomMoney = e.f_room_money.Value - f_bj_money;
                    room_info1.RoomOpenTime = e.t_kaitai_time.Value.ToString("yyyy-MM-dd HH:mm");
                    // An i_ztjf of 0 is labelled 自定义; any other value is labelled 正常计费.
                    if (e.i_ztjf == 0)
                    {
                        room_info1.RoomOperateStatus = "自定义";
                    }
                    else
                    {
                        room_info1.RoomOperateStatus = "正常计费";
                    }
                    room_info1.RoomRuleName = e.v_jfgz_name;

                    room_info1.RoomServerMoney = e.f_fwf_money.Value - f_fwf_money;
                    if (e.i_jfsc < 3600)
                    {
                        room_info1.RoomUserTime = e.i_jfsc / 60 + "分";
                    }
                    else
                    {
                        int sc = (int)(e.i_jfsc % 3600);
                        room_info1.RoomUserTime = e.i_jfsc / 3600 + "小时" + sc / 60 + "分";
                    }
                    RoomMoneyDataLists.Add(room_info1);
                }
            }

        }

        /// <summary>
        /// Saves the panel's current rendered height, rounded to an integer, under the same
        /// parameter key that itemData_Loaded reads.
        /// </summary>
        private void gridSplitterPreDispatch_LostFocus(object sender, RoutedEventArgs e)
        {
            pictureHeight = Convert.ToInt32(GridPreDispatch.ActualHeight);
            FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_PreDispatch_pattern_panel_body_button_height, pictureHeight.ToString());
        }

        /// <summary>
        /// Depth-first search of the visual tree. At each level it tests a child before descending
        /// into it and returns the first match. It returns null when obj is null or when nothing
        /// matches.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            if (obj != null)
            {
                for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);
                    if (child != null && child is T)
                    {
                        return (T)child;
                    }
                    else
                    {
                        T childOfChild = FindVisualChild<T>(child);
                        if (childOfChild != null)
                            return childOfChild;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Forwards the click to the host as "Coupon".
        /// </summary>
        private void ZenrarenButtonExCoupon_Click(object sender, RoutedEventArgs e)
        {
            if (delegateItemBillListControl != null)
            {
                delegateItemBillListControl("Coupon");
            }
        }

        /// <summary>
        /// Forwards the click to the host as "CheckOut".
        /// </summary>
        private void ZenrarenButtonExCheckOut_Click(object sender, RoutedEventArgs e)
        {
            if (delegateItemBillListControl != null)
            {
                delegateItemBillListControl("CheckOut");
            }
        }
    }
}
