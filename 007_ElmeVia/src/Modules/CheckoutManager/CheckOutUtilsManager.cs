/*
 * Turns a checkout's unpaid prestore bill lines into display rows, each with prices, catalog flags
 * and default staff commission entries. loadCheckOutItem filters the lines and copies them into
 * the shared static m_itemModelList. It then runs AutoCombinePackages, which folds single lines
 * into auto-combined packages by tagging them "之一" and linking them through v_relevance_key to a
 * newly added package line. Commission entries come from StaffCommissionModelList, which sends
 * package member lines to the package detail amounts and other lines through calMemberIntegral to
 * the service or goods rules. CreatePackageItemStaffCommission reads m_itemModelList and
 * m_packageDetail, so loadCheckOutItem must have filled them for the same checkout before
 * commissions are built. calMemberIntegral calls LoadedParameter on every call, so the static
 * commission settings are reread from the database each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElmeVia.Modules.CheckoutManager
{
    using ElmeVia.Modules.ItemsManager;
    using ElmeVia.Modules.ParameterSetting;
    using ElmeVia.Models.Model;
    using GarviTro;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro.BLL.EmployeeManagement;
    using GarviTro.BLL.GoodsManagement;
    using GarviTro.BLL.MarketingProgramManagement;
    using GarviTro.Common;

    /// <summary>
    /// 结账工具类
    /// </summary>
    public class CheckOutUtilsManager
    {
        /// <summary>
        /// Working list of unpaid lines for the current checkout, set by loadCheckOutItem.
        /// AutoCombinePackages adds package lines to it and moves claimed member lines to its end.
        /// CreatePackageItemStaffCommission searches it for a member line's package line.
        /// </summary>
        public static List<bill_prestore_item> m_itemModelList;
        /// <summary>
        /// Package catalog snapshot, refreshed on every AutoCombinePackages call.
        /// </summary>
        public static List<sale_package_data> m_packageDataList;
        /// <summary>
        /// Package detail snapshot, refreshed with m_packageDataList;
        /// CreatePackageItemStaffCommission reads the per-state commission amounts of package
        /// members from it.
        /// </summary>
        public static List<sale_package_detail> m_packageDetail;
        /// <summary>
        /// Source of commission rules, loaded by LoadedParameter. 0 looks rules up by staff pk and
        /// other values by duty. For services, 2 skips the lookup, so the catalog defaults apply.
        /// </summary>
        public static int m_i_enabled_staff_or_Duty_commission;
        /// <summary>
        /// When nonzero and a member is present, calServeItemCommission takes the hk_ fields of the
        /// rule instead of the plain ones.
        /// </summary>
        private static int m_i_staff_commission_differentiate_divide_card;
        private static int m_i_staff_commission_cost_differentiate_divide_card;

        #region 点击结账按钮时需要执行的几个函数
        /// <summary>
        /// 生成展示所需相关信息
        /// </summary>
        /// <param name="itemModelList"></param>
        /// <param name="memModel"></param>
        /// <returns></returns>
        public static List<SellProductInfoModel> loadCheckOutItem(List<bill_prestore_item> itemModelList, mem_data memModel)
        {
            // Null or empty input returns this empty list early, and m_itemModelList keeps
            // whatever an earlier checkout left in it.
            List<SellProductInfoModel> SelectPinfo = new List<SellProductInfoModel>();
            if (itemModelList == null || itemModelList.Count == 0)
            {
                return SelectPinfo;
            }
            // Only lines with i_pay_status 0 go on. The new list shares the same line objects, so
            // changes made below to v_order_no and t_place_order_time, and the list type, total
            // and relevance key set by combining, are visible to the caller.
            itemModelList = itemModelList.Where(e => e.i_pay_status == 0).ToList();
            m_itemModelList = new List<bill_prestore_item>(itemModelList);
            // Combining runs before the loop, so the package lines it adds and the member lines it
            // rewrites both show up in the output rows.
            AutoCombinePackages(m_itemModelList);

            List<base_goods_info> goodsModelList = GoodsManagement.Instance.GetGoodsModelList();//加载商品
            List<base_server_item_info> serviceModelList = GoodsManagement.Instance.GetServiceItemModelList();//加载水牌
            List<sale_package_data> packageDataMLists = MarketingProgramManager.Instance.GetPackageDataModelList();//加载套餐
            List<base_goods_type> GoodTypeList = GoodsManagement.Instance.GetGoodsTypeModelList();

            // Staff choices for the commission selectors: an entry with v_no "50000" and a default
            // pk comes first, followed by the employees returned by
            // GetJSEmployeeInfoModelLists(0).
            List<emp_staff_info> m_StaffModelLists = new List<emp_staff_info>();
            emp_staff_info NoSpecificEmp = new emp_staff_info();
            NoSpecificEmp.v_no = "50000";
            m_StaffModelLists.Add(NoSpecificEmp);
            m_StaffModelLists.AddRange(EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0));

            // Comma-separated list of type pks compared against each item's i_type_pk. A null
            // setting leaves str_Type null, which counts as no type listed.
            string ref_Items_type = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_reduction_Items_type_show);
            string[] str_Type = null;
            if (ref_Items_type != null)
            {
                str_Type = ref_Items_type.Split(',');
            }

            // Only the value 1 has an effect below: it clears IsReductionOvertime for items whose
            // type pk is not listed.
            string b = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_Over_Time_way_type);

            int _free_entry_Over_Time_way_type = b.ConvertStringToInt();

            base_goods_type goodType;
            SellProductInfoModel info;
            // Iterates the combined list, so generated package lines get rows too.
            foreach (var model in m_itemModelList)
            {
                info = new SellProductInfoModel();
                info.PrestoreItem = model;
                #region 非常重要
                // Nullable fields read with .Value throw InvalidOperationException when the line
                // has no value for them.
                info.Pk = model.i_item_pk.Value;
                info.Name = model.v_item_name;
                info.StrRoomNo = model.v_room_no;
                info.StrRoomName = model.v_room_name;

                #region 有房无住店客

                info.StrHandName = model.v_sp_name;
                info.StrHandNo = model.v_sp_no;
                info.vDdNo = model.v_bills_no;

                #endregion
                info.IsPassageGate = model.i_passage_gate_item == 1 ? true : false;
                info.SalesmanPk = model.i_salesman_pk.Value;
                info.SalesmanName = model.v_salesman_name;
                info.SalesmanNo = model.v_salesman_no;
                info.SalesmanMoney = model.f_salesman_money.Value;
                info.AddClock = model.i_add_clock_flag.Value;
                // Uses the place-order time when present and falls back to the creation time.
                info.LdDateTime = model.t_place_order_time == null ? model.t_create_time.Value : model.t_place_order_time.Value;
                info.v_place_name = model.v_operator_name;
                info.i_place_pk = model.i_operator_pk.Value;



                #region 免入免超
                // Catalog flags depend on the classify: 0 looks up the service list, 1 the goods
                // list and 2 the package list. A missing catalog entry or any other classify
                // leaves the row's flags at their defaults.
                if (model.i_item_classify != null)
                {
                    switch (model.i_item_classify)
                    {
                        case 0:
                            var server = serviceModelList.FirstOrDefault(e => e.pk == model.i_item_pk);
                            if (server != null)
                            {
                                info.IsJoinTickets = server.i_derate_tickets_flag.Value;
                                // Example: with the setting "3,7" and way type 1, a service of
                                // type 5 gets IsReductionOvertime false, while a type-7 service
                                // keeps its default.
                                if (str_Type == null || !str_Type.Contains(server.i_type_pk.ToString()))
                                {
                                    if (_free_entry_Over_Time_way_type == 1)
                                    {
                                        info.IsReductionOvertime = false;
                                    }
                                }
                                if (server.i_zdxf == 1)
                                {
                                    info.IsZDXF = true;
                                }
                                if (server.i_mem_zsmoney == 1)
                                {
                                    info.IsMemZsMoney = true;
                                }
                                else
                                {
                                    info.IsMemZsMoney = false;
                                }

                            }
                            break;
                        case 1:
                            var goods = goodsModelList.FirstOrDefault(e => e.pk == model.i_item_pk);
                            if (goods != null)
                            {
                                info.IsJoinTickets = goods.i_derate_tickets_flag.Value;
                                if (str_Type == null || !str_Type.Contains(goods.i_type_pk.ToString()))
                                {
                                    if (_free_entry_Over_Time_way_type == 1)
                                    {
                                        info.IsReductionOvertime = false;
                                    }
                                }
                                if (goods.i_zdxf == 1)
                                {
                                    info.IsZDXF = true;
                                }
                                if (goods.i_mem_zsmoney == 1)
                                {
                                    info.IsMemZsMoney = true;
                                }
                                else
                                {
                                    info.IsMemZsMoney = false;
                                }
                            }
                            break;
                        case 2:
                            // Package rows take only IsZDXF and IsJoinTickets. The
                            // overtime-reduction and member-money flags are not touched.
                            var package = packageDataMLists.FirstOrDefault(e => e.pk == model.i_item_pk);

                            if (package != null)
                            {
                                if (package.i_zdxf == 1)
                                {
                                    info.IsZDXF = true;
                                }
                                info.IsJoinTickets = package.i_jm_tickets.Value;
                            }
                            break;
                    }
                }
                #endregion

                #region 套餐项名称添加前缀
                // Prefixes the display name with the list-type word unless the stored name already
                // contains it.
                if ((model.i_item_list_type == "对应") && (!model.v_item_name.Contains("对应")))
                {
                    info.Name = "对应" + model.v_item_name;
                }
                else if ((model.i_item_list_type == "之一") && (!model.v_item_name.Contains("之一")))
                {
                    info.Name = "之一" + model.v_item_name;
                }
                #endregion

                #region 水牌订单良单显示
                // The status prefix is built from model.v_item_name, so a status-2 or status-1
                // line loses any "对应"/"之一" prefix set just above.
                if (model.i_status == 2 && (!model.v_item_name.Contains("良单")))
                {
                    info.Name = "良单" + model.v_item_name;
                }
                else if (model.i_status == 1 && (!model.v_item_name.Contains("劣单")))
                {
                    info.Name = "劣单" + model.v_item_name;
                }
                #endregion

                #region 改价后的标准价格
                // 标准价格需要特殊处理
                var changePrice = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_change_price_not_youhui);
                // With that setting and no member, the standard price shown is the modified price.
                // Otherwise MrPrice keeps the list price f_price. Price always starts from the
                // modified price.
                if (changePrice == "对应" && memModel == null)
                {
                    info.MrPrice = model.f_modify_price.Value;
                    info.Price = model.f_modify_price.Value;
                }
                else
                {
                    info.MrPrice = model.f_price.Value;
                    info.Price = model.f_modify_price.Value;
                }
                #endregion
                // A line with i_ydc 2 shows zero prices. The member price check runs afterwards,
                // so a positive f_member_price still sets Price.
                if (model.i_ydc == 2)
                {
                    info.MrPrice = 0;
                    info.Price = 0;
                }

                info.HandWork = model.v_hand_no;
                if (model.f_member_price != null && model.f_member_price > 0)
                {
                    info.Price = model.f_member_price.Value;
                }
                // A null discount reads as 100 and a null integral as 0.
                info.Discount = model.i_discount ?? 100;
                info.Integral = model.f_item_integral ?? 0;
                info.Tickets = model.i_ydc.Value;
                var _info = new AllProductInfoModel();
                info.SelectAllProductInfo = _info;
                info.SelectAllProductInfo.No = model.v_item_no;
                info.SelectAllProductInfo.Price = model.f_price.Value;
                info.SelectAllProductInfo.Name = model.v_item_name;
                info.SelectAllProductInfo.type = model.i_item_classify.Value;
                // Productinfo holds the full catalog model for classify 0, 1 or 2; any other
                // classify leaves it unset.
                if (info.SelectAllProductInfo.type == 0)
                {
                    info.SelectAllProductInfo.Productinfo = GoodsManagement.Instance.GetServiceItemModel(model.i_item_pk.Value);
                }
                else if (info.SelectAllProductInfo.type == 1)
                {
                    info.SelectAllProductInfo.Productinfo = GoodsManagement.Instance.GetGoodsModel(model.i_item_pk.Value);
                }
                else if (info.SelectAllProductInfo.type == 2)
                {
                    info.SelectAllProductInfo.Productinfo = MarketingProgramManager.Instance.GetPackageDataModel(model.i_item_pk.Value);
                }
                info.Type = model.i_item_classify.Value;
                info.StrType = info.Type == 2 ? "活动" : info.Type == 0 ? "服务" : "商品";
                info.Guid = model.v_dishes_key;
                info.RelevanceGuid = model.v_relevance_key;
                #region 订单号为空时取流水号
                // This writes the bill number into the shared line object, not only into the row.
                if (string.IsNullOrEmpty(info.PrestoreItem.v_order_no))
                {
                    info.PrestoreItem.v_order_no = info.PrestoreItem.v_bills_no;
                }
                #endregion
                {
                    // i_item_list_type is text. Non-numeric values such as "之一" or "普通" fail
                    // TryParse and give 0, and a parsed value outside the int range makes
                    // Convert.ToInt32 throw OverflowException.
                    long item_list_type = 0;
                    long.TryParse(model.i_item_list_type, out item_list_type);
                    info.I_item_list_type = Convert.ToInt32(item_list_type);
                }
                info.Quantity = model.f_amount.Value;
                info.AfterDiscountPrice = model.f_total_money.Value;
                info.Status = model.i_status.Value;
                //设置默认佣金人员
                info.StrCommissionStaff = model.v_no_specify_guest_name + model.v_specify_guest_name +
                                           model.v_overtime_name + model.v_call_clock_name +
                                           model.v_select_clock_name + model.v_addbell_clock_name;
                // Commission entries are built for service and goods lines and for package member
                // lines, but not for status-1 lines. Package lines of classify 2 that are not "之一"
                // get none.
                if (model.i_item_classify == 0 || model.i_item_classify == 1 || model.i_item_list_type == "之一")
                {
                    if (model.i_status != 1)
                    {
                        info.CommissionStaffList = StaffCommissionModelList(model, m_StaffModelLists, memModel);
                    }
                }
                #endregion
                // The item type is matched on v_no and left unset when no type matches.
                goodType = GoodTypeList.FirstOrDefault(e => e.v_no == model.v_item_type_no);
                if (goodType != null)
                {
                    info.ItemType = goodType.pk;
                }
                // The fallback time is written back onto the shared line before it is read.
                if (model.t_place_order_time == null)
                {
                    model.t_place_order_time = model.t_create_time;
                }
                info.LuoDanTime = model.t_place_order_time.Value;

                SelectPinfo.Add(info);
            }
            return SelectPinfo;
        }
        #endregion

        /// <summary>
        /// 结账时自动组合套餐
        /// </summary>
        /// <param name="prestoreItemList"></param>
        private static void AutoCombinePackages(List<bill_prestore_item> prestoreItemList)
        {
            #region  找到所有的套餐出来
            // With nothing to combine, the package snapshots are not refreshed.
            if (prestoreItemList == null || prestoreItemList.Count == 0)
            {
                return;
            }
            m_packageDataList = MarketingProgramManager.Instance.GetPackageDataModelList();
            m_packageDetail = MarketingProgramManager.Instance.GetPackageDetailModelList();
            if (m_packageDataList == null || m_packageDataList.Count == 0)
            {
                return;
            }
            // Only packages with i_checkout_combination_flag 1 take part, in ascending
            // i_auto_combination_combo_number order, so lower numbers claim matching lines first.
            List<sale_package_data> allReadyPackedDataList = m_packageDataList.Where(n => n.i_checkout_combination_flag == 1).OrderBy(n => n.i_auto_combination_combo_number).ToList();
            List<sale_package_detail> packedDetaiList = null;
            var isChange = false;
            var step = 0;
            foreach (var sale in allReadyPackedDataList)
            {
                // Default details sort first, and null i_default values go last.
                packedDetaiList = m_packageDetail.Where(n => n.v_package_no == sale.v_no).OrderByDescending(n => n.i_default).ToList();
                if (packedDetaiList == null || packedDetaiList.Count == 0)
                {
                    continue;
                }
                // Each package is tried once per pass. A successful attempt turns the matched
                // lines into "之一" members, so they cannot match again.
                isChange = TryCombinePackage(packedDetaiList, prestoreItemList, sale);
                if (isChange)
                {
                    step++;
                }
            }
            // Any success in a pass starts another pass over the same list. This lets one package
            // combine again from leftover lines; for example, two sets of matching single lines
            // yield two package lines over two passes.
            if (step > 0)
            {
                AutoCombinePackages(prestoreItemList);
            }

            #endregion
        }

        /// <summary>
        /// 按套餐明细组合预存项
        /// </summary>
        /// <param name="packageDetailList"></param>
        /// <param name="prestoreItemList"></param>
        /// <param name="packageData"></param>
        /// <returns></returns>
        private static bool TryCombinePackage(List<sale_package_detail> packageDetailList, List<bill_prestore_item> prestoreItemList, sale_package_data packageData)
        {
            if (packageDetailList == null || packageDetailList.Count == 0 || prestoreItemList == null || prestoreItemList.Count == 0)
            {
                return false;
            }
            // Total detail count and default detail count, used below to bound the combo amount.
            var detaiListCount = packageDetailList.Count;
            var deaultCount = packageDetailList.Where(n => n.i_default == 1).ToList().Count;
            var comboAmount = 0;
            bill_prestore_item tempPrestoreItem = null;
            var haveCount = 0;
            // A null amount reads as 0.
            comboAmount = packageData.i_enabled_item_auto_combination_combo_amount ?? 0;
            #region 套餐可以组合一定的项数，这种情况，组合项数不能大于套餐包含的，且也不能小于默认项数

            // With partial combination on, the amount must lie between the default count and the
            // detail count. For example, with 5 details of which 2 are defaults, amounts 2 to 5 go
            // on and 1 or 6 return false. With it off, every detail must be found.
            if ((packageData.i_enabled_item_auto_combination_combo_flag ?? 0) == 1)
            {
                if (comboAmount < deaultCount)
                {
                    return false;
                }
                if (comboAmount > detaiListCount)
                {
                    return false;
                }
            }
            else
            {
                comboAmount = detaiListCount;
            }
            #endregion

            #region 默认项在本次加载的项中找不到，则直接退出
            tempPrestoreItem = null;
            haveCount = 0;
            // Counting pass: it only looks for matches and changes nothing, so a failure here
            // leaves the list untouched.
            foreach (var packed in packageDetailList)
            {
                // A line can fill a detail only if it has no trade number, status 0, list type
                // "普通" or null, the same classify and item pk, an amount of exactly 1, and i_ydc
                // other than 2 or 3. Lines with a quantity of 2 or more are never split to fill a
                // package.
                tempPrestoreItem = prestoreItemList.FirstOrDefault(n => string.IsNullOrEmpty(n.v_trade_no) && n.i_status == 0
                    && (n.i_item_list_type == "普通" || n.i_item_list_type == null)
                    && n.i_item_classify == packed.i_type && n.f_amount == 1
                    && n.i_item_pk == packed.i_good_pk && n.i_ydc != 2 && n.i_ydc != 3);
                if (tempPrestoreItem != null)
                {
                    haveCount++;
                    continue;
                }
                // A default detail without a matching line ends the attempt at once.
                if ((packed.i_default ?? 0) == 1)
                {
                    return false;
                }

            }
            #endregion
            #region 需组合的项数大于找到的项数，或小于一项，则退出
            // Example: with partial combination off, 3 details and 2 matches, 3 > 2 returns false.
            // With it on, an amount of 2 and 3 matches passes.
            if (comboAmount > haveCount || comboAmount < 1)
            {
                return false;
            }
            #endregion
            #region 组装剰下的套餐
            #region 生成一个空的项
            // The package line is built by AddPrestoreItem from packageData. Its bill, hand and
            // room fields are copied from the first line in the list.
            tempPrestoreItem = new bill_prestore_item();
            ItemsComManager.Instance.AddPrestoreItem(tempPrestoreItem, null, null, packageData, 1);
            tempPrestoreItem.i_op_status = 1;
            tempPrestoreItem.v_bills_no = prestoreItemList[0].v_bills_no;
            tempPrestoreItem.v_sp_no = prestoreItemList[0].v_sp_no;
            tempPrestoreItem.v_sp_name = prestoreItemList[0].v_sp_name;
            tempPrestoreItem.v_room_no = prestoreItemList[0].v_room_no;
            tempPrestoreItem.v_room_name = prestoreItemList[0].v_room_name;
            // The new line is added before members are claimed. Its v_dishes_key becomes each
            // member's v_relevance_key, which is the link CreatePackageItemStaffCommission follows
            // back.
            prestoreItemList.Add(tempPrestoreItem);
            var dishesKey = tempPrestoreItem.v_dishes_key;
            #endregion
            // Now counts claimed lines instead of found ones.
            haveCount = 0;

            foreach (var packed in packageDetailList)
            {
                // This filter matches the counting pass above, so every line counted there can be
                // claimed here.
                tempPrestoreItem = prestoreItemList.FirstOrDefault(n => string.IsNullOrEmpty(n.v_trade_no) && n.i_status == 0
                    && (n.i_item_list_type == "普通" || n.i_item_list_type == null)
                    && n.i_item_classify == packed.i_type && n.f_amount == 1
                    && n.i_item_pk == packed.i_good_pk && n.i_ydc != 2 && n.i_ydc != 3);
                if (tempPrestoreItem != null)
                {
                    haveCount++;
                    // When i_checkout_combination_type is 1, claiming stops once haveCount exceeds
                    // the configured amount. For example, with an amount of 2, the third match
                    // breaks out unclaimed. Other types claim a match for every detail.
                    if (packageData.i_checkout_combination_type == 1 && packageData.i_enabled_item_auto_combination_combo_amount < haveCount)
                    {
                        break;
                    }
                    // The claimed line is moved to the end of the list. Once it is tagged "之一" it
                    // fails the filter, so a later detail cannot claim it again.
                    prestoreItemList.Remove(tempPrestoreItem);
                    tempPrestoreItem.i_item_list_type = "之一";
                    // The member's total is zeroed so its price is carried by the package line.
                    tempPrestoreItem.f_total_money = 0;
                    tempPrestoreItem.v_relevance_key = dishesKey;
                    prestoreItemList.Add(tempPrestoreItem);
                }
            }
            #endregion
            return true;
        }
        /// <summary>
        /// 生成佣金数据
        /// </summary>
        /// <param name="itemModel"></param>
        /// <param name="m_StaffModelLists"></param>
        /// <param name="memModel"></param>
        /// <returns></returns>
        public static List<StaffCommissionModel> StaffCommissionModelList(bill_prestore_item itemModel, List<emp_staff_info> m_StaffModelLists, mem_data memModel)
        {
            // Walks six comma-separated pk fields, each mapped to a commission state: unspecified
            // 0, specified 1, overtime 2, call 3, select 4, add-bell 5. Blank parts are skipped,
            // so "12, 15,," gives entries for 12 and 15. A non-numeric part makes int.Parse throw
            // FormatException.
            List<StaffCommissionModel> sModel = new List<StaffCommissionModel>();

            StaffCommissionModel jbModel = null;
            if (!string.IsNullOrEmpty(itemModel.v_no_specify_guest_pk))
            {
                string[] pk = itemModel.v_no_specify_guest_pk.Split(',');
                foreach (string item in pk)
                {
                    var p = item.Trim();
                    if (string.IsNullOrWhiteSpace(p))
                    {
                        continue;
                    }
                    // Package member lines take amounts from the package detail. All other lines
                    // go through the catalog and commission rules.
                    if (itemModel.i_item_list_type == "之一")
                    { jbModel = CreatePackageItemStaffCommission(itemModel, int.Parse(p), 0, m_StaffModelLists); }
                    else
                    { jbModel = CreateStaffCommission(itemModel, int.Parse(p), 0, m_StaffModelLists, memModel); }

                    // A pk not found in the staff list yields null and is dropped.
                    if (jbModel != null)
                    {
                        sModel.Add(jbModel);
                    }
                }
            }
            // Specified-guest staff use state 1, which also sets IsAssignGuest.
            if (!string.IsNullOrEmpty(itemModel.v_specify_guest_pk))
            {
                string[] pk = itemModel.v_specify_guest_pk.Split(',');
                foreach (string item in pk)
                {
                    var p = item.Trim();
                    if (string.IsNullOrWhiteSpace(p))
                    {
                        continue;
                    }
                    if (itemModel.i_item_list_type == "之一")
                    { jbModel = CreatePackageItemStaffCommission(itemModel, int.Parse(p), 1, m_StaffModelLists); }
                    else
                    { jbModel = CreateStaffCommission(itemModel, int.Parse(p), 1, m_StaffModelLists, memModel); }

                    if (jbModel != null)
                    {
                        sModel.Add(jbModel);
                    }
                }
            }
            // Overtime staff use state 2.
            if (!string.IsNullOrEmpty(itemModel.v_overtime_pk))
            {
                string[] pk = itemModel.v_overtime_pk.Split(',');
                foreach (string item in pk)
                {
                    var p = item.Trim();
                    if (string.IsNullOrWhiteSpace(p))
                    {
                        continue;
                    }
                    if (itemModel.i_item_list_type == "之一")
                    { jbModel = CreatePackageItemStaffCommission(itemModel, int.Parse(p), 2, m_StaffModelLists); }
                    else
                    { jbModel = CreateStaffCommission(itemModel, int.Parse(p), 2, m_StaffModelLists, memModel); }

                    if (jbModel != null)
                    {
                        sModel.Add(jbModel);
                    }
                }
            }
            // Call-clock staff use state 3.
            if (!string.IsNullOrEmpty(itemModel.v_call_clock_pk))
            {
                string[] pk = itemModel.v_call_clock_pk.Split(',');
                foreach (string item in pk)
                {
                    var p = item.Trim();
                    if (string.IsNullOrWhiteSpace(p))
                    {
                        continue;
                    }
                    if (itemModel.i_item_list_type == "之一")
                    { jbModel = CreatePackageItemStaffCommission(itemModel, int.Parse(p), 3, m_StaffModelLists); }
                    else
                    { jbModel = CreateStaffCommission(itemModel, int.Parse(p), 3, m_StaffModelLists, memModel); }

                    if (jbModel != null)
                    {
                        sModel.Add(jbModel);
                    }
                }
            }
            // Select-clock staff use state 4.
            if (!string.IsNullOrEmpty(itemModel.v_select_clock_pk))
            {
                string[] pk = itemModel.v_select_clock_pk.Split(',');
                foreach (string item in pk)
                {
                    var p = item.Trim();
                    if (string.IsNullOrWhiteSpace(p))
                    {
                        continue;
                    }
                    if (itemModel.i_item_list_type == "之一")
                    { jbModel = CreatePackageItemStaffCommission(itemModel, int.Parse(p), 4, m_StaffModelLists); }
                    else
                    { jbModel = CreateStaffCommission(itemModel, int.Parse(p), 4, m_StaffModelLists, memModel); }

                    if (jbModel != null)
                    {
                        sModel.Add(jbModel);
                    }
                }
            }
            // Add-bell staff use state 5.
            if (!string.IsNullOrEmpty(itemModel.v_addbell_clock_pk))
            {
                string[] pk = itemModel.v_addbell_clock_pk.Split(',');
                foreach (string item in pk)
                {
                    var p = item.Trim();
                    if (string.IsNullOrWhiteSpace(p))
                    {
                        continue;
                    }
                    if (itemModel.i_item_list_type == "之一")
                    { jbModel = CreatePackageItemStaffCommission(itemModel, int.Parse(p), 5, m_StaffModelLists); }
                    else
                    { jbModel = CreateStaffCommission(itemModel, int.Parse(p), 5, m_StaffModelLists, memModel); }

                    if (jbModel != null)
                    {
                        sModel.Add(jbModel);
                    }
                }
            }
            return sModel;
        }

        /// <summary>
        /// 默认佣金方案及执行人
        /// </summary>
        /// <param name="itemModel"></param>
        /// <param name="staffPk"></param>
        /// <param name="commissionState"></param>
        /// <param name="staffList"></param>
        /// <param name="memModel"></param>
        /// <returns></returns>
        private static StaffCommissionModel CreateStaffCommission(bill_prestore_item itemModel, int staffPk, int commissionState, List<emp_staff_info> staffList, mem_data memModel)
        {
            StaffCommissionModel sModel = new StaffCommissionModel();
            // Each entry gets its own ObservableCollection holding the same staff objects.
            sModel.AllEmpStaffInfo = new System.Collections.ObjectModel.ObservableCollection<emp_staff_info>(staffList);
            sModel.CommissionState = commissionState;
            // Only state 1 marks the entry as assigned to a guest.
            if (commissionState == 1)
            { sModel.IsAssignGuest = true; }
            else
            { sModel.IsAssignGuest = false; }

            sModel.SelectStaffInfo = sModel.AllEmpStaffInfo.FirstOrDefault(e => e.pk == staffPk);

            // A staff pk missing from the list produces no entry.
            if (sModel.SelectStaffInfo == null)
            {
                return null;
            }
            sModel.Position = sModel.SelectStaffInfo.v_duty_name;
            // Classify 0 is looked up as a service. Any other classify is looked up as goods.
            int productType = itemModel.i_item_classify.Value;


            int Type = 0;
            decimal cmnParameter = 0;
            if (productType == 0)
            {
                base_server_item_info serviceData = GoodsManagement.Instance.GetServiceItemModel(itemModel.i_item_pk.Value);
                calMemberIntegral(sModel.SelectStaffInfo, serviceData, productType, commissionState, memModel, ref Type, ref cmnParameter);
            }
            else
            {
                base_goods_info goodsData = GoodsManagement.Instance.GetGoodsModel(itemModel.i_item_pk.Value);
                calMemberIntegral(sModel.SelectStaffInfo, goodsData, productType, commissionState, memModel, ref Type, ref cmnParameter);
            }

            // Type 0 means a fixed amount, stored in FixedMoney. Any other type is a ratio, stored
            // in Ratio; for example, Type 1 with 10 gives Ratio 10 and FixedMoney 0.
            sModel.CommissionType = Type;
            if (Type == 0)
            {
                sModel.Ratio = 0;
                sModel.FixedMoney = cmnParameter;
            }
            else
            {
                sModel.Ratio = cmnParameter;
                sModel.FixedMoney = 0;
            }
            return sModel;
        }
        /// <summary>
        /// 套餐组合项的默认佣金方案及执行人
        /// </summary>
        private static StaffCommissionModel CreatePackageItemStaffCommission(bill_prestore_item itemModel, int staffPk, int commissionState, List<emp_staff_info> staffList)
        {
            StaffCommissionModel sModel = new StaffCommissionModel();
            sModel.AllEmpStaffInfo = new System.Collections.ObjectModel.ObservableCollection<emp_staff_info>(staffList);

            sModel.CommissionState = commissionState;
            if (commissionState == 1)
            { sModel.IsAssignGuest = true; }
            else
            { sModel.IsAssignGuest = false; }

            sModel.SelectStaffInfo = sModel.AllEmpStaffInfo.FirstOrDefault(e => e.pk == staffPk);

            if (sModel.SelectStaffInfo == null)
            {
                return null;
            }
            sModel.Position = sModel.SelectStaffInfo.v_duty_name;
            int productType = itemModel.i_item_classify.Value;


            decimal cmnParameter = 0;

            #region 如果是之一的情况下则  按照当前比例来定
            // Finds the package line ("对应") whose v_dishes_key equals this member's
            // v_relevance_key, then the detail of that package with the member's classify and item
            // pk. Both lookups read statics filled by loadCheckOutItem and AutoCombinePackages.
            var packDetail = m_itemModelList.FirstOrDefault(n => n.v_dishes_key == itemModel.v_relevance_key && n.i_item_list_type == "对应");
            if (packDetail != null)
            {
                var detail = m_packageDetail.FirstOrDefault(n => n.v_package_no == packDetail.v_item_no && n.i_type == itemModel.i_item_classify && n.i_good_pk == itemModel.i_item_pk);
                if (detail != null)
                {
                    // Each commission state reads its own detail field. A missing package line, a
                    // missing detail or a state outside 0 to 5 leaves the amount at 0.
                    switch (commissionState)
                    {
                        case 0:
                            cmnParameter = detail.f_fzdk_tc.Value;
                            break;
                        case 1:
                            cmnParameter = detail.f_zdk_tc.Value;
                            break;
                        case 2:
                            cmnParameter = detail.f_jb_tc.Value;
                            break;
                        case 3:
                            cmnParameter = detail.f_call_tc.Value;
                            break;
                        case 4:
                            cmnParameter = detail.f_select_tc.Value;
                            break;
                        case 5:
                            cmnParameter = detail.f_addBell_tc.Value;
                            break;
                        default:
                            break;
                    }
                }
            }
            #endregion



            // Package members always get a fixed amount, never a ratio.
            sModel.CommissionType = 0;
            sModel.Ratio = 0;
            sModel.FixedMoney = cmnParameter;

            return sModel;
        }

        /// <summary>
        /// 根据服务项或商品计算提成
        /// </summary>
        /// <param name="empData"></param>
        /// <param name="productModel"></param>
        /// <param name="productType"></param>
        /// <param name="guestType"></param>
        /// <param name="memModel"></param>
        /// <param name="Type"></param>
        /// <param name="cmnParameter"></param>
        public static void calMemberIntegral(emp_staff_info empData, object productModel, int productType, int guestType, mem_data memModel, ref int Type, ref decimal cmnParameter)
        {
            // Outputs are reset first, so every early return yields a fixed amount of 0.
            Type = 0;
            cmnParameter = 0;
            if (empData == null)
            {
                return;
            }
            if (productModel == null)
            {
                return;
            }
            // Rereads the commission settings from the database on every call, once for each
            // commission entry built.
            LoadedParameter();

            // Only classify 0 and 1 are handled. Any other classify, or a model of the wrong type
            // for the classify, leaves both outputs at 0.
            if (productType == 0)
            {
                base_server_item_info serverModel = productModel as base_server_item_info;
                if (serverModel != null)
                {
                    calServeItemCommission(empData, serverModel, productType, guestType, memModel, ref Type, ref cmnParameter);
                }
            }
            else if (productType == 1)
            {
                base_goods_info goodsModel = productModel as base_goods_info;
                if (goodsModel != null)
                {
                    // The goods path takes neither the commission state nor the member, so goods
                    // use one rule for every state.
                    calGoodsItemCommission(empData, goodsModel, productType, ref Type, ref cmnParameter);
                }
            }
        }

        //服务项佣金计算，2016-7-5
        public static void calServeItemCommission(emp_staff_info empData, base_server_item_info serverModel, int productType, int guestType, mem_data memModel, ref int Type, ref decimal cmnParameter)
        {
            // 提成参数有2种，一种是金额，一种是比例
            Type = 0;
            cmnParameter = 0;
            // Looks up a service commission rule for this staff member or their duty, depending on
            // m_i_enabled_staff_or_Duty_commission.
            emp_goods_push_money pushMoney = getServeCommission(empData, serverModel);

            // Without a rule, the service's own catalog defaults apply for the state; a state
            // outside 0 to 5 leaves 0.
            if (pushMoney == null)
            {
                switch (guestType)
                {
                    case 0:
                        Type = serverModel.i_fzdktc_type.Value;
                        cmnParameter = serverModel.f_fzdktc_params.Value;
                        break;
                    case 1:
                        Type = serverModel.i_zdktc_type.Value;
                        cmnParameter = serverModel.f_zdktc_params.Value;
                        break;
                    case 2:
                        Type = serverModel.i_overtime_tc_type.Value;
                        cmnParameter = serverModel.f_overtime_params.Value;
                        break;
                    case 3:
                        Type = serverModel.i_call_type.Value;
                        cmnParameter = serverModel.f_call_params.Value;
                        break;
                    case 4:
                        Type = serverModel.i_select_type.Value;
                        cmnParameter = serverModel.f_select_params.Value;
                        break;
                    case 5:
                        Type = serverModel.i_addbell_type.Value;
                        cmnParameter = serverModel.f_addbell_params.Value;
                        break;
                }
                return;
            }

            // A rule that exists but is disabled yields 0, not the catalog defaults.
            if (pushMoney.i_enabled != 1)
            {
                return;
            }

            // 区分会员卡提成
            if (m_i_staff_commission_differentiate_divide_card != 0 && memModel != null)
            {
                switch (guestType)
                {
                    case 0:
                        Type = pushMoney.i_hk_fzdktc_type.Value;
                        // Type 0 selects the money field and any other type selects the rato field
                        // of the same state.
                        cmnParameter = Type == 0 ? pushMoney.f_hk_fzdktc_money.Value : pushMoney.f_hk_fzdktc_rato.Value;
                        break;
                    case 1:
                        Type = pushMoney.i_hk_zdktc_type.Value;
                        cmnParameter = Type == 0 ? pushMoney.f_hk_zdktc_money.Value : pushMoney.f_hk_zdktc_rato.Value;
                        break;
                    case 2:
                        Type = pushMoney.i_hk_jbtc_type.Value;
                        cmnParameter = Type == 0 ? pushMoney.f_hk_jbtc_money.Value : pushMoney.f_hk_jbtc_rato.Value;
                        break;
                    case 3:
                        Type = pushMoney.i_hk_call_type.Value;
                        cmnParameter = Type == 0 ? pushMoney.f_hk_call_money.Value : pushMoney.f_hk_call_rato.Value;
                        break;
                    case 4:
                        Type = pushMoney.i_hk_select_type.Value;
                        cmnParameter = Type == 0 ? pushMoney.f_hk_select_money.Value : pushMoney.f_hk_select_rato.Value;
                        break;
                    case 5:
                        Type = pushMoney.i_hk_addbell_type.Value;
                        cmnParameter = Type == 0 ? pushMoney.f_hk_addbell_money.Value : pushMoney.f_hk_addbell_rato.Value;
                        break;
                }
                return;
            }

            // Plain rule fields, chosen by state with the same money-or-ratio choice as above.
            switch (guestType)
            {
                case 0:
                    Type = pushMoney.i_fzdktc_type.Value;
                    cmnParameter = Type == 0 ? pushMoney.f_fzdktc_money.Value : pushMoney.f_fzdktc_rato.Value;
                    break;
                case 1:
                    Type = pushMoney.i_zdktc_type.Value;
                    cmnParameter = Type == 0 ? pushMoney.f_zdktc_money.Value : pushMoney.f_zdktc_rato.Value;
                    break;
                case 2:
                    Type = pushMoney.i_jbtc_type.Value;
                    cmnParameter = Type == 0 ? pushMoney.f_jbtc_money.Value : pushMoney.f_jbtc_rato.Value;
                    break;
                case 3:
                    Type = pushMoney.i_call_type.Value;
                    cmnParameter = Type == 0 ? pushMoney.f_call_money.Value : pushMoney.f_call_rato.Value;
                    break;
                case 4:
                    Type = pushMoney.i_select_type.Value;
                    cmnParameter = Type == 0 ? pushMoney.f_select_money.Value : pushMoney.f_select_rato.Value;
                    break;
                case 5:
                    Type = pushMoney.i_addbell_type.Value;
                    cmnParameter = Type == 0 ? pushMoney.f_addbell_money.Value : pushMoney.f_addbell_rato.Value;
                    break;
            }
        }

        /// <summary>
        /// 获取服务项的提成设定
        /// </summary>
        /// <param name="empData"></param>
        /// <param name="serverModel"></param>
        /// <returns></returns>
        public static emp_goods_push_money getServeCommission(emp_staff_info empData, base_server_item_info serverModel)
        {
            // Null is returned when no rule exists, when the setting is 2, or when the duty is not
            // found.
            emp_goods_push_money pushMoney = null;
            // Setting 0 looks the rule up by staff pk. The service lookup always passes 0 as the
            // product type.
            if (m_i_enabled_staff_or_Duty_commission == 0)
            {
                pushMoney = (emp_goods_push_money)EmployeeManager.Instance.GetItemPushMoneyModels(m_i_enabled_staff_or_Duty_commission, 0, empData.pk, serverModel.pk);
            }
            else if (m_i_enabled_staff_or_Duty_commission != 2)
            {
                // Any value other than 0 and 2 looks the rule up by the staff member's duty. A
                // null i_duty_pk throws at .Value.
                var duty = (base_duty_info)DutyManager.Instance.GetDutyInfoModel(empData.i_duty_pk.Value);
                if (duty != null)
                {
                    pushMoney = (emp_goods_push_money)EmployeeManager.Instance.GetItemPushMoneyModels(m_i_enabled_staff_or_Duty_commission, 0, duty.pk, serverModel.pk);
                }
            }
            return pushMoney;
        }

        //商品项佣金计算，2016-7-5
        public static void calGoodsItemCommission(emp_staff_info empData, base_goods_info goodsModel, int productType, ref int Type, ref decimal cmnParameter)
        {
            emp_goods_push_money hModel = null;
            Type = 0;
            cmnParameter = 0;

            // Unlike the service lookup, the goods lookup passes productType to
            // GetItemPushMoneyModels.
            if (m_i_enabled_staff_or_Duty_commission == 0)
            {
                //计算提成将用到产品的类型 商品或是服务
                hModel = (emp_goods_push_money)EmployeeManager.Instance.GetItemPushMoneyModels(m_i_enabled_staff_or_Duty_commission, productType, empData.pk, goodsModel.pk);
            }
            else
            {
                // Any setting other than 0, including 2, looks the rule up by duty. A missing duty
                // returns 0 without falling back to the goods defaults.
                var duty = (base_duty_info)DutyManager.Instance.GetDutyInfoModel(empData.i_duty_pk.Value);
                if (duty == null)
                {
                    return;
                }
                hModel = (emp_goods_push_money)EmployeeManager.Instance.GetItemPushMoneyModels(m_i_enabled_staff_or_Duty_commission, productType, empData.i_duty_pk.Value, goodsModel.pk);
            }

            // A missing or disabled rule falls back to the goods' own brokerage style and
            // parameter.
            if (hModel == null || hModel.i_enabled == 0)
            {
                Type = goodsModel.i_brokerage_style.Value;
                cmnParameter = goodsModel.f_brokerage_params.Value;
                return;
            }

            // Only the fzdktc fields of the rule are read, so every commission state gets the same
            // goods commission.
            Type = hModel.i_fzdktc_type.Value;
            if (Type == 0)
            {
                cmnParameter = hModel.f_fzdktc_money.Value;
            }
            else
            {
                cmnParameter = hModel.f_fzdktc_rato.Value;
            }
        }

        /// <summary>
        /// 在登陆时加载计时员佣金设定
        /// </summary>
        public static void LoadedParameter()
        {
            // Refreshes the settings from the database before the three values are read.
            EmployeeParameterSetting.UpdateStaffManagerParameterSettingFromDatabase();

            // Each static is overwritten only when its setting is non-null. A missing key keeps
            // the previous value, which is 0 before the first successful load. A non-numeric value
            // makes int.Parse throw FormatException.
            string item = (string)EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_staff_commission_differentiate_divide_card);
            if (item != null)
            {
                m_i_staff_commission_differentiate_divide_card = int.Parse(item);
            }

            string item2 = (string)EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_staff_commission_cost_differentiate_divide_card);
            if (item2 != null)
            {
                m_i_staff_commission_cost_differentiate_divide_card = int.Parse(item2);
            }

            string item3 = (string)EmployeeParameterSetting.GetStaffManagerSettingForKey(EmployeeParameterSetting.i_enabled_staff_or_Duty_commission);
            if (item3 != null)
            {
                m_i_enabled_staff_or_Duty_commission = int.Parse(item3);
            }
        }
    }
}
