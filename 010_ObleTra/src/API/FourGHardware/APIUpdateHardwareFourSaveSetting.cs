/*
 * Posts a device's settings list to a remote HTTP endpoint and returns whether the server accepted
 * it, without changing local data. Parameters come from the model when one is given and from
 * defaults otherwise, and the list travels as v_json_value inside the JSON body. The URL is
 * assembled from the configured protocol and address and a settings endpoint template filled with
 * two codes from WebSystemManager. Both the request and the reply are logged.
 */
namespace ObleTra.API.FourGHardware
{
    using System;
    using System.Collections.Generic;
    using ObleTra;
    using ObleTra.Common;
    using ObleTra.EvsaNo;
    using QuaviNex.Log;
    using QuaviNex.Common;
    using GarviTro;
    using GarviTro.BLL.BaseDataManagement;


    public class APIUpdateHardwareFourSaveSetting
    {        /// <summary>
             /// 保存网关设备关联结果【APIUpdateHardwareFourSaveSetting.UpdateHardwareFourSaveSetting】
             /// </summary>
             /// <param name="dksbModel">K12照明设备DTO</param>
             /// <param name="message">信息</param>
             /// <returns></returns>
        public static bool UpdateHardwareFourSaveSetting(base_four_lamp_association dksbModel, List<DeviceGetSettingParam> paramList, ref string message)
        {
            bool result = false;
            Dictionary<string, object> param = new Dictionary<string, object>();

            // A null model is allowed: the device type becomes 4, and the vendor number and device
            // id are sent empty.
            if (dksbModel == null)
            {
                param.Add("i_device_type", 4);
                param.Add("v_json_value", paramList);
                param.Add("v_device_type", "");
                param.Add("v_device_name", "");
                param.Add("v_vendor_no", "");
                param.Add("v_device_id", "");
            } else {
                param.Add("i_device_type", dksbModel.i_device_type);
                // paramList is placed in the dictionary as the list object itself, not as
                // pre-serialized text, so it is serialized together with the rest of the body.
                param.Add("v_json_value", paramList);
                param.Add("v_device_type", "");
                param.Add("v_device_name", "");
                param.Add("v_vendor_no", dksbModel.v_vendor_no);
                param.Add("v_device_id", dksbModel.v_device_id);
            }
            string jsonStr = JsonHelper.ToJson(param);
            string protocolURL = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS +
                (String.Format(Common.URLProperty.URL_UPDATE_DHARDWAREONLINE_HARDWARENOTIFICATION_SAVESETTING, WebSystemManager.Instance.getCcode(), WebSystemManager.Instance.getScode()));
            LogHelper.WriteInfoLog(typeof(APIUpdateHardwareFourSaveSetting), "请求URL：" + protocolURL + "；请求参数" + jsonStr);
            HttpRequestParam param2 = new HttpRequestParam();
            param2.jsonParam = jsonStr;

            String result2 = HttpRequestManager.HttpPostRequest(param2, protocolURL);

            LogHelper.WriteInfoLog(typeof(APIUpdateHardwareFourSaveSetting), "请求URL：" + protocolURL + "；请求结果" + result2);

            Dictionary<string, object> result3 = JsonHelper.FromJson<Dictionary<string, object>>(result2);
            // A reply that cannot be parsed, or one that lacks a type key, returns false with the
            // raw reply as message.
            if (result3 == null || !result3.ContainsKey("type"))
            {
                message = result2;
                return false;
            }
            // Only a type of success gives true; otherwise message takes the reply's msg value.
            if (WebSystemManager.getDicValue(result3, "type") == "success")
            {
                result = true;
            } else {
                message = WebSystemManager.getDicValue(result3, "msg");
            }
            return result;
        }
    }
}
