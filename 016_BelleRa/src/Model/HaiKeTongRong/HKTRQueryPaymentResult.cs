namespace BelleRa.Model.HaiKeTongRong
{
    /// <summary>
    /// Reply of the provider as the code reads it; every field is text and starts as "".
    /// </summary>
    class HKTRQueryPaymentResult
    {
        public string bank_trade_no = "";
        public string end_time = "";
        public string out_trade_no = "";
        public string pay_type = "";
        public string result_code = "";
        public string result_msg = "";
        public string return_code = "";
        public string return_msg = "";
        public string total_amount = "";
        public string trade_no = "";
        public string trade_status = "";
    }
}
