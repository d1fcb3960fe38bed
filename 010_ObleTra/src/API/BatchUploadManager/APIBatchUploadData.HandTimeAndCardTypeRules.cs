/*
 * Turns locally stored rule records into lists of key/value dictionaries for the batch upload,
 * returned as arrays. The staff and time-rule builders each walk their input list, gather related
 * rows (item codes, or child rows that share the rule's pk), and pass them to an outside helper
 * that builds one dictionary per rule. When a record can't be resolved it is logged through
 * SystemLogger and skipped, so the other records still go through. The member card builder makes
 * one dictionary per card type from five helper sections; the base-info and prolong/integral
 * sections are built here. Every builder casts entity to web_sjscjl where it uses it, so callers
 * must pass that type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObleTra.API.BatchUploadManager
{
    public partial class APIBatchUploadData
    {
        #region 员工输入输出Func
        /// <summary>
        /// Builds one parameter dictionary per staff hand rule. Each rule's overtime and
        /// consumption item pks are matched to item codes (v_no) in _LstItem before the dictionary
        /// is made.
        /// </summary>
        private static Array _InputStaffHandInfo(object entity, List<GarviTro.base_hand_role> _LstHandRule, List<GarviTro.base_server_item_info> _LstItem)
        {
            // Starts empty, so a null or empty rule list returns an empty array rather than null.
            List<Dictionary<string, object>> _LstParam = new List<Dictionary<string, object>>();

            if (_LstHandRule != null && _LstHandRule.Count > 0)
            {
                // One variable is reused for both lookups on every rule, so its value is only read
                // right after each FirstOrDefault.
                GarviTro.base_server_item_info _ItemModel = null;

                foreach (GarviTro.base_hand_role _Model in _LstHandRule)
                {
                    // Empty strings stand for "no code found". They are passed on unchanged when
                    // the matching role is switched off.
                    string _OtaV_No = "";
                    string _ConV_No = "";

                    // Takes the first item whose pk equals the overtime item pk. If nothing
                    // matches, _OtaV_No stays empty.
                    _ItemModel = _LstItem.FirstOrDefault(item => item.pk == _Model.i_server_pk);
                    if (_ItemModel != null)
                    {
                        _OtaV_No = _ItemModel.v_no;
                    }

                    _ItemModel = _LstItem.FirstOrDefault(item => item.pk == _Model.i_consumption_server_pk);
                    if (_ItemModel != null)
                    {
                        _ConV_No = _ItemModel.v_no;
                    }

                    // A missing code only drops the rule when its overtime role is enabled (flag
                    // == 1). For example, flag 0 with no matching item still builds a dictionary,
                    // with an empty overtime code.
                    if (string.IsNullOrEmpty(_OtaV_No) && _Model.i_enable_overtime_roles == 1)
                    {
                        string _ErrorMessage = string.Format("加班项目[{0}]不存在,员工工价编码[{1}],Pk为[{2}].", _Model.v_name, _Model.v_no, _Model.i_server_pk.Value);
                        ObleTra.Common.SystemLogger.InsertLoggerToSystem("请手动更正远端数据", _ErrorMessage, 0);
                        continue;
                    }

                    // Same check for the consumption role. Either failed check logs the rule and
                    // moves on with continue, so one bad rule does not stop the batch.
                    if (string.IsNullOrEmpty(_ConV_No) && _Model.i_enable_consumption_roles == 1)
                    {
                        string _ErrorMessage = string.Format("加班项目[{0}]不存在,员工工价编码[{1}],Pk为[{2}].", _Model.v_name, _Model.v_no, _Model.i_server_pk.Value);
                        ObleTra.Common.SystemLogger.InsertLoggerToSystem("请手动更正远端数据", _ErrorMessage, 0);
                        continue;
                    }

                    // Hands the resolved codes to HandDataManager, which builds the dictionary for
                    // this rule and the current record.
                    Dictionary<string, object> _DicParam = Modules.HandDataManager.getHandRuleDictionary(_Model, (GarviTro.web_sjscjl)entity, _OtaV_No, _ConV_No);
                    _LstParam.Add(_DicParam);
                }
            }

            return _LstParam.ToArray();
        }
        #endregion

        #region 计时规则输入输出Func
        /// <summary>
        /// Builds one dictionary per time billing rule from the rule and its three child tables.
        /// The child rows are picked by matching i_jfgz_pk to the rule's pk.
        /// </summary>
        private static Array _InputTimeBillingInfo(object entity,
            List<GarviTro.base_time_rules> _LstTimeRule,
            List<GarviTro.base_time_rules_session> _LstTimeRuleSeg,
            List<GarviTro.base_time_rules_fee> _LstTimeRuleFee,
            List<GarviTro.base_time_rules_exceed_billing> _LstTimeRuleCharging)
        {
            List<Dictionary<string, object>> _LstParam = new List<Dictionary<string, object>>();

            // These lists are declared outside the loop and replaced on each pass. They only hold
            // the children of the rule currently being processed.
            List<GarviTro.base_time_rules_session> _LstSegment = null;
            List<GarviTro.base_time_rules_exceed_billing> _LstCharging = null;
            List<GarviTro.base_time_rules_fee> _LstFee = null;

            if (_LstTimeRule != null && _LstTimeRule.Count > 0)
            {
                foreach (GarviTro.base_time_rules _Model in _LstTimeRule)
                {
                    // Any exception while filtering or building a rule's dictionary is caught, and
                    // the rule's name is logged. That rule adds nothing to the result, and the
                    // loop goes on with the next rule.
                    try
                    {
                        // Where yields an empty list, not null, when a rule has no child rows, so
                        // getDateInfo always gets lists.
                        _LstSegment = _LstTimeRuleSeg.Where(q => q.i_jfgz_pk == _Model.pk).ToList();
                        _LstCharging = _LstTimeRuleCharging.Where(q => q.i_jfgz_pk == _Model.pk).ToList();
                        _LstFee = _LstTimeRuleFee.Where(q => q.i_jfgz_pk == _Model.pk).ToList();

                        // The fee list is passed before the charging list, which is not the order
                        // this method takes them in.
                        _LstParam.Add(API.BaseDataRule.APIRuleAdd.getDateInfo(_Model, (GarviTro.web_sjscjl)entity, _LstSegment, _LstFee, _LstCharging));
                    }
                    catch (Exception)
                    {
                        string _ErrorMessage = string.Format("计时规则[{0}]获取信息失败.", _Model.v_name);
                        ObleTra.Common.SystemLogger.InsertLoggerToSystem("本地系统错误", _ErrorMessage, 0);
                    }
                }
            }

            return _LstParam.ToArray();
        }
        #endregion

        #region 类型信息输入输出Func
        /// <summary>
        /// Builds one dictionary per member card type. Each holds five sections built by helper
        /// methods, under fixed keys.
        /// </summary>
        private static Array _InputMemberCardTypeInfo(object entity, List<GarviTro.mem_type> _LstMemberCardType)
        {
            List<Dictionary<string, object>> _LstParam = new List<Dictionary<string, object>>();

            // Returns early with an empty array when there are no card types.
            if (_LstMemberCardType == null || _LstMemberCardType.Count == 0)
            {
                return _LstParam.ToArray();
            }

            Dictionary<string, object> _DicParam = null;
            foreach (GarviTro.mem_type _Model in _LstMemberCardType)
            {
                // A fresh dictionary for each card type, so sections never carry over from one
                // type to the next.
                _DicParam = new Dictionary<string, object>();

                // getMemberCardBaseInfo and getMemberCardIntegralInfo are below. The other three
                // section builders take the same mem_type record.
                _DicParam.Add("v_considerations_parameter", getMemberCardBaseInfo(_Model));
                _DicParam.Add("v_prolong_parameter", getMemberCardIntegralInfo(_Model));
                _DicParam.Add("v_recharge_gift", getLxCzzsgz(_Model));
                _DicParam.Add("v_qk_parameter", getGiveRule(_Model));
                _DicParam.Add("v_xf_parameter", getCardSetCoupons(_Model));

                _LstParam.Add(_DicParam);
            }

            return _LstParam.ToArray();
        }

        /// <summary>
        /// 获取基础信息节点
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static Dictionary<string, object> getMemberCardBaseInfo(object o)
        {
            #region 过滤暂无折扣包信息
            // The discount package is looked up only when the card type points to one. Otherwise
            // zkfaModel stays null, which leads to an empty package code further down.
            GarviTro.sale_discount_package zkfaModel = null;
            if (((GarviTro.mem_type)o).i_zkfa_pk.HasValue)
            {
                zkfaModel = GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.getFaLBModel(((GarviTro.mem_type)o).i_zkfa_pk.Value);
            }
            #endregion

            Dictionary<string, object> _DicBase = new Dictionary<string, object>();
            _DicBase.Add("v_no", ((GarviTro.mem_type)o).v_no);
            _DicBase.Add("v_name", ((GarviTro.mem_type)o).v_name);
            _DicBase.Add("i_card_type", ((GarviTro.mem_type)o).i_card_type);
            _DicBase.Add("i_kind", ((GarviTro.mem_type)o).i_kind);
            // ConvertObjectToDecimal followed by "#0.00" always gives at least one whole digit and
            // two decimals. For example, 12.3 becomes "12.30" and 0.5 becomes "0.50".
            _DicBase.Add("v_starting_money", GarviTro.Common.DataExtensions.ConvertObjectToDecimal(((GarviTro.mem_type)o).f_card_money).ToString("#0.00"));
            _DicBase.Add("i_charging_type", ((GarviTro.mem_type)o).i_zs_type);
            if (!((GarviTro.mem_type)o).f_zs_rate.HasValue)
            {
                // A null rate or amount sends a formatted zero, "0.00".
                _DicBase.Add("v_charging_rate", 0m.ToString("#0.00"));
            }
            else
            {
                _DicBase.Add("v_charging_rate", ((GarviTro.mem_type)o).f_zs_rate.Value.ToString("#0.00"));
            }
            if (!((GarviTro.mem_type)o).f_zs_money.HasValue)
            {
                _DicBase.Add("v_charging_money", 0m.ToString("#0.00"));
            }
            else
            {
                _DicBase.Add("v_charging_money", ((GarviTro.mem_type)o).f_zs_money.Value.ToString("#0.00"));
            }
            _DicBase.Add("v_multiple_consumption_discounts", GarviTro.Common.DataExtensions.ConvertObjectToDecimal(((GarviTro.mem_type)o).f_sk_rate).ToString("#0.00"));
            _DicBase.Add("i_sales_type", ((GarviTro.mem_type)o).i_youhui_type);
            _DicBase.Add("i_price_type", ((GarviTro.mem_type)o).i_hy_price_type);
            _DicBase.Add("i_fixed_discount", ((GarviTro.mem_type)o).i_guding_zhekou);
            // An empty string is sent both when no package pk is set and when the lookup returns
            // null.
            if (zkfaModel == null)
            {
                _DicBase.Add("v_discount_package_no", "");
            }
            else
            {
                _DicBase.Add("v_discount_package_no", zkfaModel.v_no);
            }
            _DicBase.Add("i_days_of_validity", ((GarviTro.mem_type)o).i_time_counts);
            // The start and end times need values: calling .Value on a null nullable throws
            // InvalidOperationException, and nothing here catches it. The same holds for the three
            // time windows and f_day_money below.
            _DicBase.Add("t_time_limited_start", ObleTra.Common.HttpRequestManager.DateTimeToLongTimeStamp(((GarviTro.mem_type)o).t_start_time.Value));
            _DicBase.Add("t_time_limited", ObleTra.Common.HttpRequestManager.DateTimeToLongTimeStamp(((GarviTro.mem_type)o).t_end_time.Value));
            _DicBase.Add("i_days_of_validity_date", ((GarviTro.mem_type)o).i_day_counts);
            _DicBase.Add("v_days_of_validity_score", GarviTro.Common.DataExtensions.ConvertObjectToDecimal(((GarviTro.mem_type)o).f_money).ToString("#0.00"));
            _DicBase.Add("i_initial_consumption_switch", ((GarviTro.mem_type)o).i_first_cons_limit);
            _DicBase.Add("v_initial_consumption_limit", GarviTro.Common.DataExtensions.ConvertObjectToDecimal(((GarviTro.mem_type)o).f_first_cons_limit_value).ToString("#0.00"));
            _DicBase.Add("i_balance_warning_switch", ((GarviTro.mem_type)o).i_balance_deficiency_hint);
            _DicBase.Add("i_balance_without_mechanism_switch", ((GarviTro.mem_type)o).i_balance_no_slot_card);
            _DicBase.Add("i_overdraft_card_switch", ((GarviTro.mem_type)o).i_qk_flag);
            _DicBase.Add("i_balance_no_discount_switch", ((GarviTro.mem_type)o).i_balance_no_discount);
            _DicBase.Add("i_credit_payment_way", ((GarviTro.mem_type)o).i_xzfs);
            _DicBase.Add("i_credit_payment_type", ((GarviTro.mem_type)o).i_xzlx);
            _DicBase.Add("i_time1", ((GarviTro.mem_type)o).i_time1);
            _DicBase.Add("i_time2", ((GarviTro.mem_type)o).i_time2);
            _DicBase.Add("i_time3", ((GarviTro.mem_type)o).i_time3);
            // Unlike the charging rate and money, these window values have no null fallback to
            // "0.00".
            _DicBase.Add("v_time1_value", ((GarviTro.mem_type)o).f_time1_value.Value.ToString("#0.00"));
            _DicBase.Add("v_time2_value", ((GarviTro.mem_type)o).f_time2_value.Value.ToString("#0.00"));
            _DicBase.Add("v_time3_value", ((GarviTro.mem_type)o).f_time3_value.Value.ToString("#0.00"));
            _DicBase.Add("t_time1_start", ObleTra.Common.HttpRequestManager.DateTimeToLongTimeStamp(((GarviTro.mem_type)o).t_time1_start.Value));
            _DicBase.Add("t_time2_start", ObleTra.Common.HttpRequestManager.DateTimeToLongTimeStamp(((GarviTro.mem_type)o).t_time2_start.Value));
            _DicBase.Add("t_time3_start", ObleTra.Common.HttpRequestManager.DateTimeToLongTimeStamp(((GarviTro.mem_type)o).t_time3_start.Value));
            _DicBase.Add("t_time1_end", ObleTra.Common.HttpRequestManager.DateTimeToLongTimeStamp(((GarviTro.mem_type)o).t_time1_end.Value));
            _DicBase.Add("t_time2_end", ObleTra.Common.HttpRequestManager.DateTimeToLongTimeStamp(((GarviTro.mem_type)o).t_time2_end.Value));
            _DicBase.Add("t_time3_end", ObleTra.Common.HttpRequestManager.DateTimeToLongTimeStamp(((GarviTro.mem_type)o).t_time3_end.Value));
            _DicBase.Add("i_paid_in_type", ((GarviTro.mem_type)o).i_sk_type);
            // Always sent as 0, whatever the card type holds.
            _DicBase.Add("i_have_card_flag", 0);
            _DicBase.Add("v_day_money", ((GarviTro.mem_type)o).f_day_money.Value.ToString("#0.00"));
            _DicBase.Add("time_version", ((GarviTro.mem_type)o).i_version);

            // The scode is sent as a one-element list from WebSystemManager, not as a single
            // string.
            List<string> _Lstscode = new List<string>();
            _Lstscode.Add(ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
            _DicBase.Add("scode", _Lstscode);

            return _DicBase;
        }

        /// <summary>
        /// 获取展期顺延信息节点
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static Dictionary<string, object> getMemberCardIntegralInfo(object o)
        {
            // Builds the prolong/integral section by combining fields from the card type with its
            // integration rule record.
            Dictionary<string, object> _Dic = new Dictionary<string, object>();

            // The integration rule is looked up by the card type's v_no.
            GarviTro.mem_integration_rule _Model = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getLxJfgzModel(((GarviTro.mem_type)o).v_no);

            // With no rule found, this returns an empty dictionary, so v_prolong_parameter holds
            // an empty section instead of null.
            if (_Model == null)
            {
                return _Dic;
            }

            // i_kind and several other values come from the card type, not from the rule record.
            _Dic.Add("i_kind", ((GarviTro.mem_type)o).i_integral_kind);
            _Dic.Add("v_consumption_money", _Model.f_xiaofei_money.Value.ToString("#0.00"));//消费多少money赠送多少积分
            _Dic.Add("v_integral_money", _Model.f_jifei_value.Value.ToString("#0.00"));//积分兑换money比率
            _Dic.Add("v_integral_residual_length", ((GarviTro.mem_type)o).f_jf_zcz.Value.ToString("#0.00"));//积分使用长度
            _Dic.Add("i_terminate_member_switch", _Model.i_tjcp_flag);//跌停会员状态
            _Dic.Add("i_locked_point_switch", _Model.i_hyxf_bjf);//会员消费扣除保级分
            _Dic.Add("i_withdraw_point_switch", ((GarviTro.mem_type)o).i_jfqz);//失效积分自动删除
            _Dic.Add("i_surplus_point", ((GarviTro.mem_type)o).i_zdzye);//最大累计
            _Dic.Add("i_days_of_month_switch", _Model.i_birthday_day);//会员月生日当天自动顺延
            _Dic.Add("i_days_of_month_integral", _Model.i_birthday_day_jf);//会员月生日当天自动顺延天数
            _Dic.Add("i_months_of_year_switch", _Model.i_birthday_month);//会员年生日当月自动顺延
            _Dic.Add("i_months_of_year_integral", _Model.i_birthday_month_jf);//年生当月自动顺延月份数
            _Dic.Add("v_time_month", _Model.i_month);//连续几个月
            _Dic.Add("v_months_days", _Model.i_month_day);// 月生日几号
            _Dic.Add("i_months_value", _Model.i_month_day_jf);//月生日顺延天数
            _Dic.Add("v_months_of_year", _Model.i_week);//年生日月份
            _Dic.Add("v_c_days_of_year", _Model.i_week_day);//年生日几号
            _Dic.Add("v_c_days_of_yearvalue", _Model.i_week_day_jf);//年生日顺延天数
            _Dic.Add("i_time_switch", _Model.i_time);//是否指定时间段
            // The rule's time and date ranges need values, because .Value on a null nullable
            // throws InvalidOperationException.
            _Dic.Add("t_time_limited_start", ObleTra.Common.HttpRequestManager.DateTimeToLongTimeStamp(_Model.t_start_time.Value));//时间开始时间
            _Dic.Add("t_time_limited", ObleTra.Common.HttpRequestManager.DateTimeToLongTimeStamp(_Model.t_end_time.Value));//时间结束时间 
            _Dic.Add("i_days_of_time", _Model.i_time_jf);//指定时间段顺延天数
            _Dic.Add("i_date_switch", _Model.i_date);//是否指定日期段
            _Dic.Add("t_date_start", ObleTra.Common.HttpRequestManager.DateTimeToLongTimeStamp(_Model.t_start_date.Value));//日期段开始时间
            _Dic.Add("t_date_end", ObleTra.Common.HttpRequestManager.DateTimeToLongTimeStamp(_Model.t_end_date.Value));//日期结束时间         
            _Dic.Add("i_days_of_date", _Model.i_date_jf);//指定日期顺延天数          
            // Adds a nested section built from the same card type record by getLxCplbgz.
            _Dic.Add("v_integral_parameter", getLxCplbgz(o));

            return _Dic;
        }
        #endregion
    }
}
