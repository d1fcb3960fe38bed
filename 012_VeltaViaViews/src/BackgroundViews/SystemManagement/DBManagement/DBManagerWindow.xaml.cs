/*
 * Backs a maintenance window that deletes member profiles, consumption bills, member records and
 * inventory flow data, shows disk usage for the database, application and system drives, and
 * recomputes member accumulated time. Loading runs InitDataConfig, which seeds the date pickers,
 * member types and checkbox handlers, then InitSystemMonitoringInformation, which fills the disk
 * gauges and reloads the stored alert settings. Each destructive button first compares its
 * password box with today's date written as yyyyMMdd, then calls the member, system-data or
 * inventory managers. Member and bill clearing also upload a JSON description of the criteria and
 * write a system log. Bill clearing runs on a background task and returns to the UI through the
 * dispatcher, while the goods query fills GoodsInfoDatas and the shared lsIDs list that per-goods
 * inventory clearing reads afterwards.
 */
#region using...

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using FenteTia.Controls;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.Log;
using ElmeVia.Modules.MarketingTimeHelper;
using ElmeVia.Modules.MemberManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.InventoryManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using System.Windows.Threading;
using Win32API = VeltaVia.Modules.Common.Win32API;
using QuaviNex.ZenrarenMemLocalServiceProxy;

#endregion

namespace VeltaVia.Views.BackgroundViews.SystemManagement.DBManagement
{
    /// <summary>
    /// DBManagerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DBManagerWindow
    {
        /// <summary>
        /// Backing field for MemTypeList; the constructor puts an empty list here before the XAML
        /// is built, and InitDataConfig later replaces it.
        /// </summary>
        private List<mem_type> _memTypeList;

        /// <summary>
        /// Member types offered in comboBoxMemberType. The setter raises a change notification, so
        /// bindings against this window, which is its own DataContext, pick up the list that
        /// InitDataConfig loads.
        /// </summary>
        public List<mem_type> MemTypeList
        {
            get { return _memTypeList; }
            set
            {
                _memTypeList = value;
                OnPropertyChanged("MemTypeList");
            }
        }

        /// <summary>
        /// Backing field for the inventory quantity rows; it stays null until the first goods query
        /// runs.
        /// </summary>
        private ObservableCollection<ElmeVia.Models.Model.InventoryReportModel> _goodsInfoDatas;

        /// <summary>
        /// Rows for the inventory quantity grid. QueryGoodsInfos assigns a fresh collection on
        /// every query, and this setter's notification rebinds the grid to it before any rows are
        /// added.
        /// </summary>
        public ObservableCollection<ElmeVia.Models.Model.InventoryReportModel> GoodsInfoDatas
        {
            get { return _goodsInfoDatas; }
            set
            {
                _goodsInfoDatas = value;
                OnPropertyChanged("GoodsInfoDatas");
            }
        }

        #region InitialControls...其他控件初始化...
        /// <summary>
        /// Both lists are created before InitializeComponent, so nothing built from the XAML sees
        /// them as null. lsIDs is assigned here even though its declaration sets null, because
        /// field initializers run before this body. DataContext is set last so bindings resolve
        /// against this window.
        /// </summary>
        public DBManagerWindow()
        {
            MemTypeList = new List<mem_type>();
            lsIDs = new List<int>();
            InitializeComponent();
            DataContext = this;
        }
        /// <summary>
        /// Order matters: InitDataConfig sets up the clearing controls and hooks the time-filter
        /// checkbox first, and only then are the disk gauges and stored alert settings loaded.
        /// </summary>
        private void DBManagerWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            InitDataConfig();
            InitSystemMonitoringInformation();
        }
        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitDataConfig()
        {
            // Checking the all-data radio runs its Checked handler, which disables every member
            // criterion input until another radio is chosen.
            rbMemberClearAll.IsChecked = true;

            //初始化会员账单时间
            DateTime startday = DateTime.Today.AddDays(-1);
            // The bill range defaults to all of yesterday through the end of today: start is
            // yesterday at 00:00:00 and end is today at 23:59:59, a span of 48 hours minus one
            // second.
            DateTime startTime = new DateTime(startday.Year, startday.Month, startday.Day, 0, 0, 0);
            dateBllStart.SelectedDateTime = startTime;

            DateTime endday = DateTime.Today;
            DateTime endTime = new DateTime(endday.Year, endday.Month, endday.Day, 23, 59, 59);
            endBllStart.SelectedDateTime = endTime;

            // The member-clearing date range gets the same default of yesterday at midnight
            // through today at 23:59:59.
            DateTime startdayInput = DateTime.Today.AddDays(-1);
            DateTime startTimeInput = new DateTime(startdayInput.Year, startdayInput.Month, startdayInput.Day, 0, 0, 0);
            dtInputStart.SelectedDateTime = startTimeInput;

            DateTime endDayInput = DateTime.Today;
            DateTime endTimeInput = new DateTime(endDayInput.Year, endDayInput.Month, endDayInput.Day, 23, 59, 59);
            dtInputEnd.SelectedDateTime = endTimeInput;

            // The member record range starts as today at midnight through now. Both ends then pass
            // through MarketingTime.GetMarketingTime, with true for the start and false for the
            // end.
            dateRecordStart.SelectedDateTime = DateTime.Today;
            dateRecordEnd.SelectedDateTime = DateTime.Now;

            dateRecordStart.SelectedDateTime = MarketingTime.GetMarketingTime(dateRecordStart.SelectedDateTime, true);
            dateRecordEnd.SelectedDateTime = MarketingTime.GetMarketingTime(dateRecordEnd.SelectedDateTime, false);


            // Member types are reloaded from the profile manager. The first one is selected only
            // when the list is non-empty, so an empty list leaves the combo box with no selection
            // and type-based deletion is skipped later.
            MemTypeList = MemberProfileManager.Instance.GetAllLxModelList();
            if (MemTypeList.Count > 0)
            {
                comboBoxMemberType.SelectedIndex = 0;
            }

            // Placeholder texts for the balance and points inputs used by the criterion-based
            // member deletes.
            txtMonery.PlaceHolder = "范围";
            txtJiFen.PlaceHolder = "0";

            // The inventory range defaults to the seven days up to the current moment, keeping the
            // current time of day at both ends.
            dateStartInventory.SelectedDateTime = DateTime.Now.AddDays(-7);
            dateEndInventory.SelectedDateTime = DateTime.Now;

            // The member record tab is made visible only when the web service reports that upload
            // is not allowed; otherwise it keeps the visibility set in the markup.
            if (!WebServiceManager.Instance.isAllowUpload())
            {
                tabItemMemberRecord.Visibility = Visibility.Visible;
            }

            // The handlers are attached only at load, so the record pickers keep their enabled
            // state from the markup until the user first toggles the checkbox.
            tzxCheckBoxTimeSelect.Checked += tzxCheckBoxTimeSelect_Checked;
            tzxCheckBoxTimeSelect.Unchecked += tzxCheckBoxTimeSelect_Unchecked;
        }

        /// <summary>
        /// Turning the time filter off disables the record date pickers. tzxButtonClearMemberRecord
        /// then uses the DeleteMemRecord overload without dates.
        /// </summary>
        void tzxCheckBoxTimeSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            dateRecordStart.IsEnabled = false;
            dateRecordEnd.IsEnabled = false;
        }

        /// <summary>
        /// Turning the time filter on enables the record pickers, and their range is then validated
        /// and passed to the dated DeleteMemRecord overload.
        /// </summary>
        void tzxCheckBoxTimeSelect_Checked(object sender, RoutedEventArgs e)
        {
            dateRecordStart.IsEnabled = true;
            dateRecordEnd.IsEnabled = true;
        }

        private void tzxButtonExRecoveryMemberData_OnClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 按条件删除会员信息
        /// </summary>
        private void btnClearMemberData_OnClick(object sender, RoutedEventArgs e)
        {
            // The operation password must equal the current local date formatted as yyyyMMdd, and
            // surrounding spaces in the entered text are trimmed first. On a mismatch nothing is
            // deleted, uploaded or logged, and focus returns to the box.
            if (txtMemberPWD.Password.Trim() == DateTime.Now.ToString("yyyyMMdd"))
            {
                string strmsg = "清除会员资料数据：";

                // iType also decides which criterion keys are added to the upload dictionary
                // further down.
                int iType = 0;//0：[全部]1：[指定日期]2：[会员类型]3：[金额]4：[积分]

                // The radio buttons are tested in this order, so the first checked one decides the
                // mode.
                if (rbMemberClearAll.IsChecked.GetValueOrDefault())
                {
                    strmsg += "全部数据";
                    iType = 0;

                    // All profiles are fetched and passed on only when the list is non-null and
                    // non-empty.
                    List<mem_data> ls = MemberProfileManager.Instance.getAllZLList();
                    if (ls != null && ls.Count > 0)
                    {
                        ExecZLList(ls);
                    }
                }
                else if (rbMemberClearByDate.IsChecked.GetValueOrDefault())
                {

                    iType = 1;
                    // An inverted range warns and returns before anything is deleted, uploaded or
                    // logged.
                    if (dtInputStart.SelectedDateTime > dtInputEnd.SelectedDateTime)
                    {
                        MessageBoxHelper.Warning("开始结束时间段不正确！");
                        return;
                    }
                    DateTime start = dtInputStart.SelectedDateTime;
                    DateTime end = dtInputEnd.SelectedDateTime;
                    strmsg += string.Format("指定日期数据({0}至{1})", start, end);
                    deleteWithTimes(start, end);
                }
                else if (rbMemberClearByType.IsChecked.GetValueOrDefault())
                {
                    // Convert.ToString turns a null selection into an empty string, so the message
                    // still names the type mode.
                    strmsg += string.Format("类型数据({0})",
                        Convert.ToString(comboBoxMemberType.SelectedValue));
                    iType = 2;
                    // A null selection skips deletion, and the upload below then carries only the
                    // type key.
                    if (comboBoxMemberType.SelectedValue != null)
                    {
                        deleteMemberListByMemberTypeNo(comboBoxMemberType.SelectedValue.ToString());
                    }
                }
                else if (rbMemberClearByMonery.IsChecked.GetValueOrDefault())
                {
                    strmsg += string.Format("余额数据({0})",
                        txtMonery.InputValue);
                    iType = 3;
                    // InputValue is passed as a decimal to the balance lookup; the matching rule
                    // itself lives in MemberProfileManager.
                    deleteMemberListByBalance(txtMonery.InputValue);
                }
                else if (rbMemberClearByJiFen.IsChecked.GetValueOrDefault())
                {
                    strmsg += string.Format("积分数据({0})",
                        txtJiFen.InputValue);
                    iType = 4;
                    deleteMemberListByJiFen(txtJiFen.InputValue);
                }

                // The payload always carries type, and only the chosen criterion is added. For
                // example, type 3 with a balance input of 12.5 gives type 3 and balance 12.50, and
                // dates are written as yyyy-MM-dd HH:mm:ss.
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("type", iType.ToString());
                if (iType == 1)
                {
                    dict.Add("startTime", dtInputStart.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                    dict.Add("endTime",
                        dtInputEnd.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                else if (iType == 2)
                {
                    if (comboBoxMemberType.SelectedValue != null)
                    {
                        dict.Add("mem_type", comboBoxMemberType.SelectedValue.ToString());
                    }
                }
                else if (iType == 3)
                {
                    dict.Add("balance", txtMonery.InputValue.ToString("F2"));
                }
                else if (iType == 4)
                {
                    // The custom format "0" writes the points value as a whole number, dropping
                    // the fractional part by rounding.
                    dict.Add("jifen", txtJiFen.InputValue.ToString("0"));
                }

                //上传资料到数据中心
                WebServiceManager.Instance.InitMemDataSync(JsonHelper.ToJson(dict));

                // The log line records the operator's name and number, the current time and the
                // message built above.
                string strLogMsg = string.Format("操作人：[{0}]编号：[{1}]操作日期：[{2}]  {3}",
                   PublicVariables.CurrentUser.v_name,
          PublicVariables.CurrentUser.v_no,
          System.DateTime.Now, strmsg);

                // The entry is written under the member deletion category, which bill clearing
                // below also uses.
                SystemLogger.InsertLoggerToSystem("删除-会员", strLogMsg);
            }
            else
            {
                MessageBoxHelper.Warning("请输入正确的操作密码");
                txtMemberPWD.Focus();
            }
        }

        /// <summary>
        /// Deletes each profile by its number and card number, then removes the same list from the
        /// web upload member records and shows a success message.
        /// </summary>
        private void ExecZLList(List<mem_data> ls)
        {
            bool bret = true;
            foreach (mem_data datemember in ls)
            {
                bret = MemberProfileManager.Instance.zlDeleteByNo(datemember.v_no, datemember.v_card_no);
            }
            MemberExportToExcel.DeleteWebUploadMemberList(ls);
            MessageBoxHelper.Warning("删除成功");
        }

        /// <summary>
        /// The four criterion helpers share one shape: fetch the matching profiles, hand a
        /// non-empty list to ExecZLList, then call DeleteWebUploadMemberList with the fetched list,
        /// which may be null or empty. This one selects profiles by creation date between start and
        /// end.
        /// </summary>
        private void deleteWithTimes(DateTime start, DateTime end)
        {
            List<mem_data> ls = MemberProfileManager.Instance.getMemberListByCreateDate(start, end);
            if (ls != null && ls.Count > 0)
            {
                ExecZLList(ls);
            }
            MemberExportToExcel.DeleteWebUploadMemberList(ls);
        }

        /// <summary>
        /// Same shape as deleteWithTimes, selecting profiles by the member type number taken from
        /// the combo box.
        /// </summary>
        private void deleteMemberListByMemberTypeNo(string strNo)
        {
            List<mem_data> ls = MemberProfileManager.Instance.getMemberListByMemberTypeNo(strNo);
            if (ls != null && ls.Count > 0)
            {
                ExecZLList(ls);
            }
            MemberExportToExcel.DeleteWebUploadMemberList(ls);
        }

        /// <summary>
        /// Same shape as deleteWithTimes, selecting profiles through getMemberListByBalance with
        /// the entered amount.
        /// </summary>
        private void deleteMemberListByBalance(decimal fMonery)
        {
            List<mem_data> ls = MemberProfileManager.Instance.getMemberListByBalance(fMonery);
            if (ls != null && ls.Count > 0)
            {
                ExecZLList(ls);
            }
            MemberExportToExcel.DeleteWebUploadMemberList(ls);
        }

        /// <summary>
        /// Same shape as deleteWithTimes, selecting profiles through getMemberListByJiFen with the
        /// entered value.
        /// </summary>
        private void deleteMemberListByJiFen(decimal fJiFen)
        {
            List<mem_data> ls = MemberProfileManager.Instance.getMemberListByJiFen(fJiFen);
            if (ls != null && ls.Count > 0)
            {
                ExecZLList(ls);
            }
            MemberExportToExcel.DeleteWebUploadMemberList(ls);
        }

        #region 会员数据清理...

        /// <summary>
        /// Each criterion radio enables only its own inputs and disables all the others; the
        /// all-data mode disables every input.
        /// </summary>
        private void rbMemberClearAll_Checked(object sender, RoutedEventArgs e)
        {
            dtInputStart.IsEnabled = dtInputEnd.IsEnabled = comboBoxMemberType.IsEnabled = txtMonery.IsEnabled = txtJiFen.IsEnabled = false;
        }

        /// <summary>
        /// The date mode enables both member date pickers, which btnClearMemberData then validates
        /// as a range.
        /// </summary>
        private void rbMemberClearByDate_Checked(object sender, RoutedEventArgs e)
        {
            dtInputEnd.IsEnabled = dtInputStart.IsEnabled = true;
            comboBoxMemberType.IsEnabled = txtMonery.IsEnabled = txtJiFen.IsEnabled = false;
        }

        private void rbMemberClearByType_Checked(object sender, RoutedEventArgs e)
        {
            comboBoxMemberType.IsEnabled = true;
            dtInputStart.IsEnabled = dtInputEnd.IsEnabled = txtMonery.IsEnabled = txtJiFen.IsEnabled = false;
        }

        private void rbMemberClearByMonery_Checked(object sender, RoutedEventArgs e)
        {
            txtMonery.IsEnabled = true;
            dtInputStart.IsEnabled = dtInputEnd.IsEnabled = comboBoxMemberType.IsEnabled = txtJiFen.IsEnabled = false;
        }

        private void rbMemberClearByJiFen_Checked(object sender, RoutedEventArgs e)
        {
            txtJiFen.IsEnabled = true;
            dtInputStart.IsEnabled = dtInputEnd.IsEnabled = comboBoxMemberType.IsEnabled = txtMonery.IsEnabled = false;
        }

        #endregion



        /// <summary>
        /// 对消费记录进行清理处理...
        /// </summary>
        private void tzxButtonClearBllData_OnClick(object sender, RoutedEventArgs e)
        {
            // Bill clearing uses the same date-as-password rule, here compared without trimming.
            if (txtBillPwd.Password != DateTime.Now.ToString("yyyyMMdd"))
            {
                MessageBoxHelper.Warning("请输入正确的操作密码");
                txtBillPwd.Focus();
                return;
            }

            // The range is checked only in date mode, the one RadioButwtonOnJob selects. The call
            // below passes type 1 when RadioButtonOnJob is unchecked and 0 when it is checked,
            // along with the employee-record flag and both picker values.
            if (RadioButwtonOnJob.IsChecked == true && dateBllStart.SelectedDateTime > endBllStart.SelectedDateTime)
            {
                MessageBoxHelper.Warning("开始结束时间段不正确！");
                return;
            }

            //  执行清理数据
            ExecBackupData(RadioButtonOnJob.IsChecked == false ? 1 : 0,
                          chkClearEmpComsData.IsChecked.Value, dateBllStart.SelectedDateTime, endBllStart.SelectedDateTime);
        }

        /// <summary>
        /// 清理消费数据
        /// </summary>
        /// <param name="type">0：全部数据 1：指定日期</param>
        /// <param name="bClearEmpConsumeRecord">是否额外清理员工消费记录</param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        private void ExecBackupData(int type, bool bClearEmpConsumeRecord, DateTime startTime, DateTime endTime)
        {
            // The mask is shown on the UI thread before the task starts, and each outcome inside
            // the task hides it again through the dispatcher.
            LoadingMask.Visibility = Visibility.Visible;
            LoadingMask.TextBlockShowText.Text = "正在清理数据，请稍候...";

            // The work runs on a task that is not awaited, so the click handler returns at once
            // and every control access inside goes through
            // Application.Current.Dispatcher.BeginInvoke.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    string strmsg = "清除消费记录数据：";
                    // The log message gains a note when employee consumption records are included
                    // in the clearing.
                    if (bClearEmpConsumeRecord)
                    {
                        strmsg += "(含员工消费记录)";
                    }

                    bool bret;
                    // type 0 deletes all bill data; any other value deletes by the given range.
                    if (type == 0)
                    {
                        bret = SystemDataManager.Instance.DeleteAllBllData(bClearEmpConsumeRecord);
                        strmsg += "全部数据";
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                        {
                            if (startTime > endTime)
                            {
                                LoadingMask.Visibility = Visibility.Collapsed;
                                MessageBoxHelper.Warning("开始结束时间段不正确！");
                            }
                        }));
                        // DeleteBllDataByDate receives the range taken from the pickers in the
                        // click handler, along with the employee-record flag.
                        bret = SystemDataManager.Instance.DeleteBllDataByDate(startTime, endTime, bClearEmpConsumeRecord);
                        strmsg += string.Format("指定日期数据({0}至{1})", startTime, endTime);
                    }

                    // Upload and logging happen only when the delete reports success. A false
                    // result just hides the mask and shows a failure message.
                    if (bret)
                    {
                        //写入消费记录中清理记录
                        Dictionary<string, string> dictUpload = new Dictionary<string, string>();
                        // The payload mirrors the member upload: type, the employee flag as 1 or
                        // 0, and for type 1 the range written as yyyy-MM-dd HH:mm:ss.
                        dictUpload.Add("type", type.ToString());
                        dictUpload.Add("IsClearEmpconsumeData", bClearEmpConsumeRecord ? "1" : "0");
                        if (type == 1)
                        {
                            dictUpload.Add("startTime", startTime.ToString("yyyy-MM-dd HH:mm:ss"));
                            dictUpload.Add("endTime", endTime.ToString("yyyy-MM-dd HH:mm:ss"));
                        }

                        //上传数据
                        WebServiceManager.Instance.InitOrderDataSync(JsonHelper.ToJson(dictUpload));

                        // BeginInvoke only queues this UI update, so the log entry below may be
                        // written before the message box appears.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                        {
                            LoadingMask.Visibility = Visibility.Collapsed;
                            MessageBoxHelper.Warning("清理成功");
                        }));

                        string strLogMsg = string.Format("操作人：[{0}]编号：[{1}]操作日期：[{2}]  {3}",
                            PublicVariables.CurrentUser.v_name,
                            PublicVariables.CurrentUser.v_no,
                            System.DateTime.Now, strmsg);
                        //写入系统日志
                        SystemLogger.InsertLoggerToSystem("删除-会员", strLogMsg);
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                        {
                            LoadingMask.Visibility = Visibility.Collapsed;
                            MessageBoxHelper.Warning("清理失败");
                        }));
                    }
                }
                catch (Exception)
                {
                    // Any exception is caught here: the mask is hidden, and no message is shown
                    // and no log is written.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        LoadingMask.Visibility = Visibility.Collapsed;
                    }));
                }
            });
        }

        /// <summary>
        /// 根据进销存清理类型设置控件可用性
        /// </summary>
        private void SetInventoryTypeControls(EInvType invType)
        {
            // Enables the date pickers only for Date and the warehouse combo only for Depot, while
            // All disables both. Any other enum value leaves the controls unchanged.
            switch (invType)
            {
                case EInvType.All:
                    dateStartInventory.IsEnabled = false;
                    dateEndInventory.IsEnabled = false;
                    cmbWareHourse.IsEnabled = false;
                    break;
                case EInvType.Date:
                    dateStartInventory.IsEnabled = true;
                    dateEndInventory.IsEnabled = true;
                    cmbWareHourse.IsEnabled = false;
                    break;
                case EInvType.Depot:
                    dateStartInventory.IsEnabled = false;
                    dateEndInventory.IsEnabled = false;
                    cmbWareHourse.IsEnabled = true;
                    break;
            }
        }

        private void btnClearInvertory_OnClick(object sender, RoutedEventArgs e)
        {
            // Inventory clearing uses the same date-as-password rule as the other clearing
            // buttons.
            if (txtInvPwd.Password != DateTime.Now.ToString("yyyyMMdd"))
            {
                MessageBoxHelper.Warning("请输入正确的操作密码");
                txtInvPwd.Focus();
                return;
            }

            bool bret = false;
            // With chkList checked, clearing is limited to the goods ids in lsIDs, which only
            // QueryGoodsInfos fills, so a search must run first. With it unchecked, data for all
            // goods is cleared.
            if (chkList.IsChecked.GetValueOrDefault())
            {
                if (lsIDs == null || lsIDs.Count == 0)
                {
                    MessageBoxHelper.Warning("清除指定商品进销存流水前请先选择商品");

                    return;
                }

                // If neither inventory radio is checked, bret stays false and the handler ends
                // without a message.
                if (radioAllInv.IsChecked.GetValueOrDefault())
                {
                    bret = SystemDataManager.Instance.DeleteAllInvDataForGoods(lsIDs);
                }
                else if (radioDateType.IsChecked.GetValueOrDefault())
                {

                    // An inverted range returns before any delete call, for both the listed-goods
                    // and all-goods paths.
                    if (dateStartInventory.SelectedDateTime > dateEndInventory.SelectedDateTime)
                    {
                        MessageBoxHelper.Warning("开始结束时间段不正确！");
                        return;
                    }

                    bret = SystemDataManager.Instance.DeleteGoodsInvDataByDate(lsIDs, dateStartInventory.SelectedDateTime,
                        dateEndInventory.SelectedDateTime);
                }
            }
            else
            {
                if (radioAllInv.IsChecked.GetValueOrDefault())
                {
                    bret = SystemDataManager.Instance.DeleteAllInvData();
                }
                else if (radioDateType.IsChecked.GetValueOrDefault())
                {
                    if (dateStartInventory.SelectedDateTime > dateEndInventory.SelectedDateTime)
                    {
                        MessageBoxHelper.Warning("开始结束时间段不正确！");
                        return;
                    }
                    bret = SystemDataManager.Instance.DeleteInvDataByDate(dateStartInventory.SelectedDateTime,
                        dateEndInventory.SelectedDateTime);
                }
            }

            // Only success is reported to the user.
            if (bret)
            {
                MessageBoxHelper.Warning("清理成功");
            }
        }

        /// <summary>
        /// 全部仓库类型
        /// </summary>
        private void radioAllInv_Checked(object sender, RoutedEventArgs e)
        {
            // The all-data mode disables the inventory date pickers.
            IsEnabledControlsDateTime(false);
        }

        /// <summary>
        /// The null check covers Checked events raised while the XAML is still loading, before
        /// dateEndInventory is assigned.
        /// </summary>
        private void IsEnabledControlsDateTime(bool IsEnabled)
        {
            if (dateEndInventory == null)
            {
                return;
            }
            dateEndInventory.IsEnabled = IsEnabled;
            dateStartInventory.IsEnabled = IsEnabled;
        }

        /// <summary>
        /// 日期类型
        /// </summary>
        private void radioDateType_Checked(object sender, RoutedEventArgs e)
        {
            // The date mode enables the inventory pickers, whose range btnClearInvertory validates
            // before deleting.
            IsEnabledControlsDateTime(true);
        }

        #endregion

        /// <summary>
        /// Recomputes each member's accumulated time from the item time rows and writes back any
        /// mismatch. For example, rows of 30 and 45 for a member sum to 75, so a stored 60 becomes
        /// 75 and is logged with 60 as the old value and 75 as the new one. Members are taken from
        /// getZLListByStatus(0), and all time rows are loaded once and then filtered in memory.
        /// </summary>
        private void BtnClearMemberRecord_OnClick(object sender, RoutedEventArgs e)
        {
            int iType = 0;
            StringBuilder sb = new StringBuilder();
            List<mem_data> lsmem = MemberProfileManager.Instance.getZLListByStatus(iType);
            List<mem_items_time_data> lsTimeData = MemberProfileManager.Instance.GetModelListItemsTimeData();
            bool bReflesh = false;
            sb.Append("会员累计时间处理-");
            foreach (mem_data memData in lsmem)
            {
                string strNo = memData.v_no;

                // Rows with a null total are excluded, so the Sum below can read .Value. A member
                // with no rows gets a computed total of 0.
                List<mem_items_time_data> dataList = lsTimeData.Where(a => (a.v_hy_no == strNo) && a.i_total_time.HasValue).ToList();
                int iTotalTime = 0;
                int iBiforeTime = 0;
                if (dataList != null && dataList.Count > 0)
                {
                    iTotalTime = dataList.Sum(a => a.i_total_time.Value);
                }


                // Members whose stored time is null are skipped. bReflesh is set before the
                // update, so the repair message appears even when UpdateMemTimes returns false,
                // but only successful updates are added to the log text.
                if (memData.i_total_time.HasValue && memData.i_total_time.Value != iTotalTime)
                {
                    iBiforeTime = memData.i_total_time.Value;

                    bReflesh = true;

                    memData.i_total_time = iTotalTime;

                    bool bRet = MemberProfileManager.Instance.UpdateMemTimes(memData);

                    if (bRet)
                    {
                        sb.Append("会员卡号：" + strNo + "原来时间为：" + iBiforeTime.ToString() + "现在时间为：" + iTotalTime.ToString() + ",");
                    }
                }
            }
            // A log entry is written only when at least one stored total differed from its
            // computed value.
            if (bReflesh)
            {
                SystemLogger.InsertLoggerToSystem("刷新-会员时间", sb.ToString());
                MessageBoxHelper.Warning("修复数据成功");
            }
            else
            {
                MessageBoxHelper.Warning("数据无异常");
            }
        }

        /// <summary>
        /// 数据库目录设置
        /// </summary>
        #region DatabasePathSetting

        private void InitSystemMonitoringInformation()
        {

            // Alert thresholds offered are 1, 3 and 5 GB in every environment, plus 20, 50 and 100
            // GB outside PRO. Index 1 (3 GB) is the default until UpdateSystemUseSetting applies
            // the stored values, and getintValue and InitValue depend on this exact item order.
            comboxDbUseTip.Items.Add("1GB");
            comboxDbUseTip.Items.Add("3GB");
            comboxDbUseTip.Items.Add("5GB");
            if (EnvironmentHelper.CurrentEnvironment != EnvironmentType.PRO)
            {
                comboxDbUseTip.Items.Add("20GB");
                comboxDbUseTip.Items.Add("50GB");
                comboxDbUseTip.Items.Add("100GB");
            }
            comboxDbUseTip.SelectedIndex = 1;

            // The application drive combo gets the same choices and the same default.
            comboxAppUseTip.Items.Add("1GB");
            comboxAppUseTip.Items.Add("3GB");
            comboxAppUseTip.Items.Add("5GB");
            if (EnvironmentHelper.CurrentEnvironment != EnvironmentType.PRO)
            {
                comboxAppUseTip.Items.Add("20GB");
                comboxAppUseTip.Items.Add("50GB");
                comboxAppUseTip.Items.Add("100GB");
            }
            comboxAppUseTip.SelectedIndex = 1;

            // The system drive combo gets the same choices and the same default.
            comboxSystemUseTip.Items.Add("1GB");
            comboxSystemUseTip.Items.Add("3GB");
            comboxSystemUseTip.Items.Add("5GB");
            if (EnvironmentHelper.CurrentEnvironment != EnvironmentType.PRO)
            {
                comboxSystemUseTip.Items.Add("20GB");
                comboxSystemUseTip.Items.Add("50GB");
                comboxSystemUseTip.Items.Add("100GB");
            }
            comboxSystemUseTip.SelectedIndex = 1;


            // The application drive is the first two characters of the base directory in upper
            // case, so d:\app\ gives D:. It is compared with disk names further down.
            string drive = AppDomain.CurrentDomain.BaseDirectory;
            if (!string.IsNullOrEmpty(drive))
            {
                drive = drive.Substring(0, 2).ToUpper();
            }

            // dbPath starts with a used-space label, and the database path is appended to it by
            // whichever branch below finds it.
            string dbPath = "已使用：" + "";
            string systemPath = "";
            string appBasePath = AppDomain.CurrentDomain.BaseDirectory;
            //服务器名称
            string serverName = EfConstantHelper.GetServerHost();
            string strIp = Win32API.GetLocalIp();

            // Local logical drives are read once and reused for the database, system and
            // application gauges.
            SystemDeviceInfo systemDeviceInfo = new SystemDeviceInfo();
            List<HardDiskInfo> listHardDiskInfo = systemDeviceInfo.GetLogicalDrives();

            //如果服务器是本机，则直接使用，否则通过WEB服务获取服务器信息
            if (serverName == "localhost" || serverName == "127.0.0.1" || serverName == "." || serverName == strIp)
            {
                // 获取当前数据库所在磁盘名称           
                string dbBasePath = EfConstantHelper.GetDBPath();                
                // For a local server, the database drive is the first two characters of the
                // configured database path. It is matched case-insensitively against the local
                // drive names, skipping drives with no name.
                string dbdrive = "";
                if (!string.IsNullOrEmpty(dbBasePath))
                {
                    dbdrive = dbBasePath.Substring(0, 2).ToUpper();
                }

                dbPath += dbBasePath;
                HardDiskInfo hardDiskInfo = listHardDiskInfo.FirstOrDefault(a => (a.HardDiskName != null && a.HardDiskName.ToUpper() == dbdrive));
                if (hardDiskInfo != null)
                {
                    // Usage is used space over total space: a total of 500 with 200 free gives
                    // 300/500 = 0.6, which is rounded to two places and multiplied by 100 for the
                    // label, about 60 percent. The decimal cast keeps the fraction, and the bar is
                    // given the raw used and total values.
                    decimal useRate = (decimal)(hardDiskInfo.HardDiskTotalSpace - hardDiskInfo.HardDiskFreeSpace) / hardDiskInfo.HardDiskTotalSpace;

                    progressBar.Maximum = hardDiskInfo.HardDiskTotalSpace;
                    progressBar.Value = hardDiskInfo.HardDiskTotalSpace - hardDiskInfo.HardDiskFreeSpace;
                    labelDBProgress.Content = (Math.Round(useRate, 2) * 100).ToString() + "%";
                }

            }
            else
            {
                // For a remote server, disk data comes from the data server. A null reply returns
                // at once, leaving the system and application gauges, the path texts and the
                // stored alert settings unloaded.
                var serverInfo = DataServerHelper.IServer.GetServerDeviceInfo();
                if (serverInfo == null)
                {
                    return;
                }

                // The first disk flagged as the server's database disk supplies the path and
                // usage. If no disk is flagged, the database gauge keeps its defaults.
                DiskInfo diskInfo = serverInfo.DiskInfoList.FirstOrDefault(a => a.IsServerDBDisk);
                if (diskInfo != null)
                {
                    dbPath += diskInfo.ServerDBPath;

                    decimal useRate = (decimal)(diskInfo.DiskTotalSpace - diskInfo.DiskFreeSpace) / diskInfo.DiskTotalSpace;

                    progressBar.Maximum = diskInfo.DiskTotalSpace;
                    progressBar.Value = diskInfo.DiskTotalSpace - diskInfo.DiskFreeSpace;
                    labelDBProgress.Content = (Math.Round(useRate, 2) * 100).ToString() + "%";
                }

            }

            // bDrive stops the system check after the first disk named C:, which feeds the system
            // gauge. The application gauge is set for every disk whose name equals the application
            // drive.
            bool bDrive = false;
            foreach (HardDiskInfo disc in listHardDiskInfo)
            {
                if (!bDrive)
                {
                    if (disc.HardDiskName.ToUpper() == "C:")
                    {
                        bDrive = true;
                        systemPath += disc.HardDiskName + "\\";

                        decimal useRate = (decimal)(disc.HardDiskTotalSpace - disc.HardDiskFreeSpace) / disc.HardDiskTotalSpace;

                        progressBarSystem.Maximum = disc.HardDiskTotalSpace;
                        progressBarSystem.Value = disc.HardDiskTotalSpace - disc.HardDiskFreeSpace;
                        labelSystemProgress.Content = (Math.Round(useRate, 2) * 100).ToString() + "%";

                    }

                }

                if (drive == disc.HardDiskName.ToUpper())
                {

                    decimal useRate = (decimal)(disc.HardDiskTotalSpace - disc.HardDiskFreeSpace) / disc.HardDiskTotalSpace;

                    progressBarApp.Maximum = disc.HardDiskTotalSpace;
                    progressBarApp.Value = disc.HardDiskTotalSpace - disc.HardDiskFreeSpace;
                    labelAppProgress.Content = (Math.Round(useRate, 2) * 100).ToString() + "%";
                }
            }


            // The three path texts are filled last, and then UpdateSystemUseSetting replaces the
            // default radio and combo selections with the stored ones.
            tbDataBasePath.Text = dbPath;
            tbAppBasePath.Text = appBasePath;
            tbSystemBasePath.Text = systemPath;

            UpdateSystemUseSetting();
        }

        /// <summary>
        /// 数据库目录设置保存
        /// </summary>
        private void SaveDatabasePath()
        {
            // Each alert flag is 1 unless its no-alert radio is checked, and is stored as a string
            // together with its size setting.
            int icheckDB = 1;
            int icheckapp = 1;
            int icheckSystem = 1;

            if (rbDBNoTip.IsChecked.GetValueOrDefault())
            {
                icheckDB = 0;
            }
            if (rbSystemNoTip.IsChecked.GetValueOrDefault())
            {
                icheckSystem = 0;
            }
            if (rbAppNoTip.IsChecked.GetValueOrDefault())
            {
                icheckapp = 0;
            }

            bool bret = SystemParameterSetting.SetSysParamSettingForKey(SystemParameterSetting.i_enable_dbpath_check, icheckDB.ToString(), "");
            bret = SystemParameterSetting.SetSysParamSettingForKey(SystemParameterSetting.i_enable_systempath_check, icheckapp.ToString(),
                "");
            bret = SystemParameterSetting.SetSysParamSettingForKey(SystemParameterSetting.i_enable_apppath_check, icheckSystem.ToString(),
                "");

            // Sizes are converted from combo indexes to gigabyte counts by getintValue before they
            // are stored.
            int idbsize = getintValue(comboxDbUseTip);
            int isystemsize = getintValue(comboxSystemUseTip);
            int iappsize = getintValue(comboxAppUseTip);

            bret = SystemParameterSetting.SetSysParamSettingForKey(SystemParameterSetting.i_dbpath_size, idbsize.ToString(),
                "");
            bret = SystemParameterSetting.SetSysParamSettingForKey(SystemParameterSetting.i_systempath_size, isystemsize.ToString(),
                "");
            bret = SystemParameterSetting.SetSysParamSettingForKey(SystemParameterSetting.i_apppath_size, iappsize.ToString(),
                "");

            // The window shows success and closes only when the last parameter write reports true.
            if (bret)
            {
                MessageBoxHelper.Warning("设置成功");
                this.Close();
            }

        }

        /// <summary>
        /// Maps combo indexes 0 to 5 onto 1, 3, 5, 20, 50 and 100 GB. Any other index, including -1
        /// for no selection, falls back to 3.
        /// </summary>
        private int getintValue(ComboBox cmbBox)
        {
            int ret = 3;

            switch (cmbBox.SelectedIndex)
            {
                case 0:
                    ret = 1;
                    break;
                case 1:
                    ret = 3;
                    break;
                case 2:
                    ret = 5;
                    break;
                case 3:
                    ret = 20;
                    break;
                case 4:
                    ret = 50;
                    break;
                case 5:
                    ret = 100;
                    break;
            }
            return ret;
        }

        private void saveBtn_OnClick(object sender, RoutedEventArgs e)
        {
            SaveDatabasePath();
        }

        /// <summary>
        /// Reads the three stored alert flags. Only the exact string "1" selects an alert radio;
        /// anything else, including a missing value, selects the matching no-alert radio.
        /// </summary>
        private void UpdateSystemUseSetting()
        {
            string dbIcheck = SystemParameterSetting.GetSystemParameterSettingForKey(SystemParameterSetting.i_enable_dbpath_check);
            string systemIcheck = SystemParameterSetting.GetSystemParameterSettingForKey(SystemParameterSetting.i_enable_systempath_check);
            string appIcheck = SystemParameterSetting.GetSystemParameterSettingForKey(SystemParameterSetting.i_enable_apppath_check);

            if (dbIcheck == "1")
            {
                rbDBTip.IsChecked = true;
            }
            else
            {
                rbDBNoTip.IsChecked = true;
            }

            if (systemIcheck == "1")
            {
                rbAppTip.IsChecked = true;
            }
            else
            {
                rbAppNoTip.IsChecked = true;
            }
            if (appIcheck == "1")
            {
                rbSystemTip.IsChecked = true;
            }
            else
            {
                rbSystemNoTip.IsChecked = true;
            }

            // The stored sizes are pushed back into the combo boxes through InitValue.
            string dbsize = SystemParameterSetting.GetSystemParameterSettingForKey(SystemParameterSetting.i_dbpath_size);
            string systemsize = SystemParameterSetting.GetSystemParameterSettingForKey(SystemParameterSetting.i_systempath_size);
            string appsize = SystemParameterSetting.GetSystemParameterSettingForKey(SystemParameterSetting.i_apppath_size);
            InitValue(dbsize, comboxDbUseTip);
            InitValue(systemsize, comboxSystemUseTip);
            InitValue(appsize, comboxAppUseTip);
        }

        /// <summary>
        /// Reverses getintValue: a stored size of 1, 3, 5, 20, 50 or 100 selects its index, and any
        /// other converted value selects index 1, the 3 GB entry.
        /// </summary>
        private void InitValue(string iSize, ComboBox cmbBox)
        {
            int icheckSize = iSize.ConvertStringToInt();

            switch (icheckSize)
            {
                case 1:
                    cmbBox.SelectedIndex = 0;
                    break;
                case 3:
                    cmbBox.SelectedIndex = 1;
                    break;
                case 5:
                    cmbBox.SelectedIndex = 2;
                    break;
                case 20:
                    cmbBox.SelectedIndex = 3;
                    break;
                case 50:
                    cmbBox.SelectedIndex = 4;
                    break;
                case 100:
                    cmbBox.SelectedIndex = 5;
                    break;
                default:
                    cmbBox.SelectedIndex = 1;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Checked handlers for the two bill-mode radios. The null checks cover events raised while
        /// the XAML is loading, before the pickers exist.
        /// </summary>
        private void RadioButtonOnJob_OnChecked(object sender, RoutedEventArgs e)
        {
            if (dateBllStart != null)
            {
                dateBllStart.IsEnabled = false;
            }
            if (endBllStart != null)
            {
                endBllStart.IsEnabled = false;
            }
        }

        /// <summary>
        /// This mode enables the bill date pickers, and tzxButtonClearBllData_OnClick then
        /// validates their range.
        /// </summary>
        private void RadioButwtonOnJob_OnChecked(object sender, RoutedEventArgs e)
        {
            if (dateBllStart != null)
            {
                dateBllStart.IsEnabled = true;
            }
            if (endBllStart != null)
            {
                endBllStart.IsEnabled = true;
            }
        }

        private void tzxButtonClearMemberRecord_OnClick(object sender, RoutedEventArgs e)
        {
            // Member record clearing uses the same date-as-password rule.
            if (txtMemberRecordPWD.Password != DateTime.Now.ToString("yyyyMMdd"))
            {
                MessageBoxHelper.Warning("请输入正确的操作密码");
                txtMemberRecordPWD.Focus();
                return;
            }


            // The record range is validated only when the time filter is on.
            if (tzxCheckBoxTimeSelect.IsChecked == true && dateRecordStart.SelectedDateTime > dateRecordEnd.SelectedDateTime)
            {
                MessageBoxHelper.Warning("开始结束时间段不正确！");
                return;
            }

            // Without the time filter, at least one record type must be chosen. With the filter
            // on, the request proceeds even if no type is checked.
            if (tzxCheckBoxTimeSelect.IsChecked == false && !tzxCheckBoxCZJL.IsChecked.Value &&
                !tzxCheckBoxXFJL.IsChecked.Value && !tzxCheckBoxOperateJL.IsChecked.Value && !tzxCheckBoxJFJL.IsChecked.Value &&
                !tzxCheckBoxQDJL.IsChecked.Value && !tzxCheckBoxCCJL.IsChecked.Value)
            {
                MessageBoxHelper.Warning("请选择要清理的记录类型");
                return;
            }

            // Deletion happens only when the animated confirmation returns true; any other result
            // leaves the data untouched.
            if (MessageBoxHelper.ShowDialogAnimation("确认删除？") == true)
            {
                bool bret = false;
                // With the time filter on, the dated DeleteMemRecord overload receives the range
                // and the six type flags in the order CZJL, XFJL, Operate, JFJL, QDJL, CCJL.
                // Otherwise the overload without dates receives the same flags in the same order.
                if (tzxCheckBoxTimeSelect.IsChecked == true)
                {
                    bret =
                        SystemDataManager.Instance.DeleteMemRecord(dateRecordStart.SelectedDateTime,
                            dateRecordEnd.SelectedDateTime, tzxCheckBoxCZJL.IsChecked.Value, tzxCheckBoxXFJL.IsChecked.Value,
                            tzxCheckBoxOperateJL.IsChecked.Value, tzxCheckBoxJFJL.IsChecked.Value,
                        tzxCheckBoxQDJL.IsChecked.Value, tzxCheckBoxCCJL.IsChecked.Value);
                }
                else
                {
                    bret =
                        SystemDataManager.Instance.DeleteMemRecord(tzxCheckBoxCZJL.IsChecked.Value, tzxCheckBoxXFJL.IsChecked.Value,
                            tzxCheckBoxOperateJL.IsChecked.Value, tzxCheckBoxJFJL.IsChecked.Value,
                        tzxCheckBoxQDJL.IsChecked.Value, tzxCheckBoxCCJL.IsChecked.Value);
                }
                if (bret)
                {
                    MessageBoxHelper.Warning("清理成功");
                }
                else
                {
                    MessageBoxHelper.Warning("清理失败");
                }
            }
        }

        #region 商品信息-库存计算

        #region 商品信息-库存计算：基础变量...
        /// <summary>
        /// 指定商品进销存流水IDs
        /// </summary>
        private List<int> lsIDs = null;

        /// <summary>
        /// 进销存明细数据
        /// </summary>
        private List<inv_warehouse_num_records> lsInvRecords;
        #endregion

        #region 进销存数量...

        /// <summary>
        /// 获取进销存数量信息...(点击查询)
        /// </summary>
        private void BtnSearch_OnClick(object sender, RoutedEventArgs e)
        {
            // The query is queued instead of run inline, so the click handler returns before any
            // data is loaded.
            BeginQueryGoodsInfos();
        }

        /// <summary>
        /// 在界面线程空闲时查询商品信息
        /// </summary>
        private void BeginQueryGoodsInfos()
        {
            // Queues QueryGoodsInfos at Background priority, so it runs after higher-priority
            // dispatcher work such as input and rendering, but still on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(QueryGoodsInfos));
        }

        /// <summary>
        /// 查询商品信息
        /// </summary>
        private void QueryGoodsInfos()
        {
            // Any failure is logged with the inner exception's message when there is one, and rows
            // already added stay in the grid.
            try
            {
                // A new collection replaces the old one and lsIDs is cleared, so each query
                // rebuilds both from scratch.
                GoodsInfoDatas = new ObservableCollection<ElmeVia.Models.Model.InventoryReportModel>();
                string v_goods = txtSearch.Text.Trim();
                //获取查询内容框的查询
                lsIDs.Clear();
                // A good matches when the trimmed search text occurs in its barcode, number, name
                // or short code, comparing case-sensitively. Empty text matches every good,
                // because Contains with an empty string is true. All goods are loaded and filtered
                // in memory.
                List<base_goods_info> lsGoods = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsModelList().Where(e => ((e.v_barcode != null && e.v_barcode.Contains(v_goods)) || e.v_no.Contains(v_goods) || e.v_name.Contains(v_goods) || (e.v_short_code != null && e.v_short_code.Contains(v_goods)))).ToList();

                //获取到进销存明细数据表
                lsInvRecords = GarviTro.BLL.InventoryManagement.InventoryManager.Instance.GetInvRecordsModelList();

                foreach (var item in lsGoods)
                {
                    // Every matched good's pk is added to lsIDs even when it has no records, so
                    // inventory clearing by list covers exactly the goods of the last search.
                    lsIDs.Add(item.pk);

                    //初始化商品信息(商品条码/商品名称/单位)
                    ElmeVia.Models.Model.InventoryReportModel model = new ElmeVia.Models.Model.InventoryReportModel();
                    model.Barcode = item.v_barcode;
                    model.Name = item.v_name;
                    model.UnitName = item.v_unit_name;

                    //查询指定商品的所有记录进行统计(在总库存那里进行统计)...
                    List<inv_warehouse_num_records> lsWarehouseNumrecord = null;
                    int goodsid = item.pk;
                    // Records for this good are sorted with the newest pk first, so FirstOrDefault
                    // per warehouse below picks the latest record.
                    lsWarehouseNumrecord = lsInvRecords.OrderByDescending(a => a.pk).Where(a => (a.i_goods == goodsid)).ToList();
                    //总库总量...
                    List<inv_warehouse_info> lsWarehouseInfo = GarviTro.BLL.InventoryManagement.InventoryManager.Instance.GetWarehouseModelList();
                    // The warehouse list is fetched again for every good and wrapped in a new
                    // collection.
                    ObservableCollection<inv_warehouse_info> lsWarehouse = new ObservableCollection<inv_warehouse_info>(lsWarehouseInfo);
                    //判断是否存在明细数据
                    if (lsWarehouseNumrecord != null && lsWarehouseNumrecord.Count > 0)
                    {
                        foreach (inv_warehouse_info warehouseinfo in lsWarehouse)
                        {
                            //根据仓库进行查询是否存在明细
                            inv_warehouse_num_records warehouseNumrecord = lsWarehouseNumrecord.Where(a => (a.i_warehouse == warehouseinfo.pk)).FirstOrDefault();
                            // A warehouse contributes only if it has at least one record for this
                            // good. Its latest record's f_cost_num is added to SysNumber, so
                            // latest values of 10 and 5 in two warehouses give 15. Each movement
                            // type is summed over that warehouse's records.
                            if (warehouseNumrecord != null)
                            {
                                //总库存...
                                if (warehouseNumrecord.f_cost_num != null)
                                    model.SysNumber += warehouseNumrecord.f_cost_num.Value;
                                //入库
                                model.InputNumber += GetGoodWithHouseNumber(lsWarehouseNumrecord, warehouseinfo.pk,
                                    EInvRecordsType.InputType, goodsid);
                                //退货
                                model.ReturnNumber += GetGoodWithHouseNumber(lsWarehouseNumrecord, warehouseinfo.pk,
                                    EInvRecordsType.ReturnType, goodsid);
                                //领用
                                model.UserNumber += GetGoodWithHouseNumber(lsWarehouseNumrecord, warehouseinfo.pk,
                                    EInvRecordsType.UseType, goodsid);
                                //赠送
                                model.GiveNumber += GetGoodWithHouseNumber(lsWarehouseNumrecord, warehouseinfo.pk,
                                    EInvRecordsType.GiveType, goodsid);
                                //报废
                                model.DamagedNumber += GetGoodWithHouseNumber(lsWarehouseNumrecord, warehouseinfo.pk,
                                    EInvRecordsType.DamagedType, goodsid);
                            }
                        }
                    }
                    // Goods without records still get a row, with every count left at its initial
                    // value.
                    GoodsInfoDatas.Add(model);
                }
            }
            catch (Exception ex)
            {
                // The log entry prefers the inner exception's message and falls back to the outer
                // one.
                string innerEx = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(DBManagerWindow), "DeleteAllData(清除)-LoadInventoryGoods(获取商品信息)-" + innerEx, ex);
            }
        }

        /// <summary>
        /// 根据仓库以及商品计算商品数量
        /// </summary>
        /// <param name="lsWarehouseNumrecord"></param>
        /// <param name="warehourseNumber"></param>
        /// <param name="em"></param>
        /// <param name="goodsid"></param>
        /// <returns></returns>
        private decimal GetGoodWithHouseNumber(List<inv_warehouse_num_records> lsWarehouseNumrecord, int warehourseNumber,
            EInvRecordsType em, int goodsid)
        {
            // Sums f_change_num over the records that match the movement type and the good. For
            // example, two input records of 3 and 4 in the requested warehouse give 7.
            decimal num = 0;
            // The enum is compared with i_type through its integer value.
            int type = (int)em;
            List<GarviTro.inv_warehouse_num_records> ls = new List<inv_warehouse_num_records>();

            // A warehouse number of 0 means all warehouses, so only the type and the good filter
            // the records.
            if (warehourseNumber == 0)
            {
                ls =
                    lsWarehouseNumrecord.Where(a => (a.i_type == type && a.i_goods == goodsid)).ToList();
            }
            else
            {
                ls =
                    lsWarehouseNumrecord.Where(
                        a => (a.i_warehouse == warehourseNumber && a.i_type == type && a.i_goods == goodsid)).ToList();
            }
            if (ls == null)
            {
                return 0;
            }
            ls.ForEach(
                   k => num += k.f_change_num.Value);

            return num;
        }

        #endregion

        #endregion

    }
}
