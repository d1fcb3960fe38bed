namespace BelleRa.Model.JingDong
{
    /// <summary>
    /// Reply of the provider as the code reads it; data stays null when the reply has none.
    /// </summary>
    class JDBarcodePayReturnInfo
    {
        public string result = "";
        public JDReturnInfoError error;
        public JDBarcodePayReturnInfoData data;
    }

    class JDBarcodePayReturnInfoData
    {
        public string amount = "";
        public string completeTime = "";
        public string errorMsg = "";
        public string orderNum = "";
        public string orderStatus = "";
        public string payWay = "";
        public string requestNum = "";
    }
}
