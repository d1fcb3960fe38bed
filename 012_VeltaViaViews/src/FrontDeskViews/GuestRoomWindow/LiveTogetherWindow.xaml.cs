/*
 * Collects a co-resident guest's details in a dialog, optionally filling them from an ID card
 * scan, and writes the record through GuestRoomManager when a room was supplied. On load the full
 * country list goes into m_CountryClassList and is bound through CountryClassList. Setting
 * SearchString filters that master list by code or name and replaces the bound list. Save checks
 * the name and certificate number, builds roomCheck from the form, and persists it only if
 * roomInfo is set. It then sets dialogResult and closes, so the caller can read roomCheck.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Controls.TextBoxs;
using FenteTia.Controls.ComboBoxs;
using CalneZa.UI;
using FenteTia.Controls.Buttons;
using FenteTia.Template;
using GarviTro;
using ElmeVia.Models.Model;
using ElmeVia.Modules.GuestRoomMcb;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.Common;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.Common;

namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
	public partial class LiveTogetherWindow : WindowBase
	{
		/// <summary>
		/// Bound country list; SearchString swaps in a new filtered collection and the change
		/// notification makes bindings pick it up.
		/// </summary>
		public ObservableCollection<CountryClass> CountryClassList
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return countryClassList;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				countryClassList = value;
				base.OnPropertyChanged("CountryClassList");
			}
		}

		/// <summary>
		/// Country chosen for the guest; Save copies its CountryName into v_state_name, and a card
		/// scan sets it from the card data.
		/// </summary>
		public CountryClass SelectCountryData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return selectCountryData;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				selectCountryData = value;
				base.OnPropertyChanged("SelectCountryData");
			}
		}

		public string PlaceHolderString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return placeHolderString;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				placeHolderString = value;
				base.OnPropertyChanged("PlaceHolderString");
			}
		}

		public string SearchString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return searchString;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				searchString = value;
				string text = "";
				// When the box shows the placeholder, text stays "", and since Contains("") is
				// true every country matches; typing "12" keeps entries whose Code or CountryName
				// contains "12".
				if (SearchString != placeHolderString)
				{
					text = searchString;
				}
				// Filters the unfiltered master list, not the shown one, so a shorter search
				// string widens the result again.
				List<CountryClass> list = (from e in this.m_CountryClassList
				where e.Code.Contains(text) || e.CountryName.Contains(text)
				select e).ToList<CountryClass>();
				if (CountryClassList != null)
				{
					CountryClassList = new ObservableCollection<CountryClass>(list);
				}
				base.OnPropertyChanged("SearchString");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LiveTogetherWindow()
		{
			// Fields are set before InitializeComponent so bindings created there find non-null
			// collections and the placeholder text.
			this.roomInfo = null;
			this.stream = null;
            this.countryClassList = new ObservableCollection<CountryClass>();
            this.placeHolderString = "输入代码或名称检索";
            this.m_CountryClassList = new ObservableCollection<CountryClass>();
			this.InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LiveTogetherWindow(base_room_Info roomInfo) : this()
		{
			this.roomInfo = roomInfo;
			// Shows the room's order number; AddLiveOnDataToDB later uses the same
			// roomInfo.v_dd_no for its lookup.
			this.textBoxDecmalHousingOrder.Text = roomInfo.v_dd_no;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnSave_Click(object sender, RoutedEventArgs e)
		{
			if (this.CheckMustFilled())
			{
				this.roomCheck = new guest_room_checking_in_info
				{
					v_name = this.textBoxName.Text,
					v_mobile_phone = this.textBoxTelephone.Text,
					i_sex = new int?(this.TzxComboBoxSex.SelectedIndex),
					i_id_type = new int?(this.cmbDocumentType.SelectedIndex),
					v_id_no = this.textBoxCertificateNo.Text,
					t_birth_time = new DateTime?(Convert.ToDateTime(this.dtpBirthday.Text)),
					v_district = this.textBoxRegion.Text,
					v_id_address = this.textBoxCertificateAddress.Text
				};
				if (SelectCountryData != null)
				{
					roomCheck.v_state_name = SelectCountryData.CountryName;
				}
				if (this.stream != null)
				{
					this.roomCheck.v_photo_data = this.stream;
				}
				// With the parameterless constructor roomInfo is null, so nothing is written and
				// the record is only handed back via roomCheck.
				if (this.roomInfo != null)
				{
					this.AddLiveOnDataToDB(this.roomCheck);
				}
				// Set only on a successful save; Cancel closes with it still false.
				this.dialogResult = true;
				base.Close();
			}
		}

		/// <summary>
		/// 检查必须录入的字段
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CheckMustFilled()
		{
			// Checks the name first, so only the first missing field is reported per click.
			bool result;
			if (string.IsNullOrEmpty(this.textBoxName.Text))
			{
				MessageBoxHelper.ShowMessageBoxError("请输入同住人姓名！", "提示");
				result = false;
			}
			else if (string.IsNullOrEmpty(this.textBoxCertificateNo.Text))
			{
				MessageBoxHelper.ShowMessageBoxError("请输入同住人证件号！", "提示");
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnCancelCheckInfo_OnClick(object sender, RoutedEventArgs e)
		{
			base.Close();
		}

		/// <summary>
		/// 窗口加在完成事件
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LiveTogetherWindow_OnLoaded(object sender, RoutedEventArgs e)
		{
			// Master and bound list start as the same collection; later searches replace only the
			// bound one.
			this.m_CountryClassList = GuestRoomClass.getCulturesList();
			this.CountryClassList = this.m_CountryClassList;
			this.textBoxOperator.Text = PublicVariables.CurrentUser.v_name;
			this.textBoxCreatTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			this.TzxComboBoxSex.SelectedIndex = 0;
			// Document types come from a shared parameter source; index 0 is selected by default,
			// the same index a card scan sets.
			this.cmbDocumentType.ItemsSource = GuestRoomParameterSetting.m_CertificateSour;
			this.cmbDocumentType.SelectedIndex = 0;
		}

		/// <summary>
		/// 扫描身份证按钮
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void tzxButtonScanIdCard_Click(object sender, RoutedEventArgs e)
		{
			string text = "";
			// A non-empty error text means the read failed; it is shown and no field is changed.
			IDCardModel idCardModel = IDCardManager.GetIDCardModel(out text);
			if (!string.IsNullOrEmpty(text))
			{
				MessageBoxHelper.ShowMessageBoxError(text, "提示");
			}
			else
			{
				if (idCardModel != null)
				{
					// ID cards supply the name from Name, other cards from CnName.
					bool isIdCard = idCardModel.IsIdCard;
					if (isIdCard)
					{
						this.textBoxName.Text = idCardModel.Name;
					}
					else
					{
						this.textBoxName.Text = idCardModel.CnName;
					}
					this.cmbDocumentType.SelectedIndex = 0;
					// "男" maps to index 0; any other value, including an empty one, maps to 1.
					this.TzxComboBoxSex.SelectedIndex = ((idCardModel.Sex == "男") ? 0 : 1);
					this.textBoxCertificateNo.Text = idCardModel.Number;
					this.dtpBirthday.Text = DataExtensions.ConvertStringToDateTime(idCardModel.Birthday).ToString("yyyy-MM-dd HH:mm:ss");
					bool isIdCard2 = idCardModel.IsIdCard;
					if (isIdCard2)
					{
						// ID cards select the entry with Code "156"; other cards match
						// PeopleNationCode. FirstOrDefault gives null when nothing matches,
						// clearing the selection.
						CountryClass selectCountryData = (from x in this.CountryClassList where x.Code == "156" select x).FirstOrDefault<CountryClass>();
						this.SelectCountryData = selectCountryData;
					}
					else
					{
						CountryClass selectCountryData2 = (from x in this.CountryClassList
						where x.Code == idCardModel.PeopleNationCode
						select x).FirstOrDefault<CountryClass>();
						this.SelectCountryData = selectCountryData2;
					}
					this.ComboBoxAssign.Text = idCardModel.PeopleNation;
					this.textBoxRegion.Text = idCardModel.Address;
					this.textBoxCertificateAddress.Text = idCardModel.Address;
					// Photo bytes are kept so Save can attach them as v_photo_data.
					this.stream = idCardModel.PhotoSnapshotByte;
					this.PhotoImage.Source = ImageSourceHelper.ByteArrayToBitmapImage(idCardModel.PhotoSnapshotByte);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddLiveOnDataToDB(guest_room_checking_in_info myModel)
		{
			try
			{
				// Looks up the existing check-in record for this order; room type name, in type,
				// end time, i_zhekou and day count are copied from it. If no record is found,
				// nothing is saved.
				guest_room_checking_in_info ddNoGuestRoomInfoModel = GuestRoomManager.Instance.GetDdNoGuestRoomInfoModel(this.roomInfo.v_dd_no);
				if (ddNoGuestRoomInfoModel != null)
				{
					// Creation and start time are both the moment of saving.
					myModel.t_create_time = new DateTime?(DateTime.Now);
					myModel.v_dd_no = this.roomInfo.v_dd_no;
					myModel.i_operater_pk = new int?(PublicVariables.CurrentUser.pk);
					myModel.v_operater = PublicVariables.CurrentUser.v_name;
					myModel.v_room_no = this.roomInfo.v_no;
					myModel.i_room_type_pk = this.roomInfo.i_czlx_pk;
					myModel.v_room_type_name = ddNoGuestRoomInfoModel.v_room_type_name;
					myModel.i_in_type = ddNoGuestRoomInfoModel.i_in_type;
					myModel.i_room_pk = new int?(this.roomInfo.pk);
					myModel.t_start_time = new DateTime?(DateTime.Now);
					myModel.t_end_time = ddNoGuestRoomInfoModel.t_end_time;
					myModel.i_zhekou = ddNoGuestRoomInfoModel.i_zhekou;
					myModel.f_In_number_days = ddNoGuestRoomInfoModel.f_In_number_days;
					GuestRoomManager.Instance.AddGuestRoomInfo(myModel);
				}
			}
			catch
			{
			}
		}

		public bool dialogResult;

		public guest_room_checking_in_info roomCheck;

	    private base_room_Info roomInfo;

		/// <summary>
		/// Photo bytes from the last scan; null until a card is read.
		/// </summary>
		private byte[] stream;

		private ObservableCollection<CountryClass> countryClassList;

		private CountryClass selectCountryData;

		public string placeHolderString;

		private string searchString;

		/// <summary>
		/// Unfiltered country list that every search filters from.
		/// </summary>
		public ObservableCollection<CountryClass> m_CountryClassList;
	}
}
