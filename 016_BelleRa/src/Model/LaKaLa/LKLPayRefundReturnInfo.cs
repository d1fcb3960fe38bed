namespace BelleRa.Model.LaKaLa
{
    /// <summary>
    /// Reply of the provider as the code reads it; resp_data stays null when the reply has none.
    /// </summary>
    class LKLPayRefundReturnInfo
    {
        public string code = "";
        public string msg = "";
        public LKLPayRefundReturnInfoData resp_data;
    }

    class LKLPayRefundReturnInfoData
    {
        public string acc_trade_no = "";
        public string account_type = "";
        public string log_no = "";
        public string merchant_no = "";
        public string refund_amount = "";
        public string trade_no = "";
        public string trade_time = "";
    }
}
