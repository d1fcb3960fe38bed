/*
 * Shows member recharge records for a date range, with optional filters by card number, payment
 * way and operator, and shows their count and money totals. On load it sets the date pickers,
 * fills the payment-way and operator lists with a blank first entry, and runs the first query.
 * GetMemChargeDataByTime keeps the unfiltered query result in _allRechargeList, then filters a
 * copy on the dispatcher into RechargeModelList and updates the summary labels. Search, export,
 * print and receipt-reprint handlers all read that filtered list or the grid bound to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using QuaviNex.Common;
using QuaviNex.Log;
using ElmeVia.Modules;
using ElmeVia.Modules.PrintManagerHelper;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.Login;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
	public partial class MemberChargeReports : WindowBase
	{
		/// <summary>
		/// Set to Visible when a query starts and to Collapsed once the summary labels have been
		/// written.
		/// </summary>
		private Visibility _isBusyVisibility;

		private List<mem_recharge_record> _rechargeModelList;

		private mem_recharge_record _selectMemRechargeRecordModel;

		private List<base_cashier_way> _paymentWayList;

		private base_cashier_way _selectPaymentWay;

		private List<base_user_account> _userAccountInfoList;

		private base_user_account _selectUserAccountInfo;

		/// <summary>
		/// Unfiltered result of the last query. RechargeModelList holds the filtered copy, so
		/// changing the filters never changes this list.
		/// </summary>
		private List<mem_recharge_record> _allRechargeList;

		/// <summary>
		/// startData and endData are applied in UserControl_Loaded only when m_IsDateTime is true,
		/// so a caller must set all three before the control loads.
		/// </summary>
		public DateTime startData;

		public DateTime endData;

		public bool m_IsDateTime;

		public Visibility IsBusyVisibility
		{
			get
			{
				return _isBusyVisibility;
			}
			set
			{
				_isBusyVisibility = value;
				OnPropertyChanged("IsBusyVisibility");
			}
		}

		public List<mem_recharge_record> RechargeModelList
		{
			get
			{
				return _rechargeModelList;
			}
			set
			{
				_rechargeModelList = value;
				OnPropertyChanged("RechargeModelList");
			}
		}

		public mem_recharge_record SelectMemRechargeRecordModel
		{
			get
			{
				return _selectMemRechargeRecordModel;
			}
			set
			{
				_selectMemRechargeRecordModel = value;
				OnPropertyChanged("SelectMemRechargeRecordModel");
			}
		}

		public List<base_cashier_way> PaymentWayList
		{
			get
			{
				return _paymentWayList;
			}
			set
			{
				_paymentWayList = value;
				OnPropertyChanged("PaymentWayList");
			}
		}

		public base_cashier_way SelectPaymentWay
		{
			get
			{
				return _selectPaymentWay;
			}
			set
			{
				_selectPaymentWay = value;
				OnPropertyChanged("SelectPaymentWay");
			}
		}

		public List<base_user_account> UserAccountInfoList
		{
			get
			{
				return _userAccountInfoList;
			}
			set
			{
				_userAccountInfoList = value;
				OnPropertyChanged("UserAccountInfoList");
			}
		}

		public base_user_account SelectUserAccountInfo
		{
			get
			{
				return _selectUserAccountInfo;
			}
			set
			{
				_selectUserAccountInfo = value;
				OnPropertyChanged("SelectUserAccountInfo");
			}
		}

		public MemberChargeReports()
		{
			// The lists start empty rather than null, so bindings have a list to read before the
			// first query finishes.
			_rechargeModelList = new List<mem_recharge_record>();
			_paymentWayList = new List<base_cashier_way>();
			_userAccountInfoList = new List<base_user_account>();
			_allRechargeList = new List<mem_recharge_record>();
			startData = DateTime.Today;
			endData = DateTime.Now;
			m_IsDateTime = false;
			InitializeComponent();
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			dtpStartDate.SelectedDateTime = DateTime.Today;
			dtpEndDate.SelectedDateTime = DateTime.Now;
			// Both defaults go through GetMarketingTime, with true for the start boundary and
			// false for the end boundary.
			dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
			dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
			// A range supplied by the caller replaces the adjusted defaults.
			if (m_IsDateTime)
			{
				dtpStartDate.SelectedDateTime = startData;
				dtpEndDate.SelectedDateTime = endData;
			}
			List<base_cashier_way> paymentWays = CashierWayManager.Instance.GetCashierWayMemModelList();
			base_cashier_way item = new base_cashier_way
			{
				v_no = "",
				v_payment_way = "全部"
			};
			// The blank entry at index 0 has an empty v_no. The filter code treats index 0, or an
			// empty v_no, as "no filter".
			paymentWays.Insert(0, item);
			PaymentWayList = paymentWays;
			SelectPaymentWay = paymentWays.FirstOrDefault();
			List<base_user_account> accounts = LoginManager.Instance.GetAccountModelList();
			base_user_account item2 = new base_user_account
			{
				v_no = "",
				v_name = "全部"
			};
			accounts.Insert(0, item2);
			UserAccountInfoList = accounts;
			SelectUserAccountInfo = accounts.FirstOrDefault();
			// The first query uses an empty card number.
			GetMemChargeDataByTime(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, "");
		}

		private void GetMemChargeDataByTime(DateTime s, DateTime end, string card_no)
		{
			IsBusyVisibility = Visibility.Visible;
			// The fetch runs synchronously on the calling thread. The task only posts the
			// filtering and label updates back to the dispatcher.
			_allRechargeList = MemberProfileManager.Instance.GetRechargeModelList(s, end, card_no);
			Task.Factory.StartNew(delegate
			{
				Application.Current.Dispatcher.BeginInvoke((Action)delegate
				{
					try
					{
						// ToList makes a copy, so the filters below leave _allRechargeList
						// unchanged.
						RechargeModelList = _allRechargeList.ToList();
						// A payment way is matched by the combo box's displayed text against each
						// record's v_pay_kind_name, not by v_no. Index 0 is the blank entry and
						// skips this filter.
						int selectedIndex = comboBoxPaymentWay.SelectedIndex;
						if (selectedIndex > 0)
						{
							string name = comboBoxPaymentWay.Text;
							if (RechargeModelList != null)
							{
								RechargeModelList = (from e in RechargeModelList
									where e.v_pay_kind_name == name
									select e).ToList();
							}
						}
						// Operators are matched by i_operator_pk against the selected account's
						// pk. The blank entry's empty v_no skips this filter.
						if (SelectUserAccountInfo != null && SelectUserAccountInfo.v_no != "")
						{
							RechargeModelList = (from e in RechargeModelList
								where e.i_operator_pk == SelectUserAccountInfo.pk
								select e).ToList();
						}
						// The label updates are posted again at Background priority, so they run
						// after the queued RechargeModelList change has been handled.
						Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)delegate
						{
							lbOperationCount.Content = RechargeModelList.Count().ToString();
							// Each total sums one field over the filtered records. For example,
							// two records with f_pay_money 100 and 50 show 150.
							lbSCTotalMoney.Content = RechargeModelList.Sum((mem_recharge_record e) => e.f_pay_money).ToString();
							lbZSTotalMoney.Content = RechargeModelList.Sum((mem_recharge_record e) => e.f_donate_money).ToString();
							lbCZTotalMoney.Content = RechargeModelList.Sum((mem_recharge_record e) => e.f_benci_money).ToString();
							IsBusyVisibility = Visibility.Collapsed;
						});
					}
					catch (Exception ex)
					{
						// The inner exception's message is used when there is one, because it is
						// usually more specific than the wrapper's.
						string message = ((ex.InnerException == null) ? ex.Message : ex.InnerException.Message);
						LogHelper.WriteErrorLog(typeof(MemberChargeReports), "会员充值的数据[ViewModel]初始化失败，失败信息：" + message, ex);
					}
				});
			});
		}

		private void btnExport_Click(object sender, RoutedEventArgs e)
		{
			// The grid is exported first. A system log entry naming the current user and their
			// number is written after the export call returns.
			ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);
			string info = $"{PublicVariables.CurrentUser.v_name}({PublicVariables.CurrentUser.v_no}) 导出了会员充值记录";
			SystemLogger.InsertLoggerToSystem("导出报表", info, 0);
		}

		private void btnCancle_Click(object sender, RoutedEventArgs e)
		{
		}

		private void BtnSearch_Click(object sender, RoutedEventArgs e)
		{
			// The trimmed search text is passed as the card number for the query.
			GetMemChargeDataByTime(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, txtSearch.Text.Trim());
		}

		private void txtSearch_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// Pressing Enter runs the same query as the search button.
				GetMemChargeDataByTime(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, txtSearch.Text.Trim());
			}
		}

		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			string reportHeader = Title;
			// The check uses the filtered list, so a range whose records are all filtered out also
			// stops printing.
			if (RechargeModelList == null || RechargeModelList.Count == 0)
			{
				MessageBoxHelper.ShowError("报表为空，请重新选择日期和分类", "温馨提示");
				return;
			}
			string reportTips = "";
			// The subtitle joins the start and end dates in year-month-day form.
			reportTips = "统计日期：" + dtpStartDate.SelectedDateTime.ToString("yyyy年MM月dd日");
			reportTips = reportTips + "-" + dtpEndDate.SelectedDateTime.ToString("yyyy年MM月dd日");
			PrintReportManager.PrintDataTableForA4(dataGrid, reportHeader, reportTips, "", false, true);
		}

		private void btnMakeUpjb_Click(object sender, RoutedEventArgs e)
		{
			if (SelectMemRechargeRecordModel == null)
			{
				MessageBoxHelper.ShowError("请先选择要补打的充值记录，然后再打印", "温馨提示");
				return;
			}
			// The member lookup must return true before reprinting. On false the handler returns
			// without its own message.
			if (!MemberManager.SelectWebMemberInfo(SelectMemRechargeRecordModel.v_card_no, 1, true))
			{
				return;
			}
			mem_data zLModelByCardNo = MemberProfileManager.Instance.getZLModelByCardNoModel(SelectMemRechargeRecordModel.v_card_no);
			if (zLModelByCardNo == null)
			{
				MessageBoxHelper.ShowError("会员账号不存在，补打失败", "温馨提示");
				return;
			}
			// The selected record, the member data, a print count of 0 and a save-record flag of
			// true are serialized to JSON for the print manager.
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("mem_recharge_record", SelectMemRechargeRecordModel);
			dictionary.Add("mem_base_info", zLModelByCardNo);
			dictionary.Add("printCount", 0);
			dictionary.Add("isSaveRecord", true);
			PrintManager.MemReChagePrint(JsonHelper.ToJson(dictionary));
		}
	}
}
