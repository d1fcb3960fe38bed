/*
 * Builds the checkout's display rows from a bill's prestore item records and attaches commission
 * staff to each row. loadCheckOutItem drops records with status -1, keeps a copy in the shared
 * static m_itemModelList, and loads the goods, service item, package, goods type and package
 * detail lists plus front-office settings. It then maps each record into a SellProductInfoModel,
 * tagging names by list type and status and choosing prices. For rows that qualify,
 * StaffCommissionModelList splits six comma-separated staff pk fields and turns each pk into a
 * StaffCommissionModel carrying a commission state from 0 to 5. GetStaffCommissionModel fills one
 * of these from the staff list and the ratio or fixed money reported by CommissionManger.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using StaffCommissionModel = VallaNia.Models.Model.StaffCommissionModel;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;
using ElmeVia.Models.Model;
using ElmeVia.Modules;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.Common;
using VeltaVia.Modules.CommissionManger;
using VeltaVia.Modules.MemberManager;
#endregion

#region

using GarviTro.BLL.EmployeeManagement;

#endregion

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckoutManager
    {
        /// <summary>
        /// 收银项目
        /// </summary>
        /// <param name="itemModelList">服务项目</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<SellProductInfoModel> loadCheckOutItem(
            List<bill_prestore_item> itemModelList)
        {
            var listModel = new List<SellProductInfoModel>();
            // A null or empty input returns the empty list at once, before m_itemModelList is
            // reassigned, so that field keeps whatever an earlier call stored.
            if (itemModelList == null || itemModelList.Count == 0)
            {
                return listModel;
            }
            // Records with status -1 are removed first, so they reach neither m_itemModelList nor
            // the returned rows.
            itemModelList = itemModelList.Where(p => p.i_status != -1).ToList();
            // The loop below walks this stored copy rather than the parameter, so m_itemModelList
            // holds exactly the records the returned rows were built from.
            m_itemModelList = new List<bill_prestore_item>(itemModelList);

            //0、基础项目信息列表(因为有项目已经删除了的情况，所以分了类型分别加载)
            List<base_goods_info> allGoodsModel = GoodsManagement.Instance.GetGoodsModelList();
            // These lists are fetched once per call and searched by pk for every record; a record
            // whose pk is not found keeps the model's default flag values.
            List<base_server_item_info> allServiceItemInfoModel = GoodsManagement.Instance.GetServiceItemModelList();
            List<sale_package_data> allPackageDataModel = MarketingProgramManager.Instance.GetPackageDataModelList();
            List<base_goods_type> allGoodsTypeModel = GoodsManagement.Instance.GetGoodsTypeModelList();
            
            //基础套餐
            m_packageDetail = MarketingProgramManager.Instance.GetPackageDetailModelList();
            //员工列表
            //添加虚拟员工账号，虚拟前台
            var m_StaffModelLists = new List<emp_staff_info>();
            // A placeholder staff entry with v_no "admin" is put ahead of the employees from
            // GetJSEmployeeInfoModelLists(0), so a pk lookup in this list finds it before any
            // employee with the same pk.
            emp_staff_info item = new emp_staff_info();
            item.v_no = "admin";
            m_StaffModelLists.Add(item);           //将虚拟员工账号添加到员工列表
            
            m_StaffModelLists.AddRange(EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0));


            //获取不减时的类型 
            string reduction_Items_type_show = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_reduction_Items_type_show);         //不减时项目类型
            // strArr stays null when the setting is missing, and the checks below treat null the
            // same as "type not listed".
            string[] strArr = null;
            if (reduction_Items_type_show != null)
            {
                
                  // Entries are not trimmed: "2,5" gives "2" and "5", but "2, 5" gives " 5", which
                  // never matches type pk 5.
                  strArr = reduction_Items_type_show.Split(',');

            }

            //是否自由入场 0,保持原（减时方式） 1
            string free_entry_Over_Time_way_type = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_Over_Time_way_type);
            // Only the value 1 is tested below; any other value leaves IsReductionOvertime
            // untouched for every row.
            int free_entry_Over_Time_way_type_ino = free_entry_Over_Time_way_type.ConvertStringToInt();



            //项目类型
            base_goods_type goodTypeModelSelect = null;

            // The variable is reused, but a new model is created on each pass, so every row in the
            // result is a separate object.
            SellProductInfoModel qModel = null;
            foreach (bill_prestore_item s in m_itemModelList)
            {
                qModel = new SellProductInfoModel { PrestoreItem = s };
                qModel.Pk = (int)s.i_item_pk;
                qModel.VTradeNo = s.v_trade_no;
                qModel.Name = s.v_item_name;
                qModel.StrRoomNo = s.v_room_no;
                qModel.StrRoomName = s.v_room_name;
                qModel.StrHandName = s.v_sp_name;
                qModel.StrHandNo = s.v_sp_no;
                qModel.vDdNo = s.v_bills_no;
                qModel.IsPassageGate = s.i_passage_gate_item ==1;//通道票价加
                qModel.SalesmanPk = (int)s.i_salesman_pk; //--销售人
                qModel.SalesmanName = s.v_salesman_name;
                qModel.SalesmanNo = s.v_salesman_no;
                qModel.SalesmanMoney = (decimal)s.f_salesman_money;
                qModel.AddClock = (int)s.i_add_clock_flag;
                // Falls back to t_create_time when no place-order time is set; if both are empty,
                // reading Value throws InvalidOperationException.
                qModel.LdDateTime = s.t_place_order_time.HasValue ? s.t_place_order_time.Value : s.t_create_time.Value; //落单时间
                qModel.v_place_name = s.v_operator_name; //--落单人姓名
                qModel.i_place_pk = (int)s.i_operator_pk; //--落单人pk
                // Classify 0 reads flags from service items, 1 from goods and 2 from packages; any
                // other value skips the flag lookup entirely.
                switch (s.i_item_classify)
                {
                    case 0://服务项目
                        var serviceModel =
                            allServiceItemInfoModel.FirstOrDefault(p => s.i_item_pk == p.pk);
                        if (serviceModel != null)
                        {
                            qModel.IsJoinTickets = (int)serviceModel.i_derate_tickets_flag;
                            // Example: with the setting at 1 and strArr {"2","5"}, a service item
                            // of type pk 3 gets IsReductionOvertime false, while type pk 5 keeps
                            // the model's default.
                            if ((strArr == null || !strArr.Contains(serviceModel.i_type_pk.ToString())) && free_entry_Over_Time_way_type_ino == 1)//是否自由入场 0,保持原（减时方式） 1
                            {
                                qModel.IsReductionOvertime = false;
                            }
                            if (serviceModel.i_zdxf == 1) qModel.IsZDXF = true;
                            if (serviceModel.i_mem_zsmoney == 1)
                            {
                                qModel.IsMemZsMoney = true;
                            }
                            else
                            {
                                qModel.IsMemZsMoney = false;
                            }
                        }
                        break;
                    case 1://卖品
                        var goodsModel = allGoodsModel.FirstOrDefault(p => s.i_item_pk == p.pk);
                        if (goodsModel != null)
                        {
                            qModel.IsJoinTickets = (int)goodsModel.i_derate_tickets_flag;
                            if ((strArr == null || !strArr.Contains(goodsModel.i_type_pk.ToString())) && free_entry_Over_Time_way_type_ino == 1)//是否自由入场 0,保持原（减时方式） 1
                            {
                                qModel.IsReductionOvertime = false;
                            }
                            if (goodsModel.i_zdxf == 1) qModel.IsZDXF = true;
                            if (goodsModel.i_mem_zsmoney == 1)
                            {
                                qModel.IsMemZsMoney = true;
                            }
                            else
                            {
                                qModel.IsMemZsMoney = false;
                            }
                        }
                        break;
                    case 2:
                        // Packages set only IsZDXF and IsJoinTickets; the overtime and member
                        // money checks used for services and goods are not applied here.
                        var packageDataModel = allPackageDataModel.FirstOrDefault(p => s.i_item_pk == p.pk);
                        if (packageDataModel != null)
                        {
                            if (packageDataModel.i_zdxf == 1) qModel.IsZDXF = true;
                            qModel.IsJoinTickets = (int)packageDataModel.i_jm_tickets;
                        }
                        break;
                }
                // The Contains checks stop a tag from being added twice when the stored name
                // already carries it.
                if (s.i_item_list_type == "3" && !s.v_item_name.Contains("【免】"))
                {
                    qModel.Name = "【免】" + s.v_item_name;
                }
                else if (s.i_item_list_type == "7" && !s.v_item_name.Contains("【赠】"))
                {
                    qModel.Name = "【赠】" + s.v_item_name;
                }
                // The status tag is prefixed to the original item name, not to qModel.Name, so it
                // replaces any list-type tag: list type "3" with status 1 and name "A" ends as
                // "【退】A", not "【退】【免】A".
                if (s.i_status == 2 && !s.v_item_name.Contains("【转】"))
                {
                    qModel.Name = "【转】" + s.v_item_name;
                }else if (s.i_status == 1 && !s.v_item_name.Contains("【退】"))
                {
                    qModel.Name = "【退】" + s.v_item_name;
                }

                // The setting is read again for every record; MrPrice uses the modified price only
                // when it is "1" and no member is loaded, while Price takes the modified price in
                // both branches.
                string addCountMemberConsumptionPriceSetting = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_change_price_not_youhui);
                if (addCountMemberConsumptionPriceSetting == "1" && MemberManager.MemberManager.MemberData == null)
                {
                    qModel.MrPrice = (decimal)s.f_modify_price;
                    qModel.Price = (decimal)s.f_modify_price;
                }
                else
                {
                    qModel.MrPrice = (decimal)s.f_price;
                    qModel.Price = (decimal)s.f_modify_price;
                }
                // This runs before the member price step, so a record with i_ydc 2 and a positive
                // f_member_price still ends with that member price as Price and 0 as MrPrice.
                if (s.i_ydc == 2)
                {//临时沿袭老版本  如果是售卖券  则单价为0
                    qModel.MrPrice = 0;
                    qModel.Price = 0;
                }
                qModel.HandWork = s.v_hand_no;  //工牌号
                // A positive member price replaces Price only; MrPrice keeps the value chosen
                // above.
                if (s.f_member_price != null && s.f_member_price > 0)
                {
                    qModel.Price = (decimal)s.f_member_price; //会员价
                }
                // A missing discount is treated as 100.
                qModel.Discount = s.i_discount ?? 100;
                qModel.Integral = s.f_item_integral == null ? (decimal)0 : (decimal)s.f_item_integral; //0
                qModel.Tickets = (int)s.i_ydc;
                qModel.SelectAllProductInfo = new AllProductInfoModel();
                qModel.SelectAllProductInfo.No = s.v_item_no;
                qModel.SelectAllProductInfo.Price = (decimal)s.f_price;
                qModel.SelectAllProductInfo.Name = s.v_item_name;
                qModel.SelectAllProductInfo.type = (int)s.i_item_classify;
                // Productinfo is fetched again through the single-item getters, not taken from the
                // lists loaded earlier; a type outside 0 to 2 leaves it unset.
                if (qModel.SelectAllProductInfo.type == 0)
                {
                    qModel.SelectAllProductInfo.Productinfo = GoodsManagement.Instance.GetServiceItemModel((int)s.i_item_pk);
                        
                }
                else if (qModel.SelectAllProductInfo.type == 1)
                {
                    qModel.SelectAllProductInfo.Productinfo = GoodsManagement.Instance.GetGoodsModel((int)s.i_item_pk);
                }
                else if (qModel.SelectAllProductInfo.type == 2)
                {
                    qModel.SelectAllProductInfo.Productinfo = MarketingProgramManager.Instance.GetPackageDataModel((int)s.i_item_pk);
                }
                qModel.Type = (int)s.i_item_classify;
                // Type 2 shows 【活动】, type 0 shows 【服】, and every other type, including unknown
                // ones, shows 【售】.
                qModel.StrType = qModel.Type == 2 ? "【活动】" : (qModel.Type == 0 ? "【服】" : "【售】");
                qModel.Guid = s.v_dishes_key;
                qModel.RelevanceGuid = s.v_relevance_key;
                // This writes into the record itself: an empty v_order_no is filled with
                // v_bills_no.
                if (string.IsNullOrEmpty(qModel.PrestoreItem.v_order_no))
                {
                    qModel.PrestoreItem.v_order_no = qModel.PrestoreItem.v_bills_no;
                }
                long num = 0;
                // A value that does not parse leaves num at 0, so "abc" becomes list type 0; a
                // parsed value outside the int range makes Convert.ToInt32 throw
                // OverflowException.
                long.TryParse(s.i_item_list_type, out num);
                qModel.I_item_list_type = Convert.ToInt32(num);
                qModel.Quantity = (decimal)s.f_amount;
                qModel.AfterDiscountPrice = (decimal)s.f_total_money;
                qModel.Status = (int)s.i_status;
                // The six name fields are joined with no separator; null parts add nothing.
                qModel.StrCommissionStaff = s.v_no_specify_guest_name + s.v_specify_guest_name + s.v_overtime_name + s.v_call_clock_name + s.v_select_clock_name + s.v_addbell_clock_name;
                // Commission staff is loaded for services and goods, and for any list type "7"
                // record, unless the status is 1; other rows leave CommissionStaffList unset.
                if ((s.i_item_classify == 0 || s.i_item_classify == 1 || s.i_item_list_type =="7") && s.i_status != 1)
                {
                    qModel.CommissionStaffList = StaffCommissionModelList(s, m_StaffModelLists);
                }

                //设置项目类型
                goodTypeModelSelect =
                    allGoodsTypeModel.FirstOrDefault(m => s.v_item_type_no == m.v_no);
                if (goodTypeModelSelect != null)
                {
                    qModel.ItemType = goodTypeModelSelect.pk;
                }
                // Like v_order_no above, this writes back into the record, so a missing
                // place-order time becomes the creation time on the record as well.
                if (!s.t_place_order_time.HasValue)
                {
                    s.t_place_order_time = s.t_create_time;
                }
                qModel.LuoDanTime = s.t_place_order_time.Value;
                listModel.Add(qModel);
            }
            return listModel;
        }


        /// <summary>
        /// 加载账单 项目佣金人员
        /// </summary>
        /// <param name="itemModel">账单项目</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<StaffCommissionModel> StaffCommissionModelList(bill_prestore_item itemModel, List<emp_staff_info> m_StaffModelLists)
        {
            // The result keeps a fixed order: no-specify pks with state 0, specify 1, overtime 2,
            // call clock 3, select clock 4, add-bell 5, each in the order the pks appear in its
            // string.
            var list = new List<StaffCommissionModel>();
            StaffCommissionModel model = null;
            //不指定
            if (!string.IsNullOrEmpty(itemModel.v_no_specify_guest_pk))
            {
                string[] noSpecifyGuestPks = itemModel.v_no_specify_guest_pk.Split(',');
                for (int i = 0; i < noSpecifyGuestPks.Length; i++)
                {
                    // Blank entries from doubled or trailing commas are skipped: "12,,15," yields
                    // pks 12 and 15 only.
                    if (noSpecifyGuestPks[i].Trim() == null || noSpecifyGuestPks[i].Trim() == "")
                    {
                        continue;
                    }
                    // For list type "7" the same pk and state go to GetSelectEmployeeType instead
                    // of GetStaffCommissionModel.
                    if (itemModel.i_item_list_type == "7")
                    {
                        // int.Parse throws FormatException on a non-numeric entry such as "a",
                        // which ends the whole method with no partial list returned.
                        model = GetSelectEmployeeType(itemModel, int.Parse(noSpecifyGuestPks[i].Trim()),
                            0, m_StaffModelLists);
                    }
                    else
                    {
                        model = GetStaffCommissionModel(itemModel, int.Parse(noSpecifyGuestPks[i].Trim()),
                            0, m_StaffModelLists);
                    }
                    // A pk that matches no staff entry yields null and is left out, so that staff
                    // member drops from the list without error.
                    if (model != null)
                    {
                        list.Add(model);
                    }
                }
            }
            //指定
            if (!string.IsNullOrEmpty(itemModel.v_specify_guest_pk))
            {
                // The same pk listed in two fields, or twice in one field, produces a separate
                // entry each time; nothing removes duplicates.
                string[] specifyGuestPks = itemModel.v_specify_guest_pk.Split(',');
                for (int i = 0; i < specifyGuestPks.Length; i++)
                {
                    if (specifyGuestPks[i].Trim() == null || specifyGuestPks[i].Trim() == "")
                    {
                        continue;
                    }
                    if (itemModel.i_item_list_type == "7")
                    {
                        // State 1 is the only state for which GetStaffCommissionModel sets
                        // IsAssignGuest to true.
                        model = GetSelectEmployeeType(itemModel, int.Parse(specifyGuestPks[i].Trim()),
     1, m_StaffModelLists);
                    }
                    else
                    {
                        model = GetStaffCommissionModel(itemModel, int.Parse(specifyGuestPks[i].Trim()),
                            1, m_StaffModelLists);
                    }
                    if (model != null)
                    {
                        list.Add(model);
                    }
                }
            }
            //超时
            if (!string.IsNullOrEmpty(itemModel.v_overtime_pk))
            {
                // Overtime pks are handled exactly like the fields above, with state 2.
                string[] overtimePks = itemModel.v_overtime_pk.Split(',');
                for (int i = 0; i < overtimePks.Length; i++)
                {
                    if (overtimePks[i].Trim() == null || overtimePks[i].Trim() == "")
                    {
                        continue;
                    }
                    if (itemModel.i_item_list_type == "7")
                    {
                        model = GetSelectEmployeeType(itemModel, int.Parse(overtimePks[i].Trim()),
                            2, m_StaffModelLists);
                    }
                    else
                    {
                        model = GetStaffCommissionModel(itemModel, int.Parse(overtimePks[i].Trim()),
                            2, m_StaffModelLists);
                    }
                    if (model != null)
                    {
                        list.Add(model);
                    }
                }
            }
            //续钟
            if (!string.IsNullOrEmpty(itemModel.v_call_clock_pk))
            {
                // Call clock pks use state 3.
                string[] callClockPks = itemModel.v_call_clock_pk.Split(',');
                for (int i = 0; i < callClockPks.Length; i++)
                {
                    if (callClockPks[i].Trim() == null || callClockPks[i].Trim() == "")
                    {
                        continue;
                    }
                    if (itemModel.i_item_list_type == "7")
                    {
                        model = GetSelectEmployeeType(itemModel, int.Parse(callClockPks[i].Trim()),
                            3, m_StaffModelLists);
                    }
                    else
                    {
                        model = GetStaffCommissionModel(itemModel, int.Parse(callClockPks[i].Trim()),
                            3, m_StaffModelLists);
                    }
                    if (model != null)
                    {
                        list.Add(model);
                    }
                }
            }
            //点钟
            if (!string.IsNullOrEmpty(itemModel.v_select_clock_pk))
            {
                // Select clock pks use state 4.
                string[] selectClockPks = itemModel.v_select_clock_pk.Split(',');
                for (int i = 0; i < selectClockPks.Length; i++)
                {
                    if (selectClockPks[i].Trim() == null || selectClockPks[i].Trim() == "")
                    {
                        continue;
                    }
                    if (itemModel.i_item_list_type == "7")
                    {
                        model = GetSelectEmployeeType(itemModel, int.Parse(selectClockPks[i].Trim()),
                            4, m_StaffModelLists);
                    }
                    else
                    {
                        model = GetStaffCommissionModel(itemModel, int.Parse(selectClockPks[i].Trim()),
                            4, m_StaffModelLists);
                    }

                    if (model != null)
                    {
                        list.Add(model);
                    }
                }
            }
            //加钟
            if (!string.IsNullOrEmpty(itemModel.v_addbell_clock_pk))
            {
                // Add-bell clock pks use state 5, the last block, so these entries always come at
                // the end of the list.
                string[] addbellClockPks = itemModel.v_addbell_clock_pk.Split(',');
                for (int i = 0; i < addbellClockPks.Length; i++)
                {
                    if (addbellClockPks[i].Trim() == null || addbellClockPks[i].Trim() == "")
                    {
                        continue;
                    }
                    if (itemModel.i_item_list_type == "7")
                    {
                        model = GetSelectEmployeeType(itemModel, int.Parse(addbellClockPks[i].Trim()),
                            5, m_StaffModelLists);
                    }
                    else
                    {
                        model = GetStaffCommissionModel(itemModel, int.Parse(addbellClockPks[i].Trim()),
                            5, m_StaffModelLists);
                    }
                   
                    if (model != null)
                    {
                        list.Add(model);
                    }
                }
            }
            return list;
        }

        /// <summary>
        ///  后台审核
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
       private static StaffCommissionModel GetStaffCommissionModel(bill_prestore_item e, int i, int l
            , List<emp_staff_info> m_StaffModelLists)
        {
           
            // Each model gets its own new ObservableCollection built from the shared staff list,
            // so adding to or removing from one model's collection does not change the others.
            var model = new StaffCommissionModel();
            model.AllEmpStaffInfo = new ObservableCollection<emp_staff_info>(m_StaffModelLists);
            // The state passed in, 0 to 5, is kept as CommissionState.
            model.CommissionState = l;
            if (l == 1)
            {
                model.IsAssignGuest = true;
            }
            else
            {
                model.IsAssignGuest = false;
            }
            model.SelectStaffInfo =
                   model.AllEmpStaffInfo.FirstOrDefault(p => p.pk == i);
            // A pk that is not in the staff list returns null instead of a half-filled model,
            // which StaffCommissionModelList then skips.
            if (model.SelectStaffInfo == null)
            {
                return null;
            }
            model.Position = model.SelectStaffInfo.v_duty_name;
            // Classify 0 reads a service item and every other value reads a goods record; from
            // StaffCommissionModelList this method is reached only for classify 0 or 1 records not
            // of list type "7".
            int types = (int)e.i_item_classify;
            // Both start at zero and are filled by reference by calMemberIntegral; if it leaves
            // them unchanged the model gets CommissionType 0 and FixedMoney 0.
            int iii = 0;
            decimal mrr = default(decimal);
            if (types == 0)
            {
                base_server_item_info goodsInfoModel = GoodsManagement.Instance.GetServiceItemModel((int)e.i_item_pk);
                CommissionManger.CommissionManger.Instance.calMemberIntegral(model.SelectStaffInfo, goodsInfoModel, types, l, ref iii, ref mrr);
            }
            else
            {
                base_goods_info goodsInfoModel = GoodsManagement.Instance.GetGoodsModel((int)e.i_item_pk);
                CommissionManger.CommissionManger.Instance.calMemberIntegral(model.SelectStaffInfo, goodsInfoModel, types, l, ref iii, ref mrr);
            }
            model.CommissionType = iii;
            // A type of 0 means mrr is a fixed amount; any other type means mrr is a ratio.
            // Example: type 1 with mrr 10 gives Ratio 10 and FixedMoney 0.
            if (iii == 0)
            {
                model.Ratio = 0;
                model.FixedMoney = mrr;
            }
            else
            {
                model.Ratio = mrr;
                model.FixedMoney = 0;
            }
            return model;
        }
    }
}
