/*
 * A WPF window that records a manual commission adjustment for one employee. On load it fills the
 * staff list from EmployeeManager and fills the direction and item-type combo boxes. Typing in the
 * staff search filters a full cached staff list into the bound list. A member is found either by
 * reading an IC card, when the search box is empty, or by text search, and is kept only if the
 * use-status check passes. Saving checks the input, builds an emp_commission_record, stores it,
 * then passes its pk to the web service manager, writes a system log entry and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using QuaviNex.Device;
using QuaviNex.Log;
using FenteTia.Controls.ComboBoxs;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.CommissionStatisticsForms
{
	/// <summary>
	/// AddEmpComWindow.xaml 的交互逻辑
	/// </summary>
	public partial class AddEmpComWindow : FenteTia.Template.WindowBase
	{
		public AddEmpComWindow()
		{
			// The lists are created before InitializeComponent so that any bound setter that runs
			// while the XAML loads, such as SearchString reading mEmployeeDataLists, finds
			// non-null lists.
			EmployeeDataLists = new List<emp_staff_info>();
			PlaceHolderString = "员工编号、拼音码、姓名";
			MemModel = null;
			mEmployeeDataLists = new List<emp_staff_info>();
			InitializeComponent();
			// XAML bindings resolve against this window's own properties.
			DataContext = this;
		}

		/// <summary>
		/// 选择的员工
		/// </summary>
		public emp_staff_info SelectEmployeeData
		{
			get { return selectEmployeeData; }
			set
			{
				selectEmployeeData = value;
				OnPropertyChanged("SelectEmployeeData");
			}
		}
		public emp_staff_info selectEmployeeData;
		/// <summary>
		/// 员工列表
		/// </summary>
		public List<emp_staff_info> EmployeeDataLists
		{
			get { return _employeeDataLists; }
			set
			{
				_employeeDataLists = value;
				OnPropertyChanged("EmployeeDataLists");
			}
		}
		private List<emp_staff_info> _employeeDataLists;

		/// <summary>
		/// 输入框默认值
		/// </summary>
		public string PlaceHolderString
		{
			get { return placeHolderString; }
			set
			{
				placeHolderString = value;
				OnPropertyChanged("PlaceHolderString");
			}
		}
		public string placeHolderString;
		/// <summary>
		/// 搜索框输入的字符 
		/// </summary>
		public string SearchString
		{
			get { return _searchString; }
			set
			{
				_searchString = value;
				//如果搜索框输入的文本是placeholderstring，那么把查询内容为空
				string findText = "";
				// When the box shows the placeholder text, findText stays empty, and Contains("")
				// is true, so every staff member matches.
				if (SearchString != PlaceHolderString)
				{
					findText = _searchString;
				}

				// The filter always reads the full cache, not the bound list, so widening the
				// search again restores dropped entries. For example, typing "01" keeps only staff
				// whose v_name or v_no contains "01".
				List<emp_staff_info> find = mEmployeeDataLists.Where(x => x.v_name.Contains(findText) || x.v_no.Contains(findText)).ToList();
				if (EmployeeDataLists != null)
				{
					// A new list instance is assigned on each change. Filtering is skipped while
					// EmployeeDataLists is null.
					EmployeeDataLists = new List<emp_staff_info>(find);
				}
				OnPropertyChanged("SearchString");
			}
		}
		private string _searchString;
		/// <summary>
		/// 会员信息
		/// </summary>
		public mem_data MemModel
		{
			get { return memModel; }
			set
			{
				memModel = value;
				OnPropertyChanged("MemModel");
			}
		}
		public mem_data memModel;
		/// <summary>
		/// Holds the unfiltered staff list, filled once by LoadEmpData, and is the only source for
		/// search filtering.
		/// </summary>
		private List<emp_staff_info> mEmployeeDataLists;

		/// <summary>
		/// 加载初始化数据
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			LoadEmpData();
			InitModifyWay();
			InitItemType();
		}

		/// <summary>
		/// 保存入数据库  
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
		{
			// Each manual record counts as a single unit, stored in f_goods_amount.
			int modifyCount = 1;
			bool result;
			if (SelectEmployeeData == null)
			{
				MessageBoxHelper.Show("请选择员工", "提示");
				return;
			}
			// A member is required only for the two card types named here. Other item types can be
			// saved without one and are stored under "散客".
			if ((TzxComboBoxItemType.Text == "会员卡金额" || TzxComboBoxItemType.Text == "会员卡次") && MemModel == null)
			{
				MessageBoxHelper.Show("请选择会员", "提示");
				return;
			}
			// This only checks that the amount text is not blank. The stored amount comes from
			// InputValue.
			if (string.IsNullOrEmpty(TzxDbComMoney.Text.Trim()))
			{
				MessageBoxHelper.Show("请输入营业金额", "提示");
				return;
			}
			emp_commission_record model = new emp_commission_record();
			model.v_dd_no = "";
			model.i_delete = 0;
			model.i_goods_pk = 0;
			model.i_good_type = 0;
			// These case strings must match the texts added in InitItemType. The three goods types
			// all share operation type 2 and differ only by i_good_type 0, 1 or 2. An unmatched
			// text leaves i_operation_type at its default.
			switch (TzxComboBoxItemType.Text)
			{
				case "商品":
					model.i_operation_type = 2;
					break;
				case "固定资产":
					model.i_operation_type = 2;
					model.i_good_type = 1;
					break;
				case "低值易耗品":
					model.i_operation_type = 2;
					model.i_good_type = 2;
					break;
				case "会员卡金额":
					model.i_operation_type = 0;
					break;
				case "会员卡次":
					model.i_operation_type = 1;
					break;
				case "会员卡项":
					model.i_operation_type = 3;
					break;
				case "计时卡":
					model.i_operation_type = 4;
					break;
				case "计时卡项":
					model.i_operation_type = 5;
					break;
				default:
					break;
			}
			model.v_goods_name = TzxComboBoxItemType.Text;
			model.i_operator_pk = PublicVariables.CurrentUser.pk;
			model.v_operator_name = PublicVariables.CurrentUser.v_name;
			model.t_create_time = DateTime.Now;
			model.v_staff_name = SelectEmployeeData.v_name;
			model.v_staff_no = SelectEmployeeData.v_no;
			model.i_staff_pk = SelectEmployeeData.pk;
			model.i_commission_kind = 0;
			model.i_commission_rate = 0;
			// Index 0 is "增加", the first item added in InitModifyWay, and stores the amount as
			// positive. Any other index negates it. For example, 50 with "扣减" sets
			// f_commission_money, f_goods_money, f_goods_total_money and f_money to -50.
			if (TzxComboBoxModifyWay.SelectedIndex == 0)
			{
				model.f_commission_money = TzxDbComMoney.InputValue;
				model.f_goods_amount = modifyCount;
				model.f_goods_money = TzxDbComMoney.InputValue;
				model.f_goods_total_money = TzxDbComMoney.InputValue;
				model.f_money = model.f_commission_money;
			}
			else
			{
				model.f_commission_money = -TzxDbComMoney.InputValue;
				model.f_goods_amount = modifyCount;
				model.f_goods_money = -TzxDbComMoney.InputValue;
				model.f_goods_total_money = -TzxDbComMoney.InputValue;
				model.f_money = model.f_commission_money;
			}
			model.f_commission_rate_money = 0;
			model.v_duty_name = SelectEmployeeData.v_duty_name;
			model.i_duty_pk = SelectEmployeeData.i_duty_pk;
			model.i_item_type = 0;
			model.i_commission_type = 0;
			model.i_deduct_cost = 0;
			if (MemModel != null)
			{
				// Card number and member name are joined with "||", with a trailing "||".
				model.v_mem_name = MemModel.v_card_no + "||" + MemModel.v_name + "||";
				model.v_mem_no = MemModel.v_no;
				model.v_mem_type_name = MemModel.v_hy_lx_name;
				model.v_mem_type_no = MemModel.v_hy_lx_no;
				model.i_mem_pk = MemModel.pk;
			}
			else
			{
				model.v_mem_name = "散客";
			}
			model.i_commission_way = 1;
			model.v_mark = txtRemark.Text.Trim();
			// The success path is the only one that notifies, logs and closes. On failure the
			// window stays open with its input intact. model.pk is read only after this call.
			result = EmployeeManager.Instance.AddEommissionRecord(model);
			if (result)
			{
				//添加跑分记录指令给员工提成客户端通知
				ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddEmpCommissionRecord(model.pk);
				MessageBoxHelper.Show("添加成功", "提示");

				//记录到系统日志里面
				string mssg = $"{PublicVariables.CurrentUser.v_name}({PublicVariables.CurrentUser.v_no}) 提成类型：{TzxTextBoxExName.Text}-{TzxDbComMoney.Text}";
				SystemLogger.InsertLoggerToSystem("按比例自定义提成", mssg, 0);
				Close();
			}
			else
			{
				MessageBoxHelper.Show("添加失败", "提示");
			}
		}

		/// <summary>
		/// 获取所有员工信息
		/// </summary>

		void LoadEmpData()
		{
			try
			{
				// AddRange appends to the cache, so this relies on being called only once, from
				// Window_Loaded. On an exception the error is logged, preferring the inner
				// message, and the staff list stays empty.
				List<emp_staff_info> allMemberData = EmployeeManager.Instance.GetEmployeeInfoModelLists(0);
				mEmployeeDataLists.AddRange(allMemberData);
				// The bound list starts as the same instance as the cache, until a search replaces
				// it with a filtered copy.
				EmployeeDataLists = mEmployeeDataLists;
				ComboBoxStaff.SelectedIndex = 0;
			}
			catch (Exception exception)
			{
				String message = exception.InnerException == null ? exception.Message : exception.InnerException.Message;
				LogHelper.WriteErrorLog(this.GetType(), "获取员工信息出错了:" + message, exception);
			}
		}

		/// <summary>
		/// 变化类型初始化
		/// </summary>
		void InitModifyWay()
		{
			// The box is cleared before the items are added so that repeated calls cannot
			// duplicate them. Save reads index 0 as "增加".
			TzxComboBoxModifyWay.Items.Clear();
			TzxComboBoxModifyWay.Items.Add("增加");
			TzxComboBoxModifyWay.Items.Add("扣减"); 
			TzxComboBoxModifyWay.SelectedIndex = 0;
		}

		/// <summary>
		/// 项目类型选择
		/// </summary>
		void InitItemType()
		{
			TzxComboBoxItemType.Items.Clear();

			TzxComboBoxItemType.Items.Add("商品");
			TzxComboBoxItemType.Items.Add("固定资产");
			TzxComboBoxItemType.Items.Add("低值易耗品");

			TzxComboBoxItemType.Items.Add("会员卡金额");
			TzxComboBoxItemType.Items.Add("会员卡次");
			TzxComboBoxItemType.Items.Add("会员卡项");
			TzxComboBoxItemType.Items.Add("计时卡");
			TzxComboBoxItemType.Items.Add("计时卡项");
			// The first item, "商品", is the default item type.
			TzxComboBoxItemType.SelectedIndex = 0;
		}

		/// <summary>
		/// 通过会员编号获取会员信息 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tzxButtonSearch_Click(object sender, RoutedEventArgs e)
		{
			//会员选择解锁
			MemberLockManager.Instance.UnLockMemeber();

			GetMemberInfoModelBySearch();
		}

		void GetMemberInfoModelBySearch()
		{
			// The member is cleared first, so a failed or abandoned lookup leaves no member
			// selected.
			MemModel = null;
			mem_data memData = null;
			if (string.IsNullOrEmpty(TzxTextBoxExSearch.Text.Trim()))
			{
				//读卡
				bool readRes = ICCardFunction.ReadInfoFromICCard(true, true);
				// If the card read fails, memData stays null and is still passed to
				// checkMemberUseStatus below.
				if (readRes)
				{
					//如果会员不在本地库中，从节点池获取会员信息
					if (!MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID, 1, true))
					{
						return;
					}
					//读取卡信息
					memData = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
				}
			}
			else
			{
				bool moreResult = false;
				memData = MemberManager.searchMemberModel(TzxTextBoxExSearch.Text.Trim(), this, ref moreResult);
				// When several members match, a selection dialog has already been shown, so this
				// method stops without setting MemModel.
				if (moreResult)
				{
					//如果是双击/回车时读取到多条，则已经弹出了选择框，让选择框来进行选择会员
					return;
				}
				// A card type of 1 is rejected with a message. A null card type counts as 0 and is
				// accepted.
				if (memData != null && memData.i_card_type.GetValueOrDefault() == 1)
				{
					MessageBoxHelper.Show("只能选择实体卡", "提示");
					memData = null;
				}
			}
			// MemModel is assigned only when the use-status check returns true.
			if (MemberManager.Instance.checkMemberUseStatus(memData))
			{
				MemModel = memData;
			}
		}

		/// <summary>
		/// 键盘事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TzxTextBoxExSearch_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// Enter runs the same lookup as the search button but does not call UnLockMemeber
				// first.
				GetMemberInfoModelBySearch();
			}
		}

		private void ComboBoxStaff_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// The selected employee's name is copied into the name box, which the save log message
			// reads.
			if (SelectEmployeeData != null)
			{
				TzxTextBoxExName.Text = SelectEmployeeData.v_name;
			}
			else
			{
				TzxTextBoxExName.Text = "";
			}
		}
	}
}
