/*
 * Shows one staff member's details in a dialog. The caller sets the public staffInfoModel field
 * after construction and before the window loads. The Loaded handler copies the name, number,
 * phone and status into labels. It then looks up the staff member's attendance shift and prestore
 * item through the manager singletons, and uses them to fill the shift, service, room, hand,
 * duration and start-time labels. StaffInfoClass is a separate bindable holder whose setters each
 * raise a change notification. The assign button opens the hand selection dialog in query mode,
 * owned by the current front-desk window.
 */
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BathCenterLineUp
{
    /// <summary>
    /// Each setter stores the value and then raises OnPropertyChanged with the property name as a
    /// string literal. Renaming a property means updating that literal too, or bound views stop
    /// refreshing.
    /// </summary>
    public class StaffInfoClass : ViewModel.ViewModelBase
    {
        /// <summary>
        /// 员工实体
        /// </summary>
        private emp_staff_info staffModel;
        public emp_staff_info StaffModel
        {
            get { return staffModel; }
            set { staffModel = value; OnPropertyChanged("StaffModel"); }
        }
        /// <summary>
        /// 预存实体
        /// </summary>
        private GarviTro.bill_prestore_item prestoreItem;
        public GarviTro.bill_prestore_item PrestoreItem
        {
            get { return prestoreItem; }
            set { prestoreItem = value; OnPropertyChanged("PrestoreItem"); }
        }
        /// <summary>
        /// 预存名称（房间-手牌）
        /// </summary>
        private string prestoreName;
        public string PrestoreName
        {
            get { return prestoreName; }
            set { prestoreName = value; OnPropertyChanged("PrestoreName"); }
        }
        /// <summary>
        /// 员工名称（员工-号码）
        /// </summary>
        private string staffName;
        public string StaffName
        {
            get { return staffName; }
            set { staffName = value; OnPropertyChanged("StaffName"); }
        }
        /// <summary>
        /// 已上钟钟数
        /// </summary>
        private string upClock;
        public string UpClock
        {
            get { return upClock; }
            set { upClock = value; OnPropertyChanged("UpClock"); }
        }
        /// <summary>
        /// 已上钟钟数
        /// </summary>
        private int upClockNum;
        /// <summary>
        /// Kept alongside the string UpClock. The two are set independently, and nothing here keeps
        /// them in step.
        /// </summary>
        public int UpClockNum
        {
            get { return upClockNum; }
            set { upClockNum = value; OnPropertyChanged("UpClockNum"); }
        }
        /// <summary>
        /// 所需钟次
        /// </summary>
        private string bathCenterOrder;
        public string BathCenterOrder
        {
            get { return bathCenterOrder; }
            set { bathCenterOrder = value; OnPropertyChanged("BathCenterOrder"); }
        }
    }

    /// <summary>
    /// InquireStaffWindow.xaml 的交互逻辑
    /// </summary>
    public partial class InquireStaffWindow : FenteTia.Template.WindowBase
    {
        public InquireStaffWindow()
        {
            // The field is reset to null here, so a caller must assign it after construction and
            // before Loaded fires. If it stays null, the Loaded handler leaves every label at its
            // designed content.
            staffInfoModel = null;
            InitializeComponent();
        }

        public GarviTro.emp_staff_info staffInfoModel;

        private void ButtonAssignItem_Click(object sender, RoutedEventArgs e)
        {
            VeltaVia.Views.FrontDeskViews.HandOperation.HandSelectInput handSelectWindow = new VeltaVia.Views.FrontDeskViews.HandOperation.HandSelectInput(VeltaVia.Views.FrontDeskViews.HandOperation.HandInputOperate.QueryHand);
            ////设为前台主窗口  以便在实例后显示的窗体都在最上边
            handSelectWindow.Owner = PublicVariables.CurrentWindow;
            // ShowDialog blocks until the hand selection dialog closes. Its result is not read
            // here.
            handSelectWindow.ShowDialog();
        }

        private void IWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (staffInfoModel != null)
            {
                labName.Content = staffInfoModel.v_name;
                labNo.Content = staffInfoModel.v_no;
                labTel.Content = staffInfoModel.v_mobile_telephone;
                // Only codes 0 to 3 set a status text. Any other value leaves labStatus as it was.
                switch (staffInfoModel.i_status)
                {
                    case 0:
                        labStatus.Content = "空闲";
                        break;
                    case 1:
                        labStatus.Content = "已点钟";
                        break;
                    case 2:
                        labStatus.Content = "休息";
                        break;
                    case 3:
                        labStatus.Content = "上钟";
                        break;
                }
                // The shift lookup is keyed by the staff primary key. A null result leaves
                // labAttendance unchanged.
                GarviTro.base_attendance_shift_user attendAnceModel = GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.GetEmpPkToAttendanceShitModel(staffInfoModel.pk);
                if (attendAnceModel != null)
                {
                    labAttendance.Content = attendAnceModel.v_attendance_name;
                }
                // A null key skips all service, room, hand, duration and start-time labels. An
                // empty-string key is still passed to the lookup.
                if (staffInfoModel.v_prestore_item_key != null)
                {
                    GarviTro.bill_prestore_item prestoreItemModel = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemModel(staffInfoModel.v_prestore_item_key);
                    if (prestoreItemModel != null)
                    {
                        labServerType.Content = prestoreItemModel.v_item_type_name;
                        labServerName.Content = prestoreItemModel.v_item_name;
                        // With both room number and room name, for example number 8 and name A,
                        // the label reads 8-A followed by the room suffix. With only one part,
                        // just that part is shown. With neither, the label keeps its previous
                        // content.
                        if (!string.IsNullOrEmpty(prestoreItemModel.v_room_name) && !string.IsNullOrEmpty(prestoreItemModel.v_room_no))
                        {
                            labRoomName.Content = prestoreItemModel.v_room_no + "-" + prestoreItemModel.v_room_name + "房";
                        }
                        else if (string.IsNullOrEmpty(prestoreItemModel.v_room_name) && !string.IsNullOrEmpty(prestoreItemModel.v_room_no))
                        {
                            labRoomName.Content = prestoreItemModel.v_room_no;
                        }
                        else if (!string.IsNullOrEmpty(prestoreItemModel.v_room_name) && string.IsNullOrEmpty(prestoreItemModel.v_room_no))
                        {
                            labRoomName.Content = prestoreItemModel.v_room_name;
                        }

                        // The hand label follows the same three cases as the room label, including
                        // the same suffix when both the number and the name are present.
                        if (!string.IsNullOrEmpty(prestoreItemModel.v_sp_name) && !string.IsNullOrEmpty(prestoreItemModel.v_sp_no))
                        {
                            labHandName.Content = prestoreItemModel.v_sp_no + "-" + prestoreItemModel.v_sp_name + "房";
                        }
                        else if (string.IsNullOrEmpty(prestoreItemModel.v_sp_name) && !string.IsNullOrEmpty(prestoreItemModel.v_sp_no))
                        {
                            labHandName.Content = prestoreItemModel.v_sp_no;
                        }
                        else if (!string.IsNullOrEmpty(prestoreItemModel.v_sp_name) && string.IsNullOrEmpty(prestoreItemModel.v_sp_no))
                        {
                            labHandName.Content = prestoreItemModel.v_sp_name;
                        }
                        // The duration value is assigned to the label as is, without a unit or
                        // formatting.
                        labServerTime.Content = prestoreItemModel.i_service_duration;
                        // The start time is shown only when a prestore item was found. It is
                        // formatted as month-day hour:minute, for example 03-07 14:05.
                        if (staffInfoModel.t_alone_time != null)
                        {
                            labUpClockTime.Content = staffInfoModel.t_alone_time.Value.ToString("MM-dd HH:mm");
                        }
                    }
                }
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
