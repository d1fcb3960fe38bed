using System.Windows;
using FenteTia.MessageBoxs;

namespace VeltaVia.Views.FunctionViews
{
    /// <summary>
    /// 提示框：类型 0 只有确定，其余为是/否询问；由 FenteTia 的 ZenrarenMessageBox 弹出
    /// </summary>
    public class MessageAlert
    {
        private readonly int alertType;
        private readonly string title;
        private readonly string content;

        public MessageAlert(int alertType, string title, string content)
        {
            this.alertType = alertType;
            this.title = title;
            this.content = content;
        }

        public Window Owner { get; set; }

        /// <summary>按了“是”或“确定”</summary>
        public bool YesBtnSelected { get; private set; }

        /// <summary>提示框被转到别处关闭（此提示框不会发生）</summary>
        public bool RedirtClosed { get; private set; }

        public void ShowDialog()
        {
            if (alertType == 0)
            {
                YesBtnSelected = ZenrarenMessageBox.Show(content, title);
            }
            else
            {
                YesBtnSelected = ZenrarenMessageBox.ShowQuestion(content, title);
            }
        }
    }
}
