namespace BelleRa.Model.LeShua
{
    /// <summary>
    /// Reply of the provider as the code reads it; every field is text and starts as "".
    /// </summary>
    class LSPayRefundReturnInfo
    {
        public string error_msg = "";
        public string leshua_order_id = "";
        public string leshua_refund_id = "";
        public string refund_amount = "";
        public string resp_code = "";
        public string resp_msg = "";
        public string status = "";
    }
}
