/*
 * Walks up the WPF visual tree from an element to find the nearest ancestor of a requested type.
 */
using System.Windows;
using FenteTia;
using System.Windows.Controls;
using System.Windows.Media;

namespace VeltaVia.Common
{
    internal static class ZenrarenHelpr
    {
        /// <summary>
        /// 得到当前元素向上的元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="e"></param>
        /// <returns></returns>
        public static T FindAncestor<T>(DependencyObject e)
            where T : class
        {
            // The starting element is tested first, so an element that is already a T is returned
            // itself.
            while (e != null)
            {
                if (e is T)
                    return e as T;
                // Follows visual parents only, not logical ones.
                e = System.Windows.Media.VisualTreeHelper.GetParent(e);
            }
            // Null, because T is constrained to a class; this is returned when e starts null or
            // the root is reached without a match.
            return default(T);
        }
    }
}
