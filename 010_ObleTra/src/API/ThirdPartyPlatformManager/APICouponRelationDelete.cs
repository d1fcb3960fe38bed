using System.Collections.Generic;

namespace ObleTra.API.ThirdPartyPlatformManager
{
    /// <summary>
    /// 卡券关联数据删除,通知第三方平台
    /// </summary>
    public class APICouponRelationDelete
    {
        /// <summary>
        /// 卡券关联数据删除,通知第三方平台
        /// </summary>
        /// <param name="jlModel"></param>
        public static void DeleteCouponRelation(GarviTro.web_sjscjl jlModel)
        {
            if (jlModel == null) { return; }

            var httpRequestParam = new ObleTra.Common.HttpRequestParam();
            httpRequestParam.jlModel = jlModel;

            //删除的卡券只剩上传记录里的主键
            Dictionary<string, object> dicPars = new Dictionary<string, object>();
            dicPars.Add("v_operator_pk", jlModel.i_operator_pk);
            dicPars.Add("v_operator_name", jlModel.v_operator_name);
            dicPars.Add("scode", EvsaNo.WebSystemManager.Instance.getScode());
            dicPars.Add("pk", jlModel.v_info);
            httpRequestParam.jsonParam = QuaviNex.Common.JsonHelper.ToJson(dicPars);

            string strAdds = ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + ObleTra.EvsaNo.WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + "WebMarketing/QuanCouponRelationDelete";
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APICouponRelationDelete), "第三方平台卡券关联删除:url--"
                + strAdds + "--请求参数requestJson:" + httpRequestParam.jsonParam);
            string responseStr = ObleTra.Common.HttpRequestManager.HttpPostRequest(httpRequestParam, strAdds);
            QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APICouponRelationDelete), "第三方平台卡券关联删除:url--"
                + strAdds + "--请求结果responseStr:" + responseStr);

            var dicResult = QuaviNex.Common.JsonHelper.FromJson<Dictionary<string, object>>(responseStr);
            if (dicResult != null && dicResult.Count > 0)
            {
                ObleTra.EvsaNo.WebSystemManager.Instance.parseResponseData(responseStr, httpRequestParam);
                string code = EvsaNo.WebSystemManager.getDicValue(dicResult, "code");
                if (code != "1")
                {
                    string message = ObleTra.EvsaNo.WebSystemManager.getDicValue(dicResult, "message");
                    QuaviNex.Log.LogHelper.WriteDebugLog(typeof(APICouponRelationDelete), "第三方平台卡券关联删除失败:code--"
                        + code + "--message--" + message);
                }
            }
        }
    }
}
