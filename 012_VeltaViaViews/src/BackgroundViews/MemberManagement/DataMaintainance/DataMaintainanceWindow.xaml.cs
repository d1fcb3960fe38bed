/*
 * Drives a maximized member-records window where a member-type tree, a card-status combo box and a
 * keyword box choose which members are shown. initMemberInfoTable copies those filters, runs the
 * queries, filtering and reconciliation on a background delegate, and hands the result to the grid
 * through the Dispatcher. The loaded list is kept in allMemberList, which the grid shows and which
 * the export and the keyword locate button read. lastMemberType_no carries the tree selection into
 * the queries and into the add and export dialogs. Most buttons open modal dialogs, or change a
 * member locally and, when uploading is allowed, through WebServiceManager, then reload the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaviNex.Log;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using VeltaVia.Views.BackgroundViews.MemberManagement.SmsReminder;
using VeltaVia.Views.FrontDeskViews.DocumentsQuery;
using System.Windows.Forms;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.MemberManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.FaceDeviceManager;
using ElmeVia.Modules.SMSFunction;
using LogManager = VeltaVia.Modules.LogManager;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// DataMaintainanceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DataMaintainanceWindow : WindowBase
    {
        #region === 属性和变量定义区（Properties and Variables） ===
        /// <summary>
        /// Bound visibility of a busy indicator. The setter raises OnPropertyChanged, so the
        /// binding made through DataContext = this sees each change. A table load and an export set
        /// it to Visible. The table's dispatcher step and a successful export callback set it back
        /// to Collapsed.
        /// </summary>
        public System.Windows.Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set { isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }
        /// <summary>
        /// Starts Visible, so the indicator shows from the start until a load collapses it.
        /// </summary>
        private System.Windows.Visibility isBusyVisibility = System.Windows.Visibility.Visible;
        /// <summary>
        /// 最后会员类型编号
        /// </summary>
        private string lastMemberType_no = "";
        /// <summary>
        /// 持有会员档案集合，用于窗体打印
        /// </summary>
        List<GarviTro.mem_data> allMemberList = null;
        //[签名属性]是否会员生日提醒
        public bool m_IsMemBrithdayRemind = false;
        //[签名属性]是否会员有效期提醒
        public bool m_IsMemValidityRemind = false;
        #endregion

        #region === 构造函数及生命周期方法（Constructors & Lifecycle） ===
        #region --- 1. 构造函数及初始化（Constructors & Initialization） ---

        /// <summary>
        /// 会员档案构造函数
        /// </summary>
        public DataMaintainanceWindow()
        {
            InitializeComponent();
            this.WindowState = System.Windows.WindowState.Maximized;
            // The window is its own DataContext, so XAML bindings such as IsBusyVisibility resolve
            // against this class's properties.
            this.DataContext = this;
        }
        
        #endregion
        #endregion

        #region === 对外公共方法（Public Methods） ===
        /// <summary>
        /// 会员编辑界面上一个/下一个会员切换
        /// </summary>
        public void delegateButtonUpDown(MemberAddWindow form, bool isUp)
        {
            // Handed to MemberAddWindow as its delegateButtonUpDown by the double-click, make-card
            // and open-card handlers, so the open dialog can step through the grid rows. A null or
            // empty result means the selection could not move to a mem_data row in that direction.
            string strMemberCard = getCurrentSelectedMemberNo(isUp);
            if (string.IsNullOrEmpty(strMemberCard))
            {
                if (isUp)
                {
                    MessageBoxHelper.ShowTip("已经是第一个会员了！", "提示");
                    // Moving up from row 0 sets SelectedIndex to -1, which clears the grid
                    // selection and makes the lookup return null. This line selects the first row
                    // again.
                    this.DataGridMemInfo.SelectedIndex = 0;
                }
                else
                {
                    MessageBoxHelper.ShowTip("已经是最后一个会员了！", "提示");
                }
            }
            else
            {
                // The same dialog instance is reused: its card number is replaced, and
                // initUIByModel fills its controls for the neighbouring member.
                form.m_iMember_card = strMemberCard;
                form.initUIByModel();
            }
        }

        /// <summary>
        /// 移动选中行并返回选中会员的卡号
        /// </summary>
        public string getCurrentSelectedMemberNo(bool isUp)
        {
            // The index is saved before moving so that a move the grid did not accept can be
            // detected below.
            int oldIndex = this.DataGridMemInfo.SelectedIndex;
            string strMemberCard = null;
            if (isUp)
            {
                this.DataGridMemInfo.SelectedIndex--;
            }
            else
            {
                this.DataGridMemInfo.SelectedIndex++;
            }

            // An unchanged index means there is no neighbour in that direction, and null tells the
            // caller to show the end-of-list tip.
            if (oldIndex == this.DataGridMemInfo.SelectedIndex)
                return null;

            mem_data memberModel = this.DataGridMemInfo.SelectedItem as mem_data;
            if (memberModel == null)
                return null;

            // Keeps the newly selected row visible while the dialog steps. The card number is
            // returned because the caller loads the dialog through m_iMember_card.
            this.DataGridMemInfo.ScrollIntoView(memberModel);
            strMemberCard = memberModel.v_card_no;
            return strMemberCard;
        }
        #endregion

        #region === UI事件处理方法（UI Event Handlers） ===
        #region --- 2. Window/Page事件（Window/Page Events） ---

        /// <summary>
        /// 会员档案界面加载事件
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The combo box is filled first because initMemberInfoTable reads its selected index
            // as the status filter.
            this.InitCardStatusData();
            this.initTypeTreeView();
            
            //check if repeat data already has
            List<mem_data> repeatList = MemberProfileManager.Instance.getRepeatAllData();
            // The repeat button stays visible only when duplicate members exist and uploading is
            // allowed. In every other case it is collapsed, so the duplicate view can only be
            // reached from this check.
            if (repeatList != null && repeatList.Count > 0 && WebServiceManager.Instance.isAllowUpload())
            {
                MessageBoxHelper.Show("发现有重复的会员数据，请查看！", "提示");
            }
            else
            {
                this.btnRepeat.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 设置行号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridMemInfo_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows header 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #endregion

        #region --- 4. 命令与输入事件（Commands & Input Events） ---

        /// <summary>
        /// 新建会员档案按钮事件
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Adding needs at least one member type. A null or empty type list only shows the
            // prompt to add types first.
            List<mem_type> memTypeList = MemberProfileManager.Instance.GetAllLxModelList();
            if (memTypeList != null && memTypeList.Count > 0)
            {
                // The tree's current type is passed so the new member can default to it. The table
                // reloads after the modal dialog closes, whatever the dialog did.
                MemberAddWindow form = new MemberAddWindow(lastMemberType_no);
                form.Owner = this;
                form.ShowDialog();
                this.initMemberInfoTable();
            }
            else
            {
                MessageBoxHelper.Show("请点击会员类型管理，先添加会员类型！", "提示");
            }
        }

        /// <summary>
        /// 批量新增会员按钮事件
        /// </summary>
        private void btnBatchAdd_Click(object sender, RoutedEventArgs e)
        {
            List<mem_type> memTypeList = MemberProfileManager.Instance.GetAllLxModelList();
            if (memTypeList != null && memTypeList.Count > 0)
            {
                // Uses the same type precondition and reload as the single add. Here the last
                // selected type is passed through a field instead of the constructor.
                BatchMembenAddWindow form = new BatchMembenAddWindow();
                form.lastMemberType_no = lastMemberType_no;
                form.Owner = this;
                form.ShowDialog();
                this.initMemberInfoTable();
            }
            else
            {
                MessageBoxHelper.Show("请点击会员类型管理，先添加会员类型！", "提示");
            }
        }

        /// <summary>
        /// 会员类型管理
        /// </summary>
        private void btnMemberTypeManager_Click(object sender, RoutedEventArgs e)
        {
            MemberTypeManagerWindow window = new MemberTypeManagerWindow();
            window.Owner = this;
            window.ShowDialog();
            // The type tree is rebuilt before the table reloads, so tree entries and type names
            // follow what the dialog left in the store.
            initTypeTreeView();
            this.initMemberInfoTable();
        }

        /// <summary>
        /// 删除
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Deletion passes a chain of guards before anything is removed: a grid selection, a
            // mem_data item, the MemberManager.IsWebMemberInfo check on the model passed by ref,
            // not status 2, a confirmation, zero balance and points, and no remaining times.
            if (this.DataGridMemInfo.SelectedItem == null)
            {
                MessageBoxHelper.Show("请在【会员列表】中选择需要删除的会员！", "提示");
                return;
            }

            mem_data MemberModel = this.DataGridMemInfo.SelectedItem as mem_data;
            if (MemberModel == null)
                return;

            //是否门店会员信息
            if (!MemberManager.IsWebMemberInfo(ref MemberModel))
                return;

            //已毕业无法修改
            if (MemberModel.i_status == 2)
            {
                MessageBoxHelper.Show("毕业会员无法删除！", "提示");
                return;
            }

            if (MessageBoxHelper.ShowAsk("您确认要删除吗？", "提示") == true)
            {
                //判断余额和分值是否为空
                if (MemberModel.f_total_money > 0 || MemberModel.f_total_jifen > 0 || MemberModel.f_total_money < 0)
                {
                    // Any nonzero balance, negative included, or any positive points value blocks
                    // the deletion.
                    MessageBoxHelper.Show("会员余额和积分不为空，不能删除！", "提示");
                    return;
                }

                //判断余次是否为空
                List<mem_items_time_data> memItemsList = MemberProfileManager.Instance.GetMemModelListItemsTimeData(MemberModel.v_no).Where(x => x.i_total_time != 0).ToList();
                // Only time items whose i_total_time is not zero are kept by the Where above, so
                // items already at zero do not block deletion.
                if (memItemsList != null && memItemsList.Count > 0)
                {
                    MessageBoxHelper.Show("会员余次不为空，不能删除！", "提示");
                    return;
                }

                // This second prompt gates the actual delete. Cancelling here leaves the record
                // untouched.
                if (MessageBoxHelper.ShowDeleteAsk("是否同时删卡和删照，再删除？", "提示") == true)
                {
                    //是否删除门店webserver服务器相关信息
                    bool ret = DeleteMemberInfo(MemberModel.v_no, MemberModel.v_card_no, true);
                    // Face removal, logging, the boss-side delete and the reload all run only when
                    // DeleteMemberInfo reports that both the remote and the local delete
                    // succeeded.
                    if (ret == true)
                    {
                        //是否删除人脸
                        List<mem_data> memberList = new List<mem_data>();
                        memberList.Add(MemberModel);
                        // BatchDeleteFace takes a list, so the single member is wrapped in one.
                        // The system log entry is written only when the returned count is above
                        // zero, while the success message shows either way.
                        int iCount = FaceDeviceManagerment.BatchDeleteFace(memberList);
                        if (iCount > 0)
                        {
                            LogManager.SystemLogger.InsertLoggerToSystem("系统设置", "会员照片删除成功", 0);
                        }

                        MessageBoxHelper.Show("删除成功！", "提示");

                        //记录删除会员日志
                        string strLogDesc = string.Format("操作人：{0}，工号：{1}，在【会员档案】中删除了会员：{2}, {3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, MemberModel.v_no, MemberModel.v_name);
                        LogManager.SystemLogger.InsertLoggerToSystem("操作日志", strLogDesc, 0);

                        //同步删除远程服务器上的会员档案和余额
                        WebServiceManager.Instance.DeleteBossMemberProfile(MemberModel.v_no);
                        //刷新数据
                        this.initMemberInfoTable();
                    }
                }
            }
        }

        /// <summary>
        /// 会员制卡
        /// </summary>
        private void btnDimission_Click(object sender, RoutedEventArgs e)
        {
            // Card making is offered only to members whose card status is 0. The dialog opens in
            // MakeCard mode with the up/down delegate, so it can step to neighbouring rows.
            if (this.DataGridMemInfo.SelectedItem != null)
            {
                mem_data memberModel = this.DataGridMemInfo.SelectedItem as mem_data;
                if (memberModel == null)
                    return;

                if (memberModel.i_card_status == 0)
                {
                    MemberAddWindow memberAdd = new MemberAddWindow(memberModel.v_no, EMemberOperate.MakeCard, memberModel.v_card_no);
                    memberAdd.delegateButtonUpDown = delegateButtonUpDown;
                    memberAdd.Owner = this;
                    memberAdd.ShowDialog();
                    this.initMemberInfoTable();
                    //添加制卡日志
                    string strLogDesc = string.Format("操作人：{0}，工号：{1}，在【会员档案管理】中进行了会员制卡",
                        PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    // The log entry is written after the dialog closes, whether or not a card was
                    // actually made in it.
                    LogManager.SystemLogger.InsertLoggerToSystem("操作日志", strLogDesc, 0);
                }
                else
                {
                    MessageBoxHelper.Show("非未制卡会员档案，不能制卡！", "提示");
                }
            }
            else
            {
                MessageBoxHelper.Show("请选择需要制卡的会员", "提示");
            }
        }

        /// <summary>
        /// 重置制卡可用密码
        /// </summary>
        private void btnResetMakeCard_Click(object sender, RoutedEventArgs e)
        {
            // The special password dialog comes before any other check. The handler stops unless
            // m_bPwdPass is set, even when no member is selected.
            SpecialPwdWindow specialPwdWindow = new SpecialPwdWindow();
            specialPwdWindow.Owner = PublicVariables.CurrentWindow;
            specialPwdWindow.ShowDialog();
            if (!specialPwdWindow.m_bPwdPass)
                return;
    
            if (this.DataGridMemInfo.SelectedItem == null)
            {
                MessageBoxHelper.Show("请选择需要重置的会员档案", "提示");
                return;
            }
            if (!MessageBoxHelper.ShowAsk("是否确认重置？","提示"))
                return;

            mem_data memberModel = this.DataGridMemInfo.SelectedItem as mem_data;
            if (!MemberManager.IsWebMemberInfo(ref memberModel))
                return;

            if (memberModel == null)
                return;
            // A reset puts the card status back to 0 and clears the inlay number on the in-memory
            // model, which the updates below persist.
            memberModel.i_card_status = 0;
            memberModel.v_inlay_no = "";
            bool ret = false;
            // With uploading allowed, the server update decides success, and a failure shows the
            // server message and stops before any local write. Without it, the local update runs
            // here.
            if (WebServiceManager.Instance.isAllowUpload())
            {
                string strMsg = "";
                ret = WebServiceManager.Instance.UpdateWebMemberInfoCardStatus(memberModel, null, ref strMsg);
                if (ret == false)
                {
                    MessageBoxHelper.Show(strMsg, "提示");
                    return;
                }
            }
            else
            {
                ret = MemberProfileManager.Instance.UpdateMemInfo(memberModel);
            }        
            MemberProfileManager.Instance.UpdateMemInfo(memberModel);
            // Pushes the changed member to the boss service by card number.
            WebServiceManager.Instance.UpdateBossWebMemberInfo(memberModel.v_card_no);

            //插入会员明细
            string strRecordDesc = "会员编号:" + memberModel.v_card_no + "清除密码操作";
            // The operation record is added through an open context, and SaveChanges commits it
            // before the context is disposed.
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                MemberManager.Instance.addMemberOperatorRecord(memberModel, MemberProfileManager.MemberOperationType.MemberOperationTypeFabrication, conn, 0, strRecordDesc, 0, 0, 0, 0);
                conn.SaveChanges();
            }

            MessageBoxHelper.Show("重置成功！", "提示");
            //记录操作日志
            string strLogDesc = string.Format("操作人：{0}，工号：{1}，在【会员档案管理】中重置了会员：{2}的制卡可用密码 {3}", 
                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, memberModel.v_no, memberModel.v_name);
            LogManager.SystemLogger.InsertLoggerToSystem("会员档案", strLogDesc, 0);
            this.initTypeTreeView();
            this.initMemberInfoTable();
        }

        /// <summary>
        /// 会员开卡
        /// </summary>
        private void btnOpenCard_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataGridMemInfo.SelectedItem != null)
            {
                mem_data memInfo = this.DataGridMemInfo.SelectedItem as mem_data;
                if (memInfo == null)
                    return;
                //会员开卡
                if (memInfo.i_card_status == (int)MemberProfileManager.MemberCardStatus.MemberCardStatusHaveCard)
                {
                    MemberAddWindow memberAdd = new MemberAddWindow(memInfo.v_no, EMemberOperate.SendCard, memInfo.v_card_no);
                    memberAdd.delegateButtonUpDown = delegateButtonUpDown;
                    memberAdd.Owner = this;
                    memberAdd.ShowDialog();
                    this.initMemberInfoTable();
                    //添加开卡日志
                    string strLogDesc = string.Format("操作人：{0}，工号：{1}，会员开卡，会员编号：{2}", 
                        PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, memInfo.v_card_no);
                    LogManager.SystemLogger.InsertLoggerToSystem("操作日志", strLogDesc, 0);

                    // The SMS notice uses the same memInfo object that was taken from the grid. It
                    // is sent only if that object shows status 1, card status 2, no SMS sent yet
                    // and a nonempty mobile number.
                    if (memInfo.i_status == 1 && memInfo.i_card_status == 2 
                        && memInfo.i_send_sms == 0 && !string.IsNullOrEmpty(memInfo.v_mobile)) {
                        List<mem_data> modelist = new List<mem_data>();
                        modelist.Add(memInfo);
                        SMSFunctionManager.SendSMSNofityForSendCard(modelist);
                    }
                }
                else
                {
                    MessageBoxHelper.Show("非正常会员档案，不能开卡！", "提示");
                }
            }
            else
            {
                MessageBoxHelper.Show("请选择需要会员开卡的会员", "提示");
            }
        }

        /// <summary>
        /// 会员充值赠送
        /// </summary>
        private void btnMemberChongzhi_Click(object sender, RoutedEventArgs e)
        {
            // A setting value of "1" opens the charge window with gifts. Any other value, empty
            // included, opens the plain charge window. Both windows are owned by
            // PublicVariables.CurrentWindow, not by this window.
            string strSetting = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song);
            if (strSetting == "1")
            {
                MemberChargeNewWindow window = new MemberChargeNewWindow();
                window.Owner = PublicVariables.CurrentWindow;
                window.ShowDialog();
            }
            else
            {
                MemberChargeWindow window = new MemberChargeWindow();
                window.Owner = PublicVariables.CurrentWindow;
                window.ShowDialog();
            }
        }

        /// <summary>
        /// 设置登录密码
        /// </summary>
        private void btnSetPassword_Click(object sender, RoutedEventArgs e)
        {
            // The password dialog opens only for a selected mem_data that passes the store check.
            // No table reload follows.
            if (this.DataGridMemInfo.SelectedItem != null)
            {
                mem_data memberModel = this.DataGridMemInfo.SelectedItem as mem_data;

                if (memberModel != null)
                {
                    //判断是否本门店会员
                    if (!MemberManager.IsWebMemberInfo(ref memberModel))
                        return;
                    MemberSetPasswordWindow window = new MemberSetPasswordWindow(memberModel);
                    window.Owner = this;
                    window.ShowDialog();
                }
            }
            else
            {
                MessageBoxHelper.Show("请选择需要重置密码的会员", "提示");
            }
        }

        /// <summary>
        /// Rebuilds the type tree and reloads the table with the current keyword, type and status
        /// filters.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            initTypeTreeView();
            this.initMemberInfoTable();
        }

        /// <summary>
        /// 重复会员数据
        /// </summary>
        private void btnRepeat_Click(object sender, RoutedEventArgs e)
        {
            // After the duplicate dialog closes, both the tree and the table are rebuilt, as after
            // type management.
            RepeatDataWindow window = new RepeatDataWindow();
            window.Owner = this;
            window.ShowDialog();
            initTypeTreeView();
            this.initMemberInfoTable();
        }

        /// <summary>
        /// 卡状态切换
        /// </summary>
        private void cbxCardStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every status change reloads the table. initMemberInfoTable turns the combo's index
            // into the status code.
            this.initMemberInfoTable();
        }

        /// <summary>
        /// 导出
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Exports whatever allMemberList held from the last completed load, so the file
            // follows the filters of that load.
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Excel Files(*.xlsx)|*.xlsx;";
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            // The static exporter is bound to the delegate type so BeginInvoke can run it on a
            // thread-pool thread. The delegate itself is passed as the async state so callback can
            // call EndInvoke on it.
            ExportMemberInfo memberFunc = MemberManager.memberExportToExcel;

            if (memberFunc != null)
            {
                //导出
                IsBusyVisibility = System.Windows.Visibility.Visible;
                // Returns at once and leaves the busy indicator up while the export runs.
                memberFunc.BeginInvoke(dialog.FileName, allMemberList, callback, memberFunc);
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
        #endregion

        #region === 业务逻辑方法（Business Logic Methods） ===
        /// <summary>
        /// 初始化会员档案信息表格
        /// </summary>
        private void initMemberInfoTable()
        {
            // The status is the combo's index minus one. Index 0 ("all") gives -1, index 1 gives
            // 0, and index 4 gives 3. While nothing is selected it stays 0.
            int i_status = 0;
            if (this.cbxCardStatus.SelectedValue != null)
            {
                i_status = this.cbxCardStatus.SelectedIndex - 1;
            }
            //查询会员编号
            string strKeyWord = tbMemberKeyWord.Text.Trim();
            // The keyword, type and status are copied into locals on the UI thread, because the
            // background delegate must not touch WPF controls.
            string strMemberType_no = lastMemberType_no;
            // The delegate below is started with BeginInvoke at the end of this method, which
            // queues it on a thread-pool thread. This method therefore returns before any data
            // arrives.
            IsBusyVisibility = System.Windows.Visibility.Visible;

            // 在UI线程外执行重量级操作
            Action actionThread = new Action(() =>
            {
                // There are four query paths: no keyword and no type, type only, keyword only, or
                // both. Every path also passes the status.
                if (string.IsNullOrEmpty(strKeyWord))
                {
                    if (strMemberType_no == null || string.IsNullOrEmpty(strMemberType_no))
                    {
                        allMemberList = MemberProfileManager.Instance.getZLListByStatus(i_status);
                    }
                    else
                    {
                        allMemberList = MemberProfileManager.Instance.getZLModelListByLxNo(strMemberType_no, i_status);
                    }
                }
                else
                {
                    if (strMemberType_no == null || string.IsNullOrEmpty(strMemberType_no))
                    {
                        allMemberList = MemberProfileManager.Instance.getZLModelListByKey(strKeyWord, i_status);
                    }
                    else
                    {
                        allMemberList = MemberProfileManager.Instance.getZLModelListByKeyAndTypeNo(strKeyWord, i_status, strMemberType_no);
                    }
                }

                // Drops deleted, web-shop and repeat members. The null and empty guard keeps Where
                // from running on a null query result.
                if (allMemberList != null && allMemberList.Count > 0)
                {
                    allMemberList = allMemberList.Where(e => e.i_delete != 1 && e.i_web_shop == 0 && e.i_repeat == 0).ToList();
                }
                //根据会员生日时间获取会员生日提醒
                if (m_IsMemBrithdayRemind)
                {
                    string strTime = DateTime.Now.ToString("MM-dd");
                    // The birthday filter compares only the month and day against today's, so a
                    // birthday matches every year. A value that Convert.ToDateTime cannot parse
                    // throws on this background thread.
                    allMemberList = allMemberList.Where(e => string.IsNullOrEmpty(e.v_yl_birthday) == false
                        && Convert.ToDateTime(e.v_yl_birthday).ToString("MM-dd") == strTime).ToList<mem_data>();
                }
                //根据会员卡有效期提醒
                if (m_IsMemValidityRemind)
                {
                    // The reminder days default to 0 when the setting is empty or not an integer,
                    // because TryParse leaves 0 on failure.
                    int i_Rimenddays = 0;
                    string strSetFormatValue = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_expired_reminder_days);
                    if (!string.IsNullOrEmpty(strSetFormatValue))
                    {
                        int.TryParse(strSetFormatValue, out i_Rimenddays);
                    }
                    // A member matches when its expiry minus the reminder days is on or before
                    // today. With 7 days and an expiry on the 20th, it matches from the 13th on.
                    // Already expired cards also match, because the test has no lower bound.
                    allMemberList = allMemberList.Where(e => e.i_qyyxq == 1
                        && (e.t_youxiao_time.HasValue && e.t_youxiao_time.Value.AddDays(-i_Rimenddays) <= DateTime.Today)).ToList<mem_data>();
                }

                // Time items, coupons and types are each loaded once for all members and then
                // matched in memory, per member, inside the loop.
                List<mem_items_time_data> memTimeList = MemberProfileManager.Instance.GetModelListItemsTimeData();
                List<mem_discount_coupon> memCouponList = MemberProfileManager.Instance.GetMemDiscountCouponList();
                List<mem_type> memTypeList = MemberProfileManager.Instance.GetAllLxModelList();
                // Each derived value is written back only when it differs from what the member row
                // holds, so rows that already agree cause no update.
                foreach (mem_data memberDataModel in allMemberList)
                {
                    List<mem_items_time_data> itemsList = memTimeList.Where(e => e.v_hy_no == memberDataModel.v_no).ToList<mem_items_time_data>();
                    if (itemsList != null && itemsList.Count > 0)
                    {
                        // Sums the member's item times. Items of 5 and 3 give 8, so a row holding
                        // 6 becomes 8 and UpdateMemTimes saves it. Members with no items keep
                        // their stored total.
                        int i_total_time = itemsList.Sum(e => e.i_total_time.Value);
                        if (memberDataModel.i_total_time != i_total_time)
                        {
                            memberDataModel.i_total_time = i_total_time;
                            MemberProfileManager.Instance.UpdateMemTimes(memberDataModel);
                        }
                    }

                    var memCouponList1 = memCouponList.Where(e => e.v_mem_card_no == memberDataModel.v_card_no).ToList();
                    if (memCouponList1 != null && memCouponList1.Count > 0)
                    {
                        // The coupon amounts matched by card number are summed and converted with
                        // ConvertObjectToInt. A member without coupons keeps its stored total.
                        int i_total_amount = (memCouponList1.Sum(e => e.f_amount.Value)).ConvertObjectToInt();
                        if (memberDataModel.i_total_coupon_amount != i_total_amount)
                        {
                            memberDataModel.i_total_coupon_amount = i_total_amount;
                            MemberProfileManager.Instance.UpdateMemCouponTimes(memberDataModel);
                        }
                    }
                    //判断会员类型没了
                    mem_type memType1 = memTypeList.FirstOrDefault(e => e.v_no == memberDataModel.v_hy_lx_no);
                    // A member whose type no longer exists is left as it is. When the type exists
                    // under a different name, the stored type name is replaced and saved.
                    if (memType1 != null)
                    {
                        if (memberDataModel.v_hy_lx_name != memType1.v_name)
                        {
                            memberDataModel.v_hy_lx_name = memType1.v_name;
                            MemberProfileManager.Instance.UpdateMemInfo(memberDataModel);
                        }
                    }
                }

                //呈现渲染
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // This block runs on the UI thread through Dispatcher.BeginInvoke, because the
                    // grid and the totals text belong to that thread. It reads allMemberList after
                    // the background work has replaced it.
                    this.DataGridMemInfo.AutoGenerateColumns = false;
                    this.DataGridMemInfo.ItemsSource = allMemberList;
                    int total = allMemberList.Count();
                    int notActivationCount = allMemberList.ToList().Where(e => e.i_status == 0).Count();
                    // The balance total is formatted with "#,##0.00", so 12345.5 shows as
                    // "12,345.50".
                    string totalMoney = allMemberList.Sum(e => e.f_total_money.Value).ToString("#,##0.00");
                    int totalTimes = allMemberList.Sum(e => e.i_total_time.Value);
                    int totalCountponTimes = allMemberList.Sum(e => e.i_total_coupon_amount.Value);
                    this.memTotalNum.Text = string.Format("会员档案数量：{0}，已开卡数量：{1}，未开卡数量：{2}，总余额：{3}，余次：{4}，卡券次数：{5}", 
                        total, notActivationCount, notActivationCount, totalMoney, totalTimes, totalCountponTimes);
                    // Collapsing the indicator last keeps it up until both the grid and the totals
                    // are in place.
                    IsBusyVisibility = System.Windows.Visibility.Collapsed;
                }));
            });
            //异步模式
            actionThread.BeginInvoke(null, null);
        }

        //不用triggers处理，用这个事件
        private void DataGridMemInfo_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Editing starts only for a selected mem_data whose card number
            // MemberManager.SelectWebMemberInfo accepts.
            if (this.DataGridMemInfo.SelectedItem == null)
            {
                return;
            }

            mem_data MemberModel = this.DataGridMemInfo.SelectedItem as mem_data;
            if (MemberModel == null)
                return;

            string v_no = MemberModel.v_no;

            //判断是否本门店会员
            if (!MemberManager.SelectWebMemberInfo(MemberModel.v_card_no, 1,true))
                return;

            // Opens in EditorMember mode with the up/down delegate, then reloads the table after
            // the dialog closes.
            MemberAddWindow form = new MemberAddWindow(v_no, EMemberOperate.EditorMember,MemberModel.v_card_no);
            form.delegateButtonUpDown = delegateButtonUpDown;
            form.Owner = this;
            form.ShowDialog();
            this.initMemberInfoTable();
        }

        /// <summary>
        /// 会员卡剩余次数详情
        /// </summary>
        private void hyRemainTimeDetail_Click(object sender, RoutedEventArgs e)
        {
            // The store check runs before the null and zero test. The detail window opens only for
            // a member whose i_total_time is above zero.
            mem_data memberModel = this.DataGridMemInfo.SelectedItem as mem_data;
            //判断是否本门店会员
            if (!MemberManager.IsWebMemberInfo(ref memberModel))
                return;
            if (memberModel == null || memberModel.i_total_time <= 0)
            {
                return;
            }
            MemberTimeInfoWindow formMemberTimeInfoWindow = new MemberTimeInfoWindow();
            formMemberTimeInfoWindow.memDataModel = memberModel;
            formMemberTimeInfoWindow.Owner = this;
            formMemberTimeInfoWindow.ShowDialog();
        }

        /// <summary>
        /// 会员卡卡券详情
        /// </summary>
        private void hyRemainCouponDetail_Click(object sender, RoutedEventArgs e)
        {
            // This follows the same order as the time detail, but it is gated on
            // i_total_coupon_amount being above zero.
            mem_data memberModel = this.DataGridMemInfo.SelectedItem as mem_data;
            //判断是否本门店会员
            if (!MemberManager.IsWebMemberInfo(ref memberModel))
                return;

            if (memberModel == null || memberModel.i_total_coupon_amount <= 0)
            {
                return;
            }
            MemberCouponInfoWindow formMemberCouponInfoWindow = new MemberCouponInfoWindow();
            formMemberCouponInfoWindow.memDataModel = memberModel;
            formMemberCouponInfoWindow.Owner = this;
            formMemberCouponInfoWindow.ShowDialog();
        }

        /// <summary>
        /// 会员档案类型树菜单事件
        /// </summary>
        private void advTreeMemberType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // No tree selection, or a selected item without a Tag, clears the type filter. An item
            // whose Tag holds a mem_type filters by its v_no. Every change reloads the table.
            if (advTreeMemberType.SelectedItem == null)
            {
                lastMemberType_no = "";
            }
            else
            {
                TreeViewItem selItem = advTreeMemberType.SelectedItem as TreeViewItem;
                if (selItem != null)
                {
                    if (selItem.Tag == null)
                    {
                        lastMemberType_no = "";
                    }
                    else
                    {
                        mem_type model = selItem.Tag as mem_type;
                        lastMemberType_no = model.v_no;
                    }
                }
            }
            this.initMemberInfoTable();
        }
        #endregion

        #region === 辅助方法（Helper Methods） ===
        /// <summary>
        /// 初始化卡状态
        /// </summary>
        private void InitCardStatusData()
        {
            // The order of these items matters: initMemberInfoTable uses SelectedIndex - 1 as the
            // status, so the six entries map to -1 through 4.
            this.cbxCardStatus.Items.Add("全部");
            this.cbxCardStatus.Items.Add("未开卡");
            this.cbxCardStatus.Items.Add("正常");
            this.cbxCardStatus.Items.Add("挂失");
            this.cbxCardStatus.Items.Add("毕业");
            this.cbxCardStatus.Items.Add("离职");
            // Index 0 is the "all" entry, which the table query receives as status -1.
            this.cbxCardStatus.SelectedIndex = 0;
        }

        /// <summary>
        /// 初始化会员类型树
        /// </summary>
        private void initTypeTreeView()
        {
            try
            {
                // A null type list leaves the existing tree items in place, while an empty list
                // clears them and adds nothing.
                List<mem_type> memTypeList = MemberProfileManager.Instance.GetAllLxModelList();
                if (memTypeList == null)
                    return;

                // memTypeTreeView is cleared and refilled on each call. Each child carries its
                // mem_type in Tag, which the selection handler reads.
                memTypeTreeView.Items.Clear();
                foreach (mem_type memType in memTypeList)
                {
                    TreeViewItem item = new TreeViewItem();
                    item.Header = memType.v_name;
                    item.Tag = memType;
                    memTypeTreeView.Items.Add(item);
                }
                memTypeTreeView.IsExpanded = true;
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the outer
                // message, and also passes the full exception. The user sees nothing.
                string strError = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(DataMaintainanceWindow), "初始化会员类型失败：" + strError, ex);
            }
        }

        /// <summary>
        /// When uploading is allowed, the remote profile is deleted first. A remote failure shows
        /// the server message and returns false before the local delete, so the local record
        /// remains. Otherwise the result of zlDeleteByNo is returned.
        /// </summary>
        private bool DeleteMemberInfo(string strMemberNo, string strMemberCard, bool isDelIO_TU_SCAN)
        {
            bool flag = true;
            if (WebServiceManager.Instance.isAllowUpload())
            {
                string strMsg = "";
                flag = WebServiceManager.Instance.DeleteMemberProfile(strMemberNo, ref strMsg);
                if (flag == false)
                {
                    MessageBoxHelper.Show(strMsg, "提示");
                    return false;
                }
            }
            flag = MemberProfileManager.Instance.zlDeleteByNo(strMemberNo, strMemberCard);
            return flag;
        }

        /// <summary>
        /// 会员档案导出
        /// </summary>
        private void btnPwdReset_Click(object sender, RoutedEventArgs e)
        {
            // Despite the handler's name, this opens ExportMemberWindow with the current type
            // filter and reloads the table afterwards.
            ExportMemberWindow window = new ExportMemberWindow(lastMemberType_no);
            window.Owner = this;
            window.ShowDialog();
            this.initMemberInfoTable();
        }

        /// <summary>
        /// 根据关键字查询会员档案
        /// </summary>
        private void tbMemberKeyWord_Search(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {
            // Searching reloads from the store with the trimmed keyword, together with the current
            // type and status filters.
            this.initMemberInfoTable();
        }

        /// <summary>
        /// 在已加载的会员档案中定位关键字匹配的会员
        /// </summary>
        private void btnLocateMember_Click(object sender, RoutedEventArgs e)
        {
            // Searches only the loaded list, not the store. The trimmed keyword is matched as a
            // substring of number, name, mobile, telephone or ID card, with null fields treated as
            // empty. An empty keyword matches every row, so the first row is selected.
            string strKeyWord = tbMemberKeyWord.Text.Trim();
            List<mem_data> models = allMemberList.Where(item => (item.v_no ?? "").Contains(strKeyWord) || (item.v_name ?? "").Contains(strKeyWord)
                || (item.v_mobile ?? "").Contains(strKeyWord) || (item.v_telephone ?? "").Contains(strKeyWord) || (item.v_id_card ?? "").Contains(strKeyWord)).ToList<mem_data>();
            if (models == null || models.Count == 0)
            {
                return;
            }

            // The match's position in allMemberList is used as the grid index, which relies on the
            // grid's Items keeping the same order as that list.
            int index = allMemberList.IndexOf(models[0]);
            this.DataGridMemInfo.SelectedItem = this.DataGridMemInfo.Items[index];
        }

        /// <summary>
        /// Matches MemberManager.memberExportToExcel: it takes a file path and the member list and
        /// returns a count, which callback treats as success when it is above zero.
        /// </summary>
        private delegate int ExportMemberInfo(string str, List<mem_data> memberList);

        delegate void RunOnUIThread(object[] state, int index);

        /// <summary>
        /// Runs on a thread-pool thread when the export ends. EndInvoke returns the count, or
        /// rethrows any exception the export threw. The UI work is then marshalled with
        /// Dispatcher.Invoke.
        /// </summary>
        private void callback(IAsyncResult result)
        {
            ExportMemberInfo act = result.AsyncState as ExportMemberInfo;
            int ret = act.EndInvoke(result);
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (ret > 0)
                {
                    IsBusyVisibility = System.Windows.Visibility.Collapsed;
                    MessageBoxHelper.Show("导出成功", "提示");
                    string strOutput = string.Format("会员档案导出成功");
                    LogManager.SystemLogger.InsertLoggerToSystem("会员档案", strOutput, 0);
                }
            }));
        }

        /// <summary>
        /// 群发短信
        /// </summary>
        private void btnGroupSendSms_Click(object sender, RoutedEventArgs e)
        {
            // Only the current SelectedItem is added, and only when it has a nonempty mobile
            // number. Other rows in a multi-selection are not added, and with no selection nothing
            // is added before the dialog opens.
            SmsGroupSendsWindow form = new SmsGroupSendsWindow();
            if (DataGridMemInfo.SelectedItem != null && DataGridMemInfo.SelectedItems.Count > 0)
            {
                mem_data modelTemp = this.DataGridMemInfo.SelectedItem as mem_data;
                if (modelTemp != null && modelTemp.v_mobile != null && modelTemp.v_mobile.Length > 0)
                {
                    form.m_allGroupSendMemberContacts.Add(modelTemp);
                }
            }

            form.Owner = this;
            form.ShowDialog();
        }
        #endregion
    }
}
