/*
 * Window code-behind that creates a LoginViewModel, builds the XAML-defined controls, then assigns
 * the view model as DataContext so data bindings resolve against it.
 */
using System.Windows;
using System.Windows.Controls;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.ViewTest
{
    /// <summary>
    /// TestMainView.xaml 的交互逻辑
    /// </summary>
    public partial class TestMainView : FenteTia.Template.WindowBase
    {
        LoginViewModel viewModel;
        public TestMainView()
        {
            viewModel = new LoginViewModel();
            InitializeComponent();
            this.DataContext = viewModel;
        }
    }
}
