/*
 * Computes the available stock for each requested goods primary key by combining inventory
 * records, warehouses and bill order items loaded from the GarviTro business layers. The public
 * entry point hands off to a worker that loads records and goods into static lists and rebuilds a
 * static per-goods summary of bill items. For each goods, the worker then sums the cost number of
 * the newest record in every warehouse and subtracts the summed bill amount and the prestore
 * value. The static fields are shared state that the worker refills on each run, and the bill
 * summary must be rebuilt before it is looked up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.InventoryManagement;

namespace ElmeVia.Modules.InventoryManagermentMCB
{
    public class InventoryMcb
    {

        private static List<base_goods_info> mlGoodsList = new List<base_goods_info>();
        /// <summary>
        /// Holds the inventory records loaded by the worker; the warehouse-filtered summing helper
        /// reads this list rather than a fresh query.
        /// </summary>
        private static List<inv_warehouse_num_records> mlAllInvRecords = new List<inv_warehouse_num_records>();
        /// <summary>
        /// Separate list with the same records, built with ToList so that clearing the other
        /// field's list leaves it intact.
        /// </summary>
        private static List<inv_warehouse_num_records> mlAllInvRecordsCopy = new List<inv_warehouse_num_records>();
        /// <summary>
        /// 单服务项目
        /// </summary>
        private static Dictionary<int, bill_order_item>  dicServiceItems = new Dictionary<int, bill_order_item>();

        /// <summary>
        ///  获取商品库存量
        /// </summary>
        public static Dictionary<int, decimal> GetGoodsInvertoryInfo(List<int> goods)
        {
            Dictionary<int, decimal> rtnDic = new Dictionary<int, decimal>(); 

            rtnDic = GetGoodsInvertoryInfo_Service(goods);


            return rtnDic;
        }

        /// <summary>
        /// 获取当商品库存量  服务项目
        /// </summary>
        private static Dictionary<int, decimal> GetGoodsInvertoryInfo_Service(List<int> listGoodsPK)
        {
            // Entries are added as each goods is processed, so the catch block returns whatever
            // was filled before an exception.
            Dictionary<int, decimal> dicGoodsInv = new Dictionary<int, decimal>();
            try
            {
                int useFlag = 0;

                //出入库记录  
                mlAllInvRecords = GarviTro.BLL.InventoryManagement.InventoryManager.Instance.GetInvRecordsModelList();
                mlAllInvRecordsCopy = mlAllInvRecords.ToList();


                //获取商品
                mlGoodsList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetInvGoodsModelList(listGoodsPK);

                // An empty or missing goods, warehouse or default warehouse list ends the method
                // with an empty dictionary; the default warehouse is only checked for presence
                // here.
                if (mlGoodsList == null || mlGoodsList.Count == 0)
                {
                    return dicGoodsInv;
                }

                //仓库
                List<inv_warehouse_info> warehouseList = InventoryManager.Instance.GetWarehouseModelList();
                if (warehouseList == null || warehouseList.Count == 0)
                {
                    return dicGoodsInv;
                }

                //获取默认仓库
                inv_warehouse_info defaultWarehouse = warehouseList.FirstOrDefault(p => p.i_default == 1);

                if (defaultWarehouse == null)
                {
                    return dicGoodsInv;
                }

                // Clear empties the list object fetched above, which the copy does not share, and
                // the field is then pointed at a new list with the same records.
                mlAllInvRecords.Clear();
                mlAllInvRecords = mlAllInvRecordsCopy.ToList();

                //获取服务商品库存   
                GetGoodsInvertory_Service();

                useFlag = 0;
                int warehouseToUse = 0;

                //各个商品 库存量
                foreach (var item in mlGoodsList)
                {
                    //获取当商品
                    decimal currentServiceStock = 0m;
                    decimal priceService = 0m;
                    // Fetched for every goods, whichever warehouse branch is taken.
                    decimal pricePrestore = BillsManager.Instance.GetNoCheckoutPrestoreItemList(item.pk);

                    if (useFlag == 0 || warehouseToUse == 1)
                    {
                        bill_order_item itemServiceCurrent = GetGoodsInvertory_ServiceItem(item.pk);
                        if (itemServiceCurrent != null)
                        {
                            priceService = itemServiceCurrent.f_amount.Value;
                        }
                    }

                    //计算库存量
                    List<inv_warehouse_num_records> listDefaultStokRecord = null;
                    List<inv_warehouse_num_records> listDefaultStokRecordBack = null;
                    //不启用多仓库
                    if (useFlag == 0)
                    {
                        // Sorting by pk descending makes FirstOrDefault in the warehouse loop
                        // below pick the record with the highest pk for each warehouse.
                        listDefaultStokRecord = mlAllInvRecords.OrderByDescending(p => p.pk).Where(p => p.i_goods == item.pk).ToList();
                        listDefaultStokRecordBack = mlAllInvRecordsCopy.OrderByDescending(p => p.pk).Where(p => p.i_goods== item.pk).ToList();
                    }
                    else//启用多仓库
                    {
                        listDefaultStokRecord = mlAllInvRecords.OrderByDescending(p => p.pk).Where(p => p.i_goods == item.pk && p.i_warehouse == useFlag).ToList();
                        listDefaultStokRecordBack = mlAllInvRecordsCopy.OrderByDescending(p => p.pk).Where(p => p.i_goods == item.pk && p.i_warehouse == useFlag).ToList();
                    }

                    //默认仓库 
                    if (listDefaultStokRecord != null && listDefaultStokRecord.Count > 0 && useFlag == 0)
                    {

                        if (listDefaultStokRecordBack == null)
                        {
                            listDefaultStokRecordBack = new List<inv_warehouse_num_records>();
                        }

                        // Adds the cost number of the newest record per warehouse; warehouses with
                        // no record for this goods, or a null f_cost_num, add nothing.
                        foreach (var warehouseItem in warehouseList)
                        {
                            inv_warehouse_num_records tmpRecord = listDefaultStokRecordBack.Where(p => p.i_warehouse == warehouseItem.pk).FirstOrDefault();
                            if (tmpRecord != null)
                            {
                                if (tmpRecord.f_cost_num != null)
                                {
                                    currentServiceStock = currentServiceStock + tmpRecord.f_cost_num.Value;

                                }

                            }
                        }


                    }

                    // The result can go negative; for example, newest records of 10 and 5 in two
                    // warehouses, a service amount of 3 and a prestore value of 2 give 10 + 5 - 3
                    // - 2 = 10, while a goods with no records and an amount of 3 gives -3.
                    currentServiceStock = currentServiceStock - priceService - pricePrestore;

                    // If the goods list holds the same pk twice, the later result replaces the
                    // earlier one.
                    if (!dicGoodsInv.ContainsKey(item.pk))
                    {
                        dicGoodsInv.Add(item.pk, currentServiceStock);
                    }
                    else
                    {
                        dicGoodsInv[item.pk] = currentServiceStock;
                    }

                }


                return dicGoodsInv;

            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when one exists, and the full
                // exception is still passed to the log.
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(InventoryMcb), "InventoryMcb  GetGoodsInvertoryInfo_Service  : " + message, ex);
                return dicGoodsInv;
            }
        }

        /// <summary>
        /// 获取商品出入库变化量
        /// </summary>
        private static decimal GetGoodsInvertoryInfo_ServicePrivate(List<inv_warehouse_num_records> recordList, int warehouse, EInvRecordsType type, int goodsPK)
        {
            // Sums f_change_num over the shared mlAllInvRecords list for one goods and record
            // type, narrowed to one warehouse when warehouse is non-zero.
            decimal rtnServiceStock = 0m;

            List<inv_warehouse_num_records> listRecord = new List<inv_warehouse_num_records>();

            if (warehouse == 0)//不启用多仓库
            {
                listRecord = mlAllInvRecords.Where(p => p.i_goods == goodsPK && p.i_type == (int)type).ToList();
            }
            else//启用多仓库
            {
                listRecord = mlAllInvRecords.Where(p => p.i_goods == goodsPK && p.i_type == (int)type && p.i_warehouse == warehouse).ToList();
            }


            if (listRecord == null)
            {
                return 0;
            }

            listRecord.ForEach(delegate (inv_warehouse_num_records item)
            {
                // Value throws InvalidOperationException if a matching record has a null
                // f_change_num.
                rtnServiceStock = rtnServiceStock + item.f_change_num.Value;
            });

            return rtnServiceStock;

        }

        /// <summary>
        /// 获取服务商品
        /// </summary>
        private static bill_order_item GetGoodsInvertory_ServiceItem(int goodsPK)
        {
            // Returns null when the goods has no entry in the summary, which leaves priceService
            // at 0 in the caller.
            bill_order_item billOrderItem = null;

            if (dicServiceItems.ContainsKey(goodsPK))
            {
                billOrderItem = dicServiceItems[goodsPK];
            }

            return billOrderItem;
        }

        /// <summary>
        /// 获取服务商品
        /// </summary>
        private static void GetGoodsInvertory_Service()
        {
            // Rebuilds the per-goods summary from scratch, so entries from an earlier run do not
            // survive.
            dicServiceItems.Clear();
            List<bill_order_item> serviceItems = BillsManager.Instance.GetInvGoodsItemList();
            // Grouping by i_goods_pk keeps one representative per goods, so each goods is
            // summarised once; i_goods_pk.Value below throws if any item has a null goods key.
            List<bill_order_item> serviceItemsSwitch = serviceItems.GroupBy(p => p.i_goods_pk, (key, g) => g.FirstOrDefault()).ToList();
            foreach (var item in serviceItemsSwitch)
            {
                List<bill_order_item> serviceItemsCount = serviceItems.Where(p=>p.i_goods_pk== item.i_goods_pk).ToList();


                if (serviceItemsCount == null)
                {
                    continue;
                }

                if (serviceItemsCount.Count == 0)
                {
                    continue;
                }

                //房间或单号 未结账且未退货
                List<bill_order_item> serviceItemsTmpRooms = serviceItemsCount.Where(p => !(string.IsNullOrEmpty(p.v_room_no) && string.IsNullOrEmpty(p.v_sp_no)) && p.i_status != 1 && p.i_return_status == 0).ToList();

                // Items with neither a room nor an sp number are all counted, with no status or
                // return filter.
                List<bill_order_item > serviceItemsTmpRoomsUsed = serviceItemsCount.Where(p=> string.IsNullOrEmpty(p.v_room_no) && string.IsNullOrEmpty(p.v_sp_no)).ToList();

                decimal m = 0m;
                decimal s = 0m;
                decimal a = 0m;
                // One delegate accumulates price, total money and amount across both lists, so the
                // lists are summed into the same totals; for example, amounts of 2 and 1 for goods
                // 7 give f_amount 3.
                Action<bill_order_item> addItem = delegate (bill_order_item data)
                {
                    a = a + data.f_price.Value;
                    m = m + data.f_total_money.Value;
                    s = s + data.f_amount.Value;
                };

                serviceItemsTmpRooms.ForEach(addItem);
                serviceItemsTmpRoomsUsed.ForEach(addItem);

                // A new item holds only the three totals, and its other fields keep their
                // defaults.
                bill_order_item tmpItem = new bill_order_item();
                tmpItem.f_price = a;
                tmpItem.f_total_money = m;
                tmpItem.f_amount = s;

                if (!dicServiceItems.ContainsKey(item.i_goods_pk.Value))
                {
                    dicServiceItems.Add(item.i_goods_pk.Value, tmpItem);
                }
                else
                {

                    dicServiceItems[item.i_goods_pk.Value] = tmpItem;
                }

            }


        }
    }
}
