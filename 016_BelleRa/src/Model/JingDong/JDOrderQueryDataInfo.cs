namespace BelleRa.Model.JingDong
{
    /// <summary>
    /// Reply of the provider as the code reads it; data stays null when the reply has none.
    /// </summary>
    class JDOrderQueryDataInfo
    {
        public string result = "";
        public JDReturnInfoError error;
        public JDOrderQueryDataInfoData data;
    }

    class JDOrderQueryDataInfoData
    {
        public string completeTime = "";
        public string orderAmount = "";
        public string orderNum = "";
        public System.Collections.Generic.List<JDOrderQueryDataInfoPayRecordList> payRecordList;
        public string payRemark = "";
        public string requestNum = "";
        public string status = "";
    }
}
