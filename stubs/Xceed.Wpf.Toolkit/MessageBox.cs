// Stands in for the Extended WPF Toolkit's styled MessageBox (Xceed.Wpf.Toolkit, not served here).
// It hands the call on to the framework's System.Windows.MessageBox.
using System.Windows;

namespace Xceed.Wpf.Toolkit
{
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageText, string caption)
        {
            return System.Windows.MessageBox.Show(messageText, caption);
        }
    }
}
