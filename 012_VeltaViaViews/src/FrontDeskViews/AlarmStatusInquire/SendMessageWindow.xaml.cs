/*
 * Reads an IP and message text from two boxes and passes them to IServer, either as a sound or as
 * text. Each button trims both values, runs them through IsTrue, and calls the server only when
 * both are non-empty.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace VeltaVia.Views.FrontDeskViews.AlarmStatusInquire
{
    using FenteTia.Template;
    using FenteTia.Controls.TextBoxs;
    using VeltaVia.Modules.StaticVariables;
    using FenteTia.Controls.Buttons;

    /// <summary>
    /// 发送消息窗体
    /// </summary>
    public partial class SendMessageWindow : WindowBase
    { 

        public SendMessageWindow()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 发送铃声；
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btSend_Click(object sender, RoutedEventArgs e)
        {
           // Trimming before the check makes whitespace-only input count as empty; for example, "
           // " becomes "" and is rejected. The boxes are read and trimmed again for the actual
           // call.
           if (this.IsTrue(this.txtIP.Text.Trim(), this.txtContent.Text.Trim()))
           {
               QuaviNex.Core.DataServerHelper.IServer.SendSound(this.txtIP.Text.Trim(), this.txtContent.Text.Trim());
           }
        }

        /// <summary>
        /// 检查发送条件
        /// </summary>
        /// <returns></returns>
        private bool IsTrue(string ip, string content)
        {
            bool res=true ;
            // The IP is checked first, so when both boxes are empty only the IP prompt appears.
            if (string.IsNullOrEmpty(ip))
            {
                MessageBoxHelper.Show("请输入IP", "提示信息");
                res = false ;
                return res; 
            }
            if (string.IsNullOrEmpty(content))
            {
                MessageBoxHelper.Show("请输入发送内容", "提示信息");
                res = false ;
                return res; 
            }
            return res;
        }

        /// <summary>
        /// 书写发送
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btSendWrittenWords_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsTrue(this.txtIP.Text.Trim(), this.txtContent.Text.Trim()))
            {
                // Uses the same validation as btSend_Click and differs only in calling SendText
                // instead of SendSound.
                QuaviNex.Core.DataServerHelper.IServer.SendText(this.txtIP.Text.Trim(), this.txtContent.Text.Trim()); 
            }
           
        }
    }
}
