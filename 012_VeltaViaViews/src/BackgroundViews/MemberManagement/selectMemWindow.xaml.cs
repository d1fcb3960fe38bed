/*
 * Shows the members in m_memberList, which the caller sets before the window loads, in a grid and
 * returns the chosen one. On load, a background task sums each member's time records by card
 * number and saves any total that differs from the stored one. It then binds the grid on the UI
 * thread and selects the first row. The confirm button or a double-click stores the selected row
 * in m_memberModel and closes the dialog with a true result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;

namespace VeltaVia.Views.BackgroundViews.MemberManagement
{
    /// <summary>
    /// 选择会员，有了卡号后选择会员卡信息
    /// 读卡选择会员窗口
    /// </summary>
    public partial class selectMemWindow : WindowBase
    {
        /// <summary>
        /// Starts visible so the busy overlay shows until loading finishes; the setter raises
        /// change notification for the binding.
        /// </summary>
        private Visibility _IsBusyVisibility = Visibility.Visible;
        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set
            {
                _IsBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// Enumerated inside the background task, so it must be assigned before the window loads;
        /// if it is null, the task faults and the error path runs.
        /// </summary>
        public List<mem_data> m_memberList;
        public selectMemWindow()
        {
            m_memberList = null;
            m_memberModel = null;
            InitializeComponent();
            CloseStoryBoard = true;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IsBusyVisibility = Visibility.Visible;
            try
            {
                Task.Factory.StartNew(() =>
                {
                    // Fetched once and then filtered in memory for each member.
                    var items_list = MemberProfileManager.Instance.GetModelListItemsTimeData();
                    foreach (var item in m_memberList)
                    {
                        var items = items_list.Where(p => p.v_card_no == item.v_card_no).ToList();
                        if (items != null && items.Count > 0)
                        {
                            // For example, records of 30 and 45 for one card give 75; if the
                            // stored total differs, it is overwritten and saved. A null
                            // i_total_time makes .Value throw, which faults the task.
                            var item_total_time = items.Sum(p => p.i_total_time.Value);
                            if (item.i_total_time != item_total_time)
                            {
                                item.i_total_time = item_total_time;
                                //同步更新总计时时间
                                (MemberProfileManager.Instance as MemberProfileManager).UpdateMemTimes(item);
                            }
                        }
                    }
                    // The grid is updated through the dispatcher because this code runs on a
                    // thread-pool thread.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        IsBusyVisibility = Visibility.Collapsed;
                        DataGridMemInfo.ItemsSource = m_memberList;
                        DataGridMemInfo.SelectedIndex = 0;
                    }));
                }).ContinueWith(t =>
                {
                    // Runs only when the task faulted; it logs the error and binds the list
                    // without selecting a row.
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(selectMemWindow), "加载会员计时数据出错：" + t.Exception.GetBaseException().Message, t.Exception);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusyVisibility = Visibility.Collapsed;
                        DataGridMemInfo.ItemsSource = m_memberList;
                    }));
                }, TaskContinuationOptions.OnlyOnFaulted);
            }
            catch
            {
                // Only catches failures in starting the task; errors inside it go to the
                // continuation.
                IsBusyVisibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 会员信息
        /// </summary>
        public mem_data m_memberModel;
        /// <summary>
        /// 确定对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DetermineBt_Click(object sender, RoutedEventArgs e)
        {
            // Null when no row is selected, so the dialog stays open.
            m_memberModel = DataGridMemInfo.SelectedItem as mem_data;
            if (m_memberModel == null)
            {
                MessageBoxHelper.ShowError("请选择会员", "未选择会员");
                return;
            }
            // Setting DialogResult closes the modal window and returns true to the caller.
            this.DialogResult = true;
        }
        /// <summary>
        /// 鼠标双击选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridMemInfo_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Reuses the confirm logic; that handler ignores its arguments, so passing null is
            // fine.
            DetermineBt_Click(null, null);
        }
    }
}
