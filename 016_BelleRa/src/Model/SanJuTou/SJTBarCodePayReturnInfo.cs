/*
 * Pairs an outer holder of three strings with a data object that the outer constructor leaves
 * null. The inner holder has seven strings and an int orderState.
 */
namespace BelleRa.Model.SanJuTou
{
    class SJTBarCodePayReturnInfo
    {
        public string code;
        public string msg;
        public string sign;
        public  SJTBarCodePayReturnInfoData data;
        public SJTBarCodePayReturnInfo()
        {
            code = "";
            msg = "";
            sign = "";
        }
    }

    class SJTBarCodePayReturnInfoData
    {
        public string payOrderId;
        public string mchOrderNo;
        public int orderState;
        public string payDataType;
        public string payData;
        public string payOrderInfo;
        public string errCode;
        public string errMsg;
        public SJTBarCodePayReturnInfoData()
        {
            payOrderId = "";
            mchOrderNo = "";
            // orderState starts at 1 rather than at the int default of 0.
            orderState = 1;
            payDataType = "";
            payData = "";
            payOrderInfo = "";
            errCode = "";
            errMsg = "";
        }
    }
}
