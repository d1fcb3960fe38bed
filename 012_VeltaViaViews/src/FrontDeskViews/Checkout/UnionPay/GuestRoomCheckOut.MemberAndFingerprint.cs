/*
 * Lets a guest-room checkout be settled by a member, and adjusts the payment lines that come with
 * that. A member is identified by fingerprint or card password, and the amount that can be charged
 * to the member is worked out. Member discounts and commissions are reapplied, and payment lines
 * are removed or trimmed. Fingerprint readings arrive on device callbacks, which are marshalled to
 * the UI thread and passed to Checker; depending on m_isVerifyingFingerprint, Checker either
 * identifies the member or continues into the member-deduction path. Shared state is
 * MemberManager.MemberData, MemData, m_CheckoutMoneyInfo, and the two payment-line collections
 * (CheckOutPaymentWayModelDataSource and CheckoutManager.checkOutPaymentWayList), which are edited
 * together.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using QuaviNex.Common;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.CommissionManger;
using GarviTro;
using System.Collections.Generic;
using GarviTro.BLL.MemberManagement;
using System.Collections.ObjectModel;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Models;
using FenteTia.Template;
using GarviTro.BLL.GoodsManagement;
using ElmeVia.Modules.DiscountManager;
using VeltaVia.Modules.DeviceInterface;
using FenteTia.Controls.ListBoxs;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using CheckOutPaymentWayModel = VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckOutPaymentWayModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// GuestRoomCheckOut.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomCheckOut : WindowBase
    {
        /// <summary>
        /// 找到会员
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GuestRoomCheckOutFindMemberById(mem_data e)
        {


            // A null member gives true, the same result as a member who needs no fingerprint;
            // false comes back only when a fingerprint check has been started.
            if (e == null)
            {
                return true;
            }
            // Only positive password types are examined, and the ordinary card-password type falls
            // through to true; this method never checks the card password itself.
            if (e.i_pwd_type > 0)
            {
                switch (e.i_pwd_type)
                {
                    //卡密码
                    case (int)MemberProfileManager.EMemberPasswordType.OrdinaryPwd:
                        break;
                    //会员卡指纹录入
                    case (int)MemberProfileManager.EMemberPasswordType.FingerPwd:
                        // Collects up to three stored fingerprint templates, skipping null or
                        // empty slots, so the reader is matched only against fingers that were
                        // enrolled.
                        List<string> fingers = new List<string>();
                        if (!string.IsNullOrEmpty(e.v_zhiwen1))
                        {
                            fingers.Add(e.v_zhiwen1);
                        }
                        if (!string.IsNullOrEmpty(e.v_zhiwen2))
                        {
                            fingers.Add(e.v_zhiwen2);
                        }
                        if (!string.IsNullOrEmpty(e.v_zhiwen3))
                        {
                            fingers.Add(e.v_zhiwen3);
                        }

                        // With no enrolled fingers, a fingerprint-type member is not blocked here
                        // and the method returns true.
                        if (fingers.Count > 0)
                        {
                            // Clearing the flag makes Checker take its else branch and continue
                            // the checkout with MemberManager.MemberData. That field is set on the
                            // next line, before the reader is started, so it is in place whenever
                            // the callback fires.
                            m_isVerifyingFingerprint = false;
                            MemberManager.MemberData = e;
                            //判断指纹
                            FingerReaderManager.FingerprintVerification(fingers, FingerprintVerification, FingerprintDeviceOpen);
                            // After the prompt, false is returned so the caller stops. The
                            // checkout resumes later from the Checker callback, not from this
                            // call.
                            MessageBoxHelper.GetUiMessageByBaseUiMessageDataId(1305).ShowMessage();
                            return false;

                        }
                        break;
                }
            }
            return true;
        }
        /// <summary>
        /// 会员密码管理
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool memberPasswordManager(mem_data e)
        {
            //没有密码不弹出输入框
            if (e == null || e.i_pwd_type != (int)MemberProfileManager.EMemberPasswordType.OrdinaryPwd || string.IsNullOrEmpty(e.v_password))
            {
                // True means no password dialog is needed: the member is null, is not of the
                // ordinary-password type, or has no stored password.
                return true;
            }
            else // 会员使用号码结账刷卡
            {
                // ShowDialog blocks until the password window closes, so PassWord and IsConfirm
                // are read only after the user has finished.
                VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance.MemberPasswordWindow window = new VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance.MemberPasswordWindow();
                window.ShowDialog();
                var Flag = false;
                // The stored password is decoded with CEncoder.Decode and compared with the typed
                // one, and the dialog must also have been confirmed. A mismatch, or closing
                // without confirming, returns false.
                if (CEncoder.Decode(e.v_password) == window.PassWord && window.IsConfirm == true)
                {
                    Flag = true;
                }
                return Flag;
            }


        }
        /// <summary>
        /// 调用查询获取的数据进行会员用处结账功能
        /// </summary>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalFromSelectWebUseGuestRoomCheckOut(mem_data e)
        {

            // A null member is ignored and nothing is posted.
            if (e == null)
            {
                return;
            }
            //房费支付方式
            var checkOutPaymentWayList = CheckOutPaymentWayModelDataSource.ToList().Where(p => p.IsCashPledge == false).ToList();
            // Any non-deposit payment line already present blocks member settlement. This is the
            // same rule checkORCConvertToMemberFlag applies; otherwise the member cashier way
            // (Constants.CashierWay_MEMBER) is fetched and the deduction runs.
            if (checkOutPaymentWayList != null && checkOutPaymentWayList.Count > 0)
            {
                MessageBoxHelper.GetUiMessageByUiMessageBaseDataKey(GetType(), Constants.KeyMeiBaoCunFeiYongJiCheng).ShowMessage();

            }
            else
            {
                //获取会员结账方式
                var EntityCashierWay = CashierWayManager.Instance.GetCashierWayModelByNo(Constants.CashierWay_MEMBER);
                //执行会员结账方式处理
                MemberCheckoutUseWayMethodOperations(EntityCashierWay, e);
            }


        }
        /// <summary>
        /// 会员用户结账
        /// </summary>
        /// <param name="memberCheckout"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MemberCheckoutUseWayMethodOperations(base_cashier_way memberCheckout, GarviTro.mem_data memberInfo)
        {
            //根据当前会员类型查询会员类型
            var memberType = MemberProfileManager.Instance.getLxModel(memberInfo.v_hy_lx_no);
            // If the member's type cannot be found, the method returns before touching any
            // checkout state.
            if (memberType == null) return;
            if (memberInfo == null)
            {
                return;
            }
            // Shared member state is set before any amounts are computed, so later steps
            // (CheckOutPayment, the cancel path below) work on this member.
            MemberManager.MemberData = memberInfo;
            IsMemberRoomFlag = true;
            // The goods-type list is used to classify each sold item. An item whose GoodsTypeId
            // matches no type adds to neither total below.
            List<base_goods_type> goodsType = GoodsManagement.Instance.GetGoodsTypeModelListNoAllType();



            // Both totals are fields, reset on every call before they are accumulated again.
            this.NotsupportMemPayMoney = 0;
            this.memZsMoney = 0;


            // Cancelled items are excluded from both totals.
            var lstSellProductInfoList = SellProductInfoList.Where(p => p.IsCancel == false).ToList();
            foreach (var item in lstSellProductInfoList)
            {
                base_goods_type goods_type = goodsType.Where(p => p.pk == item.GoodsTypeId).FirstOrDefault();

                if (goods_type != null)
                {
                    // Items whose goods type has i_support_mem_card equal to 0 add price times
                    // quantity to the amount the member card cannot pay.
                    if (goods_type.i_support_mem_card == 0)
                    {
                        NotsupportMemPayMoney += item.Price * item.Quantity; // 特殊菜品金额不能参与会员结账
                    }
                }
                // Card-supported items with a positive quantity and IsMemZsMoney false add price
                // times quantity to memZsMoney. At this point memZsMoney is a sum of item amounts,
                // not yet the amount used below.
                if (goods_type != null && goods_type.i_support_mem_card == 1 && item.Quantity > 0 && item.IsMemZsMoney == false)
                {
                    memZsMoney += item.Price * item.Quantity; // 特殊菜品金额不能参与会员赠送积分
                }
            }

            //非会员支付金额
            NotsupportMemPayMoney = NotsupportMemPayMoney + CheckoutManager.timeNotsupportMemPayMoney; // 获取刷卡状态下  计时租金部分的金额
            // The timed-rental amounts kept by CheckoutManager are added to both totals.
            memZsMoney = memZsMoney + CheckoutManager.timeNotsupportMemZSPayMoney; // 获取刷卡状态下  计时租金部分的金额
            //上次应收帐金额 - 非会员支持的总金额
            decimal shouldInMoney = m_CheckoutMoneyInfo.ShouldInMoney - NotsupportMemPayMoney;

            // memZsMoney now becomes the part of the member-payable amount left after the
            // card-supported items. Example: ShouldInMoney 300 and NotsupportMemPayMoney 50 give
            // shouldInMoney 250; with 200 accumulated, memZsMoney becomes 250 − 200 = 50.
            memZsMoney = shouldInMoney - memZsMoney;
            // Clamped at zero, so items worth more than the payable amount never produce a
            // negative figure.
            if (memZsMoney < 0)
            {
                memZsMoney = 0;
            }

            decimal yj_money = 0m; // 余额应收
            decimal sc_shard = 0m; // 送存应收
            // Continuing the example, f_zs_money 80 > 50 gives yj_money 50 and sc_shard 200. If
            // f_sc_money is 120 and i_qiankuan is 0, sc_shard is capped to 120 and shouldInMoney
            // becomes 170. When f_zs_money ≤ memZsMoney, this block is skipped and shouldInMoney
            // stays as it was.
            if (memberInfo.f_zs_money > memZsMoney) // 赠送现金不足以支付全款
            {
                yj_money = memZsMoney;
                sc_shard = shouldInMoney - yj_money;
                if (memberInfo.f_sc_money < sc_shard && memberInfo.i_qiankuan == 0)
                {
                    sc_shard = memberInfo.f_sc_money.Value;
                }
                shouldInMoney = sc_shard + yj_money;
            }

            //计算会员打折后房价
            decimal moneyTotal = 0.0M;

            //最大扣款额
            decimal maxDeductionMoney = 0m;
            // maxDeductionMoney is the smaller of the outstanding balance and shouldInMoney; when
            // they are equal, the else branch gives the same value.
            if (m_CheckoutMoneyInfo.BalanceMoney > shouldInMoney)
            {
                maxDeductionMoney = shouldInMoney;
            }
            else
            {
                maxDeductionMoney = m_CheckoutMoneyInfo.BalanceMoney;
            }

            // Snapshot of the member's total money. The loop compares it with a reloaded record to
            // tell whether the balance changed in the meantime.
            var userBalance = (decimal)memberInfo.f_total_money.Value;

            GarviTro.mem_data newMember = null;
            var flag = false;
            // The loop ends in one of four ways. If the deduction is usable, it breaks and
            // moneyTotal is posted. If it fails for a type with i_balance_no_discount 1 and flag
            // set, the member is reloaded: an unchanged balance asks the user to cancel or
            // continue, and a changed balance retries with the new snapshot. Any other failure
            // keeps the member, and posts only when moneyTotal is non-zero.
            while (true)
            {
                // memberCheckoutUsable writes the amount to post into moneyTotal and the reason
                // flag into flag through ref. Both are read in the branches below.
                var state = MemberManager.Instance.memberCheckoutUsable(memberType, maxDeductionMoney, true, shouldInMoney, ref moneyTotal, ref flag);
                //如果扣款不满足还款标准
                if (state == false)
                {
                    //如果会员类型馈赠不可抵扣，且扣款不满足还款标准
                    if (memberType.i_balance_no_discount == 1 && flag)
                    {
                        //刷新会员信息
                        newMember = MemberProfileManager.Instance.getZLModel(memberInfo.pk);
                        // A missing record, or a balance equal to the snapshot, means retrying
                        // cannot help, so the user is asked. Only a changed balance loops again.
                        if (newMember == null || newMember.f_total_money == userBalance)
                        {
                            //会员消费扣款数量少于应还款金额,可用金额不变
                            var resultSetting = MessageBoxHelper.GetUiMessageByUiMessageBaseDataKey(GetType(), Constants.KeyMembershipBalanceWillOutOfDebt).ShowMessage();
                            // A true result takes the cancel path: both member references are
                            // cleared, the bill discount is reset with setBillDiscount(100), and
                            // nothing is posted.
                            if (resultSetting)
                            {//取消
                                //会员结账信息删除 

                                MemData = null;
                                MemberManager.MemberData = null;
                                this.setBillDiscount(100);
                                return;
                            }
                            else
                            {
                                //显示应还款额度
                                this.setBillDiscount(100);
                                // The continue path also resets the bill discount with
                                // setBillDiscount(100), but keeps the member and goes on to post
                                // moneyTotal.
                                MemData = MemberManager.MemberData;
                                break;
                            }
                        }
                        else
                        {
                            //余额发生变化 重新扣款
                            userBalance = (decimal)newMember.f_total_money;
                        }
                    }
                    else
                    {
                        MemData = MemberManager.MemberData;
                        // A zero moneyTotal leaves with nothing posted, though MemData has already
                        // been updated.
                        if (moneyTotal == 0)
                        {
                            return;
                        }
                        break;
                    }
                }
                else
                {
                    //显示应还款额度
                    break;
                }

            }

            // Posts the member payment of moneyTotal through the member cashier way, passing the
            // member record and the other literal arguments as given.
            this.CheckOutPayment(memberCheckout, moneyTotal, true, 0, memberInfo, 1, false);

            // Once the outstanding balance reaches exactly zero and payment lines exist,
            // tryRechkoutComplete is attempted with the normal-bill setting.
            if (m_CheckoutMoneyInfo.BalanceMoney == 0)
            {
                if (CheckoutManager.checkOutPaymentWayList != null && CheckoutManager.checkOutPaymentWayList.Count > 0)
                {
                    tryRechkoutComplete(SpecialPayment.SpecialPaymentNormalBills);
                }
            }

            // Refreshes the receivable figures after the payment has been posted, whether or not
            // completion ran.
            UpdateAmountReceivableText();

        }

        /// <summary>
        /// 重置会员优惠折扣
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetMemberDiscount(GarviTro.mem_type memberType, List<base_cashier_way> EntityCashierWayList)
        {
            // Runs before any scheme, so each discount starts from the prices
            // SetAllDishesOriginalPrice leaves.
            SetAllDishesOriginalPrice();
            ObservableCollection<SellProductInfoModel> orderItemCollection = getCurrentSellProductList();
            // i_youhui_type 1 applies member prices, 2 a fixed discount, and 3 a discount scheme;
            // any other value applies none. For every value, member points, voucher trimming
            // (elecMainVoucher), the receivable refresh and SetQuickPayment then run in that
            // order.
            switch (memberType.i_youhui_type)
            {
                case 1:
                    //按会员计算
                    DiscountManager.Instance.CalAllDishesMemberPrice(memberType, ref orderItemCollection, MemberManager.MemberData, EntityCashierWayList);

                    //通过房客获取点的菜单则同时
                    if (m_isMergedRoomCheckout)
                    {
                        // In a merged-room checkout, each room's item list gets the same
                        // treatment. Because orderItemCollection is reassigned, memberIntegral
                        // afterwards receives the last room's list rather than the current one.
                        foreach (var item in RoomInfoList)
                        {
                            //将所有的数据赋予其中
                            orderItemCollection = item.SellProductInfoModelList;
                            //重置会员菜单折扣
                            DiscountManager.Instance.CalAllDishesMemberPrice(memberType, ref orderItemCollection, MemberManager.MemberData, EntityCashierWayList);
                        }
                    }

                    break;
                case 2:
                    //固定折扣
                    DiscountManager.Instance.SetDiscountValue((int)memberType.i_guding_zhekou, ref orderItemCollection, MemberManager.MemberData, EntityCashierWayList);

                    //通过房客获取点的菜单则同时
                    if (m_isMergedRoomCheckout)
                    {
                        foreach (var item in RoomInfoList)
                        {
                            //将所有的数据赋予其中
                            orderItemCollection = item.SellProductInfoModelList;
                            //重置会员菜单折扣
                            DiscountManager.Instance.SetDiscountValue((int)memberType.i_guding_zhekou, ref orderItemCollection, MemberManager.MemberData, EntityCashierWayList);
                        }
                    }

                    // Only the fixed-discount case calls CalCheckOutTotal, passing i_guding_zhekou
                    // for both arguments.
                    CalCheckOutTotal((decimal)memberType.i_guding_zhekou, (decimal)memberType.i_guding_zhekou);
                    break;
                case 3:
                    //折扣方案
                    DiscountManager.Instance.CalDiscountFA(memberType.i_zkfa_pk.Value, ref orderItemCollection, MemberManager.MemberData, EntityCashierWayList);

                    //通过房客获取点的菜单则同时
                    if (m_isMergedRoomCheckout)
                    {
                        foreach (var item in RoomInfoList)
                        {
                            //将所有的数据赋予其中
                            orderItemCollection = item.SellProductInfoModelList;
                            //重置会员菜单折扣
                            DiscountManager.Instance.CalDiscountFA(memberType.i_zkfa_pk.Value, ref orderItemCollection, MemberManager.MemberData, EntityCashierWayList);
                        }
                    }
                    // The scheme case dereferences i_zkfa_pk with .Value, so it relies on the
                    // member type carrying a scheme key.
                    break;
            }

            //计算会员积分
            DiscountManager.Instance.memberIntegral(memberType, orderItemCollection, MemberManager.MemberData);
            //计算电子劵
            elecMainVoucher();
            //通过总金额重中计算应收金额
            UpdateAmountReceivableText();
            //重新计算赠送菜式
            SetQuickPayment();
        }

        //处理是否是会员
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IsMember()
        {
            //更改菜单提成
            ObservableCollection<SellProductInfoModel> orderItemCollection = getCurrentSellProductList();
            // Recomputes staff commission on the current item list and, in a merged-room checkout,
            // on every room's list as well.
            CommissionManger.Instance.ModeifyDdStaffCommission(orderItemCollection);

            //通过房客获取点的菜单则同时
            if (m_isMergedRoomCheckout)
            {
                foreach (var item in RoomInfoList)
                {
                    //将所有的数据赋予其中
                    orderItemCollection = item.SellProductInfoModelList;
                    //计算出菜单提成
                    CommissionManger.Instance.ModeifyDdStaffCommission(orderItemCollection);
                }

            }
        }




        /// <summary>
        /// Device callback. It acts only when PublicVariables.FingerprintDeviceFromView names this
        /// window's type, so readings meant for another view are dropped. Dispatcher.Invoke runs
        /// Checker synchronously on the UI thread, and the delegate is kept in
        /// m_fingerprintVerifyHandler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FingerprintVerification(bool isValid, string fingerprintCode, int pk)
        {
            if (PublicVariables.FingerprintDeviceFromView == this.GetType().ToString())
            {
                m_fingerprintVerifyHandler = new FingerprintVerifyDelegate(Checker);
                this.Dispatcher.Invoke(m_fingerprintVerifyHandler, new object[] { isValid, fingerprintCode, pk });
            }
        }

        /// <summary>
        /// Runs on the UI thread. A failed match shows message 1306 and changes nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Checker(bool isValid, string fingerprintCode, int pk)
        {
            if (!isValid)
            {

                MessageBoxHelper.GetUiMessageByBaseUiMessageDataId(1306).ShowMessage();
                return;
            }

            // A successful reading claims the device for this window type before it is handled.
            PublicVariables.FingerprintDeviceFromView = this.GetType().ToString();

            // True means the fingerprint identifies the member. False means a member was already
            // chosen (see GuestRoomCheckOutFindMemberById), and the reading only confirms it
            // before settlement continues.
            if (m_isVerifyingFingerprint)
            {
                if (fingerprintCode != null && fingerprintCode.Length > 0)
                {
                    // The member is looked up by fingerprint code; if none matches, message 1307
                    // is shown.
                    mem_data memData = MemberProfileManager.Instance.getZLModelByFinger(fingerprintCode);
                    if (memData == null)
                    {
                        MessageBoxHelper.GetUiMessageByBaseUiMessageDataId(1307).ShowMessage();
                        return;
                    }
                    else
                    {
                        if (memData != null)
                        {
                            // The member is checked by card number through SelectWebMemberInfo and
                            // then reloaded by primary key. A false result from
                            // SelectWebMemberInfo abandons the switch.
                            if (!MemberManager.SelectWebMemberInfo(memData.v_card_no, 1, true))
                            {
                                return;
                            }

                            memData = MemberProfileManager.Instance.getZLModel(memData.pk);
                        }
                        // A member failing checkMemberUseStatus is not applied.
                        if (!MemberManager.Instance.checkMemberUseStatus(memData))
                        {
                            return;
                        }
                        //获取会员类型信息
                        GarviTro.mem_type memberType = MemberProfileManager.Instance.getLxModel(MemberManager.MemberData.v_hy_lx_no);

                        // A missing member type aborts the switch. Otherwise
                        // checkORCConvertToMemberFlag must pass, which refuses when non-deposit
                        // payments already exist.
                        if (memberType == null)
                        {
                            return;
                        }
                        else
                        {
                            //不能结账切换为会员结账
                            if (!checkORCConvertToMemberFlag(memberType))
                                return;
                        }

                        // Member state is committed only after every check has passed; discounts
                        // and commissions are then recalculated for the member.
                        MemberManager.MemberData = memData;
                        MemData = MemberManager.MemberData;
                        IsMemberRoomFlag = true;

                        ResetMemberDiscount(memberType, CashierWayManager.Instance.GetCashierWayModelList());
                        //是否是会员
                        IsMember();


                        // With auto-deduction off (0), only the first payment row is selected. Any
                        // other value deducts at once through HandlePayment.
                        if (m_i_member_auto_deduction_fee == 0)
                        {
                            WayDataGrid.SelectedIndex = 0;
                        }
                        else
                        {
                            HandlePayment(memData);
                        }

                    }
                }


            }
            else
            {
                CalFromSelectWebUseGuestRoomCheckOut(MemberManager.MemberData);
            }

        }

        /// <summary>
        /// 指纹仪打开状态
        /// </summary>        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FingerprintDeviceOpen(FingerReaderManager.FingerprintDeviceOpenCode FingerprintDeviceState)
        {
            // Device-open notifications also arrive off the UI thread and are marshalled through
            // Dispatcher.Invoke before any message is shown.
            Dispatcher.Invoke(new FingerprintDeviceOpenDelegate(DeviceOpenStateChange), new object[] { FingerprintDeviceState });
        }

        /// <summary>
        /// 指纹仪打开状态处理
        /// </summary>
        /// <param name="fingerprintRederState"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeviceOpenStateChange(FingerReaderManager.FingerprintDeviceOpenCode fingerprintRederState)
        {
            // Success shows message 1308. Failure, and any code not listed, shows 1309.
            switch ((int)fingerprintRederState)
            {
                case (int)FingerReaderManager.FingerprintDeviceOpenCode.DeviceOpenSuccess:
                    MessageBoxHelper.GetUiMessageByBaseUiMessageDataId(1308).ShowMessage();
                    break;
                case (int)FingerReaderManager.FingerprintDeviceOpenCode.DeviceOpenFail:
                default:
                    MessageBoxHelper.GetUiMessageByBaseUiMessageDataId(1309).ShowMessage();
                    break;
            }
        }

        /// <summary>
        /// Double-clicking removes the selected payment line from the checkout.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var rightItem = WayDataGrid.SelectedItem as CheckOutPaymentWayModel;
            if (rightItem == null) return;
            // Deposit lines cannot be removed here.
            if (rightItem.IsCashPledge == true)
            {
                MessageBoxHelper.GetUiMessageByUiMessageBaseDataKey(GetType(), Constants.KeyDelectType).ShowMessage();
                return;
            }
            // The user must confirm, and deletSuperCoupons must accept the line's coupon data,
            // before anything changes.
            var result = MessageBoxHelper.GetUiMessageByUiMessageBaseDataKey(GetType(), Constants.KeyIsDeleteMethodOfPayment).ShowMessage();
            if (!result) return;
            if(!deletSuperCoupons(rightItem.CouponData))
            {
                return;
            }
            if (rightItem != null)
            {
                // The line's amount is subtracted from the amount received, and the line is
                // removed from both the displayed collection and CheckoutManager's list so the two
                // stay in step.
                var money = rightItem.Money;
                m_CheckoutMoneyInfo.AmountReceivedMoney -= money;
                CheckOutPaymentWayModelDataSource.Remove(rightItem);
                CheckoutManager.checkOutPaymentWayList.Remove(rightItem);
                //通过总金额重中计算应收金额
                UpdateAmountReceivableText();
            }
        }

        //多手游类型处理
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void delegateMoreHandCalTotal(bool flag)
        {
            // Does nothing when flag already equals m_isGuestRoomMoney; this method does not
            // update that field.
            if (m_isGuestRoomMoney == flag)
            {
                return;
            }
            if (!flag)
            {
                // Deposit lines are collected first and removed in a second loop, because removing
                // from an ObservableCollection while enumerating it throws
                // InvalidOperationException.
                ObservableCollection<CheckOutPaymentWayModel> updateData = new ObservableCollection<CheckOutPaymentWayModel>();
                foreach (CheckOutPaymentWayModel item in CheckOutPaymentWayModelDataSource)
                {
                    if (item.IsCashPledge == true)
                    {
                        // Each deposit's amount is taken off the amount received, and the
                        // receivable text is refreshed once per deposit line.
                        decimal money = item.Money;
                        m_CheckoutMoneyInfo.AmountReceivedMoney -= money;

                        //通过总金额重中计算应收金额
                        UpdateAmountReceivableText();


                        updateData.Add(item);
                    }
                }

                foreach (CheckOutPaymentWayModel item in updateData)
                {
                    CheckOutPaymentWayModelDataSource.Remove(item);
                    CheckoutManager.checkOutPaymentWayList.Remove(item);
                }
            }
            else
            {
                // When flag is true, memberChuZhiJine runs first and SetPaymentWayDiscount after
                // it.
                memberChuZhiJine();
                //结账方式改变时重新计算是否折扣到账
                SetPaymentWayDiscount();
            }
        }

        /// <summary>
        /// 处理电子劵
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void elecMainVoucher()
        {
            // First pass: sums voucher-type payment amounts per cashier-way key. For example, two
            // lines of the same way at 30 and 50 give one entry of 80.
            decimal djq_money = (decimal)0;
            //剔除电子劵剩余部分
            Dictionary<int, decimal> Hierarchy = new Dictionary<int, decimal>();
            foreach (CheckOutPaymentWayModel item in CheckoutManager.checkOutPaymentWayList)
            {
                if (item.baseCashierWay.i_payment_type == (int)ElmeVia.Modules.EnumDefinition.PaymentWay.PaymentType.PaymentType_Vouchers)
                {
                    if (Hierarchy.ContainsKey(item.baseCashierWay.pk))
                    {
                        djq_money = Hierarchy[item.baseCashierWay.pk];

                        Hierarchy[item.baseCashierWay.pk] = djq_money + item.Money;
                    }
                    else
                    {
                        Hierarchy.Add(item.baseCashierWay.pk, item.Money);
                    }
                }

            }

            base_cashier_way item1 = null;
            // Second pass: for each voucher way, the allowed amount is getDJQMoney over the
            // non-cancelled items plus CheckoutManager.m_yhjYouHuiTimeMoney. Anything paid above
            // it is removed; with 80 paid and 60 allowed, removeDjqSurplus gets 20.
            foreach (var item in Hierarchy)
            {
                item1 = CashierWayManager.Instance.GetCashierWayModel(item.Key);
                // A way key that no longer resolves is skipped.
                if (item1 != null)
                {
                    //查询出来的电子劵金额
                    decimal djqZcMoney = DiscountManager.Instance.getDJQMoney(item1, new ObservableCollection<SellProductInfoModel>(SellProductInfoList.Where(p => p.IsCancel == false))) + CheckoutManager.m_yhjYouHuiTimeMoney;
                    if (djqZcMoney < item.Value)
                    {
                        djq_money = item.Value - djqZcMoney;

                        removeDjqSurplus(item1, djq_money);
                    }
                }
            }


        }

        /// <summary>
        /// 电子劵数量不足情况处理
        /// </summary>
        /// <param name="baseCashierWay"></param>
        /// <param name="money"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void removeDjqSurplus(base_cashier_way baseCashierWay, decimal money)
        {

            // Takes money, the excess, off the matching voucher lines in display order.
            ObservableCollection<CheckOutPaymentWayModel> updateData = new ObservableCollection<CheckOutPaymentWayModel>();
            foreach (CheckOutPaymentWayModel item in CheckOutPaymentWayModelDataSource)
            {
                if (item.baseCashierWay.i_payment_type == (int)ElmeVia.Modules.EnumDefinition.PaymentWay.PaymentType.PaymentType_Vouchers && item.baseCashierWay.pk == baseCashierWay.pk)
                {

                    if (item.Money > money)
                    {

                        // The shrunk line is removed and added back in CheckoutManager's list,
                        // which places it at the end of that list.
                        CheckoutManager.checkOutPaymentWayList.Remove(item);
                        item.Money = item.Money - money;
                        CheckoutManager.checkOutPaymentWayList.Add(item);
                        m_CheckoutMoneyInfo.AmountReceivedMoney -= money;
                        break;
                    }
                    else
                    {
                        money = money - item.Money;
                        updateData.Add(item);
                    }
                }
            }

            // Lines that were fully consumed are removed from both collections, and their whole
            // amount is subtracted from the amount received.
            foreach (CheckOutPaymentWayModel item in updateData)
            {
                m_CheckoutMoneyInfo.AmountReceivedMoney -= item.Money;
                CheckOutPaymentWayModelDataSource.Remove(item);
                CheckoutManager.checkOutPaymentWayList.Remove(item);

            }
            // The grid's items are re-read so a line whose Money was reduced in place shows its
            // new amount.
            DataGrid.Items.Refresh();
        }

        /// <summary>
        /// 通过总金额重新计算应收并刷新显示
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateAmountReceivableText()
        {
            // ShouldInMoney is reset to LastMoney and shown with two decimals before the balance
            // is refreshed. Callers use this after changing AmountReceivedMoney or the payment
            // lines.
            m_CheckoutMoneyInfo.ShouldInMoney = m_CheckoutMoneyInfo.LastMoney;
            txbShouldMoney.Text = m_CheckoutMoneyInfo.ShouldInMoney.ToString("0.00");
            refreshBalanceMoney();
        }

        /// <summary>
        /// 已有非押金的收款时不能改为会员结账
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool checkORCConvertToMemberFlag(GarviTro.mem_type memberType)
        {
            // Refuses when any non-deposit payment line exists; deposit lines alone do not block
            // the switch to member settlement.
            var checkOutPaymentWayList = CheckOutPaymentWayModelDataSource.ToList().Where(p => p.IsCashPledge == false).ToList();
            if (checkOutPaymentWayList.Count > 0)
            {
                MessageBoxHelper.GetUiMessageByUiMessageBaseDataKey(GetType(), Constants.KeyMeiBaoCunFeiYongJiCheng).ShowMessage();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 会员类型限制刷卡时段，当前不在时段内时不能用于客房结账
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool checkMemberRoomType(GarviTro.mem_type memberType)
        {
            // A result of 4 from swipingCardLimitType shows an error tip and gives false; any
            // other value allows the member type.
            if (MemberManager.Instance.swipingCardLimitType(memberType) == 4)
            {
                MessageBoxHelper.ShowErrorTip("该会员类型当前时段不能使用");
                return false;
            }
            return true;
        }
    }
}
