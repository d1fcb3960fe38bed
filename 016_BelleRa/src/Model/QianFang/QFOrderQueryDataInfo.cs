/*
 * Holds ten public string fields, all set to "" by the constructor, including cancel and respcd,
 * which are kept as text rather than as flags or numbers.
 */
namespace BelleRa.Model.QianFang
{
    class QFOrderQueryDataInfo
    {
        public string syssn;
        public string out_trade_no;
        public string pay_type;
        public string order_type;
        public string txdtm;
        public string txamt;
        public string sysdtm;
        public string cancel;
        public string respcd;
        public string errmsg;

        public QFOrderQueryDataInfo()
        {
            syssn = "";
            out_trade_no = "";
            pay_type = "";
            order_type = "";
            txdtm = "";
            txamt = "";
            sysdtm = "";
            cancel = "";
            respcd = "";
            errmsg = "";
        }
    }
}
