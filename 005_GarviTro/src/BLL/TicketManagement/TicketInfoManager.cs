/*
 * Provides create, read, update and delete operations through Entity Framework for two tables:
 * ticket info rows (ticket_infor_surface) and ticket record rows (ticket_record_surface). Record
 * rows point to their ticket info row through i_ticket_info_surface_pk, and ticket info rows can
 * be filtered by i_shift_pk. Every method opens its own zenraren_vip_proEntitiesConn, does one
 * operation and disposes the context before returning. Nothing is tracked between calls, so an
 * object read by one method can be edited and then passed whole to an update method. Callers reach
 * all of this through the shared Instance.
 */
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace GarviTro.BLL.TicketManagement
{
    /// <summary>
    /// 用于对罚单信息结构的基本增、删、改、查操作。
    /// </summary>
    public class TicketInfoManager
    {
        /// <summary>
        /// Created once when the class initialises; the class holds no other state, so concurrent
        /// callers share only this object and never a context.
        /// </summary>
        private static TicketInfoManager instance = new TicketInfoManager();

        /// <summary>
        /// 得到TicketInfoManager类的一个唯一实例。其类型为TicketInfoManager。
        /// </summary>
        public static TicketInfoManager Instance
        {
            get
            {
                // Always returns the same object.
                return instance;
            }
        }

        /// <summary>
        /// 以ticket_infor_surface实体对象的形式添加一张表格。
        /// </summary>
        /// <param name="model">一个ticket_infor_surface对象。</param>
        /// <returns>一个布尔值，该值表示这次添加操作后，数据库的罚单信息结构的相应表格中是否新添加了一行数据。</returns> 
        public bool AddTicketInfor(ticket_infor_surface model)
        {
            bool bFlag = false;
            // The context lives only inside this using block, so the added entity is no longer
            // tracked after the method returns.
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                db.ticket_infor_surface.Add(model);
                // SaveChanges returns the number of entries written, so a count greater than zero
                // means the insert happened; database errors surface as exceptions, because
                // nothing here catches them.
                bFlag = db.SaveChanges() > 0;
            }

            return bFlag;
        }

        /// <summary>
        /// 以ticket_infor_surface实体对象的形式添加一张表格。
        /// </summary>
        /// <param name="model">一个ticket_infor_surface对象。</param>
        /// <returns>返回添加项的主键值。</returns>
        public int AddTicketInforModel(ticket_infor_surface model)
        {
            // Stays 0 when nothing was saved, which callers can treat as "no key".
            int iFlag = 0;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                db.ticket_infor_surface.Add(model);
                if (db.SaveChanges() > 0)
                {
                    // The key is read back from the same object after saving, so a key generated
                    // by the store and written back by EF is what the caller receives.
                    iFlag = model.pk;
                }
            }

            return iFlag;
        }

        /// <summary>
        /// 修改指定ID的罚单信息。
        /// </summary>
        /// <param name="model">指定ID的罚单信息对象。</param>
        /// <returns>一个布尔值，该值表示这次修改操作后，数据库的罚单信息结构的相应表格中指定ID的罚单信息是否被修改。</returns>
        public bool UpdateTicketInfor(ticket_infor_surface model)
        {
            // A null model returns false without opening a database connection.
            if (model == null)
            {
                return false;
            }

            bool bFlag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Attaching the entity and marking it Modified makes EF write every mapped column,
                // keyed by pk. The caller must therefore supply a complete object, because any
                // property left at its default overwrites the stored value. In EF6, if no row
                // matches pk, zero affected rows is raised as a concurrency exception instead of
                // returning false.
                db.ticket_infor_surface.Attach(model);
                db.Entry<ticket_infor_surface>(model).State = System.Data.Entity.EntityState.Modified;
                bFlag = db.SaveChanges() > 0;
            }

            return bFlag;
        }

        /// <summary>
        /// 删除主键等于指定pk的罚单信息。
        /// </summary>
        /// <param name="pk">指定删除的主键。</param>
        /// <returns>一个布尔值，该值表示这次删除操作后，数据库的罚单信息结构的相应表格中与该主键等于对应id的罚单信息是否被删除。</returns> 
        public bool DeleteTicketInfor(int pk)
        {
            bool bFlag = false;
            ticket_infor_surface ticketInfoModel = null;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Remove needs a tracked entity, so the row is loaded first; an unknown pk returns
                // false, and the context is still disposed by the using block.
                ticketInfoModel = db.ticket_infor_surface.FirstOrDefault(m=>m.pk==pk);
                if (ticketInfoModel == null)
                {
                    return false;
                }
                db.ticket_infor_surface.Remove(ticketInfoModel);
                bFlag = db.SaveChanges() > 0;
            }
            return bFlag;
        }

        /// <summary>
        /// 获取该主键等于指定pk的罚单信息。
        /// </summary>
        /// <param name="pk">指定要获取的罚单信息的主键。</param>
        /// <returns>一个ticket_infor_surface对象，其主键等于id。如果不存在则返回为null。</returns>
        public ticket_infor_surface GetTicketInforModel(int pk)
        {
            // The returned entity is detached once the context is disposed; to persist edits to
            // it, pass it to UpdateTicketInfor.
            ticket_infor_surface model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                model = db.ticket_infor_surface.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                {
                    return model;
                }
            }

            return model;
        }

        /// <summary>
        /// 获取罚单信息结构中所有罚单信息。
        /// </summary>
        /// <returns>一个装满罚单信息的列表。如果未能获取罚单信息，则列表为空。</returns>
        public List<ticket_infor_surface> GetTicketInforList()
        {
            List<ticket_infor_surface> ticketInfoList = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Loads the whole table into memory in one query; an empty table yields an empty
                // list, not null.
                ticketInfoList = db.ticket_infor_surface.ToList();
            }
            return ticketInfoList;
        }

        /// <summary>
        /// 获取罚单信息结构中指定移车信息Id的罚单信息。
        /// </summary>
        /// <param name="jbPk">指定移车信息的主键。</param>
        /// <returns>一个装满罚单信息的列表。如果未能获取罚单信息，则列表为空。</returns>
        public List<ticket_infor_surface> GetTicketInforList(int jbPk)
        {
            List<ticket_infor_surface> ticketInfoList = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The filter on i_shift_pk runs in SQL; if no row matches, the method returns an
                // empty list.
                ticketInfoList = db.ticket_infor_surface.Where(m => m.i_shift_pk == jbPk).ToList();
            }
            return ticketInfoList;
        }

        /// <summary>
        /// 检查指定编号的罚单信息是否可用（即尚不存在）。
        /// </summary>
        /// <param name="codeNo">指定的罚单编号。</param>
        /// <returns>如果已存在则返回false，否则返回true。</returns>
        public bool GetTicketInforModelNo(string codeNo)
        {
            // Returns false as soon as any row has v_no equal to codeNo. For example, if "A1" is
            // stored, "A1" gives false and "A2" gives true.
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                if (db.ticket_infor_surface.FirstOrDefault(m => m.v_no == codeNo) != null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 以ticket_record_surface实体对象的形式添加一张表格。
        /// </summary>
        /// <param name="model">一个ticket_record_surface对象。</param>
        /// <returns>一个布尔值，该值表示这次添加操作后，数据库的罚单记录表中是否新添加了一行数据。</returns>
        public bool AddTicketRecord(ticket_record_surface model)
        {
            // Same pattern as AddTicketInfor, applied to the record table.
            bool bFlag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                db.ticket_record_surface.Add(model);
                bFlag = db.SaveChanges() > 0;
            }

            return bFlag;
        }

        /// <summary>
        /// 修改指定ID的罚单记录。
        /// </summary>
        /// <param name="model">指定ID的罚单记录对象。</param>
        /// <returns>一个布尔值，该值表示这次修改操作后，数据库的罚单记录结构的相应表格中指定ID的罚单记录是否被修改。</returns>
        public bool UpdateTicketRecord(ticket_record_surface model)
        {
            // A null model returns false before any context is created.
            if (model == null)
            {
                return false;
            }

            bool bFlag = false;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // As in UpdateTicketInfor, every column of the record is overwritten from model,
                // matched by its pk.
                db.ticket_record_surface.Attach(model);
                db.Entry<ticket_record_surface>(model).State = System.Data.Entity.EntityState.Modified;
                bFlag = db.SaveChanges() > 0;
            }

            return bFlag;
        }

        /// <summary>
        /// 删除主键等于指定pk的罚单记录。
        /// </summary>
        /// <param name="pk">指定删除的主键。</param>
        /// <returns>一个布尔值，该值表示这次删除操作后，数据库的罚单记录结构的相应表格中与该主键等于对应id的罚单记录是否被删除。</returns> 
        public bool DeleteTicketRecord(int pk)
        {
            bool bFlag = false;
            ticket_record_surface ticketInfoModel = null;

            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The record is loaded first so that it can be removed; a missing pk returns
                // false.
                ticketInfoModel = db.ticket_record_surface.FirstOrDefault(m => m.pk == pk);
                if (ticketInfoModel == null)
                {
                    return false;
                }
                db.ticket_record_surface.Remove(ticketInfoModel);
                bFlag = db.SaveChanges() > 0;
            }
            return bFlag;
        }

        /// <summary>
        /// 获取该主键等于指定pk的罚单记录。
        /// </summary>
        /// <param name="pk">指定要获取的罚单记录的主键。</param>
        /// <returns>一个ticket_record_surface对象，其主键等于id。如果不存在则返回为null。</returns>
        public ticket_record_surface GetTicketRecordModel(int pk)
        {
            ticket_record_surface model = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // The result is detached after disposal, so later edits need UpdateTicketRecord.
                model = db.ticket_record_surface.FirstOrDefault(m => m.pk == pk);
                if (model == null)
                {
                    return model;
                }
            }

            return model;
        }

        /// <summary>
        /// 获取指定罚单主键的罚单记录列表
        /// </summary>
        /// <param name="ticketPK">罚单主键</param>
        /// <returns>指定罚单主键的罚单记录列表</returns>
        public List<ticket_record_surface> GetTicketRecordList(int ticketPK)
        {
            List<ticket_record_surface> ticketRecordList = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Returns every record attached to one ticket info row, matched on
                // i_ticket_info_surface_pk, or an empty list.
                ticketRecordList = db.ticket_record_surface.Where(m => m.i_ticket_info_surface_pk == ticketPK).ToList();
            }
            return ticketRecordList;
        }

        /// <summary>
        /// 获取指定罚单主键和罚单状态的的罚单记录列表
        /// </summary>
        /// <param name="ticketPK">罚单主键</param>
        /// <param name="state">罚单状态</param>
        /// <returns>指定罚单主键和罚单状态的的罚单记录列表</returns>
        public List<ticket_record_surface> GetTicketRecordList(int ticketPK, int state)
        {
            List<ticket_record_surface> ticketRecordList = null;
            using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
            {
                // Both conditions go into one query. For example, ticketPK 5 with state 1 returns
                // only records of ticket 5 whose i_status is 1; records of ticket 5 with other
                // statuses are left out.
                ticketRecordList = db.ticket_record_surface.Where(m => m.i_ticket_info_surface_pk == ticketPK && m.i_status == state).ToList();
            }
            return ticketRecordList;
        }
    }
}
