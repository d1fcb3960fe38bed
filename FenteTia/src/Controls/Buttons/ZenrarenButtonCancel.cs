using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace FenteTia.Controls.Buttons
{
    /// <summary>
    /// 取消按钮，未设置内容时显示“取消”；页面未给它 Click 处理时，点击即关闭所在窗口。
    /// </summary>
    public class ZenrarenButtonCancel : ZenrarenButtonEx
    {
        static ZenrarenButtonCancel()
        {
            ContentControl.ContentProperty.OverrideMetadata(typeof(ZenrarenButtonCancel), new FrameworkPropertyMetadata("取消"));
        }

        protected override void OnClick()
        {
            bool ownHandler = HasClickHandler();
            base.OnClick();
            if (!ownHandler)
            {
                Window.GetWindow(this)?.Close();
            }
        }

        // Whether the page attached its own Click handler (the store of routed handlers is not public).
        private bool HasClickHandler()
        {
            object store = typeof(UIElement).GetProperty("EventHandlersStore", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(this);
            MethodInfo get = store?.GetType().GetMethod("GetRoutedEventHandlers", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            var handlers = get?.Invoke(store, new object[] { ButtonBase.ClickEvent }) as System.Array;
            return handlers != null && handlers.Length > 0;
        }
    }
}
