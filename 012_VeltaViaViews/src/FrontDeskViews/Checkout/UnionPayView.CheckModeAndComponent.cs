/*
 * Handles the checkout window's member-level discounts, member details, and coupon or card
 * queries, and builds its controls in code. m_UnionPayMode 3 selects the handheld product list
 * control and every other mode the normal one. When a member level's discount conflicts with a
 * cashier way, the active list is reset with 100 and totals are recomputed. Member data is shared
 * through both MemData and the static MemberManager.MemberData. Consumption history loads on a
 * background task and reaches the grids through the dispatcher. A coupon dialog's returned product
 * updates a line, and then totals and, in normal mode, the payment.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.ListBoxs;
using FenteTia.Controls.TabControls;
using ElmeVia.Models.Model;
using ElmeVia.Modules.BaseManager;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.Reports;
using VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl;
using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
using VeltaVia.Views.FrontDeskViews.DocumentsQuery;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    #region UnionPayView 初始化,加载,关闭,快捷键等操作
    /// <summary>
    /// UnionPayView 的交互逻辑
    /// </summary>
    public partial class UnionPayView : FenteTia.Template.WindowBase
    {
        #region 修改结账方式
        /// <summary>
        /// 修改结账方式
        /// </summary>
        private void ModifyCheckMode()
        {
            // This runs only while a member is attached through the static
            // MemberManager.MemberData. The level is looked up from MemData's v_hy_lx_no, so both
            // are expected to describe the same member.
            if (Modules.MemberManager.MemberManager.MemberData != null)
            {
                GarviTro.mem_type memModel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getLxModel(MemData.v_hy_lx_no);
                // Only a level whose i_youhui_type is above zero gets reset; a null value counts
                // as 0. Otherwise the product lists are left as they are.
                if ((memModel != null) && (memModel.i_youhui_type.GetValueOrDefault() > 0))
                {
                    // Mode 3 works on the handheld product list and every other mode on the normal
                    // list. The same split recurs throughout this window.
                    if (m_UnionPayMode == 3)
                    {
                        //手持结账方式出去赠送
                        ElmeVia.Modules.DiscountManager.DiscountManager.Instance.SetMoreHandDiscountValue(100, ref Checkout_HandProductListUCtrl.sellProductInfoList, Modules.MemberManager.MemberManager.MemberData);
                    }
                    else
                    {
                        // The list is passed by ref, so the call can reassign the control's field.
                        // The snapshot below is read only after the call returns.
                        ElmeVia.Modules.DiscountManager.DiscountManager.Instance.SetDiscountValue(100, ref Checkout_ProductListUCtrl.sellProductInfos, Modules.MemberManager.MemberManager.MemberData);
                        // ToList makes a new list, so CurrentCommodityList is a snapshot taken
                        // after the reset. Only the normal mode updates it.
                        CommodityManger.CurrentCommodityList = Checkout_ProductListUCtrl.sellProductInfos.ToList();
                    }

                    // memModel has already passed the i_youhui_type check here, so UpdateSmsGrid
                    // also runs SetProductDiscount(100) before refreshing.
                    UpdateSmsGrid(memModel);
                }
            }
        }
        #endregion

        #region 刷新商品列表
        /// <summary>
        /// 取消会员等级优惠后刷新：等级有优惠时计时费用也按 100 重算，再刷新两个商品列表和合计
        /// </summary>
        /// <param name="memModel">会员等级</param>
        private void UpdateSmsGrid(GarviTro.mem_type memModel)
        {
            // The caller's check is repeated here, so a null level or one without a discount skips
            // SetProductDiscount and only runs the refresh steps.
            if (memModel != null && memModel.i_youhui_type.GetValueOrDefault() > 0)
            {
                SetProductDiscount(100);
            }
            // The handheld and normal list displays are refreshed first, and totals are computed
            // last.
            SetAllProtoductDiscount();
            ShowAllHandProtoductDiscount();
            CalTotalData(false);
        }
        #endregion

        #region 修改结账方式时验证修改结账方式的合理性
        /// <summary>
        /// 修改结账方式时验证修改结账方式的合理性
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool AddVerifyCheckMode(GarviTro.base_cashier_way e)
        {
            // This starts as true, so with no member, an unknown level or a level without a
            // discount, the new cashier way is accepted without a prompt.
            bool isVerificatio = true; //验证
            GarviTro.mem_type memModel = null; //会员
            //判断当前会员是否有等级优惠
            if (Modules.MemberManager.MemberManager.MemberData != null)
            {
                memModel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getLxModel(MemData.v_hy_lx_no);
                if ((memModel != null) && (memModel.i_youhui_type.GetValueOrDefault() > 0))
                {
                    //需要验证
                    List<GarviTro.base_cashier_way> sfModel = new List<GarviTro.base_cashier_way>();
                    // The check gets a list holding only the way being added, not the ways already
                    // chosen.
                    sfModel.Add(e);

                    if (m_UnionPayMode == 3)
                    {
                        //手持
                        List<ListHandModel> listHandModels = new List<ListHandModel>(Checkout_HandProductListUCtrl.sellProductInfoList);
                        // new List copies the element references, so the discount manager gets its
                        // own list while the items stay shared with the control.
                        isVerificatio = ElmeVia.Modules.DiscountManager.DiscountManager.Instance.IsCouPonHnadDiscountValue(listHandModels, Modules.MemberManager.MemberManager.MemberData, sfModel);
                    }
                    else
                    {
                        //普通  
                        List<SellProductInfoModel> sellProductInfos = new List<SellProductInfoModel>(Checkout_ProductListUCtrl.sellProductInfos); 
                        isVerificatio = ElmeVia.Modules.DiscountManager.DiscountManager.Instance.IsCouPonDiscountValue(sellProductInfos, Modules.MemberManager.MemberManager.MemberData, sfModel);
                    }
                }
            }
            // isVerificatio can only become false inside the level-discount branch, where memModel
            // is non-null.
            if (!isVerificatio && (memModel!=null))
            {
                // e.v_payment_way is inserted into the message, and \r\n splits the message over
                // two lines.
                string str = string.Format("会员等级优惠与支付方式{0}会有冲突\r\n请问是否继续操作？", e.v_payment_way);
                // If the user declines, nothing changes and false goes back to the caller.
                if (MessageBoxHelper.ShowConfirmWindow(str))
                {
                    //会员等级优惠与支付方式会有冲突，删除会员等级优惠重新赠送
                    List<GarviTro.base_cashier_way> listWay = getCheckOutInfo();
                    // getCheckOutInfo may return null. In that case a new list holding only e is
                    // made instead of appending to it.
                    if (listWay != null)
                    {
                        listWay.Add(e);
                    }
                    else
                    {
                        listWay = new List<GarviTro.base_cashier_way>();
                        listWay.Add(e);
                    }

                   
                    // This is the same reset as in ModifyCheckMode. The active list is set with
                    // 100, and in normal mode the commodity snapshot is refreshed.
                    if (m_UnionPayMode == 3)
                    {
                        //手持
                        ElmeVia.Modules.DiscountManager.DiscountManager.Instance.SetMoreHandDiscountValue(100, ref Checkout_HandProductListUCtrl.sellProductInfoList, Modules.MemberManager.MemberManager.MemberData);
                    }
                    else
                    {
                        ElmeVia.Modules.DiscountManager.DiscountManager.Instance.SetDiscountValue(100, ref Checkout_ProductListUCtrl.sellProductInfos, Modules.MemberManager.MemberManager.MemberData);
                        CommodityManger.CurrentCommodityList = Checkout_ProductListUCtrl.sellProductInfos.ToList();
                    }

                    // The level passed in still has a discount, so this refresh also runs
                    // SetProductDiscount(100).
                    UpdateSmsGrid(memModel);
                    // Once the user accepts the conflict, the way is reported as allowed.
                    isVerificatio = true;
                }
            }
            return isVerificatio;
        }
        #endregion

        #region 更改Datagrid中数据
        /// <summary>
        /// 更改Datagrid中数据
        /// </summary>
        private void ModifyCheckModeTwo()
        {
            // Nothing happens when no member is attached.
            if (Modules.MemberManager.MemberManager.MemberData != null)
            {
                //会员等级金额优惠，优惠的前提是消费金额满足一个门槛值
                decimal totalMemberMoney;
                decimal totalMoney;
                decimal totalMoneyShow;
                // This fills three totals for MemData, but only totalMoneyShow is used below.
                _CalMemberBalance(MemData, out totalMemberMoney, out totalMoney, out totalMoneyShow);

                //先判断当前会员的等级是否会员等级优惠
                GarviTro.mem_type lxModel = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getLxModel(MemData.v_hy_lx_no);
                // This triggers when the level's i_balance_no_discount is 1 and the shown total
                // exceeds the member's f_total_money. For example, a total of 120 against 100
                // prompts, but 100 against 100 does not.
                if ((lxModel != null) && (lxModel.i_balance_no_discount.GetValueOrDefault() == 1) && (totalMoneyShow > MemData.f_total_money))
                {
                    // Either answer resets the received-amount control with 100; only confirming
                    // also detaches the member.
                    bool yesno = MessageBoxHelper.ShowConfirmWindow("此会员无法进行余额支付");
                    if (yesno)
                    {
                        //删除会员在列表的数据
                        MemData = null;
                        // Both the view's MemData and the static MemberManager.MemberData are
                        // cleared, because the other checks in this window test the static.
                        VeltaVia.Modules.MemberManager.MemberManager.MemberData = null;
                        // The member-dependent display is refreshed after the clearing.
                        MemData_MemInfo_UpdateEvent();

                        //修改弹出界面的余额支付数值，并清除已使用的数值
                        ResetAmountReceivedControl(100);
                    }
                    else
                    {
                        //修改弹出界面的余额支付数值，并清除已使用的数值
                        ResetAmountReceivedControl(100);
                    }
                }
            }
        }
        #endregion

        #region 鼠标移动到会员信息
        /// <summary>
        /// 鼠标移动到会员信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ufMemInfo_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }
        #endregion

        #region 点击计时时间查看计时详情
        /// <summary>
        /// 点击计时时间查看计时详情 ，查看某个会员卡计时的所有历史记录。 点击的时候调用此方法。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HlMemTimesCons_OnClick(object sender, RoutedEventArgs e)
        {
            // MemData must be set. A total time of zero or less opens nothing.
            if (MemData.i_total_time <= 0) { return; }
            // The found window only serves as a presence check; the dialog's owner comes from
            // PublicVariables.CurrentWindow instead.
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                MemberTimeInfoWindow memberTimeInfoWindow = new MemberTimeInfoWindow();
                memberTimeInfoWindow.memDataModel = MemData;
                memberTimeInfoWindow.Owner = Modules.StaticVariables.PublicVariables.CurrentWindow;
                // ShowDialog blocks here until the history window closes.
                memberTimeInfoWindow.ShowDialog();
            }
        }
        #endregion

        #region 点击会员扫描的二维码查看
        /// <summary>
        /// 点击会员扫描的二维码查看
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RunAddEventHandle(object sender, RoutedEventArgs e)
        {
            // Closing before opening makes a click while the popup is shown reopen it. StaysOpen
            // is false, so a click outside closes it.
            menuMemberPop.IsOpen = false;
            menuMemberPop.IsOpen = true;
        }
        #endregion

        #region 修改会员下的所有信息
        /// <summary>
        /// 修改会员下的所有信息
        /// </summary>
        /// <param name="hyNo">会员卡号，根据卡号查询会员信息，根据会员信息查询消费记录</param>
        private void UpdateMemInfo(string hyNo)
        {
            // The old collections are cleared at once, before the background load.
            // ConsumptionModelList is later replaced rather than refilled.
            ConsumptionModelList.Clear();
            RechargeTimeList.Clear();

            //加载会员有效期
            if (MemData != null)
            {
                // The validity date is shown only when the member's validity flag is 1 and a date
                // is present; otherwise the text block is cleared.
                if (MemData.i_qyyxq.GetValueOrDefault() == 1 && MemData.t_youxiao_time != null)
                {
                    textValidTime.Text = MemData.t_youxiao_time.Value.ToShortDateString();
                }
                else
                {
                    textValidTime.Text = "";
                }
            }

            // This placeholder is overwritten by the task before the dispatcher callback reads it.
            ObservableCollection<MemConsumptionBase> memConsumptionBases = new ObservableCollection<MemConsumptionBase>();

            // The fetch runs off the UI thread and nothing awaits it, so UpdateMemInfo returns
            // before the grids change.
            Task.Factory.StartNew(() =>
            {
                memConsumptionBases = getHyGRConsumByMobile(hyNo);
                
                // Grid updates go through Dispatcher.Invoke because the controls belong to the UI
                // thread.
                this.Dispatcher.Invoke(() =>
                {
                    // A null or empty result clears both grids' item sources; a non-empty result
                    // replaces them.
                    if (memConsumptionBases != null && memConsumptionBases.Count > 0)
                    {
                        ConsumptionModelList = new ObservableCollection<MemConsumptionBase>(memConsumptionBases);
                        #region 分类显示到DataGird
                        // Only the Consump and Recharge enum values are handled; any other value
                        // is passed over.
                        foreach (MemConsumpType v in Enum.GetValues(typeof(MemConsumpType)))
                        {
                            // Entries are split by ConsumType into new collections, so neither
                            // grid shares ConsumptionModelList. getHyGRConsumByMobile tags every
                            // entry Consump, so from that data the recharge grid receives an empty
                            // collection.
                            if (v == MemConsumpType.Consump)
                            {
                                //消费金额
                                ZenrarenDataGridMoney.ItemsSource = new ObservableCollection<MemConsumptionBase>(ConsumptionModelList.Where(p => p.ConsumType == MemConsumpType.Consump).ToList());
                            }
                            else if (v == MemConsumpType.Recharge)
                            {
                                //充值金额
                                ZenrarenDataGridTimes.ItemsSource = new ObservableCollection<MemConsumptionBase>(ConsumptionModelList.Where(p => p.ConsumType == MemConsumpType.Recharge).ToList());
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        ZenrarenDataGridMoney.ItemsSource = null;
                        ZenrarenDataGridTimes.ItemsSource = null;
                    }
                });
            });
        }
        #endregion

        /// <summary>
        /// 会员的余额消费记录（新的在前，只列金额为正的记录）
        /// </summary>
        /// <param name="hyNo">会员编号</param>
        private ObservableCollection<MemConsumptionBase> getHyGRConsumByMobile(string hyNo)
        {
            // The method never returns null: a null record list yields this empty collection.
            ObservableCollection<MemConsumptionBase> consumptionList = new ObservableCollection<MemConsumptionBase>();
            List<GarviTro.mem_consumption> records = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetMemberConsumptionModelList(hyNo);
            if (records == null)
            {
                return consumptionList;
            }
            // Only records with f_total_money above zero are kept, newest t_create_time first. For
            // example, records of 50, 0 and -20 leave just the 50.
            foreach (GarviTro.mem_consumption item in records.Where(t => t.f_total_money > 0).OrderByDescending(t => t.t_create_time))
            {
                // Each kept record is wrapped and tagged Consump.
                consumptionList.Add(new MemConsumptionBase { MemConsumptionModel = item, ConsumType = MemConsumpType.Consump });
            }
            return consumptionList;
        }

        #region 点击刷卡按钮
        /// <summary>
        /// 点击刷卡按钮，打开刷卡方式弹窗
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonExSwipeCard_OnClick(object sender, RoutedEventArgs e)
        {
            // This only opens the popup. A second click while it is open does nothing, and
            // StaysOpen false lets a click outside close it.
            if (!PopupMoreInfoSwipeCard.IsOpen)
            {
                PopupMoreInfoSwipeCard.IsOpen = true;
            }
        }
        #endregion

        #region 点击刷卡余额查询按钮
        /// <summary>
        /// 点击刷卡余额查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonExCoupon_OnClick(object sender, RoutedEventArgs e)
        {
            //查询优惠券
            if (ElmeVia.Modules.ThirdParty.ThirdPartyCouponVerification.GetThirdPartyCouponStatus() == false) //第三方券核销有开关  true 需要查券 false 不需要查券
            {
                // When the third-party coupon switch is off, an error is shown and no dialog
                // opens.
                MessageBoxHelper.ShowError("会员刷卡时发生错误，请重新刷卡、或检查系统配置中是否支持优惠券！");
                return;
            }
            // The cashier way model goes to the dialog. In normal mode it is also used when the
            // payment is added.
            GarviTro.base_cashier_way fsModel = ElmeVia.Modules.BaseManager.McbCashierWayManager.getSyfsModel();
            if (fsModel == null)
            {
                fsModel = ElmeVia.Modules.BaseManager.McbCashierWayManager.getSyfsModel();
            }
            //买单界面
            DJQZXHXPaymentWindow djqzxHxPayment = new DJQZXHXPaymentWindow();
            djqzxHxPayment.Owner = this;
            // The dialog gets the current order's v_no when an order model exists, and otherwise
            // the current bill number.
            if (Modules.CheckoutManager.CheckoutManager.m_OrderDataModel != null)
            {
                djqzxHxPayment.ddNo = Modules.CheckoutManager.CheckoutManager.m_OrderDataModel.v_no;
            }
            else
            {
                djqzxHxPayment.ddNo = ElmeVia.Modules.CheckoutManager.OrderBillManager.CurrentBillsNo;
            }
            djqzxHxPayment.syfsModel = fsModel;

            // These two settings tell the dialog to query first and pay afterwards.
            djqzxHxPayment.m_couponVerificationType = ElmeVia.Models.Model.CouponVerificationType.QueryCardMoneyTwo;//查询一次做二次
            djqzxHxPayment.m_couponVerificationTime = ElmeVia.Models.Model.CouponVerificationTime.QueryBeyondPayment;//先查后买

            //赋值 餐饮，需要判断手持或普通
            if (m_UnionPayMode == 3)
            {
                // Handheld mode hands over a new collection built from m_SellProductInfoModelList,
                // while normal mode passes the control's own SellProductInfoList instance.
                djqzxHxPayment.SellProductInfoList = new ObservableCollection<SellProductInfoModel>(Checkout_HandProductListUCtrl.m_SellProductInfoModelList);
            }
            else
            {
                djqzxHxPayment.SellProductInfoList = Checkout_ProductListUCtrl.SellProductInfoList;
            }
            djqzxHxPayment.ShowDialog();
            // Processing continues only when the dialog saved and returned a product.
            if (djqzxHxPayment.IsSaveTuanGou && djqzxHxPayment.sellProductInfoModel != null)
            {
                // Handheld mode updates the line and totals but adds no payment method; the normal
                // branch below adds one.
                if (m_UnionPayMode == 3)
                {
                    // Mode 3 looks only at the first handheld entry that is checked; without one,
                    // or without its item list, nothing is applied.
                    ListHandModel product = Checkout_HandProductListUCtrl.SellProductInfoList.FirstOrDefault(p => p.IsCheckBox);
                    if (product == null)
                    {
                        return;
                    }
                    if (product.SellProductInfoModelList == null)
                    {
                        return;
                    }
                    // A line matches on both TmNo and I_list_index, so the same product appearing
                    // twice is told apart by its list index.
                    SellProductInfoModel tmpProduct = product.SellProductInfoModelList.FirstOrDefault(p => p.TmNo == djqzxHxPayment.sellProductInfoModel.TmNo && p.I_list_index == djqzxHxPayment.sellProductInfoModel.I_list_index);
                    if (tmpProduct != null)
                    {
                        tmpProduct = djqzxHxPayment.sellProductInfoModel;
                        tmpProduct.IsChecked = true;
                        // The integral is computed from the member, the product info and type, and
                        // AfterDiscountPrice, then rounded below.
                        tmpProduct.Integral = ElmeVia.Modules.MemberManager.IntegralManager.Instance.calMemberIntegral(Modules.MemberManager.MemberManager.MemberData, tmpProduct.SelectAllProductInfo.Productinfo, tmpProduct.SelectAllProductInfo.Type, tmpProduct.AfterDiscountPrice);
                        // The integral is formatted with "0" and parsed back, rounding the
                        // fraction: 12.6 becomes 13 and 12.4 becomes 12. Zero stays "0".
                        tmpProduct.Integral = Convert.ToDecimal(tmpProduct.Integral.ToString("0"));
                        // Discount is set to 100 after the integral is computed.
                        tmpProduct.Discount = 100;
                    }
                    // In this branch the member-price step runs even when no matching line was
                    // found. In normal mode it sits inside the match check.
                    if (djqzxHxPayment.sellProductInfoModel.I_item_list_type == 1)
                    {
                        //使用会员价
                        var listsort = product.SellProductInfoModelList.Where(p => p.Scbj == "0").ToList();
                        listsort.ForEach((ty) =>
                        {
                            // Only lines whose Scbj equals "0" get SetMemberPrice(2).
                            ty.SetMemberPrice(2);
                        });
                    }

                    // Totals are recomputed once, after all line changes.
                    CalTotalData(false);
                }
                else
                {
                    // This uses the same TmNo plus I_list_index match, on the normal list.
                    SellProductInfoModel tmpProduct = Checkout_ProductListUCtrl.SellProductInfoList.FirstOrDefault(p => p.TmNo == djqzxHxPayment.sellProductInfoModel.TmNo && p.I_list_index == djqzxHxPayment.sellProductInfoModel.I_list_index);
                    if (tmpProduct != null)
                    {
                        tmpProduct = djqzxHxPayment.sellProductInfoModel;
                        tmpProduct.IsChecked = true;
                        tmpProduct.Integral = ElmeVia.Modules.MemberManager.IntegralManager.Instance.calMemberIntegral(Modules.MemberManager.MemberManager.MemberData, tmpProduct.SelectAllProductInfo.Productinfo, tmpProduct.SelectAllProductInfo.Type, tmpProduct.AfterDiscountPrice);
                        tmpProduct.Integral = Convert.ToDecimal(tmpProduct.Integral.ToString("0"));
                        tmpProduct.Discount = 100;

                        //使用会员价
                        if (djqzxHxPayment.sellProductInfoModel.I_item_list_type == 1)
                        {
                            var listsort = Checkout_ProductListUCtrl.SellProductInfoList.Where(p => p.Scbj == "0").ToList();
                            listsort.ForEach((ty) =>
                            {
                                ty.SetMemberPrice(2);
                            });
                        }

                        #region 添加支付方式
                        // With an order model present, the member payment goes through YdtoHY.
                        // Otherwise a payment for the coupon's f_quanmian_money is added without
                        // creating a bill, and then the payment display is refreshed. That path
                        // needs m_yqjlModel and its amount to be set.
                        if (Modules.CheckoutManager.CheckoutManager.m_OrderDataModel != null)
                        {
                            //修改买单界面
                            YdtoHY();
                        }
                        else
                        {
                            //根据会员卡支付金额，先不创建账单 
                            FendownPaymentMethod(djqzxHxPayment.m_yqjlModel.f_quanmian_money.Value, fsModel, djqzxHxPayment.m_yqjlModel);

                            //修改买单界面
                            RefreshPaymentInfo();
                        }
                        #endregion
                    }
                }

            }
        }
        #endregion

        #region 重新加载结账数据
        /// <summary>
        /// 重新加载结账数据
        /// </summary>
        private void RefreshCheckout()
        {
            // Reloading recalculates all checkout data, reloading the product lists.
            reCalTotalData();
        }
        #endregion

        #region 界面控件

        /// <summary>
        /// 创建结账界面的控件并绑定事件
        /// </summary>
        public void InitializeComponent()
        {
            CheckoutView = this;
            CheckoutView.Loaded += UnionPayView_Loaded;
            CheckoutView.Closing += UnionPayView_Closing;
            CheckoutView.Closed += UnionPayView_Closed;
            CheckoutView.KeyUp += UnionPayView_CashierWayKeyUp;
            CheckoutView.KeyDown += UnionPayView_KeyDown;
            CheckoutView.PreviewKeyDown += UnionPayView_PreviewKeyDown;

            //商品列表
            Checkout_ProductListUCtrl = new Checkout_NewProductListUCtrl();
            Checkout_HandProductListUCtrl = new Checkout_NewHandProductListUCtrl();
            Grid productGrid = new Grid();
            productGrid.Children.Add(Checkout_ProductListUCtrl);
            productGrid.Children.Add(Checkout_HandProductListUCtrl);

            //会员信息
            TextBlockMobile = new TextBlock();
            Hyperlink hlMemberCode = new Hyperlink(new InlineUIContainer(TextBlockMobile));
            hlMemberCode.Click += RunAddEventHandle;
            TextBlock memberCodeText = new TextBlock();
            memberCodeText.Inlines.Add(hlMemberCode);

            pbCutPhoto = new Image();
            menuMemberPop = new Popup { Child = pbCutPhoto, StaysOpen = false, PlacementTarget = memberCodeText };

            hlMemTimesCons = new Hyperlink();
            hlMemTimesCons.Click += HlMemTimesCons_OnClick;
            TextBlock memTimesText = new TextBlock();
            memTimesText.Inlines.Add(hlMemTimesCons);

            textValidTime = new TextBlock();

            ufMemInfo = new UniformGrid { Columns = 2 };
            ufMemInfo.MouseEnter += ufMemInfo_MouseEnter;
            ufMemInfo.Children.Add(memberCodeText);
            ufMemInfo.Children.Add(memTimesText);
            ufMemInfo.Children.Add(textValidTime);

            //会员消费、充值记录
            ZenrarenDataGridMoney = new ZenrarenDataGrid();
            tbMemMoney = new TabItem { Header = "消费记录", Content = ZenrarenDataGridMoney };
            ZenrarenDataGridTimes = new ZenrarenDataGrid();
            tbMemTimes = new TabItem { Header = "充值记录", Content = ZenrarenDataGridTimes };
            tabMemCons = new ZenrarenTabControl();
            tabMemCons.Items.Add(tbMemMoney);
            tabMemCons.Items.Add(tbMemTimes);

            //合计
            txbHeji = new TextBlock();
            txbTotalMoney = new TextBlock();
            txbYouhuiMoney = new TextBlock();
            txbJifen = new TextBlock();
            StackPanel totalPanel = new StackPanel { Orientation = Orientation.Horizontal };
            totalPanel.Children.Add(txbHeji);
            totalPanel.Children.Add(txbTotalMoney);
            totalPanel.Children.Add(txbYouhuiMoney);
            totalPanel.Children.Add(txbJifen);

            //支付方式
            OtherPaymentMethodsUCtrl = new OtherPaymentMethodsUCtrl_Two();
            txbShouldMoney = new TextBlock();
            txbNeedMoney = new TextBlock();
            StackPanel payMoneyPanel = new StackPanel { Orientation = Orientation.Horizontal };
            payMoneyPanel.Children.Add(txbShouldMoney);
            payMoneyPanel.Children.Add(txbNeedMoney);

            DataGrid = new ZenrarenListBoxEx();
            DataGrid.PreviewMouseDown += m_DataGrid_PreviewMouseDown;

            //优惠按钮
            btnFreeBill = new ZenrarenButtonEx { Content = "赠送" };
            btnFreeBill.Click += _SweepMoney;
            btnDiscount = new ZenrarenButtonEx { Content = "折扣" };
            btnDiscount.Click += _PrintReview;
            ZenrarenButtonExYouHui = new ZenrarenButtonEx { Content = "优惠" };
            ZenrarenButtonExYouHui.Click += fixedDiscountHandler;
            ZenrarenButtonExCoupon = new ZenrarenButtonEx { Content = "优惠券" };
            ZenrarenButtonExCoupon.Click += ZenrarenButtonExCoupon_OnClick;
            ZenrarenButtonExSwipeCard = new ZenrarenButtonEx { Content = "刷卡" };
            ZenrarenButtonExSwipeCard.Click += ZenrarenButtonExSwipeCard_OnClick;

            btnDiscountPlan = new ZenrarenButtonEx { Content = "优惠方案" };
            btnDiscountPlan.Click += chooseDiscountPlanHandler;
            btnBillDiscount = new ZenrarenButtonEx { Content = "整单折扣" };
            btnBillDiscount.Click += billDiscountHandler;
            btnItemDiscount = new ZenrarenButtonEx { Content = "单品折扣" };
            btnItemDiscount.Click += discountsItemHandler;
            btnPriceScheme = new ZenrarenButtonEx { Content = "价格方案" };
            btnPriceScheme.Click += priceSchemeHandler;
            StackPanel moreInfoPanel = new StackPanel();
            moreInfoPanel.Children.Add(btnDiscountPlan);
            moreInfoPanel.Children.Add(btnBillDiscount);
            moreInfoPanel.Children.Add(btnItemDiscount);
            moreInfoPanel.Children.Add(btnPriceScheme);
            PopupMoreInfo = new Popup { Child = moreInfoPanel, StaysOpen = false, PlacementTarget = btnDiscount };

            ZenrarenButtonExICCard = new ZenrarenButtonEx { Content = "IC卡" };
            ZenrarenButtonExICCard.Click += vipCardHandler;
            ZenrarenButtonExZHIWENCard = new ZenrarenButtonEx { Content = "指纹" };
            ZenrarenButtonExZHIWENCard.Click += ClickFinger;
            StackPanel swipeCardPanel = new StackPanel();
            swipeCardPanel.Children.Add(ZenrarenButtonExICCard);
            swipeCardPanel.Children.Add(ZenrarenButtonExZHIWENCard);
            PopupMoreInfoSwipeCard = new Popup { Child = swipeCardPanel, StaysOpen = false, PlacementTarget = ZenrarenButtonExSwipeCard };

            DiscountPanel = new WrapPanel();
            DiscountPanel.Children.Add(btnFreeBill);
            DiscountPanel.Children.Add(btnDiscount);
            DiscountPanel.Children.Add(ZenrarenButtonExYouHui);
            DiscountPanel.Children.Add(ZenrarenButtonExCoupon);
            DiscountPanel.Children.Add(ZenrarenButtonExSwipeCard);
            DiscountPanel.Children.Add(PopupMoreInfo);
            DiscountPanel.Children.Add(PopupMoreInfoSwipeCard);

            //结账按钮
            ZenrarenButtonExXZFCheckout = new ZenrarenButtonEx { Content = "支付结账" };
            ZenrarenButtonExXZFCheckout.Click += ZenrarenButtonEx_XJPay_Click;
            ZenrarenButtonExCheckout = new ZenrarenButtonEx { Content = "结账" };
            ZenrarenButtonExCheckout.Click += ZenrarenButtonEx_AddCheckout_Click;
            ZenrarenButtonExPreprintBill = new ZenrarenButtonEx { Content = "预打" };
            ZenrarenButtonExPreprintBill.Click += P_ProductListUCtrl_BackFormCollectionInfo_ReadMeberEvent;
            ZenrarenButtonExExit = new ZenrarenButtonEx { Content = "退出", IsCancel = true };
            pretypingAndexit = new StackPanel { Orientation = Orientation.Horizontal };
            pretypingAndexit.Children.Add(ZenrarenButtonExPreprintBill);
            pretypingAndexit.Children.Add(ZenrarenButtonExExit);
            StackPanel checkoutPanel = new StackPanel { Orientation = Orientation.Horizontal };
            checkoutPanel.Children.Add(ZenrarenButtonExXZFCheckout);
            checkoutPanel.Children.Add(ZenrarenButtonExCheckout);
            checkoutPanel.Children.Add(pretypingAndexit);

            //选项
            ZenrarenCheckBoxPoint = new ZenrarenCheckBox { Content = "积分" };
            ZenrarenCheckBoxSendSms = new ZenrarenCheckBox { Content = "发送短信" };
            ZenrarenCheckBoxLeaveHand = new ZenrarenCheckBox { Content = "离手" };
            ZenrarenCheckBoxLeaveHand.Click += ZenrarenCheckBoxLeaveHand_Click;
            StackPanel optionPanel = new StackPanel { Orientation = Orientation.Horizontal };
            optionPanel.Children.Add(ZenrarenCheckBoxPoint);
            optionPanel.Children.Add(ZenrarenCheckBoxSendSms);
            optionPanel.Children.Add(ZenrarenCheckBoxLeaveHand);

            StackPanel memberPanel = new StackPanel();
            memberPanel.Children.Add(ufMemInfo);
            memberPanel.Children.Add(menuMemberPop);
            memberPanel.Children.Add(tabMemCons);
            memberPanel.Children.Add(totalPanel);
            memberPanel.Children.Add(OtherPaymentMethodsUCtrl);
            memberPanel.Children.Add(payMoneyPanel);
            memberPanel.Children.Add(DataGrid);
            memberPanel.Children.Add(DiscountPanel);
            memberPanel.Children.Add(checkoutPanel);
            memberPanel.Children.Add(optionPanel);

            Grid root = new Grid();
            root.ColumnDefinitions.Add(new ColumnDefinition());
            root.ColumnDefinitions.Add(new ColumnDefinition());
            Grid.SetColumn(memberPanel, 1);
            root.Children.Add(productGrid);
            root.Children.Add(memberPanel);
            Content = root;
        }
        #endregion
    }
    #endregion
}
