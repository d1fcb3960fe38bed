/*
 * Lists settled bills for a chosen time range, shows the selected bill's item lines, payments and
 * totals, and lets the user reprint a bill or change a payment method. The date buttons and the
 * search button call QueryDishes, which checks the inputs and calls LoadData to build one
 * BillOrderModel row per bill from bill, checkout, equipment and coupon records. Selecting a row
 * calls dataGridConsumptionListNotNull, which loads the item lines (a detail list and a list built
 * by MergeNum) and the payments, then UpdateCosuptionView computes the totals. Every bound value
 * goes through a property setter that raises OnPropertyChanged, and the columns shown depend on
 * the current software version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using QuaviNex.Log;
using QuaviNex.Common;
using VeltaVia.Modules.ResourceManager;
using System.Windows.Media.Animation;
using FenteTia.Template;
using VeltaVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.CheckoutManager;
using ElmeVia.Modules.ItemsManager;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.MarketingTimeHelper;
using ElmeVia.Models.Model;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using ElmeVia.Modules.CheckOutPrint;
using ElmeVia.Modules.PrintManagerHelper;
using FenteTia.MessageBoxs;

namespace VeltaVia.Views.FrontDeskViews.DocumentsQuery
{
    /// <summary>
    /// BusinessDocumentsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BusinessDocumentsWindow : WindowBase
    {


        /// <summary>
        /// Backing field of BillOrderModelLists. LoadData clears and fills it, and QueryDishes then
        /// replaces it with a new collection.
        /// </summary>
        private ObservableCollection<BillOrderModel> model = new ObservableCollection<BillOrderModel>();
        /// <summary>
        /// LoadData ends by pointing this at the collection it just filled, so QueryDishes reads
        /// the loaded rows from here. When LoadData returns early it is not reassigned.
        /// </summary>
        private ObservableCollection<BillOrderModel> modelCopy = new ObservableCollection<BillOrderModel>();
        private List<bill_order_item> m_OrderItemListModel = new List<bill_order_item>();
        private List<bill_payment> m_ListBill_payment = new List<bill_payment>();
        /// <summary>
        /// Item lines of the selected bill as fetched, then passed through mergeAddTuiDishes.
        /// cbMerge_Click binds this list when the merge box is unchecked.
        /// </summary>
        private List<bill_order_item> dishesListSource = null;
        /// <summary>
        /// Item lines of the selected bill after MergeNum, mergeAddTuiDishes and the commission
        /// staff lookup. This is null when MergeNum got no items.
        /// </summary>
        private List<bill_order_item> dishes = null;
        /// <summary>
        /// Backing field of SelectBillPayment, which btnReplacePaymentMethod_Click checks before
        /// opening its dialog.
        /// </summary>
        private bill_payment selectBillPayment;

        private List<BillOrderModel> allBills = new List<BillOrderModel>();

        /// <summary>
        /// Each setter stores the value and raises OnPropertyChanged with the property name so
        /// bindings refresh. Only replacing the collection goes through the setter, not adding to
        /// it or clearing it.
        /// </summary>
        public ObservableCollection<BillOrderModel> BillOrderModelLists
        {
            get { return model; }
            set
            {
                model = value;
                OnPropertyChanged("BillOrderModelLists");
            }
        }

        public List<bill_order_item> BillOrderitemLists
        {
            get { return m_OrderItemListModel; }
            set
            {
                m_OrderItemListModel = value;
                OnPropertyChanged("BillOrderitemLists");
            }
        }

        public List<bill_payment> BillPaymentLists
        {
            get { return m_ListBill_payment; }
            set
            {
                m_ListBill_payment = value;
                OnPropertyChanged("BillPaymentLists");
            }
        }

        public bill_payment SelectBillPayment
        {
            get { return selectBillPayment; }
            set
            {
                selectBillPayment = value;
                OnPropertyChanged("SelectBillPayment");
            }
        }

        private decimal conNumberTotal;

        public decimal NumberTotal
        {
            get { return conNumberTotal; }
            set { conNumberTotal = value; OnPropertyChanged("NumberTotal"); }
        }

        private decimal conConsumptionTotal;

        public decimal ConsumptionTotal
        {
            get { return conConsumptionTotal; }
            set { conConsumptionTotal = value; OnPropertyChanged("ConsumptionTotal"); }
        }

        private decimal conAfterDiscountTotal;

        public decimal AfterDiscountTotal
        {
            get { return conAfterDiscountTotal; }
            set { conAfterDiscountTotal = value; OnPropertyChanged("AfterDiscountTotal"); }
        }

        /// <summary>
        /// Held as text because UpdateCosuptionView can append a discount ratio and a label to the
        /// amount.
        /// </summary>
        private string strDiscounts = "0";

        public string DiscountsTotal
        {
            get { return strDiscounts; }
            set { strDiscounts = value; OnPropertyChanged("DiscountsTotal"); }
        }

        private decimal decIntegralTotal;

        public decimal IntegralTotal
        {
            get { return decIntegralTotal; }
            set { decIntegralTotal = value; OnPropertyChanged("IntegralTotal"); }
        }


        private decimal DonateTot;

        public decimal DonateTotal
        {
            get { return DonateTot; }
            set { DonateTot = value; OnPropertyChanged("DonateTotal"); }
        }

        /// <summary>
        /// Window total taken from the selected bill's f_room_money only, unlike
        /// BillOrderModel.RoomMoney, which also adds f_guest_room_money.
        /// </summary>
        private decimal roommonery;

        public decimal RoomMoney
        {
            get { return roommonery; }
            set { roommonery = value; OnPropertyChanged("RoomMoney"); }
        }

        private decimal servicemoney;

        public decimal ServiceMoney
        {
            get { return servicemoney; }
            set { servicemoney = value; OnPropertyChanged("ServiceMoney"); }
        }

        /// <summary>
        /// Set from the selected row's YouhuiMoney, the fixed discount plus the coupon discount.
        /// </summary>
        private decimal preferentialtotal;

        public decimal PreferentialTotal
        {
            get { return preferentialtotal; }
            set { preferentialtotal = value; OnPropertyChanged("PreferentialTotal"); }
        }

        //查询起始时间
        DateTime dtStartTime = DateTime.Now;
        /// <summary>
        /// Range last read from the pickers. LoadData rereads both before querying, so they match
        /// the pickers at query time.
        /// </summary>
        DateTime dtEndTime = DateTime.Now;

        /// <summary>
        /// Order record of the selected row, or null when nothing is selected. UpdateCosuptionView
        /// uses its v_no to look up member points.
        /// </summary>
        public bill_order_data m_OrderDataModel;
        public BusinessDocumentsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets up the columns for the current version, loads today's bills, and then applies the
        /// merge checkbox. The picker values adjusted here are replaced inside
        /// btnTodayDocuments_Click, which sets its own range.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // WelreZo also shows the equipment money and discount columns, which start collapsed.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.WelreZo)
            {
                colQcMoney.Visibility = System.Windows.Visibility.Visible;
                colYouHuiMoney.Visibility = System.Windows.Visibility.Visible;
            }
            InitColumnsVisibility();
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            dtStartTime = Convert.ToDateTime(dtpStartDate.SelectedDateTime);
            dtEndTime = Convert.ToDateTime(dtpEndDate.SelectedDateTime);
            btnTodayDocuments_Click(null, null);
            if (BillOrderModelLists.Count > 0)
            {
                dataGridConsumptionList.SelectedIndex = 0;
            }
            // The hand name column is hidden whenever no hand records exist, whatever the version.
            List<base_hand_info> hand = HandManager.Instance.GetHandModelList();
            if (hand == null || hand.Count == 0)
            {
                colHandName.Visibility = System.Windows.Visibility.Collapsed;
            }

            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.GarbeniaSimple:
                    break;
                case GarviTro.VersionManager.SoftVersionType.Garbenia:
                    break;
                case GarviTro.VersionManager.SoftVersionType.Snack:
                    // Snack hides the cleaner and tag columns of the merged grid. WelreZo hides
                    // only the tag column.
                    colCleaner.Visibility = System.Windows.Visibility.Collapsed;
                    colHandName.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case GarviTro.VersionManager.SoftVersionType.IO:
                    break;
                case GarviTro.VersionManager.SoftVersionType.Cy:
                    break;
                case GarviTro.VersionManager.SoftVersionType.WelreZo:
                    colHandName.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                default:
                    break;
            }

            // Runs last so that the grid shown and BillOrderitemLists follow the bill selected by
            // the query above. With a null sender it only applies the current checkbox state.
            cbMerge_Click(null, null);
        }

        /// <summary>
        /// Rebuilds the bound bill rows for the picker range. strGoodName filters on hand number or
        /// name, and cleaner filters on room pk.
        /// </summary>
        private void LoadData(string strGoodName = "", int cleaner = 0)
        {
            dtStartTime = Convert.ToDateTime(dtpStartDate.SelectedDateTime);
            dtEndTime = Convert.ToDateTime(dtpEndDate.SelectedDateTime);
            BillOrderModelLists.Clear();
            // Keeps only bills with status 2 or 3, ordered by payment time with the earliest
            // first.
            var lsModel = BillsManager.Instance.GetTimeBillOrderDataModelList(this.dtStartTime, this.dtEndTime)
                .Where(e => e.i_status == 2 || e.i_status == 3).OrderBy(e => e.t_pay_time).ToList();
            if (!string.IsNullOrEmpty(strGoodName))
            {
                // The text is matched against the hand number or the hand name. A bill without a
                // hand number is dropped even if its hand name would match.
                lsModel = lsModel.Where(e => !string.IsNullOrEmpty(e.v_hand_no) && (e.v_hand_no.Contains(strGoodName) || (!string.IsNullOrEmpty(e.v_hand_name) && e.v_hand_name.Contains(strGoodName)))).ToList();
            }

            if (cleaner > 0)
            {
                // cleaner is the room pk that QueryDishes found from the room number box. A value
                // of 0 means no room filter.
                lsModel = lsModel.Where(e => e.i_room_pk == cleaner).ToList();
            }

            if (lsModel == null || lsModel.Count == 0)
            {
                // When nothing matched, the grid stays cleared and modelCopy is not reassigned,
                // which QueryDishes reads as an empty result.
                return;
            }
            // These lookups are fetched once for the whole range and then matched to each bill
            // inside the loop.
            var listModel = BillsManager.Instance.GetTimeBillCheckoutInfoModelList(dtStartTime, dtEndTime);
            BillOrderModel newModel = null;
            bill_checkout_info billCheckout = null;
            var lsModelHands = HandManager.Instance.GetHandModelList();
            List<base_room_Info> rooms = RoomInfoManager.Instance.GetRoomInfoModelList();
            List<base_equipment_record> listRecords = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList();
            List<bill_coupon_verification_record> vers = BillsManager.Instance.GetCouponVerificationList(this.dtStartTime, this.dtEndTime);

            foreach (var item in lsModel)
            {
                newModel = new BillOrderModel();
                newModel.OrderDataModel = item;
                // i_jfsc is in seconds and is turned into hours and minutes. For example, 5400 s
                // gives 1.5 h, so the whole part is 1 and the seconds past the hour give 30,
                // shown as "1 hour 30 min". Seconds below a full minute are dropped.
                decimal consumptionTime = decimal.Parse((item.i_jfsc * 1.0 / 3600).ToString());
                int frag = (int)(item.i_jfsc % 3600 / 60);
                newModel.JFSCName = (int)consumptionTime + VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("common_label_hour") + frag + VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("common_label_min");
                // i_ztjfsc is split into hours and minutes the same way for ZTSCName.
                decimal conZTRCJZNameTime = decimal.Parse((item.i_ztjfsc * 1.0 / 3600).ToString());
                frag = (int)(item.i_ztjfsc % 3600 / 60);
                newModel.ZTSCName = (int)conZTRCJZNameTime + VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("common_label_hour") + frag + VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("common_label_min");
                billCheckout = listModel.FirstOrDefault(e => e.v_bills_no == item.v_no);
                // A bill with no checkout record gets an empty one, so CheckoutInfoModel is never
                // null for the reads below.
                if (billCheckout == null)
                {
                    billCheckout = new bill_checkout_info();
                }
                newModel.CheckoutInfoModel = billCheckout;
                // A bill with a hand pk counts as a hand, otherwise one with a room pk counts as a
                // room, otherwise it counts as a phone order. A null pk fails the > 0 test.
                if (item.i_hand_pk != null && item.i_hand_pk > 0 && lsModelHands != null)
                {
                    newModel.StrTypeNo = item.v_hand_no;
                    newModel.StrTypeName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("common_label_hand");
                    newModel.StrTableName = item.v_room_name;
                }
                else if (item.i_room_pk != null && item.i_room_pk > 0 && rooms != null)
                {
                    newModel.StrTableName = item.v_room_name;
                    newModel.StrTypeName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("common_label_room");
                }
                else
                {
                    newModel.StrTypeName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("common_label_phone_order");
                }
                // Each of these three amounts adds two fields. For example, a guest room amount of
                // 50 and a room amount of 80 give a RoomMoney of 130.
                newModel.YouhuiMoney = (decimal)billCheckout.f_fixed_discount + (decimal)billCheckout.f_yhq_discount_money;
                newModel.RoomMoney = (decimal)item.f_guest_room_money + (decimal)item.f_room_money;
                newModel.RoomYouHuiMoney = (decimal)item.f_jm_kt_room_money + (decimal)billCheckout.f_guest_room_yh_money;

                if (listRecords != null)
                {
                    // Sums the prices of the equipment records whose v_dd_no equals this bill's
                    // number. The result is 0 when none match.
                    newModel.QcMoney = listRecords.Where(e => e.v_dd_no == item.v_no).Sum(e => e.f_price.Value);
                }
                newModel.Remark = item.v_mark;

                // For a status 3 bill, the remark comes from the first coupon verification record
                // that has this bill as v_return_no and status 0. Without one, v_mark stays.
                if (item.i_status == 3 && vers != null)
                {
                    var info = vers.FirstOrDefault(e => e.v_return_no == item.v_no && e.i_status == 0);
                    if (info != null)
                    {
                        newModel.Remark = info.v_remark;
                    }
                }

                BillOrderModelLists.Add(newModel);
            }

            // Points modelCopy at the collection just filled so QueryDishes can copy the rows from
            // it.
            modelCopy = BillOrderModelLists;
        }

        //查询
        private void QueryDishes()
        {
            // Any exception is written to the error log, using the inner exception's message when
            // there is one.
            try
            {
                // If the start is after the end, a notice is shown and the current list is left
                // unchanged.
                if (dtpStartDate.SelectedDateTime > dtpEndDate.SelectedDateTime)
                {
                    ZenrarenMessageBox.Show(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("common_des_start_time_more_end_time"), VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("common_button_notice"));
                    return;
                }
                string strGoodName = ZenrarenTextBoxExGoodsName.InputValue;
                int cleanerPK = 0;

                if (!string.IsNullOrEmpty(ZenrarenTextBoxExRoomNo.InputValue))
                {
                    // A room number that matches no room stops the query with a notice. A blank
                    // box means no room filter.
                    var room = RoomInfoManager.Instance.getCzzlLbModelByNo(ZenrarenTextBoxExRoomNo.InputValue);
                    if (room == null)
                    {
                        ZenrarenMessageBox.Show(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("common_des_not_find_phone_wait_room"), VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("common_button_notice"));
                        return;
                    }
                    cleanerPK = room.pk;
                }

                // Cleared first so that an early return in LoadData leaves modelCopy empty for the
                // check below. After an earlier query, modelCopy is no longer the bound
                // collection, so the grid itself is cleared by LoadData.
                modelCopy.Clear();
                LoadData(strGoodName, cleanerPK);

                if (modelCopy.Count == 0)
                {
                    return;
                }

                var model = modelCopy;

                // A new collection with the same rows makes the setter raise a change, and
                // modelCopy stays on the old collection.
                BillOrderModelLists = new ObservableCollection<BillOrderModel>(model);
                if (BillOrderModelLists.Count > 0)
                {
                    dataGridConsumptionList.SelectedIndex = 0;
                }
                else
                {
                    BillOrderitemLists = null;
                    BillPaymentLists = null;
                }

            }
            catch (Exception ex)
            {
                string strEx = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(BusinessDocumentsWindow), "单据查询窗口 查询按钮时报错：" + strEx, ex);
            }


        }

        /// <summary>
        /// Logs the user's name and number, sets the pickers to yesterday from 00:00:00 to
        /// 23:59:59, passes both values through GetMarketingTime, and then queries.
        /// </summary>
        private void btnYestodayDocuments_Click(object sender, RoutedEventArgs e)
        {
            string logMessage = string.Format(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("businessDocuments_log_yesterdayDocuments_click_01"),
                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("BusinessDocumentsLog", logMessage);
            dtpStartDate.SelectedDateTime = Convert.ToDateTime(DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd 00:00:00"));
            dtpEndDate.SelectedDateTime = Convert.ToDateTime(DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd 23:59:59"));
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            QueryDishes();
        }

        /// <summary>
        /// Does the same for today. Window_Loaded and a confirmed payment change also call it, so
        /// both reset the range to today.
        /// </summary>
        private void btnTodayDocuments_Click(object sender, RoutedEventArgs e)
        {
            string logMessage = string.Format(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("businessDocuments_log_todayDocuments_click_01"),
                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("BusinessDocumentsLog", logMessage);
            dtpStartDate.SelectedDateTime = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd 00:00:00"));
            dtpEndDate.SelectedDateTime = Convert.ToDateTime(DateTime.Today.ToString("yyyy-MM-dd 23:59:59"));
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            QueryDishes();
        }

        /// <summary>
        /// With no selection, the order record is cleared and every total goes to zero. Otherwise
        /// the bill's items, payments and totals are loaded by its number.
        /// </summary>
        private void dataGridConsumptionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BillOrderModel model = dataGridConsumptionList.SelectedItem as BillOrderModel;

            if (model == null)
            {
                m_OrderDataModel = null;
                UpdateCosuptionView();
            }
            else
            {
                m_OrderDataModel = model.OrderDataModel;
                dataGridConsumptionListNotNull(model.OrderDataModel.v_no);
            }
        }

        /// <summary>
        /// Loads one bill's item lines and payments into the bound lists and then refreshes the
        /// totals. On an exception, the error is logged and the lists stay as far as they were set.
        /// </summary>
        private void dataGridConsumptionListNotNull(string v_no)
        {
            try
            {
                dishesListSource = BillsManager.Instance.GetBillOrderItemModelList(v_no);
                if (dishesListSource == null)
                {
                    // If the item list is null, the method returns before the payments and totals
                    // are touched, so the previous bill's values stay in place.
                    return;
                }

                // MergeNum writes amount and staff fields into the items it receives, so it gets
                // the list from DeepCloneList rather than dishesListSource.
                var copyDishList = dishesListSource.DeepCloneList();

                if (copyDishList != null)
                {
                    dishes = copyDishList.ToList();
                    dishes = MergeNum(dishes);

                    var empCommissionRecordList = EmployeeManager.Instance.GetEommissionRecordModelListByBillNo(v_no);

                    if (dishes == null)
                    {
                        BillOrderitemLists = null;
                    }
                    else
                    {
                        dishes = VallaNia.Modules.CheckOutPrintManager.CheckOutPrint.ItemsComManager.mergeAddTuiDishes(dishes);
                        foreach (var item in dishes)
                        {
                            // Each merged row takes the staff name of the commission record with
                            // operation type 3 for the same bill and item guid, stored in
                            // v_pinyin_code. A row with no such record gets an empty string.
                            var empCommiss = empCommissionRecordList.FirstOrDefault(e => e.v_dd_no == v_no && e.v_guid == item.v_guid && e.i_operation_type == 3);

                            if (empCommiss != null)
                            {
                                item.v_pinyin_code = empCommiss.v_staff_name;
                            }
                            else
                            {
                                item.v_pinyin_code = "";
                            }
                        }
                        // The merged list is bound whatever the merge checkbox shows.
                        // cbMerge_Click switches to dishesListSource only when the box is clicked.
                        BillOrderitemLists = dishes;
                    }


                }

                BillPaymentLists = BillsManager.Instance.GetBillPaymentModelList(v_no);

                // The detail list goes through mergeAddTuiDishes only after the merged list has
                // been built from the earlier fetch.
                dishesListSource = VallaNia.Modules.CheckOutPrintManager.CheckOutPrint.ItemsComManager.mergeAddTuiDishes(dishesListSource);

                // Runs on the list just bound, after both lists are final, so the f_tc_amount
                // zeroing is not undone by the steps above.
                if (BillOrderitemLists != null)
                {
                    foreach (var item in BillOrderitemLists)
                    {
                        if (item.pk == 0 && item.i_status == 1)
                        {
                            item.f_tc_amount = default(decimal);
                        }
                    }
                }

                // Totals come last because NumberTotal is summed from BillOrderitemLists.
                UpdateCosuptionView();
            }
            catch (Exception ex)
            {
                string strEx = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(BusinessDocumentsWindow), "单据查询窗口 同步菜品数据时报错：" + strEx, ex);
            }
        }



        /// <summary>
        /// Builds one row per key from the bill items, setting the signed, returned and gifted
        /// amount fields and a commission staff text on each kept row. Null or empty input returns
        /// null.
        /// </summary>
        private List<bill_order_item> MergeNum(List<bill_order_item> dishes)
        {
            if (dishes == null || dishes.Count == 0)
            {
                return null;
            }


            string key = null;
            List<bill_order_item> data = new List<bill_order_item>();
            Dictionary<string, bill_order_item> mergeMenu = new Dictionary<string, bill_order_item>();
            bill_order_item orderItem = null;

            // Collects the bill number of every item, repeats included, so the commission records
            // are fetched in one call.
            List<string> billNos = new List<string>();

            foreach (var item in dishes)
            {
                billNos.Add(item.v_bill_no);
            }
            var empCommissionRecordList = EmployeeManager.Instance.GetEommissionRecordModelListByBillNo(billNos);
            foreach (bill_order_item item in dishes)
            {
                var empCommissions = empCommissionRecordList.Where(e => e.v_dd_no == item.v_bill_no).ToList();

                // The key is the goods pk, then "_" and the specs if present, then a type tag and
                // the item pk for the four GoodsType values. For example, goods 12, specs "L",
                // Dish and pk 305 give "12_L_Dish_305". Because pk is part of the key for those
                // types, only items with other type values and the same goods and specs share a
                // key.
                key = item.i_goods_pk.ToString();

                if (!string.IsNullOrEmpty(item.v_specs))
                {
                    key += "_" + item.v_specs;
                }

                switch (item.i_goods_type)
                {
                    case (int)GoodsType.Dish:
                        key += "_Dish_" + item.pk;
                        break;
                    case (int)GoodsType.Wine:
                        key += "_Wine_" + item.pk;
                        break;
                    case (int)GoodsType.Package:
                        key += "_Package_" + item.pk;
                        break;
                    case (int)GoodsType.Service:
                        key += "_Service_" + item.pk;
                        break;
                    default:
                        break;
                }


                // f_dc_amount is the signed quantity. A returned item with f_amount 2 gets
                // f_dc_amount -2 and f_tc_amount 2. A gifted item keeps 2 and sets f_zs_amount to
                // 2.
                item.f_dc_amount = item.f_amount;
                if (item.i_status == (int)ElmeVia.Modules.CheckoutManager.CommodityStatus.CommodityStatusTuiCai)
                {
                    item.f_dc_amount = -item.f_dc_amount;
                    item.f_tc_amount = item.f_amount;
                }
                else if (item.i_status == (int)ElmeVia.Modules.CheckoutManager.CommodityStatus.CommodityStatusZengSong)
                {
                    item.f_zs_amount = item.f_amount;
                }

                // The first item for a key is kept. Later items with the same key are left out,
                // and their amounts are not added to it.
                if (!mergeMenu.ContainsKey(key))
                {
                    data.Add(item);
                    mergeMenu.Add(key, item);
                    orderItem = mergeMenu[key];

                    if (item.i_status == (int)ElmeVia.Modules.CheckoutManager.CommodityStatus.CommodityStatusTuiCai)
                    {
                        orderItem.t_return_operator_time = item.t_return_operator_time;
                        orderItem.i_return_operator_pk = item.i_return_operator_pk;
                        orderItem.v_return_operator_name = item.v_return_operator_name;
                    }

                    orderItem.v_commission_staff_name = "";

                    // Commission records with operation type 2 for this item's guid build the
                    // staff text, each entry ending with a space. The commission type picks the
                    // suffix, and any type other than 0 to 3 gets the edit confirmation text.
                    var empCommissions2 = empCommissions.Where(e => e.v_dd_no == item.v_bill_no && e.v_guid == item.v_guid && e.i_operation_type == 2).ToList();

                    foreach (var staff in empCommissions2)
                    {
                        if (staff.i_commission_type == 0)
                        {
                            orderItem.v_commission_staff_name += staff.v_staff_name + "(" + LanauageManager.GetStringByKey("common_label_sale", "Sale") + VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("common_button_sure") + " ";
                        }
                        else if (staff.i_commission_type == 1)
                        {
                            orderItem.v_commission_staff_name += staff.v_staff_name + "(" + LanauageManager.GetStringByKey("common_label_one_tea", "One tea") + VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("common_button_sure") + " ";
                        }
                        else if (staff.i_commission_type == 2)
                        {
                            orderItem.v_commission_staff_name += staff.v_staff_name + "提成确定" + " ";
                        }
                        else if (staff.i_commission_type == 3)
                        {
                            orderItem.v_commission_staff_name += staff.v_staff_name + "自定义确定" + " ";
                        }
                        else
                        {
                            orderItem.v_commission_staff_name += staff.v_staff_name + "编辑确定" + " ";
                        }
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Recomputes the window totals from the selected row and the current BillOrderitemLists,
        /// or sets every total to zero when no row is selected.
        /// </summary>
        private void UpdateCosuptionView()
        {
            //单据信息
            BillOrderModel model = dataGridConsumptionList.SelectedItem as BillOrderModel;

            if (model != null)
            {
                ConsumptionTotal = (decimal)model.CheckoutInfoModel.f_receivable_money;
                AfterDiscountTotal = (decimal)model.CheckoutInfoModel.f_actual_income_money;
                // A positive discount adds the ratio of actual income to receivable, rounded to 2
                // places. For example, discount 30, receivable 200 and actual 170 give "30(0.85"
                // followed by the label. A receivable of 0 shows a ratio of 0 instead of dividing,
                // and the amount is shown with no decimals.
                if ((decimal)model.CheckoutInfoModel.f_discount_money > 0)
                {
                    if (ConsumptionTotal == 0)
                    {
                        DiscountsTotal = model.CheckoutInfoModel.f_discount_money.Value.ToString("0") + "(" + 0.ToString() + VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("common_des_discount");
                    }
                    else
                    {
                        decimal contotal = Math.Round(AfterDiscountTotal / ConsumptionTotal, 2);
                        DiscountsTotal = model.CheckoutInfoModel.f_discount_money.Value.ToString("0") + "(" + contotal.ToString() + VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("common_des_discount");
                    }

                }
                else
                {
                    DiscountsTotal = model.CheckoutInfoModel.f_discount_money.Value.ToString("0");
                }
                DonateTotal = (decimal)model.CheckoutInfoModel.f_give_money;
                PreferentialTotal = model.YouhuiMoney;
                RoomMoney = model.OrderDataModel.f_room_money.Value;
                ServiceMoney = model.OrderDataModel.f_fwf_money.Value;
                //合计
                if (BillOrderitemLists == null || BillOrderitemLists.Count == 0)
                {
                    NumberTotal = 0;
                }
                else
                {
                    // Counts only positive amounts on rows not marked as returned. For example,
                    // amounts 2, 1 and a returned 1 give 3.
                    NumberTotal = BillOrderitemLists.Where(e => e.f_amount > 0 && e.i_status != (int)ElmeVia.Modules.CheckoutManager.CommodityStatus.CommodityStatusTuiCai).Sum(e => e.f_amount).Value;
                }
                // Reset before the lookup so a bill without a member consumption record shows 0
                // rather than the previous bill's points.
                IntegralTotal = 0;

                if (m_OrderDataModel != null)
                {
                    var memberConsumption = MemberProfileManager.Instance.getHyxfModel(m_OrderDataModel.v_no);
                    if (memberConsumption != null)
                    {
                        IntegralTotal = (decimal)memberConsumption.f_jifen;
                    }
                }

            }
            else
            {
                ConsumptionTotal = 0.00M;
                AfterDiscountTotal = 0.00M;
                DiscountsTotal = "0";
                DonateTotal = 0.00M;
                PreferentialTotal = 0.00M;
                RoomMoney = 0.00M;
                ServiceMoney = 0.00M;
                NumberTotal = 0.00M;
                IntegralTotal = 0.00M;
            }
        }

        //查询
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Queries first, then logs the user and the picker range.
            QueryDishes();
            string logMessage = string.Format(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("businessDocuments_log_search_click_01"),
              PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
            SystemLogger.InsertLoggerToSystem("BusinessDocumentsLog", logMessage);
        }

        //重打印按钮
        private void btnBillsPrintAgain_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilds the print data for the selected bill from stored records and sends it to
            // PrintManager. Nothing happens when no row or order record is selected.
            BillOrderModel model = dataGridConsumptionList.SelectedItem as BillOrderModel;
            if (model == null || model.OrderDataModel == null)
            {
                return;
            }

            string logMessage = string.Format(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("businessDocuments_log_billsPrint_billsPrintAgain_click_01"),
                   PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("BusinessDocumentsLog", logMessage);

            // A bill with a hand pk above 0 prints through the hand template with its distinct
            // v_sp_no values. A null hand pk takes the other branch.
            if (model.OrderDataModel.i_hand_pk > 0)
            {
                List<string> v_sp_nos = new List<string>();
                var lsBillOrderItem = BillsManager.Instance.GetBillOrderItemModelList(model.OrderDataModel.v_no);

                if (lsBillOrderItem != null)
                {
                    foreach (var item in lsBillOrderItem)
                    {
                        if (item.v_sp_no == null)
                        {
                            // A null v_sp_no becomes "" so that null and empty count as a single
                            // value in the list.
                            item.v_sp_no = "";
                        }
                        if (!v_sp_nos.Contains(item.v_sp_no))
                        {
                            v_sp_nos.Add(item.v_sp_no);
                        }
                    }
                }

                var lsBillChecout = BillsManager.Instance.GetBillCheckoutInfoModel(model.OrderDataModel.v_no);

                var handPrintData = CheckOutNewPrintManage.GetReprintHandCheckPrintModel(model.OrderDataModel, lsBillChecout, v_sp_nos, CheckoutType.CheckoutTypeNormal, 0);
                //请求打印
                Dictionary<string, object> dic = new Dictionary<string, object>();
                // The options are sent as JSON. The two branches differ only in the print model
                // and in isAdd, which is true here and false below.
                dic.Add("BillsInfoPrint", handPrintData);
                dic.Add("isAdd", true);
                dic.Add("CheckOutPrintSource", ElmeVia.Modules.CheckOutPrint.CheckOutPrintManager.CheckOutPrintSource.CheckOutSource_CS);
                dic.Add("isFromBusinessDocument", true);
                dic.Add("iSCancellation", 0);
                dic.Add("isCouponPrinted", true);
                dic.Add("isNotAlsoPrintPayMethod", true);
                PrintManager.PrintBillCheckInfo(JsonHelper.ToJson(dic));
            }
            else
            {
                var lsBillOrderItem = BillsManager.Instance.GetBillOrderItemModelList(model.OrderDataModel.v_no);
                var lsBillPayment = BillsManager.Instance.GetBillPaymentModelList(model.OrderDataModel.v_no);
                var lsBillChecout = BillsManager.Instance.GetBillCheckoutInfoModel(model.OrderDataModel.v_no);
                var BillsInfoPrint = CheckOutNewPrintManage.GetReprintPrintInfoModel(model.OrderDataModel, lsBillOrderItem, lsBillPayment, lsBillChecout, CheckoutType.CheckoutTypeNormal, 0);


                //请求打印
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("BillsInfoPrint", BillsInfoPrint);
                dic.Add("isAdd", false);
                dic.Add("CheckOutPrintSource", ElmeVia.Modules.CheckOutPrint.CheckOutPrintManager.CheckOutPrintSource.CheckOutSource_CS);
                dic.Add("isFromBusinessDocument", true);
                dic.Add("iSCancellation", 0);
                dic.Add("isCouponPrinted", true);
                dic.Add("isNotAlsoPrintPayMethod", true);
                PrintManager.PrintBillCheckInfo(JsonHelper.ToJson(dic));
            }
        }

        /// <summary>
        /// When unchecked, shows the detail grid bound to dishesListSource. When checked, or in the
        /// undetermined state, shows the merged grid bound to dishes.
        /// </summary>
        private void cbMerge_Click(object sender, RoutedEventArgs e)
        {
            if (cbMerge.IsChecked == false)
            {
                dataGridConsumptionInfoList.Visibility = Visibility.Visible;
                dataGridConsumptionInfoMergeList.Visibility = Visibility.Collapsed;
                BillOrderitemLists = dishesListSource;
            }
            else
            {
                dataGridConsumptionInfoList.Visibility = Visibility.Collapsed;
                dataGridConsumptionInfoMergeList.Visibility = Visibility.Visible;
                BillOrderitemLists = dishes;
            }
        }

        private void btnReplacePaymentMethod_Click(object sender, RoutedEventArgs e)
        {
            if (SelectBillPayment == null)
            {
                ZenrarenMessageBox.Show("请选择付款方式！", VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("common_button_notice"));
                return;
            }

            // Only i_type 0, HuiYuanRuZhang (1) or GuestRoomTransfers (100) can be changed. The
            // change itself happens in ReplacePaymentMethodWindow.
            if (!(SelectBillPayment.i_type == 0 || SelectBillPayment.i_type == (int)_payMethodType.HuiYuanRuZhang || SelectBillPayment.i_type == (int)_payMethodType.GuestRoomTransfers))
            {
                ZenrarenMessageBox.Show("该类付款方式不能更换！", VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("common_button_notice"));
                return;
            }

            ReplacePaymentMethodWindow win = new ReplacePaymentMethodWindow();
            win.Owner = this;
            win.SelectBillPayment = SelectBillPayment;
            win.ShowDialog();
            // When the dialog reports a change, the list reloads through the today handler, so the
            // range resets to today even if another range was shown.
            if (win.flag)
            {
                btnTodayDocuments_Click(null, null);
            }
        }

        /// <summary>
        /// Writes a search log entry on every key press in the hand box. No query runs here.
        /// </summary>
        private void ZenrarenTextBoxExGoodsName_KeyDown(object sender, KeyEventArgs e)
        {
            string logMessage = string.Format(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("businessDocuments_log_search_click_01"),
                           PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime);
            SystemLogger.InsertLoggerToSystem("BusinessDocumentsLog", logMessage);
        }

        private void InitColumnsVisibility()
        {
            // Room money and room discount columns are hidden by default. Only WelreZo shows them
            // again, and it also hides the tag input and the tag and room columns.
            colEquipQuantity.Visibility = System.Windows.Visibility.Collapsed;
            colEquipmentPrice.Visibility = System.Windows.Visibility.Collapsed;
            // Snack and WelreZo both hide the hand label, the hand text box, and the menu name and
            // price columns. WelreZo also shows the two equipment columns again.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {

                case GarviTro.VersionManager.SoftVersionType.Snack:
                    lbHand.Visibility = System.Windows.Visibility.Collapsed;
                    ZenrarenTextBoxExGoodsName.Visibility = System.Windows.Visibility.Collapsed;
                    colMenuName.Visibility = System.Windows.Visibility.Collapsed;
                    colMerchandisePrice.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case GarviTro.VersionManager.SoftVersionType.WelreZo:
                    lbHand.Visibility = System.Windows.Visibility.Collapsed;
                    ZenrarenTextBoxExGoodsName.Visibility = System.Windows.Visibility.Collapsed;
                    colMenuName.Visibility = System.Windows.Visibility.Collapsed;
                    colMerchandisePrice.Visibility = System.Windows.Visibility.Collapsed;
                    colEquipQuantity.Visibility = System.Windows.Visibility.Visible;
                    colEquipmentPrice.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 账单明细的商品类型（bill_order_item.i_goods_type：0 服务项目，1 商品，2 套餐，见 ItemsComManager；酒水没有单独的取值）
    /// </summary>
    public enum GoodsType
    {
        Service = 0,
        Dish = 1,
        Package = 2,
        /// <summary>
        /// An i_goods_type equal to one of these four values adds its tag and the item pk to
        /// MergeNum's key. Any other value adds neither.
        /// </summary>
        Wine = 100
    }

    /// <summary>
    /// 付款记录的支付类型（bill_payment.i_type，即 base_cashier_way.i_payment_type，与 PaymentWay.PaymentType 同值：1 会员卡；客房转账没有已存的取值）
    /// </summary>
    public enum _payMethodType
    {
        /// <summary>
        /// btnReplacePaymentMethod_Click allows a change only for these two values and for 0.
        /// </summary>
        HuiYuanRuZhang = 1,
        GuestRoomTransfers = 100
    }
}
