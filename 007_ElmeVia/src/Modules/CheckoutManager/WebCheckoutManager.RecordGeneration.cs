/*
 * Builds the records saved with a web checkout: payment rows from the checkout's pay lines, member
 * consumption, points and recharge rows, and the order's employee time rules marked as paused. The
 * payment and member builders read the incoming WebChectoutInfoParam together with the
 * bill_order_data row, and copy the cashier's key and name from the order onto each record they
 * create. GenerateMemberInfo runs the three member builders only when a member card is present,
 * and hands their lists back through ref parameters. Every builder is static and keeps no shared
 * state. Creation and pause timestamps come from DateTime.Now at the moment each record is built.
 */
using System;
using System.Collections.Generic;
using QuaviNex.Common;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.Common;

namespace ElmeVia.Modules.CheckoutManager
{
    public partial class WebCheckoutManager
    {
        /// <summary>
        /// 付款信息
        /// </summary>
        /// <param name="p"></param>
        /// <param name="o"></param>
        /// <returns></returns>
        private static List<zenraren_pay_orders> GenerateZenrarenPayOrders(WebChectoutInfoParam p, bill_order_data o)
        {
            // The result is never null: callers get an empty list when the parameter is null or
            // its pay details are null or empty.
            List<zenraren_pay_orders> list = new List<zenraren_pay_orders>();
            if (p == null || p.orderPayDetail == null || p.orderPayDetail.Count == 0)
            {
                return list;
            }

            foreach (var opd in p.orderPayDetail)
            {

                // A pay line whose cashier name is exactly the literal 免单 produces no payment
                // record.
                if (opd.shouyinName == "免单")
                {
                    continue;
                }
                // The payment type defaults to 1, and only a pType of exactly "9" switches it to
                // 2. For example, pType "9" gives i_pay_type 2, while pType "1" gives 1.
                int payOrderType = 1; //1自动回款 2平台回款
                if (opd.pType == "9")
                {
                    payOrderType = 2;
                }
                //回款
                zenraren_pay_orders param = new zenraren_pay_orders();
                // The amount and the platform code arrive as strings and are converted here and
                // below.
                param.f_total_money = opd.payMoney.ConvertStringToDecimal();
                param.i_operator_pk = o.i_checkout_pk;
                param.v_operator_name = o.v_checkout_name;
                param.i_pay_type = payOrderType;
                param.i_status = 0;// 回款状态
                // t_create_time is the moment the record is built, while t_end_time is the payment
                // time carried by the pay line.
                param.t_create_time = DateTime.Now;
                param.t_end_time = opd.payTime.ConvertStringToDateTime();
                param.i_type = 0;
                param.v_trade_no = opd.tradeNo; //对应的交易代码
                param.v_channel_trade_no = opd.bizOrderNo; //平台订单编号
                param.v_merchant_name = "";
                param.i_platform_type = opd.platformType.ConvertStringToInt(); //支付方式编号
                // For the platform codes listed here, tradeNo becomes the out trade number and
                // platformNo the channel order number; every other code gets the two swapped. For
                // example, with tradeNo A and platformNo B, code 10 stores out A and channel B,
                // while code 1 stores out B and channel A.
                if (param.i_platform_type == 7 ||
                    param.i_platform_type == 10 ||
                    param.i_platform_type == 11 ||
                    param.i_platform_type == 9 ||
                    param.i_platform_type == 8 ||
                    param.i_platform_type == 17 ||
                    param.i_platform_type == 19 ||
                    param.i_platform_type == 21 ||
                    param.i_platform_type == 24
                    )
                {
                    param.v_out_trade_no = opd.tradeNo; //乐可 要支付记录
                    param.v_channel_order_no = opd.platformNo;
                }
                else
                {
                    param.v_out_trade_no = opd.platformNo;//平台交易代码
                    param.v_channel_order_no = opd.tradeNo;// 商户交易代码
                }
                param.v_user_id = "";
                // The order number and the return number both take the same order v_no.
                param.v_dd_no = o.v_no; //订单编号
                param.v_return_no = o.v_no;//回款编号
                param.v_merchant_no = opd.merchantNo;
                // payParams is turned into a string and parsed as a JSON object, and the switch
                // below reads keys from it.
                var payParams = Convert.ToString(opd.payParams);
                Dictionary<string, Object> dic = JsonHelper.FromJson<Dictionary<string, object>>(payParams);
                // The platform code decides which payParams keys fill the terminal id and the
                // access token. Codes with no case, such as 2, 5, 6 or 17, leave both fields
                // unassigned. Key spelling differs between cases, for example "orgId" for 8 and 9
                // but "orgid" for 11, so keys must match payParams exactly as written.
                switch (param.i_platform_type)
                {
                    case 1:
                        param.v_terminal_id = dic.getDicValue("terminalId");
                        param.v_access_token = dic.getDicValue("accessToken");
                        break;
                    case 3:
                        param.v_terminal_id = dic.getDicValue("merchantNo");
                        param.v_access_token = dic.getDicValue("merchNatKey");
                        break;
                    // Codes 8, 7 and 9 take only a terminal id and set the access token to an
                    // empty string.
                    case 8:
                        param.v_terminal_id = dic.getDicValue("orgId");
                        param.v_access_token = "";
                        break;
                    case 10:
                        param.v_terminal_id = dic.getDicValue("store_id");
                        param.v_access_token = dic.getDicValue("mch_id");
                        break;
                    case 7:
                        param.v_terminal_id = dic.getDicValue("ss_code");
                        param.v_access_token = "";
                        break;
                    case 4:
                    case 12:
                        param.v_terminal_id = dic.getDicValue("accessSecret");
                        param.v_access_token = dic.getDicValue("accessKey");
                        break;
                    case 9:
                        param.v_terminal_id = dic.getDicValue("orgId");
                        param.v_access_token = "";
                        break;
                    case 11:
                        param.v_terminal_id = dic.getDicValue("orgid");
                        param.v_access_token = dic.getDicValue("subAppId");
                        break;
                    case 14:
                        // Code 14 replaces the merchant number taken from the pay line with the
                        // payParams value and leaves the access token unassigned.
                        param.v_merchant_no = dic.getDicValue("merchantNo");
                        param.v_terminal_id = dic.getDicValue("merchNatKey");
                        break;
                    case 15:
                        param.v_terminal_id = dic.getDicValue("zft_sid");
                        break;
                    case 16:
                        param.v_terminal_id = dic.getDicValue("ss_code");
                        param.v_access_token = dic.getDicValue("mch_id");
                        break;
                    case 13:
                        param.v_terminal_id = dic.getDicValue("terminalId");
                        param.v_access_token = dic.getDicValue("accessToken");
                        break;
                    case 18://马帮
                        param.v_terminal_id = dic.getDicValue("merchno");
                        break;
                    case 19://聚合小额
                        param.v_terminal_id = dic.getDicValue("orgNo");
                        break;
                    case 20://钉钉
                        param.v_terminal_id = dic.getDicValue("corpid");
                        param.v_access_token = dic.getDicValue("authorizationCode");
                        break;
                    case 21://广州支付宝当面付
                        param.v_terminal_id = dic.getDicValue("merchno");
                        param.v_access_token = dic.getDicValue("authorizationCode");
                        break;
                    case 23://卡易信
                        param.v_terminal_id = dic.getDicValue("mercNo");
                        param.v_access_token = dic.getDicValue("merchId");
                        break;
                    case 22://湖南支付宝
                        param.v_terminal_id = dic.getDicValue("mch_id");
                        param.v_access_token = dic.getDicValue("secret_key");
                        break;
                    case 24:
                        param.v_terminal_id = dic.getDicValue("merchno");
                        param.v_access_token = dic.getDicValue("authorizationCode");
                        break;
                    case 25:
                        param.v_terminal_id = dic.getDicValue("mercNo");
                        param.v_access_token = dic.getDicValue("merchId");
                        break;
                    case 26:
                        param.v_terminal_id = dic.getDicValue("merchno");
                        break;
                }
                // Records are added one per kept pay line, in input order.
                list.Add(param);
            }
            return list;
        }

        /// <summary>
        /// mem_consumption  消费记录
        /// mem_integral 积分记录
        /// mem_recharge_record 充值
        /// </summary>
        /// <param name="p"></param>
        /// <param name="o"></param>
        /// <param name="memConsumptionList"></param>
        /// <param name="memIntegralList"></param>
        /// <param name="MemRechargeRecordList"></param>
        private static void GenerateMemberInfo(WebChectoutInfoParam p, bill_order_data o, ref List<mem_consumption> memConsumptionList, ref List<mem_integral> memIntegralList, ref List<mem_recharge_record> MemRechargeRecordList)
        {
            // With no member card, the three ref lists keep whatever the caller passed in.
            // Otherwise each list is replaced by a new one from its builder, even when that list
            // is empty.
            if(string.IsNullOrEmpty(p.memberCard))
            {
                return;
            }
            memConsumptionList = GenerateMemConsumeDetail(p, o);
            memIntegralList = GenerateMemIntegralDetail(p, o);
            MemRechargeRecordList = GenerateMemRechargeDetail(p, o);
        }
        /// <summary>
        ///消费记录
        ///vipHuiYuanKaXiaoFeiShuJuArray
        /// </summary>
        /// <param name="p"></param>
        /// <param name="o"></param>
        /// <returns></returns>
        private static List<mem_consumption> GenerateMemConsumeDetail(WebChectoutInfoParam p, bill_order_data o)
        {
            List<mem_consumption> list = new List<mem_consumption>();
            // The whole loop sits inside a try whose catch discards any exception. A null
            // memConsumeDetail, or a field that fails while a record is being filled, therefore
            // returns only the records added before that point, and no error reaches the caller.
            try
            {
                foreach(var od in p.memConsumeDetail)
                {
                    mem_consumption param = new mem_consumption();
                    // Each consumption record is tied to the order number and the cashier from the
                    // order row, and the member fields come from the detail line.
                    param.v_dd_no = o.v_no ;  //订单编 
                    param.v_hy_lx_name = od.hyLxName;//会员类型
                    param.v_hy_lx_no = od.hyLxNo;//会员类型
                    param.v_hy_name = od.hyName; //会员名称
                    param.v_hy_no= od.hyNo;  //会员编号
                    param.v_operator_name= o.v_checkout_name;//收银员名称
                    param.i_operator_pk= o.i_checkout_pk; //收银员
                    // The balance figures arrive as strings and are converted to decimals; the
                    // current and previous values are copied side by side, and nothing is computed
                    // from them here.
                    param.f_sc_money = od.scMoney.ConvertStringToDecimal(); //赠送储值
                    param.f_total_money= od.totalMoney.ConvertStringToDecimal(); //当前余额
                    param.f_xiaofei_money= od.xiaofeiMoney.ConvertStringToDecimal(); //消费储值
                    param.f_zs_money= od.zsMoney.ConvertStringToDecimal(); //消费赠送
                    param.f_bc_qk_money = od.bcQkMoney.ConvertStringToDecimal(); //本次欠款
                    // The consumption time is when the record is built, not a time sent by the
                    // client.
                    param.t_create_time = DateTime.Now;//消费时间
                    param.v_card_no= od.cardNo;  //会员卡号
                    param.v_mobile = od.mobile;//会员手机
                    param.i_hy_cp_pc= od.hyCpPc.ConvertStringToInt(); //是否盘场
                    param.f_last_zs_money = od.lastZsMoney.ConvertStringToDecimal(); //上次赠送
                    param.f_last_sc_money = od.lastScMoney.ConvertStringToDecimal(); //上次储值 
                    param.f_last_total_money = od.lastTotalMoney.ConvertStringToDecimal(); // 上次余额
                    param.i_consume_type = od.consumeType.ConvertStringToInt(); // 消费类型
                    param.f_sum_time = od.sumTime.ConvertStringToDecimal();//消费次数 
                    param.f_jifen = od.jifen.ConvertStringToDecimal(); //消费积分
                    param.f_sum_jifen = od.sumJifen.ConvertStringToDecimal();//累计积分
                    param.v_consume_content = od.consumeContent;//消费内容
                    list.Add(param);
                }
            }
            catch
            {

            }
            
            return list;
        }
        /// <summary>
        /// 充值记录
        /// vipHuiYuanChongZhiJiLuArray
        /// </summary>
        /// <param name="p"></param>
        /// <param name="o"></param>
        /// <returns></returns>
        private static List<mem_recharge_record> GenerateMemRechargeDetail(WebChectoutInfoParam p, bill_order_data o)
        {
            List<mem_recharge_record> list = new List<mem_recharge_record>();
            try
            {
                // Like the consumption builder, any exception ends the loop silently and returns
                // the records built so far. Unlike consumption and points records, recharge
                // records are not given the order number.
                foreach(var od in p.memRechargeDetail)
                {
                    mem_recharge_record param = new mem_recharge_record();
                    param.f_benci_money = od.benciMoney.ConvertStringToDecimal();//本次余额
                    param.f_donate_money = od.donateMoney.ConvertStringToDecimal();//充值赠送金额
                    param.f_pay_money = od.payMoney.ConvertStringToDecimal();//充值金额
                    param.f_sc_total_money = od.scTotalMoney.ConvertStringToDecimal();//本次赠送余额
                    param.f_zs_total_money = od.zsTotalMoney.ConvertStringToDecimal();//本次储存余额
                    param.f_total_money = od.totalMoney.ConvertStringToDecimal();//总额
                    param.v_card_no = od.cardNo;  //会员卡号
                    param.v_hy_lx_name = od.hyLxName;//会员类型
                    param.v_hy_lx_no = od.hyLxNo;//会员类型
                    param.v_hy_name = od.hyName; //会员名称
                    param.v_hy_no = od.hyNo;  //会员编号
                    param.v_mark = od.mark;//备注 
                    param.v_operator_name = o.v_checkout_name;//收银员名称
                    param.i_operator_pk = o.i_checkout_pk; //收银员
                    param.v_pay_kind_name = od.payKindName;//现金
                    // The pay kind code is converted from a string, and its display name is copied
                    // separately from the line as sent.
                    param.i_pay_kind = od.payKind.ConvertStringToInt();//收银方式
                    // The recharge time is the moment the record is built.
                    param.t_pay_time = DateTime.Now;//充值时间
                    param.i_operation_type = od.operationType.ConvertStringToInt(); //操作类型
                    list.Add(param);
                }
            }
            catch
            {

            }
            return list;
        }
        /// <summary>
        /// 积分记录
        /// vipHuiYuanJiFenJiLuArray
        /// </summary>
        /// <param name="p"></param>
        /// <param name="o"></param>
        /// <returns></returns>
        private static List<mem_integral> GenerateMemIntegralDetail(WebChectoutInfoParam p, bill_order_data o)
        {
            var list = new List<mem_integral>();
            try
            {
                // Like the other member builders, a null memIntegralDetail or a failing conversion
                // returns the records built before it, and no error reaches the caller.
                foreach (var od in p.memIntegralDetail)
                {
                    mem_integral param = new mem_integral();
                    param.i_operator_pk = o.i_checkout_pk;//操作员PK
                    param.v_operator_name = o.v_checkout_name; //收银员名称
                    param.t_create_time = DateTime.Now; //兑换时间
                    // Points records carry the order number, so they can be matched to the same
                    // order as its consumption records.
                    param.v_dd_no = o.v_no;//订单编码
                    param.v_hy_no = od.hyNo; //会员编码
                    param.i_kind = od.kind.ConvertStringToInt(); //积分操作类型
                    param.v_card_no = od.cardNo; //会员卡号
                    param.v_hy_lx_name = od.hyLxName;//会员类型
                    param.v_hy_lx_no = od.hyLxNo; //会员类型编号
                    param.f_xf_money = od.xfMoney.ConvertStringToDecimal();
                    param.v_hy_name = od.hyName; //会员名称
                    param.f_exchange_money = od.exchangeMoney.ConvertStringToDecimal(); //兑换金额
                    // The points value and the exchange and spend amounts are converted from
                    // strings, and each one is copied as given.
                    param.f_value = od.value.ConvertStringToDecimal(); //积分

                    list.Add(param);
                }
            }
            catch
            {
            }
            return list;
        }


        /// <summary>
        /// Loads the employee time rules stored for the order number and marks every one of them as
        /// paused before returning them.
        /// </summary>
        private static List<bill_order_emp_time_rules> GenerateBillOrderEmpTimeRule(string orderNo)
        {
            // Whatever the manager returns is passed back as is, including a null or empty list,
            // in which case nothing is changed.
            List<bill_order_emp_time_rules> list = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(orderNo);
            if(list != null && list.Count > 0)
            {
                foreach(var rule in list)
                {
                    // Each rule is stamped with the order number that was passed in.
                    rule.v_dd_no = orderNo;
                    // Only rules whose i_ztjf is 0 get the current time as their pause time; rules
                    // with any other value keep their earlier pause time. For example, with rules
                    // at 0 and 1, the first gets now and the second keeps its time.
                    if(rule.i_ztjf == 0)
                    {
                        rule.t_zanting_time = DateTime.Now;
                    }
                    // After this, every returned rule has i_ztjf set to 1, whatever value it had
                    // before.
                    rule.i_ztjf = 1;
                }
            }
            return list;
        }
    }
}
