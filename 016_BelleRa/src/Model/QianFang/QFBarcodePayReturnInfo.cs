/*
 * Holds eleven public string fields, all initialised to "" so each can be read without a null
 * check straight after construction.
 */
namespace BelleRa.Model.QianFang
{
    class QFBarcodePayReturnInfo
    {
        public string resperr;
        public string respcd;
        public string respmsg;
        public string pay_type;
        public string sysdtm;
        public string cardcd;
        public string txdtm;
        public string txcurrcd;
        /// <summary>
        /// txamt is stored as text, so converting it to a number is left to the caller.
        /// </summary>
        public string txamt;
        public string out_trade_no;
        public string syssn;

        public QFBarcodePayReturnInfo()
        {
            resperr = "";
            respcd = "";
            respmsg = "";
            pay_type = "";
            sysdtm = "";
            cardcd = "";
            txdtm = "";
            txcurrcd = "";
            txamt = "";
            out_trade_no = "";
            syssn = "";
        }
    }
}
