/*
 * Sends a device's room association to a remote HTTP endpoint and, when the server accepts it,
 * saves the device locally. The method copies fields of the model into a dictionary, serializes it
 * to JSON and posts it to a URL built from the configured protocol and address plus an endpoint
 * template filled with two codes from WebSystemManager. Both the request and the reply are logged.
 * A success reply copies the returned hardwareRoomId onto the model and then adds or updates the
 * local record, while any other reply leaves local data untouched and reports through the ref
 * message.
 */
namespace ObleTra.API.FourGHardware
{
    using System;
    using System.Collections.Generic;
    using QuaviNex.Common;
    using QuaviNex.Log;
    using GarviTro;
    using GarviTro.Common;
    using GarviTro.BLL.BaseDataManagement;
    using ObleTra.Common;
    using ObleTra.EvsaNo;

    public class APIUpdateHardwareFourRoomAssociation
    {
        /// <summary>
        /// 保存设备关联结果【APIUpdateHardwareFourRoomAssociation.UpdateHardwareFourRoomAssociation】
        /// </summary>
        /// <param name="dksbModel">K12照明设备DTO</param>
        /// <param name="message">信息</param>
        /// <returns></returns>
        public static bool UpdateHardwareFourRoomAssociation(base_four_lamp_association dksbModel, ref string message)
        {
            // Stays false unless the reply type is success, and message is only written on
            // failure.
            bool result = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            // Both v_ keys are sent empty, and the model's name goes under device_name instead.
            param.Add("v_device_type", "");
            param.Add("v_device_name", "");
            param.Add("v_device_id", dksbModel.v_device_id);
            param.Add("v_vendor_no", dksbModel.v_vendor_no);
            param.Add("device_name", dksbModel.v_device_name);
            param.Add("i_device_type", dksbModel.i_device_type);
            param.Add("v_czzl_no", dksbModel.v_czzl_no);
            param.Add("v_czzl_name", dksbModel.v_czzl_name);
            // An i_type of 0 sends an empty line number instead of the model's value.
            if (dksbModel.i_type == 0)
            {
                param.Add("i_line_number", "");
            }
            else
            {
                param.Add("i_line_number", dksbModel.i_line_number);
            }

            string jsonStr = JsonHelper.ToJson(param);

            string protocolURL = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + 
                string.Format(Common.URLProperty.URL_UPDATE_DHARDWAREONLINE_HARDWARENOTIFICATION_SAVECONFIG, 
                    WebSystemManager.Instance.getCcode(), WebSystemManager.Instance.getScode());
            LogHelper.WriteInfoLog(typeof(APIUpdateHardwareFourRoomAssociation), "请求URL：" + protocolURL + "；请求参数" + jsonStr);
            HttpRequestParam param2 = new HttpRequestParam();
            param2.jsonParam = jsonStr;

            String result2 = HttpRequestManager.HttpPostRequest(param2, protocolURL);

            LogHelper.WriteInfoLog(typeof(APIUpdateHardwareFourRoomAssociation), "请求URL：" + protocolURL + "；请求结果" + result2);

            // A reply that cannot be parsed, or one without a type key, puts the raw reply text
            // into message and returns false before any local save.
            Dictionary<string, object> result3 = JsonHelper.FromJson<Dictionary<string, object>>(result2);
            if (result3 == null || !result3.ContainsKey("type"))
            {
                message = result2;
                return false;
            }
            if ((String)WebSystemManager.getDicValue(result3, "type") == "success")
            {
                String hardwareRoomId = WebSystemManager.getDicValue(result3, "hardwareRoomId");
                // The server's room id is stored on the model before saving, so the local record
                // carries it.
                dksbModel.i_hard_ware_room_id = DataExtensions.ConvertStringToInt(hardwareRoomId);
                // A pk of 0 or below means the device has no local record yet, so it is added;
                // otherwise the existing record is updated.
                if (dksbModel.pk <= 0)
                {
                    BaseDeviceInfoManager.Instance.dksbAdd(dksbModel);
                }
                else
                {
                    BaseDeviceInfoManager.Instance.dksbUpdate(dksbModel);
                }
                result = true;
            } else {
                message = (String)WebSystemManager.getDicValue(result3, "msg");
            }

            return result;
        }
    }
}
