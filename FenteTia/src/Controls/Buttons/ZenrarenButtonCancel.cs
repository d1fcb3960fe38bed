using System.Windows;
using System.Windows.Controls;

namespace FenteTia.Controls.Buttons
{
    /// <summary>
    /// 取消按钮，未设置内容时显示“取消”。
    /// </summary>
    public class ZenrarenButtonCancel : ZenrarenButtonEx
    {
        static ZenrarenButtonCancel()
        {
            ContentControl.ContentProperty.OverrideMetadata(typeof(ZenrarenButtonCancel), new FrameworkPropertyMetadata("取消"));
        }
    }
}
