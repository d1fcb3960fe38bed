/*
 * Saves the money side of a newly added member card and builds the companion records the window
 * writes alongside it. DoSaveAddMember maps the chosen payment way to a pay kind and may run an
 * online payment first. It then adds the cash and gift amounts to the member's totals and writes
 * the recharge record. Gift items, commissions, coupons, an SMS, a receipt print and a log line
 * follow, several of them keyed by that record's pk. The remaining helpers each turn the window's
 * input controls into one record (card-fee payment, marketing staff, auxiliary information), and
 * the auxiliary methods choose between skip, add and update from the m_assistanceInfoSetting
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using FenteTia.Controls.ComboBoxs;
using QuaviNex.Common;
using GarviTro.BLL;
using GarviTro.BLL.EmployeeManagement;
using ElmeVia.Modules.MemberManager;
using ElmeVia.Modules.PrintManagerHelper;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.ParameterSetting;
using System.Windows.Documents;
using System.Transactions;
using ElmeVia.Modules.SMSFunction;
using VeltaVia.ViewModels.BackgroundViewModels.EmployeeSetViewModels;
using CommonFunction = VeltaVia.Modules.Common.CommonFunction;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// MemberAddWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberAddWindow : WindowBase
    {
        /// <summary>
        /// Pay kind chosen by DoSaveAddMember; it is reassigned on every save before it is read.
        /// </summary>
        private int paymentType = 0;              //付款类型
        private string paymentWayName = "";          //付款方式名称

        #region 新增会员
        /// <summary>
        /// 新增会员
        /// </summary>
        /// <param name="e">会员信息</param>
        /// <returns></returns>
        bool DoSaveAddMember(mem_data e)
        {
            // A missing payment way stops the save before any amount or record is touched, so the
            // member's totals stay unchanged.
            if (this.SelectPaymentWay == null)
            {
                MessageBoxHelper.OpenWarningDialog("充值信息存储失败：未选择支付方式。", "提示");
                return false;
            }
            //类型
            if (this.SelectPaymentWay.CashierWayModel.v_no == Constants.payment_channel_preferential)
            {
                // The preferential channel is tested first, so a preferential way whose type is
                // AliPay still yields 7.
                paymentType = 7;
            }
            else if (this.SelectPaymentWay.CashierWayModel.i_payment_type == (int)EnumCashierWayType.AliPay)
            {
                // AliPay is stored as 6 whatever its enum value is; 6 is also the kind that
                // triggers the online payment step below.
                paymentType = 6;
            }
            else
            {
                // Any other way keeps its own i_payment_type; .Value throws if that nullable field
                // is empty.
                paymentType = this.SelectPaymentWay.CashierWayModel.i_payment_type.Value;
            }
            paymentWayName = SelectPaymentWay.CashierWayModel.v_payment_way;
            int new_kind = paymentType;
            string new_kindString = paymentWayName;

            // textMoney holds the cash paid and textZengSongMoney the gift amount, both read
            // straight from the input boxes.
            decimal new_totalRecharge = textMoney.InputValue;
            decimal new_zengsong = textZengSongMoney.InputValue;


            // One order number ties together the online payment, the recharge record and every
            // commission record written in this save.
            string new_deal_order_no = CommonFunction.getUniquenessIDString();

            //线上充值会员
            if (new_kind == 6 && new_totalRecharge > 0)
            {
                // Only an AliPay-mapped kind with positive cash goes through AddPayCurrent. Kind 6
                // with 0 cash skips it. If the payment fails, nothing else is written and the save
                // reports false.
                bool new_IsSuccess = AddPayCurrent(new_totalRecharge, new_deal_order_no);
                if (!new_IsSuccess)
                {
                    return false;
                }
            }

            // Totals are accumulated, not replaced. A member holding 50 cash and 10 gift who
            // recharges 200 with 20 gift ends at 250 cash, 30 gift, and a total raised by 220.
            e.f_sc_money = e.f_sc_money + new_totalRecharge;
            e.f_zs_money = e.f_zs_money + new_zengsong;
            e.f_total_money = e.f_total_money + (new_totalRecharge + new_zengsong);//累计充值,目前计算公式是：现金+赠送（累计充值不包括抵扣券）
            bool new_result = false;
            GarviTro.mem_recharge_record recordModel = new mem_recharge_record();
            recordModel.v_hy_no = e.v_no;//流水交易会员信息，以下会员信息为冗余信息
            recordModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            recordModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            recordModel.t_pay_time = DateTime.Now;
            // f_benci_money is this save's cash plus gift, 220 in the example above. The three
            // total fields below snapshot the member's totals after the addition.
            recordModel.f_benci_money = new_totalRecharge + new_zengsong;
            recordModel.f_donate_money = textZengSongMoney.InputValue;
            recordModel.f_pay_money = textMoney.InputValue;
            recordModel.f_sc_total_money = e.f_sc_money;
            recordModel.f_zs_total_money = e.f_zs_money;
            recordModel.f_total_money = e.f_total_money;
            recordModel.v_hy_lx_name = e.v_hy_lx_name;
            recordModel.v_hy_lx_no = e.v_hy_lx_no;
            recordModel.v_hy_name = e.v_name;
            recordModel.v_card_no = e.v_card_no;
            // This record is marked as a card issue, whereas the operator record written later is
            // marked as a payment.
            recordModel.i_operation_type = (int)MemberProfileManager.MemberOperationType.MemberOperationTypeSendCard;
            recordModel.i_pay_kind = new_kind;
            recordModel.v_pay_kind_name = new_kindString;
            recordModel.i_hy_cp_pc = e.i_hy_cp_pc;
            recordModel.i_type = 0; // 充值记录（mem_recharge_record 的默认类别，会员充值窗口同样写 0）
            recordModel.v_dd_no = new_deal_order_no;

            // Shift fields are filled only when a shift is open; otherwise i_jb_pk and v_jb_name
            // keep their defaults.
            emp_shift shiftModel = PublicVariables.CurrentShiftModel;
            if (!ReferenceEquals(shiftModel, null))
            {
                recordModel.i_jb_pk = shiftModel.pk;
                recordModel.v_jb_name = shiftModel.v_jiaoban_name;
            }
            recordModel.i_revocation_type = 0;  //未撤销
            //初始化会员信息并添加会员卡充值记录
            if (!MemberManager.IsUpdateMemberProfileMoney(e, recordModel))
            {
                // A failure here stops the save before the member money update and every later
                // record.
                return false;
            }

            // This update's result is what the method returns; the steps after it do not change
            // what the caller sees.
            new_result = MemberProfileManager.Instance.UpdateMemMoney(e);

            //充值记录
            MemberProfileManager.Instance.hyCzjlAdd(recordModel);
            //赠送项目
            this.GiveGiftItemsTime(e, recordModel.pk);
            // Gift items, this sync, commissions and coupons all take recordModel.pk as read after
            // hyCzjlAdd has run, so they must stay below that call.
            WebServiceManager.Instance.UpdateBossMemberProfileMoney(recordModel.pk);
            //会员操作记录
            using (var temp_DBEntities = new zenraren_vip_proEntitiesConn())
            {
                // The operator record gets the full cash-plus-gift amount, with cash and gift
                // passed separately. The .Value reads rely on those amounts having been set when
                // recordModel was filled.
                MemberManager.Instance.addMemberOperatorRecord(e, MemberProfileManager.MemberOperationType.MemberOperationTypePayment, temp_DBEntities, (recordModel.f_benci_money.Value), recordModel.v_mark, recordModel.f_pay_money.Value, recordModel.f_donate_money.Value, recordModel.f_benci_money.Value);
                // Saved through a context opened only for this record and disposed when the using
                // block ends.
                temp_DBEntities.SaveChanges();
            }

            //佣金存储
            this.DoComissionForRecharge(e, recordModel.pk, new_deal_order_no);
            //发卡记录
            bool isAddFkResult = this.DoFkjlBase(e, recordModel.pk);

            // The results of DoFkjlBase and DoSaveUpdateCoupon are kept but do not affect the
            // return value.
            bool new_couponResult = this.DoSaveUpdateCoupon(recordModel.pk, e);
            //更新会员发送短信信息
            if (e.i_status == 0 && e.i_card_status == 2 && e.i_send_sms == 0 && textMoney.InputValue > 0 && !string.IsNullOrEmpty(e.v_mobile))
            {
                // The SMS helper takes a list, so the single member is wrapped. The message goes
                // out only when all five conditions hold, including positive cash and a non-empty
                // mobile number.
                List<mem_data> new_memDataList = new List<mem_data>();
                new_memDataList.Add(e);
                SMSFunctionManager.SendSMSNofityForChongZhi(new_memDataList);
            }

            // Receipt data is handed to the printer as JSON, with Point and GiftPoint fixed at 0
            // and false here.
            Dictionary<string, object> newValues = new Dictionary<string, object>();
            newValues.Add("RechargeRecord", recordModel);
            newValues.Add("MemData", e);
            newValues.Add("Point", 0);
            newValues.Add("GiftPoint", false);
            PrintManager.MemReChagePrint(JsonHelper.ToJson(newValues));


            // The log line shows the member's accumulated total after this save, not just this
            // recharge's amount.
            string new_logMsg = string.Format("用户:【{0}，{1}】给会员【{2}，{3}】充现金:{4}元，赠送现金{5}元，累计现金{6}元",
            PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, e.v_name, e.v_no,
            new_totalRecharge, new_zengsong,
            e.f_total_money);
            SystemLogger.InsertLoggerToSystem(Constants.LOGRECORDTYPE, new_logMsg);
            return new_result;
        }
        /// <summary>
        /// 同步会员折扣券信息
        /// </summary>
        /// <param name="recordPk">充值记录pk</param>
        /// <param name="memModel">会员信息</param>
        /// <returns></returns>
        bool DoSaveUpdateCoupon(int recordPk, mem_data memModel)
        {
            // False is returned both when nothing is to be saved and on a failed sync, so a caller
            // cannot tell the two apart.
            if (memModel == null)
            {
                return false;
            }

            if (SelectDiscountCouponModel == null || SelectDiscountCouponModel.CouponDetailList.Count == 0)
            {
                return false;
            }
            List<mem_discount_coupon> new_modelList = new List<mem_discount_coupon>();
            //获取赠送的折扣券记录信息
            foreach (var item in SelectDiscountCouponModel.CouponDetailList)
            {
                // One holding is built per chosen coupon line for the member's card. It is merged
                // into any holding the card already has for the same coupon pk.
                mem_discount_coupon new_model = new mem_discount_coupon();
                new_model.f_amount = item.Amount;
                new_model.v_mem_card_no = memModel.v_card_no;
                new_model.t_create_time = DateTime.Now;
                new_model.i_operater_pk = PublicVariables.CurrentUser.pk;
                new_model.v_operater = PublicVariables.CurrentUser.v_name;
                new_model.i_discount_coupon_pk = item.CouponDetailModel.i_discount_coupon_pk;

                mem_discount_coupon new_couponModel = MemberProfileManager.Instance.GetMemDiscountCouponModel(new_model.i_discount_coupon_pk.Value, new_model.v_mem_card_no);

                if (new_couponModel == null)
                {
                    MemberProfileManager.Instance.AddMemDiscountCoupon(new_model);
                }
                else
                {
                    // An existing holding grows by the new amount and gets a fresh create time,
                    // e.g. 3 held plus 2 given becomes 5.
                    new_couponModel.f_amount = new_couponModel.f_amount + new_model.f_amount;
                    new_couponModel.t_create_time = DateTime.Now;
                    MemberProfileManager.Instance.UpdateMemDiscountCoupon(new_couponModel);
                }

                // The member's coupon total is raised and written per line, so earlier lines are
                // already counted if a later step fails.
                memModel.i_total_coupon_amount = memModel.i_total_coupon_amount + new_model.f_amount.Value.ConvertObjectToInt();
                MemberProfileManager.Instance.UpdateMemCouponTimes(memModel);

                // new_modelList keeps the requested amounts, not the merged totals, so the
                // rollback below subtracts exactly what this call added.
                new_modelList.Add(new_model);
                // A link record ties each coupon line to the recharge record pk, so the coupons
                // given can be traced to this recharge.
                mem_rechage_discount_coupon_record new_tempModel = new mem_rechage_discount_coupon_record();
                new_tempModel.i_rechage_record_pk = recordPk;
                new_tempModel.t_create_time = DateTime.Now;
                new_tempModel.v_mem_card_no = memModel.v_card_no;
                new_tempModel.f_amount = new_model.f_amount.Value;
                new_tempModel.i_operater_pk = PublicVariables.CurrentUser.pk;
                new_tempModel.v_operater = PublicVariables.CurrentUser.v_name;
                new_tempModel.i_discount_coupon_pk = item.CouponDetailModel.i_discount_coupon_pk;
                new_tempModel.v_discount_coupon_name = item.CouponName;
                MemberProfileManager.Instance.AddMemRechageDiscountCouponRecord(new_tempModel);
            }
            //会员折扣券总表
            if (!MemberManager.IsUpdateMemberProfileCoupon(memModel, new_modelList, 0))  //MemberRecharge: the recharge windows pass 0
            {
                //失败则回退更新
                List<mem_discount_coupon> new_modelList1 = MemberProfileManager.Instance.GetMemDiscountCouponListByMemCardNo(memModel.v_card_no);
                // The rollback finds each holding by coupon pk in the card's current list and
                // subtracts what this call added. Coupons with no matching holding are skipped.
                if (new_modelList1 != null && new_modelList1.Count > 0)
                {
                    foreach (var item in new_modelList)
                    {
                        var new_model = new_modelList1.FirstOrDefault(t => t.i_discount_coupon_pk == item.i_discount_coupon_pk);
                        if (new_model == null)
                        {
                            continue;
                        }
                        new_model.f_amount = new_model.f_amount - item.f_amount;
                        MemberProfileManager.Instance.UpdateMemDiscountCoupon(new_model);

                        // The member total is lowered by the same converted amount it was raised
                        // by, e.g. back from 5 to 3.
                        memModel.i_total_coupon_amount = memModel.i_total_coupon_amount - item.f_amount.Value.ConvertObjectToInt();
                        MemberProfileManager.Instance.UpdateMemCouponTimes(memModel);
                    }
                }
                // After the rollback the sync still reports failure.
                return false;
            }

            return true;
        }

        #endregion

        #region 方法区




        /// <summary>
        /// 获取用户指定的佣金列表
        /// </summary>
        void DoComissionForRecharge(mem_data e, int recordPk, string orderNo)
        {
            // Each commission treats the recharge as one item, quantity 1, priced at the cash
            // amount, so gift money never counts toward commission.
            var new_mum = 1;
            int new_rate = 100;
            // Entries without an employee are skipped; each remaining entry gets one commission
            // record.
            foreach (empCommissionModel item in EmpCommissionRecordList)
            {
                if (item == null || item.empMemModel == null)
                {
                    continue;
                }
                emp_commission_record new_record = new emp_commission_record();
                new_record.f_commission_money = item.fixedMoney;
                new_record.f_commission_rate_money = item.rateMoney;
                new_record.f_goods_amount = new_mum;
                new_record.f_goods_money = textMoney.InputValue;
                new_record.f_goods_total_money = new_record.f_goods_money;
                //按金额提成
                string commissionType = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_emp_commission_type);
                if (commissionType == "2")
                {
                    new_record.f_money = item.fixedMoney;
                    new_record.i_commission_way = 1;
                }
                else
                {
                    new_record.f_money = item.rateMoney;
                    new_record.i_commission_way = 0;
                    // This guard keeps the division below from running with zero cash, which would
                    // throw for decimal.
                    if (new_record.f_money == 0 || new_record.f_goods_money == 0)
                    {
                        new_record.i_commission_rate = 0;
                    }
                    else
                    {
                        new_record.i_commission_rate = (int)(new_record.f_money / new_record.f_goods_money * new_rate);
                    }
                }

                new_record.v_goods_name = "会员充值";
                new_record.i_commission_kind = 2;  //会员充值 类型为2
                new_record.i_commission_rate = (int)item.rate;
                new_record.i_operation_type = 0;
                new_record.i_operator_pk = PublicVariables.CurrentUser.pk;
                new_record.t_create_time = DateTime.Now;
                new_record.v_mem_name = e.v_name;
                new_record.v_mem_no = e.v_no;
                new_record.v_mem_type_name = e.v_hy_lx_name;
                new_record.v_mem_type_no = e.v_hy_lx_no;
                new_record.v_operator_name = PublicVariables.CurrentUser.v_name;
                new_record.v_staff_name = item.empMemModel.v_name;
                new_record.v_staff_no = item.empMemModel.v_no;
                new_record.i_staff_pk = item.empMemModel.pk;
                new_record.v_dd_no = orderNo;
                new_record.i_correlate_type = 1; // 1: 关联会员充值记录（MemberChargeWindow 同样写 1）
                new_record.i_correlate_pk = recordPk;
                // Only a saved record is sent to the web service and logged; a failed save is
                // neither synced nor logged, and the loop goes on.
                bool saveResult = EmployeeManager.Instance.AddEommissionRecord(new_record);

                if (saveResult)
                {
                    WebServiceManager.Instance.AddEmpCommissionRecord(new_record.pk);

                    var new_logMsg = string.Format("添加员工{0}[{1}]的会员{2}金额为{3}的佣金记录", new_record.v_staff_no, new_record.v_staff_name, new_record.v_mem_no, new_record.f_money);
                    SystemLogger.InsertLoggerToSystem(Constants.LOGHYTZXZ, new_logMsg);
                }
            }
        }

        /// <summary>
        /// 发卡记录：办卡支付记录已由 AddNewCard 随会员写入（GetKKZPayRecord_1）；没有办卡金额时没有该记录，返回 false
        /// </summary>
        bool DoFkjlBase(mem_data e, int recordPk)
        {
            // The result depends only on the card fee box being positive, the same condition under
            // which GetKKZPayRecord_1 builds a record.
            return textCardPayMoney.InputValue > 0;
        }

        /// <summary>
        /// 添加充值卡支付记录
        /// </summary>
        /// <returns></returns>
        mem_handlecard_pay_record GetKKZPayRecord_1(mem_data e)
        {
            // With no card fee there is no payment record, and callers get null.
            if (textCardPayMoney.InputValue <= 0)
            {
                return null;
            }
            mem_handlecard_pay_record new_payModel = new mem_handlecard_pay_record();
            new_payModel.f_pay_money = textCardPayMoney.InputValue;
            // CurrentShiftModel must be set here, since its pk and name are read without a null
            // check.
            new_payModel.i_jb_pk = PublicVariables.CurrentShiftModel.pk;
            new_payModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            // The pay kind is the combo box position, not the mapped paymentType used for recharge
            // records, and the kind name is the combo's display text.
            new_payModel.i_pay_kind = comboBoxPaymentWay.SelectedIndex;
            new_payModel.t_pay_time = DateTime.Now;
            new_payModel.v_card_no = e.v_card_no;
            new_payModel.v_hy_lx_name = e.v_hy_lx_name;
            new_payModel.v_hy_lx_no = e.v_hy_lx_no;
            new_payModel.v_hy_name = e.v_name;
            new_payModel.v_hy_no = e.v_no;
            new_payModel.v_jb_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
            new_payModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            new_payModel.v_pay_kind_name = comboBoxPaymentWay.Text;
            return new_payModel;
        }

        /// <summary>
        /// 新增会员营销记录
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        mem_market_staff_record GetMemMarketStaffRecord(mem_data e)
        {
            // With no staff chosen there is no marketing record, and callers get null.
            if (this.StaffDataModel == null)
            {
                return null;
            }
            // The member type is looked up from the combo's selected value, which must be set
            // because ToString is called on it. If no type matches, the type name and pk stay
            // unset.
            mem_type new_hylxModel = MemberProfileManager.Instance.getLxModel(comboBoxMemberType.SelectedValue.ToString());

            mem_market_staff_record new_model = new mem_market_staff_record();
            new_model.i_staff_pk = this.StaffDataModel.pk;
            new_model.v_staff_no = this.StaffDataModel.v_no;
            new_model.v_staff_name = this.StaffDataModel.v_name;
            new_model.v_mem_no = e.v_no;
            new_model.v_mem_name = e.v_name;
            new_model.t_create_time = DateTime.Now;
            if (new_hylxModel != null)
            {
                new_model.v_mem_type_name = new_hylxModel.v_name;
                new_model.i_mem_type_pk = new_hylxModel.pk;
            }
            new_model.i_card_type = e.i_card_type;
            new_model.i_operator_pk = PublicVariables.CurrentUser.pk;
            new_model.v_operator_name = PublicVariables.CurrentUser.v_name;
            return new_model;
        }

        /// <summary>
        /// 新增辅助会员信息记录
        /// </summary>
        mem_auxiliary_information GetMemAuxiliaryInformation(mem_data e)
        {
            // The record is built only when the auxiliary setting is "1"; otherwise, or for a null
            // member, callers get null.
            if (e == null || m_assistanceInfoSetting != "1")
            {
                return null;
            }
            mem_auxiliary_information memAi = new mem_auxiliary_information();
            // Sex is stored as the combo index and dates as picked, which may be null.
            memAi.i_children1_sex = cmbChildren1Sex.SelectedIndex;
            memAi.t_children1_birthday_gl = dateChildren1BirthdayGl.SelectedDate;
            memAi.t_children1_birthday_nl = dateChildren1BirthdayNl.SelectedDate;
            memAi.v_children1_name = dateChildren1Name.InputValue;
            memAi.i_children2_sex = cmbChildren2Sex.SelectedIndex;
            memAi.t_children2_birthday_gl = dateChildren2BirthdayGl.SelectedDate;
            memAi.t_children2_birthday_nl = dateChildren2BirthdayNl.SelectedDate;
            memAi.v_children2_name = dateChildren2Name.InputValue;

            memAi.v_operator_name = PublicVariables.CurrentUser.v_name;
            memAi.i_operator_pk = PublicVariables.CurrentUser.pk;
            memAi.t_create_time = DateTime.Now;
            memAi.v_card_no = e.v_card_no;
            memAi.v_hy_no = e.v_no;
            return memAi;
        }
        /// <summary>
        /// 添加会员辅助信息
        /// </summary>
        bool AddMemAuxiliaryInformation(mem_auxiliary_information e)
        {
            // Starts true, so when the setting is not "1" the method reports success without
            // writing.
            bool res = true;
            if (m_assistanceInfoSetting == "1")
            {
                res= MemberProfileManager.Instance.AddAuxiliaryInformation(e);
            }
            return res;
        }
        /// <summary>
        /// 会员辅助信息操作(新增、修改)
        /// </summary>
        bool SaveMemAuxiliaryInformation(mem_auxiliary_information e)
        {
            // Setting "2" or a null record counts as success with nothing written.
            bool res = true;
            if (m_assistanceInfoSetting == "2" || e==null)//续卡
            {
                return res;
            }
            // The lookup uses MemberSelect's card number, not the card number on e.
            var auxiliaryInfo = MemberProfileManager.Instance.GetAuxiliaryInformationModel(MemberSelect.v_card_no);
            if (auxiliaryInfo == null)
            {//初始不存则新增
                res = MemberProfileManager.Instance.AddAuxiliaryInformation(e);
            }
            else
            {//已存在则更新
                // Copying the found pk onto e makes the update target the existing row instead of
                // adding another.
                e.pk = auxiliaryInfo.pk;
                res = MemberProfileManager.Instance.UpdateAuxiliaryInformation(e);
            }
            return res;
        }

        #endregion
    }
}
