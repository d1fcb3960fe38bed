/*
 * Takes one upload-record entity, finds the member type that its v_info points to, and posts that
 * type's full settings to the web API as one nested JSON body. The body carries the type's own
 * fields and several rule lists (points, recharge bonus, gift and coupon), built by the helper
 * methods from MemberProfileManager, MarketingProgramManager and CashierWayManager lookups.
 * CreateJson must run before HttpPostRequest, because the JSON it stores on the shared
 * HttpRequestParam decides what happens next. If it returns null, the record is deleted and
 * nothing is sent. On a success code, the version returned by the server is written back to the
 * local member type, which is marked uploaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.MemberManager.MemberType
{
    /// <summary>
    /// Holds no fields and every member is static, so each call works only through the
    /// HttpRequestParam it creates and the manager singletons.
    /// </summary>
    public class APIUpdateMemberType
    {
        #region 修改会员车型

        /// <summary>
        /// 修改会员车型
        /// </summary>
        /// <param name="jlModel">业务记录表实体</param>
        public static void UpdateMemberType(web_sjscjl jlModel)
        {
            // A null record returns at once, so no upload record is deleted and no request is
            // made.
            if (jlModel == null) return;

            //创建RESTFUL调用参数实体
            var requestParam = new HttpRequestParam() { jlModel = jlModel };

            //请求验证
            requestParam.jsonParam = CreateJson(requestParam);

            //数据为空则删除记录，否则执行上传
            if (requestParam.jsonParam == null)
            {
                // CreateJson returns null when the record or its member type cannot be found. The
                // record is then removed by its pk instead of being posted.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            // The request is made by a direct call, and the response returns a string. Sending,
            // parsing and the local write-back therefore all finish before UpdateMemberType
            // returns.
            HttpPostRequest(requestParam);
        }

        #endregion

        #region 自定义方法

        #region 接口请求

        /// <summary>
        /// 发起请求并处理结果
        /// </summary>
        /// <param name="asyncResult"></param>
        private static void HttpPostRequest(object asyncResult)
        {
            //获取发起请求时传入的参数
            var result = asyncResult as HttpRequestParam;

            // Holds the JSON string that CreateJson stored on the same parameter object. It is
            // used here only for logging; the whole parameter object is passed on to the HTTP
            // call.
            var jsonParam = result.jsonParam;

            // The URL is the configured protocol, then the address, then the MEM_REGISTERED action
            // name, joined with no separator added, so the address must carry any needed slash.
            var url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + Common.Cons_HttpActionName.MEM_REGISTERED;

            // Logs the full request body at debug level, including the scode, ccode and operator
            // fields.
            LogHelper.WriteDebugLog(typeof(APIUpdateMemberType), "【HTTP请求】" + url + " JSON：" + jsonParam);

            // Receives the whole HttpRequestParam, not just the JSON string.
            var responseContent = HttpRequestManager.HttpPostRequest(result, url);

            LogHelper.WriteDebugLog(typeof(APIUpdateMemberType), "【HTTP请求】" + url + " 响应数据：" + responseContent);

            // Parses the raw response as a flat key/value map so that the Code, Data and Desc
            // entries can be read.
            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(responseContent);

            // An empty or unparseable response ends handling here. In that case parseResponseData
            // is not called, the local member type is not updated, and no error line is written.
            if (dic == null || dic.Count <= 0) return;

            // Runs on every non-empty response, before the code is checked, so it sees failures as
            // well as successes.
            WebSystemManager.Instance.parseResponseData(responseContent, result);

            string code = WebSystemManager.getDicValue(dic, "Code");

            // Only an exact match with RESULT_SUCCESS leads to the write-back. Every other code,
            // including a missing one, goes to the error log branch.
            if (Cons_HttpResultCode.RESULT_SUCCESS == code)
            {
                string params_json = WebSystemManager.getDicValue(dic, "Data");

                // Data is itself JSON text, deserialized into VersionParam. For example, a Data
                // value of {"no":"A01","version":"7"} gives vp.no "A01" and vp.version "7".
                VersionParam vp = JsonHelper.FromJson<VersionParam>(params_json);

                if (vp != null)
                {
                    // The member type is looked up again by the no value returned by the server,
                    // not by the record's v_info, so the server's answer decides which local row
                    // is updated.
                    mem_type mem = (mem_type)MemberProfileManager.Instance.getLxModel(vp.no);
                    if (mem != null)
                    {
                        // In the example above, "7" becomes i_version 7 through
                        // ConvertStringToInt. Setting i_web_upload to 1 marks the row as uploaded
                        // before lxUpdate saves it.
                        mem.i_version = (vp.version).ConvertStringToInt();
                        mem.i_web_upload = 1;
                        MemberProfileManager.Instance.lxUpdate(mem);
                    }
                }
            }
            else
            {
                // Failure codes are only logged, with the server's Desc text. The upload record is
                // left as it is and the member type is not changed.
                LogHelper.WriteDebugLog(typeof(APIUpdateMemberType), "【HTTP请求】型号数据更新 错误编码：" + code + " 描述:" + WebSystemManager.getDicValue(dic, "Desc"));
            }
        }

        #endregion

        #region 请求数据封装

        /// <summary>
        /// 创建Json字段
        /// </summary>
        private static string CreateJson(object param)
        {
            // null is the agreed signal for "nothing to send", and UpdateMemberType deletes the
            // record when it gets it.
            string jsonParam = null;

            // The parameter arrives as object, so each later use casts it back to
            // HttpRequestParam.
            if (param == null || ((HttpRequestParam)param).jlModel == null) return jsonParam;

            // The member type key is read from the record's v_info field. A lookup that finds
            // nothing returns null on the next line.
            mem_type memModel = (mem_type)(MemberProfileManager.Instance.getLxModel(((HttpRequestParam)param).jlModel.v_info));

            // Returning before the dictionary is built means none of the rule lookups below run
            // for an unknown type.
            if (memModel == null) return jsonParam;

            //请求参数
            var strParam = new Dictionary<string, object>()
            {
                //电子会员编号
                {Cons_HttpActionInput.MEM_NO, ((HttpRequestParam)param).jlModel.i_operator_pk},

                //操作名称
                {Cons_HttpActionInput.MEMTYPE, ((HttpRequestParam)param).jlModel.v_operator_name},

                //商户编码
                {Cons_HttpActionInput.SCODE, WebSystemManager.Instance.getScode()},

                //门店编码
                {Cons_HttpActionInput.CCODE, WebSystemManager.Instance.getCcode()},

                //会员卡类型
                {"memtype_zs_te_from_list", getMemTypeSaleDiscontModelList(memModel)},

                //积分规则
                {"mem_type_integration_rule", getIntegrationLezeModel(memModel)},

                //充值赠送规则
                {"mem_type_charge_rule", getChargeGiveRuleModel(memModel)},

                //赠送礼品规则
                {"mem_type_gift_rule", getMemTypeGiveRuleModel(memModel)},

                //优惠券
                {"mem_type_discount_coupon", getMemTypeDiscountCouponModel(memModel)}
            };

            // The nested dictionaries and lists become nested JSON objects and arrays. Rule
            // helpers that found nothing add an empty object or an empty array, not null.
            jsonParam = JsonHelper.ToJson(strParam);
            return jsonParam;
        }

        /**
     * 车型方案中的信息
     */
        private static Dictionary<string, object> getMemTypeSaleDiscontModelList(mem_type mt)
        {
            // Finds the discount package by the type's i_zkfa_pk. If none exists, DISCOUNT_NO is
            // sent as an empty string instead of failing.
            sale_discount_package sale = MarketingProgramManager.Instance.getFaLBModel((int)mt.i_zkfa_pk);
            // Every nullable field read with .Value must hold a value, or
            // InvalidOperationException is thrown and the whole upload stops. Money and rate
            // values use "F3" formatting, so 12.5 is sent as "12.500". Dates go through
            // DateTimeToLongTimeStamp. Because a collection initializer calls Add, any two equal
            // key constants would throw ArgumentException.
            Dictionary<string, object> dr = new Dictionary<string, object>()
            {
                /* 类型编号 */
                { Cons_HttpActionInput.NO, mt.v_no },
                  /* 类型名称 */
                { Cons_HttpActionInput.NAME, mt.v_name },
                 /* 会员卡类型  */
                { Cons_HttpActionInput.CARD_TYPE, mt.i_card_type },
                /* 会员卡种类 */
                { Cons_HttpActionInput.KIND, mt.i_kind },
                /* 售卡金额 */
                { Cons_HttpActionInput.CARD_MONEY, mt.f_card_money.Value.ToString("F3") },
                /* 折扣类型: 0 按折扣率优惠 , 1 按折扣优惠 */
                { Cons_HttpActionInput.ZS_TYPE, mt.i_zs_type },
                /* 折扣率 */
                { Cons_HttpActionInput.ZS_RATE, mt.f_zs_rate.Value.ToString("F3") },
                /* 折扣金额 */
                { Cons_HttpActionInput.ZS_MONEY, mt.f_zs_money.Value.ToString("F3") },

                /* 上可以折扣的商品类型1 服装类型,2汽配类型,3服务类型,4其他 */
                { Cons_HttpActionInput.SK_RATE, mt.f_sk_rate.Value.ToString("F3") },
                /*优惠类型  0无优惠, 1时间段制，2消费金额制,3方案制   */
                { Cons_HttpActionInput.YH_TYPE, mt.i_youhui_type },

                //价格类型
                { Cons_HttpActionInput.PRICE_TYPE, mt.i_hy_price_type},
                //折扣类型
                { Cons_HttpActionInput.ZKTYPE, mt.i_guding_zhekou},
                //* 推荐方案
                { Cons_HttpActionInput.DISCOUNT_NO, sale == null ? "" : sale.v_no},
                /* 按次数优惠 */
                { Cons_HttpActionInput.TIMESCOUNTS, mt.i_time_counts },
                /* 有效期开始日期 */
                { Cons_HttpActionInput.START_TIME, HttpRequestManager.DateTimeToLongTimeStamp(mt.t_start_time.Value) },
                /* 有效期结束日期 */
                { Cons_HttpActionInput.END_TIME, HttpRequestManager.DateTimeToLongTimeStamp(mt.t_end_time.Value) },

                /* 日期*/
                { Cons_HttpActionInput.DAY_COUNTS, mt.i_day_counts },

                /* 次卡金额 */
                { Cons_HttpActionInput.MONEY, mt.f_money.Value.ToString("F3") },
                /* 首消限制: 0 不限制, 1 车型限制 , 2 金额限制   */
                { Cons_HttpActionInput.FIRST_CONS_LIMIT, mt.i_first_cons_limit },

                /* 首次消费金额 */
                { Cons_HttpActionInput.FIRST_CONS_LIMIT_VALUE, mt.f_first_cons_limit_value.Value.ToString("F3") },

                /* 疏忽账户提示信息 */
                { Cons_HttpActionInput.BALANCE_DEFICIENCY_HINT, mt.i_balance_deficiency_hint },

                /* 无卡槽提示信息 */
                { Cons_HttpActionInput.BALANCE_NO_SLOT_CARD, mt.i_balance_no_slot_card },

                /* 禁用 */
                { Cons_HttpActionInput.QK_FLAG, mt.i_qk_flag },


                /*  继续消费使用折扣 */
                { Cons_HttpActionInput.BALANCE_NO_DISCOUNT, mt.i_balance_no_discount },

                /* 结账方式 主方式 */
                { Cons_HttpActionInput.XZFS, mt.i_xzfs },

                /* 结账方式允许类型： 0 所有允许，1 只允许主方式，2 主方式+会员卡明细*/
                { Cons_HttpActionInput.XZLX, mt.i_xzlx },

                /* 时间段1 */
                { Cons_HttpActionInput.TIME1, mt.i_time1 },
                /* 时间段2 */
                { Cons_HttpActionInput.TIME2, mt.i_time2 },
                /* 时间段3 */
                { Cons_HttpActionInput.TIME3, mt.i_time3 },


                { Cons_HttpActionInput.TIME1_VALUE, mt.f_time1_value.Value.ToString("F3") },
                { Cons_HttpActionInput.TIME2_VALUE, mt.f_time2_value.Value.ToString("F3") },
                { Cons_HttpActionInput.TIME3_VALUE, mt.f_time3_value.Value.ToString("F3") },


                /* 时段1开始日期 */
                { Cons_HttpActionInput.TIME1_START, HttpRequestManager.DateTimeToLongTimeStamp(mt.t_time1_start.Value) },
                /* 时段2开始日期 */
                { Cons_HttpActionInput.TIME2_START, HttpRequestManager.DateTimeToLongTimeStamp(mt.t_time2_start.Value) },
                /* 时段3开始日期 */
                { Cons_HttpActionInput.TIME3_START, HttpRequestManager.DateTimeToLongTimeStamp(mt.t_time3_start.Value) },

                /* 时段1结束日期 */
                { Cons_HttpActionInput.TIME1_END, HttpRequestManager.DateTimeToLongTimeStamp(mt.t_time1_end.Value) },
                /* 时段2结束日期 */
                { Cons_HttpActionInput.TIME2_END, HttpRequestManager.DateTimeToLongTimeStamp(mt.t_time2_end.Value) },
                /* 时段3结束日期 */
                { Cons_HttpActionInput.TIME3_END, HttpRequestManager.DateTimeToLongTimeStamp(mt.t_time3_end.Value) },


                /* 折扣适用条件Type  0 无，1 兑换方式，2 消费金额 */
                { Cons_HttpActionInput.SK_TYPE, mt.i_sk_type },

                /* 消费金额类型（折扣条件） */
                { Cons_HttpActionInput.MB_TYPE, 0 },

                /* 满足消费金额（折扣条件） */
                { Cons_HttpActionInput.DAY_MONEY, mt.f_day_money.Value.ToString("F3") }
            };


            /*租户编码*/
            List<string> _terminalNoList = new List<string>();
            // The terminal list always contains exactly one entry, the current scode, so it is
            // sent as a one-element JSON array.
            _terminalNoList.Add(WebSystemManager.Instance.getScode());
            // The terminal list is added after the initializer, with the same distinct-key rule.
            dr.Add(Cons_HttpActionInput.APP_TERMINALNOS, _terminalNoList);


            return dr;
        }

        /**
       * 积分规则中的内容
       */
        private static Dictionary<string, object> getIntegrationLezeModel(mem_type mt)
        {
            //判断车型积分规则是否存在
            mem_integration_rule mir = MemberProfileManager.Instance.getLxJfgzModel(mt.v_no);

            // Starts empty so that a type with no points rule still sends an empty object instead
            // of null.
            Dictionary<string, object> dr = new Dictionary<string, object>();

            // Without a points rule nothing else is added. Note that KIND, JF_ZCZ, JFQZ and ZDZYE
            // come from the member type itself, not from the rule, but they are skipped along with
            // it.
            if (mir == null) return dr;

            /*卡种*/
            dr.Add(Cons_HttpActionInput.KIND, mt.i_integral_kind);

            /*消费金额*/
            dr.Add(Cons_HttpActionInput.XF_MONEY, mir.f_xiaofei_money.Value.ToString("F3"));

            /* 积分*/
            dr.Add(Cons_HttpActionInput.JF, mir.f_jifei_value.Value.ToString("F3"));

            /*  积分抵现百分比、 累计积分=积分抵现百分比/100* 消费金额/积分->+积分抵现百分比/100* 消费金额/积分*/
            dr.Add(Cons_HttpActionInput.JF_ZCZ, mt.f_jf_zcz.Value.ToString("F3"));


            /* 推荐成功奖励类型：0 不奖励，1 按次数奖励，2 按金额百协议*/
            dr.Add(Cons_HttpActionInput.TJCP, mir.i_tjcp_flag);

            /* 积分货币价  积分抵现时乘该系数*/
            dr.Add(Cons_HttpActionInput.HYXF_BJF, mir.i_hyxf_bjf);

            /*  积分清0的月份 0 不清0*/
            dr.Add(Cons_HttpActionInput.JFQZ, mt.i_jfqz);

            /* 账单金额在该金额以上时系统自动ISN会员充值 */
            dr.Add(Cons_HttpActionInput.ZDZYE, mt.i_zdzye);

            /* 生日赠送类型  0 不赠送，1 按每次生日赠送，2 按每年生日赠送*/
            dr.Add(Cons_HttpActionInput.BIRTHDAY_DAY, mir.i_birthday_day);

            /* 生日赠送时获得的积分     生日积分-> 生日积分*/
            dr.Add(Cons_HttpActionInput.BIRTHDAY_DAY_JF, mir.i_birthday_day_jf);

            /* 赠送类型  0 不赠送，1 按每次结算赠送，2 按指定月份赠送*/
            dr.Add(Cons_HttpActionInput.BIRTHDAY_MONTH, mir.i_birthday_month);

            /* 月积分->获赠月积分天数 */
            dr.Add(Cons_HttpActionInput.BIRTHDAY_MONTH_JF, mir.i_birthday_month_jf);

            /* 大于等于该金额时才赠送2016/6/30新增字段 */
            dr.Add(Cons_HttpActionInput.MONTH, mir.i_month);

            /* 指定月份以什么方式赠送 大于等于该金额时才赠送  0 按金额赠送 1 按天数赠送*/
            dr.Add(Cons_HttpActionInput.MONTH_DAY, mir.i_month_day);

            /* 获赠月积分天数月积分->获赠月积分天数*/
            dr.Add(Cons_HttpActionInput.MONTH_DAY_JF, mir.i_month_day_jf);

            /* 周 1-7分别对应周一到周日,0不赠送2016/6/30*/
            dr.Add(Cons_HttpActionInput.WEEK, mir.i_week);

            /* 星期几以什么方式赠送 0 按金额赠送 1 按天数赠送2016/6/30新增*/
            dr.Add(Cons_HttpActionInput.WEEK_DAY, mir.i_week_day);

            /*获赠周积分天数周积分->获赠周积分天数20160630新增*/
            dr.Add(Cons_HttpActionInput.WEEK_DAY_JF, mir.i_week_day_jf);

            /*  赠送类型 0 不赠送 1按时间段赠送*/
            dr.Add(Cons_HttpActionInput.TIME, mir.i_time);

            /* 指定开始时间*/
            dr.Add(Cons_HttpActionInput.START_TIME, HttpRequestManager.DateTimeToLongTimeStamp(mir.t_start_time.Value));

            /*指定结束*/
            dr.Add(Cons_HttpActionInput.END_TIME, HttpRequestManager.DateTimeToLongTimeStamp(mir.t_end_time.Value));

            /* 	获赠时段积分天数时段积分->获赠时段积分天数*/
            dr.Add(Cons_HttpActionInput.TIME_JF, mir.i_time_jf);

            /* 赠送类型 0 不赠送 1按时间段赠送2016/6/30新增*/
            dr.Add(Cons_HttpActionInput.DATE, mir.i_date);

            /* 指定开始时间2016/6/30新增*/
            dr.Add(Cons_HttpActionInput.START_DATE, HttpRequestManager.DateTimeToLongTimeStamp(mir.t_start_date.Value));

            /* 指定结束时间*/
            dr.Add(Cons_HttpActionInput.END_DATE, HttpRequestManager.DateTimeToLongTimeStamp(mir.t_end_date.Value));

            /* 获赠时段积分天数时段积分->获赠时段积分天数*/
            dr.Add(Cons_HttpActionInput.DATE_JF, mir.i_date_jf);

            /* 商品消费积分方法 */
            dr.Add(Cons_HttpActionInput.LIST_TYPE, getZhouCycle(mt));

            // The dictionary mixes fields from mt and mir. START_TIME and END_TIME here are the
            // rule's dates, not the type's validity dates used in getMemTypeSaleDiscontModelList.
            return dr;
        }

        /**
         * 按商品消费积分规则信息
         * 
         * @param mt
         */
        private static List<Dictionary<string, object>> getZhouCycle(mem_type mt)
        {
            //创建返回值结果
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            // Declared once outside the loop, but each pass assigns a new dictionary, so the rows
            // added to the list are separate objects.
            Dictionary<string, object> dataRow;

            //获取商品类型规则
            List<mem_goodtype_integration_rule> mir = MemberProfileManager.Instance.getAllLxCplbgzModelList(mt.v_no);

            // A null or empty rule list gives an empty list, which is sent as an empty JSON array.
            if (mir != null && mir.Count > 0)
            {                //循环解析结果
                // Builds one row per goods-type points rule, in the order the manager returns
                // them, with amounts formatted as "F3".
                foreach (mem_goodtype_integration_rule tmp in mir)
                {
                    //创建临时对象
                    dataRow = new Dictionary<string, object>
                    {
                        //类型
                        {Cons_HttpActionInput.TYPE, tmp.i_type},

                        //商品类型编码
                        {Cons_HttpActionInput.GOODS_CLASS_NO, tmp.v_cpdl_no},

                        //消费金额
                        {Cons_HttpActionInput.XF_MONEY, tmp.f_xiaofei_money.Value.ToString("F3")},

                        //积分
                        {Cons_HttpActionInput.JF, tmp.f_jifei_value.Value.ToString("F3")}
                    };

                    //放入数组
                    result.Add(dataRow);
                }
            }

            // Becomes the LIST_TYPE entry of the points-rule object.
            return result;
        }

        /**
                * 充值赠送规则
                 * @param m
                 */
        static List<Dictionary<string, object>> getChargeGiveRuleModel(mem_type m)
        {

            //创建返回值结果
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            // Reused across passes, as in getZhouCycle. A fresh dictionary is assigned each time.
            Dictionary<string, object> dataRow;

            //获取充值赠送规则
            List<mem_given_rules> mir = MemberProfileManager.Instance.getLxCzzsgzModelList(m.v_no);

            // With no recharge bonus rules, an empty list is returned and sent as an empty array.
            if (mir != null && mir.Count > 0)
            {//循环解析结果
                // One row per rule. All four nullable money and rate fields must hold values, or
                // .Value throws.
                foreach (mem_given_rules tmp in mir)
                {
                    //创建临时对象
                    dataRow = new Dictionary<string, object>
                    {
                        //充值金额开始
                        {Cons_HttpActionInput.START_MONEY, tmp.f_start_money.Value.ToString("F3")},

                        //充值赠送
                        {Cons_HttpActionInput.SEND_MONEY, tmp.f_send_money.Value.ToString("F3")},

                        //充值金额结束
                        {Cons_HttpActionInput.END_MONEY, tmp.f_end_money.Value.ToString("F3")},

                        //赠送比率
                        {Cons_HttpActionInput.SEND_RATE, tmp.f_send_rate.Value.ToString("F3")}
                    };

                    //添加进数组容器中
                    result.Add(dataRow);

                }
            }

            //返回结果
            return result;

        }


        /**
         * 优惠券规则设置
         * @param m
         */
        static List<Dictionary<string, object>> getMemTypeDiscountCouponModel(mem_type m)
        {
            //创建结果集
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();

            //会员优惠券规则
            List<mem_type_discount_coupon> mtdc = MemberProfileManager.Instance.GetMemTypeDiscountCouponList(m.pk);
            //优惠券明细
            List<mem_type_discount_coupon_detail> list = MemberProfileManager.Instance.GetMemDiscountCouponDetailList();

            // Both lists are fetched before this check. Coupon rules are looked up by the type's
            // pk, while the details are fetched for all rules. If there are no details at all, the
            // result is empty even when rules exist.
            if (list == null || list.Count == 0)
            {
                return result;
            }

            //收银中目前的优惠券类型
            List<base_cashier_way> cashierWayList = CashierWayManager.Instance.GetAllCouponsModelList();
            // With no coupon-type cashier ways, no detail could get a TYPE_NO, so an empty result
            // is returned at once.
            if (cashierWayList == null || cashierWayList.Count == 0)
            {
                return result;
            }

            // Rules are looked up by m.pk, unlike the other helpers, which look up by v_no.
            if (mtdc != null && mtdc.Count > 0) {
                Dictionary<string, object> dataRow;
                //循环优惠券规则表
                foreach (mem_type_discount_coupon tmp in mtdc)
                {
                     // A fresh row for each coupon rule. It holds scode, the amount range and the
                     // ITEM list.
                     dataRow = new Dictionary<string, object>();
       
                    // scode is repeated in every coupon row, as well as at the top level of the
                    // request.
                    dataRow.Add(Cons_HttpActionInput.SCODE, WebSystemManager.Instance.getScode());

                    //发放范围 起始金额
                    dataRow.Add(Cons_HttpActionInput.START_MONEY, tmp.f_start_money.Value.ToString("F3"));

                    //发放范围 截止金额
                    dataRow.Add(Cons_HttpActionInput.END_MONEY, tmp.f_end_money.Value.ToString("F3"));


                    //优惠券具体
                    List<mem_type_discount_coupon_detail> mtdcd = list.Where(o => o.i_discount_coupon_rule_pk== tmp.pk).ToList();

                    // A rule with no matching details is left out entirely, not sent with an empty
                    // ITEM list.
                    if (mtdcd == null || mtdcd.Count == 0)
                    {
                        continue;
                    }

                    //临时存放
                    List<Dictionary<string, object>> arr1 = new List<Dictionary<string, object>>();

                    //循环优惠券规则明细
                    foreach (mem_type_discount_coupon_detail tmp1 in mtdcd)
                    {
                        //创建临时对象
                        var dataRow1 = new Dictionary<string, object>
                        {
                            {Cons_HttpActionInput.VALUE, tmp1.f_amount.Value.ToString("F3")},
                        };

                        //循环优优惠券类型
                        base_cashier_way cashierWay = cashierWayList.FirstOrDefault(o => o.pk == tmp1.i_discount_coupon_pk);
                        // Details whose coupon pk has no matching cashier way are dropped. For
                        // example, if rule 5 has details pointing at ways 2 and 9 and only way 2
                        // exists, ITEM holds one entry with way 2's v_no. If every detail is
                        // dropped, the rule is still sent with an empty ITEM.
                        if (cashierWay == null)
                        {
                            continue;
                        }

                        // TYPE_NO sends the cashier way's v_no, not its pk, so the server sees the
                        // coupon type code.
                        dataRow1.Add(Cons_HttpActionInput.TYPE_NO, cashierWay.v_no);

                        //放入数组
                        arr1.Add(dataRow1);
                    }

                    //组装最后的数据规则
                    dataRow.Add(Cons_HttpActionInput.ITEM, arr1);

                    //集合结果集
                    result.Add(dataRow);

                }
            }



            //返回结果集
            return result;

        }

        /**
         * 赠送礼品规则
         * @param mt
         */
        static List<Dictionary<string, object>> getMemTypeGiveRuleModel(mem_type mt)
        {

            //创建结果集
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();

            //获取赠送礼品规则
            List<mem_gift_item_rule> mgir = MemberProfileManager.Instance.giveRuleGetModelListbyMemNo(mt.v_no);



            // With no gift rules, an empty list is returned and chuzengguize is never called.
            if (mgir == null || mgir.Count == 0)
            {
                return result;
            }

            //循环解析
            foreach (mem_gift_item_rule tmp in mgir)
            {
                //组装赠送规则
                var dataRow = new Dictionary<string, object>();
                // As with coupons, each gift rule row repeats the scode.
                dataRow.Add(Cons_HttpActionInput.SCODE, WebSystemManager.Instance.getScode());
                dataRow.Add(Cons_HttpActionInput.KS_MONEY, tmp.f_ks_money.Value.ToString("F3"));
                dataRow.Add(Cons_HttpActionInput.JS_MONEY, tmp.f_js_money.Value.ToString("F3"));
                // Runs one detail lookup per rule, keyed by the rule's pk. A rule with no items is
                // still sent, with an empty ITEMS array.
                dataRow.Add(Cons_HttpActionInput.ITEMS, chuzengguize(tmp.pk));

                //组包规则结果集
                result.Add(dataRow);
            }
            // Becomes the mem_type_gift_rule entry of the request.
            return result;

        }

        /**
         * 赠送礼品明细
         * @param pk
         */
        static List<Dictionary<string, object>> chuzengguize(int pk)
        {
            //创建结果集
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();

            //获取赠送礼品明细
            List<mem_gift_item> mgir = MemberProfileManager.Instance.getzspxModelListByRulePK(pk);

            // No gift items for this rule gives an empty list, which the caller still attaches
            // under ITEMS.
            if (mgir == null || mgir.Count == 0)
            {
                return result;
            }

            Dictionary<string, object> dataRow;
            //循环解析
            foreach (mem_gift_item tmp in mgir)
            {
                // Each item row reuses the LIST_TYPE key for the goods type. This is the same key
                // that the points rule uses for its goods-type rule list, but in a different
                // object.
                dataRow = new Dictionary<string, object>
                {
                    //组装礼品明细
                    {Cons_HttpActionInput.LIST_TYPE, tmp.i_good_type},
                    {Cons_HttpActionInput.GOODS_NO, tmp.v_goods_no},
                    {Cons_HttpActionInput.TOTAL_MONEY, tmp.f_total_money.Value.ToString("F3")},
                    {Cons_HttpActionInput.VALUE, tmp.f_amount.Value.ToString("F3")}
                };

                //添加入规则数组
                result.Add(dataRow);
            }

            // Rows keep the manager's order. Total money and amount are sent as "F3" strings.
            return result;
        }

        #endregion

        #endregion
        /// <summary>
        /// An empty public constructor. All work goes through the static UpdateMemberType, so an
        /// instance holds nothing.
        /// </summary>
        public APIUpdateMemberType()
    {}
    }
}
