/*
 * Posts the JSON stored on an upload record to the web API and applies the reply to local
 * commission rows. UploadDataInfoWeb sends the record through UploadData, or deletes the record
 * when it has no JSON. UploadData builds the URL, posts, logs the exchange, and on code "200"
 * passes the "data" field to parseDataResult. parseDataResult matches each returned entry to a
 * duty (modelType "1") or an employee by number. It then finds the push-money row by model pk,
 * type and item number and saves the returned web id and version.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using ObleTra.Common;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;

namespace ObleTra.API.ServiceInfoManager
{
    public class APIServerCommissionCopy
    {
        /// <summary>
        /// 回传佣金复制的记录
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            if (jlModel == null)
                return;

            HttpRequestParam httpParam = new HttpRequestParam();
            //必填字段
            httpParam.jlModel = jlModel;

            #region 组装回传的数据
            httpParam.jsonParam = jlModel.v_info;
            #endregion

            // A record with a non-null payload is posted and not deleted here; only a record whose
            // v_info is null reaches the delete below.
            if (httpParam.jsonParam != null)
            {
                UploadData(httpParam);
                return;
            }

            //删除记录
            WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
        }

        /// <summary>
        /// 发送佣金复制的数据并解析返回的结果
        /// </summary>
        private static void UploadData(HttpRequestParam o)
        {
            string jsonParam = o.jsonParam;
            // Protocol, address and endpoint name are joined with nothing between them, so any
            // separators must already be part of those values.
            string url = String.Concat(WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL, WebSystemManager.ZENRAREN_HTTP_API_ADDRESS, WebApiApiNameConstant.UploadSjscjl);

            //Log
            LogHelper.WriteDebugLog(typeof(APIServerCommissionCopy), String.Concat("url: ", url, " param: ", jsonParam));

            string result = HttpRequestManager.HttpPostRequest(o, url);

            //Log
            LogHelper.WriteDebugLog(typeof(APIServerCommissionCopy), String.Concat("url: ", url, " result: ", result));

            #region 解析返回的结果
            Dictionary<string, object> dic = JsonHelper.FromJson<Dictionary<string, object>>(result);
            // A null or empty dictionary ends processing here, before parseResponseData or any
            // code check runs.
            if (dic == null || dic.Count == 0)
                return;

            // The raw reply and request go to parseResponseData before the code is read, so it
            // runs for failure codes as well as success.
            EvsaNo.WebSystemManager.Instance.parseResponseData(result, o);

            string code = WebSystemManager.getDicValue(dic, "code");
            // The code is compared as a string, so only an exact "200" leads to parsing the data
            // field.
            if (code == "200")
            {
                parseDataResult(WebSystemManager.getDicValue(dic, "data"));
                return;
            }

            string message = WebSystemManager.getDicValue(dic, "msg");
            LogHelper.WriteDebugLog(typeof(APIServerCommissionCopy), String.Concat("code: ", code, " msg: ", message));
            #endregion
        }

        /// <summary>
        /// 接收销售后台推送的佣金数据的响应
        /// </summary>
        public static void parseDataResult(string dataString)
        {
            //解析server返回的数据
            //1：按照类型查找员工或职务
            //2：查找对应的提成记录，更新网络编号和版本

            List<EmpGoodsComCopyParam> comSyncList = JsonConvert.DeserializeObject<List<EmpGoodsComCopyParam>>(dataString);
            if (comSyncList == null || comSyncList.Count == 0)
                return;

            // Push-money rows, employees and duties are each loaded once before the loop, and
            // every entry is then matched against these in-memory lists.
            List<emp_goods_push_money> listPush = EmployeeManager.Instance.GetItemPushMoneyListsByItemType(0);
            if (listPush == null || listPush.Count == 0)
                listPush = new List<emp_goods_push_money>();

            #region 获取员工信息、职务信息
            List<emp_staff_info> list = EmployeeManager.Instance.GetAllEmployeeInfoModelLists(0);
            if (list == null)
                list = new List<emp_staff_info>();

            List<base_duty_info> listDuty = GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModelList();
            if (listDuty == null)
                listDuty = new List<base_duty_info>();

            base_duty_info mDutyModel = null;
            emp_staff_info model = null;
            #endregion

            emp_goods_push_money modelPushTemp = null;
            int modelPk = 0;

            foreach (var item in comSyncList)
            {
                // Any modelType other than "1" is looked up among employees; an entry whose number
                // matches no duty or employee is skipped.
                if (item.modelType == "1")
                {
                    mDutyModel = listDuty.FirstOrDefault(p => p.v_no == item.modelNo);
                    if (mDutyModel == null)
                        continue;

                    modelPk = mDutyModel.pk;
                }
                else
                {
                    model = list.FirstOrDefault(p => p.v_no == item.modelNo);
                    if (model == null)
                        continue;

                    modelPk = model.pk;
                }

                // The stored type is an int, so modelType is converted before comparing; a row is
                // found only when pk, type and item number all agree, and no row is created when
                // none matches.
                modelPushTemp = listPush.FirstOrDefault(p => p.i_model_pk == modelPk && p.i_model_type == item.modelType.ConvertStringToInt() && p.v_item_no == item.itemNo);

                if (modelPushTemp != null)
                {
                    // For example, webId "57" and version "3" set i_web_id to 57 and i_version to
                    // 3 before the row is saved.
                    modelPushTemp.i_web_id = item.webId.ConvertStringToInt();
                    modelPushTemp.i_version = item.version.ConvertStringToInt();

                    EmployeeManager.Instance.UpdateItemPushMoney(modelPushTemp);
                }
            }
        }
    }
}
