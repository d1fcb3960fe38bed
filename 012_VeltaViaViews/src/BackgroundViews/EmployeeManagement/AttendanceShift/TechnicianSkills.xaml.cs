/*
 * Backs a WPF window for assigning service items to technicians. On load, departments fill a tree
 * and technicians are listed. Choosing a department node re-filters the technician grid through
 * the shared pk field, and choosing a technician reloads the service list and marks that
 * technician's stored assignments. Clicking a service toggles its assignment and saves or deletes
 * it at once through AttendanceShiftManager, while the copy button overwrites the assignments of
 * every ticked technician with those of the selected one. Export writes the selected technician
 * and the currently checked services to an .xls workbook through NPOI.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using VeltaVia.Modules.StaticVariables;
using System.Collections.ObjectModel;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro;
using NPOI.HSSF.UserModel;
using QuaviNex.Log;
using System.IO;
using Microsoft.Win32;
using VeltaVia.Modules.LogManager;
using GarviTro.BLL.GoodsManagement;
using NPOI.SS.UserModel;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.AttendanceShift
{
    /// <summary>
    /// TechnicianSkills.xaml 的交互逻辑
    /// </summary>
    public partial class TechnicianSkills : WindowBase
    {
        /// <summary>
        /// Busy indicator state. It starts Visible, LoadingStaffInfo collapses it when it finishes,
        /// and the copy handler shows and hides it around its work; the setter raises change
        /// notification so the bound overlay updates.
        /// </summary>
        private Visibility _isBusyVisibility = Visibility.Visible;
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set
            {
                _isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// Rows of the technician grid. LoadingStaffInfo rebuilds this collection in place with
        /// Clear and Add, so the grid keeps the same instance across reloads.
        /// </summary>
        private ObservableCollection<EmpStaffInforModel> _staffInfoDataLists = new ObservableCollection<EmpStaffInforModel>();

        public ObservableCollection<EmpStaffInforModel> StaffInfoDataLists
        {
            get { return _staffInfoDataLists; }
            set
            {
                _staffInfoDataLists = value;
                OnPropertyChanged("StaffInfoDataLists");
            }
        }

        /// <summary>
        /// Technician selected in the grid. It is the source for copy and export and drives the
        /// marking of assigned services, and every handler checks it and its EmpstaffModel for null
        /// before use.
        /// </summary>
        private EmpStaffInforModel _selecedStaffData;

        public EmpStaffInforModel SelecedStaffData
        {
            get { return _selecedStaffData; }
            set
            {
                _selecedStaffData = value;
                OnPropertyChanged("SelecedStaffData");
            }
        }
        /// <summary>
        /// Service items shown in the list. LoadingServer refills it in place, but the technician
        /// selection handler swaps in a new collection through this setter, so the view depends on
        /// the change notification to pick up the new instance.
        /// </summary>
        private ObservableCollection<ServerItemInfoModel> _serverItemInforList = new ObservableCollection<ServerItemInfoModel>();

        public ObservableCollection<ServerItemInfoModel> ServerItemInforList
        {
            get { return _serverItemInforList; }
            set
            {
                _serverItemInforList = value;
                OnPropertyChanged("ServerItemInforList");
            }
        }
        /// <summary>
        /// Service item last selected in the list; listBoxServer_SelectionChanged toggles this
        /// item's assignment.
        /// </summary>
        private ServerItemInfoModel _selectServerModel;

        public ServerItemInfoModel SelectServerModel
        {
            get { return _selectServerModel; }
            set
            {
                _selectServerModel = value;
                OnPropertyChanged("SelectServerModel");
            }
        }

        /// <summary>
        /// Department filter for the technician list, where 0 means no filter and any other value
        /// is a department pk taken from a tree node's Tag. It is kept in a field so refresh and
        /// LoadingDepartment reapply the last chosen department; the parameter of LoadingStaffInfo
        /// with the same name hides it inside that method.
        /// </summary>
        int pk = 0;

        public TechnicianSkills()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Departments load first, and that call also loads technicians; services load after.
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            LoadingDepartment();
            LoadingServer();
        }


        /// <summary>
        /// Rebuilds the service list from every service item, each starting unchecked with the
        /// unchecked colour. On failure the error is logged and the list keeps whatever was added
        /// before the exception.
        /// </summary>
        private void LoadingServer()
        {
            try
            {
                ServerItemInforList.Clear();
                // A null or empty result leaves the list empty.
                var dic = GoodsManagement.Instance.GetServiceItemModelList();

                if(dic != null && dic.Count > 0)
                {
                    // Sorting by pk fixes the display order, e.g. pks 5, 2, 9 are listed as 2, 5,
                    // 9.
                    dic = dic.OrderBy(e => e.pk).ToList();
                    foreach (var item in dic)
                    {
                        ServerItemInfoModel model = new ServerItemInfoModel();
                        model.ServerItemModel = item;
                        model.IsChecked = false;
                        model.SelectColor = "#efeef5";
                        ServerItemInforList.Add(model);
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, otherwise the outer
                // message.
                string error_msg = ((ex.InnerException == null) ? ex.Message : ex.InnerException.Message);
                LogHelper.WriteErrorLog(this.GetType(), "错误信息: " + error_msg, ex);
                return;
            }
        }

        /// <summary>
        /// 加载部门数据
        /// </summary>
        private void LoadingDepartment()
        {
            try
            {
                DutyTreeView.Items.Clear();
                // Departments whose v_parent_no is "10" are left out. The rest become one flat
                // level of nodes, each carrying its department model in Tag for the selection
                // handler to read back.
                var dic = DepartmentManager.Instance.GetDepartmentModelList().Where(e => e.v_parent_no != "10").ToList();
                if (dic == null)
                {
                    return;
                }

                TreeViewItem item = null;
                foreach (var item_data in dic)
                {
                    item = new TreeViewItem();
                    item.Header = item_data.v_name;
                    item.Tag = item_data;
                    DutyTreeView.Items.Add(item);
                }
                // Technicians load with the current field value, so a refresh keeps the department
                // filter that was last chosen.
                LoadingStaffInfo(pk);

            }
            catch (Exception ex)
            {
                // Hides the busy indicator so a failed load does not leave the overlay showing.
                IsBusyVisibility = Visibility.Collapsed;
                string error_msg = ((ex.InnerException == null) ? ex.Message : ex.InnerException.Message);
                LogHelper.WriteErrorLog(this.GetType(), "错误信息: " + error_msg, ex);
            }
        }

        /// <summary>
        /// 显示员工信息
        /// </summary>
        private void LoadingStaffInfo(int pk)
        {
            IsBusyVisibility = Visibility.Visible;
            LogHelper.WriteInfoLog(this.GetType(), "开始加载员工信息");
            try
            {
                StaffInfoDataLists.Clear();
                // Only employee records with i_js_flag equal to 1 are listed.
                var dic = EmployeeManager.Instance.GetEmployeeInfoModelList().Where(e => e.i_js_flag == 1).ToList();
                // pk 0 skips the department filter; for example, pk 7 keeps only records whose
                // i_department_pk is 7.
                if(pk != 0)
                {
                    dic = dic.Where(e => e.i_department_pk == pk).ToList();
                }
               
                if (dic != null && dic.Count > 0)
                {
                    foreach (var item in dic)
                    {
                        EmpStaffInforModel model = new EmpStaffInforModel();
                        model.EmpstaffModel = item;
                        model.IsChecked = false;
                        // Gender 0 is shown as 男 and any other value as 女, the same rule the
                        // export uses.
                        model.Genger = item.i_gender == 0 ? "男" : "女";
                        StaffInfoDataLists.Add(model);
                    }
                }
                IsBusyVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                IsBusyVisibility = Visibility.Collapsed;
                string error_msg = ((ex.InnerException == null) ? ex.Message : ex.InnerException.Message);
                LogHelper.WriteErrorLog(this.GetType(), "加载部门错误信 " + error_msg, ex);
            }
            // This end log sits outside the try, so it is written after both success and failure.
            LogHelper.WriteInfoLog(this.GetType(), "结束加载员工信息");
        }

        /// <summary>
        /// Copies the selected technician's service assignments to every ticked technician in the
        /// grid, replacing what those technicians had before.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            if (SelecedStaffData == null || SelecedStaffData.EmpstaffModel == null)
            {
                MessageBoxHelper.Show("请先选择活复制的员工后再操作", "提示");
                return;
            }
            if (StaffInfoDataLists == null || StaffInfoDataLists.Count == 0)
            {
                MessageBoxHelper.Show("请先选择要复制的目标员工", "提示");
                return;
            }
            try
            {
                IsBusyVisibility = Visibility.Visible;
                // The source assignments are read once before the loop, so every target receives
                // the same set.
                var list = AttendanceShiftManager.Instance.GetServerItemsToStaffPK(SelecedStaffData.EmpstaffModel.pk);
                foreach (var item in StaffInfoDataLists)
                {
                    // Only ticked rows are targets; the source is skipped even when ticked so its
                    // own records are not deleted.
                    if (!item.IsChecked)
                    {
                        continue;
                    }

                    if (item.EmpstaffModel.pk == SelecedStaffData.EmpstaffModel.pk)
                    {
                        continue;
                    }

                    // The target's existing records are deleted before adding, so it ends with
                    // exactly the source set rather than a union; e.g. a target with A, B and a
                    // source with B, C ends with B, C.
                    var old_list = AttendanceShiftManager.Instance.GetServerItemsToStaffPK(item.EmpstaffModel.pk);
                    foreach (var old_item in old_list)
                    {
                        AttendanceShiftManager.Instance.DeleteStaffServerModel(old_item.pk);
                    }

                   

                    foreach (var item_data in list)
                    {
                        // Each new record is stamped with the logged-in user and the current time.
                        base_attendance_staff_server server = new base_attendance_staff_server();
                        server.i_staff_pk = item.EmpstaffModel.pk;
                        server.i_server_pk = item_data.i_server_pk;
                        server.i_operate_pk = PublicVariables.CurrentUser.pk;
                        server.v_operator_name = PublicVariables.CurrentUser.v_name;
                        server.t_create_time = DateTime.Now;
                        AttendanceShiftManager.Instance.AddStaffServerModel(server);
                    }
                }
                // One system log entry is written per copy, naming the source technician but not
                // the targets.
                string oper_info1 = string.Format("{0}[{1}]对服务项目信息进行在复制操作,操作资料为:workno={2},name={3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelecedStaffData.EmpstaffModel.v_no, SelecedStaffData.EmpstaffModel.v_name);
                SystemLogger.InsertLoggerToSystem("更新", oper_info1);
                IsBusyVisibility = Visibility.Collapsed;
                MessageBoxHelper.Show("技师信息复制成功", "提示");
            }
            catch (Exception ex)
            {
                IsBusyVisibility = Visibility.Collapsed;
                MessageBoxHelper.Show("技师信息复制失败", "提示");
                string error_msg = ((ex.InnerException == null) ? ex.Message : ex.InnerException.Message);
                LogHelper.WriteErrorLog(this.GetType(), "复制错误信 " + error_msg, ex);
            }
        }

        /// <summary>
        /// Exports the selected technician and the checked services to an .xls file chosen in a
        /// save dialog; cancelling the dialog ends the method without writing anything.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if(SelecedStaffData == null || SelecedStaffData.EmpstaffModel == null)
            {
                MessageBoxHelper.Show("请先选择员工信息", "提示");
                return;
            }
            SaveFileDialog pSaveFileDialog = new SaveFileDialog();
            pSaveFileDialog.Filter = "Excel 97 到 2003 (*.xls)|*.xls";
            if (pSaveFileDialog.ShowDialog() == false)
            {
                return;
            }
            string Extension = Path.GetExtension(pSaveFileDialog.FileName);
            IWorkbook wb = new HSSFWorkbook();
            // Only checked services are exported. After a technician is selected these are the
            // stored assignments plus any toggles made since.
            var can_data = new ObservableCollection<ServerItemInfoModel>(ServerItemInforList.Where(m => m.IsChecked == true).ToList());
            ISheet sheet = wb.CreateSheet("员工技能配置");
            int count = can_data.Count;
            // Rows 0 and 1 hold the technician header and the selected technician's values in four
            // columns.
            for (int i = 0; i < 2; i++)
            {
                if (i == 0)
                {
                    IRow headerRow = sheet.CreateRow(i);
                    for (int j = 0; j < 4; j++)
                    {
                        // NPOI column widths are in 1/256 of a character, so 40 * 64 = 2560 gives
                        // columns about 10 characters wide.
                        sheet.SetColumnWidth(j, 40 * 64);
                        ICell headerCell = headerRow.CreateCell(j);
                        switch (j)
                        {
                            case 0:
                                {
                                    headerCell.SetCellValue("员工编号");
                                    break;
                                }
                            case 1:
                                {
                                    headerCell.SetCellValue("性别");
                                    break;
                                }
                            case 2:
                                {
                                    headerCell.SetCellValue("员工姓名");
                                    break;
                                }
                            case 3:
                                {
                                    headerCell.SetCellValue("所属组织");
                                    break;
                                }
                        }
                    }
                }
                else if (i == 1)
                {
                    IRow headerRow = sheet.CreateRow(i);
                    for (int j = 0; j < 4; j++)
                    {
                        sheet.SetColumnWidth(j, 40 * 64);
                        ICell headerCell = headerRow.CreateCell(j);
                        switch (j)
                        {
                            case 0:
                                {
                                    headerCell.SetCellValue(SelecedStaffData.EmpstaffModel.v_no);
                                    break;
                                }
                            case 1:
                                {
                                    if(SelecedStaffData.EmpstaffModel.i_gender == 0)
                                    {
                                        headerCell.SetCellValue("男");
                                    }
                                    else
                                    {
                                        headerCell.SetCellValue("女");
                                    }

                                    break;
                                }
                            case 2:
                                {
                                    headerCell.SetCellValue(SelecedStaffData.EmpstaffModel.v_name);
                                    break;
                                }
                            case 3:
                                {
                                    headerCell.SetCellValue(SelecedStaffData.EmpstaffModel.v_department_name);
                                    break;
                                }
                        }
                    }
                }
            }
            // Row 2 holds the service header, and rows 3 through count + 2 hold can_data[i - 3];
            // e.g. with count 2, rows 3 and 4 hold items 0 and 1, and with count 0 only the header
            // row is written.
            for (int i = 2; i < count + 3; i++)
            {

                IRow headerRow = sheet.CreateRow(i);
                
                if (i == 2)
                {
                    headerRow = sheet.CreateRow(i);
                    for (int j = 0; j < 4; j++)
                    {
                        sheet.SetColumnWidth(j, 40 * 64);
                        ICell headerCell = headerRow.CreateCell(j);
                        switch (j)
                        {
                            case 0:
                                {
                                    headerCell.SetCellValue("服务编号");
                                    break;
                                }
                            case 1:
                                {
                                    headerCell.SetCellValue("服务名称");
                                    break;
                                }
                            case 2:
                                {
                                    headerCell.SetCellValue("服务类型");
                                    break;
                                }
                            case 3:
                                {
                                    headerCell.SetCellValue("服务单位");
                                    break;
                                }
                        }
                    }
                }
                else
                {
                    headerRow = sheet.CreateRow(i);
                    for (int j = 0; j < 4; j++)
                    {
                        sheet.SetColumnWidth(j, 40 * 64);
                        ICell headerCell = headerRow.CreateCell(j);
                        switch (j)
                        {
                            case 0:
                                {
                                    headerCell.SetCellValue(can_data[i - 3].ServerItemModel.v_no);
                                    break;
                                }
                            case 1:
                                {
                                    headerCell.SetCellValue(can_data[i - 3].ServerItemModel.v_name);
                                    break;
                                }
                            case 2:
                                {
                                    headerCell.SetCellValue(can_data[i - 3].ServerItemModel.v_type_name);
                                    break;
                                }
                            case 3:
                                {
                                    headerCell.SetCellValue(can_data[i - 3].ServerItemModel.v_unit_name);
                                    break;
                                }
                        }
                    }
                }
            }
            try
            {
                // The chosen file is created or overwritten. Write failures are only logged, with
                // no message shown to the user.
                FileStream fs = File.Create(pSaveFileDialog.FileName);
                wb.Write(fs);
                fs.Close();
                string oper_info1 = string.Format("{0}[{1}]对服务项目信息进行在导出操作,操作资料为:workno={2},name={3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelecedStaffData.EmpstaffModel.v_no, SelecedStaffData.EmpstaffModel.v_name);
                SystemLogger.InsertLoggerToSystem("更新", oper_info1);
                MessageBoxHelper.Show("导出成功", "提示");
            }
            catch (Exception ex)
            {
                string error_msg = ((ex.InnerException == null) ? ex.Message : ex.InnerException.Message);
                LogHelper.WriteErrorLog(this.GetType(), "导出错误: " + error_msg, ex);
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Reloads departments, technicians (with the current filter) and services in the same
            // order as the initial load.
            LoadingDepartment();
            LoadingServer();
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Turns the tree selection into the department filter and reloads technicians. No
        /// selection, a node without a Tag, or a Tag that is not a department all reset the filter
        /// to 0, which lists every technician.
        /// </summary>
        private void tzxHandTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

            if (tzxHandTreeView.SelectedItem == null)
            {
                pk = 0;
            }
            else
            {
                TreeViewItem item = tzxHandTreeView.SelectedItem as TreeViewItem;
                if (item != null)
                {
                    if (item.Tag == null)
                    {
                        pk = 0;
                    }
                    else
                    {
                        base_department_info department = item.Tag as base_department_info;
                        if (department == null)
                        {
                            pk = 0;
                        }
                        else
                        {
                            pk = department.pk;
                        }
                    }
                }
            }
            LoadingStaffInfo(pk);
        }

        /// <summary>
        /// 加载员工已经配置项目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridDataStaff_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marks the selected technician's stored assignments in the service list and moves
            // them to the front.
            if(SelecedStaffData == null || SelecedStaffData.EmpstaffModel == null)
            {
                return;
            }
            // Reloading first resets every item to unchecked, so marks from the previously
            // selected technician do not carry over.
            LoadingServer();

            var normalHeaders = new ObservableCollection<ServerItemInfoModel>();
            var dic = AttendanceShiftManager.Instance.GetServerItemsToStaffPK(SelecedStaffData.EmpstaffModel.pk);
            if(dic != null && dic.Count > 0)
            {
                foreach (var item in dic)
                {
                    // Each stored record is matched to a loaded service by server pk; records with
                    // no matching loaded service are ignored.
                    ServerItemInfoModel model = ServerItemInforList.FirstOrDefault(m => m.ServerItemModel.pk == item.i_server_pk && SelecedStaffData.EmpstaffModel.pk == item.i_staff_pk);
                    if(model != null)
                    {
                        model.IsChecked = true;
                        model.SelectColor = "#b877b4";
                        normalHeaders.Add(model);
                    }
                }
                
                // Checked items come first in the order the stored records were returned, then the
                // rest in pk order; e.g. services 1 to 4 with stored 3 and 1 give 3, 1, 2, 4.
                foreach (var item in ServerItemInforList.ToList())
                {
                    var wayTypeModel = normalHeaders.FirstOrDefault(m => m.ServerItemModel.pk == item.ServerItemModel.pk);
                    if (wayTypeModel == null)
                    {
                        normalHeaders.Add(item);
                    }
                }
                // The new collection is assigned through the setter so the view rebinds. When the
                // technician has no stored records, the freshly loaded all-unchecked list stays in
                // place.
                ServerItemInforList.Clear();
                ServerItemInforList = normalHeaders;
            }
        }

        /// <summary>
        /// 技师技能列表 点击修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBoxServer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectServerModel == null || SelectServerModel.ServerItemModel == null )
            {
                return;
            }
            // Clicking an item toggles it. A checked item has its stored assignment deleted, and
            // an unchecked item gets one added unless it is already stored. The check mark and colour change even when
            // no technician is selected, but nothing is saved then.
            if (SelectServerModel.IsChecked)
            {
                SelectServerModel.IsChecked = false;
                SelectServerModel.SelectColor = "#efeef5";

                if (SelecedStaffData != null && SelecedStaffData.EmpstaffModel != null)
                {
                    // Looks up the single record for this technician and service pair; null means
                    // nothing is stored, so unchecking then only changes the display.
                    var old_model = AttendanceShiftManager.Instance.GetStaffServerList(SelecedStaffData.EmpstaffModel.pk, SelectServerModel.ServerItemModel.pk);
                    if (old_model != null)
                    {
                        AttendanceShiftManager.Instance.DeleteStaffServerModel(old_model.pk);
                        string oper_info1 = string.Format("{0}[{1}]修改为服务技师操作,操作资料为:技师姓名={2},技师编号={3},服务名称={4},服务编号={5}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelecedStaffData.EmpstaffModel.v_name, SelecedStaffData.EmpstaffModel.v_no, SelectServerModel.ServerItemModel.v_name, SelectServerModel.ServerItemModel.v_no);
                        SystemLogger.InsertLoggerToSystem("删除", oper_info1);
                    }
                }
            }
            else
            {
                SelectServerModel.IsChecked = true;
                SelectServerModel.SelectColor = "#b877b4";

                // The existence check keeps a second record from being added for the same
                // technician and service pair.
                if (SelecedStaffData != null && SelecedStaffData.EmpstaffModel != null && AttendanceShiftManager.Instance.GetStaffServerList(SelecedStaffData.EmpstaffModel.pk, SelectServerModel.ServerItemModel.pk) == null)
                {
                    base_attendance_staff_server server = new base_attendance_staff_server();
                    server.i_staff_pk = SelecedStaffData.EmpstaffModel.pk;
                    server.i_server_pk = SelectServerModel.ServerItemModel.pk;
                    server.i_operate_pk = PublicVariables.CurrentUser.pk;
                    server.v_operator_name = PublicVariables.CurrentUser.v_name;
                    server.t_create_time = DateTime.Now;
                    AttendanceShiftManager.Instance.AddStaffServerModel(server);
                    string oper_info1 = string.Format("{0}[{1}]对服务项目修改服务技师操作,操作资料为:技师姓名={2},技师编号={3},服务名称={4},服务编号={5}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelecedStaffData.EmpstaffModel.v_name, SelecedStaffData.EmpstaffModel.v_no, SelectServerModel.ServerItemModel.v_name, SelectServerModel.ServerItemModel.v_no);
                    SystemLogger.InsertLoggerToSystem("更新", oper_info1);
                }
            }
        }

        /// <summary>
        /// 全选当前列表中的员工
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkAllStaff_Checked(object sender, RoutedEventArgs e)
        {
            // Ticks only the technicians currently listed, which are those in the selected
            // department when a filter is active.
            if(StaffInfoDataLists != null && StaffInfoDataLists.Count > 0)
            {
                foreach (var item in StaffInfoDataLists)
                {
                    item.IsChecked = true;
                }
            }
        }
        /// <summary>
        /// 取消全选当前列表中的员工
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkAllStaff_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unticks only the technicians currently listed; rows hidden by the department filter
            // were rebuilt unticked on load anyway.
            if (StaffInfoDataLists != null && StaffInfoDataLists.Count > 0)
            {
                foreach (var item in StaffInfoDataLists)
                {
                    item.IsChecked = false;
                }
            }
        }
    }
}
