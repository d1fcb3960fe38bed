/*
 * Runs the order grid of the front-desk checkout: SellProductInfoList holds the chosen rows plus
 * one blank entry row, and each row picks from its own copy of the shared product catalog. Placing
 * a product, by addDataRow or a row selection, goes through SetPriceAndDiscount, which fills the
 * row from its service, goods or package record and applies the member's discount scheme. It then
 * prices the row as price × quantity × discount / 100 (0 when donated), works out its integral and
 * recomputes totals through calTotalData. calTotalData sums the totals, lets CheckoutManager
 * adjust the payable amount, and passes results to payableDelegate and the customer-screen
 * delegate. A DispatcherTimer calls ShowDoubleScreenView once no row has been selected for 30
 * seconds, and the text and key handlers validate quantity input and move focus across grid
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.MemberManager;
using ElmeVia.Modules.DiscountManager;
using ElmeVia.Models.Model;
using VeltaVia.Views.FrontDeskViews.Checkout.Recheckout;
using System.Text.RegularExpressions;
#region 命名空间
using Newtonsoft.Json;
using System.Media;
using System.Xml.XPath;
using System.Speech.Synthesis;
using System.Data;
using VeltaVia.Modules;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.DoubleScreenView;
using ElmeVia;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.MarketingProgramManagement;
using FenteTia.Controls.TextBoxs;
using QuaviNex;
using QuaviNex.Common;
using BelleRa;
#endregion 命名空间
#region 中心弹出框
using CalneZa.UI;
#endregion
#region 类型弹出框
using VeltaVia.Views.FrontDeskViews.Checkout;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using VeltaVia.Modules.MemberManager;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;
using StaffCommissionModel = VallaNia.Models.Model.StaffCommissionModel;
#endregion

namespace VeltaVia.Views.FrontDeskViews.FrontUserControl
{
    /// <summary>
    /// ProductListUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class ProductListUCtrl : UserControl, INotifyPropertyChanged
    {
        #region 属性

        #region SellProductInfoList
        /// <summary>
        /// 已选商品
        /// </summary>
        private ObservableCollection<SellProductInfoModel> _SellProductInfoList = new ObservableCollection<SellProductInfoModel>();
        /// <summary>
        /// 已选商品
        /// </summary>
        public ObservableCollection<SellProductInfoModel> SellProductInfoList
        {
            get { return _SellProductInfoList; }
            set
            {
                // Replacing the collection notifies the binding; the discount methods below pass
                // the backing field by ref, so if DiscountManager swaps the collection there, this
                // setter and its notification are bypassed.
                _SellProductInfoList = value;
                OnPropertyChanged("SellProductInfoList");
            }
        }
        #endregion

        #region SelectSellProductInfo
        /// <summary>
        /// 选择一行，当然就肯定有值
        /// </summary>
        private SellProductInfoModel _SelectSellProductInfo = null;
        /// <summary>
        /// 选择一行，当然就肯定有值
        /// </summary>
        public SellProductInfoModel SelectSellProductInfo
        {
            get { return _SelectSellProductInfo; }
            set
            {
                // Most handlers act on this row and return early when it, or its
                // SelectAllProductInfo, is null, which is the case for the blank entry row.
                _SelectSellProductInfo = value;
                OnPropertyChanged("SelectSellProductInfo");
            }
        }
        #endregion

        #region PlaceHolderString
        /// <summary>
        /// 搜索占位符
        /// </summary>
        public String placeHolderString = "商品：编号/简称/名称/条码";
        /// <summary>
        /// 搜索占位符
        /// </summary>
        public String PlaceHolderString
        {
            // SearchString compares against this text, so the placeholder shown in an empty search
            // box filters nothing.
            get { return placeHolderString; }
            set
            {
                placeHolderString = value;
                OnPropertyChanged("PlaceHolderString");
            }
        }
        #endregion

        #region SearchString
        /// <summary>
        /// 搜索字符串
        /// </summary>
        private String _SearchString;
        /// <summary>
        /// 搜索字符串
        /// </summary>
        public String SearchString
        {
            get
            {
                return _SearchString;
            }
            set
            {
                _SearchString = value;
                // str stays empty when the value equals the placeholder, and string.Contains("")
                // is true, so the whole catalog matches. Otherwise, e.g. "ab" keeps products whose
                // Name, No or BarCodes contain "ab" or whose ShortCode contains "AB"; only the
                // ShortCode test is upper-cased.
                String str = "";
                if (SearchString != PlaceHolderString)
                {
                    str = _SearchString;
                }
                // Shared catalog; Where and ToList build a new list each time and leave the
                // catalog itself unchanged.
                var lt = ElmeVia.Modules.CheckoutManager.CommodityManger.AllProductInfoList;

                List<AllProductInfoModel> LstViewData = lt.Where(x =>
                x.Name.Contains(str) || x.No.Contains(str) || x.ShortCode.Contains(str.ToUpper()) || x.BarCodes.Contains(str)
               ).ToList();
                // Only the selected row's drop-down list receives the filtered products; with no
                // selected row the result is dropped, though the change is still announced.
                if (SelectSellProductInfo != null)
                {
                    SelectSellProductInfo.AllProductInfos = new ObservableCollection<AllProductInfoModel>(LstViewData);
                }

                OnPropertyChanged("SearchString");
            }
        }
        #endregion

        #region NumberTotal
        /// <summary>
        /// 数量合计
        /// </summary>
        private decimal _NumberTotal;
        /// <summary>
        /// 数量合计
        /// </summary>
        public decimal NumberTotal
        {
            // Within this class only calTotalData writes these totals; each setter just stores and
            // notifies.
            get { return _NumberTotal; }
            set
            {
                _NumberTotal = value;
                OnPropertyChanged("NumberTotal");
            }
        }
        #endregion

        #region ConsumptionTotal
        /// <summary>
        /// 消费合计
        /// </summary>
        private decimal _ConsumptionTotal;
        /// <summary>
        /// 消费合计
        /// </summary>
        public decimal ConsumptionTotal
        {
            get { return _ConsumptionTotal; }
            set
            {
                _ConsumptionTotal = value;
                OnPropertyChanged("ConsumptionTotal");
            }
        }
        #endregion

        #region AfterDiscountTotal

        /// <summary>
        /// 折后合计
        /// </summary>
        private decimal _AfterDiscountTotal;
        /// <summary>
        /// 折后合计
        /// </summary>
        public decimal AfterDiscountTotal
        {
            get { return _AfterDiscountTotal; }
            set
            {
                _AfterDiscountTotal = value;
                OnPropertyChanged("AfterDiscountTotal");
            }
        }
        #endregion

        #region DiscountsTotal

        /// <summary>
        /// 优惠合计
        /// </summary>
        private decimal _DiscountsTotal;
        /// <summary>
        /// 优惠合计
        /// </summary>
        public decimal DiscountsTotal
        {
            get { return _DiscountsTotal; }
            set
            {
                _DiscountsTotal = value;
                OnPropertyChanged("DiscountsTotal");
            }
        }
        #endregion

        #region DonateTotal

        /// <summary>
        /// 赠送合计
        /// </summary>
        private decimal _DonateTotal;
        /// <summary>
        /// 赠送合计
        /// </summary>
        public decimal DonateTotal
        {
            get { return _DonateTotal; }
            set
            {
                _DonateTotal = value;
                OnPropertyChanged("DonateTotal");
            }
        }
        #endregion

        #region IntegralTotal
        /// <summary>
        /// 积分
        /// </summary>
        private decimal _IntegralTotal;
        /// <summary>
        /// 积分
        /// </summary>
        public decimal IntegralTotal
        {
            get { return _IntegralTotal; }
            set
            {
                _IntegralTotal = value;
                OnPropertyChanged("IntegralTotal");
            }
        }
        #endregion

        #region PropertyChanged
        /// <summary>
        /// 定义一个接口的事件,自动生成
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 属性改变处理方法
        /// </summary>
        /// <param name="str"></param>
        private void OnPropertyChanged([CallerMemberName]string str = null)
        {
            //判断事件是否被定义了（注册了）
            if (PropertyChanged != null)
            {
                // Every property passes its own name explicitly, so CallerMemberName only supplies
                // the name when a caller omits it.
                PropertyChanged(this, new PropertyChangedEventArgs(str));
            }
        }
        #endregion

        #endregion 属性

        #region 委托

        /// <summary>
        /// Receives AfterDiscountTotal each time calTotalData finishes, after the CheckoutManager
        /// adjustment has been applied.
        /// </summary>
        public delegate void PayableDelegate(decimal money);
        public PayableDelegate payableDelegate = null;

        /// <summary>
        /// Signature for the customer-screen update; calTotalData calls it with a null first
        /// argument and the current row list.
        /// </summary>
        public delegate void SellProductModelListDelegate(ObservableCollection<PrestoreItemModel> PrestoreItemListm, ObservableCollection<SellProductInfoModel> sellProductInfoList = null);
        /// <summary>
        /// Static, so one handler is shared by every instance of this control and stays set after
        /// an instance goes away.
        /// </summary>
        public static SellProductModelListDelegate sellProductModelListDelegate = null;

        /// <summary>
        /// Called with a row's commission staff list, its Pk and its Type, which
        /// SetPriceAndDiscount sets to 0 for services, 1 for goods and 2 for packages.
        /// </summary>
        public delegate void SetStaffInfoDelegate(List<StaffCommissionModel> StaffCommissionModelList, int itemPk, int type);

        #endregion

        #region 自助点餐后台技术人员指定置空初始化日期时间

        /// <summary>
        /// Timer interval in seconds; 30 is only the value until UserControl_Loaded overwrites it.
        /// </summary>
        private int clearSecond = 30;
        /// <summary>
        /// Time of the last real row selection. It stays at DateTime.MinValue until then, so the
        /// first tick after loading always sees far more than 30 seconds elapsed.
        /// </summary>
        private DateTime initDateTime;
        #endregion

        #region Construction

        /// <summary>
        /// 构造
        /// </summary>
        public ProductListUCtrl()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this control's own properties.
            DataContext = this;
        }
        /// <summary>
        /// Created in initialTimer and restarted by ProductList_SelectionChanged whenever a filled
        /// row is selected.
        /// </summary>
        private DispatcherTimer _timer = null;//自助点餐技术人员定时器功能
        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            // Makes sure the entry row exists; addNewSpaceRow adds nothing when a blank row is
            // already present.
            addNewSpaceRow();
            // Seconds between idle checks, taken from the double-screen settings.
            clearSecond = VeltaVia.Modules.DoubleScreenView.DoubleScreenManager.NoServeSwitchAdvertisingInterval;//间隔时间
            initialTimer();//定时器
        }

        private void initialTimer()
        {
            this._timer = new System.Windows.Threading.DispatcherTimer();
            // Seconds to milliseconds: an interval of 30 gives 30000 ms.
            this._timer.Interval = TimeSpan.FromMilliseconds(clearSecond * 1000);
            this._timer.Tick += timer_Tick;
            this._timer.Start();//开始启动定时器
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // The idle limit is a fixed 30 seconds, independent of clearSecond. With a 10-second
            // interval and a last selection 25 seconds ago the tick does nothing; the next tick,
            // at 35 seconds, calls ShowDoubleScreenView.
            double second = (DateTime.Now - initDateTime).TotalSeconds;
            if (second > 30)
            {
                DoubleScreenManager.ShowDoubleScreenView();
            }
        }

        #region 单项选择变化事件

        /// <summary>
        /// 单项选择变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProductList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Blank rows and deselection don't count as activity and leave the idle timer running.
            if (SelectSellProductInfo == null || SelectSellProductInfo.SelectAllProductInfo == null)
            {
                return;
            }
            // Stopping and starting resets the countdown, so the next idle check comes a full
            // interval after this selection, measured against initDateTime set here.
            DoubleScreenManager.ShowDoubleScreenAloneView();
            initDateTime = DateTime.Now;
            this._timer.Stop();//关闭定时器
            this._timer.Interval = TimeSpan.FromMilliseconds(clearSecond * 1000);
            this._timer.Start();//开始启动定时器
            //切换时将最新的订单数据img传递给客户看
            VeltaVia.Views.FrontDeskViews.DoubleScreen.BeAloneWindow.InitializeOrderImageSource(SelectSellProductInfo.SelectAllProductInfo);
            // Re-runs the full row setup: price, name and flags are reloaded from the product, the
            // member discount is reapplied, quantity 0 becomes 1, the row gets a new Guid and
            // totals are recomputed.
            SetPriceAndDiscount(SelectSellProductInfo);
            if (SelectSellProductInfo != null && setStaffInfoDelegate != null)
            {
                setStaffInfoDelegate(SelectSellProductInfo.CommissionStaffList, SelectSellProductInfo.Pk, SelectSellProductInfo.Type);
            }
            // Marks the routed event handled so it stops bubbling to parent elements.
            e.Handled = true;
        }
        #endregion

        #region 赠送(replace 退赠)
        /// <summary>
        /// 赠送
        /// </summary>
        public void DonateSelectRow()
        {

            // A row needs a product and a name; the blank entry row fails this check.
            if (SelectSellProductInfo == null || SelectSellProductInfo.SelectAllProductInfo == null || String.IsNullOrEmpty(SelectSellProductInfo.Name))
            {
                MessageBoxHelper.Show("没有选择商品！", "提示");
                return;
            }

            // Status 0 is a normal row and 2 a donated one; this method toggles between them and
            // does nothing for any other status.
            if (SelectSellProductInfo.Status == 0)
            {
                #region 判断赠送限额
                // Packages can only be donated when their package record exists and its
                // i_zengsong_flag is not 0; either failure shows the same warning and stops.
                if (SelectSellProductInfo.Type == 2)
                {
                    var modelTemp = MarketingProgramManager.Instance.GetPackageDataModel(SelectSellProductInfo.Pk);
                    if (modelTemp == null)
                    {
                        MessageBoxHelper.ShowWarning("获取数据失败！", "提示");
                        return;
                    }
                    if (modelTemp.i_zengsong_flag == 0)
                    {
                        MessageBoxHelper.ShowWarning("获取数据失败！", "提示");
                        return;
                    }
                }

                #endregion
                if (!MessageBoxHelper.Show("确定赠送该行？", "提示"))
                {
                    return;
                }
                var temp = SelectSellProductInfo;
                decimal donateQuantity = 0.00m;
                #region 数量是1

                // A single item is donated whole: Status 2 makes SetPriceAndDiscount price it at
                // 0.
                if (temp.Quantity == 1)
                {
                    temp.Status = 2;
                    SetPriceAndDiscount(temp, temp.SelectAllProductInfo.Productinfo);
                }
                #endregion
                #region 数量不是1
                else
                {
                    // Asks how many to donate, with the current quantity as the old count; a
                    // result of 0 or less cancels.
                    ItemReturnCountWindow win = new ItemReturnCountWindow();
                    win.m_OldCount = temp.Quantity;
                    win.m_InputType = 1;
                    win.ShowDialog();
                    if (win.m_InputCount <= 0)
                    {
                        return;
                    }
                    donateQuantity = win.m_InputCount;

                    // Donating the full quantity or more marks the whole row donated instead of
                    // splitting it.
                    if (donateQuantity >= temp.Quantity)
                    {
                        temp.Status = 2;
                        SetPriceAndDiscount(temp, temp.SelectAllProductInfo.Productinfo);
                    }
                    else
                    {
                        // Splits the row: with quantity 5 and 2 donated, this row keeps 3 at its
                        // normal price and a clone with quantity 2, Status 2 and a fresh Guid is
                        // appended.
                        decimal normalQuantity = temp.Quantity - donateQuantity;
                        temp.Quantity = normalQuantity;
                        SetPriceAndDiscount(temp, temp.SelectAllProductInfo.Productinfo);
                        SellProductInfoModel nextTemp = temp.DeepCloneObject();
                        nextTemp.Quantity = donateQuantity;
                        nextTemp.Status = 2;
                        nextTemp.Guid = System.Guid.NewGuid().ToString();
                        SellProductInfoList.Add(nextTemp);
                        // The blank row is the one without a Guid; removing it and calling
                        // addNewSpaceRow moves the blank row below the new clone.
                        var model = SellProductInfoList.Where(a => String.IsNullOrEmpty(a.Guid)).FirstOrDefault();
                        if (model != null)
                        {
                            SellProductInfoList.Remove(model);
                        }
                        addNewSpaceRow();
                        // Prices the clone at 0 and refreshes totals once it is in the list.
                        SetPriceAndDiscount(nextTemp, nextTemp.SelectAllProductInfo.Productinfo);
                    }
                }
                #endregion

            }
            else if (SelectSellProductInfo.Status == 2)
            {
                if (!MessageBoxHelper.Show("确定退赠该行？", "提示"))
                {
                    return;
                }
                // Undoing a donation returns the row to Status 0, strips the "(赠)" marker from its
                // name and reprices it from quantity and discount.
                SelectSellProductInfo.Status = 0;
                SelectSellProductInfo.Name = SelectSellProductInfo.Name.Replace("(赠)", "");
                SetPriceAndDiscount(SelectSellProductInfo, SelectSellProductInfo.SelectAllProductInfo.Productinfo);
            }
        }

        #endregion

        #region 删除一行

        /// <summary>
        /// 删除一行
        /// </summary>
        public bool DeleteSelectRow()
        {
            // Returns true unless one of the prompts below stops the deletion.
            bool blOk = true;
            if (this.SelectSellProductInfo == null)
            {
                // With no selection, a true answer stops with false; any other answer carries on,
                // and the Guid lookup further down then finds nothing to remove.
                var b = MessageBoxHelper.Show("请先选择一行再操作！", "提示");
                if (b)
                {
                    blOk = false;
                    return blOk;
                }
            }

            // The last remaining row is never removed: it is replaced in place by a new blank row
            // with the full catalog, without a confirmation prompt.
            if (SellProductInfoList.Count == 1)
            {
                SellProductInfoModel temp = new SellProductInfoModel();
                temp.AllProductInfos = new ObservableCollection<AllProductInfoModel>(ElmeVia.Modules.CheckoutManager.CommodityManger.AllProductInfoList);
                SellProductInfoList[0] = temp;
                return blOk;
            }
            var bb = MessageBoxHelper.Show("确定删除选中行？", "提示");
            if (!bb)
            {
                blOk = false;
                return blOk;
            }

            // Rows are matched by Guid, which SetPriceAndDiscount assigns to each filled row.
            var model = this.SelectSellProductInfo == null ? null : SellProductInfoList.Where(a => a.Guid == this.SelectSellProductInfo.Guid).FirstOrDefault();
            if (model != null)
            {
                SellProductInfoList.Remove(model);
                // Forces the grid to redraw its rows after the removal.
                this.DataGrid.Items.Refresh();
            }
            // Totals are recomputed even when nothing was removed.
            calTotalData();
            return blOk;
        }

        #endregion

        #region 清空

        /// <summary>
        /// 清空
        /// </summary>
        public void ClearRow()
        {
            var b = MessageBoxHelper.Show("确定清空数据？", "提示");
            if (!b)
            {
                return;
            }
            SellProductInfoList.Clear();
            // The fresh blank row is added before totals, so the list holds one row when
            // calTotalData runs and the customer screen is sent the list rather than reset.
            addNewSpaceRow();
            calTotalData();
        }

        #endregion

        #region 添加新的空白行

        /// <summary>
        /// 添加新的空白行
        /// </summary>
        public void addNewSpaceRow()
        {
            // A row counts as blank when it has no product or the product's No is empty; if any
            // such row exists nothing is added, so repeated calls keep a single entry row.
            var tempList = SellProductInfoList.Where(a => a.SelectAllProductInfo == null || String.IsNullOrEmpty(a.SelectAllProductInfo.No)).ToList();
            if (tempList.Count >= 1)
            {
                return;
            }
            SellProductInfoModel temp = new SellProductInfoModel();
            // Each blank row gets its own copy of the full catalog as its drop-down choices;
            // SearchString later replaces that copy for the selected row.
            temp.AllProductInfos = new ObservableCollection<AllProductInfoModel>(ElmeVia.Modules.CheckoutManager.CommodityManger.AllProductInfoList);
            SellProductInfoList.Add(temp);
        }

        #endregion

        #region 添加新的一行

        /// <summary>
        /// 添加新的一行
        /// </summary>
        /// <param name="allProductInfoModel">所有商品类，包含basserver basgoods salepackage</param>
        public void addDataRow(AllProductInfoModel allProductInfoModel)
        {
            // Fills the first blank row when there is one, otherwise appends a new row; either way
            // that row becomes the grid's selection.
            var find = SellProductInfoList.FirstOrDefault(a => (a.SelectAllProductInfo == null || String.IsNullOrEmpty(a.SelectAllProductInfo.No)));
            if (find == null)
            {
                SellProductInfoModel temp = new SellProductInfoModel();
                temp.AllProductInfos = new ObservableCollection<AllProductInfoModel>(ElmeVia.Modules.CheckoutManager.CommodityManger.AllProductInfoList);
                temp.SelectAllProductInfo = allProductInfoModel;
                SetPriceAndDiscount(temp);
                SellProductInfoList.Add(temp);
                this.DataGrid.SelectedItem = temp;
            }
            else
            {
                // SetPriceAndDiscount ends with addNewSpaceRow, so filling the blank row here
                // leads to a new blank row being appended.
                find.SelectAllProductInfo = allProductInfoModel;
                SetPriceAndDiscount(find);
                this.DataGrid.SelectedItem = find;
            }
        }
        #endregion

        #region 根据类型开始取值

        /// <summary>
        /// 根据类型开始取值
        /// </summary>
        /// <param name="temp">界面显示类</param>
        private void SetPriceAndDiscount(SellProductInfoModel temp)
        {
            // Precondition: temp and its SelectAllProductInfo must be non-null, because Type is
            // read before the null check below.
            int type = temp.SelectAllProductInfo.Type;
            CommodityType commodityType = (CommodityType)type;
            if (temp != null)
            {
                // Price editing and discounting start enabled; a service or goods record with
                // i_edit_price_sale or i_rebate_sale equal to 0 turns them off, and packages keep
                // both.
                temp.IsChangePrice = true;
                temp.IsDiscount = true;
            }

            // A new row has quantity 0 and starts at 1; an existing quantity is kept.
            if (temp.Quantity == 0)
            {
                temp.Quantity = 1;
            }

            // Stays null when Productinfo is not the class expected for its type, or the type
            // matches no case; it is then passed as null to the integral calculation.
            object qualifyItem = null;


            // Each case copies price, type label, name and Pk into the row and sets the row Type
            // to 0 for services, 1 for goods and 2 for packages.
            switch (commodityType)
            {
                case CommodityType.service:
                    #region 基础服务
                    base_server_item_info tempServer = temp.SelectAllProductInfo.Productinfo as base_server_item_info;
                    if (tempServer != null)
                    {
                        // Precondition: f_retail_price and i_mem_zsmoney must have values, since
                        // .Value throws InvalidOperationException on null.
                        temp.Price = tempServer.f_retail_price.Value;
                        temp.StrType = "基础服务";
                        temp.Name = tempServer.v_name;
                        temp.Pk = tempServer.pk;
                        temp.ItemType = tempServer.i_type_pk;
                        temp.Type = 0;
                        if (tempServer.i_edit_price_sale == 0)
                        {
                            temp.IsChangePrice = false;
                        }
                        if (tempServer.i_rebate_sale == 0)
                        {
                            temp.IsDiscount = false;
                        }
                        temp.IsMemZsMoney = tempServer.i_mem_zsmoney.Value == 1 ? true : false;
                        qualifyItem = tempServer;
                    }
                    #endregion
                    break;
                case CommodityType.commodity:
                    #region 商品

                    base_goods_info tempGood = temp.SelectAllProductInfo.Productinfo as base_goods_info;
                    if (tempGood != null)
                    {
                        temp.Price = tempGood.f_retail_price.Value;
                        temp.StrType = "商品";
                        temp.Name = tempGood.v_name;
                        temp.Pk = tempGood.pk;
                        temp.ItemType = tempGood.i_type_pk;
                        temp.Type = 1;
                        if (tempGood.i_edit_price_sale == 0)
                        {
                            temp.IsChangePrice = false;
                        }
                        if (tempGood.i_rebate_sale == 0)
                        {
                            temp.IsDiscount = false;
                        }
                        temp.IsMemZsMoney = tempGood.i_mem_zsmoney.Value == 1 ? true : false;

                        qualifyItem = tempGood;
                    }


                    #endregion
                    break;
                case CommodityType.package:
                    #region 套餐
                    sale_package_data tempPackage = temp.SelectAllProductInfo.Productinfo as sale_package_data;
                    if (tempPackage != null)
                    {
                        temp.IsMemZsMoney = tempPackage.i_zengsong_flag.Value == 1 ? true : false;
                        temp.Price = tempPackage.f_price;
                        temp.StrType = "套餐";
                        temp.Name = tempPackage.v_name;
                        temp.Pk = tempPackage.pk;
                        // Packages carry no category key, so ItemType is set to -1.
                        temp.ItemType = -1;
                        temp.Type = 2;
                        temp.IsMemZsMoney = tempPackage.i_zengsong_flag.Value == 1 ? true : false;

                        qualifyItem = tempPackage;
                    }
                    #endregion
                    break;
            }

            // MrPrice keeps the list price before member pricing; calTotalData uses it for the
            // consumption and donation totals.
            temp.MrPrice = temp.Price;
            // Applies the member's discount scheme to this row; it does nothing when no member is
            // set.
            discountToGood(temp);
            // A new Guid on every call, so re-running this for a row, as a selection change does,
            // changes its identity.
            temp.Guid = System.Guid.NewGuid().ToString();
            // Computes the row's discounted amount and integral, then the totals.
            SetPriceAndDiscount(temp, qualifyItem);
            // Keeps an entry row available after a product is placed.
            addNewSpaceRow();

        }

        private void SetPriceAndDiscount(SellProductInfoModel temp, object qualifyItem)
        {
            // A null temp means the selected row; the quantity text handlers call it this way.
            if (temp == null)
            {
                if (SelectSellProductInfo == null || SelectSellProductInfo.SelectAllProductInfo == null)
                {
                    return;
                }
                // Donated rows cost nothing.
                if (SelectSellProductInfo.Status == 2)
                {
                    SelectSellProductInfo.AfterDiscountPrice = 0.00m;

                }
                else
                {
                    // Discount is a percentage: price 20, quantity 3 and discount 85 give 20 × 3 ×
                    // 85 / 100 = 51.
                    SelectSellProductInfo.AfterDiscountPrice = SelectSellProductInfo.Price * SelectSellProductInfo.Quantity * SelectSellProductInfo.Discount / 100;
                }
                // The integral depends on the member, the product record, the row Type and the
                // discounted amount, so it is recomputed after every price change.
                SelectSellProductInfo.Integral = IntegralManager.Instance.calMemberIntegral(MemberManager.MemberData, qualifyItem, SelectSellProductInfo.Type, SelectSellProductInfo.AfterDiscountPrice);
                DiscountManager.Instance.calculateItemsToCanIntegral(SelectSellProductInfo);
            }
            else
            {
                if (temp == null || temp.SelectAllProductInfo == null)
                {
                    return;
                }
                if (temp.Status == 2)
                {
                    temp.AfterDiscountPrice = 0.00m;
                }
                else
                {
                    temp.AfterDiscountPrice = temp.Price * temp.Quantity * temp.Discount / 100;
                }
                temp.Integral = IntegralManager.Instance.calMemberIntegral(MemberManager.MemberData, qualifyItem, temp.Type, temp.AfterDiscountPrice);
                DiscountManager.Instance.calculateItemsToCanIntegral(temp);
            }


            // Runs for both branches once the early returns are passed.
            calTotalData();
        }

        #endregion

        #region 数量变化

        private void ZenrarenDecmalTextBoxEx_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only rows that have a product record react to edits.
            if (SelectSellProductInfo == null || SelectSellProductInfo.SelectAllProductInfo == null || SelectSellProductInfo.SelectAllProductInfo.Productinfo == null)
            {
                return;
            }
            ZenrarenDecmalTextBoxEx txt = sender as ZenrarenDecmalTextBoxEx;
            // Only the txtQuantity box copies its InputValue into Quantity; any other decimal box
            // in the row just triggers the recomputation below.
            if (txt != null && txt.Name == "txtQuantity")
            {
                SelectSellProductInfo.Quantity = txt.InputValue;
            }

            SetPriceAndDiscount(null, SelectSellProductInfo.SelectAllProductInfo.Productinfo);
        }
        #endregion

        #region calTotalData
        /// <summary>
        /// 计算总计
        /// </summary>
        public void calTotalData()
        {
            // Example: a row of 2 at MrPrice 10 discounted to 18 plus a donated row of 1 at
            // MrPrice 5 give NumberTotal 3, ConsumptionTotal 25, AfterDiscountTotal 18,
            // DiscountsTotal 7 and DonateTotal 5.
            NumberTotal = SellProductInfoList.Sum(e => e.Quantity);
            ConsumptionTotal = SellProductInfoList.Sum(e => (e.Quantity * e.MrPrice));
            AfterDiscountTotal = SellProductInfoList.Sum(e => e.AfterDiscountPrice);
            // Discounts are list value minus discounted value, so donated rows count in full as
            // discount.
            DiscountsTotal = (SellProductInfoList.Sum(e => (e.Quantity * e.MrPrice))) - (SellProductInfoList.Sum(e => e.AfterDiscountPrice));
            DonateTotal = SellProductInfoList.Where(e => e.Status == 2).Sum(e => (e.Quantity * e.MrPrice));
            IntegralTotal = SellProductInfoList.Sum(e => e.Integral);

            #region 实收
            // CheckoutManager replaces the discounted total with its checkout amount, and its
            // molingMoney, read after that call, is added to the discounts.
            AfterDiscountTotal = CheckoutManager.Instance().calCheckOutMoney(AfterDiscountTotal);
            DiscountsTotal = DiscountsTotal + CheckoutManager.Instance().molingMoney;
            #endregion
            // Listeners receive the adjusted total, not the raw sum of the rows.
            if (payableDelegate != null)
            {
                payableDelegate(this.AfterDiscountTotal);
            }
            // An empty list resets the customer screen; otherwise the screen is sent the current
            // rows.
            if (SellProductInfoList.Count == 0)//当没有选择商品时自助点餐界面默认初始化
            {
                DoubleScreenManager.ShowDoubleScreenView();
            }
            else
            {
                if (sellProductModelListDelegate != null)//当选择商品时自助点餐界面同步现选商品数据信息
                {
                    sellProductModelListDelegate(null, SellProductInfoList);
                }
            }

        }
        #endregion

        #region 设置员工名称和员工

        public void SetStaffInfoStr(string name, List<StaffCommissionModel> CommissionStaffList)
        {
            // Without a selected row the staff assignment is dropped.
            if (SelectSellProductInfo != null)
            {
                SelectSellProductInfo.StrCommissionStaff = name;
                SelectSellProductInfo.CommissionStaffList = CommissionStaffList;
            }
        }

        #region 选择改变事件
        /// <summary>
        /// 选择改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProductList_SelectionChangedOne(object sender, SelectionChangedEventArgs e)
        {
            // This second selection handler only refreshes the staff panel; it neither reprices
            // the row nor touches the idle timer.
            if (SelectSellProductInfo != null && setStaffInfoDelegate != null)
            {
                setStaffInfoDelegate(SelectSellProductInfo.CommissionStaffList, SelectSellProductInfo.Pk, SelectSellProductInfo.Type);
            }
        }
        #endregion

        public SetStaffInfoDelegate setStaffInfoDelegate = null;
        #endregion

        #region 会员优惠
        public void SetMemberDiscount()
        {
            // Nothing happens unless at least one row has a product.
            var tempList = SellProductInfoList.Where(a => a.SelectAllProductInfo != null).ToList();
            if (tempList == null || tempList.Count == 0)
            {
                return;
            }
            // MemberManager.MemberData must be set, since its v_hy_lx_no is read without a null
            // check; an unknown member type stops here.
            mem_type lxModel = MemberProfileManager.Instance.getLxModel(MemberManager.MemberData.v_hy_lx_no);
            if (lxModel == null)
            {
                return;
            }
            // The list-wide discount runs first so memberIntegral reads the discounted amounts,
            // then totals are summed.
            discountToGood(lxModel);
            memberIntegral(lxModel);
            calTotalData();
        }

        private void memberIntegral(mem_type lxModel)
        {
            // Returns without change when there is no member type, no rows or no member.
            mem_data data = MemberManager.MemberData;
            if (lxModel == null
                || SellProductInfoList == null
                || SellProductInfoList.Count == 0
                || MemberManager.MemberData == null)
            {
                return;
            }
            foreach (var item in SellProductInfoList)
            {
                if (item.SelectAllProductInfo == null)
                {
                    continue;
                }
                int type = item.SelectAllProductInfo.Type;
                CommodityType commodityType = (CommodityType)type;
                // Stays null when Productinfo is not the class its type expects; the integral call
                // still runs with null.
                object temp = null;
                switch (commodityType)
                {
                    case CommodityType.service:

                        base_server_item_info tempServer = item.SelectAllProductInfo.Productinfo as base_server_item_info;
                        {
                            temp = tempServer;
                        }
                        break;
                    case CommodityType.commodity:

                        base_goods_info tempGood = item.SelectAllProductInfo.Productinfo as base_goods_info;
                        {
                            temp = tempGood;
                        }
                        break;
                    case CommodityType.package:

                        sale_package_data tempPackage = item.SelectAllProductInfo.Productinfo as sale_package_data;
                        {
                            temp = tempPackage;
                        }
                        break;
                }


                item.Integral = IntegralManager.Instance.calMemberIntegral(data, temp, type, item.AfterDiscountPrice);
                // Points are rounded to a whole number through the "0" format; 0 formats as "0".
                item.Integral = Convert.ToDecimal(item.Integral.ToString("0"));
                DiscountManager.Instance.calculateItemsToCanIntegral(item);

            }

        }

        private void discountToGood(mem_type lxModel)

        {
            // A null i_youhui_type, or a value other than 0 to 3, leaves every row untouched.
            if (lxModel.i_youhui_type != null)
            {
                switch (lxModel.i_youhui_type.GetValueOrDefault())
                {
                    // 0 clears discount info on all rows; 1, 2 and 3 hand the whole list to
                    // DiscountManager with the member type, its i_guding_zhekou value or its
                    // i_zkfa_pk value respectively.
                    case 0:
                        DiscountManager.Instance.ClearDiscountInfo(ref this._SellProductInfoList, false);
                        break;
                    case 1:
                        DiscountManager.Instance.CalAllDishesMemberPrice(lxModel, ref this._SellProductInfoList, MemberManager.MemberData, null);
                        break;
                    case 2:
                        DiscountManager.Instance.SetDiscountValue(lxModel.i_guding_zhekou.Value, ref this._SellProductInfoList, MemberManager.MemberData, null);
                        break;
                    case 3:
                        DiscountManager.Instance.CalDiscountFA(lxModel.i_zkfa_pk.Value, ref this._SellProductInfoList, MemberManager.MemberData, null);
                        break;
                }
            }
        }

        public void clearDiscount()
        {
            // Passes the backing field by ref, as the list version of discountToGood does, then
            // re-sums totals from the rows' current values.
            DiscountManager.Instance.ClearDiscountInfo(ref this._SellProductInfoList, false);
            calTotalData();
        }

        /// <summary>
        /// Single-row counterpart of the list version, used by SetPriceAndDiscount when a product
        /// is placed in a row.
        /// </summary>
        public void discountToGood(SellProductInfoModel sellProductInfoModel)
        {
            // No member, or no member type, leaves the row's discount as it is.
            if (MemberManager.MemberData == null)
            {
                return;
            }
            mem_type lxModel = MemberProfileManager.Instance.getLxModel(MemberManager.MemberData.v_hy_lx_no);
            if (lxModel == null)
            {
                return;
            }
            // There is no case 0 here, so a type-0 member leaves the row's existing discount in
            // place.
            if (lxModel.i_youhui_type != null)
            {
                switch (lxModel.i_youhui_type.GetValueOrDefault())
                {
                    case 1:
                        DiscountManager.Instance.CalAllDishesMemberPriceToGood(sellProductInfoModel, lxModel, MemberManager.MemberData, null);
                        break;
                    case 2:
                        DiscountManager.Instance.SetDiscountToGood(sellProductInfoModel, lxModel.i_guding_zhekou.Value, MemberManager.MemberData, null);
                        break;
                    case 3:
                        // Scheme 3 looks up the plan by i_zkfa_pk and its detail entries by the
                        // plan's v_no; a missing plan or an empty detail list skips the discount.
                        sale_discount_package model = MarketingProgramManager.Instance.getFaLBModel(lxModel.i_zkfa_pk.Value);
                        if (model != null)
                        {
                            var tsDisCountDatas = MarketingProgramManager.Instance.getMxLBList(model.v_no);
                            if (tsDisCountDatas != null && tsDisCountDatas.Count > 0)
                            {
                                DiscountManager.Instance.CalDiscountFAToGood(sellProductInfoModel, tsDisCountDatas, MemberManager.MemberData, model.i_discount_property_flag.Value, null);
                            }
                        }
                        break;
                }
            }
        }
        #endregion

        private void ZenrarenTextBox_Loaded(object sender, RoutedEventArgs e)
        {

        }
        #region 文字改变事件
        /// <summary>
        /// 描述
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtQuantity_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (SelectSellProductInfo == null || SelectSellProductInfo.SelectAllProductInfo == null || SelectSellProductInfo.SelectAllProductInfo.Productinfo == null)
            {
                return;
            }
            ZenrarenTextBoxEx txt = sender as ZenrarenTextBoxEx;
            if (txt != null && txt.Name == "txtQuantity")
            {
                // Only user typing is handled; changes while the box lacks focus are ignored.
                // Assignments to txt.Text below re-raise this handler while focus remains, so the
                // rewritten text is checked again.
                if (txt.IsFocused == false)
                {
                    return;
                }
                String str = txt.Text;
                int cursorPos = txt.SelectionStart;
                if (str.Contains("."))
                {
                    String strtemp = "";
                    if (!str.EndsWith("."))
                    {
                        try
                        {
                            // strtemp holds the digits after the point, e.g. "2.345" gives "345".
                            strtemp = str.Substring(str.IndexOf(".") + 1, str.Length - (str.IndexOf(".") + 1));
                        }
                        catch { }
                    }
                    //超过（包含）两个"."或者小数点后位数是3位以上
                    if (str.IndexOf(".") != str.LastIndexOf(".") || strtemp.Length >= 3)
                    {
                        // Two points, or three or more decimals such as "2.345", restore the
                        // model's quantity and pull the caret back one place.
                        txt.Text = SelectSellProductInfo.Quantity.ToString();
                        txt.SelectionStart = cursorPos - 1;
                        e.Handled = false;
                        return;
                    }
                }
                decimal quantity = 0m;
                // Empty text or a bare "1" (which first sets the quantity to 1) rewrites the box
                // from the model rather than parsing, then selects all so the next keystroke
                // replaces it.
                if (String.IsNullOrEmpty(txt.Text) || txt.Text == "1")
                {
                    if (txt.Text == "1")
                    {
                        SelectSellProductInfo.Quantity = 1;
                    }
                    // A negative model quantity is reset to 1 instead of being shown.
                    if (SelectSellProductInfo.Quantity >= 0)
                    {
                        txt.Text = SelectSellProductInfo.Quantity.ToString();
                    }
                    else
                    {
                        SelectSellProductInfo.Quantity = 1;
                    }
                    SetPriceAndDiscount(null, SelectSellProductInfo.SelectAllProductInfo.Productinfo);
                    e.Handled = false;
                    txt.SelectionStart = 1;
                    txt.SelectAll();
                    return;
                }

                // A trailing point gets a digit appended, so "3." becomes "3.1", which the
                // re-raised handler then parses as 3.1.
                if (txt.Text.EndsWith("."))
                {
                    txt.Text = txt.Text + "1";
                    e.Handled = false;
                    txt.SelectionStart = cursorPos;
                    return;
                }

                // TryParse uses the current culture; unparsable text or 0 leaves Quantity
                // unchanged, so typing cannot set a quantity of 0.
                Decimal.TryParse(txt.Text, out quantity);
                if (quantity != 0)
                {
                    SelectSellProductInfo.Quantity = quantity;
                }
                txt.SelectionStart = cursorPos;
            }

            // Recomputes after a valid edit, or when the sender is another box.
            SetPriceAndDiscount(null, SelectSellProductInfo.SelectAllProductInfo.Productinfo);
        }
        #endregion

        private void txtQuantity_GotFocus(object sender, RoutedEventArgs e)
        {
            ZenrarenTextBoxEx txt = sender as ZenrarenTextBoxEx;
            if (txt != null && txt.Name == "txtQuantity")
            {
                // Selecting everything on focus lets the next keystroke replace the whole
                // quantity.
                txt.Focus();
                txt.SelectAll();
            }
        }

        private void InputCheck(object sender, TextCompositionEventArgs e)
        {
            ZenrarenTextBoxEx txt = sender as ZenrarenTextBoxEx;
            if (txt != null && txt.Text.Contains("."))
            {
                if (e.Text.Contains("."))
                {
                    e.Handled = true;
                    return;
                }
            }

            //只允许输入数字
            if (txt != null && txt.Text.Contains("-"))
            {
                if (e.Text.Contains("-"))
                {
                    e.Handled = true;
                    return;
                }
            }
            // Only input made solely of digits 0-9 passes: the regex flags any other character, so
            // '.' and '-' are refused here even when the box has none yet.
            Regex re = new Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);
        }
        #region 文本框，enter键，移动到下一行
        private void ZenrarenTextBox1_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter and Tab move focus on, then pick the next editor by column index, which
            // follows the grid's column order.
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                // Row index captured before focus moves.
                var row = this.DataGrid.SelectedIndex;

                UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                int currIndex = 0;

                // Without a focused element the key is left unhandled and default navigation
                // applies.
                if (keyboardFocus == null)
                    return;
                // Handling the key stops the grid's own Enter and Tab navigation.
                e.Handled = true;
                keyboardFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                currIndex = this.DataGrid.Columns.IndexOf(this.DataGrid.CurrentColumn);

                // The lookups expect txtQuantity in column 4, txtPrice in column 6 and txtDiscount
                // in column 3; indexes below 4, or equal to 6, get only the MoveFocus above.
                if (currIndex == 4)
                {
                    var element = VeltaVia.Modules.Common.DataGridHelper.FindElementName(DataGrid, currIndex, row, "txtQuantity");
                    ZenrarenTextBoxEx textBox = element as ZenrarenTextBoxEx;
                    if (textBox != null)
                    {
                        textBox.SelectAll();
                        textBox.Focus();
                    }
                }
                else if (currIndex == 5)
                {
                    // From column 5 the price box in column 6 is tried first; if it is missing or
                    // disabled, focus goes to the next row's discount box, or to its quantity box
                    // when the discount is disabled.
                    currIndex = 6;
                    var element = VeltaVia.Modules.Common.DataGridHelper.FindElementName(DataGrid, currIndex, row, "txtPrice");
                    ZenrarenDecmalTextBoxEx text1Box = element as ZenrarenDecmalTextBoxEx;
                    if (text1Box != null && text1Box.IsEnabled == true)
                    {
                        text1Box.SelectAll();
                        text1Box.Focus();
                    }
                    else
                    {
                        this.DataGrid.SelectedIndex = this.DataGrid.SelectedIndex + 1;
                        row = row + 1;

                        currIndex = 3;
                        var element2 = VeltaVia.Modules.Common.DataGridHelper.FindElementName(DataGrid, currIndex, row, "txtDiscount");
                        ZenrarenDecmalTextBoxEx discountBox_temp = element2 as ZenrarenDecmalTextBoxEx;
                        if (discountBox_temp != null && discountBox_temp.IsEnabled == true)
                        {
                            discountBox_temp.SelectAll();
                            discountBox_temp.Focus();
                        }
                        if (discountBox_temp != null && discountBox_temp.IsEnabled == false)
                        {
                            currIndex = 4;
                            var element1 = VeltaVia.Modules.Common.DataGridHelper.FindElementName(DataGrid, currIndex, row, "txtQuantity");
                            ZenrarenTextBoxEx textBoxTemp = element1 as ZenrarenTextBoxEx;
                            if (textBoxTemp != null && textBoxTemp.IsEnabled)
                            {
                                textBoxTemp.SelectAll();
                                textBoxTemp.Focus();
                            }
                        }
                    }
                }
                else if (currIndex >= 7)
                {
                    // From column 7 onward focus moves to the next row, preferring the discount
                    // box in column 3 and falling back to quantity in column 4 when the discount
                    // is disabled.
                    this.DataGrid.SelectedIndex = this.DataGrid.SelectedIndex + 1;
                    row = row + 1;

                    currIndex = 3;
                    var element = VeltaVia.Modules.Common.DataGridHelper.FindElementName(DataGrid, currIndex, row, "txtDiscount");
                    ZenrarenDecmalTextBoxEx discountBox = element as ZenrarenDecmalTextBoxEx;
                    if (discountBox != null && discountBox.IsEnabled == true)
                    {
                        discountBox.SelectAll();
                        discountBox.Focus();
                    }
                    if (discountBox != null && discountBox.IsEnabled == false)
                    {
                        currIndex = 4;
                        var element1 = VeltaVia.Modules.Common.DataGridHelper.FindElementName(DataGrid, currIndex, row, "txtQuantity");
                        ZenrarenTextBoxEx textBox = element1 as ZenrarenTextBoxEx;
                        if (textBox != null && textBox.IsEnabled)
                        {
                            textBox.SelectAll();
                            textBox.Focus();
                        }
                    }
                }
            }
        }
        #endregion
    }
}
#endregion
