/*
 * Site management list that shows server-side station records joined with the local site table and
 * with online-client status. RefreshStationInfo runs on load, on Refresh, after the edit dialog
 * closes and after a successful delete. It fetches the stations and site records and matches them
 * by MAC address to fill in number and name. It then marks each matched station online or offline
 * against the data server's client list and drops stations that end with an empty number.
 * IsBusyVisibility brackets each refresh for a busy indicator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using FenteTia.Template;
using FenteTia.Controls.DataGrids;

using GarviTro;
using GarviTro.BLL.BaseDataManagement;

using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Log;
using System.Windows.Controls;
using QuaviNex.Core;
using QuaviNex.Common;
using QuaviNex.ZenrarenMemLocalServiceProxy;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.SiteManager
{
    /// <summary>
    /// 站点管理窗口类
    /// </summary>
    public partial class SiteManageWindow : WindowBase
    {
        /// <summary>
        /// 站点管理窗口类构造函数
        /// </summary>
        public SiteManageWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts Visible so the indicator shows until the first refresh collapses it.
        /// </summary>
        private System.Windows.Visibility isBusyVisibility = System.Windows.Visibility.Visible;

        /// <summary>
        /// 站点管理窗口类IsBusyVisibility属性
        /// </summary>
        public System.Windows.Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set
            {
                isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// 站点管理窗口类StationDataList属性
        /// </summary>
        private List<base_serve_station> stationDataLists = null;

        /// <summary>
        /// 站点管理窗口类StationDataList属性
        /// </summary>
        public List<base_serve_station> StationDataLists
        {
            get { return stationDataLists; }
            set
            {
                stationDataLists = value;
                OnPropertyChanged("StationDataLists");
            }
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshStationInfo();
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            // Modify and delete both act on the grid's single selected row.
            var data = tzxDataGrid.SelectedItem as base_serve_station;
            if (data == null)
            {
                MessageBoxHelper.ShowMessage("请选中一条数据", "提示");
                return;
            }

            //修改站点窗口
            var addwindow = new EditSiteNameWindow();
            addwindow.m_station = data;
            addwindow.Owner = PublicVariables.CurrentWindow;
            addwindow.ShowDialog();


            // ShowDialog blocks until the edit window closes, so this reload picks up the rename.
            RefreshStationInfo();
        }

        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshStationInfo();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            var data = tzxDataGrid.SelectedItem as base_serve_station;
            if (data == null)
            {
                MessageBoxHelper.ShowMessage("请选中一条数据", "提示");
                return;
            }

            // Deletion proceeds only after the user confirms.
            bool b = MessageBoxHelper.ShowQuestion("确定是否删除当前站点?", "提示");

            if (b)
            {
                //删除
                b = ClientSiteManager.Instance.DeleteSiteInfoStation(data.pk);
                if (b)
                {
                    MessageBoxHelper.ShowMessage("删除成功", "提示");

                    // Audit text records the current user's name and number plus the deleted
                    // site's name, number and IP address.
                    string txtLog = string.Format("{0}({1}) 删除了当前站点：{2} " +
                                " 站点号：{3} " +
                                "站点IP地址：{4}"
                                , PublicVariables.CurrentUser.v_name
                                , PublicVariables.CurrentUser.v_no
                                , data.v_name
                                , data.v_no
                                , data.v_ip_address);
                    // The log entry is written only after a successful delete.
                    SystemLogger.InsertLoggerToSystem(Constants.UserActionLog, txtLog, 0);

                    RefreshStationInfo();
                }
                else
                {
                    MessageBoxHelper.ShowMessage("删除失败，请重试", "提示");
                }
            }
        }

        /// <summary>
        /// 根据发现的服务提供方，刷新站点信息
        /// </summary>
        private void RefreshStationInfo()
        {
            IsBusyVisibility = System.Windows.Visibility.Visible;

            try
            {
                // Detaching first makes the grid rebind to the new list instance assigned later.
                tzxDataGrid.ItemsSource = null;
                //获取远程的站点信息
                StationDataLists = ClientSiteManager.Instance.GetSiteInfoStationModelList();

                // With no stations, the method collapses the indicator itself, because this return
                // skips the final collapse.
                if ((StationDataLists == null || StationDataLists.Count == 0))
                {
                    IsBusyVisibility = System.Windows.Visibility.Collapsed;
                    return;
                }


                var listClientSite = ClientSiteManager.Instance.GetSiteInfoModelList();
                if (listClientSite == null)
                {
                    // A null site list becomes empty, so every station then takes the unmatched
                    // path.
                    listClientSite = new List<base_client_site_info>();
                }


                ClientStation[] stations = null;

                // If the online query throws, stations stays null and every matched station is
                // marked offline (1).
                try
                {
                    stations = DataServerHelper.IServer.GetOnlineClient();
                }
                catch { }

                // The local MAC address, used below to tag this machine's own row.
                var clientMac = GetSystemInfo.GetMacAddress();

                base_client_site_info clientSiteModel = null;

                foreach (var item in StationDataLists)
                {
                    //根据MAC地址关联站点信息表，查找站点号和站点名字
                    clientSiteModel = listClientSite.FirstOrDefault(e => e.v_mac == item.v_mac_address);
                    if (clientSiteModel == null)
                    {
                        // Unmatched stations get an empty number so the filter below removes them.
                        item.v_no = "";
                        item.v_name = "";
                    }
                    else
                    {
                        item.v_no = clientSiteModel.v_no;
                        item.v_name = clientSiteModel.v_name;

                        //判断站点是否上线  是:已连线 否:断开连接
                        var data = stations?.FirstOrDefault(e => e.ClientMAC.ToLower() == item.v_mac_address.ToLower() || e.IpAddress == item.v_ip_address);
                        // A station counts as online when any client's MAC matches ignoring case,
                        // or its IP matches exactly.
                        if (stations != null && data != null)
                        {
                            //已上线
                            item.i_status = 0;
                        }
                        else
                        {
                            item.i_status = 1;
                            // Logged for each matched station not found among the online clients.
                            LogHelper.WriteInfoLog(typeof(SiteManageWindow), "已上线的MAC地址----》" + item.v_mac_address + " ,IP地址:" + item.v_ip_address + " ,在站点列表中未找到");
                        }

                        //防止本地站点显示不完全，导致标识本身站点看似离线
                        if (item.v_mac_address == clientMac)
                        {
                            // The suffix is appended after the online matching, so it does not
                            // affect the IP comparison.
                            item.v_ip_address = item.v_ip_address + "(本机)";
                        }
                    }
                }

                //过滤掉未关联到站点号的数据
                StationDataLists = StationDataLists.Where(e =>
                        e.v_no != ""
                    ).ToList();

                // The grid shows only the filtered list; stations matched to a site record with an
                // empty number are also dropped.
                tzxDataGrid.ItemsSource = StationDataLists;
            }
            catch (Exception ex)
            {

            }

            // Also reached after an exception, which the empty catch swallows, leaving the grid
            // empty or unchanged.
            IsBusyVisibility = System.Windows.Visibility.Collapsed;
        }
    }
}
