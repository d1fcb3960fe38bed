/*
 * Reads and writes warehouse stock records, and reads completed stock transfers, through an Entity
 * Framework context. Each method opens its own context and disposes it before returning, so every
 * entity it hands back is detached. That is why UpdateInvRecords attaches its argument and marks
 * it modified instead of relying on change tracking. The transfer queries join transfer items to
 * their transfer header and filter on the header. The record methods add, update and delete rows,
 * and look them up by key, by warehouse and goods, or by goods guid.
 */
namespace GarviTro.BLL.InventoryManagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class InventoryManager
    {
        /// <summary>
        /// Returns items of transfers received into the given warehouse, limited to headers whose
        /// t_mark falls in the inclusive range dtStart to dtEnd and whose i_state is 1. A warehouse
        /// of 0 or less skips the query and returns null rather than an empty list.
        /// </summary>
        public List<inv_transfer_item> GetStorTransferListInput(DateTime dtStart, DateTime dtEnd, int warehouse)
        {
            List<inv_transfer_item> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                if (warehouse > 0)
                {
                    // The join only supplies the header for filtering, and only the item side is
                    // selected. Distinct drops an item that repeats when several header rows share
                    // one v_no.
                    IQueryable<inv_transfer_item> source = from x in (from z in conn.inv_transfer_item join t in conn.inv_transfer on z.v_transfer_no equals t.v_no select new { ips = z, ip = t }) where (((x.ip.t_mark >= dtStart) && (x.ip.t_mark <= dtEnd)) && (x.ip.i_input_warehouse == warehouse)) && (x.ip.i_state == 1) select x.ips;
                    if (source != null)
                    {
                        list = source.Distinct<inv_transfer_item>().ToList<inv_transfer_item>();
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Works like GetStorTransferListInput but matches the sending warehouse,
        /// i_output_warehouse, instead of the receiving one.
        /// </summary>
        public List<inv_transfer_item> GetStorTransferListOut(DateTime dtStart, DateTime dtEnd, int warehouse)
        {
            List<inv_transfer_item> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                if (warehouse > 0)
                {
                    IQueryable<inv_transfer_item> source = from x in (from z in conn.inv_transfer_item join t in conn.inv_transfer on z.v_transfer_no equals t.v_no select new { ips = z, ip = t }) where (((x.ip.t_mark >= dtStart) && (x.ip.t_mark <= dtEnd)) && (x.ip.i_output_warehouse == warehouse)) && (x.ip.i_state == 1) select x.ips;
                    if (source != null)
                    {
                        list = source.Distinct<inv_transfer_item>().ToList<inv_transfer_item>();
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Inserts the record and returns true when SaveChanges reports at least one row written.
        /// </summary>
        public bool AddInvRecords(inv_warehouse_num_records model)
        {
            bool flag = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                conn.inv_warehouse_num_records.Add(model);
                flag = conn.SaveChanges() > 0;
            }
            return flag;
        }


        public bool UpdateInvRecords(inv_warehouse_num_records model)
        {
            if (model == null)
            {
                return false;
            }
            bool flag = false;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // Attach plus Modified writes every column from the model, matched by its pk,
                // without reading the row first. Any field left unset on the model overwrites the
                // stored value.
                conn.inv_warehouse_num_records.Attach(model);
                conn.Entry<inv_warehouse_num_records>(model).State = System.Data.Entity.EntityState.Modified;
                flag = conn.SaveChanges() > 0;
            }
            return flag;
        }

        /// <summary>
        /// Reads the row by pk and then removes it, so this takes two database round trips. Returns
        /// false when no row has that key.
        /// </summary>
        public bool DeleteInvRecords(int pk)
        {
            bool flag = false;
            inv_warehouse_num_records entity = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                entity = (from x in conn.inv_warehouse_num_records
                    where x.pk == pk
                    select x).FirstOrDefault<inv_warehouse_num_records>();
                if (entity == null)
                {
                    return false;
                }
                conn.inv_warehouse_num_records.Remove(entity);
                flag = conn.SaveChanges() > 0;
                return flag;
            }
        }

        public inv_warehouse_num_records GetInvRecordsModel(int pk)
        {
            inv_warehouse_num_records entity = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                entity = (from x in conn.inv_warehouse_num_records
                    where x.pk == pk
                    select x).FirstOrDefault<inv_warehouse_num_records>();
                if (entity == null)
                {
                    return null;
                }
            }
            return entity;
        }

        /// <summary>
        /// Picks the most recently added record of a goods item in a warehouse (the i_warehouse
        /// and i_goods the records are written with). Returns null when nothing matches.
        /// </summary>
        public inv_warehouse_num_records GetInvRecordsModel(int i_warehouse, int goods_pk)
        {
            inv_warehouse_num_records entity = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // The whole table is loaded, ordered by pk descending, and the warehouse and goods
                // filter runs in memory. The first match is therefore the row with the highest pk.
                List<inv_warehouse_num_records> list = (from x in conn.inv_warehouse_num_records
                    orderby x.pk descending
                    select x).ToList<inv_warehouse_num_records>();
                entity = list.Where<inv_warehouse_num_records>(x => x.i_warehouse == i_warehouse && x.i_goods == goods_pk).FirstOrDefault<inv_warehouse_num_records>();
                if (entity == null)
                {
                    return null;
                }
            }
            return entity;
        }

        public inv_warehouse_num_records GetInvRecordsModel(string guid)
        {
            inv_warehouse_num_records entity = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                // No ordering is applied, so when several rows share the guid, the database
                // decides which one comes back.
                entity = (from x in conn.inv_warehouse_num_records
                    where x.v_goods_guid == guid
                    select x).FirstOrDefault<inv_warehouse_num_records>();
                if (entity == null)
                {
                    return null;
                }
            }
            return entity;
        }

        /// <summary>
        /// Returns every record with no filter; an empty table gives an empty list.
        /// </summary>
        public List<inv_warehouse_num_records> GetInvRecordsModelList()
        {
            List<inv_warehouse_num_records> list = null;
            using (zenraren_vip_proEntitiesConn conn = new zenraren_vip_proEntitiesConn())
            {
                list = (from x in conn.inv_warehouse_num_records
                    select x).ToList<inv_warehouse_num_records>();
            }
            return list;
        }
    }
}
