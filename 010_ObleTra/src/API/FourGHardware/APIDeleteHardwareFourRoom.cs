/*
 * Asks the remote API by HTTP POST to remove the 4G hardware room given by the association
 * record's room id. Only when the reply has a return code of "0" does it change the local record:
 * it either clears the room fields or deletes the record, depending on the record's type. On
 * failure it returns false, puts the reason in message and leaves the record untouched.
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
    /// 4G硬件删除区域方法
    /// </summary>
    public partial class APIDeleteHardwareFourRoom
    {
        /// <summary>
        /// 4G硬件删除区域方法
        /// </summary>
        /// <param name="dksbModel"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool deleteHardwareFourRoom(base_four_lamp_association dksbModel, ref string message)
        {
            bool flag = false;

            // The room id must hold a value here; it is the only data sent, and it goes in the
            // query string, not the body.
            int ihwrid = dksbModel.i_hard_ware_room_id.Value;

            //1. 灯控区域号，那么通知灯控服务器上传删除的区域号给云平台服务器

            //1.API提交地址
            string url = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS + string.Format("/API/LightControlDeviceHardware.aspx?action={0}", ihwrid);

            HttpRequestParam hrp = new HttpRequestParam();

            //2.具体指令，没有其他的参数

            hrp.jsonParam = "";

            //3.记录POST请求日志
            LogHelper.WriteInfoLog(typeof(APIDeleteHardwareFourRoom), String.Format("{0}-{1}-{2}",
               "APIDeleteHardwareFourRoom.deleteHardwareFourRoom",
               url,
               ihwrid.ToString()));

            //4.提交POST请求
            string reqString = HttpRequestManager.HttpPostRequest(hrp, url);

            //5.记录POST请求日志
            LogHelper.WriteInfoLog(typeof(APIDeleteHardwareFourRoom), String.Format("{0}-{1}-{2}",
               "APIDeleteHardwareFourRoom.deleteHardwareFourRoom",
               url,
               reqString));

            //6.转换返回字符串
            Dictionary<string, object> respList = JsonHelper.FromJson<Dictionary<string, object>>(reqString);

            // A reply that does not parse to a dictionary, or lacks the return code key, counts as
            // failure, and the raw reply text becomes the message.
            if (respList == null || !respList.ContainsKey(Dictionary_Key_ReturnCode))
            {
                message = reqString;

                return false;
            }

            // Any code other than "0", for example "1", counts as rejection, and the server's own
            // return message is passed back.
            if (WebSystemManager.getDicValue(respList, Dictionary_Key_ReturnCode) != "0")
            {
                message = WebSystemManager.getDicValue(respList, Dictionary_Key_ReturnMessage);

                return false;
            }

            int iInt = 0;

            // A type 0 record is kept but detached from the room: the fields are blanked and the
            // room id is reset to 0. Any other type is deleted by primary key.
            if (dksbModel.i_type == iInt)
            {
                //清除区域信息
                dksbModel.v_czzl_no = "";
                dksbModel.v_czzl_name = "";
                dksbModel.i_hard_ware_room_id = 0;

                //执行更新
                BaseDeviceInfoManager.Instance.dksbUpdate(dksbModel);
            }
            else
            {
                //删除数据库记录
                BaseDeviceInfoManager.Instance.dksbDelete(dksbModel.pk);
            }

            flag = true;

            return flag;
        }
    }
}
