/*
 * Lets a front-desk user pick services, goods and packages from a category tree, then either post
 * them to the bill of a room or hand record or return the picks to the caller. Loading reads the
 * device category settings, builds the staff lists and the tree, and wraps each loaded product
 * into one master list. Tree clicks and searches only reassign the bound list from that master
 * list, so checks and per-entry choices persist across views. Click handlers toggle checks and set
 * staff, salesman and clock flags, and confirm reads the master list. Callers set mode, pattern,
 * record and preselected numbers before loading, then read saveFlag afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using FenteTia.Controls.TextBoxs;
using GarviTro.BLL.BaseDataManagement;
using FenteTia.Template;
using GarviTro.BLL.GoodsManagement;
using ElmeVia.Models.Model;
using GarviTro.BLL.EmployeeManagement;
using ElmeVia.Modules.CheckoutManager;
using FenteTia.Controls.TextBoxs;
using FenteTia.Controls.RadioButtons;
using GarviTro;
using GarviTro.Common;
using ElmeVia.Modules.HandManagers;
using VeltaVia.Modules.StaticVariables;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// FastPostingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FastPostingWindow : WindowBase
    {
        /// <summary>
        /// Technician choices, shared by reference with every entry's EmpModelList. AddStaffInfo
        /// puts a placeholder with pk -1 first and then the staff from the employee manager, so the
        /// list is never empty once loaded.
        /// </summary>
        public List<GarviTro.emp_staff_info> m_staffLists = new List<GarviTro.emp_staff_info>();
        /// <summary>
        /// Salesman choices, shared by reference with every entry's MarketerList. The list starts
        /// with the same placeholder object as m_staffLists, so picking it records salesman pk -1.
        /// </summary>
        public List<GarviTro.emp_staff_info> m_salesmanList = new List<GarviTro.emp_staff_info>();
        GarviTro.emp_staff_info defaultEmpInfo = new GarviTro.emp_staff_info();
        /// <summary>
        /// Comma-separated service pks to pre-check on load, for example "12,15". Each part is
        /// converted to an int and looked up as a service item, and parts that find no item are
        /// skipped. Goods and packages are never pre-checked through it.
        /// </summary>
        public string m_selectItemNo = "";//默认选中的项目

        /// <summary>
        /// The list the product view shows. Filters always assign a new list built from
        /// tempAllProductInfoList, and only assigning through this setter, not the field, raises
        /// the AllProductInfoList change notification.
        /// </summary>
        public List<SelectAllProductInfoModel> AllProductInfoList
        {
            get { return allProductInfoList; }
            set { allProductInfoList = value; OnPropertyChanged("AllProductInfoList"); }
        }
        List<SelectAllProductInfoModel> allProductInfoList = new List<SelectAllProductInfoModel>();//服务项目信息 


        public List<SelectAllProductInfoModel> AllProductInfoDataSource
        {
            get { return allProductInfoDataSource; }
            set { allProductInfoDataSource = value; OnPropertyChanged("AllProductInfoDataSource"); }
        }
        List<SelectAllProductInfoModel> allProductInfoDataSource = new List<SelectAllProductInfoModel>();//服务项目信息 
        /// <summary>
        /// Roots of the category tree: the service category root is added first, and the goods
        /// category root second and only in posting mode. GetCateGory rebuilds it as a new
        /// collection.
        /// </summary>
        ObservableCollection<TreeViewModel> goodsTypeTreeLists = null;
        /// <summary>
        /// 商品类别树结构
        /// </summary>
        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get { return goodsTypeTreeLists; }
            set { goodsTypeTreeLists = value; OnPropertyChanged("GoodsTypeTreeLists"); }
        }
        /// <summary>
        /// Category display mode read from the device settings. Only the value 1 turns on filtering
        /// of child categories by typeArr; any other value keeps every category.
        /// </summary>
        private int type = 0;// 商品类别显示方式
        /// <summary>
        /// Category pks as strings, split from viewsGoodTypeIds. It stays null when the setting is
        /// empty, which disables the filter even when type is 1.
        /// </summary>
        private string[] typeArr = null;// 显示的类别
        /// <summary>
        /// Raw comma-separated category setting. Besides feeding typeArr, it is passed unchanged,
        /// together with type, to the product loader.
        /// </summary>
        private string viewsGoodTypeIds = "";//快捷菜单中
        /// <summary>
        /// 选中项目
        /// </summary>
        public SelectAllProductInfoModel SelectProductInfoModel
        {
            get { return selectProductInfoModel; }
            set { selectProductInfoModel = value; OnPropertyChanged("SelectProductInfoModel"); }
        }
        SelectAllProductInfoModel selectProductInfoModel = null;//选中的项目
        /// <summary>
        /// Master list of every wrapped product, filled once on load. Check state lives on each
        /// entry's ServerModel and the clock flags live on the entry itself, so both survive
        /// filtering. Confirm and every lookup read this list, not the filtered view.
        /// </summary>
        List<SelectAllProductInfoModel> tempAllProductInfoList = new List<SelectAllProductInfoModel>();//全部项目信息 


        List<SelectAllProductInfoModel> tempProductInfoList = new List<SelectAllProductInfoModel>();//全部项目信息 
        /// <summary>
        /// Chooses which record confirm writes to: RoomPattern uses RoomDataModel, and HandPattern
        /// uses HandDataModel.
        /// </summary>
        public PatternType m_PatternType;//房态单还是手牌单
        /// <summary>
        /// Confirm reads this directly when it fills the bill and room fields, so it has to be set
        /// before confirm whenever m_PatternType is RoomPattern. Its money fields are changed and
        /// saved for each posted item.
        /// </summary>
        public GarviTro.base_room_Info RoomDataModel;
        /// <summary>
        /// Plays the same role as RoomDataModel for HandPattern. Confirm also copies its own v_no
        /// and v_name into the row's hand fields.
        /// </summary>
        public GarviTro.base_hand_info HandDataModel;

        /// <summary>
        /// Window mode. XiaoFeiRuZhang posts rows and updates totals on confirm, while XuanZeFuWu
        /// only collects the checked entries into selectAllProductInfos. The mode also decides
        /// whether the goods tree and the staff detail panels are shown.
        /// </summary>
        public enum ComeType
        {
            XiaoFeiRuZhang,   
            XuanZeFuWu
        }
        /// <summary>
        /// Defaults to posting mode. A caller must set XuanZeFuWu before the window loads to get
        /// only the service category tree.
        /// </summary>
        public ComeType m_ComeType = ComeType.XiaoFeiRuZhang;//进入界面的类型

        /// <summary>
        /// Filled only by the XuanZeFuWu branch of confirm, with the checked entries. It stays null
        /// in posting mode and when the window closes without a confirm.
        /// </summary>
        public List<SelectAllProductInfoModel> selectAllProductInfos = null;
        /// <summary>
        /// Set true only at the end of a confirm that did not return early, so the caller can tell
        /// a confirm from a cancel. The empty-list paths leave it false.
        /// </summary>
        public bool saveFlag = false;
        public FastPostingWindow()
        {
            InitializeComponent();
        }
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The settings must be read before the tree is built and the products are loaded,
            // because both use type, typeArr and viewsGoodTypeIds. The staff lists must exist
            // before the wrapping loop, since each entry keeps a reference to them.
            GetFastPostingParameter();
            AddStaffInfo();
            GetCateGory();
            // Loads into CommodityManger's AllProductInfoList, which the next line reads back.
            CommodityManger.loadAllProductInfoList(type, viewsGoodTypeIds, false);
            List<AllProductInfoModel> dataSource = CommodityManger.AllProductInfoList;
            SelectAllProductInfoModel selectedProductInfo;
            List<GarviTro.base_server_item_info> selectedServers = new List<base_server_item_info>();
            // Example: "12,15" looks up services 12 and 15. Any lookup that returns null adds
            // nothing, so selectedServers holds only services that exist.
            if(!string.IsNullOrEmpty(m_selectItemNo))
            {
                GarviTro.base_server_item_info baseServerItemInfo = null;
                string[] noArry = m_selectItemNo.Split(',');
                foreach(string no in noArry)
                {
                    baseServerItemInfo = GoodsManagement.Instance.GetServiceItemModel(no.ConvertStringToInt());
                    if(baseServerItemInfo != null)
                        selectedServers.Add(baseServerItemInfo);
                }
            }
            foreach (AllProductInfoModel item in dataSource)
            {
                GarviTro.base_server_item_info tempServerModel = null;
                // Goods and packages give null here and stay null, so only services can be
                // pre-checked.
                tempServerModel = (item.Productinfo as GarviTro.base_server_item_info);
                if (tempServerModel != null)
                {
                    // Replaces the entry's service with the matching preselected one by pk, or
                    // with null when it was not preselected.
                    tempServerModel = selectedServers.FirstOrDefault(s => s.pk == tempServerModel.pk);
                }
                selectedProductInfo = new SelectAllProductInfoModel();
                if (tempServerModel != null)
                {
                    // Sets the check on the loaded product object itself, which the entry keeps as
                    // its ServerModel.
                    item.IsChecked = true;
                }
                selectedProductInfo.ServerModel = item;
                // Every entry gets the same two list instances, so every staff lookup searches one
                // shared list.
                selectedProductInfo.EmpModelList = m_staffLists;
                // New entries default to the IsCheckLZ clock flag. Confirm tests this flag first,
                // and the click handler restores it first.
                selectedProductInfo.IsCheckLZ = true;
                selectedProductInfo.MarketerList = m_salesmanList;
                tempAllProductInfoList.Add(selectedProductInfo);
            }
            // The first view shows only Type 0 entries; the other types appear through tree
            // selection or search.
            AllProductInfoList = tempAllProductInfoList.Where(m => m.ServerModel.Type == 0).ToList();
        }

        private void GetFastPostingParameter()
        {
            // Reads the display mode and the category list from the device settings. These only
            // shape the tree and are passed to the product loader; they are not applied to the
            // wrapped list here.
            string valueType = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_select_Items_type_show);
            if (!string.IsNullOrEmpty(valueType))
            {
                // Int32.Parse throws a FormatException on a non-numeric setting; a null or empty setting
                // keeps type at 0, which shows every category.
                type = Int32.Parse(valueType);
            }

            viewsGoodTypeIds = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.v_select_Items_type_show);
            if (!string.IsNullOrEmpty(viewsGoodTypeIds))
            {
                // For a setting "3,7", typeArr becomes {"3","7"}. Pks are compared as strings, so
                // a space around a number, as in " 7", keeps it from matching.
                typeArr = viewsGoodTypeIds.Split(',');
            }
        }
        private void GetCateGory()
        {
            // Builds a fresh root collection. The service category tree is always added and the
            // goods tree only in posting mode, so XuanZeFuWu mode offers service categories alone.
            GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();
            AddAllItemGoodType();
            if (m_ComeType == ComeType.XiaoFeiRuZhang)
            {
                AddGoodsType();
            }
        }
        /// <summary>
        /// 所有服务项目
        /// </summary>
        private void AddAllServiceType()
        {
            //所有服务项目
            TreeViewModel goodTypeTreemOdel = new TreeViewModel();
            goodTypeTreemOdel.Name = "服务项目";
            goodTypeTreemOdel.No = "all";
            // These are two synthetic nodes with No "all", Pk -1 and ItemType 2. Selecting an
            // ItemType 2 node makes the tree handler filter by Type 2 alone and ignore No.
            goodTypeTreemOdel.Pk = -1;
            goodTypeTreemOdel.ItemType = 2;
            //所有商品
            TreeViewModel goodTypeTreemOdelChild = new TreeViewModel();
            goodTypeTreemOdelChild.Name = "商品项目";
            goodTypeTreemOdelChild.No = "all";
            goodTypeTreemOdelChild.Pk = -1;
            goodTypeTreemOdelChild.ItemType = 2;
            goodTypeTreemOdel.ChildList = new ObservableCollection<TreeViewModel>();
            goodTypeTreemOdel.ChildList.Add(goodTypeTreemOdelChild);
            GoodsTypeTreeLists.Add(goodTypeTreemOdel);
        }
        /// <summary>
        /// 加载商品类别
        /// </summary>
        private void AddGoodsType()
        {
            try
            {
                // The root is the first goods type whose parent number is "0" and whose i_type is
                // 1. If no such type exists, no goods tree is added and nothing else happens.
                base_goods_type base_goods_Type = GoodsManagement.Instance.GetGoodsTypeModelList().Where(e => e.v_parent_no == "0" && e.i_type == 1).FirstOrDefault();
                // The full unfiltered type list. GoodsTypeTreeList picks children from it by
                // parent number and i_type.
                List<base_goods_type> tempGoodsTypemodelListOne = GoodsManagement.Instance.GetGoodsTypeModelList();
                if (base_goods_Type != null)
                {
                    TreeViewModel tempGoodTypeTreemOdel = new TreeViewModel();
                    tempGoodTypeTreemOdel.Name = base_goods_Type.v_name;
                    tempGoodTypeTreemOdel.No = base_goods_Type.v_no;
                    tempGoodTypeTreemOdel.Pk = base_goods_Type.pk;
                    tempGoodTypeTreemOdel.TreeMode = base_goods_Type;
                    tempGoodTypeTreemOdel.ItemType = 1;
                    tempGoodTypeTreemOdel.ChildList = new ObservableCollection<TreeViewModel>();
                    GoodsTypeTreeList(base_goods_Type, tempGoodsTypemodelListOne, tempGoodTypeTreemOdel);
                    GoodsTypeTreeLists.Add(tempGoodTypeTreemOdel);
                    // IsSelected goes to the first root in the collection, which is the service
                    // root when that one was added earlier, not this goods root.
                    GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        //商品类别树结构
        private void GoodsTypeTreeList(base_goods_type base_Goods_Type, List<base_goods_type> goodTypeModelLists, TreeViewModel mTreeViewModel)
        {
            // Builds the subtree depth-first. Children are the types whose v_parent_no equals this
            // node's v_no and whose i_type is 1; each one is added and then recursed into.
            List<base_goods_type> subList = goodTypeModelLists.Where(e => e.v_parent_no == base_Goods_Type.v_no && e.i_type == 1).ToList();
            foreach (base_goods_type d in subList)
            {
                // When type is 1 and a category list exists, a child whose pk is not listed is
                // skipped together with its whole subtree, because the recursion is never reached.
                // Example: with typeArr {"3","7"} and a child of pk 5 that has its own child of pk
                // 7, both are missing. The root is never filtered.
                if (type == 1)
                {
                    if (typeArr != null)
                    {
                        if (!typeArr.Contains(d.pk.ToString()))
                        {
                            continue;
                        }
                    }
                }
                TreeViewModel tempTreemOdel = new TreeViewModel();
                tempTreemOdel.Name = d.v_name;
                tempTreemOdel.No = d.v_no;
                tempTreemOdel.Pk = d.pk;
                tempTreemOdel.ItemType = 1;
                tempTreemOdel.TreeMode = d;
                tempTreemOdel.ChildList = new ObservableCollection<TreeViewModel>();
                mTreeViewModel.ChildList.Add(tempTreemOdel);
                GoodsTypeTreeList(d, goodTypeModelLists, tempTreemOdel);
            }
        }

        private void AddAllItemGoodType()
        {
            try
            {
                // The service category root is the first type from GetTypeModelList(0) with parent
                // "0" and i_type 0. With no such type, no service tree is added.
                base_goods_type base_goods_Type = GoodsManagement.Instance.GetTypeModelList(0).Where(e => e.v_parent_no == "0" && e.i_type == 0).FirstOrDefault();
                // Sorted by i_sort_num so each node's children are added in that order. OrderBy
                // keeps the source order for equal numbers.
                List<base_goods_type> tempGoodsTypemodelListOne = GoodsManagement.Instance.GetTypeModelList(0).OrderBy(e => e.i_sort_num).ToList();
                if (base_goods_Type != null)
                {
                    TreeViewModel goodTypeTreemOdel = new TreeViewModel();
                    goodTypeTreemOdel.Name = base_goods_Type.v_name;
                    goodTypeTreemOdel.No = base_goods_Type.v_no;
                    goodTypeTreemOdel.Pk = base_goods_Type.pk;
                    goodTypeTreemOdel.ItemType = 0;
                    goodTypeTreemOdel.TreeMode = base_goods_Type;
                    goodTypeTreemOdel.ChildList = new ObservableCollection<TreeViewModel>();
                    AllGoodTypeTreeList(base_goods_Type, tempGoodsTypemodelListOne, goodTypeTreemOdel);
                    GoodsTypeTreeLists.Add(goodTypeTreemOdel);
                    // Marks the first root as selected. AddGoodsType later repeats the same call
                    // on the same first root.
                    GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        //商品类别树结构
        private void AllGoodTypeTreeList(base_goods_type base_Goods_Type, List<base_goods_type> goodTypeModelLists, TreeViewModel mTreeViewModel)
        {
            // Unlike the goods version, children are matched by parent number only, with no i_type
            // test, from the list already fetched with GetTypeModelList(0). The same skip rule for
            // type 1 applies.
            List<base_goods_type> subList = goodTypeModelLists.Where(e => e.v_parent_no == base_Goods_Type.v_no).ToList();
            foreach (base_goods_type d in subList)
            {
                if (type == 1)
                {
                    if (typeArr != null)
                    {
                        if (!typeArr.Contains(d.pk.ToString()))
                        {
                            continue;
                        }
                    }
                }
                TreeViewModel tempTreemOdel = new TreeViewModel();
                tempTreemOdel.Name = d.v_name;
                tempTreemOdel.No = d.v_no;
                tempTreemOdel.Pk = d.pk;
                tempTreemOdel.ItemType = 0;
                tempTreemOdel.TreeMode = d;
                tempTreemOdel.ChildList = new ObservableCollection<TreeViewModel>();
                mTreeViewModel.ChildList.Add(tempTreemOdel);
                AllGoodTypeTreeList(d, goodTypeModelLists, tempTreemOdel);
            }
        }

        /// <summary>
        /// 加载员工信息
        /// </summary>
        private void AddStaffInfo()
        {
            // One placeholder object, with pk -1 and the v_no text set next, is put first in both
            // lists, so the two lists share the same instance.
            GarviTro.emp_staff_info staffInfo = new GarviTro.emp_staff_info();
            staffInfo.pk = -1;
            staffInfo.v_no = "不指定";
            m_staffLists.Add(staffInfo);
            // Technicians come from GetJSEmployeeInfoModelLists(0), and salesmen come from
            // GetYXEmployeeInfoModelLists.
            List<GarviTro.emp_staff_info> staffList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
            m_staffLists.AddRange(staffList);
            m_salesmanList.Add(staffInfo);
            m_salesmanList.AddRange(GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetYXEmployeeInfoModelLists());
        }


        #region 员工绑定事件
        private void TzxEditStaffEmpNo_KeyDown(object sender, KeyEventArgs e)
        {
            // Reads TzxEditStaffNo and sets Marketer. On Enter it takes the first MarketerList
            // entry whose v_no, v_name or v_job_card equals the trimmed text. If one is found,
            // focus moves to the save button; if not, a message shows and focus returns to the
            // box.
            if (e.Key == Key.Return)
            {
                if (SelectProductInfoModel == null)
                    return;
                string staffNo = TzxEditStaffNo.InputValue.Trim();
                // Example: typing the placeholder's v_no text matches the pk -1 entry, and confirm
                // then records salesman pk -1.
                GarviTro.emp_staff_info staff = SelectProductInfoModel.MarketerList.FirstOrDefault(m => m.v_no == staffNo || m.v_name == staffNo || m.v_job_card == staffNo);
                if (staff != null)
                {
                    SelectProductInfoModel.Marketer = staff;
                    Keyboard.Focus(tzxButtonSave);
                }
                else
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("当前编号找不到服务员", "提示");
                    Keyboard.Focus(TzxEditStaffNo);
                }
                // Enter is marked handled whether or not a staff member was found, so the key goes
                // no further.
                e.Handled = true;
            }
        }
        private void TzxEditStaffEmpNo_LostFocus(object sender, RoutedEventArgs e)
        {
            // Runs the same lookup as the Enter handler, but blank input is ignored and focus is
            // left alone. A miss shows the message and keeps the previous Marketer.
            if (SelectProductInfoModel == null)
                return;
            string staffNo = TzxEditStaffNo.InputValue.Trim();
            if (String.IsNullOrEmpty(staffNo))
                return;
            GarviTro.emp_staff_info staff = SelectProductInfoModel.MarketerList.FirstOrDefault(m => m.v_no == staffNo || m.v_name == staffNo || m.v_job_card == staffNo);
            if (staff == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("当前编号找不到服务员", "提示");
            }
            else
                SelectProductInfoModel.Marketer = staff;

        }

        private void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // This only catches an empty master list. In posting mode, a case where nothing was
            // checked is caught after the loop by the prestoreItems count, while selection mode
            // may return an empty list.
            if(tempAllProductInfoList == null || tempAllProductInfoList.Count == 0)
            {
                MessageBoxHelper.ShowNotificationDialog("无选中的项目！", "提示");
                return;
            }
            if(m_ComeType == ComeType.XiaoFeiRuZhang)
            {
                List<bill_prestore_item> prestoreItems = new List<bill_prestore_item>();
                foreach(SelectAllProductInfoModel mm in tempAllProductInfoList)
                {
                    // Unchecked entries and entries with a quantity of zero or less produce no
                    // row.
                    if(!mm.ServerModel.IsChecked)
                        continue;
                    if(mm.ServerNum <= 0)
                    {
                        continue;
                    }
                    bill_prestore_item base_Prestore_Item = new bill_prestore_item();
                    // The classification is the entry's Type, the same value the tree filters use.
                    base_Prestore_Item.i_item_classify = mm.ServerModel.Type;
                    base_goods_info tempBaseGoodInfo = null;
                    base_server_item_info tempBaseServerInfo = null;
                    GarviTro.sale_package_data tempSalePackageData = null;
                    // The product kind decides the pk and the extra fields. Goods and services set
                    // list type "0" with their unit, and services also copy i_duration, i_kq_dstx,
                    // i_kq_yybb and i_dstx_time. Packages set list type "1" with no unit. Any
                    // other kind leaves i_item_pk unset.
                    if(mm.ServerModel.Productinfo is base_goods_info)
                    {
                        tempBaseGoodInfo = mm.ServerModel.Productinfo as base_goods_info;
                        base_Prestore_Item.i_item_pk = tempBaseGoodInfo.pk;
                        base_Prestore_Item.v_danwei_name = tempBaseGoodInfo.v_unit_name;
                        base_Prestore_Item.i_item_list_type = "0";
                    }else if(mm.ServerModel.Productinfo is base_server_item_info)
                    {
                        tempBaseServerInfo = mm.ServerModel.Productinfo as base_server_item_info;
                        base_Prestore_Item.i_item_pk = tempBaseServerInfo.pk;
                        base_Prestore_Item.i_service_duration = tempBaseServerInfo.i_duration;
                        base_Prestore_Item.v_danwei_name = tempBaseServerInfo.v_unit_name;
                        base_Prestore_Item.i_kq_dstx = tempBaseServerInfo.i_kq_dstx;
                        base_Prestore_Item.i_kq_yybb = tempBaseServerInfo.i_kq_yybb;
                        base_Prestore_Item.i_dstx_time = tempBaseServerInfo.i_dstx_time;
                        base_Prestore_Item.i_item_list_type = "0";
                    }
                    else if(mm.ServerModel.Productinfo is sale_package_data)
                    {
                        tempSalePackageData = mm.ServerModel.Productinfo as sale_package_data;
                        base_Prestore_Item.i_item_pk = tempSalePackageData.pk;
                        base_Prestore_Item.i_item_list_type = "1";
                    }
                    base_Prestore_Item.v_item_no = mm.ServerModel.No;
                    base_Prestore_Item.v_item_name = mm.ServerModel.Name;
                    base_Prestore_Item.v_item_type_no = mm.ServerModel.TypeNo;
                    base_Prestore_Item.v_item_type_name = mm.ServerModel.TypeName;
                    // Both prices start as the catalogue price, and the total is price times
                    // quantity, for example 58 × 2 = 116.
                    base_Prestore_Item.f_price = mm.ServerModel.Price;
                    base_Prestore_Item.f_modify_price = mm.ServerModel.Price;
                    base_Prestore_Item.f_amount = mm.ServerNum;
                    base_Prestore_Item.f_total_money = mm.ServerModel.Price * mm.ServerNum;
                    base_Prestore_Item.i_operator_pk = PublicVariables.CurrentUser.pk;
                    base_Prestore_Item.v_operator_name = PublicVariables.CurrentUser.v_name;
                    base_Prestore_Item.i_op_status = 1;
                    base_Prestore_Item.i_pay_status = 0;
                    base_Prestore_Item.i_status = 0;
                    base_Prestore_Item.t_create_time = DateTime.Now;
                    // The entry's OrderTime fills both order-time fields, while t_create_time
                    // records the moment of posting.
                    base_Prestore_Item.t_dc_time = mm.OrderTime;
                    base_Prestore_Item.v_assistant_code = mm.ServerModel.BarCodes;
                    base_Prestore_Item.v_pinyin_code = mm.ServerModel.ShortCode;
                    // A new GUID for each row gives every posted line its own key, even when two
                    // rows hold the same product.
                    base_Prestore_Item.v_dishes_key = Guid.NewGuid().ToString();
                    base_Prestore_Item.i_discount = 100;
                    base_Prestore_Item.t_place_order_time = mm.OrderTime;
                    //房态单
                    switch(m_PatternType)
                    {
                        case PatternType.RoomPattern:
                            //单号
                            base_Prestore_Item.v_bills_no = RoomDataModel.v_dd_no;
                            base_Prestore_Item.v_room_no = RoomDataModel.v_no;
                            base_Prestore_Item.v_room_name = RoomDataModel.v_name;
                            break;
                        case PatternType.HandPattern:
                            base_Prestore_Item.v_bills_no = HandDataModel.v_dd_no;
                            base_Prestore_Item.v_room_no = HandDataModel.v_room_no;
                            base_Prestore_Item.v_room_name = HandDataModel.v_room_name;
                            base_Prestore_Item.v_sp_no = HandDataModel.v_no;
                            base_Prestore_Item.v_sp_name = HandDataModel.v_name;
                            break;
                    }

                    // Technician fields are written only when a technician was chosen. They go
                    // into the column set of the first true flag, in the order IsCheckLZ,
                    // IsCheckDZ, IsCheckJB, IsCheckCALL, IsCheckXZ, IsCheckJZ, and v_waiter_status
                    // names that choice. Values end with a comma, so pk 17 gives "17," and the
                    // placeholder gives "-1,". When no flag is true, no technician field is set.
                    if(mm.EmpModel != null)
                    {
                        if(mm.IsCheckLZ)
                        {
                            base_Prestore_Item.v_no_specify_guest_pk = mm.EmpModel.pk + ",";
                            base_Prestore_Item.v_no_specify_guest_no = mm.EmpModel.v_no + ",";
                            base_Prestore_Item.v_no_specify_guest_name = mm.EmpModel.v_name + ",";
                            base_Prestore_Item.v_waiter_status = "轮钟";
                        }
                        else if(mm.IsCheckDZ)
                        {
                            base_Prestore_Item.v_specify_guest_pk = mm.EmpModel.pk + ",";
                            base_Prestore_Item.v_specify_guest_no = mm.EmpModel.v_no + ",";
                            base_Prestore_Item.v_specify_guest_name = mm.EmpModel.v_name + ",";
                            base_Prestore_Item.v_waiter_status = "点钟";
                        }
                        else if(mm.IsCheckJB)
                        {
                            base_Prestore_Item.v_overtime_pk = mm.EmpModel.pk + ",";
                            base_Prestore_Item.v_overtime_no = mm.EmpModel.v_no + ",";
                            base_Prestore_Item.v_overtime_name = mm.EmpModel.v_name + ",";
                            base_Prestore_Item.v_waiter_status = "自动";
                        }
                        else if(mm.IsCheckCALL)
                        {
                            base_Prestore_Item.v_call_clock_pk = mm.EmpModel.pk + ",";
                            base_Prestore_Item.v_call_clock_no = mm.EmpModel.v_no + ",";
                            base_Prestore_Item.v_call_clock_name = mm.EmpModel.v_name + ",";
                            base_Prestore_Item.v_waiter_status = "CALL钟";
                        }
                        else if(mm.IsCheckXZ)
                        {
                            base_Prestore_Item.v_select_clock_pk = mm.EmpModel.pk + ",";
                            base_Prestore_Item.v_select_clock_no = mm.EmpModel.v_no + ",";
                            base_Prestore_Item.v_select_clock_name = mm.EmpModel.v_name + ",";
                            base_Prestore_Item.v_waiter_status = "选钟";
                        }
                        else if(mm.IsCheckJZ)
                        {
                            base_Prestore_Item.v_addbell_clock_pk = mm.EmpModel.pk + ",";
                            base_Prestore_Item.v_addbell_clock_no = mm.EmpModel.v_no + ",";
                            base_Prestore_Item.v_addbell_clock_name = mm.EmpModel.v_name + ",";
                            base_Prestore_Item.v_waiter_status = "加钟";
                        }
                    }
                    // Salesman fields are copied only when a salesman was chosen, and that
                    // includes the pk -1 placeholder.
                    if(mm.Marketer != null)
                    {
                        base_Prestore_Item.i_salesman_pk = mm.Marketer.pk;
                        base_Prestore_Item.v_salesman_name = mm.Marketer.v_name;
                        base_Prestore_Item.v_salesman_no = mm.Marketer.v_no;
                    }
                    base_Prestore_Item.v_mark = mm.Remarks;
                    // Each row is stored and the totals are saved before the next entry is
                    // handled, so n rows mean n store calls and n record and order updates.
                    GarviTro.BLL.BillsManagement.BillsManager.Instance.AddPrestoreItem(base_Prestore_Item);
                    prestoreItems.Add(base_Prestore_Item);
                    // The product is nullable, so ?? applies to the whole product, and a null
                    // amount or price counts as 0. Example: amount 2 and price 58 give 116.
                    decimal money = base_Prestore_Item.f_amount * base_Prestore_Item.f_modify_price ?? 0m;
                    switch(m_PatternType)
                    {
                        case PatternType.RoomPattern:
                            if(RoomDataModel != null)
                            {
                                // The room's item money accumulates across rows, and its bill
                                // total is recomputed from five parts. Example: item money 100
                                // plus 116 gives 216; with room money 300 and the other parts 0,
                                // f_dd_money becomes 516.
                                RoomDataModel.f_sp_money += money;
                                RoomDataModel.f_dd_money = RoomDataModel.f_sp_money + RoomDataModel.f_fwf_money + RoomDataModel.f_room_money + RoomDataModel.f_kt_room_money + RoomDataModel.f_guest_room_money;
                                GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(RoomDataModel);
                                // The order's figures are overwritten with the room's current ones
                                // rather than incremented, so after each row the order matches the
                                // room.
                                var tempOrder = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(RoomDataModel.v_dd_no);
                                tempOrder.f_guest_room_money = RoomDataModel.f_guest_room_money;
                                tempOrder.f_items_money = RoomDataModel.f_sp_money;
                                tempOrder.f_room_money = RoomDataModel.f_room_money;
                                tempOrder.f_fwf_money = RoomDataModel.f_fwf_money;
                                tempOrder.f_money = RoomDataModel.f_dd_money;
                                GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdateBillOrderData(tempOrder);
                                // The upload runs only when isBossAllowUpload returns true, once
                                // for each posted row and with a new message id each time. The
                                // shift pk is added only when CurrentShiftModel is set.
                                if(ElmeVia.Modules.WebManager.WebServiceManager.Instance.isBossAllowUpload())
                                {
                                    //更新单号
                                    Dictionary<string, object> tempObjDict = new Dictionary<string, object>();
                                    tempObjDict.Add("v_message_key", GarviTro.BLL.BossManagerment.BossManager.Instance.getMessageID());
                                    if(PublicVariables.CurrentShiftModel != null)
                                    {
                                        tempObjDict.Add("i_shift_pk", PublicVariables.CurrentShiftModel.pk);
                                    }
                                    tempObjDict.Add("v_dd_no", tempOrder.v_no);
                                    tempObjDict.Add("i_dd_type", "0");
                                    tempObjDict.Add("i_room_state", "0");
                                    tempObjDict.Add("v_room_no", RoomDataModel.v_no);
                                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.BossUpdateOrderInfo(QuaviNex.Common.JsonHelper.ToJson(tempObjDict));
                                }
                            }
                            break;
                        case PatternType.HandPattern://手牌
                            if(HandDataModel != null)
                            {
                                // The hand total uses three parts and leaves out the guest and kt
                                // room parts that the room case adds. Example: item money 50 plus
                                // 116 gives 166; with room money 200 and service money 10,
                                // f_dd_money is 376.
                                HandDataModel.f_sp_money += money;
                                HandDataModel.f_dd_money = HandDataModel.f_sp_money + HandDataModel.f_fwf_money + HandDataModel.f_room_money;
                                GarviTro.BLL.BaseDataManagement.HandManager.Instance.UpdateHand(HandDataModel);
                                //单据
                                var tempOrder = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(HandDataModel.v_dd_no);
                                // Unlike the room case, the order's item money is incremented by
                                // this row instead of copied, and the order total is rebuilt from
                                // the order's own three fields.
                                tempOrder.f_items_money += money;
                                tempOrder.f_room_money = HandDataModel.f_room_money;
                                tempOrder.f_fwf_money = HandDataModel.f_fwf_money;
                                tempOrder.f_money = tempOrder.f_items_money + tempOrder.f_room_money + tempOrder.f_fwf_money;
                                GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdateBillOrderData(tempOrder);
                            }
                            break;
                    }
                }
                // Reached when every checked entry had a quantity of zero or less, or when none
                // was checked. Nothing was posted or printed, and saveFlag stays false.
                if(prestoreItems.Count == 0)
                {
                    MessageBoxHelper.ShowNotificationDialog("无选中的项目！", "提示");
                    return;
                }
                Dictionary<string, object> tempDict = new Dictionary<string, object>();
                // The bill number comes from the first row. Every row took it from the same
                // record, so it holds for the whole batch.
                tempDict.Add("v_bills_no", prestoreItems.FirstOrDefault().v_bills_no);
                tempDict.Add("BillsList", prestoreItems.ToList());
                tempDict.Add("IsReprint", true);
                // The same JSON goes to two print calls. The third call gets a separate dictionary
                // that carries the bill number under i_pk, with b_is_only set to false.
                ElmeVia.Modules.PrintManagerHelper.PrintManager.BeAlonePrint(QuaviNex.Common.JsonHelper.ToJson(tempDict));
                ElmeVia.Modules.PrintManagerHelper.PrintManager.GoodTypePrint(QuaviNex.Common.JsonHelper.ToJson(tempDict));
                Dictionary<string, object> tempRequestDict = new Dictionary<string, object>();
                tempRequestDict.Add("i_pk", prestoreItems.FirstOrDefault().v_bills_no);
                tempRequestDict.Add("list", prestoreItems.ToList());
                tempRequestDict.Add("b_is_only", false);
                tempRequestDict.Add("IsReprint", true);
                ElmeVia.Modules.PrintManagerHelper.PrintManager.FrontUpClockPrint(QuaviNex.Common.JsonHelper.ToJson(tempRequestDict));
                MessageBoxHelper.ShowNotificationDialog("保存成功", "提示");
            }
            else
            {
                //选择服务                
                selectAllProductInfos = new List<SelectAllProductInfoModel>();
                foreach(SelectAllProductInfoModel mm in tempAllProductInfoList)
                {
                    if(!mm.ServerModel.IsChecked)
                        continue;
                    selectAllProductInfos.Add(mm);
                }
            }
            // Both modes reach this point after their work.
            saveFlag = true;
            Close();
        }
        #endregion
        #region
        /// <summary>
        /// 商品类别切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeGoodsType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            // Every category change hides the detail box and rebuilds the view from the master
            // list.
            TreeViewModel goodTypeModel = (TreeViewModel)treeGoodsType.SelectedItem;
            if (goodTypeModel == null)
                return;
            groupBoxServer.Visibility = Visibility.Collapsed;
            //表示服务
            if (goodTypeModel.ItemType == 2)
            {
                // Synthetic ItemType 2 nodes filter by Type 2 alone.
                AllProductInfoList = tempAllProductInfoList.Where(m => m.ServerModel.Type == goodTypeModel.ItemType).ToList();
            }
            else
            {
                List<string> tempTypeNoList = new List<string>();
                // Otherwise the node's number and all its descendants' numbers are collected, and
                // an entry must match one of them and have a Type equal to the node's ItemType.
                // Example: picking goods node A with children B and C shows the Type 1 entries
                // whose TypeNo is A, B or C. Categories skipped when the tree was built are never
                // collected, so their products do not appear.
                tempTypeNoList = GetNodeTypeNo(goodTypeModel, tempTypeNoList);
                AllProductInfoList = tempAllProductInfoList.Where(m => tempTypeNoList.Contains(m.ServerModel.TypeNo) && m.ServerModel.Type == goodTypeModel.ItemType).ToList();
            }
        }
        /// <summary>
        /// 获取当前树形节点下的所有类别编号
        /// </summary>
        /// <param name="treeNode"></param>
        /// <returns></returns>
        private List<string> GetNodeTypeNo(TreeViewModel treeNode, List<string> str)
        {
            // A pre-order walk that appends into the list passed in and returns that same list. A
            // leaf adds only its own number.
            str.Add(treeNode.No);
            if (treeNode.ChildList != null && treeNode.ChildList.Count > 0)
            {
                foreach (TreeViewModel childTreeNode in treeNode.ChildList)
                {
                    GetNodeTypeNo(childTreeNode, str);
                }
            }
            return str;
        }
        /// <summary>
        /// 搜索框回车选中第一项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtItemSize_KeyDown(object sender, KeyEventArgs e)
        {

            // Enter selects the first visible entry without changing any check. An empty view
            // leaves the selection as it is.
            if (e.Key == Key.Return)
            {
                if (AllProductInfoList == null || AllProductInfoList.Count == 0)
                {
                    return;
                }
                SelectProductInfoModel = AllProductInfoList.FirstOrDefault();
            }
        }


        #endregion

        private void TxtSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Matches against the whole master list, not the current category. The key is tried as
            // typed on the number, name, short code and bar codes, and upper-cased on the short
            // code only. Contains is case-sensitive, so "ab" finds short code "AB1" only through
            // the upper-cased key.
            string searchKey = txtSearch.Text.Trim();
            string nsearchKey = searchKey.ToUpper();
            if (!string.IsNullOrEmpty(searchKey))
            {
                AllProductInfoList = tempAllProductInfoList.Where(m => m.ServerModel.No.Contains(searchKey)
                                         || m.ServerModel.Name.Contains(searchKey)
                                         || m.ServerModel.ShortCode.Contains(searchKey)
                                         || m.ServerModel.ShortCode.Contains(nsearchKey)
                                         || m.ServerModel.BarCodes.Contains(searchKey)
                                    ).ToList();
            }
            // A blank key leaves the view as it was. Either way, the first item is selected when
            // the view is not empty, and the box is cleared for the next search.
            if (AllProductInfoList != null && AllProductInfoList.Count > 0)
            {
                listBoxsGoods.SelectedIndex = 0;
            }
            txtSearch.Text = "";
        }

        #region 选中项目想关操作
        //人员添加
        private void TzxTextBoxExNum_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in TzxEditStaffEmpNo resolves a technician from EmpModelList by v_no, v_name
            // or v_job_card, taking the first match. A match moves focus to save; a miss shows a
            // message and refocuses the box. Enter is marked handled either way.
            if (e.Key == Key.Return)
            {
                if (SelectProductInfoModel == null)
                    return;
                string staffNo = TzxEditStaffEmpNo.InputValue.Trim();
                GarviTro.emp_staff_info staff = SelectProductInfoModel.EmpModelList.FirstOrDefault(m => m.v_no == staffNo || m.v_name == staffNo || m.v_job_card == staffNo);
                if (staff != null)
                {
                    SelectProductInfoModel.EmpModel = staff;
                    Keyboard.Focus(tzxButtonSave);
                }
                else
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show("当前编号找不到服务员", "提示");
                    Keyboard.Focus(TzxEditStaffEmpNo);
                }
                e.Handled = true;
            }
        }
        private void TzxTextBoxExNum_LostFocus(object sender, RoutedEventArgs e)
        {
            // Runs the same technician lookup when the box loses focus. Blank input is ignored,
            // and a miss keeps the previous EmpModel.
            if (SelectProductInfoModel == null)
                return;
            string staffNo = TzxEditStaffEmpNo.InputValue.Trim();
            if (String.IsNullOrEmpty(staffNo)) return;
            GarviTro.emp_staff_info staff = SelectProductInfoModel.EmpModelList.FirstOrDefault(m => m.v_no == staffNo || m.v_name == staffNo || m.v_job_card == staffNo);
            if (staff == null)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("当前编号找不到服务员", "提示");
            }
            else
                SelectProductInfoModel.EmpModel = staff;

        }

        private void Chk_Header_Checked(object sender, RoutedEventArgs e)
        {
            // The check box's Tag carries the loaded product. Only services go on, and the detail
            // box opens for the master entry with the same service pk.
            CheckBox checkBox = e.Source as CheckBox;
            if (checkBox.Tag != null)
            {
                GarviTro.base_server_item_info tempbaseServerItemInfo = null;
                tempbaseServerItemInfo = (checkBox.Tag as AllProductInfoModel).Productinfo as GarviTro.base_server_item_info;
                if (tempbaseServerItemInfo == null)
                    return;
                // Looks up the entry by service pk. Non-service entries are skipped.
                SelectAllProductInfoModel tempAllProductInfoModel = tempAllProductInfoList.FirstOrDefault(m => m.ServerModel.Productinfo is GarviTro.base_server_item_info && (m.ServerModel.Productinfo as GarviTro.base_server_item_info).pk == tempbaseServerItemInfo.pk);
                groupBoxServer.Visibility = Visibility.Visible;
                groupBoxServer.Header = tempbaseServerItemInfo.v_name;
                // Becomes null when no master entry matches, which the later handlers test for.
                SelectProductInfoModel = tempAllProductInfoModel;
            }
            // The event is marked handled unless the product was not a service, so in those cases
            // it goes no further.
            e.Handled = true;
        }


        private void GroupBoxButtonQXX_Click(object sender, RoutedEventArgs e)
        {
            // Only hides the detail box; the checks and choices on the entry stay as they are.
            groupBoxServer.Visibility = Visibility.Collapsed;

        }


        private void listBoxsGoods_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Flips IsChecked on whatever SelectProductInfoModel holds when the selection changes,
            // so each change toggles that entry. A null selection only hides the detail box.
            groupBoxServer.Visibility = Visibility.Collapsed;
            if (SelectProductInfoModel != null && SelectProductInfoModel.ServerModel != null)
            {
                if (SelectProductInfoModel.ServerModel.IsChecked)
                {
                    SelectProductInfoModel.ServerModel.IsChecked = false;
                }
                else
                {
                    SelectProductInfoModel.ServerModel.IsChecked = true;
                }
            }

        }


        private void WrapPanel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The panel's Tag carries the loaded product. Services and goods are toggled through
            // their master entries, found by pk among the Type 0 and Type 1 entries respectively.
            WrapPanel tempComboBox = sender as WrapPanel;
            if (tempComboBox != null)
            {
                GarviTro.base_server_item_info tempbaseItem = null;
                tempbaseItem = (tempComboBox.Tag as AllProductInfoModel).Productinfo as GarviTro.base_server_item_info;
                if (tempbaseItem != null)
                {
                    SelectAllProductInfoModel info = tempAllProductInfoList.FirstOrDefault(m => m.ServerModel.Type == 0 && (m.ServerModel.Productinfo as GarviTro.base_server_item_info).pk == tempbaseItem.pk);
                    if (info != null)
                    {
                        // Unchecking hides the detail box only in posting mode. Checking shows all
                        // four detail panels in posting mode and sets the header in both modes.
                        if (info.ServerModel.IsChecked)
                        {
                            info.ServerModel.IsChecked = false;
                            if (m_ComeType == ComeType.XiaoFeiRuZhang)
                            {
                                groupBoxServer.Visibility = Visibility.Collapsed;
                            }
                        }
                        else
                        {
                            info.ServerModel.IsChecked = true;
                            if (m_ComeType == ComeType.XiaoFeiRuZhang)
                            {
                                groupBoxServer.Visibility = Visibility.Visible;
                                wpStaff.Visibility = Visibility.Visible;
                                wpClockType.Visibility = Visibility.Visible;
                                wpRemake.Visibility = Visibility.Visible;
                                wpTime.Visibility = Visibility.Visible;
                            }
                            groupBoxServer.Header = info.ServerModel.Name;
                        }

                        // The radio buttons are set from the entry's flags in the order IsCheckLZ,
                        // IsCheckDZ, IsCheckJZ, IsCheckCALL, IsCheckXZ, and this also runs after
                        // an uncheck. Fresh entries show the IsCheckLZ button.
                        if (info.IsCheckLZ)
                        {
                            radioButtonLZ.IsChecked = true;
                        }
                        else if (info.IsCheckDZ)
                        {
                            radioButtonHandDZ.IsChecked = true;
                        }
                        else if (info.IsCheckJZ)
                        {
                            radioButtonHandJZ.IsChecked = true;
                        }
                        else if (info.IsCheckCALL)
                        {
                            radioButtonHandCALLZ.IsChecked = true;
                        }
                        else if (info.IsCheckXZ)
                        {
                            radioButtonHandXZ.IsChecked = true;
                        }
                    }
                }
                else
                {
                    GarviTro.base_goods_info tempGoodInfo = (tempComboBox.Tag as AllProductInfoModel).Productinfo as GarviTro.base_goods_info;
                    if (tempGoodInfo != null)
                    {
                        // Goods toggles show the box in every mode but hide the staff and clock
                        // type panels, so only the remark and time panels remain.
                        SelectAllProductInfoModel info = tempAllProductInfoList.FirstOrDefault(m => m.ServerModel.Type == 1 && m.ServerModel.Productinfo is GarviTro.base_goods_info && (m.ServerModel.Productinfo as GarviTro.base_goods_info).pk == tempGoodInfo.pk);
                        if (info != null)
                        {
                            if (info.ServerModel.IsChecked)
                            {
                                info.ServerModel.IsChecked = false;
                                groupBoxServer.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                info.ServerModel.IsChecked = true;
                                groupBoxServer.Visibility = Visibility.Visible;
                                wpStaff.Visibility = Visibility.Collapsed;
                                wpClockType.Visibility = Visibility.Collapsed;
                                wpRemake.Visibility = Visibility.Visible;
                                wpTime.Visibility = Visibility.Visible;
                                groupBoxServer.Header = info.ServerModel.Name;
                            }
                        }
                    }
                }
            }
        }

        //轮钟
        private void radioButtonLZ_Checked(object sender, RoutedEventArgs e)
        {

            // Each radio handler finds the Type 0 master entry whose service pk equals that of
            // SelectProductInfoModel, then sets or clears one flag. The Unchecked handler clears
            // the flag, so the flag follows the button. When nothing is selected, nothing changes.
            if (SelectProductInfoModel == null)
                return;
            SelectAllProductInfoModel tempModel = tempAllProductInfoList.FirstOrDefault(m => m.ServerModel.Type == 0 && (m.ServerModel.Productinfo as GarviTro.base_server_item_info).pk == (SelectProductInfoModel.ServerModel.Productinfo as GarviTro.base_server_item_info).pk);
            if (tempModel != null)
            {
                tempModel.IsCheckLZ = true;
            }
        }

        private void radioButtonLZ_Unchecked(object sender, RoutedEventArgs e)
        {
            if (SelectProductInfoModel == null)
                return;
            // Clearing IsCheckLZ is what lets another flag win in confirm, since IsCheckLZ starts
            // true and is tested first.
            SelectAllProductInfoModel tempModel = tempAllProductInfoList.FirstOrDefault(m => m.ServerModel.Type == 0 && (m.ServerModel.Productinfo as GarviTro.base_server_item_info).pk == (SelectProductInfoModel.ServerModel.Productinfo as GarviTro.base_server_item_info).pk);
            if (tempModel != null)
            {
                tempModel.IsCheckLZ = false;
            }

        }
        //点钟
        private void radioButtonDZ_Checked(object sender, RoutedEventArgs e)
        {
            if (SelectProductInfoModel == null)
                return;
            // Sets IsCheckDZ, which confirm tests second, after IsCheckLZ.
            SelectAllProductInfoModel tempModel = tempAllProductInfoList.FirstOrDefault(m => m.ServerModel.Type == 0 && (m.ServerModel.Productinfo as GarviTro.base_server_item_info).pk == (SelectProductInfoModel.ServerModel.Productinfo as GarviTro.base_server_item_info).pk);
            if (tempModel != null)
            {
                tempModel.IsCheckDZ = true;
            }
        }

        private void radioButtonDZ_Unchecked(object sender, RoutedEventArgs e)
        {
            if (SelectProductInfoModel == null)
                return;
            // Clearing IsCheckDZ matters because confirm takes the first true flag, so a stale
            // flag earlier in the order would win.
            SelectAllProductInfoModel tempModel = tempAllProductInfoList.FirstOrDefault(m => m.ServerModel.Type == 0 && (m.ServerModel.Productinfo as GarviTro.base_server_item_info).pk == (SelectProductInfoModel.ServerModel.Productinfo as GarviTro.base_server_item_info).pk);
            if (tempModel != null)
            {
                tempModel.IsCheckDZ = false;
            }
        }

        private void radioButtonJZ_Checked(object sender, RoutedEventArgs e)
        {
            if (SelectProductInfoModel == null)
                return;
            // Sets IsCheckJZ, which confirm tests last and the click handler restores third.
            SelectAllProductInfoModel tempModel = tempAllProductInfoList.FirstOrDefault(m => m.ServerModel.Type == 0 && (m.ServerModel.Productinfo as GarviTro.base_server_item_info).pk == (SelectProductInfoModel.ServerModel.Productinfo as GarviTro.base_server_item_info).pk);
            if (tempModel != null)
            {
                tempModel.IsCheckJZ = true;
            }
        }

        private void radioButtonJZ_Unchecked(object sender, RoutedEventArgs e)
        {
            if (SelectProductInfoModel == null)
                return;
            SelectAllProductInfoModel tempModel = tempAllProductInfoList.FirstOrDefault(m => m.ServerModel.Type == 0 && (m.ServerModel.Productinfo as GarviTro.base_server_item_info).pk == (SelectProductInfoModel.ServerModel.Productinfo as GarviTro.base_server_item_info).pk);
            if (tempModel != null)
            {
                tempModel.IsCheckJZ = false;
            }

        }

        private void radioButtonCALLZ_Checked(object sender, RoutedEventArgs e)
        {
            if (SelectProductInfoModel == null)
                return;
            // Sets IsCheckCALL, which confirm tests before IsCheckXZ and IsCheckJZ.
            SelectAllProductInfoModel tempModel = tempAllProductInfoList.FirstOrDefault(m => m.ServerModel.Type == 0 && (m.ServerModel.Productinfo as GarviTro.base_server_item_info).pk == (SelectProductInfoModel.ServerModel.Productinfo as GarviTro.base_server_item_info).pk);
            if (tempModel != null)
            {
                tempModel.IsCheckCALL = true;
            }
        }

        private void radioButtonCALLZ_Unchecked(object sender, RoutedEventArgs e)
        {
            if (SelectProductInfoModel == null)
                return;
            SelectAllProductInfoModel tempModel = tempAllProductInfoList.FirstOrDefault(m => m.ServerModel.Type == 0 && (m.ServerModel.Productinfo as GarviTro.base_server_item_info).pk == (SelectProductInfoModel.ServerModel.Productinfo as GarviTro.base_server_item_info).pk);
            if (tempModel != null)
            {
                tempModel.IsCheckCALL = false;
            }

        }

        private void radioButtonXZ_Checked(object sender, RoutedEventArgs e)
        {
            if (SelectProductInfoModel == null)
                return;
            // Sets IsCheckXZ, which confirm tests fifth.
            SelectAllProductInfoModel tempModel = tempAllProductInfoList.FirstOrDefault(m => m.ServerModel.Type == 0 && (m.ServerModel.Productinfo as GarviTro.base_server_item_info).pk == (SelectProductInfoModel.ServerModel.Productinfo as GarviTro.base_server_item_info).pk);
            if (tempModel != null)
            {
                tempModel.IsCheckXZ = true;
            }
        }

        private void radioButtonXZ_Unchecked(object sender, RoutedEventArgs e)
        {
            if (SelectProductInfoModel == null)
                return;
            // Clears IsCheckXZ when its button is unchecked, so confirm no longer picks the
            // IsCheckXZ column set for this entry.
            SelectAllProductInfoModel tempModel = tempAllProductInfoList.FirstOrDefault(m => m.ServerModel.Type == 0 && (m.ServerModel.Productinfo as GarviTro.base_server_item_info).pk == (SelectProductInfoModel.ServerModel.Productinfo as GarviTro.base_server_item_info).pk);
            if (tempModel != null)
            {
                tempModel.IsCheckXZ = false;
            }
        }
        #endregion
    }
}
