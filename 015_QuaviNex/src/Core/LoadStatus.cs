using System.Windows.Forms;
using QuaviNex.Interfaces;

namespace QuaviNex.Core
{
    /// <summary>
    /// 加载过程呈现
    /// </summary>
    public class LoadStatus : IMsg
    {
        /// <summary>
        /// 标签
        /// </summary>
        private Label lbl_loadStatus;

        /// <summary>
        /// Every message replaces the text of this label.
        /// </summary>
        public LoadStatus(Label lbl)
        {
            lbl_loadStatus = lbl;

        }

        /// <summary>
        /// 更新提示信息 若没有提示窗口需要重载这个方法
        /// </summary>
        /// <param name="msg">msg</param>
        public void UpdateMessage(string msg)
        {
            lbl_loadStatus.Text = msg;
            // Update repaints the label at once, so the message shows even while the UI thread is
            // busy loading.
            lbl_loadStatus.Update();
        }
    }
}
