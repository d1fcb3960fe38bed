/*
 * Computes commission for a bill item of classification 0 and writes the result back onto the same
 * object. It loads all employees and the commission records keyed by the item and jstcry keys,
 * then works out an amount for each record whose employee exists. The argument must cast to both
 * bill_prestore_item and ICalCommission.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using QuaviNex;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.EmployeeManagement;
using ElmeVia.Common;


namespace ElmeVia.Modules.ItemsManager {
	public partial class ItemsComManager {
		/// <summary>
		/// 初始化项目提成
		/// </summary>
		/// <param name="e">订单/预结账对象</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void InitialItemCommission(object e) {
			if (((GarviTro.bill_prestore_item)e).i_item_classify == 0) {
				var employeeList = new EmployeeManager().GetEmployeeInfoModelList();
				// Null keys become "0" before lookup.
				var employeeCommRecord = new EmployeeManager().GetEommissionRecordModel((((ICalCommission)e).i_item_pk ?? 0).ToString(), (((ICalCommission)e).i_jstcry_pk ?? 0).ToString());
				decimal comm = 0;
				int commtype = 0;
				// Every applicable record overwrites the same target fields, so the last one
				// processed decides the stored values.
				foreach (var item in employeeCommRecord) {
					var employ = employeeList.FirstOrDefault(it => it.i_pk == item.i_employee_pk);
					if (employ == null || !item.i_commission_type.HasValue) continue;
					comm = 0;
					commtype = item.i_commission_type.Value;
					switch (commtype) {
						case (int)Enums.CommType.按金额:
							var amount = ((GarviTro.bill_prestore_item)e).f_amount ?? 0;
							var sendate = ((GarviTro.bill_prestore_item)e).f_amount ?? 0;

							if(employ.i_labortype == (int)Enums.EnumLaborType.普通){
								// For example, f_comm1 "0.1", f_comm2 "0.05" and f_amount 2 give
								// 0.1*2 + 0.05*2 = 0.3.
								comm = MathHelper.ParseToDecimal(item.f_comm1, 0) * (sendate == 0 ? amount : sendate)
										+ MathHelper.ParseToDecimal(item.f_comm2, 0) * amount;
							}else{
								// Net value is total minus reduction minus gift, for example 100 -
								// 10 - 5 = 85, so f_comm1 0.1 yields 8.5.
								var inv = (((GarviTro.bill_prestore_item)e).f_total_money ?? 0)
								- (((GarviTro.bill_prestore_item)e).f_total_reduce ?? 0)
								- (((GarviTro.bill_prestore_item)e).f_gift_money ?? 0);

								comm = MathHelper.ParseToDecimal(item.f_comm1, 0) * inv;
							}
							
							((ICalCommission)e).f_commission = comm;
							break;
						case (int)Enums.CommType.按时长:
							// With i_delay_flag 1 this is the minutes elapsed since the operator
							// time, near zero when that time is null; otherwise it is the stored
							// service duration.
							var dur = item.i_delay_flag == 1 ? DateTime.Now.Subtract(((GarviTro.bill_prestore_item)e).t_order_operator_time ?? DateTime.Now).TotalMinutes : (double)(((GarviTro.bill_prestore_item)e).i_service_duration ?? 0);
							comm = MathHelper.ParseToDecimal(item.f_comm1, 0) * MathHelper.ParseToDecimal(dur, 0);
							((ICalCommission)e).i_commission = (int)comm;
							break;
						case (int)Enums.CommType.按时段:
							((ICalCommission)e).t_begin_time = item.t_begin_time;
							((ICalCommission)e).t_end_time = item.t_end_time;
							((ICalCommission)e).f_comm1 = item.f_comm1;
							break;
						// Any other type clears both commission fields.
						default:
							((ICalCommission)e).f_commission = 0;
							((ICalCommission)e).i_commission = 0;
							break;
					}
				}
			}
		}
	}
}
