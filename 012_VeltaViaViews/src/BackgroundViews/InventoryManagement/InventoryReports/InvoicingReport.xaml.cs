/*
 * Builds a stock movement report window with one row per inventory-managed goods item. Each row
 * holds purchases, returns, damage, use, gifts, stock-check offsets, transfers in and out, sales,
 * closing quantity and opening quantity for a chosen date range, warehouse and goods type. On
 * load, LoadWarehouseData fills the filters and caches the goods list and every stock record. A
 * background task then builds the goods dictionary and posts RefreshData to the UI dispatcher.
 * RefreshData queries purchase, check and transfer items for the range, computes every row against
 * the cached data, and sums closing quantities into TotalNumber. Search buttons only post another
 * RefreshData, while export and print work on the grid as it is shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using QuaviNex.Log;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.InventoryManagement;
using VeltaVia.Modules;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.InventoryOperation;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Models.Model;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.InventoryReports
{
	/// <summary>
	/// 进销存报表
	/// </summary>
	public partial class InvoicingReport : WindowBase
	{
		private ObservableCollection<inv_warehouse_info> warehouseDatas;
		private inv_warehouse_info selectWarehouseItem;
		private ObservableCollection<InventoryReportModel> reportsDatas;
		private decimal totalNumber;
		private List<base_goods_type> goodTypeList;
		private base_goods_type goodTypeModel;
		/// <summary>
		/// Keyed by goods pk; its value is subtracted from the closing quantity to give LastNumber.
		/// Each refresh replaces the whole dictionary instead of merging into it.
		/// </summary>
		private Dictionary<int, decimal> GoodsNumDic;
		/// <summary>
		/// After LoadWarehouseData this holds only goods whose i_manage_inv is 1. The search and
		/// type filters in RefreshData start from this list.
		/// </summary>
		private List<base_goods_info> GoodsDatas;
		/// <summary>
		/// Every stock record, read once when the window loads. Refreshes filter this cached list
		/// and never re-read it, so closing quantities reflect the records as they were when the
		/// window opened.
		/// </summary>
		private List<inv_warehouse_num_records> InvRecordsDatas;
		/// <summary>
		/// Replaced on every RefreshData by the purchase items for the chosen range and warehouse.
		/// </summary>
		private List<inv_purchase_stor_item> InvPurchaseStorDatas;
		private List<InventoryReportModel> InvoicingDatas;

		/// <summary>
		/// 仓库列表
		/// </summary>
		public ObservableCollection<inv_warehouse_info> WarehouseDatas
		{
			get
			{
				return this.warehouseDatas;
			}
			set
			{
				this.warehouseDatas = value;
				base.OnPropertyChanged(nameof(WarehouseDatas));
			}
		}

		/// <summary>
		/// 选中的仓库
		/// </summary>
		public inv_warehouse_info SelectWarehouseItem
		{
			get
			{
				return this.selectWarehouseItem;
			}
			set
			{
				this.selectWarehouseItem = value;
				base.OnPropertyChanged(nameof(SelectWarehouseItem));
			}
		}

		/// <summary>
		/// 报表数据
		/// </summary>
		public ObservableCollection<InventoryReportModel> ReportsDatas
		{
			get
			{
				return this.reportsDatas;
			}
			set
			{
				this.reportsDatas = value;
				base.OnPropertyChanged(nameof(ReportsDatas));
			}
		}

		/// <summary>
		/// 结存数量合计
		/// </summary>
		public decimal TotalNumber
		{
			get
			{
				return this.totalNumber;
			}
			set
			{
				this.totalNumber = value;
				base.OnPropertyChanged(nameof(TotalNumber));
			}
		}

		/// <summary>
		/// 商品类型列表
		/// </summary>
		public List<base_goods_type> GoodTypeList
		{
			get
			{
				return this.goodTypeList;
			}
			set
			{
				this.goodTypeList = value;
				base.OnPropertyChanged(nameof(GoodTypeList));
			}
		}

		/// <summary>
		/// 选中的商品类型
		/// </summary>
		public base_goods_type GoodTypeModel
		{
			get
			{
				return this.goodTypeModel;
			}
			set
			{
				this.goodTypeModel = value;
				base.OnPropertyChanged(nameof(GoodTypeModel));
			}
		}

		/// <summary>
		/// The collections are created before InitializeComponent, so bindings and the LINQ in
		/// RefreshData find empty lists rather than null ones. warehouseDatas stays null until
		/// LoadWarehouseData assigns it.
		/// </summary>
		public InvoicingReport()
		{
			this.reportsDatas = new ObservableCollection<InventoryReportModel>();
			this.GoodsNumDic = new Dictionary<int, decimal>();
			this.goodTypeList = new List<base_goods_type>();
			this.GoodsDatas = new List<base_goods_info>();
			this.InvRecordsDatas = new List<inv_warehouse_num_records>();
			this.InvPurchaseStorDatas = new List<inv_purchase_stor_item>();
			this.InvoicingDatas = new List<InventoryReportModel>();
			this.InitializeComponent();
		}

		/// <summary>
		/// 关闭
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnCancle_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// 导出
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnExport_Click(object sender, RoutedEventArgs e)
		{
			ExportDataHelper.ExportDataGridSaveAs(true, this.zenrarenDataGrid, null);
			// Writes the log entry after the export call, using the name of
			// PublicVariables.CurrentUser.
			SystemLogger.InsertLoggerToSystem("进销存统计报表导出", PublicVariables.CurrentUser.v_name + "导出了进销存统计报表", 0);
		}

		/// <summary>
		/// 加载仓库信息数据
		/// </summary>
		private void LoadWarehouseData()
		{
			try
			{
				// The first type returned becomes the selected filter. RefreshData treats a
				// selected type whose v_no is "0" as no type filter.
				this.GoodTypeList = GoodsManagement.Instance.GetTypeModelList(1);
				if (this.GoodTypeList != null && this.GoodTypeList.Count > 0)
				{
					this.GoodTypeModel = this.GoodTypeList.FirstOrDefault<base_goods_type>();
				}
				List<inv_warehouse_info> warehouseList = InventoryManager.Instance.GetWarehouseModelList();
				this.WarehouseDatas = new ObservableCollection<inv_warehouse_info>(warehouseList);
				// The first warehouse is selected by default. Its v_parent_no later decides
				// whether RefreshData reports on all warehouses or on this one alone.
				this.SelectWarehouseItem = this.WarehouseDatas.FirstOrDefault<inv_warehouse_info>();
				if (warehouseList == null || warehouseList.Count == 0)
				{
					// With no warehouses, the start date moves back seven days from now,
					// overriding the today default set in window_Loaded.
					this.dateStart.SelectedDate = new DateTime?(DateTime.Now.AddDays(-7.0));
				}
				else
				{
					// Only warehouses whose v_parent_no is not "-1" count here. The start date
					// becomes the date of the earliest creation time, with the time cut off by the
					// short-date round trip. LINQ sorts a null DateTime? before every value, so
					// one warehouse without a creation time comes first and the start date stays
					// at today.
					List<inv_warehouse_info> childWarehouses = (from e in warehouseList
					where e.v_parent_no != "-1"
					select e).ToList<inv_warehouse_info>();
					if (childWarehouses != null && childWarehouses.Count > 0)
					{
						inv_warehouse_info earliest = (from e in childWarehouses
						orderby e.t_create_time
						select e).FirstOrDefault<inv_warehouse_info>();
						if (earliest.t_create_time != null)
						{
							DateTime value = (from e in childWarehouses
							orderby e.t_create_time
							select e).FirstOrDefault<inv_warehouse_info>().t_create_time.Value;
							this.dateStart.SelectedDate = new DateTime?(Convert.ToDateTime(value.ToShortDateString()));
						}
					}
				}
				// Records and goods load after the filters. An exception above skips them, leaving
				// the constructor's empty lists, so the report then has no rows.
				this.InvRecordsDatas = InventoryManager.Instance.GetInvRecordsModelList();
				this.GoodsDatas = GoodsManagement.Instance.GetGoodsModelList();
				if (this.GoodsDatas != null && this.GoodsDatas.Count > 0)
				{
					// A null i_manage_inv counts as 0 and is dropped.
					this.GoodsDatas = (from e in this.GoodsDatas
					where e.i_manage_inv.GetValueOrDefault() == 1
					select e).ToList<base_goods_info>();
				}
			}
			catch (Exception ex)
			{
				// The logged text uses the inner exception's message when one exists.
				string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
				LogHelper.WriteErrorLog(typeof(InvoicingReport), "加载仓库信息数据失败" + msg, ex);
			}
		}

		/// <summary>
		/// 加载商品类型
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void window_Loaded(object sender, RoutedEventArgs e)
		{
			// Today is set first because LoadWarehouseData may then move the start date earlier.
			this.dateStart.SelectedDate = new DateTime?(Convert.ToDateTime(DateTime.Now.ToShortDateString()));
			this.dateEnd.SelectedDate = new DateTime?(DateTime.Now);
			this.LoadWarehouseData();
			// startTime is rebuilt from the current date, not read from dateStart. The first
			// dictionary therefore covers today even when LoadWarehouseData has moved the start
			// date.
			DateTime startTime = Convert.ToDateTime(DateTime.Now.ToShortDateString());
			DateTime now = this.dateEnd.SelectedDate.Value;
			DateTime endTime = now.AddDays(1.0).AddSeconds(-1.0);
			// Only the dictionary query runs on the worker thread. RefreshData reads the date
			// pickers and fills the bound collection, so it is sent back to the UI thread.
			Task.Factory.StartNew(delegate()
			{
				// The net-change dictionary is first built on load, for today from midnight to
				// 23:59:59. Each refresh rebuilds it for the picked dates.
				this.GoodsNumDic = InventoryHelper.GetTotalGoodsDicData(startTime, endTime);
				this.RefreshInvoicingReport();
			});
		}

		/// <summary>
		/// 刷新报表信息
		/// </summary>
		private void RefreshInvoicingReport()
		{
			// Posts RefreshData at Background priority, so callers on worker threads return at
			// once and the rebuild runs after pending UI work. Several quick clicks queue several
			// full rebuilds, one after another.
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(this.RefreshData));
		}

		/// <summary>
		/// 获取指定数据
		/// </summary>
		/// <param name="datas"></param>
		/// <param name="goods_pk"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		private decimal GetRecordDatasNum(List<inv_warehouse_num_records> datas, int warehouse, EInvRecordsType type, int goods_pk, bool isInOrOut = true)
		{
			// Sums f_stor_item_money over InvRecordsDatas records of the given type and goods. The
			// records are limited to the warehouse unless warehouse is 0. Inventory-type records
			// are further split by the sign of f_change_num, chosen by isInOrOut.
			decimal total = 0.0M;
			if (datas == null)
			{
				return 0.0M;
			}
			int type2 = (int)type;
			if (warehouse == 0)
			{
				datas = (from e in this.InvRecordsDatas
				where e.i_type == new int?(type2) && e.i_goods == new int?(goods_pk)
				select e).ToList<inv_warehouse_num_records>();
			}
			else if (type == EInvRecordsType.InventoryType)
			{
				if (isInOrOut)
				{
					datas = (from e in this.InvRecordsDatas
					where e.i_warehouse == new int?(warehouse) && e.i_type == new int?(type2) && e.i_goods == new int?(goods_pk) && e.f_change_num >= 0M
					select e).ToList<inv_warehouse_num_records>();
				}
				else
				{
					datas = (from e in this.InvRecordsDatas
					where e.i_warehouse == new int?(warehouse) && e.i_type == new int?(type2) && e.i_goods == new int?(goods_pk) && e.f_change_num <= 0M
					select e).ToList<inv_warehouse_num_records>();
				}
			}
			else
			{
				datas = (from e in this.InvRecordsDatas
				where e.i_warehouse == new int?(warehouse) && e.i_type == new int?(type2) && e.i_goods == new int?(goods_pk)
				select e).ToList<inv_warehouse_num_records>();
			}
			if (datas == null)
			{
				return 0m;
			}
            datas.ForEach(delegate (inv_warehouse_num_records e)
            {
                // A null money value is written back as 0 on the record itself, which also changes
                // the cached InvRecordsDatas.
                if (e.f_stor_item_money == null)
                {
                    e.f_stor_item_money = 0m;
                }
                total += e.f_stor_item_money.Value;
            });
			return total;
		}

		/// <summary>
		/// Sums f_change_num over the records in datas that match the record type and the key tests
		/// below. A goods_pk of 0 drops the i_warehouse test.
		/// </summary>
		private decimal GetRecordNum(List<inv_warehouse_num_records> datas, int goods_pk, EInvRecordsType type, int warehouse, bool isInOrOut = true)
		{
			decimal nums = 0.0M;
			if (datas == null)
			{
				return 0.0M;
			}
			int type2 = (int)type;
			List<inv_warehouse_num_records> new_datas = new List<inv_warehouse_num_records>();
			if (goods_pk == 0)
			{
				new_datas = (from e in datas
				where e.i_type == new int?(type2) && e.i_goods == new int?(warehouse)
				select e).ToList<inv_warehouse_num_records>();
			}
			else if (type == EInvRecordsType.InventoryType)
			{
				// Inventory-type records split by sign: true keeps changes of 0 or more, false
				// keeps 0 or less. A change of exactly 0 passes both and adds nothing.
				if (isInOrOut)
				{
					new_datas = (from e in datas
					where e.i_warehouse == new int?(goods_pk) && e.i_type == new int?(type2) && e.i_goods == new int?(warehouse) && e.f_change_num >= 0M
					select e).ToList<inv_warehouse_num_records>();
				}
				else
				{
					new_datas = (from e in datas
					where e.i_warehouse == new int?(goods_pk) && e.i_type == new int?(type2) && e.i_goods == new int?(warehouse) && e.f_change_num <= 0M
					select e).ToList<inv_warehouse_num_records>();
				}
			}
			else
			{
				new_datas = (from e in datas
				where e.i_warehouse == new int?(goods_pk) && e.i_type == new int?(type2) && e.i_goods == new int?(warehouse)
				select e).ToList<inv_warehouse_num_records>();
			}
			if (new_datas == null)
			{
				return 0.0M;
			}
			new_datas.ForEach(delegate (inv_warehouse_num_records e)
			{
				// A null f_change_num makes .Value throw InvalidOperationException.
				nums += e.f_change_num.Value;
			});
			return nums;
		}

		/// <summary>
		/// 获取入库金额和数量
		/// </summary>
		private decimal GetPurchaseNum(List<inv_purchase_stor_item> datas, EPurchaseType type, int goods, bool hasProduction = false, bool isMoney = false)
		{
			decimal nums = 0.0M;
			if (datas == null)
			{
				return 0.0M;
			}
			int type2 = (int)type;
			List<inv_purchase_stor_item> new_datas = new List<inv_purchase_stor_item>();
			// Keeps items of the given document type for one goods pk, then sums a single field.
			new_datas = (from e in datas
			where e.i_document_type == type2 && e.i_goods_pk == new int?(goods)
			select e).ToList<inv_purchase_stor_item>();
			if (new_datas == null)
			{
				return 0.0M;
			}
			// hasProduction picks the gift fields (f_give_conv_num, f_give_money) over the stored
			// ones (f_input_conv_num, f_storage_money), and isMoney picks money over quantity. For
			// example, hasProduction true with isMoney false sums f_give_conv_num.
			if (!hasProduction)
			{
				if (!isMoney)
				{
					new_datas.ForEach(delegate (inv_purchase_stor_item e)
					{
						// A null field makes .Value throw. RefreshData's catch logs it and ends
						// that refresh with only the rows added so far.
						nums += e.f_input_conv_num.Value;
					});
				}
				else
				{
					new_datas.ForEach(delegate (inv_purchase_stor_item e)
					{
						nums += e.f_storage_money.Value;
					});
				}
			}
			else if (!isMoney)
			{
				new_datas.ForEach(delegate (inv_purchase_stor_item e)
				{
					nums += e.f_give_conv_num.Value;
				});
			}
			else
			{
				new_datas.ForEach(delegate (inv_purchase_stor_item e)
				{
					nums += e.f_give_money.Value;
				});
			}
			return nums;
		}

		/// <summary>
		/// 获取盘点成本
		/// </summary>
		/// <param name="datas"></param>
		/// <param name="goods_pk"></param>
		/// <param name="hasMoney"></param>
		/// <returns></returns>
		private decimal GetInventoryCost(List<inv_inventory_check_item> datas, int goods_pk, bool hasMoney = false)
		{
			decimal nums = 0.0M;
			if (datas == null)
			{
				return 0.0M;
			}
			List<inv_inventory_check_item> new_datas = new List<inv_inventory_check_item>();
			// Sums f_offset, or f_offset_money when hasMoney is set, over the check items of one
			// goods pk.
			new_datas = (from e in datas
			where e.i_goods == new int?(goods_pk)
			select e).ToList<inv_inventory_check_item>();
			if (new_datas == null)
			{
				return 0.0M;
			}
			if (!hasMoney)
			{
				new_datas.ForEach(delegate (inv_inventory_check_item e)
				{
					nums += e.f_offset.Value;
				});
			}
			else
			{
				new_datas.ForEach(delegate (inv_inventory_check_item e)
				{
					nums += e.f_offset_money.Value;
				});
			}
			return nums;
		}

		/// <summary>
		/// 调拨成本
		/// </summary>
		/// <param name="datas"></param>
		/// <param name="goods_pk"></param>
		/// <returns></returns>
		private decimal GetTransferCost(List<inv_transfer_item> datas, int goods_pk, bool hasMoney = false)
		{
			decimal nums = 0.0M;
			if (datas == null)
			{
				return 0.0M;
			}
			List<inv_transfer_item> new_datas = new List<inv_transfer_item>();
			// Sums f_input_conv_num, or f_input_money when hasMoney is set, over the transfer
			// items of one goods pk. The same method serves both the in list and the out list.
			new_datas = (from e in datas
			where e.i_goods == new int?(goods_pk)
			select e).ToList<inv_transfer_item>();
			if (new_datas == null)
			{
				return 0.0M;
			}
			if (!hasMoney)
			{
				new_datas.ForEach(delegate (inv_transfer_item e)
				{
					nums += e.f_input_conv_num.Value;
				});
			}
			else
			{
				new_datas.ForEach(delegate (inv_transfer_item e)
				{
					nums += e.f_input_money.Value;
				});
			}
			return nums;
		}

		/// <summary>
		/// 计算报表合计
		/// </summary>
		private void CacheInvoicingTotal()
		{
			// Resets, then adds each row's SysNumber, raising PropertyChanged on every step. Rows
			// with 8 and 5 give 13.
			this.TotalNumber = 0.0M;
			foreach (InventoryReportModel x in this.ReportsDatas)
			{
				this.TotalNumber += x.SysNumber;
			}
		}

		/// <summary>
		/// 生成序列号
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void wpagrid_LoadingRow(object sender, DataGridRowEventArgs e)
		{
			// Row headers are 1-based, since GetIndex starts at 0.
			e.Row.Header = e.Row.GetIndex() + 1;
		}

		/// <summary>
		/// 搜索
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnExSearch_Click(object sender, RoutedEventArgs e)
		{
			// The task only posts RefreshData, so the dates, text and filters are read later on
			// the UI thread.
			Task.Factory.StartNew(delegate()
			{
				this.RefreshInvoicingReport();
			});
		}

		/// <summary>
		/// 即时搜索
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ZenrarenSearchTextBoxEx_OnSearch(object sender, SearchEventArgs e)
		{
			Task.Factory.StartNew(delegate()
			{
				this.RefreshInvoicingReport();
			});
		}

		/// <summary>
		/// 打印表格
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnPrint_Click(object sender, RoutedEventArgs e)
		{
			// Uses the window title as the print title.
			string title = base.Title;
			if (this.ReportsDatas == null || this.ReportsDatas.Count == 0)
			{
				MessageBoxHelper.ShowWarning("数据为空,无需打印!", "提示");
				return;
			}
			string searchDescribe = "";
			// The date line is printed only when both pickers have a value.
			if (this.dateStart.SelectedDate != null && this.dateEnd.SelectedDate != null)
			{
				searchDescribe = "开始日期：" + this.dateStart.SelectedDate.Value.ToString("yyyy年MM月dd日");
				searchDescribe = searchDescribe + "至" + this.dateEnd.SelectedDate.Value.ToString("yyyy年MM月dd日");
			}
			PrintReportManager.PrintDataTableForA4(this.zenrarenDataGrid, title, searchDescribe, "", false, true);
		}

		/// <summary>
		/// 以下是进销存数据计算体
		/// </summary>
		private void RefreshData()
		{
			try
			{
				// A new collection replaces the old one and raises PropertyChanged, so the grid
				// rebinds. Rows are then added one at a time.
				this.ReportsDatas = new ObservableCollection<InventoryReportModel>();
				// An empty picker makes .Value throw. The catch logs it and leaves the new empty
				// collection on screen.
				DateTime start = this.dateStart.SelectedDate.Value;
				DateTime end = this.dateEnd.SelectedDate.Value;
				// An end date at midnight becomes 23:59:59 of that day, so the whole end day is
				// included.
				DateTime endTime = end.AddDays(1.0).AddSeconds(-1.0);
				List<inv_warehouse_num_records> recordDatas = (from e in this.InvRecordsDatas
				where e.t_mark >= start && e.t_mark <= endTime
				select e).ToList<inv_warehouse_num_records>();
				// SetGoodsDicData runs before the dictionary is read for the same range. The
				// result replaces the dictionary built on load.
				InventoryHelper.SetGoodsDicData(start, endTime);
				this.GoodsNumDic = InventoryHelper.GetTotalGoodsDicData(start, endTime);
				// An empty search text matches every goods item, because Contains("") is true. A
				// null barcode or short code is treated as empty, but v_name is used as it is.
				string searchText = this.btnTextSearch.Text;
				IEnumerable<base_goods_info> enumerable = from e in this.GoodsDatas
				where e.v_name.Contains(searchText) || (e.v_barcode ?? "").Contains(searchText) || (e.v_short_code ?? "").Contains(searchText)
				select e;
				// ToList runs the search and type filters once, before the per-goods loop.
				if (this.GoodTypeModel != null && this.GoodTypeModel.v_no != "0")
				{
					enumerable = (from e in enumerable
					where e.i_type_pk == this.GoodTypeModel.pk
					select e).ToList<base_goods_info>();
				}
				int parentPk = 0;
				int warehouseDefault = 0;
				// parentPk stays 0, meaning all warehouses, when the selected warehouse's
				// v_parent_no is "-1". Otherwise it holds that warehouse's pk. A null selection
				// throws here and is logged.
				if (this.SelectWarehouseItem.v_parent_no != "-1")
				{
					parentPk = this.SelectWarehouseItem.pk;
				}
				// All four queries use the same range and parentPk, and each result is later
				// filtered per goods pk.
				this.InvPurchaseStorDatas = InventoryManager.Instance.GetStorItmeList(start, endTime, parentPk);
				List<inv_inventory_check_item> checkItemList = InventoryManager.Instance.GetCheckItmeList(start, endTime, parentPk);
				List<inv_transfer_item> transIList = InventoryManager.Instance.GetStorTransferListInput(start, endTime, parentPk);
				List<inv_transfer_item> transOList = InventoryManager.Instance.GetStorTransferListOut(start, endTime, parentPk);
				if (this.SelectWarehouseItem.i_default != null)
				{
					warehouseDefault = this.SelectWarehouseItem.i_default.Value;
				}
                foreach (base_goods_info goodsItem in enumerable)
                {
                    InventoryReportModel InvoicingItem = new InventoryReportModel
                    {
                        Barcode = goodsItem.v_barcode,
                        Name = goodsItem.v_name,
                        UnitName = goodsItem.v_unit_name
                    };

                    // Sales figures are filled only when reporting all warehouses or the warehouse
                    // whose i_default is 1. Other warehouses keep the model's own sale values.
                    if (parentPk == 0 || warehouseDefault == 1)
                    {
                        var saleItem = InventoryHelper.GetGoodsSaleItem(goodsItem.pk);

                        if (saleItem != null)
                        {
                            InvoicingItem.SaleNumber = saleItem.f_amount.Value;
                            InvoicingItem.SalePrice = saleItem.f_price.Value;
                            InvoicingItem.SaleMoney = saleItem.f_total_money.Value;
                        }
                    }

                    List<inv_warehouse_num_records> goodsNumList = null;
                    int goodsPk = goodsItem.pk;

                    // The goods' full record history, newest first by pk, not limited to the
                    // chosen dates. It is narrowed to one warehouse when parentPk is set.
                    if (parentPk != 0)
                    {
                        goodsNumList = (from e in this.InvRecordsDatas
                                        orderby e.pk descending
                                        select e into w
                                        where w.i_warehouse == new int?(parentPk) && w.i_goods == new int?(goodsPk)
                                        select w).ToList<inv_warehouse_num_records>();
                    }
                    else
                    {
                        goodsNumList = (from e in this.InvRecordsDatas
                                        orderby e.pk descending
                                        select e into w
                                        where w.i_goods == new int?(goodsPk)
                                        select w).ToList<inv_warehouse_num_records>();
                    }

                    // ToList never returns null, so the block below always runs, even for goods
                    // with no purchase items.
                    List<inv_purchase_stor_item> inputItems = (from e in this.InvPurchaseStorDatas
                                                               where e.i_goods_pk == new int?(goodsPk)
                                                               select e).ToList<inv_purchase_stor_item>();

                    // 进销存
                    if (inputItems != null)
                    {
                        InvoicingItem.InputNumber = this.GetPurchaseNum(inputItems, EPurchaseType.InputOrderType, goodsPk);
                        // SysMoney holds the input money only long enough to derive InputPrice
                        // below. Further down it is overwritten with closing quantity times
                        // SysPrice.
                        InvoicingItem.SysMoney = this.GetPurchaseNum(inputItems, EPurchaseType.InputOrderType, goodsPk, false, true);

                        InvoicingItem.ReturnNumber = this.GetPurchaseNum(inputItems, EPurchaseType.ReturnOrderType, goodsPk, false);
                        InvoicingItem.ReturnMoney = this.GetPurchaseNum(inputItems, EPurchaseType.ReturnOrderType, goodsPk, false, true);

                        InvoicingItem.DamagedNumber = this.GetPurchaseNum(inputItems, EPurchaseType.DamagedOrderType, goodsPk, false);
                        InvoicingItem.DamagedMoney = this.GetPurchaseNum(inputItems, EPurchaseType.DamagedOrderType, goodsPk, false, true);

                        InvoicingItem.UserNumber = this.GetPurchaseNum(inputItems, EPurchaseType.UseOrderType, goodsPk, false);
                        InvoicingItem.UserMoney = this.GetPurchaseNum(inputItems, EPurchaseType.UseOrderType, goodsPk, false, true);

                        // Gifts come from input documents too, through the gift fields selected by
                        // hasProduction.
                        InvoicingItem.GiveNumber = this.GetPurchaseNum(inputItems, EPurchaseType.InputOrderType, goodsPk, true);
                        InvoicingItem.GiveMoney = this.GetPurchaseNum(inputItems, EPurchaseType.InputOrderType, goodsPk, true, true);

                        InvoicingItem.OffsetNumber = this.GetInventoryCost(checkItemList, goodsPk);
                        InvoicingItem.OffsetMoney = this.GetInventoryCost(checkItemList, goodsPk, true);

                        InvoicingItem.TransInAccount = this.GetTransferCost(transIList, goodsPk);
                        InvoicingItem.TransInMoney = this.GetTransferCost(transIList, goodsPk, true);

                        InvoicingItem.TransOutAccount += this.GetTransferCost(transOList, goodsPk);
                        InvoicingItem.TransOutMoney = this.GetTransferCost(transOList, goodsPk, true);
                    }

                    if (goodsNumList != null && goodsNumList.Count > 0)
                    {
                        // For all warehouses, the newest record (highest pk) in each warehouse
                        // adds its f_cost_num. Latest values of 5 in one warehouse and 3 in
                        // another give SysNumber 8.
                        if (parentPk == 0)
                        {
                            foreach (inv_warehouse_info warehouse in this.WarehouseDatas)
                            {
                                int warehousePk = warehouse.pk;
                                inv_warehouse_num_records lastRecord = (from e in goodsNumList
                                                                        where e.i_warehouse == new int?(warehousePk)
                                                                        orderby e.pk descending
                                                                        select e).FirstOrDefault<inv_warehouse_num_records>();

                                if (lastRecord != null)
                                {
                                    if (lastRecord.f_cost_num != null)
                                    {
                                        InvoicingItem.SysNumber += lastRecord.f_cost_num.Value;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // For a single warehouse, the same newest-record rule applies, looked
                            // up directly in InvRecordsDatas.
                            inv_warehouse_num_records lastRecord = (from e in this.InvRecordsDatas
                                                                    where e.i_warehouse == new int?(parentPk) && e.i_goods == new int?(goodsPk)
                                                                    orderby e.pk descending
                                                                    select e).FirstOrDefault<inv_warehouse_num_records>();

                            if (lastRecord != null)
                            {
                                if (lastRecord.f_cost_num != null)
                                {
                                    InvoicingItem.SysNumber += lastRecord.f_cost_num.Value;
                                }
                            }
                        }
                    }

                    // The average input price is money over quantity, so 120 over 10 gives 12.
                    // With no input, the goods' purchase price is used, or 0 when it has none.
                    if (InvoicingItem.InputNumber != 0)
                    {
                        InvoicingItem.InputPrice = InvoicingItem.SysMoney / InvoicingItem.InputNumber;
                    }
                    else
                    {
                        InvoicingItem.InputPrice = (goodsItem.f_purchase_price != null) ? goodsItem.f_purchase_price.Value : 0m;
                    }

                    // Same rule for damage: the average when any damage is recorded, else the
                    // purchase price or 0.
                    if (InvoicingItem.DamagedNumber != 0)
                    {
                        InvoicingItem.DamagedPrice = InvoicingItem.DamagedMoney / InvoicingItem.DamagedNumber;
                    }
                    else
                    {
                        InvoicingItem.DamagedPrice = (goodsItem.f_purchase_price != null) ? goodsItem.f_purchase_price.Value : 0m;
                    }

                    // Equals the input money when InputNumber is non-zero, up to decimal
                    // precision, and 0 otherwise.
                    InvoicingItem.InputMoney = InvoicingItem.InputNumber * InvoicingItem.InputPrice;
                    // The purchase price wins, and InputPrice is used when it is missing. A
                    // purchase price of 0 also falls back to InputPrice below.
                    InvoicingItem.SysPrice = (goodsItem.f_purchase_price != null) ? goodsItem.f_purchase_price.Value : InvoicingItem.InputPrice;

                    if (InvoicingItem.SysPrice == 0m)
                    {
                        InvoicingItem.SysPrice = InvoicingItem.InputPrice;
                    }

                    decimal numVal = 0m;

                    // The dictionary applies only to all warehouses or the default one. Elsewhere
                    // numVal stays 0, so LastNumber equals SysNumber.
                    if (warehouseDefault == 1 || parentPk == 0)
                    {
                        if (this.GoodsNumDic.ContainsKey(goodsItem.pk))
                        {
                            numVal = this.GoodsNumDic[goodsItem.pk];
                        }
                    }

                    InvoicingItem.SysMoney = InvoicingItem.SysNumber * InvoicingItem.SysPrice;
                    InvoicingItem.ReturnPrice = (goodsItem.f_purchase_price != null) ? goodsItem.f_purchase_price.Value : InvoicingItem.InputPrice;
                    InvoicingItem.UserPrice = (goodsItem.f_purchase_price != null) ? goodsItem.f_purchase_price.Value : 0m;

                    // Opening quantity is the closing quantity minus the dictionary value for the
                    // period. SysNumber 8 with a value of 3 gives 5, and its money uses the same
                    // SysPrice.
                    InvoicingItem.LastNumber = InvoicingItem.SysNumber - numVal;
                    InvoicingItem.LastMoney = InvoicingItem.LastNumber * InvoicingItem.SysPrice;
                    InvoicingItem.LastPrice = InvoicingItem.SysPrice;

                    #region
                    // Return, use and gift prices become averages rounded to two places when a
                    // quantity exists. Math.Round defaults to banker's rounding, so 10 over 3
                    // gives 3.33.
                    if (InvoicingItem.ReturnNumber != 0)
                    {
                        InvoicingItem.ReturnPrice = Math.Round(InvoicingItem.ReturnMoney / InvoicingItem.ReturnNumber, 2);
                    }
                    if (InvoicingItem.UserNumber != 0)
                    {
                        InvoicingItem.UserPrice = Math.Round(InvoicingItem.UserMoney / InvoicingItem.UserNumber, 2);
                    }
                    // With no gift quantity, both gift price and gift money are forced to 0,
                    // whatever money was summed.
                    if (InvoicingItem.GiveNumber != 0)
                    {
                        InvoicingItem.GivePrice = Math.Round(InvoicingItem.GiveMoney / InvoicingItem.GiveNumber, 2);
                    }
                    else
                    {
                        InvoicingItem.GivePrice = 0.0M;
                        InvoicingItem.GiveMoney = 0.0M;
                    }
                    #endregion

                    // Each Add notifies the grid at once, so rows appear progressively while the
                    // loop runs.
                    this.ReportsDatas.Add(InvoicingItem);
                }
                // The total is computed only after every row is added. An exception inside the
                // loop skips it and leaves TotalNumber at its previous value.
                this.CacheInvoicingTotal();
			}
			catch (Exception ex)
			{
				string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
				LogHelper.WriteErrorLog(typeof(InvoicingReport), "初始化进销存数据失败" + msg, ex);
			}
		}
	}
}
