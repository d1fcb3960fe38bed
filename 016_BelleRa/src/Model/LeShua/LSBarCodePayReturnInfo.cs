namespace BelleRa.Model.LeShua
{
    /// <summary>
    /// Reply of the provider as the code reads it; every field is text and starts as "".
    /// </summary>
    class LSBarCodePayReturnInfo
    {
        public string error_msg = "";
        public string leshua_order_id = "";
        public string out_transaction_id = "";
        public string pay_time = "";
        public string pay_way = "";
        public string resp_code = "";
        public string resp_msg = "";
        public string settlement_amount = "";
        public string status = "";
    }
}
