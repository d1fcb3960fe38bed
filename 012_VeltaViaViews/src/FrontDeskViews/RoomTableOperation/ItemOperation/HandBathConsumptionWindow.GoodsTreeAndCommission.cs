/*
 * Builds a category tree from the cached item types, filters the window's product list by the
 * selected node or by a search key, and turns the chosen product into a bill_prestore_item before
 * closing the window. LoadGoodsType picks one top-level category as the root, and a recursive
 * builder attaches each category whose v_parent_no equals its parent's v_no. When _StyleCode is 1,
 * categories missing from _rightCodes are dropped. Selecting a node collects its number and every
 * descendant's number, and the matching products are loaded into AllProductInfoModelList on the
 * dispatcher. A double-click fills the new line from the product, the device settings and the
 * current room or hand card, then passes it to loadParameter and closes the window.
 */
using NAudio.Wave;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.Labels;
using FenteTia.Controls.ListBoxs;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.ClockRowRulesManager;
using ElmeVia.Models.Model;
using GarviTro.BLL;
using FenteTia.Controls.Buttons;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// HandBathConsumptionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HandBathConsumptionWindow : WindowBase
    {
        #region 加载树

        /// <summary>
        /// 根据商品小类名称进行加载
        /// </summary>
        private void LoadGoodsType()
        {
            try
            {
                // Only the first category with the top grade whose pk is not 2 becomes the root,
                // so any other top-level category never appears in the tree.
                var mainProducts = CommodityManger.AllItemTypes.Where(r => r.i_level == (int)GoodsTypeGradeEnum.大类 && r.pk != 2).FirstOrDefault();

                //获取要素及其子类
                List<base_goods_type> childeGoods = CommodityManger.AllItemTypes;

                // With no matching root, GoodsTypeTreeLists stays as it was and no node is
                // selected.
                if (mainProducts != null)
                {
                    TreeViewModel child = new TreeViewModel();
                    child.Name = mainProducts.v_name;
                    child.No = mainProducts.v_no;
                    child.Pk = mainProducts.pk;
                    child.TreeMode = mainProducts;
                    // The builders give 1 to nodes built by bingGooodsTypeTree and 0 to nodes
                    // built by bingGoodsTypeChildTree. The selection handler treats 2 as a
                    // separate branch, but neither builder here sets it.
                    child.ItemType = 1;

                    // ChildList must exist before recursion so children can be added, and so
                    // ToGetNoByList can walk it later without a null check failing.
                    child.ChildList = new ObservableCollection<TreeViewModel>();

                    // When _StyleCode is 1 and _rightCodes is set, only categories whose pk string
                    // is in that list are shown. If the root itself is not listed, the method
                    // returns before anything is added, and the tree stays empty.
                    if (_StyleCode == 1)
                    {
                        if (_rightCodes != null)
                        {
                            if (!_rightCodes.Contains(mainProducts.pk.ToString()))
                            {
                                return;
                            }
                        }
                    }

                    // The whole cached list is passed to every level, and each call filters it
                    // again for direct children. Cost therefore grows with the number of nodes
                    // times the list length.
                    bingGooodsTypeTree(mainProducts, childeGoods, child);

                    // The root is added only after its whole subtree is built, so the bound tree
                    // receives one complete node.
                    GoodsTypeTreeLists.Add(child);

                    //默认选中
                    GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }

        }

        /// <summary>
        /// 递归获取子类(普通节点)
        /// </summary>
        /// <param name="item"></param>
        /// <param name="trueChindList"></param>
        /// <param name="childTree"></param>
        private void bingGoodsTypeChildTree(base_goods_type item, List<base_goods_type> trueChindList, TreeViewModel childTree)
        {
            // Same walk as bingGooodsTypeTree except that each node gets ItemType 0. The children
            // are the entries whose v_parent_no equals this node's v_no, kept in the order of
            // trueChindList.
            var childrenList = trueChindList.Where(r => r.v_parent_no == item.v_no).ToList();
            foreach (var child in childrenList)
            {
                if (_StyleCode == 1)
                {
                    if (_rightCodes != null)
                    {
                        // Recursion runs only for nodes that were added, so a category left out of
                        // _rightCodes hides its whole subtree, even descendants that are listed.
                        if (!_rightCodes.Contains(child.pk.ToString()))
                        {
                            continue;
                        }
                    }
                }

                TreeViewModel trueChild = new TreeViewModel();
                trueChild.Name = child.v_name;
                trueChild.No = child.v_no;
                trueChild.Pk = child.pk;
                trueChild.ItemType = 0;
                trueChild.TreeMode = child;
                trueChild.ChildList = new ObservableCollection<TreeViewModel>();

                childTree.ChildList.Add(trueChild);

                // The walk is depth-first: a child is attached before its own children are looked
                // up.
                bingGoodsTypeChildTree(child, trueChindList, trueChild);
            }
        }

        /// <summary>
        /// 递归获取子类
        /// </summary>
        /// <param name="item"></param>
        /// <param name="trueChindList"></param>
        /// <param name="childTree"></param>
        private void bingGooodsTypeTree(base_goods_type item, List<base_goods_type> trueChindList, TreeViewModel childTree)
        {
            //查找对应的二级分类下的儿子（二级）
            var childrenList = trueChindList.Where(r => r.v_parent_no == item.v_no).ToList();
            // Every child is attached with ItemType 1 at every depth.
            foreach (var child in childrenList)
            {


                if (_StyleCode == 1)
                {
                    if (_rightCodes != null)
                    {
                        // As in the plain-node builder, a skipped category takes all its
                        // descendants with it.
                        if (!_rightCodes.Contains(child.pk.ToString()))
                        {
                             continue;
                        }
                    }
                }

                TreeViewModel trueChild = new TreeViewModel();
                trueChild.Name = child.v_name;
                trueChild.No = child.v_no;
                trueChild.Pk = child.pk;
                trueChild.ItemType = 1;
                trueChild.TreeMode = child;
                trueChild.ChildList = new ObservableCollection<TreeViewModel>();

                childTree.ChildList.Add(trueChild);

                // The recursion ends at categories that no entry names as a parent.
                bingGooodsTypeTree(child, trueChindList, trueChild);
            }
        }

        #endregion

        #region 获取数据

        /// <summary>
        /// 树切换事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeGoodsType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

            // With no selection, the product list is left unchanged.
            if (treeGoodsType.SelectedItem == null)
            {
                return;
            }

            TreeViewModel model = (TreeViewModel)treeGoodsType.SelectedItem;

            // A type-2 node lists the products whose Type is 3 instead of filtering by category
            // numbers.
            if(model.ItemType == 2)
            {
                #region 套餐

                var allList = _mixProductInfoModelList.Where(r => r.Type == 3).ToList();

                // ToList never returns null, so this check always passes and the sort always runs.
                if (allList != null)
                {
                    // OrderBy is stable, so products with equal ShotNum keep their order from
                    // _mixProductInfoModelList.
                    allList = allList.OrderBy(r => r.ShotNum).ToList();
                }

                // Registers a lock object so WPF can follow changes to the collection. A new lock
                // object is created on every selection change.
                BindingOperations.EnableCollectionSynchronization(AllProductInfoModelList, new object());

                // The refill is queued at Background priority, so the handler returns before the
                // list changes and the update runs after pending input and rendering.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                {
                    // Only a type-2 node numbered "0" refreshes the list. For any other type-2
                    // node the queued action does nothing, and the previous products stay.
                    if (Equals(model.No, "0"))
                    {
                        AllProductInfoModelList.Clear();
                        if (allList != null)
                        {
                            for (int i = 0; i < allList.Count; i++)
                            {
                                AllProductInfoModelList.Add(allList[i]);
                            }
                        }

                        return;
                    }
                }));

                #endregion
            }
            else
            {
                //处理树形的普通查询（未找到多字段筛选方法）
                List<string> lis_no = new List<string>();

                //先把自己及所有子级的编号拿取来
                lis_no = ToGetNoByList(model, lis_no);

                // Example: a node "01" with children "0101" and "0102" gives lis_no
                // {"01","0101","0102"}, so products of all three categories are shown.
                var allList = _mixProductInfoModelList.Where(r => lis_no.Contains(r.TypeNo)).ToList();

                if (allList != null)
                {
                    allList = allList.OrderBy(r => r.ShotNum).ToList();
                }

                BindingOperations.EnableCollectionSynchronization(AllProductInfoModelList, new object());

                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                {
                    // Clearing and re-adding keeps the same collection instance, whereas the
                    // search handler assigns a new one.
                    AllProductInfoModelList.Clear();
                    if (allList != null)
                    {
                        for (int i = 0; i < allList.Count; i++)
                        {
                            AllProductInfoModelList.Add(allList[i]);
                        }
                    }

                    
                }));

            }
        }

        /// <summary>
        /// 将数结构的编号放集合
        /// </summary>
        /// <param name="child"></param>
        /// <param name="lis_no"></param>
        private List<string> ToGetNoByList(TreeViewModel child, List<string> lis_no)
        {
            //将自己的编号放进去
            lis_no.Add(child.No);

            //查找对应的二级分类下的儿子（二级）
            if (child.ChildList != null && child.ChildList.Count > 0)
            {
                // The walk is pre-order, parent before children. The same list is appended
                // throughout and returned, and duplicates are not removed.
                foreach (var itemChild in child.ChildList)
                {
                    ToGetNoByList(itemChild, lis_no);
                }
            }

            // Returns the list that was passed in, so the caller's list and the result are one
            // object.
            return lis_no;
        }


        /// <summary>
        /// 输入框改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSearch_SerachEvent(object sender, SearchEventArgs e)
        {
            //模糊查找
            string key = txtSearch.Text.Trim().ToUpper();
            string warnbbb = key.ToUpper();

            // An empty or blank key leaves the current product list as it is; it does not restore
            // all products.
            if (!string.IsNullOrEmpty(key))
            {
                // The key is upper-cased, so name and barcode matches are case-sensitive against
                // upper case: "ab" matches a name "XAB" but not "xab". The number must equal the
                // key exactly, and ShortCode is upper-cased before comparing.
                var allList = _mixProductInfoModelList.Where(w => w.Name.Contains(key) || w.No == key || (w.ShortCode != null && w.ShortCode.ToUpper().Contains(warnbbb)) || (w.BarCodes != null && w.BarCodes.Contains(key))).ToList();

                if (allList != null)
                {
                    allList = allList.OrderBy(r => r.ShotNum).ToList();
                }
                // Assigns a new collection instead of clearing the existing one, so even zero
                // matches replace the list with an empty one.
                AllProductInfoModelList = new ObservableCollection<AllProductInfoModel>(allList);
            }


            // A single match is selected at once so that a scanned barcode can be picked without a
            // click. m_goodsTypeAutoSelected records that this automatic selection happened.
            if (AllProductInfoModelList.Count == 1)
            {
                // This check sits outside the key test, so it also fires on an empty search when
                // the current list holds one product.
                listBoxsGoods.SelectedIndex = 0;

                m_goodsTypeAutoSelected = true;
            }
        }

        /// <summary>
        /// 商品项的添加
        /// </summary>
        /// <param name="recordModel"></param>
        private void AddOrEditOperatoCommData_Click(bill_coupon_verification_record recordModel = null)
        {
            // The quantity is fixed at 1, which is why f_total_money is set to the unit price
            // below.
            int yl_quantity = 1;
            // If JudgeOperation fails, nothing is built and the window stays open.
            if (JudgeOperation() == false)
            {
                return;
            }
            //传过来的商品项
            AllProductInfoModel _model = ProductInfoModel;

            if (_model == null)
            {
                return;
            }

            // Device settings come back as strings, and the features below are enabled only when a
            // value is exactly "1".
            string isSalesman= FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_default_commission_staff);

            string isYj = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_default_commission_personnel);

 

            m_openTableIsServerStaff = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_table_is_server_staff);

            base_goods_info trueModel = null;
            //设置消费项
            bill_prestore_item itemsModel = new bill_prestore_item();

            itemsModel.i_item_classify = _model.Type;

            base_server_item_info serverModel = null;

            // The runtime type of Productinfo picks the branch: goods, service item or package.
            // Any other type leaves i_item_pk and i_item_list_type unset.
            if (_model.Productinfo is base_goods_info)
            {
                trueModel = _model.Productinfo as base_goods_info;

                itemsModel.i_item_pk = trueModel.pk;

                itemsModel.v_danwei_name = trueModel.v_unit_name;


                itemsModel.i_item_list_type = ((int)PackageItemTypeEnum.正常商品).ToString();


                // For goods, f_salesman_money is taken from the cached goods model with the same
                // pk.
                if (m_openTableIsServerStaff == "1" || isYj == "1")
                {
                    //获取商品信息
                    var item = CommodityManger.AllGoodsModels.FirstOrDefault(r => r.pk == trueModel.pk);

                    itemsModel.f_salesman_money = item.f_txy_tc_money;

                }

                // The default-commission setting copies the current employee into the
                // v_no_specify_guest fields, but only for goods.
                if (isSalesman == "1" && m_CurrentEmpModel != null)
                {
                    itemsModel.v_no_specify_guest_pk = m_CurrentEmpModel.pk.ToString();
                    itemsModel.v_no_specify_guest_no = m_CurrentEmpModel.v_no.ToString();
                    itemsModel.v_no_specify_guest_name = m_CurrentEmpModel.v_name.ToString();

                }

            }
            else if (_model.Productinfo is base_server_item_info)
            {
                // Service items also carry duration and the i_kq_dstx, i_kq_yybb and i_dstx_time
                // values, copied unchanged from the service model.
                serverModel = _model.Productinfo as base_server_item_info;

                itemsModel.i_item_pk = serverModel.pk;

                itemsModel.i_service_duration = serverModel.i_duration;

                itemsModel.v_danwei_name = serverModel.v_unit_name;

                itemsModel.i_kq_dstx = serverModel.i_kq_dstx;

                itemsModel.i_kq_yybb = serverModel.i_kq_yybb;

                itemsModel.i_dstx_time = serverModel.i_dstx_time;


                itemsModel.i_item_list_type = ((int)PackageItemTypeEnum.正常商品).ToString();

                if ((m_openTableIsServerStaff == "1" || isYj == "1") && trueModel != null)
                {
                    //获取商品信息
                    var item = CommodityManger.AllGoodsModels.FirstOrDefault(r => r.pk == trueModel.pk);

                    itemsModel.f_salesman_money = item.f_txy_tc_money;
                }
            }

            else if (_model.Productinfo is sale_package_data)
            {
                sale_package_data pagcModel = _model.Productinfo as sale_package_data;

                itemsModel.i_item_pk = pagcModel.pk;

                // Packages get a different list type, so the order-based salesperson lookup below,
                // which needs the normal type, skips them.
                itemsModel.i_item_list_type = ((int)PackageItemTypeEnum.套外套餐).ToString();
            }

            itemsModel.i_discount = 100;

            // These common fields come from the list entry, not from Productinfo, so they apply to
            // all three branches.
            itemsModel.v_item_no = _model.No;

            itemsModel.v_item_name = _model.Name;

            itemsModel.v_item_type_no = _model.TypeNo;

            itemsModel.v_item_type_name = _model.TypeName;

            itemsModel.f_price = _model.Price;

            itemsModel.f_modify_price = _model.Price;

            itemsModel.f_amount = yl_quantity;

            itemsModel.f_total_money = _model.Price;
            // A coupon record overrides the charged amount but not f_price. For example, price 88
            // with f_quanmian_money 50 gives f_price 88, f_modify_price 50 and f_total_money 50.
            if (recordModel != null)
            {
                itemsModel.f_modify_price = recordModel.f_quanmian_money;

                itemsModel.f_total_money = recordModel.f_quanmian_money;

                itemsModel.v_trade_no = recordModel.v_trade_no;
            }
            

            itemsModel.i_operator_pk = PublicVariables.CurrentUser.pk;//操作员

            itemsModel.v_operator_name = PublicVariables.CurrentUser.v_name;//操作员

            itemsModel.i_op_status = 0;

            itemsModel.i_pay_status = 0;

            itemsModel.i_status = 0;

            itemsModel.t_create_time = DateTime.Now;

            itemsModel.t_dc_time = DateTime.Now;

            itemsModel.v_assistant_code = _model.BarCodes;

            itemsModel.v_pinyin_code = _model.ShortCode;

            // A new Guid per call means adding the same product twice gives two lines with
            // distinct keys.
            itemsModel.v_dishes_key = Guid.NewGuid().ToString();

            // The window's pattern decides where the bill and room come from. For any other
            // pattern these fields stay unset, so v_order_no below is null.
            switch (m_PatternType)
            {
                case PatternType.RoomPattern://房台开单
                    itemsModel.v_bills_no = m_CurrentRoomModel.v_dd_no;

                    itemsModel.v_room_no = m_CurrentRoomModel.v_no;

                    itemsModel.v_room_name = m_CurrentRoomModel.v_name;

                    // The current employee becomes the salesperson first. The order lookup below
                    // may replace them.
                    if (isYj == "1" && m_CurrentEmpModel != null)
                    {
                        itemsModel.i_salesman_pk = m_CurrentEmpModel.pk;

                        itemsModel.v_salesman_name = m_CurrentEmpModel.v_name;

                        itemsModel.v_salesman_no = m_CurrentEmpModel.v_no;
                    }



                    // When the server-staff setting is on, the salesperson recorded on the bill
                    // order replaces the current employee for normal items. The replacement
                    // happens only if that employee record is found.
                    if (m_openTableIsServerStaff == "1" && itemsModel.i_item_list_type == ((int)PackageItemTypeEnum.正常商品).ToString())
                    {
                        bill_order_data orderinfo = BillsManager.Instance.GetBillOrderDataModel(m_CurrentRoomModel.v_dd_no);

                        if (orderinfo != null && orderinfo.i_yx_pk.HasValue)
                        {
                            // An order without a salesperson pk keeps the current employee.
                            emp_staff_info empModel = EmployeeManager.Instance.GetEmployeeInfoModel(orderinfo.i_yx_pk.Value);

                            if (empModel != null)
                            {
                                itemsModel.i_salesman_pk = orderinfo.i_yx_pk;

                                itemsModel.v_salesman_name = empModel.v_name;

                                itemsModel.v_salesman_no = empModel.v_no;
                            }
                        }
                    }


                    break;
                case PatternType.HandPattern://手牌开单

                    // For a hand card the room comes from the card itself, and the card's own
                    // number and name are added.
                    itemsModel.v_bills_no = m_CurrentHnadModel.v_dd_no;

                    itemsModel.v_room_no = m_CurrentHnadModel.v_room_no;

                    itemsModel.v_room_name = m_CurrentHnadModel.v_room_name;

                    itemsModel.v_sp_no = m_CurrentHnadModel.v_no;

                    itemsModel.v_sp_name = m_CurrentHnadModel.v_name;

                    if (isYj == "1" && m_CurrentEmpModel != null)
                    {

                        itemsModel.i_salesman_pk = m_CurrentEmpModel.pk;

                        itemsModel.v_salesman_name = m_CurrentEmpModel.v_name;

                        itemsModel.v_salesman_no = m_CurrentEmpModel.v_no;
                    }

                    // The same order-based override as for rooms, keyed by the hand card's order
                    // number.
                    if (m_openTableIsServerStaff == "1" && itemsModel.i_item_list_type == ((int)PackageItemTypeEnum.正常商品).ToString())
                    {
                        bill_order_data orderinfo = BillsManager.Instance.GetBillOrderDataModel(m_CurrentHnadModel.v_dd_no);

                        if (orderinfo != null && orderinfo.i_yx_pk.HasValue)
                        {
                            emp_staff_info empModel = EmployeeManager.Instance.GetEmployeeInfoModel(orderinfo.i_yx_pk.Value);

                            if (empModel != null)
                            {
                                itemsModel.i_salesman_pk = orderinfo.i_yx_pk;

                                itemsModel.v_salesman_name = empModel.v_name;

                                itemsModel.v_salesman_no = empModel.v_no;
                            }
                        }
                    }

                    break;
                default:
                    break;
            }



            // Set after the switch so it copies whichever bill number the pattern supplied.
            itemsModel.v_order_no = itemsModel.v_bills_no;

            bool flag = false;

            // flag ends up as the opposite of loadParameter's result.
            flag = loadParameter(itemsModel);

            if (flag == false)
            {
                flag = true;
            }
            else
            {
                flag = false;
            }

            
            // For service items, flag stays true only when the item has no clock-row rules and
            // requires choosing an employee (i_select_emp 1).
            if (flag && serverModel != null && itemsModel != null)
            {


                if (ClockRowRulesManagment.HasClockRowRules(itemsModel.i_item_pk.Value) == false && serverModel.i_select_emp == 1)
                {
                    flag = true;
                   
                }
                else
                {
                    flag = false;
                }
            }

            // Every call that gets past the early returns closes the window, queued on the
            // dispatcher after the current work.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
            {
               Close();
            }));
        }


        #endregion

        /// <summary>
        /// 扫码Enter事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Panel_KeyDown(object sender, KeyEventArgs e)
        {
            // Records when the last key arrived and moves focus to the search box, so scanner
            // input lands in the text box.
            _lastKeyInputTime = DateTime.Now;

            CloseTimeBack();

            txtSearch.GetFocus();
        }

        private void CloseTimeBack()
        {
            // _isKeyScanning makes the close task start only once, however many keys are pressed. It
            // is never reset here.
            if (_isKeyScanning == true)
            {
                // Later key presses return here, so only the first one starts the task.
                return;
            }

            _isKeyScanning = true;

            // CloseWindow runs on a pool thread and only queues Close on the dispatcher, without
            // checking _lastKeyInputTime. The window therefore closes soon after the first key
            // press is handled.
            Task.Factory.StartNew(CloseWindow);
        }

        private void CloseWindow()
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
            {
                // Close must run on the UI thread, so it is marshalled through the dispatcher
                // instead of being called from the task.
                this.Close();
            }));
        }

        /// <summary>
        /// 商品项的双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBoxsGoods_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click with no product selected does nothing. AddOrEditOperatoCommData_Click
            // checks for a selected product again.
            if (ProductInfoModel != null)
            {
                AddOrEditOperatoCommData_Click();
            }
        }
    }
}
