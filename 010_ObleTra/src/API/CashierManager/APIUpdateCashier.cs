/*
 * Uploads one locally stored cashier payment way to the web service and stores the version the
 * server sends back. UpdateCashier wraps the upload record in an HttpRequestParam, and
 * GetJsonParam looks up the cashier way and builds the JSON body. If no body is produced, the
 * upload record is deleted. Otherwise UpdateData posts the body, logs the request and reply, and
 * passes a successful reply's data to parseAddDataResult, which writes the returned version onto
 * the matching local cashier way.
 */
using System.Collections.Generic;
using GarviTro;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;

namespace ObleTra.API.CashierManager
{
    /// <summary>
    /// 收银方式接口
    /// </summary>
    public class APIUpdateCashier
    {
        /// <summary>
        /// 上传收银方式数据
        /// </summary>
        /// <param name="jlModel">上传自有数据记录</param>
        public static void UpdateCashier(web_sjscjl jlModel)
        {
            // A null record is ignored, so nothing is sent and nothing is deleted.
            if (jlModel == null) return;
            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            // GetJsonParam returns null when no cashier way matches the number in jlModel.v_info.
            param.jsonParam = GetJsonParam(param);
            if(param.jsonParam == null)
            {
                //没有提交的数据，直接删除上传记录
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                // Deleting the upload record here means no request is made for a cashier way that
                // cannot be found.
                return;
            }           
            UpdateData(param);
        }

        /// <summary>
        /// 解析返回的数据
        /// </summary>
        /// <param name="dataString"></param>
        public static void parseAddDataResult(string dataString)
        {
            // The data part of the reply is read as a number and a version, and only the local
            // cashier way with that number is updated.
            VersionParam i_return = JsonHelper.FromJson<VersionParam>(dataString);
            base_cashier_way updateModel = CashierWayManager.Instance.GetCashierWayModelByNo(i_return.no);
            if (updateModel != null)
            {
                updateModel.i_version = GarviTro.Common.DataExtensions.ConvertStringToInt(i_return.version);
                CashierWayManager.Instance.UpdateCashierWay(updateModel);
            }
        }

        #region 私有方法
        /// <summary>
        /// 更新收银方式信息
        /// </summary>
        /// <param name="o"></param>
        private static void UpdateData(object o)
        {
            HttpRequestParam param = (HttpRequestParam)o;
            if (param == null) return;
            string jsonParam = param.jsonParam;
            // The endpoint is the configured protocol and address followed by the fixed path
            // jycx/syncjycx/.
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "jycx/syncjycx/";
            //写入日志
            LogHelper.WriteDebugLog(typeof(APIUpdateCashier), "收银方式上传，请求地址【" + url + "】，提交数据：" + jsonParam);
            string dataString = HttpRequestManager.HttpPostRequest(param, url);
            LogHelper.WriteDebugLog(typeof(APIUpdateCashier), "收银方式上传，请求地址【" + url + "】，返回数据：" + dataString);
            Dictionary<string, object> d = JsonHelper.FromJson<Dictionary<string, object>>(dataString);
            // If the reply parses to null or to an empty dictionary, nothing more is done, and
            // parseResponseData is skipped as well.
            if (d != null && d.Count != 0)
            {
                // This runs for every non-empty reply, before the code is checked, so it sees
                // failed uploads too.
                WebSystemManager.Instance.parseResponseData(dataString, param);
                string code = WebSystemManager.getDicValue(d, "code");
                // Only the string "0" counts as success, and any other code is logged with the
                // server's msg.
                if (code == "0")
                {
                    parseAddDataResult(WebSystemManager.getDicValue(d, "data"));
                }
                else
                {
                    string msg = WebSystemManager.getDicValue(d, "msg");
                    LogHelper.WriteDebugLog(typeof(APIUpdateCashier), "收银方式上传失败：返回结果内容编码为【" + code + "】，错误信息：" + msg);
                }
            }
        }


        /// <summary>
        /// 获取提交的Param数据
        /// </summary>
        ///  <param name="o">数据Model</param>
        /// <returns></returns>
        private static string GetJsonParam(object o)
        {
            HttpRequestParam param = (HttpRequestParam)o;
            // The upload record's v_info holds the cashier-way number used for the lookup.
            base_cashier_way model = CashierWayManager.Instance.GetCashierWayModelByNo(param.jlModel.v_info);
            if (model == null)
                return null;
            
            Dictionary<string, object> d = new Dictionary<string, object>();
            // The pk value comes from the upload record's operator pk, not from the cashier way.
            d.Add("pk", param.jlModel.i_operator_pk);
            d.Add("no", model.v_no);
            d.Add("scode", WebSystemManager.Instance.getScode());
            d.Add("deposit_pay", model.i_deposit_pay);
            d.Add("mem_recharge", model.i_mem_recharge);
            d.Add("charge_on_account", model.i_charge_on_account);
            d.Add("payment_type", model.i_payment_type);
            d.Add("payment_way", model.v_payment_way);
            d.Add("shortcut_key", model.v_shortcut_key);
            d.Add("get_integral_flag",model.i_get_integral_flag);
            d.Add("sort_number", model.i_sort_number);
            d.Add("djq_use_ss_money", model.i_djq_use_ss_money);
            d.Add("fksx", model.i_fksx);
            d.Add("default_pay", model.i_default_pay);
            // The money amounts are sent as strings with two decimals, so 5 becomes "5.00".
            d.Add("djq_money", model.f_djq_money.Value.ToString("f2"));
            d.Add("qydjq_dk", model.i_qydjq_dk);
            d.Add("shishou_momey", model.f_shishou_momey.Value.ToString("f2"));
            d.Add("operator_name", param.jlModel.v_operator_name);
            d.Add("dy_coupon", model.i_dy_coupon);
            d.Add("mt_coupon", model.i_mt_coupon);
            d.Add("disable_flag", model.i_disable_flag);            
            d.Add("delete", model.i_delete);                       
            return JsonHelper.ToJson(d);
        }

        #endregion
    }
}
