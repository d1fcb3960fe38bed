namespace BelleRa.Model.LaKaLa
{
    /// <summary>
    /// Reply to a user-scans QR order; resp_data stays null when the reply has none.
    /// </summary>
    class LKLUserScanQRCodeReturnInfo
    {
        public string code = "";
        public string msg = "";
        public LKLUserScanQRCodeReturnInfoData resp_data;
    }

    class LKLUserScanQRCodeReturnInfoData
    {
        public string trade_no = "";
        public LKLUserScanQRCodeAccRespFields acc_resp_fields;
    }

    class LKLUserScanQRCodeAccRespFields
    {
        /// <summary>
        /// 支付二维码内容
        /// </summary>
        public string code = "";
    }
}
