/*
 * Shows one employee's billing time-rule records for review. The window takes an EmpTimeRule in
 * empTimeModel, and Window_Loaded turns each entry of its modelList into an EmpTimeRuleModel row.
 * Each row pairs the record with the shared employee and with the room found by i_room_pk.
 * Durations stored in seconds become whole minutes before display, and the value from the stored
 * record found by pk is used when one exists.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using FenteTia.Template;
using FenteTia.Controls.DataGrids;
using GarviTro;

using VeltaVia.ViewModel;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BaseDataManagement;

namespace VeltaVia.Views.FrontDeskViews.LadderPlayer
{
    /// <summary>
    /// LadderPlayerQueryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LadderPlayerQueryWindow : WindowBase
    {

        /// <summary>
        /// Must be set before the window loads; when it is null the grid stays empty.
        /// </summary>
        public EmpTimeRule empTimeModel = null;

        /// <summary>
        /// Replaced as a whole once loading finishes.
        /// </summary>
        public List<EmpTimeRuleModel> EmpTimeRuleModel { get { return empTimeRuleModel; } set { empTimeRuleModel = value; OnPropertyChanged("EmpTimeRuleModel"); } }
        List<EmpTimeRuleModel> empTimeRuleModel = new List<EmpTimeRuleModel>();


        /// <summary>
        /// 构造方法
        /// </summary>
        public LadderPlayerQueryWindow()
        {

            InitializeComponent();
        }

        /// <summary>
        /// 窗口加载时绑定数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (empTimeModel == null)
            {
                return;
            }
            EmpTimeRuleModel model = null;
            var loadedList = new List<EmpTimeRuleModel>();
            foreach (var item in empTimeModel.modelList)
            {
                model = new EmpTimeRuleModel();
                model.StaffModel = empTimeModel.empModel;
                model.EmpTimeModel = item;
                // i_jfsc must have a value. Seconds become whole minutes with the fraction
                // dropped, so 150 seconds gives 2.
                var time = new TimeSpan(0, 0, item.i_jfsc.Value);
                model.EmpTimeModel.i_jfsc = (int)time.TotalMinutes;
                // If a stored record with this pk exists, its i_jfsc replaces the passed-in value,
                // converted the same way.
                var empModel = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleModel(item.pk);
                if (empModel != null)
                {
                   time = new TimeSpan(0, 0, empModel.i_jfsc.Value);
                   model.EmpTimeModel.i_jfsc = (int)time.TotalMinutes;
                }
                // i_room_pk must have a value; an unknown room leaves RoomModel null.
                var room = RoomInfoManager.Instance.GetRoomInfoModel(item.i_room_pk.Value);
                if (room != null)
                {
                    model.RoomModel = room;
                }
                loadedList.Add(model);
            }
            // The rows are assigned through the property, so the grid is told to read them.
            this.EmpTimeRuleModel = loadedList;
        }
    }
    /// <summary>
    /// One grid row: the rule record, its employee and its room. AmountConsumed and RoomPK read
    /// from the record and give 0 when the record or its field is missing.
    /// </summary>
    public class EmpTimeRuleModel : ViewModelBase
    {

        /// <summary>
        /// After Window_Loaded, i_jfsc in this record holds minutes rather than seconds.
        /// </summary>
        public bill_order_emp_time_rules EmpTimeModel { get { return empTimeModel; } set { empTimeModel = value; OnPropertyChanged("EmpTimeModel"); } }
        bill_order_emp_time_rules empTimeModel = null;

        public emp_staff_info StaffModel { get { return staffModel; } set { staffModel = value; OnPropertyChanged("StaffModel"); } }
        emp_staff_info staffModel = null;

        public base_room_Info RoomModel { get { return roomModel; } set { roomModel = value; OnPropertyChanged("RoomModel"); } }
        base_room_Info roomModel = null;
        

        public string TimeRulesMinute { get { return timeRulesMinute; } set { timeRulesMinute = value; OnPropertyChanged("TimeRulesMinute"); } }
        string timeRulesMinute = null;

        /// <summary>
        /// 消费金额（结账时算出的该条陪玩计时金额）
        /// </summary>
        public decimal AmountConsumed { get { return empTimeModel == null ? 0 : empTimeModel.f_checkout_money.GetValueOrDefault(); } }

        /// <summary>
        /// 所在房间主键
        /// </summary>
        public int RoomPK { get { return empTimeModel == null ? 0 : empTimeModel.i_room_pk.GetValueOrDefault(); } }



    }
}
