/*
 * Shows a filtered list of SMS log records in a grid and deletes the rows the user ticks. Each
 * load reads the date pickers, keyword box and status combo, asks SmsGroupSendManager for matching
 * mem_sms_log records, and wraps each one in an SMSLogSelectModel held in AllSmsLogModel. The
 * per-row and select-all checkbox handlers keep a separate list of ticked records. The delete
 * handler walks that list, deleting and logging each record, then reloads. Every reload empties
 * the list, so ticks never survive a search, a status change or a delete.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.Labels;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.SmsReminder
{
    /// <summary>
    /// SMSLogListWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SMSLogListWindow : WindowBase
    {
        public SMSLogListWindow()
        {
            // Both collections are created before InitializeComponent so that bindings, and any
            // handler raised while the markup is built, find them non-null.
            this._allSmsLogModel = new ObservableCollection<SMSLogSelectModel>();
            _selectSmsLogModelList = new List<mem_sms_log>();
            InitializeComponent();
        }

        #region Properties

        Visibility _isBusyVisibility;
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set
            {
                _isBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }

        ObservableCollection<SMSLogSelectModel> _allSmsLogModel;
        /// <summary>
        /// This is the grid source. Reloads clear and refill this same instance rather than
        /// replacing it, so the binding stays attached.
        /// </summary>
        public ObservableCollection<SMSLogSelectModel> AllSmsLogModel
        {
            get { return _allSmsLogModel; }
            set
            {
                _allSmsLogModel = value;
                this.OnPropertyChanged("AllSmsLogModel");
            }
        }

        /// <summary>
        /// Holds the underlying records the user has ticked, not the row wrappers. The checkbox
        /// handlers and the delete handler share it.
        /// </summary>
        List<mem_sms_log> _selectSmsLogModelList;

        #endregion

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Both pickers start at today, so the first load covers only today's records.
            dateTimePickerStart.Text = DateTime.Today.ToShortDateString();
            dateTimePickerEnd.Text = DateTime.Now.ToShortDateString();
            cbxSendSMSStatus.SelectedIndex = 0;
            LoadSmsLogData();
        }

        #region 按键事件

        //查询短信日志
        private void LoadSmsLogData()
        {
            try
            {
                if (this.AllSmsLogModel.Count > 0)
                {
                    this.AllSmsLogModel.Clear();
                }
                this._selectSmsLogModelList.Clear();
                // Maps the combo index to the status filter: index 0 gives -1, 1 gives 0 and 2
                // gives 1. Any other index keeps the default of -1.
                int status = -1;
                switch (cbxSendSMSStatus.SelectedIndex)
                {
                    case 0:
                        status = -1;
                        break;
                    case 1:
                        status = 0;
                        break;
                    case 2:
                        status = 1;
                        break;
                    default:
                        break;
                }
                // SelectedDate.Value throws when a picker has no date. That exception, and any
                // from the query, lands in the catch below and leaves the grid empty, because it
                // was already cleared.
                List<mem_sms_log> allSmsRzjlModelList = SmsGroupSendManager.Instance.getAllSmsRzjlModelListByCondition(this.dateTimePickerStart.SelectedDate.Value, this.dateTimePickerEnd.SelectedDate.Value, this.tbMemberKeyWord.Text, status);
                SMSLogSelectModel smsLogSelect = null;
                foreach (mem_sms_log item in allSmsRzjlModelList)
                {
                    // Fresh wrappers start unticked, which matches the cleared selection list.
                    smsLogSelect = new SMSLogSelectModel();
                    smsLogSelect.SmsLogModel = item;
                    AllSmsLogModel.Add(smsLogSelect);
                }
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the outer
                // message. Nothing is shown to the user.
                string exceptionMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(SMSLogListWindow), "加载会员信息失败!原因" + exceptionMsg, ex);
            }
        }

        //查询
        private void labSearch_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            LoadSmsLogData();
        }

        //删除短信日志
        private void buttonXDeleteContacts_Click(object sender, RoutedEventArgs e)
        {
            // With nothing ticked the button returns at once, without even asking for
            // confirmation.
            if (this._selectSmsLogModelList == null || this._selectSmsLogModelList.Count == 0)
            {
                return;
            }
            else
            {
                if (MessageBoxHelper.ShowYesNo("确认要删除选中的短信记录吗？", "删除短信记录"))
                {
                    foreach (mem_sms_log item in this._selectSmsLogModelList)
                    {
                        // Records are deleted one at a time by pk. The result goes only to the
                        // debug log, and the system log entry is written whether or not the delete
                        // succeeded.
                        bool deleteResult = SmsGroupSendManager.Instance.smsRzjlDelete(item.pk);
                        string deleteLog = string.Format("编号:{0},内容:{1},发送结果:{2},日志删除结果:{3}", item.pk, item.v_sms_msg_title, item.v_sms_msg_content, deleteResult);
                        QuaviNex.Log.LogHelper.WriteDebugLog(typeof(SMSLogListWindow), deleteLog);
                        string systemLog = string.Format("管理员 {0}({1}) 删除了一条短信记录！标题:{2} 内容:{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, item.v_sms_msg_title, item.v_sms_msg_content);
                        Modules.LogManager.SystemLogger.InsertLoggerToSystem("曝光台", systemLog, 0);
                    }
                    // Clearing the selection and reloading removes deleted rows from the grid and
                    // leaves no stale records ticked.
                    this._selectSmsLogModelList.Clear();
                    LoadSmsLogData();
                }
            }
        }

        #region 单选或多选

        private void cbxSendSMSStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the status filter reloads at once, which also drops all ticks.
            LoadSmsLogData();
        }

        private void ckb_IsCheck_Checked(object sender, RoutedEventArgs e)
        {
            ZenrarenCheckBox tcb = sender as ZenrarenCheckBox;
            if (tcb == null)
            {
                return;
            }
            else
            {
                // The row is found through the checkbox's own data, so this acts on the clicked
                // row whether or not it is selected. When that data is not a row, the change is
                // ignored here.
                SMSLogSelectModel smsLogSelect = tcb.DataContext as SMSLogSelectModel;
                if (smsLogSelect == null)
                {
                    return;
                }
                else
                {
                    if (tcb.IsChecked.GetValueOrDefault())
                    {
                        // The record is added only when Contains does not already find it, so
                        // repeated check events add no duplicates.
                        if (!_selectSmsLogModelList.Contains(smsLogSelect.SmsLogModel))
                        {
                            _selectSmsLogModelList.Add(smsLogSelect.SmsLogModel);
                        }
                    }
                    else
                    {
                        // Unchecking matches by pk rather than through Contains. When no record
                        // matches, FirstOrDefault gives null and Remove removes nothing.
                        var targetSmsLogSelect = _selectSmsLogModelList.Where((log) => log.pk == smsLogSelect.SmsLogModel.pk).FirstOrDefault();
                        _selectSmsLogModelList.Remove(targetSmsLogSelect);
                    }
                }
            }
        }

        private void ckb_IsCheckAll_Checked(object sender, RoutedEventArgs e)
        {
            ZenrarenCheckBox tcb = sender as ZenrarenCheckBox;
            if (tcb == null)
            {
                return;
            }
            else
            {
                //取消选中
                this.DataGridMemInfo.SelectedIndex = -1;
                // Ticking all marks every loaded row and adds each record once. Unticking clears
                // every row's flag and empties the whole selection list.
                if (tcb.IsChecked.GetValueOrDefault())
                {
                    foreach (SMSLogSelectModel item in AllSmsLogModel)
                    {
                        item.IsChecked = true;
                        if (!_selectSmsLogModelList.Contains(item.SmsLogModel))
                        {
                            _selectSmsLogModelList.Add(item.SmsLogModel);
                        }
                    }
                }
                else
                {
                    foreach (SMSLogSelectModel item in AllSmsLogModel)
                    {
                        item.IsChecked = false;
                    }
                    _selectSmsLogModelList.Clear();
                }
            }
        }

        #endregion
        #endregion
    }

    /// <summary>
    /// Row wrapper that pairs one mem_sms_log with the checkbox state the grid binds to.
    /// </summary>
    public class SMSLogSelectModel : ViewModelBase
    {
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
        private bool _isChecked;

        public mem_sms_log SmsLogModel
        {
            get { return _smsLogModel; }
            set
            {
                _smsLogModel = value;
                OnPropertyChanged("SmsLogModel");
            }
        }

        /// <summary>
        /// Computed label: status 0 gives the first text and every other value gives the second. It
        /// reads the field directly, so it throws when no record has been set.
        /// </summary>
        public string SendStatus
        {
            get
            {
                if (this._smsLogModel.i_sms_send_status == 0)
                {
                    return "待发送";
                }
                else
                {
                    return "已发送";
                }
            }
        }
        private mem_sms_log _smsLogModel;
    }
}
