/*
 * Keeps a table of today's reservations keyed by room number, and turns a reservation's ordered
 * items either into saved bill prestore records or into editable sale-line models. The dictionary
 * is built by LoadReservationKeys when the type is initialized. addDishesOfTable checks its
 * inputs, loads the reservation's items and, if there is one, the member, then passes everything
 * to addPrestoreItem. addPrestoreItem looks up each item's product, salesman, staff, room and
 * member discount, and saves one record per item. editReservationItemModel reads the same items
 * and staff-link records and builds display models with commission staff lists for editing.
 */
namespace ElmeVia.Modules.RoomManager
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GarviTro;
    using System.Collections.ObjectModel;
    using System.Windows;
    using ElmeVia.Models.Model;
    using ElmeVia.Modules.CheckoutManager;
    using ElmeVia.Modules.DiscountManager;
    using ElmeVia.Modules.StaticVariables;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro.BLL.BillsManagement;
    using GarviTro.BLL.EmployeeManagement;
    using GarviTro.BLL.GoodsManagement;
    using GarviTro.BLL.MemberManagement;
    using GarviTro.BLL.ReserveManagement;
    using BribeRo;

    /// <summary>
    /// 预约台位操作类
    /// </summary>
    public class ReserveTableManager
    {
        /// <summary>
        /// 预订中的房间（键：房间编号）：今天有效的预订单，房台列表按它显示预订状态
        /// </summary>
        public static Dictionary<string, base_reservation_info> s_reservationKeys = LoadReservationKeys();

        /// <summary>
        /// Builds the room-number map from the reservation manager's list and skips entries that
        /// have no room number. If the list is null, the result is an empty dictionary.
        /// </summary>
        private static Dictionary<string, base_reservation_info> LoadReservationKeys()
        {
            Dictionary<string, base_reservation_info> keys = new Dictionary<string, base_reservation_info>();
            try
            {
                List<base_reservation_info> list = ReserveManager.Instance.GetTimeReservationInfoModelList();
                if (list != null)
                {
                    foreach (base_reservation_info item in list.Where(r => !string.IsNullOrEmpty(r.v_room_no)))
                    {
                        // The indexer is used instead of Add, so a second reservation for the same
                        // room does not throw; the later one wins. For example, two entries for
                        // room "A1" leave only the second in the map.
                        keys[item.v_room_no] = item;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and whatever keys were gathered are still returned. If
                // an exception escaped a static field initializer, it would surface as a
                // TypeInitializationException and make the whole class unusable.
                QuaviNex.Log.LogHelper.WriteLog(typeof(ReserveTableManager), ex.ToString());
            }
            return keys;
        }


        /// <summary>
        /// 添加房台开台记录
        /// </summary>
        /// <param name="ddNo"></param>
        /// <returns></returns>
        public static void addDishesOfTable(string ddNo, base_reservation_info ddxxModel, base_room_Info czzlModel)
        {
            // Each guard returns silently, so no records are written when the bill number is
            // empty, the reservation number is empty, or the reservation has no items.
            if (string.IsNullOrEmpty(ddNo))
            {
                return;
            }
            if (string.IsNullOrEmpty(ddxxModel.v_no))
            {
                return;
            }
            var ddzlModel = ReserveManager.Instance.GetNoReservationItemModelList(ddxxModel.v_no);
            if (ddzlModel == null)
            {
                return;
            }
            if (ddzlModel.Count <= 0)
            {
                return;
            }
            // memModel stays null when the reservation has no member key, and in that case
            // addPrestoreItem skips the member discount step.
            mem_data memModel = null;
            if (ddxxModel.i_member_pk != null)
            {
                memModel = MemberProfileManager.Instance.getZLModel( ddxxModel.i_member_pk.Value);
            }
            addPrestoreItem(ddNo, ddxxModel, ddzlModel, memModel);
        }

        /// <summary>
        /// 添加到预存表
        /// </summary>
        /// <param name="ddNo"></param>
        /// <param name="ddxxModel"></param>
        /// <param name="ddzlModel"></param>
        /// <param name="memModel"></param>
        private static void addPrestoreItem(object ddNo, object ddxxModel, List<base_reservation_Item> ddzlModel, object memModel)
        {
            base_server_item_info serverModel;
            base_goods_info goodsModel;
            bill_prestore_item czpwItemModel;
            base_reservation_info czxxModel = (base_reservation_info)ddxxModel;
            // All reference lists are fetched once per call before the loop, so each item's
            // lookups run in memory against the same snapshot.
            List<base_goods_info> goodsModelList = GoodsManagement.Instance.GetGoodsModelList();
            List<base_server_item_info> serverItemModelList = GoodsManagement.Instance.GetServiceItemModelList();
            List<emp_staff_info> empModelList = EmployeeManager.Instance.GetEmployeeInfoModelList();
            // Staff-link records for the whole reservation are loaded once and later matched to
            // each item by v_guid.
            List<base_reservation_com> comModelList = ReserveManager.Instance.GetNoReservationComModelList(czxxModel.v_no);
            List<base_goods_type> goodsTypeList = GoodsManagement.Instance.GetGoodsTypeModelList();
            foreach (base_reservation_Item item in ddzlModel)
            {
                czpwItemModel = new bill_prestore_item();
                // Type 0 is resolved against the service item list. Any other value, including a
                // null type, is resolved against the goods list.
                if (item.i_type == 0)
                {
                    serverModel = serverItemModelList.FirstOrDefault(t => t.pk == item.i_good_pk);
                    if (serverModel == null)
                    {
                        // An item whose product key is not found in the list is skipped, and no
                        // prestore record is saved for it.
                        continue;
                    }
                    czpwItemModel.f_price = serverModel.f_retail_price;
                    czpwItemModel.f_member_price = 0;
                    czpwItemModel.v_item_no = serverModel.v_no;
                    czpwItemModel.v_item_name = serverModel.v_name;
                    czpwItemModel.v_item_type_name = serverModel.v_type_name;


                    // When the goods type is found, its number and name override the type name
                    // copied from the service record just above.
                    var goodsType = goodsTypeList.FirstOrDefault(t => t.pk == serverModel.i_type_pk);
                    if (goodsType != null)
                    {
                        czpwItemModel.v_item_type_no = goodsType.v_no;
                        czpwItemModel.v_item_type_name = goodsType.v_name;
                    }
                    czpwItemModel.v_assistant_code = serverModel.v_barcode;
                    czpwItemModel.v_pinyin_code = serverModel.v_short_code;
                }
                else
                {
                    goodsModel = goodsModelList.FirstOrDefault(t => t.pk == item.i_good_pk);
                    if (goodsModel == null)
                    {
                        continue;
                    }
                    czpwItemModel.f_price = goodsModel.f_retail_price;
                    czpwItemModel.f_member_price = 0;
                    czpwItemModel.v_item_no = goodsModel.v_no;
                    czpwItemModel.v_item_name = goodsModel.v_name;
                    czpwItemModel.v_item_type_name = goodsModel.v_type_name;

                    var goodsType = goodsTypeList.FirstOrDefault(t => t.pk == goodsModel.i_type_pk);
                    if (goodsType != null)
                    {
                        czpwItemModel.v_item_type_no = goodsType.v_no;
                        czpwItemModel.v_item_type_name = goodsType.v_name;
                    }
                    czpwItemModel.v_assistant_code = goodsModel.v_barcode;
                    czpwItemModel.v_pinyin_code = goodsModel.v_short_code;
                }
                // The salesman comes from the reservation, not the item, so every record from one
                // reservation carries the same salesman.
                var salesmanModel = empModelList.FirstOrDefault(t => t.pk == czxxModel.i_salesman_pk);
                if (salesmanModel != null)
                {
                    czpwItemModel.v_salesman_no = salesmanModel.v_no;
                    czpwItemModel.v_salesman_name = salesmanModel.v_name;
                }
                // The discount is truncated to an int, so 95.5 becomes 95. A value of 100 counts
                // as no discount in the member check further down.
                czpwItemModel.i_discount = (int)item.f_discount.Value;
                czpwItemModel.v_dishes_key = item.v_guid;
                czpwItemModel.i_item_pk = item.i_good_pk;
                czpwItemModel.i_item_classify = item.i_type;
                czpwItemModel.f_amount = item.f_quantity;
                czpwItemModel.f_modify_price = item.f_price;
                // The total is copied from the item's stored after-discount price rather than
                // recomputed from quantity and price.
                czpwItemModel.f_total_money = item.f_afterDiscountPrice;
                czpwItemModel.i_chuda = 0;
                czpwItemModel.i_chuda_type = 0;
                // With no logged-in user, the operator name and key are left unset.
                if (PublicVariables.CurrentUser != null)
                {
                    czpwItemModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                    czpwItemModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                }
                czpwItemModel.i_op_status = 1;
                czpwItemModel.i_pay_status = 0;
                czpwItemModel.i_status = 0;
                czpwItemModel.t_create_time = DateTime.Now;
                czpwItemModel.t_dc_time = DateTime.Now;
                czpwItemModel.v_bills_no = (string)ddNo;
                czpwItemModel.t_place_order_time = DateTime.Now;
                // Only the staff records whose guid matches the item's guid are appended to it.
                foreach (var com in comModelList.Where(t => t.v_guid == item.v_guid))
                {
                    var staffModel = empModelList
                        .FirstOrDefault(t => t.pk == com.i_staff_pk);
                    // Type 0 links fill the no-specify fields and any other type fills the specify
                    // fields. The fields start out null, and C# concatenation treats null as
                    // empty, so staff A and B give "A|B|" with a trailing separator. The name, pk
                    // and number strings keep the same positions.
                    if (com.i_type == 0)
                    {
                        czpwItemModel.v_no_specify_guest_name = czpwItemModel.v_no_specify_guest_name + com.v_staff_name + "|";
                        czpwItemModel.v_no_specify_guest_pk = czpwItemModel.v_no_specify_guest_pk + com.i_staff_pk.ToString() + "|";
                        // A staff pk missing from the employee list contributes an empty number.
                        czpwItemModel.v_no_specify_guest_no = czpwItemModel.v_no_specify_guest_no + (staffModel != null ? staffModel.v_no : "") + "|";
                    }
                    else
                    {
                        czpwItemModel.v_specify_guest_name = czpwItemModel.v_specify_guest_name + com.v_staff_name + "|";
                        czpwItemModel.v_specify_guest_pk = czpwItemModel.v_specify_guest_pk + com.i_staff_pk.ToString() + "|";
                        czpwItemModel.v_specify_guest_no = czpwItemModel.v_specify_guest_no + (staffModel != null ? staffModel.v_no : "") + "|";
                    }
                }
                // The room is looked up by bill number again for every item. If it is not found,
                // the room fields and i_jfjz stay unset.
                var czzlModel = RoomInfoManager.Instance.getCzzlLbModelByDDNo((string)ddNo);
                if (czzlModel != null)
                {
                    czpwItemModel.v_room_no = czzlModel.v_no;
                    czpwItemModel.v_room_name = czzlModel.v_name;
                    czpwItemModel.i_jfjz = czzlModel.i_jfjz;
                }
                if (memModel != null)
                {
                    // The member discount is applied only to an untouched line, meaning an
                    // unchanged price and a discount of 100. With price 50, modify price 50 and
                    // discount 100, it is applied. With modify price 45, the reservation's own
                    // price is kept. The returned model replaces the current one.
                    if (czpwItemModel.f_modify_price == czpwItemModel.f_price && czpwItemModel.i_discount == 100)
                    {
                        czpwItemModel = DiscountManager.Instance.SetMemberDiscount((mem_data)memModel, czpwItemModel);
                    }
                }

                // Each record is saved by its own call inside the loop, so items handled before a
                // failure have already been passed to the bills manager.
                BillsManager.Instance.AddPrestoreItem(czpwItemModel);
            }
        }


        /// <summary>
        /// 将 ReserveKTDish 转化成 SellProductInfoModel 类型
        /// </summary>
        /// <param name="reservationModel"></param>
        /// <returns></returns>
        public static ObservableCollection<VallaNia.Models.Model.SellProductInfoModel> editReservationItemModel(GarviTro.base_reservation_info reservationModel)
        {
            // The caller always gets a collection back, never null. It is empty when the
            // reservation is null or has no items.
            ObservableCollection<VallaNia.Models.Model.SellProductInfoModel> listSPIM = new ObservableCollection<VallaNia.Models.Model.SellProductInfoModel>();
            if (reservationModel == null)
            {
                return listSPIM;
            }
            var ddzlModel = ReserveManager.Instance.GetNoReservationItemModelList(reservationModel.v_no);
            if (ddzlModel == null || ddzlModel.Count == 0)
            {
                return listSPIM;
            }

            // This employee list, fetched with argument 0, supplies the choices for every
            // commission staff picker built below.
            List<emp_staff_info> empListModel = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
            List<base_reservation_com> comModelList = ReserveManager.Instance.GetNoReservationComModelList(reservationModel.v_no);
            List<base_reservation_com> newComModel = null;
            VallaNia.Models.Model.StaffCommissionModel scModel = null;
            VallaNia.Models.Model.SellProductInfoModel singlePIM = null;
            foreach (GarviTro.base_reservation_Item czzlModel in ddzlModel)
            {
                singlePIM = new VallaNia.Models.Model.SellProductInfoModel();
                singlePIM.Pk = czzlModel.i_good_pk.Value;
                singlePIM.Name = czzlModel.v_good_name;
                singlePIM.Price = czzlModel.f_price.Value;
                // This label is a default. It is overwritten below for types 0 (goods), 1
                // (service) and 2 (package), and any other type keeps it.
                singlePIM.StrType = "商品";
                singlePIM.Type = czzlModel.i_type.Value;
                singlePIM.Integral = czzlModel.f_integral.Value;
                singlePIM.Quantity = czzlModel.f_quantity.Value;
                singlePIM.Guid = czzlModel.v_guid;
                singlePIM.Discount = czzlModel.f_discount.Value;
                singlePIM.StrCommissionStaff = czzlModel.v_strCommissionStaff;
                singlePIM.AfterDiscountPrice = czzlModel.f_afterDiscountPrice.Value;
                // Each line gets its own collection built from the shared product list. The
                // selected product is matched on both number and type, and is null when nothing
                // matches.
                singlePIM.AllProductInfos = new ObservableCollection<VallaNia.Models.Model.AllProductInfoModel>(CommodityManger.AllProductInfoList);
                singlePIM.SelectAllProductInfo =
                    singlePIM.AllProductInfos
                    .Where(t => (t.No == czzlModel.v_good_no) && singlePIM.Type == t.Type)
                    .FirstOrDefault();
                if (singlePIM.Type == 0)
                {
                    singlePIM.StrType = "商品";
                }
                else if (singlePIM.Type == 1)
                {
                    singlePIM.StrType = "服务";
                }
                else if (singlePIM.Type == 2)
                {
                    singlePIM.StrType = "套餐";
                }

                // Staff-link records belong to a line through the item's v_guid, the same key used
                // when saving prestore records.
                newComModel = comModelList.Where(t => t.v_guid == czzlModel.v_guid).ToList();
                List<VallaNia.Models.Model.StaffCommissionModel> listSCM = new List<VallaNia.Models.Model.StaffCommissionModel>();
                foreach (var com in newComModel)
                {
                    scModel = new VallaNia.Models.Model.StaffCommissionModel();
                    // Each commission model gets its own employee collection. SelectStaffInfo is
                    // then taken from that same collection, so the selected element is one of its
                    // entries, or null when the staff key is not found.
                    scModel.AllEmpStaffInfo = new ObservableCollection<emp_staff_info>(empListModel);
                    scModel.CommissionType = com.i_commission_type.Value;
                    scModel.FixedMoney = com.f_fixed_money.Value;
                    // Type 1 marks an assigned guest and any other type does not. This matches the
                    // specify and no-specify split used when saving prestore records.
                    if (com.i_type == 1)
                    {
                        scModel.IsAssignGuest = true;
                    }
                    else
                    {
                        scModel.IsAssignGuest = false;
                    }
                    scModel.Position = com.v_position;
                    scModel.Ratio = com.f_ratio.Value;
                    scModel.SelectStaffInfo = scModel.AllEmpStaffInfo.Where(t => t.pk == com.i_staff_pk).FirstOrDefault();

                    listSCM.Add(scModel);
                }
                singlePIM.CommissionStaffList = listSCM;

                listSPIM.Add(singlePIM);
            }
            return listSPIM;
        }
    }
}
