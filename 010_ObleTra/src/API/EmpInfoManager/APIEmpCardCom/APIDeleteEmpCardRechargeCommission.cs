/*
 * Sends a request to the web server to delete one employee card recharge commission. The upload
 * record is wrapped in a request parameter and turned into a JSON body, then posted. The reply is
 * logged and passed to the shared response parser. The request object carries both the record and
 * its body from one step to the next.
 */
using System.Collections.Generic;
using System.Linq;

using GarviTro;
using ObleTra.Common;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.EvsaNo;
using QuaviNex.Log;
using QuaviNex.Common;
using GarviTro.Common;

namespace ObleTra.API.EmpInfoManager.APIEmpCardCom
{
    /// <summary>
    /// 删除员工卡充值提成数据上传
    /// </summary>
    public class APIDeleteEmpCardRechargeCommission
    {
        /// <summary>
        /// 删除员工卡充值提成数据上传
        /// </summary>
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            // A null record sends no request and deletes no local record.
            if (jlModel == null)
            {
                return;
            }
            HttpRequestParam vl_httpParam = new HttpRequestParam();
            vl_httpParam.jlModel = jlModel;
            //根据待上传的数据生成json字符串
            vl_httpParam.jsonParam = getJsonParam(vl_httpParam);


            // When a JSON body exists, the record is posted and the method returns here, so the
            // local deletion below runs only when no body was built.
            if (vl_httpParam.jsonParam != null)
            {
                parseResponseData(vl_httpParam);
                return;
            }
            //删除数据

            WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
        }

        /// <summary>
        /// 根据待上传的数据生成json字符串
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private static string getJsonParam (object model)
        {
            // The caller passes the HttpRequestParam built in UploadDataInfoWeb, and its jlModel
            // supplies every value.
            HttpRequestParam param = model as HttpRequestParam;
            Dictionary<string, object> d = new Dictionary<string, object>();

            d.Add(WebSystemManager.c_yhid, param.jlModel.i_operator_pk);

            d.Add(WebSystemManager.c_yhmc, param.jlModel.v_operator_name);
            d.Add(WebSystemManager.c_scode, WebSystemManager.Instance.getScode());

            List<int> idList = new List<int>();
            // v_info holds the single id to delete; it goes out as a one-element array under the
            // ids key.
            idList.Add(param.jlModel.v_info.ConvertStringToInt());

            d.Add(WebSystemManager.c_ids, idList.ToArray());


            string jsonStr = JsonHelper.ToJson(d);

            return jsonStr;
        }

        /// <summary>
        /// 提交数据并解析返回数据
        /// </summary>
        /// <param name="o"></param>
        private static void parseResponseData(object o)
        {
            string address = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "users/TZPortListGardenCommAction.ashx";

            HttpRequestParam param = o as HttpRequestParam;

            string httpJson = param.jsonParam;

            LogHelper.WriteDebugLog(typeof(APIDeleteEmpCardRechargeCommission), "服务器地址：" + address + "，提交数据：" + httpJson);

            string responseJson = HttpRequestManager.HttpPostRequest(param, address);

            LogHelper.WriteDebugLog(typeof(APIDeleteEmpCardRechargeCommission), "服务器地址：" + address + "，返回数据：" + responseJson);

            // The reply is read as a flat key/value map. A null or empty map ends processing
            // before the shared parse or any failure log.
            var jObject = JsonHelper.FromJson<Dictionary<string, object>>(responseJson);

            if (jObject == null || jObject.Count == 0)
            {
                return;
            }

            WebSystemManager.Instance.parseResponseData(responseJson, param);

            // n_code is compared as a string: "0" returns quietly, and any other value is logged
            // together with the server's msg.
            string isSuccess = WebSystemManager.getDicValue(jObject, "n_code");

            if (isSuccess == "0")
            {
                return;
            }

            string msg = WebSystemManager.getDicValue(jObject, "msg");

            LogHelper.WriteDebugLog(typeof(APIDeleteEmpCardRechargeCommission), "上传失败，返回码：" + isSuccess + "，信息：" + msg);
        }
    }

}
