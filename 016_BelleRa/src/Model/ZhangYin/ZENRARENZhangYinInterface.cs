/*
 * Models ZhangYin results as a two-level shape. Each outer type holds resultCode, errorCode and
 * errorDesc, plus a typed result object for barcode pay, payment query, refund or user-scan QR
 * code. Outer constructors set the three status strings to empty but never create result, so
 * result stays null until something assigns it, and reading it without a null check can throw.
 * Each inner result constructor sets every field to an empty string. The query result repeats all
 * eleven barcode-pay result fields and adds confirmCode, storeName, appid, subAppid and buyer.
 */
using QuaviNex;
//c# 中返回对象变量必须填写
namespace BelleRa.Model.ZhangYin
{
    internal class ZYBarCodePayReturnInfo
    {
        public string resultCode; 
        public string errorCode; 
        public string errorDesc; 
        /// <summary>
        /// The constructor below leaves this null, so it must be checked before reading any payment
        /// detail.
        /// </summary>
        public ZYBarCodePayReturnInfoResult result; 

        public ZYBarCodePayReturnInfo()
        {
            resultCode = ""; 
            errorCode = "";
            errorDesc = "";
        }
    }
    //返回结构体解析
    internal class ZYBarCodePayReturnInfoResult
    {
        /// <summary>
        /// tradeAmount, receivedAmount and userPayAmount are three separate amounts held as text,
        /// so comparing them needs explicit parsing.
        /// </summary>
        public string  orderNo; 
        public string  outOrderNo; 
        public string  tradeNo; 
        public string  channelOrderNo; 
        public string  payTime; 
        public string  tradeAmount; 
        public string  receivedAmount; 
        public string  userPayAmount; 
        public string  openid; 
        public string  mchtTradeNo; 
        public string  methodCode; 

        public ZYBarCodePayReturnInfoResult()
        {
            orderNo            = ""; 
            outOrderNo         = "";
            tradeNo            = "";
            channelOrderNo     = "";
            payTime            = "";
            tradeAmount        = "";
            receivedAmount     = "";
            userPayAmount      = "";
            openid             = "";
            mchtTradeNo        = "";
            methodCode         = "";
        }
    }

    internal class ZYPayQueryReturnInfo
    {
        public string resultCode ; 
        public string errorCode ; 
        public string errorDesc ; 
        /// <summary>
        /// This is null until assigned, as with every outer type here.
        /// </summary>
        public ZYPayQueryReturnInfoResult result;

        public ZYPayQueryReturnInfo()
        {
            resultCode = "";
            errorCode = ""; 
            errorDesc = ""; 
        }
    }
    //返回结构体解析
    internal class ZYPayQueryReturnInfoResult
    {
        public string  confirmCode; 
        public string  orderNo;
        public string  outOrderNo; 
        public string  tradeNo; 
        public string  channelOrderNo; 
        public string  methodCode; 
        public string  payTime; 
        public string  tradeAmount; 
        public string  receivedAmount; 
        public string  userPayAmount; 
        public string  openid; 
        public string  mchtTradeNo; 
        public string  storeName; 
        public string  appid; 
        public string  subAppid; 
        /// <summary>
        /// buyer is a plain string like the rest, not a nested record.
        /// </summary>
        public string buyer;

        public ZYPayQueryReturnInfoResult()
        {
            confirmCode = "";
            orderNo = "";
            outOrderNo = "";
            tradeNo = "";
            channelOrderNo = "";
            methodCode = "";
            payTime = "";
            tradeAmount = "";
            receivedAmount = "";
            userPayAmount = "";
            openid = "";
            mchtTradeNo = "";
            storeName = "";
            appid = "";
            subAppid = "";
            buyer = "";
        }
    }

    internal class ZYPayRefundReturnInfo
    {
        public string resultCode; 
        public string errorCode; 
        public string errorDesc; 
        /// <summary>
        /// This is null until assigned, and the refund details can only be reached through this
        /// field.
        /// </summary>
        public ZYPayRefundReturnInfoResult result;

        public ZYPayRefundReturnInfo()
        {
            resultCode = ""; 
            errorCode = "";
            errorDesc = ""; 
        }
    }
    //返回结构体解析
    internal class ZYPayRefundReturnInfoResult
    {
        public string refundNo; 
        public string channelRefundId; 
        public string refundId; 
        public string refundAmount; 
        public string refundTime; 
        /// <summary>
        /// refundTime and refundAmount stay as text. outRefundNo sits beside refundNo and refundId
        /// as a separate identifier.
        /// </summary>
        public string outRefundNo; 

        public ZYPayRefundReturnInfoResult()
        {
            refundNo = "";
            channelRefundId = ""; 
            refundId = ""; 
            refundAmount = ""; 
            refundTime = ""; 
            outRefundNo = ""; 
        }
    }

    internal class ZYUserScanQRCodeReturnInfo
    {
        public string resultCode; 
        public string errorCode; 
        public string errorDesc; 
        /// <summary>
        /// This is null until assigned, so qrcodeUrl and expireTime are not available on a new
        /// object.
        /// </summary>
        public ZYUserScanQRCodeReturnInfoResult result;

        public ZYUserScanQRCodeReturnInfo()
        {
            resultCode = ""; 
            errorCode = ""; 
            errorDesc = "";
        }
    }

    internal class ZYUserScanQRCodeReturnInfoResult
    {
        public string orderNo; 
        public string qrcodeUrl; 
        /// <summary>
        /// expireTime is held as text and is not parsed into a time here.
        /// </summary>
        public string expireTime;

        public ZYUserScanQRCodeReturnInfoResult()
        {
            orderNo     = ""; 
            qrcodeUrl   = ""; 
            expireTime  = ""; 
        }
    }
}
