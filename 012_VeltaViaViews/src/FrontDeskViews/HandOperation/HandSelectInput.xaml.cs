/*
 * Reads a hand number in a dialog, loads the matching base_hand_info and runs the action chosen by
 * the HandInputOperate passed at construction. The constructors set currentOperate, plus hand_no
 * for grouping, and then InitHandInputOperate adjusts the button caption and title. On load, the
 * text box is filled from CurrentHandNo, or from the hand tied to the smart cabinet lock when one
 * is found. The Enter key and the keypad confirm both re-raise the confirm button's Click, so
 * every path runs through zenrarenButtonConfirm_Click. That handler returns results in one of
 * three ways: through SendHandCardEvent, through the handInfo field, or by writing directly with
 * HandManager and the line-up manager.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.SmartCabinetLock;
using ElmeVia.Modules.HandManagers;
using VeltaVia.Modules.OperateShow;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.Common;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// HandSelectInput.xaml 的交互逻辑
    /// </summary>
    public partial class HandSelectInput : WindowBase
    {
        /// <summary>
        /// Signature the caller supplies to receive a validated free hand in SendHandCard mode.
        /// </summary>
        public delegate void SendHandCardDelegate(base_hand_info hand);

        /// <summary>
        /// Invoked only in SendHandCard mode, after the status check passes. If no handler is
        /// attached, that mode validates the hand and then does nothing more, and the dialog stays
        /// open.
        /// </summary>
        public SendHandCardDelegate SendHandCardEvent = null;
        /// <summary>
        /// Stays HandCardConsumption when the parameterless constructor is used, because nothing
        /// else assigns it.
        /// </summary>
        HandInputOperate currentOperate = HandInputOperate.HandCardConsumption;
        /// <summary>
        /// Group number used only by GroupHandCard. It is checked by IsGroupHandCardMessage and
        /// written to v_zuhao_no. It remains empty when the one-argument constructor is used.
        /// </summary>
        string hand_no = "";

        /// <summary>
        /// 当前的手牌号
        /// </summary>
        public string CurrentHandNo = "";

        /// <summary>
        /// Assigned only in SelectHand mode, just before the dialog closes. The caller reads it
        /// after the window closes, and it stays null in every other mode or if the window is
        /// closed without confirming.
        /// </summary>
        public base_hand_info handInfo = null;

        /// <summary>
        /// Skips InitHandInputOperate, so the caption defined in XAML is kept.
        /// </summary>
        public HandSelectInput()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to this() so the XAML controls exist before InitHandInputOperate touches the
        /// button and the title.
        /// </summary>
        public HandSelectInput(HandInputOperate handInput)
            : this()
        {
            this.currentOperate = handInput;


            InitHandInputOperate();
          
        }

        /// <summary>
        /// The overload GroupHandCard needs, since the group number must be known before any hand
        /// is confirmed.
        /// </summary>
        public HandSelectInput(HandInputOperate handInput, string hand_no)
            : this()
        {
            this.currentOperate = handInput;
            this.hand_no = hand_no;

            InitHandInputOperate();

        }

        /// <summary>
        /// Only SendHandCard, GroupHandCard and TakeShoe change the caption. Every other mode,
        /// including QueryHand and SelectHand, keeps the XAML caption.
        /// </summary>
        private void InitHandInputOperate()
        {
            switch (currentOperate)
            {
                case HandInputOperate.SendHandCard://发牌

                    this.zenrarenButtonConfirm.Content = "发牌[Enter]";
                    break;
                case HandInputOperate.HandCardConsumption://消费
                    break;
                case HandInputOperate.GroupHandCard:
                    this.zenrarenButtonConfirm.Content = "并组消费[Enter]";
                    break;
                case HandInputOperate.SendAndConsump:
                    break;
                case HandInputOperate.TakeShoe:
                    this.zenrarenButtonConfirm.Content = "确定离店[Enter]"; 
                    this.Title = "手牌换鞋";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 确定发牌单击
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void num_ConfirmClick(object e, RoutedEventArgs i)
        {
            // Re-raises Click on the confirm button so the keypad path goes through exactly the
            // same validation as a mouse click.
            this.zenrarenButtonConfirm.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        /// <summary>
        /// 清空输入框
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        void num_ClearClick(object e, RoutedEventArgs i)
        {

            // Clears the number and returns focus so the next entry can be typed or scanned at
            // once.
            this.ZenrarenTextBoxExHandNo.Text = "";
            this.ZenrarenTextBoxExHandNo.Focus();
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        void UserControl_Loaded(object e, RoutedEventArgs i)
        {
            // Fills the box from CurrentHandNo first, so the lock lookup below can overwrite it.
            // SelectAll lets the next typed or scanned value replace the prefill.
            this.ZenrarenTextBoxExHandNo.Text = CurrentHandNo;
            this.ZenrarenTextBoxExHandNo.SelectAll();
            this.ZenrarenTextBoxExHandNo.Focus();
            decimal hand_count=0;
            bool has_enable_lock = SmartCabinetLockManagment.HasEnableSmartLock(out hand_count);
            // When a smart lock is enabled and its unique code resolves to a hand, that hand's
            // v_no replaces CurrentHandNo. Otherwise the prefill stays.
            if (has_enable_lock)
            {
                string unique_code = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                if (!string.IsNullOrEmpty(unique_code))
                {
                    base_hand_info model = HandManager.Instance.GetLockHandModel(unique_code);
                    if (model != null)
                    {
                        this.ZenrarenTextBoxExHandNo.Text = model.v_no;
                    }
                }                
            }
        }

        /// <summary>
        /// 确定按钮单击
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        void zenrarenButtonConfirm_Click(object e, RoutedEventArgs i)
        {
            // The hand is resolved in order: the trimmed typed text first; the lock's unique code
            // only when the box is empty; and if neither is available, an error is shown and the
            // method returns.
            string hand_str = this.ZenrarenTextBoxExHandNo.Text.Trim();
            base_hand_info hand = null;
            decimal hand_count = 0;
            bool has_enable_lock = SmartCabinetLockManagment.HasEnableSmartLock(out hand_count);
            if (!string.IsNullOrEmpty(hand_str))
            {
                // A typed number wins even when a smart lock is enabled; the lock is not consulted
                // in that case.
                hand = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetNoHandModel(hand_str);
            }
            else
            {
                if (has_enable_lock)
                {
                    string unique_code = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                    // With the lock enabled but no code read, the user is asked to scan the
                    // cabinet barcode instead of a lookup being attempted.
                    if (string.IsNullOrEmpty(unique_code))
                    {
                        MessageBoxHelper.ShowMessageUpdate("请扫描智能柜上的条码。", "提示");
                        this.ZenrarenTextBoxExHandNo.SelectAll();
                        this.ZenrarenTextBoxExHandNo.Focus();
                        return;
                    }
                    hand = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetLockHandModel(unique_code);
                    // If the lock code matches no hand, hand stays null and the not-found check
                    // below reports it. When it does match, hand_str is synced so later steps that
                    // reload by hand_str see the same number.
                    if (hand != null)
                    {
                        this.ZenrarenTextBoxExHandNo.Text = hand.v_no;
                        hand_str = hand.v_no;
                    }
                }
                else
                {
                    MessageBoxHelper.ShowMessageUpdate("手牌号不能为空。", "提示");
                    this.ZenrarenTextBoxExHandNo.SelectAll();
                    this.ZenrarenTextBoxExHandNo.Focus();
                    return;
                }
            }


            // Covers both an unknown typed number and a lock code with no hand. Every failure
            // branch reselects the text so the user can retry in place.
            if (hand == null)
            {
                MessageBoxHelper.ShowMessageUpdate("该手牌不存在。", "提示");
                this.ZenrarenTextBoxExHandNo.SelectAll();
                this.ZenrarenTextBoxExHandNo.Focus();
                return;
            }

            switch (currentOperate)
            {
                case HandInputOperate.SendHandCard:
                    // Only status 0 may be issued. After the event fires the dialog is not closed
                    // here, so the caller decides what happens next.
                    if (hand.i_status != 0)
                    {
                        MessageBoxHelper.ShowMessageUpdate("手牌已在使用中，不可进行发牌操作。", "提示");

                        this.ZenrarenTextBoxExHandNo.SelectAll();
                        this.ZenrarenTextBoxExHandNo.Focus();
                        return;
                    }

                    if (SendHandCardEvent != null)
                    {
                        SendHandCardEvent(hand);//调用发牌事件
                    }
                    break;
                case HandInputOperate.HandCardConsumption://消费
                    // Consumption requires status 1. The dialog is closed first, and then the hand
                    // is passed to OperateShowManager.HandConsumptionBooked.
                    if (hand.i_status != 1)
                    {
                        MessageBoxHelper.ShowMessageUpdate("该手牌未在使用中，不可进行消费操作。", "提示");
                        this.ZenrarenTextBoxExHandNo.SelectAll();
                        this.ZenrarenTextBoxExHandNo.Focus();
                        return;
                    }

                    this.Close();
                    OperateShowManager.HandConsumptionBooked(hand);


                    break;
                case HandInputOperate.TakeShoe://换鞋退房
                   
                    // Shoe change is accepted only when the band is back at status 0, carries a
                    // deal time and i_takeshoe is 0, so each issue of a band allows one shoe change at most.
                    if (hand.i_status == 0&&hand.i_takeshoe==0&&hand.t_deal_time.HasValue)
                    {
                        // The setting is parsed to an int and compared with elapsed minutes below,
                        // so it acts as a window length in minutes.
                        string takeshoetime = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_checkout_takeshoe_time);
                       int take_time= takeshoetime.ConvertObjectToInt();
                       // Minutes since t_deal_time, which the check above ensures has a value.
                       int amineted = (int)(DateTime.Now - hand.t_deal_time.Value).TotalMinutes;
                       int temp_time = take_time-amineted;
                        // Example: with a setting of 30 and a deal time 20 minutes ago, temp_time
                        // is 10, so the change is accepted. At exactly 30 minutes temp_time is 0,
                        // and at 35 minutes it is -5; both are rejected as out of time.
                        if (temp_time>0 && hand.i_takeshoe == 0)
                        {
                            // Setting i_takeshoe to 1 and saving it makes any later attempt for
                            // this hand fail the outer check and show the cannot-change message.
                            hand.i_takeshoe = 1;
                            bool success = HandManager.Instance.UpdateHand(hand);

                            string takeshoe_bill = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_cbTakeShoePrintBill);

                            if (takeshoe_bill == "是")
                            {
                                string takeshoe_bill_print = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_TakeShoePrintformatType);
                            }
                            // Shown whatever UpdateHand returned.
                            MessageBoxHelper.ShowMessageUpdate("换鞋成功。", "提示");
                        }
                        else 
                        {
                            MessageBoxHelper.ShowMessageUpdate("超出了换鞋时间。", "提示");
                            this.ZenrarenTextBoxExHandNo.SelectAll();
                            this.ZenrarenTextBoxExHandNo.Focus();
                            return;
                        }
                       
                    }
                    else 
                    {
                        MessageBoxHelper.ShowMessageUpdate("该手牌无法换鞋。", "提示");
                        this.ZenrarenTextBoxExHandNo.SelectAll();
                        this.ZenrarenTextBoxExHandNo.Focus();
                        return;  
                    }	
               	   

                    // Reached only after a successful shoe change; every rejection returns earlier
                    // and leaves the dialog open.
                    this.Close();


                    break;
                case HandInputOperate.GroupHandCard:

                    string message = "";
                    // IsGroupHandCardMessage decides whether this hand may join group hand_no.
                    // When it returns false, its out message explains why.
                    bool res = HandInfoManager.IsGroupHandCardMessage(hand, hand_no, out message);
                    if (!res)
                    {
                        MessageBoxHelper.ShowMessageUpdate(message, "提示");
                        this.ZenrarenTextBoxExHandNo.SelectAll();
                        this.ZenrarenTextBoxExHandNo.Focus();
                        return;
                    }

                    string judge_message = "";
                    judge_message = "确定结组手牌:" + hand.v_no + "吗？";
                    bool judge = MessageBoxHelper.ShowMessage(judge_message, "提示");
                    if (judge)
                    {
                        // Reloads the hand by hand_str before setting v_zuhao_no, so the saved
                        // record is a fresh copy rather than the one loaded before the
                        // confirmation prompt.
                        hand = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetNoHandModel(hand_str);

                        hand.v_zuhao_no = hand_no;
                        judge = GarviTro.BLL.BaseDataManagement.HandManager.Instance.UpdateHand(hand);
                        if (judge)
                        {
                            string message2 = "";

                            // Reads back every hand now carrying this group number to build the
                            // member list for the log entry.
                            List<base_hand_info> temp_hands = HandManager.Instance.GetZuHaoNoHandModel(hand_no);

                            if (temp_hands != null && temp_hands.Count > 0)
                            {//姓名：，手牌编号：
                                foreach (base_hand_info temp_hand in temp_hands)
                                {
                                    message2 = message2 + temp_hand.v_name + "姓名：" + temp_hand.v_no + "，手牌编号";
                                }
                                message2 = message2.TrimEnd(',');
                            }

                            // The log records the operator, the hand just grouped, the group
                            // number and the current members.
                            string msg = string.Format("员工姓名：{0},员工编号:{1}结组手牌姓名:{2},手牌编号:{3},组号位{4},结组手牌组组员:{5}", PublicVariables.CurrentUser.v_name,
                                PublicVariables.CurrentUser.v_no, hand.v_name, hand.v_no, hand_no, message2);
                            SystemLogger.InsertLoggerToSystem("手牌结组", msg, 0);

                            // Answering Yes keeps the dialog open for grouping another hand; No
                            // closes it. The focus and refill steps below run in both cases.
                            judge = MessageBoxHelper.ShowMessage("结组成功，是否继续进行结组操作?", "提示");
                            if (!judge)
                            {
                                this.Close();
                            }
                            this.ZenrarenTextBoxExHandNo.SelectAll();
                            this.ZenrarenTextBoxExHandNo.Focus();
                            // Prefills the box from the cabinet lock again so the next hand can be
                            // grouped without typing.
                            bool has_enable_lock1 = SmartCabinetLockManagment.HasEnableSmartLock(out hand_count);
                            if (has_enable_lock)
                            {
                                string unique_code = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                                if (!string.IsNullOrEmpty(unique_code))
                                {
                                    base_hand_info model = HandManager.Instance.GetLockHandModel(unique_code);
                                    if (model != null)
                                    {
                                        this.ZenrarenTextBoxExHandNo.Text = model.v_no;
                                        hand_str = hand.v_no;
                                    }

                                }
                            }
                        }
                    }
                    break;

                case HandInputOperate.SendAndConsump:
                    break;
                case HandInputOperate.QueryHand:
                    // A hand can be called to checkout only if it has status 1, has an order
                    // number in v_dd_no and is not already queued.
                    if (hand.i_status != 1)
                    {
                        MessageBoxHelper.ShowMessageUpdate("该手牌未在使用中，不可查看手牌。", "提示");

                        this.ZenrarenTextBoxExHandNo.SelectAll();
                        this.ZenrarenTextBoxExHandNo.Focus();
                        return;
                    }

                    if (string.IsNullOrEmpty(hand.v_dd_no))
                    {
                        MessageBoxHelper.ShowMessageUpdate("该手牌是自定义手牌,没有订单信息。", "提示");

                        this.ZenrarenTextBoxExHandNo.SelectAll();
                        this.ZenrarenTextBoxExHandNo.Focus();
                        return;
                    }

                    // A non-null result means a line-up entry already exists for this hand's pk,
                    // so a second entry is not created.
                    GarviTro.base_hand_line_up bath_hand_line_up = GarviTro.BLL.BathCenterLineUpManagement.BathCenterLineUpManager.Instance.GetBathCenterLineUpModels(hand.pk);

                    if (bath_hand_line_up != null)
                    {
                        MessageBoxHelper.ShowMessageUpdate("该手牌在排队状态中，不做此操作。", "提示");
                        this.ZenrarenTextBoxExHandNo.SelectAll();
                        this.ZenrarenTextBoxExHandNo.Focus();
                        return;
                    }

                    // The new queue entry copies the hand's pk, number, name and order number,
                    // records the current operator and time, and starts at i_state 0.
                    GarviTro.base_hand_line_up bathhandlineup = new GarviTro.base_hand_line_up();
                    bathhandlineup.i_hand_pk = hand.pk;
                    bathhandlineup.v_hand_no = hand.v_no;
                    bathhandlineup.v_hand_name = hand.v_name;
                    bathhandlineup.v_bill_no = hand.v_dd_no;
                    bathhandlineup.t_create_time = DateTime.Now;
                    bathhandlineup.i_operator_pk = PublicVariables.CurrentUser.pk;
                    bathhandlineup.v_operator_name = PublicVariables.CurrentUser.v_name;
                    bathhandlineup.i_state = 0;
                    GarviTro.BLL.BathCenterLineUpManagement.BathCenterLineUpManager.Instance.AddBathCenterLineUp(bathhandlineup);

                    // The dialog stays open after the call so further hands can be called.
                    MessageBoxHelper.ShowMessageUpdate("已叫手牌:" + hand.v_no + "(" + hand.v_name + ")请客人到前台结算台结账。<br/>", "提示");
                    this.ZenrarenTextBoxExHandNo.SelectAll();
                    this.ZenrarenTextBoxExHandNo.Focus();

                    break;
                case HandInputOperate.SelectHand:
                    // No status check applies here: any hand that exists is returned to the caller
                    // through handInfo.
                    handInfo = hand;
                    this.Close();
                    break;
                default:
                    break;
            }



        }

        private void ZenrarenTextBoxExNumbers_KeyDown(object sender, KeyEventArgs e)
        {
            // Routes Enter from the text box to the confirm handler, so a scanner that ends its
            // input with Enter confirms immediately.
            if (e.Key == Key.Return)
            { 
                this.zenrarenButtonConfirm.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }
       
    }
}
