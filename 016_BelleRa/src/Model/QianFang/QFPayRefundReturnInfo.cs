/*
 * Holds eleven public string fields, all set to "" in the constructor, so none is null straight
 * after construction.
 */
namespace BelleRa.Model.QianFang
{
    class QFPayRefundReturnInfo
    {
        public string resperr;
        public string respcd;
        public string respmsg;
        public string syssn;
        /// <summary>
        /// orig_syssn is kept next to syssn as a separate string, and nothing in this class links
        /// or checks the two.
        /// </summary>
        public string orig_syssn;
        public string txamt;
        public string txdtm;
        public string sysdtm;
        public string cardcd;
        public string txcurrcd;
        public string out_trade_no;

        public QFPayRefundReturnInfo()
        {
            resperr = "";
            respcd = "";
            respmsg = "";
            syssn = "";
            orig_syssn = "";
            txamt = "";
            txdtm = "";
            sysdtm = "";
            cardcd = "";
            txcurrcd = "";
            out_trade_no = "";
        }
    }
}
