namespace BelleRa.Model.ShouQianBa
{
    class SQBBarcodePayReturnData
    {
        public string terminal_sn;
        public string sn;
        public string client_sn;
        public string trade_no;
        public string status;
        public string order_status;
        public string payway;
        public string payway_name;
        public string sub_payway;
        public string payer_uid;
        public string payer_login;
        public string total_amount;
        public string net_amount;
        public string settlement_amount;
        public string subject;
        public string finish_time;
        public string channel_finish_time;
        public string reflect;
        public string qr_code;
        public SQBBarcodePayReturnData()
        {
            terminal_sn = "";
            sn = "";
            client_sn = "";
            trade_no = "";
            status = "";
            order_status = "";
            payway = "";
            payway_name = "";
            sub_payway = "";
            payer_uid = "";
            payer_login = "";
            total_amount = "";
            net_amount = "";
            settlement_amount = "";
            subject = "";
            finish_time = "";
            channel_finish_time = "";
            reflect = "";
            qr_code = "";
        }
    }
}
