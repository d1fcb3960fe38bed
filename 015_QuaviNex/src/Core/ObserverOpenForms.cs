using System.Windows.Forms;
using QuaviNex.Interfaces;

namespace QuaviNex.Core
{
    /// <summary>
    /// 窗口打开数量观察者
    /// </summary>
    public class ObserverOpenForms : IObserver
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
        public ObserverOpenForms(Form mdi, ToolStripStatusLabel label)
        {
            _label = label;
            _form = mdi;
        }

        /// <summary>
        /// 实现接口的方法
        /// </summary>
        public void Notify()
        {
            // The main form is not counted. For example, the main form plus two children gives 3 -
            // 1 = 2. Hidden open forms are counted too.
            int numberOfForms = Application.OpenForms.Count - 1;
            if (numberOfForms < 0)
                numberOfForms = 1;
            this._label.Text = string.Format("共打开{0}个窗体", numberOfForms);

        }
    }
}
