/*
 * Shows and edits the check-in record of an occupied room. The caller sets SelectRoomInfoModel
 * before the window loads. Window_Loaded first fills the lookup lists (occupancy types, countries,
 * staff, document types) and only then calls UpdateUIDisplay, which copies the record into the
 * controls and looks up country and staff in those lists. An ID-card scan can overwrite the guest
 * fields. Saving writes the controls back into the same RoomCheckInfo object and persists it
 * through GuestRoomManager. The country combo shows a filtered copy of a cached full list, and the
 * filter is driven by SearchString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ElmeVia.Models.Model;
using ElmeVia.Modules.GuestRoomMcb;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using VeltaVia.Modules.Common;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using GarviTro;
using System.Collections.ObjectModel;
using ElmeVia.Modules.DeviceManager;

namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
    /// <summary>
    /// UpdateGuestRoomWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateGuestRoomWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Must be set before the window loads, because the load and display code use it without a
        /// null check. Save edits its RoomCheckInfo in place, so the caller's object holds the new
        /// values even when persisting fails.
        /// </summary>
        public RoomInforClass SelectRoomInfoModel = null;

        /// <summary>
        /// Filtered view bound to the country selector; the SearchString setter replaces the whole
        /// collection rather than editing it.
        /// </summary>
        private ObservableCollection<CountryClass> _CountryClassList = new ObservableCollection<CountryClass>();
        
        private CountryClass _SelectCountryData;

        /// <summary>
        /// When SearchString equals this exact text, it is treated as an empty query and every
        /// country is shown.
        /// </summary>
        public string placeHolderString = "请输入查询关键字...";

        string _searchString;

        private ObservableCollection<ElmeVia.Models.Model.OccupancyTypeClass> _OccupancyTypeList = new ObservableCollection<ElmeVia.Models.Model.OccupancyTypeClass>();

        private ElmeVia.Models.Model.OccupancyTypeClass _SelectOccupancyType;

        /// <summary>
        /// Full, unfiltered country cache that every search filters from, so narrowing a search
        /// never loses entries.
        /// </summary>
        private ObservableCollection<CountryClass> _cultureslists = new ObservableCollection<CountryClass>();

        /// <summary>
        /// The first entry is always the "无" item added on load, followed by the employees from
        /// EmployeeManager.
        /// </summary>
        List<emp_staff_info> _StaffList = new List<emp_staff_info>();

        public ObservableCollection<CountryClass> CountryClassList { get => _CountryClassList; set { _CountryClassList = value; OnPropertyChanged(); } }
        public CountryClass SelectCountryData { get => _SelectCountryData; set { _SelectCountryData = value; OnPropertyChanged(); } }
        public string PlaceHolderString { get => placeHolderString; set { placeHolderString = value; OnPropertyChanged(); } }
        public string SearchString
        {
            get => _searchString;
            // Filters on every assignment. For example, "CN" keeps countries whose Code or
            // CountryName contains "CN", and the match is case-sensitive. The placeholder maps to
            // "", which every string contains, so the full list comes back.
            set
            {
                _searchString = value;
                string keyString = "";
                // The getter returns the value just stored, so this compares the new input with
                // the placeholder.
                if (SearchString != placeHolderString)
                {
                    keyString = _searchString;
                }
                var temp = _cultureslists.Where(x => x.Code.Contains(keyString) || x.CountryName.Contains(keyString)).ToList();
                if (CountryClassList != null)
                {
                    // A new collection is assigned so the binding gets one property-change
                    // notification instead of one per item. The list is only replaced while
                    // CountryClassList is non-null.
                    CountryClassList = new ObservableCollection<CountryClass>(temp);
                }
                OnPropertyChanged();
            }
        }
        public ObservableCollection<OccupancyTypeClass> OccupancyTypeList { get => _OccupancyTypeList; set { _OccupancyTypeList = value; OnPropertyChanged(); } }
        public OccupancyTypeClass SelectOccupancyType { get => _SelectOccupancyType; set { _SelectOccupancyType = value; OnPropertyChanged(); } }
        public List<emp_staff_info> StaffList { get => _StaffList; set { _StaffList = value; OnPropertyChanged(); } }
        public UpdateGuestRoomWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The occupancy list starts with an entry numbered 0, named "全部".
            OccupancyTypeClass status1 = new OccupancyTypeClass();
            status1.No = 0;
            status1.Name = "全部";

            OccupancyTypeList.Add(status1);

            // The cultures must be loaded before getCulturesList is read. CountryClassList first
            // shares the cache instance, and a later search assigns a new collection, so the cache
            // itself is never filtered.
            GuestRoomClass.loadGetCultures();
            _cultureslists = GuestRoomClass.getCulturesList();
            CountryClassList = _cultureslists;

            // This blank staff entry lets a stay with no assigned employee still show a selection.
            // Its pk stays at the type's default value.
            emp_staff_info status = new emp_staff_info();

            status.v_name = "无";
            status.v_no = "";
            StaffList.Add(status);

            StaffList.AddRange(EmployeeManager.Instance.GetYXEmployeeInfoModelLists());

            cmbDocumentType.ItemsSource = GuestRoomParameterSetting.m_CertificateSour;

            // Must run last, because it searches CountryClassList and StaffList, which are only
            // filled above.
            UpdateUIDisplay();

        }

        /// <summary>
        /// 更新UI显示
        /// </summary>
        private void UpdateUIDisplay()
        {
            lbBillsNo.Content = SelectRoomInfoModel.RoomInfoModel.v_dd_no;
            lbRoomNo.Content = SelectRoomInfoModel.RoomInfoModel.v_no;
            lbRoomName.Content = SelectRoomInfoModel.RoomInfoModel.v_name;

            // 入住信息
         
            textBoxGuestName.Text = SelectRoomInfoModel.RoomCheckInfo.v_name;
            textBoxGuestTelephone.Text = SelectRoomInfoModel.RoomCheckInfo.v_mobile_phone;
            // The stored integer codes are used directly as combo positions. Sex, document type,
            // guest source and individual type therefore depend on the item order in the XAML
            // matching those codes, and save writes the indices back the same way.
            cmbCasherBill.SelectedIndex = (int)SelectRoomInfoModel.RoomCheckInfo.i_sex;
            cmbDocumentType.SelectedIndex = (int)SelectRoomInfoModel.RoomCheckInfo.i_id_type;
            textBoxCertificateNo.Text = SelectRoomInfoModel.RoomCheckInfo.v_id_no;
            if (SelectRoomInfoModel.RoomCheckInfo.t_birth_time.HasValue)
            {
                dtpBirthday.SelectedDateTime = SelectRoomInfoModel.RoomCheckInfo.t_birth_time.Value;
            }
            // The country is matched by display name, not code. If no entry has that name,
            // SelectCountryData becomes null and the selector is cleared.
            if (SelectRoomInfoModel.RoomCheckInfo.v_state_name != null)
            {
                var user = CountryClassList.FirstOrDefault(o => o.CountryName == SelectRoomInfoModel.RoomCheckInfo.v_state_name);
                SelectCountryData = user;
            }
            textBoxGuestAddress.Text = SelectRoomInfoModel.RoomCheckInfo.v_district;
            cmbPortOfEntry.Text = SelectRoomInfoModel.RoomCheckInfo.v_port_entry;
            textBoxCertificateAddress.Text = SelectRoomInfoModel.RoomCheckInfo.v_id_address;
            photoImage.Source = ImageSourceHelper.ByteArrayToBitmapImage(SelectRoomInfoModel.RoomCheckInfo.v_photo_data);

            // If the stored photo bytes convert to no image, a default head picture is shown
            // instead.
            if (photoImage.Source == null)
            {
                photoImage.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/Images/CommonDepict/result_head.png", System.UriKind.RelativeOrAbsolute));
            }

            cmbGuestSource.SelectedIndex = (int)SelectRoomInfoModel.RoomCheckInfo.i_guest_source_type;

            // The staff entry is matched by pk. If none matches, cmbStaff is left with no
            // selection.
            var staff = StaffList.FirstOrDefault(o => o.pk == SelectRoomInfoModel.RoomCheckInfo.i_yx_pk);
            cmbStaff.SelectedItem = staff;

            cmbIndividualGuest.SelectedIndex = (int)SelectRoomInfoModel.RoomCheckInfo.i_Individual_type;

            //结算信息
            textBoxBillNo.Text = SelectRoomInfoModel.RoomInfoModel.v_dd_no;
            textBoxOperator.Text =  SelectRoomInfoModel.RoomCheckInfo.v_operater;
            // Requires t_create_time, f_dd_money and f_deposit_money to have values, because
            // .Value on an empty nullable throws.
            textBoxRegistrationTime.Text = (SelectRoomInfoModel.RoomCheckInfo.t_create_time).Value.ToString();
            textBoxRemarks.Text = SelectRoomInfoModel.RoomCheckInfo.v_remark;
            textBoxRemainingAmount.Text = SelectRoomInfoModel.RoomInfoModel.f_dd_money.Value.ToString();
            textBoxReserveCollectMoney.Text = SelectRoomInfoModel.OrderData.f_deposit_money.Value.ToString();

            // The balance is the deposit minus the order amount, read back from the two boxes just
            // filled. For example, 500 − 320 gives 180.
            decimal temp = textBoxReserveCollectMoney.InputValue - textBoxRemainingAmount.InputValue;

            textBoxBalance.Text = temp.ToString();
        }

        private void textBoxGuestName_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clears the box only when it holds exactly this hint text; any other content is left
            // as is.
            if (textBoxGuestName.Text == "编码/名称/备注")
            {
                textBoxGuestName.Text = "";
            }
        }

        private void btnScanIDCard_Click(object sender, RoutedEventArgs e)
        {
            // Two checks run before reading the card: first the scan-feature check, then that a
            // checked-in room is loaded.
            if(!GuestRoomInfoManager.getIdentityCardScanFlag())
            {
                MessageBoxHelper.Show("身份证识别功能已到期，请联系供应商", "温馨提示");
                return;
            }
            if(SelectRoomInfoModel == null || SelectRoomInfoModel.RoomCheckInfo == null)
            {
                MessageBoxHelper.Show("请先选择一个入住中的房间", "温馨提示");
                return;
            }
            string result = "";
            IDCardModel idCardModel = IDCardManager.GetIDCardModel(out result);
            // A non-empty result string means the read failed; the message is shown and no field
            // is changed.
            if (!string.IsNullOrEmpty(result))
            {
                MessageBoxHelper.Show(result, "温馨提示");
            }
            else
            {
                if (idCardModel != null)
                {
                    // The operator's name and number are logged for each successful read, before
                    // any field is filled.
                    string data = string.Format("操作员:{0}({1}),修改入住信息界面扫描身份证", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);

                    SystemLogger.InsertLoggerToSystem("修改入住信息界面 ", data, 0);

                    // A resident ID card sets the name, document index 0 and a fixed country code.
                    // Any other card uses CnName, document index 1 and the nation code printed on
                    // the card. If no country matches the code, the selection is cleared.
                    if (idCardModel.IsIdCard == true)
                    {
                        textBoxGuestName.Text = idCardModel.Name;
                        cmbDocumentType.SelectedIndex = 0;
                        var result1 = CountryClassList.FirstOrDefault(o => o.Code == "<unreadable>");
                        SelectCountryData = result1;
                    }
                    else
                    {
                        textBoxGuestName.Text = idCardModel.CnName;
                        cmbDocumentType.SelectedIndex = 1;
                        var result1 = CountryClassList.FirstOrDefault(o => o.Code == idCardModel.PeopleNationCode);
                        SelectCountryData = result1;
                    }
                    // "男" maps to index 0 and anything else to 1, matching the order that save
                    // stores as i_sex.
                    cmbCasherBill.SelectedIndex = (idCardModel.Sex == "男") ? 0 : 1;
                    textBoxCertificateNo.Text = idCardModel.Number;

                    dtpBirthday.SelectedDateTime = DataExtensions.ConvertStringToDateTime(idCardModel.Birthday);
                    textBoxCertificateAddress.Text = idCardModel.Address;
                    // The card address fills both the certificate address and the home address.
                    textBoxGuestAddress.Text = idCardModel.Address;
                    photoImage.Source = ImageSourceHelper.ByteArrayToBitmapImage(idCardModel.PhotoSnapshotByte);
                }
            }
        }

        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is changed unless the user confirms the prompt.
            string s = "更新房间" + SelectRoomInfoModel.RoomInfoModel.v_no + "顾客信息";

            bool flg = MessageBoxHelper.ShowQuestion(s, "温馨提示");
            if (!flg)
            {
                return;
            }

            //更新数据
            SelectRoomInfoModel.RoomCheckInfo.v_name = textBoxGuestName.Text;
            SelectRoomInfoModel.RoomCheckInfo.v_mobile_phone = textBoxGuestTelephone.Text;
            SelectRoomInfoModel.RoomCheckInfo.i_sex = cmbCasherBill.SelectedIndex;
            SelectRoomInfoModel.RoomCheckInfo.i_id_type = cmbDocumentType.SelectedIndex;
            SelectRoomInfoModel.RoomCheckInfo.v_id_no = textBoxCertificateNo.Text;
            SelectRoomInfoModel.RoomCheckInfo.t_birth_time = dtpBirthday.SelectedDateTime;
            // With no country selected, the previously stored country name is kept rather than
            // cleared.
            if (SelectCountryData != null)
            {
                SelectRoomInfoModel.RoomCheckInfo.v_state_name = SelectCountryData.CountryName;
            }
            SelectRoomInfoModel.RoomCheckInfo.v_district = textBoxGuestAddress.Text;
            SelectRoomInfoModel.RoomCheckInfo.v_port_entry = cmbPortOfEntry.Text;
            SelectRoomInfoModel.RoomCheckInfo.v_id_address = textBoxCertificateAddress.Text;
            SelectRoomInfoModel.RoomCheckInfo.i_guest_source_type = cmbGuestSource.SelectedIndex;
            emp_staff_info staff = cmbStaff.SelectedItem as emp_staff_info;
            // With no staff selected, the old i_yx_pk is kept. Choosing the "无" entry stores that
            // entry's default pk.
            if(staff != null)
            {
                SelectRoomInfoModel.RoomCheckInfo.i_yx_pk = staff.pk;
            }       
            SelectRoomInfoModel.RoomCheckInfo.i_Individual_type = cmbIndividualGuest.SelectedIndex;
            SelectRoomInfoModel.RoomCheckInfo.v_remark = textBoxRemarks.Text;
            // On success the window closes. On failure it stays open with the edits kept, so the
            // user can save again.
            flg = GuestRoomManager.Instance.UpdateGuestRoomInfo(SelectRoomInfoModel.RoomCheckInfo);
            if(flg)
            {
                MessageBoxHelper.Show("更新顾客信息成功", "温馨提示");
                this.Close();
            }
            else
            {
                MessageBoxHelper.Show("更新顾客信息失败", "温馨提示");
            }
        }

        private void tzxButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without writing anything, so nothing changes in the model.
            this.Close();
        }
    }
}
