namespace BelleRa.Model.HaiKeTongRong
{
    /// <summary>
    /// Reply of the provider as the code reads it; every field is text and starts as "".
    /// </summary>
    class HKTRUserScanQRCodeReturnInfo
    {
        public string qr_code = "";
        public string return_code = "";
        public string return_msg = "";
    }
}
