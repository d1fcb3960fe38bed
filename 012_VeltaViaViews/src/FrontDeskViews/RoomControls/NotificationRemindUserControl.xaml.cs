/*
 * A WPF control that shows one popup reminder at a time for several kinds of front-desk events and
 * reads it aloud. A DispatcherTimer started in the constructor polls prestore service items every
 * five seconds and queues the ones nearing their due time. Each call to UpDataRemindTime posts one
 * background dispatcher pass that checks sources in a fixed order: service calls, then leader and
 * shift reminders, then queued item reminders, then room time or consumption reminders. While the
 * popup is open, the later sources are skipped. The showType field and labelDdno record which
 * reminder is on screen, so Button_Click can dismiss it in the manager that owns it. PayVoice
 * mutes other audio sessions, saves their volumes, plays a tip sound and speaks the text, and
 * synth_SpeakCompleted puts the saved volumes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using QuaviNex.Common;
using QuaviNex.Log;
using ElmeVia.Modules.BellDeviceMsgManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.RulesManager;
using VeltaVia.Modules.SoundManager;
using FenteTia.Controls.Buttons;
using NAudio.CoreAudioApi;
using GarviTro.Common;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using System.Threading.Tasks;
using System.Windows.Threading;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    public partial class NotificationRemindUserControl : UserControl
    {
        /// <summary>
        /// Signature for a listener that receives the text of a service-call reminder.
        /// </summary>
        public delegate void NoticeBzqFastServerDelegate(string noticeContent);
        /// <summary>
        /// Called with the composed text each time InsPectBZQDefaultTip opens the popup for a
        /// service call; when it is null, nobody is notified.
        /// </summary>
        public NoticeBzqFastServerDelegate BzqFastServerDelegate;
        #region  变量

        //商品时间提醒
        private Dictionary<string, bill_prestore_item> billPrestoreItemList = new Dictionary<string, bill_prestore_item>();
        /// <summary>
        /// Keys in the order they first entered the reminder window; getCurrentItemData shows the
        /// first one. deleteItemData removes a key only from this list, and UpDataItemData
        /// re-queues only keys missing from the dictionary, so a removed item is not queued again
        /// while this control lives.
        /// </summary>
        private List<string> billPrestoreItemNoList = new List<string>();

        //当前显示模式 
        private showType showType = showType.bzqType;

        //语音合成工具
        private SpeechSynthesizer synth = null;

        //存储进程对象与音量的关系。key：进程ID，value：音量
        private Dictionary<uint, float> ProcessToVolumeDic = new Dictionary<uint, float>();
        //进程音量已记录
        private bool isVolumeSaved = false;
        //语音播报中
        private bool IsVoiceRemind = false;
        //服务呼叫列表已加载
        private bool checkRemindMsgSwitchLoad = false;
        //服务呼叫列表
        private List<base_room_Info> showBellList = null;
        //当前服务呼叫索引
        private int bellIndex = 0;
        //定时器
        private DispatcherTimer timer = null;
        #endregion

        #region 构造方法

        public NotificationRemindUserControl()
        {
            InitializeComponent();
            // Item polling starts here, before UpDataRemindTime is ever called.
            StartTimerRemind();
        }
        #endregion


        /// <summary>
        /// 更新提示信息
        /// </summary>
        public void UpDataRemindTime()
        {
            //这里为了页面操作的流畅性，做了优化处理，界面部分放到Dispatcher线程里进行刷新界面
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                // Runs even while the popup is open, so it can close a service-call popup whose
                // call has gone away.
                CheckClockTreasureFastService();
                // Past this point nothing may replace a reminder that is still on screen.
                if(NotificationRemind.IsOpen)//防止被清空 
                {
                    return;
                }
                CheckBaseFrontEnd();
                CheckRoomInfo();
                CheckRoomTimerTip();
            }));
        }

        /// <summary>
        /// 检查钟晶伴侣生成的信息。
        /// </summary>
        private void CheckClockTreasureFastService()
        {
            // Any exception is swallowed, so the remaining checks in the dispatcher pass still
            // run.
            try
            {
                string cs = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(CommonDefine.PrefKey);
                // When the setting differs from CommonDefine.PrefDef and the popup is open, this
                // only validates the shown call and returns. In every other case it goes on to
                // InsPectBZQDefaultTip, even with the popup open.
                if (cs != CommonDefine.PrefDef)
                {
                    if(NotificationRemind.IsOpen)
                    {
                        if(showType==showType.bzqType)
                        {
                            int pk=0;
                            // labelDdno holds the room pk while a service call is shown; if the
                            // text is not a number, pk stays 0.
                            int.TryParse(labelDdno.Content.ToString(),out pk);
                            base_bzq_info model=ClockTelegraphManager.Instance.GetClockTreasureModel(pk);
                            // The popup closes when the shown call has no model or its content was
                            // cleared.
                            if (model!=null)
                            {
                                if(string.IsNullOrEmpty(model.v_fast_server_content))
                                {
                                    NotificationRemind.IsOpen=false;
                                }
                            }
                            else
                            {
                                NotificationRemind.IsOpen=false;
                            }
                        }
                        // Returning here keeps an open popup from being replaced by another
                        // service call.
                        return;
                    }
                }
                InsPectBZQDefaultTip();
            }
            catch
            {
            }
        }


        #region 提醒相关

        /// <summary>
        /// 检查钟晶伴侣发生的信息
        /// </summary>
        private void InsPectBZQDefaultTip()
        {
            //列表未加载时重新加载
            if (!checkRemindMsgSwitchLoad)
            {
                // The room list is reloaded only when checkRemindMsgSwitchLoad is false.
                List<base_room_Info> roomList = RoomInfoManager.Instance.GetRoomInfoModelList();
                if (roomList == null || roomList.Count == 0)
                {
                    checkRemindMsgSwitchLoad = false;
                    labelDdno.Content = 0;
                    return;
                }
                // Only rooms that have both a call time and call text are kept, newest call first.
                showBellList = roomList.Where(t => t.t_call != null && !string.IsNullOrEmpty(t.v_fast_server_content)).OrderByDescending(r => r.t_call).ToList();
                if (roomList == null || roomList.Count == 0)
                {
                    checkRemindMsgSwitchLoad = false;
                    labelDdno.Content = 0;
                    return;
                }
                // A fresh list always starts from its first entry.
                bellIndex = 0;
            }

            // Skips the room already shown in labelDdno. For example, with pks [7, 3] and 7 on
            // screen, index 0 is passed and room 3 is picked. Running off the end resets the
            // index, the label and the loaded flag, so the next pass reloads the list. An empty
            // list or a single room equal to the shown one therefore shows nothing.
            while (true)
            {
                if (bellIndex >= showBellList.Count)
                {
                    bellIndex = 0;
                    labelDdno.Content = 0;
                    checkRemindMsgSwitchLoad = false;
                    return;
                }
                checkRemindMsgSwitchLoad = true;
                var item = showBellList[bellIndex];

                if (labelDdno.Content != null && labelDdno.Content.ToString() == item.pk.ToString())
                {
                    bellIndex++;
                    continue;
                }
                break;
            }

            base_room_Info model1 = showBellList[bellIndex];
            // A room whose status is not 1 has its call text cleared and saved, and the whole
            // selection state is reset.
            if (model1 == null || model1.i_status.GetValueOrDefault() != 1)
            {
                model1.v_fast_server_content = "";
                RoomInfoManager.Instance.UpdateRoomInfo(model1);
                NotificationRemind.IsOpen = false;
                bellIndex = 0;
                labelDdno.Content = 0;
                checkRemindMsgSwitchLoad = false;
                return;
            }

            //如果内容为空，说明客户服务已经被取消了
            if(string.IsNullOrEmpty(model1.v_fast_server_content)||(model1.t_call.HasValue&&model1.t_call.Value.AddMinutes(3)<=DateTime.Now))
            {
                // A call is also dropped once three minutes have passed since t_call, even though
                // its text stays in room info; this branch leaves room info unchanged.
                NotificationRemind.IsOpen = false;
                bellIndex = 0;
                labelDdno.Content = 0;
                checkRemindMsgSwitchLoad = false;
                return;
            }
            lbTooltipTitle.Content = "客户服务"; //提示信息标题
            showType = showType.bzqType;

            // The pk in labelDdno is what Button_Click parses and what the skip loop compares; Tag
            // keeps the full room model.
            labelDdno.Content = model1.pk;
            labelDdno.Tag = model1;
            string labelText = "";
            string selectButtonMsg = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(CommonDefine.PrefButtomMsg);
            // The button-message setting chooses between a room-number text and a room-name text.
            if (selectButtonMsg == CommonDefine.PrefButtomMsgDef)
            {
                labelText = string.Format("{0}房提醒:{1}", model1.v_no, model1.v_fast_server_content);
            }
            else
            {
                labelText = string.Format("{0}服务提醒:{1}！", model1.v_name, model1.v_fast_server_content);
            }
            try
            {
                // While the synthesizer is still speaking, the popup is not opened. labelDdno
                // already carries this pk, so the next pass moves on to the following room.
                if (synth == null || synth.State == SynthesizerState.Ready)
                {
                    PayVoice(labelText);
                    labelRemid.Text = labelText;

                    labelDdno.Content = model1.pk;
                    NotificationRemind.IsOpen = true;
                    // Listeners get exactly the text that is shown and spoken.
                    if (BzqFastServerDelegate != null)
                    {
                        BzqFastServerDelegate(labelText);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 检查前台的下班和领班提示信息
        /// </summary>
        private void CheckBaseFrontEnd()
        {
            //如果有前台推送信息的就不处理了。
            //因为推送信息的优先级更高。因此优先处理的推送信息
            if(NotificationRemind.IsOpen)
            {
                return;
            }
            string labelText = "";
            int i_jfgz_pk = 0;
            lbTooltipTitle.Content = "领班提示"; //服务提醒内容标题
            //获取当前可以提醒的领班信息。这个需要和提示信息里的过期时间一致。
            base_hand_info hand_model = PaymentRuleRemindManager.Instance.getCurrentRemindHand();
            // A leader reminder counts only with status 1; it has priority over the shift reminder
            // checked below.
            if (hand_model != null && hand_model.i_status.GetValueOrDefault() == 1)
            {
                labelText = string.Format("{0} 领班提示到时间了！", hand_model.v_name);
                labelRemid.Text = labelText;
                labelDdno.Content = hand_model.v_dd_no;
                NotificationRemind.IsOpen = true;
                // A non-zero rule pk marks that something was shown and selects the rule that
                // decides about voice.
                i_jfgz_pk = hand_model.i_jfgz_pk.Value;
            }

            //如果没有需要领班提醒的就再检查下班的提醒工作。 因为需要显示领班的就放在了最高优先级来显示。
            //因此当前没有领班，再检查是否有下班通知，这样可以不影响领班的通知到时间了，而下班的提醒稍后处理
            if (!NotificationRemind.IsOpen)
            {
                // Reached only when no leader reminder opened the popup.
                base_room_Info table_model = PaymentRuleRemindManager.Instance.getCurrentRemindTable();
                if (table_model != null && table_model.i_status.GetValueOrDefault() == 1)
                {
                    labelText = string.Format("{0} 下班提示到时间了！", table_model.v_name);
                    labelRemid.Text = labelText;
                    labelDdno.Content = table_model.v_dd_no;
                    NotificationRemind.IsOpen = true;
                    i_jfgz_pk = table_model.i_jfgz_pk.Value;
                }
            }

            //这里需要播报语音信息。
            if (i_jfgz_pk > 0)
            {
                // Both reminder kinds share timeType, and Button_Click removes either one through
                // PaymentRuleRemindManager using the v_dd_no in labelDdno.
                showType = showType.timeType;
                base_time_rules time_model = TimeRulesManager.Instance.getJfgzModel(i_jfgz_pk);
                // Voice is used only when the billing rule has i_kq_yybb set to 1.
                if (time_model != null && time_model.i_kq_yybb.GetValueOrDefault() == 1)
                {
                    PayVoice(labelText);
                }
            }
        }

        /// <summary>
        /// 检查商品通知的内容
        /// </summary>
        private void CheckRoomInfo()
        {
            if (NotificationRemind.IsOpen)
            {
                return;
            }

            lbTooltipTitle.Content = "房间提示"; //服务提醒内容标题

            string labelText = "";
            //获取当前可以提醒的商品信息。这个需要和提示信息里的过期时间一致。
            bill_prestore_item model = getCurrentItemData();
            // The head of the item queue, or null when nothing is queued.
            if (model != null)
            {
                //根据当前商品对应的点单信息。
                bill_order_data order_model = BillsManager.Instance.GetBillOrderDataModel(model.v_bills_no);
                //已结账
                if (order_model != null && order_model.i_status == 2)
                {
                    // A checked-out order opens no popup but stays at the head of the queue, so it
                    // is checked again on the next pass.
                    return;
                }
                if (!string.IsNullOrEmpty(model.v_sp_no))
                {
                    // The text uses v_sp_no and v_sp_name when v_sp_no is set, otherwise the room
                    // name.
                    labelText = string.Format("{0} 在 {1}-{2} 时间到了", model.v_item_name, model.v_sp_no, model.v_sp_name);
                }
                else //没有房号按房间名显示
                {
                    labelText = string.Format("{0} 在 {1} 时间到了", model.v_item_name, model.v_room_name);
                }
                labelRemid.Text = labelText;
                // The same key that indexes the queue, so dismissing the popup dequeues this item.
                labelDdno.Content = model.v_dishes_key;
                NotificationRemind.IsOpen = true;
                showType = showType.itemType;
                // Voice is used only when the item itself has i_kq_yybb set to 1.
                if (model.i_kq_yybb.GetValueOrDefault() == 1)
                {
                    PayVoice(labelText);
                }
            }
        }

        /// <summary>
        /// 包厢开台时长，消费金额消息提醒
        /// </summary>
        private void CheckRoomTimerTip()
        {
            if (NotificationRemind.IsOpen)
            {
                return;
            }
            // Next room waiting for a time or consumption reminder, or null.
            var tableModel = TableInfoManager.getCurrentRemindTable();
            //不是可显示的信息不进行处理
            if (tableModel == null || tableModel.i_status.GetValueOrDefault() != 1)
            {
                return;
            }
            int notifyJfsc = 0;
            string labelText = "";
            bool isWarnSoound = true;
            #region 计费类型，并且设置了时间提醒
            // Type 1 is a time limit. The reminder is queued i_remind minutes before the limit
            // (TableInfoManager.findStopTableBilling), so notifyJfsc is the minutes still left, e.g.
            // i_jfsc 6900 s gives 115 min, and with i_tzjfsc 120 that is 5 minutes left; past the
            // limit it is 0.
            if (tableModel.i_czkz_type.GetValueOrDefault() == 1)
            {
                base_room_Info tableInfoModel = RoomInfoManager.Instance.GetRoomInfoModel(tableModel.pk);
                if (tableInfoModel == null)
                {
                    // A reminder for a room that no longer exists is dropped from the list without
                    // showing anything.
                    TableInfoManager.deleteRemindTableFromList(tableModel.v_dd_no);
                    return;
                }

                notifyJfsc = tableInfoModel.i_jfsc.Value / 60 - tableInfoModel.i_tzjfsc.Value;
                if (notifyJfsc < 0)
                {
                    notifyJfsc = -notifyJfsc;
                }
                else
                {
                    notifyJfsc = 0;
                }

                // The number shown is notifyJfsc, the minutes left from the calculation above.
                labelText = string.Format("{0}房开台时间到{1}分钟了", tableModel.v_name, notifyJfsc);
            }
            #endregion
            #region //消费提示
            else if (tableModel.i_czkz_type.GetValueOrDefault() == 2)
            {
                base_room_Info tableInfoModel = RoomInfoManager.Instance.GetRoomInfoModel(tableModel.pk);
                if (tableInfoModel != null)
                {
                    bill_order_data order_model = BillsManager.Instance.GetBillOrderDataModel(tableInfoModel.v_dd_no);
                    if (order_model != null)
                    {
                        //计算剩余消费=消费-预售
                        notifyJfsc = (tableInfoModel.f_dd_money.Value - order_model.f_deposit_money.Value).ConvertObjectToInt();
                    }
                }

                isWarnSoound = false;
                // Consumption reminders always use this fixed text with the room name.
                labelText = string.Format("{0}房已经无可用消费！", tableModel.v_name);
            }
            #endregion


            lbTooltipTitle.Content = "消费提示";
            // roomType makes Button_Click remove the reminder through TableInfoManager using the
            // v_dd_no placed in labelDdno.
            showType = showType.roomType;

            labelRemid.Text = labelText;
            labelDdno.Content = tableModel.v_dd_no;
            NotificationRemind.IsOpen = true;
            //连续播放两次。
            PayVoice(labelText);
            // The second call finds isVolumeSaved already true, so the volumes saved by the first
            // call are kept; both texts are queued on the same synthesizer.
            PayVoice(labelText);
        }

        #endregion

        #region 外部方法


        /// <summary>
        /// 语音提示
        /// </summary>
        /// <param name="text">读取内容</param>
        private void PayVoice(string text)
        {
            try
            {
                // Volume 100 is the SpeechSynthesizer maximum.
                if (synth == null)
                {
                    //创建语音合成工具                
                    synth = new SpeechSynthesizer();
                    synth.Volume = 100;                                                
                }

                //设置语音提示标记
                if (!IsVoiceRemind)
                {
                    IsVoiceRemind= true;
                }
                // Every audio session is visited; sessions without a positive process id are left
                // alone.
                var apps = WindowsSoundAPI.GetAudioApplications();
                foreach (var item in apps)
                {
                    if(item.GetProcessID<=0)
                    {
                        continue;
                    }
                    // The volume is read before muting so it can be saved.
                    var oldVolume = item.SimpleAudioVolume.Volume;
                    //为了适配公众号里的提醒功能而存在让声音静音的标记
                    if (item.GetSessionIdentifier.ToLower().Contains("measuredvolume"))
                    {
                        continue;
                    }
                    //进程静音
                    item.SimpleAudioVolume.Volume = 0;
                    //将之前静音的进程记录下来，以备语音提示后，还原进程音量   
                    if (!isVolumeSaved)
                    {
                        if (oldVolume != 0)
                        {
                            if (ProcessToVolumeDic.ContainsKey(item.GetProcessID))
                            {
                                ProcessToVolumeDic[item.GetProcessID] = oldVolume;
                            }
                            else
                            {
                                ProcessToVolumeDic.Add(item.GetProcessID, oldVolume);
                            }
                        }
                    }
                }
                isVolumeSaved = true;

                // PlaySync blocks the UI thread until the tip sound ends, so speech always starts
                // after it.
                SoundPlayer player = new SoundPlayer(Properties.Resources.TipSound);
                player.PlaySync();
                
                //开始合成语音
                synth.SpeakAsync(text);
                // synth_SpeakCompleted restores the muted sessions once speaking is done.
                synth.SpeakCompleted += new EventHandler<SpeakCompletedEventArgs>(synth_SpeakCompleted);
            }
            catch (Exception ex)
            {
                // On failure, the message sound plays without blocking and the error is logged
                // with the text; errors here are swallowed too.
                try
                {
                    SoundPlayer player = new SoundPlayer(Properties.Resources.MsgSound);
                    player.Load();
                    player.Play();
                    LogHelper.WriteErrorLog(typeof(NotificationRemindUserControl), "语言提示房间号:" +text+ " 出错原因：" +ex.Message, ex);
                }
                catch
                {
                }
            }

        }

        private void synth_SpeakCompleted(object sender, SpeakCompletedEventArgs e)
        {
            var apps = WindowsSoundAPI.GetAudioApplications();
            // Volumes are restored only when the synthesizer reports Ready; otherwise sessions
            // stay muted and isVolumeSaved stays true.
            if (synth.State == SynthesizerState.Ready)
            {                
                foreach (var item in apps)
                {
                    if (item.GetProcessID <= 0)
                    {
                        continue;
                    }
                    //设置语音提示标记                    
                    if (IsVoiceRemind)
                    {
                        IsVoiceRemind = false;
                    }
                    // Only processes saved in ProcessToVolumeDic get a volume back; others keep
                    // their current volume.
                    if (ProcessToVolumeDic.ContainsKey(item.GetProcessID))
                    {
                        item.SimpleAudioVolume.Volume = ProcessToVolumeDic[item.GetProcessID];
                    }
                }
                // Lets the next PayVoice call save fresh volumes.
                isVolumeSaved = false;
            }
        }


        #endregion

        #region  系统事件

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The popup closes first for every kind; each case then removes the reminder from its
            // source.
            NotificationRemind.IsOpen = false;
            switch (showType)
            {
                case showType.itemType:
                    // Dequeues the item by its v_dishes_key, so it is not shown again.
                    deleteItemData(labelDdno.Content.ToString());                    
                    break;
                case showType.timeType:                    
                    PaymentRuleRemindManager.Instance.deleteRemindTableFromList(labelDdno.Content.ToString());
                    break;
                case showType.bzqType:
                    int roomPk = 0;
                    // labelDdno normally holds the room pk as set by InsPectBZQDefaultTip.
                    int.TryParse(labelDdno.Content.ToString(),out roomPk);
                    // When the label does not parse to a pk, the pk is taken from Tag, and Tag is
                    // cleared.
                    if(roomPk==0)
                    {
                        var bzqTag=labelDdno.Tag as base_bzq_info;
                        if (bzqTag != null)
                        {
                            roomPk = bzqTag.pk;
                        }
                        labelDdno.Tag = null;
                    }
                    if (roomPk!=0)
                    {
                        var model = RoomInfoManager.Instance.GetRoomInfoModel(roomPk);
                        if (model != null)
                        {
                            // Clearing the call text and saving it stops the room from passing the
                            // showBellList filter on the next reload.
                            model.v_fast_server_content = "";
                            model.v_fast_server_content = null;
                            RoomInfoManager.Instance.UpdateRoomInfo(model);
                            if (showBellList != null && showBellList.Count > 0)
                            {
                                try
                                {
                                    var mTableBellLit = showBellList.FirstOrDefault(r => r.pk == roomPk);
                                    if (mTableBellLit != null)
                                    {
                                        // Removing the room from the loaded list keeps the current
                                        // list from showing it again before a reload.
                                        showBellList.Remove(mTableBellLit);
                                    }
                                }
                                catch
                                {
                                }
                            }
                            NotificationRemind.IsOpen = false;
                            // Tells the main screen which room's call was dismissed.
                            BellMessageManager.Instance.SendMainScreenInfo(model.pk);
                        }
                    }
               
                    break;
                case showType.roomType:
                    // Removes the room reminder by the order number shown in labelDdno.
                    TableInfoManager.deleteRemindTableFromList(labelDdno.Content.ToString());
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region 商品定时服务方法

        /// <summary>
        /// 开启定时器，定时刷新信息
        /// </summary>
        private void StartTimerRemind()
        {
            if (timer != null)
            {
                return;
            }
            timer = new DispatcherTimer();
            // DispatcherTimer ticks on the UI thread, every five seconds.
            timer.Interval = TimeSpan.FromMilliseconds(5000);
            timer.Tick += new EventHandler(Timer_Tick);
            timer.Start();
        }

        /// <summary>
        /// 定时器事件，定时刷新信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            //定时更新商品时间显示
            UpDataShowItemInfo();
        }

        /// <summary>
        /// 先把预停售记录的状态进行查询出来
        /// </summary>
        public void UpDataShowItemInfo()
        {
            // The prestore service items are read fresh on every tick.
            List<bill_prestore_item> orderItemList = BillsManager.Instance.GetPrestoreServerItemModelList();
            if (orderItemList != null && orderItemList.Count > 0)
            {
                foreach (var item in orderItemList)
                {
                    //订单id
                    string ddno = item.v_dishes_key;
                    //已点时间的时间戳
                    long day_h_s = 0;
                    //应在时间
                    DateTime time = item.t_place_order_time.Value;
                    // Due time is the order time plus i_service_duration minutes when that is set,
                    // otherwise the order time itself.
                    if (item.i_service_duration != null)
                    {
                        time = time.AddMinutes(item.i_service_duration.Value);
                    }
                    // Items already past due are dequeued and not considered further.
                    if (time < DateTime.Now)
                    {
                        deleteItemData(ddno);
                        continue;
                    }
                    //转换为时间戳
                    string timestap_now = ToolsFunction.timeToTimeStamp(DateTime.Now);
                    //当前时间的时间戳
                    long timestap_ys = long.Parse(timestap_now);
                    //应该时间的时间戳
                    string timestap_yd = ToolsFunction.timeToTimeStamp(time);
                    long timestap_yds = long.Parse(timestap_yd);
                    //求出当前时间与应在时间的差距，并转换为秒
                    long elapsedSeconds = timestap_ys - timestap_yds;
                    //相减，求出当前时间与开始时间的差距，并转换为秒
                    long secondsLeft = day_h_s - elapsedSeconds;
                    // secondsLeft is the number of seconds left until the due time, e.g. 300 when due in 5
                    // minutes.
                    //间隔弹窗时间（分钟）* 60 = 秒
                    //判断间隔弹窗时间是否大于 秒，是就给界面赋值，否者继续查询
                    if (secondsLeft < (item.i_dstx_time * 60))
                    {
                        // Called on every tick while inside the window; an item already known only
                        // has its data refreshed.
                        UpDataItemData(ddno, item);
                    }
                }
            }
        }

        /// <summary>
        /// 删除提示信息
        /// </summary>
        /// <param name="guid">guid</param>
        public void deleteItemData(string guid)
        {
            // The dictionary entry is kept; only the queue position is removed, and a missing key
            // is ignored.
            if (!string.IsNullOrEmpty(guid) && billPrestoreItemNoList != null && billPrestoreItemNoList.Count > 0)
            {
                if (billPrestoreItemNoList.Contains(guid))
                {
                    billPrestoreItemNoList.Remove(guid);
                }
            }
        }

        /// <summary>
        /// 更新显示信息
        /// </summary>
        /// <param name="guid">guid</param>
        /// <param name="model">model</param>
        private void UpDataItemData(string guid, bill_prestore_item model)
        {
            // Empty keys are ignored, so such items can never be shown.
            if (string.IsNullOrEmpty(guid))
            {
                return;
            }
            else if (billPrestoreItemList.ContainsKey(guid))
            {
                billPrestoreItemList[guid] = model;
            }
            else
            {
                // Only a key new to the dictionary is appended to the queue, which keeps
                // first-arrival order.
                if (!billPrestoreItemNoList.Contains(guid))
                {
                    billPrestoreItemNoList.Add(guid);
                }
                billPrestoreItemList.Add(guid, model);
            }
        }

        /// <summary>
        /// 获取当前可显示的提示
        /// </summary>
        /// <returns>bill_prestore_item</returns>
        public bill_prestore_item getCurrentItemData()
        {
            //第一个yes_order
            if (billPrestoreItemNoList == null || billPrestoreItemNoList.Count == 0)
            {
                return null;
            }
            // Items are shown first in, first out, and one stays at the head until it is dequeued.
            string guid = billPrestoreItemNoList.FirstOrDefault().ToString();
            if (string.IsNullOrEmpty(guid))
            {
                return null;
            }
            // Returns null when the head key has no stored item.
            if (billPrestoreItemList == null || !billPrestoreItemList.ContainsKey(guid))
            {
                return null;
            }
            else
            {
                return billPrestoreItemList[guid];
            }
        }


        #endregion
    }
}
