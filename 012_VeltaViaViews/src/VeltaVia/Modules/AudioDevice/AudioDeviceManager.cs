/*
 * Checks, through system parameters and the shop's registration record, whether IP audio devices
 * are enabled and whether another one may be added. The device limit comes from
 * GetShopRegInfoCount, which reads a count out of the decoded registration JSON.
 * VerificationCurrentBellDevcieCount compares that limit with the stored device list and reports a
 * refusal reason through its ref string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.SystemManagement;
using ElmeVia.Modules.ParameterSetting;
using System.Collections.Generic;
using QuaviNex.Common;

namespace VeltaVia.Modules.AudioDevice
{
    public class AudioDeviceManager
    {
        /// <summary>
        /// Returns true only when the audio device enable parameter is set to "1".
        /// </summary>
        public static bool HasEnabelAudioDevice()
        {
            var result = false;
            string isEnable = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_ip_sound);
            if (isEnable == "1")
            {
                result = true;
            }
            return result;
        }

        #region 验证当前对码器的数量

        /// <summary>
        /// 验证当前对码器的数量
        /// </summary>
        /// <returns></returns>
        public static bool VerificationCurrentBellDevcieCount(ref string result, bool isAdd = false)
        {
            bool flag = false;
            // A limit of 0 means the registration is missing or unreadable, and it fails every
            // call. With a nonzero limit, calls with isAdd false pass without reading the device
            // list. Example: a limit of 3 with three stored devices gives false and the limit
            // message, while two devices give true.
            int limit = GetShopRegInfoCount();
            if (limit == 0)
            {
                result = "软件还没有注册";
                return flag;
            }
            else if (!isAdd)
            {
                return true;
            }

            List<base_ip_sound_device> models = IPSoundManager.Instance.GetIPSoundModelList();
            if (models == null || models.Count == 0)
            {
                flag = true;
            }

            if (models != null && models.Count >= limit)
            {
                // isAdd is always true at this point, so the first message is the one that is set.
                result = isAdd ? "<音柱设备>系统对码器数量已达上限，无法继续注册新音柱设备" : "<音柱设备>系统对码器数量已达上限";
                return flag;
            }


            flag = true;
            return flag;

        }
        #endregion

        #region 获取店铺注册信息

        /// <summary>
        /// 获取店铺注册信息
        /// </summary>
        /// <returns></returns>
        private static int GetShopRegInfoCount()
        {
            int ShopCount = 0;
            var entity = SoftShopManagement.Instance.GetShopInfoModel();

            if (entity != null)
            {
                try
                {
                    string str = entity.v_reg_code;
                    string regInfo = CEncoder.Decode(str);
                    // An empty decode or the NoRegister marker yields 0. A missing iPhoneCount, a
                    // value that TryParse rejects, or any exception absorbed by the empty catch
                    // also yields 0.
                    if (string.IsNullOrEmpty(regInfo) || regInfo == "NoRegister") return ShopCount;

                    var regMode = (JObject)JsonConvert.DeserializeObject(regInfo);
                    if (regMode == null || regMode["iPhoneCount"] == null) return ShopCount;

                    int.TryParse(regMode["iPhoneCount"].ToString(), out ShopCount);
                }
                catch
                {
                }
            }
            return ShopCount;
        }
        #endregion
    }
}
