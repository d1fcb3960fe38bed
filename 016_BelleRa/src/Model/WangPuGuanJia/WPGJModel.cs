namespace BelleRa.Model.WangPuGuanJia {
    /// <summary>
    /// 返回参数
    /// </summary>
    public class WPGJReturnInfo {

        ///<summary>
        ///请求唯一标识
        ///</summary>		
        public string serialNo = "";

        ///<summary>
        ///请求版本，此版本号为： 1.0
        ///</summary>		
        public string version = "";

        ///<summary>
        ///请求时间
        ///</summary>		
        public string timestamp = "";

        ///<summary>
        ///请求、返回数据对象，该键对应值的数据具体参考接口文档; 如果没有对象时，请传入：{}
        ///</summary>		
        public object data;

        ///<summary>
        ///数字签名
        ///</summary>		
        public string signature = "";

        ///<summary>
        ///扩展信息，prodt、cache 两个KEY
        ///</summary>		
        public string extras = "";

        ///<summary>
        ///该消息整体处理结果:S-成功，F-失败，P-处理中
        ///</summary>		
        public string code = "";

        ///<summary>
        ///响应描述,处理结果描述
        ///</summary>		
        public string msg = "";

    }




    /// <summary>
    /// Barcode payment reply; every field defaults to "" so that a missing key in the reply never
    /// reads as null.
    /// </summary>
    internal class WPGJBarCodePayReturnInfo {
        public string code = "";

        public string msg = "";

        /// <summary>
        /// 机具号
        /// </summary>		
        public string device_no = "";

        /// <summary>
        /// 商户编号
        /// </summary>		
        public string mer_no = "";

        /// <summary>
        /// 支付方式
        /// </summary>		
        public string payway_code = "";

        /// <summary>
        /// 钱包交易流水--原订单号
        /// </summary>		
        public string order_id = "";

        /// <summary>
        /// 商户订单号
        /// </summary>		
        public string mer_order_id = "";

        /// <summary>
        /// 平台方下单时间
        /// </summary>		
        public string order_time = "";

        /// <summary>
        /// 订单金额
        /// </summary>		
        public string order_amt = "";

        /// <summary>
        /// 交易时间
        /// </summary>		
        public string trade_time = "";

        /// <summary>
        /// 下单状态
        /// </summary>		
        public string order_status = "";

        /// <summary>
        /// 平台方订单号
        /// </summary>		
        public string trade_no = "";

        /// <summary>
        /// 微信支付宝钱包订单号
        /// </summary>		
        public string trade_top_no = "";

    }


    /// <summary>
    /// Refund reply; order_id is marked as the key of the original gateway order.
    /// </summary>
    internal class WPGJPayRefundReturnInfo {
        public string code = "";

        public string msg = "";

        /// <summary>
        /// 设备号
        /// </summary>		
        public string device_no = "";

        /// <summary>
        /// 设备名称
        /// </summary>		
        public string device_name = "";

        /// <summary>
        /// 商户编号
        /// </summary>		
        public string mer_no = "";

        /// <summary>
        /// 支付方式
        /// </summary>		
        public string payway_code = "";

        /// <summary>
        /// 网关原交易订单号(key)	
        /// </summary>		
        public string order_id = "";

        /// <summary>
        /// 退款金额
        /// </summary>		
        public string refund_amt = "";

        /// <summary>
        /// 退款状态
        /// </summary>		
        public string refund_status = "";

        /// <summary>
        /// 退款时间
        /// </summary>		
        public string refund_time = "";

        /// <summary>
        /// 退款流水号
        /// </summary>		
        public string refund_id = "";

        /// <summary>
        /// 平台方订单号
        /// </summary>		
        public string gateway_mer_order_id = "";

        /// <summary>
        /// 商户方订单号
        /// </summary>		
        public string mer_order_id = "";

        /// <summary>
        /// 订单金额
        /// </summary>		
        public string order_amt = "";

        /// <summary>
        /// 交易时间
        /// </summary>		
        public string trade_time = "";

        /// <summary>
        /// 交易状态
        /// </summary>		
        public string order_status = "";

        /// <summary>
        /// 微信或支付宝订单号
        /// </summary>		
        public string trade_no = "";
        /// <summary>
        /// These two fields have no description; they are filled by name from the reply.
        /// </summary>
        public string trm_code = "";
        public string mer_code = "";

    }

    /// <summary>
    /// Refund query reply; its fields match the refund reply, without refund_id.
    /// </summary>
    internal class WPGJPayRefundQueryInfo {
        public string code = "";

        public string msg = "";

        /// <summary>
        /// 设备号
        /// </summary>		
        public string device_no = "";

        /// <summary>
        /// 设备名称
        /// </summary>		
        public string device_name = "";

        /// <summary>
        /// 商户编号
        /// </summary>		
        public string mer_no = "";

        /// <summary>
        /// 支付方式
        /// </summary>		
        public string payway_code = "";

        /// <summary>
        /// 网关原交易订单号
        /// </summary>		
        public string order_id = "";

        /// <summary>
        /// 退款金额
        /// </summary>		
        public string refund_amt = "";

        /// <summary>
        /// 退款状态
        /// </summary>		
        public string refund_status = "";

        /// <summary>
        /// 退款时间
        /// </summary>		
        public string refund_time = "";

        /// <summary>
        /// 平台方流水号
        /// </summary>		
        public string gateway_mer_order_id = "";

        /// <summary>
        /// 商户方订单号
        /// </summary>		
        public string mer_order_id = "";

        /// <summary>
        /// 订单金额
        /// </summary>		
        public string order_amt = "";

        /// <summary>
        /// 交易时间
        /// </summary>		
        public string trade_time = "";

        /// <summary>
        /// 订单状态
        /// </summary>		
        public string order_status = "";

        /// <summary>
        /// 微信或支付宝交易流水号
        /// </summary>		
        public string trade_no = "";
        public string trm_code = "";
        public string mer_code = "";

    }

    /// <summary>
    /// Payment query reply, including risk-control freeze details.
    /// </summary>
    internal class WPGJQueryPaymentResult {
        public string code = "";

        public string msg = "";

        /// <summary>
        /// 交易对应从终端获取的	设备号	
        /// </summary>		
        public string device_no = "";

        /// <summary>
        /// 设备名称
        /// </summary>		
        public string device_name = "";

        /// <summary>
        /// 商户编号
        /// </summary>		
        public string mer_no = "";

        /// <summary>
        /// 支付方式
        /// </summary>		
        public string payway_code = "";

        /// <summary>
        /// 钱包返回的订单号
        /// </summary>		
        public string order_id = "";

        /// <summary>
        /// 网关返回交易订单号
        /// </summary>		
        public string gateway_mer_order_id = "";

        /// <summary>
        /// 商户方订单号
        /// </summary>		
        public string mer_order_id = "";

        /// <summary>
        /// 订单标题
        /// </summary>		
        public string order_title = "";

        /// <summary>
        /// 平台方下单时间
        /// </summary>		
        public string order_time = "";

        /// <summary>
        /// 订单金额
        /// </summary>		
        public string order_amt = "";

        /// <summary>
        /// 交易时间
        /// </summary>		
        public string trade_time = "";

        /// <summary>
        /// 交易状态
        /// </summary>		
        public string order_status = "";

        /// <summary>
        /// 平台方订单号
        /// </summary>		
        public string trade_no = "";

        /// <summary>
        /// 终端号
        /// </summary>		
        public string trm_code = "";

        /// <summary>
        /// 商户编号
        /// </summary>		
        public string mer_code = "";

        /// <summary>
        /// 风险标志：0-无风险,1-冻结交易
        /// </summary>		
        public string controlPlanFlag = "";

        /// <summary>
        /// 风险类型
        /// </summary>		
        public string controlType = "";

        /// <summary>
        /// 	风险冻结时间
        /// </summary>		
        public string controlFreezeDate = "";

        /// <summary>
        /// 	风险解冻时间
        /// </summary>		
        public string controlUnfreezeDate = "";

    }



    /// <summary>
    /// Reply for a customer-scanned QR code; payUrl holds the code's URL.
    /// </summary>
    internal class WPGJUserScanQRCodeReturnInfo {
        /// <summary>
        /// 二维码URL
        /// </summary>		
        public string payUrl = "";

        public string code = "";

        public string msg = "";

    }

}
