/*
 * Rebuilds the displayed attendance of each clock room's staff while holding a lock on the shared
 * ClockRoomAttendanceList. For each staff entry it finds the matching record in Nvee4HUdAU and
 * fills in state, number, counters and service labels from that record and from the prestore items
 * in teepS7qaZAN. It also keeps m_speakInfoList in step: status 7 adds an entry once, and the
 * other handled states remove it. Each room's list is then sorted, narrowed by the m_showStaff
 * filters, replaced and renumbered from 1. Small scope objects carry the current staff and record
 * into the predicate methods passed to FirstOrDefault, and Yo5vfM4sFd runs once after the lock is
 * released.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Markup;
using FenteTia.Template;
using ElmeVia;
using ElmeVia.Modules.SchedulingManager;
using GarviTro;
using static rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h;

namespace VeltaVia.Views.FrontDeskViews
{
	public partial class ClockRoomManageMainWindow : WindowBase
	{
		private sealed partial class Gi1HmpVxGuQ1tuw1yQD
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void u4rpS13FiNk()
			{
				// The lock is held for the whole pass, including each list replacement, so other
				// code that locks the same list object cannot run in the middle of a room's
				// rebuild.
				lock (IvXpSayNZHV.GkypSdf3iPQ.ClockRoomAttendanceList)
				{
					foreach (ClockRoomAttendance clockRoomAttendance in IvXpSayNZHV.GkypSdf3iPQ.ClockRoomAttendanceList)
					{
						// The enumerator walks the room's original collection, and that collection
						// is replaced only after this loop ends, so the replacement does not
						// disturb the enumeration.
						using (IEnumerator<AttendanceStaffInfo> enumerator = clockRoomAttendance.AttendanceStaffInfoList.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
								// A fresh pair of scope objects is made for each staff member to
								// hold the current staff, and later the matched record, for the
								// predicate methods handed to FirstOrDefault below.
								var staffScope = new pcbThWVuNIP0J9OoliX();
								staffScope.eBXpS0Gij9O = enumerator.Current;
								var workerScope = new uYYJ7IVXDAFUn3GE5kR();
								// A matching shift user only supplies the attendance name; with no
								// match the existing name is kept.
								base_attendance_shift_user base_attendance_shift_user = IvXpSayNZHV.ImhpSUvfMDa.FirstOrDefault(staffScope.L2upSLBWyRB);
								if (base_attendance_shift_user != null)
								{
									staffScope.eBXpS0Gij9O.AttendanceName = base_attendance_shift_user.v_attendance_name;
								}
								// A null result means the staff member has no entry in Nvee4HUdAU.
								// The first two branches then split on StaffModel.i_status, with 0
								// giving i_State 2 and any other value giving i_State 3. The else
								// branch handles every staff member who has an entry.
								workerScope.SaqpSVOIwow = IvXpSayNZHV.GkypSdf3iPQ.Nvee4HUdAU.FirstOrDefault(staffScope.GNspSN7mgT6);
								if (workerScope.SaqpSVOIwow == null && staffScope.eBXpS0Gij9O.StaffModel.i_status == 0)
								{
									staffScope.eBXpS0Gij9O.i_State = 2;
									staffScope.eBXpS0Gij9O.State = fLIYIYyCOPf(17372);
									staffScope.eBXpS0Gij9O.StateColor = fLIYIYyCOPf(17380);
									// Staff without an entry get a number one past the entry
									// count; for example, 12 entries gives Number 13. Count does
									// not change during the pass, so all such staff share that
									// number.
									staffScope.eBXpS0Gij9O.Number = IvXpSayNZHV.GkypSdf3iPQ.Nvee4HUdAU.Count + 1;
									staffScope.eBXpS0Gij9O.ServerName = null;
									staffScope.eBXpS0Gij9O.RoomNameAndHandNo = null;
									// Any m_speakInfoList entry for this staff member is removed.
									// Within this method only the status 7 branch adds entries, so
									// the entry comes back if the staff member reaches that status
									// again.
									EmpStaffSpeakInfo empStaffSpeakInfo = IvXpSayNZHV.GkypSdf3iPQ.m_speakInfoList.FirstOrDefault(staffScope.jiQpS2bckqS);
									if (empStaffSpeakInfo != null)
									{
										IvXpSayNZHV.GkypSdf3iPQ.m_speakInfoList.Remove(empStaffSpeakInfo);
									}
								}
								else if (workerScope.SaqpSVOIwow == null && staffScope.eBXpS0Gij9O.StaffModel.i_status != 0)
								{
									staffScope.eBXpS0Gij9O.i_State = 3;
									staffScope.eBXpS0Gij9O.State = fLIYIYyCOPf(63948);
									staffScope.eBXpS0Gij9O.StateColor = fLIYIYyCOPf(17380);
									staffScope.eBXpS0Gij9O.Number = IvXpSayNZHV.GkypSdf3iPQ.Nvee4HUdAU.Count + 1;
									staffScope.eBXpS0Gij9O.ServerName = null;
									staffScope.eBXpS0Gij9O.RoomNameAndHandNo = null;
									EmpStaffSpeakInfo empStaffSpeakInfo2 = IvXpSayNZHV.GkypSdf3iPQ.m_speakInfoList.FirstOrDefault(staffScope.rAfpScjstja);
									if (empStaffSpeakInfo2 != null)
									{
										IvXpSayNZHV.GkypSdf3iPQ.m_speakInfoList.Remove(empStaffSpeakInfo2);
									}
								}
								else
								{
									// Number is taken directly from i_now_number. ServerName and
									// RoomNameAndHandNo are cleared first so a value from an
									// earlier refresh does not linger when no prestore item or
									// order is found.
									staffScope.eBXpS0Gij9O.Number = workerScope.SaqpSVOIwow.ItemData.i_now_number.Value;
									staffScope.eBXpS0Gij9O.ServerName = null;
									staffScope.eBXpS0Gij9O.RoomNameAndHandNo = null;
									// The prestore item found here feeds ServerName, Time, the
									// status 6 and 7 state prefixes and the speak entry's
									// OrderTime; when it is null, those stay at their cleared or
									// fallback values.
									bill_prestore_item bill_prestore_item = teepS7qaZAN.FirstOrDefault(workerScope.z2QpSZRCpn2);
									if (bill_prestore_item != null)
									{
										staffScope.eBXpS0Gij9O.ServerName = fLIYIYyCOPf(112382) + bill_prestore_item.v_item_name + fLIYIYyCOPf(112394);
										// An i_op_status of 1 takes the place-order time; any
										// other value takes the creation time.
										if (bill_prestore_item.i_op_status == 1)
										{
											staffScope.eBXpS0Gij9O.Time = bill_prestore_item.t_place_order_time.Value;
										}
										else
										{
											staffScope.eBXpS0Gij9O.Time = bill_prestore_item.t_create_time.Value;
										}
									}
									// Negative counters are set to 0 on ItemData itself, not only
									// in the labels built below; for example, an i_clock_number of
									// -2 becomes 0, and WheelClock then ends in 0.
									if (workerScope.SaqpSVOIwow.ItemData.i_oclock_number.Value < 0)
									{
										workerScope.SaqpSVOIwow.ItemData.i_oclock_number = 0;
									}
									if (workerScope.SaqpSVOIwow.ItemData.i_clock_number.Value < 0)
									{
										workerScope.SaqpSVOIwow.ItemData.i_clock_number = 0;
									}
									if (workerScope.SaqpSVOIwow.ItemData.i_select_clock_number.Value < 0)
									{
										workerScope.SaqpSVOIwow.ItemData.i_select_clock_number = 0;
									}
									if (workerScope.SaqpSVOIwow.ItemData.i_call_clock_number.Value < 0)
									{
										workerScope.SaqpSVOIwow.ItemData.i_call_clock_number = 0;
									}
									if (workerScope.SaqpSVOIwow.ItemData.i_overtime_number.Value < 0)
									{
										workerScope.SaqpSVOIwow.ItemData.i_overtime_number = 0;
									}
									if (workerScope.SaqpSVOIwow.ItemData.i_jia_clock_number.Value < 0)
									{
										workerScope.SaqpSVOIwow.ItemData.i_jia_clock_number = 0;
									}
									// The m_nameOrNoShow setting picks staff number (0) or staff name
									// (any other value) as the label prefix; the turn number is
									// added after it in both cases.
									if (IvXpSayNZHV.GkypSdf3iPQ.m_nameOrNoShow == 0)
									{
										staffScope.eBXpS0Gij9O.StaffNo = workerScope.SaqpSVOIwow.empData.v_no + string.Format(fLIYIYyCOPf(17292), workerScope.SaqpSVOIwow.ItemData.i_turn_number) + fLIYIYyCOPf(17308);
									}
									else
									{
										staffScope.eBXpS0Gij9O.StaffNo = workerScope.SaqpSVOIwow.empData.v_name + string.Format(fLIYIYyCOPf(17292), workerScope.SaqpSVOIwow.ItemData.i_turn_number) + fLIYIYyCOPf(17308);
									}
									// Each counter label is a fixed prefix string followed by the
									// counter value after clamping.
									staffScope.eBXpS0Gij9O.OClock = fLIYIYyCOPf(131700) + workerScope.SaqpSVOIwow.ItemData.i_oclock_number.Value;
									staffScope.eBXpS0Gij9O.WheelClock = fLIYIYyCOPf(131706) + workerScope.SaqpSVOIwow.ItemData.i_clock_number.Value;
									staffScope.eBXpS0Gij9O.SelectClock = fLIYIYyCOPf(138876) + workerScope.SaqpSVOIwow.ItemData.i_select_clock_number.Value;
									staffScope.eBXpS0Gij9O.CallClock = fLIYIYyCOPf(138882) + workerScope.SaqpSVOIwow.ItemData.i_call_clock_number.Value;
									staffScope.eBXpS0Gij9O.JiaBan = fLIYIYyCOPf(138888) + workerScope.SaqpSVOIwow.ItemData.i_overtime_number.Value;
									staffScope.eBXpS0Gij9O.JiaClock = fLIYIYyCOPf(138894) + workerScope.SaqpSVOIwow.ItemData.i_jia_clock_number.Value;
									// For Status 2 through 7 the chain sets i_State equal to
									// Status. Any other Status leaves i_State and State unchanged,
									// though number, counters and labels above are still
									// refreshed.
									if (workerScope.SaqpSVOIwow.Status == 5)
									{
										staffScope.eBXpS0Gij9O.i_State = 5;
										staffScope.eBXpS0Gij9O.State = fLIYIYyCOPf(17314);
										// Status 5 clears ServerName and RoomNameAndHandNo again,
										// so neither shows even when a prestore item was found.
										staffScope.eBXpS0Gij9O.ServerName = null;
										staffScope.eBXpS0Gij9O.RoomNameAndHandNo = null;
										staffScope.eBXpS0Gij9O.StateColor = fLIYIYyCOPf(17322);
										EmpStaffSpeakInfo empStaffSpeakInfo3 = IvXpSayNZHV.GkypSdf3iPQ.m_speakInfoList.FirstOrDefault(staffScope.tsmpSSxp6fk);
										if (empStaffSpeakInfo3 != null)
										{
											IvXpSayNZHV.GkypSdf3iPQ.m_speakInfoList.Remove(empStaffSpeakInfo3);
										}
									}
									else if (workerScope.SaqpSVOIwow.Status == 2)
									{
										// Unlike statuses 5 and 3, status 2 keeps the ServerName
										// built from the prestore item.
										staffScope.eBXpS0Gij9O.i_State = 2;
										staffScope.eBXpS0Gij9O.State = fLIYIYyCOPf(17372);
										staffScope.eBXpS0Gij9O.StateColor = fLIYIYyCOPf(17380);
										EmpStaffSpeakInfo empStaffSpeakInfo4 = IvXpSayNZHV.GkypSdf3iPQ.m_speakInfoList.FirstOrDefault(staffScope.EOjpSreB0n0);
										if (empStaffSpeakInfo4 != null)
										{
											IvXpSayNZHV.GkypSdf3iPQ.m_speakInfoList.Remove(empStaffSpeakInfo4);
										}
									}
									else if (workerScope.SaqpSVOIwow.Status == 3)
									{
										// Status 3 clears ServerName; RoomNameAndHandNo is already
										// null from the reset above.
										staffScope.eBXpS0Gij9O.i_State = 3;
										staffScope.eBXpS0Gij9O.State = fLIYIYyCOPf(63948);
										staffScope.eBXpS0Gij9O.ServerName = null;
										staffScope.eBXpS0Gij9O.StateColor = fLIYIYyCOPf(17380);
										EmpStaffSpeakInfo empStaffSpeakInfo5 = IvXpSayNZHV.GkypSdf3iPQ.m_speakInfoList.FirstOrDefault(staffScope.n4VpS4UV4Ea);
										if (empStaffSpeakInfo5 != null)
										{
											IvXpSayNZHV.GkypSdf3iPQ.m_speakInfoList.Remove(empStaffSpeakInfo5);
										}
									}
									else if (workerScope.SaqpSVOIwow.Status == 6)
									{
										// The eAce5Gc135 prefix is used only when a prestore item
										// exists; otherwise the state text starts empty.
										string text = "";
										if (bill_prestore_item != null)
										{
											text = ClockRoomManageMainWindow.eAce5Gc135(bill_prestore_item);
										}
										staffScope.eBXpS0Gij9O.i_State = 6;
										staffScope.eBXpS0Gij9O.State = fLIYIYyCOPf(60580);
										staffScope.eBXpS0Gij9O.StateColor = fLIYIYyCOPf(63930);
										// i_service_time is nullable, since it is read with .Value
										// below. A Nullable with no value returns an empty string
										// from ToString, so this test picks the plain state text
										// when no service time is set.
										if (string.IsNullOrEmpty(workerScope.SaqpSVOIwow.empData.i_service_time.ToString()))
										{
											staffScope.eBXpS0Gij9O.State = text + fLIYIYyCOPf(60580);
										}
										else
										{
											// remainingServeiceTime gets the alone time and the
											// service time. Its result is compared with a fixed
											// string to choose between inserting it between a
											// prefix and a suffix, or using a different fixed
											// suffix.
											string text2 = ClockRoomManageMainWindow.remainingServeiceTime(workerScope.SaqpSVOIwow.empData.t_alone_time.Value, workerScope.SaqpSVOIwow.empData.i_service_time.Value);
											if (text2 != fLIYIYyCOPf(17398))
											{
												staffScope.eBXpS0Gij9O.State = text + fLIYIYyCOPf(131670) + text2 + fLIYIYyCOPf(50868);
											}
											else
											{
												staffScope.eBXpS0Gij9O.State = text + fLIYIYyCOPf(496780);
											}
										}
										// Room and hand labels are looked up only when qS8e0vp9CJ
										// is 1; otherwise RoomNameAndHandNo stays null from the
										// reset above.
										if (IvXpSayNZHV.GkypSdf3iPQ.qS8e0vp9CJ == 1)
										{
											var orderScope = new SaxdTSVy8VJU6GfiTx4();
											orderScope.n9WpSq8rsNT = teepS7qaZAN.FirstOrDefault(workerScope.F9wpSysLepf);
											if (orderScope.n9WpSq8rsNT != null)
											{
												// When the matching order is found, its room name
												// and hand number overwrite the prestore item's own
												// fields, even if they are empty; when it is not
												// found, the item's existing values are used.
												bill_order_data bill_order_data = wcgpSMASoEe.FirstOrDefault(orderScope.rPcpSRnBd6P);
												if (bill_order_data != null)
												{
													orderScope.n9WpSq8rsNT.v_room_name = bill_order_data.v_room_name;
													orderScope.n9WpSq8rsNT.v_sp_no = bill_order_data.v_hand_no;
												}
												// With both room and hand set, the label is the
												// room, a fixed separator, then the hand. Room only
												// gives the room alone, hand only gives a fixed
												// prefix plus the hand, and with neither the label
												// stays null.
												if (!string.IsNullOrEmpty(orderScope.n9WpSq8rsNT.v_room_name) && !string.IsNullOrEmpty(orderScope.n9WpSq8rsNT.v_sp_no))
												{
													staffScope.eBXpS0Gij9O.RoomNameAndHandNo = orderScope.n9WpSq8rsNT.v_room_name + fLIYIYyCOPf(496802) + orderScope.n9WpSq8rsNT.v_sp_no;
												}
												else if (!string.IsNullOrEmpty(orderScope.n9WpSq8rsNT.v_room_name) && string.IsNullOrEmpty(orderScope.n9WpSq8rsNT.v_sp_no))
												{
													staffScope.eBXpS0Gij9O.RoomNameAndHandNo = orderScope.n9WpSq8rsNT.v_room_name;
												}
												else if (string.IsNullOrEmpty(orderScope.n9WpSq8rsNT.v_room_name) && !string.IsNullOrEmpty(orderScope.n9WpSq8rsNT.v_sp_no))
												{
													staffScope.eBXpS0Gij9O.RoomNameAndHandNo = fLIYIYyCOPf(157272) + orderScope.n9WpSq8rsNT.v_sp_no;
												}
											}
										}
										EmpStaffSpeakInfo empStaffSpeakInfo6 = IvXpSayNZHV.GkypSdf3iPQ.m_speakInfoList.FirstOrDefault(staffScope.BBVpSTSEAGm);
										if (empStaffSpeakInfo6 != null)
										{
											IvXpSayNZHV.GkypSdf3iPQ.m_speakInfoList.Remove(empStaffSpeakInfo6);
										}
									}
									else if (workerScope.SaqpSVOIwow.Status == 7)
									{
										string text3 = "";
										if (bill_prestore_item != null)
										{
											text3 = ClockRoomManageMainWindow.eAce5Gc135(bill_prestore_item);
										}
										staffScope.eBXpS0Gij9O.i_State = 7;
										staffScope.eBXpS0Gij9O.State = text3 + fLIYIYyCOPf(133162);
										staffScope.eBXpS0Gij9O.StateColor = fLIYIYyCOPf(63912);
										if (IvXpSayNZHV.GkypSdf3iPQ.qS8e0vp9CJ == 1)
										{
											// Same room and hand lookup as the status 6 branch,
											// through a separate scope object and its own
											// predicates.
											var calledOrderScope = new SM6KSqVCFGwKXywP6WH();
											calledOrderScope.r4UpSiXxrRv = teepS7qaZAN.FirstOrDefault(workerScope.AIjpSJYPmxo);
											if (calledOrderScope.r4UpSiXxrRv != null)
											{
												bill_order_data bill_order_data2 = wcgpSMASoEe.FirstOrDefault(calledOrderScope.jBFpSjDypYW);
												if (bill_order_data2 != null)
												{
													calledOrderScope.r4UpSiXxrRv.v_room_name = bill_order_data2.v_room_name;
													calledOrderScope.r4UpSiXxrRv.v_sp_no = bill_order_data2.v_hand_no;
												}
												if (!string.IsNullOrEmpty(calledOrderScope.r4UpSiXxrRv.v_room_name) && !string.IsNullOrEmpty(calledOrderScope.r4UpSiXxrRv.v_sp_no))
												{
													staffScope.eBXpS0Gij9O.RoomNameAndHandNo = calledOrderScope.r4UpSiXxrRv.v_room_name + fLIYIYyCOPf(496802) + calledOrderScope.r4UpSiXxrRv.v_sp_no;
												}
												else if (!string.IsNullOrEmpty(calledOrderScope.r4UpSiXxrRv.v_room_name) && string.IsNullOrEmpty(calledOrderScope.r4UpSiXxrRv.v_sp_no))
												{
													staffScope.eBXpS0Gij9O.RoomNameAndHandNo = calledOrderScope.r4UpSiXxrRv.v_room_name;
												}
												else if (string.IsNullOrEmpty(calledOrderScope.r4UpSiXxrRv.v_room_name) && !string.IsNullOrEmpty(calledOrderScope.r4UpSiXxrRv.v_sp_no))
												{
													staffScope.eBXpS0Gij9O.RoomNameAndHandNo = fLIYIYyCOPf(157272) + calledOrderScope.r4UpSiXxrRv.v_sp_no;
												}
											}
										}
										EmpStaffSpeakInfo empStaffSpeakInfo7 = IvXpSayNZHV.GkypSdf3iPQ.m_speakInfoList.FirstOrDefault(staffScope.TidpSxZNNFA);
										// An entry is added only when none exists for this staff
										// member, so repeated refreshes while in status 7 add no
										// duplicates. PlayState starts at 0, and OrderTime falls
										// back to the current time when there is no prestore item
										// or place-order time.
										if (empStaffSpeakInfo7 == null)
										{
											IvXpSayNZHV.GkypSdf3iPQ.m_speakInfoList.Add(new EmpStaffSpeakInfo
											{
												StaffPk = workerScope.SaqpSVOIwow.empData.pk,
												StaffNo = workerScope.SaqpSVOIwow.empData.v_no,
												PlayState = 0,
												PlayTime = DateTime.Now,
												OrderTime = ((bill_prestore_item != null && bill_prestore_item.t_place_order_time != null) ? bill_prestore_item.t_place_order_time.Value : DateTime.Now)
											});
											// A second prestore lookup decides whether cHQvVbOsEj
											// runs with the staff pk. When nothing is found,
											// continue moves to the next staff member, so
											// pI2vw1eDdN is not called for this one in this pass.
											bill_prestore_item bill_prestore_item2 = teepS7qaZAN.FirstOrDefault(workerScope.R0ppSwNsPyX);
											if (bill_prestore_item2 == null)
											{
												continue;
											}
											IvXpSayNZHV.GkypSdf3iPQ.cHQvVbOsEj(workerScope.SaqpSVOIwow.empData.pk);
										}
									}
									else if (workerScope.SaqpSVOIwow.Status == 4)
									{
										staffScope.eBXpS0Gij9O.i_State = 4;
										staffScope.eBXpS0Gij9O.State = fLIYIYyCOPf(63956);
										staffScope.eBXpS0Gij9O.StateColor = fLIYIYyCOPf(17380);
										EmpStaffSpeakInfo empStaffSpeakInfo8 = IvXpSayNZHV.GkypSdf3iPQ.m_speakInfoList.FirstOrDefault(staffScope.qb3pSlegmYf);
										if (empStaffSpeakInfo8 != null)
										{
											IvXpSayNZHV.GkypSdf3iPQ.m_speakInfoList.Remove(empStaffSpeakInfo8);
										}
									}
								}
								// pI2vw1eDdN receives the matched record, which is null for staff
								// without an entry, together with the updated staff info.
								IvXpSayNZHV.GkypSdf3iPQ.pI2vw1eDdN(workerScope.SaqpSVOIwow, staffScope.eBXpS0Gij9O);
							}
							// Sorting into a new list leaves the room's collection as it is until
							// the replacement below.
							List<AttendanceStaffInfo> list = clockRoomAttendance.AttendanceStaffInfoList.OrderBy(QbqV5gVrBKRMESRdxg2.EQtpcVGO1fS.MeIpcMA2lA3).ToList<AttendanceStaffInfo>();
							// Each show flag equal to the same fixed string narrows the list
							// further, so active flags combine. For example, with the idle and
							// on-leave flags both set, only staff passing both the vXgpcadgl2h and
							// aHmpcNapGls predicates remain.
							if (IvXpSayNZHV.GkypSdf3iPQ.m_showStaffIdle == fLIYIYyCOPf(3482))
							{
								list = list.Where(QbqV5gVrBKRMESRdxg2.EQtpcVGO1fS.vXgpcadgl2h).ToList<AttendanceStaffInfo>();
							}
							if (IvXpSayNZHV.GkypSdf3iPQ.m_showStaffDispatched == fLIYIYyCOPf(3482))
							{
								list = list.Where(QbqV5gVrBKRMESRdxg2.EQtpcVGO1fS.c4BpcQuvuxa).ToList<AttendanceStaffInfo>();
							}
							if (IvXpSayNZHV.GkypSdf3iPQ.m_showStaffOnClock == fLIYIYyCOPf(3482))
							{
								list = list.Where(QbqV5gVrBKRMESRdxg2.EQtpcVGO1fS.jHnpc674QfO).ToList<AttendanceStaffInfo>();
							}
							if (IvXpSayNZHV.GkypSdf3iPQ.m_showStaffOffWork == fLIYIYyCOPf(3482))
							{
								list = list.Where(QbqV5gVrBKRMESRdxg2.EQtpcVGO1fS.NrRpcLh2rFf).ToList<AttendanceStaffInfo>();
							}
							if (IvXpSayNZHV.GkypSdf3iPQ.m_showStaffOnLeave == fLIYIYyCOPf(3482))
							{
								list = list.Where(QbqV5gVrBKRMESRdxg2.EQtpcVGO1fS.aHmpcNapGls).ToList<AttendanceStaffInfo>();
							}
							if (IvXpSayNZHV.GkypSdf3iPQ.m_showStaffResting == fLIYIYyCOPf(3482))
							{
								list = list.Where(QbqV5gVrBKRMESRdxg2.EQtpcVGO1fS.qhrpc2VUFT9).ToList<AttendanceStaffInfo>();
							}
							// The room is given a new ObservableCollection instead of having its
							// existing one edited.
							clockRoomAttendance.AttendanceStaffInfoList = new ObservableCollection<AttendanceStaffInfo>(list);
							// No is renumbered from 1 in the filtered, sorted order; for example,
							// three remaining staff get 1, 2 and 3, so filtered-out staff leave no
							// gaps.
							int num = 1;
							foreach (AttendanceStaffInfo attendanceStaffInfo in clockRoomAttendance.AttendanceStaffInfoList)
							{
								attendanceStaffInfo.No = num;
								num++;
							}
						}
					}
				}
				// Yo5vfM4sFd runs once, after every room has been processed and outside the lock.
				IvXpSayNZHV.GkypSdf3iPQ.Yo5vfM4sFd();
			}
		}
	}
}
