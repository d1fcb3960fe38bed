namespace BelleRa.Model.LeShua
{
    /// <summary>
    /// Reply of the provider as the code reads it; every field is text and starts as "".
    /// </summary>
    class LSUserScanQRCodeReturnInfo
    {
        public string error_msg = "";
        public string jspay_url = "";
        public string leshua_order_id = "";
        public string resp_code = "";
        public string resp_msg = "";
        public string result_code = "";
    }
}
