/*
 * Shows today's cloud upload records in a window and keeps the list current by reloading it on
 * load, every five seconds while open, and after a manual status check. QueryFlushData clears the
 * bound collection, fetches records from midnight today, sorts them by pk and turns each into a
 * WebSyncInfoModel with display text for time, status, type, sync way and operator. The timer runs
 * on the UI thread and is stopped when the window closes. The two public properties raise change
 * notifications so bound controls refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ElmeVia.Common;
using ElmeVia.Models.Model;
using ElmeVia.Modules.WebManager;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.WebUploadRecordManagement;

namespace VeltaVia.Views.BackgroundViews.CloudParam.UploadBaseData
{
    /// <summary>
    /// UploadBaseDataWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UploadBaseDataWindow : FenteTia.Template.WindowBase
    {
        public UploadBaseDataWindow()
        {
            // The collection is created before the XAML loads, so bindings to WebSyncInfoModelList
            // never see null.
            _WebSyncInfoModelList = new ObservableCollection<ElmeVia.Models.Model.WebSyncInfoModel>();

            InitializeComponent();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            QueryFlushData();

            DispatcherTimer clearTime = new DispatcherTimer();
            clearTime.Interval = TimeSpan.FromMilliseconds(5000);
            clearTime.Tick += Time_Tick;
            clearTime.Start();
            // Without this the timer would keep ticking and querying after the window is gone.
            Closed += (s, args) => clearTime.Stop();
        }
        /// <summary>
        /// 请求刷新同步数据
        /// </summary>
        private void QueryFlushData()
        {
            // Clearing first means a null or empty result leaves an empty list rather than stale
            // rows.
            WebSyncInfoModelList.Clear();
            // Date cuts the time to midnight, so a call at 14:30 queries from 00:00 of the same
            // day.
            DateTime time = DateTime.Now.Date;
            List<web_sjscjl> recordList = WebUploadRecordManager.Instance.GetWebSjscjlListByTime(time);
            if (recordList == null || recordList.Count == 0)
            {
                return;
            }
            // Highest pk first: pks 3, 7, 5 become 7, 5, 3.
            recordList = recordList.OrderByDescending(e => e.pk).ToList();

            WebSyncInfoModel model = null;
            //云参数同步记录表今日量不大,不分页加载
            foreach (var item in recordList)
            {
                model = new WebSyncInfoModel();
                model.webSjscjlModel = item;
                // Expects every record to have t_create_time; Value on a null one throws
                // InvalidOperationException.
                model.TTime = item.t_create_time.Value.ToString("yyyy-MM-dd HH:mm:ss");
                //状态0-未上传,1-上传成功,2-上传失败'
                switch (item.i_status)
                {
                    case 0:
                        model.StatusName = "未上传";
                        break;
                    case 1:
                        model.StatusName = "上传成功";
                        break;
                    case 2:
                        model.StatusName = "上传失败";
                        break;
                }
                model.TypeName = ElmeVia.Modules.WebManager.WebServiceManager.Instance.getWebTypeName((int)item.i_type);
                // Only way 0 reads as initial sync; every other value reads as manual sync.
                model.SyncName = item.i_way == 0 ? "初始同步" : "手动同步";

                model.OperatorName = item.v_operator_name;
                WebSyncInfoModelList.Add(model);
            }
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FunctionBtn_Exit(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 修改参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMfy_Click(object sender, RoutedEventArgs e)
        {
        }
 
   
        private void test_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

   
        /// <summary>
        /// 同步疑难问题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWebData_Click(object sender, RoutedEventArgs e)
        {
            sys_shop_reg_info shopInfoModel = GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.GetShopInfoModel();
            // The status check needs a shop number, so it is skipped when no shop info exists, but
            // the list is reloaded either way.
            if (shopInfoModel != null)
            {
                WebServiceManager.Instance.checkWebServiceStatus(shopInfoModel.v_shop_no, App.m_formArgs);
            }

            QueryFlushData();

        }

        private System.Windows.Visibility _IsBusyVisibility= System.Windows.Visibility.Collapsed;
        /// <summary>
        /// 正在加载提示符
        /// </summary>
        public System.Windows.Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set { _IsBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }
        private ObservableCollection<WebSyncInfoModel> _WebSyncInfoModelList;
        /// <summary>
        /// 当前查询的实际信息
        /// </summary>
        public ObservableCollection<WebSyncInfoModel> WebSyncInfoModelList
        {
            get { return _WebSyncInfoModelList; }
            // Replacing the whole collection needs this notification; adds and removes are
            // reported by ObservableCollection itself.
            set { _WebSyncInfoModelList = value; OnPropertyChanged("WebSyncInfoModelList"); }
        }

        /// <summary>
        /// Fires every 5000 ms on the dispatcher thread, so it can change the bound collection
        /// directly.
        /// </summary>
        private void Time_Tick(object sender, EventArgs e)
        {
            QueryFlushData();
        }
    }
}
