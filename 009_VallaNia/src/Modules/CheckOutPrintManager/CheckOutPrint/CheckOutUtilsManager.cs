/*
 * Turns a bill's unpaid prestore lines into checkout display models and attaches a list of staff
 * commission entries to each line. loadCheckOutItem filters the lines and copies them into the
 * static m_itemModelList. Depending on a setting, it first lets PackageAutoCombine and AutoCombine
 * merge loose lines into package lines. It then maps every line, calling StaffCommissionModelList
 * for commission. That method uses package-detail amounts for lines of list type "0710" and
 * otherwise goes through calMemberIntegral, which reloads the static flags through LoadedParameter
 * before choosing between the service and goods schemes. Every list and flag is static and shared
 * between calls, so loadCheckOutItem must fill m_itemModelList before "0710" commissions are
 * looked up.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.Common;
using VallaNia.Common;
using VallaNia.Models.Model;
using QuaviNex.Common;

namespace VallaNia.Modules.CheckOutPrintManager.CheckOutPrint
{
    /// <summary>
    /// Holds no instance state; every member is static, so all callers share the cached lists and
    /// the commission flags loaded last.
    /// </summary>
    public class CheckOutUtilsManager
    {
        //当前站点编号
        private static string FhvalidityPeriod = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
        #region //全部单号
        /// <summary>
        /// Set by each non-empty call to loadCheckOutItem and read by SalesmanStaffCommissionModel
        /// to find the parent package line of a "0710" line. An empty or null input leaves the
        /// value from the previous call in place.
        /// </summary>
        public static List<bill_prestore_item> m_itemModelList = null;
        /// <summary>
        /// Reloaded from MarketingProgramManager at the start of each PackageAutoCombine pass.
        /// </summary>
        public static List<sale_package_data> m_packageDataList = null;
        /// <summary>
        /// Overwritten both by PackageAutoCombine and by every SalesmanStaffCommissionModel call.
        /// </summary>
        public static List<sale_package_detail> m_packageDetail = null;
        #endregion

        //公司提成计算方式
        public static int m_i_enabled_staff_or_Duty_commission = 0;
        //会员提成方案
        private static int m_i_member_commission_flag = 0;
        private static int m_i_staff_setting_flag = 0;
        /// <summary>
        /// Builds one SellProductInfoModel per unpaid line, in list order. Because m_itemModelList
        /// is a new list holding the same line objects, the merge and the write-backs below
        /// (v_order_no, t_place_order_time, list type, relevance key) change the caller's objects.
        /// Lines that the merge adds or moves are reflected only in the returned models. The .Value
        /// reads on i_item_pk, i_salesman_pk, f_salesman_money, i_add_clock_flag, i_operator_pk,
        /// f_modify_price, f_price, i_ydc, f_amount, f_total_money and i_status throw if that field
        /// is null.
        /// </summary>
        public static List<SellProductInfoModel> loadCheckOutItem(List<bill_prestore_item> itemModelList, mem_data memModel, bool IsCheckOut)
        {
            List<SellProductInfoModel> productInfomodelList = new List<SellProductInfoModel>();
            // Null or empty input returns an empty list without touching the static fields.
            if (itemModelList == null || itemModelList.Count == 0) { return productInfomodelList; }
            //都加载软包，在结账界面屏蔽软包刷新
            itemModelList = itemModelList.Where(o => o.i_pay_status == 0).ToList();
            // Must be assigned before the mapping loop, because the "0710" commission path
            // searches this list for the parent package line.
            m_itemModelList = new List<bill_prestore_item>(itemModelList);
            bool i_is_auto_combination = PublicInfoManager.GetParamSetting("14003", "1080");//是否启用自动组合套餐
            // The merge runs only when the 14003/1080 setting returns false and the caller is not
            // in checkout mode. It works on m_itemModelList, so the loop below sees any added
            // package line and any regrouped lines.
            if (!i_is_auto_combination && !IsCheckOut)
            {
                PackageAutoCombine(m_itemModelList);
            }
            List<base_goods_info> m_goodsModelList = GoodsManagement.Instance.GetGoodsModelList();
            List<base_server_item_info> m_serviceItemModelLists = GoodsManagement.Instance.GetServiceItemModelList();
            List<sale_package_data> m_packageModelLists = MarketingProgramManager.Instance.GetPackageDataModelList();
            List<base_goods_type> m_GoodsTypeModelLists = GoodsManagement.Instance.GetGoodsTypeModelList();
            // A placeholder staff entry with v_no "虚工" is placed ahead of the employees from
            // GetJSEmployeeInfoModelLists(0). It is copied into every commission entry's
            // AllEmpStaffInfo.
            List<emp_staff_info> m_StaffModelLists = new List<emp_staff_info>();
            emp_staff_info em = new emp_staff_info();
            em.v_no = "虚工";
            m_StaffModelLists.Add(em);
            m_StaffModelLists.AddRange(EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0));

            // The comma-separated setting value is split without trimming, so entries are compared
            // to type pks exactly as stored. For example, "3, 7" yields " 7", which does not match
            // "7".
            string listG = PublicInfoManager.GetParamSettingValue(db.db_base_bidding_price_param_setting_info.SETTING.SettingHandNoNotInGiven, FhvalidityPeriod);
            string[] lis = null;
            if (listG != null)
            {                
                lis = listG.Split(',');
            }            
            string aaaStringHandNo = PublicInfoManager.GetParamSettingValue(db.db_param_setting_info.SETTING.PASSAGRE_ROOM_WHETHER_JOIN_TICKETS, FhvalidityPeriod);
            // Only the value 1 enables the IsReductionOvertime rule applied to services and goods
            // below.
            int aaaHandNo = DataExtensions.ConvertStringToInt(aaaStringHandNo);
            foreach (bill_prestore_item itemModel in m_itemModelList)
            {
                SellProductInfoModel productInfomodel = new SellProductInfoModel();

                productInfomodel.PrestoreItem = itemModel;
                productInfomodel.Pk = itemModel.i_item_pk.Value;
                productInfomodel.Name = itemModel.v_item_name;
                productInfomodel.StrRoomNo = itemModel.v_room_no;
                productInfomodel.StrRoomName = itemModel.v_room_name;
                productInfomodel.StrHandName = itemModel.v_sp_name;
                productInfomodel.StrHandNo = itemModel.v_sp_no;
                productInfomodel.vDdNo = itemModel.v_bills_no;
                productInfomodel.IsPassageGate = (itemModel.i_passage_gate_item == 1) ? true : false;
                productInfomodel.SalesmanPk = itemModel.i_salesman_pk.Value;
                productInfomodel.SalesmanName = itemModel.v_salesman_name;
                productInfomodel.SalesmanNo = itemModel.v_salesman_no;
                productInfomodel.SalesmanMoney = itemModel.f_salesman_money.Value;
                productInfomodel.AddClock = itemModel.i_add_clock_flag.Value;
                productInfomodel.LdDateTime = itemModel.t_place_order_time.HasValue ? itemModel.t_place_order_time.Value : itemModel.t_create_time.Value;
                productInfomodel.v_place_name = itemModel.v_operator_name;
                productInfomodel.i_place_pk = itemModel.i_operator_pk.Value;
                // Classify 0 is looked up in the service list, 1 in the goods list and 2 in the
                // package list. Any other value, or a pk with no match, leaves IsJoinTickets,
                // IsZDXF and IsMemZsMoney at the model defaults.
                switch (itemModel.i_item_classify)
                {
                    //菜品
                    case 0:
                        base_server_item_info serverModel = m_serviceItemModelLists.FirstOrDefault(o => o.pk == itemModel.i_item_pk);
                        if (serverModel != null)
                        {
                            productInfomodel.IsJoinTickets = serverModel.i_derate_tickets_flag.Value;
                            // Clears IsReductionOvertime when the flag is 1 and the item's type pk
                            // is not in the list. Example: list "3,7", type pk 5, flag 1 gives
                            // false. With no setting (lis null), every service with flag 1 is
                            // cleared.
                            if (!(lis != null && lis.Contains(serverModel.i_type_pk.ToString())) && aaaHandNo == 1)
                                productInfomodel.IsReductionOvertime = false;
                            if (serverModel.i_zdxf == 1)
                            {
                                productInfomodel.IsZDXF = true;
                            }

                            if (serverModel.i_mem_zsmoney == 1)
                            {
                                productInfomodel.IsMemZsMoney = true;
                            }
                            else
                            {
                                productInfomodel.IsMemZsMoney = false;
                            }
                        }
                        break;
                    //商品
                    case 1:
                        base_goods_info goodsModel = m_goodsModelList.FirstOrDefault(o => o.pk == itemModel.i_item_pk);
                        if (goodsModel != null)
                        {
                            productInfomodel.IsJoinTickets = goodsModel.i_derate_tickets_flag.Value;
                            if (!(lis != null && lis.Contains(goodsModel.i_type_pk.ToString())) && aaaHandNo == 1)
                                productInfomodel.IsReductionOvertime = false;
                            if (goodsModel.i_zdxf == 1)
                            {
                                productInfomodel.IsZDXF = true;
                            }

                            if (goodsModel.i_mem_zsmoney == 1)
                            {
                                productInfomodel.IsMemZsMoney = true;
                            }
                            else
                            {
                                productInfomodel.IsMemZsMoney = false;
                            }
                        }
                        break;
                    //套餐
                    case 2:
                        sale_package_data packageModel = m_packageModelLists.FirstOrDefault(o => o.pk == itemModel.i_item_pk);
                        if (packageModel != null)
                        {
                            if (packageModel.i_zdxf == 1)
                            {
                                productInfomodel.IsZDXF = true;
                            }
                            productInfomodel.IsJoinTickets = packageModel.i_jm_tickets.Value;
                        }
                        break;
                }
                // The prefix is added only when the name does not already contain it, so reloading
                // a line does not double it.
                if (itemModel.i_item_list_type == "0710" && !itemModel.v_item_name.Contains("关联商品:"))
                {
                    productInfomodel.Name = "关联商品:" + itemModel.v_item_name;
                }
                else if (itemModel.i_item_list_type == "0712" && !itemModel.v_item_name.Contains("关联套餐:"))
                {
                    productInfomodel.Name = "关联套餐:" + itemModel.v_item_name;
                }
                // Built from the raw v_item_name, so a "退" or "反" prefix replaces the 关联 prefix
                // set just above instead of adding to it. The Contains check matches the character
                // anywhere in the name, not only at the start.
                if (itemModel.i_status == 2 && !itemModel.v_item_name.Contains("退"))
                {
                    productInfomodel.Name = "退" + itemModel.v_item_name;
                }
                else if (itemModel.i_status == 1 && !itemModel.v_item_name.Contains("反"))
                {
                    productInfomodel.Name = "反" + itemModel.v_item_name;
                }

                // The value is read again for every line. MrPrice shows the modified price only
                // when it equals "0710" and no member is given; otherwise MrPrice is the original
                // f_price.
                string isSettingString = PublicInfoManager.GetParamSettingValue(db.db_param_setting_info.SETTING.DISPLAYED_WHETHER_PRICE_INCLUDES_DISCOUNT, FhvalidityPeriod); //是否显示价格包含会员折扣
                if (isSettingString == "0710" && memModel == null)
                {
                    productInfomodel.MrPrice = itemModel.f_modify_price.Value;
                    productInfomodel.Price = itemModel.f_modify_price.Value;
                }
                else
                {
                    productInfomodel.MrPrice = itemModel.f_price.Value;
                    productInfomodel.Price = itemModel.f_modify_price.Value;
                }
                // Lines with i_ydc 2 show zero prices. This runs before the member-price step, so
                // a positive f_member_price still replaces Price afterwards.
                if (itemModel.i_ydc == 2)
                {
                    productInfomodel.MrPrice = 0;
                    productInfomodel.Price = 0;
                }

                productInfomodel.HandWork = itemModel.v_hand_no;
                //为会员价的时候，修改单价为会员价
                if (itemModel.f_member_price.HasValue && itemModel.f_member_price.Value > 0)
                {
                    productInfomodel.Price = itemModel.f_member_price.Value;
                }
                // A null discount is shown as 100.
                productInfomodel.Discount = itemModel.i_discount == null ? 100 : itemModel.i_discount.Value;
                productInfomodel.Integral = itemModel.f_item_integral.HasValue ? itemModel.f_item_integral.Value : 0;
                productInfomodel.Tickets = itemModel.i_ydc.Value;


                productInfomodel.SelectAllProductInfo = new AllProductInfoModel();
                productInfomodel.SelectAllProductInfo.No = itemModel.v_item_no;
                productInfomodel.SelectAllProductInfo.Price = itemModel.f_price.Value;
                productInfomodel.SelectAllProductInfo.Name = itemModel.v_item_name;
                productInfomodel.SelectAllProductInfo.type = itemModel.i_item_classify.Value;
                // Attaches the full service, goods or package record matching the classify. Other
                // values leave Productinfo unset.
                if (productInfomodel.SelectAllProductInfo.type == 0)
                {
                    productInfomodel.SelectAllProductInfo.Productinfo
                        = GoodsManagement.Instance.GetServiceItemModel(itemModel.i_item_pk.Value);
                }
                else if (productInfomodel.SelectAllProductInfo.type == 1)
                {
                    productInfomodel.SelectAllProductInfo.Productinfo
                         = GoodsManagement.Instance.GetGoodsModel(itemModel.i_item_pk.Value);
                }
                else if (productInfomodel.SelectAllProductInfo.type == 2)
                {
                    productInfomodel.SelectAllProductInfo.Productinfo
                         = MarketingProgramManager.Instance.GetPackageDataModel(itemModel.i_item_pk.Value);
                }
                productInfomodel.Type = itemModel.i_item_classify.Value;
                productInfomodel.StrType = (productInfomodel.Type == 2) ? "套餐" :
                    productInfomodel.Type == 0 ? "菜品" : "商品";
                productInfomodel.Guid = itemModel.v_dishes_key;
                productInfomodel.RelevanceGuid = itemModel.v_relevance_key;
                // Falls back to the bill number and writes it back onto the shared line object.
                if (string.IsNullOrEmpty(productInfomodel.PrestoreItem.v_order_no))
                {
                    productInfomodel.PrestoreItem.v_order_no = productInfomodel.PrestoreItem.v_bills_no;
                }
                // A null or non-numeric list type becomes 0. "0710" parses to 710 and "2600" to
                // 2600. A value above int.MaxValue makes Convert.ToInt32 throw.
                long i_item_list_type = 0;
                long.TryParse(itemModel.i_item_list_type, out i_item_list_type);
                productInfomodel.I_item_list_type = Convert.ToInt32(i_item_list_type);
                productInfomodel.Quantity = itemModel.f_amount.Value;
                productInfomodel.AfterDiscountPrice = itemModel.f_total_money.Value;
                productInfomodel.Status = itemModel.i_status.Value;
                // Joins the six name fields with no separator in the same order as the six
                // commission states 0 to 5, so the display string is their plain concatenation.
                productInfomodel.StrCommissionStaff = itemModel.v_no_specify_guest_name + itemModel.v_specify_guest_name + itemModel.v_overtime_name + itemModel.v_call_clock_name + itemModel.v_select_clock_name + itemModel.v_addbell_clock_name;

                // Services, goods and "0710" lines get commission entries unless their status is
                // 1. Other package lines are left with the model's default CommissionStaffList.
                if ((itemModel.i_item_classify == 0 || itemModel.i_item_classify == 1 || (itemModel.i_item_list_type == "0710"))
                    && itemModel.i_status != 1)
                {
                    productInfomodel.CommissionStaffList = StaffCommissionModelList(itemModel, m_StaffModelLists, memModel);
                }

                base_goods_type tempGoodType = m_GoodsTypeModelLists.FirstOrDefault(o => o.v_no == itemModel.v_item_type_no);
                if (tempGoodType != null)
                {
                    productInfomodel.ItemType = tempGoodType.pk;
                }

                // Written back onto the line so that the line carries the same time as LuoDanTime.
                if (!itemModel.t_place_order_time.HasValue)
                {
                    itemModel.t_place_order_time = itemModel.t_create_time;
                }
                productInfomodel.LuoDanTime = itemModel.t_place_order_time.Value;

                productInfomodelList.Add(productInfomodel);
            }
            return productInfomodelList;
        }
        #region 套餐自动组合

        //前提，勾选自动组合和套餐自动组合项目都有选到
        private static void PackageAutoCombine(List<bill_prestore_item> itemList)
        {
            // Each pass reloads the packages and details, then tries every package flagged for
            // checkout combination in ascending combo-number order.
            if (itemList == null || itemList.Count == 0) return;
            m_packageDataList = MarketingProgramManager.Instance.GetPackageDataModelList();
            // The details are kept in the static field so later commission lookups share the same
            // list.
            m_packageDetail = MarketingProgramManager.Instance.GetPackageDetailModelList();// 外部传参进来没有明细导致后续相应的判断没有

            if (m_packageDataList == null || m_packageDataList.Count == 0) { return; }
            List<sale_package_data> packageData = m_packageDataList.Where(m => m.i_checkout_combination_flag == 1).OrderBy(m => m.i_auto_combination_combo_number).ToList();
            List<sale_package_detail> package_details = null;
            bool packagebool = false;
            int success = 0;
            foreach (sale_package_data data in packageData)
            {
                // Default details (i_default 1) sort first, so AutoCombine reaches a missing
                // default detail before doing other work.
                package_details = m_packageDetail.Where(m => m.v_package_no == data.v_no).OrderByDescending(m => m.i_default).ToList();
                if (package_details == null || package_details.Count == 0) continue;
                packagebool = AutoCombine(package_details, itemList, data);
                if (packagebool)
                {
                    success++;
                }
            }
            // After any successful merge the whole pass repeats on the changed list. Lines that
            // were bound now carry list type "0710" and no longer match, so the passes stop when
            // no package can be formed from the remaining loose lines.
            if (success > 0)
            {
                PackageAutoCombine(itemList);
            }
        }
        //套餐组合
        private static bool AutoCombine(List<sale_package_detail> pack, List<bill_prestore_item> itemList, object packageObject)
        {
            if (pack == null || pack.Count == 0 || itemList == null || itemList.Count == 0) { return false; };
            int packCount = pack.Count;
            // Counts the package's default details. When a limit is enabled, it may be neither
            // below this count nor above the total number of details.
            int allCount = pack.Where(o => o.i_default == 1).ToList().Count;
            sale_package_data newData = (sale_package_data)packageObject;
            int bindCount = newData.i_enabled_item_auto_combination_combo_amount.Value;  //绑定的套餐上限
            // Example: 4 details with 2 defaults. An amount of 3 passes both checks, an amount of
            // 1 fails the first and an amount of 5 fails the second. Without the flag, all 4
            // details must be found.
            if (newData.i_enabled_item_auto_combination_combo_flag == 1)
            {
                if (bindCount < allCount)
                {
                    return false; //当前绑定套餐数无法满足套餐启动组合套餐套数
                }
                if (bindCount > packCount)
                {
                    return false;
                }
            }
            else
            {
                bindCount = packCount;
            }
            bill_prestore_item mayBill = null;
            int foundCount = 0;
            // Counts details that have a matching loose line. FirstOrDefault does not exclude
            // lines already matched to an earlier detail, so two details for the same item can
            // both count one single line.
            foreach (var pa in pack)
            {
                // A loose line must be status 0, have no list type, have quantity exactly 1, match
                // the detail's type and pk, and not have i_ydc 2 or 3. Lines with a larger quantity
                // are never merged.
                mayBill = itemList.FirstOrDefault(o => o.i_status == 0 && (o.i_item_list_type == "" || o.i_item_list_type == null)
                    && o.i_item_classify == pa.i_type && o.f_amount == 1 && o.i_item_pk == pa.i_good_pk && o.i_ydc != 2 && o.i_ydc != 3);
                if (mayBill == null)
                {
                    //菜品在订单中查询不存在，但是在组合选项中却是默认的，则组合组合不可用。
                    if (pa.i_default == 1)
                    {
                        return false; //这个菜品不存在
                    }
                    continue;
                }
                foundCount++;
            }

            // Example: flag off, 4 details, 3 found gives 4 > 3 and no merge. A bindCount of 0 or
            // less never merges.
            if (bindCount > foundCount || bindCount < 1)
            {
                return false;
            }

            //补充追加一个新的单项，效果如同重新点套餐【应该调用相应的类方法，只是给一个标记】
            bill_prestore_item bViretual_bill = new bill_prestore_item();
            // The new line carries only package-level data with quantity 1. Bill, shop-person and
            // room fields are copied from the first line in the list.
            ItemsComManager.AddPrestoreItem(bViretual_bill, null, null, (sale_package_data)packageObject, 1);//数量写1，不会写所有添加为菜品的细节，只以套餐写基础数据。

            bViretual_bill.i_op_status = 1;//标记为未点套餐，套单是否需要结账以这个为主套单保存时，打印根据这个判断。
            bViretual_bill.v_bills_no = itemList[0].v_bills_no;
            bViretual_bill.v_sp_no = itemList[0].v_sp_no;
            bViretual_bill.v_sp_name = itemList[0].v_sp_name;
            bViretual_bill.v_room_no = itemList[0].v_room_no;
            bViretual_bill.v_room_name = itemList[0].v_room_name;

            // The package line is added before binding, so itemList grows by one line on every
            // successful merge.
            itemList.Add(bViretual_bill);//把虚拟项提交到结账清单中。
            // The new line's v_dishes_key becomes the v_relevance_key of every bound line. This is
            // how SalesmanStaffCommissionModel later finds the parent line.
            string guidString = bViretual_bill.v_dishes_key;
            int boundCount = 0;
            // Rebinds lines in detail order using the same match as above. A bound line no longer
            // has an empty list type, so each later detail binds a different line.
            foreach (var p in pack)
            {
                bill_prestore_item bill = itemList.FirstOrDefault(o => o.i_status == 0 && (o.i_item_list_type == "" || o.i_item_list_type == null)
                    && o.i_item_classify == p.i_type && o.f_amount == 1 && o.i_item_pk == p.i_good_pk && o.i_ydc != 2 && o.i_ydc != 3);
                if (bill != null)
                {
                    boundCount++;
                    // With combination type 1, the loop stops as soon as the count exceeds the
                    // package's amount, before the extra line is removed. Example: amount 2 binds
                    // two lines and leaves the third loose.
                    if (newData.i_checkout_combination_type == 1 && newData.i_enabled_item_auto_combination_combo_amount < boundCount)
                    {
                        break;
                    }
                    // Removing the line and adding it back moves it to the end of the list, after
                    // the package line.
                    itemList.Remove(bill);//删除旧的单项，替换添加单项 单套餐最多包含上限数。
                    bill.i_item_list_type = "0710";//关联添加为0710，其它已套餐的0712  
                    bill.f_total_money = 0;
                    bill.v_relevance_key = guidString;//添加为关联套餐,绑定子到主的唯一性
                    itemList.Add(bill);
                }
            }
            return true;
        }
        #endregion
        //获取提成方案
        public static List<StaffCommissionModel> StaffCommissionModelList(bill_prestore_item itemModel, List<emp_staff_info> m_StaffModelLists, mem_data memModel)
        {
            List<StaffCommissionModel> staffCommissionModelList = new List<StaffCommissionModel>();
            StaffCommissionModel staffCommissionModel = null;

            if (!string.IsNullOrEmpty(itemModel.v_no_specify_guest_pk))
            {
                string[] lis = itemModel.v_no_specify_guest_pk.Split(',');
                for (int i = 0; i < lis.Length; i++)
                {
                    string tempString = lis[i].Trim();
                    if (tempString == null || tempString == "") continue;
                    // "0710" lines take their commission from the package detail; every other line
                    // goes through the staff or item scheme.
                    if (itemModel.i_item_list_type == "0710")
                    {
                        staffCommissionModel = SalesmanStaffCommissionModel(itemModel, int.Parse(tempString), 0, m_StaffModelLists);
                    }
                    else
                    {
                        staffCommissionModel = StaffCommissionModel(itemModel, int.Parse(tempString), 0, m_StaffModelLists, memModel);
                    }
                    if (staffCommissionModel != null) staffCommissionModelList.Add(staffCommissionModel);
                }
            }
            if (!string.IsNullOrEmpty(itemModel.v_specify_guest_pk))
            {
                string[] lis = itemModel.v_specify_guest_pk.Split(',');
                for (int i = 0; i < lis.Length; i++)
                {
                    string tempString = lis[i].Trim();
                    if (tempString == null || tempString == "") continue;
                    if (itemModel.i_item_list_type == "0710")
                    {
                        staffCommissionModel = SalesmanStaffCommissionModel(itemModel, int.Parse(tempString), 1, m_StaffModelLists);
                    }
                    else
                    {
                        staffCommissionModel = StaffCommissionModel(itemModel, int.Parse(tempString), 1, m_StaffModelLists, memModel);
                    }
                    if (staffCommissionModel != null)
                        staffCommissionModelList.Add(staffCommissionModel);
                }
            }

            if (!string.IsNullOrEmpty(itemModel.v_overtime_pk))
            {
                string[] lis = itemModel.v_overtime_pk.Split(',');
                for (int i = 0; i < lis.Length; i++)
                {
                    string tempString = lis[i].Trim();
                    if (tempString == null || tempString == "") continue;
                    if (itemModel.i_item_list_type == "0710")
                    {
                        staffCommissionModel = SalesmanStaffCommissionModel(itemModel, int.Parse(tempString), 2, m_StaffModelLists);
                    }
                    else
                    {
                        staffCommissionModel = StaffCommissionModel(itemModel, int.Parse(tempString), 2, m_StaffModelLists, memModel);
                    }
                    if (staffCommissionModel != null)
                        staffCommissionModelList.Add(staffCommissionModel);
                }
            }
            if (!string.IsNullOrEmpty(itemModel.v_call_clock_pk))
            {
                string[] lis = itemModel.v_call_clock_pk.Split(',');
                for (int i = 0; i < lis.Length; i++)
                {
                    string tempString = lis[i].Trim();
                    if (tempString == null || tempString == "") continue;
                    if (itemModel.i_item_list_type == "0710")
                    {
                        staffCommissionModel = SalesmanStaffCommissionModel(itemModel, int.Parse(tempString), 3, m_StaffModelLists);
                    }
                    else
                    {
                        staffCommissionModel = StaffCommissionModel(itemModel, int.Parse(tempString), 3, m_StaffModelLists, memModel);
                    }
                    if (staffCommissionModel != null)
                        staffCommissionModelList.Add(staffCommissionModel);
                }
            }
            if (!string.IsNullOrEmpty(itemModel.v_select_clock_pk))
            {
                string[] lis = itemModel.v_select_clock_pk.Split(',');
                for (int i = 0; i < lis.Length; i++)
                {
                    string tempString = lis[i].Trim();
                    if (tempString == null || tempString == "") continue;
                    if (itemModel.i_item_list_type == "0710")
                    {
                        staffCommissionModel = SalesmanStaffCommissionModel(itemModel, int.Parse(tempString), 4, m_StaffModelLists);
                    }
                    else
                    {
                        staffCommissionModel = StaffCommissionModel(itemModel, int.Parse(tempString), 4, m_StaffModelLists, memModel);
                    }
                    if (staffCommissionModel != null)
                        staffCommissionModelList.Add(staffCommissionModel);
                }
            }
            if (!string.IsNullOrEmpty(itemModel.v_addbell_clock_pk))
            {
                string[] lis = itemModel.v_addbell_clock_pk.Split(',');
                for (int i = 0; i < lis.Length; i++)
                {
                    string tempString = lis[i].Trim();
                    if (tempString == null || tempString == "") continue;
                    if (itemModel.i_item_list_type == "0710")
                    {
                        staffCommissionModel = SalesmanStaffCommissionModel(itemModel, int.Parse(tempString), 5, m_StaffModelLists);
                    }
                    else
                    {
                        staffCommissionModel = StaffCommissionModel(itemModel, int.Parse(tempString), 5, m_StaffModelLists, memModel);
                    }
                    if (staffCommissionModel != null)
                        staffCommissionModelList.Add(staffCommissionModel);
                }
            }
            return staffCommissionModelList;
        }
        /// <summary>
        /// Builds one entry from the staff and item schemes. For the one caller in this class, the
        /// line's classify is 0 or 1. Any classify other than 0 is treated as goods.
        /// </summary>
        private static StaffCommissionModel StaffCommissionModel(object item, int staffPk, int state, List<emp_staff_info> staffList, object member)
        {
            bill_prestore_item itemModel = (bill_prestore_item)item;
            StaffCommissionModel staffCommissionModel = new StaffCommissionModel();
            // Each entry gets its own collection built from the staff list, so selecting a staff
            // member in one entry does not change the collection of another.
            staffCommissionModel.AllEmpStaffInfo = new ObservableCollection<emp_staff_info>(staffList);
            staffCommissionModel.CommissionState = state;
            // Only state 1 marks the entry as a specified guest.
            if (state == 1)
            {
                staffCommissionModel.IsAssignGuest = true;
            }
            else
            {
                staffCommissionModel.IsAssignGuest = false;
            }
            staffCommissionModel.SelectStaffInfo = staffCommissionModel.AllEmpStaffInfo.FirstOrDefault(p => p.pk == staffPk);
            if (staffCommissionModel.SelectStaffInfo == null)
            {
                return null;
            }
            staffCommissionModel.Position = staffCommissionModel.SelectStaffInfo.v_duty_name;
            int productType = itemModel.i_item_classify.Value;
            int isCommission = 0;
            decimal cmnParameter = 0;

            if (productType == 0)
            {
                base_server_item_info serverModel = GoodsManagement.Instance.GetServiceItemModel(itemModel.i_item_pk.Value);
                // calMemberIntegral resets both outputs and reloads the commission flags before
                // filling them.
                calMemberIntegral(staffCommissionModel.SelectStaffInfo, serverModel, productType, state, (mem_data)member, ref isCommission, ref cmnParameter);
            }
            else
            {
                base_goods_info goodsModel = GoodsManagement.Instance.GetGoodsModel(itemModel.i_item_pk.Value);
                calMemberIntegral(staffCommissionModel.SelectStaffInfo, goodsModel, productType, state, (mem_data)member, ref isCommission, ref cmnParameter);
            }
            // Type 0 means a fixed amount and any other type means a ratio, so exactly one of
            // Ratio and FixedMoney is nonzero.
            staffCommissionModel.CommissionType = isCommission;
            if (isCommission == 0)
            {
                staffCommissionModel.Ratio = 0;
                staffCommissionModel.FixedMoney = cmnParameter;
            }
            else
            {
                staffCommissionModel.Ratio = cmnParameter;//提成比例
                staffCommissionModel.FixedMoney = 0;
            }
            return staffCommissionModel;
        }

        /// <summary>
        /// Commission for a line bound into a package. The amount comes from the package detail,
        /// not from staff settings, and is always a fixed amount.
        /// </summary>
        private static StaffCommissionModel SalesmanStaffCommissionModel(object item, int staffPk, int state, List<emp_staff_info> staffList)
        {
            bill_prestore_item itemModel = (bill_prestore_item)item;
            // Reloaded on every call and stored in the shared static field.
            m_packageDetail = MarketingProgramManager.Instance.GetPackageDetailModelList();
            StaffCommissionModel staffCommissionModel = new StaffCommissionModel();
            staffCommissionModel.AllEmpStaffInfo = new ObservableCollection<emp_staff_info>(staffList);
            staffCommissionModel.CommissionState = state;
            if (state == 1)
            {
                staffCommissionModel.IsAssignGuest = true;
            }
            else
            {
                staffCommissionModel.IsAssignGuest = false;
            }
            staffCommissionModel.SelectStaffInfo = staffCommissionModel.AllEmpStaffInfo.FirstOrDefault(p => p.pk == staffPk);
            if (staffCommissionModel.SelectStaffInfo == null)
            {
                return null;
            }
            staffCommissionModel.Position = staffCommissionModel.SelectStaffInfo.v_duty_name;
            int productType = itemModel.i_item_classify.Value;
            decimal cmnParameter = 0;
            // The parent is the line in m_itemModelList whose v_dishes_key equals this line's
            // relevance key and whose list type is "2600". This depends on loadCheckOutItem having
            // filled the list for the same bill.
            bill_prestore_item ddata = m_itemModelList.FirstOrDefault(m => m.v_dishes_key == itemModel.v_relevance_key && m.i_item_list_type == "2600");
            // Without a parent or a matching detail, the entry is still returned, with a
            // FixedMoney of 0.
            if (ddata != null && m_packageDetail != null)
            {
                sale_package_detail detail = m_packageDetail.FirstOrDefault(m => m.v_package_no == ddata.v_item_no && m.i_type == itemModel.i_item_classify && m.i_good_pk == itemModel.i_item_pk);
                if (detail != null)
                {
                    // The state chooses the detail's per-guest-type amount. States outside 0 to 5
                    // leave it at 0.
                    switch (state)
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
                    }
                }
            }
            staffCommissionModel.CommissionType = 0;
            staffCommissionModel.Ratio = 0;
            staffCommissionModel.FixedMoney = cmnParameter;
            return staffCommissionModel;
        }

        /// <summary>
        /// Clears both outputs first, so the caller gets 0 and 0 on null input, an unknown product
        /// type, or a model whose type does not match productType.
        /// </summary>
        public static void calMemberIntegral(emp_staff_info empData, object productModel, int productType, int guestType, mem_data memModel, ref int Type, ref decimal cmnParameter)
        {
            Type = 0;
            cmnParameter = 0;
            if (empData == null || productModel == null) { return; }
            // Reloads the three flags from settings on every call, so a change to a setting takes
            // effect on the next commission lookup.
            LoadedParameter();
            //菜品
            if (productType == 0)
            {
                base_server_item_info serverModel = productModel as base_server_item_info;
                if (serverModel == null) { return; }
                // Only services use guestType and the member; goods always use the non-specified
                // fields.
                calServeItemCommission(empData, serverModel, productType, guestType, memModel, ref Type, ref cmnParameter);
            }//商品的提成
            else if (productType == 1)
            {
                base_goods_info goodsModel = productModel as base_goods_info;
                if (goodsModel == null) { return; }
                calGoodsItemCommission(empData, goodsModel, productType, ref Type, ref cmnParameter);
            }
        }
        /// <summary>
        /// 计算服务项目提成；guestType：0非指定，1指定，2加班，3呼叫，4点将，5加钟
        /// </summary>
        public static void calServeItemCommission(emp_staff_info empData, base_server_item_info serverModel, int productType, int guestType, mem_data memModel, ref int Type, ref decimal cmnParameter)
        {
            Type = 0;
            cmnParameter = 0;
            // With no scheme, the service's own per-guest-type settings apply. A scheme that
            // exists but has i_enabled other than 1 yields 0 and 0 instead.
            emp_goods_push_money goodsPushMoney = getServeCommission(empData, serverModel);
            //没有提成方案时按服务项目自身的提成设置
            if (goodsPushMoney == null)
            {
                switch (guestType)
                {
                    case 0://非指定客源
                        Type = serverModel.i_fzdktc_type.Value;
                        cmnParameter = serverModel.f_fzdktc_params.Value;
                        break;
                    case 1://指定客源
                        Type = serverModel.i_zdktc_type.Value;
                        cmnParameter = serverModel.f_zdktc_params.Value;
                        break;
                    case 2://加班客源
                        Type = serverModel.i_overtime_tc_type.Value;
                        cmnParameter = serverModel.f_overtime_params.Value;
                        break;
                    case 3://呼叫客源
                        Type = serverModel.i_call_type.Value;
                        cmnParameter = serverModel.f_call_params.Value;
                        break;
                    case 4://点将客源
                        Type = serverModel.i_select_type.Value;
                        cmnParameter = serverModel.f_select_params.Value;
                        break;
                    case 5://加钟客源
                        Type = serverModel.i_addbell_type.Value;
                        cmnParameter = serverModel.f_addbell_params.Value;
                        break;
                }
                return;
            }
            if (goodsPushMoney.i_enabled != 1) { return; }
            //普通提成
            if (m_i_member_commission_flag == 0 || memModel == null)
            {
                switch (guestType)
                {
                    case 0://非指定客源
                        Type = goodsPushMoney.i_fzdktc_type.Value;
                        // In each case, type 0 reads the money field and any other type reads the
                        // ratio field. Example: i_fzdktc_type 1 returns f_fzdktc_rato as the
                        // ratio.
                        cmnParameter = goodsPushMoney.i_fzdktc_type == 0 ? goodsPushMoney.f_fzdktc_money.Value : goodsPushMoney.f_fzdktc_rato.Value;
                        break;
                    case 1://指定客源
                        Type = goodsPushMoney.i_zdktc_type.Value;
                        cmnParameter = goodsPushMoney.i_zdktc_type == 0 ? goodsPushMoney.f_zdktc_money.Value : goodsPushMoney.f_zdktc_rato.Value;
                        break;
                    case 2://加班客源
                        Type = goodsPushMoney.i_jbtc_type.Value;
                        cmnParameter = goodsPushMoney.i_jbtc_type == 0 ? goodsPushMoney.f_jbtc_money.Value : goodsPushMoney.f_jbtc_rato.Value;
                        break;
                    case 3://呼叫客源
                        Type = goodsPushMoney.i_call_type.Value;
                        cmnParameter = goodsPushMoney.i_call_type == 0 ? goodsPushMoney.f_call_money.Value : goodsPushMoney.f_call_rato.Value;
                        break;
                    case 4://点将客源
                        Type = goodsPushMoney.i_select_type.Value;
                        cmnParameter = goodsPushMoney.i_select_type == 0 ? goodsPushMoney.f_select_money.Value : goodsPushMoney.f_select_rato.Value;
                        break;
                    case 5://加钟客源
                        Type = goodsPushMoney.i_addbell_type.Value;
                        cmnParameter = goodsPushMoney.i_addbell_type == 0 ? goodsPushMoney.f_addbell_money.Value : goodsPushMoney.f_addbell_rato.Value;
                        break;
                }
            }
            //会员提成
            else
            {
                // Same type and field pairing as the ordinary branch, using the member versions of
                // each field.
                switch (guestType)
                {
                    case 0://会员非指定
                        Type = goodsPushMoney.i_hk_fzdktc_type.Value;
                        cmnParameter = goodsPushMoney.i_hk_fzdktc_type == 0 ? goodsPushMoney.f_hk_fzdktc_money.Value : goodsPushMoney.f_hk_fzdktc_rato.Value;
                        break;
                    case 1://会员指定
                        Type = goodsPushMoney.i_hk_zdktc_type.Value;
                        cmnParameter = goodsPushMoney.i_hk_zdktc_type == 0 ? goodsPushMoney.f_hk_zdktc_money.Value : goodsPushMoney.f_hk_zdktc_rato.Value;
                        break;
                    case 2://会员加班
                        Type = goodsPushMoney.i_hk_jbtc_type.Value;
                        cmnParameter = goodsPushMoney.i_hk_jbtc_type == 0 ? goodsPushMoney.f_hk_jbtc_money.Value : goodsPushMoney.f_hk_jbtc_rato.Value;
                        break;
                    case 3://会员呼叫
                        Type = goodsPushMoney.i_hk_call_type.Value;
                        cmnParameter = goodsPushMoney.i_hk_call_type == 0 ? goodsPushMoney.f_hk_call_money.Value : goodsPushMoney.f_hk_call_rato.Value;
                        break;
                    case 4://会员点将
                        Type = goodsPushMoney.i_hk_select_type.Value;
                        cmnParameter = goodsPushMoney.i_hk_select_type == 0 ? goodsPushMoney.f_hk_select_money.Value : goodsPushMoney.f_hk_select_rato.Value;
                        break;
                    case 5://会员加钟
                        Type = goodsPushMoney.i_hk_addbell_type.Value;
                        cmnParameter = goodsPushMoney.i_hk_addbell_type == 0 ? goodsPushMoney.f_hk_addbell_money.Value : goodsPushMoney.f_hk_addbell_rato.Value;
                        break;
                }
            }
        }
        /// <summary>
        /// 获取服务项目提成方案
        /// </summary>
        public static emp_goods_push_money getServeCommission(emp_staff_info empData, base_server_item_info serverModel)
        {
            emp_goods_push_money goodsPushMoney = null;
            // Mode 0 looks up the scheme by staff pk; mode 2 returns null, so the service's own
            // settings apply; any other mode looks it up by duty pk. An unknown duty also gives
            // null.
            if (m_i_enabled_staff_or_Duty_commission == 0)
            {
                goodsPushMoney = (emp_goods_push_money)EmployeeManager.Instance.GetItemPushMoneyModels(m_i_enabled_staff_or_Duty_commission, 0, empData.pk, serverModel.pk);
            }
            else if (m_i_enabled_staff_or_Duty_commission != 2)
            {
                base_duty_info tempModel = DutyManager.Instance.GetDutyInfoModel(empData.i_duty_pk.Value);
                if (tempModel != null)
                {
                    goodsPushMoney = (emp_goods_push_money)EmployeeManager.Instance.GetItemPushMoneyModels(m_i_enabled_staff_or_Duty_commission, 0, tempModel.pk, serverModel.pk);
                }
            }
            return goodsPushMoney;
        }
        #region //商品提成

        /// <summary>
        /// Goods commission always uses the non-specified fields of a scheme, whatever the guest
        /// type.
        /// </summary>
        public static void calGoodsItemCommission(emp_staff_info empData, base_goods_info goodsModel, int productType, ref int Type, ref decimal cmnParameter)
        {
            Type = 0;
            cmnParameter = 0;
            emp_goods_push_money goodsPushMoney = null;
            // Every mode other than 0, including 2, looks the scheme up by duty. If the duty
            // record is missing, the method returns 0 and 0 without falling back to the goods' own
            // settings.
            if (m_i_enabled_staff_or_Duty_commission == 0)
            {
                goodsPushMoney = (emp_goods_push_money)EmployeeManager.Instance.GetItemPushMoneyModels(m_i_enabled_staff_or_Duty_commission, productType, empData.pk, goodsModel.pk);
            }
            else
            {
                base_duty_info tempModel = DutyManager.Instance.GetDutyInfoModel(empData.i_duty_pk.Value);
                if (tempModel == null) { return; }
                goodsPushMoney = (emp_goods_push_money)EmployeeManager.Instance.GetItemPushMoneyModels(m_i_enabled_staff_or_Duty_commission, productType, empData.i_duty_pk.Value, goodsModel.pk);
            }
            // Here a scheme counts as disabled only when i_enabled is 0. In that case, or with no
            // scheme, the goods' own brokerage style and parameter apply.
            if (goodsPushMoney == null || goodsPushMoney.i_enabled == 0)
            {
                Type = goodsModel.i_brokerage_style.Value;
                cmnParameter = goodsModel.f_brokerage_params.Value;
            }
            else
            {
                Type = goodsPushMoney.i_fzdktc_type.Value;
                cmnParameter = goodsPushMoney.i_fzdktc_type == 0 ? goodsPushMoney.f_fzdktc_money.Value : goodsPushMoney.f_fzdktc_rato.Value;
            }
        }

        #endregion
        /// <summary>
        /// 参数
        /// </summary>
        public static void LoadedParameter()
        {
            string isuserString = PublicInfoManager.GetEmpParamSettingValue("14101", FhvalidityPeriod);
            if (!string.IsNullOrEmpty(isuserString))
            {
                m_i_staff_setting_flag = int.Parse(isuserString);
            }
            string fhString = PublicInfoManager.GetEmpParamSettingValue("14103", FhvalidityPeriod);
            if (!string.IsNullOrEmpty(fhString))
            {
                m_i_member_commission_flag = int.Parse(fhString);
            }
            string isvalidityPeriod = PublicInfoManager.GetEmpParamSettingValue("14104", FhvalidityPeriod);
            if (!string.IsNullOrEmpty(isvalidityPeriod))
            {
                m_i_enabled_staff_or_Duty_commission = int.Parse(isvalidityPeriod);
            }
        }
    }
}
