/*
 * Works out how much of each stock-managed goods item can still be sold, and checks a pending
 * order line against the server's remaining stock before an order is opened. GetGoodsInventory
 * fills the static _goodsSaleDataDic through SetGoodsDicData, reads it back per goods through
 * GetGoodsSaleItem, and gets per-goods sold amounts from GetTotalGoodsDicData. Both of those
 * methods total the same order-item list in the same way. GetGoodsSaleItem only returns data after
 * SetGoodsDicData has filled the dictionary, and each fill replaces the previous content.
 * CalItemInventory shows a loading view and message dialogs, so it must run where UI windows can
 * be opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.GoodsManagement;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.InventoryManagement;
using QuaviNex.Core;
using ElmeVia.Models.Model;

namespace VeltaVia.Modules.InventoryOperation
{
    /// <summary>
    /// 库存管理助手类
    /// </summary>
    public class InventoryHelper
    {
        /// <summary>
        /// 获取时间段内售出商品列表
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public static bill_order_item GetGoodsSaleItem(int pk)
        {
            // Stays null when the goods has no entry, either because SetGoodsDicData has not run
            // or because that goods had no order items in the range it was given.
            bill_order_item item = null;

            DateTime startTime = Convert.ToDateTime("2000-01-01");
            DateTime endTime = DateTime.Now;

            // Reads the shared static dictionary and does not query anything, so the result
            // reflects the date range of the last SetGoodsDicData call.
            if (_goodsSaleDataDic.ContainsKey(pk))
            {
                item = _goodsSaleDataDic[pk];
            }
            return item;
        }

        /// <summary>
        /// 设置产品购销字典数据
        /// </summary>
        /// <returns></returns>
        public static void SetGoodsDicData(DateTime dtStart, DateTime dtEnd)
        {
            // Clearing first means goods with no items in the new range return null afterwards,
            // instead of keeping totals from an earlier range.
            _goodsSaleDataDic.Clear();

            //获取当前时间段内售出商品列表
            List<bill_order_item> itemList = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetGoodsItemList(dtStart, dtEnd);
            // Grouping by goods pk and taking the first item of each group gives one
            // representative per goods; only its i_goods_pk is used, and its .Value below requires
            // it to be non-null.
            var singleItemList = itemList.GroupBy(item => item.i_goods_pk).Select(g => g.FirstOrDefault()).ToList();
            if (singleItemList != null)
            {
                //循环售出商品列表
                singleItemList.ForEach(modelItem =>
                {
                    //获得某个商品的售出列表
                    var specModelList = itemList.Where(item => item.i_goods_pk == modelItem.i_goods_pk);

                    // Guard that skips a goods with no matching items, so it gets no dictionary
                    // entry.
                    if (specModelList == null || specModelList.Count() == 0)
                        return;

                    //正常销售
                    var normalSaleModelList = specModelList.Where(item => (!string.IsNullOrEmpty(item.v_room_no) || !string.IsNullOrEmpty(item.v_sp_no)) && item.i_status != 1 && item.i_return_status == 0).ToList();

                    //退货销售
                    var returnSaleModelList = specModelList.Where(item => string.IsNullOrEmpty(item.v_room_no) && string.IsNullOrEmpty(item.v_sp_no)).ToList();

                    // price is a sum of unit prices rather than an average: items priced 10 and 12
                    // give 22. Amounts add up the same way, so a normal item of 3 and a no-room
                    // item of 2 give 5.
                    decimal price = 0, money = 0, number = 0;

                    //计算总销售金额及数量
                    if (normalSaleModelList != null)
                        normalSaleModelList.ForEach(e =>
                        {
                            // .Value requires f_price, f_total_money and f_amount to be set on
                            // every selected item.
                            price += e.f_price.Value;
                            money += e.f_total_money.Value;
                            number += e.f_amount.Value;
                        });

                    //计算总退回销售金额及数量
                    if (returnSaleModelList != null)
                        returnSaleModelList.ForEach(e =>
                        {
                            price += e.f_price.Value;
                            money += e.f_total_money.Value;
                            number += e.f_amount.Value;
                        });

                    // The new item carries only the three totals; every other field keeps its
                    // default.
                    bill_order_item returnModel = new bill_order_item();
                    returnModel.f_price = price;
                    returnModel.f_total_money = money;
                    returnModel.f_amount = number;

                    if (!_goodsSaleDataDic.ContainsKey(modelItem.i_goods_pk.Value))
                        _goodsSaleDataDic.Add(modelItem.i_goods_pk.Value, returnModel);
                    else
                        _goodsSaleDataDic[modelItem.i_goods_pk.Value] = returnModel;
                });
            }
        }

        /// <summary>
        /// 获取产品总购销字典数据
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, decimal> GetTotalGoodsDicData(DateTime dtStart, DateTime dtEnd)
        {
            // Totals each goods the same way as SetGoodsDicData, but writes only the summed amount
            // into a new local dictionary and leaves the static one untouched.
            Dictionary<int, decimal> dic = new Dictionary<int, decimal>();
            //获取全部订单项
            var list = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetGoodsItemList(dtStart, dtEnd);

            //获取商品列表
            var singleList = list.GroupBy(item => item.i_goods_pk).Select(g => g.FirstOrDefault()).ToList();
            if (singleList != null)
            {
                //循环产品列表
                singleList.ForEach(modelItem =>
                {
                    //操作某个产品
                    var specModelList = list.Where(item => item.i_goods_pk == modelItem.i_goods_pk);

                    if (specModelList == null || specModelList.Count() == 0)
                        return;

                    //正常销售
                    var normalSaleModelList = specModelList.Where(item => (!string.IsNullOrEmpty(item.v_room_no) || !string.IsNullOrEmpty(item.v_sp_no)) && item.i_status != 1 && item.i_return_status == 0).ToList();

                    //退货销售
                    var returnSaleModelList = specModelList.Where(item => string.IsNullOrEmpty(item.v_room_no) && string.IsNullOrEmpty(item.v_sp_no)).ToList();

                    // Price and money are summed as in SetGoodsDicData, but only the amount
                    // reaches the result.
                    decimal price = 0, money = 0, number = 0;

                    //计算总销售金额及数量
                    if (normalSaleModelList != null)
                        normalSaleModelList.ForEach(e =>
                        {
                            price += e.f_price.Value;
                            money += e.f_total_money.Value;
                            number += e.f_amount.Value;
                        });

                    //计算总退回销售金额及数量
                    if (returnSaleModelList != null)
                        returnSaleModelList.ForEach(e =>
                        {
                            price += e.f_price.Value;
                            money += e.f_total_money.Value;
                            number += e.f_amount.Value;
                        });

                    bill_order_item returnModel = new bill_order_item();
                    returnModel.f_price = price;
                    returnModel.f_total_money = money;
                    returnModel.f_amount = number;

                    // Keyed by goods pk with the total amount. For example, items of 3 and 2 for
                    // pk 7 give 7 → 5.
                    if (!dic.ContainsKey(modelItem.i_goods_pk.Value))
                        dic.Add(modelItem.i_goods_pk.Value, returnModel.f_amount.Value);
                    else
                        dic[modelItem.i_goods_pk.Value] = returnModel.f_amount.Value;
                });
            }

            return dic;
        }

        /// <summary>
        /// 校验商品库存
        /// </summary>
        /// <param name="prestoreItemModel">预备订单商品模型</param>
        /// <returns></returns>
        ///placeAccount存订单已预定数量
        public static bool CalItemInventory(bill_prestore_item prestoreItemModel, decimal placeAccount = 0)
        {
            // The loading view is shown before the server query. It is closed before either
            // dialog, and the finally block closes it if it is still visible.
            VeltaVia.Views.FunctionViews.LoadingView ld = new VeltaVia.Views.FunctionViews.LoadingView("正在查询当前库存剩余量中...");
            ld.Show();
            bool result = true;
            // .Value requires i_item_pk to be set on the model.
            int itemPK = prestoreItemModel.i_item_pk.Value;
            List<int> itemPkList = new List<int>();
            itemPkList.Add(itemPK);
            try
            {
                //查询数据库当前项目可用余量
                Dictionary<int, decimal> remainDic = DataServerHelper.IServer.GetGoodsInventory(itemPkList.ToArray());
                // If the dictionary is null or has no entry for the item, nothing is checked or
                // changed and the result stays true.
                if (remainDic != null)
                {
                    if (remainDic.ContainsKey(itemPK))
                    {
                        decimal remainInv = remainDic[itemPK];
                        // Zero or negative remaining stock marks the item as sold out. The method
                        // returns false after closing the view and showing the message, and the
                        // finally block still runs.
                        if (remainInv <= 0m)
                        {
                            result = false;
                            try
                            {
                                if (ld != null)
                                {
                                    ld.Close();
                                }
                            }
                            catch
                            {
                            }
                            MessageBoxHelper.ShowDialogBox("【" + prestoreItemModel.v_item_name + "】已经售罄,无法开单!");
                            return result;
                        }
                        else
                        {
                            //当前商品可销售应小于等于目前剩余库存量
                            if (prestoreItemModel.f_amount > remainInv)
                            {
                                // Without placeAccount, the amount is capped at the remaining
                                // stock: 8 requested with 3 remaining becomes 3. With placeAccount
                                // 2 the cap becomes 3 + 2, so 8 becomes 5, counting the quantity
                                // already reserved on the order.
                                if (placeAccount == 0)
                                    prestoreItemModel.f_amount = remainInv;
                                else
                                    prestoreItemModel.f_amount = remainInv + placeAccount;
                                // The total is recomputed from the new amount and f_modify_price;
                                // if either is null, the lifted multiplication gives a null total.
                                prestoreItemModel.f_total_money = prestoreItemModel.f_amount * prestoreItemModel.f_modify_price;
                                try
                                {
                                    if (ld != null)
                                    {
                                        ld.Close();
                                    }
                                }
                                catch
                                {
                                }
                                // The result stays true here, so the caller goes on with the
                                // adjusted amount on the same model instance.
                                MessageBoxHelper.ShowDialogBox("【" + prestoreItemModel.v_item_name + "】当前剩余库存数量" + remainInv.ToString() + ",已根据现有剩余数量自动调整!");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closes only while the view is still visible, so the explicit closes above and
                // this one do not act on an already hidden view; any error from Close is
                // swallowed.
                if (ld != null && ld.Visibility == System.Windows.Visibility.Visible)
                {
                    try
                    {
                        if (ld != null)
                        {
                            ld.Close();
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // True unless the item was found sold out.
            return result;
        }

        /// <summary>
        /// 获取商品可用数量
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, decimal> GetGoodsInventory()
        {
            // Returned empty when there are no warehouses, no stock records, or no stock-managed
            // goods.
            Dictionary<int, decimal> dic = new Dictionary<int, decimal>();

            //库房信息
            List<inv_warehouse_info> warehouseModelList = InventoryManager.Instance.GetWarehouseModelList();
            if (warehouseModelList == null || warehouseModelList.Count == 0)
            {
                return dic;
            }

            // A fixed early start through now covers all sales up to the moment of the call.
            DateTime startTime = Convert.ToDateTime("2000-01-01");
            DateTime endTime = DateTime.Now;

            //获取出入库记录
            List<inv_warehouse_num_records> recordsModelList = InventoryManager.Instance.GetInvRecordsModelList();
            // A second list from the same call. The per-warehouse records used for quantities are
            // read from this one, while recordsModelList only decides whether a goods has any
            // records.
            List<inv_warehouse_num_records> mergeRecordsModelList = InventoryManager.Instance.GetInvRecordsModelList();
            if (recordsModelList == null || recordsModelList.Count == 0)
            {
                return dic;
            }

            //商品信息
            List<base_goods_info> goodsModelList = GoodsManagement.Instance.GetGoodsModelList();
            //只含管理库存的产品
            if (goodsModelList != null && goodsModelList.Count > 0)
            {
                // Keeps goods whose i_manage_inv is 1; a null value counts as 0 and is dropped.
                goodsModelList = goodsModelList.Where(e => e.i_manage_inv.GetValueOrDefault() == 1).ToList();
            }
            if (goodsModelList == null || goodsModelList.Count == 0)
                return dic;

            //设定可以商品字典
            SetGoodsDicData(startTime, endTime);

            //获取到目前为止各商品已经总共出售数量
            Dictionary<int, decimal> goodsNumberDic = GetTotalGoodsDicData(startTime, endTime);
            // Both values stay 0, so every branch below takes the all-warehouse path: sale info is
            // filled, records from all warehouses are used, and sold amounts are subtracted.
            int wareHousePK = 0;
            int reportType = 0;

            List<int> goodsIDs = new List<int>();
            foreach (base_goods_info itemModel in goodsModelList)
            {
                goodsIDs.Add(itemModel.pk);
            }
            Dictionary<int, decimal> remainAutoDic = BillsManager.Instance.GetNoCheckoutPrestoreItemList(goodsIDs);

            //重新设定各商品的出售数量
            foreach (base_goods_info goodsModel in goodsModelList)
            {
                // Only SysNumber from this report model ends up in the returned dictionary; the
                // other fields are filled but not returned.
                InventoryReportModel inRModel = new InventoryReportModel();
                inRModel.Barcode = goodsModel.v_barcode;
                inRModel.Name = goodsModel.v_name;
                inRModel.TypeName = goodsModel.v_type_name;
                inRModel.UnitName = goodsModel.v_unit_name;

                if (wareHousePK == 0 || reportType == 1)
                {
                    bill_order_item saleItem = GetGoodsSaleItem(goodsModel.pk);
                    if (saleItem != null)
                    {
                        inRModel.SaleNumber = saleItem.f_amount.Value;
                        inRModel.SalePrice = saleItem.f_price.Value;
                        inRModel.SaleMoney = saleItem.f_total_money.Value;
                    }

                }

                //获取各商品库存情况
                List<inv_warehouse_num_records> orderedRecordsModelList = null;
                List<inv_warehouse_num_records> orderedmergeRecordsModelList = null;
                int goodsPK = goodsModel.pk;

                if (wareHousePK != 0)
                {
                    //指定仓库的记录
                    orderedRecordsModelList = recordsModelList.OrderByDescending(e => e.pk)
                        .Where(e => e.i_goods == goodsModel.pk && e.i_warehouse == wareHousePK).ToList();

                    orderedmergeRecordsModelList = mergeRecordsModelList.OrderByDescending(e => e.pk)
                         .Where(e => e.i_goods == goodsModel.pk && e.i_warehouse == wareHousePK).ToList();

                }
                else
                {
                    //全部仓库的记录
                    orderedRecordsModelList = recordsModelList.OrderByDescending(e => e.pk)
                        .Where(e => e.i_goods == goodsModel.pk).ToList();

                    orderedmergeRecordsModelList = mergeRecordsModelList.OrderByDescending(e => e.pk)
                        .Where(e => e.i_goods == goodsModel.pk).ToList();
                }

                // A goods with no records keeps its initial SysNumber, and only its sold amount is
                // subtracted from it.
                if (orderedRecordsModelList != null && orderedRecordsModelList.Count > 0)
                {
                    //取每个仓库最新一条记录的库存量
                    if (wareHousePK == 0)
                    {
                        // Adds the f_cost_num of the highest-pk record in each warehouse, skipping
                        // warehouses with no record and records whose value is null: latest
                        // records of 10 and 5 give 15.
                        foreach (inv_warehouse_info warehouseModel in warehouseModelList)
                        {
                            var firstModel = orderedmergeRecordsModelList.Where(e => e.i_warehouse == warehouseModel.pk).FirstOrDefault();
                            if (firstModel == null)
                                continue;

                            if (firstModel.f_cost_num != null)
                                inRModel.SysNumber += firstModel.f_cost_num.Value;
                        }

                    }
                    else
                    {
                        var firstModel = orderedmergeRecordsModelList.Where(e => e.i_warehouse == wareHousePK && e.i_goods == goodsPK).OrderByDescending(e => e.pk).FirstOrDefault();

                        if (firstModel != null)
                        {
                            if (firstModel.f_cost_num != null)
                            {
                                inRModel.SysNumber += firstModel.f_cost_num.Value;
                            }
                        }
                    }

                }

                //销售量
                decimal saleNumber = 0;
                if (reportType == 1 || wareHousePK == 0)
                {
                    if (goodsNumberDic.ContainsKey(goodsModel.pk))
                    {
                        saleNumber = goodsNumberDic[goodsModel.pk];
                    }
                }

                // Sold amount is subtracted from the stock sum: 15 in stock with 4 sold leaves 11.
                // The result goes negative when sales exceed recorded stock.
                inRModel.SysNumber -= saleNumber;

                // One entry per goods pk, holding its available quantity.
                if (!dic.ContainsKey(goodsModel.pk))
                    dic.Add(goodsModel.pk, inRModel.SysNumber);
                else
                    dic[goodsModel.pk] = inRModel.SysNumber;
            }

            return dic;


        }

        /// <summary>
        /// 购销字典数据
        /// </summary>
        private static Dictionary<int, bill_order_item> _goodsSaleDataDic = new Dictionary<int, GarviTro.bill_order_item>();

    }
}
