/*
 * Sends one work type's data to a remote HTTP API, driven by an upload-record entry, and stores
 * the version number the server returns. UpdateHandType builds a JSON body with
 * getUpdateHandTypeParam. If no body can be built, it deletes the upload record. Otherwise it
 * posts the body through UpdateHandTypeDataThreadMethod. On a success code, parseUpdateDataResult
 * writes the returned version onto the matching local work type. A single HttpRequestParam carries
 * the upload record and the JSON body through these steps.
 */
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.Common;
using ObleTra.ParamManager;
using ObleTra.EvsaNo;

namespace ObleTra.API.HandTypeManager
{
    #region 跟新工种信息    

    /// <summary>
    /// 跟新工种信息
    /// </summary>
    public class APIUpdateHandType
    {
        #region 结果上传记录日志方法

        /// <summary>
        /// 更新工种信息
        /// </summary>
        /// <param name="jlModel">结果上传记录日志模型</param>
        public static void UpdateHandType(web_sjscjl jlModel)
        {
            //如果结果上传记录是空直接返回
            if (jlModel == null) return;
            // The POST reads its body from param.jsonParam, so the JSON must be stored on param
            // before UpdateHandTypeDataThreadMethod runs.
            var param = new HttpRequestParam();
            param.jlModel = jlModel;
            param.jsonParam = getUpdateHandTypeParam(param);

            //工种不存在时删除上传记录
            if (param.jsonParam != null)
            {
                // The post runs on the calling thread here, so this call waits for the server's
                // response.
                UpdateHandTypeDataThreadMethod(param);
            }
            else
            {
                // jlModel is non-null at this point, so a null body means v_info matched no work
                // type; the upload record is removed rather than kept for another attempt.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }
        #endregion

        #region 获取工种信息Json

        /// <summary>
        /// 获取工种信息Json
        /// </summary>
        /// <param name="param">请求参数</param>
        public static string getUpdateHandTypeParam(HttpRequestParam param)
        {
            //如果是空直接返回
            if (param == null || param.jlModel == null)
            {
                return null;
            }

            //查询工种
            var model = HandManager.Instance.GetHandTypeModelByNo(param.jlModel.v_info);
            // v_info of the upload record holds the work type number used for this lookup.
            if (model == null)
            {
                return null;
            }

            //查询工种角色
            var jobr = HandManager.Instance.GetHandRoleModel(model.i_hand_role.Value);

            // The keys are the field names of the remote payload and go into the JSON exactly as
            // written.
            var dicModel = new Dictionary<string, object>();
            dicModel.Add("scode", WebSystemManager.Instance.getScode());
            dicModel.Add("no", model.v_no);
            dicModel.Add("name", model.v_name);

            // i_item_type decides which catalogue i_goods_pk is looked up in: 0 for service items,
            // 1 for single goods, 2 for packages. Any other value adds no item_no key at all, and
            // a missing catalogue entry sends an empty string.
            if (model.i_item_type == 0) //服务项目
            {
                var serverItem = GoodsManagement.Instance.GetServiceItemModel(model.i_goods_pk.Value);
                dicModel.Add("item_no", serverItem != null ? serverItem.v_no : "");
            }
            else if (model.i_item_type == 1) //单品
            {
                var goods = GoodsManagement.Instance.GetGoodsModel(model.i_goods_pk.Value);
                dicModel.Add("item_no", goods != null ? goods.v_no : "");
            }
            else if (model.i_item_type == 2) //套餐
            {
                var bdpackage = MarketingProgramManager.Instance.GetPackageDataModel(model.i_goods_pk.Value);
                dicModel.Add("item_no", bdpackage != null ? bdpackage.v_no : "");
            }

            // "f3" gives three decimals in the current culture, so 12.5 is sent as "12.500".
            dicModel.Add("spot_amt", model.f_goods_amount.Value.ToString("f3"));
            dicModel.Add("tickets_server_cycle", model.i_tickets_server_cycle);
            dicModel.Add("remark", model.v_remark);
            // hand_no is the number of the work type's role, or an empty string when the role is
            // not found.
            dicModel.Add("hand_no", jobr != null ? jobr.v_no : "");
            dicModel.Add("m_odd_numbers", model.i_xf_flag);
            dicModel.Add("m_operator", param.jlModel.i_operator_pk);
            dicModel.Add("m_operator_name", param.jlModel.v_operator_name);
            dicModel.Add("child", model.i_child);
            dicModel.Add("item_type", model.i_item_type);

            var by = JsonHelper.ToJson(dicModel);
            return by;
        }

        #endregion

        #region 工种信息线程方法

        /// <summary>
        /// 工种信息线程方法
        /// </summary>
        /// <param name="param">请求参数</param>
        public static void UpdateHandTypeDataThreadMethod(HttpRequestParam param)
        {
            if (param == null) return;

            // 上传JSON数据
            var dic = param.jsonParam;

            //设置请求路径
            var URL = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL +
                      WebSystemManager.ZENRAREN_HTTP_API_ADDRESS +
                      "/data_model/hand_type";

            //写调试日志
            LogHelper.WriteDebugLog(typeof(APIUpdateHandType), "请求地址：" + URL + "，请求参数：" + dic);

            // 写数据
            var by = HttpRequestManager.HttpPostRequest(param, URL);

            //写调试日志
            LogHelper.WriteDebugLog(typeof(APIUpdateHandType), "请求地址：" + URL + "，返回结果：" + by);

            // 解析返回结果
            var dicResult = JsonHelper.FromJson<Dictionary<string, object>>(by);

            //如果字典为空
            if (dicResult == null || dicResult.Count == 0) return;

            // The raw response and param go to parseResponseData before the code is checked, so it
            // runs for both success and error replies.
            WebSystemManager.Instance.parseResponseData(by, param);

            // The code is compared as a string, so only the text "0" counts as success.
            var code = WebSystemManager.getDicValue(dicResult, "code");

            if (code == "0")
            {
                //解析返回的版本信息
                parseUpdateDataResult(WebSystemManager.getDicValue(dicResult, "data"));
            }
            else
            {
                // On failure, only a debug log is written and the upload record is left untouched.
                var msg = WebSystemManager.getDicValue(dicResult, "msg");

                //写调试日志
                LogHelper.WriteDebugLog(typeof(APIUpdateHandType), "返回代码：" + code + "，返回信息：" + msg);
            }
        }
        #endregion

        #region 解析返回的文件版本信息类

        /// <summary>
        /// 解析返回的版本信息
        /// </summary>
        /// <param name="dataString">返回数据</param>
        public static void parseUpdateDataResult(string dataString)
        {
            // The data field is expected to carry the work type number and its version as text.
            var updateResult = JsonHelper.FromJson<ParamManager.ResultParam.VersionParam>(dataString);

            // The lookup uses the number the server sends back. If that work type no longer exists
            // locally, nothing is updated.
            var bdDataModel = HandManager.Instance.GetHandTypeModelByNo(updateResult.no);

            if (bdDataModel != null)
            {
                // ConvertStringToInt turns the version text into the integer stored on the local
                // record.
                bdDataModel.i_version = updateResult.version.ConvertStringToInt();
                HandManager.Instance.UpdateHandType(bdDataModel);
            }
        }

        #endregion

    }

    #endregion
}
