/*
 * Works through a list of hand numbers, binding each one's room key to a smart cabinet lock card
 * or clearing that binding as cards are read. On load it checks that smart locks are enabled and
 * builds a time code. It handles any card already on the reader, then registers
 * ReadSmartLockCompleted on the shared PublicDelegate.ReadSmartLockCompletedEvent so later reads
 * reach TakeOperLockAction. Each card whose hand is pending is written or cleared, removed from
 * the list and the label refreshed, and the window closes once the list is empty. The mode flag
 * and time code are static, so they carry across instances. Closing detaches the handler and
 * publishes the last card read to PublicVariables.LastLockUniqueCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Documents;
using QuaviNex;
using FenteTia.Controls.Buttons;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using VeltaVia.Modules.ShoeCabinetLock;
using System.Windows.Threading;

namespace VeltaVia.Views.FrontDeskViews.HandOperation.LockView
{
    /// <summary>
    /// MakeSmartLockView.xaml 的交互逻辑
    /// </summary>
    public partial class MakeSmartLockView : Window
    {
        /// <summary>
        /// 需要取消的手牌的内部编号集合
        /// </summary>
        private List<string> wanToOperHands = null;
        /// <summary>
        /// 清除完成的手牌的内部编号集合
        /// </summary>
        private List<string> hasFinishHands = null;
        /// <summary>
        /// Unique code of the most recently handled card. TakeOperLockAction sets it before any
        /// check, so it is set even for a card that matches no pending hand; Closing copies it to
        /// PublicVariables.LastLockUniqueCode.
        /// </summary>
        private string lastUniue = "";
        /// <summary>
        /// 判断 是绑定 还是 取消
        /// </summary>
        static bool isBindSmartLock = true;
        /// <summary>
        /// 是否是新版本的
        /// </summary>
        static bool isOldVersionFlag = false;

        #region ================   计时器  =========================           
        /// <summary>
        /// Static and shared by all instances; each close path stops it if it is set and then
        /// resets it to null.
        /// </summary>
        public static DispatcherTimer timerDispatcher;
        /// <summary>
        /// Time code written to the lock on bind. It starts empty and is set in Window_Loaded
        /// before a card already present at load is handled.
        /// </summary>
        public static string m_dLockTimeCode = "";
        #endregion ========================================


        /// <summary>
        /// Resets per-instance state before InitializeComponent. wanToOperHands stays null unless
        /// the list overload supplies it, and Window_Loaded and TakeOperLockAction read it, so it
        /// must be set before a card is handled.
        /// </summary>
        public MakeSmartLockView()
        {
            this.wanToOperHands = null;
            this.hasFinishHands = null;
            this.lastUniue = "";
            InitializeComponent();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="hands">要绑定或取消的手牌信息集合</param>
        /// <param name="sendFlag">绑定或取消标记</param>
        public MakeSmartLockView(List<string> hands, bool sendFlag)
            : this()
        {
            // The list is held by reference, so hands removed as they are handled also disappear
            // from the caller's list.
            this.wanToOperHands = hands;
            // Static flag: true binds and false clears, for this window and any later one until it
            // is set again.
            isBindSmartLock = sendFlag;
        }

        #region ============  页面加载事件 【Window_Loaded】    ===============
        /// <summary>
        /// 页面加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // isOldVersionFlag is false from its initializer and the static constructor, so this
            // branch is the one taken.
            if (!isOldVersionFlag)     //老版本
            {
                // Joins the pending hand numbers with commas; for example, ["A1","B2"] gives
                // "A1,B2".
                string tipHands = GetWantToOperHands();
                labelClearHandList.Text = "待清除  " + tipHands + "	 的智能锁信息，完成之前的操作之后再按【关闭按钮】关闭本窗体。";


                //首先，判断是否开启智能锁功能，如果没有开启则直接关闭窗体
                decimal charge;
                // charge is the number of days added to today's date to form the time code below.
                bool hassmartLock = SmartCabinetLockManagment.HasEnableSmartLock(out charge);
                if (!hassmartLock)
                {
                    this.Close(); GC.Collect();
                }

                // Today's date plus charge days, written as a numeric yyyyMMdd value.
                decimal currenttimecode = decimal.Parse(DateTime.Now.ToString("yyyyMMdd"));
                // For example, a charge of 3 moves the yyyyMMdd value three days ahead, and
                // AddDays carries it across month and year ends.
                decimal timecode = decimal.Parse(DateTime.Now.AddDays((double)charge).ToString("yyyyMMdd"));              //退押日期
                // Kept in the static field so that card reads after load write the same code.
                m_dLockTimeCode = timecode.ToString();

                // A card already on the reader when the window opens is handled at once; an empty
                // result means no card is present.
                string uniqueCode = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                //如果有获取到相关信息
                if (!string.IsNullOrEmpty(uniqueCode))
                {
                    TakeOperLockAction(uniqueCode, m_dLockTimeCode);
                    // The last pending hand closes the window; no handler is attached then.
                    if (wanToOperHands.Count == 0) { return; }
                }

                // Points the shared read delegate at this window, but only when smart locks are
                // enabled.
                ResetReadSmartLockCompleted();
                if (isBindSmartLock)
                {
                    this.Title = "绑定智能锁";
                    labelName.Content = "绑定智能锁";
                    labelRemark.Content = "刷卡，将本房间钥匙绑定到该智能锁上";
                }
                else
                {
                    this.Title = "清除智能锁";
                    labelName.Content = "清除智能锁";
                    labelRemark.Content = "刷卡，将所选钥匙信息清除";
                }
            }
            else            //新版本
            {
                tbHandInnerNo.Focus();
                // This branch builds the label from hasFinishHands instead of the pending list.
                string tipHands = GetWantToOperHands_new();
                labelClearHandList.Text = "待清除  " + tipHands + "	 的智能锁信息，完成之前的操作之后再按【关闭按钮】关闭本窗体。";


                //首先，判断是否开启智能锁功能
                decimal charge;
                bool hassmartLock = SmartCabinetLockManagment.HasEnableSmartLock(out charge);
                if (!hassmartLock)
                {
                    GC.Collect();
                }

                // In this branch, disabled smart locks skip the card check and the handler
                // registration instead of closing the window.
                if (hassmartLock)
                {
                    string uniqueCode = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                    //如果有获取到相关信息
                    if (!string.IsNullOrEmpty(uniqueCode))
                    {
                        // The time code is not recomputed here, so it holds whatever an earlier
                        // load stored in the static field.
                        TakeOperLockAction(uniqueCode, m_dLockTimeCode);
                    }

                    ResetReadSmartLockCompleted();
                }
                if (isBindSmartLock)
                {
                    this.Title = "绑定智能锁";
                    labelName.Content = "绑定智能锁";
                    labelRemark.Content = "刷卡，将本房间钥匙绑定到该智能锁上";
                }
                else
                {
                    this.Title = "清除智能锁";
                    labelName.Content = "清除智能锁";
                    labelRemark.Content = "刷卡，将所选钥匙信息清除";
                }

                tbHandInnerNo.Focus();
            }
        }
        #endregion ===========================================


        #region =============    页面初始化数据   =======================
        /// <summary>
        /// 静态构造函数
        /// </summary>
        static MakeSmartLockView()
        {
            // Runs once, before the type is first used, and sets both static flags to their
            // initial values.
            isBindSmartLock = true;
            isOldVersionFlag = false;
        }
        #endregion ===========================



        #region ===================    读锁代理   ====================
        /// <summary>
        /// 只为生成一次，委托实例化智能锁
        /// </summary>
        private void MakeSmartLockView_Activated(object sender, EventArgs e)
        {
            // Activated fires every time the window gains focus; the null check registers the
            // handler and clears LastLockUniqueCode only when no handler is set yet.
            if (PublicDelegate.ReadSmartLockCompletedEvent == null)
            {
                PublicDelegate.ReadSmartLockCompletedEvent = ReadSmartLockCompleted;
                PublicVariables.LastLockUniqueCode = "";
            }
        }

        /// <summary>
        /// 重置读锁代理
        /// </summary>
        public void ResetReadSmartLockCompleted()
        {
            // When smart locks are off, the current handler is left untouched.
            decimal charge;
            bool hassmartLock = SmartCabinetLockManagment.HasEnableSmartLock(out charge);
            if (!hassmartLock)
            {
                return;
            }
            // Overwrites any handler another window registered, so reads are routed here.
            PublicDelegate.ReadSmartLockCompletedEvent = ReadSmartLockCompleted;
        }

        /// <summary>
        /// 读锁成功后的操作
        /// </summary>
        /// <param name="uniCode">智能锁唯一编码</param>
        private void ReadSmartLockCompleted(string uniCode)
        {
            // GetWindow on a Window returns that same window.
            Window thisWindow = Window.GetWindow(this);
            if (thisWindow != null)
            {
                WindowCollection windowsCollections = thisWindow.OwnedWindows;

                // While this window owns any open child window, card reads are dropped, not queued
                // for later.
                if (!(windowsCollections != null && windowsCollections.Count > 0 ))
                {
                    this.TakeOperLockAction(uniCode, m_dLockTimeCode);
                }
            }

            
        }
        #endregion ==============


        #region ============   核心业务操作   =================
        /// <summary>
        /// 进行相关操作
        /// </summary>
        /// <param name="uniCode">智能锁唯一编码</param>
        private void TakeOperLockAction(string uniCode, string timeCode)
        {
            // Recorded before the lookup, so unknown cards also update it.
            this.lastUniue = uniCode;
            // An unknown card gives null and the method returns with nothing else changed.
            base_hand_info lockHandInfo = HandManager.Instance.GetLockHandModel(uniCode);
            if (lockHandInfo == null)
            {
                return;
            }

            // Matches on the hand number v_no; a card whose hand is not pending is ignored. With
            // duplicate entries, each read removes a single one.
            string curHandInnerNo = this.wanToOperHands.FirstOrDefault((o) => o == lockHandInfo.v_no);
            if (curHandInnerNo == null)
            {
                return;
            }

            if (isBindSmartLock)
            {
               // Bind path: writes the time code to the lock card, stores that code as the hand's
               // lock ISN, then opens the online shoe lock for the hand number.
               string cardId = SmartCabinetLockManagment.WriteCabinetLockCode(timeCode);
                HandManager.Instance.UpdateHandLockIsn(lockHandInfo.pk, timeCode);
                ShoeCabinetLockManagment.OpenOnlineShoeLock(lockHandInfo.v_no, true);

            }
            else
            {
                //判断是否已经解除智能锁绑定
                if (!string.IsNullOrEmpty(lockHandInfo.v_cabinet_lock_card_isn))
                {
                    // Runs only when the hand still has a lock card ISN, so a hand that is already
                    // unbound is just removed from the list.
                    SmartCabinetLockManagment.AutoClearSmartLockHandInfo(lockHandInfo);
                }
            }

            if (!string.IsNullOrEmpty(curHandInnerNo))
            {
                // Removes the handled hand and redraws the pending list.
                this.wanToOperHands.Remove(curHandInnerNo);
                string tipHands = GetWantToOperHands();
                labelClearHandList.Text = "待清除  " + tipHands + "	 的智能锁信息，完成之前的操作之后再按【关闭按钮】关闭本窗体。";
            }

            // Closing here runs the Closing and Closed handlers, which detach the shared delegate.
            if (wanToOperHands.Count == 0)
            {
                this.Close();
            }

        }

        /// <summary>
        /// 得到待清除的手牌集合信息
        /// </summary>
        private string GetWantToOperHands()
        {
            // Concatenates each entry followed by a comma, then trims the trailing comma; an empty
            // list gives "".
            string result = "";
            foreach (var item in wanToOperHands)
            {
                result += item + ",";
            }
            result = result.TrimEnd(',');
            return result;
        }


        /// <summary>
        /// Same join as GetWantToOperHands, over hasFinishHands.
        /// </summary>
        private string GetWantToOperHands_new()
        {
            string result = "";
            foreach (var item in hasFinishHands)
            {
                result += item + ",";
            }
            result = result.TrimEnd(',');
            return result;
        }

        #endregion ===================


        #region ====================   页面关闭释放资源   ===================
        /// <summary>
        /// 页面关闭释放资源
        /// </summary>
        private void MakeSmartLockView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Stops the timer, detaches the shared read handler and publishes this window's last
            // card code.
            if (timerDispatcher != null)
                timerDispatcher.Stop();
            timerDispatcher = null;
            PublicDelegate.ReadSmartLockCompletedEvent = null;
            PublicVariables.LastLockUniqueCode = this.lastUniue;
        }
        /// <summary>
        /// 关闭
        /// </summary>
        private void Button_CloseWindow(object sender, RoutedEventArgs e)
        {
            // Runs the same cleanup before Close; Close then raises Closing and Closed, which
            // repeat it.
            if (timerDispatcher != null)
                timerDispatcher.Stop();
            timerDispatcher = null;
            PublicDelegate.ReadSmartLockCompletedEvent = null;
            PublicVariables.LastLockUniqueCode = this.lastUniue;
            this.Close();
            GC.Collect();
        }

        /// <summary>
        /// 页面关闭【X按钮】
        /// </summary>
        private void MakeSmartLockView_Closed(object sender, EventArgs e)
        {
            // Does not touch LastLockUniqueCode, which Closing has already set.
            if (timerDispatcher != null)
                timerDispatcher.Stop();
            timerDispatcher = null;
            PublicDelegate.ReadSmartLockCompletedEvent = null;
            GC.Collect();
        }
        #endregion ===============
    }
}
