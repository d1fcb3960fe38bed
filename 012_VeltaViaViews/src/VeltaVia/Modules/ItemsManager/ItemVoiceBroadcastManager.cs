/*
 * Queues prestore items that have not yet been announced, grouped by bill, and reads them aloud
 * through a shared speech synthesizer on one configured machine. ItemVoiceBroadcastTimer must run
 * first: it starts a 5-second DispatcherTimer and creates the synthesizer. Each tick prunes
 * finished or closed bills, rereads the device settings, and stops unless the local MAC address
 * matches the configured device. Otherwise it merges pending items into the static queue by bill
 * number and tries to speak. VoiceBroadcast speaks the oldest unplayed entry that
 * GetVoiceItemContent builds, and Synth_SpeakCompleted repeats that text until the configured
 * count is reached, then marks the entry done. The next tick then removes that entry and flags its
 * items as broadcast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Net.Sockets;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.Common;
using VeltaVia.Modules.ItemsManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Modules.ItemsManager
{
    /// <summary>
    /// 点酒语音播报
    /// </summary>
    public class ItemVoiceBroadcastManager
    {
        /// <summary>
        /// Created only once; later calls to ItemVoiceBroadcastTimer just restart it if it was
        /// stopped.
        /// </summary>
        private static DispatcherTimer timer = null;

        /// <summary>
        /// 预存项目语音播报容器
        /// </summary>
        private static List<VoiceItemModel> voiceItemList = new List<VoiceItemModel>();

        /// <summary>
        /// 语音对象
        /// </summary>
        private static SpeechSynthesizer synth = null;

        /// <summary>
        /// 播报次数
        /// </summary>
        private static int i_voice_play_times = 3;

        /// <summary>
        /// 当前播报次数
        /// </summary>
        private static int i_voice_play_used_times = 0;

        /// <summary>
        /// 播报内容
        /// </summary>
        private static string v_voice_text = "";

        /// <summary>
        /// 播报订单号
        /// </summary>
        private static VoiceItemModel playVoiceItem = null;

        /// <summary>
        /// 播报设备号
        /// </summary>
        private static string v_voice_device_no = "";

        /// <summary>
        /// 播报类型
        /// </summary>
        private static int i_voice_type = -1;

        /// <summary>
        /// 播报房号名称
        /// </summary>
        private static int i_voice_room_hand_name = -1;

        /// <summary>
        /// 播报项目类型集合
        /// </summary>
        private static string[] v_item_type_voice = null;

        /// <summary>
        /// 点酒播报定时器
        /// </summary>
        public static void ItemVoiceBroadcastTimer()
        {
            try
            {
                // For these two version types the method returns before the timer or synthesizer
                // exist, so nothing is ever broadcast.
                if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.thread || VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.forge)
                {
                    return;
                }

                if (timer == null)
                {
                    timer = new DispatcherTimer();
                    timer.Interval = TimeSpan.FromMilliseconds(5000);//每5秒执行一次
                    timer.Tick += ItemVoiceBroadcastTimer_Tick;
                    timer.Start();
                }
                else
                {
                    if (!timer.IsEnabled)
                    {
                        timer.Start();
                    }
                }

                #region 播报
                // A failed creation is swallowed and leaves synth null; VoiceBroadcast then throws
                // on synth.State, logs the error and plays the fallback sound.
                if (synth == null)
                {
                    try
                    {
                        synth = new SpeechSynthesizer();
                        synth.SpeakCompleted += Synth_SpeakCompleted;
                    }
                    catch
                    {

                    }

                }


                #endregion

            }
            catch
            {

            }
        }

        private static void ItemVoiceBroadcastTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                #region 移除在席以外的酒单结算

                if (voiceItemList != null && voiceItemList.Count > 0)
                {
                    List<VoiceItemModel> removeVoiceItemList = new List<VoiceItemModel>();

                    foreach (var item in voiceItemList)
                    {
                        var billModel = BillsManager.Instance.GetBillOrderDataModel(item.Ddno);
                        // An entry that finished, lost its bill or whose bill has status 2 has its
                        // items saved with i_voice_broadcast = 1 before the entry is dropped.
                        if (item.PlayState != 0 || billModel == null || billModel.i_status == 2)
                        {
                            foreach (var preItem in item.PrestoreItemList)
                            {
                                var itemModel = BillsManager.Instance.GetPrestoreItemModel(preItem.pk);
                                if (itemModel != null)
                                {
                                    itemModel.i_voice_broadcast = 1;
                                    BillsManager.Instance.UpdatePrestoreItem(itemModel);
                                }
                            }
                            removeVoiceItemList.Add(item);
                        }
                    }


                    // Entries are removed in a second pass because removing from voiceItemList
                    // inside its own foreach would throw.
                    foreach (var item in removeVoiceItemList)
                    {
                        voiceItemList.Remove(item);
                    }
                }
                #endregion

                #region 读取配置
                //获取播报设备
                v_voice_device_no = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_voice_item);

                //获取播报类型
                string v_voice_type = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_voice_item_type);
                // Settings are reread on every tick, so changes apply within about 5 seconds
                // without a restart.
                i_voice_type = GarviTro.Common.DataExtensions.ConvertStringToInt(v_voice_type);

                //获取播报次数
                string i_power_times = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_voice_times);
                // The setting counts extra repeats; a setting of 2 gives 3 plays in total.
                i_voice_play_times = GarviTro.Common.DataExtensions.ConvertStringToInt(i_power_times) + 1;

                //获取播报姓名
                string i_voice_room_hand_name_str = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_voice_room_name_no);
                i_voice_room_hand_name = GarviTro.Common.DataExtensions.ConvertStringToInt(i_voice_room_hand_name_str);

                //获取播报项目类型
                string v_item_type_voice_str = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_item_type_voice);
                if (!string.IsNullOrEmpty(v_item_type_voice_str))
                {
                    v_item_type_voice = v_item_type_voice_str.Split(',');
                }
                #endregion

                #region 识别是否属于播报设备
                string v_mac = GetSystemInfo.GetMacAddress();
                // Every machine prunes the queue and reads the settings, but only the machine
                // whose MAC matches goes on to queue and speak.
                if (v_voice_device_no != v_mac)
                {
                    return;
                }
                #endregion

                #region 获取预存项目列表

                var itemList = BillsManager.Instance.GetVoicePrestoreItemList();

                if (itemList == null || itemList.Count == 0)
                {
                    return;
                }

                #endregion

                #region 获取要播报的项目
                if (i_voice_type == 1)
                {
                    // With filtering on but no type list configured, nothing is queued this tick.
                    if (v_item_type_voice == null)
                    {
                        return;
                    }
                    List<GarviTro.bill_prestore_item> voicePrestoreItemList = new List<GarviTro.bill_prestore_item>();
                    for (int i = 0; i < v_item_type_voice.Length; i++)
                    {
                        if (string.IsNullOrEmpty(v_item_type_voice[i]))
                        {
                            continue;
                        }
                        // ToList evaluates the query immediately, so the loop variable i captured
                        // by the lambda is read with its current value.
                        var list = itemList.Where(a => a.v_item_type_no == v_item_type_voice[i]).ToList();
                        if (list == null || list.Count == 0)
                        {
                            continue;
                        }

                        voicePrestoreItemList.AddRange(list);
                    }
                    itemList = voicePrestoreItemList;
                }
                #endregion

                #region 将预存项目整合到播报预存中 并播报
                // One entry is built per bill; for example, three items from bill A and one from
                // bill B give two entries.
                var currentVoiceList = itemList.GroupBy(a => a.v_bills_no).Select(a => new VoiceItemModel()
                {
                    Ddno = a.Key,
                    PlayState = 0,
                    PrestoreItemList = a.ToList()
                }).ToList();
                foreach (var item in currentVoiceList)
                {
                    // The time is set on every new grouping, but only unknown bills are added, so
                    // a queued entry keeps its first PlayTime and first-in-first-out order holds.
                    item.PlayTime = DateTime.Now;
                    var voiceitem = voiceItemList.FirstOrDefault(a => a.Ddno == item.Ddno);
                    if (voiceitem != null)
                    {
                        foreach (var itemModel in item.PrestoreItemList)
                        {
                            // Merging adds items with new pk values and updates the amount of
                            // items already queued.
                            var dbitem = voiceitem.PrestoreItemList.FirstOrDefault(a => a.pk == itemModel.pk);
                            if (dbitem == null)
                            {
                                voiceitem.PrestoreItemList.Add(itemModel);
                            }
                            else
                            {
                                if (dbitem.f_amount != itemModel.f_amount)
                                {
                                    dbitem.f_amount = itemModel.f_amount;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (item != null)  //20180323防止报错
                        {
                            voiceItemList.Add(item);
                        }
                    }

                    // Called once per bill, but VoiceBroadcast only speaks while the synthesizer
                    // reports Ready.
                    VoiceBroadcast();
                }

                #endregion

            }
            catch
            {

            }
        }

        /// <summary>
        /// 播报声音完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Synth_SpeakCompleted(object sender, SpeakCompletedEventArgs e)
        {
            try
            {
                int v_rate = 0;
                // After the last repeat the entry is marked 2 so the next tick removes it;
                // playVoiceItem is replaced the next time GetVoiceItemContent runs.
                if (i_voice_play_used_times >= i_voice_play_times)
                {
                    if(playVoiceItem!=null)
                      playVoiceItem.PlayState = 2;
                    i_voice_play_used_times = 0;
                    return;
                }
                else
                {
                    if (playVoiceItem == null)
                    {
                        return;
                    }
                    var billsModel = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(playVoiceItem.Ddno);
                    // Only the counter is reset here; the next tick removes the entry because its
                    // bill cannot be found.
                    if (billsModel == null)
                    {
                        i_voice_play_used_times = 0;
                        return;
                    }
                    //如果订单处于捆绑开房或者订单关闭
                    if (billsModel.i_status == 2 || billsModel.i_status == 3)
                    {
                        playVoiceItem.PlayState = 2;
                        playVoiceItem = null;
                        i_voice_play_used_times = 0;
                        return;
                    }

                    // Rate 0 is the synthesizer's normal speed on its -10 to 10 scale.
                    synth.Rate = v_rate;
                    if (!string.IsNullOrEmpty(v_voice_text))
                    {
                        synth.SpeakAsync(v_voice_text);
                        // With 3 plays, VoiceBroadcast speaks once (count 1), the next two
                        // completions speak again (counts 2 and 3), and the completion after that
                        // finishes the entry.
                        i_voice_play_used_times++;
                    }
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// 语音播报
        /// </summary>
        private static void VoiceBroadcast()
        {
            try
            {
                int v_rate = 0;
                // An entry that is already being spoken is never interrupted by a new one.
                if (synth.State == SynthesizerState.Ready)
                {

                    synth.Rate = v_rate;
                    synth.Volume = 100;

                    // This call also sets playVoiceItem, which the completion handler depends on.
                    string text = GetVoiceItemContent();
                    if (string.IsNullOrEmpty(text))
                    {
                        return;
                    }
                    v_voice_text = text;
                    synth.SpeakAsync(text);
                    i_voice_play_used_times++;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null synth, is logged and replaced by the fallback
                // message sound.
                LogHelper.WriteErrorLog(typeof(ItemVoiceBroadcastManager), "语音播报出错：" + ex.Message, ex);

                try
                {
                    SoundPlayer Sp = new SoundPlayer(VeltaVia.Properties.Resources.MsgSound);
                    Sp.Load();
                    Sp.Play();
                }
                catch (Exception)
                {
                }

            }
        }

        /// <summary>
        /// 获取需要播报的信息
        /// </summary>
        private static string GetVoiceItemContent()
        {

            try
            {
                if (voiceItemList == null || voiceItemList.Count == 0)
                {
                    return "";
                }

                //先进先出
                playVoiceItem = voiceItemList.OrderBy(a => a.PlayTime).FirstOrDefault(a => a.PlayState == 0);

                if (playVoiceItem == null)
                {
                    return "";
                }
                //获取订单信息
                var billsModel = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(playVoiceItem.Ddno);

                if (billsModel == null)
                {
                    // Each recursive call marks one entry as 2 first, so the recursion ends once
                    // no unplayed entries remain.
                    playVoiceItem.PlayState = 2;
                    return GetVoiceItemContent();
                }

                //开始处理订单房台信息
                string v_room_hand_info = "";
                // A bill with a positive room pk is announced by room; otherwise it is announced
                // by hand, and a null i_hand_pk throws into the catch, which marks the entry done.
                if (billsModel.i_room_pk != null && billsModel.i_room_pk > 0)
                {
                    var roomModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(billsModel.i_room_pk.Value);
                    if (roomModel == null)
                    {
                        playVoiceItem.PlayState = 2;
                        return GetVoiceItemContent();
                    }
                    if (i_voice_room_hand_name == 0)
                    {
                        v_room_hand_info += roomModel.v_name;  //包间名称替换
                    }
                    else
                    {
                        v_room_hand_info += roomModel.v_no;  //包间名称替换
                    }
                    v_room_hand_info += "包间,";
                }
                else
                {
                    var handModel = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandModel(billsModel.i_hand_pk.Value);
                    if (handModel == null)
                    {
                        playVoiceItem.PlayState = 2;
                        return GetVoiceItemContent();
                    }
                    if (i_voice_room_hand_name == 0)
                    {
                        v_room_hand_info += handModel.v_name; //手牌名称替换
                    }
                    else
                    {
                        v_room_hand_info += billsModel.v_hand_no; //手牌名称替换
                    }
                    v_room_hand_info += "手牌,";
                }

                //开始处理项目信息

                foreach (var preItem in playVoiceItem.PrestoreItemList)
                {
                    // The amount is truncated to an integer, so 2.5 is spoken as 2; each item is
                    // name, amount and unit, followed by a comma.
                    v_room_hand_info += preItem.v_item_name + (int)preItem.f_amount.Value + preItem.v_danwei_name + ",";
                }

                // Drops the trailing comma left by the last item.
                v_room_hand_info = v_room_hand_info.TrimEnd(',');

                return v_room_hand_info;
            }
            catch
            {
                // Marking the entry done keeps a failing bill from being picked again on every
                // attempt.
                if (playVoiceItem != null)
                {
                    playVoiceItem.PlayState = 2;
                }
                return "";
            }

        }
    }

    /// <summary>
    /// One queued bill and its prestore items awaiting broadcast.
    /// </summary>
    public class VoiceItemModel
    {
        public string Ddno { get; set; }

        public List<GarviTro.bill_prestore_item> PrestoreItemList { get; set; }

        /// <summary>
        /// 播报状态 0 未播报 1 已播报 2 已完成
        /// </summary>
        public int PlayState { get; set; }

        /// <summary>
        /// 播报开始时间
        /// </summary>
        public DateTime PlayTime { get; set; }

        public VoiceItemModel()
        {
            // Initialized so the tick's merge can call Add without a null check.
            PrestoreItemList = new List<GarviTro.bill_prestore_item>();
        }
    }
}
