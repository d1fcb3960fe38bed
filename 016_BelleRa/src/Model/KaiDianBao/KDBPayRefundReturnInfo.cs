namespace BelleRa.Model.KaiDianBao
{
    /// <summary>
    /// Reply of the provider as the code reads it; data stays null when the reply has none.
    /// </summary>
    class KDBPayRefundReturnInfo
    {
        public string status = "";
        public string msg = "";
        public KDBPayRefundReturnInfoData data;
    }

    class KDBPayRefundReturnInfoData
    {
        public string refAmt = "";
        public string result = "";
        public string tradeNo = "";
    }
}
