/*
 * Swaps a guest's old hand tag for a new one at the front desk. checkHand validates the two typed
 * numbers and loads both hand records into the two fields. save then moves the order onto the new
 * tag and releases the old one. When a smart cabinet lock is enabled, the new card is written
 * before any record is saved and the old card is cleared afterward. The two read buttons fill
 * either number box from the card on the reader, and the Enter key and the confirm button both
 * lead to save.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Template;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.ShoeCabinetLock;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.HandManagers;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.SmartCabinetLock;
using GarviTro.BLL.BillsManagement;

namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// ExchangeHandWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ExchangeHandWindow : WindowBase
    {

        /// <summary>
        /// 老手牌信息
        /// </summary>
        public base_hand_info m_handInfo = null;

        /// <summary>
        /// Filled by checkHand from the new number and null until then; save only reads it after
        /// checkHand has returned true.
        /// </summary>
        private base_hand_info m_newHandInfo = null;

        public ExchangeHandWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 确认按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            save();
        }

        /// <summary>
        /// 执行替换手牌的准备操作
        /// </summary>
        private void save()
        {
            // checkHand loads both records through the ref fields, so stopping here keeps every
            // later step from running on null or stale records.
            if (!checkHand())
            {
                return;
            }
            HandInfoManager.ReplaceHandInfo(ref m_handInfo, ref m_newHandInfo);
            decimal usedHours;
            // usedHours comes back with the flag and sets how many hours ahead the card value is
            // dated; the same flag is checked again below to decide whether the old card is
            // cleared.
            bool hasEnableSmartLock = SmartCabinetLockManagment.HasEnableSmartLock(out usedHours);
            if (hasEnableSmartLock)
            {
                // Both stay empty if the operator declines the write, so the comparison below then
                // decides on an empty lock code.
                string cardIsn = "";
                string lockCode = "";
                bool confirmWrite = MessageBoxHelper.ShowConfirm("柜锁：" + m_newHandInfo.v_no + "，请将新手牌放到读卡器上，确定写入柜锁信息？", "提示");
                if (confirmWrite)
                {
                    // Builds the card value from the current hour plus the smart-lock hours, read
                    // as one decimal. For example, 2024-05-01 14:00 with usedHours 3 gives
                    // 2024050117; hours are added to the date, so late swaps roll into the next
                    // day.
                    decimal v_rent_hours = decimal.Parse(DateTime.Now.AddHours((double)usedHours).ToString("yyyyMMddHH"));
                    cardIsn = v_rent_hours.ToString();
                    lockCode = SmartCabinetLockManagment.WriteCabinetLockCode(cardIsn);
                }
                // The write returns the lock code it reached; unless that matches the lock bound
                // to the new tag, save returns here before any record is updated, and no message
                // is shown.
                if (lockCode != m_newHandInfo.v_cabinet_lock_isn)
                {
                    // 写卡失败
                    return;
                }
                // Stored only after a matching write, so the saved hand carries the card value
                // that was written to the lock.
                m_newHandInfo.v_cabinet_lock_card_isn = cardIsn;
            }
            // From here on the new tag is made live: its shoe lock is opened, its hand record
            // saved, then the order's records are repointed.
            ShoeCabinetLockManagment.OpenOnlineShoeLock(m_newHandInfo.v_no, true);
            HandManager.Instance.UpdateHand(m_newHandInfo);
            // The new hand's v_dd_no locates the order, and the bill order is repointed to the new
            // tag's key, number and name; a null result skips this.
            var billOrder = BillsManager.Instance.GetBillOrderDataModel(m_newHandInfo.v_dd_no);
            if (null != billOrder)
            {
                billOrder.i_hand_pk = m_newHandInfo.pk;
                billOrder.v_hand_no = m_newHandInfo.v_no;
                billOrder.v_hand_name = m_newHandInfo.v_name;
                BillsManager.Instance.UpdateBillOrderData(billOrder);
            }

            // Every prestore item of that order gets the new number in both v_sp_no and v_hand_no
            // and the new name in v_sp_name; a null or empty list skips the loop.
            var prestoreItems = BillsManager.Instance.GetPrestoreItemsDDModel(m_newHandInfo.v_dd_no, false);
            if ((null != prestoreItems) && (prestoreItems.Count > 0))
            {
                foreach (var prestoreItem in prestoreItems)
                {
                    prestoreItem.v_sp_no = m_newHandInfo.v_no;
                    prestoreItem.v_sp_name = m_newHandInfo.v_name;
                    prestoreItem.v_hand_no = m_newHandInfo.v_no;
                    BillsManager.Instance.UpdatePrestoreItem(prestoreItem);
                }
            }
            // Release of the old tag starts here and runs whether or not the old card is cleared
            // below.
            m_handInfo.v_zuhao_no = "";
            if (hasEnableSmartLock)
            {
                bool clearLock = MessageBoxHelper.ShowConfirm("柜锁：" + m_handInfo.v_no + "，请将老手牌放到读卡器上，确定清除柜锁信息？", "提示");
                if (clearLock)
                {
                    // A failed clear is shown and logged but does not stop the swap; only a
                    // successful clear empties the old hand's stored card value.
                    clearLock = SmartCabinetLockManagment.ClearSmartLockHandInfo(m_handInfo, false);
                    if (!clearLock)
                    {
                        MessageBoxHelper.Show("柜锁：" + m_handInfo.v_no + " 清除柜锁信息失败！", "提示");
                        SystemLogger.InsertLoggerToSystem("合卡-清除柜锁录入缓存", "清除老手牌柜锁信息" + m_handInfo.v_no + "失败");
                    }
                    else
                    {
                        m_handInfo.v_cabinet_lock_card_isn = "";
                    }
                }
            }

            // The old shoe lock is cleared and the old hand record emptied regardless of the card
            // outcome above.
            ShoeCabinetLockManagment.ClearOnlineShoeLock(m_handInfo.v_no);
            ElmeVia.Modules.HandManagers.HandInfoManager.Instance.emptyHandInfo(m_handInfo);

            // Both numbers in the log come from the text boxes as typed, not from the loaded
            // records.
            string log = string.Format("操作员：{0}({1})，将手牌[{2}]更换为[{3}]", new object[] 
            {
                PublicVariables.CurrentUser.v_name,
                PublicVariables.CurrentUser.v_no,
                this.TzxDecmalTextBoxHandNo.Text,
                this.TzxTextBoxExNowHand.Text
            });
            SystemLogger.InsertLoggerToSystem("更换手牌", log);
            string message = "更换手牌成功！";
            MessageBoxHelper.Show(message, "提示");
            Close();

        }

        /// <summary>
        /// 判断老手牌与新手牌是否满足换卡条件
        /// </summary>
        /// <returns>可不可对老手牌执行新手牌替换</returns>
        private bool checkHand()
        {
            // Both inputs are trimmed, so blank or whitespace-only entries are refused before any
            // lookup is made.
            string handNoOld = this.TzxDecmalTextBoxHandNo.Text.Trim();
            if (string.IsNullOrEmpty(handNoOld))
            {
                // 手牌不能为空
                MessageBoxHelper.Show("请输入需要更换的手牌号！", "提示");
                return false;
            }

            string newHandNo = this.TzxTextBoxExNowHand.Text.Trim();
            if (string.IsNullOrEmpty(newHandNo))
            {
                MessageBoxHelper.Show("请输入新手牌号！", "提示");
                return false;
            }
            string msg = "";
            // Fills m_handInfo and m_newHandInfo, and sets msg when the pair cannot be swapped;
            // msg is shown to the operator as given.
            if (!ElmeVia.Modules.HandManagers.HandInfoManager.IsReplaceHandMessage(handNoOld, newHandNo, ref m_handInfo, ref m_newHandInfo, ref msg))
            {
                MessageBoxHelper.Show(msg, "提示");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 窗口加载完毕时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExchangeHandMainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // A caller can set m_handInfo before the window loads; in that case the old number box
            // starts filled, and focus and selection go to it either way.
            if (null != m_handInfo)
            {
                this.TzxDecmalTextBoxHandNo.Text = m_handInfo.v_no;
            }
            this.TzxDecmalTextBoxHandNo.Focus();
            this.TzxDecmalTextBoxHandNo.SelectAll();
        }

        /// <summary>
        /// 按键按下时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExchangeHandMainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter with an old number present moves focus to the new-number box, and if that box
            // is already filled the same Enter saves. For example, with the old number typed and
            // the new box empty, the first Enter moves focus, the operator types the new number,
            // and the second Enter saves.
            if ((Key.Return == e.Key) && (!string.IsNullOrEmpty(this.TzxDecmalTextBoxHandNo.Text.Trim())))
            {
                this.TzxTextBoxExNowHand.Focus();
                if ((!string.IsNullOrEmpty(this.TzxTextBoxExNowHand.Text.Trim())) && (Key.Return == e.Key))
                {
                    save();
                }
            }
        }

        #region 读取柜锁
        /// <summary>
        /// 读取旧手牌柜锁信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonConfirmOld_Click(object sender, RoutedEventArgs e)
        {
            // Acts only when a smart lock is enabled, otherwise the click does nothing. The card
            // on the reader gives a lock code, the hand bound to that code is looked up, and its
            // number fills the old box. An empty code or an unbound lock shows a warning instead.
            base_hand_info model = null;
            // 智能柜锁
            decimal usedHours;
            bool hasEnableSmartLock = SmartCabinetLockManagment.HasEnableSmartLock(out usedHours);
            if (hasEnableSmartLock)
            {
                string cabinetCode = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                if (string.IsNullOrEmpty(cabinetCode))
                {
                    MessageBoxHelper.ShowWarning("读取柜锁信息失败！", "提示");
                }
                else
                {
                    model = HandManager.Instance.GetLockHandModel(cabinetCode);
                    if (null == model)
                    {
                        MessageBoxHelper.ShowWarning("柜锁编码：" + cabinetCode + " 未绑定手牌！", "提示");

                        this.TzxDecmalTextBoxHandNo.SelectAll();
                        this.TzxDecmalTextBoxHandNo.Focus();
                    }
                    else
                    {
                        this.TzxDecmalTextBoxHandNo.Text = model.v_no;

                    }
                }
            }
        }

        /// <summary>
        /// 读取新手牌柜锁信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonConfirmNew_Click(object sender, RoutedEventArgs e)
        {
            // Same lookup as the old-card button, but the result fills the new-number box, and on
            // an unbound lock the focus returns to that box.
            base_hand_info model = null;
            // 智能柜锁
            decimal usedHours;
            bool hasEnableSmartLock = SmartCabinetLockManagment.HasEnableSmartLock(out usedHours);
            if (hasEnableSmartLock)
            {
                string cabinetCode = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                if (string.IsNullOrEmpty(cabinetCode))
                {
                    MessageBoxHelper.ShowWarning("读取柜锁信息失败！", "提示");
                }
                else
                {
                    model = HandManager.Instance.GetLockHandModel(cabinetCode);
                    if (null == model)
                    {
                        MessageBoxHelper.ShowWarning("柜锁编码：" + cabinetCode + " 未绑定手牌！", "提示");

                        this.TzxTextBoxExNowHand.SelectAll();
                        this.TzxTextBoxExNowHand.Focus();
                    }
                    else
                    {
                        this.TzxTextBoxExNowHand.Text = model.v_no;

                    }
                }
            }
        }
        #endregion 读取柜锁
    }
}
