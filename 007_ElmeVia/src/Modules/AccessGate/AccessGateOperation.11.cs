/*
 * Covers three gate-side jobs: opening a gate from card data, deciding whether a card belongs to a
 * member with a known member type, and charging a service item at a self-service gate. The member
 * checks and the charge all resolve the card the same way. The card value is taken from CardNumber
 * or CardSn depending on gate type. It is then mapped through getZLInlayCardNo, falling back to
 * the raw value, and matched in mem_data on card number or member number. AutoMemberconsumption
 * reads the gate's mapping row to get the allowed member type and the service item. It then takes
 * one of two paths: a member balance charge, or a charge against a credit card's client credit.
 * Only after the chosen path finishes does it open the gate. Every record written takes its
 * operator from the logged-in user in SystemSettingPublic.UserInfo.
 */
using System;

using IxdaVio;
using IxdaVio.Model;

using GarviTro;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.EmployeeManagement;


namespace ElmeVia.Modules.AccessGate
{
    /// <summary>
    /// 门禁操作
    /// </summary>
    public partial class AccessGateOperation
    {
        /// <summary>
        /// 手工开门，需要传入卡号
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool ManualOpenAccessGate(GateCardModel model)
        {
            // Builds the card descriptor that the gate manager consumes. The gate type is parsed
            // first because an unrecognised type stops the method before any hardware call.
            GateCardInfo cardInfo = new GateCardInfo();

            cardInfo.CardType = CommomMethod.ParseAccessGateType(model.AccessGateType);
            // An unknown type returns false without contacting the gate, so callers get the same
            // false for a bad type as for a failed open.
            if (cardInfo.CardType == AccessGateType.Unknown)
                return false;
            cardInfo.DeviceAddr = model.AccessGateAddress;
            cardInfo.NetPhysicalID = model.KZQWLDZ;
            cardInfo.Pwd = model.Pwd;
            cardInfo.DeviceAddr = model.AccessGateAddress;
            // SN always comes from CardSn here, whatever the gate type, unlike the member checks
            // below, which use CardNumber on Type0 gates.
            cardInfo.SN = model.CardSn;

            // The return value is exactly what the gate manager reports for this descriptor.
            return SmartAccessGateManager.OpenAccessGate(cardInfo);
        }


        /// <summary>
        /// 手工开门，不需要卡号
        /// </summary>
        /// <returns></returns>
        public bool ManualOpenAccessGate()
        {
            // No type, address, physical ID, password or SN is set, so the gate manager receives a
            // GateCardInfo holding only its default values.
            GateCardInfo cardInfo = new GateCardInfo();
            return SmartAccessGateManager.OpenAccessGate(cardInfo);
        }

        /// <summary>
        /// 判断是否会员卡进场
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool IsMemberEntry(GateCardModel model)
        {
            // Only card type 1 counts as a member card; any other value returns false before any
            // lookup.
            if (model.CardType != 1)
                return false;

            string cardSn;
            // Type0 gates identify the card by CardNumber and every other gate type by CardSn; the
            // same choice is repeated in IsMemberExit and AutoMemberconsumption.
            if (model.AccessGateType == (int)AccessGateType.Type0)
            {
                cardSn = model.CardNumber;
            }
            else
            {
                cardSn = model.CardSn;
            }


            // Maps a card value to a member number. When getZLInlayCardNo gives null or empty, the
            // raw card value is used as the member number, so a bound card and a typed member
            // number can both match.
            string memberNo = MemberProfileManager.Instance.getZLInlayCardNo(cardSn);
            if (string.IsNullOrEmpty(memberNo))
                memberNo = cardSn;

            // The query matches either the card-number column or the member-number column against
            // the same value.
            mem_data memberInfo = GarviTro.BLL.DataManagement.Database.Instance.GetModel<mem_data>(a => a.v_card_no == memberNo || a.v_no == memberNo);

            // A member row without a type code is treated as not a member, just like a missing
            // row.
            if (memberInfo == null || memberInfo.v_hy_lx_no == null)
                return false;

            // The type code must also resolve to a type record through getLxModel; a code with no
            // record gives false.
            var memberType = MemberProfileManager.Instance.getLxModel(memberInfo.v_hy_lx_no);

            if (memberType == null)
                return false;

            // True only means the card maps to a member whose type exists; balance, status and
            // expiry are not looked at here.
            return true;
        }

        /// <summary>
        /// 判断是否会员卡出场
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool IsMemberExit(GateCardModel model)
        {
            // Runs the same checks in the same order as IsMemberEntry, so both methods give the
            // same answer for the same model.
            if (model.CardType != 1)
                return false;

            string cardSn;

            if (model.AccessGateType == (int)AccessGateType.Type0)
            {
                cardSn = model.CardNumber;
            }
            else
            {
                cardSn = model.CardSn;
            }

            string memberNo = MemberProfileManager.Instance.getZLInlayCardNo(cardSn);
            if (string.IsNullOrEmpty(memberNo))
                memberNo = cardSn;

            mem_data memberInfo = GarviTro.BLL.DataManagement.Database.Instance.GetModel<mem_data>(a => a.v_card_no == memberNo || a.v_no == memberNo);

            if (memberInfo == null || memberInfo.v_hy_lx_no == null)
            {
                return false;
            }

            var memberType = MemberProfileManager.Instance.getLxModel(memberInfo.v_hy_lx_no);

            if (memberType == null)
            {
                return false;
            }

            return true;
        }



        /// <summary>
        /// 会员自助消费
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AutoMemberconsumption(GateCardModel model)
        {
            // Self-service charging runs only at Type0 gates; any other type returns false with
            // nothing written.
            if (model.AccessGateType != (int)AccessGateType.Type0)
                return false;

            // An empty or null FXD_autoleilei turns the whole charge path off before any lookup.
            if (string.IsNullOrEmpty(FXD_autoleilei))
            {
                return false;
            }

            // Loads this gate device's mapping row for the jbselfExt extension. Its map_pk selects
            // the member type that may self-charge, and map_machineryroompk selects the service
            // item to bill.
            var jbselfAccessGateModel = GarviTro.BLL.BaseDataManagement.AccessGateManager.Instance.GetMdzInfoDeviceMemTypeByTypeAndDevice((int)GarviTro.BLL.BaseDataManagement.AccessGateManager.mdzInfoDevExt.jbselfExt, model.AccessGateMdzInfoDevicePk);

            if (jbselfAccessGateModel == null)
                return false;

            // The configured member type must exist; its v_no is later compared with the card
            // holder's type code.
            mem_type memberType = GarviTro.BLL.DataManagement.Database.Instance.GetModel<mem_type>(a => a.pk == jbselfAccessGateModel.map_pk);

            if (memberType == null)
                return false;

            // The service item supplies the price, name, code, abbreviation and class copied onto
            // every record written below.
            var goodItemInfo = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(jbselfAccessGateModel.map_machineryroompk);

            if (goodItemInfo == null)
                return false;

            // issuccessed turns true only after one of the two charge paths has finished its
            // writes. Any exception thrown inside the try makes the method return false.
            bool issuccessed = false;
            try
            {
                string cardSn;
                if (model.AccessGateType == (int)AccessGateType.Type0)
                {
                    cardSn = model.CardNumber;
                }
                else
                {
                    cardSn = model.CardSn;
                }

                //判断卡号是否为会员本卡号

                string memberId = MemberProfileManager.Instance.getZLInlayCardNo(cardSn);
                // Resolves the card to a member number the same way as IsMemberEntry, falling back
                // to the raw card value.
                if (string.IsNullOrEmpty(memberId))
                    memberId = cardSn;

                mem_data memberInfo = GarviTro.BLL.DataManagement.Database.Instance.GetModel<mem_data>(a => a.v_card_no == memberId || a.v_no == memberId);

                // The member path is taken only when the holder's type code equals the configured
                // type's v_no. Any other card, including a member of a different type, falls
                // through to the credit-card path.
                if (memberInfo != null && memberInfo.v_hy_lx_no != null && memberInfo.v_hy_lx_no == memberType.v_no)
                {
                    //生成订单
                    bill_order_data billOrderData = new bill_order_data();


                    // A fresh bill number is generated per charge; the order, its single item and
                    // the checkout row all carry this number.
                    billOrderData.v_no = GarviTro.BLL.BillsManagement.BillsManager.Instance.CreateBillsNo();

                    billOrderData.v_member_no = memberInfo.v_no;
                    billOrderData.v_member_name = memberInfo.v_name;
                    billOrderData.v_member_card = memberInfo.v_card_no;

                    // Start, open-room, end and pay times are all the current moment, so the bill
                    // has zero duration.
                    billOrderData.t_start_time = DateTime.Now;
                    billOrderData.t_open_room_time = DateTime.Now;
                    billOrderData.t_end_time = DateTime.Now;

                    billOrderData.t_pay_time = billOrderData.t_start_time;

                    // Discount 1 means full price. Every amount field in this path is the item's
                    // n_price copied unrounded; a price of 30 gives consumption, bill, actual and
                    // payment amounts of 30.
                    billOrderData.d_xiaofei_discount = 1;

                    billOrderData.n_time_consume = 0;
                    billOrderData.n_cash_consume = goodItemInfo.n_price;

                    billOrderData.n_xiaofei_amount = goodItemInfo.n_price;
                    billOrderData.n_tui_room_amount = 0;
                    billOrderData.n_tui_cash_amount = 0;
                    billOrderData.n_time_consume_fandd = 0;

                    billOrderData.n_time_consume_service = 0;
                    billOrderData.n_time_consume_table = 0;
                    billOrderData.n_cash_consume_service = 0;
                    billOrderData.n_cash_consume_table = goodItemInfo.n_price;

                    billOrderData.n_jiage_amount = goodItemInfo.n_price;
                    billOrderData.n_qita_amount = 0;
                    billOrderData.n_lijian_amount = 0;
                    billOrderData.n_bill_mount = goodItemInfo.n_price;

                    billOrderData.n_tongyidaijin_amount = 0;
                    billOrderData.n_tongyidaijin_repayment = 0;
                    billOrderData.n_giftcash_amount = 0;
                    billOrderData.n_giftcash_repayment = 0;
                    billOrderData.n_inticket_amount = 0;
                    billOrderData.n_inticket_repayment = 0;
                    billOrderData.n_qy_amount = 0;

                    billOrderData.n_lowconsume_amount = 0;
                    billOrderData.n_actual_amount = goodItemInfo.n_price;
                    billOrderData.n_print_num = 1;
                    billOrderData.n_free_print = 0;

                    billOrderData.n_ft_amount = 0;
                    billOrderData.n_give_change = 0;
                    billOrderData.n_payment_amount = goodItemInfo.n_price;   //实收金额


                    // Unused staff, basket and shift fields get empty strings rather than null.
                    billOrderData.v_coordinator_pk = ""; //服务员PK
                    billOrderData.v_coordinator_name = ""; // 服务员姓名

                    // Operator and checkout staff are both the logged-in user from
                    // SystemSettingPublic.UserInfo.
                    billOrderData.v_operator_pk = BaseDataManagment.Common.SystemSettingPublic.UserInfo.pk.ToString();
                    billOrderData.v_operator_name = BaseDataManagment.Common.SystemSettingPublic.UserInfo.v_name;

                    billOrderData.v_basket_pk = "";     //篮筐
                    billOrderData.v_basket_name = "";

                    billOrderData.v_shift_pk = "";      //班次
                    billOrderData.v_shift_name = "";

                    // The gate device's number and name fill the table-number fields, and the item
                    // later copies them as its room number and name.
                    billOrderData.v_kt_no = jbselfAccessGateModel.v_device_number;     //开台号
                    billOrderData.v_kt_name = jbselfAccessGateModel.v_device_name;

                    billOrderData.v_checkout_staff_pk = BaseDataManagment.Common.SystemSettingPublic.UserInfo.pk.ToString(); ;         //结账员工
                    billOrderData.v_checkout_name = BaseDataManagment.Common.SystemSettingPublic.UserInfo.v_name;

                    billOrderData.v_note = "";
                    billOrderData.v_zheric_info = "";

                    // Status 5 and the cash pay type are set before the first save, so the order
                    // is stored in that state from the start.
                    billOrderData.i_status = 5;
                    billOrderData.i_pay_type = Convert.ToInt32(ElmeVia.Modules.CheckoutManager.moneyChangeManager.PayType.cash);



                    // Bill category 1 and consumption type 0 are fixed for self-service charges in
                    // both paths.
                    billOrderData.i_bill_category = 1; //账单类型

                    billOrderData.v_bills_pk = ""; //账单关联包房
                    billOrderData.v_bills_pk_name = "";
                    billOrderData.v_xiaofei_type = 0; //消费类型

                    //账务开始
                    //###################################
                    //将数据保存到订单
                    tzxlib.TZXDBOperation.DataBaseLib.SaveBillOrderData(billOrderData);

                    // The order has already been saved once above, so the item and checkout
                    // written next refer to an existing bill number.
                    bill_order_item orderItemDetail;

                    //本次计数为1次
                    int buynumber = 1;

                    //添加订单详情
                    orderItemDetail = new bill_order_item();

                    // Each item gets a new GUID as its own key, separate from the shared bill
                    // number.
                    orderItemDetail.v_guid = Guid.NewGuid().ToString();
                    orderItemDetail.v_bill_no = billOrderData.v_no;

                    orderItemDetail.v_goods_no = goodItemInfo.v_no;
                    orderItemDetail.v_goods_name = goodItemInfo.v_name;

                    string guigeinfo = goodItemInfo.v_name;

                    orderItemDetail.v_specs = guigeinfo;
                    orderItemDetail.v_sp_no = "";
                    orderItemDetail.v_sp_name = "";

                    orderItemDetail.d_price = goodItemInfo.n_price;
                    // The quantity is 1, so the line total equals the unit price.
                    orderItemDetail.d_number = buynumber;

                    orderItemDetail.n_total_amount_pay_real = goodItemInfo.n_price;

                    orderItemDetail.n_commission_staff_pk = "";
                    orderItemDetail.v_commission_staff_name = "";

                    orderItemDetail.t_click_time = DateTime.Now;

                    orderItemDetail.i_order_operator_pk = BaseDataManagment.Common.SystemSettingPublic.UserInfo.pk.ToString();         //开单人

                    orderItemDetail.i_order_operator_name = BaseDataManagment.Common.SystemSettingPublic.UserInfo.v_name;

                    // The mark records the member number in brackets so the item can be traced to
                    // the card holder.
                    orderItemDetail.v_mark = "会员自助档" +"["+ memberInfo.v_no + "]";

                    orderItemDetail.v_room_no = billOrderData.v_kt_no;
                    orderItemDetail.v_pinyin_code = goodItemInfo.v_abb;

                    // The return state is set to the checkout receipt type used by the checkout
                    // module.
                    orderItemDetail.i_return_state = (int)CheckoutManager.moneyChangeManager.receiptViewMenethodType.billCheckoutType;

                    orderItemDetail.n_total_amount_pay_real = goodItemInfo.n_price;

                    orderItemDetail.v_room_name = billOrderData.v_kt_name;
                    // The unit name is the literal "1", not a unit taken from the item.
                    orderItemDetail.v_unit_name = "1";
                    orderItemDetail.v_type_name = goodItemInfo.v_class;

                    orderItemDetail.v_assistant_code = "";
                    orderItemDetail.v_relevance_key = ""; //关联键值

                    orderItemDetail.v_operator_pk = BaseDataManagment.Common.SystemSettingPublic.UserInfo.pk.ToString();
                    orderItemDetail.v_operator_name = BaseDataManagment.Common.SystemSettingPublic.UserInfo.v_name;

                    tzxlib.TZXDBOperation.DataBaseLib.SaveBillOrderItem(orderItemDetail);


                    //订单结算
                    bill_checkout_info checkoutmodel = new bill_checkout_info();

                    // The checkout row is linked to the order only through the bill number.
                    checkoutmodel.v_bills_no = billOrderData.v_no;
                    checkoutmodel.t_bill_time = DateTime.Now;


                    checkoutmodel.v_member_no = memberInfo.v_no;
                    checkoutmodel.v_member_mobile = memberInfo.v_mobile;

                    checkoutmodel.n_bill_num = buynumber;
                    checkoutmodel.n_limit_consume_min = 0;
                    // n_pre_pay is not assigned in this method, so the deposit is whatever a new
                    // bill_order_data holds by default.
                    checkoutmodel.n_bill_deposit = Convert.ToDecimal(billOrderData.n_pre_pay);
                    checkoutmodel.n_bill_actual_amount = Convert.ToDecimal(billOrderData.n_actual_amount);


                    checkoutmodel.n_bill_yingchou = 0;
                    checkoutmodel.n_payment_amount = goodItemInfo.n_price;
                    // Setting n_member_amount to the price is what triggers the stored-balance
                    // deduction below; n_member_amount2 and n_member_amount3 are not assigned in
                    // this method.
                    checkoutmodel.n_member_amount = goodItemInfo.n_price;
                    checkoutmodel.n_pre_payment_amount = 0;
                    checkoutmodel.v_prepaymenthandmem = "";

                    checkoutmodel.v_operator_pk = BaseDataManagment.Common.SystemSettingPublic.UserInfo.pk.ToString();
                    checkoutmodel.v_operator_name = BaseDataManagment.Common.SystemSettingPublic.UserInfo.v_name;

                    tzxlib.TZXDBOperation.DataBaseLib.SaveBillcheckout(checkoutmodel);

                    // After the checkout is saved, its pay time, payment numbers, voucher number
                    // and linked pk are copied back onto the order.
                    billOrderData.t_pay_time = checkoutmodel.t_bill_time;

                    billOrderData.v_fugui_paymentno = checkoutmodel.v_fugui_paymentno;
                    billOrderData.v_xinda_paymentno = checkoutmodel.v_xinda_paymentno;
                    billOrderData.v_yibao_paymentno = checkoutmodel.v_yibao_paymentno;

                    billOrderData.v_outVoucherNo = checkoutmodel.v_outVoucherNo;

                    billOrderData.v_bills_zx_pk = checkoutmodel.v_bills_zx_pk_jffdh;

                    // The order is saved a second time so that it carries the values copied from
                    // the checkout.
                    tzxlib.TZXDBOperation.DataBaseLib.SaveBillOrderData(billOrderData);

                    var memberTypeInfo = MemberProfileManager.Instance.getLxModel(memberInfo.v_hy_lx_no);

                    // The member type name, wrapped in 【】, is appended to every wallet record
                    // number written below.
                    string remarkTypePortion = "【" + memberTypeInfo.v_name + "】";

                    //会员余额支付
                    if (checkoutmodel.n_member_amount > 0)
                    {
                        // The member is loaded again through MemberProfileManager before the
                        // balance is changed.
                        member_data memberData1 = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetModel(memberInfo.v_no);

                        if (memberData1 != null)
                        {
                            // The balance is debited by passing the negated amount. The wallet
                            // record is written only when SaveMembeAmount returns true, and the
                            // outcome does not change what this method returns.
                            if (GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.SaveMembeAmount(memberData1, -checkoutmodel.n_member_amount, out string retStrInfomoney))
                            {
                                //添加会员流水
                                wallet_recharge_order rechargeData = new wallet_recharge_order();

                                rechargeData.t_pay_time = checkoutmodel.t_bill_time;

                                rechargeData.v_operator_pk = BaseDataManagment.Common.SystemSettingPublic.UserInfo.pk.ToString();
                                rechargeData.v_shift_pk = "";
                                rechargeData.v_shift_name = "";
                                rechargeData.v_operator_name = BaseDataManagment.Common.SystemSettingPublic.UserInfo.v_name;
                                rechargeData.v_coordinator_pk = "";
                                rechargeData.v_coordinator_name = "";

                                rechargeData.v_member_no = memberData1.v_no;
                                rechargeData.v_member_name = memberData1.v_name;
                                rechargeData.v_member_type = memberData1.v_hy_lx_no;

                                rechargeData.v_recharge_pk = "";
                                // The record number is a new CZDH sequence number followed by the
                                // type name and "[消费]".
                                rechargeData.v_no = GarviTro.BLL.DataManagement.BillSequenceNumberFactory.Instance.CreateBillSNCodeType(GarviTro.BLL.DataManagement.BillSequenceNumberFactory.BillCodeType.CZDH) + remarkTypePortion + "[消费]";

                                rechargeData.v_channel_no = "";
                                rechargeData.v_channel_name = "会员";
                                rechargeData.n_channel_no = 0;

                                rechargeData.v_trans_type = (int)WalletManage.EnumPropertys.MemberBusType.cash_consumption;
                                rechargeData.v_bus_type = (int)GetEnumPropertys.IconEnum.IconXiaoFeiDanPic;

                                rechargeData.n_amount = Convert.ToDecimal(checkoutmodel.n_member_amount);
                                rechargeData.n_actual_amount = Convert.ToDecimal(checkoutmodel.n_member_amount);
                                // The present balance and total are read from memberData1 as it
                                // stands after the SaveMembeAmount call.
                                rechargeData.n_present_amount = memberData1.n_yuE;

                                rechargeData.n_amount_sy = rechargeData.n_actual_amount;

                                rechargeData.n_amount_clear = memberData1.n_total_amount;
                                rechargeData.n_ye_amount = 0;

                                // A zero amount writes no wallet record.
                                if (rechargeData.n_actual_amount != 0)
                                {
                                    tzxlib.TZXDBOperation.DataBaseLib.SaveCzDataInfo(rechargeData);
                                }
                            }
                        }
                    }
                    //会员赠送支付
                    if (checkoutmodel.n_member_amount2 > 0)
                    {
                        // The gift-balance path runs only when n_member_amount2 is positive. It
                        // follows the same steps as the stored-balance path but calls
                        // SaveMembeGiftAmount, keeps the returned message as the remark, and
                        // writes the record through AddWalletGiftRecordInfo.
                        member_data memberData2 = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetModel(memberInfo.v_no);

                        if (memberData2 != null)
                        {
                            //增加会员赠送金额变更逻辑
                            if (GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.SaveMembeGiftAmount(memberData2, -checkoutmodel.n_member_amount2, out string retStrInfomoneyGift))
                            {
                                //添加会员流水
                                wallet_recharge_order rechargeData = new wallet_recharge_order();

                                rechargeData.t_pay_time = checkoutmodel.t_bill_time;

                                rechargeData.v_operator_pk = BaseDataManagment.Common.SystemSettingPublic.UserInfo.pk.ToString();
                                rechargeData.v_shift_pk = "";
                                rechargeData.v_shift_name = "";
                                rechargeData.v_operator_name = BaseDataManagment.Common.SystemSettingPublic.UserInfo.v_name;
                                rechargeData.v_coordinator_pk = "";
                                rechargeData.v_coordinator_name = "";

                                rechargeData.v_member_no = memberData2.v_no;
                                rechargeData.v_member_name = memberData2.v_name;
                                rechargeData.v_member_type = memberData2.v_hy_lx_no;

                                rechargeData.v_recharge_pk = "";
                                rechargeData.v_no = GarviTro.BLL.DataManagement.BillSequenceNumberFactory.Instance.CreateBillSNCodeType(GarviTro.BLL.DataManagement.BillSequenceNumberFactory.BillCodeType.CZDH) + remarkTypePortion + "[消费]";

                                rechargeData.v_channel_no = "";
                                rechargeData.v_channel_name = "会员";
                                rechargeData.n_channel_no = 0;

                                rechargeData.v_trans_type = (int)WalletManage.EnumPropertys.MemberBusType.cash_consumption;
                                rechargeData.v_bus_type = (int)GetEnumPropertys.IconEnum.IconXiaoFeiDanPic;

                                rechargeData.n_amount = Convert.ToDecimal(checkoutmodel.n_member_amount2);
                                rechargeData.n_actual_amount = Convert.ToDecimal(checkoutmodel.n_member_amount2);
                                rechargeData.n_present_amount = memberData2.n_yuEGift;

                                rechargeData.n_amount_sy = rechargeData.n_actual_amount;

                                rechargeData.n_amount_clear = memberData2.n_totalAmountGift;
                                rechargeData.n_ye_amount = 0;

                                rechargeData.v_remark = retStrInfomoneyGift;

                                if (rechargeData.n_actual_amount != 0)
                                {
                                    tzxlib.ZenrarenDataBaseAccessHelper.HisDatabaseOperationFactory.Instance.AddWalletGiftRecordInfo(rechargeData);
                                }
                            }
                        }
                    }
                    //会员积分支付
                    if (checkoutmodel.n_member_amount3 > 0)
                    {
                        // The points path runs only when n_member_amount3 is positive. It calls
                        // SaveMembeScore, uses the specil_jfkk transaction type and points
                        // balance, and writes the record through AddWalletJFRecordInfo.
                        member_data memberData3 = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.GetModel(memberInfo.v_no);

                        if (memberData3 != null)
                        {
                            //增加会员积分变更逻辑
                            if (GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.SaveMembeScore(memberData3, -checkoutmodel.n_member_amount3, out string retStrInfomoneyScore))
                            {
                                //添加会员流水
                                wallet_recharge_order rechargeData = new wallet_recharge_order();

                                rechargeData.t_pay_time = checkoutmodel.t_bill_time;

                                rechargeData.v_operator_pk = BaseDataManagment.Common.SystemSettingPublic.UserInfo.pk.ToString();
                                rechargeData.v_shift_pk = "";
                                rechargeData.v_shift_name = "";
                                rechargeData.v_operator_name = BaseDataManagment.Common.SystemSettingPublic.UserInfo.v_name;
                                rechargeData.v_coordinator_pk = "";
                                rechargeData.v_coordinator_name = "";

                                rechargeData.v_member_no = memberData3.v_no;
                                rechargeData.v_member_name = memberData3.v_name;
                                rechargeData.v_member_type = memberData3.v_hy_lx_no;

                                rechargeData.v_recharge_pk = "";
                                rechargeData.v_no = GarviTro.BLL.DataManagement.BillSequenceNumberFactory.Instance.CreateBillSNCodeType(GarviTro.BLL.DataManagement.BillSequenceNumberFactory.BillCodeType.CZDH) + remarkTypePortion + "[消费]";

                                rechargeData.v_channel_no = "";
                                rechargeData.v_channel_name = "会员";
                                rechargeData.n_channel_no = 0;

                                //积分兑换金额（会员储值扣款）
                                rechargeData.v_trans_type = (int)WalletManage.EnumPropertys.MemberBusType.specil_jfkk;
                                rechargeData.v_bus_type = (int)GetEnumPropertys.IconEnum.IconjfkkPic;

                                rechargeData.n_amount = Convert.ToDecimal(checkoutmodel.n_member_amount3);
                                rechargeData.n_actual_amount = Convert.ToDecimal(checkoutmodel.n_member_amount3);
                                rechargeData.n_present_amount = memberData3.n_yuE_integrate;

                                rechargeData.n_amount_sy = rechargeData.n_actual_amount;

                                rechargeData.n_amount_clear = memberData3.n_total_amount;
                                rechargeData.n_ye_amount = 0;

                                rechargeData.v_remark = retStrInfomoneyScore;
                                if (rechargeData.n_actual_amount != 0)
                                {
                                    tzxlib.ZenrarenDataBaseAccessHelper.HisDatabaseOperationFactory.Instance.AddWalletJFRecordInfo(rechargeData);
                                }
                            }
                        }
                    }
                }
                else
                {
                    //挂账卡消费
                    var liabilitiesCardModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetLiabilitiesCardModelByCardNo(cardSn);

                    //无有效挂账卡
                    if (liabilitiesCardModel == null)
                    {
                        // Credit-card path: cardSn is looked up as a credit card; with no card the
                        // method returns false before writing anything.
                        return false;
                    }

                    // The credit card points to its client through i_liabilities_client_pk; a
                    // missing client also returns false with nothing written.
                    liabilities_client_data liabilitesClient = GarviTro.BLL.DataManagement.Database.Instance.GetModel<liabilities_client_data>(a => a.pk == liabilitiesCardModel.i_liabilities_client_pk);

                    //无有效挂账单位
                    if (liabilitesClient == null)
                    {
                        return false;
                    }

                    // The first credit check compares the client's remaining credit with the
                    // item's list price. Credit of 20 against a price of 30 returns false before
                    // any record is saved.
                    if (liabilitesClient.n_credit_amount < goodItemInfo.n_price)
                    {
                        return false;
                    }

                    //生成订单
                    bill_order_data billOrderData = new bill_order_data();


                    billOrderData.v_no = GarviTro.BLL.BillsManagement.BillsManager.Instance.CreateBillsNo();

                    billOrderData.t_start_time = DateTime.Now;
                    billOrderData.t_open_room_time = DateTime.Now;
                    billOrderData.t_end_time = DateTime.Now;

                    billOrderData.t_pay_time = billOrderData.t_start_time;

                    billOrderData.d_xiaofei_discount = 1;

                    billOrderData.n_time_consume = 0;
                    billOrderData.n_cash_consume = goodItemInfo.n_price;

                    // Unlike the member path, the consumption amount comes from
                    // GetDiscountSaleItemList, using the item category and price, while
                    // n_cash_consume and the table amount keep the list price.
                    var shopgoodsitemamount = tzxlib.TZXDBOperation.DataBaseLib.GetDiscountSaleItemList(goodItemInfo.i_items_category, goodItemInfo.n_price);
                    billOrderData.n_xiaofei_amount = Convert.ToDouble(shopgoodsitemamount);


                    billOrderData.n_tui_room_amount = 0;
                    billOrderData.n_tui_cash_amount = 0;
                    billOrderData.n_time_consume_fandd = 0;

                    billOrderData.n_time_consume_service = 0;
                    billOrderData.n_time_consume_table = 0;
                    billOrderData.n_cash_consume_service = 0;
                    billOrderData.n_cash_consume_table = goodItemInfo.n_price;

                    billOrderData.n_jiage_amount = goodItemInfo.n_price;
                    billOrderData.n_qita_amount = 0;
                    billOrderData.n_lijian_amount = 0;


                    // The bill amount is the discounted amount times discount 1, rounded in
                    // decimal to 2 places and stored back as double. For example, 27.456 becomes
                    // 27.46 for the bill, actual and payment amounts.
                    var servicebillmount = Math.Round(Convert.ToDecimal(billOrderData.n_xiaofei_amount) * Convert.ToDecimal(billOrderData.d_xiaofei_discount), 2);
                    billOrderData.n_bill_mount = Convert.ToDouble(servicebillmount);


                    billOrderData.n_tongyidaijin_amount = 0;
                    billOrderData.n_tongyidaijin_repayment = 0;
                    billOrderData.n_giftcash_amount = 0;
                    billOrderData.n_giftcash_repayment = 0;
                    billOrderData.n_inticket_amount = 0;
                    billOrderData.n_inticket_repayment = 0;

                    billOrderData.n_qy_amount = 0;

                    billOrderData.n_lowconsume_amount = 0;

                    billOrderData.n_actual_amount = Convert.ToDouble(servicebillmount);

                    billOrderData.n_print_num = 1;
                    billOrderData.n_free_print = 0;

                    billOrderData.n_ft_amount = 0;
                    billOrderData.n_give_change = 0;

                    billOrderData.n_payment_amount = Convert.ToDouble(servicebillmount);   //实收金额

                    billOrderData.v_coordinator_pk = ""; //服务员PK
                    billOrderData.v_coordinator_name = ""; // 服务员姓名

                    billOrderData.v_operator_pk = BaseDataManagment.Common.SystemSettingPublic.UserInfo.pk.ToString();
                    billOrderData.v_operator_name = BaseDataManagment.Common.SystemSettingPublic.UserInfo.v_name;

                    billOrderData.v_basket_pk = "";     //篮筐
                    billOrderData.v_basket_name = "";

                    billOrderData.v_shift_pk = "";      //班次
                    billOrderData.v_shift_name = "";

                    billOrderData.v_kt_no = jbselfAccessGateModel.v_device_number;     //开台号
                    billOrderData.v_kt_name = jbselfAccessGateModel.v_device_name;

                    billOrderData.v_checkout_staff_pk = BaseDataManagment.Common.SystemSettingPublic.UserInfo.pk.ToString(); ;         //结账员工
                    billOrderData.v_checkout_name = BaseDataManagment.Common.SystemSettingPublic.UserInfo.v_name;

                    billOrderData.v_note = "";
                    billOrderData.v_zheric_info = "";

                    billOrderData.i_status = 5;
                    // The pay type here is nouser, where the member path uses cash.
                    billOrderData.i_pay_type = Convert.ToInt32(ElmeVia.Modules.CheckoutManager.moneyChangeManager.PayType.nouser);

                    billOrderData.i_bill_category = 1; //账单类型

                    billOrderData.v_bills_pk = ""; //账单关联包房
                    billOrderData.v_bills_pk_name = "";
                    billOrderData.v_xiaofei_type = 0; //消费类型

                    //以下需要将挂账信息填入
                    billOrderData.v_member_no = liabilitesClient.v_code;
                    // The member fields hold the client's code and name and the card's chip
                    // number. The client is later found again by matching v_code against the
                    // checkout's member number.
                    billOrderData.v_member_name = liabilitesClient.v_client_name;
                    billOrderData.v_member_card = liabilitiesCardModel.v_chip_no;

                    //账务开始
                    //###################################
                    //将数据保存到订单
                    tzxlib.TZXDBOperation.DataBaseLib.SaveBillOrderData(billOrderData);

                    bill_order_item orderItemDetail;

                    //本次计数为1次
                    int buynumber = 1;

                    //添加订单详情
                    orderItemDetail = new bill_order_item();

                    orderItemDetail.v_guid = Guid.NewGuid().ToString();
                    orderItemDetail.v_bill_no = billOrderData.v_no;

                    orderItemDetail.v_goods_no = goodItemInfo.v_no;
                    orderItemDetail.v_goods_name = goodItemInfo.v_name;

                    string guigeinfo = goodItemInfo.v_name;

                    orderItemDetail.v_specs = guigeinfo;
                    orderItemDetail.v_sp_no = "";
                    orderItemDetail.v_sp_name = "";

                    orderItemDetail.d_price = goodItemInfo.n_price;
                    orderItemDetail.d_number = buynumber;

                    orderItemDetail.n_total_amount_pay_real = goodItemInfo.n_price;

                    orderItemDetail.n_commission_staff_pk = "";
                    orderItemDetail.v_commission_staff_name = "";

                    orderItemDetail.t_click_time = DateTime.Now;

                    orderItemDetail.i_order_operator_pk = BaseDataManagment.Common.SystemSettingPublic.UserInfo.pk.ToString();          //开单人
                    orderItemDetail.i_order_operator_name = BaseDataManagment.Common.SystemSettingPublic.UserInfo.v_name;

                    // The mark records the client code so the item can be traced to the credit
                    // client.
                    orderItemDetail.v_mark = "挂账" + "[" + liabilitesClient.v_code + "]自助档";

                    orderItemDetail.v_room_no = billOrderData.v_kt_no;
                    orderItemDetail.v_pinyin_code = goodItemInfo.v_abb;

                    orderItemDetail.i_return_state = (int)CheckoutManager.moneyChangeManager.receiptViewMenethodType.billCheckoutType;

                    // The item keeps the list price even when the bill amount above was
                    // discounted.
                    orderItemDetail.n_total_amount_pay_real = goodItemInfo.n_price;

                    orderItemDetail.v_room_name = billOrderData.v_kt_name;
                    orderItemDetail.v_unit_name = "1";
                    orderItemDetail.v_type_name = goodItemInfo.v_class;

                    orderItemDetail.v_assistant_code = "";
                    orderItemDetail.v_relevance_key = ""; //关联键值

                    orderItemDetail.v_operator_pk = BaseDataManagment.Common.SystemSettingPublic.UserInfo.pk.ToString();
                    orderItemDetail.v_operator_name = BaseDataManagment.Common.SystemSettingPublic.UserInfo.v_name;

                    tzxlib.TZXDBOperation.DataBaseLib.SaveBillOrderItem(orderItemDetail);

                    //订单结算
                    bill_checkout_info checkoutmodel = new bill_checkout_info();

                    checkoutmodel.v_bills_no = billOrderData.v_no;
                    checkoutmodel.t_bill_time = DateTime.Now;

                    checkoutmodel.v_member_no = liabilitesClient.v_code;
                    checkoutmodel.v_member_mobile = liabilitesClient.v_contacts_mobile;

                    checkoutmodel.n_bill_num = buynumber;
                    checkoutmodel.n_limit_consume_min = 0;
                    // The deposit is set to 0 here instead of being read from the order.
                    checkoutmodel.n_bill_deposit = 0;
                    checkoutmodel.n_bill_actual_amount = Convert.ToDecimal(billOrderData.n_actual_amount);

                    checkoutmodel.n_bill_yingchou = 0;
                    // The payment amount is the rounded discounted amount, not the list price used
                    // on the item.
                    checkoutmodel.n_payment_amount = Convert.ToDecimal(billOrderData.n_payment_amount);
                    checkoutmodel.n_pre_payment_amount = 0;
                    checkoutmodel.v_prepaymenthandmem = "";

                    checkoutmodel.v_operator_pk = BaseDataManagment.Common.SystemSettingPublic.UserInfo.pk.ToString();
                    checkoutmodel.v_operator_name = BaseDataManagment.Common.SystemSettingPublic.UserInfo.v_name;

                    tzxlib.TZXDBOperation.DataBaseLib.SaveBillcheckout(checkoutmodel);

                    // As in the member path, the checkout's pay time, payment numbers and voucher
                    // number are copied back and the order is saved again.
                    billOrderData.t_pay_time = checkoutmodel.t_bill_time;

                    billOrderData.v_fugui_paymentno = checkoutmodel.v_fugui_paymentno;
                    billOrderData.v_xinda_paymentno = checkoutmodel.v_xinda_paymentno;
                    billOrderData.v_yibao_paymentno = checkoutmodel.v_yibao_paymentno;

                    //关联的积分兑换单号
                    billOrderData.v_bills_zx_pk = checkoutmodel.v_bills_zx_pk_jffdh;
                    billOrderData.v_outVoucherNo = checkoutmodel.v_outVoucherNo;

                    tzxlib.TZXDBOperation.DataBaseLib.SaveBillOrderData(billOrderData);

                    //冲减挂账单位信用额

                    decimal currentCreditAmount = liabilitesClient.n_credit_amount;

                    //挂账单位的剩余信用额不足，返回保存失败
                    if (currentCreditAmount < Convert.ToDecimal(billOrderData.n_actual_amount))
                    {
                        // The second credit check uses the rounded actual amount rather than the
                        // list price. It runs after the order, item and checkout have been saved.
                        return false;
                    }

                    // The client is reloaded by code, not by the pk used earlier, before its
                    // credit is reduced and updated.
                    liabilities_client_data updateClientData = GarviTro.BLL.DataManagement.Database.Instance.GetModel<GarviTro.liabilities_client_data>(a => a.v_code == checkoutmodel.v_member_no);

                    if (updateClientData != null)
                    {
                        // Credit is reduced by the actual amount; 100 of credit and a 27.46 bill
                        // leave 72.54.
                        updateClientData.n_credit_amount -= Convert.ToDecimal(billOrderData.n_actual_amount);
                        GarviTro.BLL.DataManagement.Database.Instance.Update<GarviTro.liabilities_client_data>(updateClientData);
                    }

                    //信用变动记录
                    liabilities_credit credit = new liabilities_credit();

                    credit.v_source_no = billOrderData.v_member_no;
                    credit.t_editable_time = billOrderData.t_pay_time;
                    // The serial number is a new WLDW_EDZD sequence number, then the client code
                    // in parentheses, then "[消费]".
                    credit.n_serial_number = GarviTro.BLL.DataManagement.BillSequenceNumberFactory.Instance.CreateBillSNCodeType((int)GarviTro.BLL.DataManagement.BillSequenceNumberFactory.BillCodeType.WLDW_EDZD) + "(" + checkoutmodel.v_member_no + ")" + "[消费]";
                    credit.v_b_name = "消费";
                    // The credit record stores the use as a negative amount and the new balance
                    // rounded to 2 places, read from the updated client.
                    credit.n_use_amount = -Convert.ToDecimal(billOrderData.n_actual_amount);
                    credit.n_balance = Math.Round(Convert.ToDecimal(updateClientData.n_credit_amount), 2);
                    credit.v_operator_pk = BaseDataManagment.Common.SystemSettingPublic.UserInfo.pk.ToString();
                    credit.v_operator = BaseDataManagment.Common.SystemSettingPublic.UserInfo.v_name;

                    // Writes the credit change history row after the client's credit has been
                    // updated.
                    tzxlib.ZenrarenDataBaseAccessHelper.HisDatabaseOperationFactory.Instance.InsertCreditHandleRecordInfo(credit);
                }


                // Success is set before the gate is opened, so the charge counts as done whatever
                // OpenAccessGate reports; its result is ignored.
                issuccessed = true;

                // An unknown gate type skips opening the gate but the method still returns true.
                if (CommomMethod.ParseAccessGateType(model.AccessGateType) != IxdaVio.AccessGateType.Unknown)
                {
                    // Built the same way as in ManualOpenAccessGate(model), with the SN taken from
                    // CardSn.
                    GateCardInfo cardInfo = new GateCardInfo
                    {                
                        CardType = CommomMethod.ParseAccessGateType(model.AccessGateType),
                        DeviceAddr = model.AccessGateAddress,
                        NetPhysicalID = model.KZQWLDZ,
                        Pwd = model.Pwd,
                        SN = model.CardSn
                    };

                    SmartAccessGateManager.OpenAccessGate(cardInfo);
                }
            }

            catch(Exception ex)
            {
                // Any exception returns false. This method does nothing to undo records that were
                // already written before the exception.
                issuccessed = false;
                return issuccessed;
            }



            return issuccessed;
        }
    }
}
