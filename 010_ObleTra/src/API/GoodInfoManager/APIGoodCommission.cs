/*
 * Sends one locally stored goods sales commission setting to the web server and writes the
 * server's keys back onto the local row. UploadDataInfoWeb takes an upload record and wraps it in
 * an HttpRequestParam, which carries the record and the JSON body through every step. GetJsonParam
 * loads the commission row and the employee or duty number it points to, and builds the JSON.
 * ExecHttpJsonWeb posts that JSON and logs the request and the reply. When the reply's errorCode
 * is "0", parseDataResult copies the returned webId and version onto the matching local rows. If
 * the reply is empty or cannot be read as a JSON object, nothing further happens.
 */
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.WebUploadRecordManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.EvsaNo;
using ObleTra.ParamManager.ResultParam;
using QuaviNex.Log;

namespace ObleTra.API.GoodInfoManager
{
    /// <summary>
    /// 商品销售提点-访问Web数据库
    /// </summary>
    public class APIGoodCommission
    {
        /// <summary>
        /// 上传商品提点数据
        /// </summary>
        /// <param name="jlModel">上传记录</param>
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            //判断参数
            if (jlModel == null)
            {
                // A null record ends the call at once: nothing is posted and no upload record is
                // deleted.
                return;
            }

            // The same parameter object is later handed to HttpPostRequest and parseResponseData,
            // so the JSON must be stored on it before ExecHttpJsonWeb runs.
            HttpRequestParam p = new HttpRequestParam()
            {
                jlModel = jlModel
            };
            //
            p.jsonParam = GetJsonParam(p);

            // A null body means the commission row, its employee or its duty could not be found.
            // In that case the upload record is removed instead of being posted.
            if (p.jsonParam != null)
            {
                //执行WEB数据传递
                ExecHttpJsonWeb(p);
            }
            else
            {
                //删除上传记录
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
        }

        /// <summary>
        /// 获取JSON参数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string GetJsonParam(object o)
        {
            //
            string result = null;

            //获取数据实体
            emp_goods_push_money info = EmployeeManager.Instance.GetItemPushMoneyModel(((HttpRequestParam)o).jlModel.v_info.ConvertStringToInt());
            // v_info on the upload record holds the local commission key as text, and it is
            // converted to an int for the lookup.
            if (info == null)
            {
                // Returning null here makes UploadDataInfoWeb delete the upload record.
                return result;
            }

            //员工编号或职务编号
            string sNo = "";

            //类型(0:员工、其他:职务)
            if (info.i_model_type == 0)
            {
                //员工信息
                emp_staff_info model_emp = EmployeeManager.Instance.GetEmployeeInfoModel(info.i_model_pk.Value);
                // A missing employee also yields null, which drops the upload record.
                if (model_emp == null)
                {
                    return result;
                }
                // The server identifies the target by its number rather than by the local key.
                sNo = model_emp.v_no;
            }
            else
            {
                //职务信息
                base_duty_info model_duty = GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModel(info.i_model_pk.Value);
                // Any i_model_type other than 0 is treated as a duty, so the key is looked up in
                // the duty table.
                if (model_duty == null)
                {
                    return result;
                }
                // Duty numbers go into the same employeeNo field as employee numbers; operType
                // tells the two apart.
                sNo = model_duty.v_no;
            }

            //声明
            Dictionary<string, object> dic = new Dictionary<string, object>();

            //操作员
            dic.Add("i_operator_pk", ((HttpRequestParam)o).jlModel.i_operator_pk);
            // The operator fields come from the upload record, not from the commission row.
            dic.Add("v_operator_name", ((HttpRequestParam)o).jlModel.v_operator_name);

            //商户号
            dic.Add("code", WebSystemManager.Instance.getScode());

            //提点明细
            List<Dictionary<string, object>> items = new List<Dictionary<string, object>>();
            {
                // The "params" list always holds exactly one entry per upload. This matches the
                // list shape that parseDataResult reads back.
                Dictionary<string, object> dicB = new Dictionary<string, object>();

                //提点类型
                dicB.Add("extractionType", info.i_fzdktc_type);
                //提点金额
                dicB.Add("extractionAmount", info.f_fzdktc_money.Value.ToString("N2"));
                //提点比例
                dicB.Add("extractionRatio", info.f_fzdktc_rato.Value.ToString("N2"));
                //是否启用
                dicB.Add("isCalculation", info.i_enabled);
                //类型
                dicB.Add("operType", info.i_model_type);
                //员工编号或职务编号
                dicB.Add("employeeNo", sNo);
                //商品编号
                dicB.Add("v_item_no", info.v_item_no);

                //服务器表主键
                if (info.i_web_id != 0)
                {
                    // webId is left out while the row still has 0, which is the value until
                    // parseDataResult has stored a server key for it.
                    dicB.Add("webId", info.i_web_id);
                }

                //本地表主键
                dicB.Add("clientId", info.pk);

                //
                items.Add(dicB);
            }

            //添加MODEL参数
            dic.Add("params", items);

            //添加数据
            result = QuaviNex.Common.JsonHelper.ToJson(dic);

            //返回参数
            return result;
        }

        /// <summary>
        /// 执行Http-Json WEB数据传递
        /// </summary>
        private static void ExecHttpJsonWeb(object o)
        {
            //
            string sJson = ((HttpRequestParam)o).jsonParam;
            //
            string sUrl = EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + WebSystemManager.Instance.getServerParam().GOODSREBATEUPLOAD;
            //
            LogHelper.WriteDebugLog(typeof(APIGoodCommission), "\r\n【商品销售返点】上传地址：" + sUrl + "\r\n上传参数：" + sJson);
            //
            string sResult = HttpRequestManager.HttpPostRequest((HttpRequestParam)o, sUrl);
            //
            LogHelper.WriteDebugLog(typeof(APIGoodCommission), "\r\n【商品销售返点】上传地址：" + sUrl + "\r\n返回结果：" + sResult);
            //
            Dictionary<string, object> dic = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(sResult);
            //
            if (dic != null && dic.Count != 0)
            {
                //解析返回数据
                WebSystemManager.Instance.parseResponseData(sResult, (HttpRequestParam)o);

                //错误信息
                var sErrorCode = WebSystemManager.getDicValue(dic, "errorCode");

                //判断是否成功
                if (sErrorCode == "0")
                {
                    //解析返回数据
                    parseDataResult(WebSystemManager.getDicValue(dic, "data"));
                }
                else
                {
                    //错误描述
                    var sErrorMessage = WebSystemManager.getDicValue(dic, "errorMessage");
                    // When the error code is not "0", it is only logged, and the local commission
                    // row keeps its old webId and version.
                    LogHelper.WriteDebugLog(typeof(APIGoodCommission), "\r\n【商品销售返点】错误代码：" + sErrorCode + "\r\n提示信息：" + sErrorMessage);
                }
            }
        }

        /// <summary>
        /// 解析数据结果
        /// </summary>
        /// <param name="dataString"></param>
        public static void parseDataResult(string dataString)
        {
            //
            List<DataClientIdParam> list_data =
                QuaviNex.Common.JsonHelper.FromJson<List<DataClientIdParam>>(dataString);

            //
            if (list_data != null && list_data.Count > 0)
            {
                // Each returned entry is matched through clientId, which is the local pk sent in
                // the request. Entries with no local row are skipped.
                foreach (var data in list_data)
                {
                    //查询本地记录
                    emp_goods_push_money model = EmployeeManager.Instance.GetItemPushMoneyModel(data.clientId.ConvertStringToInt());
                    if (model != null)
                    {
                        //更新记录
                        model.i_web_id = data.webId.ConvertStringToInt();
                        // After this update, the next upload of the row includes webId, because
                        // i_web_id is no longer 0.
                        model.i_version = data.version.ConvertStringToInt();

                        //更新记录
                        EmployeeManager.Instance.UpdateItemPushMoney(model);
                    }
                }
            }
        }
    }
}
