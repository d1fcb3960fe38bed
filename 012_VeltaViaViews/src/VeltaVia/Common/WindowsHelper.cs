using System.Windows;

namespace VeltaVia
{
    /// <summary>
    /// 窗口辅助
    /// </summary>
    public static class WindowsHelper
    {
        /// <summary>
        /// 加载主资源：把程序的资源字典并入窗口，供窗口初始化时查找样式
        /// </summary>
        public static void LoadUserResource(Window window)
        {
            if (window == null || Application.Current == null)
            {
                return;
            }
            foreach (ResourceDictionary dictionary in Application.Current.Resources.MergedDictionaries)
            {
                if (!window.Resources.MergedDictionaries.Contains(dictionary))
                {
                    window.Resources.MergedDictionaries.Add(dictionary);
                }
            }
        }
    }
}
