/*
 * Static WPF helpers that scroll a ScrollViewer so an element sits at its top or left edge, and
 * search a visual tree for the first descendant of a given type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ElmeVia.Common
{
    public class ElementScrollViewHelper
    {
        /// <summary>
        /// 方法1，滚动到指定元素的方法，滚动的时候，Y轴出现滚动对另一个容器的控件没有影响
        /// </summary>
        /// <param name="element"></param>
        /// <param name="scrollViewer"></param>
        public static void ScrollViewToVerticalTop(FrameworkElement element, ScrollViewer scrollViewer)
        {
            // The point (0, current offset) in the element's coordinates, mapped into viewer
            // coordinates, gives the element's top plus the offset, its position in the content;
            // e.g. offset 100 and element 40 below the viewport top gives 140.
            Point point = new Point(0, scrollViewer.VerticalOffset);
            Point p2 = element.TransformToVisual(scrollViewer).Transform(point);
            scrollViewer.ScrollToVerticalOffset(p2.Y);
        }

        /// <summary>
        /// 方法1，滚动到指定元素的方法，滚动的时候，X轴出现滚动对另一个容器的控件没有影响
        /// </summary>
        /// <param name="element"></param>
        /// <param name="scrollViewer"></param>
        public static void ScrollViewToHorizontalRight(FrameworkElement element, ScrollViewer scrollViewer)
        {
            var step = 0.0;
            Point point = new Point();
            step = scrollViewer.HorizontalOffset;
            point = new Point(step, 0);
            // Same mapping along X: the current offset plus the element's left distance from the
            // viewport becomes the new horizontal offset.
            Point p1 = element.TransformToVisual(scrollViewer).Transform(point);
            scrollViewer.ScrollToHorizontalOffset(p1.X);
        }

        /// <summary>
        /// 通过递归查找子控件，通过循环遍历所有子元素，如果是该类型，则返回，如果是容器则递归调用本方法进行查找，直到找到为止
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {

            // Depth-first: each child is tested before its subtree, so the first match in that
            // order wins; null comes back when nothing matches.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                if (child != null && child is T)

                {
                    return (T)child;
                }
                else
                {

                    T childOfChild = FindVisualChild<T>(child);

                    if (childOfChild != null)


                        return childOfChild;
                }
            }
            return null;
        }
    }
}
