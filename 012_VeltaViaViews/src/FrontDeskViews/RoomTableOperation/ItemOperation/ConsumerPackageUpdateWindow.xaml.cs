/*
 * Edits the detail lines of one package line on a bill: it loads the package's configured entries
 * as candidate products and lets the user add, remove and staff those lines before committing
 * them. Each chosen product becomes a new bill_prestore_item that copies bill, room and sp fields
 * from m_PrestoreItem and is linked to it through v_relevance_key. That item is wrapped into a
 * PrestoreItemModel row in PrestoreItemList, which holds at most one row per item pk. Rows removed
 * with delete or empty are only gathered in removePrestoreItems, and storage is written only when
 * an order is placed. Placing an order saves the parent, adds or updates every row, and updates
 * employee service states. The caller must set m_PrestoreItem, and optionally isUpate,
 * SelectPrestoreItemList and m_CurrentSelectEmpModel, before the window loads; with no parent line
 * the window closes itself on load.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.ListBoxs;
using FenteTia.Template;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.ClockRowRulesManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;


using ElmeVia.Modules.CheckoutManager;
using DBB = GarviTro;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ItemsManager;
using VeltaVia.Modules.LogManager;
using System.Windows.Controls;
using ElmeVia.Models;
using GarviTro;
using System.Data;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.ConstantParamenter;


namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// 套包更新窗口
    /// </summary>
    public partial class ConsumerPackageUpdateWindow : WindowBase
    {
        #region     委托和事件

        /// <summary>
        /// 返回编辑后商品列表数据委托
        /// </summary>
        /// <param name="m_PrestoreItem"></param>
        /// <param name="isAdd"></param>
        public delegate void EditItemDataDalegate(bill_prestore_item m_PrestoreItem, bool isAdd);
        /// <summary>
        /// 返回编辑后商品列表数据 
        /// </summary>
        public EditItemDataDalegate editItemDataDalegate = null;
        #endregion
        /// <summary>
        /// Candidate products, one per package detail returned for the parent's package number;
        /// rebuilt on every load and bound to the product picker.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ElmeVia.Modules.CheckoutManager.AllProductInfoModel> allProductInfoModelList = new ObservableCollection<ElmeVia.Modules.CheckoutManager.AllProductInfoModel>();
        /// <summary>
        /// Backing field of SelectProductInfoModel; assigning this field directly skips the change
        /// notification that the property raises.
        /// </summary>
        public AllProductInfoModel selectProductInfoModel;
        /// <summary>
        /// Member whose balance is checked by MemberManager.JudgeMemberMoney, together with the
        /// parent line, before an order is committed.
        /// </summary>
        public GarviTro.mem_data m_CurrentMember = null;
        /// <summary>
        /// Parent package line. Its v_item_no selects the package details, its v_dishes_key becomes
        /// each detail's v_relevance_key, and it is saved first when the order is placed. The
        /// price-change dialog may replace it.
        /// </summary>
        public bill_prestore_item m_PrestoreItem = null;
        /// <summary>
        /// Package details loaded on window load; reused at order time to check that every default
        /// entry is still present in the grid.
        /// </summary>
        public List<sale_package_detail> packageItemList;
        public AllProductInfoModel SelectProductInfoModel
        {
            get { return selectProductInfoModel; }
            set { selectProductInfoModel = value; OnPropertyChanged("SelectProductInfoModel"); }
        }


        public System.Collections.ObjectModel.ObservableCollection<ElmeVia.Modules.CheckoutManager.AllProductInfoModel> AllProductInfoModelList
        {
            get { return allProductInfoModelList; }
            set { allProductInfoModelList = value;OnPropertyChanged("AllProductInfoModelList"); }
        }
        /// <summary>
        /// False means a new package: default entries are added automatically on load. True means
        /// an existing package: the grid comes from SelectPrestoreItemList, and removed stored
        /// lines are deleted when the order is placed.
        /// </summary>
        public bool isUpate = false;
        /// <summary>
        /// Rows supplied by the caller; only read on load, and only when isUpate is true and the
        /// list is non-empty.
        /// </summary>
        public List<PrestoreItemModel> SelectPrestoreItemList = null;
        private System.Collections.ObjectModel.ObservableCollection<ElmeVia.Models.Model.PrestoreItemModel> prestoreItemList = new ObservableCollection<PrestoreItemModel>();
        /// <summary>
        /// Detail rows shown in the grid. Totals are summed from it, and rows are kept unique by
        /// BillPrestoreItem.i_item_pk.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ElmeVia.Models.Model.PrestoreItemModel> PrestoreItemList
        {
            get { return prestoreItemList; }
            set { prestoreItemList = value;OnPropertyChanged("PrestoreItemList"); }
        }
        private ElmeVia.Models.Model.PrestoreItemModel prestoreItemSelect;
        /// <summary>
        /// Row that the technician, clock-type and delete buttons act on; each newly added row
        /// becomes the selection.
        /// </summary>
        public ElmeVia.Models.Model.PrestoreItemModel PrestoreItemSelect
        {
            get { return prestoreItemSelect; }
            set { prestoreItemSelect = value;OnPropertyChanged("PrestoreItemSelect"); }
        }
        /// <summary>
        /// Employee preselected by the caller. New service lines get this employee in the 无指定 slot.
        /// New goods lines may get this employee as salesman with commission. Default services
        /// without clock rules are auto-added only when it is set.
        /// </summary>
        public emp_staff_info m_CurrentSelectEmpModel = null;

        /// <summary>
        /// Bill lines removed through delete or empty. They are processed only in
        /// PlaceOrderOperation in update mode, and only entries with pk &gt; 0 are released and
        /// deleted from storage.
        /// </summary>
        public List<bill_prestore_item> removePrestoreItems = new List<bill_prestore_item>();

        public ConsumerPackageUpdateWindow()
        {
            InitializeComponent();
          
            // Binding to the window itself lets the XAML reach the collection and selection
            // properties, which raise OnPropertyChanged when reassigned.
            this.DataContext = this;
        
            
        }
        /// <summary>
        /// 根据初始化 包含项目列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            #region     获取消费项目信息
            // A parent line is a precondition; without one the window closes before any lookup.
            if (this.m_PrestoreItem == null)
            {
                Close();
                return;
            }

            // Details are looked up by the parent's item number; a null result leaves both lists
            // empty and skips the update-mode fill below.
            packageItemList = MarketingProgramManager.Instance.GetPackageDetailModelListByPackageNo(
                this.m_PrestoreItem.v_item_no);
            if (packageItemList == null)
            {
                return;
            }
            #endregion

            #region 产品套餐设置       
            // Cleared first so the list mirrors exactly the details returned by this load.
            this.AllProductInfoModelList.Clear();
            AllProductInfoModel allProductInfoModel = null;
            foreach (var item in packageItemList)
            {
                allProductInfoModel = new ElmeVia.Modules.CheckoutManager.AllProductInfoModel();
                allProductInfoModel.Name = item.v_good_name;
                allProductInfoModel.Productinfo = item;
                allProductInfoModel.No = item.v_good_no;
                // i_type and f_price are read with .Value, so every package detail must carry both
                // or the load throws.
                allProductInfoModel.Type = item.i_type.Value;
                allProductInfoModel.Price = item.f_price.Value;
                allProductInfoModel.TypeName = item.v_good_type_name;
                AllProductInfoModelList.Add(allProductInfoModel);
                //当不是修改的时候 并且 这个项目 是默认项目
                //调用套包的默认设置
                if (!isUpate)
                {
                    // Auto-add rules when not updating. A default goods entry (i_type 1) is always
                    // added. A default service entry (i_type 0) is added only if clock row rules
                    // exist for it or an employee was preselected. Passing true suppresses the
                    // automatic technician dialog. Example: a default service with no rules and no
                    // employee is not added, so placing the order is refused until the user adds
                    // it.
                    if (item.i_type == 1 && item.i_default == 1)
                    {
                        SelectProductInfoModel = allProductInfoModel;

                        dataGridView_MouseDown(true);

                    }
                    else if (item.i_type == 0 && item.i_default == 1)
                    {
                        if (VeltaVia.Modules.ClockRowRulesManager.ClockRowRulesManagment.HasClockRowRules(item.i_good_pk.Value))
                        {
                            SelectProductInfoModel = allProductInfoModel;

                            dataGridView_MouseDown(true);
                        }
                        else
                        {
                            if (this.m_CurrentSelectEmpModel != null)
                            {
                                //没有规则 但是 指定了技师
                                SelectProductInfoModel = allProductInfoModel;

                                dataGridView_MouseDown(true);
                            }
                        }
                    }

                }
            }
            #endregion
            var blist = BillsManager.Instance.GetPrestoreItemsDDModel(this.m_PrestoreItem.v_bills_no, false);
            // In update mode no defaults were auto-added above, so after this fill the grid holds
            // exactly the caller's rows.
            if (SelectPrestoreItemList != null && SelectPrestoreItemList.Count > 0)
            {
                if (isUpate)
                {
                    this.PrestoreItemList.Clear();
                    foreach (var item in SelectPrestoreItemList)
                    {
                        this.PrestoreItemList.Add(item);
                    }
                }
            }
        }
        /// <summary>
        /// Double-click path: only a left-button press with ClickCount of 2 or more adds the
        /// product already selected in the picker; single clicks just change the selection through
        /// binding.
        /// </summary>
        private void dataGridView_MouseDown(object sender, MouseButtonEventArgs e)
        {

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (e.ClickCount >= 2)
                {
                    if (SelectProductInfoModel != null)
                    {
                        this.dataGridView_MouseDown();
                    }
                }
            }
        }

        /// <summary>
        /// Touch path: the product is taken from the touched WrapPanel's DataContext and made the
        /// selection before adding; touches on other senders are ignored.
        /// </summary>
        private void dataGridView_MouseDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            if (sender is WrapPanel senderItem)
            {
                if (senderItem != null &&
                     senderItem.DataContext != null)
                {
                    SelectProductInfoModel = senderItem.DataContext as AllProductInfoModel;
                    if (SelectProductInfoModel != null)
                    {
                        this.dataGridView_MouseDown();
                    }
                }
            }

        }
      
        /// <summary>
        /// Builds one new detail line from the selected product and hands it to
        /// PrestoreItemToBillsPrestoreItem. flag is true only for the automatic adds on load, where
        /// it suppresses the technician dialog.
        /// </summary>
        private void dataGridView_MouseDown(bool flag =false)
        {
            AllProductInfoModel modek = SelectProductInfoModel;
            if (modek == null)
            {
                return;
            }
         

            //主要试算
            //1 获取当前项目
            bill_prestore_item m_PrestoreItem_Item_New = new bill_prestore_item();
            // Type doubles as the line's classification; below, 0 is resolved as a service item
            // and 1 as a goods item. Lines classified 0 are the ones that get technicians.
            m_PrestoreItem_Item_New.i_item_classify = modek.Type;
            base_goods_info itemGoods = null;
            base_server_item_info itemService = null;
            sale_package_detail itemPackageDetail = null;
            // Only package details resolve to a service or goods record; any other Productinfo
            // leaves both null when passed on.
            if (modek.Productinfo is sale_package_detail)
            {
                itemPackageDetail = modek.Productinfo as sale_package_detail;
                if (itemPackageDetail.i_type == 0)
                {
                    itemService = GoodsManagement.Instance.GetServiceItemModel(itemPackageDetail.i_good_pk.Value);
                }
                else if (itemPackageDetail.i_type == 1)
                {
                    itemGoods = GoodsManagement.Instance.GetGoodsModel(itemPackageDetail.i_good_pk.Value);
                }
            }

            // Fills the new line from the resolved service or goods with quantity argument 1. The
            // later .Value reads of f_price, f_amount, f_total_money and i_item_pk rely on this
            // call having set them.
            ItemsComManager.Instance.AddPrestoreItem(m_PrestoreItem_Item_New, itemService, itemGoods, null, 1);
            m_PrestoreItem_Item_New.i_operator_pk =
                           VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
            m_PrestoreItem_Item_New.v_operator_name =
                        VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
           
            // Marks the line as a package detail; PlaceOrderOperation writes the same list type
            // onto every saved row.
            m_PrestoreItem_Item_New.i_item_list_type = ((int)ConsumerPackageType.套包明细).ToString();

            // A fresh GUID identifies this line. It is carried onto the saved record and becomes
            // v_prestore_item_key on employees assigned to it.
            m_PrestoreItem_Item_New.v_dishes_key = Guid.NewGuid().ToString();


            m_PrestoreItem_Item_New.v_bills_no = m_PrestoreItem.v_bills_no;
            m_PrestoreItem_Item_New.v_room_no = m_PrestoreItem.v_room_no;
            m_PrestoreItem_Item_New.v_room_name = m_PrestoreItem.v_room_name;
            m_PrestoreItem_Item_New.v_sp_no = m_PrestoreItem.v_sp_no;
            m_PrestoreItem_Item_New.v_sp_name = m_PrestoreItem.v_sp_name;
            // Links the detail to its parent; in update mode PlaceOrderOperation finds the stored
            // details of this package by matching v_relevance_key to the parent's v_dishes_key.
            m_PrestoreItem_Item_New.v_relevance_key = m_PrestoreItem.v_dishes_key;
            // A service line with a preselected employee gets that employee in the 无指定 slot, with
            // status 无指定, so the row shows the technician at once.
            if (m_PrestoreItem_Item_New.i_item_classify == 0 && m_CurrentSelectEmpModel != null)
            {
                // The pk is stored as a string; concatenating with an empty string converts the
                // integer.
                m_PrestoreItem_Item_New.v_no_specify_guest_pk = m_CurrentSelectEmpModel.pk + "";
                m_PrestoreItem_Item_New.v_no_specify_guest_no = m_CurrentSelectEmpModel.v_no;
                m_PrestoreItem_Item_New.v_no_specify_guest_name = m_CurrentSelectEmpModel.v_name;
                m_PrestoreItem_Item_New.v_waiter_status = Enum.GetName(typeof(WaiterStatusEnum), WaiterStatusEnum.无指定);
           
            }
            // A goods line earns commission for the preselected employee only when the employee's
            // i_txy_flag is 1 and the goods record found by pk in AllGoodsModels has a positive
            // f_txy_tc_money; that amount becomes f_salesman_money.
            if (m_PrestoreItem_Item_New.i_item_classify == 1 && m_CurrentSelectEmpModel != null)
            {
                if (m_CurrentSelectEmpModel.i_txy_flag == 1)
                {
                    var itemYT = ElmeVia.Modules.CheckoutManager.CommodityManger.AllGoodsModels.FirstOrDefault((sm) =>
                    { return sm.pk == m_PrestoreItem_Item_New.i_item_pk.Value; });
                    if (itemYT != null && itemYT.f_txy_tc_money != null && itemYT.f_txy_tc_money.Value > 0)
                    {
                        m_PrestoreItem_Item_New.i_salesman_pk = m_CurrentSelectEmpModel.pk;
                        m_PrestoreItem_Item_New.v_salesman_name = m_CurrentSelectEmpModel.v_name;
                        m_PrestoreItem_Item_New.v_salesman_no = m_CurrentSelectEmpModel.v_no;
                        m_PrestoreItem_Item_New.f_salesman_money = itemYT.f_txy_tc_money;
                    }
                }
            }
            PrestoreItemToBillsPrestoreItem(m_PrestoreItem_Item_New, flag);
        }
        /// <summary>
        /// Wraps a bill line into a grid row, rejects a duplicate item pk, may open the technician
        /// dialog, and refreshes the totals.
        /// </summary>
        private void PrestoreItemToBillsPrestoreItem(bill_prestore_item item, bool flag = false)
        {
            PrestoreItemModel prestoreItemModel = new PrestoreItemModel();
            prestoreItemModel.BillPrestoreItem = item;
            prestoreItemModel.HandNo = item.v_bills_no;
            prestoreItemModel.ItemTypeName = item.v_item_type_name;
            prestoreItemModel.ItemName = item.v_item_name;
            prestoreItemModel.ItemModifyPrice = item.f_price.Value;
            prestoreItemModel.ItemAmount = item.f_amount.Value;
            prestoreItemModel.ItemIntegral = item.f_item_integral != null ? item.f_item_integral.Value : 0;
            // A null discount shows as 100 and a null integral as 0.
            prestoreItemModel.ItemDiscount = item.i_discount ?? 100;
            prestoreItemModel.ItemTotalPrice = item.f_total_money.Value;
            prestoreItemModel.ItemSalesman = item.v_salesman_name;
            // Every technician slot whose name and number are both non-null is appended in this
            // fixed order. Example: only the 无指定 slot holds no "12" and name "A", giving
            // ItemWaiterNo "12" and ItemWaiter "A".
            string no = "";
            string name = "";//技师姓名
            string pk = "";
            if (item.v_no_specify_guest_name != null && item.v_no_specify_guest_no != null)
            {
                name += item.v_no_specify_guest_name;
                no += item.v_no_specify_guest_no;
                pk += item.v_no_specify_guest_pk;
            }
            if (item.v_specify_guest_name != null && item.v_specify_guest_no != null)
            {
                no += item.v_specify_guest_no;
                name += item.v_specify_guest_name;
                pk += item.v_specify_guest_pk;
            }
            if (item.v_overtime_name != null && item.v_overtime_no != null)
            {
                no += item.v_overtime_no;
                name += item.v_overtime_name;
                pk += item.v_overtime_pk;
            }
            if (item.v_call_clock_name != null && item.v_call_clock_no != null)
            {
                no += item.v_call_clock_no;
                name += item.v_call_clock_name;
                pk += item.v_call_clock_pk;
            }
            if (item.v_select_clock_name != null && item.v_select_clock_no != null)
            {
                no += item.v_select_clock_no;
                name += item.v_select_clock_name;
                pk += item.v_select_clock_pk;
            }
            if (item.v_addbell_clock_name != null && item.v_addbell_clock_no != null)
            {
                no += item.v_addbell_clock_no;
                name += item.v_addbell_clock_name;
                pk += item.v_addbell_clock_pk;
            }
            prestoreItemModel.ItemWaiterPK = pk;
            prestoreItemModel.ItemWaiterNo = no;
            prestoreItemModel.ItemWaiter = name;
            prestoreItemModel.ItemWaiterStatus = item.v_waiter_status;
            // Order time is shown as hours and minutes, or empty when not set.
            if (item.t_place_order_time == null)
            {
                prestoreItemModel.PlaceOrderTime = "";
            }
            else
            {
                prestoreItemModel.PlaceOrderTime = item.t_place_order_time.Value.ToString("HH:mm");
            }
            // Only service lines show a duration, taken from the service record's i_duration.
            // Example: 60 gives "60钟"; a missing or zero duration, or a goods line, shows "-".
            if (item.i_item_classify == 0 && item.i_item_pk != null)
            {
                GarviTro.base_server_item_info itemService
                        = GoodsManagement.Instance.GetServiceItemModel(item.i_item_pk.Value);

                if (itemService != null && itemService.i_duration != null && itemService.i_duration > 0)
                {
                    prestoreItemModel.ServicesDuration = itemService.i_duration.Value + "钟";
                }
                else
                {
                    prestoreItemModel.ServicesDuration = "-";
                }
            }
            else
            {
                prestoreItemModel.ServicesDuration = "-";
            }

            // Uniqueness is by item pk. Example: double-clicking the same product twice shows the
            // warning, and the second line is neither added nor counted in the totals, because the
            // method returns before the summation.
            var item_1 = PrestoreItemList.Where((pm) =>
            {
                return pm.BillPrestoreItem.i_item_pk == prestoreItemModel.BillPrestoreItem.i_item_pk;
            }).FirstOrDefault();
            if (item_1 == null)
            {
                this.PrestoreItemList.Add(prestoreItemModel);
                // Selecting the new row first makes the programmatic technician click below act on
                // this row.
                this.PrestoreItemSelect = prestoreItemModel;

                //自动操作人员
                if (prestoreItemModel.BillPrestoreItem.i_item_classify == 0 && !flag)
                {
                    // Raising Click runs btnSelectEmp_Click synchronously, so a service added by
                    // the user opens the technician dialog at once; automatic adds on load skip
                    // it.
                    btnSelectEmp.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                }
            }
            else
            {
                MessageBoxHelper.ShowMessage("不可增加重复的项目！", MessageType.Warning);
                return;
            }
            #region 总金额统计
            SummationPrestoreMoney();
            #endregion
        }
        /// <summary>
        /// Every row is recorded for removal before clearing, so stored lines are deleted when an
        /// update is committed; rows never stored are skipped there because their pk is not
        /// positive.
        /// </summary>
        private void btnEmpty_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.PrestoreItemList != null && this.PrestoreItemList.Count > 0)
            {
                foreach (var item in this.PrestoreItemList)
                {
                    removePrestoreItems.Add(item.BillPrestoreItem);
                }
            }
            this.PrestoreItemList.Clear();
        }
        /// <summary>
        /// 选择上钟类型
        /// </summary>

        private void btnChangeUpClockType_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Clock type applies only to a selected service row.
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem.i_item_classify != 0)
            {
                
                MessageBoxHelper.ShowMessage("请选择服务项目进行操作！", MessageType.Warning);
                return;
            }

            #region 判断是否强制选择技师
            // A service whose i_select_emp is 0 returns silently without a dialog. Any exception
            // from the lookup or its pk read is swallowed, and the method carries on as if
            // selection were required.
            if (PrestoreItemSelect.BillPrestoreItem.i_item_classify == 0)
            {
                try
                {
                    var itemService = DBB.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(PrestoreItemSelect.BillPrestoreItem.i_item_pk.Value);
                    if (itemService.i_select_emp == 0)
                    {
                        return;
                    }
                }
                catch
                {


                }
            }
            #endregion
            // A technician must already be assigned before the clock type can change.
            if (string.IsNullOrEmpty(PrestoreItemSelect.ItemWaiterNo) ||
                string.IsNullOrEmpty(PrestoreItemSelect.ItemWaiter))
            {
                MessageBoxHelper.ShowMessage("该项目暂无技师可指定！", MessageType.Warning);
                return;
            }
            SelecttTechnicianWindow selecttTechnicianWindow = new SelecttTechnicianWindow();
            selecttTechnicianWindow.Owner = this;
            selecttTechnicianWindow.typeName = PrestoreItemSelect.BillPrestoreItem.v_waiter_status;
            selecttTechnicianWindow.ShowDialog();

            // The dialog's type code 0 to 5 selects a WaiterStatusEnum name that is written to
            // both the bill line and the row; any other code leaves the status unchanged. This
            // status later decides the slot and serve state used when the order is saved.
            switch (selecttTechnicianWindow.type)
            {


                case 0:
                    PrestoreItemSelect.BillPrestoreItem.v_waiter_status =
                        Enum.GetName(typeof(WaiterStatusEnum), WaiterStatusEnum.无指定);

                    PrestoreItemSelect.ItemWaiterStatus =
                        Enum.GetName(typeof(WaiterStatusEnum), WaiterStatusEnum.无指定);
                    break;
                case 1:
                    PrestoreItemSelect.BillPrestoreItem.v_waiter_status =
                        Enum.GetName(typeof(WaiterStatusEnum), WaiterStatusEnum.点钟);

                    PrestoreItemSelect.ItemWaiterStatus =
                        Enum.GetName(typeof(WaiterStatusEnum), WaiterStatusEnum.点钟);
                    break;
                case 2:
                    PrestoreItemSelect.BillPrestoreItem.v_waiter_status =
                        Enum.GetName(typeof(WaiterStatusEnum), WaiterStatusEnum.加钟);

                    PrestoreItemSelect.ItemWaiterStatus =
                        Enum.GetName(typeof(WaiterStatusEnum), WaiterStatusEnum.加钟);
                    break;
                case 3:
                    PrestoreItemSelect.BillPrestoreItem.v_waiter_status =
                        Enum.GetName(typeof(WaiterStatusEnum), WaiterStatusEnum.叫钟);

                    PrestoreItemSelect.ItemWaiterStatus =
                       Enum.GetName(typeof(WaiterStatusEnum), WaiterStatusEnum.叫钟);
                    break;
                case 4:
                    PrestoreItemSelect.BillPrestoreItem.v_waiter_status =
                        Enum.GetName(typeof(WaiterStatusEnum), WaiterStatusEnum.加钟指定新增钟);

                    PrestoreItemSelect.ItemWaiterStatus =
                        Enum.GetName(typeof(WaiterStatusEnum), WaiterStatusEnum.加钟指定新增钟);
                    break;
                case 5:
                    PrestoreItemSelect.BillPrestoreItem.v_waiter_status =
                        Enum.GetName(typeof(WaiterStatusEnum), WaiterStatusEnum.开钟指定新发牌);

                    PrestoreItemSelect.ItemWaiterStatus =
                        Enum.GetName(typeof(WaiterStatusEnum), WaiterStatusEnum.开钟指定新发牌);
                    break;

            }


        }

        #region    选择技师

        private void btnSelectEmp_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            // Same guards as the clock-type button: only service rows, silent return when the
            // service has i_select_emp 0, and lookup exceptions ignored.
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem.i_item_classify != 0)
            {
               
                MessageBoxHelper.ShowMessage("请选择服务项目进行操作！", MessageType.Warning);
                return;
            }
            #region 判断是否强制选择技师
            if (PrestoreItemSelect.BillPrestoreItem.i_item_classify == 0)
            {
                try
                {
                    var itemService = DBB.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(PrestoreItemSelect.BillPrestoreItem.i_item_pk.Value);
                    if (itemService.i_select_emp == 0)
                    {
                        return;
                    }
                }
                catch
                {


                }
            }
            #endregion
            // The selection dialog starts from the row's current technician numbers and bill line.
            // On OK, its pk, number and name strings replace the row's waiter fields, which
            // PlaceOrderOperation later copies into the slot chosen by the status.
            EmployeeCommissionCopy m_Partner = new EmployeeCommissionCopy();
            m_Partner.m_strName = PrestoreItemSelect.ItemWaiterNo;
            m_Partner.m_comParameter =
                EmployeeCommissionCopy.comParameter.EmpSelect;
            m_Partner.m_PrestoreItem = PrestoreItemSelect.BillPrestoreItem;
            m_Partner.IsTechnician = true;
            m_Partner.Owner = this;
            m_Partner.ShowDialog();
            if (m_Partner.DialogResult != null && m_Partner.DialogResult.Value)
            {


                // A row that had no status but now has a technician defaults to 无指定 on both row
                // and bill line, so a slot can be chosen at order time.
                if (string.IsNullOrEmpty(PrestoreItemSelect.ItemWaiterStatus)
                    && !string.IsNullOrEmpty(m_Partner.m_strName))
                {
                    PrestoreItemSelect.ItemWaiterStatus =
                        Enum.GetName(typeof(WaiterStatusEnum), WaiterStatusEnum.无指定);

                    PrestoreItemSelect.BillPrestoreItem.v_waiter_status =
                        Enum.GetName(typeof(Modules.ConstantParamenter.WaiterStatusEnum), Modules.ConstantParamenter.WaiterStatusEnum.无指定);

                }
                PrestoreItemSelect.ItemWaiterPK = m_Partner.m_strEmpPk;
                PrestoreItemSelect.ItemWaiterNo = m_Partner.m_strName;
                PrestoreItemSelect.ItemWaiter = m_Partner.m_strEmpName;

            }
        }
        #endregion
        /// <summary>
        /// 项目删除事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Removal from the grid is immediate, while deletion from storage waits for the order
            // in update mode; the totals labels are not recalculated here.
            if (PrestoreItemSelect != null)
            {
                removePrestoreItems.Add(PrestoreItemSelect.BillPrestoreItem);
                this.PrestoreItemList.Remove(PrestoreItemSelect);
            }
        }
        /// <summary>
        /// 项目更新事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 下单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPlaceOrder_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Checks run in order: the grid is non-empty, every default package entry is present,
            // the forced-technician prompt, then the member balance; any failure returns before
            // anything is written.
            if (PrestoreItemList == null || PrestoreItemList.Count == 0)
            {
              
                MessageBoxHelper.ShowMessage("您未对当前商品进行操作！", MessageType.Warning);
                return;
            }

            foreach (var itemPackageIndex in packageItemList)
            {
                // Entries with i_default 0 are optional. Example: a package with two default
                // entries, one of them deleted from the grid, shows the warning and commits
                // nothing.
                if (itemPackageIndex.i_default == 0) continue;
                var item = PrestoreItemList.FirstOrDefault((m) =>
                {
                    return m.BillPrestoreItem.i_item_pk == itemPackageIndex.i_good_pk;
                });
                if (item == null)
                {
                    
                    MessageBoxHelper.ShowMessage("默认项目列表缺少项目，不能进行下单操作！", MessageType.Warning);
                    return;
                }
            }

            //判断未指定技师的项目增加了技师和经纪级别的同事做提示
            var ems = PrestoreItemList.Where(a => (a.ItemWaiterNo == "" || a.ItemWaiter == "") && a.BillPrestoreItem.i_item_classify == 0).ToList();
            // Service rows with an empty waiter number or name are checked; if any of their
            // services has i_select_emp 1, the user is asked before continuing. Lookup exceptions
            // are ignored for that row.
            if (ems != null && ems.Count > 0)
            {
                bool isJnJJUser = false;
                foreach (var emsitem in ems)
                {
                    try
                    {
                        var isClass = DBB.BLL.GoodsManagement.GoodsManagement.Instance
                            .GetServiceItemModel((int)emsitem.BillPrestoreItem.i_item_pk);
                        if (isClass.i_select_emp == 1)
                        {
                            isJnJJUser = true;
                        }
                    }
                    catch { }
                }

                if (isJnJJUser)
                {
                    // A false answer aborts the order; a true answer continues to the balance
                    // check and commit.
                    if (!MessageBoxHelper.DiaLogResultShow("系统检测到收银项目列表中存在强制指定的项目，" +
                        "您是否需要返回项目操作界面进行补充技师操作，是“【否】”较下单的选择"))
                    {
                        return;
                    }
                }
            }
            // A false result aborts; the member check uses the parent line, not the detail rows.
            if (!MemberManager.JudgeMemberMoney(this.m_CurrentMember, m_PrestoreItem)) return;
           
            PlaceOrderOperation();
        }

        /// <summary>
        /// 具体操作 错误的提示
        /// </summary>
        private void PlaceOrderOperation()
        {
            #region 收银项目返回 监测项目
            //收银项目返回查看 bill 项目修改状态
            List<bill_prestore_item> ListReturnMoney = null;
            // In update mode the stored details of this package are loaded first, by finding the
            // stored parent through its dishes key and then all lines whose v_relevance_key
            // matches it; these are the pre-edit state that updated rows are compared against
            // below.
            if (this.isUpate)
            {
                var bs = BillsManager.Instance.GetPrestoreItemsDDModel(this.m_PrestoreItem.v_bills_no, false);
                if (bs != null && bs.Count > 0)
                {
                    var bsa = bs.FirstOrDefault((e) => { return e.v_dishes_key == this.m_PrestoreItem.v_dishes_key; });
                    if (bsa != null)
                    {
                        ListReturnMoney = bs.Where((e) => { return e.v_relevance_key == bsa.v_dishes_key; }).ToList();
                    }
                }


                if (removePrestoreItems != null && removePrestoreItems.Count > 0)
                {
                    foreach (var item in removePrestoreItems)
                    {
                        // Only stored lines are processed. The employees attached to the line are
                        // computed, passed to updateStateEmployees with no replacement list, and
                        // then the record is deleted. i_item_emp_serve is cast from a nullable
                        // value and must be set.
                        if (item.pk > 0)
                        {
                            List<emp_staff_info> emps_c = ElmeVia.Modules.ItemsManager.ItemsComManager.tuiPrestoreEmployee(item);
                            ElmeVia.Modules.ItemsManager.ItemsComManager.updateStateEmployees(emps_c, item, null, (int)item.i_item_emp_serve);
                            BillsManager.Instance.DeletePrestoreItem(item.pk);
                        }

                    }
                }
            }



            #endregion
            // Employees are loaded once for the whole commit. If the list is null or empty, no
            // technician slots are written and no employees are updated for new lines.
            List<emp_staff_info> emps = EmployeeManager.Instance.GetEmployeeInfoModelList();
            // The parent is saved before its details, as an update when it already has a pk and as
            // an insert otherwise.
            if (this.m_PrestoreItem.pk > 0)
            {
                BillsManager.Instance.UpdatePrestoreItem(this.m_PrestoreItem);
            }
            else
            {
                BillsManager.Instance.AddPrestoreItem(this.m_PrestoreItem);
            }



            bill_prestore_item itemCI = null;
            foreach (var item in PrestoreItemList)
            {
                // A stored row reuses its own record object, so the copies below mostly reassign
                // the same values; a row never stored gets a new record.
                if (item.BillPrestoreItem.pk > 0)
                {

                    itemCI = item.BillPrestoreItem;
                }
                else
                {
           
                    itemCI = new bill_prestore_item();
                }
                itemCI.v_bills_no = item.BillPrestoreItem.v_bills_no;
                itemCI.i_item_classify = item.BillPrestoreItem.i_item_classify;
                itemCI.i_item_pk = item.BillPrestoreItem.i_item_pk;
                itemCI.v_item_no = item.BillPrestoreItem.v_item_no;
                // The 【套】 prefix is added only once. Example: "X" becomes "【套】X", while "【套】X"
                // stays unchanged when an update is saved again.
                if (!item.BillPrestoreItem.v_item_name.Contains("【套】"))
                {
                    itemCI.v_item_name = "【套】" + item.BillPrestoreItem.v_item_name;
                }
                else
                {
                    itemCI.v_item_name = item.BillPrestoreItem.v_item_name;
                }
                itemCI.v_item_type_no = item.BillPrestoreItem.v_item_type_no;
                itemCI.v_item_type_name = item.BillPrestoreItem.v_item_type_name;
                // Status 0, discount 100, total 0 and both timestamps are fixed on every save,
                // while i_op_status and i_pay_status are copied from the parent so details follow
                // the bill's state.
                itemCI.i_status = 0;
                itemCI.f_price = item.BillPrestoreItem.f_price;
                itemCI.f_amount = item.BillPrestoreItem.f_amount;
                itemCI.i_discount = 100;
                itemCI.v_mark = item.BillPrestoreItem.v_mark;
                itemCI.t_create_time = DateTime.Now;
                itemCI.i_delete = 0;
                ////权限 相关
                itemCI.i_operator_pk =
                     VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                itemCI.v_operator_name =
                            VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                itemCI.v_specs = item.BillPrestoreItem.v_specs;
                itemCI.f_total_money = 0;
                itemCI.v_danwei_name = item.BillPrestoreItem.v_danwei_name;
                itemCI.f_modify_price = item.BillPrestoreItem.f_modify_price;
                itemCI.i_item_list_type = ((int)ConsumerPackageType.套包明细).ToString();
                itemCI.i_chuda = item.BillPrestoreItem.i_chuda;
                itemCI.i_op_status = m_PrestoreItem.i_op_status;

                itemCI.i_cpzs_type = item.BillPrestoreItem.i_cpzs_type;
                itemCI.v_dishes_key = item.BillPrestoreItem.v_dishes_key;
                itemCI.i_czqy_pk = item.BillPrestoreItem.i_czqy_pk;
                itemCI.i_chuda_type = item.BillPrestoreItem.i_chuda_type;
                itemCI.v_room_no = item.BillPrestoreItem.v_room_no;
                itemCI.v_room_name = item.BillPrestoreItem.v_room_name;
                ///装态应该改变为和账单一致的状态
                itemCI.i_pay_status = m_PrestoreItem.i_pay_status;
                itemCI.v_zz_dd_no = item.BillPrestoreItem.v_zz_dd_no;
                itemCI.v_zc_info = item.BillPrestoreItem.v_zc_info;
                itemCI.t_dc_time = DateTime.Now;
                itemCI.t_tc_time = item.BillPrestoreItem.t_tc_time;
                itemCI.v_zsyy = item.BillPrestoreItem.v_zsyy;
                itemCI.f_member_price = item.BillPrestoreItem.f_member_price;
                itemCI.i_tcry_pk = item.BillPrestoreItem.i_tcry_pk;
                itemCI.v_tcry_name = item.BillPrestoreItem.v_tcry_name;
                itemCI.v_tcyy = item.BillPrestoreItem.v_tcyy;
                itemCI.v_assistant_code = item.BillPrestoreItem.v_assistant_code;
                itemCI.i_jfjz = item.BillPrestoreItem.i_jfjz;
                itemCI.i_fkpc = item.BillPrestoreItem.i_fkpc;
                itemCI.i_ldpc = item.BillPrestoreItem.i_ldpc;
                itemCI.v_pinyin_code = item.BillPrestoreItem.v_pinyin_code;
                itemCI.i_cuicai = item.BillPrestoreItem.i_cuicai;
                itemCI.i_ydc = item.BillPrestoreItem.i_ydc;
                itemCI.v_salesman_no = item.BillPrestoreItem.v_salesman_no;
                itemCI.v_salesman_name = item.BillPrestoreItem.v_salesman_name;
                // The row's technician pk, number and name go into the slot of the first
                // WaiterStatusEnum name, in this order, that v_waiter_status contains; a null
                // status fills no slot.
                if (emps != null && emps.Count > 0)
                {
                    if (item.BillPrestoreItem.v_waiter_status != null)
                    {
                        if (item.BillPrestoreItem.v_waiter_status.Contains(
                            Modules.ConstantParamenter.WaiterStatusEnum.无指定.ToString()))
                        {
                            itemCI.v_no_specify_guest_pk = item.ItemWaiterPK;
                            itemCI.v_no_specify_guest_no = item.ItemWaiterNo;
                            itemCI.v_no_specify_guest_name = item.ItemWaiter;
                        }

                        else if (item.BillPrestoreItem.v_waiter_status.Contains(
                            Modules.ConstantParamenter.WaiterStatusEnum.点钟.ToString()))
                        {
                            itemCI.v_specify_guest_pk = item.ItemWaiterPK;
                            itemCI.v_specify_guest_no = item.ItemWaiterNo;
                            itemCI.v_specify_guest_name = item.ItemWaiter;

                        }
                        else if (item.BillPrestoreItem.v_waiter_status.Contains(
                            Modules.ConstantParamenter.WaiterStatusEnum.加钟.ToString()))
                        {
                            itemCI.v_overtime_pk = item.ItemWaiterPK;
                            itemCI.v_overtime_no = item.ItemWaiterNo;
                            itemCI.v_overtime_name = item.ItemWaiter;
                        }
                        else if (item.BillPrestoreItem.v_waiter_status.Contains(
                            Modules.ConstantParamenter.WaiterStatusEnum.叫钟.ToString()))
                        {
                            itemCI.v_call_clock_pk = item.ItemWaiterPK;
                            itemCI.v_call_clock_no = item.ItemWaiterNo;
                            itemCI.v_call_clock_name = item.ItemWaiter;
                        }
                        else if (item.BillPrestoreItem.v_waiter_status.Contains(
                          Modules.ConstantParamenter.WaiterStatusEnum.加钟指定新增钟.ToString()))
                        {
                            itemCI.v_select_clock_pk = item.ItemWaiterPK;
                            itemCI.v_select_clock_no = item.ItemWaiterNo;
                            itemCI.v_select_clock_name = item.ItemWaiter;
                        }
                        else if (item.BillPrestoreItem.v_waiter_status.Contains(
                          Modules.ConstantParamenter.WaiterStatusEnum.开钟指定新发牌.ToString()))
                        {
                            itemCI.v_addbell_clock_pk = item.ItemWaiterPK;
                            itemCI.v_addbell_clock_no = item.ItemWaiterNo;
                            itemCI.v_addbell_clock_name = item.ItemWaiter;
                        }


                    }
                }

                #region 服务员相关修改

                itemCI.v_waiter_status = item.BillPrestoreItem.v_waiter_status;

                #endregion

                itemCI.v_hand_no = item.BillPrestoreItem.v_hand_no;
                itemCI.f_return_amount = item.BillPrestoreItem.f_return_amount;
                itemCI.i_service_duration = item.BillPrestoreItem.i_service_duration;


                // Every detail takes the parent's order time, not its own.
                itemCI.t_place_order_time = this.m_PrestoreItem.t_place_order_time;
                itemCI.f_item_integral = item.BillPrestoreItem.f_item_integral;
                itemCI.v_sp_no = item.BillPrestoreItem.v_sp_no;
                itemCI.v_sp_name = item.BillPrestoreItem.v_sp_name;

                itemCI.f_salesman_money = item.BillPrestoreItem.f_salesman_money;
                itemCI.i_salesman_pk = item.BillPrestoreItem.i_salesman_pk;
                //抵时项目
                itemCI.i_kq_dstx = item.BillPrestoreItem.i_kq_dstx;
                itemCI.i_dstx_time = item.BillPrestoreItem.i_dstx_time;
                itemCI.i_kq_yybb = item.BillPrestoreItem.i_kq_yybb;
                itemCI.v_relevance_key = item.BillPrestoreItem.v_relevance_key;
                // A stored row is updated, and if it was among the pre-edit lines its employees
                // before and after the edit are computed and passed together to
                // updateStateEmployees. ListReturnMoney is only filled in update mode.
                if (itemCI.pk > 0)
                {
                    BillsManager.Instance.UpdatePrestoreItem(itemCI);
                    var ojbitemCL = ListReturnMoney.FirstOrDefault(e => e.pk == itemCI.pk);
                    if (ojbitemCL != null)
                    {
                        var emps_s = ElmeVia.Modules.ItemsManager.ItemsComManager.tuiPrestoreEmployee(ojbitemCL);
                        var emps_t = ElmeVia.Modules.ItemsManager.ItemsComManager.tuiPrestoreEmployee(itemCI);
                        ElmeVia.Modules.ItemsManager.ItemsComManager.updateStateEmployees(emps_s, itemCI, emps_t, (int)itemCI.i_item_emp_serve);
                    }
                }
                else
                {
                    // A new row is inserted, and then each assigned employee is marked as serving
                    // it.
                    BillsManager.Instance.AddPrestoreItem(itemCI);

                    #region 操作技师跟钟

                    // The log text starts with the waiter numbers and item name; each matched
                    // employee appends name, number and a status phrase.
                    string conText = string.Format("员工【{0}】的服务项目【{1}】，请注意及时服务！", item.ItemWaiterNo, itemCI.v_item_name);
                    if (!string.IsNullOrEmpty(item.ItemWaiterPK))
                    {
                        // ItemWaiterPK is split on commas and each piece is parsed with int.Parse;
                        // a non-numeric piece throws.
                        var eids = item.ItemWaiterPK.Split(',');
                        for (int i = 0; i < eids.Length; i++)
                        {
                            var empsc = emps.FirstOrDefault((e) =>
                            {
                                return e.pk == int.Parse(eids[i]);
                            });
                            // Each matched employee gets i_type 1, the line's service duration and
                            // dishes key, and an i_serve_state from the first status name
                            // contained: 无指定 1, 点钟 2, 加钟 3, 叫钟 4, 加钟指定新增钟 5, 开钟指定新发牌 6. The
                            // employee is then saved and logged.
                            if (empsc != null && itemCI.v_waiter_status != null)
                            {
                                conText += string.Format("【{0}】%%{1}", empsc.v_name, empsc.v_no);
                                empsc.i_type = 1;
                                empsc.i_service_time = itemCI.i_service_duration;
                                empsc.v_prestore_item_key = itemCI.v_dishes_key;
                                if (itemCI.v_waiter_status.Contains(VeltaVia.Modules.ConstantParamenter.WaiterStatusEnum.无指定.ToString()))
                                {
                                    empsc.i_serve_state = 1;
                                    conText += ",的无指定 ";
                                }
                                else
                            if (itemCI.v_waiter_status.Contains(VeltaVia.Modules.ConstantParamenter.WaiterStatusEnum.点钟.ToString()))
                                {
                                    empsc.i_serve_state = 2;
                                    conText += ",的点钟 ";
                                }
                                else
                            if (itemCI.v_waiter_status.Contains(VeltaVia.Modules.ConstantParamenter.WaiterStatusEnum.加钟.ToString()))
                                {
                                    empsc.i_serve_state = 3;
                                    conText += ",的加钟 ";
                                }
                                else
                            if (itemCI.v_waiter_status.Contains(VeltaVia.Modules.ConstantParamenter.WaiterStatusEnum.叫钟.ToString()))
                                {
                                    empsc.i_serve_state = 4;
                                    conText += ",的叫钟 ";
                                }
                                else
                            if (itemCI.v_waiter_status.Contains(VeltaVia.Modules.ConstantParamenter.WaiterStatusEnum.加钟指定新增钟.ToString()))
                                {
                                    empsc.i_serve_state = 5;
                                    conText += ",的加钟指定新增钟 ";
                                }
                                else
                            if (itemCI.v_waiter_status.Contains(VeltaVia.Modules.ConstantParamenter.WaiterStatusEnum.开钟指定新发牌.ToString()))
                                {
                                    empsc.i_serve_state = 6;
                                    conText += ",的开钟指定新发牌 ";
                                }
                                EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empsc);
                                EmpMcbManager.EmpSystemLoggerMessage(empsc, itemCI, "操作人:收银项目操作");

                            }

                        }
                    }

                    #endregion
                    // One system log entry is written for each newly inserted line, even when no
                    // technician matched.
                    SystemLogger.InsertLoggerToSystem(Constants.前台管理模块,
                   conText, 0);

                }




            }

            // The window closes after all rows are written.
            this.Close();
        }

        /// <summary>
        /// 总金额统计
        /// </summary>
        private void SummationPrestoreMoney()
        {
            // Example: two rows with amounts 1 and 1 and totals 30 and 50 show a count of 2 and
            // money of 80.
            this.labelCount.Content = this.PrestoreItemList.Sum(s => s.ItemAmount);
            this.labelTotalMoney.Content = this.PrestoreItemList.Sum(s => s.ItemTotalPrice);
        }
        private void listRoom_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Price changes need package data whose i_checkout_modif_price_flag is non-zero and a
        /// parent without v_trade_no. The dialog edits the parent, and afterwards m_PrestoreItem is
        /// replaced by the dialog's copy, which is saved only when the order is placed.
        /// </summary>
        private void btnUpateMoney_Click(object sender, RoutedEventArgs e)
        {
            if (m_PrestoreItem != null)
            {
                GarviTro.sale_package_data item;
                // The parent's i_item_pk is read with .Value, so it must be set before this button
                // is used.
                item = GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.GetPackageDataModel(m_PrestoreItem.i_item_pk.Value);
                if ((item == null) || (item.i_checkout_modif_price_flag == 0))
                {
                    
                    MessageBoxHelper.ShowMessage("您的权限暂无法对套包进行价格修改！", MessageType.Warning);
                    return;
                }
                //验证是否为兑换券支持条件
                if (!string.IsNullOrEmpty(m_PrestoreItem.v_trade_no))
                {
                    
                    MessageBoxHelper.ShowMessage("当前套包为兑换券支付不支持价格更改功能！", MessageType.Warning);
                    return;
                }
                PriceChangePackageWindow m_Partner = new PriceChangePackageWindow();
                m_Partner.Owner = this;
                m_Partner.packageItemInfor = this.m_PrestoreItem;

                m_Partner.ShowDialog();
                this.m_PrestoreItem = m_Partner.packageItemInfor;
            }
        }
    }
}
