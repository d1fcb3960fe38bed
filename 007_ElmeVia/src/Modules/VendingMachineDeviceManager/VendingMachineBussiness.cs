/*
 * Records a vending-machine purchase against a guest's bill. The goods are looked up by name and
 * price, and the guest by card number. A guest whose status is 1 gets a one-unit prestore item,
 * filled from the goods record, the goods type and the guest's bill and room. The item is then
 * saved and the guest's bill totals are recalculated. The result is an empty string on success or
 * a Chinese error message otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.LogManager;
using System.Runtime.CompilerServices;
using GarviTro.Common;

namespace ElmeVia.Modules.VendingMachineDeviceManager {
    /// <summary>
    /// 自动售卖机硬件逻辑业务管理类
    /// </summary>
    public class VendingMachineBussiness {
        /// <summary>
        /// Callers must test for an empty string, because every failure is reported as message text
        /// rather than an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]  //禁止方法内联
        public static string OperateVendingGoods(DeductionParam vendingGoodsModel) {
            //扣除金额、判断余额
            string resultStr = "";
            string goods_name = vendingGoodsModel.goods_name;
            decimal goods_price = vendingGoodsModel.price.ConvertObjectToDecimal();
            // Name and price must both match, so a price change on the machine side makes the
            // goods lookup fail.
            base_goods_info goodModel = GoodsManagement.Instance.GetGoodsModel(goods_name, goods_price);
            if (goodModel == null) {
                return "商品信息不存在";
            }
            string card_no = vendingGoodsModel.card_no;
            base_hand_info models = HandManager.Instance.GetNoHandModel(card_no);
            if (models == null) {
                resultStr = "住客信息不存在";
            } else if (models.i_status != 1) {
                resultStr = "住客状态不支持消费";
            } else {
                List<base_goods_type> goodsTypeModelList = GoodsManagement.Instance.GetTypeModelList(1);
                base_goods_type goodType = goodsTypeModelList.FirstOrDefault(x => x.pk == goodModel.i_type_pk);
                bill_prestore_item preItemModel = new bill_prestore_item();
                // Quantity is fixed at 1m, so each call bills exactly one unit.
                ItemsComManager.Instance.AddPrestoreItem(preItemModel, null, goodModel, null, 1m);
                preItemModel.v_sp_no = models.v_no;
                preItemModel.v_sp_name = models.v_name;
                preItemModel.v_bills_no = models.v_dd_no;
                preItemModel.v_room_no = models.v_room_no;
                preItemModel.v_room_name = models.v_room_name;
                preItemModel.v_item_type_no = goodType.v_no;
                preItemModel.v_item_type_name = goodType.v_name;
                preItemModel.i_op_status = 1;
                preItemModel.t_place_order_time = DateTime.Now;
                // The order number reuses the guest's bill number.
                preItemModel.v_order_no = preItemModel.v_bills_no;
                preItemModel.i_voice_broadcast = 1;
                preItemModel.v_mark = string.Concat("总部：自动售货机", vendingGoodsModel.shelf_index.ToString(), "号柜");
                bool result = BillsManager.Instance.AddPrestoreItem(preItemModel);
                if (result) {
                    // Totals are recalculated only after the item is saved.
                    ItemsComManager.Instance.calculateHandBillMoeny(models);
                    resultStr = "";
                    // A logging failure is swallowed so it cannot turn a completed sale into an
                    // error.
                    try {
                        string logStr = string.Concat("证件编号为：", models.v_no, "的住客在", "自动售卖机-", vendingGoodsModel.shelf_index.ToString(), "号柜", "-购买了", "商品为:", vendingGoodsModel.goods_name, "价格为:", vendingGoodsModel.price, "价格为:", models.v_dd_no);
                        SystemLogger.InsertLoggerToSystem("自动售货机购物", logStr, 0);
                    } catch {
                    }
                } else {
                    resultStr = "操作失败";
                }
            }
            return resultStr;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]  //禁止方法内联
        public VendingMachineBussiness() {
        }
    }
}
