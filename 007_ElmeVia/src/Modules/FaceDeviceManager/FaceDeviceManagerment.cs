/*
 * Routes face-recognition device operations to an SDK chosen by the static CurrentFaceDevice
 * field. Each single-device method is a switch that calls its VisionZenithSDK counterpart only
 * when that field is VisionZenith, and otherwise returns false, null or an empty string. The two
 * batch methods and GetMemeHasFaceData first read the i_enable_face_device system parameter and
 * stop unless it is "1". They then load the configured device list, build a FaceDeviceModel per
 * device from its IP, name, account and password, and call the single-device methods once per
 * member or id on each device. CurrentFaceDevice is shared static state, so changing it affects
 * every caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElmeVia.Modules.FaceDeviceManager.SDK;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.Common;

namespace ElmeVia.Modules.FaceDeviceManager
{
    public class FaceDeviceManagerment
    {
        /// <summary>
        /// 当前人脸识别设备
        /// </summary>
        public static FaceDeviceType CurrentFaceDevice = FaceDeviceType.VisionZenith;

        /// <summary>
        /// 识别设备初始化
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static bool InitDevice(FaceDeviceModel model)
        {
            bool result = false;
            // The result is whatever VisionZenithSDK.InitDevice returns; any other device type
            // yields false without an SDK call.
            switch (CurrentFaceDevice)
            {
                //视语凌动
                case FaceDeviceType.VisionZenith:
                    result =  VisionZenithSDK.InitDevice(model);
                    break;
                default:
                    result =  false;
                    break;
            }
            return result;
        }



        /// <summary>
        /// 添加人脸
        /// </summary>
        /// <param name="deviceModel"></param>
        /// <param name="faceData"></param>
        /// <returns></returns>
        public static bool AddFace(FaceDeviceModel deviceModel, FaceData faceData)
        {
            bool result = false;
            switch (CurrentFaceDevice)
            {
                //视语凌动
                case FaceDeviceType.VisionZenith:
                    result =  VisionZenithSDK.AddFaceData(deviceModel, faceData);
                    break;

                default:
                    result =  false;
                    break;
            }
            return result;
        }




        /// <summary>
        ///批量向人脸识别设备添加人脸数据
        /// </summary>
        /// <param name="memList"></param>
        /// <returns></returns>
        public static int BatchAddFace(List<GarviTro.mem_data> memList)
        {
            int result = 0;
            // Sync is switched on only by the exact string "1". Any other value, including null,
            // makes the batch return 0 before the member list is inspected.
            string ParameterValue = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_enable_face_device);
            if (ParameterValue != "1")
            {
                return 0;
            }
            if (memList == null || memList.Count == 0)
            {
                return 0;
            }
            //过滤人员数据
            memList = memList.Where(e => e.v_photo_data != null && e.v_photo_data.Length > 0).ToList();
            // Members without photo bytes were filtered out on the line above, so only members
            // with a non-empty v_photo_data are pushed. A null or empty device list leaves result
            // at 0.
            List<GarviTro.base_face_device_info> deviceInfoList = GarviTro.BLL.BaseDataManagement.FaceDeviceManager.Instance.GetFaceDeviceInfoSetModelList();
            if (deviceInfoList != null && deviceInfoList.Count > 0)
            {
                // The count is per member per device. With 3 photo-bearing members and 2 devices
                // where every AddFace succeeds, the method returns 6; a failed call simply adds
                // nothing.
                foreach (var item in memList)
                {
                    FaceDeviceModel model = null;
                    FaceData faceData = null;
                    foreach (var device in deviceInfoList)
                    {
                        // A fresh model and FaceData are built for every device, so no two AddFace
                        // calls share objects. The card number fills per_id, face_id and idcardNum
                        // alike, and it is the same value BatchDeleteFace later passes as per_id.
                        model = new FaceDeviceModel();
                        model.DeviceIP = device.v_device_ip;
                        model.DeviceName = device.v_device_name;
                        model.DeviceUserName = device.v_device_account;
                        model.DevicePwd = device.v_device_pwd;
                        faceData = new FaceData();
                        faceData.per_id = item.v_card_no;
                        faceData.per_name = item.v_name;
                        //人脸编号
                        faceData.face_id = item.v_card_no;
                        faceData.idcardNum = item.v_card_no;
                        faceData.idcardper = item.v_id_card;
                        // When BitToImage returns an image, the raw photo bytes are Base64-encoded
                        // directly. Only a null result takes the other branch, which goes through
                        // ImageToBase64 with JPEG format.
                        var img = ElmeVia.Common.ImageSourceHelper.BitToImage(item.v_photo_data);
                        if (img == null)
                        {
                            var base64 = ElmeVia.Common.ImageSourceHelper.ImageToBase64(ElmeVia.Common.ImageSourceHelper.ByteArrayToBitmapImages(item.v_photo_data).ToString(), System.Drawing.Imaging.ImageFormat.Jpeg);
                            faceData.img_data = base64;
                        }
                        else
                        {
                            faceData.img_data = Convert.ToBase64String(item.v_photo_data);
                        }

                        // A member with a null t_create_time or t_youxiao_time is not sent to
                        // this device; the rest of the batch and the other devices continue.
                        if (!item.t_create_time.HasValue || !item.t_youxiao_time.HasValue)
                        {
                            continue;
                        }
                        // Validity runs from t_create_time to t_youxiao_time, each converted by
                        // StringDateTimeToDateTime. Both are read only after the null check above,
                        // so .Value cannot throw here.
                        faceData.s_time = item.t_create_time.Value.StringDateTimeToDateTime();
                        faceData.e_time = item.t_youxiao_time.Value.StringDateTimeToDateTime();
                        // AddFace dispatches on CurrentFaceDevice. When that field is not
                        // VisionZenith, every call returns false and the batch returns 0.
                        bool state = AddFace(model, faceData);
                        if (state == true)
                        {
                            result = result + 1;
                        }
                    }
                }
            }
            return result;
        }



        /// <summary>
        /// 删除人脸
        /// </summary>
        /// <param name="per_id"></param>
        /// <param name="deviceModel"></param>
        /// <returns></returns>
        public static bool DeleteFace(string per_id, FaceDeviceModel deviceModel)
        {
            bool result = false;

            // per_id goes to the SDK as its second argument, the reverse of this method's own
            // parameter order.
            switch (CurrentFaceDevice)
            {

                //视语凌动
                case FaceDeviceType.VisionZenith:
                    result = VisionZenithSDK.DeleteFaceData(deviceModel, per_id);
                    break;
                    
                default:
                    result =  false;
                    break;
            }
            
            return result;
        }


        /// <summary>
        ///批量从人脸识别设备删除人脸数据
        /// </summary>
        /// <param name="memList"></param>
        /// <returns></returns>
        public static int BatchDeleteFace(List<GarviTro.mem_data> memList)
        {
            int result = 0;
            string ParameterValue = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_enable_face_device);
            if (ParameterValue != "1")
            {
                return 0;
            }
            // A null list is replaced by an empty one so the filter below never dereferences null.
            // The list then reaches the Count check and returns 0.
            if (memList == null)
            {
                memList = new List<GarviTro.mem_data>();
            }
            //过滤人员数据
            memList = memList.Where(e => e.v_photo_data != null && e.v_photo_data.Length > 0).ToList();
            // Only members that still have photo bytes get delete requests, so a member with empty
            // v_photo_data is skipped entirely.
            if (memList.Count == 0)
            {
                return 0;
            }
            List<GarviTro.base_face_device_info> deviceInfoList = GarviTro.BLL.BaseDataManagement.FaceDeviceManager.Instance.GetFaceDeviceInfoSetModelList();
            if (deviceInfoList != null && deviceInfoList.Count > 0)
            {
                foreach (var item in memList)
                {
                    FaceDeviceModel model = null;
                    // As in BatchAddFace, result counts successful per-device deletions: 2 members
                    // across 3 devices can yield up to 6.
                    foreach (var device in deviceInfoList)
                    {
                        model = new FaceDeviceModel();
                        model.DeviceIP = device.v_device_ip;
                        model.DeviceName = device.v_device_name;
                        model.DeviceUserName = device.v_device_account;
                        model.DevicePwd = device.v_device_pwd;
                        // The card number is the value BatchAddFace used for per_id and face_id.
                        bool state = DeleteFace(item.v_card_no, model);
                        if (state == true)
                        {
                            result = result + 1;
                        }
                    }
                }
            }
            return result;
        }




        /// <summary>
        /// 查询人脸
        /// </summary>
        /// <param name="per_id"></param>
        /// <param name="deviceModel"></param>
        /// <returns></returns>
        public static FaceDataReult GetFaceData(string per_id, FaceDeviceModel deviceModel)
        {
            FaceDataReult result = null;

            // Null means no face data came back, either from the SDK or because the device type
            // has no case. GetMemeHasFaceData treats null as absent.
            switch (CurrentFaceDevice)
            {
                case FaceDeviceType.VisionZenith:
                    result = VisionZenithSDK.GetFaceData(deviceModel, per_id);
                    break;
                default:
                    result = null;
                    break;
            }

            return result;
        }



        /// <summary>
        /// 查询人脸是否存在所有设备
        /// </summary>
        /// <param name="per_id"></param>
        /// <returns></returns>
        public static bool GetMemeHasFaceData(string per_id)
        {
            // Disabled sync, an empty per_id and a missing device list all answer false,
            // indistinguishable from a face that exists on no device.
            var enable_face_device = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_face_device);
            if (enable_face_device != "1")
            {
                return false;
            }
            if (string.IsNullOrEmpty(per_id))
            {
                return false;
            }
            var deviceInfoList = GarviTro.BLL.BaseDataManagement.FaceDeviceManager.Instance.GetFaceDeviceInfoSetModelList();
            if (deviceInfoList == null || deviceInfoList.Count == 0)
            {
                return false;
            }
            // Devices are queried in list order, and the loop returns at the first non-null
            // result, so later devices are not contacted. False means every configured device
            // returned null.
            foreach (var item in deviceInfoList)
            {
                FaceDeviceModel model = new FaceDeviceModel();
                model.DeviceIP = item.v_device_ip;
                model.DeviceName = item.v_device_name;
                model.DeviceUserName = item.v_device_account;
                model.DevicePwd = item.v_device_pwd;
                FaceDataReult facedata = GetFaceData(per_id, model);
                if (facedata != null)
                {
                    return true;
                }
            }
            return false;
        }




        /// <summary>
        /// 获取Base64图片数据
        /// </summary>
        /// <param name="deviceModel"></param>
        /// <returns></returns>
        public static string  GetFaceBase64(FaceDeviceModel deviceModel)
        {
            string result = "";

            // An unsupported device type gives an empty string rather than null, so callers check
            // for emptiness instead of null.
            switch (CurrentFaceDevice)
            {
                case FaceDeviceType.VisionZenith:
                    result = VisionZenithSDK.GetFaceBase64Data(deviceModel);
                    break;             
                default:
                    result = "";
                    break;
            }

            return result;
        }



       


        /// <summary>
        /// 下发wg数据到闸机
        /// </summary>
        /// <param name="deviceModel"></param>
        /// <returns></returns>
        public static bool SendwgData(FaceDeviceModel deviceModel,string wgData)
        {
            bool result = false;
            // wgData is passed unchanged to SendFaceWGData. Unlike the batch methods, this one
            // does not check the i_enable_face_device parameter.
            switch (CurrentFaceDevice)
            {
                case FaceDeviceType.VisionZenith:
                    result = VisionZenithSDK.SendFaceWGData(deviceModel, wgData);
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }




        /// <summary>
        /// 下发图片数据（底图）设备
        /// </summary>
        /// <param name="deviceModel"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool SendImageDataToDevice(FaceDeviceModel deviceModel,string data,bool showImage)
        {
            bool state = false;

            // showImage and data are forwarded as they are. The result is the SDK's own, or false
            // for any device type other than VisionZenith.
            switch (CurrentFaceDevice)
            {
                case FaceDeviceType.VisionZenith:
                    state =VisionZenithSDK.SendImageData(deviceModel, data,showImage);
                    break;
                default:
                    state = false;
                    break;
            }

            return state;
        }



        /// <summary>
        /// 设置闸机通道初始化参数
        /// </summary>
        /// <param name="deviceModel"></param>
        /// <returns></returns>
        public static bool SetZenrarenParamsDevice(FaceDeviceModel deviceModel)
        {
            bool result = false;

            // Nothing but the device model is passed, so whatever parameter values are applied are
            // decided inside SetZenrarenInitData from that model.
            switch (CurrentFaceDevice)
            {
                case FaceDeviceType.VisionZenith:
                    result = VisionZenithSDK.SetZenrarenInitData(deviceModel);
                    break;                
                default:
                    result = false;
                    break;
            }

            return result;
        }

    }
}
