/*
 * Observer that, when notified, registers the MDI parent's buttons again once no child window is
 * left open. A single remaining child counts as gone if it implements IMdiChildForm and reports
 * IsClosing, so a child that is closing is treated as already closed.
 */
using System.Windows.Forms;
using QuaviNex.Interfaces;

namespace QuaviNex.Core
{
    /// <summary>
    /// 检测窗体还有没有打开的子窗体，如果没有则激活MDI工作区域中的按钮
    /// </summary>
    public class ObserverCloseAllChild : IObserver
    {
        /// <summary>
        /// MDI父窗体
        /// </summary>
        private Form _mdiForm = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mdi"></param>
        public ObserverCloseAllChild(Form mdi)
        {
            this._mdiForm = mdi;

        }

        /// <summary>
        /// 实现接口方法
        /// </summary>
        public void Notify()
        {
            // The parent must implement IMdiForm; otherwise the as-cast yields null and the call
            // throws.
            if (this._mdiForm.MdiChildren.Length == 0)
            {
                (this._mdiForm as IMdiForm).RegisterMdiButtons();
            }
            else if (_mdiForm.MdiChildren.Length == 1)
            {
                // A lone child that does not implement IMdiChildForm is treated as still open.
                if (this._mdiForm.MdiChildren[0] is IMdiChildForm)
                {
                    if ((this._mdiForm.MdiChildren[0] as IMdiChildForm).IsClosing)
                        (this._mdiForm as IMdiForm).RegisterMdiButtons();
                }
            }
        }


    }
}
