/*
 * Holds YiXin result records for barcode pay, refund and user-scan QR code, plus a four-field
 * record with vendor_key, appid, code and device_id. The three result types share cmd, result and
 * error. The pay and refund types also share order status, terminal and serial-number fields, and
 * none of the types nest objects. Every constructor sets every field to an empty string, so
 * unassigned values read as "" rather than null.
 */
using QuaviNex;
//c# 中返回对象变量必须填写
namespace BelleRa.Model.YiXinZhiFu
{
    //易信返回信息
    internal class YXZFBarCodePayReturnInfo
    {
        /// <summary>
        /// The amounts total_amount, net_amount and productFee are strings, so any arithmetic on
        /// them needs explicit parsing.
        /// </summary>
        public string cmd; // 命令
        public string result;
        public string error;
        public string order_status; 
        public string order_message; 
        public string terminal_sn; 
        public string client_sn; 
        public string sn; 
        /// <summary>
        /// Only this type has sn2, which sits next to sn.
        /// </summary>
        public string sn2; 
        public string payway; 
        public string sub_payway; 
        public string openid; 
        public string total_amount; 
        public string productFee; 
        public string net_amount; 
        public string channel_finish_time; 
        public string sub_mch_id; 

    public YXZFBarCodePayReturnInfo()
        {
            cmd                 = ""; // 命令
            result              = "";
            error               = "";
            order_status        = ""; 
            order_message       = ""; 
            terminal_sn         = ""; 
            client_sn           = ""; 
            sn                  = ""; 
            sn2                 = ""; 
            payway              = ""; 
            sub_payway          = ""; 
            openid              = ""; 
            total_amount        = ""; 
            productFee          = ""; 
            net_amount          = ""; 
            channel_finish_time = ""; 
            sub_mch_id          = ""; 
        }
    }


    internal class YXZFPayRefundReturnInfo
    {
        public string cmd; 
        public string result; 
        public string error; 
        public string order_status; 
        public string order_message; 
        public string terminal_sn; 
        public string client_sn; 
        public string sn; 
        public string client_tsn; 
        /// <summary>
        /// refund_amount is text, like the pay amounts. client_tsn appears only on this refund
        /// type.
        /// </summary>
        public string refund_amount; 

        public YXZFPayRefundReturnInfo()
        {
            cmd             = ""; 
            result          = ""; 
            error           = ""; 
            order_status    = ""; 
            order_message   = ""; 
            terminal_sn     = ""; 
            client_sn       = ""; 
            sn              = ""; 
            client_tsn      = ""; 
            refund_amount   = ""; 
        }
    }

    /// <summary>
    /// Unlike the other three types here, this carries no cmd, result or error fields.
    /// </summary>
    internal class YXZFServiceProviderInfo
    {
        public string vendor_key; 
        public string appid;
        public string code; 
        public string device_id; 

        public YXZFServiceProviderInfo()
        {
            vendor_key  = ""; 
            appid       = "";
            code        = ""; 
            device_id   = "";
        }
    }

    //易信返回信息
    internal class YXZFUserScanQRCodeReturnInfo
    {
        public string cmd; 
        public string result; 
        /// <summary>
        /// qrurl is kept as a plain string and is not checked for format.
        /// </summary>
        public string qrurl; 
        public string error;

        public YXZFUserScanQRCodeReturnInfo()
        {
            cmd     = ""; 
            result  = ""; 
            qrurl   = ""; 
            error   = "";
        }
    }
}
