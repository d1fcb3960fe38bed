/*
 * Holds five public string fields, all set to "" by the constructor, so none reads as null until
 * reassigned.
 */
using System.Web;

namespace BelleRa.Model.ShouQianBa
{
    class SQBServiceProviderInfo
    {
        public string vendor_sn;
        public string vendor_key;
        public string appid;
        public string code;
        public string device_id;

        public SQBServiceProviderInfo()
        {
            vendor_sn = "";
            vendor_key = "";
            appid = "";
            code = "";
            device_id = "";
        }
    }
}
