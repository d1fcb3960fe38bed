/*
 * Messaging account settings: account, password, sign and version, each a string that starts
 * empty.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security;
namespace ObleTra.ParamManager
{
    public class SmsSettingParam
    {
        public string ccode = "";

        public string smsAccount = "";

        public string smsPassword = "";

        public string smsSign = "";

        public string version = "";
    }
}
