/*
 * Fills front-desk summary labels and room-count buttons from business-layer managers.
 * refreshConsumptionStatistical totals the current shift's bills and the amounts on enabled rooms,
 * then shows their sum. ResetControlValue zeroes the same three labels. LoadData fetches every
 * room and shows a count per status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.handUserControl
{
    /// <summary>
    /// handConsumption_statusControl.xaml 的交互逻辑
    /// </summary>
    public partial class handConsumption_statusControl : UserControl
    {

        private List<base_room_Info> roomList = new List<base_room_Info>();

        public handConsumption_statusControl()
        {
            roomList = new List<base_room_Info>();
            InitializeComponent();
        }

        /// <summary>
        /// 消费统计
        /// </summary>
        public void ResetControlValue()
        {
            labelConsumptionStatistics.Content = "0.00";
            labelKnotAmount.Content = "0.00";
            labelOutstandingAmount.Content = "0.00";
        }

        /// <summary>
        /// 消费统计
        /// </summary>
        public void refreshConsumptionStatistical()
        {
            // Bills are looked up by the pk of the shift in PublicVariables, so CurrentShiftModel
            // must be set first.
            var lstAllBillModelData = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModelListByJBPk(PublicVariables.CurrentShiftModel.pk);

            // Only rooms with i_disable equal to 1 are dropped; any other value is kept.
            var roomInfos = RoomInfoManager.Instance.GetRoomInfoModelList().Where(e => !(e.i_disable == 1)).ToList();

            // Only bills with i_status 2 or higher count; an empty list sums to 0, and bills of
            // 120.5 and 30 show 150.50.
            labelKnotAmount.Content = lstAllBillModelData.Where(e => e.i_status >= 2).Sum(e => e.f_money).Value.ToString("0.00");
            labelOutstandingAmount.Content = roomInfos.Sum(e => e.f_dd_money).Value.ToString("0.00");
            // The total parses the two label strings back to decimal, so both must be set first;
            // 150.50 plus 80.00 shows 230.50.
            labelConsumptionStatistics.Content = (Convert.ToDecimal(labelKnotAmount.Content) + Convert.ToDecimal(labelOutstandingAmount.Content)).ToString("0.00");
        }

        public void LoadData()
        {
            // Unlike the statistics, this count includes disabled rooms.
            roomList = roomList = RoomInfoManager.Instance.GetRoomInfoModelList(); //获取所有房间
            btnAllRoomCount.Content = string.Format("所有({0})", roomList.Count);
            // 空闲房

            var kxr = roomList.Where(e => e.i_status == 0).ToList();



            btnIdleRoomCount.Content = string.Format("空闲({0})", kxr.Count);//计算空闲房
                                                                           //预定房
            var ydr = roomList.Where(e => e.i_status == 4).ToList();

            btnReserveRoomCount.Content = string.Format("预定({0})", ydr.Count);

            //起房
            var qf = roomList.Where(e => e.i_status == 2).ToList();



            btnPlayHitCount.Content = string.Format("起房({0})", qf.Count);
        }
    }
}
