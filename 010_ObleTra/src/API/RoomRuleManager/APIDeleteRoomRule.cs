/*
 * Sends a delete request for one room rule to the web API, driven by an upload record.
 * DeleteRoomRule builds a JSON body from the record through getDeleteRoomRuleParam. If a body
 * comes back, it posts it through DeleteRoomRuleDataThreadMethod; if not, it removes the local
 * record by its pk. The post step logs the URL, body and reply. It then passes any non-empty
 * parsed reply to WebSystemManager.parseResponseData and logs the message when the reply's result
 * is not "success".
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ObleTra.Common;
using ObleTra.EvsaNo;


using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;

using QuaviNex.Common;
using QuaviNex.Log;


using ObleTra.API.RoomRuleManager;

namespace ObleTra.API.RoomRuleManager
{
    //删除房间规则
    public class APIDeleteRoomRule
    {

        #region 修改接口数据

        //删除数据
        public static void DeleteRoomRule(web_sjscjl jlModel)
        {
            if(jlModel == null)
            {
                return;
            }

            // The pk is read up front so the fallback branch below can remove the record by it.
            int sjscjl_pk = jlModel.pk;

            HttpRequestParam param = new HttpRequestParam();
            param.jlModel = jlModel;
            param.jsonParam = getDeleteRoomRuleParam(param);

            // A null body skips the API call entirely and removes the upload record instead.
            if(param.jsonParam != null)
            {
                DeleteRoomRuleDataThreadMethod(param);
            }
            else
            {
                WebUploadRecordManager.Instance.DeleteWebSjscjl(sjscjl_pk);
            }

        }

        //拼接参数
        public static string getDeleteRoomRuleParam(HttpRequestParam param)
        {
            if(param == null || param.jlModel == null)
            {
                return null;
            }

            Dictionary<string, Object> d = new Dictionary<string, object>();
            d.Add("scode", WebSystemManager.Instance.getScode());

            // v_info becomes the only element of pkArray, so each call asks the server to delete
            // exactly one key.
            List<string> list = new List<string>();
            list.Add(param.jlModel.v_info);
            Array pkArray = list.ToArray();
            d.Add("pkArray", pkArray);

            d.Add("i_operator_pk", param.jlModel.i_operator_pk);

            d.Add("v_operator_name", param.jlModel.v_operator_name);
      
            string str = JsonHelper.ToJson(d);
            return str;
        }

        public static void DeleteRoomRuleDataThreadMethod(HttpRequestParam param)
        {
            if(param == null)
            {
                return;
            }

            string jsonParam = param.jsonParam;
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/http/deleteData";

            LogHelper.WriteDebugLog(typeof(APIDeleteRoomRule), "DeleteRoomRule:" + url + "\n" +
                                                                "param:" + jsonParam);

            string result = HttpRequestManager.HttpPostRequest(param, url);//有data返回

            LogHelper.WriteDebugLog(typeof(APIDeleteRoomRule), "DeleteRoomRule:" + url + "\n" +
                                                                "result:" + result);

            Dictionary<string, Object> dic = JsonHelper.FromJson<Dictionary<string, Object>>(result);
            // An empty or unparsable reply returns here, before parseResponseData, so such replies
            // are never passed on.
            if (dic == null || dic.Count == 0)
            {
                return;
            }

            WebSystemManager.Instance.parseResponseData(result, param);

            string apiResult = WebSystemManager.getDicValue(dic, "result");


            // Only the exact string "success" counts as success; any other result value falls
            // through to the failure log.
            bool bIsSuccess = (apiResult == "success");

            if (bIsSuccess)//处理成功
            {
                return;
            }

            //处理失败
            string errorMessage = WebSystemManager.getDicValue(dic, "message");
            // Failure is only written to the debug log; the method returns nothing its caller
            // could check.
            LogHelper.WriteDebugLog(typeof(APIDeleteRoomRule), "DeleteRoomRule failed:" + apiResult + "\n" +
                                                                "message:" + errorMessage);

        }



        #endregion


    }
}
