// Stand-in for the ShouQianBa (WoSai) payment gateway client class `WoSaiPay` that
// 016_BelleRa/ShouQianBaPayment calls; the vendor's client is not served here.
// It reaches no gateway: activation and check-in grant no terminal (null), and every payment,
// query, refund and cancel is answered as not paid, in the reply shape the callers parse
// (result_code / error_code / error_message).
using Newtonsoft.Json.Linq;

public static class WoSaiPay
{
    private static JObject NotPaid()
    {
        JObject reply = new JObject();
        reply["result_code"] = "FAIL";
        reply["error_code"] = "NO_GATEWAY";
        reply["error_message"] = "payment gateway not reachable";
        return reply;
    }

    public static JObject activate(string vendor_sn, string vendor_key, string appid, string code, string device_id)
    {
        return null;
    }

    public static JObject checkin(string terminal_sn, string terminal_key)
    {
        return null;
    }

    public static JObject pay(string terminal_sn, string terminal_key, string client_sn, string total_amount,
        string dynamic_id, string subject, string operatorName, out bool ret_exception)
    {
        ret_exception = true;
        return NotPaid();
    }

    public static JObject precreate(string terminal_sn, string terminal_key, string client_sn, string total_amount,
        string payway, string subject, string operatorName, out bool ret_exception)
    {
        ret_exception = true;
        return NotPaid();
    }

    public static JObject query(string terminal_sn, string terminal_key, string sn, string client_sn)
    {
        return NotPaid();
    }

    public static JObject cancel(string terminal_sn, string terminal_key, string sn, string client_sn)
    {
        return NotPaid();
    }

    public static JObject refund(string terminal_sn, string terminal_key, string sn, string client_sn,
        string refund_request_no, string operatorName, string refund_amount, out bool ret_exception)
    {
        ret_exception = true;
        return NotPaid();
    }
}
