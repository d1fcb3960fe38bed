// directives 1
using System.Collections.Generic;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.ParamManager;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;
using System.Runtime.CompilerServices;

namespace ObleTra.API.ServiceTypeManager
{
    /// <summary>
    /// 变更服务类型
    /// </summary>
    public class APIUpdateServiceType
    {
        /// <summary>
        /// 接口：服务类型变更
        /// </summary>
        /// <param name="jlModel"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateServiceType(GarviTro.web_sjscjl jlModel)
        {
            // A null record is ignored entirely: nothing is posted and no upload record is
            // deleted.
            if (jlModel == null)
            {
                return;
            }

            // One request object carries the record and its built JSON through SendRequest, into
            // the HTTP post and into the shared response parser.
            HttpRequestParam commonRequestParam = new HttpRequestParam();
            commonRequestParam.jlModel = jlModel;
            // 创建参数
            commonRequestParam.jsonParam = BuildParamString(commonRequestParam);

            // A null parameter string means the goods type named by the record was not found
            // locally, so the upload record is deleted by its pk instead of being posted.
            if (commonRequestParam.jsonParam != null)
            {
                // 请求
                SendRequest(commonRequestParam);
            }
            else
            {
                //删除明细
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SendRequest(HttpRequestParam commonRequestParam)
        {
            string paramsString = commonRequestParam.jsonParam;

            // The endpoint is the protocol and address from WebSystemManager joined directly with
            // the fixed service-type path.
            string apiUrl = EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/api/ServiceType/UpdateServiceType";

            LogHelper.WriteDebugLog(typeof(APIUpdateServiceType), "apiUrl:" + apiUrl + ",paramsString:" + paramsString);

            // 请求
            string responseData = HttpRequestManager.HttpPostRequest(commonRequestParam, apiUrl);

            LogHelper.WriteDebugLog(typeof(APIUpdateServiceType), "apiUrl:" + apiUrl + ",responseData:" + responseData);

            // 请求后处理
            Dictionary<string, object> dicResult = JsonHelper.FromJson<Dictionary<string, object>>(responseData);
            // An empty or unparseable response stops here, before the shared parser runs, and the
            // local version stays unchanged.
            if (dicResult == null || dicResult.Count == 0)
            {
                return;
            }

            // Every non-empty response goes through the shared parser before the result field is
            // checked, whether the call succeeded or not.
            EvsaNo.WebSystemManager.Instance.parseResponseData(responseData, commonRequestParam);

            string result = EvsaNo.WebSystemManager.getDicValue(dicResult, "result");
            // 验证返回结果是否正确
            if (result == "ok")
            {
                // Only a result of exactly "ok" (case-sensitive) passes the data field on to
                // update the local version.
                UpdateLocalVersion(EvsaNo.WebSystemManager.getDicValue(dicResult, "data"));
            }
            else
            {
                // On failure, only the result and the server's describe text are logged, and the
                // upload record is left as it is.
                string describe = EvsaNo.WebSystemManager.getDicValue(dicResult, "describe");
                LogHelper.WriteDebugLog(typeof(APIUpdateServiceType), "result:" + result + ",describe:" + describe);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateLocalVersion(string data)
        {
            // The data field is parsed into a version object that holds the goods type number and
            // its new version.
            ParamManager.ResultParam.VersionParam versionParam = JsonHelper.FromJson<ParamManager.ResultParam.VersionParam>(data);
            if (versionParam == null)
            {
                return;
            }

            // 类型数据
            GarviTro.base_goods_type goodsType = GoodsManagement.Instance.GetGoodsTypeModel(versionParam.no, 0);
            // If the returned type number matches no local goods type, the version update is
            // skipped without logging.
            if (goodsType != null)
            {
                // The version string is converted to an int before the whole goods type record is
                // written back.
                goodsType.i_version = versionParam.version.ConvertStringToInt();
                GoodsManagement.Instance.UpdateGoodsType(goodsType);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string BuildParamString(HttpRequestParam commonRequestParam)
        {
            GarviTro.web_sjscjl jlModel = commonRequestParam.jlModel;

            // 类型数据
            GarviTro.base_goods_type goodsType = GoodsManagement.Instance.GetGoodsTypeModel(jlModel.v_info, 0);
            // Returning null tells UpdateServiceType to delete the upload record rather than send
            // a request.
            if (goodsType == null)
            {
                return null;
            }

            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add("i_operator_pk", jlModel.i_operator_pk);
            dicParam.Add("v_operator_name", jlModel.v_operator_name);
            // v_code comes from WebSystemManager's getScode, not from the record or the goods
            // type.
            dicParam.Add("v_code", EvsaNo.WebSystemManager.Instance.getScode());
            dicParam.Add("v_no", goodsType.v_no);
            dicParam.Add("v_name", goodsType.v_name);
            dicParam.Add("v_parent_no", goodsType.v_parent_no);
            dicParam.Add("i_sort_num", goodsType.i_sort_num);
            dicParam.Add("i_support_mem_card", goodsType.i_support_mem_card);
            dicParam.Add("i_small_items", goodsType.i_small_items);

            // The dictionary keys become the JSON field names the server receives, so renaming a
            // key changes the request contract.
            string paramsString = JsonHelper.ToJson(dicParam);
            return paramsString;
        }
    }
}
