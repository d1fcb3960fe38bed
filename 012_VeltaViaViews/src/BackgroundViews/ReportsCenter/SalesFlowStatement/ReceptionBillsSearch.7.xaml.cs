/*
 * Drives a window that searches reception bills and lists them with running totals. LoadCashWay
 * and LoadUserData fill the filter combo boxes, each headed by an "all" entry with code -99999.
 * SearchBillData clears the grid and starts a background task that filters the bills. For each
 * bill it updates a progress percentage and hands the bill to AnalysisBillOrderItemData. That
 * method derives per-bill counts and sums, then on the UI thread refreshes the summary labels
 * through SearchSalesFlow and appends the bill to CategoryDataLists; a continuation hides the
 * loading mask when the task ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro;
using GarviTro.Common;
using ElmeVia;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    /// <summary>
    /// ReceptionBillsSearch.xaml 的交互逻辑 - 接待账单查询
    /// </summary>
	public partial class ReceptionBillsSearch : WindowBase
	{
        /// <summary>
        /// 显示方式
        /// </summary>
        private string timeFlag;

        /// <summary>
        /// Fills the payment-way filter. The first entry (-99999) means every payment way. The
        /// second has an empty Id, which the search turns into the zenraren_vip_001 text when
        /// matching a bill's v_pmt_ways. Each enabled cashier way follows, with its category code
        /// as Id.
        /// </summary>
        private void LoadCashWay()
        {
            // Clearing first keeps repeated loads from stacking duplicate entries.
            this.comboBoxCashPaymentWay.Items.Clear();

            this.comboBoxCashPaymentWay.Items.Add(new { Id = "-99999", Text = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("tzxquanbu") });
            this.comboBoxCashPaymentWay.Items.Add(new { Id = "", Text = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("v_money") });
            
            List<GarviTro.base_cashier_way> cashWays = DataContext.GetAllCashWays();
            // Only ways with i_disable_flag 0 are offered; any other flag value hides the way.
            cashWays = cashWays.Where(e => e.i_disable_flag == 0).ToList();
            for (int i = 0; i < cashWays.Count; i++) {
                // Known category codes get a localized display name in place of the stored v_name;
                // a code outside this chain, such as "3", keeps the name it was stored with.
                if (cashWays[i].v_category.Equals("1")) {
                    cashWays[i].v_name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("v_xj");//现金
                } else if (cashWays[i].v_category.Equals("2")) {
                    cashWays[i].v_name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("v_sk");//刷卡
                } else if (cashWays[i].v_category.Equals("5")) {
                    cashWays[i].v_name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("v_rmb");//人民币
                } else if (cashWays[i].v_category.Equals("6")) {
                    cashWays[i].v_name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("v_dou");//团购抵用
                } else if (cashWays[i].v_category.Equals("12")) {
                    cashWays[i].v_name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("v_gw");//购物
                } else if (cashWays[i].v_category.Equals("16")) {
                    cashWays[i].v_name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("v_ttbl");//投币
                } else if (cashWays[i].v_category.Equals("13")) {
                    cashWays[i].v_name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("v_ffcash");//第三方现金
                } else if (cashWays[i].v_category.Equals("17")) {
                    cashWays[i].v_name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("v_pos");//POS
                } else if (cashWays[i].v_category.Equals("14")) {
                    cashWays[i].v_name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("v_ppzf");
                } else if (cashWays[i].v_category.Equals("21")) {
                    cashWays[i].v_name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("v_gjps");
                } else if (cashWays[i].v_category.Equals("15")) {
                    cashWays[i].v_name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("v_ewm");//二维码支付
                } else if (cashWays[i].v_category.Equals("7")) {
                    cashWays[i].v_name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("v_wfts");//网费
                } else if (cashWays[i].v_category.Equals("8")) {
                    cashWays[i].v_name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("v_jfdy");//积分抵用
                } else if (cashWays[i].v_category.Equals("9")) {
                    cashWays[i].v_name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("v_hycz");//储值
                }
                // The Id is the category code, so the search filter looks for that code inside a
                // bill's v_pmt_ways text.
                this.comboBoxCashPaymentWay.Items.Add(new { Id = cashWays[i].v_category, Text = cashWays[i].v_name });
            }
            // Index 0 is the "all" entry, so a fresh load applies no payment filter.
            this.comboBoxCashPaymentWay.SelectedIndex = 0;

        }
        /// <summary>
        /// Both employee filters get the same list: an "all" entry with code -99999, then every
        /// user returned for the shop. The search compares the selected v_mac_code with a bill's
        /// opening or settling employee.
        /// </summary>
        private void LoadUserData()
        {
            this.comboBoxOpenEmp.Items.Clear();
            this.comboxUnderEmp.Items.Clear();
            this.comboBoxOpenEmp.Items.Add(new VMacCodeType() { v_mac_code = "-99999", v_mac_name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("tzxquanbu") });
            this.comboxUnderEmp.Items.Add(new VMacCodeType() { v_mac_code = "-99999", v_mac_name = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("tzxquanbu") });

            List<VMacCodeType> users = ZenrarenCashierOperation.Instance().GetUserByShopCode();
            foreach (VMacCodeType user in users)
            {

                this.comboBoxOpenEmp.Items.Add(user);
                this.comboxUnderEmp.Items.Add(user);
            }
            // Selecting index 0 starts both filters at "all".
            comboxUnderEmp.SelectedIndex = 0;
            comboBoxOpenEmp.SelectedIndex = 0;
        }

        /// <summary>
        /// When sender is not null it must be a Button, because it is cast and re-enabled when the
        /// search ends; pass null when the search is not started from a button.
        /// </summary>
        private void SearchBillData(object sender)
        {
            // The mask stays busy until executeOverCallback runs, which happens whether the task
            // finishes or throws.
            this.LoadingMask.IsBusy = true;
            this.LoadingMask.TextBlockShowText.Text = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("mssjjc");//正在加载数据
            // Lists are emptied before the task starts, because rows are appended one by one as
            // bills are analysed and the running totals are recomputed from these lists.
            this.CategoryDataLists.Clear();
            this.ItemSalesList.Clear();
            (this.labelsTotalSales as System.Windows.Controls.Label).Content =VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("tallcl") ;
            (this.labelsTotalSalesAmount as System.Windows.Controls.Label).Content =VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("tallcl") ;
            (this.labelsTotalPeople as System.Windows.Controls.Label).Content = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("tallrs");
            (this.labelsTotalRoomMoney as System.Windows.Controls.Label).Content =VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("tallcl") ;
            (this.labelsTotalJsMoney as System.Windows.Controls.Label).Content =VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("tallcl") ;
            (this.labelsTotalFwfMoney as System.Windows.Controls.Label).Content =VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey(  "tallcl") ;
            (this.labelsTotalZjMoney as System.Windows.Controls.Label).Content = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("tallcl");
            (this.labelsTotalZjxfMoney as System.Windows.Controls.Label).Content =VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("tallcl") ;
            (this.labelsTotalQcczMoney as System.Windows.Controls.Label).Content =VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("tallcl") ;

            // With Show all checked the mark filter is the empty string, which every v_mark
            // contains; otherwise only bills whose mark contains the tzxyhx text pass.
            String fh = this.checkedBoxShowAll.IsChecked == true ? "" : VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("tzxyhx");
            // Read here on the UI thread; the background task uses this copy.
            String handNo = this.searchContainText.Text;
            // Decimal keeps the progress division from truncating: with an int, 3 * 100 / 8 would
            // give 37 before rounding.
            decimal indexCount = 0;
            List<GarviTro.bill_order_data> orderData = null;

            void execute_SHowCLick()
            {
                // Percentage of bills handled so far. Example: the 3rd of 8 bills gives 300 / 8 =
                // 37.5, which Math.Round's default to-even rounding makes 38. Only called inside
                // the loop, so orderData holds at least one bill here.
                decimal lvValue = Math.Round((indexCount * 100) / orderData.Count, 0);
                this.LoadingMask.TextBlockShowText.Text = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("mssjjcz") + lvValue.ToString() + "%";
            }

            // Runs on a background task. Every combo box filter treats a null selection or the
            // "-99999" entry as "all". In the payment filter, the empty-Id entry is matched
            // against the zenraren_vip_001 text instead of a category code. The date range applies
            // to d_time or d_settle_time, depending on which radio button is checked. At most 2000
            // bills are fetched.
            void executeMainThread()
            {
                //查询登记单
                orderData = DataContext.GetAllBillOrderDatas()
                .Where(item => item.i_status != 2)
                .Where(item => item.v_mark.Contains(fh))
                .Where(item => this.comboBoxOpenEmp.SelectedValue == null || this.comboBoxOpenEmp.SelectedValue.Equals("-99999") || object.Equals(item.v_open_emp_mac, this.comboBoxOpenEmp.SelectedValue))
                .Where(item => this.comboxUnderEmp.SelectedValue == null || this.comboxUnderEmp.SelectedValue.Equals("-99999") || object.Equals(item.v_settle_emp_mac, this.comboxUnderEmp.SelectedValue))
                .Where(item => this.comboBoxCashPaymentWay.SelectedValue == null || this.comboBoxCashPaymentWay.SelectedValue.Equals("-99999") || item.v_pmt_ways.Contains(string.IsNullOrEmpty(this.comboBoxCashPaymentWay.SelectedValue.ToString()) ? VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("zenraren_vip_001") : this.comboBoxCashPaymentWay.SelectedValue.ToString()))
                .Where(item => this.box_searchShopType.SelectedValue == null || this.box_searchShopType.SelectedValue.Equals("0") || item.i_shop_type == Convert.ToInt16(this.box_searchShopType.SelectedValue))
                .Where(item => this.radioButton_ByDate.IsChecked != true || (item.d_time >= this.StartTime.SelectedDateTime && item.d_time <= this.EndTime.SelectedDateTime))
                .Where(item => this.radioButton_ByBillTime.IsChecked != true || (item.d_settle_time >= this.StartTime.SelectedDateTime && item.d_settle_time <= this.EndTime.SelectedDateTime))
                .Take(2000)
                .ToList();
                // The hand-number filter runs after the 2000 cap, so it narrows the capped list;
                // bills with no v_hand_no are dropped whenever search text was entered.
                if (!string.IsNullOrEmpty(handNo))
                {
                    orderData = orderData.Where(item => !string.IsNullOrEmpty(item.v_hand_no) && (item.v_hand_no.Contains(handNo) || item.v_hand_name.Contains(handNo))).ToList();
                }

                // Each bill first updates the progress text synchronously on the UI thread, then
                // is analysed, which itself adds the row on the UI thread.
                foreach (GarviTro.bill_order_data item in orderData)
                {
                    indexCount++;
                    this.Dispatcher.Invoke(new Action(execute_SHowCLick));
                    this.AnalysisBillOrderItemData(item);
                }
            }

            // Runs on the UI thread after the task completes, faulted or not.
            void executeOverCallback()
            {
                // Records the finish time under the window title and timeFlag.
                RunTimeMonitorHelper.SetRunTimeItem(this.Title, this.timeFlag, DateTime.Now);
                this.LoadingMask.IsBusy = false;
                if (sender != null) this.SetButtonIsEnable((Button)sender, true);
            }

            // ContinueWith without options fires on any completion, so the mask is cleared and the
            // button restored even if filtering throws.
            System.Threading.Tasks.Task.Factory.StartNew(executeMainThread).ContinueWith(e => this.Dispatcher.Invoke(new Action(executeOverCallback)));
        }

        /// <summary>
        /// Fills the display fields of one bill, then appends it to CategoryDataLists on the UI
        /// thread. The sums from itemWaters come from rows already in the list, not from this bill.
        /// Every row there must have BillItem.i_order_item_type set, since .Value is read directly.
        /// </summary>
        private void AnalysisBillOrderItemData(bill_order_data item)
        {
            List<DataGridItemWater> itemWaters = this.CategoryDataLists.Where(e => e.BillItem.i_order_item_type.Value != 1).ToList();
            decimal totalMoney = itemWaters.Sum(e => e.f_amount);
            decimal totalReceivedMoney = itemWaters.Sum(e => e.f_total_money);
            int peopleNumber = itemWaters.Sum(e => e.PeopleNumber.ConvertObjectToInt());
            var roomMoney = itemWaters.Sum(e => e.RoomMoney.ConvertObjectToDecimal());
            var JSMoney = itemWaters.Sum(e => e.JsMoney.ConvertObjectToDecimal());
            var FWMoney = itemWaters.Sum(e => e.FwMoney.ConvertObjectToDecimal());
            var ZjMoney = itemWaters.Sum(e => e.ZjMoney.ConvertObjectToDecimal());
            var ZjxfMoney = itemWaters.Sum(e => e.ZjxfMoney.ConvertObjectToDecimal());
            var QcczMoney = itemWaters.Sum(e => e.QcczMoney.ConvertObjectToDecimal());
            // Every time rule needs f_checkout_money and f_tipping_money set, as .Value throws on
            // null; the same checkout sum is stored in both Costs and RoomConsume.
            decimal totalCosts = item.EmpTimeRules.Sum(e => e.f_checkout_money.Value);
            decimal totaltipMoney = item.EmpTimeRules.Sum(e => e.f_tipping_money.Value);
            // Each equipment row needs a price for the same reason.
            decimal totalEquipment = item.EquipmentList.Sum(e=>e.f_price.Value);
            // A count of commissions with operation type 3 (null counts as 0), not a money sum; it
            // must be taken before the next line drops those rows.
            decimal totalProject = item.Commissions.Where(e => e.i_operation_type.GetValueOrDefault() == 3).Count();
            // Keeps only commissions of type 0 that are not type-3 operations, replacing the
            // bill's own list.
            item.Commissions = item.Commissions.Where(e => (e.i_commission_type == 0 && e.i_operation_type.GetValueOrDefault() != 3)).ToList();
            item.ProjectIncome = totalProject;
            decimal totalRoomLen = item.EmpTimeRules.Sum(e => e.f_checkout_money.Value);
            decimal totaltipRoomMoney = item.EmpTimeRules.Sum(e => e.f_tipping_money.Value);
            // Without GetValueOrDefault, a row whose i_goods_type is null is not counted here.
            decimal totalRoomNumber = item.OrderItems.Where(e => e.i_goods_type == 0).Count();

            // These goods and prestore figures are row counts by type code, though stored in
            // fields named as money. Example: three type-1 order items give CardConsume 3.
            decimal totalCardMoney = item.OrderItems.Where(e => e.i_goods_type.GetValueOrDefault() == 1).Count();
            decimal totalConsumableMoney = item.OrderItems.Where(e => e.i_goods_type.GetValueOrDefault() == 2).Count();
            decimal totalShopMoney = item.OrderItems.Where(e=>e.i_goods_type.GetValueOrDefault()==-1).Count();
            // As with the room count, rows with a null i_item_classify are not counted as 0.
            decimal totalWashMoney = item.PrestoreItems.Where(e => e.i_item_classify == 0).Count();
            decimal totalKtMoney = item.PrestoreItems.Where(e => e.i_item_classify.GetValueOrDefault() == 1).Count();
            decimal totalGmMoney = item.PrestoreItems.Where(e => e.i_item_classify.GetValueOrDefault() == 2).Count();

            item.ProjectAmount = totalProject;
            item.PeopleNumber = peopleNumber;
            item.RoomNumber = totalRoomNumber;
            item.RoomConsume = totalRoomLen;
            item.RoomTip = totaltipRoomMoney;
            item.CardConsume = totalCardMoney;
            item.ConsumableMoney = totalConsumableMoney;
            item.ShopMoney = totalShopMoney;
            item.GivingMoney = totalGmMoney;
            item.KickbackMoney = totalKtMoney;
            item.WashMoney = totalWashMoney;
            item.EquipmentAmount = totalEquipment;
            item.MoneyData = totalReceivedMoney;
            item.Costs = totalCosts;
            item.TipMoney = totaltipMoney;
            // BillItem takes the people count and money sums computed above from
            // CategoryDataLists.
            item.BillItem.PeopleNumber = peopleNumber;
            item.BillItem.RoomMoney = roomMoney;
            item.BillItem.FwMoney = FWMoney;
            item.BillItem.JsMoney = JSMoney;
            item.BillItem.ZjMoney = ZjMoney;

            item.BillItem.ZjxfMoney = ZjxfMoney;
            item.BillItem.QcczMoney = QcczMoney;
            // SearchSalesFlow runs before the Add, so the labels show the totals of rows already
            // listed, without this bill.
            void execute()
            {
                this.SearchSalesFlow();
                CategoryDataLists.Add(item);
            }
            // Invoke blocks the background task until the row is added, so rows appear in bill
            // order.
            this.Dispatcher.Invoke(new Action(execute));

        }

        /// <summary>
        /// Recomputes the summary labels from the current rows, leaving out rows that lack a
        /// BillItem or an i_order_item_type, or whose type is 1. The goods labels take their sums
        /// from ItemSalesList.
        /// </summary>
        private void SearchSalesFlow()
        {
            List<DataGridItemWater> itemWaters = this.CategoryDataLists.Where(e => e.BillItem != null && e.BillItem.i_order_item_type.HasValue && e.BillItem.i_order_item_type.Value != 1).ToList();
            decimal totalMoney = itemWaters.Sum(e => e.f_amount);

            decimal totalReceivedMoney = itemWaters.Sum(e => e.f_total_money);
            int peopleNumber = itemWaters.Sum(e => e.PeopleNumber.ConvertObjectToInt());
            var roomMoney = itemWaters.Sum(e => e.RoomMoney.ConvertObjectToDecimal());
            var JSMoney = itemWaters.Sum(e => e.JsMoney.ConvertObjectToDecimal());
            var FWMoney = itemWaters.Sum(e => e.FwMoney.ConvertObjectToDecimal());

            var ZjMoney = itemWaters.Sum(e => e.ZjMoney.ConvertObjectToDecimal());
            var ZjxfMoney = itemWaters.Sum(e => e.ZjxfMoney.ConvertObjectToDecimal());
            var QcczMoney = itemWaters.Sum(e => e.QcczMoney.ConvertObjectToDecimal());

            (this.labelsTotalSales as System.Windows.Controls.Label).Content = totalReceivedMoney;
            (this.labelsTotalSalesAmount as System.Windows.Controls.Label).Content = totalMoney;
            (this.labelsTotalPeople as System.Windows.Controls.Label).Content = peopleNumber;
            (this.labelsTotalRoomMoney as System.Windows.Controls.Label).Content = roomMoney;
            (this.labelsTotalJsMoney as System.Windows.Controls.Label).Content = JSMoney;
            (this.labelsTotalFwfMoney as System.Windows.Controls.Label).Content = FWMoney;
            (this.labelsTotalZjMoney as System.Windows.Controls.Label).Content = ZjMoney;
            (this.labelsTotalZjxfMoney as System.Windows.Controls.Label).Content = ZjxfMoney;
            (this.labelsTotalQcczMoney as System.Windows.Controls.Label).Content = QcczMoney;

            //商品
            ((System.Windows.Controls.ContentControl)this.labelsTotalRoomMoney4).Content = this.ItemSalesList.Sum(e => e.YjAmount) + this.ItemSalesList.Sum(e => e.WjAmount);
            ((System.Windows.Controls.ContentControl)this.labelsTotalJsMoney4).Content = this.ItemSalesList.Sum(e => e.YmMoney);
            ((System.Windows.Controls.ContentControl)this.labelsTotalZjMoney4).Content = this.ItemSalesList.Sum(e => e.SsMoney);
        }
        /// <summary>
        /// Copies the amounts of item onto every other row with the same GoodsId, then calls
        /// UpdateItem on every row at its position, changed or not. index counts rows in iteration
        /// order and must match their position in ItemSalesList.
        /// </summary>
        private void UpdateDataGridItemSalesList(ItemSalesModel item)
        {
            Int32 index = 0;
            foreach (var tempItem in this.ItemSalesList)
            {
                if (item != tempItem && item.GoodsId == tempItem.GoodsId)
                {
                    tempItem.YjAmount = item.YjAmount;
                    tempItem.WjAmount = item.WjAmount;
                    tempItem.YmMoney = item.YmMoney;
                    tempItem.ThMoney = item.ThMoney;
                    tempItem.SsMoney = item.SsMoney;
                }
                this.ItemSalesList.UpdateItem(index, tempItem);
                index++;
            }
        }

        /// <summary>
        /// Quick date buttons, chosen by the clicked button's Name; any other name leaves the range
        /// as it is.
        /// </summary>
        private void DateQuickSelection_Click(object sender, RoutedEventArgs e)
        {
            switch ((((System.Windows.Controls.Button)(sender))).Name)
            {
                case "dateQuick1":
                    // Today from midnight to the current moment; at 15:30 the range is 00:00 to
                    // 15:30 today.
                    this.StartTime.SelectedDateTime = DateTime.Now.Date;
                    this.EndTime.SelectedDateTime = DateTime.Now;
                    break;
                case "dateQuick2":
                    // The whole of yesterday, 00:00:00 to 23:59:59; a time within the last second
                    // of that day falls after the end of the range.
                    this.StartTime.SelectedDateTime = DateTime.Now.Date.AddDays(-1);
                    this.EndTime.SelectedDateTime = DateTime.Now.Date.AddDays(-1) + new TimeSpan(23, 59, 59);
                    break;
                case "dateQuick3":
                    // From DateTime.MinValue to now, so every earlier date passes the date filter.
                    this.StartTime.SelectedDateTime = DateTime.MinValue;
                    this.EndTime.SelectedDateTime = DateTime.Now;
                    break;
            }
        }
    }
}
