/*
 * Uploads one cached web record's JSON to a remote endpoint and writes the commission identifiers
 * returned by the server back onto local commission records. UploadDataInfoWeb is the entry point:
 * it takes the payload from the record and posts it through PostUploadData, or deletes the cached
 * record when there is no payload. A response with state "200" passes its results to
 * SaveEmpInfoCopy. SaveEmpInfoCopy matches each returned item to a local commission by type, duty
 * or employee key, and start amount, then persists the new web id and version.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;
using ObleTra.Common;
using GarviTro.Common;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using Newtonsoft.Json;

namespace ObleTra.API.EmpInfoManager.APIEmpAchievementCom
{
    public class APIUpdateEmpAchievementComminssionCopy
    {
        #region ===========外网上传=================

        /// <summary>
        /// 上传信息
        /// </summary>
        public static void UploadDataInfoWeb( web_sjscjl jlModel)
        {
            // A null record is ignored, so nothing is posted and nothing is deleted.
            if (jlModel == null)
            {
                return;
            }

            #region ========上传参数设置===========
            HttpRequestParam param = new HttpRequestParam();

            param.jlModel = jlModel;
            #endregion

            #region ========调用接口===========

            // Only a null payload skips the upload; an empty string is still posted.
            param.jsonParam = createJsonData(param);

            if (param.jsonParam != null)
            {
                // The cached record is deleted only on the null-payload path below, never after a
                // post.
                PostUploadData(param);
                return;
            }

            // 没有需要上传的数据 删除缓存中对应的Web数据
            WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);

            #endregion
        }


        #endregion


        #region 辅助方法

        /// <summary>
        /// 调用上传接口并解析结果
        /// </summary>
        private static void PostUploadData(object param)
        {
            HttpRequestParam requestParam = (HttpRequestParam)param;

            // The URL is protocol, host address and endpoint path joined with no separator, so
            // each part must carry its own slashes.
            string apiUrl = $"{WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL}{WebSystemManager.ZENRAREN_HTTP_API_ADDRESS}{ConstParam.API_GET_UPDATE_EMP_ACHIEVEMENT_COM}";

            LogHelper.WriteDebugLog(typeof(APIUpdateEmpAchievementComminssionCopy), $" UploadDataInfoWeb 接口=={apiUrl}    json===={requestParam.jsonParam}");

            string jsonAchievementComResultData = HttpRequestManager.HttpPostRequest(requestParam, apiUrl);

            LogHelper.WriteDebugLog(typeof(APIUpdateEmpAchievementComminssionCopy), $" UploadDataInfoWeb 接口=={apiUrl}    jsonData==={jsonAchievementComResultData}");

            // 解析结果集
            Dictionary<string, object> dicData = JsonHelper.FromJson<Dictionary<string, object>>(jsonAchievementComResultData);

            //先判断是否存在请求不成功的情况
            if (dicData == null || dicData.Count == 0)
            {
                return;
            }

            //解析结果数据
            WebSystemManager.Instance.parseResponseData(jsonAchievementComResultData, requestParam);

            string state = WebSystemManager.getDicValue(dicData, "state");

            // Only the exact string "200" counts as success; any other state, including a missing
            // one, falls through to the error log.
            if (String.Equals(state, "200"))
            {
                // 解析具体的佣金数据
                SaveEmpInfoCopy(WebSystemManager.getDicValue(dicData, "results"));
                return;
            }

            //发生错误 打印错误代码
            string msg = WebSystemManager.getDicValue(dicData, "msg");

            LogHelper.WriteDebugLog(typeof(APIUpdateEmpAchievementComminssionCopy), $" UploadDataInfoWeb state=={state}    msg=={msg}");
        }

        /// <summary>
        /// 保存员工佣金到本地
        /// </summary>
        private static void SaveEmpInfoCopy(object param)
        {
            // The caller passes the "results" value, which is cast to string here and then
            // deserialized as a list.
            List<EmpCardComCopyParam> list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<EmpCardComCopyParam>>((string)param);

            if (list == null || list.Count <= 0)
            {
                return;
            }

            int id = 0;

            // A null list from any of these three lookups is replaced with an empty one, so every
            // item finds no match and is skipped instead of failing.
            var dataLocComList = EmployeeManager.Instance.GetPerformanceCommissionModelList();
            if (dataLocComList == null)
            {
                dataLocComList = new List<emp_performance_commission>();
            }

            List<emp_staff_info> empInfoList = EmployeeManager.Instance.GetAllEmployeeInfoModelLists(0);
            if (empInfoList == null)
            {
                empInfoList = new List<emp_staff_info>();
            }

            List<base_duty_info> modelNoInfoList = GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModelList();
            if (modelNoInfoList == null)
            {
                modelNoInfoList = new List<base_duty_info>();
            }

            foreach (var item in list)
            {
                // 根据web提交的记录 更新对应额本地数据   key  根据类型、职务或员工id、起始金额  确定唯一记录
                if (item.type == "1")
                {
                    var modelItem = modelNoInfoList.FirstOrDefault(o => o.v_no == item.modelNo);
                    if (modelItem == null)
                        continue;

                    id = modelItem.pk;
                }
                else
                {
                    var empItem = empInfoList.FirstOrDefault(o => o.v_no == item.modelNo);
                    if (empItem == null)
                        continue;

                    id = empItem.pk;
                }

                // 获取对应 数据 根据 key 查找数据 并修改
                var comItem = dataLocComList.FirstOrDefault(o => o.i_type == item.type.ConvertStringToInt() && o.i_staff_pk == id && o.f_start_money == item.startMoney.ConvertStringToDecimal());

                // Items with no matching local row are dropped without logging.
                if (comItem == null)
                    continue;

                // 转换信息
                comItem.i_web_id = item.webId.ConvertStringToInt();
                comItem.i_version = item.version.ConvertStringToInt();

                EmployeeManager.Instance.UpdatePerformanceCommission(comItem);
            }
        }

        /// <summary>
        /// 获取上传的json字符串
        /// </summary>
        private static string createJsonData(object param)
        {
            HttpRequestParam heRequestParam = param as HttpRequestParam;
            // The record's v_info is returned unchanged as the request body.
            return heRequestParam.jlModel.v_info;
        }
        #endregion
    }
}
