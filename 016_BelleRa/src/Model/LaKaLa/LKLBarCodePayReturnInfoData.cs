namespace BelleRa.Model.LaKaLa
{
    /// <summary>
    /// Reply of the provider as the code reads it; every field is text and starts as "".
    /// </summary>
    class LKLBarCodePayReturnInfoData
    {
        public string acc_trade_no = "";
        public string account_type = "";
        public string log_no = "";
        public string merchant_no = "";
        public string total_amount = "";
        public string trade_no = "";
        public string trade_time = "";
    }
}
