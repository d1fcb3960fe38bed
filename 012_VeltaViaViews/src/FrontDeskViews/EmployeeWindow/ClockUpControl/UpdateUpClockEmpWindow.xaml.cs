/*
 * Dialog that replaces the technician assigned to a prestore item, changes that technician's
 * service state, or both. StaffModel must be assigned before the window loads, since Window_Loaded
 * reads it without a null check. Loading fills the labels and checks the radio button matching the
 * current state. It then queues a duty tree whose selection fills the staff grid, and the search
 * box filters that grid. Save reloads the item by key, swaps the technician in its assigned list,
 * persists the item and serve records, refreshes the room screen, writes a system log, and sets
 * IsFlag before closing.
 */
#pragma warning disable 1591

namespace VeltaVia.Views.FrontDeskViews.EmployeeWindow.ClockUpControl
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using FenteTia.Controls.TextBoxs;
    using FenteTia.Template;
    using GarviTro;
    using GarviTro.Common;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro.BLL.BillsManagement;
    using GarviTro.BLL.EmployeeManagement;
    using QuaviNex.Log;
    using ElmeVia.Models.Model;
    using ElmeVia.Modules.BellDeviceMsgManager;
    using ElmeVia.Modules.EmployeeManagerMCB;
    using ElmeVia.Modules.ItemsManager;
    using VeltaVia.Modules.LogManager;
    using VeltaVia.Modules.StaticVariables;
    using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission;

    /// <summary>
    /// UpdateUpClockEmpWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateUpClockEmpWindow : WindowBase
    {
        /// <summary>
        /// The currently assigned technician. Save compares its pk and i_serve_state against the
        /// new choice, removes it from the item's list and deletes its serve record.
        /// </summary>
        public emp_staff_info StaffModel;                   //员工信息模型
        /// <summary>
        /// Used only for the labels and the log text; Save reloads the item through
        /// StaffModel.v_prestore_item_key instead.
        /// </summary>
        public bill_prestore_item prestoreItem;             //预存模型
        /// <summary>
        /// Only affects the title chosen in the parameterized constructor.
        /// </summary>
        public EmpStateType empStateType;                   //打卡上钟or指派下钟
        private ObservableCollection<TreeViewModel> goodsTypeTreeLists;        //部门树集合
        /// <summary>
        /// 部门树集合
        /// </summary>
        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get { return goodsTypeTreeLists; }
            set
            {
                goodsTypeTreeLists = value;
                this.OnPropertyChanged("GoodsTypeTreeLists");
            }
        }
        private ObservableCollection<DataGridSelectModel> staffInfoDataList;       //员工信息集合
        /// <summary>
        /// 员工信息集合
        /// </summary>
        public ObservableCollection<DataGridSelectModel> StaffInfoDataList
        {
            get { return staffInfoDataList; }
            set
            {
                staffInfoDataList = value;
                this.OnPropertyChanged("StaffInfoDataList");
            }
        }
        private DataGridSelectModel selectEmpModel;             //选中的员工信息
        /// <summary>
        /// 选中的员工信息
        /// </summary>
        public DataGridSelectModel SelectEmpModel
        {
            get { return selectEmpModel; }
            set
            {
                selectEmpModel = value;
                this.OnPropertyChanged("SelectEmpModel");
            }
        }

        /// <summary>
        /// Holds the unfiltered rows for the selected duty. Search replaces StaffInfoDataList with
        /// a new filtered collection, so the full list survives here for the next search.
        /// </summary>
        private ObservableCollection<DataGridSelectModel> allStaffInfoDataList;       //记录没搜索的员工数据
        /// <summary>
        /// Set to true only after a successful save, just before Close, so the caller can tell a
        /// change was stored.
        /// </summary>
        public bool IsFlag;

        /// <summary>
        /// 构造函数
        /// </summary>
        public UpdateUpClockEmpWindow()
        {
            // Default mode. The parameterized constructor runs this first and then overrides the
            // mode and title.
            this.empStateType = EmpStateType.updateClockEmp;
            staffInfoDataList = new ObservableCollection<DataGridSelectModel>();
            allStaffInfoDataList = new ObservableCollection<DataGridSelectModel>();
            IsFlag = false;
            InitializeComponent();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="model"></param>
        public UpdateUpClockEmpWindow(EmpStateType model)
            : this()
        {
            this.empStateType = model;
            // Only these two values change the title; the parameterless constructor keeps the
            // title from the XAML.
            switch (empStateType)
            {
                case EmpStateType.updateClockEmp:
                    this.Title = "修  改  上  钟  技  师";
                    break;
                case EmpStateType.updateSendClock:
                    this.Title = "修  改  下  钟  技  师";
                    break;
            }
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void Window_Loaded(object e, RoutedEventArgs i)
        {
            // The prestore item is optional for display; without it the room, item and hand-number
            // labels keep their XAML content.
            if (prestoreItem != null)
            {
                //显示预存数据
                lbRoomNo.Content = prestoreItem.v_room_no;                         //房号
                lbItemName.Content = prestoreItem.v_item_name;                    //项目名称
                lbHandNo.Content = prestoreItem.v_sp_no;                            //手牌号
            }
            lbEmpName.Content = StaffModel.v_name;                                                               //技师名称
            lbEmpNo.Content = StaffModel.v_no;                                                                   //技师编码
            lbSyTime.Content = "-";                                                                              //剩余时间
            // Remaining time is t_alone_time plus i_service_time minutes, minus now. Duration()
            // makes it absolute, so overdue time also shows as positive. Example: start 10:00 with
            // 60 minutes shows 15分钟 at 10:45, and 10分钟 at 11:10. Otherwise the label keeps "-".
            if (StaffModel.t_alone_time != null)
            {
                var endTime = StaffModel.t_alone_time.Value.AddMinutes(StaffModel.i_service_time.Value);
                var timespan = endTime.Subtract(DateTime.Now).Duration();
                if (timespan.TotalMinutes > 0)
                {
                    var t = DataExtensions.ConvertObjectToInt(timespan.TotalMinutes);
                    lbSyTime.Content = t + "分钟";
                }
            }
            //设置服务状态
            switch (StaffModel.i_serve_state)
            {
                case (int)ShiftState.Ok:
                    this.RadioButtonLZ.IsChecked = true;
                    break;
                case (int)ShiftState.Wash:
                    this.RadioButtonDZ.IsChecked = true;
                    break;
                case (int)ShiftState.Toilet:
                    this.RadioButtonJZ.IsChecked = true;
                    break;
                case (int)ShiftState.Answering:
                    this.RadioButtonCALL.IsChecked = true;
                    break;
                case (int)ShiftState.Break:
                    this.RadioButtonXZ.IsChecked = true;
                    break;
            }
            LoadInfo();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadInfo()
        {
            try
            {
                // Queued at Background priority, so the tree is built after the pending loading
                // work. An exception thrown inside LoadTreeData surfaces on the dispatcher and is
                // not caught by this try, which only covers the scheduling.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(LoadTreeData));
            }
            catch (Exception e)
            {
                string message = e.InnerException == null ? e.Message : e.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(UpdateUpClockEmpWindow), "加载数据出错：" + message, e);
            }
        }

        /// <summary>
        /// 加载部门树
        /// </summary>
        private void LoadTreeData()
        {
            try
            {
                // Synthetic root node with pk 0. Every duty is added beneath it as a single flat
                // level.
                var getDutyInfoModelListItem = new base_duty_info
                {
                    v_name = "公共栏目",
                    v_no = "0",
                    pk = 0
                };
                var dutyInfoModelLists = DutyManager.Instance.GetDutyInfoModelList();
                // With no duties the tree is never created, and the early return also skips moving
                // focus to the search box.
                if (dutyInfoModelLists == null || dutyInfoModelLists.Count == 0) return;
                GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();
                var treeModel = new TreeViewModel
                {
                    Name = getDutyInfoModelListItem.v_name,
                    No = getDutyInfoModelListItem.v_no,
                    Pk = getDutyInfoModelListItem.pk,
                    TreeMode = getDutyInfoModelListItem,
                    ChildList = new ObservableCollection<TreeViewModel>()
                };
                AddCategoryToTreeViewModelList(dutyInfoModelLists, treeModel);
                GoodsTypeTreeLists.Add(treeModel);
                // The root is the only top-level node, so FirstOrDefault returns it here.
                GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
            }
            catch (Exception e)
            {
                throw e;
            }
            // Focus goes to the search box only after the tree has been built successfully.
            this.zenrarenTextBoxExSearch.Select();
            this.zenrarenTextBoxExSearch.GetFocus();
        }

        /// <summary>
        ///  添加选项至数
        /// </summary>
        /// <param name="getDutyInfoModelList"></param>
        /// <param name="treeModel"></param>
        private void AddCategoryToTreeViewModelList(List<base_duty_info> getDutyInfoModelList, TreeViewModel treeModel)
        {
            // Each duty becomes a leaf node with an empty child list; no deeper nesting is built.
            foreach (var item in getDutyInfoModelList.ToList())
            {
                var model = new TreeViewModel();
                model.Name = item.v_name;
                model.No = item.v_no;
                model.Pk = item.pk;
                model.TreeMode = item;
                model.ChildList = new ObservableCollection<TreeViewModel>();
                treeModel.ChildList.Add(model);
            }
        }

        /// <summary>
        /// 搜索联系人
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void ZenrarenTextBoxExSearch_OnSearch(object e, SearchEventArgs i)
        {
            //显示所有数据
            if (allStaffInfoDataList == null || allStaffInfoDataList.Count == 0) return;
            // Matches substrings of name, job card, number or mobile phone. String.Contains is
            // case-sensitive, and an empty search text matches every row, which restores the full
            // list.
            string searchContent = this.zenrarenTextBoxExSearch.Text;
            var filterDatas = allStaffInfoDataList.Where(r => r.StaffModel.v_name.Contains(searchContent) 
            || (r.StaffModel.v_job_card!=null && r.StaffModel.v_job_card.Contains(searchContent)) 
            || r.StaffModel.v_no.Contains(searchContent) 
            || (r.StaffModel.v_mobile_telephone != null && r.StaffModel.v_mobile_telephone.ToString().Contains(searchContent)) ).ToList();
            StaffInfoDataList = new ObservableCollection<DataGridSelectModel>(filterDatas);
        }

        /// <summary>
        /// 选择联系人分组
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void TreeGoodsType_SelectedItemChanged(object e, RoutedPropertyChangedEventArgs<object> i)
        {
            // Ignores a cleared selection or an item that is not a TreeViewModel.
            TreeViewModel model = this.treeGoodsType.SelectedItem as TreeViewModel;
            if (model == null) return;

            ShowEmployeeInfo(model.Pk);
        }

        /// <summary>
        /// 显示员工信息
        /// </summary>
        /// <param name="dutyPk"></param>
        private void ShowEmployeeInfo(int dutyPk)
        {
            //清空
            StaffInfoDataList.Clear();
            List<emp_staff_info> StaffModelLists = null;
            //获得联系人对应列表
            StaffModelLists = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModelLists(dutyPk);
            if (StaffModelLists == null || StaffModelLists.Count == 0) return;
            //筛选在职人员
            StaffModelLists = StaffModelLists.Where(s => s.i_type == 0).ToList();
            if (StaffModelLists == null || StaffModelLists.Count == 0) { return; }
            DataGridSelectModel newModel = null;
            //绑定数据表
            foreach (var item in StaffModelLists)
            {
                newModel = new DataGridSelectModel();
                newModel.StaffModel = item;
                newModel.EmpState = "空闲";
                // Gender 0 shows 男; any other value shows 女.
                newModel.EmpGender = item.i_gender == 0 ? "男" : "女";
                StaffInfoDataList.Add(newModel);
            }
            // Reference assignment: until the next search, both fields point to the same
            // collection. The Clear at the start of this method therefore also empties the
            // unfiltered list.
            allStaffInfoDataList = StaffInfoDataList;
        }

        /// <summary>
        /// 保存按钮
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void BtnSave_Click(object e, RoutedEventArgs i)
        {
            if (SelectEmpModel == null)
            {
                MessageBoxHelper.ShowBox("请选择一名上钟技师！", "提示");
                return;
            }
            //选中的服务状态
            if (this.RadioButtonLZ.IsChecked.GetValueOrDefault())
            {
                SelectEmpModel.StaffModel.i_serve_state = (int)ShiftState.Ok;
            }
            else if (this.RadioButtonDZ.IsChecked.GetValueOrDefault())
            {
                SelectEmpModel.StaffModel.i_serve_state = (int)ShiftState.Wash;
            }
            else if (this.RadioButtonJZ.IsChecked.GetValueOrDefault())
            {
                SelectEmpModel.StaffModel.i_serve_state = (int)ShiftState.Toilet;
            }
            else if (this.RadioButtonCALL.IsChecked.GetValueOrDefault())
            {
                SelectEmpModel.StaffModel.i_serve_state = (int)ShiftState.Answering;
            }
            else if (this.RadioButtonXZ.IsChecked.GetValueOrDefault())
            {
                SelectEmpModel.StaffModel.i_serve_state = (int)ShiftState.Break;
            }
            // Rejects a save that keeps both the same technician and the same state. For example,
            // the same pk with Ok changed to Break passes.
            if (SelectEmpModel.StaffModel.pk == StaffModel.pk && SelectEmpModel.StaffModel.i_serve_state == StaffModel.i_serve_state)
            {
                MessageBoxHelper.ShowBox("没有任何改变！", "提示");
                return;
            }

            // The item is re-read by the current technician's key; if it cannot be found, Save
            // returns silently and the window stays open.
            var newprestoreItemModel = BillsManager.Instance.GetPrestoreItemModel(StaffModel.v_prestore_item_key);          //预存模型        
            if (newprestoreItemModel == null)
            {
                return;
            }

            var itemModels = ItemsComManager.tuiPrestoreEmployee(newprestoreItemModel);  //指派中的技师模型
            // Kept as the assignment before the change and passed to updateStateEmployees as the
            // old set, while itemModels is edited.
            var itemModelTemp = ItemsComManager.tuiPrestoreEmployee(newprestoreItemModel);  //临时的，不需要改变

            if (itemModels != null && itemModels.Count > 0)
            {
                var selectEmp = itemModels.FirstOrDefault(r => r.pk == SelectEmpModel.StaffModel.pk);
                // A different technician who already serves this item is refused. Choosing the
                // same technician, for a state-only change, passes.
                if (SelectEmpModel.StaffModel.pk != StaffModel.pk && selectEmp != null)
                {
                    MessageBoxHelper.ShowBox("已服务选择的技师不能并钟替钟！", "提示");
                    return;
                }

                // Counts assigned technicians, the current one included, already in the chosen
                // state. Three or more block the save; two still pass.
                int specialExclusions = itemModels.Where(r => r.i_serve_state == SelectEmpModel.StaffModel.i_serve_state).ToList().Count();
                if (specialExclusions > 2)
                {
                    MessageBoxHelper.ShowBox("一个项目最多只能指定两位特单技师！", "提示");
                    return;
                }

                // Removing the current technician and adding the selected one at the end performs
                // the swap. For a state-only change, the same pk is re-added with its new state.
                var removeEmpStaff = itemModels.FirstOrDefault(r => r.pk == StaffModel.pk);
                if (removeEmpStaff != null)
                {
                    itemModels.Remove(removeEmpStaff);
                }

                // The room's main screen is notified here before anything is persisted, and again
                // after the update.
                var roomInfo = RoomInfoManager.Instance.getCzzlLbModelByNo(newprestoreItemModel.v_room_no);
                if (roomInfo != null)
                {
                    BellMessageManager.Instance.SendMainScreenInfo(roomInfo.pk);
                }

            }

            itemModels.Add(SelectEmpModel.StaffModel);

            // Order matters: assign the new list to the item, move employee states from the old
            // set to the new one, then persist the item.
            ItemsComManager.AssignmentPrestoreItemEmp(itemModels, newprestoreItemModel);

            ItemsComManager.updateStateEmployees(itemModelTemp, newprestoreItemModel, itemModels, newprestoreItemModel.i_item_emp_serve.Value);

            BillsManager.Instance.UpdatePrestoreItem(newprestoreItemModel);

            // The serve record under v_dishes_key moves from the old technician to the new one.
            // Its state is 1 when the new technician has a t_alone_time, else 0.
            EmpMcbManager.deleteEmpServeItem(newprestoreItemModel.v_dishes_key, StaffModel.pk);       //删除
            var serve_state = SelectEmpModel.StaffModel.t_alone_time == null ? 0 : 1;       //commCount 0 表示未上下钟，1表示上下钟
            EmpMcbManager.AddEmpServeItem(SelectEmpModel.StaffModel, newprestoreItemModel, serve_state);        //添加

            var roomInfo1 = RoomInfoManager.Instance.getCzzlLbModelByNo(newprestoreItemModel.v_room_no);
            if (roomInfo1 != null)
            {
                BellMessageManager.Instance.SendMainScreenInfo(roomInfo1.pk);
            }

            // Builds the system log text from the operator, old and new technician names, room
            // number and bill number.
            string msg = "%在房间 " + PublicVariables.CurrentUser.v_name + " 把 " + StaffModel.v_name + " 号技师修改为 " + SelectEmpModel.StaffModel.v_name +
                  "，房间号为 " + prestoreItem.v_room_no + " ➢订单号为 " + prestoreItem.v_bills_no;
            SystemLogger.InsertLoggerToSystem("修改技师", msg, 0);

            IsFlag = true;
            this.Close();
        }

        /// <summary>
        /// 修改类型
        /// </summary>
        public enum EmpStateType
        {
            /// <summary>
            /// The numeric values are explicit, so casts to and from int stay stable.
            /// </summary>
            updateClockEmp = 0,
            updateSendClock = 1
        }
    }
}
