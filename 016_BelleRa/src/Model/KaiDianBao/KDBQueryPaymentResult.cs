namespace BelleRa.Model.KaiDianBao
{
    /// <summary>
    /// Reply of the provider as the code reads it; data stays null when the reply has none.
    /// </summary>
    class KDBQueryPaymentResult
    {
        public string status = "";
        public string msg = "";
        public KDBQueryPaymentResultData data;
    }

    class KDBQueryPaymentResultData
    {
        public string channelId = "";
        public string orderAmt = "";
        public string payTime = "";
        public string payWay = "";
        public string refAmt = "";
        public string result = "";
        public string tradeNo = "";
    }
}
