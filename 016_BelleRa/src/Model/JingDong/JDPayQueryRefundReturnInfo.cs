/*
 * Models a refund-query reply in three levels: the outer object holds result, an error and data,
 * and data's refundRecordList holds one entry per refund record. The error, data and list
 * references start null, so readers must check them before use; the string fields start empty.
 */
using Newtonsoft.Json;
using System.Collections.Generic;


namespace BelleRa.Model.JingDong
{
    class JDPayQueryRefundReturnInfo
    {
        public JDPayQueryRefundReturnInfoData data;
        public JDReturnInfoError error;
        public string result = "";
    }

    class JDPayQueryRefundReturnInfoData
    {
        public List<JDPayQueryRefundReturnInfoDataRecordList> refundRecordList;
    }

    class JDPayQueryRefundReturnInfoDataRecordList
    {
        public string refundRequestNum = "";
        public string orderNum = "";
        public string bankRequestNum = "";
        public string status = "";
        public string failReason = "";
        public string completeTime = "";
        public string orderAmount = "";
        public string refundTime = "";
        public string refundAmount = "";
    }
}
