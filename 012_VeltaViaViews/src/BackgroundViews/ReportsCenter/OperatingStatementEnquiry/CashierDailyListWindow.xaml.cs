/*
 * Shows a per-day summary of checkouts, orders, payments and member recharges over the chosen date
 * range, for one cashier or, with a negative operator key, for all operators. A query goes through
 * initData, which fetches the daily model on a worker thread and then, on the dispatcher, runs
 * SetDataTable and then SetDataGrid. SetDataTable calls CusDateColumns, which reloads the five
 * record lists held in fields, filters them by operator and returns the sorted distinct day
 * strings. It then fills a DataTable and the matching header_template with fixed columns and one
 * column per payment kind, one row per day, plus a totals row. SetDataGrid creates a fresh grid,
 * InitColumns builds its columns from that template, and the grid is bound to the table; export
 * and the summary labels use these results.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using QuaviNex.Log;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.Login;
using GarviTro.BLL.MemberManagement;
using GarviTro.VersionManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Models.DataGrids;
using VeltaVia.Models.DataGrids.Themes;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry
{
	public partial class CashierDailyListWindow : WindowBase
	{
		/// <summary>
		/// Backing field for IsBusyVisibility; initData sets it to Visible when a query starts and
		/// back to Collapsed when the query finishes or fails.
		/// </summary>
		private Visibility _isBusyVisibility;
		/// <summary>
		/// Filled by initData from GetCashierDaily; within this window it is otherwise read only by
		/// btnPrint_Click, as the guard against printing nothing.
		/// </summary>
		private List<CashierDailyModel> _cashierDailyModelList;
		private List<CashierDailyModel> _list;
		/// <summary>
		/// Accounts offered in the cashier combo box; Window_Loaded appends the login account list
		/// to it.
		/// </summary>
		private List<base_user_account> _userModelList;
		/// <summary>
		/// The five record lists below are replaced on each query by CusDateColumns and then read
		/// by SetDataTable, so CusDateColumns must run first; the constructor gives them empty
		/// lists.
		/// </summary>
		private List<bill_checkout_info> checkout_infoList;
		private List<bill_order_data> order_dataList;
		private List<bill_payment> paymentList;
		private List<mem_recharge_record> recordMemRechargeList;
		private List<mem_recharge_time_record> recordTimeList;

		/// <summary>
		/// Rebuilt by SetDataGrid on every query; btnExportData_Click exports whichever grid was
		/// built last.
		/// </summary>
		private DataGridTitleSpan dataGrid_title;
		/// <summary>
		/// Rebuilt by SetDataTable on every query; its columns are added without a type, so they
		/// hold strings, and the totals code parses those strings back into numbers.
		/// </summary>
		private DataTable DataSource;
		/// <summary>
		/// Column descriptions kept in step with DataSource: each PropertyName equals a DataSource
		/// column name, because InitColumns binds each column by that name.
		/// </summary>
		private List<HeaderTemplate> header_template;

		/// <summary>
		/// Raises change notification so the busy indicator follows the query; initData sets it
		/// both on the UI thread and from the dispatcher callbacks.
		/// </summary>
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

		/// <summary>
		/// Assigned from the worker thread in initData, so its change notification is raised off
		/// the UI thread.
		/// </summary>
		public List<CashierDailyModel> CashierDailyModelList
		{
			get
			{
				return _cashierDailyModelList;
			}
			set
			{
				_cashierDailyModelList = value;
				OnPropertyChanged("CashierDailyModelList");
			}
		}

		public List<base_user_account> UserModelList
		{
			get
			{
				return _userModelList;
			}
			set
			{
				_userModelList = value;
				OnPropertyChanged("UserModelList");
			}
		}

		/// <summary>
		/// All lists are created before InitializeComponent, so anything the XAML binds to already
		/// exists.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CashierDailyListWindow()
		{
			_cashierDailyModelList = new List<CashierDailyModel>();
			_list = new List<CashierDailyModel>();
			_userModelList = new List<base_user_account>();
			checkout_infoList = new List<bill_checkout_info>();
			order_dataList = new List<bill_order_data>();
			paymentList = new List<bill_payment>();
			recordMemRechargeList = new List<mem_recharge_record>();
			recordTimeList = new List<mem_recharge_time_record>();
			dataGrid_title = new DataGridTitleSpan();
			DataSource = null;
			header_template = null;
			InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Adaptive runs first so the hidden controls are hidden before the first query fills
			// the labels.
			Adaptive();
			dtpStartDate.SelectedDateTime = DateTime.Today;
			dtpEndDate.SelectedDateTime = DateTime.Now;
			// Start and end are first set to midnight today and to now, and are then passed
			// through GetMarketingTime, with true for the start and false for the end.
			dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
			dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
			List<base_user_account> list = LoginManager.Instance.GetAccountModelList();
			UserModelList.AddRange(list);
			// Selecting the first account gives the initial query an operator key; the combo value
			// is parsed as an int, and CusDateColumns reads a negative key as all operators.
			cmbCashier.SelectedIndex = 0;
			initData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, int.Parse(cmbCashier.SelectedValue.ToString()));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void initData(DateTime startTime, DateTime endTime, int userPk)
		{
			// Removes the previous grid at once and shows the busy indicator while the new data
			// loads.
			spDataGrid.Children.Clear();
			IsBusyVisibility = Visibility.Visible;
			// Only GetCashierDaily runs on the worker thread. SetDataTable reads the combo box and
			// pickers and builds controls, so it runs in the dispatcher callback, and its own data
			// calls in CusDateColumns run on the UI thread as well.
			Task.Factory.StartNew(delegate
			{
				try
				{
					CashierDailyModelList = BillsManager.Instance.GetCashierDaily(startTime, endTime, userPk);
					// Background priority lets pending input and rendering run before the table is
					// built.
					Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)delegate
					{
						// Cleared again because a query started in the meantime may have added its
						// grid; each callback clears before adding, so only the last grid stays.
						spDataGrid.Children.Clear();
						// SetDataTable must come before SetDataGrid, since it creates the
						// DataSource and header_template that SetDataGrid binds.
						this.SetDataTable();
						SetDataGrid();
						IsBusyVisibility = Visibility.Collapsed;
					});
				}
				catch (Exception ex)
				{
					// The inner exception's message is preferred when there is one, since it
					// usually names the underlying cause; the same text goes to the log and to the
					// message box.
					string text = ((ex.InnerException == null) ? ex.Message : ex.InnerException.Message);
					LogHelper.WriteErrorLog(typeof(CashierDailyListWindow), "CashierDailyListWindow初始化数据错误：" + text, ex);
					// The busy indicator is reset and the message is shown on the dispatcher
					// because this catch runs on the worker thread.
					Application.Current.Dispatcher.BeginInvoke((Action)delegate
					{
						IsBusyVisibility = Visibility.Collapsed;
						MessageBoxHelper.ShowMessageBoxInfo("查询数据失败：" + text, "提示");
					});
				}
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetDataGrid()
		{
			try
			{
				// A new grid is built for every query rather than reused; it is sized from the
				// panel's current rendered size, less 10 pixels of height.
				dataGrid_title = new DataGridTitleSpan();
				dataGrid_title.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
				dataGrid_title.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
				dataGrid_title.IsReadOnly = true;
				dataGrid_title.FontSize = 16.0;
				dataGrid_title.Width = spDataGrid.ActualWidth;
				dataGrid_title.Height = spDataGrid.ActualHeight - 10.0;
				spDataGrid.Children.Add(dataGrid_title);
				// Relies on header_template and DataSource from the SetDataTable call just before;
				// if those were never built, the exception is logged by the catch below and no
				// rows are bound.
				this.InitColumns(dataGrid_title, header_template);
				dataGrid_title.ItemsSource = DataSource.DefaultView;
			}
			catch (Exception ex)
			{
				string text = ((ex.InnerException == null) ? ex.Message : ex.InnerException.Message);
				LogHelper.WriteErrorLog(typeof(CashierDailyListWindow), "运营汇总：" + text, ex);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitColumns(DataGrid tmp_dg, List<HeaderTemplate> tmp_header)
		{
			tmp_dg.Columns.Clear();
			// Orders a local copy by ColmunIndex, so columns appear in index order whatever order
			// the list was built in; the caller's list is not reordered.
			tmp_header = tmp_header.OrderBy((HeaderTemplate it) => it.ColmunIndex).ToList();
			foreach (HeaderTemplate tmp_header_temp in tmp_header)
			{
				DataGridTextColumn dataGridTextColumn = new DataGridTextColumn();
				dataGridTextColumn.Header = tmp_header_temp.HeaderName;
				Binding binding = new Binding();
				binding.Path = new PropertyPath(tmp_header_temp.PropertyName);
				// A format is applied only when one is given, and it is trimmed first;
				// SetDataTable sets none, so values appear as their stored strings.
				if (!string.IsNullOrEmpty(tmp_header_temp.PropertyFormat))
				{
					binding.StringFormat = tmp_header_temp.PropertyFormat.Trim();
				}
				dataGridTextColumn.Binding = binding;
				// "Pixel" and "*" select a fixed or star width taken from ColmunWidth; any other
				// value gives an Auto width, with the width number left at 0.
				DataGridLengthUnitType unitType = DataGridLengthUnitType.Auto;
				double num = 0.0;
				if (tmp_header_temp.ColmunUnitType == "Pixel")
				{
					unitType = DataGridLengthUnitType.Pixel;
					num = tmp_header_temp.ColmunWidth;
				}
				else if (tmp_header_temp.ColmunUnitType == "*")
				{
					unitType = DataGridLengthUnitType.Star;
					num = tmp_header_temp.ColmunWidth;
				}
				// Negative widths are clamped to 0 before building the DataGridLength.
				if (num < 0.0)
				{
					num = 0.0;
				}
				dataGridTextColumn.Width = new DataGridLength(num, unitType);
				// With the widths SetDataTable uses (Pixel, 1), this 50-pixel minimum decides the
				// actual column width.
				dataGridTextColumn.MinWidth = 50.0;
				tmp_dg.Columns.Add(dataGridTextColumn);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetDataTable()
		{
			try
			{
				// Besides the day list, this call reloads and operator-filters the shared record
				// lists that the rest of this method reads.
				List<string> source = this.CusDateColumns(int.Parse(cmbCashier.SelectedValue.ToString()));
				DateTime startTime = dtpStartDate.SelectedDateTime;
				DateTime endTime = dtpEndDate.SelectedDateTime;
				List<bill_checkout_info> dayCheckouts = null;
				List<bill_order_data> dayOrders = null;
				List<bill_payment> dayPayments = null;
				// Looks up the selected cashier's account, whose number and name fill every row;
				// the combo value is parsed again here instead of reusing initData's userPk.
				base_user_account account = (from it in LoginManager.Instance.GetAccountModelList()
				where it.pk == int.Parse(cmbCashier.SelectedValue.ToString())
					select it).FirstOrDefault();
				List<mem_recharge_record> dayRecharges = null;
				List<mem_recharge_time_record> dayTimeRecharges = null;
				// The switches below compare against this literal, so the branch that works per
				// calendar day is the one taken.
				string softVersion = "维修升级";
				DataSource = new DataTable();
				header_template = new List<HeaderTemplate>();
				// num is both the running column index for header_template and, after being reset
				// further down, the row counter.
				int num = 0;
				header_template.Clear();
				header_template.Add(new HeaderTemplate
				{
					ColmunIndex = num,
					ColmunSpan = 0,
					PropertyName = "no",
					ColmunUnitType = "Pixel",
					ColmunWidth = 1,
					HeaderName = "序号"
				});
				DataSource.Columns.Add("no");
				header_template.Add(new HeaderTemplate
				{
					ColmunIndex = ++num,
					ColmunSpan = 0,
					PropertyName = "userNo",
					ColmunUnitType = "Pixel",
					ColmunWidth = 1,
					HeaderName = "员工工号"
				});
				DataSource.Columns.Add("userNo");
				header_template.Add(new HeaderTemplate
				{
					ColmunIndex = ++num,
					ColmunSpan = 0,
					PropertyName = "userName",
					ColmunUnitType = "Pixel",
					ColmunWidth = 1,
					HeaderName = "员工名称"
				});
				DataSource.Columns.Add("userName");
				header_template.Add(new HeaderTemplate
				{
					ColmunIndex = ++num,
					ColmunSpan = 0,
					PropertyName = "Date",
					ColmunUnitType = "Pixel",
					ColmunWidth = 1,
					HeaderName = "营业日期"
				});
				DataSource.Columns.Add("Date");
				header_template.Add(new HeaderTemplate
				{
					ColmunIndex = ++num,
					ColmunSpan = 0,
					PropertyName = "viewTimes",
					ColmunUnitType = "Pixel",
					ColmunWidth = 1,
					HeaderName = "开台次数"
				});
				DataSource.Columns.Add("viewTimes");
				header_template.Add(new HeaderTemplate
				{
					ColmunIndex = ++num,
					ColmunSpan = 0,
					PropertyName = "viewTerm",
					ColmunUnitType = "Pixel",
					ColmunWidth = 1,
					HeaderName = "翻台率"
				});
				DataSource.Columns.Add("viewTerm");
				header_template.Add(new HeaderTemplate
				{
					ColmunIndex = ++num,
					ColmunSpan = 0,
					PropertyName = "receivableMoney",
					ColmunUnitType = "Pixel",
					ColmunWidth = 1,
					HeaderName = "应收金额"
				});
				DataSource.Columns.Add("receivableMoney");
				header_template.Add(new HeaderTemplate
				{
					ColmunIndex = ++num,
					ColmunSpan = 0,
					PropertyName = "cyMoney",
					ColmunUnitType = "Pixel",
					ColmunWidth = 1,
					HeaderName = "抽佣金额"
				});
				DataSource.Columns.Add("cyMoney");
				header_template.Add(new HeaderTemplate
				{
					ColmunIndex = ++num,
					ColmunSpan = 0,
					PropertyName = "maliMoney",
					ColmunUnitType = "Pixel",
					ColmunWidth = 1,
					HeaderName = "实收金额"
				});
				DataSource.Columns.Add("maliMoney");
				header_template.Add(new HeaderTemplate
				{
					ColmunIndex = ++num,
					ColmunSpan = 0,
					PropertyName = "zkMoney",
					ColmunUnitType = "Pixel",
					ColmunWidth = 1,
					HeaderName = "折扣金额"
				});
				DataSource.Columns.Add("zkMoney");
				header_template.Add(new HeaderTemplate
				{
					ColmunIndex = ++num,
					ColmunSpan = 0,
					PropertyName = "yhMoney",
					ColmunUnitType = "Pixel",
					ColmunWidth = 1,
					HeaderName = "优惠金额"
				});
				DataSource.Columns.Add("yhMoney");
				header_template.Add(new HeaderTemplate
				{
					ColmunIndex = ++num,
					ColmunSpan = 0,
					PropertyName = "jmfjMoney",
					ColmunUnitType = "Pixel",
					ColmunWidth = 1,
					HeaderName = "减免分记"
				});
				DataSource.Columns.Add("jmfjMoney");
				// Collects the distinct non-empty payment-way names from payments and the pay-kind
				// names from both recharge lists. Recharge kinds come first, then time-recharge
				// kinds, then payment ways, and a final GroupBy removes repeats while keeping
				// first appearance. Example: recharge kinds [Card, Transfer] and payment ways
				// [Cash, Card] give [Card, Transfer, Cash].
				var paymentKinds = (from e in (from it in paymentList
				where !string.IsNullOrEmpty(it.v_cashierway_name)
				select it).GroupBy((bill_payment it) => it.v_cashierway_name)
				select new
				{
					name = e.Key
				}).ToList();
				var payKinds = (from e in (from it in recordMemRechargeList
				where !string.IsNullOrEmpty(it.v_pay_kind_name)
				select it).GroupBy((mem_recharge_record it) => it.v_pay_kind_name)
				select new
				{
					name = e.Key
				}).ToList();
				payKinds.AddRange((from e in (from it in recordTimeList
				where !string.IsNullOrEmpty(it.v_pay_kind_name)
				select it).GroupBy((mem_recharge_time_record it) => it.v_pay_kind_name)
				select new
				{
					name = e.Key
				}).ToList());
				payKinds.AddRange(paymentKinds);
				payKinds = (from e in payKinds.GroupBy(it => it.name)
				select new
				{
					name = e.Key
				}).ToList();
				DataRow dataRow;
				foreach (var payKind in payKinds)
				{
					// The column name replaces "扣款" with "余额", while the header keeps the original
					// name; the same replacement is repeated wherever these columns are read or
					// written.
					string columnName = payKind.name.Replace("扣款", "余额");
					header_template.Add(new HeaderTemplate
					{
						ColmunIndex = ++num,
						ColmunSpan = 0,
						PropertyName = columnName.ToString(),
						ColmunUnitType = "Pixel",
						ColmunWidth = 1,
						HeaderName = payKind.name
					});
					DataSource.Columns.Add(columnName.ToString());
				}
				dataRow = null;
				// num restarts at 0 so it now numbers the day rows.
				num = 0;
				foreach (string item in source)
				{
					dataRow = DataSource.NewRow();
					switch (softVersion)
					{
					case "维修升级":
					{
						// Each day string "yyyy-MM-dd" becomes a window from 00:00:00 to 23:59:59
						// of that day. The lists were already limited to the query range, so the
						// first and last days only hold records inside that range.
						DateTime dateTime = Convert.ToDateTime(item);
						startTime = Convert.ToDateTime(dateTime.ToString("yyyy-MM-dd 00:00:00"));
						dateTime = Convert.ToDateTime(item);
						endTime = Convert.ToDateTime(dateTime.ToString("yyyy-MM-dd 23:59:59"));
						break;
					}
					case "年度":
					{
						startTime = Convert.ToDateTime(item + " 00:00:00");
						endTime = Convert.ToDateTime(item + " 23:59:59");
						break;
					}
					case "月度":
					{
						DateTime dateTime = Convert.ToDateTime(item);
						startTime = Convert.ToDateTime(dateTime.ToString("yyyy-MM-01 00:00:00"));
						dateTime = Convert.ToDateTime(item).AddDays(1 - Convert.ToDateTime(item).Day).Date.AddMonths(1).AddSeconds(-1.0);
						endTime = Convert.ToDateTime(dateTime.ToString("yyyy-MM-dd 23:59:59"));
						break;
					}
					}
					// Each list is filtered to the day by its own time field, inclusive at both
					// ends; records whose nullable time is empty never match.
					dayCheckouts = (from it in checkout_infoList
					where it.t_create_time >= startTime && it.t_create_time <= endTime
						select it).ToList();
					dayOrders = (from it in order_dataList
					where it.t_pay_time >= startTime && it.t_pay_time <= endTime
						select it).ToList();
					dayPayments = (from it in paymentList
					where it.t_time >= startTime && it.t_time <= endTime
						select it).ToList();
					dayRecharges = (from it in recordMemRechargeList
					where it.t_pay_time >= startTime && it.t_pay_time <= endTime
						select it).ToList();
					// Time recharges without a pay amount are dropped here, so the .Value reads of
					// f_pay_money below do not meet them.
					dayTimeRecharges = (from it in recordTimeList
					where it.t_pay_time >= startTime && it.t_pay_time <= endTime && it.f_pay_money.HasValue
						select it).ToList();
					List<IGrouping<string, mem_recharge_record>> rechargesByKind = (from it in dayRecharges
					group it by it.v_pay_kind_name).ToList();
					List<IGrouping<string, mem_recharge_time_record>> timeRechargesByKind = (from it in dayTimeRecharges
					group it by it.v_pay_kind_name).ToList();
					dataRow["no"] = ++num;
					dataRow["userNo"] = account.v_no;
					dataRow["userName"] = account.v_name;
					dataRow["Date"] = item;
					dataRow["viewTimes"] = dayCheckouts.Count();
					// Average actual income per checkout, rounded to 2 places, or 0 when the day
					// has no checkouts. Example: 100, 50 and 20.5 give 170.5 / 3 = 56.8333, stored
					// as 56.83.
					dataRow["viewTerm"] = ((dayCheckouts.Count != 0) ? Math.Round(dayCheckouts.Sum((bill_checkout_info it) => it.f_actual_income_money.Value) / (decimal)dayCheckouts.Count, 2) : 0.0m);
					// The money cells are written as "f2" strings; each .Value assumes the field
					// is set, and a null ends the build in the catch with only the rows added so
					// far.
					dataRow["receivableMoney"] = dayCheckouts.Sum((bill_checkout_info it) => it.f_receivable_money.Value).ToString("f2");
					// Only checkouts with a fixed discount count here, and for those the fixed
					// discount and the f_yhq_discount_money amount are added together.
					dataRow["cyMoney"] = dayCheckouts.Where((bill_checkout_info it) => it.f_fixed_discount.HasValue).Sum((bill_checkout_info it) => it.f_fixed_discount.Value + it.f_yhq_discount_money.Value).ToString("f2");
					dataRow["maliMoney"] = dayCheckouts.Sum((bill_checkout_info it) => it.f_discount_money.Value).ToString("f2");
					dataRow["zkMoney"] = dayCheckouts.Sum((bill_checkout_info it) => it.f_moling_money.Value).ToString("f2");
					// Adds the order-side f_jm_kt_room_money to the checkout-side
					// f_guest_room_yh_money.
					dataRow["yhMoney"] = (dayOrders.Sum((bill_order_data it) => it.f_jm_kt_room_money.Value) + dayCheckouts.Sum((bill_checkout_info it) => it.f_guest_room_yh_money.Value)).ToString("f2");
					dataRow["jmfjMoney"] = dayCheckouts.Sum((bill_checkout_info it) => it.f_actual_income_money.Value).ToString("f2");
					// Each payment-kind cell sums that kind's member recharges, the payments whose
					// cashier way has the same name, and that kind's time recharges. Example:
					// recharges 200, payments 35.5 and 14.5, no time recharges gives "250.00".
					// Kinds with no records that day get "0.00".
					foreach (var item2 in payKinds)
					{
						string tmpName = item2.name.Replace("扣款", "余额");
						decimal payKindMoney = default(decimal);
						IGrouping<string, mem_recharge_record> grouping = rechargesByKind.FirstOrDefault((IGrouping<string, mem_recharge_record> it) => it.Key == item2.name);
						if (grouping != null)
						{
							payKindMoney += grouping.ToList().Sum((mem_recharge_record it) => it.f_pay_money.Value);
						}
						payKindMoney += dayPayments.Where((bill_payment it) => it.v_cashierway_name == item2.name).Sum((bill_payment it) => it.f_should_income_money.Value);
						IGrouping<string, mem_recharge_time_record> grouping2 = timeRechargesByKind.FirstOrDefault((IGrouping<string, mem_recharge_time_record> it) => it.Key == item2.name);
						if (grouping2 != null)
						{
							payKindMoney += grouping2.ToList().Sum((mem_recharge_time_record it) => it.f_pay_money.Value);
						}
						dataRow[tmpName] = payKindMoney.ToString("f2");
					}
					DataSource.Rows.Add(dataRow);
				}
				// The totals row is added only after all sums are taken, so it never counts
				// itself; it is skipped when no day has data.
				if (DataSource.Rows.Count > 0)
				{
					dataRow = DataSource.NewRow();
					dataRow["Date"] = "总 计";
					double columnTotal = DataSource.AsEnumerable().Select((DataRow e) => Convert.ToDouble(e.Field<string>("receivableMoney"))).Sum();
					dataRow["receivableMoney"] = columnTotal.ToString("f2");
					columnTotal = DataSource.AsEnumerable().Select((DataRow e) => Convert.ToDouble(e.Field<string>("cyMoney"))).Sum();
					dataRow["cyMoney"] = columnTotal.ToString("f2");
					columnTotal = DataSource.AsEnumerable().Select((DataRow e) => Convert.ToDouble(e.Field<string>("maliMoney"))).Sum();
					dataRow["maliMoney"] = columnTotal.ToString("f2");
					columnTotal = DataSource.AsEnumerable().Select((DataRow e) => Convert.ToDouble(e.Field<string>("zkMoney"))).Sum();
					dataRow["zkMoney"] = columnTotal.ToString("f2");
					columnTotal = DataSource.AsEnumerable().Select((DataRow e) => Convert.ToDouble(e.Field<string>("yhMoney"))).Sum();
					dataRow["yhMoney"] = columnTotal.ToString("f2");
					columnTotal = DataSource.AsEnumerable().Select((DataRow e) => Convert.ToDouble(e.Field<string>("jmfjMoney"))).Sum();
					dataRow["jmfjMoney"] = columnTotal.ToString("f2");
					// LabelMoney is rebuilt as a "name：amount／" entry per payment kind, in
					// payKinds order, and ends with a separator.
					LabelMoney.Content = "";
					foreach (var payKindTotal in payKinds)
					{
						string totalName = payKindTotal.name.Replace("扣款", "余额");
						columnTotal = DataSource.AsEnumerable().Select((DataRow e) => Convert.ToDouble(e.Field<string>(totalName))).Sum();
						dataRow[totalName] = columnTotal.ToString("f2");
						Label labelMoney = LabelMoney;
						labelMoney.Content += $"{payKindTotal.name}：{dataRow[totalName]}／";
					}
					// num now equals the number of day rows, and both count labels show it.
					lbOperationCount.Content = num;
					lbBillsCount.Content = num;
					lbYSTotalMoney.Content = dataRow["receivableMoney"];
					lbMLTotalMoney.Content = dataRow["zkMoney"];
					lbSSTotalMoney.Content = dataRow["jmfjMoney"];
					lbYHTotalMoney.Content = dataRow["cyMoney"];
					lbZKTotalMoney.Content = dataRow["maliMoney"];
					lbJmFjTotalMoney.Content = dataRow["yhMoney"];
					DataSource.Rows.Add(dataRow);
				}
				else
				{
					// With no rows, num is still 0, and every money label is reset to "0.00".
					lbOperationCount.Content = num;
					lbBillsCount.Content = num;
					lbYSTotalMoney.Content = "0.00";
					lbMLTotalMoney.Content = "0.00";
					lbSSTotalMoney.Content = "0.00";
					lbYHTotalMoney.Content = "0.00";
					lbZKTotalMoney.Content = "0.00";
					lbJmFjTotalMoney.Content = "0.00";
					LabelMoney.Content = "";
				}
			}
			catch (Exception ex)
			{
				string text = ((ex.InnerException == null) ? ex.Message : ex.InnerException.Message);
				LogHelper.WriteErrorLog(typeof(CashierDailyListWindow), "值班汇总列表错误：" + text, ex);
			}
		}

		/// <summary>
		/// Reloads every record list for the picker range and returns the distinct "yyyy-MM-dd"
		/// strings of the days on which any of them has a record.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private List<string> CusDateColumns(int userPk)
		{
			List<string> list = new List<string>();
			DateTime startTime = dtpStartDate.SelectedDateTime;
			DateTime endTime = dtpEndDate.SelectedDateTime;
			checkout_infoList = BillsManager.Instance.GetTimeBillCheckoutInfoModelList(startTime, endTime);
			// Orders keep only statuses 2 and 3, and member recharges keep only the operation
			// types listed below, before any operator filter.
			order_dataList = (from it in BillsManager.Instance.GetTimeBillOrderDataModelList(startTime, endTime)
			where it.i_status >= 2 && it.i_status <= 3
				select it).ToList();
			paymentList = BillsManager.Instance.GetTimeBillPaymentModelList(startTime, endTime);
			recordMemRechargeList = (from it in MemberProfileManager.Instance.getTimeHyczModelList(startTime, endTime)
			where it.i_operation_type == 4 || it.i_operation_type == 5 || it.i_operation_type == 6 || it.i_operation_type == 8 || it.i_operation_type == 9 || it.i_operation_type == 10 || it.i_operation_type == 20 || it.i_operation_type == 11
				select it).ToList();
			recordTimeList = MemberProfileManager.Instance.GetTimeRechargeModelList(startTime, endTime);
			// A negative key keeps every operator; zero or more keeps only that operator's records
			// in all five lists.
			if (userPk >= 0)
			{
				checkout_infoList = (from it in checkout_infoList
				where it.i_operator_pk == userPk
					select it).ToList();
				order_dataList = (from it in order_dataList
				where it.i_operator_pk == userPk
					select it).ToList();
				paymentList = (from it in paymentList
				where it.i_operator_pk == userPk
					select it).ToList();
				recordMemRechargeList = (from it in recordMemRechargeList
				where it.i_operator_pk == userPk
					select it).ToList();
				recordTimeList = (from it in recordTimeList
				where it.i_operator_pk == userPk
					select it).ToList();
			}
			string softVersion = "维修升级";
			switch (softVersion)
			{
			case "维修升级":
			{
				// Each record's day is added once, checked with Contains; check-out and recharge
				// times are nullable and read through .Value.
				foreach (bill_checkout_info item in checkout_infoList)
				{
					if (!list.Contains(item.t_create_time.Value.ToString("yyyy-MM-dd")))
					{
						list.Add(item.t_create_time.Value.ToString("yyyy-MM-dd"));
					}
				}
				foreach (bill_order_data item2 in order_dataList)
				{
					if (!list.Contains(item2.t_pay_time.ToString("yyyy-MM-dd")))
					{
						list.Add(item2.t_pay_time.ToString("yyyy-MM-dd"));
					}
				}
				foreach (bill_payment item3 in paymentList)
				{
					if (!list.Contains(item3.t_time.ToString("yyyy-MM-dd")))
					{
						list.Add(item3.t_time.ToString("yyyy-MM-dd"));
					}
				}
				foreach (mem_recharge_record item4 in recordMemRechargeList)
				{
					if (!list.Contains(item4.t_pay_time.Value.ToString("yyyy-MM-dd")))
					{
						list.Add(item4.t_pay_time.Value.ToString("yyyy-MM-dd"));
					}
				}
				foreach (mem_recharge_time_record item5 in recordTimeList)
				{
					if (!list.Contains(item5.t_pay_time.Value.ToString("yyyy-MM-dd")))
					{
						list.Add(item5.t_pay_time.Value.ToString("yyyy-MM-dd"));
					}
				}
				break;
			}
			case "年度":
			{
				foreach (bill_checkout_info item6 in checkout_infoList)
				{
					if (!list.Contains(item6.t_create_time.Value.ToString("yyyy")))
					{
						list.Add(item6.t_create_time.Value.ToString("yyyy"));
					}
				}
				foreach (bill_order_data item7 in order_dataList)
				{
					if (!list.Contains(item7.t_pay_time.ToString("yyyy")))
					{
						list.Add(item7.t_pay_time.ToString("yyyy"));
					}
				}
				foreach (bill_payment item8 in paymentList)
				{
					if (!list.Contains(item8.t_time.ToString("yyyy")))
					{
						list.Add(item8.t_time.ToString("yyyy"));
					}
				}
				foreach (mem_recharge_record item9 in recordMemRechargeList)
				{
					if (!list.Contains(item9.t_pay_time.Value.ToString("yyyy")))
					{
						list.Add(item9.t_pay_time.Value.ToString("yyyy"));
					}
				}
				foreach (mem_recharge_time_record item10 in recordTimeList)
				{
					if (!list.Contains(item10.t_pay_time.Value.ToString("yyyy")))
					{
						list.Add(item10.t_pay_time.Value.ToString("yyyy"));
					}
				}
				break;
			}
			case "月度":
			{
				foreach (bill_checkout_info item11 in checkout_infoList)
				{
					if (!list.Contains(item11.t_create_time.Value.ToString("yyyy/MM")))
					{
						list.Add(item11.t_create_time.Value.ToString("yyyy/MM"));
					}
				}
				foreach (bill_order_data item12 in order_dataList)
				{
					if (!list.Contains(item12.t_pay_time.ToString("yyyy/MM")))
					{
						list.Add(item12.t_pay_time.ToString("yyyy/MM"));
					}
				}
				foreach (bill_payment item13 in paymentList)
				{
					if (!list.Contains(item13.t_time.ToString("yyyy/MM")))
					{
						list.Add(item13.t_time.ToString("yyyy/MM"));
					}
				}
				foreach (mem_recharge_record item14 in recordMemRechargeList)
				{
					if (!list.Contains(item14.t_pay_time.Value.ToString("yyyy/MM")))
					{
						list.Add(item14.t_pay_time.Value.ToString("yyyy/MM"));
					}
				}
				foreach (mem_recharge_time_record item15 in recordTimeList)
				{
					if (!list.Contains(item15.t_pay_time.Value.ToString("yyyy/MM")))
					{
						list.Add(item15.t_pay_time.Value.ToString("yyyy/MM"));
					}
				}
				break;
			}
			}
			// Since the strings are zero-padded "yyyy-MM-dd", string order is date order, e.g.
			// "…-09-30" sorts before "…-10-01".
			list = list.OrderBy((string e) => e).ToList();
			return list;
		}

		private void btnExportData_Click(object sender, RoutedEventArgs e)
		{
			// Exports the grid built by the last SetDataGrid, then records the export in the
			// system log under the current user's name.
			ExportDataHelper.ExportDataGridSaveAs(true, dataGrid_title, LoadingMask);
			SystemLogger.InsertLoggerToSystem("导出每日交班统计清单", PublicVariables.CurrentUser.v_name + " 导出了每日交班统计清单。", 0);
		}

		private void btnSearch_Click(object sender, RoutedEventArgs e)
		{
			// Queries with whatever the pickers and combo box hold at the moment of the click.
			initData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, int.Parse(cmbCashier.SelectedValue.ToString()));
		}

		private void Window_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter in the window runs the same query as the search button.
			if (e.Key == Key.Return)
			{
				initData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, int.Parse(cmbCashier.SelectedValue.ToString()));
			}
		}

		private void cmbRangeDate_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// SelectionChanged can fire while the XAML is still loading, before the pickers exist.
			if (dtpStartDate == null || dtpEndDate == null)
			{
				return;
			}
			// Each choice runs from midnight at the start to 23:59:59 today; any other index
			// leaves the pickers unchanged, and no query runs until the user asks.
			switch (cmbSelectTime.SelectedIndex)
			{
			case 0:
				dtpStartDate.SelectedDateTime = DateTime.Today;
				dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
				break;
			case 1:
				// Yesterday, from 00:00:00 to 23:59:59.
				dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1.0).ToString("yyyy-MM-dd"));
				dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.AddDays(-1.0).ToString("yyyy-MM-dd") + " 23:59:59");
				break;
			case 2:
				// AddMonths clamps to the target month's last day, so the 31st stepping back into
				// a 30-day month starts on the 30th.
				dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd"));
				dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
				break;
			case 3:
				dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd"));
				dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
				break;
			case 4:
				dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd"));
				dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
				break;
			}
		}

		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			initData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, int.Parse(cmbCashier.SelectedValue.ToString()));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Adaptive()
		{
			// In the Bill version the named XAML column and its total label are hidden; every
			// other version leaves them visible. The columns InitColumns builds later are not
			// touched here.
			switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
			{
			case SoftVersionType.Bill:
				colJmFjMoney.Visibility = Visibility.Collapsed;
				lableJmFjTotalMoney.Visibility = Visibility.Collapsed;
				lbJmFjTotalMoney.Visibility = Visibility.Collapsed;
				break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			string reportTitle = base.Title;
			// Printing is refused when the last GetCashierDaily result is null or empty, whatever
			// the generated table holds.
			if (CashierDailyModelList == null || CashierDailyModelList.Count == 0)
			{
				MessageBoxHelper.ShowMessageBoxInfo("打印内容为空", "提示");
				return;
			}
			string rangeText = "";
			// The subtitle shows the picker range down to the minute, start and end joined by "-".
			rangeText = "查询日期：" + dtpStartDate.SelectedDateTime.ToString("yyyy年MM月dd日 HH时mm分");
			rangeText = rangeText + "-" + dtpEndDate.SelectedDateTime.ToString("yyyy年MM月dd日 HH时mm分");
			PrintReportManager.PrintDataTableForA4(dataGrid, reportTitle, rangeText, "", false, true);
		}
	}
}
