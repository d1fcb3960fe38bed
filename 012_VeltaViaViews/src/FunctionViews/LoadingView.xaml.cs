/*
 * Shows a loading mask window with its default text, or with text the caller passes in.
 */
using System.Windows;

namespace VeltaVia.Views.FunctionViews
{
    /// <summary>
    /// LoadingView.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingView : Window
    {
        public LoadingView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Runs the default constructor first, so the mask exists before its text is set.
        /// </summary>
        public LoadingView(string content):this()
        {
            this.loadingMask.TextBlockShowText.Text = content;
        }
    }
}
