/*
 * Sends every goods commission entry that shares a model type, item type and owner with the entry
 * named in an upload record to the remote batch update endpoint. UploadDataInfoWeb first has
 * HttpRequestParamJson build the JSON body. If no body can be built, the upload record is deleted.
 * Otherwise ParseDataInfoWeb posts the body and checks the reply. A successful reply's content
 * goes through parseDataResult to the goods commission parser.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.API.GoodInfoManager;
using ObleTra.Common;
using ObleTra.EvsaNo;
using static QuaviNex.Common.JsonHelper;
using static QuaviNex.Log.LogHelper;
using static ObleTra.EvsaNo.WebSystemManager;

namespace ObleTra.API.EmpInfoManager
{
    public class APIEmpBatchUpdateEnabledGoodsCommission
    {
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            // A null record is ignored, with no request and no deletion.
            if (jlModel == null)
            {
                return; 
            }

            HttpRequestParam o = new HttpRequestParam();
            o.jlModel = jlModel; 

            //生产json 提交参数
            o.jsonParam = APIEmpBatchUpdateEnabledGoodsCommission.HttpRequestParamJson(o);
            if (o.jsonParam == null)
            {
                // A null body means the commission entry, its employee or duty, or its entry list
                // was not found, so the record is removed instead of being sent.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            APIEmpBatchUpdateEnabledGoodsCommission.ParseDataInfoWeb(o);
            return; 
            
        }

        /// <summary>
        /// 解析请求数据
        /// </summary>
        /// <param name="o"></param>
        private static void ParseDataInfoWeb(object o)
        {
            // The endpoint URL is the configured protocol and address followed by this fixed API
            // path.
            string jsonParamValue = ZENRAREN_HTTP_API_PROTOCOL + ZENRAREN_HTTP_API_ADDRESS + "/api/emp/batchUpdateEnabledGoodsCommission";
            string jsonParam = (o as HttpRequestParam).jsonParam;

            WriteDebugLog(typeof(APIEmpBatchUpdateEnabledGoodsCommission), "[Step5]=>" + "API地址" + "," + jsonParamValue + ",提交的数据==" + jsonParam);

            string resultMsg = HttpRequestManager.HttpPostRequest(o as HttpRequestParam, jsonParamValue);

            WriteDebugLog(typeof(APIEmpBatchUpdateEnabledGoodsCommission), "[Step5]=>" + "API地址" + "," + jsonParamValue + ",返回的数据==" + resultMsg);

            Dictionary<string, object> RemoteDic = resultMsg.FromJson<Dictionary<string, object>>();
            // An empty or unparseable reply ends processing here, so neither parseResponseData nor
            // the status check runs.
            if (RemoteDic == null || RemoteDic.Count == 0)
            {
                return;
            }

            // This runs on the whole reply before the status is read, so it runs for failure codes
            // as well as success.
            WebSystemManager.Instance.parseResponseData(resultMsg, o as HttpRequestParam);

            String i_code = ObleTra.EvsaNo.WebSystemManager.getDicValue(RemoteDic, "i_code"); //状态 1成功
            // Only the string "1" counts as success, and then the v_value content is parsed. Any
            // other code, including a missing one, is just logged with its message.
            if (i_code == "1")
            {
                parseDataResult(ObleTra.EvsaNo.WebSystemManager.getDicValue(RemoteDic, "v_value")); //内容
            }
            else
            {
                String v_message = ObleTra.EvsaNo.WebSystemManager.getDicValue(RemoteDic, "v_message"); //消息
                WriteDebugLog(typeof(APIEmpBatchUpdateEnabledGoodsCommission), "[Step12]=>返回状态==" + i_code + ",返回消息==" + v_message);
            }
        }

        /// <summary>
        /// 解析远程响应数据
        /// </summary>
        /// <param name="dataString"></param>
        public static void parseDataResult(string dataString)
        {
            APIGoodCommission.parseDataResult(dataString);
        }

        /// <summary>
        /// 生产json 提交参数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string HttpRequestParamJson(object o)
        {
            string jsoninfo = null;
            var jlModel = (o as HttpRequestParam).jlModel as web_sjscjl;
            // The record's v_info holds the commission entry's key as text and is converted to an
            // int for the lookup.
            emp_goods_push_money pushMoneyModel = EmployeeManager.Instance.GetItemPushMoneyModel(DataExtensions.ConvertStringToInt(jlModel.v_info));
            if (pushMoneyModel == null)
            {
                return null;
            }

            string emp_no = "";

            // When i_model_type is 0, i_model_pk is an employee key and the employee's v_no is
            // used. Any other value treats i_model_pk as a duty key and uses the duty's v_no.
            if (pushMoneyModel.i_model_type == 0)
            {
                var empinfo = EmployeeManager.Instance.GetEmployeeInfoModel((int)pushMoneyModel.i_model_pk);
                if (empinfo == null)
                {
                    return null;
                }
                emp_no = empinfo.v_no;
            }
            else
            {
                var dutyinfo = GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModel((int)pushMoneyModel.i_model_pk);
                if (dutyinfo == null)
                {
                    return null;
                }
                emp_no = dutyinfo.v_no;
            }

            // This fetches every entry with the same model type, item type and owner key, so one
            // upload record sends the owner's whole set of entries, not only the entry it names.
            IList<emp_goods_push_money> infoModels = EmployeeManager.Instance.GetItemPushMoneyLists((int)pushMoneyModel.i_model_type, (int)pushMoneyModel.i_item_type, (int)pushMoneyModel.i_model_pk);
            if (infoModels == null || infoModels.Count == 0)
            {
                return null;
            }

            Dictionary<string, object> Remotejson = new Dictionary<string, object>();
            Remotejson.Add("i_scode", WebSystemManager.Instance.getScode());//s_code
            Remotejson.Add("i_operator_pk", jlModel.i_operator_pk);//操作者主键
            Remotejson.Add("v_operator_name", jlModel.v_operator_name);//操作者名称

            //KEY 0, VALUE MAP
            var jsonMapArray = new List<Dictionary<string, object>>();
            Dictionary<string, object> jsonMap = null;

            foreach (emp_goods_push_money bytes in infoModels)
            {
                jsonMap = new Dictionary<string, object>();

                // Each entry carries the same owner number resolved above.
                jsonMap.Add("v_emp_no", emp_no);//v_emp_no

                //*? item
                jsonMap.Add("v_item_no", bytes.v_item_no);

                // A rate or amount that is not set is sent as null; otherwise each is sent as a
                // string with two decimals, e.g. 3.5 becomes "3.50".
                jsonMap.Add("f_fzdktc_rato", bytes.f_fzdktc_rato?.ToString("#0.00"));
                jsonMap.Add("f_fzdktc_money", bytes.f_fzdktc_money?.ToString("#0.00"));
                
                jsonMap.Add("i_fzdktc_type", bytes.i_fzdktc_type);

                jsonMap.Add("i_enabled", bytes.i_enabled);

                //?* pk
                if (bytes.i_web_id != 0)
                {
                    jsonMap.Add("i_web_id", bytes.i_web_id);
                }
                jsonMap.Add("i_pk", bytes.pk);

                jsonMap.Add("i_model_type", bytes.i_model_type);

                jsonMapArray.Add(jsonMap);
            }

            // The entries go as an array under front_data, next to the scode and operator fields.
            Remotejson.Add("front_data", jsonMapArray);// 商品提成数据

            jsoninfo = Remotejson.ToJson();
            return jsoninfo;
        }
    }
}
