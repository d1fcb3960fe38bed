using System;
using System.Collections.Generic;
using System.Linq;


using GarviTro.BLL.BillsManagement;
using GarviTro;
using ElmeVia.Modules.StaticVariables;

namespace ElmeVia.Modules.ItemsManager
{
    /// <summary>
    /// 收费项 通用管理类
    /// </summary>
    public partial class ItemsComManager
    {
        
        private static ItemsComManager _ItemsComManager;
        /// <summary>
        /// 充值会员卡的对象
        /// </summary>
        public static ItemsComManager Instance
        {
            get
            {
                return _ItemsComManager;
            }
          
        }

        /// <summary>
        /// 加载收费项数据 方法
        /// </summary>
        public ItemsComManager.EditItemDataDalegate ItemDataDalegateMothod = null;

        private List<bill_prestore_item> _operationItems;

        /// <summary>
        /// 加载项目数据
        /// </summary>
        /// <param name="e"></param>
        /// <param name="o"></param>
        private void LoadItemData(bill_prestore_item e, bool o)
        {

            // This does nothing when no handler is attached.
            if (ItemDataDalegateMothod != null)
                ItemDataDalegateMothod(e, o);
           
        }

        /// <summary>
        /// 添加收费项
        /// </summary>
        /// <param name="prestoreItemModel">prestoreItemModel是实体类</param>
        /// <param name="serverModel">项目信息实体类</param>
        public void AddPrestoreItem(bill_prestore_item prestoreItemModel, base_server_item_info serverModel, base_goods_info goodsModel, sale_package_data Packagedata, decimal amount = 1)
        {
            if (goodsModel != null)
            {
                base_goods_type dto = TzxDatabaseBLLComManager.GoodsManager.GetGoodsType(goodsModel.i_goods_type_pk);
                if (dto != null)
                {
                    prestoreItemModel.i_category_pk = dto.i_goods_type_pk;
                    prestoreItemModel.s_binding_info = dto.s_type_name;
                }
                else
                {
                    // If the goods type is not found, the raw type key is kept and the binding
                    // text is left empty.
                    prestoreItemModel.i_category_pk = goodsModel.i_goods_type_pk;
                    prestoreItemModel.s_binding_info = "";
                }

                prestoreItemModel.i_item_pk = goodsModel.i_goods_pk;
                prestoreItemModel.f_integral = goodsModel.f_sell_integral;
                prestoreItemModel.s_item_info = goodsModel.s_str1;
                prestoreItemModel.i_commodity_level = goodsModel.i_commodity_level;
                prestoreItemModel.f_price = goodsModel.f_retail_price;
                // The item classify value records the source: 1 for goods, 0 for a service, 2 for
                // a package.
                prestoreItemModel.i_item_classify = 1;
                prestoreItemModel.i_element_pk = goodsModel.i_is_dyna;
                prestoreItemModel.s_item_name = goodsModel.s_item_name;
                prestoreItemModel.s_promotion_info = "PROMOTION_INFO";
            }
            else if (serverModel != null)
            {
                prestoreItemModel.i_item_pk = serverModel.i_server_item_pk;
                // The service duration scales with quantity and is truncated to a whole number.
                // For example, 45 × 1.5 gives 67. A null i_duration throws here.
                prestoreItemModel.i_service_duration = (int)(serverModel.i_duration.Value * amount);
                prestoreItemModel.f_integral = serverModel.f_sell_integral;
                prestoreItemModel.i_kq_dstx = serverModel.i_kq_dstx;
                prestoreItemModel.i_kq_yybb = serverModel.i_kq_yybb;
                prestoreItemModel.i_dstx_time = serverModel.i_dstx_time;
                prestoreItemModel.s_item_info = serverModel.s_str1;
                prestoreItemModel.i_commodity_level = serverModel.i_commodity_level;
                prestoreItemModel.s_binding_info = serverModel.s_unit;
                prestoreItemModel.i_category_pk = serverModel.i_classify_pk;
                prestoreItemModel.f_price = serverModel.f_retail_price;
                prestoreItemModel.i_item_classify = 0;
                prestoreItemModel.i_element_pk = serverModel.i_is_dyna;
                prestoreItemModel.s_item_name = serverModel.s_item_name;
                prestoreItemModel.s_promotion_info = "PROMOTION_INFO";
            }
            else if (Packagedata != null)
            {
                prestoreItemModel.i_item_pk = Packagedata.i_package_data_pk;
                prestoreItemModel.s_item_info = Packagedata.s_msg;
                prestoreItemModel.i_commodity_level = Packagedata.i_commodity_level;
                prestoreItemModel.f_price = Packagedata.f_price;
                prestoreItemModel.i_item_classify = 2;
                prestoreItemModel.s_item_name = Packagedata.s_data_name;
                prestoreItemModel.s_promotion_info = "双童";
            }

            // The edited price starts equal to the list price, so the total is price × amount. For
            // example, 12.00 × 3 gives 36.00.
            prestoreItemModel.f_modify_price = prestoreItemModel.f_price;

            prestoreItemModel.f_amount = amount;

            prestoreItemModel.f_total_money = prestoreItemModel.f_modify_price * amount;

            prestoreItemModel.i_operator_pk = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.i_operator_pk;
            prestoreItemModel.i_place_pk = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.i_place_pk;

            prestoreItemModel.i_op_status = 0;
            prestoreItemModel.i_pay_status = 0;
            prestoreItemModel.i_status = 0;

            prestoreItemModel.t_create_time = DateTime.Now;
            prestoreItemModel.t_dc_time = DateTime.Now;
            prestoreItemModel.t_place_order_time = DateTime.Now;
            prestoreItemModel.t_tc_time = DateTime.Now;

            // A fresh GUID gives each line a unique code.
            Guid guid = Guid.NewGuid();
            prestoreItemModel.s_code = guid.ToString();

            prestoreItemModel.f_member_price = 0;//会员价 = 0

            prestoreItemModel.i_salesman_pk = 0;

            prestoreItemModel.s_bar_code = null;
            prestoreItemModel.i_dzc_pk = null;

            prestoreItemModel.f_salesman_money = 0;//员工个人提成 = 0

            prestoreItemModel.f_item_integral = 0;

            // 100 means no discount has been applied yet.
            prestoreItemModel.i_discount = 100;
        }

        /// <summary>
        /// Gifts Amount of a bill line. If it is less than the line's quantity, the amount is
        /// reduced. Otherwise the line is voided. The change is saved, logged and passed on to
        /// linked package lines. A null line is ignored.
        /// </summary>
        public void zengSongItemInfo(decimal Amount, bill_prestore_item prestoreItem)
        {
            if (prestoreItem == null)
            {
                return;
            }

            //判断是否修改数量
            if (prestoreItem.f_amount > Amount)
            {
                prestoreItem.f_amount -= Amount;
                // The total is recomputed from the edited price, not the list price. For example,
                // with 5 at 12.00, gifting 2 leaves 3 and a total of 36.00.
                prestoreItem.f_total_money = prestoreItem.f_amount * prestoreItem.f_modify_price;

                BillsManager billMgr = new BillsManager();
                if (billMgr.EditBillPrestore(prestoreItem))
                {
                    // The log text is only written to the log. It is not run against the database.
                    string log = string.Format("DELETE FROM bill_prestore_item WHERE  t_tr_place='{0}' and i_operator_pk='{1}' and i_prestore_item_pk='{2}' and s_code<>'{3}'", new object[] { ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.i_place_pk, ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.i_operator_pk, prestoreItem.i_prestore_item_pk, prestoreItem.s_code, Amount });
                    QuaviNex.IOCHelper.TzxWriteLog("LOG_TITLE", log, 0);

                    // The returned record is passed to the gift records for the linked lines, so
                    // they point back to this gift.
                    string giftRecord = AddGiftRecord(prestoreItem, Amount, null);

                    if (prestoreItem.s_promotion_info == "双童")
                    {
                        // Package lines are tagged with this promotion value in AddPrestoreItem,
                        // so only package lines reach this branch. Each linked line in the room
                        // has the same gifted quantity taken off and gets its own gift record,
                        // chained to the main line's record.
                        List<bill_prestore_item> prestoreItemsColl = new BillsManager().GetPrestoreItemsTaoCanModel(prestoreItem.s_room_pk);
                        if (prestoreItemsColl != null)
                        {
                            if (prestoreItemsColl.Count() > 0)
                            {
                                foreach (bill_prestore_item item in prestoreItemsColl)
                                {
                                    item.f_amount -= Amount;
                                    new BillsManager().EditBillPrestore(item);

                                    AddGiftRecord(item, Amount, giftRecord);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // The gifted quantity covers the whole line (equal to or above f_amount), so the
                // line is voided with status 2 and zero total instead of being brought to zero or
                // below. f_amount keeps its old value.
                prestoreItem.i_status = 2;

                prestoreItem.f_total_money = 0;

                BillsManager billMgr = new BillsManager();
                billMgr.EditBillPrestore(prestoreItem);

                string log = string.Format("DELETE FROM bill_prestore_item WHERE  t_tr_place='{0}' and i_operator_pk='{1}' and i_prestore_item_pk='{2}' and s_code<>'{3}'", new object[] { ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.i_place_pk, ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.i_operator_pk, prestoreItem.i_prestore_item_pk, prestoreItem.s_code, prestoreItem.f_amount });
                QuaviNex.IOCHelper.TzxWriteLog("LOG_TITLE", log, 0);

                LoadItemData(prestoreItem, false);

                // Voiding a package line also voids every linked line in the room. Their totals
                // and amounts are left as they are.
                if (prestoreItem.s_promotion_info == "双童")
                {
                    List<bill_prestore_item> prestoreItemsColl = new BillsManager().GetPrestoreItemsTaoCanModel(prestoreItem.s_room_pk);
                    if (prestoreItemsColl != null)
                    {
                        if (prestoreItemsColl.Count() > 0)
                        {
                            foreach (bill_prestore_item item in prestoreItemsColl)
                            {
                                item.i_status = 2;

                                new BillsManager().EditBillPrestore(item);

                                LoadItemData(item, false);
                            }
                        }
                    }
                }
            }

            // This runs for both branches, including when the save in the reducing branch returns
            // false.
            DBComManager.Instance.RefreshPrestoreItem(prestoreItem.i_prestore_item_pk);
        }
    }

}
