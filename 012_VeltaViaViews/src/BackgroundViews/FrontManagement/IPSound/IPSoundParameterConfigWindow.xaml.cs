/*
 * Configures and tests IP sound devices using a volume from 0 to 10 and a text that the devices
 * announce repeatedly. Playing one device or all devices copies the volume and text into fields,
 * raises the shared isPressed flag and starts background threads. Each of those threads runs
 * PlaySound, which sends an AudioDeviceTask to the data server in a loop until the flag drops. The
 * stop buttons and closing the window clear the flag and join threads, while the enabled states of
 * the buttons keep one kind of playback running at a time. Save writes the volume and text back to
 * the IP sound settings.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro.Common;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Core;
using System.Collections.Generic;
using GarviTro;
using ElmeVia.Modules.ParameterSetting;
using QuaviNex.ZenrarenMemLocalServiceProxy;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.IPSound
{
    /// <summary>
    /// IPSoundParameterConfigWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IPSoundParameterConfigWindow : WindowBase
    {
        /// <summary>
        /// Read into textboxRoomNo in Window_Loaded, so it must be assigned before the window
        /// loads.
        /// </summary>
        public string calloutNo = "";
        /// <summary>
        /// Shared between the UI thread and every playback thread. Clearing it is the only way
        /// their loops end, and PlaySound also clears it when sending fails.
        /// </summary>
        private bool isPressed = false;
        private string iVolume = "";
        private string v_content = "";

        private Thread playerThread = null;
        private List<Thread> deviceThreads = new List<Thread>();

        public IPSoundParameterConfigWindow()
        {
            InitializeComponent();
        }

        #region 按钮点击控制
        /// <summary>
        /// 递减按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxButtonExSubtract_Click(object sender, RoutedEventArgs e)
        {
            // The step buttons keep the value within 0..10: 0 minus one stays 0.
            int currentvalue = textboxNo.Text.ConvertStringToInt();
            currentvalue--;
            if (currentvalue < 0)
            {
                currentvalue = 0;
            }
            textboxNo.Text = currentvalue.ToString();
        }
        /// <summary>
        /// 累加按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxButtonExAdd_Click(object sender, RoutedEventArgs e)
        {
            int currentvalue = textboxNo.Text.ConvertStringToInt();
            currentvalue++;
            if (currentvalue > 10)
            {
                currentvalue = 10;
            }
            textboxNo.Text = currentvalue.ToString();
        }
        #endregion

        #region 按钮播放，停止

        private void btnPlayer_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(textboxRoomNo.Text.Trim()))
            {
                MessageBoxHelper.ShowTishi("请输入播放机器号码", "提示");
                return;
            }
            // The trimmed number must match a device known to IPSoundManager; otherwise nothing
            // starts.
            base_ip_sound_device ipmodel = IPSoundManager.Instance.GetIPSoundModel(textboxRoomNo.Text.Trim());
            if (ipmodel == null)
            {
                string showmessage = "本地客户端没有获取到号码：" + textboxRoomNo.Text.Trim() + "请联系管理员进行配置！";
                MessageBoxHelper.ShowTishi(showmessage, "提示");
                return;
            }
            iVolume = textboxNo.Text.Trim();
            v_content = textboxContent.Text.Trim();
            isPressed = true;

            btnPlayer.IsEnabled = false;
            btnStop.IsEnabled = true;
            btnAllPlayer.IsEnabled = false;
            btnAllStop.IsEnabled = false;
            // Only Stop stays enabled, so playerThread is not replaced while this loop runs.
            playerThread = new Thread(() => { PlaySound(ipmodel); });
            playerThread.Start();
        }

        private void PlaySound(base_ip_sound_device model)
        {
            try
            {
                // Reads the fields once at the start, so this loop keeps its volume and text even
                // if the fields are set again later.
                string volume = iVolume;
                string content = v_content;
                AudioDeviceTask task = new AudioDeviceTask();
                task.DeviceName = model.v_terminal_name;
                task.DevicePwd = model.v_terminal_pwd;
                task.DeviceCallNo = model.v_callout_no;
                task.DeviceVolume = 1;
                if (!string.IsNullOrEmpty(volume))
                {
                    // A volume of 0, or text that converts to 0, becomes 1; for example "0" gives
                    // 1 and "7" gives 7.
                    task.DeviceVolume = volume.ConvertStringToInt() == 0 ? 1 : volume.ConvertStringToInt();
                }

                //任务创建为立播
                task.PlayType = EPlayType.ImmediatePlay;
                task.TaskState = ETaskState.PLAY;
                task.PlayContent = "欢迎您光临！";
                while (isPressed)
                {
                    if (!string.IsNullOrEmpty(content))
                    {
                        task.PlayContent = content;
                    }
                    DataServerHelper.IServer.SendAudioDeviceData(task);
                    // Waits one second per three characters, rounded down. A 12-character text
                    // pauses 4 seconds, while a text under three characters gives 0 and the next
                    // send follows at once. The flag is checked only after this pause.
                    int sleepcount = task.PlayContent.Length / 3;
                    Thread.Sleep(sleepcount * 1000);
                }
            }
            catch (Exception)
            {
                // Any failure stops every running loop, including the other devices in play-all
                // mode. The button reset is marshalled to the UI thread through Dispatcher.
                isPressed = false;
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    btnPlayer.IsEnabled = true;
                    btnStop.IsEnabled = false;
                    btnAllPlayer.IsEnabled = true;
                    btnAllStop.IsEnabled = false;
                }));
            }
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {

            isPressed = false;
            btnPlayer.IsEnabled = true;
            btnStop.IsEnabled = false;
            btnAllPlayer.IsEnabled = true;
            btnAllStop.IsEnabled = false;
            if (playerThread != null)
            {
                // Join runs on the UI thread and waits until the loop finishes its current pause.
                playerThread.Join();
            }
        }

        private void btnAllPlayer_Click(object sender, RoutedEventArgs e)
        {
            //前台播报，应该是所有机器都播放
            List<base_ip_sound_device> ipmodels = IPSoundManager.Instance.GetIPSoundStatuesModelList();

            if (ipmodels == null || ipmodels.Count == 0)
            {
                string showmessage = "房态机没有配置！";
                MessageBoxHelper.ShowTishi(showmessage, "提示");
                return;
            }
            isPressed = true;
            btnPlayer.IsEnabled = false;
            // Single Stop is disabled here, so only btnAllStop can end play-all.
            btnStop.IsEnabled = false;
            btnAllPlayer.IsEnabled = false;
            btnAllStop.IsEnabled = true;

            iVolume = textboxNo.Text.Trim();
            v_content = textboxContent.Text.Trim();
            playerThread = new Thread(() => {
                // PlayAllSound reads the device list again rather than reusing ipmodels.
                PlayAllSound();
            });
            playerThread.Start();
        }

        private void PlayAllSound()
        {
            List<base_ip_sound_device> modelList = IPSoundManager.Instance.GetIPSoundStatuesModelList();
            foreach (var item in modelList)
            {
                // One thread per device, kept in deviceThreads; playerThread ends as soon as they
                // are started, so btnAllStop joins them separately. They stop only through
                // isPressed.
                Thread thread = new Thread(() => { PlaySound(item); });
                deviceThreads.Add(thread);
                thread.Start();
            }
        }

        private void btnAllStop_Click(object sender, RoutedEventArgs e)
        {
            isPressed = false;
            btnPlayer.IsEnabled = true;
            btnStop.IsEnabled = false;
            btnAllPlayer.IsEnabled = true;
            btnAllStop.IsEnabled = false;
            if (playerThread != null)
            {
                playerThread.Join();
            }
            // Waits for every device loop, then empties the list so the next play-all starts with
            // fresh threads.
            foreach (Thread thread in deviceThreads)
            {
                thread.Join();
            }
            deviceThreads.Clear();
        }
        #endregion

        #region 加载数据
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            textboxRoomNo.Text = calloutNo;
            string ipPlayerVolume = IPSoundParamenterManager.GetIPSoundManagerSettingForKey(IPSoundParamenterManager.i_ip_sound_volume);
            textboxNo.Text = ipPlayerVolume;

            // This local shadows the v_content field, so loading leaves the field unchanged; the
            // field is set only when playback starts.
            string v_content = IPSoundParamenterManager.GetIPSoundManagerSettingForKey(IPSoundParamenterManager.v_ip_sound_content);
            textboxContent.Text = v_content;
        }
        #endregion

        #region 数据保存
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The text is stored untrimmed, unlike playback, which trims it.
            IPSoundParamenterManager.SetIPSoundManagerSettingForKey(IPSoundParamenterManager.i_ip_sound_volume,textboxNo.Text);
            IPSoundParamenterManager.SetIPSoundManagerSettingForKey(IPSoundParamenterManager.v_ip_sound_content, textboxContent.Text);
            this.Close();
        }
        
        private void btnUpMove_Click(object sender, RoutedEventArgs e)
        {
            textboxNo.Text = "0";
        }

        private void btnDownMove_Click(object sender, RoutedEventArgs e)
        {
            textboxNo.Text = "10";
        }
        #endregion

        #region 窗体关闭事件
        private void Window_Closed(object sender, EventArgs e)
        {
            // Only playerThread is joined here. Play-all device threads are not waited for and end
            // on their own once they see the cleared flag.
            isPressed = false;
            if (playerThread != null)
            {
                playerThread.Join();
            }
        }

        #endregion
    }
}
