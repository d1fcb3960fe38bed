/*
 * Runs the front-desk goods sale window. It lists active goods and narrows them by a goods-type
 * tree or a text search. Picked goods go into the consumption list control, a member can
 * optionally be bound, and the cart is sent to a payment dialog. On load it links the staff
 * commission, consumption list and payment controls through delegates, and it reserves a bill
 * number that is not yet stored as an order. Payment buttons, shortcut keys and the other-payment
 * button each hand a checkout object to a payment window, and that object carries
 * clearShoppingMethod and prepareCheckOut. The bound member is kept in both
 * memberQueryUCtrl.MemberData and the shared MemberManager.MemberData, and the handlers set or
 * clear both together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using QuaviNex.Common;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using GarviTro.VersionManager;
using QuaviNex.Log;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ServiceManager;
using MessageBox = VeltaVia.MessageBoxHelper;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.ZenrarenPayManager;
using VeltaVia.Views.FrontDeskViews.Checkout;
using VeltaVia.Views.FrontDeskViews.FrontDeskViews;
using QuaviNex.Device;
using VeltaVia.Views.FrontDeskViews.FrontUserControl;
using System.Windows.Input;
using FenteTia.Controls.TextBoxs;
using VeltaVia.Views.BackgroundViews.MemberManagement;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.RadioButtons;
using FenteTia.Controls.DataGrids;
using VallaNia.Common;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using SystemLogger = VeltaVia.Modules.LogManager.SystemLogger;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;
using StaffCommissionModel = VallaNia.Models.Model.StaffCommissionModel;

namespace VeltaVia.Views.FrontDeskViews.CommodityExpend
{
    /// <summary>
    /// 商品消费
    /// </summary>
    public partial class CommodityExpendWindow : WindowBase
    {
        #region 属性
        /// <summary>
        /// 商品数据
        /// </summary>
        private List<base_goods_info> _commodityDataLists = new List<base_goods_info>();
        /// <summary>
        /// Goods shown in zenrarenDataGrid. The setter raises PropertyChanged, so assigning a new
        /// list refreshes the binding. In-place changes to the List, such as Clear, raise no
        /// notification from here.
        /// </summary>
        public List<base_goods_info> CommodityDataLists
        {
            get { return _commodityDataLists; }
            set
            {
                _commodityDataLists = value;
                OnPropertyChanged("CommodityDataLists");
            }
        }

        /// <summary>
        /// 商品分类
        /// </summary>
        private ObservableCollection<TreeViewModel> _goodsTypeTreeLists;
        /// <summary>
        /// Root collection for treeGoodsType. It holds at most one node, the top-level goods type,
        /// with its kept descendants nested under ChildList.
        /// </summary>
        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get { return _goodsTypeTreeLists; }
            set { _goodsTypeTreeLists = value; OnPropertyChanged("GoodsTypeTreeLists"); }
        }

        /// <summary>
        /// 当前订单单号
        /// </summary>
        private string _BillNo;
        /// <summary>
        /// Bill number of the order being built. It is copied from OrderBillManager.CurrentBillsNo
        /// once the Loaded handler has found an unused number.
        /// </summary>
        public string BillNo
        {
            get { return _BillNo; }
            set { _BillNo = value; OnPropertyChanged("BillNo"); }
        }
        #endregion

        /// <summary>
        /// 清除会员委托
        /// </summary>
        public delegate void DelegateClearMainMemberInfo();

        /// <summary>
        /// 清除会员委托
        /// </summary>
        public DelegateClearMainMemberInfo delegateClearMainMemberInfo = null;

        /// <summary>
        /// Set to true only when the other-payment dialog opens, so that clearShoppingMethod shows
        /// its completion message for that checkout and then resets the flag.
        /// </summary>
        private bool isTestATypeConsumeReceive = false;

        // 是否按设置显示商品类型
        private int isSelectedItemstypeshow = 0;
        /// <summary>
        /// When isSelectedItemstypeshow is 1, this comma-separated setting lists the type pks to
        /// keep in the tree. For example, "3,7" keeps only types whose pk prints as "3" or "7". A
        /// type that is not listed also hides its whole subtree.
        /// </summary>
        private string SelectedItemsTypeNoShowStr = "";
        private string[] SelectedItemsTypeNoShowArray = null;

        // 上次触摸时间
        private int _LastTime = 0;

        #region 初始化
        /// <summary>
        /// 构造函数
        /// </summary>
        public CommodityExpendWindow()
        {
            InitializeComponent();
            // The empty type argument loads every active goods item, so the grid is filled before
            // the type tree exists. Selecting a tree node later narrows the grid.
            LoadGoodsData( "");
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void winCommodityExpend_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs before the tree is built because getGoodsTypeTree reads the filter fields that
            // this call fills.
            loadConsumptionType();

            // The task only queues LoadGoodsTypeDataRunOnUI back onto the dispatcher. The tree
            // itself is therefore built on the UI thread, some time after this Loaded handler
            // returns.
            Task.Factory.StartNew(() =>
            {
                LoadGoodsTypeData();
            });

            //将职员数据传入工资提成界面
            staffCommissionUCtrl.SetStaffInfoStrDelegate = new StaffCommissionUCtrl.setStaffInfoStr(consumptionListUCtrl.SetStaffInfoStr);
            // Cross-links the staff commission control and the consumption list so each can pass
            // staff information to the other. Both links are in place before any goods can be
            // added from the grid.
            consumptionListUCtrl.setStaffInfoDelegate = new ConsumptionListUCtrl.SetStaffInfoDelegate(staffCommissionUCtrl.setStaffInfoDelegateMethod);

            // Payment buttons call clickPayment with a payment way number. The consumption list
            // pushes each new payable amount into the payment control through SetPayableMoney.
            PayMentPayUCtrl.clickDelegate = new PayMentPayUCtrl.ClickDelegate(clickPayment);
            consumptionListUCtrl.payableDelegate = new ConsumptionListUCtrl.PayableDelegate(PayMentPayUCtrl.SetPayableMoney);
            // The other/offline union-pay button is routed to clickUnionPayMethod.
            PayMentPayUCtrl.clickUnionPayDalegate = new PayMentPayUCtrl.ClickUnionPayDalegate(clickUnionPayMethod);

            //订单单号
            while (true)
            {
                // Keeps generating bill numbers while CurrentBillsNo is empty or already belongs
                // to a stored order, so a saved order's number is never reused. The loop ends only
                // once createOrderNo returns a number with no stored order.
                bill_order_data order = BillsManager.Instance.GetBillOrderDataModel( OrderBillManager.CurrentBillsNo);
                if (string.IsNullOrEmpty(OrderBillManager.CurrentBillsNo) || order != null)
                {
                    OrderBillManager.CurrentBillsNo = OrderBillManager.createOrderNo();
                }
                else
                {
                    break;
                }
            }
            BillNo = OrderBillManager.CurrentBillsNo;

            // Records the opening of the bill in the system log, with the current user's name,
            // user number and the bill number.
            string remark = string.Format("{0}{1}消费:{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, BillNo);
            SystemLogger.InsertLoggerToSystem("订单-消费开台账", remark, 0);

            txtCommoditySearch.GetFocus();
            staffCommissionUCtrl.LoadedDataGrid();
        }

        /// <summary>
        /// 读取消费方式
        /// </summary>
        private void loadConsumptionType()
        {
            // Settings come back as strings. A null value leaves the flag at 0, which means no
            // tree filtering. int.Parse throws on a value that is not a number.
            string consumpType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_select_Items_type_show);
            if (consumpType != null)
            {
                isSelectedItemstypeshow = int.Parse(consumpType);
            }
            SelectedItemsTypeNoShowStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_Items_type_show);
            // A missing or empty list leaves SelectedItemsTypeNoShowArray null. getGoodsTypeTree
            // then keeps every type even when the flag is 1.
            if (!string.IsNullOrEmpty(SelectedItemsTypeNoShowStr))
            {
                SelectedItemsTypeNoShowArray = SelectedItemsTypeNoShowStr.Split(',');
            }

            string defaultConsumeType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_default_consumption_type);
            // Only "3" starts the window in guest mode; any other value, including null, starts in
            // member mode. Checking a radio button raises its Checked handler, which writes "3" or
            // "1" back to this same setting.
            if (defaultConsumeType == "3") //非会员模式
            {
                rbtnGuest.IsChecked = true;
            }
            else
            {
                rbtnMember.IsChecked = true;
            }
        }
        #endregion

        #region 获取商品数据
        /// <summary>
        /// 在线程中调用，查询查询商品分类数据
        /// </summary>
        private void LoadGoodsTypeData()
        {
            // BeginInvoke returns at once, and the queued call runs on the dispatcher thread. That
            // thread is needed because the called method assigns the bound tree collection and
            // moves keyboard focus.
            Dispatcher.BeginInvoke((Action)(() => LoadGoodsTypeDataRunOnUI()));
        }

        /// <summary>
        /// 在UI线程调用，查询查询商品分类数据
        /// </summary>
        private void LoadGoodsTypeDataRunOnUI()
        {
            try
            {
                // 分类
                var goodsTypeTree = GoodsManagement.Instance.GetTypeModelList((int)GarviTro.Common.GoodsCategoty.Goods).Where(e => e.v_parent_no == "-1").FirstOrDefault();
                // The root is the first goods type whose v_parent_no is "-1". The full type list
                // is read again and passed down so getGoodsTypeTree can find each node's children
                // by parent number.
                List<base_goods_type> goodsTypeLists = GoodsManagement.Instance.GetTypeModelList((int)GarviTro.Common.GoodsCategoty.Goods);
                // A new empty collection is assigned before the root check, so when no root exists
                // the tree shows nothing instead of old nodes.
                GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();
                if (goodsTypeTree != null)
                {
                    TreeViewModel parentTree = new TreeViewModel();
                    parentTree.Name = goodsTypeTree.v_name;
                    parentTree.No = goodsTypeTree.v_no;
                    parentTree.Pk = goodsTypeTree.pk;
                    parentTree.TreeMode = goodsTypeTree;
                    parentTree.ChildList = new ObservableCollection<TreeViewModel>();
                    //获取下级类型
                    getGoodsTypeTree(goodsTypeTree, goodsTypeLists, parentTree);

                    // With filtering on, a root whose children were all filtered out is not added.
                    // The method returns early, which leaves the tree empty and skips moving focus
                    // to the search box.
                    if (isSelectedItemstypeshow == 1 && SelectedItemsTypeNoShowStr != null)
                    {
                        if (parentTree.ChildList == null || parentTree.ChildList.Count() == 0)
                        {
                            return;
                        }
                    }
                    GoodsTypeTreeLists.Add(parentTree);
                    GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                }
                txtCommoditySearch.GetFocus();
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        //获取该父类型下的所有子类型
        private void getGoodsTypeTree(base_goods_type item, List<base_goods_type> goodsTypeLists, TreeViewModel parent)
        {
            // A child is any type whose v_parent_no equals the parent's v_no, and the recursion
            // goes down into each kept child. The type list must form a tree, because a cycle in
            // the parent links would recurse without end.
            IEnumerable<base_goods_type> typeList = goodsTypeLists.Where(e => e.v_parent_no == item.v_no).ToList();
            foreach (base_goods_type type in typeList)
            {
                // The filter applies at every level, and a rejected type is skipped together with
                // everything below it. With the list "5", a type 5 whose parent type 2 is rejected
                // never appears.
                if (isSelectedItemstypeshow == 1)
                {
                    if (SelectedItemsTypeNoShowArray != null)
                    {
                        if (!SelectedItemsTypeNoShowArray.Contains<string>(type.pk.ToString()))
                        {
                            continue;
                        }
                    }
                }

                TreeViewModel child = new TreeViewModel();
                child.Name = type.v_name;
                child.No = type.v_no;
                child.Pk = type.pk;
                child.TreeMode = type;

                child.ChildList = new ObservableCollection<TreeViewModel>();
                parent.ChildList.Add(child);
                getGoodsTypeTree(type, goodsTypeLists, child);
            }
        }

        /// <summary>
        /// 获取所有的商品数据
        /// </summary>
        private void LoadGoodsData( string goodsType)
        {
            try
            {
                // Clear empties the current list before the query runs. If the query throws,
                // CommodityDataLists stays empty and the error is only logged.
                CommodityDataLists.Clear();
                if (string.IsNullOrEmpty(goodsType))
                {
                    // Both branches keep only goods whose i_deactivate equals 0. The typed branch
                    // passes the type number and an empty second argument.
                    CommodityDataLists = GoodsManagement.Instance.GetGoodsModelList().Where(e => e.i_deactivate == 0).ToList();
                }
                else
                {
                    CommodityDataLists = GoodsManagement.Instance.GetGoodsModelList(goodsType, "").Where(e => e.i_deactivate == 0).ToList();
                }
            }
            catch (Exception err)
            {
                // Uses the inner exception's message when there is one, otherwise the exception's
                // own message.
                string strmessage = err.InnerException == null ? err.Message : err.InnerException.Message;
                LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "窗体加载，查询商品数据出错：" + strmessage, err);
            }
        }

        /// <summary>
        /// 商品类型树形菜单选中项变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeGoodsType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A null selection, for example while the tree is being rebuilt, leaves the grid
            // unchanged.
            var treeView = treeGoodsType.SelectedItem as TreeViewModel;
            if (treeView == null) {
                return;
            }
            // LoadGoodsData first queries by the node's type number. The pk filter below then
            // keeps only goods whose type pk belongs to the node or to one of its descendants in
            // the displayed tree.
            LoadGoodsData(treeView.No);

            // 构建父子类型数组
            List<string> goodsTypePks = new List<string>();
            // For a node with pk 3 whose children have pks 7 and 9, the list becomes "3", "7",
            // "9", and goods with any other type pk are dropped. The comparison is done on the
            // string form of i_type_pk.
            goodsTypePks = getSelectTypePK(treeView, goodsTypePks);

            CommodityDataLists = CommodityDataLists.Where(x => goodsTypePks.Contains(x.i_type_pk.ToString())).ToList();

            // Focus is queued so it runs after the tree has finished handling the selection
            // change, which puts the cursor back in the goods search box.
            Application.Current.Dispatcher.BeginInvoke((Action)(() => txtCommoditySearch.GetFocus()));
        }

        // 获取选择项的主类型pk
        private List<string> getSelectTypePK(TreeViewModel selectTypeModel, List<string> typeArray)
        {
            // Adds the node itself first, then walks its children depth-first into the same list.
            // The returned list is the caller's own list, filled in pre-order.
            typeArray.Add(selectTypeModel.Pk.ToString());
            if (selectTypeModel.ChildList != null && selectTypeModel.ChildList.Count > 0)
            {
                foreach (TreeViewModel childModel in selectTypeModel.ChildList)
                {
                    getSelectTypePK(childModel, typeArray);
                }
            }
            return typeArray;
        }
        #endregion

        #region 商品操作事件
        /// <summary>
        /// 商品DataGrid双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            AddSelsedSellGoodsItems();
        }

        /// <summary>
        /// 添加选中的商品到消费列表
        /// </summary>
        public void AddSelsedSellGoodsItems()
        {
            // 选中商品的属性
            var selectItems = zenrarenDataGrid.SelectedItem as base_goods_info;
            // Does nothing when no grid row is selected.
            if (selectItems == null) {
                return;
            }
            // Each add creates one line with quantity 1 at the retail price. MrPrice is also set
            // to the retail price and Discount is 100. Each of the three flags is true only when
            // the matching goods field equals 1.
            SellProductInfoModel sellModel = new SellProductInfoModel
            {
                Pk = selectItems.pk,
                Name = selectItems.v_name,
                Price = (decimal)selectItems.f_retail_price,
                MrPrice = (decimal)selectItems.f_retail_price,
                IsChangePrice = selectItems.i_edit_price_sale == 1 ? true : false,
                IsDiscount = selectItems.i_rebate_sale == 1 ? true : false,
                IsMemZsMoney = selectItems.i_mem_zsmoney == 1 ? true : false,
                Quantity = 1,
                StrType = selectItems.v_type_name,
                Discount = 100,
                ItemType = selectItems.i_type_pk
            };

            if (selectItems.i_edit_price_sale == 0)
            {
                sellModel.IsChangePrice = false;
            }
            if (selectItems.i_rebate_sale == 0)
            {
                sellModel.IsDiscount = false;
            }

            // SelectAllProductInfo links the line back to its goods record. clickPayment only
            // counts lines where it is set, and clickUnionPayMethod also requires its No.
            AllProductInfoModel allProductInfoModel = new AllProductInfoModel();
            sellModel.SelectAllProductInfo = allProductInfoModel;
            sellModel.SelectAllProductInfo.Name = selectItems.v_name;
            sellModel.SelectAllProductInfo.No = selectItems.v_no;
            sellModel.SelectAllProductInfo.Type = 1;
            sellModel.SelectAllProductInfo.BarCodes = selectItems.v_barcode;
            sellModel.SelectAllProductInfo.Productinfo = selectItems;
            sellModel.Type = 1;

            // Passes both the new line and the goods record to consumptionListUCtrl, which holds
            // the cart and its totals.
            consumptionListUCtrl.sellProductAdd(sellModel, selectItems);

            // Focus is queued to return to the goods search box after the current input event
            // finishes.
            Application.Current.Dispatcher.BeginInvoke((Action)(() => txtCommoditySearch.GetFocus()));
        }
        #endregion

        #region 会员操作事件
        #region 会员查询
        /// <summary>
        /// 会员搜索文本框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // UnLockMemeber is called before any check, so it runs even when guest mode or a
            // failed lookup returns early.
            MemberLockManager.Instance.UnLockMemeber();

            // Member search is refused in guest mode and only a message is shown.
            if (rbtnGuest.IsChecked == true)
            {
                MessageBox.ShowDialog(Constants.MEMBER_NON_POINT); 
                return;
            }

            //会员信息主动清除
            if (delegateClearMainMemberInfo != null)
            {
                // delegateClearMainMemberInfo is a public field that callers may set to clear
                // member details held outside this window. Both the shared and the panel member
                // are reset before the lookup, so a failed lookup leaves no member bound.
                delegateClearMainMemberInfo();
            }

            MemberManager.MemberData = null;
            memberQueryUCtrl.MemberData = null;

            // 验证会员信息
            if (string.IsNullOrEmpty(txtSearch.Text.Trim()))
            {
                // An empty search box means reading an IC card. The web member check must pass
                // before the card number is used to load the member. A failed card read leaves the
                // member null.
                bool isRead = ICCardFunction.ReadInfoFromICCard(true, true);
                if (isRead)
                {
                    if (!MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID, 1, true))
                    {
                        return;
                    }
                    memberQueryUCtrl.MemberData = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
                }
            }
            else
            {
                // searchMemberModel is given this window and reports back through cancelOperate.
                // When cancelOperate is set, the method returns with no member bound.
                bool cancelOperate = false;
                memberQueryUCtrl.MemberData = MemberManager.searchMemberModel(txtSearch.Text.Trim(), this, ref cancelOperate);

                //是否取消操作
                if (cancelOperate) { return; }

                //1代金券会员不能使用
                if (memberQueryUCtrl.MemberData != null && memberQueryUCtrl.MemberData.i_card_type == (int)ECardType.代金券)
                {
                    // Voucher cards, card type 100 in ECardType, are rejected on this text-search
                    // path only. The card-read path above does not run this check.
                    MessageBox.ShowDialog(Constants.MEMBER_NON_POINT);
                    memberQueryUCtrl.MemberData = null;
                    return;
                }
            }

            //4锁定后不能使用
            if (memberQueryUCtrl.MemberData != null)
            {
                // GetMemberStatus is asked about the frozen status for this member and card
                // number. A false result drops the panel member and returns without touching the
                // cart discounts.
                string memberNo = memberQueryUCtrl.MemberData.v_no;
                string cardNo = memberQueryUCtrl.MemberData.v_card_no;
                bool bl = MemberLockManager.Instance.GetMemberStatus(memberNo, cardNo, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.冻结);
                if (!bl)
                {
                    memberQueryUCtrl.MemberData = null;
                    return;
                }
            }

            //是否可用
            bool isSucceed = false;
            // The member is bound only if checkMemberUseStatus and judgeMemberPassword both pass.
            // On success the shared MemberManager.MemberData is set and member discounts are
            // applied to the cart. On any failure the panel member and the cart discounts are
            // cleared.
            if ((MemberManager.Instance).checkMemberUseStatus(memberQueryUCtrl.MemberData))
            {
                //是否存在等级信息
                if ((MemberManager.Instance).judgeMemberPassword(this, memberQueryUCtrl.MemberData))
                {
                    isSucceed = true;
                }
            }
            if (isSucceed)
            {
                MemberManager.MemberData = memberQueryUCtrl.MemberData;
                //更新会员折扣
                consumptionListUCtrl.SetMemberDiscount();
            }
            else
            {
                memberQueryUCtrl.MemberData = null;
                consumptionListUCtrl.clearDiscount();
            }

        }

        /// <summary>
        /// 选中游客单选按钮的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbtnGuest_Checked(object sender, RoutedEventArgs e)
        {
            //修改消费方式
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_default_consumption_type, "3");

            // The setting is written before this check, so it is stored even when Checked is
            // raised before memberQueryUCtrl has been assigned during initialisation.
            if (memberQueryUCtrl == null) { return; }
            // Switching to guest while a member is bound clears the member in both places and
            // clears the cart with ClearConsumerGoods(false).
            if (memberQueryUCtrl.MemberData != null)
            {
                MemberManager.MemberData = null;
                memberQueryUCtrl.MemberData = null;
                //会员消费清除后直接清除商品
                consumptionListUCtrl.ClearConsumerGoods(false);
            }
        }

        /// <summary>
        /// 选中会员单选按钮的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbtnMember_Checked(object sender, RoutedEventArgs e)
        {
            // Member mode only stores the setting; a member still has to be found through the
            // search box.
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_default_consumption_type, "1");
        }
        #endregion

        #region 商品搜索
        /// <summary>
        /// 搜索框搜索按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCommoditySearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Reads the full goods list on every search. Unlike LoadGoodsData, neither branch
            // filters on i_deactivate, and an empty box shows all goods whatever is selected in
            // the type tree.
            string search = txtCommoditySearch.Text.Trim();
            var goodsLists = GoodsManagement.Instance.GetGoodsModelList();
            if (string.IsNullOrEmpty(search))
            {
                CommodityDataLists = goodsLists;
            }
            else
            {
                // The matching is case-sensitive except for the short code, which is compared in
                // upper case. Goods with no barcode are matched by the other fields; a null number or
                // name throws. Exactly one match adds that item straight to the cart, so scanning a
                // barcode adds it directly.
                CommodityDataLists = goodsLists.Where(e => ((e.v_barcode != null && e.v_barcode.Contains(search)) || e.v_no.Contains(search) || e.v_name.Contains(search) || (e.v_barcode != null && e.v_barcode.Contains(search)) || (e.v_short_code != null && e.v_short_code.Contains(search.ToUpper()))) || (e.v_short_code != null && e.v_short_code.ToUpper().Contains(search.ToUpper()))).ToList();
                if (CommodityDataLists != null && CommodityDataLists.Count == 1)
                {
                    // SelectedItem is set first because AddSelsedSellGoodsItems reads the goods
                    // item from the grid selection.
                    zenrarenDataGrid.SelectedItem = CommodityDataLists.FirstOrDefault();
                    AddSelsedSellGoodsItems();
                }
            }
            txtCommoditySearch.Select();
        }
        #endregion

        #region 商品移除操作
        /// <summary>
        /// 删除按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            consumptionListUCtrl.DeleteConsumerGoods();
        }

        /// <summary>
        /// 商品清除按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Clearing needs the AUTHORITY_CLEAR_SHOPPING permission from MemberAuthority; when it
            // is refused, the cart is left as it is.
            if (!MemberManager.MemberAuthority(Constants.AUTHORITY_CLEAR_SHOPPING))
            {
                return;
            }
            consumptionListUCtrl.ClearConsumerGoods(true);
        }
        #endregion

        #region 会员赠送商品
        /// <summary>
        /// 会员赠送商品事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDonate_Click(object sender, RoutedEventArgs e)
        {
            // Gifting goods needs the AUTHORITY_DONATE permission; when it is refused,
            // DonateConsumerGoods is not called.
            if (!MemberManager.MemberAuthority(Constants.AUTHORITY_DONATE))
            {
                return;
            }
            consumptionListUCtrl.DonateConsumerGoods();
        }
        #endregion

        #endregion

        #region 支付方式事件
        /// <summary>
        /// 支付方式点击事件
        /// </summary>
        /// <param name="strPayment"></param>
        private void clickPayment(string strPayment)
        {
            // Reset on every click and set to true again only on the member path that uses a
            // payment way other than stored value. A value from an earlier attempt therefore
            // cannot carry into this one.
            VeltaVia.Modules.MemberManager.MemberManager.Instance.onlyMemberIntegral = false;

            // Only cart lines with SelectAllProductInfo set are checked out. This list is the
            // CommodityList handed to the payment window.
            List<SellProductInfoModel> list = consumptionListUCtrl.SellProductInfoList.Where(e => e.SelectAllProductInfo != null).ToList();
            if (string.IsNullOrEmpty(strPayment))
            {
                return;
            }

            if (list == null || list.Count == 0)
            {
                MessageBox.ShowDialog(Constants.CHECKOUT_SELECT_AT_LEAST_ONE_COMMODITY);
                return;
            }
            // An unknown payment way number returns silently. A disabled way shows its name with
            // the forbidden message.
            base_cashier_way order_Paymentway = CashierWayManager.Instance.GetCashierWayModelByNo(strPayment);
            if (order_Paymentway == null)
            {
                return;
            }

            if (order_Paymentway.i_disable_flag == 1)
            {
                MessageBox.ShowDialog(order_Paymentway.v_payment_way + Constants.CHECKOUT_PAY_FORBIDDEN);
                return;
            }

            // Stays 0 except on the stored-value path, where getMemberBalanceUseItemMoney fills
            // it. It is then passed to MemberPayWindow as memZsMoney.
            decimal shishouMoney = 0;

            //普通会员结账
            if (MemberManager.MemberData != null)
            {
                // A member whose level type cannot be found cannot pay at all. IsWebMemberInfo
                // takes MemberManager.MemberData by ref and may replace it, so every later check
                // uses what it leaves there.
                mem_type memberType = MemberProfileManager.Instance.getLxModel(MemberManager.MemberData.v_hy_lx_no);
                if (memberType == null)
                {
                    return;
                }

                if (!MemberManager.IsWebMemberInfo(ref MemberManager.MemberData))
                {
                    return;
                }

                // For IC-card members the card is read again at payment time. A card whose number
                // differs from the bound member's stops the checkout with an error message.
                if (MemberManager.MemberData.i_card_type == (int)MemberProfileManager.MemberCardMediumTypes.MemberCardMediumTypesICCard)
                {
                    bool isRead = ICCardFunction.ReadInfoFromICCard(true, true);
                    if (!isRead)
                    {
                        return;
                    }
                    mem_data memberModel = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
                    if (memberModel.v_card_no != MemberManager.MemberData.v_card_no)
                    {
                        MessageBox.ShowDialog(Constants.MEMBER_INFO_ERROR_TEST);
                        return;
                    }
                }

                // 会员使用其它支付方式
                if (order_Paymentway.i_payment_type != (int)EPaymentType.储值支付)
                {
                    // When this setting is not "是", a member cannot use any other payment way. If
                    // the balance is below the discounted total, the checkout stops for lack of
                    // funds; otherwise the cashier is told to use stored-value payment. Both
                    // branches return.
                    string isAllow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_member_card_balance_allow_else_pay);
                    if (isAllow != "是")
                    {
                        if (MemberManager.MemberData.f_total_money < consumptionListUCtrl.AfterDiscountTotal)
                        {
                            MessageBox.ShowDialog(Constants.CHECKOUT_BALANCE_IS_NOT_ENOUGH);
                            return;
                        }

                        MessageBox.ShowDialog("会员卡余额充足，请使用会员储值支付");
                        return;
                    }

                    // Even when other ways are allowed, a swipe limit type of 4 blocks them.
                    // Otherwise onlyMemberIntegral is set to true before the payment window opens.
                    if (MemberManager.Instance.swipingCardLimitType(memberType) == 4)
                    {
                        MessageBox.ShowDialog(Constants.ZS_ORDER_BAN_USE_BALANCE);
                        return;
                    }
                    VeltaVia.Modules.MemberManager.MemberManager.Instance.onlyMemberIntegral = true;
                }
                // 储值支付
                else
                {
                    bool bl = false;
                    // Stored-value payment is refused if any cart line's type has
                    // i_support_mem_card equal to 0. A line whose type is not found does not block
                    // it.
                    List<base_goods_type> typeList = GoodsManagement.Instance.GetGoodsTypeModelListNoAllType();
                    foreach (SellProductInfoModel info in consumptionListUCtrl.SellProductInfoList)
                    {
                        base_goods_type res = typeList.Where(e => e.pk == info.ItemType).FirstOrDefault();
                        if (res != null && res.i_support_mem_card == 0)
                        {
                            bl = true;
                            break;
                        }
                    }

                    if (bl)
                    {
                        MessageBox.ShowDialog(Constants.CHECKOUT_CANT_USE_SHOPPING_CARD);
                        return;
                    }

                    decimal memberMoney = (decimal)MemberManager.MemberData.f_total_money;
                    decimal mrMoney = 0;
                    bool reset = false;
                    // memberCheckoutUsable fills mrMoney and reset through ref. If it fails while
                    // i_balance_no_discount is 1 and reset is set, the member is reloaded. A
                    // changed stored balance runs the check again; an unchanged one drops the
                    // member and the cart discounts. Any other failure only reports the shortfall.
                    // The loop ends when the check passes or a branch returns.
                    while (!MemberManager.Instance.memberCheckoutUsable(memberType, consumptionListUCtrl.AfterDiscountTotal, false, consumptionListUCtrl.AfterDiscountTotal, ref mrMoney, ref reset))
                    {
                        if (memberType.i_balance_no_discount == 1 && reset) // 打折金额不足
                        {
                            mem_data MemberData = MemberProfileManager.Instance.getZLModel(MemberManager.MemberData.pk); //获取最新的会员金额
                            if (MemberData != null && MemberData.f_total_money != memberMoney) //最新金额跟buffer金额不一致，重新计算是否满足购物
                            {
                                memberMoney = (decimal)MemberData.f_total_money;
                                continue;
                            }

                            MessageBox.ShowDialog(Constants.CHECKOUT_BALANCE_IS_NOT_ENOUGH);

                            consumptionListUCtrl.clearDiscount();

                            memberQueryUCtrl.MemberData = null;
                            MemberManager.MemberData = null;
                            return;
                        }

                        MessageBox.ShowDialog(Constants.CHECKOUT_BALANCE_IS_NOT_ENOUGH);
                        return;
                    }

                    // mrMoney from the check above is passed in as the amount available.
                    // getMemberBalanceUseItemMoney keeps it or replaces it with its own figure.
                    bool kGoodType = this.getMemberBalanceUseItemMoney(MemberManager.MemberData, mrMoney, ref shishouMoney);
                    if (!kGoodType)
                    {
                        MessageBox.ShowDialog(Constants.CHECKOUT_BALANCE_IS_NOT_ENOUGH);
                        return;
                    }
                }
            }

            // The checkout object carries the cart lines and the payment way. It also carries
            // clearShoppingMethod to reset and close this window, and prepareCheckOut to fill
            // CheckoutManager. Every payment window opened below receives it.
            CheckoutManager.CheckOutObject checkOutObject = new CheckoutManager.CheckOutObject();
            checkOutObject.ClearMethod = clearShoppingMethod;
            checkOutObject.CommodityList = list;
            checkOutObject.PaymentModel = order_Paymentway;
            checkOutObject.prepareCheckoutDataMethod = prepareCheckOut;

            // Payment types without a case here open no window.
            switch (order_Paymentway.i_payment_type)
            {
                // 普通结账
                case (int)EPaymentType.Cash:
                    CashPaymentWindow xjzfWindow = new CashPaymentWindow();
                    xjzfWindow.ShouldIncomeMoney = consumptionListUCtrl.AfterDiscountTotal;
                    xjzfWindow.checkOutObject = checkOutObject;

                    xjzfWindow.ShowDialog();
                    break;
                // Stored value needs a member bound in both places; if either is missing,
                // AUTHORITY_NEED_MEMBER is shown.
                case (int)EPaymentType.储值支付:
                    //普通会员结账
                    if (MemberManager.MemberData == null || memberQueryUCtrl.MemberData == null)
                    {
                        MessageBox.ShowDialog(Constants.AUTHORITY_NEED_MEMBER);
                        break;
                    }

                    // When SMS verification is "是", a member with i_send_sms equal to 0 and a
                    // mobile number must first pass VerificationCodeWindow. It is given the stored
                    // order's v_no when one exists, else the current bill number.
                    var smsEnable = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_verification_code);
                    if (smsEnable == "是" && MemberManager.MemberData.i_send_sms == 0 && !string.IsNullOrEmpty(MemberManager.MemberData.v_mobile))
                    {
                        VerificationCodeWindow verificationCodeWindow = new VerificationCodeWindow();
                        verificationCodeWindow.memberData = MemberManager.MemberData;
                        verificationCodeWindow.ddno = CheckoutManager.m_OrderDataModel == null ? OrderBillManager.CurrentBillsNo : CheckoutManager.m_OrderDataModel.v_no;
                        verificationCodeWindow.Owner = this;
                        verificationCodeWindow.ShowDialog();
                        // If verification fails, no payment window opens and the cart stays as it
                        // is.
                        if (verificationCodeWindow.isSuccess)
                        {
                            MemberPayWindow cwsdXjWindow = new MemberPayWindow(); 
                            cwsdXjWindow.ShouldIncomeMoney = consumptionListUCtrl.AfterDiscountTotal;
                            cwsdXjWindow.checkOutObject = checkOutObject;
                            cwsdXjWindow.memZsMoney = shishouMoney;
                            cwsdXjWindow.MemberData = MemberManager.MemberData;
                            cwsdXjWindow.ShowDialog();
                        }
                    }
                    else
                    {
                        MemberPayWindow cwsdXjWindow = new MemberPayWindow(); 
                        cwsdXjWindow.ShouldIncomeMoney = consumptionListUCtrl.AfterDiscountTotal;
                        cwsdXjWindow.checkOutObject = checkOutObject;
                        cwsdXjWindow.memZsMoney = shishouMoney;
                        cwsdXjWindow.MemberData = MemberManager.MemberData;
                        cwsdXjWindow.ShowDialog();
                    }

                    break;
                // 微信或者支付宝
                case (int)EPaymentType.微信或支付宝:
                    // This payment type always opens the window labelled "微信"; only the Alipay
                    // case below uses "支付宝".
                    WechatOrAilPayWindow wechatOrAilPayWindow = new WechatOrAilPayWindow();
                    wechatOrAilPayWindow.ShouldIncomeMoney = consumptionListUCtrl.AfterDiscountTotal;
                    wechatOrAilPayWindow.StrPayment = "微信";
                    wechatOrAilPayWindow.Title = "微信";
                    wechatOrAilPayWindow.checkOutObject = checkOutObject;
                    wechatOrAilPayWindow.ShowDialog();
                    break;
                case (int)EPaymentType.Alipay:
                    WechatOrAilPayWindow wechatOrAilPayWindow1 = new WechatOrAilPayWindow();
                    wechatOrAilPayWindow1.ShouldIncomeMoney = consumptionListUCtrl.AfterDiscountTotal;
                    wechatOrAilPayWindow1.StrPayment = "支付宝";
                    wechatOrAilPayWindow1.Title = "支付宝";
                    wechatOrAilPayWindow1.checkOutObject = checkOutObject;
                    wechatOrAilPayWindow1.ShowDialog();
                    break;
                case (int)EPaymentType.扫码支付:
                    // Scan payment goes through the POS payment window in clickZenrarenPayment.
                    clickZenrarenPayment(checkOutObject);
                    break;
            }
        }

        // 获取会员可用于购物消费的储值金额
        private bool getMemberBalanceUseItemMoney(mem_data e, decimal memberRemainMoney, ref decimal memberZsMoney)
        {
            // Returns true when the discounted cart total does not exceed the money found
            // available. memberZsMoney is handed back through ref; the caller passes it in as 0.
            bool bl = false;

            List<base_goods_type> typeList = GoodsManagement.Instance.GetGoodsTypeModelListNoAllType();

            // Sums Price times Quantity for lines whose Status is 0, whose type supports the
            // member card and that are not IsMemZsMoney. The prices used are line prices, not the
            // discounted total.
            foreach (SellProductInfoModel info in consumptionListUCtrl.SellProductInfoList) // 已选商品列表
            {
                if(info.Status !=0)
                {
                    continue;
                }

                base_goods_type res = typeList.Where(s => s.pk == info.ItemType).FirstOrDefault();
                if (res != null && res.i_support_mem_card == 1 && !info.IsMemZsMoney)
                {
                    memberZsMoney += info.Price * info.Quantity;
                }
            }

            // Example: a total of 100 with 60 of qualifying lines gives memberZsMoney 40, the part
            // of the total those lines do not cover.
            memberZsMoney = consumptionListUCtrl.AfterDiscountTotal - memberZsMoney;

            decimal memberItemMoney = 0;
            decimal memberCredit = 0;
            // Continuing the example with f_zs_money above 40: item money is 40 and credit is 60.
            // Credit is capped at f_sc_money, say 30, when i_qiankuan is 0, so 70 is available and
            // 100 fails. If f_zs_money is 40 or less, the caller's mrMoney is used unchanged.
            if (e.f_zs_money > memberZsMoney)
            {
                memberItemMoney = memberZsMoney;
                memberCredit = consumptionListUCtrl.AfterDiscountTotal - memberItemMoney;
                if (e.f_sc_money < memberCredit && e.i_qiankuan == 0)
                {
                    memberCredit = (decimal)e.f_sc_money;
                }
                memberRemainMoney = memberCredit + memberItemMoney;
            }

            if (consumptionListUCtrl.AfterDiscountTotal > memberRemainMoney)
            {
                bl = false;
            }
            else
            {
                bl = true;
            }

            return bl;
        }

        /// <summary>
        /// 清空商品
        /// </summary>
        private void clearShoppingMethod()
        {
            // 清除购物车属性记录
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, 
                ((Action)(() =>
                {
                    // 会员信息
                    txtSearch.Text = "";
                    // Queued at Background priority, so the reset runs after pending
                    // higher-priority dispatcher work. It clears the member text and the panel
                    // member, then the cart lines, totals and payable display, and finally closes
                    // the window.
                    memberQueryUCtrl.MemberData = null;

                    // 购物车信息
                    consumptionListUCtrl.SellProductInfoList.Clear();
                    // Totals are recomputed after the lines are cleared so they match the empty
                    // cart.
                    consumptionListUCtrl.calTotalData();
                    PayMentPayUCtrl.textMoney.Text = "0.00";

                    // Shown only for the checkout that the other-payment dialog started; the flag
                    // is reset so later checkouts stay silent.
                    if (isTestATypeConsumeReceive)
                    {
                        MessageBox.ShowDialog("其它支付方式结账完成");
                        isTestATypeConsumeReceive = false;
                    }

                    // 订单账单号
                    switch ((SoftVersionType)PublicVariables.CurrentVersion.CurrentSoftVersion)
                    {
                        // Only the deposit versions start a new bill number here. Other versions
                        // keep the finished number, which the Closed handler then checks against
                        // the stored orders.
                        case SoftVersionType.单机版_带存取寄功能:
                        case SoftVersionType.网络版_带存取寄功能: // 存取寄流程 当前订单完成，并创建新订单
                            OrderBillManager.CurrentBillsNo = OrderBillManager.createOrderNo();
                            break;
                    }

                    // Each supported main window shows the current bill number, whether or not it
                    // changed above.
                    if (PublicVariables.CurrentWindow != null && PublicVariables.CurrentWindow is GeneralModelFrontMainWindow)
                    {
                        ((GeneralModelFrontMainWindow)PublicVariables.CurrentWindow).BillNo = OrderBillManager.CurrentBillsNo;
                    }

                    TouchScreenModelFrontMainWindow tsWindow = PublicVariables.CurrentWindow as TouchScreenModelFrontMainWindow;
                    if (tsWindow != null)
                    {
                        ((TouchScreenModelFrontMainWindow)PublicVariables.CurrentWindow).BillNo = OrderBillManager.CurrentBillsNo;
                    }
                    
                    // Closing raises winCommodityExpend_Closed, which clears the shared member
                    // and, outside the deposit versions, may release the bill number.
                    this.Close();
                })));
        }

        /// <summary>
        /// 整理结账数据
        /// </summary>
        /// <param name="clearMethod"></param>
        /// <param name="commodityList"></param>
        /// <param name="model"></param>
        /// <param name="shishouMoney"></param>
        /// <param name="changeMoney"></param>
        /// <param name="scMoney"></param>
        /// <param name="zsMoney"></param>
        /// <param name="remake"></param>
        /// <param name="memZsMoney"></param>
        public bool prepareCheckOut(Action clearMethod, List<SellProductInfoModel> commodityList, base_cashier_way model, decimal shishouMoney, decimal changeMoney = 0, decimal scMoney = 0, decimal zsMoney = 0, string remake = "", decimal memZsMoney = 0)
        {
            // 支付信息
            CheckoutManager.CheckOutPaymentWayModel wayModel = new CheckoutManager.CheckOutPaymentWayModel();
            // Builds the single payment record for the chosen way from the amounts the payment
            // window passes in.
            wayModel.PaymentWayName = model.v_payment_way;
            wayModel.Money = shishouMoney;
            wayModel.PaymentWayNo = model.v_no;
            wayModel.ChangeMoney = changeMoney;
            wayModel.baseCashierWay = model;
            wayModel.MemZsMoney = memZsMoney;
            wayModel.ScMoney = scMoney;
            wayModel.ZsMoney = zsMoney;
            // The shared list is cleared first so only this one payment way is recorded for the
            // checkout.
            CheckoutManager.checkOutPaymentWayList.Clear();
            CheckoutManager.checkOutPaymentWayList.Add(wayModel);
            // 消费信息
            CheckoutManager.Instance().needPay = consumptionListUCtrl.ConsumptionTotal;
            CheckoutManager.Instance().dishesCount = consumptionListUCtrl.NumberTotal;
            CheckoutManager.Instance().youhuiMoney = 0;
            // The discount is the list's discount total minus donations minus molingMoney, which
            // is read from CheckoutManager and not set here. With discounts 20, donations 5 and
            // molingMoney 0 the result is 15. youhuiMoney is always 0.
            CheckoutManager.Instance().zhekouMoney = consumptionListUCtrl.DiscountsTotal - consumptionListUCtrl.DonateTotal - CheckoutManager.Instance().molingMoney;
            CheckoutManager.Instance().zengsongMoney = consumptionListUCtrl.DonateTotal;
            // needPay, xiaoFeiMoney and memberConsumeMoney all take ConsumptionTotal.
            CheckoutManager.Instance().xiaoFeiMoney = consumptionListUCtrl.ConsumptionTotal;
            CheckoutManager.Instance().memberConsumeMoney = consumptionListUCtrl.ConsumptionTotal;
            CheckoutManager.Instance().remark = "";
            CheckoutManager.orderRemark = "";
            // Publishes the lines being paid as the current commodity list. The method's result is
            // what BeginCheckOut returns for a normal bill.
            CommodityManger.CurrentCommodityList = commodityList;

            // 调用结算方法
            return CheckoutManager.Instance().BeginCheckOut(clearMethod, SpecialPayment.SpecialPaymentNormalBills);
        }

        /// <summary>
        /// 支付方式为钱台智能POS机 支付
        /// </summary>
        /// <param name="checkOutObject"></param>
        private void clickZenrarenPayment(CheckoutManager.CheckOutObject checkOutObject)
        {
            // When initTzxPayWindow returns null, nothing is shown and the cart is kept.
            TZXPayWindow zenrarenPayWindow = Modules.TzxPayManager.TzxPayManager.Instance.initTzxPayWindow();
            if (zenrarenPayWindow == null)
                return;

            zenrarenPayWindow.m_payMoney = consumptionListUCtrl.AfterDiscountTotal;
            zenrarenPayWindow.checkOutObject = checkOutObject;
            // Opens the POS window in checkout mode with the discounted total, the checkout object
            // and the current bill number, owned by this window.
            zenrarenPayWindow.m_InCheckout = true;
            zenrarenPayWindow.currentBillsNo = OrderBillManager.CurrentBillsNo;
            zenrarenPayWindow.Owner = this;
            zenrarenPayWindow.ShowDialog();  
        }

        /// <summary>
        /// 其它/线下银联支付方式
        /// </summary>
        private void clickUnionPayMethod()
        {
            // Stricter than clickPayment: a line also needs a non-empty SelectAllProductInfo.No to
            // be included.
            List<SellProductInfoModel> list = consumptionListUCtrl.SellProductInfoList.Where(e => e.SelectAllProductInfo != null && !string.IsNullOrEmpty(e.SelectAllProductInfo.No)).ToList();
            if (list == null || list.Count == 0)
            {
                MessageBox.ShowDialog(Constants.CHECKOUT_SELECT_AT_LEAST_ONE_COMMODITY);
                return;
            }

            //非会员时主动清除会员信息
            if (memberQueryUCtrl.MemberData == null)
            {
                // With no member on the panel, member details held elsewhere are cleared through
                // the delegate before the dialog opens.
                if (delegateClearMainMemberInfo != null)
                {
                    delegateClearMainMemberInfo();
                }
            }

            // 克隆商品轻量级对象序列化
            List<SellProductInfoModel> newList = list.DeepCloneList().ToList();

            // After the lines are cloned, each line's commission staff list is cloned too and
            // attached to the copy with the same Guid. The dialog therefore works on copies rather
            // than the cart's own objects.
            foreach (var info in list)
            {
                if(info.CommissionStaffList == null)
                { 
                    continue;
                }

                SellProductInfoModel tempmodel = newList.Where(e=>e.Guid == info.Guid).FirstOrDefault();
                if(tempmodel != null)
                {
                    tempmodel.CommissionStaffList = info.CommissionStaffList.DeepCloneList().ToList();
                }
            }

            // Marks this checkout so that clearShoppingMethod shows the completion message.
            isTestATypeConsumeReceive = true;

            string strmessage = string.Format("{0}{1}挂账结账:{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, OrderBillManager.CurrentBillsNo);
            SystemLogger.InsertLoggerToSystem("管理记录-开始其它支付方式", strmessage, 0);

            var unionPayWindow = new UnionPayView();
            // Owned by the shared current window rather than this one. The dialog gets the cloned
            // lines, the current bill number and clearShoppingMethod.
            unionPayWindow.Owner = PublicVariables.CurrentWindow;
            unionPayWindow.Checkout_ProductListUCtrl.SellProductInfoList = new ObservableCollection<SellProductInfoModel>(newList);
            unionPayWindow.Checkout_ProductListUCtrl.BillNo = OrderBillManager.CurrentBillsNo;
            unionPayWindow.clearMethod = clearShoppingMethod;
            unionPayWindow.ShowDialog();

            // 销账后，需要清除会员付款状态
            if (MemberManager.MemberData == null)
            {
                // If the checkout cleared the shared member, the panel copy is cleared to match.
                memberQueryUCtrl.MemberData = null;
            }

            // Brings this window back to the front once the dialog has closed.
            this.Activate();
        }
        #endregion


        #region 其它操作
        /// <summary>
        /// 窗口关闭后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void winCommodityExpend_Closed(object sender, EventArgs e)
        {
            // 清空会员
            MemberManager.MemberData = null;

            // 账单是否清除
            // 如果订单未保存，则清除订单号
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                // The deposit versions keep the bill number, because clearShoppingMethod already
                // issued a new one after each checkout.
                case SoftVersionType.单机版_带存取寄功能:
                case SoftVersionType.网络版_带存取寄功能:
                    break;

                default:
                    // In other versions, a current number with no stored order is released. Its
                    // last five characters are parsed and passed to DeleteDepositNo, and
                    // CurrentBillsNo is emptied. A number ending in "00042" passes "42". Substring
                    // needs the number to have at least five characters.
                    var order = BillsManager.Instance.GetBillOrderDataModel(OrderBillManager.CurrentBillsNo);
                    if (!string.IsNullOrEmpty(OrderBillManager.CurrentBillsNo) && order == null)
                    {
                        string number = OrderBillManager.CurrentBillsNo.Substring(OrderBillManager.CurrentBillsNo.Length - 5);
                        if (!string.IsNullOrEmpty(number))
                        {
                            OrderBillManager.CurrentBillsNo = "";
                            number = ToolsFunction.stringToInt(number).ToString();
                            BillsManager.Instance.DeleteDepositNo(0, number);
                        }
                    }
                    break;
            }
        }

        private void AddGoodsGrid_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            // A touch on a grid row selects that grid's CurrentItem in zenrarenDataGrid.
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                if (dataGrid != null && dataGrid.DataContext != null)
                {
                    // 赋值点中行
                    zenrarenDataGrid.SelectedItem = dataGrid.CurrentItem as base_goods_info;
                }
            }

            //双击事件

            if (unchecked((uint)(e.Timestamp - _LastTime)) < 300)
            {
                // Two touches less than 300 ms apart add the item. The unchecked cast turns a
                // negative gap into a huge value, so such a gap never counts. _LastTime moves only
                // on a single touch, so touches at 1000, 1200 and 1280 add the item twice, both
                // measured from 1000.
                AddSelsedSellGoodsItems();
            }
            else
            {
                _LastTime = e.Timestamp;
            }
        }

        private void winCashierWindow_KeyUp(object sender, KeyEventArgs e)
        {
            // The key name, such as "F5", is matched against the payment ways' shortcut keys. A
            // disabled way shows a message; otherwise clickPayment runs with that way's number and
            // looks it up again.
            var obj = CashierWayManager.Instance.GetCashierWayModelByShortcutKey(e.Key.ToString());
            if (obj != null)
            {
                if (obj.i_disable_flag == 1)
                {
                    MessageBox.ShowDialog(obj.v_payment_way + Constants.CHECKOUT_PAY_FORBIDDEN);
                    return;
                }

                clickPayment(obj.v_no);
            }
        }

        private void winCommodityExpend_Activated(object sender, EventArgs e)
        {
        }

        #endregion
    }

    /// <summary>
    /// 会员卡类别（mem_data.i_card_type）：代金券卡没有已存的取值，取 100 以免与介质取值 0-5 相撞
    /// </summary>
    public enum ECardType
    {
        代金券 = 100
    }
}
