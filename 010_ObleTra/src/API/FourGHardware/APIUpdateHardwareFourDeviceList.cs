/*
 * Pulls the remote device list for this site over HTTP and mirrors it into the local
 * base_four_lamp_association records. UpdateHardwareFourDeviceList posts a fixed request, checks
 * the reply's success flag and hands the nested "device" payload to
 * manager_update_hardwareFourDevice_list. That method loads the stored records into existOldList.
 * It updates or adds one i_type 0 row per device, plus one i_type 1 row per listed room of a
 * device whose type is 3. Each stored record that gets matched is taken out of existOldList, so
 * deleteOldRecords finally removes whatever stored records the reply no longer mentions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using QuaviNex.Log;

namespace ObleTra.API.FourGHardware
{
    public class APIUpdateHardwareFourDeviceList
    {
        /// <summary>
        /// Returns true only when the reply parses and its success value reads as "True". Otherwise
        /// it returns false and puts the reply's msg, or the raw reply text, into message. On
        /// success message is left as passed in.
        /// </summary>
        public static bool UpdateHardwareFourDeviceList(ref string message)
        {
            bool result = false;
            string jsonParam_http = null;
            HttpRequestParam http_param = new HttpRequestParam();
            string resultStr;
            Dictionary<string, object> resultDic;

            // The request body always carries requestFlag 1 and deviceType 10000, serialized to
            // JSON and sent as the POST payload.
            Dictionary<string, object> _dictionary = new Dictionary<string, object>();
            _dictionary.Add("requestFlag", 1);
            _dictionary.Add("deviceType", 10000);

            jsonParam_http = JsonHelper.ToJson(_dictionary);

            http_param.jsonParam = jsonParam_http;

            // The URL is the configured protocol and address plus a path that embeds the ccode and
            // scode held by the WebSystemManager singleton.
            string hostStr = WebSystemManager.ZENRAREN_HTTP_API_PROTOCOL + WebSystemManager.ZENRAREN_HTTP_API_ADDRESS +
                    string.Format("/api/device/api/{0}/{1}/device", WebSystemManager.Instance.getCcode(), WebSystemManager.Instance.getScode());

            LogHelper.WriteInfoLog(typeof(APIUpdateHardwareFourDeviceList), "request: " + hostStr + " param: " + jsonParam_http);

            resultStr = HttpRequestManager.HttpPostRequest(http_param, hostStr);

            LogHelper.WriteInfoLog(typeof(APIUpdateHardwareFourDeviceList), "request: " + hostStr + " receive data: " + resultStr);

            // A reply that does not parse to a dictionary, or has no success key, takes the else
            // branch, and the whole raw reply becomes the message.
            resultDic = JsonHelper.FromJson<Dictionary<string, object>>(resultStr);
            if(resultDic != null && resultDic.ContainsKey("success"))
            {
                if(WebSystemManager.getDicValue(resultDic, "success") == "True")
                {
                    // The returned list is discarded. Success is reported even when the device
                    // payload is empty, and in that case every stored record is deleted.
                    APIUpdateHardwareFourDeviceList.manager_update_hardwareFourDevice_list(WebSystemManager.getDicValue(resultDic, "device"));
                    result = true;
                }
                else
                {
                    message = WebSystemManager.getDicValue(resultDic, "msg");
                }
            }
            else
            {
               message = resultStr;

            }

            return result;
        }


        /// <summary>
        /// Synchronizes stored records with the device list and returns the parsed list, or null
        /// when there was nothing to parse. In both cases, stored records left unmatched are
        /// deleted.
        /// </summary>
        static List<UpdateHardwareFourDeviceListParam> manager_update_hardwareFourDevice_list(object param)
        {
            // existOldList serves as the working set: every record still in it when the loop ends
            // is deleted.
            List<base_four_lamp_association> existOldList = BaseDeviceInfoManager.Instance.getDksbLBList();
            if(existOldList == null) existOldList = new List<base_four_lamp_association>();

            // The "device" value is cast to string, so it must arrive as a JSON text that is
            // parsed a second time.
            Dictionary<string, object> addDic = JsonHelper.FromJson<Dictionary<string, object>>((string)param);

            if (addDic == null)
            {
                APIUpdateHardwareFourDeviceList.deleteOldRecords(existOldList);
                return null;
            }

            List<UpdateHardwareFourDeviceListParam> updateList = JsonHelper.FromJson<List<UpdateHardwareFourDeviceListParam>>(WebSystemManager.getDicValue(addDic,"mpDeviceList"));
            if(updateList == null || updateList.Count == 0)
            {
                APIUpdateHardwareFourDeviceList.deleteOldRecords(existOldList);
                return null;
            }

            base_four_lamp_association otherModel = null, model = null;
            foreach (UpdateHardwareFourDeviceListParam item in updateList)
            {
                // A device row is matched by i_type 0, serial number and vendor number. A matched
                // row is removed from existOldList after updating, so a repeated serial and vendor
                // pair later in the list finds no match and is added as a new row.
                model = existOldList.FirstOrDefault(o => (o.i_type == 0) && (o.v_device_id == item.deviceSn) && (o.v_vendor_no == item.vendorNo));
                if (model == null)
                {
                    model = new base_four_lamp_association();
                    model.t_create_time = DateTime.Now;
                    model.i_type = 0;
                }

                // Status, type and relay count arrive as strings and are converted with
                // ConvertStringToInt.
                model.i_device_status = item.deviceStatus.ConvertStringToInt();
                model.i_device_type = item.deviceType.ConvertStringToInt();
                model.i_line_number = item.relayNum.ConvertStringToInt();
                model.v_device_id = item.deviceSn;
                model.v_device_name = item.deviceName;
                model.v_vendor_no = item.vendorNo;

                if(item.hardwareRooms != null && item.hardwareRooms.Count > 0)
                {

                    // For any type other than 3, only the first room is copied onto the device
                    // row, and further rooms are ignored.
                    if(model.i_device_type != 3)
                    {
                        model.v_czzl_name = item.hardwareRooms[0].name;
                        model.v_czzl_no = item.hardwareRooms[0].no;
                        model.i_hard_ware_room_id = item.hardwareRooms[0].hardwareRoomId.ConvertStringToInt();
                    }
                    else
                    {
                        // For type 3, the device row gets blank room name and number, and each
                        // room becomes its own i_type 1 row. The device row's i_hard_ware_room_id
                        // is not assigned here and keeps its earlier value.
                        model.v_czzl_name = "";
                        model.v_czzl_no = "";

                        // Example: a type 3 device with rooms whose relayNo is "1" and "2" yields
                        // two i_type 1 rows with i_line_number 1 and 2.
                        foreach (UpdateHardwareFourDeviceListHardwareRoomsParam o in item.hardwareRooms)
                        {
                            // Room rows are matched on the device keys plus the relay number, so
                            // one stored row exists per relay line.
                            otherModel = existOldList.FirstOrDefault(m => (m.i_type == 1) && (m.v_device_id == item.deviceSn) && (m.v_vendor_no == item.vendorNo) && (m.i_line_number == o.relayNo.ConvertStringToInt()));
                            if (otherModel == null)
                            {
                                otherModel = new base_four_lamp_association();
                                otherModel.t_create_time = DateTime.Now;
                                otherModel.i_type = 1;
                            }
                            otherModel.i_device_status = item.deviceStatus.ConvertStringToInt();
                            otherModel.i_device_type = item.deviceType.ConvertStringToInt();
                            otherModel.v_device_id = item.deviceSn;
                            otherModel.v_device_name = item.deviceName;
                            otherModel.v_vendor_no = item.vendorNo;
                            otherModel.i_line_number = o.relayNo.ConvertStringToInt();
                            otherModel.v_czzl_name = o.name;
                            otherModel.v_czzl_no = o.no;
                            otherModel.i_hard_ware_room_id = o.hardwareRoomId.ConvertStringToInt();
                            //更新数据库参数
                            if (otherModel.pk > 0)
                            {
                                // A pk above zero means the row came from existOldList. Removing
                                // it here keeps deleteOldRecords from deleting it after the
                                // update.
                                existOldList.Remove(otherModel);
                                string logMemo = string.Format("688A891C828D687C", otherModel.v_device_id, otherModel.v_device_name, otherModel.i_line_number, otherModel.v_czzl_no);
                                SystemLogger.InsertLoggerToSystem("779F739B45AB708A4E07525F", logMemo);

                                BaseDeviceInfoManager.Instance.dksbUpdate(otherModel);
                            }
                            else
                            {
                                // Rows without a positive pk are inserted. The change is logged
                                // through SystemLogger before the database call.
                                string logMemo = string.Format("6AAF629067A7681B753C522C", otherModel.v_device_id, otherModel.v_device_name, otherModel.i_line_number, otherModel.v_czzl_no);
                                SystemLogger.InsertLoggerToSystem("779F739B45AB708A4E07525F", logMemo);

                                BaseDeviceInfoManager.Instance.dksbAdd(otherModel);
                            }
                        }
                    }
                }
                else
                {
                    // A device with no rooms is cleared of any room it was linked to before.
                    model.v_czzl_name = "";
                    model.v_czzl_no = "";
                    model.i_hard_ware_room_id = 0;
                }

                //更新数据库参数
                if (model.pk > 0)
                {
                    // Same rule as for room rows: an updated device row leaves the delete set.
                    existOldList.Remove(model);
                    string logMemo = string.Format("79A9739B45AB708A4E07525F", model.v_device_id, model.v_device_name, model.v_czzl_no);
                    SystemLogger.InsertLoggerToSystem("779F739B45AB708A4E07525F", logMemo);

                    BaseDeviceInfoManager.Instance.dksbUpdate(model);
                }
                else
                {
                    string logMemo = string.Format("7ADE739B45AB708A4E07525F", model.v_device_id, model.v_device_name, model.v_czzl_no);
                    SystemLogger.InsertLoggerToSystem("779F739B45AB708A4E07525F", logMemo);

                    BaseDeviceInfoManager.Instance.dksbAdd(model);
                }
            }

            // Whatever is left was not in the reply, for both device rows and room rows, and is
            // removed.
            APIUpdateHardwareFourDeviceList.deleteOldRecords(existOldList);

            return updateList;
        }


        /// <summary>
        /// Deletes each given record by its pk, logging one entry per record first. Null and empty
        /// lists do nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void deleteOldRecords(List<base_four_lamp_association> models)
        {
            if(models == null || models.Count == 0)
            {
                return;
            }

            foreach (base_four_lamp_association item in models)
            {
                string logMemo = string.Format("6CBD7AE66F8B6797753C522CFF0C", item.v_device_id, item.v_device_name, item.i_line_number);
                SystemLogger.InsertLoggerToSystem("779F739B45AB708A4E07525F", logMemo);

                BaseDeviceInfoManager.Instance.dksbDelete(item.pk);
            }
        }
    }
}
