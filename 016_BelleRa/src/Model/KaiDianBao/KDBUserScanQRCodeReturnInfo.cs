namespace BelleRa.Model.KaiDianBao
{
    /// <summary>
    /// Reply of the provider as the code reads it; data stays null when the reply has none.
    /// </summary>
    class KDBUserScanQRCodeReturnInfo
    {
        public string status = "";
        public string msg = "";
        public KDBUserScanQRCodeReturnInfoData data;
    }

    class KDBUserScanQRCodeReturnInfoData
    {
        public string payCode = "";
        public string result = "";
    }
}
