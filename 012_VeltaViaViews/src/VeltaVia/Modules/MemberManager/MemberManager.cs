using System;
using System.Collections.Generic;
using System.Windows;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using ElmeVia.Modules.StaticVariables;
using FenteTia.MessageBoxs;
using QuaviNex.Common;

namespace VeltaVia.Modules.MemberManager
{
    /// <summary>
    /// 会员管理：当前会员、会员状态/密码/刷卡限制检查、计次账户和会员操作记录
    /// </summary>
    public partial class MemberManager
    {
        private static readonly MemberManager _instance = new MemberManager();

        public static MemberManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 当前选中的会员（前台结账、消费时使用）
        /// </summary>
        public static mem_data MemberData;

        /// <summary>
        /// 内置码会员查找时输入的内置码，结账时与会员的 v_inlay_no 比较
        /// </summary>
        public static string BuiltCodeNo = "";

        /// <summary>
        /// 会员只积分（不使用会员卡余额付款）
        /// </summary>
        public bool onlyMemberIntegral { get; set; }

        /// <summary>
        /// 本次结账是会员卡付款
        /// </summary>
        public bool IsMemberCheckout { get; set; }

        /// <summary>
        /// 会员查找条件
        /// </summary>
        public enum ConditionalSale
        {
            mobile = 0,
            cardNo = 1,
            /// <summary>关键字为会员类型编号：向云端取该类型的全部会员</summary>
            allMemberInfo = 2,
        }

        #region 会员状态 checkMemberUseStatus
        /// <summary>
        /// 检查会员是否可以使用：状态须为正常（0），启用有效期的会员不得过期。
        /// 不可用时提示原因并返回 false。
        /// </summary>
        public bool checkMemberUseStatus(mem_data memData)
        {
            if (memData == null)
            {
                ZenrarenMessageBox.ShowWarning("未找到会员信息！", "温馨提示");
                return false;
            }
            int status = memData.i_status ?? 0;
            if (status != (int)MemberProfileManager.MemberStatus.MemberStatusNormal)
            {
                ZenrarenMessageBox.ShowWarning("该会员状态为[" + MemberProfileManager.Instance.getMemberStatusName(status) + "]，不能使用！", "温馨提示");
                return false;
            }
            if (memData.i_qyyxq == 1 && memData.t_youxiao_time.HasValue && memData.t_youxiao_time.Value < DateTime.Now)
            {
                ZenrarenMessageBox.ShowWarning("该会员已过有效期（" + memData.t_youxiao_time.Value.ToString("yyyy-MM-dd") + "），不能使用！", "温馨提示");
                return false;
            }
            return true;
        }
        #endregion

        #region 会员密码 judgeMemberPassword
        /// <summary>
        /// 会员设置了普通密码（i_pwd_type 1）时弹出密码框，输入与解码后的密码一致才通过；
        /// 没有密码时直接通过。
        /// </summary>
        public bool judgeMemberPassword(Window owner, mem_data memData)
        {
            if (memData == null)
            {
                return false;
            }
            if (memData.i_pwd_type == (int)MemberProfileManager.EMemberPasswordType.OrdinaryPwd && !string.IsNullOrEmpty(memData.v_password))
            {
                VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance.MemberPasswordWindow passwordWindow = new VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance.MemberPasswordWindow();
                passwordWindow.Owner = owner;
                passwordWindow.ShowDialog();
                if (!passwordWindow.IsConfirm)
                {
                    return false;
                }
                if (CEncoder.Decode(memData.v_password) != passwordWindow.PassWord)
                {
                    ZenrarenMessageBox.ShowError("会员密码错误！", "温馨提示");
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region 出入时间限制 swipingCardLimitType
        /// <summary>
        /// 会员类型的刷卡时段限制：0 不限制，1/2/3 当前时间落在第几时段，4 有限制但当前不在任何时段内。
        /// </summary>
        public int swipingCardLimitType(mem_type lxModel)
        {
            if (lxModel == null || lxModel.i_xzfs == 0 || lxModel.i_xzlx == 0)
            {
                return 0;
            }
            // Only the time of day is compared.
            TimeSpan now = DateTime.Now.TimeOfDay;
            int lxType = 4;
            if (lxModel.i_time1 == 1 && inTimeSlot(lxModel.t_time1_start, lxModel.t_time1_end, now))
            {
                lxType = 1;
            }
            if (lxModel.i_time2 == 1 && inTimeSlot(lxModel.t_time2_start, lxModel.t_time2_end, now))
            {
                lxType = 2;
            }
            if (lxModel.i_time3 == 1 && inTimeSlot(lxModel.t_time3_start, lxModel.t_time3_end, now))
            {
                lxType = 3;
            }
            return lxType;
        }

        private static bool inTimeSlot(DateTime? start, DateTime? end, TimeSpan now)
        {
            if (!start.HasValue || !end.HasValue)
            {
                return false;
            }
            TimeSpan s = new TimeSpan(start.Value.Hour, start.Value.Minute, start.Value.Second);
            TimeSpan e = new TimeSpan(end.Value.Hour, end.Value.Minute, end.Value.Second);
            TimeSpan n = new TimeSpan(now.Hours, now.Minutes, now.Seconds);
            return s <= n && n <= e;
        }
        #endregion

        #region 检测会员刷卡次数 detectMemberSlotCardPayment
        /// <summary>
        /// 会员刷卡次数是否在会员类型允许之内：当天次数（i_day_counts）和有效期内次数（i_time_counts），
        /// 0 表示不限制。true 可以刷卡，false 超出次数。
        /// </summary>
        public bool detectMemberSlotCardPayment(mem_data zlModel, mem_type lxModel)
        {
            if (zlModel == null || lxModel == null)
            {
                return false;
            }
            int dayCounts = lxModel.i_day_counts ?? 0;
            int timeCounts = lxModel.i_time_counts ?? 0;
            if (dayCounts > 0)
            {
                if (MemberProfileManager.Instance.getSlotCardCountsOfCurrentDay(zlModel.v_card_no, DateTime.Now) >= dayCounts)
                {
                    return false;
                }
            }
            if (timeCounts > 0 && lxModel.t_start_time.HasValue && lxModel.t_end_time.HasValue)
            {
                if (MemberProfileManager.Instance.getSlotCardCountsOfDate(zlModel.v_card_no, lxModel.t_start_time.Value, lxModel.t_end_time.Value) >= timeCounts)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region 会员卡可付金额 memberCheckoutUsable
        /// <summary>
        /// 当前会员（MemberData）用会员卡付 surplusConsumeMoney 是否可行。
        /// NotsupportMemPayMoney 是可用会员卡付的部分；payMoney 返回会员卡本次可付的金额
        /// （余额加可欠款额度、首次消费比例、时段限额和当天限额之内）。
        /// 余额不足时 isBalanceShort 为 true 并返回 false，由调用方提示或重读余额再试；
        /// 组合支付（isUnionPay）时余额不足只付可付的部分。
        /// </summary>
        public bool memberCheckoutUsable(mem_type lxModel, decimal surplusConsumeMoney, bool isUnionPay, decimal NotsupportMemPayMoney, ref decimal payMoney, ref bool isBalanceShort)
        {
            mem_data memberData = MemberData;
            isBalanceShort = false;
            if (memberData == null || lxModel == null)
            {
                return false;
            }
            int limitType = swipingCardLimitType(lxModel);
            if (limitType == 4)
            {
                ZenrarenMessageBox.ShowWarning("当前时段该会员不允许刷卡消费！", "温馨提示");
                return false;
            }
            decimal usableMoney = memberData.f_total_money ?? 0m;
            if (memberData.i_qiankuan == 1)
            {
                // 可欠款会员再加上未用完的欠款额度
                usableMoney += (memberData.f_max_qk_money ?? 0m) - (memberData.f_current_qk_money ?? 0m);
            }
            if (lxModel.i_first_cons_limit == 1 && (lxModel.f_first_cons_limit_value ?? 0m) != 0m
                && MemberProfileManager.Instance.getLastHyxfModelForMember(memberData.v_no) == null)
            {
                // 首次消费只能用余额的一定比例
                usableMoney = (memberData.f_total_money ?? 0m) * (lxModel.f_first_cons_limit_value.Value / 100m);
            }
            if (usableMoney < 0m)
            {
                usableMoney = 0m;
            }
            // 会员卡只付可用会员卡支付的部分
            decimal needPay = NotsupportMemPayMoney < surplusConsumeMoney ? NotsupportMemPayMoney : surplusConsumeMoney;
            decimal limitMoney = -1m;
            if (limitType >= 1 && limitType <= 3)
            {
                decimal slotLimit = limitType == 1 ? (lxModel.f_time1_value ?? 0m) : (limitType == 2 ? (lxModel.f_time2_value ?? 0m) : (lxModel.f_time3_value ?? 0m));
                if (slotLimit > 0m)
                {
                    limitMoney = slotLimit;
                }
            }
            if ((lxModel.f_day_money ?? 0m) > 0m)
            {
                decimal dayRemain = lxModel.f_day_money.Value - MemberProfileManager.Instance.getSlotCardMoneyOfCurrentDay(memberData.v_card_no, DateTime.Now);
                if (dayRemain < 0m)
                {
                    dayRemain = 0m;
                }
                if (limitMoney < 0m || dayRemain < limitMoney)
                {
                    limitMoney = dayRemain;
                }
            }
            if (limitMoney >= 0m && limitMoney < needPay)
            {
                if (!isUnionPay)
                {
                    ZenrarenMessageBox.ShowWarning(string.Format("会员卡本次限额：{0}，需付金额：{1}", limitMoney.ToString("0.00"), needPay.ToString("0.00")), "温馨提示");
                    payMoney = limitMoney;
                    return false;
                }
                needPay = limitMoney;
            }
            if (usableMoney < needPay)
            {
                isBalanceShort = true;
                payMoney = usableMoney;
                if (!isUnionPay || usableMoney <= 0m)
                {
                    return false;
                }
                needPay = usableMoney;
            }
            payMoney = needPay;
            return true;
        }
        #endregion

        #region 计次账户 GetItemsTimeData
        /// <summary>
        /// 取会员该项目的计次账户并加上本次充的次数；没有则新建一条。
        /// isExist 返回 true 表示账户已存在（调用方按修改附加），false 表示新建（调用方新增）。
        /// </summary>
        public mem_items_time_data GetItemsTimeData(mem_recharge_time_detail_record detailModel, mem_data memberModel, decimal price, ref bool isExist)
        {
            isExist = false;
            if (detailModel == null || memberModel == null || !detailModel.i_good_pk.HasValue)
            {
                return null;
            }
            int addTime = detailModel.i_good_time ?? 0;
            mem_items_time_data model = MemberProfileManager.Instance.GetModelItemsTimeData(detailModel.i_good_pk.Value, memberModel.v_no, detailModel.i_type ?? 0);
            if (model != null)
            {
                isExist = true;
                model.i_total_time = (model.i_total_time ?? 0) + addTime;
                model.f_price = price;
                model.v_card_no = memberModel.v_card_no;
                model.v_hy_name = memberModel.v_name;
                model.v_hy_lx_no = memberModel.v_hy_lx_no;
                model.v_hy_lx_name = memberModel.v_hy_lx_name;
                return model;
            }
            model = new mem_items_time_data();
            model.v_hy_no = memberModel.v_no;
            model.v_hy_name = memberModel.v_name;
            model.v_hy_lx_no = memberModel.v_hy_lx_no;
            model.v_hy_lx_name = memberModel.v_hy_lx_name;
            model.v_card_no = memberModel.v_card_no;
            model.i_good_pk = detailModel.i_good_pk;
            model.v_good_no = detailModel.v_good_no;
            model.v_good_name = detailModel.v_good_name;
            model.i_type = detailModel.i_type ?? 0;
            model.i_total_time = addTime;
            model.f_price = price;
            model.i_delete = 0;
            model.t_create_time = DateTime.Now;
            if (PublicVariables.CurrentUser != null)
            {
                model.i_operator_pk = PublicVariables.CurrentUser.pk;
                model.v_operator_name = PublicVariables.CurrentUser.v_name;
            }
            return model;
        }
        #endregion

        #region 会员操作记录 addMemberOperatorRecord
        /// <summary>
        /// 在 doDB 中加一条会员操作记录（不保存，调用方 SaveChanges）。
        /// 记下本次金额、充值/赠送/合计变动和次数，以及操作后会员的余额和剩余次数。
        /// </summary>
        public void addMemberOperatorRecord(mem_data hyModel, MemberProfileManager.MemberOperationType memberOperationType, zenraren_vip_proEntitiesConn doDB, decimal f_money = 0m, string v_mark = "", decimal czScMoney = 0m, decimal czZcMoney = 0m, decimal czTotalZcMoney = 0m, decimal czTime = 0m)
        {
            if (hyModel == null || doDB == null)
            {
                return;
            }
            // v_mark holds at most 250 characters.
            if (v_mark != null && v_mark.Length > 250)
            {
                v_mark = v_mark.Substring(0, 250);
            }
            mem_manage_operation bean = new mem_manage_operation();
            bean.v_hy_no = hyModel.v_no;
            bean.v_source_card = hyModel.v_card_no;
            bean.i_operation_type = (int)memberOperationType;
            bean.f_money = f_money;
            bean.v_mark = v_mark;
            bean.f_cz_sc_money = czScMoney;
            bean.f_cz_zc_money = czZcMoney;
            bean.f_cz_total_money = czTotalZcMoney;
            bean.f_cz_time = czTime;
            bean.f_sy_total_money = hyModel.f_total_money;
            bean.f_sy_sc_money = hyModel.f_sc_money;
            bean.f_sy_zc_money = hyModel.f_zs_money;
            bean.f_sy_time = hyModel.i_total_time ?? 0;
            bean.i_delete = 0;
            bean.t_create_time = DateTime.Now;
            if (PublicVariables.CurrentUser != null)
            {
                bean.i_operator_pk = PublicVariables.CurrentUser.pk;
                bean.v_operator_name = PublicVariables.CurrentUser.v_name;
            }
            doDB.mem_manage_operation.Add(bean);
        }
        #endregion
    }
}
