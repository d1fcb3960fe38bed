namespace BelleRa.Model.KaiDianBao
{
    /// <summary>
    /// Reply of the provider as the code reads it; data stays null when the reply has none.
    /// </summary>
    class KDBBarCodePayReturnInfo
    {
        public string status = "";
        public string msg = "";
        public KDBBarCodePayReturnInfoData data;
    }

    class KDBBarCodePayReturnInfoData
    {
        public string channelId = "";
        public string orderAmt = "";
        public string payTime = "";
        public string payWay = "";
        public string result = "";
        public string tradeNo = "";
    }
}
