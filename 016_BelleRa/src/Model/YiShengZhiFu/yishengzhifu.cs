/*
 * Describes YiSheng result shapes as an envelope with a nested payload. Most envelopes carry
 * orgInfo, sign, sysRetcode and sysRetmsg, with the details in a data object. The refund result
 * instead uses sysRetCode and sysRetMsg, org and trace fields, and a bizData payload. No type
 * declares a constructor, so every string and every nested payload starts null, and code reading
 * data or bizData needs a null check first.
 */
using QuaviNex;
//c# 中返回对象变量必须填写
namespace BelleRa.Model.YiShengZhiFu
{
    internal class YSZFBarCodePayReturnInfo
    {
        public string orgInfo;
        public YSZFBarCodePayReturnInfoData data;
        public string sign;
        public string sysRetcode;
        public string sysRetmsg;
    }

    /// <summary>
    /// YSZFBarCodePayReturnInfo and YSZFPayRefundQueryInfo both use this type, so adding or
    /// renaming a field here changes both.
    /// </summary>
    internal class YSZFBarCodePayReturnInfoData
    {
        public string appendRetcode;
        public string appendRetmsg;
        public string finRetcode;
        public string tradeCode;
        public string tradeAmt;
        public string outTrace;
        public string patnerSettleFlag;
        public string payerAmt;
        public string payerId;
        public string payerOtherInfo;
        public string pcTrace;
        public string settleAmt;
        public string settleDate;
        public string timeEnd;
        public string userId;
    }

    //易生查询返回结构体
    internal class YSZFPayRefundQueryInfo
    {
        public string orgInfo;
        /// <summary>
        /// This reuses the barcode-pay payload type, so refund-query details are read through the
        /// same fields, none of them refund-specific.
        /// </summary>
        public YSZFBarCodePayReturnInfoData data;
        public string sign;
        public string sysRetcode;
        public string sysRetmsg;
    }

    /// <summary>
    /// Field names here differ in case and shape from the other envelopes, so shared handling of
    /// sysRetcode or data cannot be applied to this type.
    /// </summary>
    internal class YSZFPayRefundReturnInfo
    {
        public string sysRetCode;
        public string sysRetMsg;
        public string orgId;
        public string orgMerCode;
        public string orgTermNo;
        public string prodTrace;
        public string orgTrace;
        public string prodCode;
        public string sign;
        public string signType;
        public YSZFPayRefundReturnInfoData bizData;
    }

    internal class YSZFPayRefundReturnInfoData
    {
        public string tradeRetCode;
        public string tradeRetMsg;
        public string oriOrgTrace;
        public string transAmt;
        public string pcTrace;
        public string outTrace;
        public string stlmDate;
    }

    internal class YSZFQueryPaymentResult
    {
        public string orgInfo;
        public YSZFQueryPaymentResultData data;
        public string sign;
        public string sysRetcode;
        public string sysRetmsg;
        /// <summary>
        /// This is a string on the envelope beside data, and only this type has it.
        /// </summary>
        public string AppendRespData;
    }

    /// <summary>
    /// Holds all fifteen barcode-pay payload fields plus oriOrgTrace, qrCode, outCdnoType and
    /// riskInfo.
    /// </summary>
    internal class YSZFQueryPaymentResultData
    {
        public string appendRetcode;
        public string appendRetmsg;
        public string finRetcode;
        public string oriOrgTrace;
        public string payerId;
        public string qrCode;
        public string tradeCode;
        public string tradeAmt;
        public string outTrace;
        public string outCdnoType;
        public string patnerSettleFlag;
        public string payerAmt;
        public string payerOtherInfo;
        public string pcTrace;
        public string settleAmt;
        public string settleDate;
        public string timeEnd;
        public string riskInfo;
        public string userId;
    }

    internal class YSZFUserScanQRCodeReturnInfo
    {
        public string orgInfo;
        public YSZFUserScanQRCodeReturnInfoData data;
        public string sign;
        public string sysRetcode;
        public string sysRetmsg;
    }

    /// <summary>
    /// Unlike the barcode-pay payload, this has no settlement fields such as settleAmt, settleDate
    /// or pcTrace.
    /// </summary>
    internal class YSZFUserScanQRCodeReturnInfoData
    {
        public string appendRetcode;
        public string appendRetmsg;
        public string finRetcode;
        public string payerId;
        public string tradeCode;
        public string tradeAmt;
        public string qrCode;
        public string outCdnoType;
        public string riskInfo;
        public string outTrace;
        public string userId;
    }
}
