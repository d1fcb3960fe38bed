/*
 * Searches purchase storage records, opening a new entity context for each call. The list search
 * joins purchase headers to their items by matching the header's v_no to the item's v_stor_no. It
 * filters on item text, item creation time and header document type 0, and returns the distinct
 * matching headers. The second method returns one item row for a goods key. Each result is read
 * into memory inside the using block, so nothing is queried after the context is disposed.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace GarviTro.BLL.InventoryManagement
{
    public partial class InventoryManager
    {
        public List<inv_purchase_stor> GetGetAllPurcharseModelList(DateTime dtStart, DateTime dtEnd, int warehouse, string searchContent)
        {
            List<inv_purchase_stor> purchaseModels = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // A warehouse of zero or less drops the warehouse filter and searches headers from
                // every warehouse; otherwise only headers whose i_warehouse_pk equals it are kept.
                if (warehouse > 0)
                {
                    var query = from purchase_item in entities.inv_purchase_stor.Join(
                                 entities.inv_purchase_stor_item,
                                 p => p.v_no,
                                 d => d.v_stor_no,
                                 (p, d) => new { ip = p, ips = d })
                                where (purchase_item.ips.v_goods_no.Contains(searchContent) || purchase_item.ips.v_goods_info.Contains(searchContent))
                                 && purchase_item.ips.t_create_time >= dtStart && purchase_item.ips.t_create_time <= dtEnd
                                 && purchase_item.ip.i_warehouse_pk == warehouse
                                 && purchase_item.ip.i_document_type == 0
                                select purchase_item.ip;
                    if (query != null)
                        purchaseModels = query.Distinct().ToList();
                }
                else
                {
                    var query = from purchase_item in entities.inv_purchase_stor.Join(
                                 entities.inv_purchase_stor_item,
                                 p => p.v_no,
                                 d => d.v_stor_no,
                                 (p, d) => new { ip = p, ips = d })
                                where (purchase_item.ips.v_goods_no.Contains(searchContent) || purchase_item.ips.v_goods_info.Contains(searchContent))
                                 && purchase_item.ips.t_create_time >= dtStart && purchase_item.ips.t_create_time <= dtEnd
                                 && purchase_item.ip.i_document_type == 0
                                select purchase_item.ip;
                    if (query != null)
                        purchaseModels = query.Distinct().ToList();
                }
            }
            return purchaseModels;
        }

        public inv_purchase_stor_item GetLastItemModel(int goods_pk)
        {
            inv_purchase_stor_item stor_item = null;
            using (zenraren_vip_proEntitiesConn entities = new zenraren_vip_proEntitiesConn())
            {
                // Sorting by pk descending and taking FirstOrDefault picks the item with the
                // largest pk for this goods, or null when the goods has no items.
                var query = (from item in entities.inv_purchase_stor_item
                             orderby item.pk descending
                             where item.i_goods_pk == goods_pk
                             select item).FirstOrDefault();
                stor_item = query;
            }
            return stor_item;
        }
    }
}
