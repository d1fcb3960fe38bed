/*
 * Holds ten public string fields, each initialised to "" by the constructor, so none reads as null
 * before it is assigned.
 */
namespace BelleRa.Model.QianFang
{
    class QFUserScanQRCodeReturnInfo
    {
        public string resperr;
        public string respcd;
        public string respmsg;
        public string pay_type;
        public string sysdtm;
        public string txdtm;
        public string txamt;
        public string out_trade_no;
        public string syssn;
        /// <summary>
        /// qrcode is held as a plain string and stays empty until assigned.
        /// </summary>
        public string qrcode;

        public QFUserScanQRCodeReturnInfo()
        {
            resperr = "";
            respcd = "";
            respmsg = "";
            pay_type = "";
            sysdtm = "";
            txdtm = "";
            txamt = "";
            out_trade_no = "";
            syssn = "";
            qrcode = "";
        }
    }
}
