/*
 * Sends a duty record to a remote HTTP API and stores the version number the server returns.
 * AddDuty builds a JSON body from the upload record and the local duty it names, then posts it. On
 * success, UpdateDutyVersion writes the returned version back into the local duty. If the duty
 * cannot be found, the upload record is deleted instead of posted. One HttpRequestParam carries
 * the record and its JSON through every step.
 */
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.EvsaNo;


namespace ObleTra.API.DutyManager
{
    /// <summary>
    /// 新增任务数据 API
    /// </summary>
    public class APIAddDuty
    {
        /// <summary>
        /// 新增任务数据
        /// </summary>
        public static void AddDuty(web_sjscjl jlModel)
        {
            // A null record is ignored, and nothing is posted or deleted.
            if(jlModel == null) return;

            HttpRequestParam query = new HttpRequestParam();
            query.jlModel = jlModel;
            // This must run before PostDuty, because PostDuty reads query.jsonParam and passes
            // query to the HTTP call.
            query.jsonParam = getJsonParam(query);

            if(query.jsonParam != null)
            {
                PostDuty(query);
                return;
            }

            // This runs only when getJsonParam returned null, meaning v_info matched no local
            // duty, so the record is dropped without a request.
            WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
        }

        private static string getJsonParam(HttpRequestParam query)
        {
            GarviTro.BLL.BaseDataManagement.DutyManager dm = GarviTro.BLL.BaseDataManagement.DutyManager.Instance;
            EvsaNo.WebSystemManager  wm = EvsaNo.WebSystemManager.Instance;


            // The record's v_info is used as the key for the local duty lookup.
            base_duty_info duty = dm.GetDutyInfoModel(query.jlModel.v_info);
            if(duty == null)
            {
                return null;
            }
            System.Collections.Generic.Dictionary<string, object> dic = new System.Collections.Generic.Dictionary<string, object>();
            dic.Add("i_operator_pk", query.jlModel.i_operator_pk);
            dic.Add("v_operator", query.jlModel.v_operator_name);
            dic.Add("scode", wm.getScode());
            dic.Add("v_no", duty.v_no);
            dic.Add("v_name", duty.v_name);
            dic.Add("i_sort_num", duty.i_sort_num);

            string data = QuaviNex.Common.JsonHelper.ToJson(dic);


            return data;
        }

        private static void PostDuty(HttpRequestParam query)
        {
            string jsonParam = query.jsonParam;

            //产生接口请求地址
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/plans";
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIAddDuty), "url =" + url + " jsonParam =" + jsonParam);
            //返回值
            string responseData = HttpRequestManager.HttpPostRequest(query, url);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIAddDuty), "url =" + url + " responseData =" + responseData);


            //检测结果
            System.Collections.Generic.Dictionary<string, object> responseValue = QuaviNex.Common.JsonHelper.FromJson<System.Collections.Generic.Dictionary<string, object>>(responseData);
            // An empty or unparsable response stops here, before parseResponseData or any version
            // update.
            if(responseValue == null || responseValue.Count == 0) return;

            WebSystemManager.Instance.parseResponseData(responseData, query);

            //检测返回代码
            string returnCode = WebSystemManager.getDicValue(responseValue, "error");
            // An "error" value of "0" means success, and "data" then holds a JSON object with the
            // duty's no and version.
            if(returnCode == "0")
            {
                UpdateDutyVersion(WebSystemManager.getDicValue(responseValue, "data"));
                return;
            }
            else
            {
                string error = WebSystemManager.getDicValue(responseValue, "message");
                // A failure is only logged here, and the local duty is left unchanged.
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APIAddDuty), "error =" + returnCode + " message =" + error);
            }
        }

        //表示该方法在进行JIT编译时不进行内联展开优化。
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void UpdateDutyVersion(string versionJson)
        {
            ParamManager.ResultParam.VersionParam rsmMv = QuaviNex.Common.JsonHelper.FromJson<ParamManager.ResultParam.VersionParam>(versionJson);

            GarviTro.BLL.BaseDataManagement.DutyManager dm = GarviTro.BLL.BaseDataManagement.DutyManager.Instance;
            // The duty is looked up again by the number the server returns in "data".
            base_duty_info duty = dm.GetDutyInfoModel(rsmMv.no);
            if(duty != null)
            {
                // The version string from the response is converted to an int and saved with the
                // duty.
                duty.i_version = rsmMv.version.ConvertStringToInt();
                dm.UpdateDutyInfo(duty);
            }
        }
    }
}
