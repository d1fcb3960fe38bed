/*
 * Opens the front-desk dialogs for registering consumption, coupon verification and revocation,
 * fast posting, room operations and appointments, all as modal windows over
 * PublicVariables.CurrentWindow. HandConsumptionBooked decides which staff member the order is
 * booked under, validates the hall or room, and hands off to showHandBathConsumptionWindow or
 * showRoomTableConsumptionWindow by reception pattern. Those two reuse window instances cached in
 * PublicVariables between calls and rebuild them when ShowDialog throws. After a hall order,
 * showHandBathConsumptionWindow can show a lock screen and re-enter HandConsumptionBooked for the
 * logged-in employee's prestore item. Coupon revocation updates the remote record first, then the
 * local record and the linked prestore item, then recalculates the bill.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RoomManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews;
using VeltaVia.Views.FrontDeskViews.AppointmentManage;
using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
using VeltaVia.Views.FrontDeskViews.CouponVerification;
using VeltaVia.Views.FrontDeskViews.GuestRoomWindow;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.Common;
using ElmeVia.Modules.WebManager;
using QuaviNex;
using VeltaVia.Views.FrontDeskViews.Checkout;
using System.Runtime.CompilerServices;
namespace VeltaVia.Modules.OperateShow
{
	public static class OperateShowManager
	{
		/// <summary>
		/// Resolves the booking employee, checks the hall or room, then opens the consumption
		/// window that matches PublicVariables.CurrentReceptionPattern. Cancelling an employee or
		/// authorization dialog ends the call without opening anything.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void HandConsumptionBooked(base_hand_info HandData, base_room_Info roomData = null, bool isLineUp = false)
		{

			// Only the HandLobbyPattern branch reads this field back; every other branch passes
			// false for line-up.
			OperateShowManager.lineUpFlag = isLineUp;
            emp_staff_info emp_staff_info = null;
            // Employee selection applies only to the two VipFoot versions. A setting of exactly
            // "0" requires a booking employee. Any other value, including null, picks the
            // logged-in employee only for a line-up booking.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.VipFootCustomer || PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.VipFootCustomerVIP)
            {
                string deviceSettingForKey = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_consumption_item_set);
                if (deviceSettingForKey != null && deviceSettingForKey == "0")
                {
                    // With nobody logged in, the employee is chosen in a dialog. Cancelling
                    // returns from the whole method.
                    if (PublicVariables.CurrentLoginEmp == null)
                    {
                        HandSelectEmpWindow handSelectEmpWindow = new HandSelectEmpWindow();
                        handSelectEmpWindow.Owner = PublicVariables.CurrentWindow;
                        handSelectEmpWindow.ShowDialog();
                        // DialogResult is a nullable bool, so a dialog closed with a null result
                        // also continues, taking whatever m_empInfo holds.
                        if (!(handSelectEmpWindow.DialogResult == false))
                        {
                            emp_staff_info = handSelectEmpWindow.m_empInfo;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        emp_staff_info = PublicVariables.CurrentLoginEmp;
                    }
                }
                else
                {
                    // The logged-in employee may be null here, so a line-up booking can proceed
                    // with no employee.
                    if (isLineUp)
                    {
                        emp_staff_info = PublicVariables.CurrentLoginEmp;
                    }
                }
            }
            // The lobby and foot-tech patterns go to the hall consumption window, and every other
            // pattern goes to the room-table window.
            switch (PublicVariables.CurrentReceptionPattern)
			{
			case PublicVariables.RoomHandPattern.HandLobbyPattern:
				if (HandData == null)
				{
					MessageBoxHelper.Error("大厅ID异常！", "");

				}
				else
				{
					int? i_status = HandData.i_status;
					// Only an explicit status of 0 is refused. A null status passes the check
					// because the null test is part of the condition.
					if (i_status.GetValueOrDefault() == 0 & i_status != null)
					{
						MessageBoxHelper.Error("没有开钟的大厅不能开单！", "");

					}
					else
					{
                        OperateShowManager.showHandBathConsumptionWindow(HandData, null, emp_staff_info, PatternType.HandPattern, OperateShowManager.lineUpFlag);
					}
				}
				break;
			case PublicVariables.RoomHandPattern.FootTechHelpPattern:
				{
                    // The FootTech version repeats the employee choice. The break on cancel leaves
                    // the switch and ends the method, which has the same effect as a return.
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.FootTech)
                    {
                        if (PublicVariables.CurrentLoginEmp == null)
                        {
                            HandSelectEmpWindow handSelectEmpWindow2 = new HandSelectEmpWindow();
                            handSelectEmpWindow2.Owner = PublicVariables.CurrentWindow;
                            handSelectEmpWindow2.ShowDialog();
                            if (!(handSelectEmpWindow2.DialogResult == false))
                            {
                                emp_staff_info = handSelectEmpWindow2.m_empInfo;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            emp_staff_info = PublicVariables.CurrentLoginEmp;
                        }
                    }
                    // Without roomData the hall must exist and have a status other than 0. With
                    // roomData the room path runs in RoomPattern and HandData is not checked.
                    if (roomData == null)
					{
						if (HandData == null)
						{
							MessageBoxHelper.Error("大厅ID异常！", "");

						}
						else
						{
							int? i_status = HandData.i_status;
							if (i_status.GetValueOrDefault() == 0 & i_status != null)
							{
								MessageBoxHelper.Error("没有开钟的大厅不能开单！", "");

							}
							else
							{
								// When i_emp_order_accredit is "1", the user must confirm the
								// warning and pass the LockHandWindow authorization. Declining
								// either one ends the call.
								string deviceSettingForKey = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_emp_order_accredit);
                                if (deviceSettingForKey == "1")
								{
									if (!MessageBoxHelper.Warning("当前设置消费登记需要授权，是否继续？", ""))
									{
										break;
									}
									LockHandWindow lockHandWindow = new LockHandWindow(LockHandWindow.HandType.ClockDownAuthorization);
									lockHandWindow.Owner = PublicVariables.CurrentWindow;
									lockHandWindow.ShowDialog();
									if (!lockHandWindow.IsFlag)
									{
										break;
									}
									// The log entry is written only when the dialog returned an
									// authorizer. A missing employee leaves the name empty in the
									// text.
									if (lockHandWindow.authorization != null)
									{
										string content = string.Concat(new string[]
										{
											"授权：[",
											lockHandWindow.authorization.v_no,
											"]",
											lockHandWindow.authorization.v_name,
											"对消费操作[",
											(emp_staff_info != null) ? emp_staff_info.v_name : "",
											"]进行了授权"
										});
                                        SystemLogger.InsertLoggerToSystem("收银操作", content, 0);
                                    }
                                }
                                OperateShowManager.showHandBathConsumptionWindow(HandData, roomData, emp_staff_info, PatternType.HandPattern, false);
							}
						}
					}
					else
					{
						// This is the same authorization gate as the hall case, applied before the
						// room-pattern window opens.
						string deviceSettingForKey = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_emp_order_accredit);
						if (deviceSettingForKey == "1")
						{
							if (!MessageBoxHelper.Warning("当前设置消费登记需要授权，是否继续？", ""))
							{
								break;
							}
							LockHandWindow lockHandWindow2 = new LockHandWindow(LockHandWindow.HandType.ClockDownAuthorization);
							lockHandWindow2.Owner = PublicVariables.CurrentWindow;
							lockHandWindow2.ShowDialog();
							if (!lockHandWindow2.IsFlag)
							{
								break;
							}
							if (lockHandWindow2.authorization != null)
							{
								string content2 = string.Concat(new string[]
								{
									"授权：[",
									lockHandWindow2.authorization.v_no,
									"]",
									lockHandWindow2.authorization.v_name,
									"对消费操作[",
									(emp_staff_info != null) ? emp_staff_info.v_name : "",
									"]进行了授权"
								});
                                SystemLogger.InsertLoggerToSystem("收银操作", content2, 0);
							}
						}
						OperateShowManager.showHandBathConsumptionWindow(HandData, roomData, emp_staff_info, PatternType.RoomPattern, false);
					}
				}
				break;
			// RoomPattern is chosen only when HandData is null and roomData is set. Both null, or
			// both set, falls back to HandPattern, so a hall plus a room opens as a hall order.
			default:
				if (HandData != null && roomData == null)
				{
	                OperateShowManager.showRoomTableConsumptionWindow(HandData, roomData, emp_staff_info, PatternType.HandPattern, false, null);
				}
				else
				{
					if (HandData == null && roomData != null)
					{
	                    OperateShowManager.showRoomTableConsumptionWindow(HandData, roomData, emp_staff_info, PatternType.RoomPattern, false, null);
					}
					else
					{
	                    OperateShowManager.showRoomTableConsumptionWindow(HandData, roomData, emp_staff_info, PatternType.HandPattern, false, null);
					}
				}
				break;
			}
        }
		/// <summary>
		/// Opens the room-table consumption window. The outer catch absorbs every exception, so a
		/// failure anywhere ends the call silently.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void showRoomTableConsumptionWindow(base_hand_info HandData, base_room_Info roomData, emp_staff_info m_CurrentEmpModel, ElmeVia.Modules.HandManagers.PatternType m_PatternType, bool collapsedCheckOut, Window window = null)
		{
			

            try
			{
                // The normal path uses the window cached in PublicVariables.RoomTableConsView. The
                // collapsed-checkout path builds a private window owned by the window argument.
                if (collapsedCheckOut == false)
                {
                    // Before loading, the bill is reported to the server as being operated on. A
                    // BILL_UNKNOW reply stops the order, and room-only calls with no HandData skip
                    // this check.
                    if (HandData != null)
                    {
                        //检查帐单是否被操作
                        if (SiteBillManager.NoticeServerBillStatus(HandData.v_dd_no, QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.BILL_OPERATING) == QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.BILL_UNKNOW)
                        {
                            MessageBoxHelper.Error("该帐单状态异常,不能进行下单操作", "");
                            return;
                        }
                    }

                    // The loop rebuilds the window when ShowDialog throws, for example on a window
                    // that was closed and cannot be shown again: the shared instance is cleared
                    // and a fresh one is loaded and shown, unless a freshly built one throws too.
                    while (true)
                    {
                        bool freshWindow = false;
                        // A cached window is reused unless it is missing or its view state is
                        // VideClosed. Loading data into it replaces what the previous call showed.
                        if (PublicVariables.RoomTableConsView == null || PublicVariables.RoomTableConsView.CurrentViewState == ViewState.VideClosed)
                        {
                            PublicVariables.RoomTableConsView = new RoomTableConsumptionWindow();
                            PublicVariables.RoomTableConsView.Owner = PublicVariables.CurrentWindow;
                            freshWindow = true;
                        }
                        //加载数据
                        PublicVariables.RoomTableConsView.LoadConsumptionWindow(m_PatternType, roomData, HandData, m_CurrentEmpModel, collapsedCheckOut);

                        //记录下单人员信息
                        if (m_CurrentEmpModel != null && HandData != null)
                        {
                            // A logging failure is swallowed so that the dialog still opens. A
                            // null CurrentUser would also end up here.
                            try
                            {
                                string TxtLog = "登记下单：" + PublicVariables.CurrentUser.v_name + "登记人员：" + m_CurrentEmpModel.v_name + "[" + m_CurrentEmpModel.v_no + "]" + "消费的大厅或房台：" + HandData.v_no + "账单" + HandData.v_dd_no;
                                SystemLogger.InsertLoggerToSystem(SystemLogger.LogEnum.SalesLog, TxtLog);
                            }
                            catch { }
                        }

                        try
                        {
                            // ShowDialog blocks until the user closes the window, and a normal
                            // close leaves the loop.
                            PublicVariables.RoomTableConsView.ShowDialog();
                            break;
                        }
                        catch
                        {
                            // Clearing the shared reference makes the next pass create a new
                            // window; a freshly built window that throws ends the loop.
                            PublicVariables.RoomTableConsView = null;
                            if (freshWindow)
                            {
                                break;
                            }
                            continue;
                        }
                    }
                }
                else
                {
                    // This window is never cached, so a new one is built and loaded on each call
                    // and there is no retry.
                    RoomTableConsumptionWindow lload = new RoomTableConsumptionWindow();
                    lload.LoadConsumptionWindow(m_PatternType, roomData, HandData, m_CurrentEmpModel, collapsedCheckOut);

                    //记录下单人员信息
                    if (m_CurrentEmpModel != null && HandData != null)
                    {
                        try
                        {
                            string TxtLog = "登记下单：" + PublicVariables.CurrentUser.v_name + "登记人员：" + m_CurrentEmpModel.v_name + "[" + m_CurrentEmpModel.v_no + "]" + "消费的大厅或房台：" + HandData.v_no + "账单" + HandData.v_dd_no;
                            SystemLogger.InsertLoggerToSystem(SystemLogger.LogEnum.SalesLog, TxtLog);
                        }
                        catch { }
                    }

                    try
                    {
                        // An exception while setting Owner is ignored, and the dialog then opens
                        // without that owner. A null window argument is simply assigned.
                        lload.Owner = window;
                    }
                    catch { }

                    lload.ShowDialog();
                }
            }
			catch
			{
			}
		}
		/// <summary>
		/// Opens the hall consumption window chosen by i_new_or_old_hall_bealone_interface: 0 uses
		/// the cached BathHallAloneWindow and 1 builds a HandBathConsumptionWindow. Any other
		/// number opens neither, but the lock-screen step below still runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void showHandBathConsumptionWindow(base_hand_info HandData, base_room_Info roomData, emp_staff_info m_CurrentEmpModel, ElmeVia.Modules.HandManagers.PatternType m_PatternType, bool isLineUp = false)
		{
			string deviceSettingForKey = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_new_or_old_hall_bealone_interface);
			switch (DataExtensions.ConvertStringToInt(deviceSettingForKey))
			{
			case 0:
				// Each pass that throws clears the cached window in the catch, so the next pass
				// constructs and loads a new one before showing it again.
				while (true)
				{
					if (PublicVariables.CurrentHallAloneView == null || PublicVariables.CurrentHallAloneView.CurrentViewState == ViewState.VideClosed)
					{
						PublicVariables.CurrentHallAloneView = new BathHallAloneWindow();
					}
					// Owner is set again even on a reused window, so it follows the current main
					// window.
					PublicVariables.CurrentHallAloneView.Owner = PublicVariables.CurrentWindow;
					PublicVariables.CurrentHallAloneView.LoadBathHallAloneData(m_PatternType, HandData, roomData, m_CurrentEmpModel, null, false, isLineUp);

					//记录下单人员信息
					if (m_CurrentEmpModel != null && HandData != null)
					{
						try
						{
							string TxtLog = "登记下单：" + PublicVariables.CurrentUser.v_name + "登记人员：" + m_CurrentEmpModel.v_name + "[" + m_CurrentEmpModel.v_no + "]" + "消费的大厅：" + HandData.v_no + "账单" + HandData.v_dd_no;
							SystemLogger.InsertLoggerToSystem(SystemLogger.LogEnum.SalesLog, TxtLog);
						}
						catch { }
					}

					//弹出下单框
					try
					{
						PublicVariables.CurrentHallAloneView.ShowDialog();
						break;
					}
					catch
					{
						PublicVariables.CurrentHallAloneView = null;
						continue;
					}
				}
				break;
			case 1:
				{
					// All the model fields, including m_CurrentRoomModel further down, are
					// assigned before ShowDialog, so the window sees them when it opens.
					HandBathConsumptionWindow handBathConsumptionWindow = new HandBathConsumptionWindow();
					handBathConsumptionWindow.Owner = PublicVariables.CurrentWindow;
					handBathConsumptionWindow.m_PatternType = m_PatternType;
					handBathConsumptionWindow.m_CurrentHnadModel = HandData;
					handBathConsumptionWindow.m_CurrentEmpModel = m_CurrentEmpModel;

					//记录下单人员信息
					if (m_CurrentEmpModel != null && HandData != null)
					{
						try
						{
							string TxtLog = "登记下单：" + PublicVariables.CurrentUser.v_name + "登记人员：" + m_CurrentEmpModel.v_name + "[" + m_CurrentEmpModel.v_no + "]" + "消费的大厅：" + HandData.v_no + "账单" + HandData.v_dd_no;
							SystemLogger.InsertLoggerToSystem(SystemLogger.LogEnum.SalesLog, TxtLog);
						}
						catch { }
					}
					handBathConsumptionWindow.m_CurrentRoomModel = roomData;
					handBathConsumptionWindow.ShowDialog();
					break;
				}
			}
            // This runs after either dialog closes, and also when no window was shown. A setting
            // of "1" shows the lock screen, which blocks until it closes.
            string deviceSettingForKey2 = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_alone_lock_screen);
            if (deviceSettingForKey2 != null && deviceSettingForKey2 == "1")
            {
                LockScreenWindow lockScreenWindow = new LockScreenWindow();
                lockScreenWindow.Owner = PublicVariables.CurrentWindow;
                lockScreenWindow.ShowDialog();
                string deviceSettingForKey3 = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_uclock_order);
                // Reopening an order needs i_uclock_order set to "1", a login that is not a
                // minister, and a logged-in employee with both a prestore item key and
                // t_alone_time.
                if (!PublicVariables.CurrentLoginMinister && PublicVariables.CurrentLoginEmp != null && !string.IsNullOrEmpty(PublicVariables.CurrentLoginEmp.v_prestore_item_key) && PublicVariables.CurrentLoginEmp.t_alone_time != null && deviceSettingForKey3 == "1")
                {
                    bill_prestore_item prestoreItemModel = BillsManager.Instance.GetPrestoreItemModel(PublicVariables.CurrentLoginEmp.v_prestore_item_key);
                    if (prestoreItemModel != null)
                    {
                        // A hall number on the prestore item takes precedence. The room number is
                        // used only when the hall number is empty, and a lookup that finds nothing
                        // opens nothing.
                        if (!string.IsNullOrEmpty(prestoreItemModel.v_sp_no))
                        {
                            base_hand_info handInfoModelToNo = HandManager.Instance.GetHandInfoModelToNo(prestoreItemModel.v_sp_no);
                            if (handInfoModelToNo != null)
                            {
                                // This re-enters HandConsumptionBooked with line-up off. That call
                                // can reach this method again, so the lock-screen and reopen cycle
                                // repeats for as long as the conditions hold after each lock
                                // screen.
                                OperateShowManager.HandConsumptionBooked(handInfoModelToNo, null, false);
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(prestoreItemModel.v_room_no))
                            {
                                base_room_Info czzlLbModelByNo = RoomInfoManager.Instance.getCzzlLbModelByNo(prestoreItemModel.v_room_no);
                                if (czzlLbModelByNo != null)
                                {
                                    OperateShowManager.HandConsumptionBooked(null, czzlLbModelByNo, false);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A null or empty bill number returns silently. The bill lookup only confirms that the
        /// bill exists, and the window receives just the number string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static void midwayShowVerifyCoupon(string strDdno)
		{
			
        if (string.IsNullOrEmpty(strDdno))
        {
        	return;
        }
        bill_order_data billOrderDataModel = BillsManager.Instance.GetBillOrderDataModel(strDdno);
        	if (billOrderDataModel == null)
        	{
        		MessageBoxHelper.Error("订单凭据数据错误！", "");

            }
        	else
        	{
        		VerifyCouponManagementWindow verifyCouponManagementWindow = new VerifyCouponManagementWindow();
        		verifyCouponManagementWindow.Owner = PublicVariables.CurrentWindow;
        		verifyCouponManagementWindow.strDdno = strDdno;
        		verifyCouponManagementWindow.ShowDialog();
        	}
        }
		/// <summary>
		/// Revokes a coupon verification and returns true only when the remote record update
		/// succeeds. Every earlier exit returns false with no change made.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool dJQZXHXDeleteWindow(string v_trade_no, Window from)
		{
			bool result = false;
			bill_coupon_verification_record couponVerificationModel = BillsManager.Instance.GetCouponVerificationModel(v_trade_no);
			// result2 carries result out of each branch, and result changes only from the remote
			// call's return value.
			bool result2;
			if (couponVerificationModel == null)
			{
				MessageBoxHelper.Error("订单凭据异常！", "");

                result2 = result;
			}
			else
			{
				int? i_coupon_type = couponVerificationModel.i_coupon_type;
				// Coupon type 1 with tg type 0 is refused. A null in either field skips this
				// refusal and the revocation continues.
				if (i_coupon_type.GetValueOrDefault() == 1 && i_coupon_type != null)
				{
					int? i_tg_type = couponVerificationModel.i_tg_type;
					if (i_tg_type.GetValueOrDefault() == 0 & i_tg_type != null)
					{
						MessageBoxHelper.Error("通用抵用券不能撤销", "");

                        result2 = result;
						return result2;
					}
				}
				DJQZXHXDeleteWindow djqzxhxDeleteWindow = new DJQZXHXDeleteWindow();
				djqzxhxDeleteWindow.Owner = from;
				djqzxhxDeleteWindow.ShowDialog();
				// Unless the confirmation window sets IsSaveFlag, nothing is modified and false is
				// returned.
				if (!djqzxhxDeleteWindow.IsSaveFlag)
				{
					result2 = result;
				}
				else
				{
					// The remark, with the current timestamp, bill number and operator name, is
					// written into the in-memory model before the remote call. It is saved locally
					// only if that call succeeds.
					couponVerificationModel.v_remark = string.Format("{0}账改撤销操作，单号：{1}，操作人员：{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), couponVerificationModel.v_no, PublicVariables.CurrentUser.v_name);
					string message = "";
					// The service fills message through the ref parameter, and that text is what
					// the error box shows on failure.
					result = WebServiceManager.Instance.UpdateThirdPartyCouponRecord(couponVerificationModel.v_trade_no, couponVerificationModel.v_no, couponVerificationModel.v_remark, ref message);
					if (!result)
					{
						MessageBoxHelper.Error(message, "");

                        result2 = result;
					}
					else
					{
						// On success the local record gets status 1, a deducted amount of zero and
						// the current time, and is saved.
						couponVerificationModel.i_status = new int?(1);
						couponVerificationModel.f_sjdk_money = new decimal?(default(decimal));
						couponVerificationModel.t_order_time = new DateTime?(DateTime.Now);
						BillsManager.Instance.UpdateCouponVerification(couponVerificationModel);
						i_coupon_type = couponVerificationModel.i_coupon_type;
						// For type 1 coupons, the prestore item tied to this bill and trade number
						// is unlinked and restored to its list price. For example, amount 2 and
						// price 38.5 give a total of 77.0, and a null amount or price leaves the
						// total null.
						if (i_coupon_type.GetValueOrDefault() == 1 & i_coupon_type != null)
						{
							bill_prestore_item tradeNoPrestoreItemModel = BillsManager.Instance.GetTradeNoPrestoreItemModel(couponVerificationModel.v_no, couponVerificationModel.v_trade_no);
							if (tradeNoPrestoreItemModel != null)
							{
								tradeNoPrestoreItemModel.v_trade_no = "";
								tradeNoPrestoreItemModel.f_modify_price = tradeNoPrestoreItemModel.f_price;
								bill_prestore_item bill_prestore_item = tradeNoPrestoreItemModel;
								decimal? amount = tradeNoPrestoreItemModel.f_amount;
								decimal? f_price = tradeNoPrestoreItemModel.f_price;
								decimal? f_total_money;
								if (amount == null | f_price == null)
								{
									f_total_money = null;
								}
								else
								{
									f_total_money = new decimal?(amount.GetValueOrDefault() * f_price.GetValueOrDefault());
								}
								bill_prestore_item.f_total_money = f_total_money;
								BillsManager.Instance.UpdatePrestoreItem(tradeNoPrestoreItemModel);
								// The bill total is recalculated only after the item has been
								// saved, so it includes the restored price.
								ItemsComManager.Instance.calculateBillMoeny(couponVerificationModel.v_no);
							}
						}
						result2 = result;
					}
				}
			}
			return result2;
		}
		/// <summary>
		/// Opens fast posting once the model required by the pattern is present: a hall for
		/// HandPattern, a room for RoomPattern. Any other pattern opens with whatever models were
		/// passed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ShowFastPostingWindow(base_hand_info handInfoModel, base_room_Info roomInfoModel, ElmeVia.Modules.HandManagers.PatternType m_PatternType)
		{
			ElmeVia.Modules.HandManagers.PatternType patternType = m_PatternType;
			ElmeVia.Modules.HandManagers.PatternType patternType2 = patternType;
			if (patternType2 != ElmeVia.Modules.HandManagers.PatternType.HandPattern)
			{
				if (patternType2 == ElmeVia.Modules.HandManagers.PatternType.RoomPattern)
				{
					if (roomInfoModel == null)
					{
						return;
					}
				}
			}
			else
			{
				if (handInfoModel == null)
				{
					return;
				}
			}
			FastPostingWindow fastPostingWindow = new FastPostingWindow();
			fastPostingWindow.HandDataModel = handInfoModel;
			fastPostingWindow.RoomDataModel = roomInfoModel;
			fastPostingWindow.m_PatternType = m_PatternType;
			fastPostingWindow.Owner = PublicVariables.CurrentWindow;
			fastPostingWindow.ShowDialog();
		}
		/// <summary>
		/// Checks hall and room status for the operation type, then opens the room operation
		/// window. A null model skips its own check, and operation types other than the four listed
		/// open without any check.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ShowRoomOperationWindow(base_room_Info roomInfoModel, base_hand_info handInfoModel, RoomOperationType operType, bool isGuestRoom)
		{
			switch (operType)
			{
			case RoomOperationType.BookingOperation:
			case RoomOperationType.RoomChange:
				{
					// A hall passes with status 0 or 3. A null status fails because null compares
					// unequal to 0 and its default of 0 is not 3.
					if (handInfoModel != null && handInfoModel.i_status != 0 && handInfoModel.i_status.GetValueOrDefault() != 3)
					{
						MessageBoxHelper.Error("大厅状态异常不是空闲状态(已计时除外)", "");

						return;
					}
					// A room passes with status 0 or 6. A null status is rejected, just as for
					// halls.
					if (roomInfoModel != null && roomInfoModel.i_status != 0 && roomInfoModel.i_status.GetValueOrDefault() != 6)
					{
						MessageBoxHelper.Error("房台在抬钟锁账状态不允许操作！", "");

						return;
					}
					break;
				}
			case RoomOperationType.OpeningOperation:
			case RoomOperationType.ReserveOpen:
				{
					// Opening and reserve-open accept hall status 0 or 2 and room status 0 or 5. A
					// null status is rejected.
					if (handInfoModel != null && handInfoModel.i_status != 0 && handInfoModel.i_status.GetValueOrDefault() != 2)
					{
						MessageBoxHelper.Error("大厅状态异常不是开牌状态！", "");

						return;
					}
					if (roomInfoModel != null && roomInfoModel.i_status != 0 && roomInfoModel.i_status.GetValueOrDefault() != 5)
					{
						MessageBoxHelper.Error("房台状态异常不是预开牌状态！", "");

						return;
					}
					break;
				}
			}
			RoomOperationWindow roomOperationWindow = new RoomOperationWindow();
			roomOperationWindow.Owner = PublicVariables.CurrentWindow;
			roomOperationWindow.m_handInfo = handInfoModel;
			roomOperationWindow.m_roomInfo = roomInfoModel;
			roomOperationWindow.isGuestRoom = isGuestRoom;
			roomOperationWindow.m_roomOperationType = operType;
			roomOperationWindow.ShowDialog();
		}
		/// <summary>
		/// The three foot-tech versions get the ZY appointment window, and every other version gets
		/// the standard one. Both receive the same flag, reservation and item list built from the
		/// reservation, which may be null for a new appointment.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ShowAppointmentManageWindow(bool isRoomTableAppointment, base_reservation_info reservationInfoModel)
		{
			switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
			{
			case GarviTro.VersionManager.SoftVersionType.FootTech:
			case GarviTro.VersionManager.SoftVersionType.VipFootCustomer:
			case GarviTro.VersionManager.SoftVersionType.VipFootCustomerVIP:
				{
					AppointmentManageWindowZY appointmentManageWindowZY = new AppointmentManageWindowZY();
					appointmentManageWindowZY.Owner = PublicVariables.CurrentWindow;
					appointmentManageWindowZY.m_RoomTableAppointment = isRoomTableAppointment;
					appointmentManageWindowZY.m_ReservationModel = reservationInfoModel;
					appointmentManageWindowZY.m_sellProductInfos = ReserveTableManager.editReservationItemModel(reservationInfoModel);
					appointmentManageWindowZY.ShowDialog();
					break;
				}
			default:
				{
					AppointmentManageWindow appointmentManageWindow = new AppointmentManageWindow();
					appointmentManageWindow.Owner = PublicVariables.CurrentWindow;
					appointmentManageWindow.m_RoomTableAppointment = isRoomTableAppointment;
					appointmentManageWindow.m_ReservationModel = reservationInfoModel;
					appointmentManageWindow.m_sellProductInfos = ReserveTableManager.editReservationItemModel(reservationInfoModel);
					appointmentManageWindow.ShowDialog();
					break;
				}
			}
		}
		/// <summary>
		/// Written at the start of every HandConsumptionBooked call, so a value from an earlier
		/// call never reaches the lobby branch.
		/// </summary>
		private static bool lineUpFlag;
	}
}
