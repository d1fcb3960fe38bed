/*
 * Observer that sets a status-bar label from the active MDI child on each notification. The label
 * shows the child's title, or the parent's title when the active child implements IMdiChildForm
 * and is closing, or a fixed message when no child is active.
 */
using System.Windows.Forms;
using QuaviNex.Interfaces;

namespace QuaviNex.Core
{
    /// <summary>
    /// 窗口当前显示状态观察者
    /// </summary>
    public class ObserverFormState : IObserver
    {
        /// <summary>
        /// 状态条上的显示标签
        /// </summary>
        private ToolStripStatusLabel _label = null;

        /// <summary>
        /// 改变当前窗口状态的对话框
        /// </summary>
        private Form _form = null;


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mdi"></param>
        /// <param name="label"></param>
        public ObserverFormState(Form mdi, ToolStripStatusLabel label)
        {
            _label = label;
            _form = mdi;
        }

        /// <summary>
        /// 实现接口的方法
        /// </summary>
        public void Notify()
        {
            if (this._form.ActiveMdiChild != null)
            {
                if (this._form.ActiveMdiChild is IMdiChildForm)
                {
                    // Checking IsClosing keeps the title of a closing child off the label.
                    if ((this._form.ActiveMdiChild as IMdiChildForm).IsClosing)
                        this._label.Text = this._form.Text;
                    else
                        this._label.Text = this._form.ActiveMdiChild.Text;
                }
                else
                    this._label.Text = this._form.ActiveMdiChild.Text;

            }
            else
                this._label.Text = "没有打开子窗体.";
        }
    }
}
