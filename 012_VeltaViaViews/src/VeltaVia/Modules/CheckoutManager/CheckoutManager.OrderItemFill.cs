/*
 * Turns one checkout sale line into bill_order_item rows. FillOrderItemFromSellProduct copies the
 * line's quantity, status, discount, money, operator, salesman and commission-staff values.
 * AddCustomItemProperty, FillServiceItemInfo, FillGoodsInfo or FillPackageInfo then adds catalog
 * names, codes and cost. Each of these four computes gross profit from the f_total_money and
 * f_amount already on the item, and in this file only FillOrderItemFromSellProduct sets those two.
 * For a package, AddPackageDetailItems appends one extra row per package detail. All of them stamp
 * OrderBillManager.CurrentBillsNo and the logged-in user from
 * StaticVariables.PublicVariables.CurrentUser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using GarviTro;
using GarviTro.BLL.MarketingProgramManagement;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.MemberManager;
using VeltaVia.Models;
using BelleRa.Model;
using ElmeVia.Models.Model;
using System.Windows.Forms;
using BelleRa;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckoutManager
    {
        /// <summary>
        /// The item is passed by ref, so the caller's variable sees every assignment whether
        /// bill_order_item is a class or a struct.
        /// </summary>
        private void FillOrderItemFromSellProduct(ref bill_order_item orderItem, SellProductInfoModel product)
        {
            orderItem.i_delete = 0;
            orderItem.v_trade_no = product.VTradeNo;
            orderItem.f_amount = product.Quantity;
            orderItem.i_status = product.Status;
            // The cast to int drops any fractional part of the discount, so 85.5 is stored as 85.
            orderItem.i_discount = (int)product.Discount;
            // f_total_money holds the after-discount amount, and the Fill* methods later subtract
            // cost from it to get gross profit.
            orderItem.f_total_money = product.AfterDiscountPrice;
            orderItem.f_modify_price = product.Price;
            orderItem.f_integral = product.Integral;
            orderItem.v_guid = product.Guid;
            orderItem.t_return_operator_time = DateTime.Now;
            orderItem.i_passage_gate_item = product.IsPassageGate ? 1 : 0;
            // v_mark is copied only when a prestore item exists; otherwise the item keeps whatever
            // v_mark it already had.
            if (product.PrestoreItem != null)
            {
                orderItem.v_mark = product.PrestoreItem.v_mark;
            }
            if (product.PrestoreItem != null)
            {
                // The order number comes from the prestore item's v_order_no; when that is null or
                // empty, the prestore's v_bills_no is used instead.
                if (!string.IsNullOrEmpty(product.PrestoreItem.v_order_no))
                {
                    orderItem.v_order_no = product.PrestoreItem.v_order_no;
                }
                else
                {
                    orderItem.v_order_no = product.PrestoreItem.v_bills_no;
                }
                // With a prestore item, the return operator and hand number come from that item.
                // Without one, the current bill number and the logged-in user are used, and
                // v_hand_no is left unchanged.
                orderItem.v_return_operator_name = product.PrestoreItem.v_tcry_name;
                orderItem.i_return_operator_pk = product.PrestoreItem.i_tcry_pk;
                orderItem.v_hand_no = product.PrestoreItem.v_hand_no;
            }
            else
            {
                orderItem.v_order_no = OrderBillManager.CurrentBillsNo;
                orderItem.v_return_operator_name = StaticVariables.PublicVariables.CurrentUser.v_name;
                orderItem.i_return_operator_pk = StaticVariables.PublicVariables.CurrentUser.pk;
            }
            orderItem.v_sp_no = product.StrHandNo;
            orderItem.v_sp_name = product.StrHandName;
            orderItem.v_room_no = product.StrRoomNo;
            orderItem.v_room_name = product.StrRoomName;
            orderItem.i_order_item_type = product.ccsumstatic;
            orderItem.i_yx_pk = product.SalesmanPk;
            orderItem.v_yx_name = product.SalesmanName;
            orderItem.f_order_operator_money = product.SalesmanMoney;
            orderItem.i_ydc = product.Tickets;
            orderItem.t_order_operator_time = product.LdDateTime;
            // i_return_item_status is set to 1 only when m_OrderDataModel and m_DataRoomTable are
            // both non-null and the status is 1. In every other case it is left as it was.
            if (m_OrderDataModel != null && m_DataRoomTable != null)
            {
                if (orderItem.i_status == 1)
                {
                    orderItem.i_return_item_status = 1;
                }
            }

            //佣金员工
            if (product.CommissionStaffList != null && product.CommissionStaffList.Count > 0)
            {
                foreach (VallaNia.Models.Model.StaffCommissionModel staffCommissionModel in product.CommissionStaffList)
                {
                    // A null entry or an entry with no selected staff is skipped, and the
                    // remaining entries are still appended.
                    if (staffCommissionModel == null || staffCommissionModel.SelectStaffInfo == null)
                    {
                        continue;
                    }

                    // Each staff member adds a number and a name, each followed by a comma. Two
                    // staff give "A01,A02,". Because += appends, calling this again on the same
                    // item adds the list a second time.
                    orderItem.v_commission_staff_pk += staffCommissionModel.SelectStaffInfo.v_no + ",";
                    orderItem.v_commission_staff_name += staffCommissionModel.SelectStaffInfo.v_name + ",";
                }
            }

            orderItem.i_item_list_type = product.i_item_list_type;
            orderItem.v_relevance_key = product.RelevanceGuid;

            // f_price is taken from MrPrice here, but FillPackageInfo later overwrites it with the
            // package price.
            orderItem.f_price = product.MrPrice;
        }

        /// <summary>
        /// 自定义（快消）商品行：没有商品档案，名称、编号和类别取自销售行本身，无成本
        /// </summary>
        private GarviTro.bill_order_item AddCustomItemProperty(bill_order_item orderItem, SellProductInfoModel product)
        {
            // A custom line has no catalog record, so its cost is 0 and gross profit equals
            // f_total_money. For example, a total of 50 gives a profit of 50.
            orderItem.v_bill_no = OrderBillManager.CurrentBillsNo;
            orderItem.v_goods_name = product.Name;
            orderItem.i_goods_pk = product.Pk;
            orderItem.i_type_pk = product.ItemType;
            orderItem.v_type_name = product.StrType;
            orderItem.t_create_time = DateTime.Now;
            orderItem.i_operator_pk = StaticVariables.PublicVariables.CurrentUser.pk;
            orderItem.v_operator_name = StaticVariables.PublicVariables.CurrentUser.v_name;
            orderItem.f_purchase_price = 0;
            orderItem.f_gross_profit = orderItem.f_total_money;
            return orderItem;
        }

        private GarviTro.bill_order_item FillServiceItemInfo(bill_order_item orderItem, base_server_item_info serviceItem)
        {
            // When i_purchase_type is 1, the stored purchase price is read as a percentage of the
            // retail price. For retail 200 and a stored value of 30, the cost is 200 × 30/100 =
            // 60. For any other type, the stored value is used directly as the cost.
            int percentBase = 100;
            orderItem.v_bill_no = OrderBillManager.CurrentBillsNo;

            orderItem.v_goods_name = serviceItem.v_name;
            orderItem.v_specs = serviceItem.v_specis;
            orderItem.v_unit_name = serviceItem.v_unit_name;
            // i_goods_type is 0 for service items here, 1 in FillGoodsInfo and 2 for packages and
            // package detail rows.
            orderItem.i_goods_type = 0;
            orderItem.i_type_pk = serviceItem.i_type_pk;
            orderItem.v_type_name = serviceItem.v_type_name;
            orderItem.f_member_price = serviceItem.f_mem_price1;
            orderItem.t_create_time = DateTime.Now;
            orderItem.i_goods_pk = serviceItem.pk;
            orderItem.v_goods_no = serviceItem.v_no;
            orderItem.v_pinyin_code = serviceItem.v_short_code;
            orderItem.i_operator_pk = StaticVariables.PublicVariables.CurrentUser.pk;
            orderItem.v_operator_name = StaticVariables.PublicVariables.CurrentUser.v_name;
            orderItem.v_assistant_code = serviceItem.v_barcode;
            //服务类商品
            if (serviceItem.i_purchase_type == 1)
            {
                orderItem.f_purchase_price = serviceItem.f_retail_price * (serviceItem.f_purchase_price / percentBase);
            }
            else
            {
                orderItem.f_purchase_price = serviceItem.f_purchase_price;
            }
            // Gross profit is the line total minus unit cost times quantity. For example, total
            // 180 with cost 60 and amount 2 gives 60. A null f_amount makes the result null.
            orderItem.f_gross_profit = orderItem.f_total_money - (orderItem.f_purchase_price * orderItem.f_amount);
            return orderItem;
        }

        private GarviTro.bill_order_item FillGoodsInfo(bill_order_item orderItem, base_goods_info goodsInfo)
        {
            orderItem.v_bill_no = OrderBillManager.CurrentBillsNo;
            orderItem.v_goods_name = goodsInfo.v_name;
            orderItem.v_specs = goodsInfo.v_specis;
            orderItem.v_unit_name = goodsInfo.v_unit_name;
            orderItem.i_goods_type = 1;
            orderItem.i_type_pk = goodsInfo.i_type_pk;
            orderItem.v_type_name = goodsInfo.v_type_name;
            orderItem.f_member_price = goodsInfo.f_mem_price1;
            orderItem.t_create_time = DateTime.Now;
            orderItem.i_goods_pk = goodsInfo.pk;
            orderItem.v_goods_no = goodsInfo.v_no;
            orderItem.v_pinyin_code = goodsInfo.v_short_code;
            orderItem.i_operator_pk = StaticVariables.PublicVariables.CurrentUser.pk;
            orderItem.v_operator_name = StaticVariables.PublicVariables.CurrentUser.v_name;
            orderItem.v_assistant_code = goodsInfo.v_barcode;
            orderItem.f_purchase_price = goodsInfo.f_purchase_price;
            orderItem.f_gross_profit = orderItem.f_total_money - (orderItem.f_purchase_price * orderItem.f_amount);
            // For list type 2, the name gets a fixed prefix from StringDecryptor.Decrypt(45340).
            // The Contains check stops the prefix from being added twice when the catalog name
            // already holds it.
            if (orderItem.i_item_list_type == 2 && !goodsInfo.v_name.Contains(StringDecryptor.Decrypt(45340)))
            {
                orderItem.v_goods_name = StringDecryptor.Decrypt(45340) + goodsInfo.v_name;
            }

            return orderItem;
        }

        private GarviTro.bill_order_item FillPackageInfo(bill_order_item orderItem, sale_package_data packageData)
        {
            orderItem.v_bill_no = OrderBillManager.CurrentBillsNo;
            orderItem.v_goods_name = packageData.v_name;
            orderItem.i_goods_type = 2;
            // Packages have no catalog type record, so the type name is a fixed string and
            // i_type_pk is left unchanged.
            orderItem.v_type_name = StringDecryptor.Decrypt(46674);
            orderItem.f_member_price = packageData.f_mem_price;
            // This replaces the MrPrice value set by FillOrderItemFromSellProduct with the
            // package's own price.
            orderItem.f_price = packageData.f_price;
            orderItem.t_create_time = DateTime.Now;
            orderItem.i_goods_pk = packageData.pk;
            orderItem.v_goods_no = packageData.v_no;
            orderItem.v_pinyin_code = packageData.v_shortcodes;
            orderItem.i_operator_pk = StaticVariables.PublicVariables.CurrentUser.pk;
            orderItem.v_operator_name = StaticVariables.PublicVariables.CurrentUser.v_name;
            orderItem.f_purchase_price = packageData.f_cost_price;
            orderItem.f_gross_profit = orderItem.f_total_money - (orderItem.f_purchase_price * orderItem.f_amount);
            return orderItem;
        }

        /// <summary>
        /// Reads the parent package row but never changes it. Each call reloads the package detail
        /// list and the full goods and service lists. Every detail becomes a new bill_order_item
        /// that is appended to orderItemList.
        /// </summary>
        private void AddPackageDetailItems(bill_order_item orderItem, sale_package_data packageData, List<bill_order_item> orderItemList)
        {
            bill_order_item tempBillOrderItem = null;
            List<sale_package_detail> packageDetailModelList = MarketingProgramManager.Instance.GetPackageDetailModelListByPackageNo(packageData.v_no);
            List<base_goods_info> goodsModelList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsModelList();
            List<base_server_item_info> serverModelList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModelList();
            base_goods_info tempGoodInfo = null;
            base_server_item_info tempServeInfo = null;
            foreach (var item in packageDetailModelList)
            {
                tempBillOrderItem = new bill_order_item();
                // Detail type 0 is looked up among service items, and any other type among goods.
                // Only entries that are not deleted or paused (b_del for goods) match. With no
                // match, the goods type, pinyin code, member price and cost stay at their
                // defaults.
                if (item.i_type == 0)
                {
                    tempServeInfo = serverModelList.FirstOrDefault(x => x.pk == item.i_good_pk && x.del == false && x.pause == false);
                    if (tempServeInfo != null)
                    {
                        tempBillOrderItem.i_goods_type = 2;
                        tempBillOrderItem.v_pinyin_code = tempServeInfo.v_short_code;
                        tempBillOrderItem.f_member_price = tempServeInfo.f_mem_price1;
                        tempBillOrderItem.f_purchase_price = tempServeInfo.f_purchase_price;//这里存服务商品术成本
                    }
                }
                else
                {
                    tempGoodInfo = goodsModelList.FirstOrDefault(x => x.pk == item.i_good_pk && x.del == false && x.b_del == false);
                    if (tempGoodInfo != null)
                    {
                        tempBillOrderItem.i_goods_type = 2;
                        tempBillOrderItem.v_pinyin_code = tempGoodInfo.v_short_code;
                        tempBillOrderItem.f_member_price = tempGoodInfo.f_mem_price1;
                        tempBillOrderItem.f_purchase_price = tempGoodInfo.f_purchase_price;
                    }
                }

                // Quantity is the detail count times the parent quantity. A package line of 3 with
                // a detail count of 2 gives 6.
                tempBillOrderItem.f_amount = (decimal?)item.i_count * orderItem.f_amount;
                tempBillOrderItem.i_status = orderItem.i_status;
                // Detail rows carry no money of their own: discount 100, total 0 and integral 0.
                // Their gross profit therefore comes out as minus cost times quantity, for example
                // −30 for cost 5 and quantity 6.
                tempBillOrderItem.i_discount = 100;
                tempBillOrderItem.f_total_money = 0;
                tempBillOrderItem.f_modify_price = item.f_price;
                tempBillOrderItem.f_integral = 0;
                // The shared v_guid ties each detail row to its parent package row.
                tempBillOrderItem.v_guid = orderItem.v_guid;
                tempBillOrderItem.t_return_operator_time = DateTime.Now;
                tempBillOrderItem.v_return_operator_name = StaticVariables.PublicVariables.CurrentUser.v_name;
                tempBillOrderItem.i_return_operator_pk = StaticVariables.PublicVariables.CurrentUser.pk;
                tempBillOrderItem.i_yx_pk = orderItem.i_yx_pk;
                tempBillOrderItem.v_yx_name = orderItem.v_yx_name;
                tempBillOrderItem.v_bill_no = OrderBillManager.CurrentBillsNo;
                // Unlike the parent, whose order number may come from a prestore item, detail rows
                // always use the current bill number as their order number.
                tempBillOrderItem.v_order_no = tempBillOrderItem.v_bill_no;
                // Uses the same fixed prefix and the same no-duplicate check as FillGoodsInfo, but
                // here it applies regardless of list type.
                if (!item.v_good_name.Contains(StringDecryptor.Decrypt(45340)))
                {
                    tempBillOrderItem.v_goods_name = StringDecryptor.Decrypt(45340) + item.v_good_name;
                }
                else
                {
                    tempBillOrderItem.v_goods_name = item.v_good_name;
                }
                tempBillOrderItem.f_price = item.f_price;
                tempBillOrderItem.t_create_time = DateTime.Now;
                tempBillOrderItem.i_goods_pk = item.i_good_pk;
                tempBillOrderItem.v_goods_no = item.v_good_no;
                tempBillOrderItem.i_operator_pk = StaticVariables.PublicVariables.CurrentUser.pk;
                tempBillOrderItem.v_operator_name = StaticVariables.PublicVariables.CurrentUser.v_name;
                // The order operator time is the current time, not the parent's LdDateTime.
                tempBillOrderItem.t_order_operator_time = DateTime.Now;
                tempBillOrderItem.f_gross_profit = tempBillOrderItem.f_total_money - (tempBillOrderItem.f_purchase_price * tempBillOrderItem.f_amount);
                orderItemList.Add(tempBillOrderItem);
            }
        }
    }
}
