/*
 * Holds an smsAccount for a ccode with its version, as strings.
 */
namespace ObleTra.ParamManager.ResultParam
{
    public class SmsParam
    {
        public string ccode = "";

        public string smsAccount = "";		

        public string version = "";
    }
}
