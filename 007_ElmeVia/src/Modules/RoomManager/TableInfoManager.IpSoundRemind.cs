/*
 * Keeps reminder state for rooms, keyed by order number (v_dd_no), and turns rooms staged for a
 * reminder into voice announcements. Three static collections are shared: remindRoomInfoDic maps
 * order numbers to room info, alarmList is a queue of order numbers whose head is the current one,
 * and IpSoundRemindRoomInfoDic holds the staged rooms. Readers treat a null or empty collection as
 * nothing to do. AddRoomInfoToIpSoundRemindRoomInfoDic walks a snapshot of the staged rooms,
 * matches each to a fresh record, unstages it and works out a remaining value. It then announces
 * either through the room's IP sound host (realIpRemind with GetReplaceString) or through the lamp
 * board voice (remindTheBoardModelVoice). Two small helpers refresh a room on the main screen and
 * log a room change.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Log;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.OutsideDevice.SDK;
using ElmeVia.Modules.MemberManager;
using System.IO.Ports;
using GarviTro.Common;
using ElmeVia.Modules.ParameterSetting;
using System.Linq;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Models.Model;
using Newtonsoft.Json;

namespace ElmeVia.Modules.RoomManager
{
    public partial class TableInfoManager
    {
        //当前点击提示的充值计时信息
        static Dictionary<string, base_room_Info> remindRoomInfoDic;
        //小板报警排队房间信息缓存
        private static List<string> alarmList;

        //暂存IP提示无法播报的房间集合
        static Dictionary<string, base_room_Info> IpSoundRemindRoomInfoDic;

        /// <summary>
        /// Answers whether reminder info is stored for an order number. An empty number or a null
        /// or empty dictionary gives false without any lookup.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool remindTable(string ddNo)
        {
            if (string.IsNullOrEmpty(ddNo) || remindRoomInfoDic == null || remindRoomInfoDic.Count == 0)
            {
                return false;
            }
            return remindRoomInfoDic.ContainsKey(ddNo);
        }

        /// <summary>
        /// Takes an order number out of the alarm queue. List.Remove drops only the first
        /// occurrence, so a number queued twice is still queued once afterwards. Null or empty
        /// input and an empty queue are ignored.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void deleteRemindTableFromList(string ddNo)
        {
            //当前list中没再有ddno 无需处理
            if (string.IsNullOrEmpty(ddNo) || alarmList == null || alarmList.Count == 0)
            {
                return;
            }
            else if (alarmList.Contains(ddNo))
            {
                alarmList.Remove(ddNo);
            }
        }

        /// <summary>
        /// Returns the room info for the order number at the head of alarmList. It returns null
        /// when the queue is empty or the head has no entry in remindRoomInfoDic. The head is not
        /// removed, so repeated calls return the same room until deleteRemindTableFromList takes it
        /// out.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static base_room_Info getCurrentRemindTable()
        {
            if (alarmList == null || alarmList.Count == 0)
            {
                return null;
            }
            // The head of the queue is the room being handled now; later entries wait behind it.
            string currentDontNo = alarmList.FirstOrDefault().ToString();
            if (string.IsNullOrEmpty(currentDontNo) || remindRoomInfoDic == null)
            {
                return null;
            }
            //获取最后批量提示 才执行操作的房间信息
            if (remindRoomInfoDic.ContainsKey(currentDontNo) == true)
            {
                return remindRoomInfoDic[currentDontNo];
            }
            else
            {
                return null;
            }
        }

        //添加IP提示的房间信息
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void AddRoomInfoToIpSoundRemindRoomInfoDic(List<base_room_Info> roomList)
        {
            // Works through the rooms already staged rather than adding new ones. Each staged
            // order number that has a fresh record in roomList is unstaged and announced from that
            // record. Staged numbers with no fresh record are unstaged silently. The per-room try
            // keeps one bad room from stopping the rest, and the outer try swallows failures while
            // reading settings or device lists.
            try
            {
                // The snapshot is a new list, so unstaging entries inside the loop does not
                // disturb this enumeration. A null result means nothing is staged.
                List<base_room_Info> currentRemindList = getRemindTableListFormIpSound();
                if (currentRemindList == null || currentRemindList.Count == 0)
                {
                    return;
                }
                //获取主机信息
                List<base_ip_sound_device> ipSoundDeviceList = IPSoundManager.Instance.GetIPSoundModelList();
                // A missing host list becomes empty, so the host lookup below finds no host
                // instead of throwing.
                if (ipSoundDeviceList == null)
                {
                    ipSoundDeviceList = new List<base_ip_sound_device>();
                }
                //获取设备信息
                List<base_device_info> deviceList = BaseDeviceInfoManager.Instance.GetDeviceModelList();
                // Same for the lamp device list handed to remindTheBoardModelVoice.
                if (deviceList == null)
                {
                    deviceList = new List<base_device_info>();
                }
                base_room_Info matchInfo = null;
                //配置项
                var musicTips = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.v_ip_sound_music_tips);
                var sjdsContent = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.v_ip_sound_sjds_content);
                var yebzContent = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.v_ip_sound_yebz_content);
                var musicTipsIndex = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.v_ip_sound_music_tips);
                // Settings are read once per call, not once per room. Only the value "1" selects
                // the IP branch below.
                var enableIpSound = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_ip_sound);
                //IP音量
                var ipSoundVolume = IPSoundParamenterManager.GetIPSoundManagerSettingForKey(IPSoundParamenterManager.i_ip_sound_volume);
                foreach (var item in currentRemindList)
                {
                    try
                    {
                        //获取房间最新提示信息
                        matchInfo = roomList.FirstOrDefault(delegate (base_room_Info info)
                        {
                            // The staged room is matched to its fresh record by order number only.
                            return info.v_dd_no == item.v_dd_no;
                        });
                        // No fresh record, or one without an order number, means the room is
                        // unstaged and gets no announcement.
                        if (matchInfo == null || string.IsNullOrEmpty(matchInfo.v_dd_no))
                        {
                            deleteRemindTableFromIpSound(item.v_dd_no);
                            continue;
                        }
                        //判断是否存在缓存
                        if (IpSoundRemindRoomInfoDic.ContainsKey(matchInfo.v_dd_no))
                        {
                            //移除缓存
                            deleteRemindTableFromIpSound(matchInfo.v_dd_no);
                            //偏移时间
                            var surplusOffset = 0;
                            // The room was unstaged just above, so every path from here on,
                            // including the continue for other types, leaves it unstaged. The
                            // offset stays 0 for a count-type room whose bill cannot be found.
                            var isTimeTips = true;

                            //判断是计时和计次类型  
                            if (matchInfo.i_czkz_type == 1)
                            {
                                // Type 1: the offset is how far i_tzjfsc exceeds i_jfsc / 60, and
                                // 0 otherwise. Example: i_jfsc 3000 gives 50, and with i_tzjfsc 60
                                // the difference is -10, so the offset becomes 10. With i_jfsc
                                // 7200 the difference is 60 and the offset is 0. Integer division
                                // drops the remainder, and a null .Value throws into the per-room
                                // catch.
                                surplusOffset = (matchInfo.i_jfsc.Value / 60) - (matchInfo.i_tzjfsc.Value);
                                if (surplusOffset < 0)
                                {
                                    surplusOffset = -surplusOffset;
                                }
                                else
                                {
                                    surplusOffset = 0;
                                }

                            }
                            else if (matchInfo.i_czkz_type == 2)
                            {
                                // Type 2: the offset is the bill's deposit minus the order amount,
                                // converted to int. Clearing isTimeTips makes the later steps use
                                // the balance template and the money tip modes.
                                bill_order_data tmpBllModel = BillsManager.Instance.GetBillOrderDataModel(matchInfo.v_dd_no);
                                if (tmpBllModel != null)
                                {
                                    surplusOffset = ((tmpBllModel.f_deposit_money.Value - matchInfo.f_dd_money.Value)).ConvertObjectToInt();
                                }
                                isTimeTips = false;
                            }
                            else
                            {
                                // Any other type is skipped with no hardware call or announcement.
                                continue;
                            }

                            //启动四合一提示
                            if (isTimeTips == true)
                            {
                                // The four-in-one hardware is triggered whether or not IP sound is
                                // enabled. Time reminders use the arrival voice and balance
                                // reminders use the balance voice.
                                FourHardwareClass.Instance.IsToFourHardware(matchInfo, FourHardwareOperateEnum.ArriveTimeVoice, 1, 1, 0); //开启四合一播报
                            }
                            else
                            {
                                FourHardwareClass.Instance.IsToFourHardware(matchInfo, FourHardwareOperateEnum.YEBalanceVoice, 1, 1, 0); //开启四合一播报
                            }

                            //ip提示
                            if (enableIpSound == "1")
                            {
                                // The model carries every setting realIpRemind and
                                // GetReplaceString need, so they read no settings themselves.
                                IpSoundRemindModel remindModel = new IpSoundRemindModel();
                                remindModel.v_ip_sound_music_tips = musicTips;
                                remindModel.v_ip_sound_sjds_content = sjdsContent;
                                remindModel.v_ip_sound_yebz_content = yebzContent;
                                remindModel.i_ip_sound_volume = ipSoundVolume;
                                remindModel.isTimeTips = isTimeTips;
                                remindModel.surplusOffset = surplusOffset;
                                // The host is the first device bound to this room; a room with
                                // no device gets no host, and realIpRemind then returns without
                                // announcing.
                                remindModel.ipDeviceModel = ipSoundDeviceList.FirstOrDefault(device => device.i_room_pk == matchInfo.pk); //ip主机
                                remindModel.i_ip_sound_music_tips = musicTipsIndex;
                                // Runs synchronously. It passes the staged item rather than
                                // matchInfo, so the i_gbdk and i_tzjf flags checked in
                                // GetReplaceString come from the staged copy.
                                realIpRemind(remindModel, item);
                            }
                            else
                            {
                                //小板语音播报温馨提示
                                remindTheBoardModelVoice(matchInfo, isTimeTips, surplusOffset, deviceList);
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (Exception)
            {

            }
        }

        //播报
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void realIpRemind(object remindModel, object roomInfo)
        {
            // Announces one reminder through the room's IP host. Both parameters are typed object
            // and cast inside, and this first cast sits outside the try. It returns without sound
            // when there is no host, when the host's i_flag is 0, or when the text comes out
            // empty.
            IpSoundRemindModel model = (IpSoundRemindModel)remindModel;
            string strContent = "";

            try
            {
                base_ip_sound_device ipModel;

                ipModel = model.ipDeviceModel;
                if (ipModel == null)
                {
                    return;
                }

                if (ipModel.i_flag == 0)
                {
                    return;
                }

                strContent = GetReplaceString(model, roomInfo);
                if (string.IsNullOrEmpty(strContent))
                {
                    return;
                }

                //处理字符串
                if (strContent.Contains(DeviceParamenterSetting.v_ip_sound_csbz_replace_param))
                {
                    // Any csbz placeholder still left in the text is filled with the offset before
                    // playback.
                    strContent = strContent.Replace(DeviceParamenterSetting.v_ip_sound_csbz_replace_param, model.surplusOffset.ToString());
                }

                //播报动作
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    //ip提示
                    IPSoundManager.Instance.IpVoicePro(model.ipDeviceModel, strContent, DeviceParamenterSetting.v_ip_sound_csbz_replace_param, model.i_ip_sound_volume, model.i_ip_sound_music_tips, ""); //播报ip音频所需参数
                }));
            }
            catch (Exception e)
            {
                // Logs the composed text with the exception. Dispatcher.Invoke runs the playback
                // on the UI thread and passes its exceptions back to the caller, so those land
                // here as well.
                LogHelper.WriteErrorLog(typeof(TableInfoManager), "" + strContent + "" + e.ToString(), e);
            }
        }

        //获取替换提示词
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static string GetReplaceString(object model, object roomInfo)
        {
            // Builds the spoken text from the template chosen by isTimeTips: the sjds template for
            // time reminders and the yebz template for balance reminders. An empty template yields
            // "", which realIpRemind treats as nothing to say. The template's own placeholder is
            // replaced by the offset, so offset 10 puts "10" in its place. A template without the
            // placeholder is used as written.
            string strContent = "";
            if (((IpSoundRemindModel)model).isTimeTips == true)
            {
                if (string.IsNullOrEmpty(((IpSoundRemindModel)model).v_ip_sound_sjds_content))
                {
                    return "";
                }
                else if (((IpSoundRemindModel)model).v_ip_sound_sjds_content.Contains(DeviceParamenterSetting.v_ip_sound_sjds_replace_param))
                {
                    //处理字符串
                    strContent = ((IpSoundRemindModel)model).v_ip_sound_sjds_content.Replace(DeviceParamenterSetting.v_ip_sound_sjds_replace_param, ((IpSoundRemindModel)model).surplusOffset.ToString());
                }
                else
                {
                    strContent = ((IpSoundRemindModel)model).v_ip_sound_sjds_content;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(((IpSoundRemindModel)model).v_ip_sound_yebz_content))
                {
                    return "";
                }
                else if (((IpSoundRemindModel)model).v_ip_sound_yebz_content.Contains(DeviceParamenterSetting.v_ip_sound_yebz_replace_param))
                {
                    //处理字符串
                    strContent = ((IpSoundRemindModel)model).v_ip_sound_yebz_content.Replace(DeviceParamenterSetting.v_ip_sound_yebz_replace_param, ((IpSoundRemindModel)model).surplusOffset.ToString());
                }
                else
                {
                    strContent = ((IpSoundRemindModel)model).v_ip_sound_yebz_content;
                }
            }

            // The csbz placeholder has only two outcomes. It becomes the fixed bracketed text when
            // i_gbdk is 1, whatever i_tzjf is, and it is removed otherwise. roomInfo must be a
            // base_room_Info or the cast throws.
            if (strContent.Contains(DeviceParamenterSetting.v_ip_sound_csbz_replace_param))
            {
                if (((base_room_Info)roomInfo).i_gbdk == 1 && ((base_room_Info)roomInfo).i_tzjf == 1)
                {
                    strContent = strContent.Replace(DeviceParamenterSetting.v_ip_sound_csbz_replace_param, "(沉寂房间)");
                }
                else if (((base_room_Info)roomInfo).i_gbdk == 1)
                {
                    strContent = strContent.Replace(DeviceParamenterSetting.v_ip_sound_csbz_replace_param, "(沉寂房间)");
                }
                else if (((base_room_Info)roomInfo).i_tzjf == 1)
                {
                    strContent = strContent.Replace(DeviceParamenterSetting.v_ip_sound_csbz_replace_param, "");
                }
                else
                {
                    strContent = strContent.Replace(DeviceParamenterSetting.v_ip_sound_csbz_replace_param, "");
                }
            }
            return strContent;
        }

        //添加提示小板
        //isJiShi:计时或者计次提示  surplus:剩余数值
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void remindTheBoardModelVoice(object roomInfo, bool isJiShi, int surplus, List<base_device_info> deviceList)
        {
            // Speaks a reminder through the lamp control board wired to the room. It needs both
            // voice settings equal to "1", a lamp facility number on the room, and a device in
            // deviceList with that number. Otherwise it returns without sound. Errors are logged
            // with the room number and the lamp facility number.
            base_room_Info matchInfo = (base_room_Info)roomInfo;
            try
            {
                string enableVoiceElectric = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_voice_electric_control);
                string enableVoice = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_voice_control);
                // Both switches must be on; either one off disables board voice.
                if (enableVoice != "1" || enableVoiceElectric != "1")
                {
                    return;
                }
                //基础设备信息
                if (matchInfo == null || string.IsNullOrEmpty(matchInfo.v_lamp_facility_no))
                {
                    return;
                }
                // The board is found by matching the device number to the room's lamp facility
                // number. If two devices share that number, the first one wins.
                var lampDevice = deviceList.FirstOrDefault(delegate (base_device_info device)
                {
                    return device.v_no == matchInfo.v_lamp_facility_no;
                });
                if (lampDevice == null)
                {
                    return;
                }

                string strContent = "";
                // Time reminder: a surplus of 0 or less gives only the shortage text. A positive
                // surplus is passed through NumToChinese and GetSoundNoTipChar and placed into the
                // phrase chosen by the i_over_time_tips_index setting.
                if (isJiShi)           //计时 小提示包括余额
                {
                    //提示内容
                    if (surplus <= 0)
                    {
                        strContent += "余额不足,";
                    }
                    else
                    {
                        //获取余额
                        string surplusNumberStr = JxdLightControlDevice.NumToChinese(surplus.ToString());
                        string chartStr = JxdLightControlDevice.GetSoundNoTipChar(surplusNumberStr);

                        string mode = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_over_time_tips_index);
                        // Modes 0 and 3 ignore the number. Modes other than 0 to 3 leave the text
                        // empty.
                        switch (mode.ConvertObjectToInt())
                        {
                            case 0:

                                strContent += "该退房了,";
                                break;
                            case 1:
                                strContent += "该退房了,剩余" + chartStr + "分钟！";
                                break;
                            case 2:
                                strContent += "该退房了,剩余" + chartStr + "元,请结清后退房！";
                                break;
                            case 3:
                                strContent += "欢迎光临,欢迎下次再次光临！";
                                break;
                            default:
                                break;
                        }
                    }
                }
                else                    //计次
                {
                    // Count reminder: the shortage prefix is added first. Modes 0 and 1 assign
                    // rather than append, so they overwrite that prefix. Any other mode keeps only
                    // the prefix, or leaves the text empty when the surplus is positive.
                    if (surplus <= 0)
                    {
                        strContent += "余额不足,";
                    }
                    string mode = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_over_money_tips_index);
                    switch (mode.ConvertObjectToInt())
                    {
                        case 0:
                            strContent = "该退房了";
                            break;
                        case 1:
                            strContent = "欢迎光临,欢迎下次再次光临！";
                            break;
                        default:
                            break;
                    }
                }

                // The board is addressed by its IP address and device number, and the room's lamp
                // switch number picks the position. The text is sent even when it is empty.
                string ip_address = lampDevice.v_ip_address;
                string device_no = lampDevice.v_no;
                string point_position = matchInfo.v_lamp_switch_no.ToString();
                string voice_text = strContent;

                //播报温馨提示
                JxdLightControlDevice.PlayLightDeviceVoiceNum(ip_address, device_no, point_position, voice_text);
            }
            catch (Exception e)
            {
                LogHelper.WriteErrorLog(typeof(TableInfoManager), "" + matchInfo.v_no + "" + matchInfo.v_lamp_facility_no + "" + e.Message, e);
            }


        }

        /// <summary>
        /// 获取IP提示的房间信息
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<base_room_Info> getRemindTableListFormIpSound()
        {
            // Returns null rather than an empty list when nothing is staged. Otherwise it returns
            // a new list of the staged rooms, so callers may change the dictionary while walking
            // it.
            if (IpSoundRemindRoomInfoDic == null || IpSoundRemindRoomInfoDic.Count == 0)
            {
                return null;
            }
            return IpSoundRemindRoomInfoDic.Values.ToList();
        }

        /// <summary>
        /// 刷新房台：把房台当前状态发到钟宝主屏（与撤台后的刷新相同）
        /// </summary>
        public static void RefreshRoomInfo(base_room_Info roomInfo)
        {
            // A null room is ignored. Otherwise only the room's primary key goes to
            // SendMainScreenInfo, which works out what to show.
            if (roomInfo == null)
            {
                return;
            }
            BellDeviceMsgManager.BellMessageManager.Instance.SendMainScreenInfo(roomInfo.pk);
        }

        /// <summary>
        /// 记录换房日志：账单现在所在的房台
        /// </summary>
        public static void AddChangeRoomLog(bill_order_data orderModel)
        {
            // A null bill writes nothing. The log text uses the bill number and the room name and
            // number the bill carries at call time, so the bill's room fields must already hold
            // the new room.
            if (orderModel == null)
            {
                return;
            }
            string content = string.Format("账单{0}换房至{1}[{2}]", orderModel.v_no, orderModel.v_room_name, orderModel.v_room_no);
            // Written to the system log under the room-change category.
            ElmeVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("换房", content, 0);
        }
    }
}
