/*
 * Code-behind for a window derived from WindowBase; its constructor only calls
 * InitializeComponent, which loads the window's layout from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;


namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
    public partial class ServiceReminderWindow : WindowBase
    {

        #region constructor
        public ServiceReminderWindow()
        {
            InitializeComponent();
        }
        #endregion
    }
}
