/*
 * Subclasses WPF Page without adding members, so it keeps Page's default behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace VeltaVia.Views.BackgroundViews.PointManagement.PointReport
{
    public class PointOperation_58 : Page
    {
    }
}
