/*
 * Lets the user copy one duty's commission settings, held in m_model, onto other duties picked
 * from a grid, for one of three commission kinds chosen by m_comParameter. On load, a background
 * task queues LoadItems on the UI dispatcher, which fills the grid with every duty except the
 * source and keeps the full list in gta for searching. Check boxes and the two bulk buttons keep
 * deployIds, the keys of the chosen duties, in step with the rows. OK queues
 * AddPageInfoToDataBase, which in one transaction deletes the targets' existing rows of that kind
 * and inserts field-by-field copies of the source's rows. It then logs the copy and, when allowed,
 * uploads the same copy through the web service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using QuaviNex.Log;
using ElmeVia.Modules.WebManager;
using GarviTro;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using System.Data.Entity;
using QuaviNex.Common;
using FenteTia.Controls.TextBoxs;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission
{
    /// <summary>
    /// DutyCommissionCopy.xaml 的交互逻辑
    /// </summary>
    public partial class DutyCommissionCopy : WindowBase
    {
        #region 类

        /// <summary>
        /// The three commission kinds this window can copy; each picks its own table in
        /// AddPageInfoToDataBase, its own copy builder and its own upload call in EnableUI.
        /// </summary>
        public enum comParameter
        {
            GoodsCom,
            memberCom,
            PerformanceCom
        }
        #endregion

        #region 字段

        /// <summary>
        /// Backing field for IsBusyVisibility, the binding for the loading state; it is set Visible
        /// before loading or saving and Collapsed when either ends.
        /// </summary>
        private Visibility _isBusyVisibility;

        /// <summary>
        /// Backing field for the rows shown in the grid; a search replaces it wholesale, so it may
        /// hold only part of gta.
        /// </summary>
        private ObservableCollection<DataGridSelectModel> _dutyDataLists;

        /// <summary>
        /// Chooses which commission kind is copied; the constructor sets GoodsCom and no code in
        /// this class changes it afterwards.
        /// </summary>
        public comParameter m_comParameter;

        /// <summary>
        /// Every duty row loaded, except the source; searches filter from this list and EnableUI
        /// walks it, so selected duties hidden by a filter are still uploaded.
        /// </summary>
        ObservableCollection<DataGridSelectModel> gta = new ObservableCollection<DataGridSelectModel>();

        /// <summary>
        /// Primary keys of the duties checked as copy targets; the delete, the copy builders and
        /// the upload all read it, and each skips the source's key if present.
        /// </summary>
        private List<int> deployIds = new List<int>();

        /// <summary>
        /// The source duty whose commissions are copied; LoadItems tolerates null, but saving and
        /// uploading read its pk and v_no, so it has to be set before OK is pressed.
        /// </summary>
        public base_duty_info m_model = null;

        /// <summary>
        /// Used for GoodsCom only: it filters which emp_goods_push_money rows are replaced and
        /// fetched, and in EnableUI 0 picks the service upload and 1 the goods upload.
        /// </summary>
        public int itemType = 0;
        #endregion

        #region 屬性

        /// <summary>
        /// The setter raises change notice, so assigning a new collection, as the search does,
        /// rebinds the grid.
        /// </summary>
        public ObservableCollection<DataGridSelectModel> DutyDataLists
        {
            get => _dutyDataLists;
            set
            {
                _dutyDataLists = value;
                OnPropertyChanged("DutyDataLists");
            }
        }

        public Visibility IsBusyVisibility
        {
            get => _isBusyVisibility;
            set
            {
                _isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        #endregion

        #region 构造函数

        public DutyCommissionCopy()
        {
            _dutyDataLists = new ObservableCollection<DataGridSelectModel>();
            m_comParameter = comParameter.GoodsCom;

            InitializeComponent();
            // The window is its own binding source, so the XAML bindings to DutyDataLists and
            // IsBusyVisibility resolve against these properties.
            this.DataContext = this;
        }
        #endregion

        #region 事件
        #region - InitializeData 初始化数据 -

        /// <summary>
        /// Runs on a pool thread, called from EnableUICommand's task; it shows the busy state and
        /// starts one more task that only queues LoadItems back onto the UI dispatcher.
        /// </summary>
        private void InitializeData()
        {
            IsBusyVisibility = Visibility.Visible;

            Task.Factory.StartNew(LoadGoodsSmallType);
        }
        #endregion

        /// <summary>
        /// Starts the load chain: this task calls InitializeData, whose task queues LoadItems on
        /// the dispatcher, so the duty list is read after the window has loaded.
        /// </summary>
        private void DutyCommissionCopy_Loaded(object sender, RoutedEventArgs e)
        {
            Task.Factory.StartNew(EnableUICommand);
        }

        /// <summary>
        /// Unchecks the shown rows and empties deployIds, which also removes any targets currently
        /// hidden by a search.
        /// </summary>
        private void SelectAllBtn_Click(object sender, RoutedEventArgs e)
        {
            foreach (DataGridSelectModel dutyData in DutyDataLists)
            {
                dutyData.IsChecked = false;
            }
            deployIds.Clear();
        }

        /// <summary>
        /// Rebuilds deployIds from the shown rows alone, so after a search only the matching duties
        /// stay selected; with five of twelve duties shown, deployIds ends with those five keys.
        /// </summary>
        private void SelectCheckBtn_Click(object sender, RoutedEventArgs e)
        {
            deployIds.Clear();
            foreach (DataGridSelectModel dutyData in DutyDataLists)
            {
                dutyData.IsChecked = true;
                deployIds.Add(dutyData.DutyModel.pk);
            }
        }

        /// <summary>
        /// Filters the full list gta, not the current grid, so each search starts from all duties;
        /// string.Contains is ordinal and case-sensitive, and empty text matches every row. Nothing
        /// happens before the list has loaded.
        /// </summary>
        private void tzxTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            if (gta == null || gta.Count == 0)
            {
                return;
            }
            var models = gta.Where(t => t.DutyModel.v_name.Contains(tzxTextBoxExSearch.Text) || t.DutyModel.v_no.Contains(tzxTextBoxExSearch.Text));

            // gta keeps the full list, and its row objects, with their IsChecked values, are
            // shared with the filtered view.
            DutyDataLists = new ObservableCollection<DataGridSelectModel>(models);
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // The row comes from the clicked control's DataContext, falling back to the grid's
            // selected item when the sender gives none.
            var datalist = (sender as FrameworkElement)?.DataContext as DataGridSelectModel ?? tzxDataGrid.SelectedItem as DataGridSelectModel;
            if (datalist == null)
            {
                return;
            }

            // Mirrors the row's state after the click: the key is added once when checked and
            // removed when unchecked, so deployIds holds no duplicates.
            if ((bool)datalist.IsChecked)
            {
                if (!deployIds.Contains(datalist.DutyModel.pk))
                {
                    deployIds.Add(datalist.DutyModel.pk);
                }
            }
            else
            {
                if (deployIds.Contains(datalist.DutyModel.pk))
                {
                    deployIds.Remove(datalist.DutyModel.pk);
                }
            }
        }

        /// <summary>
        /// The save is only queued here, so Close is requested before AddPageInfoToDataBase runs on
        /// the dispatcher; that method still reads this window's fields.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            CheckedIsPushMoney();
            this.Close();
        }
        #endregion

        #region 方法
        /// <summary>
        /// With no target selected nothing is saved and OK just closes the window; otherwise the
        /// busy state shows and BeginSave starts on a pool thread.
        /// </summary>
        private void CheckedIsPushMoney()
        {
            if (deployIds == null || deployIds.Count == 0)
            {
                return;
            }

            IsBusyVisibility = Visibility.Visible;

            Task.Factory.StartNew(BeginSave);
        }

        /// <summary>
        /// Sends the copy to the online service, but only when uploads are allowed. The target list
        /// is the position numbers of every position in deployIds, shown or filtered out, excluding
        /// the source position.
        /// </summary>
        private void EnableUI()
        {
            // When uploads are not allowed no request is sent; the local copy already committed is
            // unaffected.
            if (!WebServiceManager.Instance.isAllowUpload())
            {
                return;
            }

            List<string> ids = new List<string>();
            // Walks gta rather than deployIds so each target can send its v_no; a key in deployIds
            // with no row in gta is not sent.
            foreach (DataGridSelectModel dutyData in gta)
            {
                if (!deployIds.Contains(dutyData.DutyModel.pk))
                {
                    continue;
                }
                if (dutyData.DutyModel.pk == m_model.pk)
                {
                    continue;
                }
                ids.Add(dutyData.DutyModel.v_no);
            }

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("mNo", m_model.v_no);
            // 门店
            dic.Add("mScode", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
            // 新增
            dic.Add("mIsadd", 1);
            // 复制的职务编码
            dic.Add("dutyNo", ids.ToArray());
            // 员工Id
            dic.Add("employeeId", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk);
            // 员工姓名
            dic.Add("employeeName", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name);

            // The same JSON goes to whichever service call the switch below picks.
            string jsonCommissionCopy = JsonHelper.ToJson(dic);

            // For GoodsCom, itemType 0 uses the service commission call and 1 the goods commission
            // call, and any other itemType sends nothing; the other two kinds each have a single
            // call.
            switch (m_comParameter)
            {
                case comParameter.GoodsCom:
                    if (itemType == 0)
                    {
                        WebServiceManager.Instance.EmpServerCommissionCopy(jsonCommissionCopy);
                    }
                    else if (itemType == 1)
                    {
                        WebServiceManager.Instance.EmpGoodCommissionCopy(jsonCommissionCopy);
                    }
                    break;
                case comParameter.memberCom:
                    WebServiceManager.Instance.EmpMemCardRechargeCommissionCopy(jsonCommissionCopy);
                    break;
                case comParameter.PerformanceCom:
                    WebServiceManager.Instance.EmpPerformanceCommissionCopy(jsonCommissionCopy);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds the goods commission rows to insert: it fetches the source duty's rows for
        /// itemType, then for each target key except the source's clones every row field by field.
        /// For example, deployIds {4, 7, 9} with source 7 and three source rows gives 2 × 3 = 6 new
        /// rows.
        /// </summary>
        public List<emp_goods_push_money> AddEmpMoney()
        {
            List<emp_goods_push_money> addItemPushModels = new List<emp_goods_push_money>();
            List<emp_goods_push_money> item_PushModels = EmployeeManager.Instance.GetItemPushMoneyLists(1, itemType, m_model.pk);
            // The delete in AddPageInfoToDataBase runs before this is called, so a source with no
            // rows leaves the targets with none.
            if (item_PushModels == null || item_PushModels.Count == 0)
            {
                return addItemPushModels;
            }
            emp_goods_push_money add_Item_PushModel = null;
            foreach (int id in deployIds)
            {
                if (id == m_model.pk)
                {
                    continue;
                }
                foreach (emp_goods_push_money model in item_PushModels)
                {
                    add_Item_PushModel = new emp_goods_push_money();
                    add_Item_PushModel.i_enabled = model.i_enabled;
                    add_Item_PushModel.f_cbqtc_money = model.f_cbqtc_money;
                    add_Item_PushModel.f_cbqtc_rato = model.f_cbqtc_rato;
                    add_Item_PushModel.f_fzdktc_money = model.f_fzdktc_money;
                    add_Item_PushModel.f_fzdktc_rato = model.f_fzdktc_rato;
                    add_Item_PushModel.f_hk_cbqtc_money = model.f_hk_cbqtc_money;
                    add_Item_PushModel.f_hk_cbqtc_rato = model.f_hk_cbqtc_rato;
                    add_Item_PushModel.f_hk_fzdktc_money = model.f_hk_fzdktc_money;
                    add_Item_PushModel.f_hk_fzdktc_rato = model.f_hk_fzdktc_rato;
                    add_Item_PushModel.f_hk_jbtc_money = model.f_hk_jbtc_money;
                    add_Item_PushModel.f_hk_jbtc_rato = model.f_hk_jbtc_rato;
                    add_Item_PushModel.f_hk_zdktc_money = model.f_hk_zdktc_money;
                    add_Item_PushModel.f_hk_zdktc_rato = model.f_hk_zdktc_rato;
                    add_Item_PushModel.f_jbtc_money = model.f_jbtc_money;
                    add_Item_PushModel.f_jbtc_rato = model.f_jbtc_rato;
                    add_Item_PushModel.f_zdktc_money = model.f_zdktc_money;
                    add_Item_PushModel.f_zdktc_rato = model.f_zdktc_rato;
                    add_Item_PushModel.i_cbqtc_type = model.i_cbqtc_type;
                    add_Item_PushModel.i_fzdktc_type = model.i_fzdktc_type;
                    add_Item_PushModel.i_hk_cbqtc_type = model.i_hk_cbqtc_type;
                    add_Item_PushModel.i_hk_fzdktc_type = model.i_hk_fzdktc_type;
                    add_Item_PushModel.i_hk_jbtc_type = model.i_hk_jbtc_type;
                    add_Item_PushModel.i_hk_zdktc_type = model.i_hk_zdktc_type;
                    add_Item_PushModel.i_item_pk = model.i_item_pk;
                    add_Item_PushModel.i_item_type = model.i_item_type;
                    add_Item_PushModel.i_jbtc_type = model.i_jbtc_type;
                    add_Item_PushModel.i_model_type = model.i_model_type;
                    add_Item_PushModel.i_zdktc_type = model.i_zdktc_type;
                    add_Item_PushModel.v_item_name = model.v_item_name;
                    add_Item_PushModel.v_item_no = model.v_item_no;
                    add_Item_PushModel.v_item_short_code = model.v_item_short_code;
                    // 呼叫服务提成
                    add_Item_PushModel.f_call_money = model.f_call_money;
                    add_Item_PushModel.f_call_rato = model.f_call_rato;
                    // 呼叫服务黑卡提成
                    add_Item_PushModel.f_hk_call_money = model.f_hk_call_money;
                    add_Item_PushModel.f_hk_call_rato = model.f_hk_call_rato;
                    // 点钟提存
                    add_Item_PushModel.f_select_money = model.f_select_money;
                    add_Item_PushModel.f_select_rato = model.f_select_rato;
                    // 点钟提存-黑卡
                    add_Item_PushModel.f_hk_select_money = model.f_hk_select_money;
                    add_Item_PushModel.f_hk_select_rato = model.f_hk_select_rato;
                    // 呼叫服务提成方式
                    add_Item_PushModel.i_call_type = model.i_call_type;
                    add_Item_PushModel.i_hk_call_type = model.i_hk_call_type;
                    // 点钟提存方式
                    add_Item_PushModel.i_select_type = model.i_select_type;
                    add_Item_PushModel.i_hk_select_type = model.i_hk_select_type;

                    add_Item_PushModel.i_addbell_type = model.i_addbell_type;
                    add_Item_PushModel.f_addbell_money = model.f_addbell_money;
                    add_Item_PushModel.f_addbell_rato = model.f_addbell_rato;
                    add_Item_PushModel.i_hk_addbell_type = model.i_hk_addbell_type;
                    add_Item_PushModel.f_hk_addbell_money = model.f_hk_addbell_money;
                    add_Item_PushModel.f_hk_addbell_rato = model.f_hk_addbell_rato;
                    // Only the owner key and model name differ from the source row.
                    add_Item_PushModel.i_model_pk = id;
                    add_Item_PushModel.v_model_name = "";
                    addItemPushModels.Add(add_Item_PushModel);
                }
            }

            return addItemPushModels;
        }

        /// <summary>
        /// Uses the same cloning pattern for member commission rows: each source row is copied once
        /// per target other than the source. Every field except i_staff_pk keeps the source row's
        /// value, including staff name, number and create time. Returns an empty list when the
        /// source has no rows.
        /// </summary>
        private List<emp_member_commission> AddEmpMemberCommissionModelLists()
        {
            List<emp_member_commission> addModels = new List<emp_member_commission>();
            List<emp_member_commission> models = EmployeeManager.Instance.GetEmpMemberCommissionModelLists(m_model.pk, 1);
            if (models == null || models.Count == 0)
            {
                return addModels;
            }

            emp_member_commission addModel = null;
            foreach (int id in deployIds)
            {
                if (id == m_model.pk)
                {
                    continue;
                }
                foreach (emp_member_commission model in models)
                {
                    addModel = new emp_member_commission();
                    addModel.f_bktc_money = model.f_bktc_money;
                    addModel.f_bktc_rate = model.f_bktc_rate;
                    addModel.f_cztc_money = model.f_cztc_money;
                    addModel.f_cztc_rate = model.f_cztc_rate;
                    addModel.f_end_money = model.f_end_money;
                    addModel.f_start_money = model.f_start_money;
                    addModel.i_bktc_type = model.i_bktc_type;
                    addModel.i_cztc_type = model.i_cztc_type;
                    addModel.i_hy_lx_pk = model.i_hy_lx_pk;
                    addModel.i_operater_pk = model.i_operater_pk;
                    // The target duty key goes in i_staff_pk, the column the delete in
                    // AddPageInfoToDataBase matches on.
                    addModel.i_staff_pk = id;
                    addModel.i_type = model.i_type;
                    addModel.t_create_time = model.t_create_time;
                    addModel.v_hy_lx_name = model.v_hy_lx_name;
                    addModel.v_operater = model.v_operater;
                    addModel.v_staff_name = model.v_staff_name;
                    addModel.v_staff_no = model.v_staff_no;
                    addModels.Add(addModel);
                }
            }

            return addModels;
        }

        /// <summary>
        /// Uses the same pattern for performance commission bands: each source row, with its start
        /// and end money, type, amount and rate, is cloned for each target other than the source,
        /// with i_staff_pk set to the target. Returns an empty list when the source has no rows.
        /// </summary>
        private List<emp_performance_commission> AddPerformanceCommissionModelLists()
        {
            List<emp_performance_commission> addModels = new List<emp_performance_commission>();
            List<emp_performance_commission> models = EmployeeManager.Instance.GetPerformanceCommissionModelLists(m_model.pk, 1);
            if (models == null || models.Count == 0)
            {
                return addModels;
            }

            emp_performance_commission addModel = null;
            foreach (int id in deployIds)
            {
                if (id == m_model.pk)
                {
                    continue;
                }
                foreach (emp_performance_commission model in models)
                {
                    addModel = new emp_performance_commission();
                    addModel.f_end_money = model.f_end_money;
                    addModel.f_start_money = model.f_start_money;
                    addModel.f_tc_money = model.f_tc_money;
                    addModel.f_tc_rate = model.f_tc_rate;
                    addModel.i_operater_pk = model.i_operater_pk;
                    addModel.i_staff_pk = id;
                    addModel.i_tc_type = model.i_tc_type;
                    addModel.i_type = model.i_type;
                    addModel.t_create_time = model.t_create_time;
                    addModel.v_operater = model.v_operater;
                    addModel.v_staff_name = model.v_staff_name;
                    addModels.Add(addModel);
                }
            }

            return addModels;
        }
        #endregion

        #region 线程方法

        #region - LoadGoodsSmallType 加载职务列表 -

        /// <summary>
        /// Runs on a pool thread and only queues LoadItems on the window's dispatcher; the catch
        /// covers failures to queue, while exceptions thrown inside LoadItems surface later on the
        /// UI thread, not here.
        /// </summary>
        private void LoadGoodsSmallType()
        {
            try
            {
                // 加载职务列表
                Dispatcher.BeginInvoke(new Action(this.LoadItems), null);
            }
            catch (Exception ex)
            {
                //隐藏加载状态
                IsBusyVisibility = Visibility.Collapsed;
                // Logs the inner exception's message when there is one, otherwise the outer
                // message.
                string info = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(DutyCommissionCopy), "加载商品类型失败，详情：" + info, ex);
            }
        }
        #region - private void LoadItems() 加载职务列表 -
        /// <summary>
        /// Runs on the UI thread and rebuilds the grid from every duty DutyManager returns. Rows
        /// whose key is already in deployIds start checked, so a reload keeps earlier selections.
        /// </summary>
        private void LoadItems()
        {
            DutyDataLists.Clear();

            List<base_duty_info> goodsTypeListModels = DutyManager.Instance.GetDutyInfoModelList();

            // With no duties the grid stays empty and only the busy state is cleared.
            if (goodsTypeListModels == null || goodsTypeListModels.Count == 0)
            {
                IsBusyVisibility = Visibility.Collapsed;
                return;
            }

            DataGridSelectModel dataGridModel = null;
            foreach (base_duty_info model in goodsTypeListModels)
            {
                dataGridModel = new DataGridSelectModel();
                if (deployIds.Contains(model.pk))
                {
                    dataGridModel.IsChecked = true;
                }
                else
                {
                    dataGridModel.IsChecked = false;
                }
                // All three kinds hide the source duty, so it can never be picked as its own
                // target; with m_model null no row is hidden.
                if (m_comParameter == comParameter.GoodsCom || m_comParameter == comParameter.memberCom || m_comParameter == comParameter.PerformanceCom)
                {
                    if (m_model != null)
                    {
                        if (m_model.pk == model.pk)
                        {
                            continue;
                        }
                    }
                }
                dataGridModel.DutyModel = model;
                DutyDataLists.Add(dataGridModel);
            }
            // gta now refers to the same collection as DutyDataLists; a later search assigns a new
            // collection to DutyDataLists, which leaves gta with the full list.
            gta = DutyDataLists;
            IsBusyVisibility = Visibility.Collapsed;
        }
        #endregion
        #endregion

        #endregion
        #region - EnableUICommand 初始化数据 -

        /// <summary>
        /// Entry point of the load chain started from DutyCommissionCopy_Loaded.
        /// </summary>
        private void EnableUICommand()
        {
            InitializeData();
        }

        #endregion

        #region - BeginSave 开始保存 -
        /// <summary>
        /// Runs on a pool thread and queues AddPageInfoToDataBase on the application dispatcher at
        /// Background priority, so the save itself runs on the UI thread.
        /// </summary>
        private void BeginSave()
        {
            // 将当前页面的信息添加到数据库中
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(AddPageInfoToDataBase));
        }
        #region - private void AddPageInfoToDataBase() 将当前页面的信息添加到数据库中 -

        /// <summary>
        /// Replaces the targets' commissions of the chosen kind inside one transaction. For each
        /// kind it first bulk-deletes the existing rows of every selected target except the source,
        /// then bulk-inserts the copies built from the source. After commit it logs, uploads
        /// through EnableUI and shows a success tip.
        /// </summary>
        private void AddPageInfoToDataBase()
        {
            using (GarviTro.zenraren_vip_proEntitiesConn CurrentDataContext = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                using (System.Data.Entity.DbContextTransaction transaction = CurrentDataContext.Database.BeginTransaction())
                {
                    bool committed = false;
                    try
                    {
                        // Tracking, lazy loading and proxies are turned off; the rows are written
                        // by the bulk calls, not through tracked entities.
                        CurrentDataContext.Configuration.LazyLoadingEnabled = false;
                        CurrentDataContext.Configuration.ProxyCreationEnabled = false;
                        CurrentDataContext.Configuration.AutoDetectChangesEnabled = false;
                        string title = "";
                        switch (m_comParameter)
                        {
                            case comParameter.GoodsCom:
                                // Matches rows of the current itemType with model type 1 whose
                                // owner is a selected target other than the source, and loads them
                                // with ToList before deleting.
                                CurrentDataContext.BulkDelete(CurrentDataContext.emp_goods_push_money.Where(item => item.i_item_type == itemType && item.i_model_type == 1 && item.i_model_pk != m_model.pk && deployIds.Contains((int)item.i_model_pk)).ToList());
                                CurrentDataContext.BulkInsert(AddEmpMoney());
                                title = "商品类别提成 - ";
                                break;
                            case comParameter.memberCom:
                                // Member and performance rows are matched by i_type 1 and by the
                                // target key in i_staff_pk, the column the copy builders set.
                                CurrentDataContext.BulkDelete(CurrentDataContext.emp_member_commission.Where(item => item.i_type == 1 && item.i_staff_pk != m_model.pk && deployIds.Contains((int)item.i_staff_pk)).ToList());
                                CurrentDataContext.BulkInsert(AddEmpMemberCommissionModelLists());
                                title = "会员提成设置 - ";
                                break;
                            case comParameter.PerformanceCom:
                                CurrentDataContext.BulkDelete(CurrentDataContext.emp_performance_commission.Where(item => item.i_type == 1 && item.i_staff_pk != m_model.pk && deployIds.Contains((int)item.i_staff_pk)).ToList());
                                CurrentDataContext.BulkInsert(AddPerformanceCommissionModelLists());
                                title = "业绩提成设置 - ";
                                break;
                            default:
                                break;
                        }

                        #region # 保存数据 #
                        CurrentDataContext.Configuration.AutoDetectChangesEnabled = false;
                        CurrentDataContext.Configuration.ValidateOnSaveEnabled = false;
                        CurrentDataContext.SaveChanges();
                        // Commit ends the transaction; committed records this so the catch does
                        // not roll back afterwards.
                        transaction.Commit();
                        committed = true;
                        string s = "";
                        // The log names the checked rows of DutyDataLists, so after a search it
                        // lists only the shown duties, which may differ from deployIds.
                        foreach (DataGridSelectModel item in DutyDataLists)
                        {
                            if (item.IsChecked == false)
                            {
                                continue;
                            }
                            s += item.DutyModel.v_name + "，";
                        }
                        // Drops the trailing full-width comma; with nothing checked s stays empty.
                        s = s.TrimEnd('，');
                        string str = string.Format("用户：{0}，ID：{1}，将职务【{2}】提成信息复制到职务【{3}】  应用对象是{4}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_model.v_no, m_model.v_name, s);
                        SystemLogger.InsertLoggerToSystem("提成设置", str, 0);

                        // The upload runs only after the local commit; if it throws, the catch
                        // logs the error without a rollback and without the failure tip.
                        EnableUI();

                        MessageBoxHelper.ShowTipWindow(title + "应用成功", "提示");
                        string title2 = string.Format("用户：{0}，ID：{1}，{2} 应用成功", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,title);
                        SystemLogger.InsertLoggerToSystem("提成设置", title2, 0);
                    }
                    catch (Exception ex)
                    {
                        string info = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                        LogHelper.WriteErrorLog(typeof(DutyCommissionCopy), "复制提成失败，详情：" + info, ex);
                        // A failure after commit is only logged: the data is already saved, so
                        // neither a rollback nor the failure tip follows.
                        if (!committed)
                        {
                            transaction.Rollback();
                            MessageBoxHelper.ShowTipWindow("复制提成失败：" + info, "提示");
                        }
                    }
                    // Reached on success and failure alike: the busy state is cleared and the
                    // window is closed.
                    IsBusyVisibility = Visibility.Collapsed;
                    this.Close();
                }
            }
        }
        #endregion
        #endregion

        #endregion
    }
}
