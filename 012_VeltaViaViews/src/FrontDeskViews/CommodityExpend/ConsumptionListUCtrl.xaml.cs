/*
 * Holds the list of products in a sale, reprices each line and keeps the summary totals that the
 * XAML binds to. Products enter through sellProductAdd, which rejects a duplicate Pk, applies the
 * current member's discount and integral, and selects the new line. Grid selection and edits to
 * the quantity, price and discount boxes all go through calGuestPrice, which reprices only
 * SelectSellProductInfo and then runs calTotalData. calTotalData rebuilds every total from the
 * whole collection, passes the discounted total through CheckoutManager and hands it to
 * payableDelegate. Lines with Status 2 are gifts priced at zero, and DonateConsumerGoods can split
 * a line into a paid part and a gift part.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.DiscountManager;
using VeltaVia.Views.FrontDeskViews.Checkout.Recheckout;
using System.Collections.ObjectModel;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.TextBoxs;
using GarviTro;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.MemberManager;
using GarviTro.Common;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.CommodityExpend
{
    /// <summary>
    /// ConsumptionListUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class ConsumptionListUCtrl : UserControl, INotifyPropertyChanged
    {
        #region 变量属性

        /// <summary>
        /// Backing field for the line that calGuestPrice and SetStaffInfoStr act on; null means
        /// nothing is selected, and those methods then do nothing.
        /// </summary>
        private SellProductInfoModel selectSellProductInfo = null;

        /// <summary>
        /// 当前的选择的消费商品项
        /// </summary>
        public SellProductInfoModel SelectSellProductInfo
        {
            // Like the other properties here, the setter raises PropertyChanged on every
            // assignment, even when the value is unchanged.
            get => selectSellProductInfo;
            set
            {
                selectSellProductInfo = value;
                this.OnPropertyChanged("SelectSellProductInfo");
            }
        }

        /// <summary>
        /// 消费商品项集合
        /// </summary>
        private ObservableCollection<SellProductInfoModel> sellProductInfoList = new ObservableCollection<SellProductInfoModel>();

        /// <summary>
        /// 商品集合
        /// </summary>
        public ObservableCollection<SellProductInfoModel> SellProductInfoList
        {
            get => sellProductInfoList;
            set
            {
                sellProductInfoList = value;
                this.OnPropertyChanged("SellProductInfoList");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propName)
        {
            // Reading the event once and null-checking it lets a property change without error
            // before any binding has subscribed.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        private decimal numberTotal;

        /// <summary>
        /// 数量统计
        /// </summary>
        public decimal NumberTotal
        {
            get => numberTotal;
            set
            {
                numberTotal = value;
                this.OnPropertyChanged("NumberTotal");
            }
        }

        private decimal consumptionTotal;

        /// <summary>
        /// 消费合计
        /// </summary>
        public decimal ConsumptionTotal
        {
            get => consumptionTotal;
            set
            {
                consumptionTotal = value;
                this.OnPropertyChanged("ConsumptionTotal");
            }
        }

        private decimal afterDiscountTotal;

        /// <summary>
        /// 折后合计
        /// </summary>
        public decimal AfterDiscountTotal
        {
            get => afterDiscountTotal;
            set
            {
                afterDiscountTotal = value;
                this.OnPropertyChanged("AfterDiscountTotal");
            }
        }

        private decimal discountsTotal;

        /// <summary>
        /// 折扣合计
        /// </summary>
        public decimal DiscountsTotal
        {
            get => discountsTotal;
            set
            {
                discountsTotal = value;
                this.OnPropertyChanged("DiscountsTotal");
            }
        }


        /// <summary>
        /// 总赠送
        /// </summary>
        private decimal donateTotal;

        public decimal DonateTotal
        {
            get => donateTotal;
            set
            {
                donateTotal = value;
                this.OnPropertyChanged("DonateTotal");
            }
        }

        private decimal integralTotal;

        /// <summary>
        /// 积分合计
        /// </summary>
        public decimal IntegralTotal
        {
            get => integralTotal;
            set
            {
                integralTotal = value;
                this.OnPropertyChanged("IntegralTotal");
            }
        }

        #endregion


        /// <summary>
        /// Receives the payable amount, which is AfterDiscountTotal after the CheckoutManager
        /// adjustment, each time calTotalData runs.
        /// </summary>
        public delegate void PayableDelegate(decimal money);

        public PayableDelegate payableDelegate;

        /// <summary>
        /// Raised on selection change with the selected line's commission list, Pk and Type, so the
        /// host can show that line's staff split.
        /// </summary>
        public delegate void SetStaffInfoDelegate(List<VallaNia.Models.Model.StaffCommissionModel> StaffCommissionModelList, int itemPk, int type);

        public SetStaffInfoDelegate setStaffInfoDelegate = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ConsumptionListUCtrl()
        {
            InitializeComponent();
            // Setting the control as its own DataContext lets the XAML bind directly to
            // SellProductInfoList, SelectSellProductInfo and the totals.
            this.DataContext = this;
        }


        #region 功能逻辑



        /// <summary>
        /// 销售商品或者开台加收列表增加 
        /// </summary>
        public void sellProductAdd(SellProductInfoModel model, base_goods_info goodsInfo)
        {
            //查找是否存在商品项
            var item = SellProductInfoList.FirstOrDefault(a => a.Pk == model.Pk);
            // A line whose Pk matches the new model is reported and left as it is; the quantity is
            // not merged and nothing is recalculated.
            if (item != null)
            {
                MessageBoxHelper.MessageBoxShow("该商品在消费项列表中已存在！", "提示");
            }
            else
            {
                var data = new object();
                SellProductInfoList.Add(model);
                // The new line becomes the current selection before pricing, because later
                // repricing through calGuestPrice acts only on SelectSellProductInfo.
                SelectSellProductInfo = model;
                // Applies the member discount to this line alone; it returns without change when
                // no member is loaded or the member type is not found.
                discountToGood(model);
                data = goodsInfo;

                // goodsInfo is passed through unchanged as an object for the integral calculation,
                // which then also logs the line and refreshes the totals.
                SetMemberMoney(model, data);
                model.Guid = Guid.NewGuid().ToString();
                DataGrid.SelectedItem = model;
            }

        }
        //计算会员积分
        private void SetMemberMoney(SellProductInfoModel item, object goodsInfo = null)
        {

            // With a null item the method works on the current selection; otherwise it works on
            // the given line, and both branches use the same rules.
            if (item == null)
            {
                // A line without SelectAllProductInfo returns here without pricing, logging or
                // refreshing the totals.
                if (SelectSellProductInfo == null || SelectSellProductInfo.SelectAllProductInfo == null)
                {
                    return;
                }
                else
                {
                    // 如果此方法是赠送商品调用的则Price、Discount、积分等赋值须满足Price、Discount、积分等都为0
                    if (SelectSellProductInfo.Status == 2)
                    {
                        SelectSellProductInfo.AfterDiscountPrice = 0.00M;
                    }
                    else
                    {
                        // Discount is a percentage of the line amount, and the result is not
                        // rounded here, unlike calGuestPrice. Example: Price 20, Quantity 2,
                        // Discount 90 gives 20 × 2 × 90 / 100 = 36.
                        SelectSellProductInfo.AfterDiscountPrice = SelectSellProductInfo.Price * SelectSellProductInfo.Quantity * SelectSellProductInfo.Discount / 100;
                    }
                    // The integral is worked out from the member data, the goods info, the line
                    // Type and the discounted amount, so a gift line is passed an amount of 0.
                    SelectSellProductInfo.Integral = ElmeVia.Modules.MemberManager.IntegralManager.Instance.calMemberIntegral(MemberManager.MemberData, goodsInfo, SelectSellProductInfo.Type, SelectSellProductInfo.AfterDiscountPrice);
                }

            }
            else
            {
                if (item == null || item.SelectAllProductInfo == null)
                {
                    return;
                }
                else
                {
                    if (item.Status == 2)
                    {
                        item.AfterDiscountPrice = 0.00M;
                    }
                    else
                    {
                        item.AfterDiscountPrice = item.Price * item.Quantity * item.Discount / 100;
                    }

                    item.Integral = ElmeVia.Modules.MemberManager.IntegralManager.Instance.calMemberIntegral(MemberManager.MemberData, goodsInfo, item.Type, item.AfterDiscountPrice);
                }

            }
            // Writes an operator log entry with the operator's name and number and the line's
            // name, price, quantity, discount and integral.
            string context = string.Format("账号：{0},工号：{1},操作：商品点击，商品名称:{2}，商品价格:{3}，商品数量:{4}，折扣:{5},消费后产生的业绩:{6}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, item.Name, item.Price, item.Quantity, item.Discount, item.Integral);
            SystemLogger.InsertLoggerToSystem(DateTime.Now.ToString(), context, 0);
            // The totals are refreshed after each line is priced so that payableDelegate always
            // sees the new amount.
            calTotalData();
        }


        /// <summary>
        /// 设置消费信息中的员工分成信息
        /// </summary>
        public void SetStaffInfoStr(string name,List<VallaNia.Models.Model.StaffCommissionModel> CommissionStaffList)
        {
            // Stores the commission display text and staff list on the current line only; the
            // totals do not depend on them, so nothing is recalculated.
            if (SelectSellProductInfo != null)
            {
                SelectSellProductInfo.StrCommissionStaff = name;
                SelectSellProductInfo.CommissionStaffList = CommissionStaffList;
            }
        }

        /// <summary>
        /// 移除消费项商品信息
        /// </summary>
        public void DeleteConsumerGoods()
        {
            // An empty list returns without a prompt; the selection prompt below is shown only
            // when there are rows.
            if (SellProductInfoList == null || SellProductInfoList.Count == 0)
            {
                return;
            }
            // The row is taken from the grid's SelectedItem, not from SelectSellProductInfo, so
            // removal follows what the user highlighted.
            SellProductInfoModel selectItem = this.DataGrid.SelectedItem as SellProductInfoModel;

            if (selectItem == null)
            {
                MessageBoxHelper.NewMessageBoxShow("请选择要操作的行！", "提示");
            }
            else
            {
                if (!MessageBoxHelper.NewMessageBoxShow("确认要移出消费项列表吗？", "提示"))
                {
                    return;
                }

                // The row is removed only after the user confirms, then the removal is logged, the
                // grid refreshed and the totals recomputed.
                SellProductInfoList.Remove(selectItem);
                string context = string.Format("账号：{0},工号：{1},操作：移除消费项列表，商品信息:{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, selectItem.Name);
                SystemLogger.InsertLoggerToSystem(DateTime.Now.ToString(), context, 0);

                DataGrid.Items.Refresh();
                calTotalData();

                // The first remaining row is selected so the editors and the staff delegate again
                // point at an existing line.
                if (SellProductInfoList.Count > 0)
                {
                    DataGrid.SelectedIndex = 0;
                }

            }
        }
        /// <summary>
        /// 赠送选中的消费项商品
        /// </summary>
        public void DonateConsumerGoods()
        {
            if (SellProductInfoList == null || SellProductInfoList.Count == 0)
            {
                return;
            }
            SellProductInfoModel selectItem = this.DataGrid.SelectedItem as SellProductInfoModel;

            if (selectItem == null)
            {
                MessageBoxHelper.NewMessageBoxShow("请选择要操作的行！", "提示");
            }
            else
            {
                // Status 0 lines can be donated and Status 2 lines can have the gift undone; a
                // selected line with any other status is only refreshed.
                if (selectItem.Status == 0)
                {
                    if (!MessageBoxHelper.NewMessageBoxShow("是否赠送选中的余菜项？", "提示"))
                    {
                        return;
                    }

                    decimal itemReturnCount = 0.00M;
                    // A single unit is donated in place: the gift prefix is added, price and
                    // integral are set to zero, and the totals are refreshed directly because the
                    // price is already final.
                    if (selectItem.Quantity == 1.00M)
                    {
                        selectItem.Status = 2;
                        selectItem.Name = "(赠)" + selectItem.Name;
                        selectItem.AfterDiscountPrice = 0.00M;
                        selectItem.Integral = 0;


                        #region 写入日志
                        calTotalData();

                        string context = string.Format("账号：{0},工号：{1},操作：赠送余菜项，商品信息:{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, selectItem.Name);
                        SystemLogger.InsertLoggerToSystem(DateTime.Now.ToString(), context, 0);
                        #endregion
                    }
                    else
                    {
                        //弹出数量选择窗口
                        ItemReturnCountWindow itemReturnCountWindow = new ItemReturnCountWindow();
                        // The dialog is given the current quantity as its starting point; input
                        // type 1 is passed as it stands.
                        itemReturnCountWindow.m_OldCount = selectItem.Quantity;
                        itemReturnCountWindow.m_InputType = 1;
                        itemReturnCountWindow.ShowDialog();

                        // An entered count of zero or less, which includes closing the dialog
                        // without input, cancels the donation.
                        if (itemReturnCountWindow.m_InputCount <= 0)//放弃输入
                        {
                            return;
                        }
                        else
                        {
                            itemReturnCount = itemReturnCountWindow.m_InputCount;
                            // A count equal to or greater than the line quantity donates the whole
                            // line instead of splitting it, so an oversized count never leaves a
                            // negative quantity.
                            if (itemReturnCount >= selectItem.Quantity)
                            {
                                selectItem.Status = 2;
                                selectItem.Name = "(赠)" + selectItem.Name;

                                // calGuestPrice reprices SelectSellProductInfo, not selectItem, so
                                // this only zeroes the donated line when that line is the current
                                // selection.
                                calGuestPrice();

                            }
                            else
                            {
                                // Split case, for example Quantity 5 with 2 donated: the original
                                // keeps 3 and is repriced, and a deep clone with Quantity 2 and
                                // Status 2 is added as the gift line.
                                selectItem.Quantity = (selectItem.Quantity - itemReturnCount);
                                calGuestPrice();
                                SellProductInfoModel cloneItem = selectItem.DeepCloneObject();
                                cloneItem.Quantity = itemReturnCount;
                                cloneItem.Status = 2;
                                cloneItem.Name = "(赠)" + selectItem.Name;

                                // The clone gets its own Guid so the paid line and the gift line
                                // can be told apart although they share Pk.
                                cloneItem.Guid = Guid.NewGuid().ToString();
                                SellProductInfoList.Add(cloneItem);

                                // The clone is selected before the second calGuestPrice so that
                                // this pass zeroes the gift line and refreshes the totals with
                                // both lines present.
                                SelectSellProductInfo = cloneItem;
                                this.DataGrid.SelectedItem = cloneItem;

                                calGuestPrice();
                            }
                        }
                    }
                }
                else if (selectItem.Status == 2)
                {
                    if (!MessageBoxHelper.NewMessageBoxShow("是否取消赠送选中的余菜项？", "提示"))
                    {
                        return;
                    }
                    // Undoing a gift returns the line to Status 0, removes the "(赠)" prefix from
                    // the name, and lets calGuestPrice restore its discounted price.
                    selectItem.Status = 0;
                    selectItem.Name = selectItem.Name.Replace("(赠)", "").Trim();

                    calGuestPrice();

                }
                // Refreshing the grid redraws the changed names and prices on rows that were
                // edited in place.
                this.DataGrid.Items.Refresh();
            }
        }

        /// <summary>
        /// 清空消费项列表
        /// </summary>
        public void ClearConsumerGoods(bool IsHint)
        {
            if (SellProductInfoList == null || SellProductInfoList.Count == 0)
            {
                return;
            }
            // IsHint chooses between a cleared list after user confirmation and a silent clear for
            // callers that have already decided.
            if (IsHint)
            {
                if (!MessageBoxHelper.NewMessageBoxShow("确认要清空消费项列表吗？", "提示"))
                {
                    return;
                }
            }
            SellProductInfoList.Clear();
            string context = string.Format("账号：{0},工号：{1},操作：清空消费项列表", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(DateTime.Now.ToString(), context, 0);

            // Recomputing after the clear sets every total to zero, and that zero is passed on to
            // payableDelegate.
            calTotalData();
        }

        /// <summary>
        /// 统计总数据
        /// </summary>
        public void calTotalData()
        {
            // Every total is rebuilt from the whole collection, not updated step by step, so it is
            // correct whichever line changed.
            NumberTotal = SellProductInfoList.Sum(a => a.Quantity);//数量合计
            // The consumption total uses MrPrice, while line discounted prices come from Price.
            // Example: lines (Quantity 2, MrPrice 10, AfterDiscountPrice 18) and (Quantity 1,
            // MrPrice 5, Status 2, AfterDiscountPrice 0) give NumberTotal 3, ConsumptionTotal 25,
            // AfterDiscountTotal 18.
            ConsumptionTotal = SellProductInfoList.Sum(a => a.Quantity * a.MrPrice);//消费合计
            AfterDiscountTotal = SellProductInfoList.Sum(a => a.AfterDiscountPrice);//折后合计
            // The discount total is computed from the raw sums, so the later replacement of
            // AfterDiscountTotal does not change it; for the example lines it is 25 − 18 = 7.
            DiscountsTotal = SellProductInfoList.Sum(a => a.Quantity * a.MrPrice) - SellProductInfoList.Sum(a => a.AfterDiscountPrice);//优惠合计
            // Only gift lines count here, at MrPrice; for the example lines DonateTotal is 1 × 5 =
            // 5.
            DonateTotal = SellProductInfoList.Where(a => a.Status == 2).Sum(a => a.Quantity * a.MrPrice);//总赠送
            IntegralTotal = SellProductInfoList.Sum(a => a.Integral);//积分合计

            // The discounted total is replaced by the amount CheckoutManager returns for it, and
            // that replaced value is what payableDelegate receives.
            AfterDiscountTotal = VeltaVia.Modules.CheckoutManager.CheckoutManager.Instance().calCheckOutMoney(AfterDiscountTotal);

            // CheckoutManager's molingMoney is read only after calCheckOutMoney has run, and is
            // added to the discount total.
            DiscountsTotal += VeltaVia.Modules.CheckoutManager.CheckoutManager.Instance().molingMoney;
            if (payableDelegate != null)
            {
                payableDelegate(AfterDiscountTotal);
            }
        }

        #endregion

        /// <summary>
        /// 处理优惠文本框值改变处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DiscountTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any edit in the discount box reprices the selected line and refreshes the totals.
            calGuestPrice();
        }

        /// <summary>
        /// 选择项发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The newly selected line is repriced first, so its AfterDiscountPrice is rounded and
            // current before the host is told about it.
            calGuestPrice();
            if (this.SelectSellProductInfo != null && this.setStaffInfoDelegate != null)
            {
                setStaffInfoDelegate(this.SelectSellProductInfo.CommissionStaffList, this.SelectSellProductInfo.Pk, this.SelectSellProductInfo.Type);
            }
            // Marking the routed SelectionChanged as handled stops it bubbling to containers that
            // may also listen for selection changes.
            e.Handled = true;
        }

        /// <summary>
        /// 计算优惠后价格
        /// </summary>
        private void calGuestPrice()
        {
            // Without a selection there is no line to reprice, and the totals are not refreshed
            // either.
            if (SelectSellProductInfo == null)
            {
                return;
            }
            if (SelectSellProductInfo.Status == 2)
            {
                SelectSellProductInfo.AfterDiscountPrice = 0.00M;
            }
            else
            {
                // The line amount is rounded to two decimals by formatting with "N2" and parsing
                // the result back. Example: Price 9.99, Quantity 3, Discount 85 gives 25.4745,
                // stored as 25.47.
                decimal len = SelectSellProductInfo.Price * SelectSellProductInfo.Quantity * SelectSellProductInfo.Discount * 0.01M;
                SelectSellProductInfo.AfterDiscountPrice = Convert.ToDecimal((len).ToString("N2"));
            }

            calTotalData();
        }

        /// <summary>
        /// 设置会员折扣
        /// </summary>
        public void SetMemberDiscount()
        {
            // The member discount is applied only when at least one line carries
            // SelectAllProductInfo.
            if (SellProductInfoList.Where(a => a.SelectAllProductInfo != null).ToList() == null || SellProductInfoList.Where(a => a.SelectAllProductInfo != null).ToList().Count == 0)
            {
                return;
            }

            // The member type is looked up from the current member's type number; if no type is
            // found, the discounts are left as they are.
            mem_type lxModel = MemberProfileManager.Instance.getLxModel(MemberManager.MemberData.v_hy_lx_no);
            if (lxModel == null)
            {
                return;
            }
            // Discounts are set first and integrals second, so memberIntegral works with the
            // discounted prices.
            calMemberDiscount(lxModel);
            DiscountManager.Instance.memberIntegral(lxModel, SellProductInfoList, MemberManager.MemberData);
            calTotalData();
        }

        /// <summary>
        /// 按会员类型的优惠方式计算消费项折扣
        /// </summary>
        /// <param name="lxModel"></param>
        private void calMemberDiscount(mem_type lxModel)
        {
            // i_youhui_type selects the rule for every line: 0 removes discounts, 1 applies member
            // prices, 2 applies the fixed discount, 3 applies the discount scheme with key
            // i_zkfa_pk; other values change nothing.
            switch (lxModel.i_youhui_type)
            {
                case 0:
                    // The field is passed by ref, not the property, so if DiscountManager assigns
                    // a new collection the SellProductInfoList setter and its change notification
                    // are bypassed.
                    DiscountManager.Instance.ClearDiscountInfo(ref sellProductInfoList);
                    break;
                case 1:
                    DiscountManager.Instance.CalAllDishesMemberPrice(lxModel, ref sellProductInfoList, MemberManager.MemberData, null);
                    break;
                case 2:
                    // The fixed discount value is cast to int before it is applied.
                    DiscountManager.Instance.SetDiscountValue((int)lxModel.i_guding_zhekou, ref sellProductInfoList, MemberManager.MemberData);
                    break;
                case 3:
                    DiscountManager.Instance.CalDiscountFA((int)lxModel.i_zkfa_pk, ref sellProductInfoList, MemberManager.MemberData);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 去掉折扣
        /// </summary>
        public void clearDiscount()
        {
            // Removes discount information from every line and then refreshes the totals.
            DiscountManager.Instance.ClearDiscountInfo(ref sellProductInfoList);
            calTotalData();
        }

        /// <summary>
        /// 菜品折扣处理
        /// </summary>
        /// <param name="sellProductInfoModel"></param>
        /// <returns></returns>
        public void discountToGood(SellProductInfoModel sellProductInfoModel)
        {
            // Without a loaded member the line keeps its current price.
            if (MemberManager.MemberData == null)
                return;
            mem_type lxModel = MemberProfileManager.Instance.getLxModel(MemberManager.MemberData.v_hy_lx_no);
            if (lxModel == null)
            {
                return;
            }
            // This is the single-line counterpart of calMemberDiscount; type 0 and unknown types
            // leave the line as it is instead of clearing its discount.
            switch (lxModel.i_youhui_type)
            {
                case 1:
                    DiscountManager.Instance.CalAllDishesMemberPriceToGood(sellProductInfoModel, lxModel, MemberManager.MemberData);
                    break;
                case 2:
                    DiscountManager.Instance.SetDiscountToGood(sellProductInfoModel, (int)lxModel.i_guding_zhekou, MemberManager.MemberData);
                    break;
                case 3:
                    // The scheme header is found by i_zkfa_pk and its details by the header's
                    // v_no; a missing header or an empty detail list leaves the line without a
                    // discount.
                    sale_discount_package saleDiscountModel = MarketingProgramManager.Instance.getFaLBModel((int)lxModel.i_zkfa_pk);
                    if (saleDiscountModel == null)
                    {
                        break;
                    }
                    List<sale_discount_package_detail> mxFaModelList = MarketingProgramManager.Instance.getMxLBList(saleDiscountModel.v_no);
                    if (mxFaModelList == null || mxFaModelList.Count == 0)
                    {
                        break;
                    }
                    // The header's i_discount_property_flag is passed to CalDiscountFAToGood as an
                    // int.
                    DiscountManager.Instance.CalDiscountFAToGood(sellProductInfoModel, mxFaModelList, MemberManager.MemberData, (int)saleDiscountModel.i_discount_property_flag);
                    break;
                default:
                    break;
            }
        }
        #region textBox事件处理

        /// <summary>
        /// 输入框的数据校验
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnlyNumTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches any character other than a digit or a dot, and setting Handled
            // blocks that character, so typed input holds only digits and dots.
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("[^0-9.]");
            e.Handled = reg.IsMatch(e.Text);
        }

        /// <summary>
        /// 消费项数量发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QuantityTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Quantity edits are ignored for lines without product info, so they cannot be
            // repriced through this box.
            if (SelectSellProductInfo == null || SelectSellProductInfo.SelectAllProductInfo == null || SelectSellProductInfo.SelectAllProductInfo.Productinfo == null)
            {
                return;
            }
            ZenrarenTextBoxEx txt = sender as ZenrarenTextBoxEx;
            if (txt != null && txt.Name == "QuantityTxt")
            {
                // Only edits made while the box has focus are processed; text changes without
                // focus return here without recalculating.
                if (!txt.IsFocused)
                {
                    return;
                }

                // The raw text and the cursor position are saved before the checks so that a
                // rejected edit can put the cursor back.
                string text = txt.Text; //保留输入的数据作为判断的依据
                int cursorIndex = txt.SelectionStart;
                //考虑小数点输入。。。。
                if (text.Contains("."))
                {
                    string right = "";
                    if (!text.EndsWith("."))
                    {
                        try
                        {
                            // right is the text after the first dot and stays empty when the text
                            // ends with a dot.
                            right = text.Substring(text.IndexOf(".") + 1, text.Length - (text.IndexOf(".") + 1));
                        }
                        catch
                        {
                        }
                    }
                    // A second dot or three or more decimals rejects the keystroke and restores
                    // the line's quantity. Example: "1.234" has right "234", of length 3, so it is
                    // reverted.
                    if (text.IndexOf(".") != text.LastIndexOf(".") || right.Length >= 3)
                    {
                        txt.Text = SelectSellProductInfo.Quantity.ToString();
                        txt.SelectionStart = cursorIndex - 1;
                        e.Handled = false;
                        return;
                    }
                }

                Decimal num = 0;
                if (string.IsNullOrEmpty(txt.Text) || txt.Text == "-")
                {


                    // Emptying the box restores the current quantity, or resets a negative
                    // quantity to 1, and then selects all so the next key replaces it.
                    if (SelectSellProductInfo.Quantity >= 0)
                    {
                        txt.Text = SelectSellProductInfo.Quantity.ToString();
                    }
                    else
                    {
                        SelectSellProductInfo.Quantity = 1;
                    }
                    calGuestPrice();
                    e.Handled = false;
                    txt.SelectionStart = 1;
                    txt.SelectAll();
                    return;
                }
                else if (txt.Text.EndsWith("."))
                {
                    // A trailing dot gets "-" appended and the handler returns; the "-" is trimmed
                    // again before the text is parsed.
                    txt.Text = txt.Text + "-";
                    // Writing the text again raises this handler once more with the new text,
                    // which then passes the trailing-dot check and reaches the parse.
                    e.Handled = false;

                    txt.SelectionStart = cursorIndex;
                    return;
                }
                // TryParse failures leave num at 0, and a zero result such as "0" or "0.0" keeps
                // the old quantity, so a line never drops to zero through typing.
                decimal.TryParse(txt.Text.TrimEnd('-'), out num);
                if (num != 0)
                {
                    SelectSellProductInfo.Quantity =num;
                }
                // The cursor is put back where the user was typing, since the model update can
                // change the box's text.
                txt.SelectionStart = cursorIndex;
            }

            //消费项集合中的数量合计
            calGuestPrice();
        }

        /// <summary>
        /// 文本框获取焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Applies only to the quantity and price boxes; selecting all on focus lets typing
            // replace the whole value.
            ZenrarenTextBoxEx txt = sender as ZenrarenTextBoxEx;

            if (txt != null && (txt.Name == "QuantityTxt" || txt.Name == "PriceTxt"))
            {
                txt.Focus();
                txt.SelectAll();
            }
        }

        /// <summary>
        /// 消费项价格发生去路
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PriceTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The same rules as the quantity box apply here to Price, with the lower limit set to
            // zero instead of one.
            if (SelectSellProductInfo == null || SelectSellProductInfo.SelectAllProductInfo == null || SelectSellProductInfo.SelectAllProductInfo.Productinfo == null)
            {
                return;
            }
            ZenrarenTextBoxEx txt = sender as ZenrarenTextBoxEx;
            if (txt != null && txt.Name == "PriceTxt")
            {
                if (!txt.IsFocused)
                {
                    return;
                }

                string text = txt.Text; //保留输入的数据作为判断的依据
                int cursorIndex = txt.SelectionStart;
                //考虑小数点输入。。。。
                if (text.Contains("."))
                {
                    string right = "";
                    if (!text.EndsWith("."))
                    {
                        try
                        {
                            right = text.Substring(text.IndexOf(".") + 1, text.Length - (text.IndexOf(".") + 1));
                        }
                        catch
                        {
                        }
                    }
                    // A second dot or a third decimal digit reverts to the current price, which
                    // keeps prices to at most two decimals as typed.
                    if (text.IndexOf(".") != text.LastIndexOf(".") || right.Length >= 3)
                    {
                        txt.Text = SelectSellProductInfo.Price.ToString();
                        txt.SelectionStart = cursorIndex - 1;
                        e.Handled = false;
                        return;
                    }
                }

                Decimal num = 0;
                if (string.IsNullOrEmpty(txt.Text) || txt.Text == "-")
                {
                    // An emptied price box shows the current price again, or sets a negative price
                    // to 0, and reprices before selecting all.
                    if (SelectSellProductInfo.Price >= 0)
                    {
                        txt.Text = SelectSellProductInfo.Price.ToString();
                    }
                    else
                    {
                        SelectSellProductInfo.Price = 0;
                    }
                    calGuestPrice();
                    e.Handled = false;
                    txt.SelectionStart = 0;
                    txt.SelectAll();
                    return;
                }
                else if (txt.Text.EndsWith("."))
                {
                    txt.Text = txt.Text + "-";
                    e.Handled = false;

                    txt.SelectionStart = cursorIndex;
                    return;
                }
                decimal.TryParse(txt.Text.TrimEnd('-'), out num);

                // A parsed price of zero is ignored, so typing "0" does not make a line free;
                // gifts are made through DonateConsumerGoods instead.
                if (num != 0)
                {
                    SelectSellProductInfo.Price = num;
                }
                txt.SelectionStart = cursorIndex;
            }
            // Any change to the price box, whether processed or not, reprices the selected line
            // and refreshes the totals.
            calGuestPrice();
        }
        #endregion
    }
}
