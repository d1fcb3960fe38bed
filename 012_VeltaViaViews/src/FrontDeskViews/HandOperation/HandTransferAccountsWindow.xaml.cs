/*
 * Lets a front-desk operator move one hand tag's consumption onto another hand tag, or onto a
 * checked-in guest room when isHandToGuestRoom is true. The public fields m_handInfo,
 * RoomInfoModel and isHandToGuestRoom are read when the window loads, to pick the panel and
 * prefill the number fields. The leave-after-transfer checkbox is restored from a front-office
 * parameter. Confirming, by button or Enter, saves that checkbox, validates the input, calls
 * HandInfoManager to do the transfer, writes a system log entry and, when the checkbox is
 * unchecked, clears the hand's data on the smart cabinet lock. Two buttons can fill the hand
 * number fields from a code read off the smart cabinet lock.
 */
namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;

    using GarviTro;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro.BLL.BillsManagement;
    using ZenrarenWindow = FenteTia.Template.WindowBase;
    using ElmeVia.Modules.HandManagers;
    using ElmeVia.Modules.ParameterSetting;
    using ElmeVia.Modules.ThirdParty;

    using VeltaVia.Modules.LogManager;
    using VeltaVia.Modules.StaticVariables;
    using VeltaVia.Modules.SmartCabinetLock;

    /// <summary>
    /// HandTransferAccountsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HandTransferAccountsWindow : ZenrarenWindow
    {
        /// <summary>
        ///  旧的手牌
        /// </summary>
        public base_hand_info m_handInfo;


        /// <summary>
        /// 新的手牌
        /// </summary>
        private base_hand_info m_nowhandInfo;

        /// <summary>
        /// 房间消费转换
        /// </summary>
        public base_room_Info RoomInfoModel;

        /// <summary>
        /// 标识手牌转客房
        /// </summary>
        public bool isHandToGuestRoom = false;

        /// <summary>
        /// 表示是否点击转账
        /// </summary>
        public bool isFlag = false;

        /// <summary>
        /// 预付款记录
        /// </summary>
        public List<bill_prestore_item> prestoreItemList = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public HandTransferAccountsWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnConfirmButtonClicked(object sender, RoutedEventArgs e)
        {
            // 保存
            FrontOfficeParameterSetting.SetParamSettingForKey(FrontOfficeParameterSetting.i_leave_after_transfer,
              this.ZenrarenCheckBoxLeave.IsChecked == true ? "1" : "0", "");
            // The mode flag chooses the validation method, the HandInfoManager call and the flag
            // passed to ClearSmartLockHandInfo. Otherwise both branches build the log text the
            // same way.
            if (this.isHandToGuestRoom)
            {
                // CheckHandInfoToGuestRoom reloads m_handInfo and RoomInfoModel from storage, so
                // the log text and the transfer below use those fresh records rather than the ones
                // set before the window opened.
                if (!this.CheckHandInfoToGuestRoom())
                {
                    return;
                }
                StringBuilder msg = new StringBuilder();
                msg.Append("操作人：" + VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name + "[" +
              VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no + "] ");
                msg.Append("手牌号：" + this.ZenrarenDecmalTextBoxHandNo.Text + " ");
                msg.Append("金额：" + m_handInfo.f_dd_money.Value.ToString() + " 订单号：" + m_handInfo.v_dd_no + "  ");
                msg.Append("房间号：" + this.ZenrarenDecmalTextBoxExRoom.Text + " ");
                // The total is the room amount plus the hand amount with two decimals. For
                // example, 120 and 35.5 give "155.50". The single amounts use plain ToString.
                msg.Append("金额：" + this.RoomInfoModel.f_dd_money.Value.ToString() + " 订单号：" + this.RoomInfoModel.v_dd_no + " 总金额：" + (this.RoomInfoModel.f_dd_money.Value + m_handInfo.f_dd_money.Value).ToString("#0.00"));

                if (this.ZenrarenCheckBoxLeave.IsChecked == true)
                {
                    msg.Append("离开房间：" + this.ZenrarenDecmalTextBoxHandNo.Text + "");
                }

                // The transfer runs before the log entry is written. Its returned prestore records
                // are kept in prestoreItemList, which is set only in this branch and stays null
                // after a hand-to-hand transfer.
                this.prestoreItemList = HandInfoManager.Instance.guestTransferAccountsHand(m_handInfo, RoomInfoModel, this.ZenrarenCheckBoxLeave.IsChecked.Value);
                SystemLogger.InsertLoggerToSystem("手牌转客房", msg.ToString(), 0);
                // The lock is cleared only when the leave checkbox is unchecked. If clearing
                // fails, the failure is shown and logged, but the window still closes below with
                // isFlag set.
                if (this.ZenrarenCheckBoxLeave.IsChecked == false)
                {
                    //需要清除锁上的手牌信息
                    bool tmpatmp = VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.ClearSmartLockHandInfo(m_handInfo, false);
                    if (!tmpatmp)
                    {
                        MessageBoxHelper.Show("手牌号：" + m_handInfo.v_no + "在离开房间时，上锁的手牌清除失败!");
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("清除手牌号信息失败", "手牌号：" + m_handInfo.v_no + "在离开房间时，上锁的手牌清除失败!", 0);
                    }
                }
            }
            else
            {
                // CheckHandInfo passes both hand fields by ref to IsTransferAccountsHand, which
                // fills m_handInfo and m_nowhandInfo for the log text and the transfer call below.
                if (!this.CheckHandInfo())
                {
                    return;
                }

                StringBuilder msg = new StringBuilder();
                msg.Append("操作人：" + VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name + "[" +
              VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no + "] ");
                msg.Append("手牌号：" + this.ZenrarenDecmalTextBoxHandNo.Text + " ");
                msg.Append("金额：" + m_handInfo.f_dd_money.Value.ToString() + " 订单号：" + m_handInfo.v_dd_no + "  ");
                msg.Append("手牌号：" + this.ZenrarenDecmalTextBoxExNowHand.Text + " ");
                msg.Append("金额：" + m_nowhandInfo.f_dd_money.Value.ToString() + " 订单号：" + m_nowhandInfo.v_dd_no + " 总金额：" + (m_nowhandInfo.f_dd_money.Value + m_handInfo.f_dd_money.Value).ToString("#0.00"));

                if (this.ZenrarenCheckBoxLeave.IsChecked == true)
                {
                    msg.Append("离开房间：" + this.ZenrarenDecmalTextBoxHandNo.Text + "");
                }

                // Unlike the room branch, no return value is kept here. The lock clearing below
                // passes true where the room branch passes false.
                HandInfoManager.Instance.transferAccountsHand(m_handInfo, m_nowhandInfo, this.ZenrarenCheckBoxLeave.IsChecked.Value);
                SystemLogger.InsertLoggerToSystem("手牌转客房", msg.ToString(), 0);
                if (this.ZenrarenCheckBoxLeave.IsChecked == false)
                {
                    //需要清除锁上的手牌信息
                    bool tmpatmp = VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.ClearSmartLockHandInfo(m_handInfo, true);
                    if (!tmpatmp)
                    {
                        MessageBoxHelper.Show("手牌号：" + m_handInfo.v_no + "在离开房间时，上锁的手牌清除失败!");
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("清除手牌号信息失败", "手牌号：" + m_handInfo.v_no + "在离开房间时，上锁的手牌清除失败!", 0);
                    }
                }
            }

            // This line is reached only after a transfer call has run. Every validation failure
            // returns earlier, which leaves the window open and isFlag false.
            this.isFlag = true;
            this.Close();
        }

        /// <summary>
        /// 检测转换的手牌是否符合规定
        /// </summary>
        /// <returns></returns>
        private bool CheckHandInfo()
        {
            // Both hand fields are trimmed before the emptiness check, so input made only of
            // spaces is treated as missing. Both checks show the same prompt.
            string old_no = this.ZenrarenDecmalTextBoxHandNo.Text.Trim(); ;
            if (string.IsNullOrEmpty(old_no))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请输入手牌号");
                return false;
            }

            string new_no = this.ZenrarenDecmalTextBoxExNowHand.Text.Trim();
            if (string.IsNullOrEmpty(new_no))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请输入手牌号");
                return false;
            }

            string msg = "";
            // On failure, the text that IsTransferAccountsHand writes into msg is shown unchanged.
            if (HandInfoManager.IsTransferAccountsHand(old_no, new_no, ref m_handInfo, ref m_nowhandInfo, ref msg) == false)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show(msg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Panel visibility is changed only in hand-to-room mode. In hand-to-hand mode it is
            // left as the window declares it.
            if (this.isHandToGuestRoom)
            {
                this.wpHandToRoom.Visibility = Visibility.Visible;
                this.wpHandToHand.Visibility = Visibility.Collapsed;
            }

            if (this.RoomInfoModel != null)
            {
                this.ZenrarenDecmalTextBoxExRoom.Text = this.RoomInfoModel.v_no;
            }

            // The old hand number is prefilled only when m_handInfo was set before loading. Focus
            // and select-all then let the operator overwrite it directly.
            if (m_handInfo != null)
            {
                this.ZenrarenDecmalTextBoxHandNo.Text = m_handInfo.v_no;
            }
            this.ZenrarenDecmalTextBoxHandNo.Focus();
            this.ZenrarenDecmalTextBoxHandNo.SelectAll();
            // This reads back the value that the confirm handler stores as "1" or "0", so the
            // checkbox keeps the operator's last choice.
            bool leaveAfterTransfer = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_leave_after_transfer, "");
            this.ZenrarenCheckBoxLeave.IsChecked = leaveAfterTransfer;
        }


        /// <summary>
        /// 键盘回车
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter confirms only when the old hand number is non-empty. Focus moves to the second
            // field first, so if validation fails, the operator is left on the room or new-hand
            // field. The null arguments are fine because the confirm handler never reads them.
            if (this.isHandToGuestRoom)
            {
                if (e.Key == Key.Return && !string.IsNullOrEmpty(this.ZenrarenDecmalTextBoxHandNo.Text.Trim()))
                {
                    this.ZenrarenDecmalTextBoxExRoom.Focus();
                    this.OnConfirmButtonClicked(null, null);
                }
            }
            else
            {
                if (e.Key == Key.Return && !string.IsNullOrEmpty(this.ZenrarenDecmalTextBoxHandNo.Text.Trim()))
                {
                    this.ZenrarenDecmalTextBoxExNowHand.Focus();
                    this.OnConfirmButtonClicked(null, null);
                }
            }
        }

        /// <summary>
        /// 检测转换的手牌是否符合规定
        /// </summary>
        /// <returns></returns>
        private bool CheckHandInfoToGuestRoom()
        {
            string old_no = this.ZenrarenDecmalTextBoxHandNo.Text.Trim(); ;
            if (string.IsNullOrEmpty(old_no))
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请输入手牌号");
                return false;
            }

            // The hand is looked up by its typed number, replacing whatever m_handInfo held
            // before.
            m_handInfo = HandManager.Instance.GetNoHandModel(old_no);
            if (m_handInfo == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("手牌不存在");
                return false;
            }

            // Any status other than 1 is rejected with the "not in use" message.
            if (m_handInfo.i_status != 1)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("手牌不是在用状态，不能进行转账");
                return false;
            }

            // The hand must be bound to this room: its i_guest_room_pk must equal
            // RoomInfoModel.pk. This mode therefore needs RoomInfoModel to be non-null before
            // confirming.
            if (m_handInfo.i_guest_room_pk != this.RoomInfoModel.pk)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("手牌未绑定该房间，不能进行转账");
                return false;
            }

            // The order checks apply only when the hand carries an order number. A hand without
            // one goes straight to the room checks.
            if (!string.IsNullOrEmpty(m_handInfo.v_dd_no))
            {
                // 如果有预付款单，则主单中就有消费金额
                var billOrderDataModel = BillsManager.Instance.GetBillOrderDataModel(m_handInfo.v_dd_no);
                if (billOrderDataModel == null)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("手牌单对应订单不存在");
                    return false;
                }

                // Any deposit amount above zero on the hand's order blocks the transfer.
                if (billOrderDataModel.f_deposit_money > 0)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("手牌单订单存在订金金额");
                    return false;
                }

                // If IsDishesYqjlList returns true for the hand's order number, the transfer is
                // refused with the "other orders exist" message.
                if (ThirdPartyCouponVerification.IsDishesYqjlList(m_handInfo.v_dd_no))
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("手牌号存在其他订单，不能转到客房");
                    return false;
                }
            }
            
            // The room is reloaded by primary key so that its current status is checked. The
            // reloaded object, or null, replaces the field even if this check then fails.
            this.RoomInfoModel = RoomInfoManager.Instance.GetRoomInfoModel(this.RoomInfoModel.pk);
            if (RoomInfoModel == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("房间不存在！");
                return false;
            }

            // Only a room with status 1 passes. Any other value shows the "not checked in"
            // message.
            if (RoomInfoModel.i_status != 1)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("该房间没有入住，不能进行转账");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 读智能柜锁手牌
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnbtnLockHandToHand(object sender, RoutedEventArgs e)
        {
            base_hand_info handinfo = null;
            decimal lockNO = 0;
            // When HasEnableSmartLock returns false, the button does nothing and shows no message.
            if (SmartCabinetLockManagment.HasEnableSmartLock(out lockNO))
            {
                string name = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                if (string.IsNullOrEmpty(name))
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("读智能柜存放手牌出错，请稍后重试或联系管理员");
                    return;
                }
                // The lock's code is looked up with GetLockHandModel rather than as a hand number.
                // Only the found hand's v_no is copied into the field, and the real checks run at
                // confirm time.
                handinfo = HandManager.Instance.GetLockHandModel(name);
                if (handinfo == null)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("读智能柜存放手牌出错：手牌编码:" + name + "未找到手牌信息");
                    // Selecting and focusing the old hand field lets the operator type the number
                    // by hand after a failed read.
                    ZenrarenDecmalTextBoxHandNo.SelectAll();
                    ZenrarenDecmalTextBoxHandNo.Focus();
                    return;
                }
                else
                {
                    this.ZenrarenDecmalTextBoxHandNo.Text = handinfo.v_no;
                }
            }
        }

        /// <summary>
        /// 读智能柜锁手牌
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnbtnLockHandToNowHand(object sender, RoutedEventArgs e)
        {
            base_hand_info handinfo = null;
            decimal lockNO = 0;
            // This follows the same steps as OnbtnLockHandToHand, but fills and focuses the
            // new-hand field ZenrarenDecmalTextBoxExNowHand.
            if (SmartCabinetLockManagment.HasEnableSmartLock(out lockNO))
            {
                string name = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                if (string.IsNullOrEmpty(name))
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("读智能柜存放手牌出错，请稍后重试或联系管理员");
                    return;
                }
                handinfo = HandManager.Instance.GetLockHandModel(name);
                if (handinfo == null)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("读智能柜存放手牌出错：手牌编码:" + name + "未找到手牌信息");
                    ZenrarenDecmalTextBoxExNowHand.SelectAll();
                    ZenrarenDecmalTextBoxExNowHand.Focus();
                    return;
                }
                else
                {
                    this.ZenrarenDecmalTextBoxExNowHand.Text = handinfo.v_no;
                }
            }
        }
    }
}
