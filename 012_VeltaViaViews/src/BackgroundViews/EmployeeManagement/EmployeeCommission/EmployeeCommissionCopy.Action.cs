/*
 * Holds the bound view properties, the mode enum and the handlers that turn the staff selection
 * into a result. m_comParameter picks the mode. The three commission modes replace the chosen
 * staff's commission rows with copies of m_model's rows inside one transaction, then log and
 * upload the copy. The two selection modes return the picks as comma-joined pk, number and name
 * strings with DialogResult true. AddWordRole hands back the checked staff records. The Loaded
 * handler picks the card list or the data grid, pre-ticks staff named in m_strName and starts
 * InitDepartData. Click handlers keep m_SelectStaffList in step with each entry's IsChecked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using ElmeVia.Models.Model;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using QuaviNex.Log;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.Loadings;
using QuaviNex.Common;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.StaticVariables;
using System.Data.Entity;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission
{
    public partial class EmployeeCommissionCopy
    {

        #region View properties
        /// <summary>
        /// 遮罩显示
        /// </summary>
        private Visibility m_busyVisibility;
        /// <summary>
        /// 员工信息绑定
        /// </summary>
        ObservableCollection<DataGridSelectModel> m_staffInfoInfoModel = new ObservableCollection<DataGridSelectModel>();
        /// <summary>
        /// Swapping this collection raises a change notification so the grid or card list rebinds.
        /// Filters and search assign new collections here while m_staffInfoList keeps the full set.
        /// </summary>
        public ObservableCollection<DataGridSelectModel> StaffInfoDataList
        {
            get { return m_staffInfoInfoModel; }
            set
            {
                m_staffInfoInfoModel = value;
                OnPropertyChanged("StaffInfoDataList");
            }
        }
        //部门树列表
        ObservableCollection<TreeViewModel> m_goodsTypeTreeModel;

        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get
            {
                return this.m_goodsTypeTreeModel;
            }
            set
            {
                this.m_goodsTypeTreeModel = value;
                base.OnPropertyChanged("GoodsTypeTreeLists");
            }
        }

        /// <summary>
        /// 遮罩显示
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return m_busyVisibility; }
            set
            {
                m_busyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// 已选择员工
        /// </summary>
        List<int> _hasSelectedStaffList = new List<int>();
        public List<int> HasSelectedStaffs
        {
            get
            {
                return this._hasSelectedStaffList;
            }
            set
            {
                _hasSelectedStaffList = value;
                OnPropertyChanged("HasSelectedStaffs");
            }
        }

        /// <summary>
        /// 已选择员工
        /// </summary>
        List<emp_staff_info> _hasSelectedStaffListDb = new List<emp_staff_info>();
        /// <summary>
        /// In AddWordRole mode, the confirm handler fills this with the checked staff records just
        /// before closing, and the caller reads them afterwards.
        /// </summary>
        public List<emp_staff_info> SelectStaffList
        {
            get
            {
                return this._hasSelectedStaffListDb;
            }
            set
            {
                _hasSelectedStaffListDb = value;
                OnPropertyChanged("SelectStaffList");
            }
        }
        #endregion


        #region Constructor
        /// <summary>
        /// 初始化员工提成Copy
        /// </summary>
        public EmployeeCommissionCopy()
        {
            InitializeComponent();
            // The window is its own binding source, so the XAML binds directly to the properties
            // declared in this class.
            this.DataContext = this;
        }
        #endregion

        #region Method
        /// <summary>
        /// Chooses what confirm does and which list is shown. The first three copy commission,
        /// EmpSelect and GoodsEmpSelect return picked staff, and AddWordRole returns checked staff
        /// records.
        /// </summary>
        public enum comParameter
        {
            /// <summary>
            /// 商品设置
            /// </summary>
            GoodsCom,
            /// <summary>
            /// 会员设置
            /// </summary>
            memberCom,
            /// <summary>
            /// 绩效设置
            /// </summary>
            PerformanceCom,
            /// <summary>
            /// 员工选择
            /// </summary>
            EmpSelect,
            /// <summary>
            /// 添加角色选择
            /// </summary>
            AddWordRole,
            /// <summary>
            /// 商品套餐选择员工
            /// </summary>
            GoodsEmpSelect
        }

        /// <summary>
        /// 界面加载
        /// </summary>
        void EmployeeCommissionCopy_Loaded(object sender, RoutedEventArgs e)
        {
            // The two selection modes use the card list with the state filter labels. The other
            // modes use the data grid with its checkbox column.
            if (m_comParameter == comParameter.EmpSelect || m_comParameter == comParameter.GoodsEmpSelect)
            {
                listBoxEmpStatus.Visibility = Visibility.Visible;
                gridStaffState.Visibility = Visibility.Visible;
                zenrarenDataGrid.Visibility = Visibility.Collapsed;
            }
            else
            {
                listBoxEmpStatus.Visibility = Visibility.Collapsed;
                gridStaffState.Visibility = Visibility.Collapsed;
                zenrarenDataGrid.Visibility = Visibility.Visible;
            }
            // Forces the piece-work-only filter for role selection before the first staff load
            // reads IsTechnician.
            if (m_comParameter == comParameter.AddWordRole)
            {
                IsTechnician = true;
            }
            // Pre-ticks staff whose number appears in the comma-separated m_strName. Example:
            // "A01,A03" adds the pks of those two staff, and numbers with no match are skipped.
            if ((m_comParameter == comParameter.EmpSelect || m_comParameter == comParameter.GoodsEmpSelect) && !string.IsNullOrEmpty(m_strName))
            {
                emp_staff_info staff = null;
                List<emp_staff_info> staffList = EmployeeManager.Instance.GetEmployeeInfoModelLists(0);
                string[] staffNos = m_strName.Split(',');
                foreach (var no in staffNos)
                {
                    staff = staffList.FirstOrDefault(m => m.v_no == no);
                    if (staff != null)
                    {
                        m_SelectStaffList.Add(staff.pk);
                    }
                }
            }
            // InitDepartData immediately queues its work back to the dispatcher, so the task only
            // gets the tree build started.
            Task.Factory.StartNew(() => InitDepartData());
        }

        /// <summary>
        /// 列表勾选员工
        /// </summary>
        void chkSelect_Click(object sender, RoutedEventArgs e)
        {
            // The row comes from the grid's SelectedItem, not from sender, so the clicked
            // checkbox's row has to be the selected row.
            DataGridSelectModel model = zenrarenDataGrid.SelectedItem as DataGridSelectModel;
            if (model == null)
                return;
            if (model.IsChecked)
            {
                // The Contains checks keep each pk at most once. This path has no four-staff
                // limit.
                if (!m_SelectStaffList.Contains(model.StaffModel.pk))
                {
                    m_SelectStaffList.Add(model.StaffModel.pk);
                }
            }
            else
            {
                if (m_SelectStaffList.Contains(model.StaffModel.pk))
                {
                    m_SelectStaffList.Remove(model.StaffModel.pk);
                }
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            switch (m_comParameter)
            {
                // All three commission modes share CopyCommission, and it branches on
                // m_comParameter internally.
                case comParameter.GoodsCom:
                    CopyCommission();
                    break;
                case comParameter.memberCom:
                    CopyCommission();
                    break;
                case comParameter.PerformanceCom:
                    CopyCommission();
                    break;
                case comParameter.EmpSelect:
                case comParameter.GoodsEmpSelect:
                    ReturnSelectStaff();
                    break;
                // Only entries in the visible list are gathered. Staff ticked in another
                // department or hidden by a filter are not returned. The window closes without
                // setting DialogResult.
                case comParameter.AddWordRole:
                    SelectStaffList.Clear();
                    foreach (DataGridSelectModel item in StaffInfoDataList)
                    {
                        if (item.IsChecked)
                        {
                            SelectStaffList.Add(item.StaffModel);
                        }
                    }
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// 复制提成到选择的员工
        /// </summary>
        void CopyCommission()
        {
            // An empty selection leaves the window open so the user can pick staff.
            if (m_SelectStaffList == null || m_SelectStaffList.Count == 0)
            {
                MessageBoxHelper.ShowDialog("请选择员工", "系统提示");
            }
            else
            {
                IsBusyVisibility = Visibility.Visible;
                // The task only queues SaveCopyCommission onto the dispatcher, so the database
                // work runs on the UI thread while the mask is shown.
                Task.Factory.StartNew(() =>
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(SaveCopyCommission));
                });
            }
        }

        /// <summary>
        /// 保存复制的提成
        /// </summary>
        void SaveCopyCommission()
        {
            // Within one context and transaction, deletes the targets' existing rows of the copied
            // kind, inserts the new copies, saves and commits. Failures before the commit roll
            // back. Failures after it, in logging, upload or the message, are reported but the
            // data stays. The mask is hidden and the window closes whether or not the copy worked.
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                using (DbContextTransaction tran = db.Database.BeginTransaction())
                {
                    bool committed = false;
                    try
                    {
                        db.Configuration.LazyLoadingEnabled = false;
                        db.Configuration.ProxyCreationEnabled = false;
                        db.Configuration.AutoDetectChangesEnabled = false;
                        string commissionName = "";
                        switch (m_comParameter)
                        {
                            case comParameter.GoodsCom:
                                // Deletes rows where the item type matches itemType, the model
                                // type is 0, and the owner is a selected pk other than m_model.
                                // Example: selection {5,7} with m_model.pk 5 deletes rows for
                                // staff 7 only.
                                var goodsList = db.emp_goods_push_money.Where(m => m.i_item_type == itemType && m.i_model_type == 0 && m.i_model_pk != m_model.pk && m_SelectStaffList.Contains((int)m.i_model_pk)).ToList();
                                db.BulkDelete(goodsList);
                                // If the source has no rows, the new list is empty, so the
                                // targets' rows are deleted and nothing replaces them.
                                db.BulkInsert(AddEmpMoney());
                                commissionName = "项目提成";
                                break;
                            case comParameter.memberCom:
                                // Member-card and performance commission follow the same
                                // delete-then-insert pattern, limited to rows with i_type 0.
                                var memberList = db.emp_member_commission.Where(m => m.i_type == 0 && m.i_staff_pk != m_model.pk && m_SelectStaffList.Contains((int)m.i_staff_pk)).ToList();
                                db.BulkDelete(memberList);
                                db.BulkInsert(AddMemberCommission());
                                commissionName = "会员卡提成";
                                break;
                            case comParameter.PerformanceCom:
                                var performanceList = db.emp_performance_commission.Where(m => m.i_type == 0 && m.i_staff_pk != m_model.pk && m_SelectStaffList.Contains((int)m.i_staff_pk)).ToList();
                                db.BulkDelete(performanceList);
                                db.BulkInsert(AddPerformanceCommission());
                                commissionName = "绩效提成";
                                break;
                        }
                        db.Configuration.AutoDetectChangesEnabled = false;
                        db.Configuration.ValidateOnSaveEnabled = false;
                        db.SaveChanges();
                        tran.Commit();
                        committed = true;

                        // The log lists only checked entries in the current visible list, joined
                        // with a full-width comma that is trimmed from the end. Example: two staff
                        // give "A01-X，A02-Y".
                        string staffs = "";
                        foreach (DataGridSelectModel item in StaffInfoDataList)
                        {
                            if (item.IsChecked)
                            {
                                staffs = staffs + item.StaffModel.v_no + "-" + item.StaffModel.v_name + "，";
                            }
                        }
                        staffs = staffs.TrimEnd('，');
                        string content = string.Format("{0}({1})将员工【{2}{3}】的提成复制给：{4}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_model.v_no, m_model.v_name, staffs);
                        VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("员工提成复制", content, 0);
                        // The upload runs after the commit. If it throws, the catch reports the
                        // error without rolling back the committed transaction.
                        UploadCommissionCopy();
                        MessageBoxHelper.ShowDialog(commissionName + "复制成功", "系统提示");
                    }
                    catch (Exception ex)
                    {
                        if (!committed)
                        {
                            tran.Rollback();
                        }
                        MessageBoxHelper.ShowDialog("提成复制失败：" + ex.Message, "系统提示");
                    }
                    IsBusyVisibility = Visibility.Collapsed;
                    this.Close();
                }
            }
        }

        /// <summary>
        /// 上传复制的提成
        /// </summary>
        void UploadCommissionCopy()
        {
            // Nothing is sent when uploading is turned off.
            if (!WebServiceManager.Instance.isAllowUpload())
                return;
            List<string> staffNos = new List<string>();
            // Every staff member that was saved is sent, including those hidden by the current
            // filter or department.
            foreach (int staffPk in m_SelectStaffList)
            {
                // The source employee and any pk with no matching staff record are left out of
                // v_copy_nos.
                emp_staff_info staff = staffPk == m_model.pk ? null : EmployeeManager.Instance.GetEmployeeInfoModel(staffPk);
                if (staff != null)
                {
                    staffNos.Add(staff.v_no);
                }
            }
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("v_no", m_model.v_no);
            dic.Add("scode", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
            dic.Add("i_type", 0);
            dic.Add("v_copy_nos", staffNos.ToArray());
            dic.Add("i_operater_pk", PublicVariables.CurrentUser.pk);
            dic.Add("v_operater", PublicVariables.CurrentUser.v_name);
            string json = JsonHelper.ToJson(dic);
            switch (m_comParameter)
            {
                case comParameter.GoodsCom:
                    // Project commission goes to the service or goods endpoint depending on
                    // itemType 0 or 1. Any other itemType sends nothing.
                    if (itemType == 0)
                    {
                        WebServiceManager.Instance.EmpServerCommissionCopy(json);
                    }
                    else if (itemType == 1)
                    {
                        WebServiceManager.Instance.EmpGoodCommissionCopy(json);
                    }
                    break;
                case comParameter.memberCom:
                    WebServiceManager.Instance.EmpMemCardRechargeCommissionCopy(json);
                    break;
                case comParameter.PerformanceCom:
                    WebServiceManager.Instance.EmpPerformanceCommissionCopy(json);
                    break;
            }
        }

        /// <summary>
        /// 生成选择员工的项目提成
        /// </summary>
        public List<emp_goods_push_money> AddEmpMoney()
        {
            // Copies every project commission row of m_model to each selected staff member except
            // m_model. Only i_model_pk changes, and v_model_name is emptied. Example: 3 source
            // rows and 2 targets give 6 new rows.
            List<emp_goods_push_money> result = new List<emp_goods_push_money>();
            List<emp_goods_push_money> sourceList = EmployeeManager.Instance.GetItemPushMoneyLists(0, itemType, m_model.pk);
            if (sourceList == null || sourceList.Count == 0)
                return result;
            foreach (int staffPk in m_SelectStaffList)
            {
                if (staffPk == m_model.pk)
                    continue;
                foreach (var source in sourceList)
                {
                    result.Add(new emp_goods_push_money()
                    {
                        i_enabled = source.i_enabled,
                        f_cbqtc_money = source.f_cbqtc_money,
                        f_cbqtc_rato = source.f_cbqtc_rato,
                        f_fzdktc_money = source.f_fzdktc_money,
                        f_fzdktc_rato = source.f_fzdktc_rato,
                        f_hk_cbqtc_money = source.f_hk_cbqtc_money,
                        f_hk_cbqtc_rato = source.f_hk_cbqtc_rato,
                        f_hk_fzdktc_money = source.f_hk_fzdktc_money,
                        f_hk_fzdktc_rato = source.f_hk_fzdktc_rato,
                        f_hk_jbtc_money = source.f_hk_jbtc_money,
                        f_hk_jbtc_rato = source.f_hk_jbtc_rato,
                        f_hk_zdktc_money = source.f_hk_zdktc_money,
                        f_hk_zdktc_rato = source.f_hk_zdktc_rato,
                        f_jbtc_money = source.f_jbtc_money,
                        f_jbtc_rato = source.f_jbtc_rato,
                        f_zdktc_money = source.f_zdktc_money,
                        f_zdktc_rato = source.f_zdktc_rato,
                        i_cbqtc_type = source.i_cbqtc_type,
                        i_fzdktc_type = source.i_fzdktc_type,
                        i_hk_cbqtc_type = source.i_hk_cbqtc_type,
                        i_hk_fzdktc_type = source.i_hk_fzdktc_type,
                        i_hk_jbtc_type = source.i_hk_jbtc_type,
                        i_hk_zdktc_type = source.i_hk_zdktc_type,
                        i_item_pk = source.i_item_pk,
                        i_item_type = source.i_item_type,
                        i_jbtc_type = source.i_jbtc_type,
                        i_model_type = source.i_model_type,
                        i_zdktc_type = source.i_zdktc_type,
                        v_item_name = source.v_item_name,
                        v_item_no = source.v_item_no,
                        v_item_short_code = source.v_item_short_code,
                        i_call_type = source.i_call_type,
                        f_call_money = source.f_call_money,
                        f_call_rato = source.f_call_rato,
                        i_hk_call_type = source.i_hk_call_type,
                        f_hk_call_money = source.f_hk_call_money,
                        f_hk_call_rato = source.f_hk_call_rato,
                        i_select_type = source.i_select_type,
                        f_select_money = source.f_select_money,
                        f_select_rato = source.f_select_rato,
                        i_hk_select_type = source.i_hk_select_type,
                        f_hk_select_money = source.f_hk_select_money,
                        f_hk_select_rato = source.f_hk_select_rato,
                        i_addbell_type = source.i_addbell_type,
                        f_addbell_money = source.f_addbell_money,
                        f_addbell_rato = source.f_addbell_rato,
                        i_hk_addbell_type = source.i_hk_addbell_type,
                        f_hk_addbell_money = source.f_hk_addbell_money,
                        f_hk_addbell_rato = source.f_hk_addbell_rato,
                        i_model_pk = staffPk,
                        v_model_name = ""
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// 生成选择员工的会员卡提成
        /// </summary>
        List<emp_member_commission> AddMemberCommission()
        {
            List<emp_member_commission> result = new List<emp_member_commission>();
            // Only i_staff_pk is replaced. Staff name, staff number, operator and creation time
            // are carried over from the source rows as they are.
            List<emp_member_commission> sourceList = EmployeeManager.Instance.GetEmpMemberCommissionModelLists(m_model.pk, 0);
            if (sourceList == null || sourceList.Count == 0)
                return result;
            foreach (int staffPk in m_SelectStaffList)
            {
                if (staffPk == m_model.pk)
                    continue;
                foreach (var source in sourceList)
                {
                    result.Add(new emp_member_commission()
                    {
                        f_bktc_money = source.f_bktc_money,
                        f_bktc_rate = source.f_bktc_rate,
                        f_cztc_money = source.f_cztc_money,
                        f_cztc_rate = source.f_cztc_rate,
                        f_end_money = source.f_end_money,
                        f_start_money = source.f_start_money,
                        i_bktc_type = source.i_bktc_type,
                        i_cztc_type = source.i_cztc_type,
                        i_hy_lx_pk = source.i_hy_lx_pk,
                        i_operater_pk = source.i_operater_pk,
                        i_staff_pk = staffPk,
                        i_type = source.i_type,
                        t_create_time = source.t_create_time,
                        v_hy_lx_name = source.v_hy_lx_name,
                        v_operater = source.v_operater,
                        v_staff_name = source.v_staff_name,
                        v_staff_no = source.v_staff_no
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// 生成选择员工的绩效提成
        /// </summary>
        List<emp_performance_commission> AddPerformanceCommission()
        {
            List<emp_performance_commission> result = new List<emp_performance_commission>();
            // Only i_staff_pk is replaced. The other fields, including v_staff_name and
            // t_create_time, come from the source rows.
            List<emp_performance_commission> sourceList = EmployeeManager.Instance.GetPerformanceCommissionModelLists(m_model.pk, 0);
            if (sourceList == null || sourceList.Count == 0)
                return result;
            foreach (int staffPk in m_SelectStaffList)
            {
                if (staffPk == m_model.pk)
                    continue;
                foreach (var source in sourceList)
                {
                    result.Add(new emp_performance_commission()
                    {
                        f_end_money = source.f_end_money,
                        f_start_money = source.f_start_money,
                        f_tc_money = source.f_tc_money,
                        f_tc_rate = source.f_tc_rate,
                        i_operater_pk = source.i_operater_pk,
                        i_staff_pk = staffPk,
                        i_tc_type = source.i_tc_type,
                        i_type = source.i_type,
                        t_create_time = source.t_create_time,
                        v_operater = source.v_operater,
                        v_staff_name = source.v_staff_name
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// 返回选择的员工
        /// </summary>
        void ReturnSelectStaff()
        {
            // Rebuilds the three output strings in selection order. Pks with no staff record are
            // skipped. Example: pks [3,8] with numbers A01 and A02 give "3,8" and "A01,A02". An
            // empty selection still returns DialogResult true with empty strings.
            m_strEmpPk = "";
            m_strName = "";
            m_strEmpName = "";
            if (m_SelectStaffList != null && m_SelectStaffList.Count > 0)
            {
                emp_staff_info staff = null;
                List<emp_staff_info> staffList = EmployeeManager.Instance.GetEmployeeInfoModelLists(0);
                foreach (int staffPk in m_SelectStaffList)
                {
                    staff = staffList.FirstOrDefault(m => m.pk == staffPk);
                    if (staff != null)
                    {
                        // Whether a comma is written depends on whether m_strName is already
                        // non-empty.
                        if (!string.IsNullOrEmpty(m_strName))
                        {
                            m_strEmpPk = m_strEmpPk + "," + staff.pk.ToString();
                            m_strName = m_strName + "," + staff.v_no;
                            m_strEmpName = m_strEmpName + "," + staff.v_name;
                        }
                        else
                        {
                            m_strEmpPk += staff.pk.ToString();
                            m_strName = staff.v_no;
                            m_strEmpName = staff.v_name;
                        }
                    }
                }
            }
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// 员工卡片点击
        /// </summary>
        void WrapPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            WrapPanel panel = sender as WrapPanel;
            if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount == 1)
            {
                Point position = default(Point);
                Point touchPosition = default(Point);
                if (panel != null)
                {
                    if (e.StylusDevice != null)
                    {
                        touchPosition = e.StylusDevice.GetPosition(this);
                    }
                    else
                    {
                        touchPosition = e.GetPosition(this);
                    }
                    // A single left press where the stylus position differs from the mouse
                    // position is marked handled, so it goes no further.
                    position = e.GetPosition(this);
                    if (panel != null && panel.DataContext != null && touchPosition.X == position.X && position.Y == touchPosition.Y)
                    {
                        DataGridSelectModel model = panel.DataContext as DataGridSelectModel;
                        if (model != null && model.StaffModel.pk != model.StaffModel.pk)
                        {
                            if (model != null && !model.IsChecked)
                            {
                                model.IsChecked = true;
                            }
                            else if (model != null && model.IsChecked)
                            {
                                model.IsChecked = false;
                            }
                        }
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// 员工卡片选择
        /// </summary>
        void listBoxEmpStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selecting a card toggles its tick. The SelectedItem is cleared at the end so the
            // same card raises SelectionChanged again on the next click.
            DataGridSelectModel model = listBoxEmpStatus.SelectedItem as DataGridSelectModel;
            if (model != null && !model.IsChecked)
            {
                if (m_comParameter == comParameter.EmpSelect)
                {
                    // The card is refused if it has a v_sparring_dd_no, or if it is not idle while
                    // staff management is on, the wait time is 0 and the service item is in the
                    // bell system. Example: i_type 1, management on and wait 0 is refused, but
                    // with wait 5 it is allowed.
                    bool isBusy = (model.StaffModel.i_type != 0 && m_enuParameter == 1 && m_iwaitforminute == 0 && m_serverInfoModel != null && m_serverInfoModel.i_item_in_bells == 1)
                        || !string.IsNullOrEmpty(model.StaffModel.v_sparring_dd_no);
                    if (isBusy)
                    {
                        MessageBoxHelper.ShowDialog("系统启用员工管理，员工状态【不是空闲中】无法查询", "系统提示");
                        return;
                    }
                    m_SelectStaffList.Add(model.StaffModel.pk);
                }
                // Package selection allows one staff member: the pk is added first and taken out
                // again if it makes the count larger than 1.
                if (m_comParameter == comParameter.GoodsEmpSelect)
                {
                    m_SelectStaffList.Add(model.StaffModel.pk);
                    if (m_SelectStaffList != null && m_SelectStaffList.Count > 1)
                    {
                        m_SelectStaffList.Remove(model.StaffModel.pk);
                        MessageBoxHelper.ShowDialog("只能选择一个员工", "系统提示");
                        return;
                    }
                }
                // Count > 3 after adding means this would be a fifth pick, so it is undone and the
                // limit of four is reported.
                if (m_SelectStaffList != null && m_SelectStaffList.Count > 3)
                {
                    m_SelectStaffList.Remove(model.StaffModel.pk);
                    MessageBoxHelper.ShowDialog("最多选择4个员工", "系统提示");
                    return;
                }
                model.IsChecked = true;
            }
            else if (model != null && model.IsChecked)
            {
                // Unticking removes the pk, so a later reload shows the card unticked.
                model.IsChecked = false;
                m_SelectStaffList.Remove(model.StaffModel.pk);
            }
            listBoxEmpStatus.SelectedItem = null;
        }

        /// <summary>
        /// 按员工状态筛选
        /// </summary>
        void lblStaffState_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Label label = sender as Label;
            if (label == null)
                return;
            // The counts labels double as filters. 在职 restores the full list, while idle and
            // working build new collections. Staff that are dispatched or have no state appear
            // only under 在职.
            switch (label.Name)
            {
                case "btnPlayHitCount":
                    StaffInfoDataList = m_staffInfoList;
                    break;
                case "btnIdleRoomCount":
                    StaffInfoDataList = new ObservableCollection<DataGridSelectModel>(m_staffInfoList.Where(m => m.EmpState == "空闲中"));
                    break;
                case "btnOccupyRoomCount":
                    StaffInfoDataList = new ObservableCollection<DataGridSelectModel>(m_staffInfoList.Where(m => m.EmpState == "工作中"));
                    break;
            }
        }
        #endregion

    }
}
