/*
 * Hosts a data grid handed in by the caller inside the window's panel and, once the window has
 * loaded, shows a busy indicator while that grid is refreshed. The Loaded handler raises
 * IsBusyVisibility and starts a task that only queues work back onto the UI dispatcher, where
 * virtualization is switched off, the items are refreshed and the indicator is collapsed.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.DataGrids;
using FenteTia.Template;

namespace VeltaVia.Views.FunctionViews
{
    /// <summary>
    /// ExportView.xaml 的交互逻辑
    /// </summary>
    public partial class ExportView : WindowBase
    {
        private Visibility isBusyVisibility;

        /// <summary>
        /// Set only by the one-argument constructor; the parameterless constructor leaves it null
        /// and never hooks Loaded, so the refresh path is not reached.
        /// </summary>
        private ZenrarenDataGrid dgExportDataGrid = null;

        public Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set
            {
                isBusyVisibility = value;
                // The name string must match the property exactly, or bindings to the busy overlay
                // never update.
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        public ExportView()
        {
            InitializeComponent();
        }

        public ExportView(ZenrarenDataGrid zenrarenDataGrid)
        {
            InitializeComponent();
            this.Loaded += ExportView_Loaded;
            dgExportDataGrid = zenrarenDataGrid;
            // A WPF element can have only one logical parent, so the grid passed in must not
            // already sit in another panel.
            spDataGrid.Children.Add(dgExportDataGrid);
        }

        private void ExportView_Loaded(object sender, RoutedEventArgs e)
        {
            ShowLoadingMask();
        }

        private void ButtonExport_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


        private void ShowLoadingMask()
        {
            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(Task_SetDataGird_ShowLoading);
        }

        /// <summary>
        /// 执行设置表格数据
        /// </summary>
        private void Task_SetDataGird_ShowLoading()
        {
            // Background priority runs below rendering, so the visible overlay can be drawn before
            // the refresh runs; the task itself ends right after queueing.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                //临时关闭虚拟化属性
                dgExportDataGrid.EnableRowVirtualization = false;
                // With both kinds of virtualization off, the refresh realizes every row and column
                // rather than only the visible ones.
                dgExportDataGrid.EnableColumnVirtualization = false;

                //刷新DataGrid
                dgExportDataGrid.Items.Refresh();

                //隐藏loading
                IsBusyVisibility = Visibility.Collapsed;

            }));
        }
    }
}
