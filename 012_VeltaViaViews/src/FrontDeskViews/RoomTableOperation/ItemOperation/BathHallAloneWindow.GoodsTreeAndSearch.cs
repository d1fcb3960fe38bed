/*
 * Builds the goods-category tree and the product search for the bath-hall ordering window, and
 * turns the chosen product into a bill line. The tree starts from a category whose parent number
 * is "10000" and recurses through children by parent number. When IsDetermineActive is 1 and
 * GoodsTypeList is set, only categories whose pk is in that list are kept. A search fills
 * AllProductInfoModelList from _allProductInfoList and sets IsSelectAddProductInfoModelList;
 * pressing Enter then puts the first result in ProductInfoModel and goes through
 * lbGoods_MouseLeftButtonUp to AddGoodsInList. AddGoodsInList fills a bill_prestore_item from
 * ProductInfoModel, an optional coupon, the current user, device settings and the room or hand-tag
 * context, then passes it to loadParameter.
 */
using NAudio.Wave;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using GarviTro.BLL.EmployeeManagement;
using GarviTro;

using GarviTro.BLL.GoodsManagement;
using System.Media;
using FenteTia.Controls.ListBoxs;
using FenteTia.Controls.TextBoxs;
using GarviTro.BLL.BillsManagement;
using BribeRo;
using FenteTia.Controls.Buttons;
using VeltaVia.Modules.ClockRowRulesManager;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.StaticVariables;
using Newtonsoft.Json;
using QuaviNex.Log;
using ElmeVia.Modules.HandManagers;
using FenteTia.Template;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Models.Model;
using VeltaVia.Views.FrontDeskViews.DoubleScreen;
using SoftVersionType = GarviTro.VersionManager.SoftVersionType;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// BathHallAloneWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BathHallAloneWindow : WindowBase
    {
        /// <summary>
        /// Adds at most one root node to GoodsTypeTreeLists. The first type list is used only to
        /// find the root, the first category with parent number "10000". The second list is passed
        /// whole to AddGoodTypeChild for child lookups. If there is no such category, nothing is
        /// added.
        /// </summary>
        private void treeViewGoodsType_Loaded()
        {
            try
            {
                var tempData = GoodsManagement.Instance.GetGoodsTypeModelList().Where(t => t.v_parent_no == "10000").FirstOrDefault();
                var bigGoodTypeList = GoodsManagement.Instance.GetGoodsTypeModelList();
                if (tempData != null)
                {
                    TreeViewModel temp = new TreeViewModel();
                    temp.Name = tempData.v_name;
                    temp.No = tempData.v_no;
                    temp.Pk = tempData.pk;
                    temp.TreeMode = tempData;
                    temp.ItemType = 1;
                    temp.ChildList = new ObservableCollection<TreeViewModel>();
                    // With filtering on, a root whose pk is not in GoodsTypeList makes the method
                    // return before anything is added, so the tree stays empty even when some
                    // child categories are allowed. A null GoodsTypeList turns filtering off.
                    if (IsDetermineActive == 1)
                    {
                        if (GoodsTypeList != null)
                        {
                            if (!GoodsTypeList.Contains(tempData.pk.ToString()))
                            {
                                return;
                            }
                        }
                    }
                    // The whole subtree is attached to the root before the root goes into the
                    // bound collection.
                    AddGoodTypeChild(tempData, bigGoodTypeList, temp);
                    GoodsTypeTreeLists.Add(temp);
                    // Selects the first entry of GoodsTypeTreeLists, which is the new root only if
                    // the collection was empty beforehand.
                    GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;

                }


            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the outer
                // message; the full exception object is logged as well.
                var innerMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "treeViewGoodsType_Loaded报错：" + innerMessage, ex);
            }

        }

        /// <summary>
        /// Depth-first recursion: a category's children are the entries whose v_parent_no equals
        /// its v_no, and the full list is scanned again for every node. A child skipped by the
        /// GoodsTypeList filter is never recursed into, so its whole subtree is dropped even if its
        /// descendants are in the list.
        /// </summary>
        void AddGoodTypeChild(base_goods_type goodTypeData, List<base_goods_type> bigGoodTypeList, TreeViewModel myTree)
        {
            var resultTempData = bigGoodTypeList.Where(t => t.v_parent_no == goodTypeData.v_no).ToList();
            foreach (var item in resultTempData)
            {
                if (IsDetermineActive == 1)
                {
                    if (GoodsTypeList != null)
                    {
                        if (!GoodsTypeList.Contains(item.pk.ToString()))
                        {
                            continue;
                        }
                    }
                }
                // Child nodes get the same fields as the root, with ItemType 1 marking a category
                // node and an empty ChildList ready for the recursive call.
                TreeViewModel newTive = new TreeViewModel();
                newTive.Name = item.v_name;
                newTive.No = item.v_no;
                newTive.Pk = item.pk;
                newTive.ItemType = 1;
                newTive.TreeMode = item;
                newTive.ChildList = new ObservableCollection<TreeViewModel>();
                myTree.ChildList.Add(newTive);
                AddGoodTypeChild(item, bigGoodTypeList, newTive);
            }
        }

        private void treeViewGoodsType_DoubleClick(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
        }

        /// <summary>
        /// Collects the v_no of a node and of all its descendants in pre-order into re, which is
        /// both filled and returned. Example: root "A" with children "B" (which has child "C") and
        /// "D" gives A, B, C, D.
        /// </summary>
        private List<string> GetDataList(TreeViewModel tivm, List<string> re)
        {
            re.Add(tivm.No);
            if (tivm.ChildList != null && tivm.ChildList.Count > 0)
            {
                foreach (var item in tivm.ChildList)
                {
                    GetDataList(item, re);
                }
            }
            return re;
        }

        /// <summary>
        /// Name is matched against the trimmed input as typed, while ShortCode and BarCodes are
        /// matched against its upper-case copy. So input "abc" matches a short code containing
        /// "ABC", but a name only if the name contains "abc" in that exact case.
        /// </summary>
        private void txbSeach_Search(object sender, SearchEventArgs e)
        {
            var inputData = txtSearch.Text.Trim();

            var inputDataUp = inputData.ToUpper();

            // If the input is empty after trimming, the current result list is left as it is, but
            // the selection step below still runs on it.
            if (!string.IsNullOrEmpty(inputData))
            {
                var sourceList = _allProductInfoList.Where(t => t.Name.Contains(inputData) ||
                                                                t.ShortCode.Contains(inputDataUp) ||
                                                                t.BarCodes.Contains(inputDataUp)).ToList();
                if (sourceList != null)
                {
                    // Results are sorted by ShotNum in ascending order.
                    sourceList = sourceList.OrderBy(t => t.ShotNum).ToList();
                }
                // Assigns a new collection instead of clearing the old one, so anything bound to
                // AllProductInfoModelList gets the whole new result set.
                AllProductInfoModelList = new ObservableCollection<AllProductInfoModel>(sourceList);
            }

            // Highlights the first result and sets the flag that lets the next Enter press add it.
            if (AllProductInfoModelList != null && AllProductInfoModelList.Count > 0)
            {
                listBoxsGoods.SelectedIndex = 0;
                IsSelectAddProductInfoModelList = true;
            }
            txtSearch.GetFocus();
        }

        /// <summary>
        /// On every Enter, ProductInfoModel becomes the first search result. The product is added
        /// only while IsSelectAddProductInfoModelList is set, and the flag is cleared right after,
        /// so repeated Enter presses add at most one item per search.
        /// </summary>
        private void txbSeach_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                if (AllProductInfoModelList == null || AllProductInfoModelList.Count == 0)
                    return;
                ProductInfoModel = AllProductInfoModelList.FirstOrDefault();

                if (IsSelectAddProductInfoModelList)
                {
                    // Null sender and arguments are fine here because the handler reads only
                    // ProductInfoModel.
                    lbGoods_MouseLeftButtonUp(null, null);
                    IsSelectAddProductInfoModelList = false;
                }
            }
        }

        private void lbGoods_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (ProductInfoModel != null)
            {
                AddGoodsInList(null);
            }
        }

        /// <summary>
        /// 添加商品或项目到账单界面
        /// </summary>
        /// <param name="couponItem"></param>
        private void AddGoodsInList(bill_coupon_verification_record couponItem = null)
        {
            // Every call adds a single unit; count feeds f_amount below.
            int count = 1;

            // If JudgeOperation returns false, the method stops before any setting is read or any
            // item is built.
            if (!JudgeOperation())
                return;

            if (ProductInfoModel == null)
                return;

            // Device settings come back as strings, and the value "1" turns each of the three
            // flags used below on.
            is_server_staff = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_table_is_server_staff);

            BeAloneWindow.InitializeOrderImageSource(ProductInfoModel);

            base_goods_info goodsInfo = null;
            base_server_item_info serverModel = null;
            string i_default_commission_staff = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_default_commission_staff);
            string default_commission_personnel = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_default_commission_personnel);
            // i_item_list_type is "1" for goods and service items and "2" for packages. For any
            // other product type it stays unset, and then the room and hand branches skip the
            // lookup of the bill's marketing employee.
            var isPrestoreItem = new bill_prestore_item();
            isPrestoreItem.i_item_classify = ProductInfoModel.Type;
            if (ProductInfoModel.Productinfo is base_goods_info)
            {
                goodsInfo = ProductInfoModel.Productinfo as base_goods_info;
                isPrestoreItem.i_item_pk = goodsInfo.pk;
                isPrestoreItem.v_danwei_name = goodsInfo.v_unit_name;
                isPrestoreItem.i_item_list_type = "1";
                if (is_server_staff == "1" || default_commission_personnel == "1")
                {
                    // The commission amount comes from the cached goods model with the same pk,
                    // not from goodsInfo itself.
                    base_goods_info goodsInfo1 = CommodityManger.AllGoodsModels.FirstOrDefault(x => x.pk == goodsInfo.pk);
                    isPrestoreItem.f_salesman_money = goodsInfo1.f_txy_tc_money;
                }
                // The default staff member's pk, number and name are stored as strings in the
                // no-specify-guest fields.
                if (i_default_commission_staff == "1" && _staffInfo != null)
                {
                    isPrestoreItem.v_no_specify_guest_pk = _staffInfo.pk.ToString();
                    isPrestoreItem.v_no_specify_guest_no = _staffInfo.v_no.ToString();
                    isPrestoreItem.v_no_specify_guest_name = _staffInfo.v_name.ToString();
                }


            }
            else if (ProductInfoModel.Productinfo is base_server_item_info)
            {
                // Service items also carry their duration and the flags and time for the clock and
                // marketing features.
                serverModel = ProductInfoModel.Productinfo as base_server_item_info;
                isPrestoreItem.i_item_pk = serverModel.pk;
                isPrestoreItem.i_service_duration = serverModel.i_duration;
                isPrestoreItem.v_danwei_name = serverModel.v_unit_name;

                //快钩：提点使用+营销
                isPrestoreItem.i_kq_dstx = serverModel.i_kq_dstx;
                isPrestoreItem.i_kq_yybb = serverModel.i_kq_yybb;
                isPrestoreItem.i_dstx_time = serverModel.i_dstx_time;
                isPrestoreItem.i_item_list_type = "1"; //快钩列表类型

                if ((is_server_staff == "1" || default_commission_personnel == "1") && goodsInfo != null)
                {
                    base_goods_info goodsInfo1 = CommodityManger.AllGoodsModels.FirstOrDefault(x => x.pk == goodsInfo.pk);
                    isPrestoreItem.f_salesman_money = goodsInfo1.f_txy_tc_money;
                }

            }
            else if (ProductInfoModel.Productinfo is sale_package_data)
            {
                var saleData = ProductInfoModel.Productinfo as sale_package_data;
                isPrestoreItem.i_item_pk = saleData.pk;
                isPrestoreItem.i_item_list_type = "2";
            }

            isPrestoreItem.v_item_no = ProductInfoModel.No;
            isPrestoreItem.v_item_name = ProductInfoModel.Name;
            isPrestoreItem.v_item_type_no = ProductInfoModel.TypeNo;
            isPrestoreItem.v_item_type_name = ProductInfoModel.TypeName;
            isPrestoreItem.f_price = ProductInfoModel.Price;
            isPrestoreItem.f_modify_price = ProductInfoModel.Price;
            isPrestoreItem.f_amount = count;
            isPrestoreItem.f_total_money = ProductInfoModel.Price;
            // A coupon replaces the charged price but not the list price. Example: Price 100 with
            // a coupon face value of 80 gives f_price 100, f_modify_price 80 and f_total_money 80.
            if (couponItem != null)
            {
                isPrestoreItem.f_modify_price = couponItem.f_quanmian_money;
                isPrestoreItem.f_total_money = couponItem.f_quanmian_money;
                isPrestoreItem.v_trade_no = couponItem.v_trade_no;
            }

            isPrestoreItem.i_operator_pk = PublicVariables.CurrentUser.pk;
            isPrestoreItem.v_operator_name = PublicVariables.CurrentUser.v_name;
            isPrestoreItem.i_op_status = 0;
            isPrestoreItem.i_pay_status = 0;
            isPrestoreItem.i_status = 0; //正常状态
            // Both timestamps are taken from the local clock at the time the item is added.
            isPrestoreItem.t_create_time = DateTime.Now;
            isPrestoreItem.t_dc_time = DateTime.Now;

            isPrestoreItem.v_assistant_code = ProductInfoModel.BarCodes;
            isPrestoreItem.v_pinyin_code = ProductInfoModel.ShortCode;
            // A new GUID on every call gives each added row its own key, even when the same
            // product is added twice.
            isPrestoreItem.v_dishes_key = Guid.NewGuid().ToString(); //模糊查询key
            // The bill, room and salesman fields come from the room record or the hand-tag record,
            // depending on how the window was opened.
            switch (_patternType)
            {
                //开台界面
                case PatternType.RoomPattern:
                    isPrestoreItem.v_bills_no = _roomInfo.v_dd_no;
                    isPrestoreItem.v_room_no = _roomInfo.v_no;
                    isPrestoreItem.v_room_name = _roomInfo.v_name;
                    // A null technician flag counts as not a technician, so such staff are not set
                    // as salesman.
                    if (default_commission_personnel == "1" && _staffInfo != null)//该设置用于 消费页面是否显示所属员工列
                    {
                        if (_staffInfo.i_txy_flag.GetValueOrDefault() == 1) //是否为技师
                        {
                            isPrestoreItem.i_salesman_pk = _staffInfo.pk;
                            isPrestoreItem.v_salesman_name = _staffInfo.v_name;
                            isPrestoreItem.v_salesman_no = _staffInfo.v_no;
                        }
                    }

                    //追加提成人
                    if (is_server_staff == "1" && isPrestoreItem.i_item_list_type == "1")
                    {
                        //1、查询单据中的营销
                        var billOrderData = BillsManager.Instance.GetBillOrderDataModel(_roomInfo.v_dd_no);
                        // If the bill has a marketing employee flagged as a technician, that
                        // employee overwrites the salesman set just above, so the bill's marketer
                        // wins over the default staff. A null flag compares unequal to 1.
                        if (billOrderData != null && billOrderData.i_yx_pk.HasValue)
                        {
                            //营销
                            var yxIno = EmployeeManager.Instance.GetEmployeeInfoModel((int)billOrderData.i_yx_pk);
                            if (yxIno != null && yxIno.i_txy_flag == 1)
                            {
                                isPrestoreItem.i_salesman_pk = billOrderData.i_yx_pk;
                                isPrestoreItem.v_salesman_name = yxIno.v_name;
                                isPrestoreItem.v_salesman_no = yxIno.v_no;
                            }
                        }
                    }

                    break;
                //手牌界面
                case PatternType.HandPattern:
                    // A hand tag has its own room number and name, and its own number and name go
                    // into the v_sp_* fields.
                    isPrestoreItem.v_bills_no = _handInfo.v_dd_no;
                    isPrestoreItem.v_room_no = _handInfo.v_room_no;
                    isPrestoreItem.v_room_name = _handInfo.v_room_name;
                    isPrestoreItem.v_sp_no = _handInfo.v_no;
                    isPrestoreItem.v_sp_name = _handInfo.v_name;


                    //自动追加提成人
                    if (default_commission_personnel == "1" && _staffInfo != null)
                    {
                        if (_staffInfo.i_txy_flag.GetValueOrDefault() == 1)
                        {
                            isPrestoreItem.i_salesman_pk = _staffInfo.pk;
                            isPrestoreItem.v_salesman_name = _staffInfo.v_name;
                            isPrestoreItem.v_salesman_no = _staffInfo.v_no;
                        }
                    }
                    // The same rule as in the room case: the bill's marketing technician, when
                    // present, replaces the default staff salesman.
                    if (is_server_staff == "1" && isPrestoreItem.i_item_list_type == "1")
                    {
                        //1、查询单据中的营销
                        var billOrderData = BillsManager.Instance.GetBillOrderDataModel(_handInfo.v_dd_no);
                        if (billOrderData != null && billOrderData.i_yx_pk.HasValue)
                        {
                            //营销
                            var yxIno = EmployeeManager.Instance.GetEmployeeInfoModel((int)billOrderData.i_yx_pk);
                            if (yxIno != null)
                            {
                                if (yxIno.i_txy_flag.GetValueOrDefault() == 1)
                                {
                                    isPrestoreItem.i_salesman_pk = billOrderData.i_yx_pk;
                                    isPrestoreItem.v_salesman_name = yxIno.v_name;
                                    isPrestoreItem.v_salesman_no = yxIno.v_no;
                                }
                            }
                        }
                    }
                    break;
            }

            // The order number always equals the bill number. It stays null if _patternType matches
            // neither case.
            isPrestoreItem.v_order_no = isPrestoreItem.v_bills_no;
            bool IsAddBeAloneWindowEx = false;
            // A false result from loadParameter sets IsAddBeAloneWindowEx, and a true result
            // clears it.
            bool result = loadParameter(isPrestoreItem);

            if (!result)
            {
                IsAddBeAloneWindowEx = true;
            }
            else
            {
                IsAddBeAloneWindowEx = false;
            }
            // For service items only, the flag is worked out again. It ends up true when
            // i_select_emp is 1 and either the item has no clock-row rules, or it has rules, the
            // version is Ultimate or Enterprise and i_new_or_old_Order is "1". Example: rules
            // exist but the setting is "0", so the flag is false.
            if (IsAddBeAloneWindowEx && serverModel != null && isPrestoreItem != null)
            {
                // The service branch above set i_item_pk from serverModel.pk, so Value has a value
                // here.
                bool HasClockRules = ClockRowRulesManagment.HasClockRowRules(isPrestoreItem.i_item_pk.Value);
                if (!HasClockRules && serverModel.i_select_emp == 1)
                {
                    IsAddBeAloneWindowEx = true;
                }
                else
                {
                    IsAddBeAloneWindowEx = false;
                }
                var IsProgrammIngAndByFOPSField = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_new_or_old_Order);
                if ((PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.Ultimate || PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.Enterprise)
                    && HasClockRules && IsProgrammIngAndByFOPSField == "1" && serverModel.i_select_emp == 1)
                {
                    IsAddBeAloneWindowEx = true;
                }
            }

            // At Background priority, the queued action runs only after pending higher-priority
            // dispatcher work such as input and layout.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
            }));
        }
    }
}
