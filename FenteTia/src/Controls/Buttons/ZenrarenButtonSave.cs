using System.Windows;
using System.Windows.Controls;

namespace FenteTia.Controls.Buttons
{
    /// <summary>
    /// 保存按钮，未设置内容时显示“保存”。
    /// </summary>
    public class ZenrarenButtonSave : ZenrarenButtonEx
    {
        static ZenrarenButtonSave()
        {
            ContentControl.ContentProperty.OverrideMetadata(typeof(ZenrarenButtonSave), new FrameworkPropertyMetadata("保存"));
        }
    }
}
