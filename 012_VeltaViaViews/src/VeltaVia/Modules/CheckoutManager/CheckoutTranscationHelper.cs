/*
 * Deducts or restores member usage counts (card items) for the checked commodities of the current
 * bill, working partly inside a caller-supplied database transaction. The deduction method reads
 * shared static state: the checked commodity list, the current bill number, the current member,
 * user and shift. It first clears time records already written for the bill, then matches each
 * eligible item to one of the member's item-time balances and accumulates the signed quantities.
 * Only when the net count is negative does it update the member total and write the header record,
 * detail lines, a consumption record, logs and an operator record, then notify the web service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Modules.CheckoutManager
{
	public class CheckoutTranscationHelper
	{
		public static bool TranscationCheckout(bill_order_data m_OrderDataModel, CheckoutType checkoutType)
		{
			return false; 
		}
		/// <summary>
		/// 结账商品卡项-已做事务
		/// </summary>
		public   bool orderBillsDeductionTimesForTran(out string strMsg,out bool isSendMemSms, zenraren_vip_proEntitiesConn trandb)
		{ 
			// Returns true when there is nothing to deduct or the deduction completes, and false
			// only when IsUpdateMemberProfileTime rejects the new count. strMsg and isSendMemSms
			// are set first so every return path leaves them assigned.
			isSendMemSms = false;
			strMsg = "";
		 
			// Only commodities flagged IsChecked take part; with none, the method returns before
			// deleting anything for the bill.
			var items = CommodityManger.CurrentCommodityList.Where(o => o.IsChecked).ToList();
			if (items == null || items.Count == 0)
			{
				return true;
			}

            // Existing time records for this bill are removed through trandb, each header's detail
            // lines first and then the headers, so the lines written below replace them rather
            // than adding to them.
            if(OrderBillManager.CurrentBillsNo!=null)
            {
                var times = MemberProfileManager.Instance.GetTimeRechargeModelListByDdno(OrderBillManager.CurrentBillsNo);
                if(times!=null &&times.Count>0)
                {
                    foreach(var timeRecord in times)
                    {
                        var ddlines = MemberProfileManager.Instance.GetModelListRechargeTimeCorrelatePkDetail(timeRecord.pk);
                        MemberProfileManager.Instance.DeleteRechargeTimeDetailForTran(ddlines,trandb);
                    }

                    MemberProfileManager.Instance.DeleteRechargeTimeRecordForTran(times,trandb);
                }
            }

			// Without a current member nothing is deducted, but the deletion above has already
			// happened.
			if (MemberManager.MemberManager.MemberData == null)
			{
				return true;
			}
			var v_mem_no = MemberManager.MemberManager.MemberData.v_no;
			List<mem_items_time_data> mem_items_time_datas = MemberProfileManager.Instance.GetMemModelListItemsTimeData(v_mem_no);
			Dictionary<int, mem_items_time_data> datas = new Dictionary<int, mem_items_time_data>();
			List<mem_recharge_time_detail_record> mem_recharge_time_detail_records = new List<mem_recharge_time_detail_record>();
			mem_recharge_time_record mem_recharge_time_record = null;
			strMsg = "";
			var totalTimes = 0;
			mem_consumption mem_consumption_model = null;
            foreach (var item in items)
            {
				if (item == null||item.SelectAllProductInfo == null)
				{
					continue;
				}
                // Only ccsumstatic values 1 and 3 are considered; 3 selects the card-item branch
                // for product Type 0.
                if(item.ccsumstatic!=1 && item.ccsumstatic != 3)
                {
                    continue;
                }
                //正数-退货，负数-购买
                mem_items_time_data model = null;
                // Product Type maps to the balance's i_type as follows: 0 maps to 0, or to 2 when
                // ccsumstatic is 3 (matched on ItemType instead of Pk); 1 maps to 1; 2 maps to 3.
                // Any other Type leaves model null, and the item is skipped.
                switch (item.SelectAllProductInfo.Type)
                {
                    case 0:
                        if (item.ccsumstatic == 1)
                        {
                            model = mem_items_time_datas.FirstOrDefault(o=>o.i_good_pk==item.Pk&&o.v_hy_no==v_mem_no&&o.i_type==0);
                        }
                        else
                        {
                            model = mem_items_time_datas.FirstOrDefault(o=>o.i_good_pk==item.ItemType&&o.v_hy_no==v_mem_no&&o.i_type==2);
                        }
                        break;
                    case 1:
                        model = mem_items_time_datas.FirstOrDefault(o => o.i_good_pk == item.Pk && o.v_hy_no == v_mem_no && o.i_type == 1);
                        break;
                    case 2:
                        model = mem_items_time_datas.FirstOrDefault(o => o.i_good_pk == item.Pk && o.v_hy_no == v_mem_no && o.i_type == 3);
                        break;
                }
                if(model == null)
                {
                    continue;
                }
                // Quantities are signed. For example, items of -2 and -1 give totalTimes -3, and a
                // balance of 5 hit by the -2 item becomes 3 in memory; that change is saved only
                // if the final total is negative.
                totalTimes += Convert.ToInt32(item.Quantity);
                model.i_total_time += Convert.ToInt32(item.Quantity);
                // Keyed by balance pk, so a balance hit by several items is written once at the
                // end.
                if(datas.ContainsKey(model.pk))
                {
                    datas[model.pk] = model;
                }
                else
                {
                    datas.Add(model.pk, model);
                }
                // One header record is created for the first matched item and shared by all detail
                // lines.
                if(mem_recharge_time_record==null)
                {
                    mem_recharge_time_record = new mem_recharge_time_record();
                    mem_recharge_time_record.i_operator_pk = PublicVariables.CurrentUser.pk;
                    mem_recharge_time_record.i_type = 1;
                    mem_recharge_time_record.t_pay_time = DateTime.Now;
                    mem_recharge_time_record.v_card_no = MemberManager.MemberManager.MemberData.v_card_no;
                    mem_recharge_time_record.v_hy_lx_name = MemberManager.MemberManager.MemberData.v_hy_lx_name;
                    mem_recharge_time_record.v_hy_lx_no = MemberManager.MemberManager.MemberData.v_hy_lx_no;
                    mem_recharge_time_record.v_hy_name = MemberManager.MemberManager.MemberData.v_name;
                    mem_recharge_time_record.v_hy_no = MemberManager.MemberManager.MemberData.v_no;
                    mem_recharge_time_record.v_dd_no = OrderBillManager.CurrentBillsNo;
                    //加入交班信息
                    emp_shift pcurShift = PublicVariables.CurrentShiftModel;
                    if (pcurShift != null)
                    {
                        mem_recharge_time_record.i_jb_pk = pcurShift.pk;
                        mem_recharge_time_record.v_jb_name = pcurShift.v_jiaoban_name;
                    }
                }
                mem_recharge_time_detail_record dtline = new mem_recharge_time_detail_record();
                dtline.v_good_no = model.v_good_no;
                dtline.i_good_pk = item.Pk;
                dtline.i_good_time = Convert.ToInt32(item.Quantity);
                dtline.i_operator_pk = PublicVariables.CurrentUser.pk;
                dtline.t_create_time = DateTime.Now;
                dtline.v_card_no = MemberManager.MemberManager.MemberData.v_card_no;
                dtline.v_good_name = item.Name;
                dtline.v_hy_no = MemberManager.MemberManager.MemberData.v_no;
                dtline.v_mem_name = MemberManager.MemberManager.MemberData.v_name;
                dtline.v_operator_name = PublicVariables.CurrentUser.v_name;
                dtline.i_type = model.i_type;
                dtline.i_operation_type = 1;
                // The header pk used here is assigned to each line again after
                // AddRechargeTimeRecord below.
                dtline.i_correlate_pk = mem_recharge_time_record.pk;
                // Records the balance as it stands after this item, so lines for the same balance
                // show successive running values.
                dtline.i_now_total_time = model.i_total_time;
                mem_recharge_time_detail_records.Add(dtline);
                strMsg = strMsg + "商品：" + item.Name + "*" + Convert.ToInt32(item.Quantity) + "次；";
				
				// Uses the running total, so the remaining-count text is appended only while the
				// sum so far is negative.
				if (totalTimes < 0)
				{
					if (model.i_type == 2)
					{
						strMsg = strMsg + "退卡项，卡项名称："+model.v_good_name+";";
					}
					strMsg = strMsg + "剩余次数：" + model.i_total_time + "次;";
				}
			}
			// A net total of zero or more persists nothing here. For example, a member total of 10
			// with totalTimes -3 becomes 7 before the check.
			if (totalTimes < 0)
            {
				MemberManager.MemberManager.MemberData.i_total_time += totalTimes;
				// When IsUpdateMemberProfileTime returns false, the failure is logged and false is
				// returned; the member's in-memory total has already been reduced at that point.
				if (!MemberManager.MemberManager.IsUpdateMemberProfileTime(MemberManager.MemberManager.MemberData, mem_recharge_time_record, mem_recharge_time_detail_records, totalTimes, ""))
				{
					var msg = string.Format("员工{0}（{1}）结账单号{2}获取会员{3}（{4}）使用次数失败，原因：当前会员次数不足", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, OrderBillManager.CurrentBillsNo, MemberManager.MemberManager.MemberData.v_name, MemberManager.MemberManager.MemberData.v_no);
					LogManager.SystemLogger.InsertLoggerToSystem(LogManager.SystemLogger.ZENRAREN_ERROR_CODE_FACE_VIP, msg, 0);
					return false;
				}
				//2.更新mem_data 扣除次数
				if (mem_consumption_model == null)
				{
					// A consumption record is added so its pk can tag each detail line as
					// i_package_pk.
					mem_consumption_model = GetMemberXfModel(MemberManager.MemberManager.MemberData);
				}
                MemberProfileManager.Instance.UpdateMemTimes(MemberManager.MemberManager.MemberData);
				//添加使用记录
				MemberProfileManager.Instance.AddRechargeTimeRecord(mem_recharge_time_record);
				foreach (var item in mem_recharge_time_detail_records)
				{
					if (mem_consumption_model != null)
					{
						item.i_package_pk = mem_consumption_model.pk;
					}
					item.i_correlate_pk = mem_recharge_time_record.pk;
					MemberProfileManager.Instance.AddRechargeTimeDetail(item);
					var message = string.Format("员工{0}（{1}）在结账单号{2}使用会员{3}（{4}）项目{5}*{6}次", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, mem_recharge_time_record.v_dd_no, mem_recharge_time_record.v_hy_name, mem_recharge_time_record.v_hy_no,item.v_good_name,item.i_good_time);
					LogManager.SystemLogger.InsertLoggerToSystem(LogManager.SystemLogger.ZENRAREN_ERROR_CODE_FACE_VIP, message, 0);
					//使用成功就要发送短信给会员
					isSendMemSms = true;
				}
				//记录会员消费日志
				LogManager.SystemLogger.InsertLoggerToSystem(LogManager.SystemLogger.ZENRAREN_ERROR_CODE_FACE_VIP, strMsg, 0);
				// The message is cut to its first 250 characters before it is stored with the
				// operator record. Apart from the deletions above, that record is the only write
				// here that receives trandb.
				if (!string.IsNullOrEmpty(strMsg))
				{
					if (strMsg != null && strMsg.Length > 250)
					{
						strMsg = strMsg.Substring(0, 250);
					}
					MemberManager.MemberManager.Instance.addMemberOperatorRecord(MemberManager.MemberManager.MemberData,
						MemberProfileManager.MemberOperationType.MemberOperationTypeKCTime, trandb, 0, strMsg, 0, 0, 0, totalTimes);
				}
				// 批量更新
				foreach (var item in datas)
				{
					// Each touched balance is written once with its accumulated total.
					MemberProfileManager.Instance.UpdateItemsTimeData(item.Value);
				}
				//2、操作完成之后通知服务端调用更新资料接口
				WebServiceManager.Instance.UpdateBossMemberProfileTime(mem_recharge_time_record.pk);
			}
		 
			// Reached both when nothing net was deducted and after a completed deduction.
			return true;
		}
		/// <summary>
		/// Builds a count-type consumption entry (i_consume_type 1, all money fields zero) from the
		/// member's identity and the current operator, adds it through hyXfAdd and returns the same
		/// instance.
		/// </summary>
		private mem_consumption GetMemberXfModel(mem_data mem)
		{
			var mem_contumption_model = new mem_consumption()
			{
				v_hy_lx_name = mem.v_hy_lx_name,
				v_hy_lx_no = mem.v_hy_lx_no,
				v_hy_name = mem.v_name,
				v_hy_no = mem.v_no,
				v_operator_name = PublicVariables.CurrentUser.v_name,
				i_operator_pk = PublicVariables.CurrentUser.pk,
				f_sc_money = 0,
				f_total_money = 0,
				f_xiaofei_money = 0,
				f_zs_money = 0,
				f_bc_qk_money = 0,
				t_create_time = DateTime.Now,
				v_card_no = mem.v_card_no,
				v_mobile = mem.v_mobile,
				i_hy_cp_pc = mem.i_hy_cp_pc,
				i_consume_type = 1 //次数
			};
			MemberProfileManager.Instance.hyXfAdd(mem_contumption_model);
			return mem_contumption_model;
		}
	}
}
