/*
 * Sends a coupon usage link record to the third-party platform's
 * WebMarketing/QuanCouponRelationSave endpoint and writes the IDs it returns back onto the local
 * coupon. UpdateCouponRelation is the entry point. It wraps the record in an HttpRequestParam and
 * has ThirdPartyPlatformnParam build the JSON body from the coupon the record points to. It then
 * hands the same object to ThirdPartyPlatformnRequestOnline, which posts it on the calling thread.
 * If the coupon can't be found, the upload record is deleted instead of sent.
 */
using System.Collections.Generic;
using QuaviNex;

namespace ObleTra.API.ThirdPartyPlatformManager
{
    /// <summary>
    /// 卡券使用关联数据保存,通知第三方平台
    /// </summary>
    public class APICouponRelationSave
    {
        /// <summary>
        /// 卡券使用关联数据保存,通知第三方平台
        /// </summary>
        /// <param name="jlModel"></param>
        public static void UpdateCouponRelation(GarviTro.web_sjscjl jlModel)
        {
            // A null record is ignored: nothing is sent and nothing is deleted.
            if (jlModel == null) { return; }

            var httpRequestParam = new ObleTra.Common.HttpRequestParam();
            httpRequestParam.jlModel = jlModel;
            // The body must be built before the request step, because that step reads jsonParam
            // from this same object.
            httpRequestParam.jsonParam = ThirdPartyPlatformnParam(httpRequestParam);

            //卡券信息不存在,删除上传记录
            if (httpRequestParam.jsonParam == null)
            {
                // A null body means no coupon matched the record's v_info, so the upload record is
                // removed by its pk and nothing is posted.
                GarviTro.BLL.WebUploadRecordManagement.WebUploadRecordManager.Instance.DeleteWebSjscjl(jlModel.pk);
                return;
            }

            ThirdPartyPlatformnRequestOnline(httpRequestParam);
            return;
        }

        /// <summary>
        /// The parameter is typed object, so the caller must pass an HttpRequestParam or the cast
        /// below throws.
        /// </summary>
        private static void ThirdPartyPlatformnRequestOnline(object o)
        {
            ObleTra.Common.HttpRequestParam httpRequestParam = (ObleTra.Common.HttpRequestParam)o;
            string requestJson = httpRequestParam.jsonParam;

            #region  第三方平台请求
            // Protocol, address and path are joined with no separator added, so the address
            // setting must supply its own trailing slash.
            string strAdds = ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "WebMarketing/QuanCouponRelationSave";
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APICouponRelationSave), "第三方平台卡券关联通知:url--"
                + strAdds + "--请求参数requestJson:" + requestJson);
            string responseStr = ObleTra.Common.HttpRequestManager.HttpPostRequest(httpRequestParam, strAdds);
            #endregion

            #region  处理返回结果

            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APICouponRelationSave), "第三方平台卡券关联通知:url--"
                + strAdds + "--请求结果responseStr:" + responseStr);

            //第三方平台保存成功后返回客户端主键数据
            var dicResult = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(responseStr);
            // An empty or unparsable response ends the method here, with only the raw response
            // logged above.
            if (dicResult != null && dicResult.Count > 0)
            {
                // The raw response goes to parseResponseData before the code check, so failures
                // reach it as well as successes.
                ObleTra.EvsaNo.WebSystemManager.Instance.parseResponseData(responseStr, httpRequestParam);
                string code = EvsaNo.WebSystemManager.getDicValue(dicResult, "code");
                // The code is compared as the string "1"; any other value, including a missing
                // code, falls through to the failure log.
                if (code == "1")
                {
                    #region  本地客户端必要数据保存
                    string dataResult = ObleTra.EvsaNo.WebSystemManager.getDicValue(dicResult, "data");
                    var dataClientIdParam = QuaviNex.Common.JsonHelper.FromJson<ObleTra.ParamManager.ResultParam.DataClientIdParam>(dataResult);
                    // The coupon to update is found by the clientId in the response's data,
                    // converted to int.
                    GarviTro.base_coupons_info __info = GarviTro.BLL.BaseDataManagement.ThirdPartyPlatformManager.Instance.GetCouponsInfoModel
                        (GarviTro.Common.DataExtensions.ConvertStringToInt(dataClientIdParam.clientId));
                    // If no local coupon matches, the platform's success isn't stored and nothing
                    // is logged.
                    if (__info != null)
                    {
                        __info.i_web_id = GarviTro.Common.DataExtensions.ConvertStringToInt(dataClientIdParam.webId);
                        __info.i_version = GarviTro.Common.DataExtensions.ConvertStringToInt(dataClientIdParam.version);

                        //处理结果
                        GarviTro.BLL.BaseDataManagement.ThirdPartyPlatformManager.Instance.UpdateCouponsInfo(__info);

                    }
                    #endregion
                    return;
                }

                string message = ObleTra.EvsaNo.WebSystemManager.getDicValue(dicResult, "message");
                QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APICouponRelationSave), "第三方平台卡券关联通知失败:code--"
                    + code + "--message--" + message);
            }
            #endregion
        }

        //第三方平台必须参数
        private static string ThirdPartyPlatformnParam(object o)
        {
            // The record's v_info holds the coupon key as a string.
            GarviTro.web_sjscjl clwfjlModel = ((ObleTra.Common.HttpRequestParam)o).jlModel;

            //卡券信息，完善数据
            GarviTro.base_coupons_info __info = GarviTro.BLL.BaseDataManagement.ThirdPartyPlatformManager.Instance.GetCouponsInfoModel(
                GarviTro.Common.DataExtensions.ConvertStringToInt(clwfjlModel.v_info));
            if (__info == null)
            {
                // Null tells UpdateCouponRelation to delete the upload record instead of sending
                // it.
                return null;
            }

            #region  保存核销相关数据
            //构建保存数据参数
            Dictionary<string, object> dicPars = new Dictionary<string, object>();

            dicPars.Add("v_operator_pk", clwfjlModel.i_operator_pk);
            dicPars.Add("v_operator_name", clwfjlModel.v_operator_name);
            dicPars.Add("scode", EvsaNo.WebSystemManager.Instance.getScode());

            //抖音
            string v_extraChannel = "";
            // The two flags are concatenated, so both set gives "抖音美团", one gives that name alone,
            // and neither gives an empty string.
            if (__info.i_dy_zxhx == 1)
            {
                v_extraChannel = "抖音";
            }
            //美团
            if (__info.i_mt_zxhx == 1)
            {
                v_extraChannel += "美团";
            }

            dicPars.Add("i_web_id", __info.i_web_id);
            dicPars.Add("v_extraChannel", v_extraChannel);
            dicPars.Add("v_coupon_name", __info.v_coupon_name);
            // Amounts are sent as two-decimal strings, for example 12.5 becomes "12.50".
            dicPars.Add("f_real_money", __info.f_real_money.Value.ToString("0.00"));
            dicPars.Add("f_offset_money", __info.f_offset_money.Value.ToString("0.00"));
            dicPars.Add("i_relation_type", __info.i_relation_type);
            dicPars.Add("v_item_code", __info.v_item_code);
            dicPars.Add("v_sku_meituan_id", __info.v_sku_meituan_id);
            dicPars.Add("v_sku_douyin_id", __info.v_sku_douyin_id);
            dicPars.Add("pk", __info.pk);

            string jsonPars = QuaviNex.Common.JsonHelper.ToJson(dicPars);
            return jsonPars;
            #endregion

        }
    }
}
