/*
 * Keeps the rows of a touch-screen order list and the totals bound to its view. A picked service
 * or goods entry becomes a SellProductInfoModel row with a new Guid, and each row button carries
 * that Guid in its Tag so handlers can find the row and store it in SelectProductInfoData. The
 * popup editors and the staff callback then act on that row. Every path that adds, removes,
 * clears, rediscounts or edits rows ends in calTotalData. calTotalData sums the rows into the
 * bound totals, then either shows the double screen view or passes the list to the static
 * sellProductModelListDelegate. The row collection sits in a static field, so all instances of the
 * control share the same rows.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Models.Model;
using ElmeVia.Modules.DiscountManager;
using VeltaVia.Modules.MemberManager;
using System.Linq;
using VeltaVia.Modules.CheckoutManager;
using ElmeVia.Modules.MemberManager;
using VeltaVia.Modules.DoubleScreenView;
using ElmeVia.Modules.ParameterSetting;
using System.Collections.ObjectModel;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;
using StaffCommissionModel = VallaNia.Models.Model.StaffCommissionModel;

namespace VeltaVia.Views.FrontDeskViews.TouchUserControl
{
    /// <summary>
    /// TouchCommodityListControl.xaml 的交互逻辑
    /// </summary>
    public partial class TouchCommodityListControl : UserControl, INotifyPropertyChanged
    {
        #region 页面数据

        #region 业务数据绑定属性
        //点单应收
        private decimal _xiaofeiMoney = 0;
        //点单折后金额
        private decimal _zhehouMoney = 0;
        //现金干预金额的显示
        private Visibility _cashierInterferenceShow = Visibility.Collapsed;
        //点单实收
        private decimal amount = 0;
        //优惠
        private decimal _youhuiMoney = 0;
        //积分
        private decimal _integral = 0;
        //应收
        private decimal _yingshouMoney = 0;
        /// <summary>
        /// 点单应收
        /// </summary>
        public decimal XiaofeiMoney
        {
            get { return _xiaofeiMoney; }
            set
            {
                _xiaofeiMoney = value;
                OnPropertyChanged("XiaofeiMoney");
            }
        }

        /// <summary>
        /// 点单折后金额
        /// </summary>
        public decimal ZhehouMoney
        {
            get { return _zhehouMoney; }
            set
            {
                _zhehouMoney = value;
                OnPropertyChanged("ZhehouMoney");
            }
        }

        /// <summary>
        /// 如果是干预，设置成Vis
        /// </summary>
        public Visibility CashierInterferenceShow
        {
            get { return _cashierInterferenceShow; }
            set
            {
                _cashierInterferenceShow = value;
                OnPropertyChanged("CashierInterferenceShow");
            }
        }

        /// <summary>
        /// 点单实收
        /// </summary>
        public decimal Amount
        {
            get { return amount; }
            set
            {
                amount = value;
                OnPropertyChanged("Amount");
            }
        }

        /// <summary>
        /// 已优惠金额
        /// </summary>
        public decimal YouhuiMoney
        {
            get { return _youhuiMoney; }
            set
            {
                _youhuiMoney = value;
                OnPropertyChanged("YouhuiMoney");
            }
        }

        /// <summary>
        /// 总得积分
        /// </summary>
        public decimal Integral
        {
            get { return _integral; }
            set
            {
                _integral = value;
                OnPropertyChanged("Integral");
            }
        }

        /// <summary>
        /// 应收
        /// </summary>
        public decimal YingShouMoney
        {
            get { return _yingshouMoney; }
            set
            {
                _yingshouMoney = value;
                OnPropertyChanged("YingShouMoney");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every setter above calls this on each assignment, even when the value is unchanged, so
        /// bindings refresh every time; the null check covers the case where no binding has
        /// subscribed yet.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        #region 点单单业务
        /// <summary>
        /// 用于绑定的ProductInfoData
        /// </summary>
        private static ObservableCollection<SellProductInfoModel> _sellProductInfoList =
            new ObservableCollection<SellProductInfoModel>();

        /// <summary>
        /// 用于绑定的ProductInfoData
        /// </summary>
        public ObservableCollection<SellProductInfoModel> SellProductInfoList
        {
            get { return _sellProductInfoList; }
            set
            {
                // This assigns the static field, so a new collection set through any instance
                // replaces the rows seen by every instance.
                _sellProductInfoList = value;
                OnPropertyChanged("SellProductInfoList");
            }
        }

        /// <summary>
        /// 当前选择的对象
        /// </summary>
        private SellProductInfoModel _selectProductInfoData = null;



        /// <summary>
        /// 当前选择的对象
        /// </summary>
        public SellProductInfoModel SelectProductInfoData
        {
            get { return _selectProductInfoData; }
            set
            {
                // Set by the delete, amount and staff button handlers before they act; the
                // quantity/price editor handler and SetStaffInfoStr write into whatever row this
                // holds.
                _selectProductInfoData = value;
                OnPropertyChanged("SelectProductInfoData");
            }
        }

        #region 页面属性

        /// <summary>
        /// calTotalData invokes this with null as the first argument and the current row list as
        /// the second.
        /// </summary>
        public delegate void SellProductModelListDelegate(System
            .Collections.ObjectModel.ObservableCollection<PrestoreItemModel>
                PrestoreItemListm, ObservableCollection<SellProductInfoModel>
                    sellProductInfoList = null);
        /// <summary>
        /// 写入点单信息
        /// </summary>
        public static SellProductModelListDelegate sellProductModelListDelegate = null;

        public delegate void SetStaffInfoDelegate(List<StaffCommissionModel>
            StaffCommissionModelList, int itemPk, int type);
        public SetStaffInfoDelegate setStaffInfoDelegate = null;

        #endregion

        #endregion

        #endregion

        #region 构造函数

        public TouchCommodityListControl()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this control's own properties, such as the
            // totals and SellProductInfoList.
            this.DataContext = this;
        }

        #endregion

        #region 单据方法

        /// <summary>
        /// 新增行
        /// </summary>
        public void addItemInfoRow(ListBoxsModel itemModel)
        {
            // A null entry adds nothing and leaves the totals untouched.
            if (null == itemModel)
                return;
            SellProductInfoModel productInfo = null;
            object data = null;
            // Only the service and commodity values build a row; any other value leaves
            // productInfo null, and the method returns below.
            CommodityType it = (CommodityType)itemModel.ItemsType;
            switch (it)
            {
                case CommodityType.service:
                    GarviTro.base_server_item_info serverItemModel = itemModel.ServeItemData;
                    if (null != serverItemModel)
                    {
                        // A service row is created with Type 0 and quantity 1, and
                        // AfterDiscountPrice starts at the retail price.
                        productInfo = new SellProductInfoModel()
                        {
                            Price = serverItemModel.f_retail_price.Value,
                            StrType = "服务",
                            Name = serverItemModel.v_name,
                            Pk = serverItemModel.pk,
                            ItemType = serverItemModel.i_type_pk,
                            Type = 0,
                            Quantity = 1,
                            AfterDiscountPrice = serverItemModel.f_retail_price.Value,
                        };
                        data = serverItemModel;
                        // The flags are only set to true when the source field is 0; any other
                        // value leaves the model's default.
                        if (serverItemModel.i_edit_price_sale == 0)
                            productInfo.IsChangePrice = true;
                        if (serverItemModel.i_rebate_sale == 0)
                            productInfo.IsDiscount = true;
                        // The source record is kept in SelectAllProductInfo; the staff handler and
                        // the quantity/price handler both return early when it is null, and the
                        // latter recalculates integral from its Productinfo.
                        AllProductInfoModel allProductInfoModel = new AllProductInfoModel()
                        {
                            Productinfo = serverItemModel,
                            Name = serverItemModel.v_name,
                            No = serverItemModel.v_no,
                            ShortCode = serverItemModel.v_short_code,
                            Type = 0,
                            BarCodes = serverItemModel.v_barcode,
                            Price = serverItemModel.f_retail_price.Value,
                            TypeName = serverItemModel.v_type_name,
                            Unit = serverItemModel.v_unit_name
                        };
                        productInfo.SelectAllProductInfo = allProductInfoModel;
                    }
                    break;
                case CommodityType.commodity:
                    GarviTro.base_goods_info goodsInfoModel = itemModel.GoodsInfoData;
                    if (null != goodsInfoModel)
                    {
                        // A goods row is created with Type 1 and quantity 1; its
                        // AfterDiscountPrice is copied from Price after the flags are set.
                        productInfo = new SellProductInfoModel()
                        {
                            Price = goodsInfoModel.f_retail_price.Value,
                            StrType = "商品",
                            Name = goodsInfoModel.v_name,
                            Pk = goodsInfoModel.pk,
                            ItemType = goodsInfoModel.i_type_pk,
                            Type = 1,
                            Quantity = 1,
                        };
                        if (goodsInfoModel.i_edit_price_sale == 0)
                            productInfo.IsChangePrice = true;
                        if (goodsInfoModel.i_rebate_sale == 0)
                            productInfo.IsDiscount = true;
                        productInfo.AfterDiscountPrice = productInfo.Price;
                        AllProductInfoModel allProductInfoModel = new AllProductInfoModel()
                        {
                            Productinfo = goodsInfoModel,
                            Name = goodsInfoModel.v_name,
                            No = goodsInfoModel.v_no,
                            ShortCode = goodsInfoModel.v_short_code,
                            Type = 1,
                            BarCodes = goodsInfoModel.v_barcode,
                            Price = goodsInfoModel.f_retail_price.Value,
                            TypeName = goodsInfoModel.v_type_name,
                            Unit = goodsInfoModel.v_unit_name
                        };
                        productInfo.SelectAllProductInfo = allProductInfoModel;
                        data = goodsInfoModel;
                    }
                    break;
                default:

                    break;
            };

            // This is reached with null when the type is unknown or the matching data object was
            // null.
            if (null == productInfo)
                return;

            // MrPrice keeps the price as added; later price edits change Price only, so
            // XiaofeiMoney in calTotalData still uses this value. Discount 100 means full price in
            // the Quantity*Price*Discount/100 formula used by the editor handler.
            productInfo.MrPrice = productInfo.Price;
            productInfo.Discount = 100;
            // The member step runs before the integral call, which reads AfterDiscountPrice after
            // it.
            MemberManager.Instance.memberDataDiscountToItems(productInfo);

            // The Guid is the key that the row buttons' Tag values are matched against.
            productInfo.Guid = Guid.NewGuid().ToString();
            // Integral is computed from the raw service or goods record, the row Type and the
            // current AfterDiscountPrice.
            productInfo.Integral = IntegralManager.Instance.calMemberIntegral(MemberManager.MemberData, data, productInfo.Type, productInfo.AfterDiscountPrice);
            DoubleScreen.BeAloneWindow.InitializeOrderImageSource(productInfo.SelectAllProductInfo);
            SellProductInfoList.Add(productInfo);

            //添加到日志文件表  
            string str_do = string.Format(@"操作员【{0}({1})】添加单据：名称为【{2}】，单价为【{3}】，数量为【{4}】，折扣为【{5}】，积分为【{6}】",
                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no,
                                              productInfo.Name, productInfo.Price, productInfo.Quantity, productInfo.Discount,
                                              productInfo.Integral);
            // The log entry is written before totals are recomputed, recording the row as added.
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("从收银页面的列表中添加单据", str_do, 0);
            calTotalData();
        }

        #region 计算总数

        /// <summary>
        /// 所有计算数量的方法
        /// </summary>
        public void calTotalData()
        {
            // The sum is rounded to two places by formatting then converting back, e.g. 12.3456
            // becomes 12.35. AfterDiscountPrice is a line total, because the editor handler
            // multiplies by quantity.
            ZhehouMoney = Convert.ToDecimal(SellProductInfoList.Sum(e => (e.AfterDiscountPrice)).ToString("0.00"));
            // Amount is the total quantity, e.g. rows of 2 and 1.5 give 3.5.
            Amount = SellProductInfoList.Sum(e => (e.Quantity));
            // The rounded sum is passed through CheckoutManager, and the receivable shown equals
            // its result.
            ZhehouMoney = CheckoutManager.Instance().calCheckOutMoney(ZhehouMoney);
            YingShouMoney = ZhehouMoney;

            // The undiscounted total multiplies each row's quantity by its MrPrice, e.g. 2 × 50 =
            // 100.
            XiaofeiMoney = SellProductInfoList.Sum(e => (e.Quantity * e.MrPrice));
            Integral = SellProductInfoList.Sum(e => (e.Integral));
            // With the 100 above and an after-checkout total of 80, YouhuiMoney is 20.
            YouhuiMoney = XiaofeiMoney - ZhehouMoney;

            //写入会议的点单列表
            if (SellProductInfoList.Count == 0)
            {
                // With no rows, the double screen view is shown instead of pushing an empty list
                // through the delegate.
                DoubleScreenManager.ShowDoubleScreenView();
            }
            else
            {
                if (null != sellProductModelListDelegate)
                    sellProductModelListDelegate(null, SellProductInfoList);
            }
        }
        #endregion

        #region 删除一行数据

        /// <summary>
        /// 删除一行数据
        /// </summary>
        private void deleteRow(object sender, RoutedEventArgs e)
        {
            // The button's Tag holds the row Guid set in addItemInfoRow.
            Button btn = sender as Button;
            if (null == btn || btn.Tag == null)
                return;
            SelectProductInfoData = SellProductInfoList.FirstOrDefault(a => a.Guid == btn.Tag.ToString());
            if (SelectProductInfoData == null || SellProductInfoList.Count == 0)
                return;
            // The row is removed and totals recomputed only when the user answers Yes.
            if (MessageBox.Show(@"确认要删除" + SelectProductInfoData.Name, "确认", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                SellProductInfoList.Remove(SelectProductInfoData);
                calTotalData();
            }
        }
        /// <summary>
        /// 清空数据
        /// </summary>
        public void emptyAllProductInfoDataList()
        {
            // With the list emptied, the sums drop to zero and calTotalData takes the empty-list
            // branch.
            SellProductInfoList.Clear();
            this.calTotalData();
        }
        #endregion
        #endregion

        #region 货单优惠

        #region 取消优惠
        /// <summary>
        /// 取消优惠
        /// </summary>
        public void clearDiscount()
        {
            // The static backing field is passed rather than the property, because a property
            // cannot be passed by ref.
            DiscountManager.Instance.ClearDiscountInfo(ref _sellProductInfoList, false);
            this.calTotalData();
        }

        #endregion

        #region 在列表加载完成后，如果判断到会员登录，则对单据启动折扣
        /// <summary>
        /// 在列表加载完成后，如果判断到会员登录，则对单据启动折扣
        /// </summary>
        public void SetMemberDiscount()
        {
            // Nothing happens unless at least one row carries SelectAllProductInfo.
            if (SellProductInfoList.Where(a => a.SelectAllProductInfo != null).ToList() == null ||
                SellProductInfoList.Where(a => a.SelectAllProductInfo != null).ToList().Count == 0)
                return;
            // The member type is looked up from the current member's v_hy_lx_no; when none is
            // found, rows and totals are left as they are.
            var mem_type = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getLxModel(MemberManager.MemberData.v_hy_lx_no);
            if (null != mem_type)
            {
                // Discount runs before integral, and totals are recomputed once after both.
                DiscountManager.Instance.memberDiscount(mem_type, MemberManager.MemberData, SellProductInfoList, null, false);
                IntegralManager.Instance.memberIntegral(mem_type, MemberManager.MemberData, SellProductInfoList);
                calTotalData();
            }

        }
        #endregion

        #endregion

        #region 业绩
        /// <summary>
        /// Wired to the staff control in UserControl_Loaded; it writes the name and list onto the
        /// selected row and does nothing when no row is selected.
        /// </summary>
        public void SetStaffInfoStr(string name,List<StaffCommissionModel> CommissionStaffList)
        {
            if(SelectProductInfoData!=null)
            {
                SelectProductInfoData.StrCommissionStaff = name;
                SelectProductInfoData.CommissionStaffList = CommissionStaffList;
            }
        }
        #endregion

        #region 加载事件

        /// <summary>
        /// 页面加载完成
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The callback is assigned on Loaded, so staff choices can only reach rows after the
            // control has loaded.
            staffCommissionUCtrl.SetStaffInfoStrDelegate = SetStaffInfoStr;

            // Only the value "1" shows the cashier interference display and restyles
            // labelMoneyCount; any other value leaves it collapsed.
            string p_value = SystemParameterSetting.GetSystemParameterSettingForKey("AdministratorPowerRead");
            if (p_value == "1")
            {
                CashierInterferenceShow = Visibility.Visible;
                Style temp_style = TryFindResource("Main_FrontDesktop_StatementsTextBlock_CashierInterferenceMoney0001") as Style;
                // If the named style resource is not found, a red foreground is used instead.
                if (temp_style != null)
                    labelMoneyCount.Style = temp_style;
                else
                    labelMoneyCount.Foreground = System.Windows.Media.Brushes.Red;
            }
        }

        #endregion

        #region 客单金额
        /// <summary>
        /// 点击客单金额按钮
        /// </summary>
        private void jinEMijiemi(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (null == btn || btn.Tag == null)
                return;


            //弹出框
            System.Windows.Point point = btn.TranslatePoint(new Point(), labMoney);

            compilePop.HorizontalOffset = -200;
            compilePop.VerticalOffset = (int)point.Y + 30;
            // The row is selected before the popup opens, so the editors inside compilePop act on
            // it.
            SelectProductInfoData = SellProductInfoList.FirstOrDefault(a => a.Guid == btn.Tag.ToString());
            compilePop.IsOpen = true;
            // Marking the event handled stops it bubbling to parent elements.
            e.Handled = true;
        }
        #endregion

        private void ceshi(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (null == btn || btn.Tag == null)
                return;

            SelectProductInfoData = SellProductInfoList.FirstOrDefault(a => a.Guid == btn.Tag.ToString());

            // Rows without their source record cannot open the staff popup.
            if (SelectProductInfoData == null || SelectProductInfoData.SelectAllProductInfo == null)
                return;

            // The row's current staff list, key and type are loaded into the staff control before
            // staffPop opens, so it shows the row's existing choices.
            staffCommissionUCtrl.setStaffInfoDelegateMethod(SelectProductInfoData.CommissionStaffList, SelectProductInfoData.Pk, SelectProductInfoData.Type);
            System.Windows.Point point = btn.TranslatePoint(new Point(), labMoney);
            staffPop.HorizontalOffset = -80;
            staffPop.VerticalOffset = (int)point.Y + 30;
            staffPop.IsOpen = true;
            e.Handled = true;
        }

        private void TzxTextBoxExQuantity_TzxTextBoxExQuantityPriceValueEvent(object sender, RoutedEventArgs e)
        {
            if (SelectProductInfoData == null || SelectProductInfoData.SelectAllProductInfo == null)
                return;
            // The input is rounded to two places. Below 1 is clamped to 1 (0.5 becomes 1), whole
            // values are stored without the .00 scale (3.00 becomes 3), and others such as 2.5 are
            // kept.
            decimal quantity = Convert.ToDecimal(TzxTextBoxExQuantity.InputValue.ToString("0.00"));
            if (quantity < 1)
                SelectProductInfoData.Quantity = 1;
            else if (quantity == (int)quantity)
                SelectProductInfoData.Quantity = (int)quantity;
            else
                SelectProductInfoData.Quantity = quantity;
            // Only Price changes here; MrPrice keeps the price as added, so YouhuiMoney also
            // counts price edits.
            SelectProductInfoData.Price = Convert.ToDecimal(TzxTextBoxExPrice.InputValue.ToString("0.00"));

            // This stores a line total, e.g. quantity 2, price 30 and discount 80 give 2 × 30 × 80
            // / 100 = 48.
            SelectProductInfoData.AfterDiscountPrice = Convert.ToDecimal(SelectProductInfoData.Quantity *
                 SelectProductInfoData.Price * SelectProductInfoData.Discount / 100);
            // Integral is recalculated from the new line total and the row's source record.
            SelectProductInfoData.Integral = IntegralManager.Instance.calMemberIntegral(MemberManager.MemberData,
                 SelectProductInfoData.SelectAllProductInfo.Productinfo,
                SelectProductInfoData.Type, SelectProductInfoData.AfterDiscountPrice);
            // Totals are refreshed after each edit so the bound amounts and the delegate receive
            // the changed row.
            calTotalData();
        }
    }
}
