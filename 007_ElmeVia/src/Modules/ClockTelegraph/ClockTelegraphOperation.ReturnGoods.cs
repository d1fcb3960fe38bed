/*
 * Handles returns of ordered items from a clock station, which is identified by its IP address and
 * an optional guest card. QueryGoodsInfoList resolves the station's room, then the card's record
 * when the card qualifies, takes that bill number and lists the bill's non-negative lines as
 * GoodsInfo entries keyed by line pk. ReturnGoods resolves the same bill, plus a staff record
 * looked up by number. It matches each requested GoodsInfo to a line by that pk and writes either
 * a full reversal, or a reduced line plus a negative return line, through BillsManager. It then
 * has ItemsComManager recalculate the bill total, and both methods collect one log text and write
 * it once at the end.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.StaticVariables;
using ElmeVia.Modules.ItemsManager;
using GarviTro;
using BribeRo.Model;


namespace ElmeVia.Modules.ClockTelegraph
{
    /// <summary>
    /// 钟控台操作模块
    /// </summary>
    public partial class ClockTelegraphOperation
    {
        #region 退单

        /// <summary>
        /// 退单
        /// </summary>
        /// <param name="strDeviceID"></param>
        /// <param name="strDeviceIPAddress"></param>
        /// <param name="strBuZhangNumber"></param>
        /// <param name="strKeRenCardID"></param>
        /// <param name="goodsInfos"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public bool ReturnGoods(string strDeviceID, string strDeviceIPAddress, string strBuZhangNumber, string strKeRenCardID, List<GoodsInfo> goodsInfos)
		{
			// The result starts false and, once lines are written, holds the outcome of the last
			// write stored in it, so an empty goodsInfos, an empty bill number or a bill with no
			// i_op_status 1 lines returns false.
			bool flag = false;
			string billNo = "";
			string logText = string.Format("[钟台查询业务] 开始查询 钟台IP:【{0}】钟台Id:【{1}】\n", strDeviceIPAddress, strDeviceID);
			try
			{
				// The staff lookup comes first; if it fails nothing else is read, and the log
				// gathered so far is written before returning false.
				emp_staff_info emp_staff_info = getBzOperation(strBuZhangNumber, ref logText, true);
				if (emp_staff_info == null)
				{
					WriteLog(logText);
					return false;
				}
				base_room_Info bzqRoomInfo = getBzqRoomInfo(strDeviceIPAddress, ref logText);
				if (bzqRoomInfo == null)
				{
					WriteLog(logText);
					return false;
				}
				base_hand_info base_hand_info = null;
				// When the card passes isHnadInfo, the bill comes from the card's record, which
				// getHandInfo resolves using the station's room and the staff record; otherwise
				// the room's own bill number is used.
				if (isHnadInfo(strKeRenCardID))
				{
					base_hand_info = getHandInfo(strKeRenCardID, bzqRoomInfo, ref logText, emp_staff_info);
					if (base_hand_info == null)
					{
						logText += "[钟台查询业务]查询失败！参数手牌与相关条件不符！\n";
						WriteLog(logText);
						return flag;
					}
					if (base_hand_info != null)
					{
						billNo = base_hand_info.v_dd_no;
					}
				}
				else
				{
					billNo = bzqRoomInfo.v_dd_no;
				}
				if (!string.IsNullOrEmpty(billNo))
				{
					logText += "[钟台退单业务]查询账单信息完成，获取账单商品信息\n";
					// Only lines with i_op_status 1 are candidates, loaded with the same call and
					// filter QueryGoodsInfoList uses.
					List<bill_prestore_item> list = (from s in BillsManager.Instance.GetPrestoreItemsDDModel(billNo, false)
					where s.i_op_status == 1
					select s).ToList<bill_prestore_item>();
					if (list != null && list.Count > 0)
					{
						bill_prestore_item bill_prestore_item = null;
						string returnedNames = "";
						int returnedCount = 0;
						using (List<GoodsInfo>.Enumerator enumerator = goodsInfos.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
								GoodsInfo t = enumerator.Current;
								logText += string.Format("[钟台退单业务]商品【{0}】退单数据： 退单数量：{1}\n", t.strGoodsName, t.nGoodsCount);
								// nGoodsID is matched against pk, the bill line
								// key that QueryGoodsInfoList puts into GoodsInfo.nGoodsID.
								bill_prestore_item = list.FirstOrDefault(p => p.pk == t.nGoodsID);
								// A request is applied only when its line is found and that line's
								// f_amount is at least the requested count; a null f_amount makes
								// the comparison false, and both failing cases fall through to the
								// log entries below.
								if (bill_prestore_item != null)
								{
									if (bill_prestore_item.f_amount >= (decimal)t.nGoodsCount)
									{
										int? i_pay_status = bill_prestore_item.i_pay_status;
										if (i_pay_status != null)
										{
											i_pay_status = bill_prestore_item.i_pay_status;
											// A line whose i_pay_status is 1 is skipped and
											// counted in returnedCount, so a repeated return of the same
											// line is not applied twice.
											if (i_pay_status.Value == 1)
											{
												returnedNames = returnedNames + "商品【" + bill_prestore_item.v_item_name + "】已退单；";
												returnedCount++;
												continue;
											}
										}
										flag = true;
										logText += string.Format("[钟台退单业务]账单消费项对象数量为：{0},退单数量：{1}\n", bill_prestore_item.f_amount, bill_prestore_item.v_item_name);
										// Returning the whole quantity reverses the line in place:
										// a line of 5 with total 50, returning 5, ends with
										// f_amount -5 and f_total_money -50, i_status 1, a fresh
										// t_tc_time and its salesman, guest and clock assignment
										// fields cleared.
										if (bill_prestore_item.f_amount == (decimal)t.nGoodsCount)
										{
											bill_prestore_item.f_amount = -bill_prestore_item.f_amount.Value;
											bill_prestore_item.f_total_money = -bill_prestore_item.f_total_money.Value;
											bill_prestore_item.i_status = new int?(1);
											bill_prestore_item.t_tc_time = new DateTime?(DateTime.Now);
											bill_prestore_item.v_salesman_name = null;
											bill_prestore_item.v_salesman_no = null;
											bill_prestore_item.v_no_specify_guest_name = null;
											bill_prestore_item.v_no_specify_guest_no = null;
											bill_prestore_item.v_no_specify_guest_pk = null;
											bill_prestore_item.v_specify_guest_name = null;
											bill_prestore_item.v_specify_guest_no = null;
											bill_prestore_item.v_specify_guest_pk = null;
											bill_prestore_item.v_overtime_name = null;
											bill_prestore_item.v_overtime_no = null;
											bill_prestore_item.v_overtime_pk = null;
											bill_prestore_item.v_call_clock_name = null;
											bill_prestore_item.v_call_clock_no = null;
											bill_prestore_item.v_call_clock_pk = null;
											bill_prestore_item.v_select_clock_name = null;
											bill_prestore_item.v_select_clock_no = null;
											bill_prestore_item.v_select_clock_pk = null;
											bill_prestore_item.v_addbell_clock_pk = null;
											bill_prestore_item.v_addbell_clock_no = null;
											bill_prestore_item.v_addbell_clock_name = null;
											bill_prestore_item.v_waiter_status = null;
											bill_prestore_item.i_salesman_pk = new int?(0);
											bill_prestore_item.f_salesman_money = new decimal?(default(decimal));
											// Only this full-reversal branch keeps the update's
											// result in flag.
											flag = BillsManager.Instance.UpdatePrestoreItem(bill_prestore_item);
										}
										else
										{
											// A partial return shrinks the original line and books
											// the difference as a new negative line: 5 units at
											// modify price 10 with 2 returned leaves this line at
											// 3 and 30, and the new line at -2 and -20.
											bill_prestore_item.f_amount -= (decimal)t.nGoodsCount;
											bill_prestore_item.f_total_money = bill_prestore_item.f_amount * bill_prestore_item.f_modify_price;
											// A line with i_status 2 keeps a zero total after the
											// reduction.
											if (bill_prestore_item.i_status == 2)
											{
												bill_prestore_item.f_total_money = default(decimal);
											}
											// This update's result is not checked; flag takes the
											// insert's result below.
											BillsManager.Instance.UpdatePrestoreItem(bill_prestore_item);
											bill_prestore_item returnLine = new bill_prestore_item();
											returnLine.i_item_classify = bill_prestore_item.i_item_classify;
											returnLine.i_item_pk = bill_prestore_item.i_item_pk;
											returnLine.v_item_no = bill_prestore_item.v_item_no;
											returnLine.v_item_name = bill_prestore_item.v_item_name;
											returnLine.v_item_type_no = bill_prestore_item.v_item_type_no;
											returnLine.v_item_type_name = bill_prestore_item.v_item_type_name;
											returnLine.f_price = bill_prestore_item.f_price;
											returnLine.f_modify_price = bill_prestore_item.f_modify_price;
											returnLine.f_member_price = bill_prestore_item.f_member_price;
											returnLine.f_amount = new decimal?((decimal)(-(decimal)t.nGoodsCount));
											returnLine.f_total_money = returnLine.f_amount * returnLine.f_modify_price;
											returnLine.f_item_integral = default(decimal);
											// The negative line follows the original line's
											// i_status, so a zero-total line stays zero here too.
											if (bill_prestore_item.i_status == 2)
											{
												returnLine.f_total_money = default(decimal);
											}
											// The return line is attributed to
											// PublicVariables.CurrentUser, not to the staff record
											// looked up from strBuZhangNumber.
											returnLine.i_operator_pk = new int?(PublicVariables.CurrentUser.pk);
											returnLine.v_operator_name = PublicVariables.CurrentUser.v_name;
											// With i_op_status 1 the new line passes the filter on
											// later loads, but QueryGoodsInfoList skips it because
											// its amount is negative.
											returnLine.i_op_status = new int?(1);
											returnLine.i_pay_status = new int?(0);
											returnLine.i_status = new int?(1);
											returnLine.t_create_time = new DateTime?(DateTime.Now);
											returnLine.t_dc_time = bill_prestore_item.t_dc_time;
											returnLine.t_tc_time = new DateTime?(DateTime.Now);
											returnLine.t_place_order_time = new DateTime?(DateTime.Now);
											returnLine.v_assistant_code = bill_prestore_item.v_assistant_code;
											returnLine.v_pinyin_code = bill_prestore_item.v_pinyin_code;
											// Each return line gets a new GUID as v_dishes_key
											// instead of the original line's key.
											returnLine.v_dishes_key = Guid.NewGuid().ToString();
											returnLine.v_bills_no = bill_prestore_item.v_bills_no;
											returnLine.v_sp_no = bill_prestore_item.v_sp_no;
											returnLine.v_sp_name = bill_prestore_item.v_sp_name;
											returnLine.v_room_no = bill_prestore_item.v_room_no;
											returnLine.v_room_name = bill_prestore_item.v_room_name;
											flag = BillsManager.Instance.AddPrestoreItem(returnLine);
										}
										continue;
									}
								}
								// Reached when no line has the requested pk or its quantity is too
								// small or null; the request is only logged and flag is left as it
								// was.
								if (bill_prestore_item == null)
								{
									logText += string.Format("[钟台退单业务]账单消费项为null,退单数量：{0}\n", t.nGoodsCount);
								}
								else
								{
									logText += string.Format("[钟台退单业务]账单消费项对象数量为：{0}不足\n", bill_prestore_item.f_amount);
								}
							}
						}
						// If every requested entry hit an already-returned line the result is
						// forced to false; when only some did, the result from the other writes
						// stands and the names are only logged.
						if (returnedCount > 0)
						{
							if (returnedCount == goodsInfos.Count)
							{
								logText = logText + "本次所有退单商品均已退单：\n" + returnedNames;
								flag = false;
							}
							else
							{
								logText = logText + "本次退单项中部分项已退单：\n" + returnedNames;
							}
						}
						// Totals are recalculated once after all writes, on the card's record when
						// one was resolved and on the room otherwise; this runs whenever the bill
						// had candidate lines, even if no request was applied.
						if (base_hand_info != null)
						{
							ItemsComManager.Instance.calculateHandBillMoeny(base_hand_info);
						}
						else
						{
							if (bzqRoomInfo != null)
							{
								ItemsComManager.Instance.calculateRoomBillMoeny(bzqRoomInfo);
							}
						}
					}
				}
			}
			catch (Exception)
			{
				// Any exception ends processing with false; writes already made before it are not
				// undone here, and the log is still written below.
				logText = logText + "【错误】【退单】：\n";
				flag = false;
			}
			WriteLog(logText);
			return flag;
		}

		#endregion
		#region 钟台查询货品所能退单的货品
		/// <summary>
		/// 钟台查询货品所能退单的货品
		/// </summary>
		/// <param name="strDeviceID"></param>
		/// <param name="strDeviceIPAddress"></param>
		/// <param name="strKeRenCardID"></param>
		/// <param name="goodsInfos"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool QueryGoodsInfoList(string strDeviceID, string strDeviceIPAddress, string strKeRenCardID, out List<GoodsInfo> goodsInfos)
		{
			// goodsInfos is assigned before any lookup, so every failure path hands back an empty
			// list rather than null, though an exception can leave entries added before it.
			goodsInfos = new List<GoodsInfo>();
			bool flag = false;
			string billNo = "";
			string logText = string.Format("[钟台查询业务] 开始查询 钟台IP:【{0}】钟台Id:【{1}】\n", strDeviceIPAddress, strDeviceID);
			try
			{
				base_room_Info bzqRoomInfo = getBzqRoomInfo(strDeviceIPAddress, ref logText);
				if (bzqRoomInfo == null)
				{
					WriteLog(logText);
					return false;
				}
				// Unlike ReturnGoods, no staff lookup is done and getHandInfo gets null for the
				// staff argument; a card that resolves to no record leaves the bill number empty,
				// so the method returns false with an empty list.
				if (isHnadInfo(strKeRenCardID))
				{
					base_hand_info handInfo = getHandInfo(strKeRenCardID, bzqRoomInfo, ref logText, null);
					if (handInfo != null)
					{
						billNo = handInfo.v_dd_no;
					}
				}
				else
				{
					billNo = bzqRoomInfo.v_dd_no;
				}
				if (!string.IsNullOrEmpty(billNo))
				{
					List<bill_prestore_item> list = (from s in BillsManager.Instance.GetPrestoreItemsDDModel(billNo, false)
					where s.i_op_status == 1
					select s).ToList<bill_prestore_item>();
					if (list != null && list.Count > 0)
					{
						logText += "[钟台查询业务]查询成功。\n";
						// The result is true once the bill has candidate lines, even if every one
						// is skipped below and the list stays empty.
						flag = true;
						GoodsInfo goodsInfo = null;
						foreach (bill_prestore_item bill_prestore_item in list)
						{
							// Negative lines, such as the return lines and full reversals
							// ReturnGoods writes, are not offered; i_pay_status is not checked, so
							// lines already returned are still listed and ReturnGoods reports
							// them. A null f_amount is not skipped, and its .Value below throws
							// into the catch.
							if (bill_prestore_item.f_amount < 0m)
							{
								continue;
							}
							logText += string.Format("[钟台查询业务]商品ID:【{0}】商品名称：【{1}】商品数量：【{2}】\n", bill_prestore_item.pk, bill_prestore_item.v_item_name, bill_prestore_item.f_amount);
							goodsInfo = new GoodsInfo();
							goodsInfo.nGoodsID = (uint)bill_prestore_item.pk;
							goodsInfo.strGoodsName = bill_prestore_item.v_item_name;
							// Convert.ToUInt32 rounds fractional amounts; negative lines such as
							// a fully reversed line are skipped above.
							goodsInfo.nGoodsCount = Convert.ToUInt32(bill_prestore_item.f_amount.Value);
							goodsInfos.Add(goodsInfo);
						}
					}
					else
					{
						logText += "[钟台查询业务]查询商品列表为null！";
					}
				}
			}
			catch (Exception)
			{
				logText = logText + "【错误】【钟台查询业务】：\n";
				flag = false;
			}
			WriteLog(logText);
			return flag;
		}
        #endregion
    }
}
