namespace ElmeVia.Modules.CheckoutManager
{
    /// <summary>
    /// One member top-up record for the checkout web service. Every field, amounts and times
    /// included, is carried as text, so callers must format numbers and dates before assigning and
    /// parse them back on receipt.
    /// </summary>
    public class WebChectoutInfoParamMemRechargeDetail
    {
        /// <summary>
        /// 商户号
        /// </summary>
        public string scode;
        /// <summary>
        /// 系统号
        /// </summary>
        public string ccode;
        /// <summary>
        /// 会员号
        /// </summary>
        public string hyNo;
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string hyName;
        /// <summary>
        /// 卡号
        /// </summary>
        public string cardNo;
        /// <summary>
        /// 付款方式标识  现金/刷卡/微信/支付宝
        /// </summary>
        public string payKind;
        /// <summary>
        /// 赠送金额（因为第三方支付时第三方不会赠送所以充值时收款金额还是充值金额，赠送金额才是实际赠送金额；在刷卡时是充值金额+赠送金额而不用第三方支付刷卡时不是充值金额+赠送金额而且充值金额本身）
        /// </summary>
        public string donateMoney;
        /// <summary>
        /// 票据备注
        /// </summary>
        public string mark;
        /// <summary>
        /// 单据号
        /// </summary>
        public string ddNo;
        /// <summary>
        /// 付款金额
        /// </summary>
        public string payMoney;
        /// <summary>
        /// 会员类型编号
        /// </summary>
        public string hyLxNo;
        /// <summary>
        /// 会员类型名称
        /// </summary>
        public string hyLxName;
        /// <summary>
        /// 本次充值金额
        /// </summary>
        public string benciMoney;
        /// <summary>
        /// 付款时间
        /// </summary>
        public string payTime;
        /// <summary>
        /// 本次充值后金额
        /// </summary>
        public string totalMoney;
        /// <summary>
        /// 本次充值后赠送金额（赠送金额指在充值时包含充值金额的赠送金额（第三方支付时是没有赠送金额的））
        /// </summary>
        public string zsTotalMoney;
        /// <summary>
        /// 本次充值后实存金额（实存金额指在充值时充值金额的赠送金额（第三方支付时刷卡充值赠送金额不为0））
        /// </summary>
        public string scTotalMoney;
        /// <summary>
        /// 付款方式名称
        /// </summary>
        public string payKindName;
        /// <summary>
        /// 储值/钱包
        /// </summary>
        public string type;
        /// <summary>
        /// 充值批次
        /// </summary>
        public string hyCpPc;
        /// <summary>
        /// 操作类型标识
        /// </summary>
        public string operationType;
        /// <summary>
        /// 撤销类型
        /// </summary>
        public string revocationType;
        /// <summary>
        /// 连锁总部推送状态标识
        /// </summary>
        public string zenrarenStatus;

        /// <summary>
        /// Every field starts as an empty string rather than null, so a record sent with only some
        /// fields set still carries a value for each one.
        /// </summary>
        public WebChectoutInfoParamMemRechargeDetail()
        {
            scode = "";
            ccode = "";
            hyNo = "";
            hyName = "";
            cardNo = "";
            payKind = "";
            // Set before the bonus amount is given a value, so an unset bonus goes out as an empty
            // string, never as zero; readers must treat empty as "no value" rather than parse it.
            donateMoney = "";
            mark = "";
            ddNo = "";
            payMoney = "";
            hyLxNo = "";
            hyLxName = "";
            benciMoney = "";
            payTime = "";
            totalMoney = "";
            zsTotalMoney = "";
            scTotalMoney = "";
            payKindName = "";
            type = "";
            hyCpPc = "";
            operationType = "";
            revocationType = "";
            zenrarenStatus = "";
        }
    }
}
