/*
 * Builds a per-technician commission report for a date range. It loads technicians, optionally
 * narrowed to one duty, and the commission records for the range, then splits the type-2 records
 * into those with no service item (pk_service_item -1) and those tied to one. It fills two header
 * lists and a fresh DataTable with one row per technician, summing commissions by duty value,
 * clock counts, and recharge and consumption amounts, then adds a grand-total row. The table's
 * column names and each headers1 PropertyName must stay in step. The headers and DataSource are
 * replaced on every call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using VeltaVia.Models.DataGrids;
using VeltaVia.Modules.ResourceManager;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
	public partial class ViewMode : INotifyPropertyChanged
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void TechnicianDayComInfo(DateTime start, DateTime end, base_duty_info dutyMdoel)
		{
			// Both header lists are rebuilt from scratch on each call, so repeated calls do not
			// stack headers.
			headers0 = new List<HeaderTemplate>();
			headers1 = new List<HeaderTemplate>();
			List<emp_staff_info> emps = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
			// The duty filter applies only to a real duty (pk > 0). pk_classes is a comma-separated
			// key list, so an employee is kept when the duty key is one of its entries.
			if (dutyMdoel != null && dutyMdoel.pk > 0)
			{
				emps = emps.Where((x) =>
				{
					if (!String.IsNullOrEmpty(x.pk_classes) && x.pk_classes.Split(',').Contains(dutyMdoel.pk.ToString()))
					{
						return true;
					}
					return false;
				}).ToList();
			}
			// Records come from the range start..end. The main and slave lists below both keep
			// only commission_type 2, so records of any other type are ignored.
			List<emp_commission_record> records = EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(start, end, 0).ToList();
			// main holds records with pk_service_item -1, which are summed per staff and per
			// pk_base_duty_Info value for the commission and clock-count columns.
			List<emp_commission_record> main = records.Where((x) =>
			{
				if (x.pk_service_item == -1 && x.commission_type == 2)
				{
					return true;
				}
				return false;
			}).ToList();
			// slave holds records with a real service item; per technician these feed the count,
			// recharge, consumption and final commission columns.
			List<emp_commission_record> slave = records.Where((x) =>
		{
			if (x.pk_service_item != -1 && x.commission_type == 2)
			{
				return true;
			}
			return false;
		}).ToList();

			// The recharge window is widened by one hour on each side, so a recharge whose bill
			// lies just outside start..end can still be matched to a commission record by serial
			// below.
			List<mem_recharge_record> hyczs = MemberProfileManager.Instance.getTimeHyczModelList(start.AddHours(-1), end.AddHours(1));
			decimal percentageCom = 0.0m;
			String constStr = EmployeeParameterSetting.GetStaffManagerSettingForKey(
				EmployeeParameterSetting.i_enabled_performance_staff_or_Duty_commission);
			if (!String.IsNullOrEmpty(constStr))
			{
				percentageCom = int.Parse(constStr);
			}

			// headers0 holds the group labels drawn above the per-column headers in headers1;
			// headers1 carries each column's index, width and bound property.
			headers0.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 2, HeaderName = "员工信息" });
			headers0.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 5, HeaderName = LanauageManager.GetStringByKey("PerformanceForm_ColcometLabel3", "提成项目(元)") });
			headers0.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 4, HeaderName = "钟数" });
			headers0.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 5, HeaderName = "业绩统计(元)" });
			headers1.Add(new HeaderTemplate() { ColmunIndex = 0, ColmunSpan = 0, PropertyName = nameof(JSCommissionInfo.EmpNO), ColmunUnitType = ColmunUnitType.硬性的, ColmunWidth = 1, HeaderName = "员工编号" });
			headers1.Add(new HeaderTemplate() { ColmunIndex = 1, ColmunSpan = 0, PropertyName = nameof(JSCommissionInfo.EmpName), ColmunUnitType = ColmunUnitType.硬性的, ColmunWidth = 1, HeaderName = "员工姓名" });
			headers1.Add(new HeaderTemplate() { ColmunIndex = 2, ColmunSpan = 0, PropertyName = nameof(JSCommissionInfo.ColTotalXM), ColmunUnitType = ColmunUnitType.硬性的, ColmunWidth = 1, HeaderName = LanauageManager.GetStringByKey("PerformanceForm_ColcometLabel8", "项目提成") });
			headers1.Add(new HeaderTemplate() { ColmunIndex = 3, ColmunSpan = 0, PropertyName = nameof(JSCommissionInfo.ColTotalDutyXM), ColmunUnitType = ColmunUnitType.硬性的, ColmunWidth = 1, HeaderName = LanauageManager.GetStringByKey("PerformanceForm_ColcometLabel2", "上钟提成") });
			headers1.Add(new HeaderTemplate() { ColmunIndex = 4, ColmunSpan = 0, PropertyName = nameof(JSCommissionInfo.ColTotalPointXM), ColmunUnitType = ColmunUnitType.硬性的, ColmunWidth = 1, HeaderName = LanauageManager.GetStringByKey("PerformanceForm_ColcometLabel5", "点钟提成") });
			headers1.Add(new HeaderTemplate() { ColmunIndex = 5, ColmunSpan = 0, PropertyName = nameof(JSCommissionInfo.ColTotalKCXM), ColmunUnitType = ColmunUnitType.硬性的, ColmunWidth = 1, HeaderName = "口钟提成" });
			headers1.Add(new HeaderTemplate() { ColmunIndex = 6, ColmunSpan = 0, PropertyName = nameof(JSCommissionInfo.ColTotalOtherXM), ColmunUnitType = ColmunUnitType.硬性的, ColmunWidth = 1, HeaderName = "自助提成" });
			headers1.Add(new HeaderTemplate() { ColmunIndex = 7, ColmunSpan = 0, PropertyName = nameof(JSCommissionInfo.ColTotal), ColmunUnitType = ColmunUnitType.硬性的, ColmunWidth = 1, HeaderName = "提成总计" });
			headers1.Add(new HeaderTemplate() { ColmunIndex = 8, ColmunSpan = 0, PropertyName = nameof(JSCommissionInfo.CountSZ), ColmunUnitType = ColmunUnitType.硬性的, ColmunWidth = 1, HeaderName = "上钟钟数" });
			headers1.Add(new HeaderTemplate() { ColmunIndex = 9, ColmunSpan = 0, PropertyName = nameof(JSCommissionInfo.CountDZ), ColmunUnitType = ColmunUnitType.硬性的, ColmunWidth = 1, HeaderName = "点钟钟数" });
			headers1.Add(new HeaderTemplate() { ColmunIndex = 10, ColmunSpan = 0, PropertyName = nameof(JSCommissionInfo.CountKZ), ColmunUnitType = ColmunUnitType.硬性的, ColmunWidth = 1, HeaderName = "自助钟数" });
			headers1.Add(new HeaderTemplate() { ColmunIndex = 11, ColmunSpan = 0, PropertyName = nameof(JSCommissionInfo.CountOtherKZ), ColmunUnitType = ColmunUnitType.硬性的, ColmunWidth = 1, HeaderName = "口钟钟数" });
			headers1.Add(new HeaderTemplate() { ColmunIndex = 12, ColmunSpan = 0, PropertyName = nameof(JSCommissionInfo.TotalMoneyCZ), ColmunUnitType = ColmunUnitType.硬性的, ColmunWidth = 1, HeaderName = "充值总额" });
			headers1.Add(new HeaderTemplate() { ColmunIndex = 13, ColmunSpan = 0, PropertyName = nameof(JSCommissionInfo.TotalMoney), ColmunUnitType = ColmunUnitType.硬性的, ColmunWidth = 1, HeaderName = "消费总额" });
			headers1.Add(new HeaderTemplate() { ColmunIndex = 14, ColmunSpan = 0, PropertyName = nameof(JSCommissionInfo.ColTotalCommin), ColmunUnitType = ColmunUnitType.硬性的, ColmunWidth = 1, HeaderName = "提成总计" });

			// Column names here must match the PropertyName values in headers1, because the
			// grid binds each header to a column by that name.
			this.DataSource = new DataTable();
			// Columns.Add with only a name creates string columns, so every value written into a
			// row is stored as text; the running totals below read the cells back through
			// ConvertObjectToDecimal.
			DataSource.Columns.Add(nameof(JSCommissionInfo.EmpNO));
			DataSource.Columns.Add(nameof(JSCommissionInfo.EmpName));
			DataSource.Columns.Add(nameof(JSCommissionInfo.ColTotalXM));
			DataSource.Columns.Add(nameof(JSCommissionInfo.ColTotalDutyXM));
			DataSource.Columns.Add(nameof(JSCommissionInfo.ColTotalPointXM));
			DataSource.Columns.Add(nameof(JSCommissionInfo.ColTotalKCXM));
			DataSource.Columns.Add(nameof(JSCommissionInfo.ColTotalOtherXM));
			DataSource.Columns.Add(nameof(JSCommissionInfo.ColTotal));
			DataSource.Columns.Add(nameof(JSCommissionInfo.CountSZ));
			DataSource.Columns.Add(nameof(JSCommissionInfo.CountDZ));
			DataSource.Columns.Add(nameof(JSCommissionInfo.CountKZ));
			DataSource.Columns.Add(nameof(JSCommissionInfo.CountOtherKZ));
			DataSource.Columns.Add(nameof(JSCommissionInfo.TotalMoneyCZ));
			DataSource.Columns.Add(nameof(JSCommissionInfo.TotalMoney));
			DataSource.Columns.Add(nameof(JSCommissionInfo.ColTotalCommin));
			List<emp_commission_record> recotds = new List<emp_commission_record>();
			// With no technicians the table keeps its columns but gets no rows, not even the total
			// row.
			if (emps != null && emps.Count > 0)
			{
				// Grand totals, accumulated once per technician and written to the final row.
				Decimal ColTotalXM = 0.0m;
				Decimal ColTotalDutyXM = 0.0m;
				Decimal ColTotalPointXM = 0.0m;
				Decimal ColTotalKCXM = 0.0m;
				Decimal ColTotalOtherXM = 0.0m;
				Decimal ColTotal = 0.0m;
				Decimal CountSZ = 0.0m;
				Decimal CountDZ = 0.0m;
				Decimal CountKZ = 0.0m;
				Decimal CountOtherKZ = 0.0m;
				Decimal TotalMoneyCZ = 0.0m;
				Decimal TotalMoney = 0.0m;
				Decimal TotalCommin = 0.0m;
				foreach (var item in emps)
				{
					
					// Slave records are matched to this technician by pk_staff or through
					// help_emps, so a record listing several helpers is counted once for each of
					// them as well as for its owner.
					recotds = slave.Where((x) =>
					{
						if (!String.IsNullOrEmpty(x.help_emps))
						{
							// help_emps is matched as a comma-terminated text list. The staff
							// number between commas is searched for, so ",12," finds staff 12
							// anywhere in the list but not staff 112. The record's own pk_staff is
							// compared with the employee's pk instead.
							if (Int32.Equals(x.pk_staff, item.pk) || String.Equals(x.pk_staff.ToString(), item.pk.ToString()) || ("," + x.help_emps).Contains("," + item.pk_staff.ToString() + ","))
							{
								return true;
							}
						}
						else
						{
							if (Int32.Equals(x.pk_staff, item.pk) || String.Equals(x.pk_staff.ToString(), item.pk.ToString()))
							{
								return true;
							}
						}
						return false;
					}).ToList();
					// One row per remaining technician, in the order the employee list was
					// returned.
					DataRow _row = DataSource.NewRow();
					_row[nameof(JSCommissionInfo.EmpNO)] = item.v_no;
					_row[nameof(JSCommissionInfo.EmpName)] = item.v_name;
					// Each of the five commission columns sums this technician's main records with
					// one pk_base_duty_Info value, 0 to 4. Convert.ToInt32 on a decimal rounds
					// halves to even, so 12.5 shows as 12 and 13.5 as 14.
					_row[nameof(JSCommissionInfo.ColTotalXM)] = Convert.ToInt32(main.Where((x) =>
					{
						if (Int32.Equals(x.pk_staff, item.pk) && x.pk_base_duty_Info.Equals(0))
						{
							return true;
						}
						return false;
					}).Sum(x => x.commission));
					_row[nameof(JSCommissionInfo.ColTotalDutyXM)] = Convert.ToInt32(main.Where((x) =>
					{
						if (Int32.Equals(x.pk_staff, item.pk) && x.pk_base_duty_Info.Equals(1))
						{
							return true;
						}
						return false;
					}).Sum(x => x.commission));
					_row[nameof(JSCommissionInfo.ColTotalPointXM)] = Convert.ToInt32(main.Where((x) =>
					{
						if (Int32.Equals(x.pk_staff, item.pk) && x.pk_base_duty_Info.Equals(2))
						{
							return true;
						}
						return false;
					}).Sum(x => x.commission));
					_row[nameof(JSCommissionInfo.ColTotalKCXM)] = Convert.ToInt32(main.Where((x) =>
					{
						if (Int32.Equals(x.pk_staff, item.pk) && (x.pk_base_duty_Info.Equals(3)))
						{
							return true;
						}
						return false;
					}).Sum(x => x.commission));
					_row[nameof(JSCommissionInfo.ColTotalOtherXM)] = Convert.ToInt32(main.Where((x) =>
					{
						if (Int32.Equals(x.pk_staff, item.pk) && x.pk_base_duty_Info.Equals(4))
						{
							return true;
						}
						return false;
					}).Sum(x => x.commission));
					// ColTotal sums every duty value except -1 from the unrounded amounts, so it
					// can differ from the five rounded columns: two duty columns of 0.5 each show
					// 0 and 0, but ColTotal is 1. Duty values outside 0 to 4 are counted here too.
					_row[nameof(JSCommissionInfo.ColTotal)] = main.Where(x => Int32.Equals(x.pk_staff, item.pk) && !x.pk_base_duty_Info.Equals(-1)).Sum(x => x.commission ?? 0).ToString("0");
					// Clock counts sum coefficient rather than counting records: duty 2 gives the
					// point count and duty 1 the on-duty count, and a null coefficient adds 0.
					decimal dzCounts = main.Where((x) =>
					{
						if (Int32.Equals(x.pk_staff, item.pk) && x.pk_base_duty_Info.Equals(2))
						{
							return true;
						}
						return false;
					}).Sum(x => x.coefficient ?? 0);
					decimal szCounts = main.Where((x) =>
					{
						if (Int32.Equals(x.pk_staff, item.pk) && x.pk_base_duty_Info.Equals(1))
						{
							return true;
						}
						return false;
					}).Sum(x => x.coefficient ?? 0);
					_row[nameof(JSCommissionInfo.CountSZ)] = szCounts.ToString("0");
					_row[nameof(JSCommissionInfo.CountDZ)] = dzCounts.ToString("0");
					// CountKZ is the number of matched slave records, whereas CountOtherKZ adds up
					// their coefficients; three records with coefficient 1.5 give 3 and 4.5.
					_row[nameof(JSCommissionInfo.CountKZ)] = Convert.ToInt32(recotds.Count);
					_row[nameof(JSCommissionInfo.CountOtherKZ)] = recotds.Sum(x => x.coefficient);
					//充值金额统计
					decimal cztotalmoney = 0.000m;
					// Recharge commission records are taken from the matched slave list by emp_id.
					// GetHashCode on the enum member yields its underlying integer value, which is
					// compared with commission_type.
					var cztempRecord = recotds.Where((x) =>
					{
						if ((x.emp_id == item.pk || String.Equals(x.emp_id.ToString(), item.pk.ToString()))
						&& x.commission_type == ComeRecordType.会员标准充值提成.GetHashCode())
						{
							return true;
						}
						return false;
					}).ToList();
					if (cztempRecord != null && cztempRecord.Count > 0)
					{
						foreach (var czitem in cztempRecord)
						{
							// A commission record is tied to its recharge through pk_serial equal
							// to pk_billcode. When no recharge in the widened window matches, that
							// record adds nothing to the amount.
							var modelm = hyczs.FirstOrDefault(x => x.pk_billcode == czitem.pk_serial);
							if (modelm != null)
							{
								// Only f_donate_money is added, and a null amount counts as 0.
								cztotalmoney += modelm.f_donate_money ?? 0;
							}
						}
					}
					_row[nameof(JSCommissionInfo.TotalMoneyCZ)] = cztotalmoney.ToString("0");
					// The consumption total is the recharge amount plus the origin_price of every
					// matched slave record, not only the recharge ones.
					_row[nameof(JSCommissionInfo.TotalMoney)] = cztotalmoney + recotds.Sum(x => x.origin_price);
					_row[nameof(JSCommissionInfo.ColTotalCommin)] = recotds.Sum(x => x.commission);
					DataSource.Rows.Add(_row);
					//累加
					ColTotalXM += GarviTro.Common.DataExtensions.ConvertObjectToDecimal(_row[nameof(JSCommissionInfo.ColTotalXM)]); 
					ColTotalDutyXM += GarviTro.Common.DataExtensions.ConvertObjectToDecimal(_row[nameof(JSCommissionInfo.ColTotalDutyXM)]); 
					ColTotalPointXM += GarviTro.Common.DataExtensions.ConvertObjectToDecimal(_row[nameof(JSCommissionInfo.ColTotalPointXM)]);
					ColTotalKCXM += GarviTro.Common.DataExtensions.ConvertObjectToDecimal(_row[nameof(JSCommissionInfo.ColTotalKCXM)]); 
					ColTotalOtherXM += GarviTro.Common.DataExtensions.ConvertObjectToDecimal(_row[nameof(JSCommissionInfo.ColTotalOtherXM)]);
					// ColTotal and the two clock counts add the unrounded sums instead, so the
					// total row can differ from the sum of the displayed rows: rows showing 0 and
					// 0 from 0.5 each give a total of 1.
					ColTotal += main.Where(x => Int32.Equals(x.pk_staff, item.pk) && !x.pk_base_duty_Info.Equals(-1)).Sum(x => x.commission ?? 0);
					CountSZ += szCounts;
					CountDZ += dzCounts;
					CountKZ += GarviTro.Common.DataExtensions.ConvertObjectToDecimal(_row[nameof(JSCommissionInfo.CountKZ)]);
					CountOtherKZ += GarviTro.Common.DataExtensions.ConvertObjectToDecimal(_row[nameof(JSCommissionInfo.CountOtherKZ)]);
					TotalMoneyCZ += cztotalmoney;
					TotalMoney += GarviTro.Common.DataExtensions.ConvertObjectToDecimal(_row[nameof(JSCommissionInfo.TotalMoney)]);
					TotalCommin += GarviTro.Common.DataExtensions.ConvertObjectToDecimal(_row[nameof(JSCommissionInfo.ColTotalCommin)]);
				}
				// The total row is added only when at least one technician row exists; it leaves
				// EmpNO empty and labels the name cell.
				if (this.DataSource != null && this.DataSource.Rows.Count > 0)
				{
					DataRow _row = this.DataSource.NewRow();
					_row[nameof(JSCommissionInfo.EmpNO)] = "";
					_row[nameof(JSCommissionInfo.EmpName)] = "合计";
					_row[nameof(JSCommissionInfo.ColTotalXM)] = ColTotalXM;
					_row[nameof(JSCommissionInfo.ColTotalDutyXM)] = ColTotalDutyXM;
					_row[nameof(JSCommissionInfo.ColTotalPointXM)] = ColTotalPointXM;
					_row[nameof(JSCommissionInfo.ColTotalKCXM)] = ColTotalKCXM;
					_row[nameof(JSCommissionInfo.ColTotalOtherXM)] = ColTotalOtherXM;
					// Only ColTotal is formatted to a whole number here; the other totals are
					// written as raw decimals and stored as text by the string columns.
					_row[nameof(JSCommissionInfo.ColTotal)] = ColTotal.ToString("0");
					_row[nameof(JSCommissionInfo.CountSZ)] = CountSZ;
					_row[nameof(JSCommissionInfo.CountDZ)] = CountDZ;
					_row[nameof(JSCommissionInfo.CountKZ)] = CountKZ;
					_row[nameof(JSCommissionInfo.CountOtherKZ)] = CountOtherKZ;
					_row[nameof(JSCommissionInfo.TotalMoneyCZ)] = TotalMoneyCZ;
					_row[nameof(JSCommissionInfo.TotalMoney)] =TotalMoney;
					_row[nameof(JSCommissionInfo.ColTotalCommin)] = TotalCommin;
					this.DataSource.Rows.Add(_row);
				}
			}
		}
	}
}
