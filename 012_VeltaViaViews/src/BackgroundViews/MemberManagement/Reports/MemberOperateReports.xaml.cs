/*
 * Shows a report of member management operations within a date range. A caller may set m_memData
 * before the window loads to report on one member; otherwise the window loads every member and
 * shows search controls. LoadModelData shows the busy mask and queues loadmMemberInfo on the UI
 * dispatcher. loadmMemberInfo narrows the members by the search text, fetches operations for the
 * picked time range and optionally filters them by type. loadMemberModelList turns each member's
 * records into labelled grid rows, and the export and print buttons work from the filled data
 * grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using VeltaVia.Modules.LogManager;
using FenteTia.Template;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.PrintHelper;
using QuaviNex.Log;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.MemberManagement;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
    /// <summary>
    /// MemberOperateReports.xaml 的交互逻辑
    /// </summary>
    public partial class MemberOperateReports : WindowBase
    {
        #region 属性
        /// <summary>
        /// Starts Visible so the loading mask covers the window until the first load finishes.
        /// </summary>
        private Visibility isBusyVisibility = Visibility.Visible;
        public Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set
            {
                isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }


        /// <summary>
        /// loadmMemberInfo swaps in a whole new collection instead of filling the cleared one, so
        /// this setter's change notification is what refreshes the grid.
        /// </summary>
        private ObservableCollection<MemberModelList> dataGridsList;

        public ObservableCollection<MemberModelList> DataGridsList
        {
            get { return dataGridsList; }
            set
            {

                dataGridsList = value; OnPropertyChanged("DataGridsList");
            }
        }

        /// <summary>
        /// 会员基础信息
        /// </summary>
        public MemberModelList m_memberModel;

        /// <summary>
        /// 会员实体
        /// </summary>
        public mem_data m_memData;

        //起始日期
        public DateTime startData = DateTime.Today;
        //截至日期
        public DateTime endData = DateTime.Now;
        /// <summary>
        /// Filled once in the Loaded handler when no single member was given; each search then
        /// filters this list in memory instead of querying again.
        /// </summary>
        public List<mem_data> m_memDataList = new List<mem_data>();

        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>

        public MemberOperateReports()
        {
            // Set before InitializeComponent, so the Clear calls in loadmMemberInfo have a
            // collection to work on from the first load.
            dataGridsList = new ObservableCollection<MemberModelList>();
            InitializeComponent();

        }

        private void winMemberSummaryReports_Loaded(object sender, RoutedEventArgs e)
        {
            // A null m_memData means all-members mode: show the search conditions and cache the
            // full member list for searching.
            if (m_memData == null)
            {
                GridSearchCondition.Visibility = Visibility.Visible;
                m_memDataList = MemberProfileManager.Instance.getAllZLList();

            }
            else
            {
                GridSearchCondition.Visibility = Visibility.Collapsed;

            }
            // The pickers take the range from startData and endData, which default to midnight
            // today through the moment the window object was built; a caller can change them
            // before showing the window.
            dtpStartDate.SelectedDateTime = startData;
            dtpEndDate.SelectedDateTime = endData;
            List<string> typeList = new List<string>();
            mem_data v = new mem_data();
            v.pk = -1;
            v.v_no = "";
            v.v_card_no = "";
            v.v_name = "全部会员";



            // Index 0 means no operation-type filter (see loadmMemberInfo).
            tzxTextBoxExPointType.SelectedIndex = 0;
            LoadModelData();
        }
        /// <summary>
        /// 加载会员个人信息
        /// </summary>
        private void LoadModelData()
        {
            IsBusyVisibility = Visibility.Visible;
            // The task only posts work to the dispatcher, so the outer catch handles failures in
            // posting, not in loading.
            Task.Factory.StartNew(()
            =>
            {
                try
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new Action(() =>
                {
                    try
                    {
                        // Runs on the UI thread because it reads WPF controls (search box, date
                        // pickers, type selector), which can only be touched from the thread that
                        // owns them.
                        loadmMemberInfo();
                    }
                    catch (Exception exLoad)
                    {
                        string strLoadErr = exLoad.InnerException == null ? exLoad.Message : exLoad.InnerException.Message;
                        LogHelper.WriteErrorLog(typeof(MemberOperateReports), "查询会员操作记录" + strLoadErr, exLoad);
                    }
                    // The loading mask is hidden whether or not loadmMemberInfo succeeds.
                    IsBusyVisibility = Visibility.Collapsed;
                }));

                }
                catch (Exception ex)
                {
                    string strErr = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(typeof(MemberOperateReports), "查询会员操作记录" + strErr, ex);
                    IsBusyVisibility = Visibility.Collapsed;


                }

            });
        }

        public void loadmMemberInfo()
        {
            // In single-member mode the search text is ignored.
            string strSearch = txtSearch.Text.Trim();
            List<mem_data> memDataList = null;
            if (m_memData == null)
            {
                memDataList = m_memDataList;
                if (!string.IsNullOrEmpty(strSearch))
                {
                    // Members with a null card number, member number or name do not match on that field.
                    memDataList = memDataList.Where(it => (it.v_card_no != null && it.v_card_no.Contains(strSearch)) || (it.v_no != null && it.v_no.Contains(strSearch)) || (it.v_name != null && it.v_name.Contains(strSearch))).ToList();
                }

            }
            else
            {
                memDataList = new List<mem_data>();
                memDataList.Add(m_memData);
            }
            if (memDataList == null || memDataList.Count == 0)
            {
                DataGridsList.Clear();
                return;
            }
            // Fetches operations for every member in the range; matching each record to a member
            // happens later in loadMemberModelList.
            List<mem_manage_operation> memrecordList = MemberProfileManager.Instance.GetMemOperateListByTime(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime).ToList();

            if (memrecordList != null && memrecordList.Count > 0)
            {

                // Maps the selected index to an operation type: index k gives type k-1, and any
                // result above 14 is raised by one. For example index 15 gives type 14, while
                // index 16 gives 15 and then 16, so no index leads to type 15.
                if (tzxTextBoxExPointType.SelectedIndex > 0)
                {
                    int nOpeType = tzxTextBoxExPointType.SelectedIndex - 1;
                    if (nOpeType > 14)
                    {
                        nOpeType = nOpeType + 1;
                    }
                    memrecordList = memrecordList.Where(it => it.i_operation_type == nOpeType).ToList();
                }

            }
            // Rows are grouped by member in list order, and within each member they are sorted
            // newest first.
            DataGridsList.Clear();
            var lst = new List<MemberModelList>();
            foreach (var memData in memDataList)
            {
                var dgl = loadMemberModelList(memrecordList, memData);
                lst.AddRange(dgl.OrderByDescending(a => a.CzDateTime));
            }
            DataGridsList = new ObservableCollection<MemberModelList>(lst);
        }

        public ObservableCollection<MemberModelList> loadMemberModelList(List<mem_manage_operation> memrecordList, mem_data memData)
        {
            var dgl = new ObservableCollection<MemberModelList>();
            if (memrecordList != null && memrecordList.Count > 0)
            {
                // Links a record to a member by comparing the record's v_hy_no with the member's
                // v_no.
                memrecordList = memrecordList.Where(it => it.v_hy_no == memData.v_no).ToList();
                foreach (mem_manage_operation mo in memrecordList)
                {
                    var ml = new MemberModelList();
                    ml.MemberModel = memData;
                    // The "0.###" format keeps up to three decimals and drops trailing zeros:
                    // 12.50 becomes "12.5" and 3.14159 becomes "3.142".
                    ml.StrBalance = mo.f_money.Value.ToString("0.###");
                    ml.MemberOperationModel = mo;
                    // This default label is kept for any type value outside 0 to 22.
                    string strType = "会员开户业务";
                    switch (mo.i_operation_type.Value)
                    {
                        case 0: //会员开户业务
                            strType = "会员开户业务";

                            break;
                        case 1: //会员充值业务
                            strType = "会员充值业务";

                            break;
                        case 2: //会员消费业务
                            strType = "会员消费业务";

                            break;
                        case 3: //积分抵现
                            strType = "积分抵现";

                            break;
                        case 4: //会员修改业务
                            strType = "会员修改业务";

                            break;
                        case 5: //会员卡开启业务
                            strType = "会员卡开启业务";

                            break;
                        case 6: //会员卡关闭业务
                            strType = "会员卡关闭业务";

                            break;
                        case 7: //会员卡冻结业务
                            strType = "会员卡冻结业务";

                            break;
                        case 8: //会员卡解冻业务
                            strType = "会员卡解冻业务";

                            break;
                        case 9: //会员转帐业务
                            strType = "会员转帐业务";
                            // A negative amount on a transfer record marks the sending side.
                            if (mo.f_money < 0)
                            {
                                strType = "会员转出业务";
                            }
                            break;
                        case 10: //会员挂失业务
                            strType = "会员挂失业务";
                            break;
                        case 11: //会员补卡业务
                            strType = "会员补卡业务";
                            break;
                        case 12: //会员清除积分业务
                            strType = "清除积分业务";
                            break;
                        case 13: //会员延长有效期业务
                            strType = "会员延期业务";
                            break;
                        case 14://会员卡到期续费
                            strType = "会员卡到期续费";
                            break;
                        case 15:
                            strType = "修改会员积分";
                            break;
                        case 16:
                            strType = "手动修改会员余额";

                            break;
                        case 17:
                            strType = "解密会员余额";
                            // A remark containing 【租场】 relabels a type-17 record as 租场.
                            if (!string.IsNullOrEmpty(mo.v_mark) && mo.v_mark.Contains("【租场】"))
                            {
                                strType = "租场";
                            }

                            break;
                        case 18://		会员更换异常解决

                            strType = "更换成功";
                            break;
                        case 19://		会员改卡 
                            strType = "会员改卡";
                            break;
                        case 20: //会员绑卡
                            strType = "会员绑卡";

                            break;
                        case 21://超级手动修改余额
                            strType = "解密会员余额";
                            break;
                        case 22:
                            strType = "涨余额";
                            break;
                    }
                    // A non-empty remark that contains 【 is cut at each 【 with empty pieces
                    // dropped, and the first piece gets "】操作" appended. For example "备注【租场】" gives
                    // "备注】操作", and "【租场】x" gives "租场】x】操作". A remark without 【 is copied
                    // unchanged.
                    if (!string.IsNullOrEmpty(mo.v_mark))
                    {
                        try
                        {
                            string[] strArry = mo.v_mark.Split(new string[] { "【" }, StringSplitOptions.RemoveEmptyEntries);
                            if (strArry != null && strArry.Length > 0)
                            {
                                if (mo.v_mark.Contains("【"))
                                {
                                    var strA = strArry[0] + "】操作";

                                    ml.StrMark = strA;
                                }
                                else
                                {
                                    ml.StrMark = mo.v_mark;
                                }
                            }
                            else
                            {
                                ml.StrMark = mo.v_mark;
                            }
                        }
                        catch
                        {
                        }

                    }
                    else
                    {
                        // With no remark, one is built from operator name, type label and amount,
                        // e.g. an operator's name followed by "会员充值业务:50".
                        ml.StrMark = string.Format("{0}{1}:{2}", mo.v_operator_name, strType, mo.f_money);
                    }

                    ml.VOperatorName = mo.v_operator_name;
                    // This timestamp is the key for the newest-first sort in loadmMemberInfo.
                    ml.CzDateTime = mo.t_create_time.Value;
                    ml.TypeName = strType;
                    dgl.Add(ml);
                }

            }
            return dgl;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports whatever the detail grid currently shows, then writes a system log entry
            // naming the current user's name and number.
            ExportDataHelper.ExportDataGridSaveAs(true, tzxDataGridsDetail);

            string strFormat = string.Format("管理人员姓名{0},工号{1}导出会员充值明细报表", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("导出报表", strFormat, 0);

        }

        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {

        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            LoadModelData();
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the search box runs the same reload as the search button.
            if (e.Key == Key.Return)
            {
                //查询所有
                LoadModelData();
            }

        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string strTitle = Title;

            // Printing stops with a message when the current result has no rows.
            if (DataGridsList == null || DataGridsList.Count == 0)
            {
                MessageBoxHelper.MessageBoxShow("没有可打印的数据");
                return;
            }
            string strTimeCondition = "";
            DateTime? dtStart = dtpStartDate.SelectedDateTime;
            DateTime? dtEnd = dtpEndDate.SelectedDateTime;
            // The printed header shows both picker values as full date and time, even though the
            // title comes from the window.
            strTimeCondition = "开始时间:" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            strTimeCondition += " -- " + "结束时间:" + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            PrintReportManager.PrintDataTableForA4(tzxDataGridsDetail, strTitle, strTimeCondition);

        }
    }

}
