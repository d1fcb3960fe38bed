/*
 * Writes an inventory-change record for one goods item in one warehouse, and reads back the
 * current stock count. ChangeInvertoryRecord fetches the latest record through the
 * InventoryManager singleton. If a record exists, that fetched model is modified and passed to
 * AddInvRecords. Otherwise a new record is built, with the operator taken from
 * PublicVariables.CurrentUser. In both cases the record type decides how number changes f_cost_num
 * and which fixed remark is stored. GetGoodsInventroyNum reads f_cost_num from the same lookup.
 */
using System;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL.InventoryManagement;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Modules.Common
{
	public class InventoryRecordHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ChangeInvertoryRecord(string v_bll_no, int i_warehouse, int goods_pk, int unit_pk, decimal number, EInvRecordsType recordType, int item_pk, decimal price, decimal money, string goods_guid = "", string goods_name = "", string v_warehouse = "", string unit_name = "")
		{
			InventoryManager instance = InventoryManager.Instance;
			// GetInvRecordsModel picks which branch runs: null builds a new record, while a hit
			// reuses the fetched model.
			inv_warehouse_num_records invRecordsModel = instance.GetInvRecordsModel(i_warehouse, goods_pk);
			inv_warehouse_num_records inv_warehouse_num_records;
			if (invRecordsModel != null)
			{
				// The count before the change is kept in f_lase_cost_num, and the change amount is
				// kept in f_change_num.
				decimal value = invRecordsModel.f_cost_num.Value;
				inv_warehouse_num_records = invRecordsModel;
				inv_warehouse_num_records.f_change_num = new decimal?(number);
				inv_warehouse_num_records.f_lase_cost_num = new decimal?(value);
				// InputType adds number to the count. UseType, ReturnType and DamagedType subtract
				// it. For example, a count of 10 with UseType and number 3 gives f_cost_num 7,
				// f_change_num 3 and f_lase_cost_num 10.
				switch (recordType)
				{
				case EInvRecordsType.InputType:
					inv_warehouse_num_records.f_cost_num = ((!inv_warehouse_num_records.f_cost_num.HasValue) ? ((decimal?)null) : (inv_warehouse_num_records.f_cost_num + number));
					inv_warehouse_num_records.v_remark = "手动增加库存,-";
					break;
				case EInvRecordsType.UseType:
					inv_warehouse_num_records.f_cost_num = ((!inv_warehouse_num_records.f_cost_num.HasValue) ? ((decimal?)null) : (inv_warehouse_num_records.f_cost_num - number));
					inv_warehouse_num_records.v_remark = "手动减少库存,-";
					break;
				case EInvRecordsType.ReturnType:
					inv_warehouse_num_records.f_cost_num = ((!inv_warehouse_num_records.f_cost_num.HasValue) ? ((decimal?)null) : (inv_warehouse_num_records.f_cost_num - number));
					inv_warehouse_num_records.v_remark = "手动调整成本均值(增加数量不调整均值),-";
					break;
				case EInvRecordsType.DamagedType:
					inv_warehouse_num_records.f_cost_num = ((!inv_warehouse_num_records.f_cost_num.HasValue) ? ((decimal?)null) : (inv_warehouse_num_records.f_cost_num - number));
					inv_warehouse_num_records.v_remark = "手动调整成本均值(增加均值不增加数量),-";
					break;
				// InventoryType sets the count outright. The change becomes old minus new, so an
				// old count of 10 with number 4 gives f_cost_num 4 and f_change_num 6.
				case EInvRecordsType.InventoryType:
					inv_warehouse_num_records.f_cost_num = new decimal?(number);
					inv_warehouse_num_records.f_change_num = new decimal?(value - number);
					inv_warehouse_num_records.v_remark = "设置初值，+";
					break;
				case EInvRecordsType.TransferType:
					// Both branches add number, so its sign sets the direction; only the remark
					// differs. For example, number -2 lowers a count of 10 to 8.
					if (number > decimal.Zero)
					{
						inv_warehouse_num_records.f_cost_num = ((!inv_warehouse_num_records.f_cost_num.HasValue) ? ((decimal?)null) : (inv_warehouse_num_records.f_cost_num + number));
						inv_warehouse_num_records.v_remark = "手动调整增加数量，数量增加,+";
					}
					else
					{
						inv_warehouse_num_records.f_cost_num = ((!inv_warehouse_num_records.f_cost_num.HasValue) ? ((decimal?)null) : (inv_warehouse_num_records.f_cost_num + number));
						inv_warehouse_num_records.v_remark = "手动调整数量,数量减少-";
					}
					break;
				case EInvRecordsType.ReAuditType:
					inv_warehouse_num_records.f_cost_num = ((!inv_warehouse_num_records.f_cost_num.HasValue) ? ((decimal?)null) : (inv_warehouse_num_records.f_cost_num + number));
					inv_warehouse_num_records.v_remark = "手动调整成本均价，均价调整,+";
					break;
				}
				inv_warehouse_num_records.i_type = (int?)recordType;
				// The fetched model keeps its goods, warehouse and operator fields. Only pk, bill
				// number, type, price, money and timestamp are overwritten before it is added.
				inv_warehouse_num_records.pk = 0;
				inv_warehouse_num_records.v_no = v_bll_no;
				inv_warehouse_num_records.f_stor_item_price = new decimal?(price);
				inv_warehouse_num_records.f_stor_item_money = new decimal?(money);
				inv_warehouse_num_records.t_mark = new DateTime?(DateTime.Now);
				bool b = instance.AddInvRecords(inv_warehouse_num_records);
				return;
			}
			// With no earlier record, the previous count is 0 and the count starts at number.
			inv_warehouse_num_records = new inv_warehouse_num_records();
			inv_warehouse_num_records.f_lase_cost_num = new decimal?(decimal.Zero);
			inv_warehouse_num_records.f_cost_num = new decimal?(number);
			string text = "";
			switch (recordType)
			{
			case EInvRecordsType.InputType:
				inv_warehouse_num_records.f_cost_num = new decimal?(number);
				text = "手动增加库存,-";
				break;
			// UseType, ReturnType and DamagedType store the negated amount, so UseType with number
			// 3 starts the count at -3. InputType, InventoryType, TransferType and ReAuditType
			// keep number as given.
			case EInvRecordsType.UseType:
				inv_warehouse_num_records.f_cost_num = new decimal?(-number);
				text = "手动减少库存,-";
				break;
			case EInvRecordsType.ReturnType:
				inv_warehouse_num_records.f_cost_num = new decimal?(-number);
				text = "手动调整成本均值(增加数量不调整均值),-";
				break;
			case EInvRecordsType.DamagedType:
				inv_warehouse_num_records.f_cost_num = new decimal?(-number);
				text = "手动调整成本均值(增加均值不增加数量),-";
				break;
			case EInvRecordsType.InventoryType:
				text = "设置初值，+";
				break;
			case EInvRecordsType.TransferType:
				if (number > decimal.Zero)
				{
					text = "手动调整增加数量，数量增加,+";
				}
				else
				{
					text = "手动调整数量,数量减少-";
				}
				break;
			case EInvRecordsType.ReAuditType:
				text = "手动调整成本均价，均价调整,+";
				break;
			}
			// Only the new-record branch fills goods, warehouse, unit and operator details. The
			// operator's pk and name come from the current user.
			inv_warehouse_num_records.i_goods = new int?(goods_pk);
			inv_warehouse_num_records.i_operate = new int?(PublicVariables.CurrentUser.pk);
			inv_warehouse_num_records.i_type = (int?)recordType;
			inv_warehouse_num_records.i_warehouse = new int?(i_warehouse);
			inv_warehouse_num_records.t_mark = new DateTime?(DateTime.Now);
			inv_warehouse_num_records.v_goods = goods_name;
			inv_warehouse_num_records.v_goods_guid = goods_guid;
			inv_warehouse_num_records.v_no = v_bll_no;
			inv_warehouse_num_records.v_operate = PublicVariables.CurrentUser.v_name;
			inv_warehouse_num_records.v_unit = unit_name;
			inv_warehouse_num_records.v_warehouse = v_warehouse;
			inv_warehouse_num_records.f_change_num = new decimal?(number);
			inv_warehouse_num_records.v_remark = text;
			inv_warehouse_num_records.f_stor_item_price = new decimal?(price);
			inv_warehouse_num_records.f_stor_item_money = new decimal?(money);
			bool b2 = instance.AddInvRecords(inv_warehouse_num_records);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static decimal GetGoodsInventroyNum(int i_warehouse, int goods_pk)
		{
			decimal result = default(decimal);
			InventoryManager instance = InventoryManager.Instance;
			inv_warehouse_num_records invRecordsModel = instance.GetInvRecordsModel(i_warehouse, goods_pk);
			if (invRecordsModel != null)
			{
				// Returns 0 when there is no record or its count is null.
				result = (invRecordsModel.f_cost_num.HasValue ? invRecordsModel.f_cost_num.Value : decimal.Zero);
			}
			return result;
		}
	}
}
