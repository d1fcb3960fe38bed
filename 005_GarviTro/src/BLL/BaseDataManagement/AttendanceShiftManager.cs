/*
 * Reads and writes shift definitions, staff-to-shift assignments, staff-to-service links,
 * key/value work parameters, per-employee work counters and clock-in records through an Entity
 * Framework context. Every method opens its own context in a using block, runs one query or one
 * save, and disposes the context before returning. Entities handed back are therefore detached,
 * and the only shared object is the static instance. Whole-row edits go through Attach plus the
 * Modified state, which writes every mapped column from the caller's object. The
 * base_new_server_work counters are instead changed one or two columns at a time by parameterised
 * SQL keyed on pk. Parameter rows are found by v_key, and some overloads also match the v_mac
 * column.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace GarviTro.BLL.BaseDataManagement
{
    /// <summary>
    /// Has no instance fields, so each call depends only on the context it creates and disposes
    /// itself. The Instance object and any instance built through the implicit public constructor
    /// behave the same, and concurrent calls share no in-memory state.
    /// </summary>
    public class AttendanceShiftManager
    {
        /// <summary>
        /// Created once by the static initializer when the type is first used. Nothing in the class
        /// assigns it again, so Instance returns this same object for the life of the process.
        /// </summary>
        private static AttendanceShiftManager instance = new AttendanceShiftManager();

        public static AttendanceShiftManager Instance
        {
            get { return instance; }
        }

        #region 排班资料表

        /// <summary>
        /// 添加一条数据
        /// </summary>
        public bool AddAttendanceShift(base_attendance_shift model)
        {

            // Stays false only if SaveChanges reports zero written rows. A database error during
            // the insert comes out of SaveChanges as an exception rather than as a false result.
            bool count = false;

            // The context lives only for this insert. If pk is store-generated, SaveChanges writes
            // the new key back onto the caller's model, and the model is detached once the using
            // block ends.
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                sqlZenrarenVip.base_attendance_shift.Add(model);
                count = sqlZenrarenVip.SaveChanges() > 0;
            }
            return count;
        }

        /// <summary>
        /// 修改排班的数据
        /// </summary>
        public bool UpdateAttendanceShift(base_attendance_shift model)
        {

            // The guard returns false before Attach is reached, so a null model never touches the
            // context.
            if (model == null)
                return false;

            bool count = false;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Attach starts tracking the caller's object as Unchanged, and setting Modified
                // next marks every mapped property as changed. SaveChanges then issues an UPDATE
                // of all columns keyed on pk, so any property left at its default overwrites the
                // stored value. Pass a fully populated row, such as one read with
                // GetAllCouponsModel(pk). If no row has that pk, Entity Framework raises a
                // concurrency exception instead of returning false.
                sqlZenrarenVip.base_attendance_shift.Attach(model);
                sqlZenrarenVip.Entry(model).State = System.Data.Entity.EntityState.Modified;
                count = sqlZenrarenVip.SaveChanges() > 0;
            }
            return count;
        }

        /// <summary>
        /// 删除班次资料
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteAttendanceShift(int pk)
        {
            bool count = false;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first because Remove needs a tracked entity. A delete
                // therefore costs one SELECT and one DELETE.
                base_attendance_shift model = sqlZenrarenVip.base_attendance_shift.FirstOrDefault(x => x.pk == pk);
                // Returning inside the using block still disposes the context. An unknown pk
                // yields false and nothing is deleted.
                if (model == null) { return false; }
                sqlZenrarenVip.base_attendance_shift.Remove(model);
                count = sqlZenrarenVip.SaveChanges() > 0;
            }
            return count;
        }

        /// <summary>
        /// 取得班次资料
        /// </summary>
        /// <returns></returns>
        public List<base_attendance_shift> GetAllCouponsModelList()
        {
            List<base_attendance_shift> rows = null;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // ToList runs the query while the context is still open. A deferred query returned
                // past the disposed context could not be enumerated. An empty table gives an empty
                // list, not null.
                rows = sqlZenrarenVip.base_attendance_shift.ToList();
            }
            return rows;
        }

        /// <summary>
        /// 获取单个排班
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_attendance_shift GetAllCouponsModel(int pk)
        {
            base_attendance_shift model = null;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // FirstOrDefault yields null when no row has this pk, so callers must check the
                // result. The entity is detached after the using block and can be edited and
                // passed to UpdateAttendanceShift.
                model = sqlZenrarenVip.base_attendance_shift.FirstOrDefault(x => x.pk == pk);
            }
            return model;
        }

        #endregion

        #region 排班人员排班

        /// <summary>
        /// 新增排班人员的数据
        /// </summary>
        public bool AddAttendanceShiftUser(base_attendance_shift_user model)
        {
            bool count = false;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Nothing checks whether the same i_staff_pk and i_attendance_pk pair is already
                // stored, so adding it twice creates two rows. That matters for the pair-based
                // delete overload below.
                sqlZenrarenVip.base_attendance_shift_user.Add(model);
                count = sqlZenrarenVip.SaveChanges() > 0;
            }
            return count;
        }

        /// <summary>
        /// 删除员工的排班表
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public bool DeleteAttendanceShiftUser(int pk)
        {
            bool count = false;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Matches the assignment row's own pk, unlike the two-argument overload, which
                // matches by staff and shift.
                base_attendance_shift_user model = sqlZenrarenVip.base_attendance_shift_user.FirstOrDefault(x => x.pk == pk);
                if (model == null) { return false; }
                sqlZenrarenVip.base_attendance_shift_user.Remove(model);
                count = sqlZenrarenVip.SaveChanges() > 0;
            }
            return count;
        }

        /// <summary>
        /// 删除员工的排班表
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="attendancePK"></param>
        /// <returns></returns>
        public bool DeleteAttendanceShiftUser(int pk, int attendancePK)
        {
            bool count = false;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Here pk is compared with i_staff_pk, not with the row key, so the row is found
                // by staff member and shift together. Only the first match is removed. If the same
                // pair was stored twice, one copy remains even though this returns true.
                base_attendance_shift_user model = sqlZenrarenVip.base_attendance_shift_user.FirstOrDefault(x => x.i_staff_pk == pk && x.i_attendance_pk == attendancePK);
                if (model == null) { return false; }
                sqlZenrarenVip.base_attendance_shift_user.Remove(model);
                count = sqlZenrarenVip.SaveChanges() > 0;
            }
            return count;
        }

        /// <summary>
        /// 修改员工的排班表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateAttendanceShiftUser(base_attendance_shift_user model)
        {

            if (model == null)
                return false;

            bool count = false;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Same whole-row update as UpdateAttendanceShift: every column of the caller's
                // assignment object is written by pk, including i_staff_pk and i_attendance_pk.
                sqlZenrarenVip.base_attendance_shift_user.Attach(model);
                sqlZenrarenVip.Entry(model).State = System.Data.Entity.EntityState.Modified;
                count = sqlZenrarenVip.SaveChanges() > 0;
            }
            return count;
        }

        /// <summary>
        /// 取得班次人员所有的资料
        /// </summary>
        /// <returns></returns>
        public List<base_attendance_shift_user> GetAllAttendanceModelList()
        {
            List<base_attendance_shift_user> rows = null;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Materialised inside the using block. The full assignment table is returned, and
                // it is an empty list when there are no rows.
                rows = sqlZenrarenVip.base_attendance_shift_user.ToList();
            }
            return rows;
        }

        /// <summary>
        /// 根据排班表主键查找班次人员数据
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public List<base_attendance_shift_user> GetAllAttendancePKtoUserModelList(int pk)
        {
            List<base_attendance_shift_user> rows = null;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Filters on i_attendance_pk, so pk here is a base_attendance_shift key. A shift
                // with no assigned staff, or an unknown key, gives an empty list.
                rows = sqlZenrarenVip.base_attendance_shift_user.Where(x => x.i_attendance_pk == pk).ToList();
            }
            return rows;
        }

        /// <summary>
        /// 根据员工的pk获取员工的班表
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_attendance_shift_user GetEmpPkToAttendanceShitModel(int pk)
        {
            base_attendance_shift_user model = null;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // The query has no OrderBy. If a staff member has more than one assignment row,
                // the code does not fix which one comes back, and null means the staff member has
                // none.
                model = sqlZenrarenVip.base_attendance_shift_user.FirstOrDefault(x => x.i_staff_pk == pk);
            }
            return model;
        }

        #endregion

        #region 员工人员和服务对应表

        /// <summary>
        /// 添加一条员工人员和服务对应关系
        /// </summary>
        public bool AddStaffServerModel(base_attendance_staff_server model)
        {
            bool count = false;

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Nothing checks for an existing link with the same staff and service pair, so
                // repeated calls store duplicates. GetStaffServerList(staffPK, serverPK) can be
                // used first to look for an existing link.
                sqlZenrarenVip.base_attendance_staff_server.Add(model);
                count = sqlZenrarenVip.SaveChanges() > 0;
            }
            return count;
        }

        /// <summary>
        /// 删除一条员工人员和服务对应关系
        /// </summary>
        public bool DeleteStaffServerModel(int pk)
        {
            bool count = false;

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Deletes by the link row's own pk after loading it. False means no such row
                // exists.
                base_attendance_staff_server model = sqlZenrarenVip.base_attendance_staff_server.FirstOrDefault(x => x.pk == pk);
                if (model == null) { return false; }
                sqlZenrarenVip.base_attendance_staff_server.Remove(model);
                count = sqlZenrarenVip.SaveChanges() > 0;
            }
            return count;
        }

        /// <summary>
        /// 获取一条员工人员和服务对应关系
        /// </summary>
        public base_attendance_staff_server GetStaffServerList(int staffPK, int serverPK)
        {
            base_attendance_staff_server model = new base_attendance_staff_server();

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // The result comes from FirstOrDefault, so it is null when the staff and service
                // pair has no link row. With duplicates, only one of them is returned.
                model = sqlZenrarenVip.base_attendance_staff_server.FirstOrDefault(x => x.i_staff_pk == staffPK && x.i_server_pk == serverPK);
            }
            return model;
        }

        /// <summary>
        /// 根据员工主键获取添加的服务内容
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public List<base_attendance_staff_server> GetServerItemsToStaffPK(int pk)
        {
            List<base_attendance_staff_server> rows = new List<base_attendance_staff_server>();

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Filters on i_staff_pk. An empty list means the staff member has no linked
                // services.
                rows = sqlZenrarenVip.base_attendance_staff_server.Where(x => x.i_staff_pk == pk).ToList();
            }
            return rows;
        }

        /// <summary>
        /// 综合查询获取员工人员和服务对应关系
        /// </summary>
        /// <returns></returns>
        public List<base_attendance_staff_server> GetServerItems()
        {
            List<base_attendance_staff_server> rows = null;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Returns every link row unfiltered, and an empty list when the table is empty.
                rows = sqlZenrarenVip.base_attendance_staff_server.ToList();
            }
            return rows;
        }

        /// <summary>
        /// Performs the same unfiltered read of base_attendance_staff_server as the parameterless
        /// GetServerItems.
        /// </summary>
        public List<base_attendance_staff_server> GetStaffServerItems()
        {
            List<base_attendance_staff_server> rows = null;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                rows = sqlZenrarenVip.base_attendance_staff_server.ToList();
            }
            return rows;
        }

        /// <summary>
        /// 获取指定服务PK的员工人员和服务对应关系
        /// </summary>
        public List<base_attendance_staff_server> GetServerItems(int serverPK)
        {
            List<base_attendance_staff_server> rows = null;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // The reverse of GetServerItemsToStaffPK: it filters on i_server_pk and so lists
                // every staff link for one service.
                rows = sqlZenrarenVip.base_attendance_staff_server.Where(x => x.i_server_pk == serverPK).ToList();
            }
            return rows;
        }

        #endregion

        #region 参数表

        /// <summary>
        /// 添加一条数据
        /// </summary>
        public bool jccsAdd(base_work_parameter model)
        {
            bool count = false;

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // No uniqueness check on v_key and v_mac is made here. jccsIsExistDataByKey(key,
                // mac) tells whether that exact pair is already stored before adding.
                sqlZenrarenVip.base_work_parameter.Add(model);
                count = sqlZenrarenVip.SaveChanges() > 0;
            }
            return count;
        }

        /// <summary>
        /// Writes every column of the passed parameter row by pk, including v_key, v_mac and
        /// v_value. A null model returns false, and a pk with no stored row raises a concurrency
        /// exception from SaveChanges.
        /// </summary>
        public bool jccsUpdate(base_work_parameter model)
        {
            if (model == null)
                return false;

            bool count = false;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                sqlZenrarenVip.base_work_parameter.Attach(model);
                sqlZenrarenVip.Entry(model).State = System.Data.Entity.EntityState.Modified;
                count = sqlZenrarenVip.SaveChanges() > 0;
            }
            return count;
        }

        /// <summary>
        /// Loads the parameter row by pk before removing it, returning false when the pk is
        /// unknown.
        /// </summary>
        public bool jccsDelete(int modelPk)
        {
            bool count = false;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                base_work_parameter model = sqlZenrarenVip.base_work_parameter.FirstOrDefault(x => x.pk == modelPk);
                if (model == null) { return false; }
                sqlZenrarenVip.base_work_parameter.Remove(model);
                count = sqlZenrarenVip.SaveChanges() > 0;
            }
            return count;
        }

        /// <summary>
        /// 根据主键获取一个参数表的model
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public base_work_parameter jccsGetModel(int pk)
        {
            base_work_parameter model = null;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Null when no parameter row has this pk. The returned row is detached and can be
                // edited and passed to jccsUpdate.
                model = sqlZenrarenVip.base_work_parameter.FirstOrDefault(x => x.pk == pk);
            }
            return model;
        }

        /// <summary>
        /// 根据key值获取一个数据的model
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public base_work_parameter jccsGetModel(string key)
        {
            base_work_parameter model = null;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Matches v_key alone and ignores v_mac. When the same key is stored under several
                // addresses, the code does not fix which row FirstOrDefault returns.
                model = sqlZenrarenVip.base_work_parameter.FirstOrDefault(x => x.v_key == key);
            }
            return model;
        }

        /// <summary>
        /// 根据key值获取一个数据
        /// </summary>
        public string GetJccsValueByKey(string key)
        {
            base_work_parameter model = null;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                model = sqlZenrarenVip.base_work_parameter.FirstOrDefault(x => x.v_key == key);
            }
            // Null covers both a missing key and a stored row whose v_value is null, so callers
            // cannot tell the two apart from the result. Like jccsGetModel(string), this overload
            // does not look at v_mac.
            if (model != null)
                return model.v_value;
            else
                return null;
        }

        /// <summary>
        /// 根据key值和mac地址获取对应的key值
        /// </summary>
        public string GetJccsValueByKey(string key, string mac)
        {
            base_work_parameter model = null;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Key and machine address must both match exactly; a row stored under the shared
                // "00-00-00-00-00-00" address is not returned by this overload.
                model = sqlZenrarenVip.base_work_parameter.FirstOrDefault(x => x.v_key == key && x.v_mac == mac);
            }
            // As in the single-key overload, a null result means either no matching row or a row
            // whose v_value is null.
            if (model != null)
                return model.v_value;
            else
                return null;
        }

        /// <summary>
        /// The query has no OrderBy. When a key is stored under both the given address and the
        /// fixed one, the list does not say which row comes first. A caller that wants the
        /// machine-specific row to win must compare v_mac itself.
        /// </summary>
        public List<base_work_parameter> jccsGetModelList(string strMacAddress)
        {
            List<base_work_parameter> modelList = null;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Rows whose v_mac is "00-00-00-00-00-00" (the shared rows the start seeds) are
                // returned for every machine alongside the rows for the given address, so the result
                // mixes shared and machine-specific settings; a key may appear twice, once under each.
                modelList = sqlZenrarenVip.base_work_parameter.Where(x => x.v_mac == strMacAddress || x.v_mac == "00-00-00-00-00-00").ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 根据key来判断数据是否存在
        /// </summary>
        public bool jccsIsExistDataByKey(string strKey)
        {
            List<base_work_parameter> itemList = null;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Only rows stored under the shared v_mac value "00-00-00-00-00-00" count here; a key
                // that exists solely for a specific machine address makes this return false.
                itemList = sqlZenrarenVip.base_work_parameter.Where(x => x.v_key == strKey && x.v_mac.ToUpper() == "00-00-00-00-00-00").ToList();
            }
            // An empty list yields false. One or more matching rows yield true.
            if (itemList == null || itemList.Count == 0)
                return false;
            return true;
        }

        /// <summary>
        /// 根据key和mac判断数据是否存在
        /// </summary>
        public bool jccsIsExistDataByKey(string strKey, string strMacAddress)
        {
            List<base_work_parameter> itemList = null;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Uses the same exact key-and-address match as GetJccsValueByKey(key, mac). A true
                // result means that overload will find a row, as long as nothing deletes it
                // between the calls.
                itemList = sqlZenrarenVip.base_work_parameter.Where(x => x.v_key == strKey && x.v_mac == strMacAddress).ToList();
            }
            if (itemList == null || itemList.Count == 0)
                return false;
            return true;
        }

        #endregion

        #region 考勤机工作表

        /// <summary>
        /// 新增加考勤机的数据
        /// </summary>
        public bool AddServerWork(base_new_server_work model)
        {

            bool count = false;

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Adds one work row. The counter columns are later changed one at a time by the
                // Update…Number methods below, keyed on the pk assigned here.
                sqlZenrarenVip.base_new_server_work.Add(model);
                count = sqlZenrarenVip.SaveChanges() > 0;
            }
            return count;
        }

        /// <summary>
        /// 修改考勤机的数据
        /// </summary>
        public bool UpdateServerWork(base_new_server_work model)
        {

            if (model == null)
                return false;

            bool count = false;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Overwrites every column, including all the counters the single-column methods
                // below write. If a model read earlier is saved here after one of those methods
                // ran, the older counter value is written back.
                sqlZenrarenVip.base_new_server_work.Attach(model);
                sqlZenrarenVip.Entry(model).State = System.Data.Entity.EntityState.Modified;
                count = sqlZenrarenVip.SaveChanges() > 0;
            }
            return count;
        }

        /// <summary>
        /// 删除工作表的数据
        /// </summary>
        public bool DeleteServerWork(int pk)
        {
            bool count = false;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Loads the work row by pk and removes it. Returns false when the pk is unknown.
                base_new_server_work model = sqlZenrarenVip.base_new_server_work.FirstOrDefault(x => x.pk == pk);
                if (model == null) { return false; }
                sqlZenrarenVip.base_new_server_work.Remove(model);
                count = sqlZenrarenVip.SaveChanges() > 0;
            }
            return count;
        }

        /// <summary>
        /// 根据主键查找出一条数据
        /// </summary>
        public base_new_server_work GetServerWorkModel(int pk)
        {
            base_new_server_work model = null;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                model = sqlZenrarenVip.base_new_server_work.FirstOrDefault(x => x.pk == pk);
                // Returning null here gives the same result as falling through, and the context is
                // still disposed.
                if (model == null) { return null; }
            }
            return model;
        }

        /// <summary>
        /// 根据员工PK查找出,该员工的出勤或者旷工情况(每一天该记录最多只保存一次)
        /// </summary>
        public base_new_server_work GetEmpPKToServerWorkModel(int empPk)
        {
            base_new_server_work model = null;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Returns the first work row whose i_emp_pk matches. The query is unordered, and
                // the result is null when the employee has no row.
                model = sqlZenrarenVip.base_new_server_work.FirstOrDefault(x => x.i_emp_pk == empPk);
                if (model == null) { return null; }
            }
            return model;
        }

        /// <summary>
        /// 查找出所有的数据
        /// </summary>
        public List<base_new_server_work> GetServerWorkModelList()
        {
            List<base_new_server_work> modelList = new List<base_new_server_work>();
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Materialised before the context closes. The result is the whole work table, or
                // an empty list.
                modelList = sqlZenrarenVip.base_new_server_work.ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 根据班次PK来查找出所有的记录
        /// </summary>
        public List<base_new_server_work> GetServerWorkModelListByBcPk(int bcpk)
        {
            List<base_new_server_work> modelList = new List<base_new_server_work>();
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Filters on i_bc_pk, the column UpdateBcName sets. A row moves from one of these
                // lists to another when its shift is changed there.
                modelList = sqlZenrarenVip.base_new_server_work.Where(x => x.i_bc_pk == bcpk).ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 修改最近一次班号
        /// </summary>
        public bool UpdateNowNumber(base_new_server_work model)
        {
            bool result = false;

            // Only model.pk and model.i_now_number are read. Every other property of the passed
            // object is ignored, and those database values stay as they are.
            if (model == null)
            {
                return result;
            }

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Raw SQL goes around the change tracker. No entity is attached, and no
                // SaveChanges call is needed.
                string sqlText = "update base_new_server_work set i_now_number=@i_now_number where pk=@pk";

                // ExecuteSqlCommand returns the number of affected rows. Zero, as when no row has
                // this pk, leaves result false. Values are bound as MySqlParameter objects rather
                // than written into the SQL text.
                if (sqlZenrarenVip.Database.ExecuteSqlCommand(sqlText, new MySqlParameter("@i_now_number", model.i_now_number), new MySqlParameter("@pk", model.pk)) > 0)
                {
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// 修改打卡次数
        /// </summary>
        public bool UpdateClockNumber(base_new_server_work model)
        {
            bool result = false;

            if (model == null)
            {
                return result;
            }

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // The column is set to the caller's value rather than incremented in SQL. The
                // caller must read the row, add to the count and pass the new total.
                string sqlText = "update base_new_server_work set i_clock_number=@i_clock_number where pk=@pk";

                // True only when the UPDATE reports at least one affected row for this pk.
                if (sqlZenrarenVip.Database.ExecuteSqlCommand(sqlText, new MySqlParameter("@i_clock_number", model.i_clock_number), new MySqlParameter("@pk", model.pk)) > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 修改打卡出勤次数
        /// </summary>
        public bool UpdateOClockNumber(base_new_server_work model)
        {
            bool result = false;

            if (model == null)
            {
                return result;
            }

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Touches only i_oclock_number. Other counters on the same row, including any
                // changed in memory on the model, are left untouched in the database.
                string sqlText = "update base_new_server_work set i_oclock_number=@i_oclock_number where pk=@pk";

                if (sqlZenrarenVip.Database.ExecuteSqlCommand(sqlText, new MySqlParameter("@i_oclock_number", model.i_oclock_number), new MySqlParameter("@pk", model.pk)) > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 修改打卡加班次数
        /// </summary>
        public bool UpdateOvertimeNumber(base_new_server_work model)
        {
            bool result = false;

            if (model == null)
            {
                return result;
            }

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Sets i_overtime_number to the passed total. Like the other counter methods, it
                // reads only pk and that one field from the model.
                string sqlText = "update base_new_server_work set i_overtime_number=@i_overtime_number where pk=@pk";

                if (sqlZenrarenVip.Database.ExecuteSqlCommand(sqlText, new MySqlParameter("@i_overtime_number", model.i_overtime_number), new MySqlParameter("@pk", model.pk)) > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 修改召唤打卡算班次数
        /// </summary>
        public bool UpdateCallClockNumber(base_new_server_work model)
        {
            bool result = false;

            if (model == null)
            {
                return result;
            }

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Writes only i_call_clock_number by pk. If the model is null, the guard above
                // returns false before any SQL runs.
                string sqlText = "update base_new_server_work set i_call_clock_number=@i_call_clock_number where pk=@pk";

                if (sqlZenrarenVip.Database.ExecuteSqlCommand(sqlText, new MySqlParameter("@i_call_clock_number", model.i_call_clock_number), new MySqlParameter("@pk", model.pk)) > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 修改选择打卡算班次数
        /// </summary>
        public bool UpdateSelectClockNumber(base_new_server_work model)
        {
            bool result = false;

            if (model == null)
            {
                return result;
            }

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Writes only i_select_clock_number. The value is an absolute total supplied by
                // the caller, not a delta.
                string sqlText = "update base_new_server_work set i_select_clock_number=@i_select_clock_number where pk=@pk";

                if (sqlZenrarenVip.Database.ExecuteSqlCommand(sqlText, new MySqlParameter("@i_select_clock_number", model.i_select_clock_number), new MySqlParameter("@pk", model.pk)) > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 修改请假打卡算班次数
        /// </summary>
        public bool UpdateJiaClockNumber(base_new_server_work model)
        {
            bool result = false;

            if (model == null)
            {
                return result;
            }

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Writes only i_jia_clock_number by pk. A pk matching no row returns false.
                string sqlText = "update base_new_server_work set i_jia_clock_number=@i_jia_clock_number where pk=@pk";

                if (sqlZenrarenVip.Database.ExecuteSqlCommand(sqlText, new MySqlParameter("@i_jia_clock_number", model.i_jia_clock_number), new MySqlParameter("@pk", model.pk)) > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 修改原始打卡算班次数
        /// </summary>
        public bool UpdateOriginalNumber(base_new_server_work model)
        {
            bool result = false;

            if (model == null)
            {
                return result;
            }

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Writes only i_original_number. Whatever other fields the caller changed on the
                // model are not saved by this call.
                string sqlText = "update base_new_server_work set i_original_number=@i_original_number where pk=@pk";

                if (sqlZenrarenVip.Database.ExecuteSqlCommand(sqlText, new MySqlParameter("@i_original_number", model.i_original_number), new MySqlParameter("@pk", model.pk)) > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 修改固定次数
        /// </summary>
        public bool UpdateFixedNumber(base_new_server_work model)
        {
            bool result = false;

            if (model == null)
            {
                return result;
            }

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Writes only i_fixed_number by pk, leaving every other column on the row
                // unchanged.
                string sqlText = "update base_new_server_work set i_fixed_number=@i_fixed_number where pk=@pk";

                if (sqlZenrarenVip.Database.ExecuteSqlCommand(sqlText, new MySqlParameter("@i_fixed_number", model.i_fixed_number), new MySqlParameter("@pk", model.pk)) > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 修改送次数
        /// </summary>
        public bool UpdateSendColckNumber(base_new_server_work model)
        {
            bool result = false;

            if (model == null)
            {
                return result;
            }

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Updates the count and t_pz_clock_time in one statement, so both columns change
                // together or neither does.
                string sqlText = "update base_new_server_work set i_send_colck_number=@i_send_colck_number,t_pz_clock_time=@t_pz_clock_time where pk=@pk";

                // Three parameters are bound, and the pk parameter is the one that picks the row
                // to update.
                if (sqlZenrarenVip.Database.ExecuteSqlCommand(sqlText, new MySqlParameter("@i_send_colck_number", model.i_send_colck_number), new MySqlParameter("@t_pz_clock_time", model.t_pz_clock_time), new MySqlParameter("@pk", model.pk)) > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 修改班次名称
        /// </summary>
        public bool UpdateBcName(base_new_server_work model)
        {
            bool result = false;

            if (model == null)
            {
                return result;
            }

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Writes the shift name and i_bc_pk together, so the stored name stays paired with
                // the key that GetServerWorkModelListByBcPk filters on.
                string sqlText = "update base_new_server_work set v_bc_name=@v_bc_name,i_bc_pk=@i_bc_pk where pk=@pk";

                if (sqlZenrarenVip.Database.ExecuteSqlCommand(sqlText, new MySqlParameter("@v_bc_name", model.v_bc_name), new MySqlParameter("@i_bc_pk", model.i_bc_pk), new MySqlParameter("@pk", model.pk)) > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 修改跑次数
        /// </summary>
        public bool UpdatePzNumber(base_new_server_work model)
        {
            bool result = false;

            if (model == null)
            {
                return result;
            }

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Writes only i_pz_number. The value is the total the caller computed, not an
                // increment.
                string sqlText = "update base_new_server_work set i_pz_number=@i_pz_number where pk=@pk";

                if (sqlZenrarenVip.Database.ExecuteSqlCommand(sqlText, new MySqlParameter("@i_pz_number", model.i_pz_number), new MySqlParameter("@pk", model.pk)) > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 修改跑圈次数
        /// </summary>
        public bool UpdateTurnNumber(base_new_server_work model)
        {
            bool result = false;

            if (model == null)
            {
                return result;
            }

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Writes only i_turn_number by pk. Returns true when a row was affected and false
                // otherwise.
                string sqlText = "update base_new_server_work set i_turn_number=@i_turn_number where pk=@pk";

                if (sqlZenrarenVip.Database.ExecuteSqlCommand(sqlText, new MySqlParameter("@i_turn_number", model.i_turn_number), new MySqlParameter("@pk", model.pk)) > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        #endregion

        #region 打卡记录表

        /// <summary>
        /// 新增加考勤机的数据
        /// </summary>
        public bool AddServerWorkRecord(base_new_server_work_record model)
        {

            bool count = false;

            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Inserts one clock-in record. GetServerWorkRecordModel later finds it by i_emp_pk
                // and by the day of t_create_time, so that column must be filled for the record to
                // be found.
                sqlZenrarenVip.base_new_server_work_record.Add(model);
                count = sqlZenrarenVip.SaveChanges() > 0;
            }
            return count;
        }

        /// <summary>
        /// 修改考勤机的数据
        /// </summary>
        public bool UpdateServerWorkRecord(base_new_server_work_record model)
        {

            if (model == null)
                return false;

            bool count = false;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Whole-row update of a clock-in record by pk. Every column, including
                // t_create_time, takes the caller's value, which can move the record to another
                // day for the lookup below.
                sqlZenrarenVip.base_new_server_work_record.Attach(model);
                sqlZenrarenVip.Entry(model).State = System.Data.Entity.EntityState.Modified;
                count = sqlZenrarenVip.SaveChanges() > 0;
            }
            return count;
        }

        /// <summary>
        /// 删除工作表的数据
        /// </summary>
        public bool DeleteServerWorkRecord(int pk)
        {
            bool count = false;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Loads the record by pk, then deletes it. Returns false if it is not there.
                base_new_server_work_record model = sqlZenrarenVip.base_new_server_work_record.FirstOrDefault(x => x.pk == pk);
                if (model == null) { return false; }
                sqlZenrarenVip.base_new_server_work_record.Remove(model);
                count = sqlZenrarenVip.SaveChanges() > 0;
            }
            return count;
        }

        /// <summary>
        /// 根据员工主键和日期查找出当天的一条打卡记录
        /// </summary>
        public base_new_server_work_record GetServerWorkRecordModel(int empPk, DateTime dateTime)
        {
            // For a dateTime at 15:30 on some day, the bounds become 00:00 that day and 00:00 the
            // next. The half-open range includes a record at 23:59:59 and excludes one at exactly
            // the next midnight. A dateTime on the last representable day makes AddDays(1) throw.
            base_new_server_work_record model = null;
            //当天开始
            DateTime strats = dateTime.Date;
            //次日开始
            DateTime endDate = dateTime.AddDays(1).Date;
            using (zenraren_vip_proEntitiesConn sqlZenrarenVip = new zenraren_vip_proEntitiesConn())
            {
                // Rows with a null t_create_time never match, because the SQL comparison with NULL
                // is not true. The query has no OrderBy, so when an employee has several records
                // that day, the code does not fix which one is returned.
                model = sqlZenrarenVip.base_new_server_work_record.FirstOrDefault(x => x.i_emp_pk == empPk && (x.t_create_time.Value >= strats && x.t_create_time.Value < endDate));
                // Returning null here still disposes the context and gives the same result as the
                // final return.
                if (model == null) { return null; }

            }
            return model;
        }
        #endregion
    }
}
