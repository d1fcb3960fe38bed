/*
 * Pairs two classes: an outer holder of three string fields and a data object, and an inner holder
 * of twelve string fields. The outer constructor creates the inner object, so data is not null
 * straight after construction, and every string in both classes starts as "".
 */
namespace BelleRa.Model.QianFang
{
    class QFMerchantsDataInfo
    {
        public string username;
        public string city;
        public string shopname;
        public string mobile;
        public string mchid;
        public string qrcode_url;
        public string cate;
        public string address;
        public string provice;
        public string jointime;
        public string email;
        public string name;

        public QFMerchantsDataInfo()
        {
            username = "";
            city = "";
            shopname = "";
            mobile = "";
            mchid = "";
            qrcode_url = "";
            cate = "";
            address = "";
            provice = "";
            jointime = "";
            email = "";
            name = "";
        }
    }    

    class QFMerchantsQueryReturnInfo
    {
        public string resperr;
        public string respcd;
        public string respmsg;
        /// <summary>
        /// Is created by the constructor below, but as a public field it can later be replaced or
        /// set to null.
        /// </summary>
        public QFMerchantsDataInfo data;

        public QFMerchantsQueryReturnInfo()
        {
            resperr = "";
            respcd = "";
            respmsg = "";
            data = new QFMerchantsDataInfo();
        }
    }
}
