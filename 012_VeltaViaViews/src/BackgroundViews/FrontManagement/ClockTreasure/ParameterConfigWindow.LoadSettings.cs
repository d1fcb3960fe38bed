/*
 * Fills the parameter window's controls from the clock-telegraph settings. It first refreshes
 * ClockTelegraphSetting, then reads each option by key as a string. Most options are parsed to an
 * int and shown as a checkbox state, often also copied into a window member. A few options fill
 * text boxes or radio buttons instead. Some steps depend on earlier ones: the commission
 * checkboxes read the commission-type string, the dispatch-start checkbox depends on the
 * bell-service checkbox, and the light-strip load is queued last.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GarviTro.Common;
using ElmeVia.Modules;
using ElmeVia.Modules.ParameterSetting;
using FenteTia.Template;
using static ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure
{
    /// <summary>
    /// ParameterConfigWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ParameterConfigWindow : WindowBase
    {
        /// <summary>
        /// The window's controls must exist before this runs, because every branch writes to a
        /// named control. Each option follows one scheme. Look up the string by key and skip the
        /// option when the lookup returns null. Otherwise parse it with int.Parse, where 0 means
        /// unchecked and 1 means checked. Any other number leaves the control unchanged. Text that
        /// is not an integer throws FormatException, and a number beyond the int range throws
        /// OverflowException. Either exception stops the load partway, with the earlier controls
        /// already filled and the later ones untouched.
        /// </summary>
        private void LoadClockTelegraphSettings()
        {
            // This refresh runs before every lookup below, so each
            // GetClockTelegraphManagerSettingForKey call reads whatever state it leaves. A lookup
            // moved above this call would read the state from before the refresh.
            ClockTelegraphSetting.UpdateClockTelegraphManagerParameterSettingFromDatabase();

            // 客人手牌
            string guests_haveCardsValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Guests_HaveCards);
            // When the lookup returns null the whole block is skipped. requiresCard and both
            // hand-card checkboxes then keep whatever values they held before this method ran.
            if (guests_haveCardsValue != null)
            {
                // int.Parse accepts leading and trailing whitespace, so " 1 " parses to 1. Text
                // such as "yes" throws FormatException and ends the load here.
                int guests_HaveCards = int.Parse(guests_haveCardsValue);
                // The stored value is kept in the field the save compares against, so only changed
                // options are written back.
                requiresCard = guests_HaveCards;
                // One stored value drives two checkboxes, cbxGuestsHandCard and
                // cbxGuestsHaveCards, so a 0 or 1 leaves them agreeing. A stored "2" still sets
                // requiresCard to 2 but changes neither checkbox.
                if (guests_HaveCards == 0)
                {
                    cbxGuestsHandCard.IsChecked = false;
                    cbxGuestsHaveCards.IsChecked = false;
                }
                else if (guests_HaveCards == 1)
                {
                    cbxGuestsHandCard.IsChecked = true;
                    cbxGuestsHaveCards.IsChecked = true;
                }
            }

            // 服务二级菜单
            string serviceSecondaryMenuValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Service_Secondary_Menu);
            // This option uses the same scheme with a single checkbox. A stored "0" sets
            // ServiceSecondaryMenu to 0 and unchecks cbxServiceSecondaryMenu.
            if (serviceSecondaryMenuValue != null)
            {
                int service_Secondary_Menu = int.Parse(serviceSecondaryMenuValue);
                // The member is assigned before the 0/1 test, so it records the parsed number even
                // when that number is outside 0 and 1 and the checkbox is left alone.
                ServiceSecondaryMenu = service_Secondary_Menu;
                if (service_Secondary_Menu == 0)
                {
                    cbxServiceSecondaryMenu.IsChecked = false;
                }
                else if (service_Secondary_Menu == 1)
                {
                    cbxServiceSecondaryMenu.IsChecked = true;
                }
            }

            // 商品二级菜单
            string goodSecondaryMenuValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Good_Secondary_Menu);
            // Trace: "1" parses to 1, GoodSecondaryMenu becomes 1 and cbxGoodSecondaryMenu is
            // checked. A missing key leaves GoodSecondaryMenu at its earlier value; it is not
            // reset to 0.
            if (goodSecondaryMenuValue != null)
            {
                int good_Secondary_Menu = int.Parse(goodSecondaryMenuValue);
                GoodSecondaryMenu = good_Secondary_Menu;
                if (good_Secondary_Menu == 0)
                {
                    cbxGoodSecondaryMenu.IsChecked = false;
                }
                else if (good_Secondary_Menu == 1)
                {
                    cbxGoodSecondaryMenu.IsChecked = true;
                }
            }

            // 请钟方式 
            string choiceClockModeValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Choice_Clock_Mode);
            // The clock-request mode is read as a two-state toggle. ChoiceClockMode keeps the
            // number, and cbxChoiceClockMode shows it only for 0 or 1.
            if (choiceClockModeValue != null)
            {
                int choice_Clock_Mode = int.Parse(choiceClockModeValue);
                ChoiceClockMode = choice_Clock_Mode;
                if (choice_Clock_Mode == 0)
                {
                    cbxChoiceClockMode.IsChecked = false;
                }
                else if (choice_Clock_Mode == 1)
                {
                    cbxChoiceClockMode.IsChecked = true;
                }
            }

            // 静音按钮
            string muteOrNotValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Mute_Or_Not);
            // A stored "-1" would be kept in MuteOrNot but would leave cbxMuteOrNot unchanged.
            // After loading, the member and the checkbox can therefore disagree.
            if (muteOrNotValue != null)
            {
                int mute_Or_Not = int.Parse(muteOrNotValue);
                MuteOrNot = mute_Or_Not;
                if (mute_Or_Not == 0)
                {
                    cbxMuteOrNot.IsChecked = false;
                }
                else if (mute_Or_Not == 1)
                {
                    cbxMuteOrNot.IsChecked = true;
                }
            }

            // 会员查询需要密码
            string memPwdRequrected = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Mem_Pwd_Required_Query);
            // This reads the query-password option. MemPwdRequiredQuery and cbxMemPwdRequiredQuery
            // are set from i_Mem_Pwd_Required_Query, which is a separate key from the
            // checkout-password option below.
            if (memPwdRequrected != null)
            {
                int memPwdRequrectedQuery = int.Parse(memPwdRequrected);
                MemPwdRequiredQuery = memPwdRequrectedQuery;
                if (memPwdRequrectedQuery == 0)
                {
                    cbxMemPwdRequiredQuery.IsChecked = false;
                }
                else if (memPwdRequrectedQuery == 1)
                {
                    cbxMemPwdRequiredQuery.IsChecked = true;
                }
            }

            // 会员结账需要密码
            string memPwdRequrected1 = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Mem_Bill_Pwd_Required);

            // This follows the same logic as the query-password option above, but it reads
            // i_Mem_Bill_Pwd_Required and writes MemBillPwdRequired and cbxMemBillPwdRequired.
            // Either option can be on while the other is off.
            if (memPwdRequrected1 != null)
            {
                int memBillPwdRequired = int.Parse(memPwdRequrected1);
                MemBillPwdRequired = memBillPwdRequired;
                if (memBillPwdRequired == 0)
                {
                    cbxMemBillPwdRequired.IsChecked = false;
                }
                else if (memBillPwdRequired == 1)
                {
                    cbxMemBillPwdRequired.IsChecked = true;
                }
            }


            // 取消派钟卡
            string cancelDispatchCardValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Cancel_Dispatch_Card);
            // Trace: "1" parses to 1, so CancelDispatchCard becomes 1 and cbxCancelDispatchCard is
            // checked.
            if (cancelDispatchCardValue != null)
            {
                int cancelDispatchCard = int.Parse(cancelDispatchCardValue);
                CancelDispatchCard = cancelDispatchCard;
                if (cancelDispatchCard == 0)
                {
                    cbxCancelDispatchCard.IsChecked = false;
                }
                else if (cancelDispatchCard == 1)
                {
                    cbxCancelDispatchCard.IsChecked = true;
                }
            }


            // 默认待命
            string defaultStandbyValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Default_Standby);
            // DefaultStandby stores the parsed number before the checkbox is set. A stored "0"
            // clears cbxDefaultStandby.
            if (defaultStandbyValue != null)
            {
                int defaultStandby = int.Parse(defaultStandbyValue);
                DefaultStandby = defaultStandby;
                if (defaultStandby == 0)
                {
                    cbxDefaultStandby.IsChecked = false;
                }
                else if (defaultStandby == 1)
                {
                    cbxDefaultStandby.IsChecked = true;
                }
            }

            // 显示房间号或时间
            string displayRoomIdOrTimeValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Display_RoomId_Or_Time);
            // A single checkbox represents this option. 1 checks cbxDisplayRoomIdOrTime, 0 clears
            // it, and the parsed number is kept in DisplayRoomIdOrTime in either case.
            if (displayRoomIdOrTimeValue != null)
            {
                int displayRoomIdOrTime = int.Parse(displayRoomIdOrTimeValue);
                DisplayRoomIdOrTime = displayRoomIdOrTime;
                if (displayRoomIdOrTime == 0)
                {
                    cbxDisplayRoomIdOrTime.IsChecked = false;
                }
                else if (displayRoomIdOrTime == 1)
                {
                    cbxDisplayRoomIdOrTime.IsChecked = true;
                }
            }

            // 开始结账
            string startCheckoutValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Start_Checkout);
            // This block and the Start* blocks that follow each copy the parsed number into the
            // member of the same name, then set the matching cbxStart* checkbox.
            if (startCheckoutValue != null)
            {
                int startCheckout = int.Parse(startCheckoutValue);
                StartCheckout = startCheckout;
                if (startCheckout == 0)
                {
                    cbxStartCheckout.IsChecked = false;
                }
                else if (startCheckout == 1)
                {
                    cbxStartCheckout.IsChecked = true;
                }
            }


            // 开始领用饮料
            string startFreeDrinksValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Start_Free_Drinks);
            // Trace: "0" sets StartFreeDrinks to 0 and unchecks cbxStartFreeDrinks. "1" sets it to
            // 1 and checks the box.
            if (startFreeDrinksValue != null)
            {
                int startFreeDrinks = int.Parse(startFreeDrinksValue);
                StartFreeDrinks = startFreeDrinks;
                if (startFreeDrinks == 0)
                {
                    cbxStartFreeDrinks.IsChecked = false;
                }
                else if (startFreeDrinks == 1)
                {
                    cbxStartFreeDrinks.IsChecked = true;
                }
            }

            //开始派钟
            string startDispatchValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Start_Dispatch);
            // StartDispatch is read from its own key, i_Start_Dispatch, which is a separate key
            // from the cancel-dispatch options.
            if (startDispatchValue != null)
            {
                int startDispatch = int.Parse(startDispatchValue);
                StartDispatch = startDispatch;
                if (startDispatch == 0)
                {
                    cbxStartDispatch.IsChecked = false;
                }
                else if (startDispatch == 1)
                {
                    cbxStartDispatch.IsChecked = true;
                }
            }

            //开始回钟
            string startTechnicianReboundValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Start_Technician_Rebound);
            if (startTechnicianReboundValue != null)
            {
                int startTechnicianRebound = int.Parse(startTechnicianReboundValue);
                StartTechnicianRebound = startTechnicianRebound;
                if (startTechnicianRebound == 0)
                {
                    cbxStartTechnicianRebound.IsChecked = false;
                }
                else if (startTechnicianRebound == 1)
                {
                    cbxStartTechnicianRebound.IsChecked = true;
                }
            }

            //开始技师评价
            string startTechnicianEvaluationValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Start_Technician_Evaluation);
            // StartTechnicianEvaluation keeps the parsed number whether or not
            // cbxStartTechnicianEvaluation is changed.
            if (startTechnicianEvaluationValue != null)
            {
                int startTechnicianEvaluation = int.Parse(startTechnicianEvaluationValue);
                StartTechnicianEvaluation = startTechnicianEvaluation;
                if (startTechnicianEvaluation == 0)
                {
                    cbxStartTechnicianEvaluation.IsChecked = false;
                }
                else if (startTechnicianEvaluation == 1)
                {
                    cbxStartTechnicianEvaluation.IsChecked = true;
                }
            }

            //开始快速服务
            string startFastServiceValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Start_Fast_Service);
            if (startFastServiceValue != null)
            {
                int startFastService = int.Parse(startFastServiceValue);
                StartFastService = startFastService;
                if (startFastService == 0)
                {
                    cbxStartFastService.IsChecked = false;
                }
                else if (startFastService == 1)
                {
                    cbxStartFastService.IsChecked = true;
                }
            }

            //开始结账小费
            string startTipsValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Start_Tips);
            // A stored "3" would set StartTips to 3 and leave cbxStartTips as it was.
            if (startTipsValue != null)
            {
                int startTips = int.Parse(startTipsValue);
                StartTips = startTips;
                if (startTips == 0)
                {
                    cbxStartTips.IsChecked = false;
                }
                else if (startTips == 1)
                {
                    cbxStartTips.IsChecked = true;
                }
            }

            //开始通知美疗钟
            string startBeautyPagerValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Start_Beauty_Pager);
            // This block follows the same pattern for StartBeautyPager and cbxStartBeautyPager.
            if (startBeautyPagerValue != null)
            {
                int startBeautyPager = int.Parse(startBeautyPagerValue);
                StartBeautyPager = startBeautyPager;
                if (startBeautyPager == 0)
                {
                    cbxStartBeautyPager.IsChecked = false;
                }
                else if (startBeautyPager == 1)
                {
                    cbxStartBeautyPager.IsChecked = true;
                }
            }

            //客情取消派钟
            string cancelDispatchValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Cancel_Dispatch);
            // This option is separate from the cancel-dispatch-card option above. It reads
            // i_Cancel_Dispatch and writes CancelDispatch and cbxCancelDispatch, so neither option
            // affects the other's control.
            if (cancelDispatchValue != null)
            {
                int cancelDispatch = int.Parse(cancelDispatchValue);
                CancelDispatch = cancelDispatch;
                if (cancelDispatch == 0)
                {
                    cbxCancelDispatch.IsChecked = false;
                }
                else if (cancelDispatch == 1)
                {
                    cbxCancelDispatch.IsChecked = true;
                }
            }
            // 开钟提示员工签到
            string startCheckWorkAttendanceValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Start_Check_Work_Attendance);
            // StartCheckWorkAttendance is the last option in this stretch whose parsed number is
            // kept in a member.
            if (startCheckWorkAttendanceValue != null)
            {
                int startCheckWorkAttendance = int.Parse(startCheckWorkAttendanceValue);
                StartCheckWorkAttendance = startCheckWorkAttendance;
                if (startCheckWorkAttendance == 0)
                {
                    cbxStartCheckWorkAttendance.IsChecked = false;
                }
                else if (startCheckWorkAttendance == 1)
                {
                    cbxStartCheckWorkAttendance.IsChecked = true;
                }
            }

            // 开房刷新钟表
            string openRoomBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Open_Room_Brush_Hand);
            // From here through the room-name-empty option, each block sets only its checkbox. No
            // member receives the parsed number, so after loading, the checkbox alone holds the
            // stored state for these keys.
            if (openRoomBrushHandValue != null)
            {
                int openRoomBrushHand = int.Parse(openRoomBrushHandValue);
                if (openRoomBrushHand == 0)
                {
                    cbxOpenRoomBrushHand.IsChecked = false;
                }
                else if (openRoomBrushHand == 1)
                {
                    cbxOpenRoomBrushHand.IsChecked = true;
                }
            }

            // 领取物品刷新钟表
            string freeDrinksBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Free_Drinks_Brush_Hand);
            // Trace: "1" checks cbxFreeDrinksBrushHand. "0" clears it. A missing key leaves it as
            // it was.
            if (freeDrinksBrushHandValue != null)
            {
                int freeDrinksBrushHand = int.Parse(freeDrinksBrushHandValue);
                if (freeDrinksBrushHand == 0)
                {
                    cbxFreeDrinksBrushHand.IsChecked = false;
                }
                else if (freeDrinksBrushHand == 1)
                {
                    cbxFreeDrinksBrushHand.IsChecked = true;
                }
            }

            // 查询轮牌技师钟表
            string queryTechniciansAssignedBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Query_Technicians_Assigned_Brush_Hand);
            // The assigned-technicians and appointed-technician query options use separate keys
            // and separate checkboxes.
            if (queryTechniciansAssignedBrushHandValue != null)
            {
                int queryTechniciansAssignedBrushHand = int.Parse(queryTechniciansAssignedBrushHandValue);
                if (queryTechniciansAssignedBrushHand == 0)
                {
                    cbxQueryTechniciansAssignedBrushHand.IsChecked = false;
                }
                else if (queryTechniciansAssignedBrushHand == 1)
                {
                    cbxQueryTechniciansAssignedBrushHand.IsChecked = true;
                }
            }

            // 查询指定技师钟表
            string queryAppointedTechnicianBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Query_Appointed_Technician_Brush_Hand);
            if (queryAppointedTechnicianBrushHandValue != null)
            {
                int queryAppointedTechnicianBrushHand = int.Parse(queryAppointedTechnicianBrushHandValue);
                if (queryAppointedTechnicianBrushHand == 0)
                {
                    cbxQueryAppointedTechnicianBrushHand.IsChecked = false;
                }
                else if (queryAppointedTechnicianBrushHand == 1)
                {
                    cbxQueryAppointedTechnicianBrushHand.IsChecked = true;
                }
            }

            // 手牌派钟刷钟
            string dispatchClockBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Dispatch_Clock_Brush_Hand);
            // This block follows the same 0/1 mapping for cbxDispatchClockBrushHand. No member
            // stores the value.
            if (dispatchClockBrushHandValue != null)
            {
                int dispatchClockBrushHand = int.Parse(dispatchClockBrushHandValue);
                if (dispatchClockBrushHand == 0)
                {
                    cbxDispatchClockBrushHand.IsChecked = false;
                }
                else if (dispatchClockBrushHand == 1)
                {
                    cbxDispatchClockBrushHand.IsChecked = true;
                }
            }

            // 手牌选钟刷钟
            string clockSelectionBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Clock_Selection_Brush_Hand);
            if (clockSelectionBrushHandValue != null)
            {
                int clockSelectionBrushHand = int.Parse(clockSelectionBrushHandValue);
                if (clockSelectionBrushHand == 0)
                {
                    cbxClockSelectionBrushHand.IsChecked = false;
                }
                else if (clockSelectionBrushHand == 1)
                {
                    cbxClockSelectionBrushHand.IsChecked = true;
                }
            }

            // 排钟调度刷新钟表
            string schedulingDispatchingBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Scheduling_Dispatching_Brush_Hand);
            // Trace: "0" clears cbxSchedulingDispatchingBrushHand. "7" parses without error but
            // leaves the checkbox unchanged.
            if (schedulingDispatchingBrushHandValue != null)
            {
                int schedulingDispatchingBrushHand = int.Parse(schedulingDispatchingBrushHandValue);
                if (schedulingDispatchingBrushHand == 0)
                {
                    cbxSchedulingDispatchingBrushHand.IsChecked = false;
                }
                else if (schedulingDispatchingBrushHand == 1)
                {
                    cbxSchedulingDispatchingBrushHand.IsChecked = true;
                }
            }

            // 取消派钟刷钟
            string cancelDispatchBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Cancel_Dispatch_Brush_Hand);
            // The brush-hand option for cancelled dispatch is independent of the two
            // cancel-dispatch options earlier. It reads i_Cancel_Dispatch_Brush_Hand.
            if (cancelDispatchBrushHandValue != null)
            {
                int cancelDispatchBrushHand = int.Parse(cancelDispatchBrushHandValue);
                if (cancelDispatchBrushHand == 0)
                {
                    cbxCancelDispatchBrushHand.IsChecked = false;
                }
                else if (cancelDispatchBrushHand == 1)
                {
                    cbxCancelDispatchBrushHand.IsChecked = true;
                }
            }

            // 紧钟刷钟
            string tightenClockBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Tighten_Clock_Brush_Hand);
            if (tightenClockBrushHandValue != null)
            {
                int tightenClockBrushHand = int.Parse(tightenClockBrushHandValue);
                if (tightenClockBrushHand == 0)
                {
                    cbxTightenClockBrushHand.IsChecked = false;
                }
                else if (tightenClockBrushHand == 1)
                {
                    cbxTightenClockBrushHand.IsChecked = true;
                }
            }

            // 快速服务刷钟
            string fastServiceBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Fast_Service_Brush_Hand);
            if (fastServiceBrushHandValue != null)
            {
                int fastServiceBrushHand = int.Parse(fastServiceBrushHandValue);
                if (fastServiceBrushHand == 0)
                {
                    cbxFastServiceBrushHand.IsChecked = false;
                }
                else if (fastServiceBrushHand == 1)
                {
                    cbxFastServiceBrushHand.IsChecked = true;
                }
            }

            // 换项目刷钟
            string replacementItemsBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Replacement_Items_Brush_Hand);
            // This block follows the same pattern for cbxReplacementItemsBrushHand. Non-numeric
            // text here would throw after all the earlier options were already loaded.
            if (replacementItemsBrushHandValue != null)
            {
                int replacementItemsBrushHand = int.Parse(replacementItemsBrushHandValue);
                if (replacementItemsBrushHand == 0)
                {
                    cbxReplacementItemsBrushHand.IsChecked = false;
                }
                else if (replacementItemsBrushHand == 1)
                {
                    cbxReplacementItemsBrushHand.IsChecked = true;
                }
            }

            // 换房刷钟
            string changingRoomsBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Changing_Rooms_Brush_Hand);
            if (changingRoomsBrushHandValue != null)
            {
                int changingRoomsBrushHand = int.Parse(changingRoomsBrushHandValue);
                if (changingRoomsBrushHand == 0)
                {
                    cbxChangingRoomsBrushHand.IsChecked = false;
                }
                else if (changingRoomsBrushHand == 1)
                {
                    cbxChangingRoomsBrushHand.IsChecked = true;
                }
            }

            // 取消预约技师刷钟
            string cancelSubscribeTechnicianBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Cancel_Subscribe_Technician_Brush_Hand);
            if (cancelSubscribeTechnicianBrushHandValue != null)
            {
                int cancelSubscribeTechnicianBrushHand = int.Parse(cancelSubscribeTechnicianBrushHandValue);
                if (cancelSubscribeTechnicianBrushHand == 0)
                {
                    cbxCancelSubscribeTechnicianBrushHand.IsChecked = false;
                }
                else if (cancelSubscribeTechnicianBrushHand == 1)
                {
                    cbxCancelSubscribeTechnicianBrushHand.IsChecked = true;
                }
            }

            // 退货刷钟
            string returnGoodsBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Return_Goods_Brush_Hand);
            // The return-goods and return-room options below it read different keys,
            // i_Return_Goods_Brush_Hand and i_Return_Room_Brush_Hand.
            if (returnGoodsBrushHandValue != null)
            {
                int returnGoodsBrushHand = int.Parse(returnGoodsBrushHandValue);
                if (returnGoodsBrushHand == 0)
                {
                    cbxReturnGoodsBrushHand.IsChecked = false;
                }
                else if (returnGoodsBrushHand == 1)
                {
                    cbxReturnGoodsBrushHand.IsChecked = true;
                }
            }

            // 退房刷钟
            string returnRoomBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Return_Room_Brush_Hand);
            if (returnRoomBrushHandValue != null)
            {
                int returnRoomBrushHand = int.Parse(returnRoomBrushHandValue);
                if (returnRoomBrushHand == 0)
                {
                    cbxReturnRoomBrushHand.IsChecked = false;
                }
                else if (returnRoomBrushHand == 1)
                {
                    cbxReturnRoomBrushHand.IsChecked = true;
                }
            }

            // 查询已点商品刷钟
            string queryOrderedGoodsBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Query_Ordered_Goods_Brush_Hand);
            if (queryOrderedGoodsBrushHandValue != null)
            {
                int queryOrderedGoodsBrushHand = int.Parse(queryOrderedGoodsBrushHandValue);
                if (queryOrderedGoodsBrushHand == 0)
                {
                    cbxQueryOrderedGoodsBrushHand.IsChecked = false;
                }
                else if (queryOrderedGoodsBrushHand == 1)
                {
                    cbxQueryOrderedGoodsBrushHand.IsChecked = true;
                }
            }

            // 商品点单刷钟
            string commodityOrderBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Commodity_Order_Brush_Hand);
            // Trace: "1" checks cbxCommodityOrderBrushHand. The parsed number is discarded after
            // the test.
            if (commodityOrderBrushHandValue != null)
            {
                int commodityOrderBrushHand = int.Parse(commodityOrderBrushHandValue);
                if (commodityOrderBrushHand == 0)
                {
                    cbxCommodityOrderBrushHand.IsChecked = false;
                }
                else if (commodityOrderBrushHand == 1)
                {
                    cbxCommodityOrderBrushHand.IsChecked = true;
                }
            }

            // 小费刷钟
            string tipsBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Tips_Brush_Hand);
            if (tipsBrushHandValue != null)
            {
                int tipsBrushHand = int.Parse(tipsBrushHandValue);
                if (tipsBrushHand == 0)
                {
                    cbxTipsBrushHand.IsChecked = false;
                }
                else if (tipsBrushHand == 1)
                {
                    cbxTipsBrushHand.IsChecked = true;
                }
            }

            // 增钟刷钟
            string addClockBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Add_Clock_Brush_Hand);
            if (addClockBrushHandValue != null)
            {
                int addClockBrushHand = int.Parse(addClockBrushHandValue);
                if (addClockBrushHand == 0)
                {
                    cbxAddClockBrushHand.IsChecked = false;
                }
                else if (addClockBrushHand == 1)
                {
                    cbxAddClockBrushHand.IsChecked = true;
                }
            }

            // CALL钟刷钟
            string cALLClockBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_CALL_Clock_Brush_Hand);
            // The key and checkbox names keep the upper-case CALL. The logic matches the other
            // brush-hand options.
            if (cALLClockBrushHandValue != null)
            {
                int cALLClockBrushHand = int.Parse(cALLClockBrushHandValue);
                if (cALLClockBrushHand == 0)
                {
                    cbxCALLClockBrushHand.IsChecked = false;
                }
                else if (cALLClockBrushHand == 1)
                {
                    cbxCALLClockBrushHand.IsChecked = true;
                }
            }

            // 下钟通知刷钟
            string closingNoticeBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Closing_Notice_Brush_Hand);
            if (closingNoticeBrushHandValue != null)
            {
                int closingNoticeBrushHand = int.Parse(closingNoticeBrushHandValue);
                if (closingNoticeBrushHand == 0)
                {
                    cbxClosingNoticeBrushHand.IsChecked = false;
                }
                else if (closingNoticeBrushHand == 1)
                {
                    cbxClosingNoticeBrushHand.IsChecked = true;
                }
            }

            // 消费信息刷钟
            string consumptionInfoBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Consumption_Info_Brush_Hand);
            if (consumptionInfoBrushHandValue != null)
            {
                int consumptionInfoBrushHand = int.Parse(consumptionInfoBrushHandValue);
                if (consumptionInfoBrushHand == 0)
                {
                    cbxConsumptionInfoBrushHand.IsChecked = false;
                }
                else if (consumptionInfoBrushHand == 1)
                {
                    cbxConsumptionInfoBrushHand.IsChecked = true;
                }
            }

            // 会员提示买单刷钟
            string memNoticePayBrushHandValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Mem_Notice_Pay_Brush_Hand);
            // This is the last brush-hand option. Only cbxMemNoticePayBrushHand is touched.
            if (memNoticePayBrushHandValue != null)
            {
                int memNoticePayBrushHand = int.Parse(memNoticePayBrushHandValue);
                if (memNoticePayBrushHand == 0)
                {
                    cbxMemNoticePayBrushHand.IsChecked = false;
                }
                else if (memNoticePayBrushHand == 1)
                {
                    cbxMemNoticePayBrushHand.IsChecked = true;
                }
            }

            // 批量下载参数
            string bulkDownloadParameterValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Bulk_Download_Parameter);
            // The bulk-download option uses the same 0/1 checkbox mapping, and its value is not
            // stored in a member.
            if (bulkDownloadParameterValue != null)
            {
                int bulkDownloadParameter = int.Parse(bulkDownloadParameterValue);
                if (bulkDownloadParameter == 0)
                {
                    cbxBulkDownloadParameter.IsChecked = false;
                }
                else if (bulkDownloadParameter == 1)
                {
                    cbxBulkDownloadParameter.IsChecked = true;
                }
            }

            // 房号为空提示
            string roomNameEmptyValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Room_Name_Empty);
            // The room-name-empty option is the last one in this stretch that has no backing
            // member.
            if (roomNameEmptyValue != null)
            {
                int roomNameEmpty = int.Parse(roomNameEmptyValue);
                if (roomNameEmpty == 0)
                {
                    cbxRoomNameEmpty.IsChecked = false;
                }
                else if (roomNameEmpty == 1)
                {
                    cbxRoomNameEmpty.IsChecked = true;
                }
            }

            // 斯坦尼欢迎词
            string stanyWelcomeSpeechValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Stany_Welcome_Speech);

            // The lookup result is assigned with no null check. The same string fills both
            // txtStanyWelcomeSpeech and txtJXDWelcomeSpeecs, so the two boxes start with identical
            // text.
            txtStanyWelcomeSpeech.Text = stanyWelcomeSpeechValue;
            txtJXDWelcomeSpeecs.Text = stanyWelcomeSpeechValue;

            // 斯坦尼推荐项目
            string recommendProjectValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Recommend_Project);
            // The recommended-project text is also shared. txtRecommendProject and
            // txtJXDRecProject both receive the same lookup result, unchecked for null.
            txtRecommendProject.Text = recommendProjectValue;
            txtJXDRecProject.Text = recommendProjectValue;

            // 交互电铃联系电话
            // 服务到点时间刷新提示
            string JXDContactValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_contact_value);
            // The contact value fills only txtJXDContact, again without a null check.
            txtJXDContact.Text = JXDContactValue;

            // This reads the on/off flag for the serve-arrival prompt. It is parsed like the
            // toggles above and kept in enabledServeArrivalTimeTheClock before the checkbox is
            // set.
            string JXDServerArrivalValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bzq_enabled_serve_arrival_time_the_clock);
            if (JXDServerArrivalValue != null)
            {
                int JXDServerArrivalTimeTheClock = int.Parse(JXDServerArrivalValue);
                enabledServeArrivalTimeTheClock = JXDServerArrivalTimeTheClock;
                if (JXDServerArrivalTimeTheClock == 0)
                {
                    zenrarenCheckEnabledServeArrivalTimeTheClock.IsChecked = false;
                }
                else if (JXDServerArrivalTimeTheClock == 1)
                {
                    zenrarenCheckEnabledServeArrivalTimeTheClock.IsChecked = true;
                }
            }
            string JXDServerArrivalMinuteValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bzq_residue_serve_minute_the_clock);
            if (JXDServerArrivalMinuteValue != null)
            {
                // The minute count is converted with the ConvertStringToInt extension rather than
                // int.Parse. The text box gets the raw string. The member and the displayed text
                // come from the same lookup through different conversions.
                residueServeMinuteTheClock = JXDServerArrivalMinuteValue.ConvertStringToInt();
                zenrarenCheckResidueServeMinuteTheClock.Text = JXDServerArrivalMinuteValue;
            }
            // 派钟起始号

            string dispatchingStartNumberValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Dispatching_Start_Number);
            // The value is handled as a 0/1 toggle for cbxDispatchingStartNumber. A stored "5"
            // would be kept in DispatchingStartNumber but would change no checkbox.
            if (dispatchingStartNumberValue != null)
            {
                int dispatchingStartNumber = int.Parse(dispatchingStartNumberValue);
                DispatchingStartNumber = dispatchingStartNumber;
                if (dispatchingStartNumber == 0)
                {
                    cbxDispatchingStartNumber.IsChecked = false;
                }
                else if (dispatchingStartNumber == 1)
                {
                    cbxDispatchingStartNumber.IsChecked = true;
                }
            }


            // 部长/业务员提成方式
            string ministerSalesmanSelectionValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Minister_Salesman_Com_Type);
            // 0 selects the salesman radio button and 1 selects the Kaitai one. Any other value
            // selects neither and only updates ministerSalesmanComType.
            if (ministerSalesmanSelectionValue != null)
            {
                int ministerSelectionValue = int.Parse(ministerSalesmanSelectionValue);
                ministerSalesmanComType = ministerSelectionValue;
                if (ministerSelectionValue == 0)
                {
                    ZenrarenRadioButtonMinisterSalesman.IsChecked = true;
                }
                else if (ministerSelectionValue == 1)
                {
                    ZenrarenRadioButtonMinisterKaitai.IsChecked = true;
                }
            }

            // This lookup must come after the commission-type lookup, because the branch for 1
            // reads ministerSalesmanSelectionValue to decide which checkbox to tick.
            string ministerSalesmanIsServiceComValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Minister_Salesman_ServiceCom);
            if (ministerSalesmanIsServiceComValue != null)
            {
                int ministerSalesmanIsServiceCom = int.Parse(ministerSalesmanIsServiceComValue);
                MinisterSalesman_ServiceCom = ministerSalesmanIsServiceCom;
                // 0 clears both service-commission checkboxes, whichever commission type is
                // selected.
                if (ministerSalesmanIsServiceCom == 0)
                {
                    cbxMinisterSalesmanServiceCom.IsChecked = false;
                    cbxMinisterServiceCom.IsChecked = false;
                }
                else if (ministerSalesmanIsServiceCom == 1)
                {
                    // This compares the raw type string, not the parsed number. Only the exact
                    // text "1" ticks cbxMinisterServiceCom. Anything else, including a null type
                    // lookup, ticks cbxMinisterSalesmanServiceCom. The other checkbox is not
                    // cleared here and keeps its earlier state.
                    if (ministerSalesmanSelectionValue == "1")
                    {
                        cbxMinisterServiceCom.IsChecked = true;
                    }
                    else
                    {
                        cbxMinisterSalesmanServiceCom.IsChecked = true;
                    }
                }
            }

            // Goods commission mirrors service commission. MinisterSalesman_GoodCom keeps the
            // number, and the commission-type string decides which of the two checkboxes is
            // ticked.
            string ministerSalesmanIsGoodComValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_Minister_Salesman_GoodCom);
            if (ministerSalesmanIsGoodComValue != null)
            {
                int ministerSalesmanIsGoodCom = int.Parse(ministerSalesmanIsGoodComValue);
                MinisterSalesman_GoodCom = ministerSalesmanIsGoodCom;
                if (ministerSalesmanIsGoodCom == 0)
                {
                    cbxMinisterSalesmanGoodCom.IsChecked = false;
                    cbxMinisterGoodCom.IsChecked = false;
                }
                else if (ministerSalesmanIsGoodCom == 1)
                {
                    // Trace: type "1" with goods commission "1" ticks cbxMinisterGoodCom. Type "0"
                    // with goods commission "1" ticks cbxMinisterSalesmanGoodCom.
                    if (ministerSalesmanSelectionValue == "1")
                    {
                        cbxMinisterGoodCom.IsChecked = true;
                    }
                    else
                    {
                        cbxMinisterSalesmanGoodCom.IsChecked = true;
                    }
                }
            }

            // The click handler is called directly with null sender and event arguments. It runs
            // after the radio buttons and all four commission checkboxes are set, so it sees the
            // loaded state. On this path the handler must not dereference either argument.
            MinisterRadioButton_Click(null, null);

            // 电铃类型
            string selectBellTypeValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_select_bell_type);

            // Unlike the toggles above, any nonzero value checks this box. A stored "2" or "-1"
            // checks cbxSelectBellType, and only 0 clears it.
            if (selectBellTypeValue != null)
            {
                int selectBellType = int.Parse(selectBellTypeValue);
                if (selectBellType == 0)
                {
                    cbxSelectBellType.IsChecked = false;
                }
                else
                {
                    cbxSelectBellType.IsChecked = true;
                }
            }

            // 电铃关联服务项目
            string selectBellServerItemValue = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_select_bell_server_item);
            // The same nonzero rule applies here. 0 clears cbxSelectBellServer and every other
            // integer checks it. The result feeds the visibility test below.
            if (selectBellServerItemValue != null)
            {
                int selectBellServerItem = int.Parse(selectBellServerItemValue);
                if (selectBellServerItem == 0)
                {
                    cbxSelectBellServer.IsChecked = false;
                }
                else
                {
                    cbxSelectBellServer.IsChecked = true;
                }
            }


            // IsChecked is a nullable bool, so this branch runs only for an explicit false, not
            // for null. When bell-service linkage is off, cbxDispatchEmpStartClock is forced on
            // and hidden. When linkage is on, nothing here changes that checkbox or makes it
            // visible again.
            if (cbxSelectBellServer.IsChecked == false)
            {
                cbxDispatchEmpStartClock.IsChecked = true;
                this.cbxDispatchEmpStartClock.Visibility = Visibility.Collapsed;


            }
            // This is called unconditionally after every option lookup above and before the
            // light-strip branch.
            LoadServerAddressValues();

            // lightStripEnabled is not assigned in this method, so this branch depends on a value
            // set before the call. Any value other than 1, such as 0 or 2, takes the hiding path.
            if (lightStripEnabled == 1)
            {
                // Application.DoEvents processes pending Windows messages on this thread before
                // the load is queued.
                System.Windows.Forms.Application.DoEvents();
                // Queued at Background priority, so SetParameterLoadData runs after the window's
                // higher-priority dispatcher work, such as layout and rendering. This method
                // returns before that load happens.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(SetParameterLoadData));
            }
            else
            {
                // Collapsed removes the group from layout, not only from view. This method never
                // makes gpLightStrip visible again.
                this.gpLightStrip.Visibility = Visibility.Collapsed;
            }
        }
    }
}
