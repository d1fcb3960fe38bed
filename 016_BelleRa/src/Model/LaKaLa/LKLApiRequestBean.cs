/*
 * Holds five public string fields, each set to "" by the constructor, so an unassigned field reads
 * as empty rather than null.
 */
namespace BelleRa.Model.LaKaLa
{
    class LKLApiRequestBean
    {
        public string appid;
        public string serial_no;
        public string timestamp;
        public string nonce_str;
        public string signature;
        public LKLApiRequestBean()
        {
            appid = "";
            serial_no = "";
            timestamp = "";
            nonce_str = "";
            signature = "";
        }
    }
}
