namespace BelleRa.Model.HaiKeTongRong
{
    /// <summary>
    /// Reply of the provider as the code reads it; every field is text and starts as "".
    /// </summary>
    class HKTRPayReturnQueryResult
    {
        public string out_refund_no = "";
        public string refund_amount = "";
        public string refund_no = "";
        public string result_code = "";
        public string result_msg = "";
        public string return_code = "";
        public string return_msg = "";
        public string trade_status = "";
    }
}
