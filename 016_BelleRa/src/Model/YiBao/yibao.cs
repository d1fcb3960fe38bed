/*
 * Defines five flat result records for barcode pay, payment query, refund, refund query and
 * user-scan QR code. Each starts with code and message, followed by operation-specific string
 * fields. Every constructor sets every field of its type to an empty string, so a field that
 * nothing assigns reads as "" rather than null. The types share no base class, so code handling
 * several of them has to read each one separately.
 */
using QuaviNex;
//c# 中返回对象变量必须填写
namespace BelleRa.Model.YiBao
{
    /// <summary>
    /// Amounts such as realPayAmount and orderAmount, and the paySuccessTime stamp, are kept as
    /// text. Comparing, summing or handling dates therefore needs explicit parsing.
    /// </summary>
    public class YBBarCodePayReturnInfo
    {
        public string code;
        public string message;
        public string orderId;
        public string uniqueOrderNo;
        public string bankOrderId;
        public string status;
        public string payType;
        public string paySuccessTime;
        public string userId;
        public string payBank;
        public string transactionId;
        public string realPayAmount;
        public string channelTrxId;
        public string orderAmount;

        /// <summary>
        /// Because code and status start as empty strings, calling string methods on them before
        /// assignment does not throw.
        /// </summary>
        public YBBarCodePayReturnInfo()
        {
            code                = "";
            message             = "";
            orderId           = ""; 
            uniqueOrderNo       = ""; 
            bankOrderId         = ""; 
            status              = ""; 
            payType             = ""; 
            paySuccessTime      = ""; 
            userId              = ""; 
            payBank             = ""; 
            transactionId       = ""; 
            realPayAmount       = ""; 
            channelTrxId        = ""; 
            orderAmount         = "";
        }
    }



    /// <summary>
    /// This differs from YBPayRefundReturnInfo by also holding uniqueOrderNo and failReason, and by
    /// naming its date refundSuccessDate rather than refundCsFinishDate. The two refund types
    /// therefore cannot be filled or read interchangeably.
    /// </summary>
    public class YBPayRefundQueryInfo
    {
        public string code;
        public string message;
        public string orderId;
        public string refundRequestId;
        public string uniqueOrderNo;
        public string uniqueRefundNo;
        public string status;
        public string refundAmount;
        public string refundSuccessDate;
        public string failReason;

        public YBPayRefundQueryInfo()
        {
            code = "";
            message = "";
            orderId = "";
            refundRequestId = "";
            uniqueOrderNo = "";
            uniqueRefundNo = "";
            status = "";
            refundAmount = "";
            refundSuccessDate = "";
            failReason = "";
        }

    }

    public class YBPayRefundReturnInfo
    {
        public string code;
        public string message;
        public string orderId;
        public string refundRequestId;
        public string uniqueRefundNo;
        public string status;
        public string refundAmount;
        public string refundCsFinishDate;

        public YBPayRefundReturnInfo()
        {
            code              = ""; 
            message           = ""; 
            orderId         = ""; 
            refundRequestId   = ""; 
            uniqueRefundNo    = ""; 
            status            = ""; 
            refundAmount      = ""; 
            refundCsFinishDate= ""; 
        }
    }

    /// <summary>
    /// This names its time paySuccessDate and its channel reference channelOrderId, where
    /// YBBarCodePayReturnInfo uses paySuccessTime and channelTrxId. Mapping between the two must
    /// follow these names.
    /// </summary>
    public class YBQueryPaymentResult
    {
        public string code;
        public string message;
        public string orderId;
        public string uniqueOrderNo;
        public string status;
        public string orderAmount;
        public string paySuccessDate;
        public string channel;
        public string channelOrderId;
        public string bankOrderId;

        public YBQueryPaymentResult()
        {
            code            = ""; 
            message         = ""; 
            orderId         = ""; 
            uniqueOrderNo   = ""; 
            status          = ""; 
            orderAmount     = ""; 
            paySuccessDate  = ""; 
            channel         = ""; 
            channelOrderId  = ""; 
            bankOrderId     = ""; 
        }
    }

    /// <summary>
    /// This is the only type here with parentMerchantNo and merchantNo. qrCodeUrl is held as a
    /// plain string with no format check.
    /// </summary>
    public class YBUserScanQRCodeReturnInfo
    {
        public string code;
        public string message;
        public string parentMerchantNo;
        public string merchantNo;
        public string orderId;
        public string qrCodeUrl;
        public string uniqueOrderNo;

        public YBUserScanQRCodeReturnInfo()
        {
            code                = "";
            message             = "";
            parentMerchantNo    = "";
            merchantNo          = "";
            orderId             = "";
            qrCodeUrl           = "";
            uniqueOrderNo       = ""; 
        }
    }
}
