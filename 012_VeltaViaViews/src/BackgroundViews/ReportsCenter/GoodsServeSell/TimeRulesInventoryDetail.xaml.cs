/*
 * Shows how one bill's room charge splits across timing-rule segments, and exports that breakdown
 * to Excel. On load, the bill's segment records become grid rows, and their room and service-fee
 * amounts are summed. The bill's order record then adds one more row for whatever part of its
 * totals the segments do not cover. The export button writes the grid out and logs the export
 * under the current user's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using FenteTia.Template;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.Buttons;
using VeltaVia.Views.FrontDeskViews.RoomControls;
using FenteTia.Controls.Loadings;
using GarviTro.BLL.BillsManagement;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using VeltaVia.Modules.Common;
using GarviTro;



namespace VeltaVia.Views.BackgroundViews.ReportsCenter.GoodsServeSell
{
    /// <summary>
    /// TimeRulesInventoryDetail.xaml 的交互逻辑
    /// </summary>
    public partial class TimeRulesInventoryDetail : WindowBase
    {
        /// <summary>
        /// Bill number used by both lookups in Window_Loaded; the constructor leaves it unset, so a
        /// caller must assign it before the window loads.
        /// </summary>
        public string strBillNo;
        public TimeRulesInventoryDetail()
        {
            InitializeComponent();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            List<RoomOperatrInfo> _roomInfo = new List<RoomOperatrInfo>();
  // Running totals of segment room money and service fees, subtracted later from the order totals
  // to build the remainder row.
  decimal RoomTotalMoney = 0;
            decimal RoomTotalFwfMoney = 0;
            List<bill_data_room_money> modellist = BillsManager.Instance.getAllfjfyModelList(strBillNo);
            if (modellist != null && modellist.Count>0)
            {
                foreach (var info in modellist)
                {
                    RoomOperatrInfo roomin = new RoomOperatrInfo();
                    roomin.RoomMoney = info.f_bj_money.Value;
                    RoomTotalMoney += info.f_bj_money.Value;
                    roomin.RoomName = info.v_czzl_name;
                    roomin.RoomOpenTime = info.t_kt_time.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    // Check order matters: an empty mark or one containing "正常" wins over "优惠",
                    // and any other text falls through to "超时".
                    if (String.IsNullOrEmpty(info.v_mark) || info.v_mark.Contains("正常"))
                    {
                        roomin.RoomOperateStatus = "正常";
                    }
                    else if (info.v_mark.Contains("优惠"))
                    {
                        roomin.RoomOperateStatus = "优惠";
                    }
                    else
                    {
                        roomin.RoomOperateStatus = "超时";
                    }
                    roomin.RoomRuleName = info.v_jfgz_name;
                    roomin.RoomServerMoney = info.f_fwf_money.Value;
                    RoomTotalFwfMoney += info.f_fwf_money.Value;
                    // i_jfsc is treated as seconds. Under an hour only whole minutes show, e.g.
                    // 150 gives "2分钟". Otherwise hours plus leftover minutes show, e.g. 5400 gives
                    // 1 hour and 1800 / 60 = 30, "1小时30分钟". Leftover seconds are dropped.
                    if (info.i_jfsc < 3600)
                    {
                        roomin.RoomUserTime = (info.i_jfsc / 60).ToString() + "分钟";
                    }
                    else
                    {
                        int scmin = info.i_jfsc % 3600;
                        roomin.RoomUserTime = (info.i_jfsc / 3600).ToString() + "小时" + (scmin / 60).ToString() + "分钟";
                    }
                    _roomInfo.Add(roomin);
                }
            }
            var disLockinfo = BillsManager.Instance.GetBillOrderDataModel(strBillNo);
            if (disLockinfo != null)
            {
                RoomOperatrInfo disinfo = new RoomOperatrInfo();
                disinfo.RoomName = disLockinfo.v_room_name;
                // Remainder amount is the order total minus the summed segments, e.g. an order of
                // 300 with segments of 120 and 80 gives 100. Its duration below is the order's
                // full i_jfsc, not a remainder.
                disinfo.RoomMoney = disLockinfo.f_room_money.Value-RoomTotalMoney;
                disinfo.RoomOpenTime = disLockinfo.t_open_room_time.ToString("yyyy-MM-dd HH:mm:ss");
                disinfo.RoomOperateStatus = "解锁";
                disinfo.RoomRuleName = disLockinfo.v_accounting_rules_name;
                disinfo.RoomServerMoney = disLockinfo.f_fwf_money.Value- RoomTotalFwfMoney;
                if (disLockinfo.i_jfsc < 3600)
                {
                    disinfo.RoomUserTime = (disLockinfo.i_jfsc / 60).ToString() + "分钟";
                }
                else
                {
                    int dismin = disLockinfo.i_jfsc.Value % 3600;
                    disinfo.RoomUserTime = (disLockinfo.i_jfsc / 3600).ToString() + "小时" + (dismin / 60).ToString() + "分钟";
                }
                _roomInfo.Add(disinfo);
            }
          
            // Grid lists the segment rows first, then the remainder row.
            zenrarenDataGrid.ItemsSource = _roomInfo;
        }
        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            ExportDataHelper.ExportDataGridSaveAs(true, zenrarenDataGrid, null);          
            // Log entry is written once the export call returns and names the current user.
            Modules.LogManager.SystemLogger.InsertLoggerToSystem("【" + "时段规则营业报表-导出明细报表" + "】", Modules.StaticVariables.PublicVariables.CurrentUser.v_name + "导出了该报表", 0);
        }
    }
}
