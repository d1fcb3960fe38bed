/*
 * Creates, deletes, updates and reads two Entity Framework tables: base_equipment_rentout and
 * base_equipment_record, whose rows carry an order number in v_dd_no. Every method opens its own
 * zenraren_vip_proEntitiesConn, runs one query or one SaveChanges, and disposes the context before
 * returning. No context or tracked entity carries over between calls, and any entity handed back
 * is detached. A write counts as a success when SaveChanges reports at least one row written.
 * Callers reach the methods through the shared Instance, which holds no state of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;

namespace GarviTro.BLL.BaseDataManagement
{
    /// <summary>
    /// 租赁物出库(登记出租-装备设施登记)
    /// </summary>
    public class EquipmentRentoutManager
    {
        /// <summary>
        /// Built once when the class is first used. The class has no other fields, so every caller
        /// of Instance shares no data through it.
        /// </summary>
        private static EquipmentRentoutManager instance = new EquipmentRentoutManager();
        public static EquipmentRentoutManager Instance
        {
            get
            {
                return instance;
            }
        }


        /// <summary>
        /// 添加租赁物出租记录
        /// </summary>
        public bool AddEquipment(base_equipment_rentout model)
        {
            bool retult = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                db.base_equipment_rentout.Add(model);
                // SaveChanges returns the number of entries written, so adding one record gives 1
                // and true. Database errors surface as exceptions rather than as false.
                retult = db.SaveChanges() > 0;
            }
            return retult;
        }
        /// <summary>
        /// 删除租赁物出租记录
        /// </summary>
        public bool DelEquipment(int pk)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs an entity tracked by this context.
                // An unknown pk returns false without writing anything.
                base_equipment_rentout settlement_rent = db.base_equipment_rentout.FirstOrDefault(p => p.pk == pk);
                if (settlement_rent == null)
                {
                    return false;
                }
                db.base_equipment_rentout.Remove(settlement_rent);
                result = db.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 修改租赁物出租记录报价
        /// </summary>
        public bool UpdateEquipment(base_equipment_rentout model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Attaching the caller's object and marking the whole entity Modified makes
                // SaveChanges update every mapped column from the model. Fields the caller left
                // unset therefore overwrite stored values. If no row has the model's key, EF
                // throws instead of returning false.
                db.base_equipment_rentout.Attach(model);
                db.Entry(model).State = System.Data.Entity.EntityState.Modified;
                result = db.SaveChanges() > 0;
            }
            return result;
        }

        /// <summary>
        /// 获得租赁物出租记录
        /// </summary>
        public base_equipment_rentout GetEquipmentModel(int pk)
        {
            base_equipment_rentout model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Returns null when no row has this pk. Edits to the returned entity are stored
                // only by passing it back to UpdateEquipment.
                model = db.base_equipment_rentout.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 获得租赁物出租记录列表
        /// </summary>
        public List<base_equipment_rentout> GetEquipmentModelList()
        {
            List<base_equipment_rentout> listModel = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole table into memory, with no filter or ordering.
                listModel = db.base_equipment_rentout.ToList();
                if (listModel == null)
                {
                    return null;
                }
            }
            return listModel;
        }



        #region 租赁物出租出库记录表
        /// <summary>
        /// 添加出租出库记录
        /// </summary>
        public bool AddEquipmentRecord(base_equipment_record model)
        {
            bool retult = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                db.base_equipment_record.Add(model);
                // Same rule as AddEquipment: true only when at least one row was written.
                retult = db.SaveChanges() > 0;
            }
            return retult;
        }
        /// <summary>
        /// 删除出租出库记录
        /// </summary>
        public bool DelEquipmentRecord(int pk)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // As in DelEquipment, the record must be loaded into this context before Remove. A
                // missing pk gives false.
                base_equipment_record model = db.base_equipment_record.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                {
                    return false;
                }
                db.base_equipment_record.Remove(model);
                result = db.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 修改出租出库记录
        /// </summary>
        public bool UpdateEquipmentRecord(base_equipment_record model)
        {
            if (model == null)
            {
                return false;
            }
            bool result = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Overwrites every column of the record with the model's values, matching the row
                // by its key, the same way as UpdateEquipment.
                db.base_equipment_record.Attach(model);
                db.Entry(model).State = System.Data.Entity.EntityState.Modified;
                result = db.SaveChanges() > 0;
            }
            return result;
        }
        /// <summary>
        /// 获得出租出库记录
        /// </summary>
        public base_equipment_record GetEquipmentRecordModel(int pk)
        {
            base_equipment_record model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Returns null for an unknown pk. The entity comes back detached from the disposed
                // context.
                model = db.base_equipment_record.FirstOrDefault(p => p.pk == pk);
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 获得出租出库记录列表
        /// </summary>
        public List<base_equipment_record> GetEquipmentRecordModelList()
        {
            List<base_equipment_record> listModel = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Returns every outbound record, unfiltered.
                listModel = db.base_equipment_record.ToList();
                if (listModel == null)
                {
                    return null;
                }
            }
            return listModel;
        }

        /// <summary>
        /// 获得出租出库记录列表（ddno）
        /// </summary>
        public List<base_equipment_record> GetEquipmentRecordModelList(string ddno)
        {
            List<base_equipment_record> listModel = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Exact match on v_dd_no. An order number with no records yields an empty list.
                listModel = db.base_equipment_record.Where(p => p.v_dd_no == ddno).ToList();
                if (listModel == null)
                {
                    return null;
                }
            }
            return listModel;
        }

        /// <summary>
        /// 获得出租出库记录列表（根据订单编号列表）
        /// </summary>
        public List<base_equipment_record> GetEquipmentRecordModelList(List<string> dds)
        {
            // Starts as an empty list, so null or empty input returns an empty list without
            // opening a database connection.
            List<base_equipment_record> listModel = new List<base_equipment_record>();
            if (dds == null || dds.Count == 0)
            {
                return listModel;
            }
            string[] ddnos = dds.ToArray();
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Contains over the array becomes an IN list in the query. For example, dds
                // ["A","B"] returns every record whose v_dd_no is A or B. Repeating a number in
                // dds does not repeat records in the result.
                listModel = db.base_equipment_record.Where(p => ddnos.Contains(p.v_dd_no)).ToList();
            }
            if (listModel == null)
            {
                listModel = new List<base_equipment_record>();
            }
            return listModel;
        }
        #endregion
    }
}
