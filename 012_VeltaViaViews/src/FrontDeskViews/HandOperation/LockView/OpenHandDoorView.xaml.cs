/*
 * Opens the cabinet door for one hand, found either from a lock card on the reader or from the
 * number typed in the text box. When smart locks are enabled and a card is present, the card wins
 * and its hand number replaces the typed text. Otherwise the typed number is looked up, and an
 * empty box gets a "swipe first" prompt. Pressing Enter in the box and the keypad's confirm both
 * raise the confirm button's click, so every path runs one handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarviTro.BLL.BaseDataManagement;

using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.SmartCabinetLock.SDK;
using VeltaVia.Modules.ShoeCabinetLock;

namespace VeltaVia.Views.FrontDeskViews.HandOperation.LockView
{
    /// <summary>
    /// 开手牌柜门
    /// </summary>
    public partial class OpenHandDoorView : FenteTia.Template.WindowBase
    {
        public OpenHandDoorView()
        {
            InitializeComponent();
            // Focuses the number box once the window has loaded, so input goes there first.
            this.Loaded += (s, re) => TzxTextBoxExHandNo.Focus();
        }

        /// <summary>
        /// 回车
        /// </summary>
        private void TzxTextBoxExHandNo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Raising Click routes Enter through the same handler as the button.
                tzxButtonConfirm.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        #region ======《主要事件》确定按钮（开手牌柜门）=========
        /// <summary>
        /// 确定
        /// </summary>
        private void tzxButtonConfirm_Click(object sender, RoutedEventArgs e)
        {
            string uniCode = "";
            string hno = TzxTextBoxExHandNo.Text;
            GarviTro.base_hand_info h = null;
            decimal charge;
            bool hassmartLock = SmartCabinetLockManagment.HasEnableSmartLock(out charge);
            // With smart locks off, only the typed hand number can be used.
            if (!hassmartLock)
            {
                //如果没有开启智能锁功能
                if (string.IsNullOrEmpty(hno))
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请先刷卡。", "系统提示");
                    return;
                }
                h = HandManager.Instance.GetNoHandModel(hno);
            }
            else
            {
                //如果开启了智能锁功能
                uniCode = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                // Smart locks are on but no card is on the reader, so it falls back to the typed
                // number.
                if (string.IsNullOrEmpty(uniCode))
                {
                    if (string.IsNullOrEmpty(hno))
                    {
                        FenteTia.MessageBoxs.ZenrarenMessageBox.Show("请先刷卡。", "系统提示");
                        return;
                    }
                    h = HandManager.Instance.GetNoHandModel(hno);
                }
                else
                {
                    // A card is present, so the hand is looked up by its unique code; an unknown
                    // card leaves h null and gets the error below.
                    h = HandManager.Instance.GetLockHandModel(uniCode);
                    if (h != null)
                    {
                        // Shows the card's hand number and uses it for the door command.
                        TzxTextBoxExHandNo.Text = h.v_no;
                        hno = h.v_no;
                    }
                }
                
               
            }
            if (h == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("手牌信息有误。", "系统提示");
                TzxTextBoxExHandNo.SelectAll();
                TzxTextBoxExHandNo.Focus();
                return;
            }
            #region =======================   蝶派锁特殊要求   =========================
            // DiPaiSocketSDK.NeedOperShowDoor picks which module sends the open command; either
            // way it is keyed by the hand number.
            if (DiPaiSocketSDK.NeedOperShowDoor)
            {
                DiPaiSocketSDK.OperDoor(hno, false, true);
            }
            else
            {
                ShoeCabinetLockManagment.OpenOnlineShoeLock(hno, false);//智能鞋柜锁，命令判断有效命令
            }
            #endregion ======================
            // Selects the text so the next scan or typed number replaces it.
            TzxTextBoxExHandNo.SelectAll();
            TzxTextBoxExHandNo.Focus();
        }
        #endregion ======================


        /// <summary>
        /// 确定
        /// </summary>
        private void InputNumberCtrl_ConfirmClick(object sender, RoutedEventArgs e)
        {
            tzxButtonConfirm.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// 清除
        /// </summary>
        private void InputNumberCtrl_ClearClick(object sender, RoutedEventArgs e)
        {
            // Clears the box and returns focus for the next entry.
            TzxTextBoxExHandNo.Text = "";
            TzxTextBoxExHandNo.Focus();
        }
    }
}
