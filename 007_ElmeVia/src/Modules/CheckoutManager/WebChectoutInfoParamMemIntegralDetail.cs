namespace ElmeVia.Modules.CheckoutManager
{
    /// <summary>
    /// One point-change or gift-redemption record for the checkout web service. All fields are
    /// text, including the point value and the money amounts.
    /// </summary>
    public class WebChectoutInfoParamMemIntegralDetail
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
        /// 类别 消费积分/储值积分/钱包积分/另外设备调整过来的积分/赠送积分
        /// </summary>
        public string kind;
        /// <summary>
        /// 数值
        /// </summary>
        public string value;
        /// <summary>
        /// 票据备注
        /// </summary>
        public string mark;
        /// <summary>
        /// 单据号
        /// </summary>
        public string ddNo;
        /// <summary>
        /// 消费金额
        /// </summary>
        public string xfMoney;
        /// <summary>
        /// 会员类型编号
        /// </summary>
        public string hyLxNo;
        /// <summary>
        /// 会员类型名称
        /// </summary>
        public string hyLxName;
        /// <summary>
        /// 礼品名称
        /// </summary>
        public string lpName;
        /// <summary>
        /// 礼品编号
        /// </summary>
        public string lpNo;
        /// <summary>
        /// 兑换金额
        /// </summary>
        public string exchangeMoney;
        /// <summary>
        /// 登记簿编号
        /// </summary>
        public string djjNo;
        /// <summary>
        /// 登记簿名称
        /// </summary>
        public string djjName;

        /// <summary>
        /// Fields start empty instead of null so a partly filled record still has a value for every
        /// field; a plain point change can leave the gift and register fields empty.
        /// </summary>
        public WebChectoutInfoParamMemIntegralDetail()
        {
            scode = "";
            ccode = "";
            hyNo = "";
            hyName = "";
            cardNo = "";
            kind = "";
            // The point value starts empty, not zero, so code that sums point changes must skip or
            // default empty strings before parsing.
            value = "";
            mark = "";
            ddNo = "";
            xfMoney = "";
            hyLxNo = "";
            hyLxName = "";
            lpName = "";
            lpNo = "";
            exchangeMoney = "";
            djjNo = "";
            djjName = "";
        }
    }
}
