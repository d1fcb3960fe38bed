/*
 * Builds a front-desk item sales report. On load it fills the date range and the filter combo
 * boxes, then runs a first search. A search collects order lines, unpaid prestore lines converted
 * into order lines, or both, according to the checkout type. It narrows them by item kind, goods
 * type, name and cashier, then groups them per goods and type into DataGridGoodsSellMargin rows
 * with quantity and money totals, and writes the summary labels. The search is queued on the UI
 * dispatcher while IsBusyVisibility shows a busy state. A double-click opens the selected row's
 * lines in a detail window, and export and print work from the grid's current contents.
 */
#pragma warning disable CS0618
namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Threading.Tasks;
    using CalneZa.UI;
    using FenteTia.Controls.Buttons;
    using FenteTia.Controls.ComboBoxs;
    using FenteTia.Controls.DataGrids;
    using FenteTia.Controls.Labels;
    using FenteTia.Controls.Loadings;
    using FenteTia.Controls.TextBoxs;
    using FenteTia.Template;
    using GarviTro.BLL.BillsManagement;
    using GarviTro.BLL.GoodsManagement;
    using GarviTro.BLL.Login;
    using GarviTro;
    using VeltaVia.Modules.Common;
    using VeltaVia.Modules.LogManager;
    using VeltaVia.Modules.StaticVariables;
    using VeltaVia.Modules.PrintHelper;
    using ElmeVia.Modules.ItemsManager;

    /// <summary>
    /// Interaction logic for FrontItemSellStatementWindow.xaml
    /// </summary>
    public partial class FrontItemSellStatementWindow : WindowBase
    {
        /// <summary>
        /// Backing field for the busy state that BtnSearch_Click shows before a search and hides
        /// after it; the setter raises a change notification.
        /// </summary>
        private Visibility _isBusyVisibility;

        public Visibility IsBusyVisibility
        {
            get
            {
                return this._isBusyVisibility;
            }
            set
            {
                this._isBusyVisibility = value;

                this.OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// Starts as an empty instance, so GetSearchItems can read pk and v_parent_no before any
        /// goods type is chosen; BtnSearch_Click skips the search only when this is null.
        /// </summary>
        private base_goods_type _selectGoodsTypeData = new base_goods_type();

        public base_goods_type SelectGoodsTypeData
        {
            get
            {
                return _selectGoodsTypeData;
            }
            set
            {
                _selectGoodsTypeData = value;
                OnPropertyChanged("SelectGoodsTypeData");
            }
        }

        /// <summary>
        /// Row selected in TzxDataGrid; while it is null a double-click opens nothing.
        /// </summary>
        private Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry.DataGridGoodsSellMargin _selectSellMarginData = null;

        public Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry.DataGridGoodsSellMargin SelectSellMarginData
        {
            get
            {
                return _selectSellMarginData;
            }
            set
            {
                _selectSellMarginData = value;
                OnPropertyChanged("SelectSellMarginData");
            }
        }

        /// <summary>
        /// Entries are added to this list in place by initSystemUserAccountList, so a change
        /// notification is raised only when the whole list is replaced through the setter.
        /// </summary>
        private List<base_user_account> _userAccountDataLists = new List<base_user_account>();

        public List<base_user_account> UserAccountDataLists
        {
            get
            {
                return _userAccountDataLists;
            }
            set
            {
                _userAccountDataLists = value;
                OnPropertyChanged("UserAccountDataLists");
            }
        }

        /// <summary>
        /// Chosen cashier; GetSearchItems filters by operator only when pk is above zero, so the
        /// sentinel with pk -1 means every cashier.
        /// </summary>
        private base_user_account _selectUserData = new base_user_account();

        public base_user_account SelectUserData
        {
            get
            {
                return _selectUserData;
            }
            set
            {
                _selectUserData = value;
                OnPropertyChanged("SelectUserData");
            }
        }

        public FrontItemSellStatementWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets defaults and runs a first search; the search must come last because GetSearchItems
        /// reads every control filled here.
        /// </summary>
        private void Windows_Loaded(object e, RoutedEventArgs i)
        {
            // Start defaults to midnight today and end to the current moment; both are then passed
            // through GetMarketingTime further down.
            this.dtpStartDate.SelectedDateTime = DateTime.Today;
            this.dtpEndDate.SelectedDateTime = DateTime.Now;
            //获取用户账户列表数据
            this.initSystemUserAccountList();

            // The order of these entries matters: GetSearchItems and
            // TzxComboBoxItemsType_SelectionChanged switch on SelectedIndex 0, 1 and 2.
            this.TzxComboBoxItemsType.Items.Add("全部");
            this.TzxComboBoxItemsType.Items.Add("商品");
            this.TzxComboBoxItemsType.Items.Add("服务项目");
            this.TzxComboBoxItemsType.SelectedIndex = 0;

            // GetSearchItems switches on this index: 0 takes order lines and prestore lines, 1
            // takes order lines only, 2 takes prestore lines only.
            this.TzxComboBoxCheckOutType.Items.Add("全部");
            this.TzxComboBoxCheckOutType.Items.Add("点单");
            this.TzxComboBoxCheckOutType.Items.Add("寄存");
            this.TzxComboBoxCheckOutType.SelectedIndex = 0;

            // GetMarketingTime is given true for the start boundary and false for the end
            // boundary, and the adjusted values replace the plain dates.
            this.dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);

            // Passing null sender and args is harmless because the handler reads neither.
            this.BtnSearch_Click(null, null);
        }

        private void initSystemUserAccountList()
        {
            // Sentinel account placed at index 0 so the cashier combo offers a no-filter choice;
            // its pk of -1 fails the pk > 0 test in GetSearchItems.
            base_user_account nullAccount = new base_user_account();
            nullAccount.pk = -1;
            nullAccount.v_name = "全部";
            this.UserAccountDataLists.Add(nullAccount);
            List<base_user_account> accountLists = LoginManager.Instance.GetAccountModelList();
            this.UserAccountDataLists.AddRange(accountLists);
            // Index 0 selects the sentinel, so the first search covers every cashier.
            TzxComboBoxCashier.SelectedIndex = 0;
        }

        private void BtnExport_Click(object e, RoutedEventArgs i)
        {
            // Exports the grid's current rows, then writes a system log entry with the current
            // user's name and account number.
            ExportDataHelper.ExportDataGridSaveAs(true, this.TzxDataGrid, this.LoadingMask);
            string content = string.Format("导出前台商品销售列表 操作人:{0} 账号:{1}",
                PublicVariables.CurrentUser.v_name,
                PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("前台商品销售列表", content, 0);
        }

        /// <summary>
        /// 点击搜索事件处理
        /// </summary>
        private void BtnSearch_Click(object e, RoutedEventArgs i)
        {
            // No search runs without a goods type, because GetSearchItems dereferences
            // SelectGoodsTypeData.
            if (this.SelectGoodsTypeData == null)
                return;
            this.IsBusyVisibility = Visibility.Visible;

            // The task does nothing but queue work back onto the UI dispatcher, so the query and
            // grid updates still run on the UI thread. Background priority ranks below rendering,
            // so the visible busy state can be drawn before the work starts.
            Task.Factory.StartNew(() =>
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                        new Action(() =>
                        {
                            //查询并统计数据
                            SearchAndStaticData();

                            // Reached even when the statistics fail, because SearchAndStaticData
                            // logs exceptions from its try block instead of rethrowing them.
                            this.IsBusyVisibility = Visibility.Collapsed;
                        }));
            });
        }

        private void SearchAndStaticData()
        {
            // Clearing before the query means a failed or empty search never leaves the previous
            // results on screen.
            this.ClearData();
            try
            {
                //根据条件获取商品销售明细
                List<bill_order_item> itemList = GetSearchItems();
                // labelsSxAmount is not reset here, but ClearData has already set it to "--".
                if (itemList == null || itemList.Count == 0)
                {
                    this.TzxDataGrid.ItemsSource = null;
                    this.labelsTotalAmount.Content = "--";
                    this.labelsJmAmount.Content = "--";
                    this.labelsYouMianMoney.Content = "--";
                    this.labelsXiaoShouMoney.Content = "--";
                    return;
                }
                // One grid row per distinct (goods pk, type pk) pair, so the same goods recorded
                // under two types gives two rows.
                var itemLists = (from item in itemList
                                 group item by new { item.i_goods_pk, item.i_type_pk } into g
                                 select new
                                 {
                                     i_goods_pk = g.Key.i_goods_pk,
                                     i_type_pk = g.Key.i_type_pk
                                 }).ToList();

                Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry.DataGridGoodsSellMargin itemMadel = null;
                List<Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry.DataGridGoodsSellMargin> ItemMargin = new List<Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry.DataGridGoodsSellMargin>();
                //统计数据
                foreach (var item in itemLists)
                {
                    itemMadel = new Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry.DataGridGoodsSellMargin();
                    // Lines with status 1 are dropped unless v_mark equals the given literal. This
                    // filtered list feeds every total below and is what the detail window later
                    // shows.
                    itemMadel.BillOrderItemList = itemList.Where(e => e.i_goods_pk == item.i_goods_pk && (e.i_status != 1 || (e.i_status == 1 && e.v_mark == "退菜")) && e.i_type_pk == item.i_type_pk).ToList();
                    // Taken from the unfiltered list, so it is never null here: the pair came from
                    // these same lines. It supplies the descriptive columns even when every line
                    // was dropped by the status filter.
                    itemMadel.BillOrderItem = itemList.Where(e => e.i_goods_pk == item.i_goods_pk && e.i_type_pk == item.i_type_pk).FirstOrDefault();//列表项维护商品信息（详情中为统计信息）
                    itemMadel.StrNo = itemMadel.BillOrderItem.v_goods_no;
                    itemMadel.StrName = itemMadel.BillOrderItem.v_goods_name;
                    itemMadel.Assistantcode = itemMadel.BillOrderItem.v_assistant_code;
                    itemMadel.Specs = itemMadel.BillOrderItem.v_specs;
                    itemMadel.UnitName = itemMadel.BillOrderItem.v_unit_name;
                    itemMadel.TypeName = itemMadel.BillOrderItem.v_type_name;

                    // Lines split by the sign of f_amount; zero-quantity lines fall into neither
                    // list. With lines of +3, +2 and -1, Amount is 5, JMAmount is 1 and SXAmount
                    // is 4.
                    List<bill_order_item> XFList = itemMadel.BillOrderItemList.Where(e => e.f_amount < 0).ToList();
                    List<bill_order_item> TCList = itemMadel.BillOrderItemList.Where(e => e.f_amount > 0).ToList();
                    // Current retail price from the goods or service record, falling back to the
                    // line's own price in getItemPrice.
                    itemMadel.PurchasePrice = getItemPrice(itemMadel.BillOrderItem);//销售价格
                    // The sum includes the negative-quantity lines, so their money offsets the
                    // positive lines.
                    itemMadel.Totalmoney = itemMadel.BillOrderItemList.Sum(e => e.f_total_money.Value);//销售金额
                    itemMadel.Amount = TCList.Sum(e => e.f_amount.Value);//总销售数量
                    itemMadel.JMAmount = -XFList.Sum(e => e.f_amount.Value);
                    itemMadel.SXAmount = itemMadel.Amount - itemMadel.JMAmount;
                    //数量毛利率=销售总金额/详单销售数量
                    if (itemMadel.Amount != 0)
                    {
                        itemMadel.GrossMargin = itemMadel.Totalmoney / itemMadel.Amount;
                    }
                    else
                    {
                        itemMadel.GrossMargin = 0;
                    }
                    //毛利= 销售总企业 - 销售成本
                    foreach (var item1 in TCList)
                    {
                        // Adds list value minus charged money for each positive line, and then the
                        // negated money of the negative lines. A line of 2 at 10 charged 18 adds
                        // 2, and a negative line with money -5 then adds 5, for 7.
                        itemMadel.GrossProfitMargin += (item1.f_amount.Value * item1.f_price.Value) - item1.f_total_money.Value;
                    }
                    itemMadel.GrossProfitMargin += -XFList.Sum(e => e.f_total_money.Value);//销售总金额
                    ItemMargin.Add(itemMadel);
                }
                // BtnPrint_Click casts ItemsSource back to this exact List type, so another
                // collection type here would make printing report no data.
                this.TzxDataGrid.ItemsSource = ItemMargin;
                if (ItemMargin != null && ItemMargin.Count > 0)
                {
                    decimal totalAmount = ItemMargin.Sum(e => e.Amount);
                    decimal jmAmount = ItemMargin.Sum(e => e.JMAmount);
                    // "#0.00" always gives two decimals, for example 1234.5 becomes "1234.50" and
                    // 0.5 becomes "0.50".
                    this.labelsTotalAmount.Content = totalAmount.ToString("#0.00");
                    this.labelsJmAmount.Content = jmAmount.ToString("#0.00");
                    // The profit label shows the sum of each row's GrossProfitMargin, and the
                    // sales label shows the sum of Totalmoney.
                    this.labelsYouMianMoney.Content = ItemMargin.Sum(e => e.GrossProfitMargin).ToString("#0.00");
                    this.labelsXiaoShouMoney.Content = ItemMargin.Sum(e => e.Totalmoney).ToString("#0.00");
                    // Equals the sum of each row's SXAmount, since each row's SXAmount is its
                    // Amount minus JMAmount.
                    this.labelsSxAmount.Content = (totalAmount - jmAmount).ToString("#0.00");
                }
                else
                {
                    this.labelsTotalAmount.Content = "--";
                    this.labelsJmAmount.Content = "--";
                    this.labelsYouMianMoney.Content = "--";
                    this.labelsXiaoShouMoney.Content = "--";
                    this.labelsSxAmount.Content = "--";
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, since it usually
                // holds the underlying cause.
                string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "前台商品销售列表统计报错：" + msg, ex);
            }
        }


        /// <summary>
        /// Resets the grid and all five summary labels, including labelsSxAmount.
        /// </summary>
        private void ClearData()
        {
            this.TzxDataGrid.ItemsSource = null;
            this.labelsTotalAmount.Content = "--";
            this.labelsJmAmount.Content = "--";
            this.labelsYouMianMoney.Content = "--";
            this.labelsXiaoShouMoney.Content = "--";
            this.labelsSxAmount.Content = "--";
        }

        /// <summary>
        /// 售价
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public decimal getItemPrice(bill_order_item item)
        {
            // A null line has no price and yields 0.
            if (item == null)
                return 0;
            //售价
            decimal price = item.f_price.Value;
            // i_goods_type 0 is looked up as a service item and 1 as goods; any other value keeps
            // the line's own price. The record's price is used only when its v_no matches the
            // line's v_goods_no, so a record with a different number leaves the line price.
            switch (item.i_goods_type)
            {
                case 0:
                    base_server_item_info serverModel = GoodsManagement.Instance.GetServiceItemModel(item.i_goods_pk.Value);
                    if (serverModel != null && serverModel.v_no == item.v_goods_no)
                    {
                        price = serverModel.f_retail_price.Value;
                    }
                    break;
                case 1:
                    base_goods_info goodsModel = GoodsManagement.Instance.GetGoodsModel(item.i_goods_pk.Value);
                    if (goodsModel != null && goodsModel.v_no == item.v_goods_no)
                    {
                        price = goodsModel.f_retail_price.Value;
                    }
                    break;
            }
            return price;
        }

        /// <summary>
        /// 根据条件查询商品明细列表
        /// </summary>
        /// <returns>符合条件的明细列表</returns>
        private List<bill_order_item> GetSearchItems()
        {
            // Every filter is read from UI controls, so this must run on the UI thread, which
            // BtnSearch_Click ensures.
            DateTime begTime = this.dtpStartDate.SelectedDateTime;
            DateTime endTime = this.dtpEndDate.SelectedDateTime;
            string itemName = this.TzxTextBoxExName.Text.Trim();
            List<bill_order_item> itemList = new List<bill_order_item>();

            //根据结账类型获取相应的商品详情列表
            switch (this.TzxComboBoxCheckOutType.SelectedIndex)
            {
                //全部
                case 0:
                    // All checkout types: order lines, plus unpaid prestore items (i_pay_status 0)
                    // converted into order lines so both kinds are counted the same way.
                    itemList = BillsManager.Instance.GetXiDanBillOrderItemList(begTime, endTime, 0);//菜单
                    List<bill_prestore_item> xiDingModels = BillsManager.Instance.GetPrestoreItemModelList(begTime, endTime);

                    if (xiDingModels != null && xiDingModels.Count > 0)
                    {
                        xiDingModels = xiDingModels.Where(e => e.i_pay_status == 0).ToList();
                    }

                    if (xiDingModels != null && xiDingModels.Count > 0)
                    {
                        foreach (var item in xiDingModels)
                        {
                            if (item.i_pay_status == 0)
                            {
                                itemList.Add(VallaNia.Modules.CheckOutPrintManager.CheckOutPrint.ItemsComManager.getPrestoreItemTransitionOrderItem(item));//进行转换成订单详情再对数据进行统计
                            }
                        }
                    }
                    break;
                // Order lines only; no prestore items are added.
                case 1:
                    //点单详情列表
                    itemList = BillsManager.Instance.GetXiDanBillOrderItemList(begTime, endTime, 0).ToList();
                    break;
                // Prestore items only; itemList stays empty unless unpaid prestore items exist.
                case 2:
                    List<bill_prestore_item> xiDingModels2 = BillsManager.Instance.GetPrestoreItemModelList(begTime, endTime);

                    if (xiDingModels2 != null && xiDingModels2.Count > 0)
                    {
                        xiDingModels2 = xiDingModels2.Where(e => e.i_pay_status == 0).ToList();
                    }

                    if (xiDingModels2 != null && xiDingModels2.Count > 0)
                    {
                        foreach (var item in xiDingModels2)
                        {
                            if (item.i_pay_status == 0)
                            {
                                itemList.Add(VallaNia.Modules.CheckOutPrintManager.CheckOutPrint.ItemsComManager.getPrestoreItemTransitionOrderItem(item));//进行转换成订单详情再对数据进行统计
                            }
                        }
                    }
                    break;
            }

            //根据选择商品类型查询对应的列表
            switch (this.TzxComboBoxItemsType.SelectedIndex)
            {
                // The synthetic entry added by TzxComboBoxItemsType_SelectionChanged has pk 0, so
                // choosing it skips the type filter.
                case 0:
                    //全部
                    if (this.SelectGoodsTypeData.pk > 0)
                    {
                        itemList = itemList.Where(e => e.i_type_pk == SelectGoodsTypeData.pk).ToList();
                    }
                    break;
                // Keeps lines with i_goods_type 0. A chosen type whose v_parent_no is "0" applies
                // no type filter; any other type also narrows by its pk.
                case 1:
                    //商品
                    if (this.SelectGoodsTypeData.v_parent_no != "0")
                    {
                        itemList = itemList.Where(e => e.i_goods_type == 0 && e.i_type_pk == this.SelectGoodsTypeData.pk).ToList();
                    }
                    else
                    {
                        itemList = itemList.Where(e => e.i_goods_type == 0).ToList();
                    }
                    break;
                // Same rule as above, but keeping lines with i_goods_type 1.
                case 2:
                    //服务项目
                    if (this.SelectGoodsTypeData.v_parent_no != "0")
                    {
                        itemList = itemList.Where(e => e.i_goods_type == 1 && e.i_type_pk == this.SelectGoodsTypeData.pk).ToList();
                    }
                    else
                    {
                        itemList = itemList.Where(e => e.i_goods_type == 1).ToList();
                    }
                    break;
            }
            // Lines with no name are dropped first. The match is a case-sensitive substring test,
            // so an empty box keeps every named line.
            itemList = itemList.Where(e => e.v_goods_name != null).Where(e => e.v_goods_name.Contains(itemName)).ToList();
            // Cashier filter on the operator who placed the order, skipped for the sentinel and
            // for an empty account with pk 0.
            if (this.SelectUserData != null && this.SelectUserData.pk > 0)
            {
                itemList = itemList.Where(e => e.i_order_operator_pk == this.SelectUserData.pk).ToList();
            }
            return itemList;
        }

        /// <summary>
        /// 双击详情查看商品销售统计
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Nothing is opened unless a row is selected.
            if (SelectSellMarginData == null)
                return;

            //显示详情
            Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry.GoodsSellMarginWindow window =
                new Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry.GoodsSellMarginWindow();
            // The detail window receives the row's status-filtered lines, the same ones its totals
            // were computed from; ShowDialog blocks until it closes.
            window.m_billItemLists = SelectSellMarginData.BillOrderItemList;
            window.Owner = PublicVariables.CurrentWindow;
            window.ShowDialog();
        }

        private void TzxComboBoxItemsType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rebuilds the goods-type choices for the chosen item kind and selects the first one.
            List<base_goods_type> goodsTypeLists = new List<base_goods_type>();
            switch (this.TzxComboBoxItemsType.SelectedIndex)
            {
                // For the all-kinds choice, a synthetic entry with pk 0 comes first, followed only
                // by types whose v_parent_no is not "0" from both kinds.
                case 0:
                    //全部
                    base_goods_type modelAll = new base_goods_type();
                    modelAll.v_name = "全部";
                    modelAll.v_no = "0";
                    modelAll.pk = 0;
                    goodsTypeLists.Add(modelAll);

                    goodsTypeLists.AddRange(GoodsManagement.Instance.GetTypeModelList(0).Where(e => e.v_parent_no != "0").ToList());

                    goodsTypeLists.AddRange(GoodsManagement.Instance.GetTypeModelList(1).Where(e => e.v_parent_no != "0").ToList());
                    break;
                // The goods and service cases use each kind's full type list, so a type with
                // v_parent_no "0" can be chosen there.
                case 1:
                    //商品
                    goodsTypeLists = GoodsManagement.Instance.GetTypeModelList(0);
                    break;
                case 2:
                    //服务项目
                    goodsTypeLists = GoodsManagement.Instance.GetTypeModelList(1);
                    break;
            }
            this.TzxComboBoxGoodsType.ItemsSource = goodsTypeLists;
            // Index 0 selects the synthetic entry in the all-kinds case and the first listed type
            // otherwise.
            this.TzxComboBoxGoodsType.SelectedIndex = 0;
        }

        private void BtnPrint_Click(object e, RoutedEventArgs i)
        {
            string title = this.Title;
            List<Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry.DataGridGoodsSellMargin> printList =
                this.TzxDataGrid.ItemsSource as List<Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry.DataGridGoodsSellMargin>;
            // Printing needs rows from a finished search; an empty or cleared grid shows a message
            // instead.
            if (printList == null || printList.Count == 0)
            {
                MessageBoxHelper.TzxMsgBoxShow("导出报处错误", "暂无可导出的数据，请先查询");
                return;
            }

            string localTime = "";
            // The header shows dates only, so the time part of each boundary is left out.
            localTime = "时间： " + this.dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
            localTime += "   至  " + this.dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");

            PrintReportManager.PrintDataTableForA4(this.TzxDataGrid, title, localTime, "", false, true);
        }
    }
}
