/*
 * Runs the member top-up window. The operator loads a member by typed search, IC-card read or
 * fingerprint, and enters the paid amount. From member-type rules the window then derives the gift
 * amount, the amount credited after any card debt is cleared, the staff commissions, the gift
 * items and the discount coupons. Settings read through MemberManagerParameterSetting decide which
 * panels are shown and which checks apply. The state shared across methods is currentMemberModel
 * plus the static chMoney debt captured when a member is loaded. ChongZhi validates the input,
 * optionally takes a virtual-account payment or rewrites the IC card, saves every resulting record
 * in sequence and then resets the form.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using QuaviNex.Common;
using QuaviNex.Device;
using QuaviNex.Log;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.SMSFunction;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.ZenrarenPayManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance;
using VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting;
using static VeltaVia.Modules.DeviceInterface.FingerReaderManager;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using VeltaVia.ViewModels.BackgroundViewModels.EmployeeSetViewModels;
using CommonFunction = VeltaVia.Modules.Common.CommonFunction;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
	/// <summary> 会员充值窗体 </summary>
	public partial class MemberChargeWindow : WindowBase
	{
		/// <summary>
		/// Full list of active staff that the commission rows pick from; it is assigned together
		/// with MemberCommissionsList in LoadCommissionEmployeeInformation.
		/// </summary>
		private ObservableCollection<emp_staff_info> memberCommissionsDataSource;
		/// <summary>
		/// Unfiltered active staff list. SearchString filters it, and new commission rows copy it
		/// as their drop-down source.
		/// </summary>
		private ObservableCollection<emp_staff_info> memberCommissionsList;
		/// <summary>
		/// Public field, so it can be set directly without raising change notification;
		/// SearchString compares against it to treat the placeholder text as an empty search.
		/// </summary>
		public string placeHolderString;
		private string searchString;
		/// <summary>
		/// Commission row currently bound in the grid. SearchString and
		/// comboBoxCommissionStaff_SelectionChanged both act on it, and nothing happens in them
		/// when it is null.
		/// </summary>
		private empCommissionModel selectEmpCommissionModel;
		/// <summary>
		/// Rows of the commission grid. LoadCommissionEmployeeInformation seeds it with one blank
		/// row, and the selection handler appends another blank row whenever the last row gets a
		/// staff member.
		/// </summary>
		private ObservableCollection<empCommissionModel> empCommissionRecordList;
		/// <summary>
		/// Gift goods for the current paid amount. It is loaded by LoadItemTimeGiftGoods, can be
		/// edited in btnExChangeItem_Click and is saved by addRechargeTimeRecord.
		/// </summary>
		private ObservableCollection<mem_gift_item> giftItemList;
		private List<base_cashier_way> paymentWayList;
		private base_cashier_way selectPaymentWay;
		private List<mem_given_rules> givenMoneyRuleList;
		/// <summary>
		/// Coupon rule and its detail lines for the current paid amount. It is built by
		/// LoadCouponDeQuanGoods and consumed by addMemLowerResChargeCouponRecord.
		/// </summary>
		private GiveDiscountCouponClass selectDiscountCouponModel;
		/// <summary>
		/// Member being topped up. It is public so a caller can set it before the window loads, and
		/// every clear of the form resets it to null.
		/// </summary>
		public mem_data currentMemberModel;
		/// <summary>
		/// Holds the parsed i_enable_allow_shishou_momey_is_ling setting. ChongZhi treats 0 as
		/// refusing a zero top-up and 1 as asking for confirmation first.
		/// </summary>
		private int isMoney0_kaiqigo;
		/// <summary>
		/// Upper limit for the paid and total amounts, kept as text. It defaults to "10000" when
		/// the setting is absent and is parsed with decimal.Parse in ChongZhi.
		/// </summary>
		private string shishou_money_max;
		/// <summary>
		/// Selects which card-medium radio button is checked on load: 0, 1 or 2. Any other value
		/// leaves all three unchecked.
		/// </summary>
		private int int_chongzhi_cardmedium;
		/// <summary>
		/// Stays true unless the i_enable_magcard_manual_input_num setting is "0". While it is
		/// true, zenrarenTextBoxExSearch_KeyDown does nothing.
		/// </summary>
		private bool flag_readAllow;
		/// <summary>
		/// Raw "0"/"1" setting strings, or null, read once in InitWindowParameterSetting. Later
		/// methods compare these cached values instead of reading the settings again.
		/// </summary>
		private string canUpdateYGTC_str;
		private string canUpdateCZZS_str;
		private string tc_base_str;
		private string canUpdateYHQZQ_str;
		/// <summary>
		/// Selects how commission rules are matched. With 0 a rule's i_staff_pk is compared with
		/// the staff pk; with any other value it is compared with the staff's i_duty_pk.
		/// </summary>
		private int tc_flag;
		private string canUpdateCTCZ_str;
		/// <summary> 会员充值提成规则列表 </summary>
		private List<emp_member_commission> memberCommissionRuleList;
		/// <summary>
		/// Debt the member owed when loaded, copied from f_current_qk_money in
		/// updateMemberModelForm. Being static, it is shared by every instance of this window.
		/// </summary>
		private static decimal chMoney;
		/// <summary>
		/// Time of the previous key press in the search box, used by
		/// zenrarenTextBoxExSearch_KeyDown to measure the gap between keys.
		/// </summary>
		private DateTime date1;

		/// <summary> 会员充值人员提成数据源变更 </summary>
		public ObservableCollection<emp_staff_info> MemberCommissionsDataSource
		{
			get => memberCommissionsDataSource;
			set { memberCommissionsDataSource = value; OnPropertyChanged(nameof(MemberCommissionsDataSource)); }
		}
		/// <summary> 会员充值人员提成列表 </summary>
		public ObservableCollection<emp_staff_info> MemberCommissionsList
		{
			get => memberCommissionsList;
			set { memberCommissionsList = value; OnPropertyChanged(nameof(MemberCommissionsList)); }
		}
		/// <summary> 占位符 </summary>
		public string PlaceHolderString
		{
			get => placeHolderString;
			set { placeHolderString = value; OnPropertyChanged("PlaceHolder"); }
		}
		/// <summary> 搜索字符串 </summary>
		public string SearchString
		{
			get => searchString;
			set
			{
				// The backing field is set first, so the comparison below reads the new value
				// through the getter.
				this.searchString = value;
				string searchStr = "";
				// When the text equals the placeholder, searchStr stays empty; Contains("") is
				// true for every name, so the full list is kept.
				if (this.SearchString != placeHolderString)
				{
					searchStr = this.searchString;
				}
				// Matches on name or staff number as a substring. For example, "12" keeps staff
				// numbered "A012" and "120", and a name that contains "12" also stays.
				var temp = MemberCommissionsList.Where(e => e.v_name.Contains(searchStr) || e.v_no.Contains(searchStr)).ToList();
				// The filtered list replaces the drop-down source of the selected row only; other
				// rows keep their own lists.
				if (SelectEmpCommissionModel != null)
				{
					SelectEmpCommissionModel.Datalists = new ObservableCollection<emp_staff_info>(temp);
				}
				this.OnPropertyChanged("SearchString");
			}
		}
		/// <summary> 选中的 empCommissionModel </summary>
		public empCommissionModel SelectEmpCommissionModel
		{
			get => selectEmpCommissionModel;
			set { selectEmpCommissionModel = value; OnPropertyChanged(nameof(SelectEmpCommissionModel)); }
		}
		/// <summary> 会员充值人员提成数据源 </summary>
		public ObservableCollection<empCommissionModel> EmpCommissionRecordList
		{
			get => empCommissionRecordList;
			set { empCommissionRecordList = value; OnPropertyChanged(nameof(EmpCommissionRecordList)); }
		}
		/// <summary> 赠送商品列表 </summary>
		public ObservableCollection<mem_gift_item> GiftItemList
		{
			get => giftItemList;
			set { giftItemList = value; OnPropertyChanged("GiftItemList"); }
		}
		/// <summary> 支付方式列表 </summary>
		public List<base_cashier_way> PaymentWayList
		{
			get => paymentWayList;
			set { paymentWayList = value; OnPropertyChanged(nameof(PaymentWayList)); }
		}
		/// <summary> 选中的支付方式 </summary>
		public base_cashier_way SelectPaymentWay
		{
			get => selectPaymentWay;
			set { selectPaymentWay = value; OnPropertyChanged("SelectPaymentWay"); }
		}
		/// <summary> 充值赠送金额规则列表 </summary>
		public List<mem_given_rules> GivenMoneyRuleList
		{
			get => givenMoneyRuleList;
			set { givenMoneyRuleList = value; OnPropertyChanged(nameof(GivenMoneyRuleList)); }
		}
		/// <summary> 选中的抵扣券的model </summary>
		public GiveDiscountCouponClass SelectDiscountCouponModel
		{
			get => selectDiscountCouponModel;
			set { selectDiscountCouponModel = value; OnPropertyChanged(nameof(SelectDiscountCouponModel)); }
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public MemberChargeWindow()
		{
			//初始化
			this.MemberCommissionsDataSource = new ObservableCollection<emp_staff_info>();
			// Every bound collection is created before InitializeComponent, so the XAML bindings
			// never see a null list when the window is built.
			this.MemberCommissionsList = new ObservableCollection<emp_staff_info>();
			this.placeHolderString = "搜索会员卡号/会员名称/手机号/身份证";
			this.SelectEmpCommissionModel = null;
			this.EmpCommissionRecordList = new ObservableCollection<empCommissionModel>();
			this.GiftItemList = new ObservableCollection<mem_gift_item>();
			this.PaymentWayList = new List<base_cashier_way>();
			this.GivenMoneyRuleList = new List<mem_given_rules>();
			currentMemberModel = null;
			isMoney0_kaiqigo = 0;
			// Default top-up limit, used until InitParameterSetting finds the s_chongzhi_max_momey
			// setting.
			shishou_money_max = "10000";
			int_chongzhi_cardmedium = 0;
			flag_readAllow = true;
			canUpdateYGTC_str = null;
			canUpdateCZZS_str = null;
			tc_base_str = null;
			canUpdateYHQZQ_str = null;
			tc_flag = 0;
			canUpdateCTCZ_str = null;
			memberCommissionRuleList = new List<emp_member_commission>();
			date1 = DateTime.Now;

			InitializeComponent();
		}

		#region 方法
		/// <summary>
		/// 加载
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// The member is captured before InitParameterSetting runs. Checking a card-medium
			// radio button there can fire its Checked handler, which clears the form and sets
			// currentMemberModel to null, so the saved copy is what gets restored below.
			mem_data memmodel = currentMemberModel;

			// The settings must be refreshed from the database first, because
			// InitWindowParameterSetting reads them right after.
			InitParameterSetting();
			InitWindowParameterSetting();
			List<base_cashier_way> paymentWay = CashierWayManager.Instance.GetCashierWayMemModelList();
			PaymentWayList = paymentWay;
			// Set only when a caller assigned currentMemberModel before showing the window;
			// otherwise the operator must find a member first.
			if (memmodel != null)
			{
				updateMemberModelForm(memmodel);
			}

			string canUpdateYHQ = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_allow_update_recharge_youhuiquan);
			// The exact text "0" hides the coupon edit button; any other value, including null,
			// shows it.
			if (canUpdateYHQ == "0")
			{
				this.btnExChangeCoupon.Visibility = Visibility.Collapsed;
			}
			else
			{
				this.btnExChangeCoupon.Visibility = Visibility.Visible;
			}
			string CanUpdateTime = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_allow_update_time_item);
			// The same rule applies to the gift-item edit button, using the
			// i_allow_update_time_item setting.
			if (CanUpdateTime == "0")
			{
				this.btnExChangeItem.Visibility = Visibility.Collapsed;
			}
			else
			{
				this.btnExChangeItem.Visibility = Visibility.Visible;
			}
		}
		/// <summary>
		/// 读取会员参数设置
		/// </summary>
		private void InitParameterSetting()
		{
			try
			{
				// Reloads every member setting from the database, so all reads below and in later
				// methods see current values.
				MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
				string isMoney0 = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_allow_shishou_momey_is_ling);
				if (isMoney0 != null)
				{
					// int.Parse throws on non-numeric text; the catch below logs the error, and
					// the settings after this point then keep their defaults.
					isMoney0_kaiqigo = int.Parse(isMoney0);
				}
				string maxValue = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.s_chongzhi_max_momey);
				if (maxValue != null)
				{
					shishou_money_max = maxValue;
				}

				// Both amount boxes share the same maximum. With the default, entry is capped at
				// 10000.
				this.zenrarenDecimalTextBoxMemberShiShou.Max = shishou_money_max.ConvertStringToDecimal();
				this.zenrarenDecimalTextBoxZengSong.Max = shishou_money_max.ConvertStringToDecimal();
				string mediumName = null;
				// A loaded member's own card type takes precedence over the default medium
				// setting.
				if (currentMemberModel != null)
				{
					mediumName = currentMemberModel.i_card_type.ToString();
				}
				else
				{
					mediumName = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_chongzhi_card_medium);
				}

				// The text is converted to a number; for example, "1" checks the IC card radio
				// button below.
				int_chongzhi_cardmedium = mediumName.ConvertStringToInt();

				// Checking a radio button raises its Checked handler. That handler clears the form
				// and swaps the search or read controls to match the medium.
				switch (int_chongzhi_cardmedium)
				{
					case 0: this.zenrarenRadioButtonCiTiaoCard.IsChecked = true; break;
					case 1: this.zenrarenRadioButtonICCard.IsChecked = true; break;
					case 2: this.zenrarenRadioButtonZhiwenCard.IsChecked = true; break;
				}
				string allow_magcard = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_manual_input_num);
				if (allow_magcard != null && allow_magcard == "0")
				{
					flag_readAllow = false;
				}
			}
			catch (Exception e1)
			{
				// The inner exception's message is preferred because it usually carries the
				// underlying cause.
				string strExcepMessage = e1.InnerException == null ? e1.Message : e1.InnerException.Message;
				LogHelper.WriteErrorLog(typeof(MemberChargeWindow), "获取 会员充值窗体遇到异常：" + strExcepMessage, e1);
			}
		}
		/// <summary>
		/// 窗口清理
		/// </summary>
		private void ClearWindowFieldForReCharge()
		{
			// Focus goes back to the paid-amount box, although the box is disabled a few lines
			// below until a member is loaded.
			this.zenrarenDecimalTextBoxMemberShiShou.Focus();
			this.zenrarenDecimalTextBoxMemberShiShou.SelectAll();
			this.comboBoxPaymentWay.SelectedIndex = 0;
			this.zenrarenTextBoxExMemberCode.Text = "";
			this.zenrarenTextBoxExMemberName.Text = "";
			this.zenrarenTextBoxExMemberNum.Text = "";
			this.zenrarenTextBoxExMemberYuEr.Text = "0.00";
			this.zenrarenDecimalTextBoxMemberShiShou.Text = "0.00";
			this.zenrarenDecimalTextBoxZengSong.Text = "0.00";
			this.zenrarenDecimalTextBoxMemberChongZhi.Text = "0.00";
			this.zenrarenTextBoxExMemberChongHuoMianEr.Text = "0.00";
			this.zenrarenTextBoxExMemberChongZhiTime.Text = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			this.zenrarenTextBoxExMemberNote.Text = "";
			this.zenrarenTextBoxExSearch.Text = "";
			// Once this is null, ChongZhi refuses to save and the derived-amount loaders return
			// early.
			this.currentMemberModel = null;
			this.zenrarenDecimalTextBoxMemberShiShou.IsEnabled = false;
			this.zenrarenDecimalTextBoxMemberChongZhi.IsEnabled = false;
			this.zenrarenDecimalTextBoxZengSong.IsEnabled = false;
			this.zenrarenButtonExSearch.Visibility = Visibility.Collapsed;
			// Rebuilding the commission grid drops any staff rows chosen for the previous member.
			LoadCommissionEmployeeInformation();
			this.GiftItemList.Clear();
		}
		/// <summary>
		/// 初始化窗口 参数设置
		/// </summary>
		private void InitWindowParameterSetting()
		{
			canUpdateYGTC_str = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng);
			canUpdateCZZS_str = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song_pin_xiang);
			canUpdateCTCZ_str = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_mem_reachage_give_discount_coupon);

			canUpdateYHQZQ_str = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song);
			tc_base_str = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_chong_zhi_zeng_song_mode_index);
			//员工提成、赠送品项、赠送抵扣券全部禁用时缩小窗体
			if (this.canUpdateYGTC_str == "0" && this.canUpdateCZZS_str == "0" && this.canUpdateCTCZ_str == "0")
			{
				this.Height -= 220;
			}
			//如果禁用了充值赠送的项目2个（一个放在左边，一个放在右边需要判断）
			if (this.canUpdateYGTC_str == "1" && this.canUpdateCZZS_str == "0" && this.canUpdateCTCZ_str == "0")
			{
				this.dataGridCommission.MaxHeight = 200;
			}
			else if (this.canUpdateYGTC_str == "1" && this.canUpdateCZZS_str == "1" && this.canUpdateCTCZ_str == "0")
			{
				this.dataGridCommission.MaxHeight = 200;
			}

			// A missing setting counts as off. int.Parse would throw on any non-numeric text other
			// than null.
			if (this.canUpdateYGTC_str == null || int.Parse(this.canUpdateYGTC_str) == 0)
			{
				this.panelCommissionInfo.Visibility = Visibility.Collapsed;
			}
			else
			{
				string isYuangongZhuangtai = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_emp_commission_type);
				// With "0" the rate column is hidden and the amount column follows
				// i_hide_commission_amount; with "1" the reverse happens. Any other value leaves
				// both columns as the XAML defines them.
				if (isYuangongZhuangtai == "0")//提成金额
				{
					this.columnCommissionRate.Visibility = Visibility.Collapsed;
					string canHidden = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hide_commission_amount);
					if (canHidden != "1")
					{
						this.columnCommissionMoney.Visibility = Visibility.Visible;
					}
					else {
						this.columnCommissionMoney.Visibility = Visibility.Collapsed;
					}

				}
				else if (isYuangongZhuangtai == "1") //提成比例
				{
					this.columnCommissionMoney.Visibility = Visibility.Collapsed;
					string canHidden = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hide_commission_amount);
					if (canHidden != "1")
					{
						this.columnCommissionRate.Visibility = Visibility.Visible;
					}
					else {
						this.columnCommissionRate.Visibility = Visibility.Collapsed;
					}
				}
			}

			// Removing column 0 shifts the remaining columns left;
			// LoadCommissionEmployeeInformation later removes index 1 only when more than one
			// column remains.
			if (this.canUpdateCZZS_str == null || int.Parse(this.canUpdateCZZS_str) == 0)
			{
				this.gridBottom.ColumnDefinitions.RemoveAt(0);
				this.panelGiveItemInfo.Visibility = Visibility.Collapsed;
			}

			// The discount coupon panel lives in row 1 of gridBottom, so that row is removed along
			// with hiding the panel.
			if (this.canUpdateCTCZ_str == null || this.canUpdateCTCZ_str == "0")
			{
				this.gridBottom.RowDefinitions.RemoveAt(1);
				this.panelDiscountCoupon.Visibility = Visibility.Collapsed;
			}
			//设置界面的高宽
			SetWindowAndWorkAreaParas();

		}
		/// <summary>
		/// 设置界面大小
		/// </summary>
		private void SetWindowAndWorkAreaParas()
		{
			// Centres the window in the work area. For a 1920×1040 work area and a 1000×700
			// window, Left becomes 460 and Top becomes 170.
			double tt = SystemParameters.WorkArea.Width;
			double gg = SystemParameters.WorkArea.Height;
			this.Left = tt / 2 - this.Width / 2;
			this.Top = gg / 2 - this.Height / 2;
		}
		/// <summary>
		/// 加载提成员工列表
		/// </summary>
		private void LoadCommissionEmployeeInformation()
		{
			// An empty setting leaves tc_flag at its previous value, which is 0 on first use.
			string pingzhengCount = EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_member_staff_or_Duty_commission);
			if (!string.IsNullOrEmpty(pingzhengCount))
			{
				tc_flag = int.Parse(pingzhengCount);
			}
			string canUpdateYGTC = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng);
			if (canUpdateYGTC == "0")
			{
				// The guard keeps RemoveAt(1) from throwing when InitWindowParameterSetting has
				// already removed a column and only one remains.
				if (this.gridBottom.ColumnDefinitions.Count > 1)
				{
					this.gridBottom.ColumnDefinitions.RemoveAt(1);
				}
				this.panelCommissionInfo.Visibility = Visibility.Collapsed;
			}
			else
			{
				// Only rules whose i_type equals tc_flag are kept, so staff-based and duty-based
				// rules never mix.
				memberCommissionRuleList = EmployeeManager.Instance.GetEmpMemberModelList()
					.Where(e => { return e.i_type == tc_flag; }).ToList();

				// Staff with i_state_type 0 become the selectable list.
				List<emp_staff_info> staff = EmployeeManager.Instance.GetEmployeeInfoModelList().Where(e => e.i_state_type == 0).ToList();
				// Both properties receive the same collection instance.
				MemberCommissionsDataSource = MemberCommissionsList = new ObservableCollection<emp_staff_info>(staff);
				// The grid is reset to one blank row whose drop-down holds all selectable staff;
				// the selection handler adds more rows as they are filled.
				EmpCommissionRecordList.Clear();
				empCommissionModel item = new empCommissionModel();
				item.i_base = 1;
				item.Datalists = new ObservableCollection<emp_staff_info>(staff);
				EmpCommissionRecordList.Add(item);
			}
		}
		/// <summary>
		/// 获取充值赠送金额
		/// </summary>
		/// <returns></returns>
		private decimal GetCZZSMoney()
		{
			string czzs_Buff = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song);
			// Returns 0 unless the setting is enabled, a gift mode is configured, a member is
			// loaded and a rule exists for the member type and paid amount.
			if (czzs_Buff == null)
				return 0;
			int czzsSelected = int.Parse(czzs_Buff);

			if (czzsSelected == 0)
				return 0;
			string czzsMode = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_chong_zhi_zeng_song_mode_index);
			if (czzsMode == null)
				return 0;
			if (this.currentMemberModel == null)
				return 0;
			// The rule is chosen by member type number and the current paid amount, so changing
			// the amount can switch rules.
			mem_given_rules rule = MemberProfileManager.Instance.getLxCzzsgzModel(currentMemberModel.v_hy_lx_no, this.zenrarenDecimalTextBoxMemberShiShou.InputValue);
			if (rule == null)
				return 0;
			decimal money = new decimal();
			money = 0;
			if (czzsMode == "0")//固定金额
			{
				// Mode "0" gives the rule's fixed amount regardless of the paid amount, for
				// example 50 for any paid amount the rule covers.
				money = rule.f_send_money.Value;
			}
			else if (czzsMode == "1")//按充值金额的比例
			{
				// Mode "1" treats f_send_rate as a percentage. For a paid amount of 500 and a rate
				// of 10, the gift is 500 × 10 × 0.01 = 50.
				money = this.zenrarenDecimalTextBoxMemberShiShou.InputValue * rule.f_send_rate.Value * 0.01m;
			}
			return money;
		}
		/// <summary>
		/// 更新充值赠送金额
		/// </summary>
		private void UpdateChongZhiZengSongMoney()
		{
			// A missing setting leaves the gift box enabled state unchanged.
			string canUpdate = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_update_chongzhi_zengsong_fangan_money);
			if (canUpdate == null)
			{
				return;
			}
			if (canUpdate == "0")
			{
				this.zenrarenDecimalTextBoxZengSong.IsEnabled = false;
			}
			else if (canUpdate == "1")
			{
				this.zenrarenDecimalTextBoxZengSong.IsEnabled = true;
			}
		}
		/// <summary>
		/// 清理界面 并设置设置
		/// </summary>
		private void ClearWindowAndSetSettings(ZenrarenButtonSave btnSave)
		{
			// Clearing first resets currentMemberModel and the amounts; the matching find control
			// is then made visible again.
			ClearWindowFieldForReCharge();
			this.zenrarenButtonExSearch.Visibility = Visibility.Collapsed;
			this.zenrarenButtonExReadCard.Visibility = Visibility.Collapsed;
			if (btnSave != null)
			{
				btnSave.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// 更新会员模型
		/// </summary>
		/// <param name="model"></param>
		private void updateMemberModelForm(mem_data model)
		{
			// When the use-status check fails, nothing on the form changes and currentMemberModel
			// keeps its previous value.
			if (!MemberManager.Instance.checkMemberUseStatus(model))
				return;
			// The member type's gift rules are loaded into GivenMoneyRuleList for display each
			// time a member is loaded.
			List<mem_given_rules> givenMoneyRuleList = MemberProfileManager.Instance.getLxCzzsgzModelList(model.v_hy_lx_no);
			this.GivenMoneyRuleList = givenMoneyRuleList;

			this.zenrarenDecimalTextBoxMemberShiShou.IsEnabled = true;
			this.zenrarenDecimalTextBoxMemberShiShou.Focus();
			this.zenrarenDecimalTextBoxMemberShiShou.SelectAll();
			this.zenrarenDecimalTextBoxZengSong.IsEnabled = true;
			currentMemberModel = model;
			this.zenrarenTextBoxExMemberCode.Text = model.v_no;
			// The mobile number is appended in brackets when present, for example
			// "Name(13800000000)" in place of a bare "Name".
			this.zenrarenTextBoxExMemberName.Text = string.IsNullOrEmpty(model.v_mobile) ? model.v_name : model.v_name + "(" + model.v_mobile + ")";
			this.zenrarenTextBoxExMemberNum.Text = model.v_card_no;
			this.zenrarenTextBoxExMemberYuEr.Text = model.f_total_money == null ? "0.00" : model.f_total_money.Value.ToString("0.00");
			this.comboBoxPaymentWay.SelectedIndex = 0;
			this.zenrarenDecimalTextBoxMemberShiShou.Text = "0.00";
			this.zenrarenDecimalTextBoxZengSong.Text = "0.00";
			this.zenrarenDecimalTextBoxMemberChongZhi.Text = "0.00";
			this.zenrarenTextBoxExMemberChongHuoMianEr.Text = "0.00";
			this.zenrarenTextBoxExMemberChongZhiTime.Text = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			this.zenrarenTextBoxExMemberNote.Text = "";

			// The current debt is shown and also copied into the static chMoney. ChongZhi uses
			// that copy to decide on debt repayment and zero top-ups.
			this.zenrarenTextBoxExMemberQianKuanEr.Text = model.f_current_qk_money.Value.ToString("0.00");
			this.zenrarenTextBoxExMemberHuanKuan.Text = "0.00";
			chMoney = model.f_current_qk_money.Value;
			// Gifts from the previous member's amount are dropped; they are reloaded when the paid
			// box loses focus.
			this.GiftItemList.Clear();
		}
		/// <summary>
		/// 点击读卡
		/// </summary>
		private void btnExReadCard_Click(object sender, RoutedEventArgs e)
		{
			// The button stays disabled during the card read and the lookup, and each exit path
			// below enables it again.
			this.zenrarenButtonExReadCard.IsEnabled = false;
			this.zenrarenTextBoxExMemberChongZhiTime.Text = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			// The read fills MwrfCard.vipCardID, which the lookup below uses as the card number.
			bool read = ICCardFunction.ReadInfoFromICCard(true, true);
			if (!read)
			{
				this.zenrarenButtonExReadCard.IsEnabled = true;
				return;
			}
			// The member data is refreshed by card number before the local profile is read on the
			// next line.
			bool isSucess = MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID, (int)MemberManager.ConditionalSale.cardNo, true);
			if (!isSucess)
			{
				this.zenrarenButtonExReadCard.IsEnabled = true;
				return;
			}
			mem_data model = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
			if (!MemberManager.Instance.checkMemberUseStatus(model))
			{
				this.zenrarenButtonExReadCard.IsEnabled = true;
				return;
			}
			this.zenrarenDecimalTextBoxMemberShiShou.IsEnabled = true;
			this.zenrarenDecimalTextBoxMemberShiShou.Focus();
			this.zenrarenDecimalTextBoxMemberShiShou.SelectAll();
			this.zenrarenDecimalTextBoxZengSong.IsEnabled = true;
			// updateMemberModelForm repeats the use-status check and fills every member field and
			// the debt.
			updateMemberModelForm(model);
			this.zenrarenButtonExReadCard.IsEnabled = true;
			// The gift box is enabled or disabled afterwards according to the
			// i_enable_update_chongzhi_zengsong_fangan_money setting.
			UpdateChongZhiZengSongMoney();
		}
		/// <summary>
		/// 点击充值按钮
		/// </summary>
		private void btnChongZhi_Click(object sender, RoutedEventArgs e)
		{
			// False means the payment way chosen in the combo box is used; btnExCheckOut_Click
			// passes true to force the virtual-account payment.
			ChongZhi(false);
		}
		/// <summary>
		/// 充值
		/// </summary>
		private void ChongZhi(bool isNoChongZhi)
		{

			if (this.currentMemberModel == null)
			{
				MessageBoxHelper.ErrorMessageAjust("请确定会员", "提示");
				return;
			}
			// With no debt this passes straight through; otherwise the paid amount must cover the
			// debt, and the total box is recomputed.
			bool isQk = CheckMemberIsQK();
			if (!isQk)
			{
				return;
			}

			// Only card status 2 may be topped up; any other status stops here with a message.
			if (this.currentMemberModel.i_card_status != 2)
			{
				MessageBoxHelper.ErrorMessageAjust("该会员卡已经挂失！", "提示");
				return;
			}
			if (this.currentMemberModel.i_status == 2)
			{
				MessageBoxHelper.ErrorMessageAjust("该会员卡已经冻结！", "提示");
				return;
			}
			if (this.currentMemberModel.i_status == 3)
			{
				MessageBoxHelper.ErrorMessageAjust("该会员卡已经注销！", "提示");
				return;
			}

			decimal maxMoney = decimal.Parse(shishou_money_max);
			// The paid-amount limit applies only while that box is enabled. An over-limit value is
			// replaced by the limit so the operator can retry.
			if (maxMoney < this.zenrarenDecimalTextBoxMemberShiShou.InputValue && this.zenrarenDecimalTextBoxMemberShiShou.IsEnabled == true)
			{
				string strNote = string.Format("金额不得大于:{0}", shishou_money_max);

				MessageBoxHelper.ErrorMessageAjust(strNote, "提示");
				this.zenrarenDecimalTextBoxMemberShiShou.Text = maxMoney.ToString();
				return;
			}
			if (maxMoney < this.zenrarenDecimalTextBoxMemberChongZhi.InputValue)
			{
				string strNote = string.Format("总充值金额不得大于:{0}", shishou_money_max);

				MessageBoxHelper.ErrorMessageAjust(strNote, "提示");
				this.zenrarenDecimalTextBoxMemberShiShou.Focus();
				return;
			}
			// The credited amount is paid plus gift minus debt. For paid 300, gift 50 and debt
			// 100, charge is 350 and chargeDiffer is 250; the total box must show exactly 250 or
			// the save stops.
			decimal charge = this.zenrarenDecimalTextBoxMemberShiShou.InputValue + this.zenrarenDecimalTextBoxZengSong.InputValue;
			decimal chargeDiffer = charge - this.currentMemberModel.f_current_qk_money.Value;
			if (this.zenrarenDecimalTextBoxMemberChongZhi.InputValue != chargeDiffer)
			{
				MessageBoxHelper.ErrorMessageAjust("输入金额错误！", "提示");
				return;
			}
			//如果充值金额为0，则要确定是否允许充值。
			if (chMoney == 0)
			{
				if (isMoney0_kaiqigo == 0 && chargeDiffer == 0)
				{
					MessageBoxHelper.ErrorMessageAjust("未开启充值金额不可为0！", "提示");
					return;   //如果没开启 并且充值金额为0
				}
				else if (isMoney0_kaiqigo == 1 && chargeDiffer == 0)
				{
					bool isAllow = MessageBoxHelper.MessageBoxShowSure("您正在进行0充值操作，请确定是否允许?", "提示");
					if (isAllow == false)
					{
						return;
					}
				}
			}
			bool do_SureOperater = MessageBoxHelper.MessageBoxShowSure("您确定要继续会员充值操作吗？", "提示");
			if (!do_SureOperater)
			{
				return;
			}
			if (this.SelectPaymentWay == null)
			{
				MessageBoxHelper.InfoMessageAjust("请先选择一个支付方式！", "提示");
				return;
			}

			//判断是否是计算人员提成
			string is_allow_calculate_commission_str = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng);
			// have_no_select becomes true once any row has a staff member chosen; when no row
			// does, the operator must confirm continuing without commission.
			if (is_allow_calculate_commission_str == "1")
			{
				bool have_no_select = false;
				foreach (empCommissionModel m in this.EmpCommissionRecordList)
				{
					if (m == null || m.empMemModel == null)
						continue;
					have_no_select = true;
				}
				if (!have_no_select && !MessageBoxHelper.MessageBoxShowSure("你没有选择员工，确定要继续吗？", "提示"))
				{
					return;
				}
			}
			int paymentWayFlag = 0;
			// A payment way numbered "-999" is stored as pay kind 7; every other way stores its
			// own i_payment_type, which must not be null here.
			if (this.SelectPaymentWay.v_no == "-999")
			{
				paymentWayFlag = 7; //会员充值
			}
			else
			{
				paymentWayFlag = this.SelectPaymentWay.i_payment_type.Value;
			}
			//虚拟账户转换
			string paymentWayNo = this.SelectPaymentWay.v_payment_way;
			// Actual cash added to the member's paid total excludes the debt. With paid 300 and
			// debt 100, 200 is added to f_sc_money.
			decimal actualpayment = this.zenrarenDecimalTextBoxMemberShiShou.InputValue - this.currentMemberModel.f_current_qk_money.Value;//这是实扣的金额。
			decimal sendPayment = this.zenrarenDecimalTextBoxZengSong.InputValue;//赠送金额。
			// One bill number is shared by the virtual-account payment, the recharge record and
			// the commission records, so they can be linked.
			string currentBillsNo = CommonFunction.getUniquenessIDString();
			// A virtual-account payment, whether forced or chosen, must succeed in the pay dialog.
			// Its pay kind is then recorded as PointsRedemption.
			if (isNoChongZhi || (SelectPaymentWay.i_payment_type == Convert.ToInt32(QuaviNex.Common.PaymentWayKind.VirtualAccount)))
			{
				if (!isMoneyIsVirtualAccount(actualpayment, currentBillsNo))
				{
					return;
				}
				paymentWayFlag = Convert.ToInt32(QuaviNex.Common.PaymentWayKind.PointsRedemption);
				paymentWayNo = this.SelectPaymentWay.v_payment_way;
			}
			bool updateSuccess = true;
			// For IC cards the card is read again and must match the loaded member before the new
			// balance and gift are written to it. A failed read or write stops before any database
			// change.
			if (this.zenrarenRadioButtonICCard.IsChecked == true)
			{
				updateSuccess = ICCardFunction.ReadInfoFromICCard(true, true);
				if (updateSuccess == false) { return; }
				if (MwrfCard.vipCardID != this.currentMemberModel.v_card_no)
				{
					MessageBoxHelper.ErrorMessageAjust("会员卡和当前读取的卡不符！", "提示");
					return;
				}

				// The card receives the "after top-up" balance text exactly as shown in the form,
				// so that box must be current before saving.
				MwrfCard.vipLeaveSumMoney = this.zenrarenTextBoxExMemberChongHuoMianEr.Text;
				decimal zengsong = this.zenrarenDecimalTextBoxZengSong.InputValue;
				MwrfCard.vipLeaveZengSong = zengsong.ToString("0.00");
				updateSuccess = ICCardFunction.WriteInfoToICCard();
			}
			if (updateSuccess)
			{
				//更新会员档案中的金额信息.
				this.currentMemberModel.f_sc_money += actualpayment;//更新实充 的金额。
				this.currentMemberModel.f_zs_money += sendPayment;//更新会员的总的赠送金额
				this.currentMemberModel.f_current_qk_money = 0;//会员不欠卡钱了。
				// Balance grows by the credited amount only. Using the example above, a balance of
				// 80 becomes 80 + 250 = 330.
				this.currentMemberModel.f_total_money = this.currentMemberModel.f_total_money + chargeDiffer;//总的充值 是充值的金额加上赠送的金额 实际的不算
				//添加会员充值记录
				mem_recharge_record reChargeModel = new mem_recharge_record();
				reChargeModel.v_hy_no = this.currentMemberModel.v_no;
				reChargeModel.v_mark = this.zenrarenTextBoxExMemberNote.Text;
				reChargeModel.v_operator_name = PublicVariables.CurrentUser.v_name;
				reChargeModel.i_operator_pk = PublicVariables.CurrentUser.pk;
				reChargeModel.t_pay_time = DateTime.Now;
				reChargeModel.f_benci_money = chargeDiffer;
				reChargeModel.f_donate_money = this.zenrarenDecimalTextBoxZengSong.InputValue;
				// The record keeps three amounts: f_benci_money is the credited 250,
				// f_donate_money the gift 50 and f_pay_money the paid 300.
				reChargeModel.f_pay_money = this.zenrarenDecimalTextBoxMemberShiShou.InputValue;
				reChargeModel.f_sc_total_money = this.currentMemberModel.f_sc_money;
				reChargeModel.f_zs_total_money = this.currentMemberModel.f_zs_money;
				reChargeModel.f_total_money = this.currentMemberModel.f_total_money;
				reChargeModel.v_hy_lx_name = this.currentMemberModel.v_hy_lx_name;
				reChargeModel.v_hy_lx_no = this.currentMemberModel.v_hy_lx_no;
				reChargeModel.v_hy_name = this.currentMemberModel.v_name;
				reChargeModel.v_card_no = this.currentMemberModel.v_card_no;
				reChargeModel.i_operation_type = (int)MemberProfileManager.MemberOperationType.MemberOperationTypePayment;
				reChargeModel.i_pay_kind = paymentWayFlag;
				reChargeModel.v_pay_kind_name = paymentWayNo;
				reChargeModel.i_hy_cp_pc = this.currentMemberModel.i_hy_cp_pc;
				reChargeModel.v_dd_no = currentBillsNo;//订单流水号

				// Shift details are filled only when a shift is open.
				emp_shift shiftModel = PublicVariables.CurrentShiftModel;
				if (shiftModel != null)
				{
					reChargeModel.i_jb_pk = shiftModel.pk;
					reChargeModel.v_jb_name = shiftModel.v_jiaoban_name;
				}
				reChargeModel.i_delete = 0;
				reChargeModel.i_revocation_type = 0;
				bool isUpdateSucess = MemberManager.IsUpdateMemberProfileMoney(this.currentMemberModel, reChargeModel, null,null);
				if (!isUpdateSucess)
					return;
				if (!MemberProfileManager.Instance.UpdateMemMoney(currentMemberModel))
				{
					MessageBoxHelper.ErrorMessageAjust("更新数据没有成功！", "提示");
				}
				else
				{
					// When the member owed money at load time, the debt is settled and linked to
					// the member's open bills before the recharge record is added.
					if (chMoney > 0)
					{
						UpdateMemQIANKAXJ(chMoney);
					}
					// hyCzjlAdd runs before every call below that reads reChargeModel.pk, so these
					// lines must keep this order.
					MemberProfileManager.Instance.hyCzjlAdd(reChargeModel);
					WebServiceManager.Instance.UpdateBossMemberProfileMoney(reChargeModel.pk);
					// Each operator record uses its own context and is saved on its own, so the
					// top-up record is stored even if the debt record below fails.
					using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
					{
						MemberManager.Instance.addMemberOperatorRecord(currentMemberModel, MemberProfileManager.MemberOperationType.MemberOperationTypePayment, conn, reChargeModel.f_benci_money.Value, reChargeModel.v_mark, reChargeModel.f_pay_money.Value, reChargeModel.f_donate_money.Value, reChargeModel.f_benci_money.Value, 0);
						conn.SaveChanges();
					}
					if (chMoney > 0)
					{
						// The debt note text records the paid-plus-gift total, the debt repaid and
						// the remainder. For 300 + 50 with a debt of 100 these are 350, 100 and
						// 250.
						decimal zx_money = this.zenrarenDecimalTextBoxMemberShiShou.InputValue + this.zenrarenDecimalTextBoxZengSong.InputValue;
						string str_buyhuanqian_youhuiquan = "买货款：" + zx_money + "元;还清欠款：" + chMoney + "元;券实际付款：" + (zx_money - chMoney) + "元";

						using (zenraren_vip_proEntitiesConn conn0 = new zenraren_vip_proEntitiesConn())
						{
							MemberManager.Instance.addMemberOperatorRecord(currentMemberModel, MemberProfileManager.MemberOperationType.MemberOperationTypeQKPayment, conn0, chMoney, str_buyhuanqian_youhuiquan, reChargeModel.f_pay_money.Value, reChargeModel.f_donate_money.Value, chMoney, 0);
							conn0.SaveChanges();
						}
					}

					// Commissions, gift times and coupons are saved after the money and each reads
					// the recharge record's pk. A failure in one of them does not undo the balance
					// change.
					addEmpCommissionRecord(reChargeModel, currentBillsNo);
					bool isAddTimeRecord = addRechargeTimeRecord(reChargeModel.pk, paymentWayNo);
					List<RechageDiscountCouponClass> couponList = new List<RechageDiscountCouponClass>();
					bool lowcomecoupone = addMemLowerResChargeCouponRecord(reChargeModel.pk, ref couponList);

					//更新界面上的信息。
					this.zenrarenDecimalTextBoxMemberShiShou.Text = "0.00";
					this.zenrarenDecimalTextBoxZengSong.Text = "0.00";
					this.zenrarenDecimalTextBoxMemberChongZhi.Text = "0.00";

					this.zenrarenTextBoxExMemberYuEr.Text = this.currentMemberModel.f_total_money == null ? "0.00" : this.currentMemberModel.f_total_money.Value.ToString("0.00");
					this.zenrarenTextBoxExMemberChongHuoMianEr.Text = "0.00";
					this.zenrarenTextBoxExMemberNote.Text = "";
					this.zenrarenDecimalTextBoxMemberShiShou.IsEnabled = false;
					this.zenrarenDecimalTextBoxMemberChongZhi.IsEnabled = false;
					this.zenrarenDecimalTextBoxZengSong.IsEnabled = false;

					// Rebuilding the commission grid clears the staff chosen for this top-up, so
					// the next top-up starts without commission rows.
					LoadCommissionEmployeeInformation();
					#region    记录操作日志


					string chongZhiMoney = string.Format("操作员:{0}，操作员编号:{1}，充值会员:{2},会员编号:{3}，会员充值金额：{4}，充值后剩余余额：{5}"
						, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
						reChargeModel.v_hy_name, reChargeModel.v_hy_no,
									chargeDiffer.ToString("0.00"), currentMemberModel.f_total_money);

					// Only the five listed client types write this log entry; any other type
					// writes none.
					switch (PublicVariables.CurrentClientType)
					{
						case QuaviNex.Common.SoftVersion.ClientType.Max:
							SystemLogger.InsertLoggerToSystem("boss会员系统-会员管理-会员充值", chongZhiMoney, 0);
							break;
						case QuaviNex.Common.SoftVersion.ClientType.Pos:
							SystemLogger.InsertLoggerToSystem("前厅会员系统-会员充值", chongZhiMoney, 0);
							break;
						case QuaviNex.Common.SoftVersion.ClientType.Kiosk_1:
							SystemLogger.InsertLoggerToSystem("前厅会员系统-会员充值", chongZhiMoney, 0);
							break;
						case QuaviNex.Common.SoftVersion.ClientType.ExOss:
							SystemLogger.InsertLoggerToSystem("前厅会员系统-会员充值", chongZhiMoney, 0);
							break;
						case QuaviNex.Common.SoftVersion.ClientType.ExPos:
							SystemLogger.InsertLoggerToSystem("前厅会员系统-会员充值", chongZhiMoney, 0);
							break;
					}

					#endregion
					// Print and SMS errors are caught and ignored, so the continue prompt below
					// still appears.
					try
					{
						//打印凭证并发送短信
						if (this.zenrarenCheckBoxPrintVoucher.IsChecked == true)
						{
							// The print job receives one JSON object holding the record, the
							// member and the debt repaid.
							Dictionary<string, Object> submit = new Dictionary<string, object>();
							submit.Add("reChargeModel", reChargeModel);
							submit.Add("currentMemberModel", currentMemberModel);
							submit.Add("currentYEMoney", chMoney);
							submit.Add("isShowModalWindow", false);
							PrintManager.MemReChagePrint(JsonHelper.ToJson(submit));
						}
						// An SMS goes out only when i_send_sms is 0 and a mobile number exists.
						if (this.currentMemberModel.i_send_sms == 0 && !string.IsNullOrEmpty(currentMemberModel.v_mobile))
						{
							List<mem_data> chongzhimodelsz = new List<mem_data>();
							chongzhimodelsz.Add(currentMemberModel);
							SMSFunctionManager.SendSMSNofityForChongZhi(chongzhimodelsz);
						}
						GiftItemList.Clear();
					}
					catch
					{
					}
					string message = "是否继续充值";
					// When coupons were granted, the prompt text changes.
					if (lowcomecoupone)
					{
						message = "该会员保存成功,该员工没有提成，是否继续充值";
					}
					bool isContinue = MessageBoxHelper.MessageBoxShowSure(message, "充值提示");
					// A yes answer closes the window; a no answer keeps it open with the amounts
					// reset for another top-up.
					if (isContinue)
					{
						this.Close();
					}
				}
			}
		}
		/// <summary>
		/// 添加抵扣券记录
		/// </summary>
		private bool addMemLowerResChargeCouponRecord(int recordPK, ref List<RechageDiscountCouponClass> list)
		{
			// Returns false with no changes when there is no member or no coupon selection;
			// ChongZhi then only picks the prompt text from the result.
			if (this.currentMemberModel == null)
			{
				return false;
			}
			if (this.SelectDiscountCouponModel == null || this.SelectDiscountCouponModel.CouponDetailList == null)
			{
				return false;
			}
			List<mem_discount_coupon> lowComeCouponList = new List<mem_discount_coupon>();
			// Each coupon line is added to the member's existing balance of the same coupon, or
			// inserted as new. For example, an existing amount of 2 plus 3 becomes 5.
			foreach (GiveDiscountCouponModel m in this.SelectDiscountCouponModel.CouponDetailList)
			{
				mem_discount_coupon model = new mem_discount_coupon();
				model.f_amount = m.Amount;
				model.i_discount_coupon_pk = m.CouponDetailModel.i_discount_coupon_pk;
				model.v_mem_card_no = this.currentMemberModel.v_card_no;
				model.t_create_time = DateTime.Now;
				model.i_operater_pk = PublicVariables.CurrentUser.pk;
				model.v_operater = PublicVariables.CurrentUser.v_name;
				model.i_discount_coupon_pk = m.CouponDetailModel.i_discount_coupon_pk;

				mem_discount_coupon dicount = MemberProfileManager.Instance.GetMemDiscountCouponModel(model.i_discount_coupon_pk.Value, model.v_mem_card_no);
				if (dicount == null)//没有的话
				{
					model.t_create_time = DateTime.Now;
					MemberProfileManager.Instance.AddMemDiscountCoupon(model);
				}
				else
				{//有的话  更新
					dicount.f_amount = dicount.f_amount + model.f_amount;
					MemberProfileManager.Instance.UpdateMemDiscountCoupon(dicount);
				}

				// The member's coupon total is raised by the whole-number amount and saved after
				// each line, not once at the end.
				currentMemberModel.i_total_coupon_amount = currentMemberModel.i_total_coupon_amount + DataExtensions.ConvertObjectToInt(model.f_amount.Value);
				MemberProfileManager.Instance.UpdateMemCouponTimes(currentMemberModel);
				var amountModel = new RechageDiscountCouponClass();
				amountModel.name = m.CouponName;
				amountModel.amount = model.f_amount.Value;
				list.Add(amountModel);
				lowComeCouponList.Add(model);

				//记录充值的抵扣券
				mem_rechage_discount_coupon_record record = new mem_rechage_discount_coupon_record();
				record.i_rechage_record_pk = recordPK;
				record.t_create_time = DateTime.Now;
				record.v_mem_card_no = this.currentMemberModel.v_card_no;
				record.f_amount = model.f_amount.Value;
				record.i_operater_pk = PublicVariables.CurrentUser.pk;
				record.v_operater = PublicVariables.CurrentUser.v_name;
				record.i_discount_coupon_pk = m.CouponDetailModel.i_discount_coupon_pk;
				record.v_discount_coupon_name = m.CouponName;
				MemberProfileManager.Instance.AddMemRechageDiscountCouponRecord(record);
			}
			// The coupon grant is pushed as one batch after all lines are saved locally.
			bool isUpdateSuccessCard = MemberManager.IsUpdateMemberProfileCoupon(this.currentMemberModel, lowComeCouponList, 0);
			if (!isUpdateSuccessCard)
			{
				//更新回去
				List<mem_discount_coupon> dc = MemberProfileManager.Instance.GetMemDiscountCouponListByMemCardNo(this.currentMemberModel.v_card_no);
				if (dc != null && dc.Count > 0)
				{
					foreach (mem_discount_coupon nw in lowComeCouponList)
					{
						var model = dc.FirstOrDefault(e => e.i_discount_coupon_pk == nw.i_discount_coupon_pk);
						if (model == null)
							continue;
						model.f_amount = model.f_amount - nw.f_amount;
						MemberProfileManager.Instance.UpdateMemDiscountCoupon(model);
						currentMemberModel.i_total_coupon_amount = currentMemberModel.i_total_coupon_amount - DataExtensions.ConvertObjectToInt(nw.f_amount.Value);
						MemberProfileManager.Instance.UpdateMemCouponTimes(currentMemberModel);
					}
				}
				list = null;
				return false;
			}
			return true;
		}
		/// <summary>
		/// 添加员工提成记录
		/// </summary>
		private void addEmpCommissionRecord(mem_recharge_record reChargeModel, string currentBillNo)
		{
			// Commission is skipped entirely when the feature is off, even if rows were filled.
			if (this.canUpdateYGTC_str == null || int.Parse(this.canUpdateYGTC_str) == 0)
				return;

			foreach (var m in this.EmpCommissionRecordList)
			{
				// Blank rows, including the trailing empty row, are skipped.
				if (m == null || m.empMemModel == null)
					continue;

				emp_commission_record model = new emp_commission_record();
				model.f_commission_money = m.fixedMoney;
				model.f_commission_rate_money = m.rateMoney;
				model.f_goods_amount = 1;
				// The commission base is the paid amount, excluding the gift and without
				// subtracting any debt.
				model.f_goods_money = this.zenrarenDecimalTextBoxMemberShiShou.InputValue;
				model.f_goods_total_money = model.f_goods_money;
				string isYuangongZhuangtai = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_emp_commission_type);
				// Setting "0" stores the fixed amount with i_commission_way 1; any other value
				// stores the rate-derived amount with way 0.
				if (isYuangongZhuangtai == "0")//提成金额
				{
					model.f_money = m.fixedMoney;
					model.i_commission_way = 1;
				}
				else //提成比例
				{
					model.f_money = m.rateMoney;
					model.i_commission_way = 0;
					if (model.f_money == 0 || model.f_goods_money == 0)
					{
						model.i_commission_rate = 0;
					}
					else
					{
						// Truncated percentage of the paid amount. For example, 25 / 500 × 100 =
						// 5.
						model.i_commission_rate = (int)(model.f_money / model.f_goods_money * 100);//百分比
					}
				}

				model.v_goods_name = "会员充值";
				model.i_commission_kind = 2;
				// This assignment overwrites the percentage computed above, so the stored rate is
				// the rule rate truncated to an integer, for example 12 from 12.5.
				model.i_commission_rate = (int)m.rate;
				model.i_operation_type = 1;
				model.i_operator_pk = PublicVariables.CurrentUser.pk;
				model.t_create_time = DateTime.Now;
				model.i_mem_pk = this.currentMemberModel.pk;
				model.v_mem_name = this.currentMemberModel.v_name;
				model.v_mem_no = this.currentMemberModel.v_no;
				model.v_mem_type_name = currentMemberModel.v_hy_lx_name;
				model.v_mem_type_no = currentMemberModel.v_hy_lx_no;
				model.v_operator_name = PublicVariables.CurrentUser.v_name;
				model.v_staff_name = m.empMemModel.v_name;
				model.v_staff_no = m.empMemModel.v_no;
				model.i_staff_pk = m.empMemModel.pk;
				model.i_delete = 0;
				model.v_dd_no = currentBillNo;
				//这两个是关联业务的
				model.i_correlate_type = 1;
				model.i_correlate_pk = reChargeModel.pk;
				// The web sync and the log entry run only when the local insert succeeds; a failed
				// row is skipped silently.
				if (EmployeeManager.Instance.AddEommissionRecord(model))
				{
					WebServiceManager.Instance.AddEmpCommissionRecord(model.pk);
					string logInfo = string.Format("员工编号：{0},员工姓名:{1}给会员：{2} 充值提成：{3}", model.v_staff_no, model.v_staff_name, model.v_mem_no, model.f_money);
					SystemLogger.InsertLoggerToSystem("会员充值-员工提成", logInfo, 0);
				}
			}
		}
		/// <summary>
		/// 添加赠送商品时间记录
		/// </summary>
		private bool addRechargeTimeRecord(int recordPK, string pay_kind_name)
		{
			bool isSuccess = false;
			// Returns false when gift items are switched off or none are selected, and on any
			// failure. It returns true only when at least one gift time was saved.
			if (this.canUpdateCZZS_str == "0")
			{
				isSuccess = false;
				return isSuccess;
			}
			if (this.GiftItemList == null || this.GiftItemList.Count == 0)
			{
				return false;
			}
			// Detail rows, item time data and the member row share one context and one
			// transaction. The header row is added through MemberProfileManager and is deleted by
			// hand on failure.
			using (zenraren_vip_proEntitiesConn conn1 = new zenraren_vip_proEntitiesConn())
			{
				using (var transaction = conn1.Database.BeginTransaction())
				{
					mem_recharge_time_record rechargeTimeModel = new mem_recharge_time_record();
					try
					{
						rechargeTimeModel.i_operator_pk = PublicVariables.CurrentUser.pk;
						rechargeTimeModel.v_operator_name = PublicVariables.CurrentUser.v_name;
						rechargeTimeModel.i_type = 0;
						rechargeTimeModel.t_pay_time = DateTime.Now;
						rechargeTimeModel.v_card_no = currentMemberModel.v_card_no;
						rechargeTimeModel.v_hy_lx_name = currentMemberModel.v_hy_lx_name;
						rechargeTimeModel.v_hy_lx_no = currentMemberModel.v_hy_lx_no;
						rechargeTimeModel.v_hy_name = currentMemberModel.v_name;
						rechargeTimeModel.v_hy_no = currentMemberModel.v_no;
						rechargeTimeModel.v_pay_kind_name = pay_kind_name;
						rechargeTimeModel.i_rechage_record_pk = recordPK;
						emp_shift shiftModel = PublicVariables.CurrentShiftModel;
						if (shiftModel != null)
						{
							rechargeTimeModel.i_jb_pk = shiftModel.pk;
							rechargeTimeModel.v_jb_name = shiftModel.v_jiaoban_name;
						}

						// The header is saved first so its pk can be copied into every detail row
						// below.
						MemberProfileManager.Instance.AddRechargeTimeRecord(rechargeTimeModel);
						List<mem_recharge_time_detail_record> timeDetailList = new List<mem_recharge_time_detail_record>();
						int timeCount = 0;
						foreach (var m in this.GiftItemList)
						{
							mem_recharge_time_detail_record timeDetailModel = null;
							decimal goodMoney = 0.0m;

							// Good type 0 is looked up as a service item and any other type as
							// ordinary goods. A missing catalog entry shows a message and skips
							// that gift.
							if (m.i_good_type == 0)
							{
								base_server_item_info itemModel = GoodsManagement.Instance.GetServiceItemModel(m.i_goods_pk.Value);
								if (itemModel == null)
								{
									MessageBoxHelper.InfoMessageAjust("该员工赠送的商品" + m.v_goods_name + "(" + m.v_goods_no + ")在库中没有找到，请检查!", "提示");
									continue;
								}
								timeDetailModel = new mem_recharge_time_detail_record();
								timeDetailModel.v_good_no = itemModel.v_no;
								timeDetailModel.i_good_pk = itemModel.pk;
								timeDetailModel.v_good_name = itemModel.v_name;
								timeDetailModel.v_good_no = itemModel.v_no;
								timeDetailModel.v_good_type_name = itemModel.v_type_name;
								goodMoney = itemModel.f_retail_price.Value;
								// Detail value is count × retail price, rounded to 2 decimals. For
								// example, 3 × 19.99 = 59.97.
								timeDetailModel.f_money = Math.Round(m.f_amount.Value * itemModel.f_retail_price.Value, 2);
							}
							else
							{

								base_goods_info itemModel = GoodsManagement.Instance.GetGoodsModel(m.i_goods_pk.Value);
								if (itemModel == null)
								{
									MessageBoxHelper.InfoMessageAjust("该员工赠送的商品" + m.v_goods_name + "(" + m.v_goods_no + ")在库中没有找到，请检查!", "提示");
									continue;
								}
								timeDetailModel = new mem_recharge_time_detail_record();
								timeDetailModel.v_good_no = itemModel.v_no;
								timeDetailModel.i_good_pk = itemModel.pk;
								timeDetailModel.v_good_name = itemModel.v_name;
								timeDetailModel.v_good_no = itemModel.v_no;
								timeDetailModel.v_good_type_name = itemModel.v_type_name;
								goodMoney = itemModel.f_retail_price.Value;
								timeDetailModel.f_money = Math.Round(m.f_amount.Value * itemModel.f_retail_price.Value, 2);
							}
							timeDetailModel.i_correlate_pk = rechargeTimeModel.pk;
							// The gift count is truncated to whole times, so an amount of 2.5
							// counts as 2.
							timeDetailModel.i_good_time = (int)m.f_amount.Value;

							timeDetailModel.i_operator_pk = PublicVariables.CurrentUser.pk;
							timeDetailModel.t_create_time = DateTime.Now;
							timeDetailModel.v_card_no = currentMemberModel.v_card_no;
							timeDetailModel.v_hy_no = currentMemberModel.v_no;
							timeDetailModel.v_mark = m.v_mark;
							timeDetailModel.v_mem_name = currentMemberModel.v_name;
							timeDetailModel.v_operator_name = PublicVariables.CurrentUser.v_name;
							timeDetailModel.i_type = m.i_good_type;

							conn1.mem_recharge_time_detail_record.Add(timeDetailModel);
							bool isNewRow = false;
							// GetItemsTimeData returns the member's time record for this item and
							// sets isNewRow. The record is added when isNewRow is false and
							// attached as modified when it is true.
							mem_items_time_data itemtimeModel = MemberManager.Instance.GetItemsTimeData(timeDetailModel, currentMemberModel, goodMoney, ref isNewRow);
							if (itemtimeModel != null)
							{
								if (!isNewRow)
								{
									conn1.mem_items_time_data.Add(itemtimeModel);
								}
								else
								{
									conn1.mem_items_time_data.Attach(itemtimeModel);
									conn1.Entry(itemtimeModel).State = System.Data.Entity.EntityState.Modified;
								}
								// Only gifts with a time record count towards timeCount and the
								// detail list.
								timeCount = timeCount + timeDetailModel.i_good_time.Value;
								timeDetailModel.i_now_total_time = itemtimeModel.i_total_time;
								timeDetailList.Add(timeDetailModel);
							}
						}
						// The member's total time grows by the sum of all saved gift counts, for
						// example 3 + 2 = 5.
						currentMemberModel.i_total_time = currentMemberModel.i_total_time + timeCount;
						conn1.mem_data.Attach(currentMemberModel);
						conn1.Entry(currentMemberModel).State = System.Data.Entity.EntityState.Modified;
						// The time update is pushed before SaveChanges. On failure the header is
						// deleted and the uncommitted transaction is discarded when the using
						// block ends.
						bool isTimeSucess = MemberManager.IsUpdateMemberProfileTime(currentMemberModel, rechargeTimeModel, timeDetailList, timeCount, "");
						if (!isTimeSucess)
						{
							MemberProfileManager.Instance.DeleteRechargeTimeRecord(rechargeTimeModel.pk);
							return false;
						}
						conn1.SaveChanges();
						transaction.Commit();
						// A commit with zero counted times still returns false.
						if (timeCount > 0)
						{
							isSuccess = true;
							WebServiceManager.Instance.UpdateBossMemberProfileTime(rechargeTimeModel.pk);
						}
					}
					catch (Exception ex)
					{
						string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
						LogHelper.WriteErrorLog(typeof(MemberChargeWindow), "赠送次数保存错误：" + msg, ex);
						// isSuccess is set only after the commit, so a failing head-office sync
						// leaves the saved gifts alone.
						if (!isSuccess)
						{
							transaction.Rollback();
							if (rechargeTimeModel.pk > 0)
							{
								MemberProfileManager.Instance.DeleteRechargeTimeRecord(rechargeTimeModel.pk);
							}
							MessageBoxHelper.ErrorMessageAjust(ex.Message, "提示");
						}
					}
				}
			}
			return isSuccess;
		}
		#endregion
		#region  事件
		/// <summary>
		/// 充值金额失去焦点，刷新充后余额
		/// </summary>
		private void zenrarenDecimalTextBoxMemberChongZhi_LostFocus(object sender, RoutedEventArgs e)
		{
			// Recomputes the post-top-up balance as current balance plus the total box. For a
			// balance of 80.00 and a total of 250, it shows 330.00.
			decimal tatailMoney = decimal.Parse(this.zenrarenTextBoxExMemberYuEr.Text) + zenrarenDecimalTextBoxMemberChongZhi.InputValue;
			this.zenrarenTextBoxExMemberChongHuoMianEr.Text = tatailMoney.ToString("0.00");
		}
		/// <summary>
		/// 打印设置
		/// </summary>
		private void btnPrintSetting_Click(object sender, RoutedEventArgs e)
		{
			MemberPrintSettingWindow printSettingWindow = new MemberPrintSettingWindow();
			printSettingWindow.Owner = this;
			// IsRechage tells the settings dialog to open the top-up print layout.
			printSettingWindow.IsRechage = true;
			printSettingWindow.ShowDialog();
		}
		/// <summary>
		/// 点击搜索按钮
		/// </summary>
		private void btnExSearch_Click(object sender, RoutedEventArgs e)
		{
			// Any member locked by a previous search is released before a new one is looked up.
			MemberLockManager.Instance.UnLockMemeber();
			if (this.zenrarenTextBoxExSearch.Text.Trim().Length == 0)
			{
				MessageBoxHelper.ErrorMessageAjust("请输入卡号查询！", "提示");
				return;
			}

			bool isReturn = false;
			// isReturn set to true means the search handled the outcome itself, so the form is
			// left unchanged.
			var model = MemberManager.searchMemberModel(this.zenrarenTextBoxExSearch.Text.Trim(), this, ref isReturn);
			if (isReturn)
			{
				return;
			}
			// Members whose card type is OnlyMem are treated as not found here.
			if (model != null && model.i_card_type.GetValueOrDefault() == (int)QuaviNex.ZenrarenMemLocalServiceProxy.EMemCardType.OnlyMem)
			{
				model = null;
			}

			if(model!=null)
            {
				string mem_no = model.v_no;
				string mem_card_no = model.v_card_no;
				// The member is locked for top-up; when the lock is refused, the form keeps its
				// previous contents.
				bool willbreak = !MemberLockManager.Instance.GetMemberStatus(mem_no, mem_card_no, EMemberStatus.Recharge);
				if (willbreak)
                {
					return;
                }
            }
			
			updateMemberModelForm(model);
			UpdateChongZhiZengSongMoney();
			this.zenrarenDecimalTextBoxMemberShiShou.SelectAll();
			string sendMessage = string.Format("操作员:{0}，操作员编号:{1}，点击搜索会员信息按钮", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
			SystemLogger.InsertLoggerToSystem("boss会员系统-会员管理-会员充值", sendMessage, 0);
		}
		/// <summary>
		/// 提成员工选择改变
		/// </summary>
		private void comboBoxCommissionStaff_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			empCommissionModel commissionModel = this.SelectEmpCommissionModel;
			ZenrarenSearchComboBoxEx comboBox = sender as ZenrarenSearchComboBoxEx;
			if (commissionModel == null || comboBox == null)
			{
				return;
			}
			if (commissionModel.empMemModel == null)
			{
				return;
			}
			// The commission rule is matched against the current paid amount, so the row must be
			// refilled after that amount changes; the TextChanged handler below does this for all
			// rows.
			decimal money = this.zenrarenDecimalTextBoxMemberShiShou.InputValue;

			emp_member_commission timeCommissionModel = null;
			if (tc_flag == 0)//员工
			{
				// The first rule whose start and end range includes the amount and whose key
				// matches is used. Both range ends are inclusive, so an amount of 1000 matches a
				// 100–1000 rule.
				timeCommissionModel = this.memberCommissionRuleList.FirstOrDefault(c => c.f_start_money <= money && c.f_end_money >= money && c.i_staff_pk == this.SelectEmpCommissionModel.empMemModel.pk);
			}
			else //员工职务
			{
				timeCommissionModel = this.memberCommissionRuleList.FirstOrDefault(c => c.f_start_money <= money && c.f_end_money >= money && c.i_staff_pk == this.SelectEmpCommissionModel.empMemModel.i_duty_pk);
			}

			if (timeCommissionModel == null)
			{
				this.SelectEmpCommissionModel.rateMoney = 0;
				this.SelectEmpCommissionModel.fixedMoney = 0;
				this.SelectEmpCommissionModel.rate = 0;
			}
			else
			{
				// For a rule with a rate of 5 and a paid amount of 500, rateMoney is 5 × 0.01 ×
				// 500 = 25. fixedMoney takes the rule's fixed amount as it stands.
				this.SelectEmpCommissionModel.rateMoney = timeCommissionModel.f_cztc_rate.Value * 0.01m * money;
				this.SelectEmpCommissionModel.fixedMoney = timeCommissionModel.f_cztc_money.Value;
				this.SelectEmpCommissionModel.rate = timeCommissionModel.f_cztc_rate.Value;
			}

			// Filling the last row appends a fresh blank row, so one empty row stays available at
			// the bottom.
			if (this.dataGridCommission.SelectedIndex == this.dataGridCommission.Items.Count - 1)
			{
				var empcomModel = new empCommissionModel();
				empcomModel.Datalists = new ObservableCollection<emp_staff_info>(this.MemberCommissionsList);
				this.EmpCommissionRecordList.Add(empcomModel);
			}
		}
		/// <summary>
		/// 删除会员充值提成
		/// </summary>
		private void roll_Click(object sender, RoutedEventArgs e)
		{
			var model = this.dataGridCommission.SelectedItem as empCommissionModel;
			if (model == null)
				return;

			// When the last row is the one being deleted, a blank row is appended first so the
			// grid keeps an empty row at the bottom.
			if (this.dataGridCommission.SelectedIndex == this.dataGridCommission.Items.Count - 1)
			{
				var empcomModel = new empCommissionModel();
				empcomModel.Datalists = new ObservableCollection<emp_staff_info>(this.MemberCommissionsList);
				this.EmpCommissionRecordList.Add(empcomModel);
			}
			this.EmpCommissionRecordList.Remove(model);
		}
		/// <summary>
		/// 处理指纹检测数据
		/// </summary>
		/// <param name="bVerificationSuccess">是否验证成功</param>
		/// <param name="strIdentifyFingerprintBase64">识别指纹Base64</param>
		/// <param name="nIdentifyScore">识别得分</param>
		private void processfingerprintVerificationComplete(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
		{
			// The reader calls back off the UI thread, so the result is passed to the UI thread
			// with Dispatcher.Invoke before any control is touched.
			base.Dispatcher.Invoke(new FingerprintVerificationCompleteDelegateByUi(this.processfingerprintVerificationCompleteByUi_charge), new object[]
			{
				bVerificationSuccess,
				strIdentifyFingerprintBase64,
				nIdentifyScore
			});
		}
		/// <summary>
		/// 处理指纹检测数据（UI线程）
		/// </summary>
		/// <param name="bVerificationSuccess">是否验证成功</param>
		/// <param name="strIdentifyFingerprintBase64">识别指纹Base64</param>
		/// <param name="nIdentifyScore">识别得分</param>
		private void processfingerprintVerificationCompleteByUi_charge(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
		{
			// Results arriving after the operator switched away from fingerprint mode are ignored.
			if (this.zenrarenRadioButtonZhiwenCard.IsChecked == false)
			{
				return;
			}
			string strNote = string.Format("指纹检测返回结果：{0}，检测指纹长度：{1}，检测得分：{2}", bVerificationSuccess, strIdentifyFingerprintBase64 == null ? 0 : strIdentifyFingerprintBase64.Length, nIdentifyScore);
			LogHelper.WriteDebugLog(typeof(MemberChargeWindow), strNote);
			if (bVerificationSuccess)
			{
				if (strIdentifyFingerprintBase64 != null && strIdentifyFingerprintBase64.Length > 0)
				{
					mem_data model = MemberProfileManager.Instance.getZLModelByFinger(strIdentifyFingerprintBase64);
					if (model != null)
					{
						// When the refresh by card number fails, the form is left unchanged;
						// otherwise the profile is reloaded by pk so the form shows the refreshed
						// data.
						if (!MemberManager.SelectWebMemberInfo(model.v_card_no, (int)MemberManager.ConditionalSale.cardNo, true))
						{
							return;
						}
						model = MemberProfileManager.Instance.getZLModel(model.pk);
					}
					updateMemberModelForm(model);
				}
				return;
			}
			// Only a failed verification shows this message; a successful one with an empty
			// template returns silently.
			MessageBoxHelper.ErrorMessageAjust("没有找到此会员卡信息！", "提示");
		}
		/// <summary>
		/// 打开指纹阅读器回调
		/// </summary>
		/// <param name="openCode">指纹设备打开返回代码</param>
		private void openFingerprintDeviceCallback(FingerprintDeviceOpenCode openCode)
		{
			// The device-open result is likewise passed to the UI thread before the message box is
			// shown.
			base.Dispatcher.Invoke(new FingerprintDeviceOpenDelegateByUi(this.openFingerprintDeviceCallbackByUi), new object[]
			{
				openCode
			});
		}

		/// <summary>
		/// 打开指纹阅读器回调
		/// </summary>
		/// <param name="openCode">指纹设备打开返回代码</param>
		private void openFingerprintDeviceCallbackByUi(FingerprintDeviceOpenCode openCode)
		{
			if (openCode != FingerprintDeviceOpenCode.DeviceOpenSuccess)
			{
				MessageBoxHelper.MessageBoxShow("请检查指纹阅读器是否可用！");
			}
		}
		/// <summary>
		/// IC卡读卡
		/// </summary>
		private void zenrarenRadioButtonICCard_Checked(object sender, RoutedEventArgs e)
		{
			// The IC card mode shows the read button and hides the typed search, since the card
			// read supplies the member.
			ClearWindowAndSetSettings(zenrarenButtonExReadCard);
			this.labelXSearchDescribe.Visibility = Visibility.Collapsed;
			this.zenrarenTextBoxExSearch.Visibility = Visibility.Collapsed;
		}
		/// <summary>
		/// 刷磁条卡
		/// </summary>
		private void zenrarenRadioButtonCiTiaoCard_Checked(object sender, RoutedEventArgs e)
		{
			ClearWindowAndSetSettings(zenrarenButtonExSearch);
			this.labelXSearchDescribe.Visibility = Visibility.Visible;
			this.zenrarenTextBoxExSearch.Visibility = Visibility.Visible;
			this.zenrarenTextBoxExSearch.GetFocus();
		}
		/// <summary>
		/// 刷指纹卡
		/// </summary>
		private void zenrarenRadioButtonZhiwenCard_Checked(object sender, RoutedEventArgs e)
		{
			ClearWindowAndSetSettings(null);
			this.labelXSearchDescribe.Visibility = Visibility.Visible;
			this.zenrarenTextBoxExSearch.Visibility = Visibility.Visible;
			this.zenrarenTextBoxExSearch.Focus();
			this.zenrarenTextBoxExSearch.SelectAll();
			// Verification starts only when at least one member has a stored fingerprint. Its
			// callbacks are released in Window_Closed.
			List<string> fingerMemberFingerList = MemberProfileManager.Instance.getFingerMemberFingerList();
			if (fingerMemberFingerList != null && fingerMemberFingerList.Count > 0)
			{
				FingerReaderManager.FingerprintVerification(fingerMemberFingerList, new FingerReaderManager.FingerprintVerificationCompleteDelegate(this.processfingerprintVerificationComplete), new FingerReaderManager.FingerprintDeviceOpenDelegate(this.openFingerprintDeviceCallback));
			}
		}

		/// <summary>
		/// 实收金额改变
		/// </summary>
		private void content_LostFocus(object sender, RoutedEventArgs e)
		{
			// Recalculation order: gift from the rules, then total = paid + gift, then balance
			// after top-up, then the debt check, which can overwrite the total with the debt
			// subtracted. For balance 80.00, paid 200 and gift 20, the total is 220 and the
			// balance after is 300.
			this.zenrarenDecimalTextBoxZengSong.Text = GetCZZSMoney().ToString("0.00");
			decimal tatailMoney = this.zenrarenDecimalTextBoxMemberShiShou.InputValue + this.zenrarenDecimalTextBoxZengSong.InputValue;
			this.zenrarenDecimalTextBoxMemberChongZhi.Text = tatailMoney.ToString("0.00");
			decimal tailMatainMoney = decimal.Parse(this.zenrarenTextBoxExMemberYuEr.Text) + zenrarenDecimalTextBoxMemberChongZhi.InputValue;
			this.zenrarenTextBoxExMemberChongHuoMianEr.Text = tailMatainMoney.ToString("0.00");
			CheckMemberIsQK();
			// Gifts and coupons are rebuilt for the new paid amount, discarding any manual edits.
			this.GiftItemList.Clear();

			LoadItemTimeGiftGoods();
			LoadCouponDeQuanGoods();
		}
		/// <summary>
		/// 加载抵扣券相关
		/// </summary>
		private void LoadCouponDeQuanGoods()
		{
			// Cleared first, so an amount with no matching coupon rule leaves no coupon selection.
			SelectDiscountCouponModel = null;
			if (this.canUpdateCTCZ_str == null || int.Parse(this.canUpdateCTCZ_str) == 0)
			{
				return;
			}
			if (this.currentMemberModel == null)
			{
				return;
			}
			mem_type type = MemberProfileManager.Instance.getLxModel(this.currentMemberModel.v_hy_lx_no);
			if (type == null)
			{
				return;
			}
			// The coupon rule is chosen by member type pk and the current paid amount.
			mem_type_discount_coupon model = MemberProfileManager.Instance.GetMemTypeDiscountCouponModel(type.pk, this.zenrarenDecimalTextBoxMemberShiShou.InputValue);
			if (model == null)
			{
				return;
			}
			var paylist = CashierWayManager.Instance.GetAllCouponsModelList();
			if (paylist == null || paylist.Count == 0)
			{
				return;
			}
			//更新到充值规则里面去
			if (model.i_discount_coupon_pk > 0)
			{
				var n = paylist.FirstOrDefault(e => { return e.pk == model.i_discount_coupon_pk; });
				if (n != null)
				{
					mem_type_discount_coupon_detail detailModel = new mem_type_discount_coupon_detail();
					detailModel.i_discount_coupon_pk = model.i_discount_coupon_pk;
					detailModel.i_discount_coupon_rule_pk = model.pk;
					detailModel.f_amount = model.f_amount;
					detailModel.t_create_time = DateTime.Now;
					detailModel.i_operater_pk = PublicVariables.CurrentUser.i_operator_pk;
					detailModel.v_operater = PublicVariables.CurrentUser.v_name;
					MemberProfileManager.Instance.AddMemDiscountCouponDetail(detailModel);
					model.f_amount = 0;
					model.i_discount_coupon_pk = 0;
					MemberProfileManager.Instance.UpdateMemTypeDiscountCoupon(model);
				}
			}
			//加载列表
			var detaillist = MemberProfileManager.Instance.GetMemDiscountCouponDetailList(model.pk);
			if (detaillist == null || detaillist.Count == 0)
			{
				return;
			}
			//辅助初始化数据
			List<GiveDiscountCouponModel> tempSourceDataList = new List<GiveDiscountCouponModel>();
			// Detail rows whose coupon is not among the payment ways are skipped; the name shown
			// is the payment way's v_payment_way.
			foreach (var m in detaillist)
			{
				var temp = paylist.FirstOrDefault(e => { return e.pk == m.i_discount_coupon_pk; });
				if (temp == null)
					continue;
				var nn = new GiveDiscountCouponModel();
				nn.CouponDetailModel = m;
				nn.CouponName = temp.v_payment_way;
				nn.Amount = m.f_amount.Value;
				tempSourceDataList.Add(nn);
			}
			SelectDiscountCouponModel = new GiveDiscountCouponClass();
			SelectDiscountCouponModel.CouponModel = model;
			SelectDiscountCouponModel.CouponDetailList = tempSourceDataList;
		}
		/// <summary>
		/// 检查用户是否欠卡钱，以及修改界面的 卡里的付款方式
		/// </summary>
		/// <returns></returns>
		private bool CheckMemberIsQK()
		{
			bool returnValue = false;
			// No debt returns true at once; any debt requires the paid amount to reach the debt,
			// and otherwise a message is shown and false is returned.
			if (this.currentMemberModel.f_current_qk_money == 0)
			{
				return true;
			}
			if (this.zenrarenDecimalTextBoxMemberShiShou.InputValue < this.currentMemberModel.f_current_qk_money)
			{
				MessageBoxHelper.InfoMessageAjust("实付金额不能小于本次抵扣金额！！", "提示");
			}
			else
			{
				this.zenrarenTextBoxExMemberQianKuanEr.Text = "0.00";
				this.zenrarenTextBoxExMemberHuanKuan.Text = this.currentMemberModel.f_current_qk_money.Value.ToString("0.00");
				decimal mm = this.zenrarenDecimalTextBoxMemberShiShou.InputValue + zenrarenDecimalTextBoxZengSong.InputValue;
				// The total box is set to paid + gift − debt. For paid 300, gift 50 and debt 100
				// it shows 250.00, which ChongZhi later checks for.
				this.zenrarenDecimalTextBoxMemberChongZhi.Text = (mm - this.currentMemberModel.f_current_qk_money.Value).ToString("0.00");
				decimal mm1 = decimal.Parse(this.zenrarenTextBoxExMemberYuEr.Text) + zenrarenDecimalTextBoxMemberChongZhi.InputValue;
				this.zenrarenTextBoxExMemberChongHuoMianEr.Text = mm1.ToString("0.00");
				returnValue = true;
			}
			return returnValue;
		}
		/// <summary>
		/// 加载赠送的server items数据
		/// </summary>
		private void LoadItemTimeGiftGoods()
		{
			if (this.canUpdateCZZS_str == null || int.Parse(this.canUpdateCZZS_str) == 0)
			{
				return;
			}
			if (this.currentMemberModel == null)
			{
				return;
			}

			// The gift rule is chosen by member type number and the paid amount; its gift items
			// replace the list.
			var rule = MemberProfileManager.Instance.giveRuleGetModelbyMemNoAndMoney(currentMemberModel.v_hy_lx_no, this.zenrarenDecimalTextBoxMemberShiShou.InputValue);
			if (rule == null)
			{
				return;
			}
			var source = MemberProfileManager.Instance.getzspxModelListByRulePK(rule.pk);
			this.GiftItemList = new ObservableCollection<mem_gift_item>(source);
		}
		/// <summary>
		/// 赠送金额失去焦点，刷新界面
		/// </summary>
		private void btnChongZhi_Click_1(object sender, RoutedEventArgs e)
		{
			// Same total as content_LostFocus but without refreshing the gift amount; the total
			// text is not formatted to two decimals here.
			decimal tatailMoney = this.zenrarenDecimalTextBoxMemberShiShou.InputValue + this.zenrarenDecimalTextBoxZengSong.InputValue;
			this.zenrarenDecimalTextBoxMemberChongZhi.Text = tatailMoney.ToString();
			decimal tatailMoney1 = decimal.Parse(this.zenrarenTextBoxExMemberYuEr.Text) + zenrarenDecimalTextBoxMemberChongZhi.InputValue;
			this.zenrarenTextBoxExMemberChongHuoMianEr.Text = tatailMoney1.ToString("0.00");
			CheckMemberIsQK();
		}
		/// <summary>
		/// 支付按钮
		/// </summary>
		private void btnExCheckOut_Click(object sender, RoutedEventArgs e)
		{
			// The first payment way whose type is VirtualAccount is used, whatever way the combo
			// box shows.
			base_cashier_way model = PaymentWayList.FirstOrDefault(p => { return p.i_payment_type == Convert.ToInt32(QuaviNex.Common.PaymentWayKind.VirtualAccount); });
			if (model == null)
			{
				MessageBoxHelper.InfoMessageAjust("请先设置虚拟账户支付类型！", "提示");
				return;
			}
			this.SelectPaymentWay = model;
			ChongZhi(true);
		}
		/// <summary>
		/// 是否是虚拟账户的处理
		/// </summary>
		/// <returns></returns>
		private bool isMoneyIsVirtualAccount(decimal neexPayMoney, string currentBillsNo)
		{
			bool payBool = true;
			// The pay form comes from TzxPayManager; a null form counts as a failed payment.
			VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge.TZXPayFormWindow tzxpay = VeltaVia.Modules.TzxPayManager.TzxPayManager.Instance.initTzxPayForm();
			if (tzxpay == null)
			{
				return false;
			}
			tzxpay.m_payMoney = neexPayMoney;
			tzxpay.currentBillsNo = currentBillsNo;
			tzxpay.Owner = this;
			// The dialog is modal, so isPaySuccess is read only after it closes.
			tzxpay.ShowDialog();
			if (!tzxpay.isPaySuccess)
			{
				payBool = false;
			}
			return payBool;
		}
		/// <summary>
		/// 关闭按钮
		/// </summary>
		private void cancelBtn_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
		#region 查询面板
		/// <summary>
		/// 回车快速搜索
		/// </summary>
		private void zenrarenTextBoxExSearch_OnSearch(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
		{
			btnExSearch_Click(null, null);
		}

		/// <summary>
		/// 实收金额改变时重新计算员工提成
		/// </summary>
		private void zenrarenDecimalTextBoxMemberShiShou_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Commissions are refreshed on every keystroke in the paid box while the feature is
			// on.
			if (this.canUpdateYGTC_str == null || int.Parse(this.canUpdateYGTC_str) == 0)
			{
				return;
			}
			decimal money = this.zenrarenDecimalTextBoxMemberShiShou.InputValue;
			foreach (empCommissionModel m in this.EmpCommissionRecordList)
			{
				if (m == null || m.empMemModel == null)
					continue;
				emp_member_commission timeCommissionModel = null;
				if (tc_flag == 0)//员工
				{
					timeCommissionModel = this.memberCommissionRuleList.FirstOrDefault(c => c.f_start_money <= money && c.f_end_money >= money && c.i_staff_pk == m.empMemModel.pk);
				}
				else //员工职务
				{
					timeCommissionModel = this.memberCommissionRuleList.FirstOrDefault(c => c.f_start_money <= money && c.f_end_money >= money && c.i_staff_pk == m.empMemModel.i_duty_pk);
				}
				if (timeCommissionModel == null)
				{
					m.rateMoney = 0;
					m.fixedMoney = 0;
					m.rate = 0;
				}
				else
				{
					// Each filled row is matched and computed the same way as in
					// comboBoxCommissionStaff_SelectionChanged, using the new paid amount.
					m.rateMoney = timeCommissionModel.f_cztc_rate.Value * 0.01m * this.zenrarenDecimalTextBoxMemberShiShou.InputValue;
					m.fixedMoney = timeCommissionModel.f_cztc_money.Value;
					m.rate = timeCommissionModel.f_cztc_rate.Value;
				}
			}
		}

		/// <summary>
		/// 輔助搜索
		/// </summary>
		private void zenrarenTextBoxExSearch_KeyDown(object sender, KeyEventArgs e)
		{
			// When manual entry is allowed, keys are never filtered here.
			if (flag_readAllow)
			{
				return;
			}
			DateTime dt = DateTime.Now;
			var time = dt.Subtract(this.date1).TotalMilliseconds;
			// A key arriving more than 50 ms after the previous one clears the box first, so only
			// a fast burst of keys ends up in the search text.
			if (time > 50)
				this.zenrarenTextBoxExSearch.Text = "";
			this.date1 = dt;
		}
		#endregion
		#region 赠送商品

		/// <summary>
		/// 修改赠送项目
		/// </summary>
		private void btnExChangeItem_Click(object sender, RoutedEventArgs e)
		{
			SelectCommodityProjectWindow chooseItemCommodity = new SelectCommodityProjectWindow();
			List<ItemInformation> itemList = new List<ItemInformation>();
			foreach (var m in GiftItemList)
			{
				ItemInformation item = new ItemInformation();
				item.v_no = m.v_goods_no;
				item.type = m.i_good_type.Value;
				// Amounts are truncated to whole counts for the picker, so 2.5 is passed as 2.
				item.i_count = (int)m.f_amount.Value;
				item.pk = m.i_goods_pk.Value;
				item.v_name = m.v_goods_name;
				item.v_type_name = m.v_dalei_name;
				item.f_retail_price = m.f_total_money;
				itemList.Add(item);
			}
			chooseItemCommodity.m_SelectItemList = itemList;
			chooseItemCommodity.Owner = this;
			chooseItemCommodity.ShowDialog();
			if (chooseItemCommodity.DialogResult == true)
			{
				var goodsList = chooseItemCommodity.m_SelectItemList;
				// A confirmed dialog replaces the whole gift list; cancelling keeps the old list.
				if (goodsList != null)
				{
					GiftItemList.Clear();

					foreach (var m in goodsList)
					{
						mem_gift_item modelT = new mem_gift_item();
						modelT.f_amount = m.i_count;
						modelT.i_goods_pk = m.pk;
						modelT.i_good_type = m.type;
						modelT.v_goods_name = m.v_name;
						modelT.v_goods_no = m.v_no;
						modelT.v_dalei_name = m.v_type_name;
						modelT.f_total_money = m.f_retail_price;
						GiftItemList.Add(modelT);
					}
				}
			}
		}
		#endregion
		#region 键盘
		/// <summary>
		/// Esc 关闭窗体
		/// </summary>
		private void Window_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				this.Close();
			}
		}
		/// <summary>
		/// 实收金额回车跳转
		/// </summary>
		private void zenrarenDecimalTextBoxMemberShiShou_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				if (this.zenrarenDecimalTextBoxZengSong.IsEnabled)
				{
					this.zenrarenDecimalTextBoxZengSong.Focus();
				}
				else
				{
					this.zenrarenTextBoxExMemberNote.Focus();
				}
			}
		}
		/// <summary>
		/// 赠送金额回车跳转
		/// </summary>
		private void zenrarenDecimalTextBoxZengSong_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				this.zenrarenTextBoxExMemberNote.Focus();
			}
		}
		#endregion
		#region public
		/// <summary>
		/// 窗体关闭
		/// </summary>
		private void Window_Closed(object sender, EventArgs e)
		{
			// Closing releases the member lock taken by the search and the fingerprint callbacks
			// set up in fingerprint mode.
			MemberLockManager.Instance.UnLockMemeber();
			FingerReaderManager.FreeFingerprintDelegate();
		}
		/// <summary>
		/// 修改赠送抵扣券
		/// </summary>
		private void btnExChangeCoupon_Click(object sender, RoutedEventArgs e)
		{
			if (this.currentMemberModel == null)
			{
				return;
			}
			mem_type model = MemberProfileManager.Instance.getLxModel(this.currentMemberModel.v_hy_lx_no);
			if (model == null)
			{
				return;
			}
			// Returns without a dialog when no coupon rule matched the current paid amount.
			if (this.SelectDiscountCouponModel == null)
			{
				return;
			}
			GiveDiscountCouponClass selectPayment = new GiveDiscountCouponClass();
			selectPayment.CouponModel = this.SelectDiscountCouponModel.CouponModel;
			selectPayment.CouponDetailList = this.SelectDiscountCouponModel.CouponDetailList;
			UpdateMemCouponWindow addMemCouponWindow = new UpdateMemCouponWindow();
			addMemCouponWindow.SelectGiveDiscountModel = selectPayment;
			addMemCouponWindow.ShowDialog();
			// On confirmation each edited amount is written back into its CouponDetailModel, and
			// the detail list is replaced with copies.
			if (addMemCouponWindow.isFlag)
			{
				this.SelectDiscountCouponModel.CouponDetailList.Clear();
				List<GiveDiscountCouponModel> datalist = new List<GiveDiscountCouponModel>();

				GiveDiscountCouponModel ty = null;
				foreach (GiveDiscountCouponModel m1 in addMemCouponWindow.m_SelectItemList)
				{
					m1.CouponDetailModel.f_amount = m1.Amount;
					ty = new GiveDiscountCouponModel();
					ty.CouponDetailModel = m1.CouponDetailModel;
					ty.CouponName = m1.CouponName;
					ty.Amount = m1.Amount;
					datalist.Add(ty);
				}
				this.SelectDiscountCouponModel.CouponDetailList = datalist;
			}
		}

		#endregion

		#region 还钱券记录
		/// <summary>
		/// 更新还钱券记录
		/// </summary>
		private void UpdateMemQIANKAXJ(decimal money)
		{
			try
			{
				mem_protocol_bill_settle qkhkjlmodel = new mem_protocol_bill_settle();
				// The whole debt is settled in one record whose remaining amount, f_lastmoney, is
				// 0.
				qkhkjlmodel.f_settlemoney = money;
				qkhkjlmodel.i_operate_pk = PublicVariables.CurrentUser.pk;
				// The settlement stores the combo box index and text as its payment type.
				qkhkjlmodel.i_paytype = comboBoxPaymentWay.SelectedIndex;
				qkhkjlmodel.t_create = DateTime.Now;
				qkhkjlmodel.v_operate = PublicVariables.CurrentUser.v_name;
				qkhkjlmodel.v_paytype = comboBoxPaymentWay.Text;
				qkhkjlmodel.v_remark = "会员充值还钱";
				qkhkjlmodel.v_settle_uname = "";
				// The settle number is "AA" followed by a 15-digit timestamp down to milliseconds;
				// it is also used to read the saved settlement back below.
				qkhkjlmodel.v_settleno = CreateZJJSNumber();
				qkhkjlmodel.i_settletype = (int)GarviTro.BLL.BusinessManager.SettleEnum.MemberSettle;
				qkhkjlmodel.f_qkmoney = money;
				qkhkjlmodel.i_f_pk = this.currentMemberModel.pk;
				qkhkjlmodel.f_lastmoney = 0;

				bool flag_daiding = ProtocolAccountManager.Instance.AddDDJS(qkhkjlmodel);
				if (flag_daiding)
				{
					decimal chargeYE_au = (decimal)qkhkjlmodel.f_settlemoney;
					mem_data frisin = MemberProfileManager.Instance.getZLModel(this.currentMemberModel.pk);
					if (frisin != null)
					{
						frisin.f_total_money = qkhkjlmodel.f_lastmoney;
						frisin.f_sc_money = qkhkjlmodel.f_lastmoney;
						frisin.f_zs_money = 0;
						// The debt is reduced by the settled amount and cannot go below 0; for
						// example, settling 120 against a debt of 100 gives 0.
						if (chargeYE_au > frisin.f_current_qk_money)
						{
							frisin.f_current_qk_money = 0;
						}
						else
						{
							frisin.f_current_qk_money = frisin.f_current_qk_money - chargeYE_au;
						}
						if (frisin.f_total_money <= 0)
						{
							frisin.f_total_money = 0;
							frisin.f_sc_money = 0;
							frisin.f_zs_money = 0;
						}
						try
						{
							SystemLogger.InsertLoggerToSystem(SystemLogger.moduleStaffBuy, "操作会员编号" + frisin.v_no + ";操作内容：会员下单还钱执行中：添加还钱金额：" + qkhkjlmodel.f_settlemoney + ";对会员账户资产执行会员还钱，结算记录保存成功", 0);
						}
						catch
						{
						}
					}
				}
				//绑定到委托关系
				mem_protocol_bill_settle settleModel = ProtocolAccountManager.Instance.GetDDJSModel(qkhkjlmodel.v_settleno);
				// The settlement is linked to the member's bills only when it can be read back by
				// its number.
				if (settleModel != null)
				{
					ddzj_RelateAndMemToNote(settleModel.pk, settleModel.v_settleno);
				}
			}
			catch
			{
			}

		}
		/// <summary>
		/// 绑定还钱关系
		/// </summary>
		private void ddzj_RelateAndMemToNote(int pk, string settleno)
		{
			try
			{
				int operator_pk = PublicVariables.CurrentUser.pk;


				mem_protocol_bill_settle_item relateddzj_model = null;
				bool flag_ss = false;
				// Every bill of type 1 for the member gets a link row to this settlement and is
				// then marked with status 1.
				List<mem_protocol_bill> dli = ProtocolAccountManager.Instance
				.GetProtocolModelListByType(this.currentMemberModel.pk, 1);
				foreach (mem_protocol_bill subitem in dli)
				{
					relateddzj_model = new mem_protocol_bill_settle_item();
					relateddzj_model.i_ddpk = subitem.i_dd_pk;
					relateddzj_model.i_operate_pk = operator_pk;
					relateddzj_model.i_settlepk = pk;
					relateddzj_model.i_xyddpk = subitem.pk;
					relateddzj_model.v_ddno = subitem.v_ddno;
					relateddzj_model.v_settleno = settleno;
					relateddzj_model.t_create = DateTime.Now;
					//更新
					flag_ss = ProtocolAccountManager.Instance.AddDDJSMX(relateddzj_model);

					//委托结算成功。更新委托。
					mem_protocol_bill dlmodel = subitem;
					dlmodel.i_status = 1;
					flag_ss = ProtocolAccountManager.Instance.UpdateXYDD(dlmodel);
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// 创建结算单号
		/// </summary>
		/// <returns></returns>
		private string CreateZJJSNumber()
		{
			// The format yyMMddHHmmssfff gives 15 digits, so two settlements in the same
			// millisecond get the same number.
			string orderserialstr = "AA" + DateTime.Now.ToString("yyMMddHHmmssfff");

			return orderserialstr;
		}
		#endregion
		#endregion

		/// <summary>
		/// Delegate types used to pass the fingerprint callbacks to the UI thread through
		/// Dispatcher.Invoke.
		/// </summary>
		private delegate void FingerprintVerificationCompleteDelegateByUi(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore);
		private delegate void FingerprintDeviceOpenDelegateByUi(FingerprintDeviceOpenCode openCode);
	}
}
