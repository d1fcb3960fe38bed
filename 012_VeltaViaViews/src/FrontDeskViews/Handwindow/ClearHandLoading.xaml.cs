/*
 * Shows the cabinets whose hand tokens still need clearing and removes each one as its smart-lock
 * code is read, closing itself once the list is empty. It must be built with the list constructor,
 * since loading enumerates that list. While it is open it holds two shared static values:
 * PublicVariables.IsSmartCleringLock is true from construction until close, and
 * PublicDelegate.ReadSmartLockCompletedEvent points at ReadSmartLockData. A 300 ms timer keeps
 * reassigning that delegate. Closing stops the timer, clears the delegate and resets the flag.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using VeltaVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;

namespace VeltaVia.Views.FrontDeskViews.Handwindow
{
    /// <summary>
    /// ClearHandLoading.xaml 的交互逻辑
    /// </summary>
    public partial class ClearHandLoading : Window
    {
        /// <summary>
        /// Created once in Loaded and set back to null by btnClose and Closed, so null here means
        /// the window is shutting down.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timerSecond = null;
        private List<base_hand_info> noClearHands = null;
        /// <summary>
        /// Copied to PublicVariables.LastLockUniqueCode when btnClose runs.
        /// </summary>
        private string lastLockUniqueCode = "";
        /// <summary>
        /// Time of window load or of the last lock read that was handled.
        /// </summary>
        private DateTime mDate = DateTime.Now;

        public ClearHandLoading()
        {
            InitializeComponent();
            // Set before any event arrives, so every timer tick re-registers the read handler
            // until close resets the flag.
            PublicVariables.IsSmartCleringLock = true;
        }

        public ClearHandLoading(List<base_hand_info> noClearHands)
            : this()
        {
            this.noClearHands = noClearHands;
        }

        private void windowClearView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// The delegate is registered only when smart locks are enabled; the fee returned by the
        /// check is ignored.
        /// </summary>
        public void ResetReadSmartLockCompleted()
        {
            decimal tempFee;
            if (!VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.HasEnableSmartLock(out tempFee)) { return; }
            PublicDelegate.ReadSmartLockCompletedEvent = ReadSmartLockData;
        }

        private void windowClearView_Loaded(object sender, RoutedEventArgs e)
        {
            string tempCabinetCodes = GetCabinetCodes();
            labelClearHandList.Text = $"请清除房间 {GetCabinetCodes()} 内的物品保持柜门敞开\n当所有物品清除后关闭房间的柜门，或 [刷卡清除] 客户衣柜锁绑定的卡片";

            // The guard keeps a repeated Loaded event from starting a second timer.
            if (timerSecond == null)
            {
                timerSecond = new System.Windows.Threading.DispatcherTimer();
                // Because each tick reassigns the handler, another component that replaces or
                // clears the shared delegate loses it again within about 300 ms.
                timerSecond.Interval = TimeSpan.FromMilliseconds(300);
                timerSecond.Tick += timerSecond_Tick;
                timerSecond.Start();
            }

            mDate = DateTime.Now;
            // A lock code already pending at load time is handled at once. If that empties the
            // list, btnClose has set the timer to null, so the return skips re-registering.
            var tlock = VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.GetCabinetLockUniqueCode();
            if (!string.IsNullOrEmpty(tlock))
            {
                ResolveCabinetUniqueCode(tlock);
                if (timerSecond == null) { return; }
            }

            ResetReadSmartLockCompleted();
        }

        private void timerSecond_Tick(object sender, EventArgs e)
        {
            // The flag stays true while the window is open, so this overwrites whatever handler is
            // assigned, not only a null one.
            if (PublicDelegate.ReadSmartLockCompletedEvent == null || PublicVariables.IsSmartCleringLock == true)
            {
                PublicDelegate.ReadSmartLockCompletedEvent = ReadSmartLockData;
            }
        }

        private void ReadSmartLockData(string cabinetLockUniqueCode)
        {
            // Reads are handled only while this window owns no open child windows, so a read that
            // arrives during a dialog is dropped.
            var win = Window.GetWindow(this);
            if (win != null)
            {
                var childs = win.OwnedWindows;
                if (childs == null || childs.Count == 0)
                {
                    ResolveCabinetUniqueCode(cabinetLockUniqueCode);
                    mDate = DateTime.Now;
                }
            }
        }


        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            btnClose();
        }

        /// <summary>
        /// Maps the lock code to a hand model, then to a listed cabinet by v_no; unknown codes and
        /// unlisted cabinets are ignored. For example, with A01,A02 listed, a read for A02 leaves
        /// the label showing A01, and a later read for A01 empties the list and closes the window.
        /// </summary>
        private void ResolveCabinetUniqueCode(string cabinetLockUniqueCode)
        {
            var handInfo = HandManager.Instance.GetLockHandModel(cabinetLockUniqueCode);
            if (handInfo == null) { return; }
            var tempDesktopCab = noClearHands.FirstOrDefault(e => e.v_no == handInfo.v_no);
            if (tempDesktopCab == null) { return; }
            // Only cabinets with a bound card get the clear call; the others are just dropped from
            // the list.
            if (!string.IsNullOrEmpty(tempDesktopCab.v_cabinet_lock_card_isn))
            {
                VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.AutoClearSmartLockHandInfo(tempDesktopCab);//清空手牌
            }
            noClearHands.Remove(tempDesktopCab);

            if ((noClearHands == null) || (noClearHands.Count <= 0))
            {
                btnClose();
            }
            else
            {
                string tempCabinetCodes = GetCabinetCodes();
                labelClearHandList.Text = $"请清除房间 {GetCabinetCodes()} 内的物品保持柜门敞开\n当所有物品清除后关闭房间的柜门，或 [刷卡清除] 客户衣柜锁绑定的卡片";
            }
        }

        private void btnClose()
        {
            // The timer is stopped before the delegate is cleared, so no tick can restore the
            // handler afterwards.
            if (timerSecond != null)
            {
                timerSecond.Stop();
            }
            PublicDelegate.ReadSmartLockCompletedEvent = null;
            PublicVariables.LastLockUniqueCode = lastLockUniqueCode;
            timerSecond = null;
            PublicVariables.IsSmartCleringLock = false;
            PublicDelegate.ReadSmartLockCompletedEvent = null;
            this.Close();
        }

        private void windowClearView_Closed(object sender, EventArgs e)
        {
            // Close from btnClose also reaches here, so this cleanup runs a second time and must
            // stay repeatable.
            if (timerSecond != null)
            {
                timerSecond.Stop();
                timerSecond = null;
            }
            PublicVariables.IsSmartCleringLock = false;
            PublicDelegate.ReadSmartLockCompletedEvent = null;
        }

        /// <summary>
        /// Joins the v_no values with commas, giving "A01,A02" for two entries and an empty string
        /// for none.
        /// </summary>
        private string GetCabinetCodes()
        {
            string tempResult = "";
            foreach (var tempItem in noClearHands)
            {
                tempResult += tempItem.v_no + ",";
            }
            tempResult = tempResult.TrimEnd(',');

            return tempResult;
        }
    }
}
