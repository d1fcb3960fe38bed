/*
 * Presents a single-input dialog whose meaning is picked by a HandType mode. The caller passes the
 * mode to the constructor, LoadNus sets the title and prompt for it, and ConfirmOperate later
 * branches on the same mode to validate the typed number and act on it. Pressing Enter in the box
 * and clicking the save button both run ConfirmOperate, and a failed check shows an error and
 * returns with the window still open. Some modes change hand records through HandManager, and
 * others close this window and open a follow-up dialog. ClockDownAuthorization only fills IsFlag
 * and authorization for the caller to read after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// LockHandWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LockHandWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Backing field for Nus. It starts empty, and a window built with the parameterless
        /// constructor keeps it empty because LoadNus never runs.
        /// </summary>
        private String title = "";
        public String Nus
        {
            get { return title; }
            set
            {
                title = value;
                // Bindings to Nus refresh only because the change is raised after each set and the
                // constructor makes this window its own DataContext.
                OnPropertyChanged("Nus");
            }
        }
        /// <summary>
        /// Selects both the text LoadNus shows and the branch ConfirmOperate takes.
        /// ChangeTechnician, AddClockTechnician and ClockDownAuthorization read the input as a
        /// staff number or card, and every other value reads it as a hand number.
        /// </summary>
        public enum HandType
        {
            /// <summary>
            /// 手牌关锁
            /// </summary>
            HandLock,
            /// <summary>
            /// 手牌开锁
            /// </summary>
            HandUnlock,
            /// <summary>
            /// 手牌清单
            /// </summary>
            HandClearBill,
            /// <summary>
            /// 手牌编组
            /// </summary>
            HandGroups,
            /// <summary>
            /// 已离店编组
            /// </summary>
            DepartureHandGroups,
            /// <summary>
            /// 结账手牌
            /// </summary>
            CheckoutHnad,
            /// <summary>
            /// 任务技师
            /// </summary>
            TheTechnician,
            /// <summary>
            /// 换技师
            /// </summary>
            ChangeTechnician,
            /// <summary>
            /// 加钟技师
            /// </summary>
            AddClockTechnician,
            /// <summary>
            /// 减钟审核
            /// </summary>
            ClockDownAuthorization,
            /// <summary>
            /// 优惠券验证
            /// </summary>
            CouponVerification,
        }
        /// <summary>
        /// Defaults to HandLock, so without the HandType constructor a confirm locks the entered
        /// hand.
        /// </summary>
        public HandType m_eHandType = HandType.HandLock;
        /// <summary>
        /// Optional hand the caller can set before showing the window. Loaded copies its v_no into
        /// the input, and ConfirmOperate fills it with the looked-up hand when it is still null.
        /// </summary>
        public GarviTro.base_hand_info m_handInfo = null;
        /// <summary>
        /// Output flag, set true only after a ClockDownAuthorization card passes its checks. It
        /// stays false when the window closes any other way.
        /// </summary>
        public Boolean IsFlag = false;
        /// <summary>
        /// Filled together with IsFlag and holds the employee whose card was accepted.
        /// </summary>
        public GarviTro.emp_staff_info authorization = null;//操作减钟审核人
        public LockHandWindow()
        {
            InitializeComponent();
            // Binding to this window's own properties, such as Nus, depends on this assignment.
            this.DataContext = this;
        }
        /// <summary>
        /// InitializeComponent runs first through this(), so labWidth and zenrarenButtonConfirm
        /// exist before LoadNus sets them. Setting Nus here, after DataContext is assigned, raises
        /// OnPropertyChanged and updates the bound window title.
        /// </summary>
        public LockHandWindow(HandType HandType)
            : this()
        {
            m_eHandType = HandType;
            LoadNus();
        }
        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LockHandWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //界面赋值
            if (null != m_handInfo)
            {
                // Prefills the hand number when the caller supplied a hand, so the user can
                // confirm without typing.
                ZenrarenDecmalTextBoxHandNo.Text = m_handInfo.v_no;
            }
            ZenrarenDecmalTextBoxHandNo.Focus();
            // Selecting the text means a new entry replaces the prefilled number instead of being
            // appended to it.
            ZenrarenDecmalTextBoxHandNo.SelectAll();
        }
        private void LoadNus() 
        {
            // Only sets display text, and an enum value without a case keeps the XAML defaults.
            // TheTechnician, ChangeTechnician, AddClockTechnician and ClockDownAuthorization also
            // hide zenrarenButtonConfirm, so the smart-lock fill in zenrarenButtonConfirm_Click is
            // reachable only in the other modes.
            switch (m_eHandType)
            {
                case HandType.HandLock:
                    Nus = "手牌关锁";
                    this.labWidth.Content = "要关锁的手牌号：";
                    break;
                case HandType.HandUnlock:
                    Nus = "手牌开锁";
                    this.labWidth.Content = "要开锁的手牌号：";
                    break;
                case HandType.HandClearBill:
                    Nus = "手牌清单";
                    this.labWidth.Content = "要清除的手牌号：";
                    break;
                case HandType.HandGroups:
                    Nus = "手牌编组";
                    this.labWidth.Content = "请输入主手牌号：";
                    break;
                case HandType.DepartureHandGroups:
                    Nus = "已离店编组";
                    this.labWidth.Content = "请输入要编组的手牌号：";
                    break;
                case HandType.CheckoutHnad:
                    Nus = "结账手牌";
                    this.labWidth.Content = "结账的手牌号：";
                    break;
                case HandType.TheTechnician:
                    zenrarenButtonConfirm.Visibility = Visibility.Hidden;
                    Nus = "任务技师";
                    this.labWidth.Content = "录入工号 / 卡号：";
                    break;
                case HandType.ChangeTechnician:
                    zenrarenButtonConfirm.Visibility = Visibility.Hidden;
                    Nus = "换技师";
                    this.labWidth.Content = "录入工号 / 卡号：";
                    break;
                case HandType.AddClockTechnician:
                    zenrarenButtonConfirm.Visibility = Visibility.Hidden;
                    Nus = "加钟确认";
                    this.labWidth.Content = "录入确认密码：";
                    break;
                case HandType.ClockDownAuthorization:
                    zenrarenButtonConfirm.Visibility = Visibility.Hidden;
                    Nus = "减钟审核";
                    this.labWidth.Content = "录入审核管理员卡号：";
                    break;
                case HandType.CouponVerification:
                    Nus = "优惠券验证";
                    this.labWidth.Content = "请输入您的房号：";
                    break;
            }
        }
        /// <summary>
        /// 确认操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Same entry point that OnKeyDown uses when Enter is pressed.
            ConfirmOperate();
        }
        private void ConfirmOperate()
        {
            // Receives the reason from IsHandClearBillMessage when a HandClearBill check fails.
            // The other modes do not use it.
            String strTextError = "";
            if (m_eHandType == HandType.ChangeTechnician)
            {
                //换技师//
                String noStr = ZenrarenDecmalTextBoxHandNo.Text.Trim();
                if (String.IsNullOrEmpty(noStr))
                {
                    MessageBoxHelper.ShowError("技师房牌号不能为空", "错误");
                    return;
                }
                // Looks the staff member up by the trimmed number. A null result or an i_type
                // other than 1 rejects the card and leaves the window open for another try.
                GarviTro.emp_staff_info empModel = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetNoEmployeeInfoModel(noStr);
                if (null == empModel)
                {
                    MessageBoxHelper.ShowError("校验未通过，请重新输入", "错误");
                    return;
                }
                if (1 != empModel.i_type)
                {
                    MessageBoxHelper.ShowError("校验未通过，该卡不是技师卡", "错误");
                    return;
                }
                //跳转轮牌页面//
                this.Close();
                // This window is already closed here, so the next dialog is owned by
                // PublicVariables.CurrentWindow instead. ShowDialog blocks until that dialog
                // closes, and then the Close at the end of ConfirmOperate runs.
                StaffSelectItemsWindow win = new StaffSelectItemsWindow();
                win.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
                win.m_staffModel = empModel;
                win.ShowDialog();
            }
            else if (m_eHandType == HandType.AddClockTechnician)
            {
                String noStr = ZenrarenDecmalTextBoxHandNo.Text.Trim();
                if (String.IsNullOrEmpty(noStr))
                {
                    MessageBoxHelper.ShowError("技师房牌号不能为空", "错误");
                    return;
                }
                // Uses GetNoEmployeeCaedInfoModel rather than GetNoEmployeeInfoModel. Besides
                // i_type 1 it also requires a non-empty v_prestore_item_key, and each of the three
                // failures gives the same message.
                GarviTro.emp_staff_info employee = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(noStr);
                if (null == employee || string.IsNullOrEmpty(employee.v_prestore_item_key) || 1 != employee.i_type)
                {
                    MessageBoxHelper.ShowError("该卡不是技师卡 ,请重试", "错误");
                    return;
                }
                // On success the employee is handed to BallManager and the window closes at the
                // end of the method. No follow-up dialog opens.
                VeltaVia.Modules.SubjectManager.BallManager.AddTemporaryBoard(employee);
            }
            else if (m_eHandType == HandType.ClockDownAuthorization)
            {
                //减钟审核//
                String noStr = ZenrarenDecmalTextBoxHandNo.Text.Trim();
                if (String.IsNullOrEmpty(noStr))
                {
                    MessageBoxHelper.ShowError("录入审核管理员卡号：", "错误");
                    return;
                }
                GarviTro.emp_staff_info employee_admin = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(noStr);
                if (null == employee_admin)
                {
                    MessageBoxHelper.ShowError("校验未通过，卡号不存在", "错误");
                    return;
                }
                // Any non-zero i_bz_flag counts as management level, and only 0 is refused.
                if (0 == employee_admin.i_bz_flag)
                {
                    MessageBoxHelper.ShowError("工号不是管理级别,请重试.", "错误");
                    return;
                }
                // These two fields are the result of this mode, and the caller reads them after
                // the window closes.
                IsFlag = true;
                authorization = employee_admin;
                this.Close();
            }
            else
            {
                // Every remaining mode treats the input as a hand number and needs an existing
                // hand record before its own checks.
                String noStr = ZenrarenDecmalTextBoxHandNo.Text.Trim();
                if (String.IsNullOrEmpty(noStr))
                {
                    MessageBoxHelper.ShowError("手牌号不能为空", "错误");
                    return;
                }
                GarviTro.base_hand_info handModel = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetNoHandModel(noStr);
                if (null == handModel)
                {
                    MessageBoxHelper.ShowError("手牌不存在", "错误");
                    return;
                }
                // A caller-supplied m_handInfo is kept even when the typed number names a
                // different hand. It is filled here only when it was null, and the HandClearBill
                // smart-lock messages read from it.
                if (null == m_handInfo)
                {
                    m_handInfo = handModel;
                }
                switch (m_eHandType)
                {
                    case HandType.HandLock:
                        // Locking checks no current status: any existing hand is set to
                        // HandStatusSuoDing and saved.
                        handModel.i_status = (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusSuoDing;
                        GarviTro.BLL.BaseDataManagement.HandManager.Instance.UpdateHand(handModel);
                        break;
                    case HandType.HandUnlock:
                        {
                            // A null status or anything other than HandStatusSuoDing is refused,
                            // so trying to unlock an unlocked hand shows an error and changes
                            // nothing.
                            if (null == handModel.i_status ||
                                (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusSuoDing != handModel.i_status)
                            {
                                MessageBoxHelper.ShowError("手牌未处于锁定状态", "错误");
                                return;
                            }
                            // The restored status depends on the bill number. A hand with a
                            // non-empty v_dd_no goes back to HandStatusShiYong, and one with a
                            // null or empty v_dd_no goes to HandStatusKongXian.
                            if (!String.IsNullOrEmpty(handModel.v_dd_no))
                            {
                                handModel.i_status = (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusShiYong;
                            }
                            else
                            {
                                handModel.i_status = (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusKongXian;
                            }
                           GarviTro.BLL.BaseDataManagement.HandManager.Instance.UpdateHand(handModel);
                        }
                        break;
                    case HandType.HandClearBill:
                        // Clearing runs only after IsHandClearBillMessage accepts the hand and the
                        // user agrees to the prompt. A refusal at either step returns with nothing
                        // changed.
                        if (!ElmeVia.Modules.HandManagers.HandInfoManager.IsHandClearBillMessage(handModel, ref strTextError))
                        {
                            MessageBoxHelper.ShowError(strTextError, "错误");
                            return;
                        }
                        if (!MessageBoxHelper.ShowAsk(String.Format("是否清除手牌{0}的账单信息？", handModel.v_no), "错误"))
                        {
                            return;
                        }
                        // Passed by ref, so handModel may refer to a different object afterwards,
                        // and the steps below all use that value.
                        ElmeVia.Modules.HandManagers.HandInfoManager.ClearHandBillOperate(ref handModel);

                        //清空智能锁定信息
                        Boolean isSuccess = VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.ClearSmartLockHandInfo(handModel, false);
                        // A smart-lock failure is shown and logged but does not stop the remaining
                        // clean-up. The hand's group number, data columns and shoe lock are still
                        // cleared.
                        if (!isSuccess)
                        {
                            MessageBoxHelper.ShowError("清除："+ m_handInfo.v_no +" 维修柜智能锁，失败！", "错误");
                            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("智能锁", "清除维修柜智能锁:" + m_handInfo.v_no + " 失败！", 0);
                        }
                        else
                        {
                            m_handInfo.v_cabinet_lock_card_isn = "";
                        }
                        // The group number is blanked on handModel before emptyHandInfo receives
                        // it.
                        handModel.v_zuhao_no = "";
                        //清空数据列//
                        ElmeVia.Modules.HandManagers.HandInfoManager.Instance.emptyHandInfo(handModel);
                        // Shoe-lock clearing is keyed by the hand number rather than the record.
                        VeltaVia.Modules.ShoeCabinetLock.ShoeCabinetLockManagment.ClearOnlineShoeLock(handModel.v_no);
                        break;
                    case HandType.HandGroups:
                        {
                            // HandGroups accepts only hands in HandStatusShiYong, while
                            // DepartureHandGroups below accepts only HandStatusKongXian. Both then
                            // go through OpenHandGroupWindow.
                            if (null == handModel.i_status ||
                                (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusShiYong != handModel.i_status)
                            {
                                MessageBoxHelper.ShowError("不是在使用中的手牌无法编组", "错误");
                                return;
                            }
                            // A false result means OpenHandGroupWindow already showed an error and
                            // kept this window open.
                            if (!OpenHandGroupWindow(handModel)) 
                            {
                                return;
                            }
                        }
                        break;
                    case HandType.DepartureHandGroups:
                        {
                            if (null == handModel.i_status ||
                                (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusKongXian != handModel.i_status)
                            {
                                MessageBoxHelper.ShowError("不是已离店的手牌无法编组", "错误");
                                return;
                            }
                            if (!OpenHandGroupWindow(handModel))
                            {
                                return;
                            }
                        }
                        break;
                    case HandType.CheckoutHnad:
                        {
                            // The hand is refused only when both parts hold: its status is not
                            // HandStatusShiYong and f_dd_money is 0. For example, status
                            // HandStatusKongXian with f_dd_money 50 still goes to checkout, and so
                            // does HandStatusShiYong with f_dd_money 0.
                            if ((null == handModel.i_status ||
                                (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusShiYong != handModel.i_status) && 0 == handModel.f_dd_money)
                            {
                                MessageBoxHelper.ShowError("手牌是否未开台,或结算额为0,无法结账", "错误");
                                return;
                            }
                            VeltaVia.Modules.CheckoutManager.CheckoutManager.StripButtonCheckOutTable(handModel, false, true);
                        }
                        break;

                    case HandType.TheTechnician:
                        {
                            // Only a hand in HandStatusShiYong gets a technician. This window
                            // closes before SelectTechnicianWindow opens, so that dialog is owned
                            // by CurrentWindow.
                            if (null == handModel.i_status ||
                               (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusShiYong != handModel.i_status)
                            {
                                MessageBoxHelper.ShowError("不是在使用中的手牌无法编组", "错误");
                                return;
                            }
                            this.Close();
                            //跳转到任务技师窗体。
                            SelectTechnicianWindow win = new SelectTechnicianWindow();
                            win.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
                            win.m_handModel = handModel;
                            win.ShowDialog();
                        }
                        break;
                    case HandType.CouponVerification:
                        {
                            if (null == handModel.i_status ||
                              (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusShiYong != handModel.i_status)
                            {
                                MessageBoxHelper.ShowError("不是在使用中的手牌无法编组", "错误");
                                return;
                            }
                            // The coupon is checked against the hand's bill number, so an in-use
                            // hand without v_dd_no is refused.
                            if (String.IsNullOrEmpty(handModel.v_dd_no))
                            {
                                MessageBoxHelper.ShowError("手环账单编号为空,无法验证.", "错误");
                                return;
                            }
                            this.Close();
                            VeltaVia.Modules.OperateShow.OperateShowManager.midwayShowVerifyCoupon(handModel.v_dd_no);                           
                        }
                        break;
                }
            }
            // Reached by every mode that did not return early, including those that already closed
            // the window before opening a follow-up dialog.
            this.Close();
        }

        /// <summary>
        /// Returns false, with an error shown and this window left open, when the hand has no
        /// v_zuhao_no or that group number finds no hands. Otherwise it closes this window, shows
        /// HandGroupManageWindow with the hand and its group list, and returns true after that
        /// dialog closes.
        /// </summary>
        private Boolean OpenHandGroupWindow(GarviTro.base_hand_info handModel)
        {
            if (String.IsNullOrEmpty(handModel.v_zuhao_no))
            {
                MessageBoxHelper.ShowError("手牌编组为空无法编组", "错误");
                return false;
            }
            List<GarviTro.base_hand_info> list = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetZuHaoNoHandModel(handModel.v_zuhao_no);
            if (null == list || list.Count == 0)
            {
                MessageBoxHelper.ShowError("手牌编组为空无法编组", "错误");
                return false;
            }
            this.Close();
            HandGroupManageWindow win = new HandGroupManageWindow();
            win.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
            win.m_handInfo = handModel;
            win.m_handInfoList = list;
            win.ShowDialog();
            return true;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Return lets the user confirm from the input box without the mouse, and other keys
            // are ignored here.
            if (Key.Return == e.Key)
            {
                ConfirmOperate();
            }
        }

        /// <summary>
        /// Fills the input from the smart cabinet lock instead of confirming. When
        /// HasEnableSmartLock reports an enabled lock, the device's unique code is read and the
        /// hand bound to it supplies v_no. With no enabled lock the click does nothing.
        /// </summary>
        private void zenrarenButtonConfirm_Click(object sender, RoutedEventArgs e)
        {
            GarviTro.base_hand_info handInfo = null;
            Boolean isExist = VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.HasEnableSmartLock(out _);
            if (isExist)
            {
                String uCode = VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                if (string.IsNullOrEmpty(uCode))
                {
                    MessageBoxHelper.ShowError("设备注册码不存在", "错误");
                    return;
                }
                handInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetLockHandModel(uCode);
                if (null == handInfo)
                {
                    MessageBoxHelper.ShowError("设备：" + uCode + " 与手牌未绑定，请提交管理重新设置绑定", "错误");
                    // On an unbound device the current text is selected and focused so the user
                    // can type the number by hand.
                    ZenrarenDecmalTextBoxHandNo.SelectAll();
                    ZenrarenDecmalTextBoxHandNo.Focus();
                    return;
                }
                // Only the text is set, so the user still has to confirm, and ConfirmOperate looks
                // the hand up again by this number.
                ZenrarenDecmalTextBoxHandNo.Text = handInfo.v_no;
            }
        }
    }
}
