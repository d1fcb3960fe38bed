using System.Collections.Generic;

namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// Billing rule for a room, carried between stores and the central service as text. Numeric,
    /// time and flag values are all strings, so callers parse them and must handle the empty
    /// default.
    /// </summary>
    public class TimeRulesParam
    {
        /// <summary>
        /// id
        /// </summary>
        public string id;
        /// <summary>
        /// 名称
        /// </summary>
        public string name;
        /// <summary>
        /// 开台方式
        /// </summary>
        public string ktfz;
        /// <summary>
        /// 开台费
        /// </summary>
        public string ktfzMoney;
        /// <summary>
        /// 房费方式
        /// </summary>
        public string fyfd;
        /// <summary>
        /// 计费规则,1 标准计费，2 灵活计费
        /// </summary>
        public string jfgzType;
        /// <summary>
        /// 续时赠单项费
        /// </summary>
        public string xsZdxf;
        /// <summary>
        /// 包厢续时，只有在房费方式为"单客"模式下才有
        /// </summary>
        public string bdXs;
        /// <summary>
        /// 包厢续时费用
        /// </summary>
        public string bdXsMoney;
        /// <summary>
        /// 续时服务费
        /// </summary>
        public string xsFwf;
        /// <summary>
        /// 首段计费类型，如果是flexibleRule时，必传，1首段价格提高，2首段价格固定
        /// </summary>
        public string fsdjfType;
        /// <summary>
        /// 每小时费用，都为必传
        /// </summary>
        public string mxsMoney;
        /// <summary>
        /// 每房费用
        /// </summary>
        public string fyfdMoney;
        /// <summary>
        /// 封段分钟
        /// </summary>
        public string fzMfz;
        /// <summary>
        /// 封段金额
        /// </summary>
        public string fzMfzMoney;
        /// <summary>
        /// 标准计费规则打折
        /// </summary>
        public string jfgzDiscount;
        /// <summary>
        /// 会员计费
        /// </summary>
        public string hyJf;
        /// <summary>
        /// 低消价
        /// </summary>
        public string djj;
        /// <summary>
        /// 会员不计费
        /// </summary>
        public string hyBjf;
        /// <summary>
        /// 会员服务费
        /// </summary>
        public string hyFwf;
        /// <summary>
        /// 开启低消提醒
        /// </summary>
        public string kqDstx;
        /// <summary>
        /// 低消提醒时间
        /// </summary>
        public string dstxTime;
        /// <summary>
        /// 开启预约包厢
        /// </summary>
        public string kqYybb;
        /// <summary>
        /// 包厢不收费服务费
        /// </summary>
        public string bdnBsfwf;
        /// <summary>
        /// 补差计费
        /// </summary>
        public string tqsqBjf;
        /// <summary>
        /// 包厢低消，只有在房费方式为"单客"模式下才有
        /// </summary>
        public string bdDjjf;
        /// <summary>
        /// 包厢低消续时，只有在房费方式为"单客"模式下才有
        /// </summary>
        public string bdDjxs;
        /// <summary>
        /// 版本号
        /// </summary>
        public string version;
        /// <summary>
        /// 计时赠单项费
        /// </summary>
        public string fwfZdxf;
        /// <summary>
        /// 赠套送部件费
        /// </summary>
        public string fwfZtsbjf;
        /// <summary>
        /// 赠套/预约占包厢，附属子
        /// </summary>
        public string ztjfOrGbdkFzs;
        /// <summary>
        /// 会员服务费开业子
        /// </summary>
        public string hyFwfKyzs;
        /// <summary>
        /// 会员计时费开业子
        /// </summary>
        public string hyJsfKyzs;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime;
        /// <summary>
        /// 时间段规则设定list
        /// </summary>
        public List<timeRulesSessionParam> timeRulesSession;
        /// <summary>
        /// 计时超出主条规则分钟数，灵活计费规则是必传
        /// </summary>
        public List<timeRulesExceedBillingParam> timeRulesExceedBilling;
        /// <summary>
        /// 服务费计费规则，当计时规则为标准计费规则时，必传
        /// </summary>
        public timeRulesFeeParam timeRulesFee;

        /// <summary>
        /// Every text field starts as an empty string, so a field that is never filled reads as ""
        /// rather than null. The three nested members are not set here and stay null:
        /// timeRulesSession, timeRulesExceedBilling and timeRulesFee.
        /// </summary>
        public TimeRulesParam()
        {
            id = "";
            name = "";
            ktfz = "";
            ktfzMoney = "";
            fyfd = "";
            // Holds the billing mode as text ("1" standard, "2" flexible, per its own comment). It
            // decides which nested members are expected: timeRulesFee for standard,
            // timeRulesExceedBilling and fsdjfType for flexible.
            jfgzType = "";
            xsZdxf = "";
            bdXs = "";
            bdXsMoney = "";
            xsFwf = "";
            // Left empty by default even though flexible rules require it, so senders of flexible
            // rules must set it explicitly.
            fsdjfType = "";
            mxsMoney = "";
            fyfdMoney = "";
            fzMfz = "";
            fzMfzMoney = "";
            jfgzDiscount = "";
            hyJf = "";
            djj = "";
            hyBjf = "";
            hyFwf = "";
            kqDstx = "";
            dstxTime = "";
            kqYybb = "";
            bdnBsfwf = "";
            tqsqBjf = "";
            bdDjjf = "";
            bdDjxs = "";
            version = "";
            fwfZdxf = "";
            fwfZtsbjf = "";
            ztjfOrGbdkFzs = "";
            hyFwfKyzs = "";
            hyJsfKyzs = "";
            // The lists and timeRulesFee are left null on purpose in the sense that nothing here
            // allocates them. Code that iterates timeRulesSession or timeRulesExceedBilling, or
            // reads timeRulesFee, must check for null first.
            createTime = "";
        }
    }

    /// <summary>
    /// One time segment of a billing rule. All values are text, and start and end carry no format
    /// check here.
    /// </summary>
    public class timeRulesSessionParam
    {
        /// <summary>
        /// 起时间
        /// </summary>
        public string start;
        /// <summary>
        /// 止时间
        /// </summary>
        public string end;
        /// <summary>
        /// 餐厅类型
        /// </summary>
        public string cclx;
        /// <summary>
        /// 每小时金额
        /// </summary>
        public string mxsMoney;
        /// <summary>
        /// 封段分钟数
        /// </summary>
        public string fzdMoney;
        /// <summary>
        /// 封段法值
        /// </summary>
        public string fzd;
        /// <summary>
        /// 续时段
        /// </summary>
        public string xsd;
        /// <summary>
        /// 续时段费用
        /// </summary>
        public string xsdMoney;
        /// <summary>
        /// 会员计费
        /// </summary>
        public string hyjf;
        /// <summary>
        /// 赠单项费，当计费模式是灵活包钟是为必传
        /// </summary>
        public string zdxf;

        /// <summary>
        /// All fields start empty. zdxf is described as required for flexible billing but still
        /// defaults to "", so an unset value cannot be told apart from one sent empty.
        /// </summary>
        public timeRulesSessionParam()
        {
            start = "";
            end = "";
            cclx = "";
            mxsMoney = "";
            fzdMoney = "";
            fzd = "";
            xsd = "";
            xsdMoney = "";
            hyjf = "";
            zdxf = "";
        }
    }

    /// <summary>
    /// Rule applied once billing time runs past the main rule. Its own comment marks it as required
    /// for flexible billing.
    /// </summary>
    public class timeRulesExceedBillingParam
    {
        /// <summary>
        /// 计费规则
        /// </summary>
        public string jfgzType;
        /// <summary>
        /// 餐厅类型
        /// </summary>
        public string cclx;
        /// <summary>
        /// 主条规则封段分钟数
        /// </summary>
        public string ccFznMfzMoney;
        /// <summary>
        /// 餐厅是否免费，1为创建，2不创，为创建时，为免费
        /// </summary>
        public string ccfzn;
        /// <summary>
        /// 主条规则每小时费用
        /// </summary>
        public string ccMxsMoney;
        /// <summary>
        /// 补时次数规则每小时费用
        /// </summary>
        public string bcMxsFzdMoney;
        /// <summary>
        /// 补时次数规则封段分钟数
        /// </summary>
        public string bcFznFree;
        /// <summary>
        /// 补时次数规则餐厅类型
        /// </summary>
        public string bcCcLx;
        /// <summary>
        /// 封顶时间段开始
        /// </summary>
        public string ccfzStart;
        /// <summary>
        /// 封顶时间段结束
        /// </summary>
        public string ccfzEnd;
        /// <summary>
        /// 是否封顶，0不封顶，1封顶
        /// </summary>
        public string fzjf;
        /// <summary>
        /// 主条规则封段分钟数
        /// </summary>
        public string ccMfz;
        /// <summary>
        /// 封段时长金额规则
        /// </summary>
        public string ccMfzMoney;

        /// <summary>
        /// All fields start empty. Flags such as fzjf ("0"/"1") and ccfzn ("1"/"2") therefore
        /// default to neither documented value, and readers must decide how to treat "".
        /// </summary>
        public timeRulesExceedBillingParam()
        {
            jfgzType = "";
            cclx = "";
            ccFznMfzMoney = "";
            ccfzn = "";
            ccMxsMoney = "";
            bcMxsFzdMoney = "";
            bcFznFree = "";
            bcCcLx = "";
            ccfzStart = "";
            ccfzEnd = "";
            fzjf = "";
            ccMfz = "";
            ccMfzMoney = "";
        }
    }

    /// <summary>
    /// Service fee billing rule that pairs with a standard time rule. It is not created by
    /// TimeRulesParam, so it exists only when a sender supplies it.
    /// </summary>
    public class timeRulesFeeParam
    {
        /// <summary>
        /// 计费类型
        /// </summary>
        public string jfgzType;
        /// <summary>
        /// 服务费起时间
        /// </summary>
        public string fwfStart;
        /// <summary>
        /// 服务费止时间
        /// </summary>
        public string fwfEnd;
        /// <summary>
        /// 服务费类型
        /// </summary>
        public string fwfLx;
        /// <summary>
        /// 每满份钟数
        /// </summary>
        public string fwfMmfz;
        /// <summary>
        /// 每满份费用
        /// </summary>
        public string fwfMmfzMoney;
        /// <summary>
        /// 每小时费用
        /// </summary>
        public string fwfMxsMoney;
        /// <summary>
        /// 服务费封顶起时间
        /// </summary>
        public string fwfFzStart;
        /// <summary>
        /// 服务费封顶止时间
        /// </summary>
        public string fwfFzEnd;
        /// <summary>
        /// 服务费首段价格，当计时规则为灵活包钟时必传
        /// </summary>
        public string fsdjfType;
        /// <summary>
        /// 是否封顶，0不封顶，1封顶
        /// </summary>
        public string fzjf;
        /// <summary>
        /// All fields start empty, including the fzjf cap flag. An empty flag matches neither "0"
        /// nor "1".
        /// </summary>
        public timeRulesFeeParam()
        {
            jfgzType = "";
            fwfStart = "";
            fwfEnd = "";
            fwfLx = "";
            fwfMmfz = "";
            fwfMmfzMoney = "";
            fwfMxsMoney = "";
            fwfFzStart = "";
            fwfFzEnd = "";
            fsdjfType = "";
            fzjf = "";
        }
    }
}
