/*
 * Fetches a 4G terminal's parameter settings from the remote API. The record's vendor number and
 * device id go as a JSON body in a POST, and the query string carries the ccode and scode from
 * WebSystemManager. The request and reply are logged, and the reply is checked before its settings
 * list is parsed into paramList. On a bad or rejected reply it returns false with message set and
 * leaves paramList as it was.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.Common;

namespace ObleTra.API.FourGHardware
{
    /// <summary>
    /// 获取4G终端设备参数设置
    /// </summary>
    public partial class APIHardwareFourDeviceGetSetting
    {
        /// <summary>
        /// 获取4G终端设备参数设置
        /// </summary>
        /// <param name="dksbModel"></param>
        /// <param name="paramList"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool getHardwareFourDeviceGetSetting(base_four_lamp_association dksbModel, ref List<GarviTro.BLL.BaseDataManagement.DeviceGetSettingParam> paramList, ref string message)
        {
            bool flag = false;

            Dictionary<string, object> dic = new System.Collections.Generic.Dictionary<string, object>();

            dic.Add(Dictionary_Key_VendorID, dksbModel.v_vendor_no);//灯杆厂商编号 varchar（50）
            dic.Add(Dictionary_Key_DeviceID, dksbModel.v_device_id);//网络终端设备ID varchar（50）

            string requestParam = JsonHelper.ToJson(dic);

            //1.API提交地址
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + string.Format("/API/InitDeviceHardware.aspx?ccode={0}&scode={1}", WebSystemManager.Instance.getCcode(), WebSystemManager.Instance.getScode());

            //3.记录POST请求日志
            LogHelper.WriteInfoLog(typeof(APIHardwareFourDeviceGetSetting), String.Format("{0}-{1}-{2}",
                "APIHardwareFourDeviceGetSetting.getHardwareFourDeviceGetSetting",
                url,
                requestParam));

            HttpRequestParam hrp = new HttpRequestParam();
            //2.具体指令

            hrp.jsonParam = requestParam;

            //4.提交POST请求
            string reqString = HttpRequestManager.HttpPostRequest(hrp, url);

            //5.记录POST请求日志
            LogHelper.WriteInfoLog(typeof(APIHardwareFourDeviceGetSetting), String.Format("{0}-{1}-{2}",
                "APIHardwareFourDeviceGetSetting.getHardwareFourDeviceGetSetting",
                url,
                reqString));

            //6.转换返回字符串
            Dictionary<string, object> respList = JsonHelper.FromJson<Dictionary<string, object>>(reqString);

            // A reply that will not parse, or lacks the return code key, gives false with the raw
            // reply text as message.
            if (respList == null || !respList.ContainsKey(Dictionary_Key_ReturnCode))
            {
                message = reqString;

                return false;
            }

            // Only a return code of "0" means success; otherwise the server's return message is
            // passed back.
            if (WebSystemManager.getDicValue(respList, Dictionary_Key_ReturnCode) != "0")
            {
                message = WebSystemManager.getDicValue(respList, Dictionary_Key_ReturnMessage);

                return false;
            }

            // The settings list entry is read back as a string and parsed a second time, so it
            // must hold JSON text for a list. paramList is replaced only on this path.
            paramList = JsonHelper.FromJson<List<GarviTro.BLL.BaseDataManagement.DeviceGetSettingParam>>(WebSystemManager.getDicValue(respList, Dictionary_Key_SettingList));

            flag = true;

            return flag;
        }
    }
}
