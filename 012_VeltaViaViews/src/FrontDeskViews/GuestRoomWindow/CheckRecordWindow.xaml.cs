/*
 * Looks up check-in records for one certificate number, filtered by a period chosen in a combo
 * box, and shows them as display rows. A search starts from the button click or from Enter in the
 * certificate box, and Window_Loaded first sets the period to index 0. The search fetches the full
 * record list, filters it in memory by certificate number and creation time, and wraps each match
 * in a RoomCheckInfoModelClass with its type texts looked up. Each search then assigns a new list
 * to CheckInfoList, which raises a change notification; it never appends to the old list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;

namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
    /// <summary>
    /// 入住登记记录
    /// </summary>
    public partial class CheckRecordWindow : WindowBase
    {
        /// <summary>
        /// Starts as null, but the constructor sets an empty list before InitializeComponent, so
        /// CheckInfoList is non-null from construction onward.
        /// </summary>
        List<RoomCheckInfoModelClass> m_checkInfoList = null;
        public List<RoomCheckInfoModelClass> CheckInfoList
        {
            get { return m_checkInfoList; }
            set
            {
                m_checkInfoList = value;
                // The notification is raised on every assignment, even when the same list is
                // assigned again.
                this.OnPropertyChanged("CheckInfoList");
            }
        }
        public CheckRecordWindow()
        {
            m_checkInfoList = new List<RoomCheckInfoModelClass>();
            InitializeComponent();
        }
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // An empty certificate box shows a message and returns before CheckInfoList is
            // touched, so the previous results stay on screen.
            if (string.IsNullOrEmpty(ZenrarenTextBoxExCertificateNo.Text))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请输入证件号", "入住登记记录");
                return;
            }
            List<RoomCheckInfoModelClass> lists = new List<RoomCheckInfoModelClass>();
            // Indexes 0 to 5 select the filters below. Any other index, such as -1 when nothing is
            // selected, matches no branch, so every fetched record is shown whatever its
            // certificate number.
            int selectIndex = ZenrarenComboBoxDayType.SelectedIndex;
            // The whole list is loaded here with argument 0, and all filtering below happens in
            // memory.
            var checkInfo = GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.GetGuestRoomInfoModelList(0);
            if (checkInfo != null && checkInfo.Count > 0)
            {
                // Matching on the certificate number is exact, case-sensitive string equality with
                // the box text.
                if (selectIndex == 0)//全部记录
                {
                    checkInfo = checkInfo.Where(x => x.v_id_no == ZenrarenTextBoxExCertificateNo.Text).ToList();
                }
                else if (selectIndex == 1)//今天记录
                {
                    // Today is checked by comparing the short-date strings of the creation time
                    // and the current time, which are formatted in the current culture.
                    checkInfo = checkInfo.Where(x => x.v_id_no == ZenrarenTextBoxExCertificateNo.Text && x.t_create_time.Value.ToShortDateString() == DateTime.Now.ToShortDateString()).ToList();
                }
                else if (selectIndex == 2)//昨天记录
                {
                    // Records with no creation time are skipped here; the others match when their
                    // calendar date is the day before today.
                    checkInfo = checkInfo.Where(x => x.v_id_no == ZenrarenTextBoxExCertificateNo.Text && x.t_create_time.HasValue && x.t_create_time.Value.Date == DateTime.Now.AddDays(-1).Date).ToList();
                }
                else if (selectIndex == 3)//本周记录
                {
                    // The cutoff is midnight today minus the weekday number, compared with
                    // greater-or-equal. DayOfWeek counts Sunday as 0, so on a Wednesday (value 3)
                    // the cutoff is Sunday at 00:00, and on a Sunday it is 00:00 today.
                    checkInfo = checkInfo.Where(x => x.v_id_no == ZenrarenTextBoxExCertificateNo.Text && x.t_create_time.Value >= DateTime.Now.Date.AddDays(-Convert.ToInt32(DateTime.Now.DayOfWeek))).ToList();
                }
                else if (selectIndex == 4)//本月记录
                {
                    // The cutoff is 00:00 on the 1st of the current month, and records from then
                    // onward count.
                    checkInfo = checkInfo.Where(x => x.v_id_no == ZenrarenTextBoxExCertificateNo.Text && x.t_create_time.Value >= DateTime.Now.Date.AddDays(1 - Convert.ToInt32(DateTime.Now.Day))).ToList();
                }
                else if (selectIndex == 5)//本年记录
                {
                    // Matches any record created in the current calendar year, from the first day
                    // onward.
                    checkInfo = checkInfo.Where(x => x.v_id_no == ZenrarenTextBoxExCertificateNo.Text && x.t_create_time.Value.Year == DateTime.Now.Year).ToList();
                }
                // When filtering leaves nothing, lists stays empty, and the assignment at the end
                // clears the displayed rows.
                if (checkInfo != null && checkInfo.Count > 0)
                {
                    foreach (var item in checkInfo)
                    {
                        RoomCheckInfoModelClass model = new RoomCheckInfoModelClass();
                        model.CheckModel = item;
                        // i_in_type and i_id_type are cast to int and used as array indexes, so
                        // the shown text depends on the order of the parameter-setting arrays.
                        model.InType = ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.m_InType[(int)item.i_in_type];
                        model.CertificatesType = ElmeVia.Modules.ParameterSetting.GuestRoomParameterSetting.m_CertificateSour[(int)item.i_id_type];
                        // Only CheckModel, InType and CertificatesType are filled. State, the
                        // money fields and the co-resident names keep their defaults, and
                        // OrderDataModel keeps the empty object from the constructor.
                        lists.Add(model);
                    }
                }
            }
            // Assigning through the property rather than the field raises the notification. This
            // also runs when the fetch returned null or nothing, and then it publishes an empty
            // list.
            this.CheckInfoList = lists;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Makes the first search use the all-records filter unless the user picks another
            // period.
            this.ZenrarenComboBoxDayType.SelectedIndex = 0;
        }
        private void ZenrarenTextBoxExCertificateNo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // The handler is called directly with null arguments; it never reads its sender or
                // event arguments.
                this.BtnSearch_Click(null, null);
            }
        }
    }

    /// <summary>
    /// 房间入住信息
    /// </summary>
    public class RoomCheckInfoModelClass : VeltaVia.ViewModel.ViewModelBase
    {
        /// <summary>
        /// 房间入住信息
        /// </summary>
        GarviTro.guest_room_checking_in_info m_checkModel = null;
        /// <summary>
        /// Holds the raw check-in entity for the row. The search replaces the empty instance
        /// created in the constructor.
        /// </summary>
        public GarviTro.guest_room_checking_in_info CheckModel
        {
            get { return m_checkModel; }
            set
            {
                m_checkModel = value;
                this.OnPropertyChanged("CheckModel");
            }
        }
        /// <summary>
        /// 房间消费信息
        /// </summary>
        GarviTro.bill_order_data m_orderDataModel = null;
        /// <summary>
        /// 房间消费信息
        /// </summary>
        public GarviTro.bill_order_data OrderDataModel
        {
            get { return m_orderDataModel; }
            set
            {
                m_orderDataModel = value;
                this.OnPropertyChanged("OrderDataModel");
            }
        }
        /// <summary>
        /// 消费方式
        /// </summary>
        string m_inType = null;
        public string InType
        {
            get { return m_inType; }
            set
            {
                m_inType = value;
                this.OnPropertyChanged("InType");
            }
        }
        /// <summary>
        /// 证件类型
        /// </summary>
        string m_type = null;
        public string CertificatesType
        {
            get { return m_type; }
            set
            {
                m_type = value;
                this.OnPropertyChanged("CertificatesType");
            }
        }
        /// <summary>
        /// 当前状态
        /// </summary>
        string m_state = null;
        public string State
        {
            get { return m_state; }
            set
            {
                m_state = value;
                this.OnPropertyChanged("State");
            }
        }
        /// <summary>
        /// 添加时间
        /// </summary>
        string m_accountTime = null;
        /// <summary>
        /// Backed by m_accountTime, and the notification uses the name TEndTime.
        /// </summary>
        public string TEndTime
        {
            get { return m_accountTime; }
            set
            {
                m_accountTime = value;
                this.OnPropertyChanged("TEndTime");
            }
        }
        /// <summary>
        /// 房间费用
        /// </summary>
        decimal m_roomMoney = 0;
        public decimal RoomMoney
        {
            get { return m_roomMoney; }
            set
            {
                m_roomMoney=value;
                this.OnPropertyChanged("RoomMoney");
            }
        }
        /// <summary>
        /// 商品费用
        /// </summary>
        decimal m_itemMoney = 0;
        public decimal ItemMoney
        {
            get { return m_itemMoney; }
            set
            {
                m_itemMoney = value;
                this.OnPropertyChanged("ItemMoney");
            }
        }
        /// <summary>
        /// 合计费用
        /// </summary>
        decimal m_tatal = 0;
        /// <summary>
        /// Stored on its own: nothing here computes it from RoomMoney and ItemMoney, so whoever
        /// sets those must also set this.
        /// </summary>
        public decimal TotalMoney
        {
            get { return m_tatal; }
            set
            {
                m_tatal = value;
                this.OnPropertyChanged("TotalMoney");
            }
        }
        /// <summary>
        /// 入住人数
        /// </summary>
        int m_people;
        public int People
        {
            get { return m_people; }
            set
            {
                m_people = value;
                this.OnPropertyChanged("People");
            }
        }
        /// <summary>
        /// 通住人员1
        /// </summary>
        string m_tongZhu1 = null;
        public string TongZhu1
        {
            get { return m_tongZhu1; }
            set
            {
                m_tongZhu1 = value;
                this.OnPropertyChanged("TongZhu1");
            }
        }
        /// <summary>
        /// 通住人员2
        /// </summary>
        string m_tongZhu2 = null;
        public string TongZhu2
        {
            get { return m_tongZhu2; }
            set
            {
                m_tongZhu2 = value;
                this.OnPropertyChanged("TongZhu2");
            }
        }
        /// <summary>
        /// Both entities are created up front, so CheckModel and OrderDataModel are non-null on
        /// every new instance.
        /// </summary>
        public RoomCheckInfoModelClass()
        {
            this.CheckModel = new GarviTro.guest_room_checking_in_info();
            this.OrderDataModel = new GarviTro.bill_order_data();
        }
    }
}
