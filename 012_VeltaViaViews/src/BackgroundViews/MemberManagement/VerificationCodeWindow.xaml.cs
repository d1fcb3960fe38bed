/*
 * Sends an SMS verification code and checks the code the user types back. Before showing the
 * window, the caller sets ddno and optionally memberData, and reads isSuccess after it closes.
 * With memberData, the member's mobile and a six-digit code are used and the text goes out through
 * SendSMSNofityForVerificationCode. Without it, the phone comes from a front-office device
 * setting, the code has four digits, and the text goes out through
 * SendSMSNofityForVerificationCodeTuiKuan. Sending reuses a stored record for the same member
 * number and ddno if one exists; otherwise it stores a new one valid for ten minutes. Sending also
 * starts a 60-second countdown on a DispatcherTimer that keeps the send button disabled.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using System.Windows.Threading;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.SMSFunction;

namespace VeltaVia.Views.BackgroundViews.MemberManagement
{
     public partial class VerificationCodeWindow : WindowBase
    {
        /// <summary>
        /// Seconds left before the send button re-enables. TaskWork decrements it once per tick and
        /// resets it to 60 when it reaches 0.
        /// </summary>
        int i = 60;
        /// <summary>
        /// vip信息
        /// </summary>
        public mem_data memberData { get; set; }
        /// <summary>
        /// 单据/会员号
        /// </summary>
        public string ddno { get; set; }
        /// <summary>
        /// 验证码
        /// </summary>
        public string strVerificationCode { get; set; }

        /// <summary>
        /// Stays false until btnSave_Click gets a matching code. The caller reads it after the
        /// window closes.
        /// </summary>
        public bool isSuccess;
        DispatcherTimer _timer = null;

        public VerificationCodeWindow()
        {
            InitializeComponent();
            isSuccess = false;
        }
        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (memberData != null)
            {
                txbMemName.Text = memberData.v_name;
                txbCardNo.Text = memberData.v_card_no;
                txbTelephone.Text = memberData.v_mobile;
            }
            else
            {
                // Without a member, the member panel is hidden, the "MemberPhone" placeholder is
                // removed from the reminder text, and the phone box is filled from a device
                // setting. That box's text is the number used later when sending.
                GroupBoxMemberInfo.Visibility = Visibility.Collapsed;
                TextBlockTiXing.Text = TextBlockTiXing.Text.Replace("MemberPhone", "");
                var phone = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_recheckout_xzf_verify_sms_phone);
                txbTelephone.Text = phone;
            }
        }
        /// <summary>
        /// 发送验证码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSendVerificationCode_Click(object sender, RoutedEventArgs e)
        {
            // The lookup key is the member number (or "" without a member) plus ddno. When a
            // record exists, its code is reused, no new record is added and the empty-phone checks
            // below are skipped.
            var model = MemSmsVerificationManager.Instance.GetMemComsSMSInfo(memberData != null ? memberData.v_no : "", ddno);
            if (model != null)
            {
                strVerificationCode = model.v_veri_code;
            }
            else
            {
                //生成验证码
                strVerificationCode = GetRandomCode();

                var smsInfo = new mem_coms_sms_info();
                smsInfo.v_dd_no = ddno;
                if (memberData != null)
                {
                    smsInfo.v_mem_no = memberData.v_no;
                    smsInfo.v_mem_phone = memberData.v_mobile;
                    // This check runs after the code is generated but before AddModel. Returning
                    // here stores nothing and leaves the send button enabled.
                    if (string.IsNullOrEmpty(memberData.v_mobile))
                    {
                        MessageBoxHelper.ShowMessageBoxWarring("非常抱歉，该卡的手机号为空，不能发送验证码！", "贵宾卡");
                        return;
                    }
                }
                else
                {
                    smsInfo.v_mem_no = "";
                    smsInfo.v_mem_phone = txbTelephone.Text;
                    if (string.IsNullOrEmpty(txbTelephone.Text))
                    {
                        MessageBoxHelper.ShowMessageBoxWarring("非常抱歉，没有指定的手机号或者属性，无法发送验证码！", "贵宾卡");
                        return;
                    }
                }

                smsInfo.t_create = DateTime.Now;
                // The expiry is ten minutes after t_create, which was set on the line above.
                smsInfo.t_expired = smsInfo.t_create.Value.AddMinutes(10);//接码时间
                smsInfo.v_veri_code = strVerificationCode;
                smsInfo.i_state = 0;

                MemSmsVerificationManager.Instance.AddModel(smsInfo);

                model = smsInfo;
            }
            
            // The send list always holds exactly one entry. It is either the member, or a mem_data
            // carrying only the stored record's phone and an empty v_no.
            List<mem_data> list = new List<mem_data>();
            if (memberData != null)
            {
                list.Add(memberData);
                SMSFunctionManager.SendSMSNofityForVerificationCode(list, ddno);
            }
            else
            {
                var m_mem = new mem_data();
                m_mem.v_mobile = model.v_mem_phone;
                m_mem.v_no = "";
                list.Add(m_mem);
                SMSFunctionManager.SendSMSNofityForVerificationCodeTuiKuan(list, ddno);
            }
            // The button shows "60" until the first tick, then counts down each second.
            btnSendVerificationCode.IsEnabled = false;
            btnSendVerificationCode.Content = i.ToString() + "秒后重新发送";
            SetTimer();
        }
        /// <summary>
        /// 生成验证码
        /// </summary>           
        /// <returns></returns>
        private string GetRandomCode()
        {
            string result = string.Empty;

            if (memberData != null)
            {
                // Six independent draws from 0–9 allow leading zeros, for example "041593". The
                // non-member branch makes one draw in [1000, 10000), so that code always has four
                // digits.
                for (int i = 0; i < 6; i++)
                {
                    int n = NextSecureInt(0, 10);
                    result += n.ToString();
                }
            }
            else
            {
                result = NextSecureInt(1000, 10000).ToString();
            }


            return result;
        }

        /// <summary>
        /// 生成 [minValue, maxValue) 范围内的安全随机数
        /// </summary>
        private static int NextSecureInt(int minValue, int maxValue)
        {
            // A new generator is created on each call. Four random bytes are read as a uint and
            // reduced modulo the range width. Example: min 1000, max 10000, raw value 12345 gives
            // 12345 % 9000 = 3345, so the result is 4345. maxValue must be greater than minValue,
            // or the modulo divides by zero.
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                byte[] bytes = new byte[4];
                rng.GetBytes(bytes);
                uint value = BitConverter.ToUInt32(bytes, 0);
                return minValue + (int)(value % (uint)(maxValue - minValue));
            }
        }

        private void SetTimer()
        {
            // Each send creates a fresh timer. The button stays disabled while the timer runs, so
            // a second timer is not started until the countdown ends.
            this._timer = new DispatcherTimer();
            // 设置间隔
            this._timer.Interval = TimeSpan.FromMilliseconds(1000);
            // 订阅事件处理
            this._timer.Tick += new EventHandler(m_timer_Elapsed);
            this._timer.Start();
        }

        /// <summary>
        /// Each tick queues a pool task that only posts back to the UI dispatcher, so the button
        /// itself is updated on the UI thread.
        /// </summary>
        private void m_timer_Elapsed(object sender, EventArgs e)
        {
            // 执行任务
            Task.Factory.StartNew(() => TaskWork());
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtVerificationCode.Text.Trim()))
            {
                MessageBoxHelper.ShowMessageBoxWarring("验证码不能为空！", "贵宾卡");
                return;
            }
            string no = "";
            if (memberData != null)
            {
                no = memberData.v_no;
            }
            // Without a member, no is "", which matches the key used when the record was stored.
            // isSuccess is written even on failure, so a wrong entry resets it to false.
            isSuccess = MemSmsVerificationManager.Instance.CheckSmsComsVeriCode(no, ddno, txtVerificationCode.Text.Trim());
            if (!isSuccess)
            {
                MessageBoxHelper.ShowMessageBoxWarring("验证码错误！", "贵宾卡");
                return;
            }

            Close();
        }
        /// <summary>
        /// 执行任务
        /// </summary>
        private void TaskWork()
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                // After 60 ticks i reaches 0. The timer then stops, the button is re-enabled with
                // its original label, and i returns to 60 for the next send.
                i--;
                btnSendVerificationCode.Content = i.ToString() + "秒后重新发送";
                if (i == 0)
                {
                    _timer.Stop();
                    btnSendVerificationCode.Content = "发送验证码";
                    btnSendVerificationCode.IsEnabled = true;
                    i = 60;
                }
            }));
        }
    }
}
