/*
 * Renders the shift-handover window. On load it reads per-device print flags and display keys,
 * fetches the current shift's bills, payments, recharges and coupon records into fields, and
 * builds up to seven FixedDocument previews at 58 mm or 80 mm width. Each preview has a loader
 * that asks ShiftManager for a model and a builder that loads a XAML FixedPage template and fills
 * elements found by name. Confirming the handover calls finishedJBOperation, prints the chosen
 * reports, may upload to the boss service, then restarts the executable and exits. The print
 * button reprints only the visible tab, and forceStatus decides whether PrintDialogSetting
 * restarts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Printing;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.Log;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BossManagerment;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.CheckoutManager;

namespace VeltaVia.Views.FrontDeskViews.HandOverWork
{
    /// <summary>
    /// HandOverWorkWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HandOverWorkWindow : WindowBase
    {
        // 小票的 宽
        private int _width = 0;

        // 交款纸类型 0 58纸 1 80纸
        private int _billsType = -1;

        // 结款账单列表
        private List<bill_order_data> _list_bill_data = null;

        // 结款账单结账信息列表
        private List<bill_checkout_info> _list_checkoutInfo = null;

        // 结款账单付款列表
        private List<bill_payment> _list_payment = null;

        // 结款账单的商品详细列表
        private List<bill_order_item> _list_bill_orderItem = null;

        // 班次收银对应的充值列表
        private List<mem_recharge_record> _list_rechargeRecord = null;

        // 班次收银对应的充次列表
        private List<mem_recharge_time_record> _list_time_rechargeRecord = null;

        // 班次收银对应的计时充值转次列表
        private List<mem_recharge_time_record> _list_timeToTime_rechargeRecord = null;

        // 班次收银对应的除充值外的 会员消费按钮的消费记录
        private List<mem_consumption> _list_memberConsumerRecord = null;

        // 班次收银对应的会员卡支付记录
        private List<mem_handlecard_pay_record> _list_mem_handlecard_pay_record = null;

        // 班次收银对应的优惠券核销列表
        private List<bill_coupon_verification_record> _List_bill_Coupon_Verification_Record = null;
        
        /// <summary>
        /// Shift totals computed by ShiftWindow_Print_Loaded. btnShiftWork_Click rebuilds the
        /// summary first and then passes this same object to finishedJBOperation, so the figures
        /// handed over match the summary that gets printed.
        /// </summary>
        ShiftDataModel _shiftData = null;

        // 交接班显示会员本金金额
        string CheckoutInfoNo = null;

        // 消费统计账单
        string consumeStatisticsNo = null;

        // 退菜确认账单
        string refundStatisticsBillsNo = null;

        // 减免房费
        string jmktRoomMoney = null;

        // 交接班显示营业汇总金额
        string showTotalKey = null;

        // 商品类型
        string showItemTypeKey = null;

        // 交班收银汇总显示综合付款
        string showPayTotalKey = null;
        // 交班收银汇总显示充值计次
        string showRechageCountKey = null;
        // 交班收银汇总显示充值时长
        string showRechageTimeKey = null;
        // 交班收银汇总显示充次次数
        string showKCTimeKey = null;
        // 交班收银汇总显示交接班统计
        string showHandStatisticalKey = null;
        //交班收银汇总显示交班会员储值消费
        string showHandMemberKey = null;

        // 交班时打印交接班单据
        string Shift_payment = null;
        /// <summary>
        /// Holds the waived-bill print flag as "1" or "0". It is filled at load and updated by the
        /// checkbox handlers. btnShiftWork_Click prints the waived-bill preview only when the flag
        /// equals "1" and the viewer has a document.
        /// </summary>
        string Shift_waive_payment = null;
        /// <summary>
        /// Holds the ladder-player print flag, kept in step by
        /// cbShiftLadderPlayerPrint_Checked/UnChecked and read only when the handover is confirmed.
        /// </summary>
        string Shift_ladder_player = null;
        /// <summary>
        /// Holds the time-recharge print flag, kept in step by
        /// cbShiftRechageTimePrint_Checked/UnChecked and read only when the handover is confirmed.
        /// </summary>
        string Shift_rechage_time = null;

        // 强制确认交班
        bool forceStatus = false;

        // 后台配置的小票打印队列
        string printerName = "";

        // 是否已确认交班
        bool allPayReview = false;

        /// <summary>
        /// 渲染主界面
        /// </summary>
        public HandOverWorkWindow()
        {
            // Only builds the XAML tree. All data loading and preview rendering happen in
            // win_ShiftWindow_Loaded.
            InitializeComponent();
        }

        /// <summary>
        /// 加载页面
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void win_ShiftWindow_Loaded(object e, RoutedEventArgs i)
        {
            // The ladder-player tab is hidden unless the running build is the Ladder_Player
            // version. The ladder preview itself is still rebuilt for every version.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.Ladder_Player)
            {
                tabLadderPlayer.Visibility = Visibility.Visible;
            }

            // A stored paper type of "0" selects 58 mm and any other number selects 80 mm. A null
            // setting leaves _billsType at -1, which later skips the initial preview rebuild.
            string printtype = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_bills_type);
            if (printtype != null)
            {
                // int.Parse throws FormatException on non-numeric text, so the stored value must
                // be plain integer text. The exception is not caught in this handler.
                _billsType = int.Parse(printtype);
                // Only the radio button changes here. _width, the value the builders actually
                // read, is assigned only in btn58Print_Checked and btn80Print_Checked.
                if (_billsType == 0)
                {
                    rbtn58Print.IsChecked = true;
                }
                else
                {
                    rbtn80Print.IsChecked = true;
                }
            }
            // The summary print flag defaults to on: a missing or empty setting counts as ticked.
            // Each other report below is ticked only when its setting is exactly "1".
            Shift_payment = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_payment);
            if (Shift_payment == "1" || string.IsNullOrEmpty(Shift_payment))
            {
                cbShiftPaymentPrint.IsChecked = true;
            }
            else
            {
                cbShiftPaymentPrint.IsChecked = false;
            }
            // Each remaining flag is stored in its field and ticks its checkbox only for "1". Null
            // or "0" leaves IsChecked untouched.
            consumeStatisticsNo = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_consumption_statistics);
            if (consumeStatisticsNo == "1")
            {
                cbShiftConsumptionStatisticsPrint.IsChecked = true;
            }
            refundStatisticsBillsNo = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_refund_statistics_bills);
            if (refundStatisticsBillsNo == "1")
            {
                cbShiftRefundStatisticsBills.IsChecked = true;
            }
            jmktRoomMoney = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_room_money);
            if (jmktRoomMoney == "1")
            {
                cbShiftRoomMoneyPrint.IsChecked = true;
            }
            Shift_waive_payment = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_waive_payment);
            if (Shift_waive_payment == "1")
            {
                cbShiftWaivePaymentPrint.IsChecked = true;
            }
            Shift_ladder_player = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_ladder_player);
            if (Shift_ladder_player == "1")
            {
                cbShiftLadderPlayerPrint.IsChecked = true;
            }
            Shift_rechage_time = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_rechage_time);
            if (Shift_rechage_time == "1")
            {
                cbShiftRechageTimePrint.IsChecked = true;
            }
            // Handlers are attached only after the IsChecked assignments above. Restoring the
            // saved state therefore does not fire Checked/Unchecked and write the same value
            // straight back to the device settings.
            cbShiftPaymentPrint.Checked += ShowTotalPrint_Checked;
            cbShiftPaymentPrint.Unchecked += ShowTotalPrint_UnChecked;

            cbShiftConsumptionStatisticsPrint.Checked += ShowConsumptionPrint_Checked;
            cbShiftConsumptionStatisticsPrint.Unchecked += ShowConsumptionPrint_UnChecked;

            cbShiftRefundStatisticsBills.Checked += cbShiftRefundStatisticsBills_Checked;
            cbShiftRefundStatisticsBills.Unchecked += cbShiftRefundStatisticsBills_UnChecked;

            cbShiftRoomMoneyPrint.Checked += cbShiftRoomMoneyPrint_Checked;
            cbShiftRoomMoneyPrint.Unchecked += cbShiftRoomMoneyPrint_UnChecked;

            cbShiftWaivePaymentPrint.Checked += cbShiftWaivePaymentPrint_Checked;
            cbShiftWaivePaymentPrint.Unchecked += cbShiftWaivePaymentPrint_UnChecked;

            cbShiftLadderPlayerPrint.Checked += cbShiftLadderPlayerPrint_Checked;
            cbShiftLadderPlayerPrint.Unchecked += cbShiftLadderPlayerPrint_UnChecked;

            // This is the last of seven checkbox pairs. Each pair writes its own device-setting
            // key and its own field, so each report flag changes independently of the others.
            cbShiftRechageTimePrint.Checked += cbShiftRechageTimePrint_Checked;
            cbShiftRechageTimePrint.Unchecked += cbShiftRechageTimePrint_UnChecked;


            // 是否显示会员本金金额
            CheckoutInfoNo = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_member_by_memberType);
            // 交接班显示营业汇总金额
            showTotalKey = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_yj_total_money);
            // 交接班是否显示商品类型
            showItemTypeKey = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_item_type);
            // 交接班是否显示综合付款
            showPayTotalKey = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_pay_combined);

            // These display keys are read again at the top of ShiftWindow_Print_Loaded on every
            // rebuild. The values read here therefore only matter until the first summary is
            // built.
            showRechageCountKey = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_chage_time);
            showRechageTimeKey = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_reChage_time);
            showKCTimeKey = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_KC_time);
            showHandStatisticalKey = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_handStatistical);
            showHandMemberKey = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_ss_xs);


            // Recharge, time-recharge and card-pay lists are keyed by the current shift's pk. They
            // load even when the shift has no bills, so the summary can still show member
            // activity.
            _list_rechargeRecord = MemberProfileManager.Instance.GetRechargeModelListByShiftPk(PublicVariables.CurrentShiftModel.pk);
            // _list_timeToTime_rechargeRecord and the next line's _list_time_rechargeRecord come
            // from the same GetTimeRechargeModelListByShiftPk call on the same key. The first
            // feeds the time-recharge report; both go into GetShiftData.
            _list_timeToTime_rechargeRecord = MemberProfileManager.Instance.GetTimeRechargeModelListByShiftPk(PublicVariables.CurrentShiftModel.pk);
            _list_time_rechargeRecord = MemberProfileManager.Instance.GetTimeRechargeModelListByShiftPk(PublicVariables.CurrentShiftModel.pk);
            _list_mem_handlecard_pay_record = MemberProfileManager.Instance.GetCardPayRecordModelList(PublicVariables.CurrentShiftModel.pk);

            // Bills are fetched by shift pk. Their v_no values are the keys for every bill-level
            // query below.
            _list_bill_data = BillsManager.Instance.GetBillOrderDataModelListByJBPk(PublicVariables.CurrentShiftModel.pk);

            // With no bills, the bill-keyed lists stay null and the mouse-wheel paging below is
            // never attached. The previews are still built, from the member lists and null bill
            // data.
            if (_list_bill_data == null || _list_bill_data.Count == 0)
            {
                if (_billsType != -1) RebuildPreviews();
                return;
            }

            // Each query gets its own projection of bill numbers. For example, bills A01 and A02
            // give the list [A01, A02], which all five calls receive.
            _list_checkoutInfo = BillsManager.Instance.GetBillCheckoutInfoListByBillsList(_list_bill_data.Select(o => o.v_no).ToList());
            _list_payment = BillsManager.Instance.GetBillPaymentListByBillsList(_list_bill_data.Select(o => o.v_no).ToList());
            _list_bill_orderItem = BillsManager.Instance.GetBillOrderGoodItemModelListByJBPk(_list_bill_data.Select(o => o.v_no).ToList());
            _list_memberConsumerRecord = MemberProfileManager.Instance.getHyxfList(_list_bill_data.Select(o => o.v_no).ToList());
            _List_bill_Coupon_Verification_Record = BillsManager.Instance.GetBillCoupon_verificationListByBillsList(_list_bill_data.Select(o => o.v_no).ToList());

            // Every preview viewer gets wheel-to-page behaviour, so a wheel notch jumps a whole
            // page of the tall receipt.
            UseTheScrollViewerScrolling(dvHandOverWorkBills);
            UseTheScrollViewerScrolling(dvConsumeStatisticsBills);
            UseTheScrollViewerScrolling(dvRefundStatisticsBills);
            UseTheScrollViewerScrolling(dvRoomMoneyPrint);
            UseTheScrollViewerScrolling(dvShiftWaivePaymentPrint);
            UseTheScrollViewerScrolling(dvLadderPlayerPrint);
            UseTheScrollViewerScrolling(dvShiftRechageTimePrint);

            // Previews are built here only when a paper type was stored. Otherwise they first
            // appear when a paper radio button is checked, because those handlers rebuild all
            // seven.
            if (_billsType != -1) RebuildPreviews();
        }

        /// <summary>
        /// Rebuilds all seven previews with the current _width. The loaders do not depend on each
        /// other, except that the summary loader also refreshes _shiftData and the display-key
        /// fields.
        /// </summary>
        private void RebuildPreviews()
        {
            ShiftWindow_Print_Loaded(null, null);
            ShiftWindow_ConsumeStatistics_Loaded(null, null);
            ShiftWindow_RefundStatistics_Loaded(null, null);
            ShiftWindow_RoomMoney_Loaded(null, null);
            ShiftWindow_WaivePaymentInfo_Loaded(null, null);
            ShiftWindow_LadderPlayerInfo_Loaded(null, null);
            ShiftWindow_RechageTimeInfo_Loaded(null, null);
        }

        /// <summary>
        /// Hooks PreviewMouseWheel to re-raise the wheel as a MouseWheel event from the element,
        /// then pages the DocumentViewer. A positive Delta pages up; zero or negative pages down.
        /// </summary>
        public void UseTheScrollViewerScrolling(FrameworkElement fElement)
        {
            fElement.PreviewMouseWheel += (sender, e) =>
            {
                try
                {
                    // A new args object is built because the incoming args already carry the
                    // PreviewMouseWheel routed event. Copying device, timestamp and delta keeps
                    // the wheel data for the re-raised MouseWheel.
                    MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                    eventArg.RoutedEvent = UIElement.MouseWheelEvent;
                    eventArg.Source = sender;
                    fElement.RaiseEvent(eventArg);

                    // For an element that is not a DocumentViewer, the as-cast yields null. The
                    // exception that follows is absorbed by the empty catch, leaving only the
                    // re-raised event.
                    DocumentViewer documentViewer = fElement as DocumentViewer;
                    if (e.Delta > 0)
                    {
                        //向上翻页
                        documentViewer.ScrollPageUp();
                    }
                    else
                    {
                        //向下翻页
                        documentViewer.ScrollPageDown();
                    }
                   
                }
                catch { }
              
            };
        }

        #region 初始化

        /// <summary>
        /// Each checkbox handler pair persists "0" or "1" under its device-setting key and updates
        /// the matching field. btnShiftWork_Click reads that field to decide what to print, so
        /// settings need not be re-read at handover.
        /// </summary>
        private void cbShiftRechageTimePrint_UnChecked(object sender, RoutedEventArgs e)
        {
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_rechage_time, "0");
            Shift_rechage_time = "0";
        }

        private void cbShiftRechageTimePrint_Checked(object sender, RoutedEventArgs e)
        {
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_rechage_time, "1");
            Shift_rechage_time = "1";
        }

        /// <summary>
        /// The ladder-player flag is saved even in builds where its tab is hidden, and it is
        /// honoured at handover whenever a ladder document exists.
        /// </summary>
        private void cbShiftLadderPlayerPrint_UnChecked(object sender, RoutedEventArgs e)
        {
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_ladder_player, "0");
            Shift_ladder_player = "0";
        }

        private void cbShiftLadderPlayerPrint_Checked(object sender, RoutedEventArgs e)
        {
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_ladder_player, "1");
            Shift_ladder_player = "1";
        }

        /// <summary>
        /// Waived-bill flag handlers follow the same persist-and-mirror pattern.
        /// </summary>
        private void cbShiftWaivePaymentPrint_UnChecked(object sender, RoutedEventArgs e)
        {
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_waive_payment, "0");
            Shift_waive_payment = "0";
        }

        private void cbShiftWaivePaymentPrint_Checked(object sender, RoutedEventArgs e)
        {
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_waive_payment, "1");
            Shift_waive_payment = "1";
        }

        /// <summary>
        /// The room-fee flag is stored in jmktRoomMoney. The handover prints the room-fee preview
        /// only when this is "1" and a document was built.
        /// </summary>
        private void cbShiftRoomMoneyPrint_UnChecked(object sender, RoutedEventArgs e)
        {
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_room_money, "0");
            jmktRoomMoney = "0";
        }

        private void cbShiftRoomMoneyPrint_Checked(object sender, RoutedEventArgs e)
        {
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_room_money, "1");
            jmktRoomMoney = "1";
        }

        /// <summary>
        /// Refund-statistics flag handlers. The refund preview is always built, so when this is "1"
        /// the handover prints it without a document check.
        /// </summary>
        private void cbShiftRefundStatisticsBills_UnChecked(object sender, RoutedEventArgs e)
        {
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_refund_statistics_bills, "0");
            refundStatisticsBillsNo = "0";
        }

        private void cbShiftRefundStatisticsBills_Checked(object sender, RoutedEventArgs e)
        {
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_refund_statistics_bills, "1");
            refundStatisticsBillsNo = "1";
        }

        /// <summary>
        /// Consumption-statistics flag handlers. Like the refund report, the consumption preview
        /// always has a document once the previews have been built.
        /// </summary>
        private void ShowConsumptionPrint_UnChecked(object sender, RoutedEventArgs e)
        {
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_consumption_statistics, "0");
            consumeStatisticsNo = "0";
        }

        private void ShowConsumptionPrint_Checked(object sender, RoutedEventArgs e)
        {
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_consumption_statistics, "1");
            consumeStatisticsNo = "1";
        }



        /// <summary>
        /// The summary flag uses the same pattern. At handover, though, only the exact value "0"
        /// suppresses the summary print, because that check is written as != "0".
        /// </summary>
        private void ShowTotalPrint_UnChecked(object sender, RoutedEventArgs e)
        {
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_payment, "0");
            Shift_payment = "0";
        }

        private void ShowTotalPrint_Checked(object sender, RoutedEventArgs e)
        {
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_payment, "1");
            Shift_payment = "1";
        }

        #endregion

        #region 界面控制

        /// <summary>
        /// 交接班界面的交班统计汇总渲染
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void ShiftWindow_Print_Loaded(object e, RoutedEventArgs i)
        {
            // 是否显示会员本金金额
            CheckoutInfoNo = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_member_by_memberType);
            // 交接班显示营业汇总金额
            showTotalKey = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_yj_total_money);
            // 交接班是否显示商品类型
            showItemTypeKey = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_item_type);
            // 交接班是否显示综合付款
            showPayTotalKey = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_pay_combined);

            // Display keys are re-read on every rebuild, so a settings change shows up when the
            // paper size is switched or the handover is confirmed. showRechageCountKey is also
            // passed to GetShiftData as an int.
            showRechageCountKey = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_chage_time);
            showRechageTimeKey = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_reChage_time);
            showKCTimeKey = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_KC_time);
            showHandStatisticalKey = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_handStatistical);
            showHandMemberKey =  FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_ss_xs);

            // Hand and hand-type master lists are fetched fresh on each rebuild and passed to
            // GetShiftData together with every shift list.
            List<base_hand_info> HandModelList = HandManager.Instance.GetHandModelList();
            List<base_hand_type> HandTypeModelList = HandManager.Instance.GetHandTypeModelList();

            // Every figure on the summary comes from this one call. Any of the bill-keyed lists
            // may still be null when the shift has no bills.
            _shiftData = ShiftManager.Instance.GetShiftData(PublicVariables.CurrentShiftModel,
               _list_bill_data, _list_checkoutInfo, _list_payment, _list_bill_orderItem, _list_rechargeRecord,
                _list_timeToTime_rechargeRecord, _list_memberConsumerRecord, _list_mem_handlecard_pay_record, 
                _list_time_rechargeRecord, GarviTro.Common.DataExtensions.ConvertStringToInt(showRechageCountKey), HandModelList, HandTypeModelList, _List_bill_Coupon_Verification_Record);

            // A new document is built on every call. The viewer's previous document is replaced
            // when this one is assigned at the end.
            FixedDocument fd = new FixedDocument();

            // A _width of 1 selects the 80 mm template. Any other value, including the initial 0,
            // selects the 58 mm one.
            if (_width == 1)
            {
                ShiftCreateFixedDocument(ref fd, Modules.CheckoutManager.EPrintType.Report_80, _shiftData);
            }
            else
            {
                ShiftCreateFixedDocument(ref fd, Modules.CheckoutManager.EPrintType.Report_58, _shiftData);
            }

            // Assigning Document makes the rebuild visible. btnPrint_Click and the handover print
            // from whatever document the viewer holds at that moment.
            dvHandOverWorkBills.Document = fd;
        }

        /// <summary>
        /// 组装交接班界面的交班统计汇总渲染数据
        /// </summary>
        /// <param name="fixedDoc"></param>
        /// <param name="pt"></param>
        /// <param name="v"></param>
        private void ShiftCreateFixedDocument(ref FixedDocument fixedDoc, Modules.CheckoutManager.EPrintType pt, ShiftDataModel v)
        {
            // The 80 mm template and width are set first and overwritten for Report_58. Width is
            // millimetres converted to WPF units: 80 / 25.4 * 96 ≈ 302.36 and 58 / 25.4 * 96 ≈
            // 219.21. The 10000 height gives one tall page.
            Uri uri = new Uri("Views/PrintModels/CheckoutInfoPrint.xaml", UriKind.Relative);
            fixedDoc.DocumentPaginator.PageSize = new Size(80 / 25.4 * 96, 10000);
            if (pt == Modules.CheckoutManager.EPrintType.Report_58)
            {
                uri = new Uri("Views/PrintModels/CheckoutInfoPrint_58.xaml", UriKind.Relative);
                fixedDoc.DocumentPaginator.PageSize = new Size(58 / 25.4 * 96, 10000);
            }
            // Application.LoadComponent returns a new instance of the compiled XAML on each call,
            // so values set below never carry over between rebuilds. If the result is not a
            // FixedPage, the document gets no pages.
            FixedPage fixedPage = Application.LoadComponent(uri) as FixedPage;
            if (fixedPage != null)
            {
                // The printer name is read lazily once and cached in the field. btnShiftWork_Click
                // and btnPrint_Click overwrite it from the setting before they print.
                if (string.IsNullOrEmpty(printerName))
                {
                    string printerstr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
                    printerName = printerstr;
                }

                // Page margins depend on the configured printer and are looked up through
                // PrintHelper.GetPrintThickNess.
                fixedPage.Margin = VeltaVia.Modules.PrintHelper.PrintHelper.GetPrintThickNess(printerName);

                // Before confirmation the title element reads 交接班账单. Once btnShiftWork_Click sets
                // allPayReview, the rebuilt page keeps whatever title the template defines.
                if(!allPayReview)
                {
                    TextBlock txt_billNo = fixedPage.FindName("txt_CheckoutNo") as TextBlock;
                    if (txt_billNo != null) txt_billNo.Text = "交接班账单";
                }

                var txt_checkoutName = fixedPage.FindName("txt_checkoutName") as TextBlock;
                // The checkout name shown is the logged-in user, not a field of the shift model.
                if (txt_checkoutName != null) txt_checkoutName.Text = PublicVariables.CurrentUser.v_name;

                var startTime = fixedPage.FindName("txt_shiftStartTime") as TextBlock;
                // Shift start comes from the current shift model. The end time is the moment of
                // rendering, so each rebuild moves it forward.
                if (startTime != null) startTime.Text = PublicVariables.CurrentShiftModel.t_start_time.ToString("yyyy-MM-dd HH:mm:ss");

                var endTime = fixedPage.FindName("txt_shiftEndTime") as TextBlock;
                if (endTime != null) endTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                var memPrint = fixedPage.FindName("txt_memPrinttingNum") as TextBlock;
                // txt_memPrinttingNum is always blanked, whatever text the template holds.
                if (memPrint != null) memPrint.Text = "";

                var billPrint = fixedPage.FindName("txt_billPrinttingNum") as TextBlock;
                // Money fields use the "0.00" format, so 1234.5 renders as 1234.50. Counts such as
                // this one use plain ToString.
                if (billPrint != null) billPrint.Text = v.i_consumption_count.ToString();

                var allMoney = fixedPage.FindName("txt_allConsumptionMoney") as TextBlock;
                if (allMoney != null) allMoney.Text = v.f_consumption_per_person.ToString("0.00");

                var allShishou = fixedPage.FindName("txt_allShishouMoney") as TextBlock;
                if (allShishou != null) allShishou.Text = v.f_consumption_per_bill.ToString("0.00");
                var rkNum = fixedPage.FindName("txt_rkNum") as TextBlock;
                if (rkNum != null) rkNum.Text = v.i_consumption_person.ToString();

                var amoneyTotal = fixedPage.FindName("txt_jiezhangMoney") as TextBlock;
                // The settlement amount is shown from i_should_income_money, while the next field
                // shows f_shishou_money. Both are formatted with two decimals.
                if (amoneyTotal != null) amoneyTotal.Text = v.i_should_income_money.ToString("0.00");

                var shishouMoney = fixedPage.FindName("txt_shishouMoney") as TextBlock;
                if (shishouMoney != null) shishouMoney.Text = v.f_shishou_money.ToString("0.00");

                var discountMoney = fixedPage.FindName("txt_discountMoney") as TextBlock;
                if (discountMoney != null) discountMoney.Text = v.f_discounts_sum_money.ToString("0.00");

                var dixiaoMoney = fixedPage.FindName("txt_dixiaoMoney") as TextBlock;
                if (dixiaoMoney != null) dixiaoMoney.Text = v.f_dixiao_money.ToString("0.00");

                var zhekouMoney = fixedPage.FindName("txt_zhekouMoney") as TextBlock;
                if (zhekouMoney != null) zhekouMoney.Text = v.f_zhekou_money.ToString("0.00");

                var youhuiMoney = fixedPage.FindName("txt_youhuiMoney") as TextBlock;
                if (youhuiMoney != null) youhuiMoney.Text = v.f_youhui_money.ToString("0.00");

                var miandanMoney = fixedPage.FindName("txt_miandanMoney") as TextBlock;
                if (miandanMoney != null) miandanMoney.Text = v.f_miandan_money.ToString("0.00");

                var monglingMonry = fixedPage.FindName("txt_monglingMoney") as TextBlock;
                if (monglingMonry != null) monglingMonry.Text = v.f_moling_money.ToString("0.00");

                var zengsongMoney = fixedPage.FindName("txt_zengsongMoney") as TextBlock;
                if (zengsongMoney != null) zengsongMoney.Text = v.f_zengsong_money.ToString("0.00");

                var tuicaiMoney = fixedPage.FindName("txt_tuicaiMoney") as TextBlock;
                if (tuicaiMoney != null) tuicaiMoney.Text = v.f_tuicai_money.ToString("0.00");

                var kettMoney = fixedPage.FindName("txt_kettMoney") as TextBlock;
                if (kettMoney != null) kettMoney.Text = v.f_jm_kt_room_money.ToString("0.00");

                var depositMoney = fixedPage.FindName("txt_depositMoney") as TextBlock;
                if (depositMoney != null) depositMoney.Text = v.f_deposit_money.ToString("0.00");

                // The ladder subtotal row is revealed only in the Ladder_Player build, and only if
                // the template defines WrapPanel_Ladder.
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.Ladder_Player)
                {
                    var ladderWrapPanel = fixedPage.FindName("WrapPanel_Ladder") as WrapPanel;
                    if (ladderWrapPanel != null)
                    {
                        ladderWrapPanel.Visibility = Visibility.Visible;

                        var ladderMoneyInfo = fixedPage.FindName("txt_LadderMoney") as TextBlock;
                        if (ladderMoneyInfo != null) ladderMoneyInfo.Text = v.f_ladder_money.ToString("0.00");
                    }
                }

                // With no cashier-way rows, both the header grid and its panel are collapsed.
                // Otherwise the list binds and the total is the sum of f_money: cash 100 and card
                // 50.5 give 150.50. Both grids are dereferenced without a null check, so every
                // summary template must define them.
                var cashierWayGrid = fixedPage.FindName("CashierWayGrid") as Grid;
                var cashiWayList = fixedPage.FindName("cashiWayList") as ListBox;
                var cashierWayWrapPanel = fixedPage.FindName("CashierWayWrapPanel") as Grid;
                if (v.shiftCashierWayList == null || v.shiftCashierWayList.Count == 0)
                {
                    cashierWayGrid.Visibility = Visibility.Collapsed;
                    cashierWayWrapPanel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (cashiWayList != null) cashiWayList.ItemsSource = v.shiftCashierWayList;

                    var cashierWayTotal = fixedPage.FindName("CashierWayTotal") as TextBlock;
                    if (cashierWayTotal != null) cashierWayTotal.Text = v.shiftCashierWayList.Sum(o => o.f_money).ToString("0.00");
                }

                #region 收银流水统计

                // The recharge and sales cashier-way blocks appear only when showHandMemberKey is
                // "1". Each block collapses its own header and panel when its list is empty, or
                // else binds the list and sums f_money into its total.
                if (showHandMemberKey == "1")
                {
                    var shiftSSGrid = fixedPage.FindName("shiftSSGrid") as Grid;
                    if (shiftSSGrid != null)
                    {
                        shiftSSGrid.Visibility = Visibility.Visible;


                        var SSWayGrid = fixedPage.FindName("SSWayGrid") as Grid;
                        var SSList = fixedPage.FindName("SSList") as ListBox;
                        var SSWayWrapPanel = fixedPage.FindName("SSWayWrapPanel") as Grid;
                        if (v.shiftSSCashierWayList == null || v.shiftSSCashierWayList.Count == 0)
                        {
                            SSWayGrid.Visibility = Visibility.Collapsed;
                            SSWayWrapPanel.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (SSList != null) SSList.ItemsSource = v.shiftSSCashierWayList;

                            var SSTotal = fixedPage.FindName("SSTotal") as TextBlock;
                            if (SSTotal != null) SSTotal.Text = v.shiftSSCashierWayList.Sum(o => o.f_money).ToString("0.00");
                        }
                    }

                    var shiftXSGrid = fixedPage.FindName("shiftXSGrid") as Grid;
                    if (shiftXSGrid != null)
                    {
                        shiftXSGrid.Visibility = Visibility.Visible;

                        var XSWayGrid = fixedPage.FindName("XSWayGrid") as Grid;
                        var XSList = fixedPage.FindName("XSList") as ListBox;
                        var XSWayWrapPanel = fixedPage.FindName("XSWayWrapPanel") as Grid;
                        if (v.shiftXSCashierWayList == null || v.shiftXSCashierWayList.Count == 0)
                        {
                            XSWayGrid.Visibility = Visibility.Collapsed;
                            XSWayWrapPanel.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (XSList != null) XSList.ItemsSource = v.shiftXSCashierWayList;

                            var XSTotal = fixedPage.FindName("XSTotal") as TextBlock;
                            if (XSTotal != null) XSTotal.Text = v.shiftXSCashierWayList.Sum(o => o.f_money).ToString("0.00");
                        }
                    }
                }
                #endregion

                #region 交班会员储值
                // Member stored-value figures are written whenever their elements exist,
                // independent of any display key.
                var memChargeMoney = fixedPage.FindName("memChargeMoney") as TextBlock;
                if (memChargeMoney != null) memChargeMoney.Text = v.f_chongzhi_money.ToString("0.00");

                var deductionTimesMoney = fixedPage.FindName("deductionTimesMoney") as TextBlock;
                if (deductionTimesMoney != null) deductionTimesMoney.Text = v.f_shichong_money.ToString("0.00");

                var times = fixedPage.FindName("times") as TextBlock;
                if (times != null) times.Text = v.f_cz_zengsong_money.ToString("0.00");

                var memChargeTimes = fixedPage.FindName("memChargeTimes") as TextBlock;
                if (memChargeTimes != null) memChargeTimes.Text = v.i_mem_charge_times.ToString();

                var memRechangeWayGrid = fixedPage.FindName("memRechangeWayGrid") as Grid;
                var memRechangeWayList = fixedPage.FindName("memRechangeWayList") as ListBox;
                if (memRechangeWayList != null) memRechangeWayList.ItemsSource = v.memRechangeWayList;

                // The recharge-way total is the sum of f_money over memRechangeWayList. Sum is
                // called without a check, so GetShiftData must supply a non-null list here.
                var memRechangeMoney = fixedPage.FindName("memRechangeMoney") as TextBlock;
                if (memRechangeMoney != null)
                {
                    memRechangeMoney.Text = v.memRechangeWayList.Sum(o => o.f_money).ToString("0.00");
                }
                #endregion

                #region 会员本金消费
                // 是否显示会员消费统计
                var memMemberAverageConsumption = fixedPage.FindName("memMemberAverageConsumption") as Grid;
                var memAverageConsumption = fixedPage.FindName("memAverageConsumption") as Grid;

                // Member principal consumption is made visible only when CheckoutInfoNo is "1" and
                // both outer grids exist. In every other case the template's own visibility
                // stands.
                if (CheckoutInfoNo == "1")
                {
                    if (memMemberAverageConsumption != null && memAverageConsumption != null)
                    {
                        var memConsumptionWay = fixedPage.FindName("memConsumptionWay") as Grid;

                        var memConsumptionWayList = fixedPage.FindName("memConsumptionWayList") as ListBox;

                        memMemberAverageConsumption.Visibility = Visibility.Visible;
                        memAverageConsumption.Visibility = Visibility.Visible;
                        memConsumptionWay.Visibility = Visibility.Visible;

                        if (memConsumptionWayList != null)
                        {
                            memConsumptionWayList.ItemsSource = v.memXfList;
                        }
                    }
                }
                #endregion

                #region 营业汇总
                var payTotalGrid = fixedPage.FindName("payTotalGrid") as Grid;
                var payTotalInfo = fixedPage.FindName("payTotalInfo") as Grid;
                // When showTotalKey is "1", payTotalGrid and payTotalInfo are collapsed. Further
                // down, otherPayGrid is hidden and the cash figure is skipped. Any other value
                // leaves these elements as the template defines them.
                if (showTotalKey == "1")
                {
                    payTotalGrid.Visibility = Visibility.Collapsed;
                    payTotalInfo.Visibility = Visibility.Collapsed;
                }
                #endregion

                #region 营业应收
                var payTotalingGrid = fixedPage.FindName("payTotalingGrid") as Grid;
                var payTotalingInfo = fixedPage.FindName("payTotalingInfo") as Grid;
                // Combined payments: with key "1" and both grids present, the block is shown.
                // payTotalGrid is looked up again, collapsed if payTotalList is empty, or else
                // shown with the list bound and txt_payTotal summed. This runs after the
                // showTotalKey block, so with both keys "1" and rows present, payTotalGrid ends
                // visible.
                if (showPayTotalKey == "1")
                {
                    if (payTotalingGrid != null && payTotalingInfo != null)
                    {
                        payTotalingGrid.Visibility = Visibility.Visible;
                        payTotalingInfo.Visibility = Visibility.Visible;

                        var payTotalGridList = fixedPage.FindName("payTotalList") as ListBox;
                        var payTotallGrid = fixedPage.FindName("payTotalGrid") as Grid;
                        if (v.payTotalList == null || v.payTotalList.Count == 0)
                        {
                            payTotallGrid.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            payTotallGrid.Visibility = Visibility.Visible;
                            payTotalGridList.Visibility = Visibility.Visible;
                            if (payTotalGridList != null)
                            {
                                payTotalGridList.ItemsSource = v.payTotalList;

                                var txt_payTotal = fixedPage.FindName("txt_payTotal") as TextBlock;
                                if (txt_payTotal != null)
                                {
                                    txt_payTotal.Text = v.payTotalList.Sum(o => o.f_money).ToString("0.00");
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With the key off, both grids are collapsed without a null check, so the
                    // templates must contain them.
                    payTotalingGrid.Visibility = Visibility.Collapsed;
                    payTotalingInfo.Visibility = Visibility.Collapsed;
                }
                #endregion

                #region 商品类型
                var memXfGrid = fixedPage.FindName("memXfGrid") as Grid;
                var memXfInfo = fixedPage.FindName("memXfInfo") as Grid;
                // The item-type breakdown follows the same show-then-collapse-if-empty pattern,
                // gated by showItemTypeKey.
                if (showItemTypeKey == "1")
                {
                    if (memXfGrid != null && memXfInfo != null)
                    {
                        memXfGrid.Visibility = Visibility.Visible;
                        memXfInfo.Visibility = Visibility.Visible;

                        var memXfGridList = fixedPage.FindName("memXfGridList") as Grid;
                        var memXfGridListList = fixedPage.FindName("memXfGridListList") as ListBox;
                        if (v.itemTypeModelList == null || v.itemTypeModelList.Count == 0)
                        {
                            memXfGridList.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (memXfGridListList != null)
                            {
                                memXfGridListList.ItemsSource = v.itemTypeModelList;
                            }
                        }
                    }
                }
                else
                {
                    memXfGrid.Visibility = Visibility.Collapsed;
                    memXfInfo.Visibility = Visibility.Collapsed;
                }
                #endregion

                #region 班次收银对应的充值时长详情
                var rechageMemOperaGrid = fixedPage.FindName("rechageMemOperaGrid") as Grid;
                var rechageMemOperaGrid_L2 = fixedPage.FindName("rechageMemOperaGrid_L2") as Grid;
                // Counted-recharge details use showRechageCountKey, the same key passed to
                // GetShiftData as an int. One setting therefore controls both the calculation
                // input and whether this block is shown.
                if (showRechageCountKey == "1")
                {
                    if (rechageMemOperaGrid != null && rechageMemOperaGrid_L2 != null)
                    {
                        rechageMemOperaGrid.Visibility = Visibility.Visible;
                        rechageMemOperaGrid_L2.Visibility = Visibility.Visible;

                        var rechageMemOperaGridList = fixedPage.FindName("rechageMemOperaGridList") as Grid;
                        var rechageMemOperaGridListList = fixedPage.FindName("rechageMemOperaGridListList") as ListBox;
                        if (v.memChargeTimeRecordList == null || v.memChargeTimeRecordList.Count == 0)
                        {
                            rechageMemOperaGridList.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (rechageMemOperaGridListList != null)
                            {
                                rechageMemOperaGridListList.ItemsSource = v.memChargeTimeRecordList;
                            }
                        }
                    }
                }
                else
                {
                    rechageMemOperaGrid.Visibility = Visibility.Collapsed;
                    rechageMemOperaGrid_L2.Visibility = Visibility.Collapsed;
                }
                #endregion

                #region 班次收银对应的计时转充值时间详情
                var rechageTimeOperaGrid = fixedPage.FindName("rechageTimeOperaGrid") as Grid;
                var rechageTimeOperaGrid_L2 = fixedPage.FindName("rechageTimeOperaGrid_L2") as Grid;
                // Time-recharge details follow the same pattern under showRechageTimeKey and list
                // memTimeRecordList.
                if (showRechageTimeKey == "1")
                {

                    if (rechageTimeOperaGrid != null && rechageTimeOperaGrid_L2 != null)
                    {
                        rechageTimeOperaGrid.Visibility = Visibility.Visible;
                        rechageTimeOperaGrid_L2.Visibility = Visibility.Visible;


                        var rechageTimeOperaGridList = fixedPage.FindName("rechageTimeOperaGridList") as Grid;
                        var rechageTimeOperaGridListList = fixedPage.FindName("rechageTimeOperaGridListList") as ListBox;
                        if (v.memTimeRecordList == null || v.memTimeRecordList.Count == 0)
                        {
                            rechageTimeOperaGridList.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (rechageTimeOperaGridListList != null)
                            {
                                rechageTimeOperaGridListList.ItemsSource = v.memTimeRecordList;
                            }
                        }
                    }
                }
                else
                {
                    rechageTimeOperaGrid.Visibility = Visibility.Collapsed;
                    rechageTimeOperaGrid_L2.Visibility = Visibility.Collapsed;
                }
                #endregion

                #region 班次收银对应的除充值外的 会员消费按钮的消费记录
                var consumptionMemOperaGrid = fixedPage.FindName("consumptionMemOperaGrid") as Grid;
                var consumptionMemOperaGrid_L2 = fixedPage.FindName("consumptionMemOperaGrid_L2") as Grid;
                // Consumption records from the member button are gated by showKCTimeKey and list
                // memTimeInfoRecordList. Their inner list grid collapses when there are no rows.
                if (showKCTimeKey == "1")
                {
                    if (consumptionMemOperaGrid != null && consumptionMemOperaGrid_L2 != null)
                    {
                        consumptionMemOperaGrid.Visibility = Visibility.Visible;
                        consumptionMemOperaGrid_L2.Visibility = Visibility.Visible;

                        var consumptionMemOperaGridList = fixedPage.FindName("consumptionMemOperaGridList") as Grid;
                        var consumptionMemOperaGridListList = fixedPage.FindName("consumptionMemOperaGridListList") as ListBox;
                        if (v.memTimeInfoRecordList == null || v.memTimeInfoRecordList.Count == 0)
                        {
                            consumptionMemOperaGridList.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (consumptionMemOperaGridListList != null)
                            {
                                consumptionMemOperaGridListList.ItemsSource = v.memTimeInfoRecordList;
                            }
                        }
                    }
                }
                else
                {
                    consumptionMemOperaGrid.Visibility = Visibility.Collapsed;
                    consumptionMemOperaGrid_L2.Visibility = Visibility.Collapsed;
                }
                #endregion

                #region 班次收银对应的取押金记录
                // The deposit and member-card payment blocks have no display key. Each is
                // collapsed when its list is null or empty, and bound otherwise.
                var depositPaymentMethodGrid = fixedPage.FindName("depositPaymentMethodGrid") as Grid;
                var depositPaymentMethodList = fixedPage.FindName("depositPaymentMethodList") as ListBox;
                if (v.depositPaymentMethod == null || v.depositPaymentMethod.Count == 0)
                {
                    depositPaymentMethodGrid.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (depositPaymentMethodList != null) depositPaymentMethodList.ItemsSource = v.depositPaymentMethod;
                }

                var memCardPayGrid = fixedPage.FindName("memCardPayGrid") as Grid;
                var memCardPayList = fixedPage.FindName("memCardPayList") as ListBox;
                if (v.memCardPayList == null || v.memCardPayList.Count == 0)
                {
                    memCardPayGrid.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (memCardPayList != null) memCardPayList.ItemsSource = v.memCardPayList;
                }
                #endregion

                // 优惠券及代金券使用详情
                var txt_ticket_monry = fixedPage.FindName("txt_ticket_monry") as TextBlock;
                // Coupon and voucher money is always written when the element exists, with two
                // decimals.
                if(txt_ticket_monry != null)
                {
                    txt_ticket_monry.Text = v.f_ticket_monry.ToString("0.00");
                }

                var openHand1 = fixedPage.FindName("openHand1") as Grid;
                var openHand = fixedPage.FindName("openHand") as Grid;
                // Hand statistics need showHandStatisticalKey "1". openHand1 and openHand are made
                // visible without a null check, and the open, checked and unchecked totals use
                // "0.00".
                if (showHandStatisticalKey == "1")
                {
                    openHand1.Visibility = Visibility.Visible;
                    openHand.Visibility = Visibility.Visible;

                    var openHandTotal = fixedPage.FindName("openHandTotal") as TextBlock;
                    if (openHandTotal != null)
                    {
                        openHandTotal.Text = v.openHandTotal.ToString("0.00");
                    }

                    var handInfo = fixedPage.FindName("handInfo") as ListBox;
                    if (handInfo != null)
                    {
                        handInfo.ItemsSource = v.shiftHandInfoList;
                    }

                    var otherCheckTotal = fixedPage.FindName("otherCheckTotal") as TextBlock;
                    if (otherCheckTotal != null)
                    {
                        otherCheckTotal.Text = v.otherCheckTotal.ToString("0.00");
                    }

                    var otherNoCheckTotal = fixedPage.FindName("otherNoCheckTotal") as TextBlock;
                    if (otherNoCheckTotal != null)
                    {
                        otherNoCheckTotal.Text = v.otherNoCheckTotal.ToString("0.00");
                    }
                }

                var couponVerificationGrid = fixedPage.FindName("couponVerificationGrid") as Grid;
                var couponVerification = fixedPage.FindName("couponVerification") as Grid;
                
                // Coupon verification has no display key. With both grids present it is visible
                // unless couponVerificationList is empty. The count is the sum of i_time, so three
                // verifications of 2 uses each give 6; money is the sum of f_money with default
                // formatting.
                if (couponVerificationGrid != null && couponVerification != null)
                {
                    couponVerification.Visibility = Visibility.Visible;

                    var couponVerificationList = fixedPage.FindName("couponVerificationList") as ListBox;
                    if (v.couponVerificationList == null || v.couponVerificationList.Count == 0)
                    {
                        couponVerificationGrid.Visibility = Visibility.Collapsed;
                        couponVerification.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        if (couponVerificationList != null)
                        {
                            couponVerificationList.ItemsSource = v.couponVerificationList;

                            var txt_couponCount = fixedPage.FindName("txt_couponCount") as TextBlock;
                            if (txt_couponCount != null)
                            {
                                txt_couponCount.Text = v.couponVerificationList.Sum(o => o.i_time).ToString();
                            }

                            var txt_couponMonry = fixedPage.FindName("txt_couponMonry") as TextBlock;
                            if (txt_couponMonry != null)
                            {
                                txt_couponMonry.Text = v.couponVerificationList.Sum(o => o.f_money).ToString();
                            }
                        }
                    }
                }
                else
                {
                    couponVerificationGrid.Visibility = Visibility.Collapsed;
                    couponVerification.Visibility = Visibility.Collapsed;
                }
                

                // With showTotalKey "1", the other-payments panel is hidden and txt_cash is left
                // untouched. Otherwise only the cash figure is written, and otherPayGrid keeps the
                // template's visibility.
                if (showTotalKey == "1")
                {
                    var otherPayGrid = fixedPage.FindName("otherPayGrid") as WrapPanel;
                    if (otherPayGrid != null)
                    {
                        otherPayGrid.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    var txt_cash = fixedPage.FindName("txt_cash") as TextBlock;
                    if (txt_cash != null) txt_cash.Text = v.f_cash_money.ToString("0.00");
                }

                // A FixedPage enters a FixedDocument through a PageContent. AddChild attaches it,
                // and this single tall page carries the whole receipt.
                PageContent pageContent = new PageContent();
                ((IAddChild)pageContent).AddChild(fixedPage);

                fixedDoc.Pages.Add(pageContent);
            }
        }

        /// <summary>
        /// 消费记录报表生成
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void ShiftWindow_ConsumeStatistics_Loaded(object e, RoutedEventArgs i)
        {
            // The consumption report is built from order items alone. When the shift has no bills,
            // _list_bill_orderItem is still null when passed to GetShiftGoodsItemData.
            FixedDocument fd = new FixedDocument();

            ShiftGoodsData data = ShiftManager.Instance.GetShiftGoodsItemData(PublicVariables.CurrentShiftModel, _list_bill_orderItem);

            if (_width == 1)
            {
                ConsumptionFixedDocument(ref fd, Modules.CheckoutManager.EPrintType.Report_80, data);
            }
            else
            {
                ConsumptionFixedDocument(ref fd, Modules.CheckoutManager.EPrintType.Report_58, data);
            }

            // Unlike the room-fee, waived-bill, ladder and time-recharge loaders, this one always
            // replaces the viewer's document.
            dvConsumeStatisticsBills.Document = fd;
        }

        private void ConsumptionFixedDocument(ref FixedDocument fixedDoc, Modules.CheckoutManager.EPrintType pt, ShiftGoodsData data)
        {
            // Same paper switch as the summary: the 80 mm template at ≈302.36 units by default,
            // replaced by the _58 template at ≈219.21 for Report_58.
            Uri uri = new Uri("Views/PrintModels/GoodsDetailsInfoPrint.xaml", UriKind.Relative);
            fixedDoc.DocumentPaginator.PageSize = new Size(80 / 25.4 * 96, 10000);
            if (pt == Modules.CheckoutManager.EPrintType.Report_58)
            {
                uri = new Uri("Views/PrintModels/GoodsDetailsInfoPrint_58.xaml", UriKind.Relative);
                fixedDoc.DocumentPaginator.PageSize = new Size(58 / 25.4 * 96, 10000);
            }
            FixedPage fixedPage = Application.LoadComponent(uri) as FixedPage;
            if (fixedPage != null)
            {
                if (string.IsNullOrEmpty(printerName))
                {
                    string printerstr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
                    printerName = printerstr;
                }

                fixedPage.Margin = VeltaVia.Modules.PrintHelper.PrintHelper.GetPrintThickNess(printerName);

                var shiftGoodsName = fixedPage.FindName("txt_checkoutName") as TextBlock;
                if (shiftGoodsName != null) shiftGoodsName.Text = PublicVariables.CurrentUser.v_name;

                var shiftGoodsStartTime = fixedPage.FindName("txt_shiftStartTime") as TextBlock;
                if (shiftGoodsStartTime != null) shiftGoodsStartTime.Text = PublicVariables.CurrentShiftModel.t_start_time.ToString("yyyy-MM-dd HH:mm:ss");

                var shiftGoodsEndTime = fixedPage.FindName("txt_shiftEndTime") as TextBlock;
                if (shiftGoodsEndTime != null) shiftGoodsEndTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                // The commodity, service and package sections each collapse their grid when the
                // list is null or empty, and bind the list otherwise. On the collapse path the
                // grids are used without a null check.
                var commodityListGrid = fixedPage.FindName("commodityListGrid") as Grid;
                var CommodityList = fixedPage.FindName("CommodityList") as ListBox;
                if (data.CommodityGoodList == null || data.CommodityGoodList.Count == 0)
                {
                    commodityListGrid.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (CommodityList != null) CommodityList.ItemsSource = data.CommodityGoodList;
                }

                var ServiceListGrid = fixedPage.FindName("ServiceListGrid") as Grid;
                var ServiceList = fixedPage.FindName("ServiceList") as ListBox;
                if (data.ServiceGoodList == null || data.ServiceGoodList.Count == 0)
                {
                    ServiceListGrid.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (ServiceList != null) ServiceList.ItemsSource = data.ServiceGoodList;
                }

                var PackageListGrid = fixedPage.FindName("PackageListGrid") as Grid;
                var PackageList = fixedPage.FindName("PackageList") as ListBox;
                if (data.PackageGoodList == null || data.PackageGoodList.Count == 0)
                {
                    PackageListGrid.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (PackageList != null) PackageList.ItemsSource = data.PackageGoodList;
                }


                // Deduction-times items bind unconditionally, null included, and have no section
                // grid to collapse.
                var DeductionTimesList = fixedPage.FindName("DeductionTimesList") as ListBox;
                if (DeductionTimesList != null) DeductionTimesList.ItemsSource = data.DeductionTimesGoodList;


                // Totals use "0.00" even for counts, so a quantity of 12 renders as 12.00.
                var totalConsumptionNumber = fixedPage.FindName("totalConsumptionNumber") as TextBlock;
                if (totalConsumptionNumber != null) totalConsumptionNumber.Text = data.totalNum.ToString("0.00");

                var totalTotalTimePrice = fixedPage.FindName("totalTotalTimePrice") as TextBlock;
                if (totalTotalTimePrice != null) totalTotalTimePrice.Text = data.totalMoney.ToString("0.00");

                var totalTimeNumber = fixedPage.FindName("totalTimeNumber") as TextBlock;
                if (totalTimeNumber != null) totalTimeNumber.Text = data.totalTimeNum.ToString("0.00");

                var totalTimePrice = fixedPage.FindName("totalTimePrice") as TextBlock;
                if (totalTimePrice != null) totalTimePrice.Text = data.totalTimeMoney.ToString("0.00");
            }


            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(fixedPage);

            // The page is appended as the document's only page, which the viewer and the print
            // paginator then expose.
            fixedDoc.Pages.Add(pageContent);
        }

        /// <summary>
        /// 退菜统计报表生成
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void ShiftWindow_RefundStatistics_Loaded(object e, RoutedEventArgs i)
        {
            FixedDocument fd = new FixedDocument();

            // Returned goods are derived from the bills and their items. The resulting list of
            // ShiftReturnGoodModel binds directly to the template.
            var v = ShiftManager.Instance.GetShiftReturnGoodModels(PublicVariables.CurrentShiftModel, _list_bill_data, _list_bill_orderItem);

            if (_width == 1)
            {
                RefundStatisticsFixedDocument(ref fd, Modules.CheckoutManager.EPrintType.Report_80, v);
            }
            else
            {
                RefundStatisticsFixedDocument(ref fd, Modules.CheckoutManager.EPrintType.Report_58, v);
            }

            // This loader always sets a document, which is why the handover prints the refund
            // report without a null check on Document.
            dvRefundStatisticsBills.Document = fd;
        }

        private void RefundStatisticsFixedDocument(ref FixedDocument fixedDoc, Modules.CheckoutManager.EPrintType pt, List<ShiftReturnGoodModel> v)
        {
            // Refund templates use the same 80/58 mm width switch as the other builders.
            Uri uri = new Uri("Views/PrintModels/RefundItemDetails.xaml", UriKind.Relative);
            fixedDoc.DocumentPaginator.PageSize = new Size(80 / 25.4 * 96, 10000);
            if (pt == Modules.CheckoutManager.EPrintType.Report_58)
            {
                uri = new Uri("Views/PrintModels/RefundItemDetails_58.xaml", UriKind.Relative);
                fixedDoc.DocumentPaginator.PageSize = new Size(58 / 25.4 * 96, 10000);
            }
            FixedPage fixedPage = Application.LoadComponent(uri) as FixedPage;
            if (fixedPage != null)
            {
                if (string.IsNullOrEmpty(printerName))
                {
                    string printerstr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
                    printerName = printerstr;
                }

                fixedPage.Margin = VeltaVia.Modules.PrintHelper.PrintHelper.GetPrintThickNess(printerName);

                var txt_RefundStatisticsName = fixedPage.FindName("txt_checkoutName") as TextBlock;
                if (txt_RefundStatisticsName != null) txt_RefundStatisticsName.Text = PublicVariables.CurrentUser.v_name;

                var txt_RefundStatisticsStartTime = fixedPage.FindName("txt_shiftStartTime") as TextBlock;
                if (txt_RefundStatisticsStartTime != null) txt_RefundStatisticsStartTime.Text = PublicVariables.CurrentShiftModel.t_start_time.ToString("yyyy-MM-dd HH:mm:ss");

                var refundStatisticsEndTime = fixedPage.FindName("txt_shiftEndTime") as TextBlock;
                if (refundStatisticsEndTime != null) refundStatisticsEndTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                var dbrefund_count = fixedPage.FindName("dbrefund_count") as TextBlock;
                // dbrefund_count shows the shift model's f_shishou_money only when it has a value.
                // Otherwise the template text stays.
                if (dbrefund_count != null && PublicVariables.CurrentShiftModel.f_shishou_money.HasValue) dbrefund_count.Text = PublicVariables.CurrentShiftModel.f_shishou_money.Value.ToString();

                var memPrint = fixedPage.FindName("txt_memPrinttingNum") as TextBlock;
                if (memPrint != null) memPrint.Text = "";

                //商品条目
                var refundStatisticsList = fixedPage.FindName("CommodityList") as ListBox;
                if (refundStatisticsList != null) refundStatisticsList.ItemsSource = v;

                var amoneyTotalNumber = fixedPage.FindName("totalConsumptionNumber") as TextBlock;
                // Sum requires v to be non-null. For example, returns of 1 and 2 items worth 18
                // and 30 give 3.00 and 48.00.
                if (amoneyTotalNumber != null) amoneyTotalNumber.Text = v.Sum(o => o.Quantity).ToString("0.00");

                var amoneyTotalMoney = fixedPage.FindName("totalTotalTimePrice") as TextBlock;
                if (amoneyTotalMoney != null) amoneyTotalMoney.Text = v.Sum(o => o.Money).ToString("0.00");
            }


            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(fixedPage);

            fixedDoc.Pages.Add(pageContent);
        }

        /// <summary>
        /// 减免房费报表生成
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void ShiftWindow_RoomMoney_Loaded(object e, RoutedEventArgs i)
        {
            // Room-fee relief is computed from the bills only, with no other shift lists involved.
            ShiftReturnRoomMoneyInfoModel v = ShiftManager.Instance.GetShiftRoomMoneyInfo(_list_bill_data);

            // When no data is returned, the preview keeps its previous document. The handover
            // print then prints whatever was shown before, or skips it if nothing was ever set.
            if (v == null)
            {
                return;
            }
            
            FixedDocument fd = new FixedDocument();

            if (_width == 1)
            {
                RoomMoneyInfoFixedDocument(ref fd, Modules.CheckoutManager.EPrintType.Report_80, v);
            }
            else
            {
                RoomMoneyInfoFixedDocument(ref fd, Modules.CheckoutManager.EPrintType.Report_58, v);
            }

            dvRoomMoneyPrint.Document = fd;
        }

        private void RoomMoneyInfoFixedDocument(ref FixedDocument fixedDoc, Modules.CheckoutManager.EPrintType pt, ShiftReturnRoomMoneyInfoModel v)
        {
            // Room-fee templates come from Views/ReportsStatistics rather than Views/PrintModels.
            // Widths use the same millimetre conversion.
            Uri uri = new Uri("Views/ReportsStatistics/RoomMoneyInfo.xaml", UriKind.Relative);
            fixedDoc.DocumentPaginator.PageSize = new Size(80 / 25.4 * 96, 10000);
            if (pt == Modules.CheckoutManager.EPrintType.Report_58)
            {
                uri = new Uri("Views/ReportsStatistics/RoomMoneyInfo_58.xaml", UriKind.Relative);
                fixedDoc.DocumentPaginator.PageSize = new Size(58 / 25.4 * 96, 10000);
            }
            FixedPage fixedPage = Application.LoadComponent(uri) as FixedPage;
            if (fixedPage != null)
            {
                if (string.IsNullOrEmpty(printerName))
                {
                    string printerstr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
                    printerName = printerstr;
                }

                fixedPage.Margin = VeltaVia.Modules.PrintHelper.PrintHelper.GetPrintThickNess(printerName);

                var txt_RoomMoneyInfoName = fixedPage.FindName("txt_checkoutName") as TextBlock;
                if (txt_RoomMoneyInfoName != null) txt_RoomMoneyInfoName.Text = PublicVariables.CurrentUser.v_name;

                var txt_RoomMoneyInfoStartTime = fixedPage.FindName("txt_shiftStartTime") as TextBlock;
                if (txt_RoomMoneyInfoStartTime != null) txt_RoomMoneyInfoStartTime.Text = PublicVariables.CurrentShiftModel.t_start_time.ToString("yyyy-MM-dd HH:mm:ss");

                var RoomMoneyEndTime = fixedPage.FindName("txt_shiftEndTime") as TextBlock;
                if (RoomMoneyEndTime != null) RoomMoneyEndTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                var dbRoomMoney_count = fixedPage.FindName("dbrefund_count") as TextBlock;
                // The same f_shishou_money header value as in the refund report, shown only when
                // the shift model holds one.
                if (dbRoomMoney_count != null && PublicVariables.CurrentShiftModel.f_shishou_money.HasValue) dbRoomMoney_count.Text = PublicVariables.CurrentShiftModel.f_shishou_money.Value.ToString();

                var shiftRoomInfoList = fixedPage.FindName("shiftRoomInfoList") as ListBox;
                if (shiftRoomInfoList != null) shiftRoomInfoList.ItemsSource = v.shiftRoomMoneyInfoList;

                // Total room time is summed in seconds and formatted coarsely. Under 60 s it shows
                // seconds (45 → 45秒). Under an hour it shows whole minutes with seconds dropped
                // (125 → 2分). Otherwise it shows hours and minutes (3725 → 1时2分, the 5 s lost).
                var txtTotalTime = fixedPage.FindName("txtTotalTime") as TextBlock;
                if (txtTotalTime != null)
                {
                    string maxString = "";
                    int totalSecond = v.shiftRoomMoneyInfoList.Sum(o => o.roomTotalTime);
                    if (totalSecond < 3600)
                    {
                        if (totalSecond < 60)
                        {
                            maxString = totalSecond + "秒";
                        }
                        else
                        {
                            maxString = (totalSecond / 60) + "分";
                        }
                    }
                    else
                    {
                        int totalHours = totalSecond / 3600;
                        int totalMinutes = (totalSecond - totalHours * 3600) / 60;
                        maxString = totalHours + "时" + totalMinutes + "分";
                    }

                    txtTotalTime.Text = maxString;
                }

                var txtTotalNumber = fixedPage.FindName("totalConsumptionNumber") as TextBlock;
                // Counts and money are summed from shiftRoomMoneyInfoList. Money totals get a 元
                // suffix, so 120 and 80 give 200.00元.
                if (txtTotalNumber != null) txtTotalNumber.Text = v.shiftRoomMoneyInfoList.Sum(o => o.totalNum).ToString("0.00");

                var txtFWFSSTotal = fixedPage.FindName("txtFWFSSTotal") as TextBlock;
                if (txtFWFSSTotal != null) txtFWFSSTotal.Text = v.shiftRoomMoneyInfoList.Sum(o => o.fwfMoney).ToString("0.00") + "元";

                var txtRoomTotal = fixedPage.FindName("txtRoomTotal") as TextBlock;
                if (txtRoomTotal != null) txtRoomTotal.Text = v.shiftRoomMoneyInfoList.Sum(o => o.totalMoney).ToString("0.00") + "元";

                // The second list holds shiftRoomGDMoneyInfoList rows, with their own count and
                // money totals, also suffixed with 元.
                var RoomGDMoneyinfoList = fixedPage.FindName("RoomGDMoneyinfoList") as ListBox;
                if (RoomGDMoneyinfoList != null) RoomGDMoneyinfoList.ItemsSource = v.shiftRoomGDMoneyInfoList;

                var txtGDTotalNum = fixedPage.FindName("txtGDTotalNum") as TextBlock;
                if (txtGDTotalNum != null) txtGDTotalNum.Text = v.shiftRoomGDMoneyInfoList.Sum(o => o.totalNum).ToString("0.00");

                var txtReturnedTotalInfo = fixedPage.FindName("txtReturnedTotalInfo") as TextBlock;
                if (txtReturnedTotalInfo != null) txtReturnedTotalInfo.Text = v.shiftRoomGDMoneyInfoList.Sum(o => o.totalMoney).ToString("0.00") + "元";
            }

            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(fixedPage);

            fixedDoc.Pages.Add(pageContent);
        }

        /// <summary>
        /// 练台人员汇总记录（ 梯度小计详情）
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void ShiftWindow_LadderPlayerInfo_Loaded(object e, RoutedEventArgs i)
        {
            // Ladder-player subtotals are derived from the bills. A null result returns before a
            // document is built, so the viewer keeps what it had.
            var memLadderPlayerModel = ShiftManager.Instance.GetLadderPlayerInfo(_list_bill_data);

            if (memLadderPlayerModel == null)
            {
                return;
            }

            FixedDocument fd = new FixedDocument();

            if (_width == 1)
            {
                RoomLadderPlayerFixedDocument(ref fd, Modules.CheckoutManager.EPrintType.Report_80, memLadderPlayerModel);
            }
            else
            {
                RoomLadderPlayerFixedDocument(ref fd, Modules.CheckoutManager.EPrintType.Report_58, memLadderPlayerModel);
            }

            dvLadderPlayerPrint.Document = fd;
        }

        private void RoomLadderPlayerFixedDocument(ref FixedDocument fixedDoc, Modules.CheckoutManager.EPrintType pt, List<LadderPlayerModel> memLadderPlayerModel)
        {
            // Ladder templates carry an explicit _80 suffix for the wide variant and live under
            // Views/PrintModels.
            Uri uri = new Uri("Views/PrintModels/LadderPlayerInfo_80.xaml", UriKind.Relative);
            fixedDoc.DocumentPaginator.PageSize = new Size(80 / 25.4 * 96, 10000);
            if (pt == Modules.CheckoutManager.EPrintType.Report_58)
            {
                uri = new Uri("Views/PrintModels/LadderPlayerInfo_58.xaml", UriKind.Relative);
                fixedDoc.DocumentPaginator.PageSize = new Size(58 / 25.4 * 96, 10000);
            }

            FixedPage FixedPage = Application.LoadComponent(uri) as FixedPage;
            if (FixedPage != null)
            {
                if (string.IsNullOrEmpty(printerName))
                {
                    string printerstr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
                    printerName = printerstr;
                }

                FixedPage.Margin = VeltaVia.Modules.PrintHelper.PrintHelper.GetPrintThickNess(printerName);


                var txt_LadderPlayerName = FixedPage.FindName("txt_checkoutName") as TextBlock;
                if (txt_LadderPlayerName != null) txt_LadderPlayerName.Text = PublicVariables.CurrentUser.v_name;

                var txt_LadderPlayerStartTime = FixedPage.FindName("txt_shiftStartTime") as TextBlock;
                if (txt_LadderPlayerStartTime != null) txt_LadderPlayerStartTime.Text = PublicVariables.CurrentShiftModel.t_start_time.ToString("yyyy-MM-dd HH:mm:ss");

                var LadderPlayerEndTime = FixedPage.FindName("txt_shiftEndTime") as TextBlock;
                if (LadderPlayerEndTime != null) LadderPlayerEndTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                var db_LadderPlayer_count = FixedPage.FindName("dbrefund_count") as TextBlock;
                // The header amount is again f_shishou_money from the shift model, written only
                // when it has a value.
                if (db_LadderPlayer_count != null && PublicVariables.CurrentShiftModel.f_shishou_money.HasValue) db_LadderPlayer_count.Text = PublicVariables.CurrentShiftModel.f_shishou_money.Value.ToString();

                var memLadderPlayerInfoList = FixedPage.FindName("memLadderPlayerInfoList") as ListBox;
                if (memLadderPlayerInfoList != null) memLadderPlayerInfoList.ItemsSource = memLadderPlayerModel;

                var txtTimesCount = FixedPage.FindName("txtTotalTime") as TextBlock;
                // The time total prints the summed totalTime with default formatting, while the
                // money total uses "0.00".
                if (txtTimesCount != null) txtTimesCount.Text = memLadderPlayerModel.Sum(o => o.totalTime).ToString();

                var txtMoneyCount = FixedPage.FindName("txtRoomTotal") as TextBlock;
                if (txtMoneyCount != null) txtMoneyCount.Text = memLadderPlayerModel.Sum(o => o.totalMoney).ToString("0.00"); 
            }


            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(FixedPage);

            fixedDoc.Pages.Add(pageContent);
        }

        /// <summary>
        /// 免单明细记录
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void ShiftWindow_WaivePaymentInfo_Loaded(object e, RoutedEventArgs i)
        {
            // Waived-bill details come from the checkout-info list, which stays null when the
            // shift has no bills. The local memLadderPlayerModel holds WaivePaymentModel rows
            // here.
            var memLadderPlayerModel = ShiftManager.Instance.GetShiftWaivePaymentInfo(_list_checkoutInfo);

            if (memLadderPlayerModel == null)
            {
                return;
            }

            FixedDocument fd = new FixedDocument();

            if (_width == 1)
            {
                RoomWaivePaymentFixedDocument(ref fd, Modules.CheckoutManager.EPrintType.Report_80, memLadderPlayerModel);
            }
            else
            {
                RoomWaivePaymentFixedDocument(ref fd, Modules.CheckoutManager.EPrintType.Report_58, memLadderPlayerModel);
            }

            dvShiftWaivePaymentPrint.Document = fd;
        }

        private void RoomWaivePaymentFixedDocument(ref FixedDocument fixedDoc, Modules.CheckoutManager.EPrintType pt, List<WaivePaymentModel> memLadderPlayerModel)
        {
            // Waived-bill templates come from Views/ReportsStatistics, with _80 and _58 variants.
            Uri uri = new Uri("Views/ReportsStatistics/WaivePaymentInfo_80.xaml", UriKind.Relative);
            fixedDoc.DocumentPaginator.PageSize = new Size(80 / 25.4 * 96, 10000);
            if (pt == Modules.CheckoutManager.EPrintType.Report_58)
            {
                uri = new Uri("Views/ReportsStatistics/WaivePaymentInfo_58.xaml", UriKind.Relative);
                fixedDoc.DocumentPaginator.PageSize = new Size(58 / 25.4 * 96, 10000);
            }

            FixedPage FixedPage = Application.LoadComponent(uri) as FixedPage;
            if (FixedPage != null)
            {
                if (string.IsNullOrEmpty(printerName))
                {
                    string printerstr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
                    printerName = printerstr;
                }

                FixedPage.Margin = VeltaVia.Modules.PrintHelper.PrintHelper.GetPrintThickNess(printerName);

                var txt_WaivePaymentName = FixedPage.FindName("txt_checkoutName") as TextBlock;
                if (txt_WaivePaymentName != null) txt_WaivePaymentName.Text = PublicVariables.CurrentUser.v_name;

                var txt_WaivePaymentStartTime = FixedPage.FindName("txt_shiftStartTime") as TextBlock;
                if (txt_WaivePaymentStartTime != null) txt_WaivePaymentStartTime.Text = PublicVariables.CurrentShiftModel.t_start_time.ToString("yyyy-MM-dd HH:mm:ss");

                var WaivePaymentEndTime = FixedPage.FindName("txt_shiftEndTime") as TextBlock;
                if (WaivePaymentEndTime != null) WaivePaymentEndTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                var WaivePaymentList = FixedPage.FindName("WaivePaymentList") as ListBox;
                if (WaivePaymentList != null) WaivePaymentList.ItemsSource = memLadderPlayerModel;

                var txtWaivePayment_Count = FixedPage.FindName("txtTotalTime") as TextBlock;
                // The item count goes into the element named txtTotalTime and the waived money
                // into txtRoomTotal, with "0.00" used only for money.
                if (txtWaivePayment_Count != null) txtWaivePayment_Count.Text = memLadderPlayerModel.Sum(o => o.itemNum).ToString();

                var txtWaivePayment_MoneyCount = FixedPage.FindName("txtRoomTotal") as TextBlock;
                if (txtWaivePayment_MoneyCount != null) txtWaivePayment_MoneyCount.Text = memLadderPlayerModel.Sum(o => o.mdMoney).ToString("0.00");
            }


            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(FixedPage);

            fixedDoc.Pages.Add(pageContent);
        }

        /// <summary>
        /// 充值时间按计时转充值汇总
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void ShiftWindow_RechageTimeInfo_Loaded(object e, RoutedEventArgs i)
        {
            // Time-to-time recharge records feed this report. The model exposes a detail list and
            // a per-way list, and both are bound below.
            var memLadderPlayerModel = ShiftManager.Instance.GetMemTimeShiftModels(_list_timeToTime_rechargeRecord);

            if (memLadderPlayerModel == null)
            {
                return;
            }

            FixedDocument fd = new FixedDocument();

            if (_width == 1)
            {
                RechageTimeInfoFixedDocument(ref fd, Modules.CheckoutManager.EPrintType.Report_80, memLadderPlayerModel);
            }
            else
            {
                RechageTimeInfoFixedDocument(ref fd, Modules.CheckoutManager.EPrintType.Report_58, memLadderPlayerModel);
            }

            dvShiftRechageTimePrint.Document = fd;
        }

        private void RechageTimeInfoFixedDocument(ref FixedDocument fixedDoc, Modules.CheckoutManager.EPrintType pt, ShiftMemTimeInfoModel memLadderPlayerModel)
        {
            Uri uri = new Uri("Views/ReportsStatistics/RechageTimeInfo_80.xaml", UriKind.Relative);
            fixedDoc.DocumentPaginator.PageSize = new Size(80 / 25.4 * 96, 10000);
            if (pt == Modules.CheckoutManager.EPrintType.Report_58)
            {
                uri = new Uri("Views/ReportsStatistics/RechageTimeInfo_58.xaml", UriKind.Relative);
                fixedDoc.DocumentPaginator.PageSize = new Size(58 / 25.4 * 96, 10000);
            }

            FixedPage FixedPage = Application.LoadComponent(uri) as FixedPage;
            if (FixedPage != null)
            {
                if (string.IsNullOrEmpty(printerName))
                {
                    string printerstr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
                    printerName = printerstr;
                }

                FixedPage.Margin = VeltaVia.Modules.PrintHelper.PrintHelper.GetPrintThickNess(printerName);

                var txt_RechageTimeInfoName = FixedPage.FindName("txt_checkoutName") as TextBlock;
                if (txt_RechageTimeInfoName != null) txt_RechageTimeInfoName.Text = PublicVariables.CurrentUser.v_name;

                var txt_RechageTimeInfoStartTime = FixedPage.FindName("txt_shiftStartTime") as TextBlock;
                if (txt_RechageTimeInfoStartTime != null) txt_RechageTimeInfoStartTime.Text = PublicVariables.CurrentShiftModel.t_start_time.ToString("yyyy-MM-dd HH:mm:ss");

                var RechageTimeInfoEndTime = FixedPage.FindName("txt_shiftEndTime") as TextBlock;
                if (RechageTimeInfoEndTime != null) RechageTimeInfoEndTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                var RechageTimeInfoList = FixedPage.FindName("RechageTimeInfoList") as ListBox;
                if (RechageTimeInfoList != null) RechageTimeInfoList.ItemsSource = memLadderPlayerModel.memTimeShiftList;

                var txtRechageTimeInfo_MoneyCount = FixedPage.FindName("txtRechageTimeInfo_MoneyCount") as TextBlock;
                // amount is summed with default formatting into txtRechageTimeInfo_MoneyCount, and
                // money with "0.00" into txtRoomTotal.
                if (txtRechageTimeInfo_MoneyCount != null) txtRechageTimeInfo_MoneyCount.Text = memLadderPlayerModel.memTimeShiftList.Sum(o => o.amount).ToString();


                var txtRechageTimeInfo_Count = FixedPage.FindName("txtRoomTotal") as TextBlock;

                if (txtRechageTimeInfo_Count != null) txtRechageTimeInfo_Count.Text = memLadderPlayerModel.memTimeShiftList.Sum(o => o.money).ToString("0.00");

                var RechageTimeInfoWayList = FixedPage.FindName("RechageTimeInfoWayList") as ListBox;
                if (RechageTimeInfoWayList != null) RechageTimeInfoWayList.ItemsSource = memLadderPlayerModel.memTimeWayShiftList;
            }


            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(FixedPage);

            fixedDoc.Pages.Add(pageContent);
        }

        /// <summary>
        /// 切换为58纸并重新生成预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn58Print_Checked(object sender, RoutedEventArgs e)
        {
            // Each paper switch is logged with the user's name and number before the previews are
            // rebuilt.
            string str = $"{PublicVariables.CurrentUser.v_name}（工号:{PublicVariables.CurrentUser.v_no}）点击【58纸切换按钮 】";
            Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.System.ToString(), str, 0);


            // _width is the value every builder reads. Setting it before the rebuild makes all
            // seven previews switch together.
            _width = 0;
            ShiftWindow_Print_Loaded(null, null);
            ShiftWindow_ConsumeStatistics_Loaded(null, null);
            ShiftWindow_RefundStatistics_Loaded(null, null);
            ShiftWindow_RoomMoney_Loaded(null, null);
            ShiftWindow_WaivePaymentInfo_Loaded(null, null);
            ShiftWindow_LadderPlayerInfo_Loaded(null, null);
            ShiftWindow_RechageTimeInfo_Loaded(null, null);

            // The choice is persisted as "0" under i_shift_bills_type through
            // SetCheckForSuccessionSettingForKey.
            FrontOfficeParameterSetting.SetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_shift_bills_type, "0");
        }

        private void btn80Print_Checked(object sender, RoutedEventArgs e)
        {
            string str = $"{PublicVariables.CurrentUser.v_name}（工号:{PublicVariables.CurrentUser.v_no}）点击【80纸切换按钮 】";
            Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.System.ToString(), str, 0);

            // Same steps as the 58 mm handler, with _width 1 and stored value "1".
            _width = 1;
            ShiftWindow_Print_Loaded(null, null);
            ShiftWindow_ConsumeStatistics_Loaded(null, null);
            ShiftWindow_RefundStatistics_Loaded(null, null);
            ShiftWindow_RoomMoney_Loaded(null, null);
            ShiftWindow_WaivePaymentInfo_Loaded(null, null);
            ShiftWindow_LadderPlayerInfo_Loaded(null, null);
            ShiftWindow_RechageTimeInfo_Loaded(null, null);

            FrontOfficeParameterSetting.SetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_shift_bills_type, "1");
        }

        /// <summary>
        /// 点击确认交接班按钮时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnShiftWork_Click(object sender, RoutedEventArgs e)
        {
            // Setting allPayReview before the rebuild keeps the template's own title on the final
            // summary. The rebuild also refreshes _shiftData and the end time that go into
            // finishedJBOperation and the printout.
            allPayReview = true;
            ShiftWindow_Print_Loaded(null, null);

            // The printer name is re-read so that a change made since the previews were built
            // takes effect for the handover prints.
            printerName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);

            // 更新上一次的 交接班打印的状态 保证默认打印当前状态的交接班单据
            int billPrintStatus = rbtn58Print.IsChecked == true ? 0 : 1;
            // billPrintStatus is 0 when the 58 mm radio is checked and 1 otherwise, including when
            // neither is checked. It is written only if it differs from the value read at load, so
            // with nothing stored (-1) it is always written.
            if (_billsType != billPrintStatus)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_shift_bills_type, billPrintStatus.ToString());
            }

            // Nothing prints, restarts or closes unless finishedJBOperation returns true. On false
            // the window stays open, with allPayReview already set.
            bool temp = ShiftManager.Instance.finishedJBOperation(PublicVariables.CurrentShiftModel, _shiftData, _list_payment);
            if (temp)
            {
                try
                {
                    // The print ticket width matches the preview, ≈302.36 or ≈219.21 units wide,
                    // with a 5000-unit height.
                    PrintDialog pdlg = new PrintDialog();
                    if (_width == 1)
                    {
                        pdlg.PrintTicket.PageMediaSize = new PageMediaSize(80 / 25.4 * 96, 5000);
                    }
                    else
                    {
                        pdlg.PrintTicket.PageMediaSize = new PageMediaSize(58 / 25.4 * 96, 5000);
                    }

                    // 消费统计
                    if (consumeStatisticsNo == "1")
                    {
                        // forceStatus is false at this point, so these extra reports print without
                        // PrintDialogSetting restarting the process after the first one.
                        PrintDialogSetting(pdlg, dvConsumeStatisticsBills.Document.DocumentPaginator);
                    }

                    // 退菜统计
                    if (refundStatisticsBillsNo == "1")
                    {
                        PrintDialogSetting(pdlg, dvRefundStatisticsBills.Document.DocumentPaginator);
                    }

                    // 减免房费
                    if (jmktRoomMoney == "1" && dvRoomMoneyPrint.Document != null)
                    {
                        // This and the later reports also check Document for null, because their
                        // loaders return early without setting one when ShiftManager yields null.
                        PrintDialogSetting(pdlg, dvRoomMoneyPrint.Document.DocumentPaginator);
                    }


                    if (Shift_waive_payment == "1" && dvShiftWaivePaymentPrint.Document != null)
                    {
                        PrintDialogSetting(pdlg, dvShiftWaivePaymentPrint.Document.DocumentPaginator);
                    }


                    if (Shift_ladder_player == "1" && dvLadderPlayerPrint.Document != null)
                    {
                        PrintDialogSetting(pdlg, dvLadderPlayerPrint.Document.DocumentPaginator);
                    }


                    if (Shift_rechage_time == "1" && dvShiftRechageTimePrint.Document != null)
                    {
                        PrintDialogSetting(pdlg, dvShiftRechageTimePrint.Document.DocumentPaginator);
                    }


                    // 交接班单据打印
                    forceStatus = true;


                    // 交班日志
                    string logInfo = $"{PublicVariables.CurrentUser.v_name}（工号:{PublicVariables.CurrentUser.v_no}）交班成功";
                    // The success log is written before the boss upload and the summary print, so
                    // it is recorded even if either of those later throws.
                    Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.System.ToString(), logInfo, 0);


                    // 如果启用了老板端，上传交接班数据
                    if (WebServiceManager.Instance.isBossAllowUpload())
                    {
                        // The upload payload holds a fresh message id, the shift pk and the
                        // handover name, serialised to JSON for BossShift.
                        Dictionary<string, object> upData = new Dictionary<string, object>();
                        upData.Add("messageId", BossManager.Instance.getMessageID());
                        upData.Add("shiftId", PublicVariables.CurrentShiftModel.pk);
                        upData.Add("name", PublicVariables.CurrentShiftModel.v_jiaoban_name);

                        WebServiceManager.Instance.BossShift(JsonHelper.ToJson(upData));
                    }

                    // forceStatus is now true, so the summary print queued here ends with the
                    // restart inside PrintDialogSetting. BeginInvoke at Background priority runs
                    // it only after this handler returns, that is, after Close() below.
                    if (Shift_payment != "0")
                    {
                        Dispatcher.BeginInvoke(new PrintSettingDelegate(PrintDialogSetting),
                        DispatcherPriority.Background, new object[] { pdlg, dvHandOverWorkBills.Document.DocumentPaginator });
                    }
                    else
                    {
                        // This branch is taken when printing the shift summary is turned off. The
                        // restart sequence is the same as in PrintDialogSetting: wait 3 seconds,
                        // start a new VeltaVia.exe from the base directory, log out of the data
                        // server while ignoring failures, then exit with code 0.
                        Thread.Sleep(3000);
                        string exeFull = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VeltaVia.exe");
                        Process.Start(exeFull);
                        try
                        {
                            DataServerHelper.IServer.LogoutServer(PublicVariables.CurrentClientStation);
                        }
                        catch
                        {

                        }
                        Environment.Exit(0);
                    }
                }
                catch (Exception ex)
                {
                    // A print or upload exception is only logged, and the window is still closed
                    // below. If it occurred before any restart code, this handler does not restart
                    // the process.
                    LogHelper.WriteDebugLog(GetType(), "打印小票报错:" + ex.Message);
                }
                // forceStatus stays true after closing, so a PrintDialogSetting call still queued
                // on the dispatcher ends by restarting the process.
                forceStatus = true;
                this.Close();
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Reprinting re-reads the printer name and clears forceStatus, so PrintDialogSetting
            // prints without restarting.
            printerName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
            forceStatus = false;
            PrintDialog pdialg = new PrintDialog();
            if (_width == 1)
            {
                pdialg.PrintTicket.PageMediaSize = new PageMediaSize(80 / 25.4 * 96, 5000);
            }
            else
            {
                pdialg.PrintTicket.PageMediaSize = new PageMediaSize(58 / 25.4 * 96, 5000);
            }
            // Tab indexes map to 0 summary, 1 consumption, 2 refunds, 3 room fees, 4 waived bills,
            // 5 time recharges and 6 ladder players, an order that differs from RebuildPreviews.
            if (tabContor.SelectedIndex == 0)
            {
                PrintDialogSetting(pdialg, dvHandOverWorkBills.Document.DocumentPaginator);
            }
            else if (tabContor.SelectedIndex == 1)
            {
                PrintDialogSetting(pdialg, dvConsumeStatisticsBills.Document.DocumentPaginator);
            }
            else if (tabContor.SelectedIndex == 2)
            {
                PrintDialogSetting(pdialg, dvRefundStatisticsBills.Document.DocumentPaginator);
            }
            else if (tabContor.SelectedIndex == 3)
            {
                PrintDialogSetting(pdialg, dvRoomMoneyPrint.Document.DocumentPaginator);
            }
            else if (tabContor.SelectedIndex == 4)
            {
                PrintDialogSetting(pdialg, dvShiftWaivePaymentPrint.Document.DocumentPaginator);
            }
            else if (tabContor.SelectedIndex == 5)
            {
                PrintDialogSetting(pdialg, dvShiftRechageTimePrint.Document.DocumentPaginator);
            }
            else if (tabContor.SelectedIndex == 6)
            {
                PrintDialogSetting(pdialg, dvLadderPlayerPrint.Document.DocumentPaginator);
            }


            // 交班日志
            string logInfo = $"{PublicVariables.CurrentUser.v_name}（工号:{PublicVariables.CurrentUser.v_no}）补打交班账单";
            // The reprint is logged whichever tab is selected, including an index with no matching
            // branch.
            Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.System.ToString(), logInfo, 0);
        }

        /// <summary>
        /// 打印设置
        /// </summary>
        /// <param name="e"></param>
        /// <param name="p"></param>
        private void PrintDialogSetting(PrintDialog e, DocumentPaginator p)
        {
            // Printing happens only when a printer name is configured and PrintHelper resolves it
            // to a queue. Otherwise the document is skipped without notice, but the restart below
            // still runs if forceStatus is set.
            if (!string.IsNullOrEmpty(printerName))
            {
                PrintQueue ModelPrintQueue = Modules.PrintHelper.PrintHelper.GetPrintQueue(printerName);
                if (ModelPrintQueue != null)
                {
                    e.PrintQueue = ModelPrintQueue;
                    // PrintDocument sends the paginator to the resolved queue under the job name
                    // VeltaVia, using the page media size the caller put on the dialog's ticket.
                    e.PrintDocument(p, "VeltaVia");
                }
            }

            // Apart from the no-summary branch in btnShiftWork_Click, this is the only restart
            // path in the window. Because Environment.Exit does not return, nothing queued after
            // this call runs.
            if (forceStatus)
            {
                Thread.Sleep(3000);
                string exeFull = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VeltaVia.exe");
                Process.Start(exeFull);
                try
                {
                    DataServerHelper.IServer.LogoutServer(PublicVariables.CurrentClientStation);
                }
                catch
                {

                }
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Delegate matching PrintDialogSetting, so it can be queued through Dispatcher.BeginInvoke
        /// with an object[] of a PrintDialog and a DocumentPaginator.
        /// </summary>
        private delegate void PrintSettingDelegate(PrintDialog pdlg, DocumentPaginator paginator);

        #endregion
    }
}
