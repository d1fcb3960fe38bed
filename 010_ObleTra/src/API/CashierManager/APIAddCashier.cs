/*
 * Uploads one cashier way (a payment method record) to the remote server and stores the version
 * the server sends back. AddCashier takes an upload record, builds a JSON payload from the cashier
 * way whose number equals the record's v_info, and posts it. If no such cashier way exists, the
 * upload record is deleted instead. A reply with flag "1" carries a number and version, and the
 * matching local cashier way gets that version. Other replies are only logged.
 */
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using ObleTra.ParamManager.ResultParam;
using QuaviNex.Log;

namespace ObleTra.API.CashierManager
{
    /// <summary>
    /// 新增 收银方式
    /// </summary>
    public class APIAddCashier
    {
        /// <summary>
        /// 新增收银方式数据
        /// </summary>
        /// <param name="jlModel"></param>
        public static void AddCashier(GarviTro.web_sjscjl jlModel)
        {
            // A null upload record does nothing.
            if (jlModel != null)
            {
                HttpRequestParam param = new HttpRequestParam();
                param.jlModel = jlModel;
                // Null here means createUploadJson found no cashier way for the record's v_info.
                param.jsonParam = createUploadJson(param);
                if (param.jsonParam != null)
                {
                    receiveRemoteData(param);
                }
                else
                {
                    // With nothing to send, the upload record is removed by its primary key.
                    WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                }
            }
        }
        //解析服务器返回的数据
        private static void parseResultData(object data)
        {
            // The message is read as a JSON string holding the cashier way number and its new
            // server-side version.
            VersionParam result = JsonHelper.FromJson<VersionParam>((string)data);
            base_cashier_way cw = GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetCashierWayModelByNo(result.no);
            // If the number has no local cashier way, the reply is ignored.
            if (cw!=null)
            {
                // The version arrives as a string and is stored as an int in i_version.
                cw.i_version = DataExtensions.ConvertStringToInt(result.version);
                GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.UpdateCashierWay(cw);
            }
        }
        /// <summary>
        /// 转换为JSON传给服务端
        /// </summary>
        private static string createUploadJson(object param)
        {
            // The upload record's v_info is used as the cashier way number to look up.
            base_cashier_way model = GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetCashierWayModelByNo(((HttpRequestParam)param).jlModel.v_info);
            if (model == null)
            {
                return null;
            }
            // The keys are the field names the endpoint receives. Most values are copied from the
            // cashier way as stored.
            Dictionary<string, object> collection = new Dictionary<string, object>();
            collection.Add("icashierpk", ((HttpRequestParam)param).jlModel.i_operator_pk);
            collection.Add("operatorname", ((HttpRequestParam)param).jlModel.v_operator_name);
            collection.Add("scode", WebSystemManager.Instance.getScode());
            collection.Add("ino", model.v_no);
            collection.Add("ipaymentway", model.v_payment_way);
            collection.Add("ipaymenttype", model.i_payment_type);
            collection.Add("ifksx", model.i_fksx);
            // Money amounts are sent as two-decimal strings, e.g. 5 becomes "5.00".
            collection.Add("idjqmoney", model.f_djq_money.Value.ToString("0.00"));
            collection.Add("ishishoumoney", model.f_shishou_momey.Value.ToString("0.00"));
            collection.Add("isortnumber", model.i_sort_number);
            collection.Add("ishortcutkey", model.v_shortcut_key);
            collection.Add("idisableflag", model.i_disable_flag);
            collection.Add("igetintegralflag", model.i_get_integral_flag);
            collection.Add("idefaultpay", model.i_default_pay);
            collection.Add("imemRecharge", model.i_mem_recharge);
            collection.Add("iqydjqdk", model.i_qydjq_dk);
            collection.Add("idjqussm", model.i_djq_use_ss_money);
            collection.Add("idelete", model.i_delete);
            collection.Add("idydjq", model.i_dy_coupon);
            collection.Add("imtdjq", model.i_mt_coupon);
            collection.Add("ideposeitpay", model.i_deposit_pay);
            collection.Add("ijfzh", model.i_charge_on_account);
            return JsonHelper.ToJson(collection);
        }
        /// <summary>
        /// 请求远程服务器
        /// </summary>
        private static void receiveRemoteData(object data)
        {
            if (data == null)
            {
                return;
            }
            string json = ((HttpRequestParam)data).jsonParam;
            // The endpoint URL is the configured protocol and address plus a fixed path.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/scsyn/put_cashier_way";
            LogHelper.WriteDebugLog(typeof(APIAddCashier), "url:" + url + " param:" + json);
            string s = HttpRequestManager.HttpPostRequest(((HttpRequestParam)data), url);
            LogHelper.WriteDebugLog(typeof(APIAddCashier), "url:" + url + " result:" + s);
            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(s);
            // A reply that is empty or yields no entries ends processing before any shared
            // handling or flag check.
            if (dic == null || dic.Count == 0)
            {
                return;
            }
            // Shared response handling runs on every non-empty reply, before the flag is checked.
            WebSystemManager.Instance.parseResponseData(s, (HttpRequestParam)data);
            string flag = WebSystemManager.getDicValue(dic, "flag");
            // Only flag "1" leads to the local version update.
            if (flag == "1")
            {
                parseResultData(WebSystemManager.getDicValue(dic, "message"));
            }
            else
            {
                // On any other flag, the error is logged and no local data changes.
                string error = WebSystemManager.getDicValue(dic, "error");
                LogHelper.WriteDebugLog(typeof(APIAddCashier), "flag:" + flag + " error:" + error);
            }
        }
    }
}
