/*
 * Uploads one member points record to the web service and settles its pending upload record.
 * UploadDataInfoWeb loads the points record whose key is stored in the upload record's v_info,
 * then the member by that record's card number, and deletes the pending record if either is
 * missing. Otherwise it passes all three to UpdateMemberIntegralData. That method builds a JSON
 * body from the member, the points record and the upload record's operator fields, posts it, and
 * returns true only when the response code is "ok", putting the reason in message otherwise.
 */
using System.Collections.Generic;
using QuaviNex.Log;
using ObleTra.EvsaNo;
using Newtonsoft.Json;
using QuaviNex.Common;
using GarviTro;
using JalneLio;
using ObleTra.Common;
using GarviTro.BLL.PointManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.WebUploadRecordManagement;

namespace ObleTra.API.MemberManager.MemberData
{
    public class APIUpdateMemberIntegral
    {
        /// <summary>
        /// 上传会员积分信息
        /// </summary>
        /// <param name="zlModel"></param>
        /// <param name="jfModel"></param>
        /// <param name="message"></param>
        /// <param name="jlModel"></param>
        /// <returns></returns>
        public static bool UpdateMemberIntegralData(mem_data zlModel, mem_integral jfModel, ref string message, web_sjscjl jlModel = null)
        {
            // Every path returns false except the one where the response code is "ok".
            bool flag = false;

            //获取待上传的记录
            if (jlModel == null)
            {
                jlModel = WebSystemManager.Instance.GetWebSjscj(83, zlModel.v_card_no, 1);
            }

            HttpRequestParam param = new HttpRequestParam();
            // This assignment must come before BuildUploadJson, which reads the operator key and
            // name from param.jlModel.
            param.jlModel = jlModel;
            param.jsonParam = BuildUploadJson(zlModel, jfModel, param);

            if (param.jsonParam != null)
            {
                //uploadInterface的数据转换
                string uploadInterface = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "/hyapi/v1/jl?appcode=tzxjifen&kind=" + jfModel.i_kind.ToString();

                LogHelper.WriteDebugLog(typeof(APIUpdateMemberIntegral), "积分上传地址：" + uploadInterface + "，参数为：" + param.jsonParam);
                string result = HttpRequestManager.HttpPostRequest(param, uploadInterface);
                LogHelper.WriteDebugLog(typeof(APIUpdateMemberIntegral), "积分上传地址：" + uploadInterface + "，返回结果为：" + result);

                // A null result returns at once with a message, and the pending record is left in
                // place.
                if (result == null)
                {
                    message = "积分上传web失败返回结果为空";
                    return false;
                }

                //解析返回的json参数
                Dictionary<string, object> json = JsonHelper.FromJson<Dictionary<string, object>>(result);

                if (json == null || json.Count == 0)
                {
                    message = "积分上传web返回结果解析失败";
                    LogHelper.WriteDebugLog(typeof(APIUpdateMemberIntegral), "积分上传返回结果：" + (json == null ? null : json.ToString()) + "，解析失败");
                    return false;
                }

                // This runs on any parsed, non-empty response, before the code is checked, so it
                // also runs for failed uploads.
                WebSystemManager.Instance.parseResponseData(result, param);

                string code = "";
                code = WebSystemManager.getDicValue(json, "code");
                // Only the exact string "ok" counts as success; any other code, including an empty
                // one, copies the response's msg into message.
                if (code == "ok")
                {
                    flag = true;
                }
                else
                {
                    message = WebSystemManager.getDicValue(json, "msg");
                    LogHelper.WriteDebugLog(typeof(APIUpdateMemberIntegral), "会员" + code + ":" + message);
                }
            }
            else
            {
                // When no body was built, nothing is posted, the pending record is deleted and
                // false is returned.
                WebUploadRecordManager.Instance.DeleteWebSjscjl(param.jlModel.pk);
            }
            return flag;
        }

        #region PrivateMethod

        /// <summary>
        /// 生成上传json
        /// </summary>
        /// <param name="v_mem"></param>
        /// <param name="v_int"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private static string BuildUploadJson(mem_data v_mem, mem_integral v_int, HttpRequestParam param)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("operator_pk", param.jlModel.i_operator_pk);
            data.Add("operator_name", param.jlModel.v_operator_name);
            data.Add("scode", WebSystemManager.Instance.getScode());
            data.Add("cardno", v_mem.v_no);
            data.Add("kind", v_int.i_kind);
            // Each money field is sent as a two-decimal string, so 12.5 becomes "12.50", and
            // .Value requires every such nullable field to hold a value. Kind and djj_amount are
            // sent as raw values.
            data.Add("value", v_int.f_value.Value.ToString("F2"));
            data.Add("mark", v_int.v_mark);
            data.Add("total_jifen", v_mem.f_total_jifen.Value.ToString("F2"));
            data.Add("xf_money", v_int.f_xf_money.Value.ToString("F2"));
            data.Add("zs_money", v_mem.f_zs_money.Value.ToString("F2"));
            data.Add("sc_money", v_mem.f_sc_money.Value.ToString("F2"));
            data.Add("total_money", v_mem.f_total_money.Value.ToString("F2"));
            data.Add("lp_name", v_int.v_lp_name);
            data.Add("lp_no", v_int.v_lp_no);
            data.Add("exchange_money", v_int.f_exchange_money.Value.ToString("F2"));
            data.Add("djj_no", v_int.v_djj_no);
            data.Add("djj_name", v_int.v_djj_name);
            data.Add("djj_amount", v_int.i_djj_amount);

            string json = JsonHelper.ToJson(data);

            return json;
        }
        #endregion


        /// <summary>
        /// 上传会员积分数据到web
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UploadDataInfoWeb(web_sjscjl jlModel)
        {
            if (jlModel == null)
            {
                return;
            }
            // When uploads are not allowed the method returns without touching the record, so it
            // stays pending.
            if (!WebSystemManager.Instance.isAllowUpload())
            {
                return;
            }

            LogHelper.WriteDebugLog(typeof(APIUpdateMemberIntegral), "上传会员积分记录：" + jlModel.v_info);
            // v_info holds the points record key as text and is converted to an int for the
            // lookup.
            mem_integral jfModel = (mem_integral)IntegralManager.Instance.GetIntegralModel(GarviTro.Common.DataExtensions.ConvertStringToInt(jlModel.v_info));
            if (jfModel == null)
            {
                //删除记录即为已经上传过的记录
                WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
            }
            else
            {
                mem_data mModel = MemberProfileManager.Instance.getZLModelByCardNoModel(jfModel.v_card_no);
                if (mModel == null)
                {
                    // A member that can no longer be found has its pending record deleted the same
                    // way as a missing points record.
                    WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                }
                else
                {
                    string message = "";
                    // The result and message are ignored here, so a failed upload leaves the
                    // pending record in place.
                    APIUpdateMemberIntegral.UpdateMemberIntegralData(mModel, jfModel, ref message, jlModel);
                }
            }
        }
    }
}
