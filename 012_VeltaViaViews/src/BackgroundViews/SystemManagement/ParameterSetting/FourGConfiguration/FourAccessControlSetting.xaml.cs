/*
 * Shows, tests and saves a set of keyed settings for one device record in a WPF dialog, talking to
 * the hardware only through WebServiceManager. Callers assign m_dksbModel and paramList after
 * construction and before the window loads. Window_Loaded fills fixed choices, then overlays the
 * values found in paramList by key. Each test button passes m_dksbModel to a WebServiceManager
 * call and shows the returned error text when the call returns false. The three voice buttons
 * share one busy flag held in their Tag values, and saving sends the same ten keys that loading
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.FourGConfiguration
{
    public partial class FourAccessControlSetting : WindowBase
    {
        #region 构造函数
        /// <summary>
        /// Both public fields start null, so a caller that opens the window without setting them
        /// gets the default choices only, and every service call receives a null m_dksbModel.
        /// </summary>
        public FourAccessControlSetting()
        {
            InitializeComponent();
            m_dksbModel = null;
            paramList = null;
        }
        #endregion

        #region 事件
        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //先初始化数据
            comboBoxExYsgm.Items.Clear();
            // Bounds 1 to 60 produce sixty items, "1秒" through "60秒", so the list index is always
            // the seconds value minus one.
            for (int i = 1; i < 61; i++)
            {
                comboBoxExYsgm.Items.Add(string.Format("{0}秒",i));
            }

            // Index 14 is "15秒", the default wait shown when paramList carries no LCD_KMSJ value.
            comboBoxExYsgm.SelectedIndex = 14;

            ZenrarenComboBoxKmhytsy.Items.Clear();
            // The Zenraren boxes hold preset phrases only; the text actually saved and played
            // comes from the matching comboBox controls, which the SelectionChanged handlers fill
            // from these presets.
            ZenrarenComboBoxKmhytsy.Items.Add("您好!欢迎光临【示例门店】，请绑定VIP后扫码打卡。");
            ZenrarenComboBoxKmhytsy.SelectedIndex = 0;

            ZenrarenComboBoxSksjds.Items.Clear();
            ZenrarenComboBoxSksjds.Items.Add("对不起!非商场管理时间,禁止进行打卡操作！");
            ZenrarenComboBoxSksjds.Items.Add("对不起!非营业时间,禁止刷卡打卡！");
            ZenrarenComboBoxSksjds.Items.Add("对不起!您没有打卡相关权限,请联系管理员！");
            ZenrarenComboBoxSksjds.SelectedIndex = 0;

            ZenrarenComboBoxSkyebz.Items.Clear();
            ZenrarenComboBoxSkyebz.Items.Add("对不起!已超贷款额度,需补充后再进行打卡操作！");
            ZenrarenComboBoxSkyebz.Items.Add("对不起!账户余额不足,请充值后再刷卡！");
            ZenrarenComboBoxSkyebz.SelectedIndex = 0;

            //然后根据数据展示
            if (paramList != null)
            {
                // Keys not listed in the switch are ignored, and if a key appears twice the later
                // entry wins because each case simply overwrites the control.
                foreach (DeviceGetSettingParam param in paramList)
                {
                    switch (param.paramKey)
                    {
                        case "LCD_SHI_FOU_KAI_QI_KT":
                            // Only the exact string "1" checks the box; "0", an empty string, null
                            // or any other value leaves it unchecked.
                            zenrarenCheckBoxKongTiao.IsChecked = param.paramValue == "1" ? true : false;
                            break;
                        case "LCD_SHI_FOU_KAI_QI_MJJ":
                            zenrarenCheckBoxMaJiangJi.IsChecked = param.paramValue == "1" ? true : false;
                            break;
                        case "LCD_SHI_FOU_KAI_QI_DD":
                            zenrarenCheckBoxDeng.IsChecked = param.paramValue == "1" ? true : false;
                            break;
                        case "LCD_SHI_FOU_KAI_QI_KM":
                            zenrarenCheckBoxMenJin.IsChecked = param.paramValue == "1" ? true : false;
                            break;
                        case "LCD_KMSJ":
                            // The stored value is a bare number, so the suffix is added back to
                            // match the item format; for example "20" becomes "20秒". An empty
                            // value keeps the 15秒 default.
                            if (!string.IsNullOrEmpty(param.paramValue)) {
                                comboBoxExYsgm.Text = param.paramValue + "秒";
                            }
                            break;
                        case "LCD_SHI_FOU_KAI_QI_YY":
                            zenrarenCheckBoxYy.IsChecked = param.paramValue == "1" ? true : false;
                            break;
                        case "LCD_KMHYTS":
                            // Text values are applied as stored, replacing any preset phrase the
                            // selection handlers copied in earlier.
                            comboBoxKmhytsy.Text = param.paramValue;
                            break;
                        case "LCD_SKSJDS":
                            comboBoxSksjds.Text = param.paramValue;
                            break;
                        case "LCD_SKYEBZ":
                            comboBoxSkyebz.Text = param.paramValue;
                            break;
                        case "LCD_SHI_FOU_KAI_QI_ADV":
                            zenrarenCheckBoxLEDShuXian.IsChecked = param.paramValue == "1" ? true : false;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 关闭继电器点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExG_Click(object sender, RoutedEventArgs e)
        {
            // The close button passes 2 and the open button passes 1; both send the same list of
            // checked relays.
            invokeSRPhoto(2);
        }

        /// <summary>
        /// 打开继电器点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExK_Click(object sender, RoutedEventArgs e)
        {
            invokeSRPhoto(1);
        }

        /// <summary>
        /// 调用硬件测试所选继电器（空调、麻将机、灯）
        /// </summary>
        /// <param name="index"></param>
        private void invokeSRPhoto(int index) {
            // Each checked box adds its fixed code ("1", "2" or "3") in that order; with nothing
            // checked the call is still made with an empty list.
            List<string> list = new List<string>();
            if (zenrarenCheckBoxKongTiao.IsChecked == true)
            {
                list.Add("1");
            }

            if (zenrarenCheckBoxMaJiangJi.IsChecked == true)
            {
                list.Add("2");
            }

            if (zenrarenCheckBoxDeng.IsChecked == true)
            {
                list.Add("3");
            }

            string error = "";
            // The service fills error through the ref parameter, and it is shown only when the
            // call returns false.
            bool result = WebServiceManager.Instance.testHardwareFourControlRelay(m_dksbModel, index, list, ref error);
            if (!result)
            {
                MessageBoxHelper.ShowHint(error);
            }
        }

        /// <summary>
        /// 开门测试点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExKaiMen_Click(object sender, RoutedEventArgs e)
        {
            // The "秒" suffix is stripped before conversion, so "15秒" yields 15, which is passed as
            // the seconds argument of the door test.
            int yzjdl = GarviTro.Common.DataExtensions.ConvertStringToInt(comboBoxExYsgm.Text.Replace("秒",""));
            string error = "";
            bool result = WebServiceManager.Instance.testHardwareFourControlDoor(m_dksbModel, 1,yzjdl, ref error);
            if (!result)
            {
                MessageBoxHelper.ShowHint(error);
            }
        }
        /// <summary>
        /// kmhytsy下拉框切换后，将选中的值设置到文本框中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenComboBoxKmhytsy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Copies the chosen preset into the editable box, which is the value used by voice
            // playback and by saving.
            comboBoxKmhytsy.Text = ZenrarenComboBoxKmhytsy.SelectedValue.ToString();
        }

        /// <summary>
        /// sksjds下拉框切换后，将选中的值设置到文本框中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenComboBoxSksjds_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxSksjds.Text = ZenrarenComboBoxSksjds.SelectedValue.ToString();
        }

        /// <summary>
        /// skyebz下拉框切换后，将选中的值设置到文本框中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenComboBoxSkyebz_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxSkyebz.Text = ZenrarenComboBoxSkyebz.SelectedValue.ToString();
        }

        /// <summary>
        /// 开门提醒语开始语音播放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExKmhytsy_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //没有输入时，不能进行语言播放
            if (comboBoxKmhytsy.Text.Length == 0)
                return;
            //有语音正在播放时（tag为1），不能再次播放
            if (!GetPlayVoiceStatus())
                return;

            // The text is copied into vv so the background thread works with the text as it was at
            // click time, even if the box is edited during playback.
            string vv = comboBoxKmhytsy.Text;
            // PlayVoice runs on the UI thread and, on success, blocks it for one more second
            // before the timer thread is started.
            PlayVoice(comboBoxKmhytsy.Text);
            // The timer waits (length / 4 + 1) seconds using integer division; a 26-character
            // phrase gives 26 / 4 = 6, plus 1, so 7 seconds. It then restores the idle icon and
            // clears the busy Tag through the Dispatcher, because the Image may only be changed on
            // the UI thread.
            new System.Threading.Thread(() =>
            {
                //根据输入的文字长度展示播放时间
                System.Threading.Thread.Sleep((vv.Length / 4 + 1) * 1000);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.zenrarenButtonExKmhytsy.Source = new BitmapImage(new Uri("/Images/voiceStatus1.png", UriKind.Relative));
                    this.zenrarenButtonExKmhytsy.Tag = "0";
                }));
            }).Start();

            // Marking the button busy after starting the thread is still safe: Dispatcher.Invoke
            // from the thread cannot run until this handler returns, so the reset always follows
            // these lines. The busy state is set even when PlayVoice reported a failure, and the
            // timer clears it as usual.
            zenrarenButtonExKmhytsy.Source = new BitmapImage(new Uri("/Images/voiceStatus2.gif", UriKind.Relative));
            zenrarenButtonExKmhytsy.Tag = "1";
        }

        /// <summary>
        /// 刷卡扫码时间段语音播报
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExDsst_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //没有输入时，不能进行语言播放
            if (comboBoxSksjds.Text.Length == 0)
                return;
            // Returns early while any of the three voice buttons is still marked busy, so only one
            // voice test runs at a time.
            if (!GetPlayVoiceStatus())
                return;


            string vv = comboBoxSksjds.Text;
            PlayVoice(comboBoxSksjds.Text);

            new System.Threading.Thread(() =>
            {
                // Same timing rule as the first voice button: length / 4 + 1 seconds, so a
                // 10-character phrase waits 3 seconds.
                System.Threading.Thread.Sleep((vv.Length / 4 + 1) * 1000);
                this.Dispatcher.Invoke(new Action(() =>
                {

                    this.zenrarenButtonExDsst.Source = new BitmapImage(new Uri("/Images/voiceStatus1.png", UriKind.Relative));
                    this.zenrarenButtonExDsst.Tag = "0";
                }));

            }).Start();

            zenrarenButtonExDsst.Source = new BitmapImage(new Uri("/Images/voiceStatus2.gif", UriKind.Relative));
            zenrarenButtonExDsst.Tag = "1";
        }

        /// <summary>
        /// 余额播报语音
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExYjst_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //没有输入时，不能进行语言播放
            if (comboBoxSkyebz.Text.Length == 0)
                return;
            if (!GetPlayVoiceStatus())
                return;


            string vv = comboBoxSkyebz.Text;
            PlayVoice(comboBoxSkyebz.Text);
            // Same flow as the other two voice buttons, but the busy icon and Tag belong to
            // zenrarenButtonExYjst.
            new System.Threading.Thread(() =>
            {
                //根据输入的文字长度展示播放时间
                System.Threading.Thread.Sleep((vv.Length / 4 + 1) * 1000);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.zenrarenButtonExYjst.Source = new BitmapImage(new Uri("/Images/voiceStatus1.png", UriKind.Relative));
                    this.zenrarenButtonExYjst.Tag = "0";
                }));
            }).Start();

            zenrarenButtonExYjst.Source = new BitmapImage(new Uri("/Images/voiceStatus2.gif", UriKind.Relative));

            zenrarenButtonExYjst.Tag = "1";
        }

        /// <summary>
        /// 播报语音
        /// </summary>
        /// <param name="text"></param>
        private void PlayVoice(string text)
        {
            string error = "";
            // On failure the error is shown right away; on success the calling thread sleeps one
            // second before returning, delaying the caller's next step.
            bool result = WebServiceManager.Instance.testHardwareFourControlPlayVoice(m_dksbModel,text,ref error);
            if (!result)
            {
                MessageBoxHelper.ShowHint(error);
            }
            else Thread.Sleep(1000);
        }

        /// <summary>
        /// 获取语音播报是否结束
        /// </summary>
        /// <returns></returns>
        private bool GetPlayVoiceStatus()
        {
            // Returns true only when none of the three Tags is "1". Each Tag must already be
            // non-null, since ToString is called on all three.
            bool isPass = false;
            if (zenrarenButtonExKmhytsy.Tag.ToString() == "1")
            {
                return isPass;
            }
            if (zenrarenButtonExDsst.Tag.ToString() == "1")
            {
                return isPass;
            }
            if (zenrarenButtonExYjst.Tag.ToString() == "1")
            {
                return isPass;
            }
            return true;
        }

        /// <summary>
        /// ledqc 的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExLEDQC_Click(object sender, RoutedEventArgs e)
        {
            string error = "";
            // The clear button sends the fixed arguments 2, 0 and "0" and ignores the hour and
            // minute boxes.
            bool result = WebServiceManager.Instance.testHardwareFourControlLed(m_dksbModel, 2,0,"0", ref error);
            if (!result)
            {
                MessageBoxHelper.ShowHint(error);
            }
        }

        /// <summary>
        /// ledcs的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExLEDCS_Click(object sender, RoutedEventArgs e)
        {
            string error = "";
            int time = 0;
            try
            {
                // Hour and minute are joined as "h:m" and parsed as a TimeSpan, then converted to
                // whole minutes; "08:30" gives 510. Empty boxes, text that is not a number, or
                // values outside TimeSpan's ranges (such as hour 25 or minute 60) make Parse
                // throw.
                string s = string.Format("{0}:{1}",LedHour.Text,LedMinute.Text);
                time = (int)TimeSpan.Parse(s).TotalMinutes;
            }
            catch (Exception)
            {
                // A parse failure returns without any message, so the LED test silently does
                // nothing.
                return;
            }

            // Sends 1, 1 and the minute count as a string, for example "510".
            bool result = WebServiceManager.Instance.testHardwareFourControlLed(m_dksbModel, 1, 1,time.ToString(), ref error);
            if (!result)
            {
                MessageBoxHelper.ShowHint(error);
            }
        }

        /// <summary>
        /// 保存的点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveBtnClick(object sender, RoutedEventArgs e)
        {
            // Builds the ten keys in the same set Window_Loaded reads, so a saved dialog reopens
            // with the same values.
            List<DeviceGetSettingParam> list = new List<DeviceGetSettingParam>();
            DeviceGetSettingParam param = new DeviceGetSettingParam();
            param.paramKey = "LCD_SHI_FOU_KAI_QI_KT";
            param.paramValue = zenrarenCheckBoxKongTiao.IsChecked == true ? "1" : "0";
            list.Add(param);

            param = new DeviceGetSettingParam();
            param.paramKey = "LCD_SHI_FOU_KAI_QI_MJJ";
            param.paramValue = zenrarenCheckBoxMaJiangJi.IsChecked == true ? "1" : "0";
            list.Add(param);

            param = new DeviceGetSettingParam();
            param.paramKey = "LCD_SHI_FOU_KAI_QI_DD";
            param.paramValue = zenrarenCheckBoxDeng.IsChecked == true ? "1" : "0";
            list.Add(param);

            param = new DeviceGetSettingParam();
            param.paramKey = "LCD_SHI_FOU_KAI_QI_KM";
            param.paramValue = zenrarenCheckBoxMenJin.IsChecked == true ? "1" : "0";
            list.Add(param);

            param = new DeviceGetSettingParam();
            param.paramKey = "LCD_KMSJ";
            // The suffix is removed so the stored value is the bare number that Window_Loaded
            // turns back into "N秒".
            param.paramValue = comboBoxExYsgm.Text.Replace("秒","");
            list.Add(param);

            param = new DeviceGetSettingParam();
            param.paramKey = "LCD_SHI_FOU_KAI_QI_YY";
            param.paramValue = zenrarenCheckBoxYy.IsChecked == true ? "1" : "0";
            list.Add(param);

            param = new DeviceGetSettingParam();
            param.paramKey = "LCD_KMHYTS";
            param.paramValue = comboBoxKmhytsy.Text;
            list.Add(param);

            param = new DeviceGetSettingParam();
            param.paramKey = "LCD_SKSJDS";
            param.paramValue = comboBoxSksjds.Text;
            list.Add(param);

            param = new DeviceGetSettingParam();
            param.paramKey = "LCD_SKYEBZ";
            param.paramValue = comboBoxSkyebz.Text;
            list.Add(param);

            param = new DeviceGetSettingParam();
            param.paramKey = "LCD_SHI_FOU_KAI_QI_ADV";
            param.paramValue = zenrarenCheckBoxLEDShuXian.IsChecked == true ? "1" : "0";
            list.Add(param);

            string error = "";
            // The dialog closes only when the save succeeds; on failure it stays open with the
            // user's entries intact.
            bool result = WebServiceManager.Instance.UpdateHardwareFourSaveSetting(m_dksbModel, list, ref error);
            if (!result)
            {
                MessageBoxHelper.ShowHint(error);
            }
            else this.Close();
        }
        #endregion

        #region 变量
        /// <summary>
        /// Passed unchanged to every WebServiceManager call; assigned by the caller before the
        /// window is shown.
        /// </summary>
        public base_four_lamp_association m_dksbModel;

        /// <summary>
        /// Read only in Window_Loaded; when it is null the controls keep their defaults.
        /// </summary>
        public List<DeviceGetSettingParam> paramList;
        #endregion

        #region asd 
        /// <summary>
        /// 分钟控件限制只能输入两位数，如果失去焦点输入不足两位则自动补0
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LedMinute_LostFocus(object sender, RoutedEventArgs e)
        {
            int minute;
            // Numeric input is zero-padded to two digits, so "5" becomes "05". D2 does not shorten
            // longer values, so "123" stays "123", and text that is not a number is left as typed.
            if (int.TryParse(LedMinute.Text, out minute))
            {
                LedMinute.Text = string.Format("{0:D2}", minute);
            }
        }

        /// <summary>
        /// 小时控件限制只能输入两位数，如果失去焦点输入不足两位则自动补0
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LedHour_LostFocus(object sender, RoutedEventArgs e)
        {
            int hour;
            // Same padding as the minute box: "7" becomes "07", while input that is not a number
            // is left for the LED test's TimeSpan.Parse to reject.
            if (int.TryParse(LedHour.Text, out hour))
            {
                LedHour.Text = string.Format("{0:D2}", hour);
            }
        }
        #endregion
    }
}
