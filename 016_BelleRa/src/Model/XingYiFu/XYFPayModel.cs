namespace BelleRa.Model.XingYiFu {


    /// <summary>
    /// Unlike the other provider's models, the payload sits under a nested data object, which stays
    /// null if the reply carries none.
    /// </summary>
    internal class XYFBarCodePayReturnInfo {
        public string code = "";

        public string msg = "";

        public XYFBarCodePayReturnInfoData data;

    }


    /// <summary>
    /// Amounts are in yuan and kept as strings, so they must be parsed before any arithmetic.
    /// </summary>
    internal class XYFBarCodePayReturnInfoData {
        /// <summary>
        /// 商户代码
        /// </summary>		
        public string agetId = "";

        /// <summary>
        /// 银行订单号
        /// </summary>		
        public string threeOrderNo = "";

        /// <summary>
        /// 实收手续费(元)
        /// </summary>		
        public string netrAmt = "";

        /// <summary>
        /// 支付金额(元)
        /// </summary>		
        public string txamt = "";

        /// <summary>
        /// 手续费(元) =   优惠前手续费 - 优惠后手续费
        /// </summary>		
        public string custFee = "";

        /// <summary>
        /// 优惠前手续费（元）
        /// </summary>		
        public string oldFee = "";

        /// <summary>
        /// 优惠后手续费（元）
        /// </summary>		
        public string discountFee = "";

        /// <summary>
        /// 商户订单号
        /// </summary>		
        public string orderNo = "";

        /// <summary>
        /// 内部订单号
        /// </summary>		
        public string torderNo = "";

        /// <summary>
        /// 用户ID（微信）
        /// </summary>		
        public string subOpenId = "";

        /// <summary>
        /// 交易发起时的IP
        /// </summary>		
        public string tradingIp = "";

        /// <summary>
        /// 下单时间（格式：yyyyMMddHHmmss）
        /// </summary>		
        public string orderTime = "";

    }

    internal class XYFPayRefundReturnInfo {
        public string code = "";

        public string msg = "";


        /// <summary>
        /// Set to null on purpose; check for null before reading refund details.
        /// </summary>
        public XYFPayRefundReturnInfoData data = null;

    }

    /// <summary>
    /// Refund payload; orderStatus values are 1 to 4, as described on the field.
    /// </summary>
    internal class XYFPayRefundReturnInfoData {



        /// <summary>
        /// 商户代码
        /// </summary>		
        public string agetId = "";
                /// <summary>
        /// 商户号
        /// </summary>		
        public string custId = "";
        
        /// <summary>
        /// 内部订单号
        /// </summary>		
        public string orderFlowNo = "";

        /// <summary>
        /// 银行订单号
        /// </summary>		
        public string threeOrderNo = "";

        /// <summary>
        /// 退款金额(元)
        /// </summary>		
        public string refundAmt = "";

        /// <summary>
        /// 订单状态：1-待退款，2-退款成功，3-退款失败，4-退款处理中
        /// </summary>		
        public string orderStatus = "";

        /// <summary>
        /// 下单时间（格式：yyyyMMddHHmmss）
        /// </summary>		
        public string orderTime = "";

        /// <summary>
        /// 退款前手续费（元）
        /// </summary>		
        public string oldFee = "";

        /// <summary>
        /// 退款后手续费（元）
        /// </summary>		
        public string discountFee = "";

    }
    internal class XYFPayRefundQueryInfo {
        public string code = "";

        public string msg = "";


        /// <summary>
        /// The refund query payload is nested under data, the same as for refunds.
        /// </summary>
        public XYFPayRefundQueryInfoData data;

    }



    
    
    /// <summary>
    /// agetId is the merchant code, as in the other data classes of this provider.
    /// </summary>
    internal class XYFPayRefundQueryInfoData {
        public string agetId = "";

        /// <summary>
        /// 交易商户号
        /// </summary>		
        public string custId = "";

        /// <summary>
        /// 交易的原订单号
        /// </summary>		
        public string orderFlowNo = "";

        /// <summary>
        /// 平台方单号
        /// </summary>		
        public string orderNo = "";

        /// <summary>
        /// 退款金额
        /// </summary>		
        public string refundAmt = "";

        /// <summary>
        /// 退款状态：1-待退款，2-退款成功，3-退款失败，4-退款处理中
        /// </summary>		
        public string orderStatus = "";

        /// <summary>
        /// 交易时间
        /// </summary>		
        public string orderTime = "";
    }


    internal class XYFQueryPaymentResult {
        public string code = "";

        public string msg = "";


        /// <summary>
        /// Stays null when the reply carries no data object.
        /// </summary>
        public XYFQueryPaymentResultData data = null;

    }


    /// <summary>
    /// Unlike the other data classes, these fields have no "" default and stay null when a key is
    /// missing from the reply.
    /// </summary>
    internal class XYFQueryPaymentResultData {
        /// <summary>
        /// 实收手续费(元)
        /// </summary>		
        public string netrAmt;

        /// <summary>
        /// 支付金额(元)
        /// </summary>		
        public string txamt;

        /// <summary>
        /// 手续费(元) =   优惠前手续费 - 优惠后手续费
        /// </summary>		
        public string custFee;

        /// <summary>
        /// 优惠标志 0:没有优惠 1：优惠到商户 2：优惠给平台
        /// </summary>		
        public string discountFlag;

        /// <summary>
        /// 优惠手续费(元) = （优惠标志为0时, 优惠手续费为0 ; 优惠标志为1,优惠手续费为客户手续费 - 平台手续费; 优惠标志为2,优惠手续费为优惠后平台手续费 - 优惠后客户手续费）
        /// </summary>		
        public string discountFee;

        /// <summary>
        /// 实收金额(元)
        /// </summary>		
        public string custAmt;

        /// <summary>
        /// 商户订单号
        /// </summary>		
        public string orderNo;

        /// <summary>
        /// 银行订单号
        /// </summary>		
        public string threeOrderNo;

        /// <summary>
        /// 内部订单号
        /// </summary>		
        public string torderNo;

        /// <summary>
        /// 第三方支付单号
        /// </summary>		
        public string payNo;

        /// <summary>
        /// 交易时间
        /// </summary>		
        public string orderTime;

        /// <summary>
        /// 支付方式	1-支付宝 3-微信 5-银联手机支付 8-银联在线支付
        /// </summary>		
        public string payWay;

        /// <summary>
        /// 商户代码
        /// </summary>		
        public string agetId;

        /// <summary>
        /// 用户ID（微信）
        /// </summary>		
        public string openId;

        /// <summary>
        /// 交易发起时IP
        /// </summary>		
        public string tradingIp;

        /// <summary>
        /// 会员名称
        /// </summary>		
        public string limitFee;

        /// <summary>
        /// 花呗分期数（americaFQNum）
        /// </summary>		
        public string hbFqNum;

        /// <summary>
        /// 信用卡分期数（creditFqNum）
        /// </summary>		
        public string crFqNum;

    }



    /// <summary>
    /// Here data is a plain string, not an object, unlike the other replies of this provider.
    /// </summary>
    internal class XYFUserScanQRCodeReturnInfo {
        public string code = "";

        public string msg = "";

        public string data;

    }
}
