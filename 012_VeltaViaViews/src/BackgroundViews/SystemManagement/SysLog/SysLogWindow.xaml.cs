/*
 * Shows a maximized window for browsing the system operation log, with an authority tree, an
 * operator filter, a date range and a search box. On load it fills the shared user dictionary, the
 * operator list and a two-branch tree of back-end and front-end function codes. Selecting a tree
 * node or pressing search reads the filters on the UI thread, queries logs on a background task
 * and binds the result to the grid. The grid can be exported to an .xlsx file through an
 * asynchronous delegate. It can also be opened row by row in a detail dialog that calls back here
 * to step through rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ElmeVia.Models.Model;
using FenteTia.Controls.Buttons;
using GarviTro;
using GarviTro.BLL.Login;
using GarviTro.BLL.SystemManagement;
using QuaviNex.Log;
using FenteTia.Controls.DataGrids;
using FenteTia.Template;
using VeltaVia.Modules.DataOperation;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.SysLog
{
    /// <summary>
    /// SysLogWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SysLogWindow : WindowBase
    {
        /// <summary>
        /// Backing list for the operator filter; its first entry is the synthetic "全部" item with pk
        /// 0.
        /// </summary>
        private List<base_user_account> userInfoList;

        private ObservableCollection<TreeViewModel> authorityTreeLists;

        /// <summary>
        /// Authority numbers for the current tree selection: the selected node plus all its
        /// descendants. It starts empty and is replaced on each tree selection; the search button
        /// reads it.
        /// </summary>
        private List<string> selectedAuthNos = new List<string>();

        /// <summary>
        /// Controls the busy indicator; shown while a query or export runs and collapsed when it
        /// finishes.
        /// </summary>
        private Visibility isBusyVisibility;

        /// <summary>
        /// Rows shown in the grid and the list handed to the export.
        /// </summary>
        private List<sys_log> logLists;

        /// <summary>
        /// Each property raises OnPropertyChanged on assignment, so bindings against DataContext =
        /// this (set in the constructor) refresh when a whole new value is set.
        /// </summary>
        public List<base_user_account> UserInfoList { get { return userInfoList; } set { userInfoList = value; OnPropertyChanged("UserInfoList"); } }

        public ObservableCollection<TreeViewModel> AuthorityTreeLists { get { return authorityTreeLists; } set { authorityTreeLists = value; OnPropertyChanged("AuthorityTreeLists"); } }

        public List<sys_log> LogLists { get { return logLists; } set { logLists = value; OnPropertyChanged("LogLists"); } }

        public Visibility IsBusyVisibility { get { return isBusyVisibility; } set { isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); } }

        public SysLogWindow()
        {
            InitializeComponent();

            WindowState = WindowState.Maximized;
            DataContext = this;
            try
            {
                // Failures of either authority init call are swallowed, so the window still opens
                // without them.
                GarviTro.BLL.SystemManagement.AuthorityManager.Instance.InitBackgroundAuthority();
                GarviTro.BLL.SystemManagement.AuthorityManager.Instance.InitFrontAuthority();
            }
            catch
            {
            }
        }

        private void WindowSysLog_Loaded(object sender, RoutedEventArgs e)
        {
            IsBusyVisibility = Visibility.Collapsed;

            // Builds today's date at 00:00:00 and 23:59:59, so the default range covers the whole
            // current day. The string round-trips through the current culture in both directions.
            this.dateStart.SelectedDateTime = Convert.ToDateTime(DateTime.Now.ToShortDateString() + " 00:00:00");
            this.dateEnd.SelectedDateTime = Convert.ToDateTime(DateTime.Now.ToShortDateString() + " 23:59:59");

            //初始化操作員字典
            List<base_user_account> uTemp = LoginManager.Instance.GetModelList();
            foreach(base_user_account u in uTemp)
            {
                // The dictionary is shared and static, and this window can load more than once.
                // The ContainsKey guard keeps Add from throwing on a pk already present.
                if (!PublicVariables.dicUserAll.ContainsKey(u.pk))
                {
                    PublicVariables.dicUserAll.Add(u.pk, u);
                }
            }

            initOperatorComboBox();

            InitAllLogAuthorityByTreeView();
        }

        /// <summary>
        /// 初始化操作员下拉菜单
        /// </summary>
        private void initOperatorComboBox()
        {
            try
            {
                // A placeholder account with pk 0 goes first, so index 0 means no operator filter
                // was picked. Its pk reaches the query as operatorPk 0.
                base_user_account allModel = new base_user_account();
                allModel.pk = 0;
                allModel.v_name = "全部";
                UserInfoList = new List<base_user_account>();
                UserInfoList.Add(allModel);


                // A null or empty result leaves only the "全部" entry.
                List<base_user_account> userInfoTemp = LoginManager.Instance.GetModelList();
                if (userInfoTemp != null && userInfoTemp.Count > 0)
                {
                    foreach (base_user_account b in userInfoTemp)
                    {
                        UserInfoList.Add(b);
                    }
                }

                // Selects the "全部" entry; the query later reads SelectedValue from this combo.
                cmbOperator.SelectedIndex = 0;
            }
            catch(Exception ee)
            {
                // Logs the inner exception's message when there is one, otherwise the outer one.
                string str = ee.InnerException == null ? ee.Message : ee.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "初始化操作员下拉列表错误。" + str, ee);
            }
        }

        /// <summary>
        /// 初始化所有的权限树
        /// </summary>
        private void InitAllLogAuthorityByTreeView()
        {
            // The tree has one root "0000". Under it sit up to two group nodes, back-end then
            // front-end, each taken from the first code whose parent is "0000". A group is skipped
            // when no such code exists.
            this.AuthorityTreeLists = new ObservableCollection<TreeViewModel>();

            TreeViewModel firstTreeMode = new TreeViewModel();
            firstTreeMode.No = "0000";
            firstTreeMode.Name = "所有操作日志";
            firstTreeMode.ChildList = new ObservableCollection<TreeViewModel>();

            sys_back_func_code backCode = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.GetHtqxList().FirstOrDefault(e => e.v_parent_no == "0000");
            if (backCode != null)
            {
                TreeViewModel firstChildNode = new TreeViewModel();
                firstChildNode.No = backCode.v_no;
                firstChildNode.Name = "后台权限";
                firstChildNode.TreeMode = backCode;
                firstChildNode.ChildList = new ObservableCollection<TreeViewModel>();

                List< sys_back_func_code> allBackAuthorities = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.GetHtqxList();

                // Fills the back-end branch recursively from the full code list, matching children
                // by parent number.
                BackAuthoirtyTreeChildsNode(backCode, allBackAuthorities, firstChildNode);

                firstTreeMode.ChildList.Add(firstChildNode);
            }

            //前台权限
            sys_front_func_code frontCode = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.GetQtqxList().FirstOrDefault(e => e.v_parent_no == "0000");
            if (frontCode != null)
            {
                TreeViewModel chosecourseModel = new TreeViewModel();
                chosecourseModel.No = frontCode.v_no;
                chosecourseModel.Name = "前台权限";
                chosecourseModel.TreeMode = frontCode;
                chosecourseModel.ChildList = new ObservableCollection<TreeViewModel>();

                List<sys_front_func_code> allFrontAuthorities = GarviTro.BLL.SystemManagement.AuthorityManager.Instance.GetQtqxList();

                FrontAuthorityTreeChildsNode(frontCode, allFrontAuthorities, chosecourseModel);

                firstTreeMode.ChildList.Add(chosecourseModel);
            }

            // The root is the only top-level item, so FirstOrDefault below always finds it.
            this.AuthorityTreeLists.Add(firstTreeMode);

            // Marks the root as selected, so the whole log is the initial selection.
            this.AuthorityTreeLists.FirstOrDefault().IsSelected = true;
        }

        /// <summary>
        /// 前台权限递归显示
        /// </summary>
        /// <param name="treeCourse"></param>
        /// <param name="lstFunCode"></param>
        /// <param name="moduel"></param>
        private void FrontAuthorityTreeChildsNode(sys_front_func_code treeCourse, List<GarviTro.sys_front_func_code> lstFunCode, TreeViewModel moduel)
        {
            // Each level filters the whole list for codes whose v_parent_no equals this node's
            // v_no, then recurses into each child, giving depth-first order. Recursion ends only
            // if no code is its own ancestor through the parent links.
            List<sys_front_func_code> childList = lstFunCode.Where(e => e.v_parent_no == treeCourse.v_no).ToList();
            foreach (sys_front_func_code childData in childList)
            {
                TreeViewModel childModel = new TreeViewModel();
                childModel.Name = childData.v_name;
                childModel.No = childData.v_no;
                childModel.Pk = childData.pk;
                childModel.IsExpanded = false;
                childModel.TreeMode = childData;
                // Every node gets a non-null ChildList, which loopChildNo relies on when it calls
                // ToList.
                childModel.ChildList = new ObservableCollection<TreeViewModel>();
                moduel.ChildList.Add(childModel);
                FrontAuthorityTreeChildsNode(childData, lstFunCode, childModel);
            }
        }

        /// <summary>
        /// 后台权限递归显示
        /// </summary>
        /// <param name="treeCourse"></param>
        /// <param name="lstFunCode"></param>
        /// <param name="moduel"></param>
        private void BackAuthoirtyTreeChildsNode(sys_back_func_code treeCourse, List<sys_back_func_code> lstFunCode, TreeViewModel moduel)
        {
            // Mirrors the front-end builder for back-end codes: filters children by parent number
            // and recurses depth-first into each.
            List<sys_back_func_code> childList = lstFunCode.Where(e => e.v_parent_no == treeCourse.v_no).ToList() ;
            foreach (sys_back_func_code childData in childList)
            {
                TreeViewModel childModel = new TreeViewModel();
                childModel.Name = childData.v_name;
                childModel.No = childData.v_no;
                childModel.Pk = childData.pk;
                childModel.IsExpanded = false;
                childModel.TreeMode = childData;
                childModel.ChildList = new ObservableCollection<TreeViewModel>();
                moduel.ChildList.Add(childModel);
                BackAuthoirtyTreeChildsNode(childData, lstFunCode, childModel);
            }
        }

        #region 查询
        /// <summary>
        /// 按日志类型类型查询操作日志
        /// </summary>
        /// <param name="authNo"></param>
        /// <param name="type"></param>
        private void QueryLoggerListByType(List<string> authNo, int type)
        {
            // Control values are read here on the UI thread, because the background task below
            // cannot touch the controls.
            DateTime startDate = dateStart.SelectedDateTime;
            DateTime endDate = dateEnd.SelectedDateTime;
            /* 时间相等视为同一天 */
            if (startDate > endDate)
            {
                MessageBoxHelper.ShowError("查询日期段不合法", "提示");
                return;
            }
            // Gives 0 when the "全部" entry is selected.
            int operatorPk = Convert.ToInt32(this.cmbOperator.SelectedValue);
            string searchWord = this.txtSearch.Text.Trim();
            IsBusyVisibility = Visibility.Visible;
            // The query runs on a pool thread. The result goes back through the Dispatcher,
            // because LogLists and IsBusyVisibility drive bound UI.
            Task.Factory.StartNew(() =>
            {
                List<sys_log> log = GarviTro.BLL.SystemManagement.LoggerAndDataBackupManager.Instance.GetZtrzList(authNo, type, startDate, endDate, operatorPk, searchWord);
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    this.LogLists = log;
                    IsBusyVisibility = Visibility.Collapsed;
                }));
            });
        }
        #endregion

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            if (selectedAuthNos == null && selectedAuthNos.Count == 0)
            {
                QueryLoggerListByType(null, 0);
            }
            else
            {
                // The search button always passes type 0 together with the current selection's
                // numbers. A tree selection instead derives the type from the first digit of the
                // node number.
                QueryLoggerListByType(selectedAuthNos, 0);
            }
        }

        /// <summary>
        /// 导出日志
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Uses the WinForms dialog; the filter limits the choice to .xlsx files.
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = "Excel 工作簿(*.xlsx)|*.xlsx";
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ExportToExcelDelegate delegateFunc = new ExportToExcelDelegate(logExportToExcel);
                if (delegateFunc != null)
                {
                    this.IsBusyVisibility = Visibility.Visible;
                    // Runs logExportToExcel on a pool thread with the current LogLists. The
                    // delegate itself is passed as the state so the callback can call EndInvoke on
                    // it.
                    delegateFunc.BeginInvoke(saveFileDialog.FileName, LogLists, AfterLogExportToExcelLost, delegateFunc);
                }
                // The log entry is written right after the export starts, without waiting for its
                // result.
                SystemLogger.InsertLoggerToSystem("导出日志信息", PublicVariables.CurrentUser.v_name + " 导出了日志列表", 0);
            }
        }

        /// <summary>
        /// 导出日志（Excel导出时回调函数）
        /// </summary>
        /// <param name="iasyncResult"></param>
        private void AfterLogExportToExcelLost(IAsyncResult iasyncResult)
        {
            // EndInvoke returns the row count written by the export, or -1 when the write
            // failed. If the export threw, EndInvoke rethrows that exception here; it is caught
            // so this pool thread does not end the application, and the count stays -1.
            int resultMessage = -1;
            try
            {
                resultMessage = (iasyncResult.AsyncState as ExportToExcelDelegate).EndInvoke(iasyncResult);
            }
            catch (Exception ee)
            {
                string str = ee.InnerException == null ? ee.Message : ee.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "导出日志错误。" + str, ee);
            }
            // The callback runs on a pool thread, so UI changes are marshalled with a blocking
            // Invoke. A count of 0, from an empty list or no path, collapses the indicator with no
            // message.
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.IsBusyVisibility = Visibility.Collapsed;
                if (resultMessage > 0)
                {
                    MessageBoxHelper.ShowSucceedMessage("导出成功", "提示");
                }
                else if (resultMessage < 0)
                {
                    MessageBoxHelper.ShowError("导出失败", "提示");
                }
            }));
        }

        /// <summary>
        /// 导出日志委托
        /// </summary>
        /// <param name="str"></param>
        /// <param name="logList"></param>
        /// <returns></returns>
        private delegate int ExportToExcelDelegate(string str, List<GarviTro.sys_log> logList);

        /// <summary>
        /// 导出日志到Excel
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="logList"></param>
        /// <returns></returns>
        public static int logExportToExcel(string strFilePath, List<GarviTro.sys_log> logList)
        {
            // With no path or no rows, no file is written and 0 is returned.
            if (string.IsNullOrEmpty(strFilePath) || logList == null || logList.Count == 0)
            {
                return 0;
            }

            // 创建一个数据表
            DataTable tblDatas = new DataTable();
            // 添加列名
            tblDatas.Columns.Add("序号", typeof(string));
            tblDatas.Columns.Add("日志类型", typeof(string));
            tblDatas.Columns.Add("功能名称", typeof(string));
            tblDatas.Columns.Add("描述", typeof(string));
            tblDatas.Columns.Add("操作人", typeof(string));
            tblDatas.Columns.Add("操作日期", typeof(string));
            tblDatas.Columns.Add("设备名称", typeof(string));


            
            // n is the 1-based row number written to the first column.
            int n = 0;
            sys_oper_info tempOperator = null;
            foreach (sys_log log in logList)
            {
                DataRow dr = tblDatas.NewRow();

                n++;
                dr["序号"] = n.ToString();
                // i_type 0 maps to "后台权限", and any other value, for example 1, maps to "前台权限".
                dr["日志类型"] = log.i_type.ToString() == "0" ? "后台权限" : "前台权限";
                dr["功能名称"] = log.v_function_name;
                dr["描述"] = log.v_description;

                // Looks up the operator once per row by pk. A missing operator is written as "未知".
                tempOperator = OperatorManager.Instance.GetOperatorModel((int)log.i_operator_pk);
                if (tempOperator != null)
                {
                    dr["操作人"] = tempOperator.v_name;
                }
                else
                {
                    dr["操作人"] = "未知";
                }
                dr["操作日期"] = log.t_opera_date.ToString();
                dr["设备名称"] = log.v_opera_computer.ToString();
                tblDatas.Rows.Add(dr);
            }
            int exportCount = 0;
            
            if (tblDatas != null && tblDatas.Rows.Count > 0)
            {
                ExcelDataExportHelper edep = new ExcelDataExportHelper(strFilePath);
                // The returned count becomes the callback's result; the DataTable always has rows
                // at this point, because empty input returned earlier.
                exportCount = edep.DataTableToExcel(tblDatas, "店面资料", true);
                
                // Disposed right after writing, so the helper does not hold the file.
                edep.Dispose();
                edep = null;
            }
            return exportCount;
        }

        /// <summary>
        /// 双击显示日志具体信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridOperatorInfo_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            sys_log syslog = this.DataGridOperatorInfo.SelectedItem as sys_log;
            if (syslog == null) return;
            // The dialog gets this window's stepping method, so its up and down buttons move the
            // grid selection here.
            SyslogInfo syslogInfo = new SyslogInfo();
            syslogInfo.delegateButtonUpDown = delegateButtonUpDown;
            syslogInfo.s_sysLogType = syslog;
            syslogInfo.Owner = this;
            syslogInfo.ShowDialog();
        }

        /// <summary>
        /// 委托
        /// </summary>
        /// <param name="from"></param>
        /// <param name="isUp"></param>
        public void delegateButtonUpDown(SyslogInfo from, bool isUp)
        {
            // Moves the grid selection one row and returns the new row's i_type as text, or null
            // when it could not move.
            string temp = getCurrentSelectedsysLogNo(isUp);
            if (string.IsNullOrEmpty(temp))
            {
                if (isUp)
                {
                    MessageBoxHelper.ShowError("已经是第一行数据", "提示");
                    // Going up from row 0 sets the index to -1, which clears the selection and
                    // yields null. This line puts the selection back on row 0.
                    this.DataGridOperatorInfo.SelectedIndex = 0;
                }
                else
                {
                    MessageBoxHelper.ShowError("已经是最后第一行数据", "提示");
                }
            }
            else
            {
                // On success the dialog is reloaded with the newly selected row and its type.
                from.s_sysLogType = this.DataGridOperatorInfo.SelectedItem as sys_log;
                from.syslogtype = temp;
                from.initUIByModel();
            }
        }

        /// <summary>
        /// 获取当前选择的sysLogNo
        /// </summary>
        /// <param name="isUp"></param>
        public string getCurrentSelectedsysLogNo(bool isUp)
        {
            int tempIndex = this.DataGridOperatorInfo.SelectedIndex;
            string selectedTempNo = null;
            if (isUp)
            {
                // Example: starting at 3, going up selects 2 and returns that row's i_type. If the
                // index does not change, or no sys_log is selected afterwards, the result is null.
                this.DataGridOperatorInfo.SelectedIndex--;
            }
            else
            {
                this.DataGridOperatorInfo.SelectedIndex++;
            }

            if (tempIndex == this.DataGridOperatorInfo.SelectedIndex)
            {
                return null;
            }
            else
            {
                sys_log gz = this.DataGridOperatorInfo.SelectedItem as sys_log;
                if (gz == null)
                    return null;
                else
                {
                    // Scrolls so the newly selected row is visible behind the dialog.
                    this.DataGridOperatorInfo.ScrollIntoView(gz);
                    selectedTempNo = gz.i_type.ToString();
                    return selectedTempNo;
                }
            }
        }

        private void DataGridOperatorInfo_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is 0-based, so the first row shows 1.
            e.Row.Header = e.Row.GetIndex()+1;
        }

        /// <summary>
        /// 查询选项框值改变后查询日志信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeViewAuthority_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

            TreeViewModel treeMode = (TreeViewModel)treeViewAuthority.SelectedItem;
            if (treeMode == null)
                return;

            string tempNo = treeMode.No;

            // A new list is built per selection. It holds the node's number first, then every
            // descendant in depth-first order.
            selectedAuthNos = new List<string>();
            selectedAuthNos.Add(tempNo);
            loopChildNo(treeMode);

            // The log type is the node number's first digit; the root "0000" gives type 0. A
            // non-digit first character makes Convert.ToInt32 throw FormatException, and an empty
            // number has no first character.
            int type = Convert.ToInt32(tempNo[0].ToString());
            QueryLoggerListByType(selectedAuthNos, type);
        }

        /// <summary>
        /// 遍历treeView中选中节点的子节点
        /// </summary>
        /// <param name="item"></param>
        private void loopChildNo( TreeViewModel item)
        {
            if (item == null)
                return;

            // Walks the subtree depth-first, adding each child's number to selectedAuthNos before
            // its own children.
            List<TreeViewModel> lst = item.ChildList.ToList();
            if (lst == null || lst.Count == 0)
            {
                return;
            }
            // 遍历列表，添加子权限进去
            foreach (TreeViewModel childNode in lst)
            {
                selectedAuthNos.Add(childNode.No);
                loopChildNo(childNode);
            }
        }
    }
}
