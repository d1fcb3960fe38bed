/*
 * Shows a reminder dialog. Callers can read saveFlag after it closes to learn whether the save
 * button was used.
 */
using System.Windows;
using FenteTia.Template;

namespace VeltaVia.Views.FunctionViews
{
    /// <summary>
    /// MessageFunctionRemind.xaml 的交互逻辑
    /// </summary>
    public partial class MessageFunctionRemind : WindowBase
    {
        /// <summary>
        /// Stays false unless the save button closed the dialog.
        /// </summary>
        public bool saveFlag;
        public MessageFunctionRemind()
        {
            this.saveFlag = false;
            this.InitializeComponent();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
        private void TzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            this.saveFlag = true;
            this.Close();
        }
    }
}
