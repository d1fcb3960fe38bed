using System.Windows;

namespace FenteTia.MessageBoxs
{
    /// <summary>
    /// 提示框：显示提示、警告、错误和询问。返回 true 表示用户按了确定或是。
    /// </summary>
    public static class ZenrarenMessageBox
    {
        public static bool Show(string message)
        {
            return Show(message, string.Empty);
        }

        public static bool Show(string message, string caption)
        {
            return Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static bool Show(string message, string caption, MessageBoxStyleOptions options)
        {
            if (options == MessageBoxStyleOptions.YesNo)
            {
                return Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
            }
            return Show(message, caption);
        }

        public static bool Show(string message, string caption, MessageBoxButton button)
        {
            return Show(message, caption, button, button == MessageBoxButton.OK ? MessageBoxImage.Information : MessageBoxImage.Question);
        }

        /// <summary>询问，按“是”返回 true</summary>
        public static bool ShowQuestion(string message, string caption = "")
        {
            return Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        public static bool ShowWarning(string message, string caption = "")
        {
            return Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static bool ShowError(string message, string caption = "")
        {
            return Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private static bool Show(string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            MessageBoxResult result = MessageBox.Show(message, caption ?? string.Empty, button, image);
            return result == MessageBoxResult.OK || result == MessageBoxResult.Yes;
        }
    }
}
