/*
 * Holds several member jobs: a staff consumption-record query by date range, a transactional save
 * of a member type together with its rules and coupons, a timer-driven expiry sweep, and
 * number-to-label lookups for display. The expiry sweep loads members, reads two switches from the
 * mem_basic_parameter table, and marks each member whose validity period has passed. Depending on
 * those switches, it zeroes the member's stored money and timed counts through the two private
 * helpers. Each helper writes its own audit records through the class's Instance methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data;


namespace GarviTro.BLL.MemberManagement
{
    public partial class MemberProfileManager
    {
        #region 获取会员营销人员消费记录信息
        /// <summary>
        ///  获取会员营销人员消费记录信息
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        //获取会员营销人员消费记录信息
        public List<mem_market_staff_record> GetMarletStaffRecordList(DateTime startTime, DateTime endTime, int pk = 0)
        {
            // The null start is always replaced by one of the two branches, so when no exception
            // occurs the caller gets a list, possibly empty, and never null.
            List<mem_market_staff_record> context = null;
            // ToList runs inside the using block, so the rows are fully loaded before the context
            // is disposed.
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                #region  lambda表达式查询会员营销人员消费记录信息
                // A pk of 0, the default, means no staff filter, and every record in the window is
                // returned. Any other value restricts the results to that staff key.
                if (pk == 0)
                {
                    // Both bounds are inclusive. A record created exactly at endTime is included.
                    context = conn.mem_market_staff_record.
                        Where(b => b.t_create_time >= startTime && b.t_create_time <= endTime).ToList();
                }
                else
                {
                    context = conn.mem_market_staff_record.
                        Where(b => b.t_create_time >= startTime && b.t_create_time <= endTime && b.i_staff_pk == pk).ToList();
                }
            }
            #endregion
            return context;
        }
        #endregion


        #region 新增会员资料、会员类型、会员积分规则、赠送规则、会员价格、会员优惠券
        /// <summary>
        /// 新增会员积分方案（会员类型、会员积分规则、赠送规则、会员价格）
        /// </summary>
        public bool AddMemberTran(mem_type memberType, mem_integration_rule jifenModel,
            List<mem_goodtype_integration_rule> dishesClassList, List<mem_given_rules> sendInfoList
            , Dictionary<mem_type_discount_coupon, List<mem_type_discount_coupon_detail>> discountCouponList)
        {
            // This becomes true only once Complete has returned; the saves commit when the
            // scope is disposed.
            bool flag = false;
            // The saves below run inside the TransactionScope. Connections opened within it enlist
            // in that ambient transaction, so they commit or roll back as one unit.
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                using (var transaction = new System.Transactions.TransactionScope())
                {
                    // If dishesClassList or sendInfoList is null, its foreach throws. The catch
                    // block absorbs that, nothing is committed, and the method returns false.
                    try
                    {
                        //保存会员类型记录
                        lxAdd(memberType);
                        //保存积分规则记录
                        jifenModel.t_create_time = DateTime.Now;
                        // The rule's creation time is stamped here, just before saving, rather
                        // than taken from the caller.
                        lxAddTimeRules(jifenModel);
                        //保存菜类的积分规则
                        foreach (mem_goodtype_integration_rule model in dishesClassList)
                        {
                            lxCplbgzAdd(model);
                        }
                        //保存 赠送规则
                        foreach (mem_given_rules model in sendInfoList)
                        {
                            lxCzzsgzAdd(model);
                        }
                        // Coupons are optional: a null or empty dictionary skips this whole block
                        // and the transaction still completes.
                        if (discountCouponList != null && discountCouponList.Count > 0)//优惠券
                        {
                            //保存 优惠管理
                            foreach (mem_type_discount_coupon model in discountCouponList.Keys)
                            {
                                // The coupon is tied to memberType.pk, which is read only after
                                // lxAdd(memberType) has run above, so the member type must be
                                // saved first.
                                model.i_mem_type_pk = memberType.pk;
                                model.t_create_time = DateTime.Now;
                                AddMemTypeDiscountCoupon(model);
                                //保存 优惠券明細
                                foreach (mem_type_discount_coupon_detail model1 in discountCouponList[model])
                                {
                                    // Likewise, each detail takes the coupon's pk, read after
                                    // AddMemTypeDiscountCoupon(model), so each coupon is saved
                                    // before its own details.
                                    model1.i_discount_coupon_rule_pk = model.pk;
                                    AddMemDiscountCouponDetail(model1);
                                }
                            }
                        }
                        // Complete is the last step of the try block. An exception in any earlier
                        // save skips it, and disposal then rolls back.
                        transaction.Complete();
                        flag = true;
                    }
                    catch
                    {
                        // Any exception is swallowed; the scope, left without Complete, rolls back
                        // every save above when disposed. The caller only ever sees false and gets
                        // no error detail.
                    }
                }
            }
            return flag;
        }
        #endregion

        #region 定时器查询会员是否过期
        //定时器查询会员是否过期
        public void updataMemberOverdueType()
        {
            //查询储值会员信息
            List<mem_data> model1s = getZLListByStatus(0);
            // With no members to check, the method returns before opening a context or reading any
            // parameters.
            if (model1s == null || model1s.Count == 0)
            {
                return;
            }
            //会员超期是储值
            string qy_xjchuzhi = "";
            //会员超期是计时
            string qy_nydtime = "";
            // The current time is taken once, so every member in this run is compared against the
            // same instant.
            DateTime nowTime = DateTime.Now;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                #region
                /////////////////////////////操作储值会员
                //查询会员超期储值
                mem_basic_parameter basePa = conn.mem_basic_parameter.FirstOrDefault(
                    b => b.v_key == "qy_xjchuzhi");
                // When a parameter row is missing, its switch stays as the empty string, which
                // never equals "1", and the matching zeroing step is skipped.
                if (basePa != null)
                {
                    qy_xjchuzhi = basePa.v_value;
                }
                //查询会员超期计时
                //这个价格是指计费标准
                mem_basic_parameter jifeiPa = conn.mem_basic_parameter.FirstOrDefault(
                    b => b.v_key == "qy_nydtime");
                if (jifeiPa != null)
                {
                    qy_nydtime = jifeiPa.v_value;
                }


                /////////////////////////////操作储值会员
                //检查储值会员信息
                foreach (mem_data model in model1s)
                {
                    //检查是否启用了会员有效期，有则检查，否则不检查
                    //检查会员有效期
                    if (model.i_qyyxq.Value == 1)
                    {
                        // The check runs only when i_qyyxq is 1. Reading .Value throws if i_qyyxq
                        // is null, and that aborts the whole sweep before SaveChanges.
                        if (nowTime > model.t_youxiao_time)
                        {
                            // Status 4 is the value getMemberStatusName labels 过期 (expired).
                            model.i_status = 4;
                            // The member came from getZLListByStatus, outside this context, so it
                            // is attached here. Marking it Modified makes the SaveChanges at the
                            // end write all of its current values, status included.
                            conn.mem_data.Attach(model);
                            conn.Entry<mem_data>(model).State = System.Data.Entity.EntityState.Modified;
                            //超期余额归零，判断操作类型
                            if (qy_xjchuzhi == "1")
                            {
                                // The money is zeroed with operator pk 0 and the fixed
                                // system-administrator name, so the audit rows show an automatic
                                // action rather than a user.
                                clearMemMoney(model, 0, "系统管理员");
                            }
                            //超期时间归零，判断操作类型
                            if (qy_nydtime == "1")
                            {
                                // This runs independently of the money switch, so one expired
                                // member can have both money and timed counts zeroed in the same
                                // pass.
                                clearMemTimes(model, 0, "系统管理员");
                            }
                        }
                    }
                }
                // A single SaveChanges after the loop persists every attached member together. The
                // helpers' own writes go through their Instance calls instead.
                conn.SaveChanges();
                #endregion
            }
        }
        #endregion

        #region 内部方法
        #region 归零储值会员金额
        /// <summary>
        /// 归零储值会员金额，修改会员信息、新增储值会员充值记录、新增会员余额操作记录
        /// </summary>
        /// <param name="model">会员信息</param>
        /// <param name="u_pk">操作人Pk</param>
        /// <param name="u_name">操作人名称</param>
        private void clearMemMoney(mem_data model, int u_pk, string u_name)
        {
            // The three balances are read with .Value before zeroing, so they can later be written
            // as negative amounts in the records. A null balance throws here.
            decimal cz_overdue_sc = model.f_sc_money.Value;
            decimal cz_overdue_zs = model.f_zs_money.Value;
            decimal overdue_total = model.f_total_money.Value;
            // A member with nothing left gets no update and no audit rows.
            if (cz_overdue_sc == 0 && cz_overdue_zs == 0 && overdue_total == 0)
            {
                return;
            }
            //归零会员余额
            model.f_total_money = 0;
            model.f_zs_money = 0;
            model.f_sc_money = 0;
            //用自动状态修改会员余额
            MemberProfileManager.Instance.UpdateMemMoney(model);
            //新增储值会员充值记录
            mem_recharge_record record = new mem_recharge_record();
            // The recharge record copies the member's number, name, type and card so the entry can
            // be read without the member row.
            record.v_hy_no = model.v_no;
            record.v_hy_name = model.v_name;
            record.v_mark = "余额有效期超过后自动归零";
            record.t_pay_time = DateTime.Now;
            record.v_operator_name = u_name;//操作人姓名
            record.i_operator_pk = u_pk;//操作人Pk
            record.v_hy_lx_no = model.v_hy_lx_no;
            record.v_hy_lx_name = model.v_hy_lx_name;
            record.i_jb_pk = -1;
            record.i_delete = 0;
            record.i_revocation_type = 2;
            record.v_card_no = model.v_card_no;
            // The amounts are recorded as negatives of what was removed. For example, with
            // f_sc_money 100 and f_zs_money 20, f_pay_money is -100, f_donate_money is -20 and
            // f_benci_money is -120, while both running totals are 0.
            record.f_donate_money = -cz_overdue_zs;
            record.f_pay_money = -cz_overdue_sc;
            record.f_sc_total_money = 0;
            record.f_zs_total_money = 0;
            record.f_benci_money = -(cz_overdue_zs + cz_overdue_sc);
            record.f_total_money = 0;
            record.i_operation_type = -1;
            record.i_hy_cp_pc = model.i_hy_cp_pc;
            record.i_pay_kind = -1;
            record.v_pay_kind_name = "现金";
            MemberProfileManager.Instance.hyCzjlAdd(record);//增加储值会员充值记录

            //新增会员余额操作记录
            mem_manage_operation model1 = new mem_manage_operation();
            model1.v_hy_no = model.v_no;
            model1.v_mark = "余额有效期超过后自动归零";
            model1.t_create_time = DateTime.Now;
            model1.v_operator_name = u_name;//操作人姓名
            model1.i_operator_pk = u_pk;//操作人Pk
            // The operation record reuses the recharge record's f_benci_money, so in the example
            // above f_money is -120.
            model1.f_money = record.f_benci_money;
            model1.i_delete = 0;
            model1.i_operation_type = -1;
            // record.pk is read only after hyCzjlAdd has run, so this link depends on saving the
            // recharge record first.
            model1.i_correlate_pk = record.pk;
            MemberProfileManager.Instance.hykCzAdd(model1);//增加余额操作记录
        }
        #endregion

        #region 归零计时、计次会员余额
        /// <summary>
        /// 归零计时、计次会员治疗次（小时）数，修改会员信息、新增会员明细余额记录
        /// </summary>
        /// <param name="model">会员信息</param>
        /// <param name="u_pk">操作人Pk</param>
        /// <param name="u_name">操作人名称</param>
        private void clearMemTimes(mem_data model, int u_pk, string u_name)
        {
            // A null or zero i_total_time fails this test, and then nothing is changed or
            // recorded.
            if (model.i_total_time>0)
            {
                model.i_total_time = 0;
                //会员明细
                MemberProfileManager.Instance.UpdateMemTimes(model);
                // The per-item rows are fetched by the member's number (v_no), and each one is
                // zeroed separately below.
                List<mem_items_time_data> itemsTimeList = MemberProfileManager.Instance.GetMemModelListItemsTimeData(model.v_no);
                if (itemsTimeList != null && itemsTimeList.Count > 0)
                {
                    foreach (mem_items_time_data model1 in itemsTimeList)
                    {
                        //治疗次(小时)数
                        int i_total_time = model1.i_total_time.Value;
                        //归零治疗次(小时)数
                        model1.i_total_time = 0;
                        MemberProfileManager.Instance.UpdateItemsTimeData(model1);

                        //增加会员明细余额治疗记录
                        mem_recharge_time_detail_record model2 = new mem_recharge_time_detail_record();

                        // One detail record is added per item row, so a member with three items
                        // gets three detail records plus the one summary below.
                        model2.v_hy_no = model.v_no;
                        model2.v_mem_name = model.v_name;
                        model2.i_good_pk = model1.i_good_pk;
                        model2.i_good_time = -i_total_time;
                        model2.v_good_no = model1.v_good_no;
                        model2.i_operator_pk = u_pk;
                        model2.v_operator_name = u_name;
                        model2.v_mark = "余额有效期超过后自动归零";
                        model2.i_delete = 0;
                        model2.v_card_no = model.v_card_no;
                        model2.t_create_time = DateTime.Now;
                        model2.i_now_total_time = 0;
                        model2.f_money = 0;
                        model2.f_price = 0;
                        model2.i_type = 0;
                        model2.f_modify_price = 0;
                        MemberProfileManager.Instance.AddRechargeTimeDetail(model2);//增加一条会员明细余额治疗记录
                    }
                }
                //增加会员总余额治疗记录
                mem_recharge_time_record model1s = new mem_recharge_time_record();
                model1s.v_hy_no = model.v_no;
                model1s.v_hy_name = model.v_name;
                model1s.f_pay_money = 0;
                model1s.i_pay_kind = -1;
                model1s.t_pay_time = DateTime.Now;
                model1s.v_mark = "余额有效期超过后自动归零";
                model1s.i_operator_pk = u_pk;
                model1s.v_operator_name = u_name;
                model1s.i_delete = 0;
                model1s.v_hy_lx_no = model.v_hy_lx_no;
                model1s.v_hy_lx_name = model.v_hy_lx_name;
                model1s.v_card_no = model.v_card_no;
                model1s.i_type = -1;
                model1s.i_jb_pk = -1;
                model1s.f_money = 0;
                MemberProfileManager.Instance.AddRechargeTimeRecord(model1s);//增加一条会员总余额治疗记录
            }
        }
        #endregion
        #endregion

        #region 获取会员名称
        /// <summary>
        /// 获取会员名称
        /// </summary>
        /// <param name="cardType">会员类型 卡类型（1：磁卡，2：IC卡，3：指纹卡）</param>
        /// <returns>会员名称</returns>
        //获取会员名称
        public string getCardName(int cardType)
        {
            // The initial value is also the fallback: a cardType that matches no case, such as 9,
            // still returns 磁卡.
            string cardName = "磁卡";
            // The int is cast straight to the enum, so the match depends on the enum's numeric
            // values. The parameter doc lists 1, 2 and 3.
            switch ((MemberCardMediumTypes)cardType)
            {
                case MemberCardMediumTypes.MemberCardMediumTypesMagcard:
                    cardName = "磁卡";
                    break;
                case MemberCardMediumTypes.MemberCardMediumTypesICCard:
                    cardName = "IC卡";
                    break;
                case MemberCardMediumTypes.MemberCardMediumTypesFingerprintsCard:
                    cardName = "指纹卡";
                    break;
            }
            return cardName;
        }
        #endregion

        #region 获取会员卡类型名称
        /// <summary>
        /// 获取会员卡类型名称
        /// </summary>
        /// <param name="kind">会员类型 卡类型（0：折扣卡，1：储值卡，2：积分卡）</param>
        /// <returns>会员名称</returns>
        //获取会员名称
        public string getCardKindName(int kind)
        {
            // Any kind without a matching case returns 折扣卡, the same text as the discount-card
            // case.
            string cardKindName = "折扣卡";
            switch ((MemberCardKind)kind)
            {
                case MemberCardKind.MemberCardKindDiscounts:
                    cardKindName = "折扣卡";
                    break;
                case MemberCardKind.MemberCardKindStored:
                    cardKindName = "储值卡";
                    break;
                case MemberCardKind.MemberCardKindCredit:
                    cardKindName = "积分卡";
                    break;
            }
            return cardKindName;
        }
        #endregion

        #region 获取会员优惠类型名称
        /// <summary>
        /// 获取会员优惠类型名称
        /// </summary>
        /// <param name="kind">会员类型 优惠类型（0：无优惠，1：特价，2：固定折扣，3：计划折扣）</param>
        /// <returns>会员优惠类型名称</returns>
        //获取会员优惠类型名称
        public string getYouhuiKindName(int kind)
        {
            // An unmatched kind falls back to 无优惠, so for display it cannot be told apart from an
            // explicit no-discount value.
            string youhuiKindName = "无优惠";
            switch ((MemberDiscountsTypes)kind)
            {
                case MemberDiscountsTypes.MemberDiscountsTypesNone:
                    youhuiKindName = "无优惠";
                    break;
                case MemberDiscountsTypes.MemberDiscountsTypesSpecialOffer:
                    youhuiKindName = "特价";
                    break;
                case MemberDiscountsTypes.MemberDiscountsTypesFixedDiscount:
                    youhuiKindName = "固定折扣";
                    break;
                case MemberDiscountsTypes.MemberDiscountsTypesPlanDiscount:
                    youhuiKindName = "计划折扣";
                    break;
            }
            return youhuiKindName;
        }
        #endregion

        #region 获取会员卡状态名称
        /// <summary>
        /// 获取会员卡状态名称
        /// </summary>
        /// <param name="cardStatus">会员卡状态 正常状态（0：没有卡，1：有卡，2：发卡，4：退卡）</param>
        /// <returns>会员卡状态名称</returns>
        //获取会员卡状态名称
        public string getCardStatusName(int cardStatus)
        {
            // An unmatched status shows as 没有卡. The parameter doc lists 0, 1, 2 and 4; 3 is not
            // among them.
            string cardStatusName = "没有卡";
            switch ((MemberCardStatus)cardStatus)
            {
                case MemberCardStatus.MemberCardStatusNoCard:
                    cardStatusName = "没有卡";
                    break;
                case MemberCardStatus.MemberCardStatusHaveCard:
                    cardStatusName = "有卡";
                    break;
                case MemberCardStatus.MemberCardStatusSendCard:
                    cardStatusName = "发卡";
                    break;
                case MemberCardStatus.MemberCardStatusCancelCard:
                    cardStatusName = "退卡";
                    break;
            }
            return cardStatusName;
        }
        #endregion

        #region 获取会员状态名称
        /// <summary>
        /// 获取会员状态名称
        /// </summary>
        /// <param name="status">会员状态 状态（0：正常，1：挂失，2：作废，3：停用， 4：过期）</param>
        /// <returns>会员状态名称</returns>
        //获取会员状态名称
        public string getMemberStatusName(int status)
        {
            // Any status outside the cases reads as 正常 (normal), so an unknown code is displayed
            // as a normal member.
            string memberStatusName = "正常";
            switch ((MemberStatus)status)
            {
                case MemberStatus.MemberStatusNormal:
                    memberStatusName = "正常";
                    break;
                case MemberStatus.MemberStatusLoss:
                    memberStatusName = "挂失";
                    break;
                case MemberStatus.MemberStatusInvalid:
                    memberStatusName = "作废";
                    break;
                case MemberStatus.MemberStatusStop:
                    memberStatusName = "停用";
                    break;
                case MemberStatus.MemberStatusExpired:
                    memberStatusName = "过期";
                    break;
            }
            return memberStatusName;
        }
        #endregion

        #region 获取会员充值状态名称
        /// <summary>
        /// 获取会员充值状态名称
        /// </summary>
        /// <param name="status">会员类型 充值状态（0：入账，1：退款，2：作废， 3：计划充值， 4：退计划）</param>
        /// <returns>会员类型名称</returns>
        //获取会员类型名称
        public string getMemberChongzhiName(int status)
        {
            // The match is on plain integers rather than an enum. Codes 5 to 7 are handled here,
            // though the parameter doc stops at 4. Negative or larger codes return 入账.
            string memberChongzhiName = "入账";
            switch (status)
            {
                case 0:
                    memberChongzhiName = "入账";
                    break;
                case 1:
                    memberChongzhiName = "退款";
                    break;
                case 2:
                    memberChongzhiName = "作废";
                    break;
                case 3:
                    memberChongzhiName = "计划充值";
                    break;
                case 4:
                    memberChongzhiName = "退计划";
                    break;
                case 5:
                    memberChongzhiName = "已充值";
                    break;
                case 6:
                    memberChongzhiName = "转入储值";
                    break;
                case 7:
                    memberChongzhiName = "转入赠送";
                    break;
            }
            return memberChongzhiName;
        }
        #endregion

        #region 获取会员积分类型名称
        /// <summary>
        /// 获取会员积分类型名称
        /// </summary>
        /// <param name="status">会员类型 积分类型（1：消费积分，2：充值积分，3：累计消费积分， 4：累计充值积分， 5：生日消费积分， 6：生日充值积分，7：最低可用积分值,8：不做积分）</param>
        /// <returns>会员积分类型名称</returns>
        //获取会员积分类型名称
        public string getMemberJifenTypeName(int status)
        {
            // Codes run from 1 to 8. A 0, or any other unlisted code, falls back to 消费积分, the same
            // text as code 1.
            string memberJifenTypeName = "消费积分";
            switch (status)
            {
                case 1:
                    memberJifenTypeName = "消费积分";
                    break;
                case 2:
                    memberJifenTypeName = "充值积分";
                    break;
                case 3:
                    memberJifenTypeName = "累计消费积分";
                    break;
                case 4:
                    memberJifenTypeName = "累计充值积分";
                    break;
                case 5:
                    memberJifenTypeName = "生日消费积分";
                    break;
                case 6:
                    memberJifenTypeName = "生日充值积分";
                    break;
                case 7:
                    memberJifenTypeName = "最低可用积分值";
                    break;
                case 8:
                    memberJifenTypeName = "不做积分";
                    break;
            }
            return memberJifenTypeName;
        }
        #endregion

    }
}
