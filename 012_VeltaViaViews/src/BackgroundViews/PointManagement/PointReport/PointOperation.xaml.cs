/*
 * Declares a WPF Page subclass that adds no members, so it behaves as Page.
 */
using System.Windows;
using System.Windows.Controls;

namespace VeltaVia.Views.BackgroundViews.PointManagement.PointReport
{
    public class PointOperation:Page
    {

    }
}
