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
		#region 转换已结账的客户订单明细为预结账账单明细
		/// <summary>
		/// 转换已结账的客户订单明细到预结账账单明细中
		/// </summary>
		/// <param name="item">订单明细项</param>
		/// <returns>预结账账单明细</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bill_prestore_item getOrderItemTransitionPrestoreItem(bill_order_item item) {
			bill_prestore_item prestoreItem = null;
			prestoreItem = new bill_prestore_item();
			//1：退菜；2：赠送菜品不参与提成计算；
			if (item.f_amount > 0) {
				// A positive quantity is always billed as a single unit, and a return (status 1)
				// becomes -1. A zero or negative quantity is copied unchanged. For example, price
				// 12.5 with quantity 3 gives a total of 12.50, or -12.50 for a return.
				prestoreItem.f_amount = 1;
				if (item.i_status == 1)
					prestoreItem.f_amount = -1;
			} else {
				prestoreItem.f_amount = item.f_amount;
			}
			prestoreItem.i_ydc = item.i_ydc;
			//被修改的价格默认与商品的价格一致
			prestoreItem.f_modify_price = item.f_price;
			prestoreItem.f_price = item.f_price;
			prestoreItem.i_chuda = 1;
			// The modified price equals the price here, so a positive price is used as is. A null
			// or non-positive price gives a total of 0.
			var currentprice = item.f_price.HasValue ? item.f_price.Value : 0;
			if (prestoreItem.f_modify_price.HasValue && prestoreItem.f_modify_price.Value > 0)
				currentprice = prestoreItem.f_modify_price.Value;
			prestoreItem.f_total_money = (Math.Round(prestoreItem.f_amount.Value * currentprice, 2));
			// Gifts (status 2 or list type 2) keep their quantity but bill nothing.
			if (item.i_status == 2 || item.i_item_list_type == 2)
				prestoreItem.f_total_money = 0;
			prestoreItem.i_delete = 0;
			prestoreItem.i_item_pk = item.i_goods_pk;
			prestoreItem.i_item_classify = item.i_goods_type;
			prestoreItem.i_op_status = 1;
			prestoreItem.i_operator_pk = item.i_order_operator_pk;
			prestoreItem.i_status = item.i_status;
			prestoreItem.i_discount = 100;
			prestoreItem.t_create_time = item.t_create_time;
			prestoreItem.f_member_price = 0;
			prestoreItem.t_dc_time = item.t_order_operator_time;
			prestoreItem.t_place_order_time = item.t_order_operator_time;
			prestoreItem.i_pay_status = 0;
			prestoreItem.i_service_duration = 0;
			// This runs only after the quantity, total, classify and item key are set, because the
			// commission reads them. Service duration is still 0 at this point.
			InitialItemCommission(prestoreItem);
			prestoreItem.i_tcry_pk = item.i_return_operator_pk;
			prestoreItem.i_jfjz = 0;
			prestoreItem.i_item_list_type = item.i_item_list_type.ToString();
			prestoreItem.i_add_clock_flag = item.i_add_clock_flag;
			return prestoreItem;
		}
		#endregion

		/// <summary>
		/// 初始化项目提成
		/// </summary>
		/// <param name="e">订单/预结账对象</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void InitialItemCommission(object e) {
			// Only classify 0 items get commission. The cast requires e to be a
			// bill_prestore_item.
			if (((GarviTro.bill_prestore_item)e).i_item_classify == 0) {
				var employeeList = new EmployeeManager().GetEmployeeInfoModelList();
				var employeeCommRecord = new EmployeeManager().GetEommissionRecordModel((((ICalCommission)e).i_item_pk ?? 0).ToString(), (((ICalCommission)e).i_jstcry_pk ?? 0).ToString());
				decimal comm = 0;
				int commtype = 0;
				// Each record overwrites the commission fields, so the last matching record wins.
				foreach (var item in employeeCommRecord) {
					var employ = employeeList.FirstOrDefault(it => it.i_pk == item.i_employee_pk);
					// Records for unknown employees or without a commission type are skipped.
					if (employ == null || !item.i_commission_type.HasValue) continue;
					comm = 0;
					commtype = item.i_commission_type.Value;
					switch (commtype) {
						case (int)Enums.CommType.按金额:
							var amount = ((GarviTro.bill_prestore_item)e).f_amount ?? 0;
							var sendate = ((GarviTro.bill_prestore_item)e).f_amount ?? 0;

							if(employ.i_labortype == (int)Enums.EnumLaborType.普通){
								comm = MathHelper.ParseToDecimal(item.f_comm1, 0) * (sendate == 0 ? amount : sendate)
										+ MathHelper.ParseToDecimal(item.f_comm2, 0) * amount;
							}else{
								// For non-ordinary labor, the rate applies to the net money: total
								// minus reduction minus gift.
								var inv = (((GarviTro.bill_prestore_item)e).f_total_money ?? 0)
								- (((GarviTro.bill_prestore_item)e).f_total_reduce ?? 0)
								- (((GarviTro.bill_prestore_item)e).f_gift_money ?? 0);

								comm = MathHelper.ParseToDecimal(item.f_comm1, 0) * inv;
							}
							
							((ICalCommission)e).f_commission = comm;
							break;
						case (int)Enums.CommType.按时长:
							// With delay flag 1, the duration is the minutes since the order
							// operator time. A missing time yields 0.
							var dur = item.i_delay_flag == 1 ? DateTime.Now.Subtract(((GarviTro.bill_prestore_item)e).t_order_operator_time ?? DateTime.Now).TotalMinutes : (double)(((GarviTro.bill_prestore_item)e).i_service_duration ?? 0);
							comm = MathHelper.ParseToDecimal(item.f_comm1, 0) * MathHelper.ParseToDecimal(dur, 0);
							((ICalCommission)e).i_commission = (int)comm;
							break;
						case (int)Enums.CommType.按时段:
							((ICalCommission)e).t_begin_time = item.t_begin_time;
							((ICalCommission)e).t_end_time = item.t_end_time;
							((ICalCommission)e).f_comm1 = item.f_comm1;
							break;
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
