/*
 * Models a revoke reply whose data field reuses JDPayRefundReturnInfoData; JDRevokeInfoData holds
 * customerNum and requestNum.
 */
namespace BelleRa.Model.JingDong
{
    class JDRevokeInfo
    {
        public string result = "";
        public JDReturnInfoError error;
        public JDPayRefundReturnInfoData data;

    }

    class JDRevokeInfoData
    {
        public string customerNum = "";
        public string requestNum = "";
    }
}
