namespace BelleRa.Model.LaKaLa
{
    /// <summary>
    /// Reply of the provider as the code reads it; resp_data stays null when the reply has none.
    /// </summary>
    class LKLPayQueryReturnInfo
    {
        public string code = "";
        public string msg = "";
        public LKLPayQueryReturnInfoData resp_data;
    }

    class LKLPayQueryReturnInfoData
    {
        public string acc_trade_no = "";
        public string account_type = "";
        public string log_no = "";
        public string merchant_no = "";
        public string total_amount = "";
        public string trade_no = "";
        public string trade_state = "";
        public string trade_state_desc = "";
        public string trade_time = "";
    }
}
