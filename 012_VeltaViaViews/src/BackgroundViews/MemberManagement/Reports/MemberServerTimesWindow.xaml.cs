/*
 * Lists member time-recharge records of type 4 with revocation type 0 for a date range, narrowed
 * by search text and payment way, with a totals row at the end. Window_Loaded sets the range,
 * fills the payment combo and runs a first search without text; the search button and Enter in the
 * search box rerun it. CPSearch queries the records, then queues row building on the dispatcher
 * while the busy indicator shows. Selecting a row loads that record's detail lines into a second
 * grid, and export saves the main grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.Common;
using QuaviNex.Log;
using GarviTro;
using CalneZa.UI;
using ElmeVia.Modules.MarketingTimeHelper;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
	/// <summary>
	/// MemberServerTimesWindow.xaml 的交互逻辑
	/// </summary>
	public partial class MemberServerTimesWindow : WindowBase
	{

		/// <summary>
		/// Backs IsBusyVisibility, which is visible from the start of a search until the queued row
		/// building ends, even if that fails.
		/// </summary>
		private Visibility _IsBusyVisibility = Visibility.Collapsed;
		public Visibility IsBusyVisibility
		{
			get { return _IsBusyVisibility; }
			set
			{
				_IsBusyVisibility = value;
				OnPropertyChanged("IsBusyVisibility");
			}
		}
		private ObservableCollection<DataGridMemberRevocationSetting> memModelDataLists = new ObservableCollection<DataGridMemberRevocationSetting>();
		public ObservableCollection<DataGridMemberRevocationSetting> MemModelDataLists
		{
			get { return memModelDataLists; }
			set
			{
				memModelDataLists = value;
				OnPropertyChanged("MemModelDataLists");
			}
		}
		private DataGridMemberRevocationSetting selectMemModelData = new DataGridMemberRevocationSetting();
		public DataGridMemberRevocationSetting SelectMemModelData
		{
			get { return selectMemModelData; }
			set
			{
				selectMemModelData = value;
				OnPropertyChanged("SelectMemModelData");
			}
		}
		public List<mem_data> m_MemDateLists = null;//系统当前已有会员
		private List<mem_data> m_AllMemDataModels = new List<mem_data>();
		public MemberServerTimesWindow()
		{
			InitializeComponent();
		}
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			dtpStartDate.SelectedDateTime = System.DateTime.Today;
			dtpEndDate.SelectedDateTime = System.DateTime.Now;
			m_AllMemDataModels = MemberProfileManager.Instance.getAllZLList();
			// The start time is passed with true and the end time with false, so MarketingTime can
			// adjust each bound of today-to-now separately.
			dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
			dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
			// The combo must be filled before the first search, because row building reads its
			// SelectedIndex and Text.
			AllocationComboPaymentWay();
			CPSearch(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, "");
		}

		//查询
		private void BtnSearch_Click(object sender, RoutedEventArgs e)
		{
			CPSearch(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, txtSearch.Text.Trim());
		}

		private void CPSearch(DateTime startTime, DateTime endTime, string contant)
		{
			try
			{
				// Clears old rows, including any earlier totals row, before the new query.
				MemModelDataLists.Clear();
				var models = new List<mem_recharge_time_record>();
				models = MemberProfileManager.Instance.GetTimeRechargeModelList(startTime, endTime).Where(p => p.i_type == 4 && p.i_revocation_type == 0).ToList();
				if (!string.IsNullOrEmpty(contant))
				{
					// Null fields count as empty, and the match is a case-sensitive substring test
					// on any one of the three fields.
					models = models.Where(p => (p.v_hy_lx_no ?? "").Contains(contant) || (p.v_hy_name ?? "").Contains(contant) || (p.v_card_no ?? "").Contains(contant)).ToList();
				}
				IsBusyVisibility = Visibility.Visible;
				// The task only queues work back to the dispatcher at Background priority, so rows
				// are still built on the UI thread. Setting the busy indicator first lets it
				// render before that work runs.
				Task.Factory.StartNew(() =>
				{//数据处理，与界面加载无关 把数据放在新线程里面运算
					Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
								 new Action(() =>
								 {
									 try
									 {
									 //处理UI控件线程
									 if (models != null && models.Count > 0)
									 {
										 AllocationDaGridItemsSource(models);
									 }
									 // The sorted copy replaces the collection, which raises
									 // MemModelDataLists change notification for the bound grid.
									 MemModelDataLists = new ObservableCollection<DataGridMemberRevocationSetting>(MemModelDataLists.OrderByDescending(p => p.DateTime));//按时间降序
									 }
									 catch (Exception ex)
									 {
										 // Logs the inner exception's message when there is one,
										 // else the exception's own.
										 string innerMsg = (ex.InnerException == null ? ex.Message : ex.InnerException.Message);
										 LogHelper.WriteErrorLog(this.GetType(), "会员撤销销售报表界面加载出错：" + innerMsg, ex);
									 }
									 finally
									 {
										 IsBusyVisibility = Visibility.Collapsed;
									 }
								 }));
				});
			}
			catch (Exception ex)
			{
				string innerMsg = (ex.InnerException == null ? ex.Message : ex.InnerException.Message);
				LogHelper.WriteErrorLog(this.GetType(), "会员撤销销售报表界面加载出错：" + innerMsg, ex);
			}
		}

		//分配数据源到数据表格里
		private void AllocationDaGridItemsSource(List<mem_recharge_time_record> rechargeTimeRecord)
		{
			// Index 0 is the "all" entry, so filtering happens only above 0. The check is a
			// substring test, so choosing "Cash" also keeps a record whose payment name is
			// "Cash+Card".
			int paymentWay = comboBoxPaymentWay.SelectedIndex;
			DataGridMemberRevocationSetting model = null;
			List<emp_commission_record> empRecordList = null;
			foreach (var item in rechargeTimeRecord)
			{
				if (paymentWay > 0)
				{
					var payKind = comboBoxPaymentWay.Text;
					if (!item.v_pay_kind_name.Contains(payKind))
					{
						continue;
					}
				}
				model = new DataGridMemberRevocationSetting();
				model.No = item.v_hy_no;
				model.Name = item.v_hy_name;
				model.LxName = item.v_hy_lx_name;
				// Pay time and pay money are read with .Value, so a record lacking either throws,
				// and the handler logs it and keeps the rows added so far.
				model.DateTime = item.t_pay_time.Value;
				model.DateTimeStr = item.t_pay_time.Value.ToString("yyyy-MM-dd HH:mm:ss");
				model.CardNo = item.v_card_no;
				model.CzMoney = item.f_pay_money.Value.ToString("f2");
				// CcMoney keeps the numeric amount for summing; CzMoney is the two-decimal display
				// text.
				model.CcMoney = item.f_pay_money.Value;
				model.CzTotal = "";//充次只在会员充次里有
				var detail = MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(item.pk);
				// Sums counts over detail lines with a positive count, e.g. lines of 3, 0 and 5
				// give 8; null counts fail the comparison and are skipped.
				model.ChargeTimes = detail.Where(p => p.i_good_time > 0).Sum(p => p.i_good_time.Value);
				model.CzTotalTime = model.ChargeTimes;
				model.CzTotal = model.ChargeTimes.ToString();
				model.CardNo = item.v_card_no;
				model.CzMoney = item.f_pay_money.Value.ToString("f2");
				model.PayMentStyle = item.v_pay_kind_name;
				// Every record from CPSearch has i_type 4, so each row gets this label and staff
				// text.
				if (item.i_type == 4)
				{
					model.Revocation = "撤销";
					//销售员工
					empRecordList = EmployeeManager.Instance.GetEommissionRecordCorrelatePkModelList(item.pk, 2);
					foreach (var rec in empRecordList)
					{
						// Each commission record appends "name￥money；", e.g. two records give
						// "A￥10；B￥5；".
						model.StaffName += rec.v_staff_name + "￥" + rec.f_money.ToString() + "；";
					}
				}
				// The source record is kept so the selection handler can load its detail lines.
				model.MemItemRecord = item;
				//服务人员
				model.OperationName = item.v_operator_name;
				MemModelDataLists.Add(model);
			}
			//选中第一行
			if (MemModelDataLists != null && MemModelDataLists.Count > 0)
			{
				// Selecting the first row fires dataGrid_SelectionChanged before the totals row is
				// appended.
				dataGrid.SelectedIndex = 0;
				//查询总计
				serchTotal();
			}
		}

		//查询总计
		private void serchTotal()
		{
			if (MemModelDataLists != null && MemModelDataLists.Count > 0)
			{
				// The totals row has no MemItemRecord, and its CzMoney is CcMoney.ToString()
				// without "f2", e.g. 10.5 and 20 give "30.5".
				DataGridMemberRevocationSetting total = new DataGridMemberRevocationSetting();
				total.CardNo = "合计：";
				total.CcMoney = MemModelDataLists.Sum(p => p.CcMoney);
				total.CzTotal = MemModelDataLists.Sum(p => p.CzTotalTime).ToString();
				total.CzMoney = total.CcMoney.ToString();//总和
				total.ChargeTimes = MemModelDataLists.Sum(p => p.ChargeTimes);
				total.DateTimeStr = "";
				MemModelDataLists.Add(total);
			}
		}

		//加载付款方式
		private void AllocationComboPaymentWay()
		{
			// "全部" is added first so it sits at index 0, the index row building treats as no
			// filter.
			this.comboBoxPaymentWay.Items.Add("全部");//全部付款方式
			var payList = CashierWayManager.Instance.GetCashierWayModelList();
			if (payList != null && payList.Count > 0)
			{
				payList = payList.Where(p => p.i_payment_type != 6).ToList();//去掉礼券类型：6
				if (payList != null && payList.Count > 0)
				{
					foreach (var item in payList)
					{
						this.comboBoxPaymentWay.Items.Add(item.v_payment_way);
					}
				}
			}
			comboBoxPaymentWay.SelectedIndex = 0;
		}

		private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Clears the detail grid when nothing is selected or the totals row, which has no
			// source record, is selected.
			if (SelectMemModelData == null || SelectMemModelData.MemItemRecord == null)
			{
				TzxDataGrid.ItemsSource = null;
				return;
			}
			var rechargeTimeRecord = MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(SelectMemModelData.MemItemRecord.pk);
			// Uses the same positive-count filter as ChargeTimes, so the detail lines add up to
			// the row's count.
			TzxDataGrid.ItemsSource = rechargeTimeRecord.Where(p => p.i_good_time > 0);
		}

		private void txtSearch_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				CPSearch(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, txtSearch.Text.Trim());
			}
		}

		private void btnExport_Click(object sender, RoutedEventArgs e)
		{
			// Passes the main grid, including its totals row, and the LoadingMask element to
			// ExportDataHelper.
			ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);
		}
	}
}
