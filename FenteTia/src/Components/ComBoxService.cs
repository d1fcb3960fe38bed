using System.Windows;

namespace FenteTia.Components
{
    /// <summary>
    /// 下拉框附加属性：ShowPageLength 为下拉列表一页显示的项数。
    /// </summary>
    public static class ComBoxService
    {
        public static readonly DependencyProperty ShowPageLengthProperty = DependencyProperty.RegisterAttached("ShowPageLength", typeof(int), typeof(ComBoxService), new PropertyMetadata(0));

        public static int GetShowPageLength(DependencyObject obj)
        {
            return (int)obj.GetValue(ShowPageLengthProperty);
        }

        public static void SetShowPageLength(DependencyObject obj, int value)
        {
            obj.SetValue(ShowPageLengthProperty, value);
        }
    }
}
