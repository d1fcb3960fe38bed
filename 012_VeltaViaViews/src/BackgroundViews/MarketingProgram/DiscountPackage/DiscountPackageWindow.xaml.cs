/*
 * Lists discount packages in an upper grid and loads the selected package's items into a lower
 * grid whenever the selection changes. Add and edit open EditDiscountPackageWindow as a modal
 * dialog and then reload the list through Init. Delete asks for confirmation, checks member-type
 * usage, deletes the package, notifies a web service and writes a system log. Item loading starts
 * a task that only queues BindData back on the dispatcher at background priority. The grid and the
 * manager call therefore run on the UI thread, while IsBusyVisibility shows the busy state.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.DiscountPackage
{
    /// <summary>
    /// DiscountPackageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DiscountPackageWindow : FenteTia.Template.WindowBase
    {
        private System.Windows.Visibility _IsBusyVisibility = System.Windows.Visibility.Collapsed;

        public System.Windows.Visibility IsBusyVisibility
        {
            get
            {
                return _IsBusyVisibility;
            }
            set
            {
                _IsBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }

        public DiscountPackageWindow()
        {
            WindowStyle = WindowStyle.None;
            _IsBusyVisibility = Visibility.Collapsed;
            InitializeComponent();
            
           
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            var editWindow = new EditDiscountPackageWindow();
            editWindow.Owner= this;
            editWindow.ShowDialog();
            // The list reloads after the dialog closes, whether or not anything was saved.
            Init();
        }

        private void Loaded_1(object sender, RoutedEventArgs e)
        {
            Init();
        }

        private void Init()
        {
            try
            {
                dataGridPackage.ItemsSource = MarketingProgramManager.Instance.getFaLBList();
                // Selecting the first row raises SelectionChanged, so that package's items load
                // without a click.
                dataGridPackage.SelectedIndex = 0;

            }
            catch (Exception ex)
            {
                String errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(DiscountPackageWindow), "加载优惠商品调价类别数据异常" + errMsg, ex);
            }
        }

        private void dataGridPackage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The busy indicator stays visible until BindData collapses it on every path.
            IsBusyVisibility = Visibility.Visible;
            System.Threading.Tasks.Task.Factory.StartNew(BindPackage);
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            var thisRow = dataGridPackage.SelectedItem as sale_discount_package;
            if (thisRow == null)
            {
                return;
            }

            EditDiscountPackageWindow editWindow = new EditDiscountPackageWindow();
            // IsEdit and the row are handed over so the dialog edits this package instead of
            // creating one.
            editWindow.IsEdit = true;
            editWindow.m_saleDiscountPackage = thisRow;
            editWindow.Owner = this;
            editWindow.ShowDialog();
            Init();
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // The confirmation comes before the selection check, so it appears even when no row is
            // selected.
            if (!FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion(Constants.DeleteOrNot, Constants.Information))
            {
                return ;
            }

            var thisRow = dataGridPackage.SelectedItem as sale_discount_package;
            if (thisRow == null)
            {
                return;
            }

            //验证：会员类型使用记录中是否存在部分所选优惠包
            bool checkresult = MemberProfileManager.Instance.GetMemTypeToDiscount(thisRow.pk);

            // A false result from the member-type check blocks the delete; true lets it proceed.
            if (!checkresult)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show(Constants.DeleteFail, Constants.Information);
                return;
            }

            bool result = MarketingProgramManager.Instance.DeleteDiscountPackage(thisRow);

            if (result)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show(Constants.DeleteSuccessfully, Constants.Information);

                // The web service is told about the delete by package number only after the local
                // delete succeeds.
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.DeleteDiscountPackage(thisRow.v_no);
                //添加系统日志
                var logstr = String.Format(Constants.SystemLog_DeleteDiscountPackage,
                                                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, 
                                                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, 
                                                thisRow.v_name);

                SystemLogger.InsertLoggerToSystem(Constants.SystemLog_DiscountPackage, logstr, 0);
            }

            // The list reloads even when the delete failed.
            Init();
        }

        private void dataGridPackage_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click reuses the edit path; the handler never reads its arguments, so null is
            // passed.
            this.btnUpdate_Click(null, null);
        }

        private void BindPackage()
        {
            // BeginInvoke returns immediately, so the task finishes at once and the work runs
            // later on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(BindData));

        }

        private void BindData()
        {
            // The selection is read when BindData runs, not when the event fired, so quick changes
            // bind the latest selection.
            var selectedRow = dataGridPackage.SelectedItem as sale_discount_package;

            if (selectedRow == null)
            {
                dataGridPackageItem.ItemsSource = null;
                IsBusyVisibility = System.Windows.Visibility.Collapsed;
                return;
            }

            var ltLBs = MarketingProgramManager.Instance.getMxLBList(selectedRow.v_no);
            // A null list leaves the previous items in the lower grid and only clears the busy
            // state.
            if (ltLBs == null)
            {
                IsBusyVisibility = System.Windows.Visibility.Collapsed;
                return;
            }
            dataGridPackageItem.ItemsSource = ltLBs;

            IsBusyVisibility = System.Windows.Visibility.Collapsed;
        }
    }
}
