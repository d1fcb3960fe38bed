/*
 * Sends the changed settings of one gate hardware record to a remote HTTP API and writes the
 * identifiers the server returns back into the local record. UpdateMdzSysParamsHardware takes an
 * upload record, builds the JSON body with getUpdateMdzSysParamsHardwareParam, and then either
 * posts it or deletes the upload record. UpdateMdzSysParamsHardwareDataThreadMethod runs on the
 * caller's thread; it logs the request and the response, passes every non-empty response to
 * WebSystemManager, and on a success code hands the info payload to parseUpdateDataResult. That
 * method finds the local gate record and saves the returned web id and version.
 */
using System.Collections.Generic;
using GarviTro.BLL.WebUploadRecordManagement;
using ObleTra.EvsaNo;
using ObleTra.Common;
using System.Runtime.CompilerServices;
using QuaviNex.Log;
using GarviTro.BLL.BaseDataManagement;

namespace ObleTra.API.SysParamsHardwareManager.MdzHardware
{
    public class APIUpdateMdzSysParamsHardware
    {

        //更新门闸硬件系统参数
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateMdzSysParamsHardware(GarviTro.web_sjscjl jlModel)
        {
            if (jlModel == null)
                return;

            HttpRequestParam param;

            param = new HttpRequestParam();

            param.jlModel = jlModel;
            param.jsonParam = getUpdateMdzSysParamsHardwareParam(param);

            // A null body means the gate record named by v_info was not found. The pending upload
            // record keyed by pk is then deleted instead of posted.
            if (param.jsonParam != null)
            {
                UpdateMdzSysParamsHardwareDataThreadMethod(param);
            }
            else
            {
                var uploadRecordManagement = WebUploadRecordManager.Instance;

                uploadRecordManagement.DeleteWebSjscjl(jlModel.pk);
            }

        }

        //组装门闸参数更新请求数据
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getUpdateMdzSysParamsHardwareParam(HttpRequestParam param)
        {

            string result = null;
            Dictionary<string, dynamic> dicParam;

            if (param != null && param.jlModel != null)
            {
                GarviTro.base_mdz_info model = null;

                // The upload record's v_info is used as the local gate ID for this lookup.
                model = GarviTro.BLL.BaseDataManagement.AccessGateManager.Instance.GetMdzInfoSetModelByID(param.jlModel.v_info);

                if (model != null)
                {
                    dicParam = new Dictionary<string, dynamic>();

                    dicParam.Add(ZenrarenCondition.i_uid, WebSystemManager.Instance.getScode());

                    dicParam.Add(ZenrarenCondition.v_id, model.v_id);

                    dicParam.Add(ZenrarenCondition.i_web_id, model.i_web_id);

                    // No update data is sent with this request; the key is present with an empty
                    // string.
                    dicParam.Add(ZenrarenCondition.v_update_data, "");

                    dicParam.Add(ZenrarenCondition.v_remark, model.v_remark);

                    dicParam.Add(ZenrarenCondition.i_operator_pk, param.jlModel.i_operator_pk);
                    dicParam.Add(ZenrarenCondition.v_operator_name, param.jlModel.v_operator_name);

                    string dataString;
                    dataString = QuaviNex.Common.JsonHelper.ToJson(dicParam);

                    result = dataString;
                }
            }


            // Returns null when param, its jlModel or the gate record is missing. The caller
            // treats that null as its signal to delete the upload record.
            return result;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateMdzSysParamsHardwareDataThreadMethod(HttpRequestParam param)
        {
            if (param == null)
            {
                return;
            }


            string postData;

            postData = param.jsonParam;

            Dictionary<string, dynamic> dicResult = null;

            string requestURL;

            requestURL = ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + WebAPIURL.UpdateMdzParam;

            LogHelper.WriteDebugLog(typeof(APIUpdateMdzSysParamsHardware), "修改门驻接口----" + requestURL + "----postData-------" + postData);

            // postData is used only in the log line; the request receives the whole param object.
            string responseData = HttpRequestManager.HttpPostRequest(param, requestURL);

            LogHelper.WriteDebugLog(typeof(APIUpdateMdzSysParamsHardware), "修改门驻接口----" + requestURL + "----result-------" + responseData);

            dicResult = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, dynamic>>(responseData);

            // A null or empty response dictionary ends the method here, before parseResponseData
            // is called.
            if (dicResult == null || dicResult.Count == 0)
            {
                return;
            }

            // Runs for every non-empty response, before the return code is checked.
            ObleTra.EvsaNo.WebSystemManager.Instance.parseResponseData(responseData, param);

            string  ssssss = ObleTra.EvsaNo.WebSystemManager.getDicValue(dicResult, WebDicKeys.ReturnInfo);


            // Any return code other than ReturnSucceed is only logged, together with the code and
            // the server message.
            if (ssssss == WebDicKeys.ReturnSucceed)
            {
                string v_info = ObleTra.EvsaNo.WebSystemManager.getDicValue(dicResult, WebDicKeys.Info);

                parseUpdateDataResult(v_info);
            }
            else
            {
                string returnMsg = ObleTra.EvsaNo.WebSystemManager.getDicValue(dicResult, WebDicKeys.ReturnMsg);

                LogHelper.WriteDebugLog(typeof(APIUpdateMdzSysParamsHardware), "修改门驻接口----失败-------" + ssssss + "-------" + returnMsg);
            }

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResult(string dataString)
        {
            Dictionary<string, dynamic> dicResult = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, dynamic>>(dataString);


            int web_id;
            // The record is found by the returned ColumnID, converted to int. This lookup uses
            // GetMdzInfoSetModel, not the by-ID lookup used when the request body was built.
            web_id = GarviTro.Common.DataExtensions.ConvertStringToInt(ObleTra.EvsaNo.WebSystemManager.getDicValue(dicResult, WebDicKeys.ColumnID));

            GarviTro.base_mdz_info model;

            model = GarviTro.BLL.BaseDataManagement.AccessGateManager.Instance.GetMdzInfoSetModel(web_id);

            if (model == null)
            {
                return;
            }

            // i_web_id and i_version are overwritten from the response and then saved together by
            // UpdateMdzInfoSet.
            model.i_web_id = GarviTro.Common.DataExtensions.ConvertStringToInt(WebSystemManager.getDicValue(dicResult, WebDicKeys.i_web_id));

            model.i_version = GarviTro.Common.DataExtensions.ConvertStringToInt(WebSystemManager.getDicValue(dicResult, WebDicKeys.i_version));



            GarviTro.BLL.BaseDataManagement.AccessGateManager.Instance.UpdateMdzInfoSet(model);

        }


    }
}
