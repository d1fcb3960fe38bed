/*
 * Provides data access for room areas, rooms, room types and room consume rules, all reached
 * through one shared instance. Most methods open their own short-lived entity context in a using
 * block, run one query or save, and dispose the context before returning. Returned entities are
 * therefore detached, and changes to them reach the database only when passed back to an Update
 * method that reattaches them. Writes either go through the change tracker (Add, Attach plus
 * Modified, or Remove, then SaveChanges) or through SQL that sets a few columns of one row chosen
 * by pk. The code generators load whole tables to propose the next free code, and
 * ClearRoomHandInfo resets a room's order and billing fields before saving it through
 * UpdateRoomInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GarviTro.Common;
using MySql.Data.MySqlClient;
using System.Data;
using System.Globalization;

namespace GarviTro.BLL.BaseDataManagement
{
    /*
     * 房间管理
     */
    public class RoomInfoManager
    {
        /// <summary>
        /// 类唯一暂存对象
        /// </summary>
        private static RoomInfoManager instance = new RoomInfoManager();
        /// <summary>
        /// 类实例化
        /// </summary>
        public static RoomInfoManager Instance
        {
            get
            {
                // The instance is created once when the type is initialized, so every caller
                // shares it. The class keeps no other fields, and each call builds its own
                // context, so concurrent callers never share a context through this object.
                return instance;
            }
        }
        #region 房间区域
        #region  增删改查

        /// <summary>
        /// 房间区域添加
        /// </summary>
        /// <param name="model">房间区域实体类</param>
        /// <returns>添加状态</returns>
        public bool AddRoomArea(base_room_area model)
        {
            bool addFg = false;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Add marks the model, and any new related objects reachable from it, as Added, so
                // they are inserted together by the SaveChanges call below.
                newConn.base_room_area.Add(model);
                // SaveChanges returns the number of rows written. Any positive count is treated as
                // success, so a model that also inserts related rows still reports true.
                addFg = newConn.SaveChanges() > 0;
            }
            return addFg;
        }


        /// <summary>
        /// 房间区域更改
        /// </summary>
        /// <param name="model">房间区域实体类</param>
        /// <returns>更改状态</returns>
        public bool UpdateRoomArea(base_room_area model)
        {
            if (model == null)
                return false;

            bool modifyFg = false;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Attach followed by the Modified state makes SaveChanges write every mapped
                // column from the passed model, not only the changed ones. The caller must
                // therefore send a fully populated entity, such as one read earlier through
                // GetRoomAreaModel. If no row has the model's pk, Entity Framework raises a
                // concurrency exception rather than returning false.
                newConn.base_room_area.Attach(model);
                newConn.Entry<base_room_area>(model).State = System.Data.Entity.EntityState.Modified;

                modifyFg = newConn.SaveChanges() > 0;
            }

            return modifyFg;
        }


        /// <summary>
        /// 房间区域删除
        /// </summary>
        /// <param name="pk">房间区域主键</param>
        /// <returns>删除状态</returns>
        public bool DeleteRoomArea(int pk)
        {
            bool deleteFg = false;

            base_room_area model = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // The row is loaded first so that Remove has a tracked entity to delete. A pk with
                // no matching row returns false before any delete is attempted.
                model = (from q in newConn.base_room_area
                         where q.pk == pk
                         select q).FirstOrDefault();

                if (model == null)
                    return false;
                newConn.base_room_area.Remove(model);
                deleteFg = newConn.SaveChanges() > 0;
            }

            return deleteFg;
        }
        #endregion
        #region  查询
        /// <summary>
        /// 根据主键查询
        /// </summary>
        /// <param name="pk">房间区域主键</param>
        /// <returns>房间区域实体类</returns>
        public base_room_area GetRoomAreaModel(int pk)
        {
            base_room_area model = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // FirstOrDefault yields null when no area has this pk. The entity is handed back
                // after the context is disposed, so it is detached and later edits to it are not
                // tracked.
                model = (from q in newConn.base_room_area
                         where q.pk == pk
                         select q).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 根据区码查询
        /// </summary>
        /// <param name="pk">房间区域区码</param>
        /// <returns>房间区域实体类</returns>
        public base_room_area GetRoomAreaModel(string no)
        {
            base_room_area model = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Matches v_no exactly. No ordering is applied, so if several areas share a code,
                // the row used is whichever one the database returns first.
                model = (from q in newConn.base_room_area
                         where q.v_no == no
                         select q).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 查询符合条件的房间区域实体集合
        /// </summary>
        /// <returns>房间区域实体列表集合</returns>
        public List<base_room_area> GetRoomAreaModelList()
        {
            List<base_room_area> modelList = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Loads every area with no filter or ordering. The list is empty, not null, when
                // the table has no rows.
                modelList = (from q in newConn.base_room_area
                             select q).ToList();
            }
            return modelList;
        }


        /// <summary>
        /// 查询是否存在桌区列表
        /// </summary>
        /// <returns>桌区列表是否存在</returns>
        public bool hasTableArea()
        {
            // Reuses GetRoomAreaModelList, so the whole area table is read just to test whether it
            // has at least one row.
            List<base_room_area> roomAreaList = GetRoomAreaModelList();
            if (roomAreaList == null || roomAreaList.Count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// 查询表中区域表最大区码
        /// </summary>
        /// <returns></returns>
        public string GetRoomAreaMaxNo()
        {
            string strNo = "";
            List<base_room_area> models;
            base_room_area model = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Rows are ordered by pk descending, so the starting point below is the code of
                // the area with the highest pk, not the numerically highest code. The full list is
                // kept in memory for the collision check in the loop.
                models = (from p in newConn.base_room_area
                          orderby p.pk descending
                          select p).ToList();
                model = models.FirstOrDefault();
                if (model == null)
                {
                    // An empty area table returns an empty string instead of a code, so callers
                    // must handle that case themselves.
                    return strNo;
                }
            }
            // The starting candidate is one past the code of the area with the highest pk.
            // Convert.ToInt32 turns a null code into 0, and a code that is not a whole number
            // makes it throw FormatException.
            int intNo = (Convert.ToInt32(model.v_no)) + 1;
            // Candidates are raised to at least 101, then stepped up until no loaded area uses the
            // candidate as its code. Example: if the highest-pk area has code 105 and codes 106
            // and 107 are taken, the loop tries 106, then 107, then returns 108. If that area has
            // code 5, the loop starts at 6, lifts it to 101, and continues from there.
            while (true)
            {
                if (intNo < 101)
                {
                    intNo = 101;
                }
                // The candidate is compared as plain decimal text, so a stored code written with
                // leading zeros, such as 0106, does not block 106.
                model = models.FirstOrDefault(q => q.v_no == intNo.ToString());
                if (model == null)
                {
                    break;
                }
                intNo++;
            }
            strNo = intNo.ToString();
            return strNo;
        }
        /// <summary>
        /// 查询表中是否存在区域
        /// </summary>
        /// <returns>存在状态</returns>
        public bool IsExistRoomAreaNo(string no)
        {
            bool addFg = false;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Returns true as soon as any area has exactly this code, and false when none
                // does.
                base_room_area model = (from q in newConn.base_room_area
                                        where q.v_no == no
                                        select q).FirstOrDefault();
                if (model != null)
                {
                    return true;
                }
            }
            return addFg;
        }

        /// <summary>
        /// 前端查询使用
        /// </summary>
        /// <returns></returns>
        public List<base_room_area> GetRoomAreaListWebVersion()
        {
            List<base_room_area> modelList = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // The anonymous projection limits the SQL to four columns. The first ToList runs
                // that query, and the base_room_area objects are then built in memory, because an
                // entity type cannot be constructed inside a LINQ to Entities query. All other
                // properties of the returned objects keep their default values, so these objects
                // do not hold full rows.
                modelList = (from q in newConn.base_room_area
                             select new
                             {
                                 q.i_version,
                                 q.pk,
                                 q.v_no,
                                 q.v_name
                             })
                        .ToList()
                        .Select(e => new base_room_area()
                        {

                            i_version = e.i_version,
                            pk = e.pk,
                            v_no = e.v_no,
                            v_name = e.v_name
                        })
                            .ToList();
            }
            return modelList;
        }
        #endregion

        /// <summary>
        /// 修改大厅区域
        /// </summary>
        /// <param name="Name">名称</param>
        /// <param name="pk">数据库主键</param>
        /// <returns>修改大厅区域</returns>
        public int modifyDataAreaValue(string Name, int pk)
        {
            try
            {
                // This update goes through the project's MySqlHelper rather than the entity
                // context opened below.
                GarviTro.Common.MySqlHelper helper = new GarviTro.Common.MySqlHelper();
                using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
                {
                    //修改普通销售区域
                    string strSql = @"update base_room_area set v_name = '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(Name ?? "") + @"' where pk =" + pk;
                    // Name is escaped with the MySQL connector's EscapeString, and a null Name
                    // becomes an empty name. pk is an int, so it can add only digits to the
                    // statement. The method returns the result of helper.ExecuteSql, and any
                    // exception leads to a return value of 0.
                    helper.ExecuteSql(strSql);
                    return helper.ExecuteSql(strSql);
                }
            }
            catch (Exception ex)
            {

            }
            return 0;
        }
        #endregion
        #region 房间信息

        /// <summary>
        /// 查询房间信息表中是否存在
        /// </summary>
        /// <returns>存在状态</returns>
        public bool IsExistRoomInfoNo(string no)
        {
            bool addFg = false;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Returns true when any room, including deleted, disabled and temporary ones, has
                // exactly this code.
                base_room_Info model = (from q in newConn.base_room_Info
                                        where q.v_no == no
                                        select q).FirstOrDefault();
                if (model != null)
                {
                    return true;
                }
            }
            return addFg;
        }

        /// <summary>
        /// 查询出所有的最大编码
        /// </summary>
        /// <returns>所有的最大编码</returns>
        public string GetRoomInfoMaxNo()
        {
            // "0001" is returned when the room table is empty.
            string strNo = "0001";
            List<base_room_Info> models = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Every room is loaded. The pk ordering does not decide the result, because the
                // loop below compares the numeric values of the codes.
                models = (from p in newConn.base_room_Info
                          orderby p.pk descending
                          select p).ToList();
                if (models.Count == 0)
                {
                    return strNo;
                }
            }
            // The next code is one past the highest numeric code, padded with leading zeros to
            // that code's length, so it is free; non-numeric codes are skipped.
            int maxNo = 0;
            // The width starts at the length of the default code and is replaced by the length of
            // whichever code ends up as the maximum.
            int width = strNo.Length;
            foreach (base_room_Info item in models)
            {
                int itemNo;
                // NumberStyles.None rejects signs, spaces and separators, so only plain digit
                // strings take part. A code too large for an int also fails to parse and is
                // skipped. Because the test is >=, a later row with the same value but different
                // padding sets the width. Example: codes 0007, 0012 and VIP give a maxNo of 12
                // with a width of 4, so the result is 0013.
                if (item.v_no != null && int.TryParse(item.v_no, NumberStyles.None, CultureInfo.InvariantCulture, out itemNo) && itemNo >= maxNo)
                {
                    maxNo = itemNo;
                    width = item.v_no.Length;
                }
            }
            // PadLeft only adds zeros and never truncates, so a maximum of 9999 produces 10000,
            // one digit wider than the stored codes.
            strNo = (maxNo + 1).ToString().PadLeft(width, '0');
            return strNo;
        }
        /// <summary>
        /// 添加一个房间信息
        /// </summary>
        /// <param name="model">添加实体</param>
        /// <returns>添加状态</returns>
        public bool AddRoomInfo(base_room_Info model)
        {
            bool addFg = false;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {

                // The new room is inserted with whatever pk and column values the model carries.
                // The method returns true when SaveChanges reports at least one row written.
                newConn.base_room_Info.Add(model);
                addFg = newConn.SaveChanges() > 0;
            }
            return addFg;
        }

        /// <summary>
        /// 修改一个房间信息
        /// </summary>
        /// <param name="model">修改实体</param>
        /// <returns>修改状态</returns>
        public bool UpdateRoomInfo(base_room_Info model)
        {
            if (model == null)
                return false;
            bool modifyFg = false;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // As in UpdateRoomArea, every column is written from the model, so a partially
                // filled room would overwrite stored values with defaults. ClearRoomHandInfo
                // depends on this to save all of its resets in one call.
                newConn.base_room_Info.Attach(model);
                newConn.Entry<base_room_Info>(model).State = System.Data.Entity.EntityState.Modified;
                modifyFg = newConn.SaveChanges() > 0;
            }
            return modifyFg;
        }
        /// <summary>
        /// 修改房间时长相关  修改时这两个属性
        /// </summary>
        /// <param name="model">修改实体</param>
        /// <returns>修改状态</returns>
        public bool UpdateRoomTimesRuleInfo(int room_pk,int i_tzjfsc)
        {
            bool modifyFg = false;

            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                //修改数据中心数据库
                string strSql = @"update base_room_Info set i_tzjfsc = ?i_tzjfsc where pk = ?pk";
                // Only i_tzjfsc of the row with this pk is written, with the values passed as
                // ?-prefixed MySqlParameter objects. ExecuteSqlCommand returns the row count the
                // provider reports, and the method returns false when that count is 0, for example
                // when no room has this pk.
                int lastCount = newConn.Database.ExecuteSqlCommand(strSql, new MySqlParameter("?i_tzjfsc", i_tzjfsc), new MySqlParameter("?pk", room_pk));
                if (lastCount > 0)
                {
                    modifyFg = true;
                }


            }
            return modifyFg;
        }
        //宾客房间计费
        public bool UpdateGuestRoomMoney(base_room_Info model)
        {
            
            bool modifyFg = false;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                //修改数据中心数据库
                string strSql = @"update base_room_Info set f_guest_room_money = ?f_guest_room_money,f_dd_money = ?f_dd_money where pk = ?pk";
                // Writes f_guest_room_money and f_dd_money from the model and leaves every other
                // column as stored, unlike UpdateRoomInfo, which rewrites the whole row. Only
                // model.pk selects the row; no other field of the model is read.
                int lastCount = newConn.Database.ExecuteSqlCommand(strSql, new MySqlParameter("?f_guest_room_money", model.f_guest_room_money), new MySqlParameter("?f_dd_money", model.f_dd_money), new MySqlParameter("?pk", model.pk));
                if (lastCount > 0)
                {
                    modifyFg = true;
                }


            }
            return modifyFg;
        }
        //包厢灯控相关更改
        public bool UpdateCzzlBktKdkz(base_room_Info roomModel)
        {
            bool modifyFg = false;

            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                //修改数据中心数据库
                string strSql = @"update base_room_Info set t_bkt_kdtime =?t_bkt_kdtime,i_bkt_kdlx = ?i_bkt_kdlx,i_bkt_kdsc= ?i_bkt_kdsc,i_lamp_status = ?i_lamp_status where pk = ?pk";

                // Writes t_bkt_kdtime, i_bkt_kdlx, i_bkt_kdsc and i_lamp_status in one statement,
                // so the four values change together for that room.
                int lastCount = newConn.Database.ExecuteSqlCommand(strSql, new MySqlParameter("?t_bkt_kdtime", roomModel.t_bkt_kdtime),
                    new MySqlParameter("?i_bkt_kdlx", roomModel.i_bkt_kdlx) ,new MySqlParameter("?i_bkt_kdsc", roomModel.i_bkt_kdsc),
                    new MySqlParameter("?i_lamp_status", roomModel.i_lamp_status),new MySqlParameter("?pk", roomModel.pk));

                if (lastCount > 0)
                {
                    modifyFg = true;
                }
            }
            return modifyFg;
        }
        /// <summary>
        /// 暂停计费，这里修改时长没用到
        /// </summary>
        /// <param name="model">修改实体</param>
        /// <returns>修改状态</returns>
        public bool UpdateRoomTimesRuleZtjf(int room_pk,int i_ztjf, DateTime t_zanting_time)
        {
           
            bool modifyFg = false;

            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                //修改数据中心数据库
                string strSql = @"update base_room_Info set i_ztjf = ?i_ztjf,t_zanting_time = ?t_zanting_time  where pk = ?pk";
                // Sets i_ztjf and t_zanting_time only. The overload below also rewrites
                // t_kaitai_time, i_ztsc and i_jfsc in the same statement.
                int lastCount = newConn.Database.ExecuteSqlCommand(strSql, new MySqlParameter("?i_ztjf", i_ztjf)
                    , new MySqlParameter("?t_zanting_time", t_zanting_time), new MySqlParameter("?pk", room_pk));
                if (lastCount > 0)
                {
                    modifyFg = true;
                }
            }
            return modifyFg;
        }
        /// <summary>
        /// 这里修改时长没用到
        /// </summary>
        /// <param name="room_pk"></param>
        /// <param name="i_ztjf"></param>
        /// <param name="t_zanting_time"></param>
        /// <returns></returns>
        public bool UpdateRoomTimesRuleZtjf(int room_pk, int i_ztjf, DateTime t_zanting_time,DateTime t_kaitai_time,int i_ztsc,int i_jfsc = 0)
        {

            bool modifyFg = false;

            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                //修改数据中心数据库
                string strSql = @"update base_room_Info set i_ztjf = ?i_ztjf,t_zanting_time = ?t_zanting_time,t_kaitai_time = ?t_kaitai_time,i_ztsc = ?i_ztsc,i_jfsc = ?i_jfsc where pk = ?pk";
                // i_jfsc defaults to 0, so a caller that omits it resets the room's i_jfsc to 0
                // while setting the other four columns.
                int lastCount = newConn.Database.ExecuteSqlCommand(strSql, new MySqlParameter("?i_ztjf", i_ztjf)
                    , new MySqlParameter("?t_zanting_time", t_zanting_time), new MySqlParameter("?t_kaitai_time", t_kaitai_time),
                    new MySqlParameter("?i_ztsc", i_ztsc), new MySqlParameter("?i_jfsc", i_jfsc), new MySqlParameter("?pk", room_pk));
                if (lastCount > 0)
                {
                    modifyFg = true;
                }
            }
            return modifyFg;
        }
        /// <summary>
        /// 修改费用
        /// </summary>
        /// <param name="model">修改实体</param>
        /// <returns>修改状态</returns>
        public bool UpdateRoomTimesRuleInfo(int room_pk,decimal f_room_money,decimal f_dd_money,int i_jfsc,decimal f_fwf_money)
        {
            bool modifyFg = false;

            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                //修改数据中心数据库
                string strSql = @"update base_room_Info set f_room_money =?f_room_money,f_dd_money =?f_dd_money,i_jfsc = ?i_jfsc,f_fwf_money = ?f_fwf_money where pk = ?pk";
                // Writes f_room_money, f_dd_money, i_jfsc and f_fwf_money for one room. The
                // decimal values travel as typed parameters, so no culture-dependent text
                // formatting is applied to them.
                int lastCount = newConn.Database.ExecuteSqlCommand(strSql, new MySqlParameter("?f_room_money", f_room_money)
                    , new MySqlParameter("?f_dd_money", f_dd_money), new MySqlParameter("?i_jfsc", i_jfsc), new MySqlParameter("?f_fwf_money", f_fwf_money), new MySqlParameter("?pk", room_pk));
                if (lastCount > 0)
                {
                    modifyFg = true;
                }
            }
            return modifyFg;
        }
        /// <summary>
        /// 修改 自动关包厢灯控
        /// </summary>
        /// <param name="room_pk"></param>
        /// <param name="i_auto_gbdk"></param>
        /// <returns></returns>
        public bool UpdateRoomAutoGbdk(int room_pk, int i_auto_gbdk)
        {

            bool modifyFg = false;

            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                //修改数据中心数据库
                string strSql = @"update base_room_Info set i_auto_gbdk = ?i_auto_gbdk where pk = ?pk";
                // Only i_auto_gbdk is written. The method returns true when the provider reports
                // at least one row for the given pk.
                int lastCount = newConn.Database.ExecuteSqlCommand(strSql, new MySqlParameter("?i_auto_gbdk", i_auto_gbdk), new MySqlParameter("?pk", room_pk));
                if (lastCount > 0)
                {
                    modifyFg = true;
                }
            }
            return modifyFg;
        }

        /// <summary>
        /// 删除一个房间信息
        /// </summary>
        /// <param name="pk">主键</param>
        /// <returns>删除状态</returns>
        public bool DeleteRoomInfo(int pk)
        {
            bool deleteFg = false;

            base_room_Info model = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // The row is removed physically, even though several queries in this class filter
                // on an i_delete flag instead.
                model = (from q in newConn.base_room_Info
                         where q.pk == pk
                         select q).FirstOrDefault();

                if (model == null)
                    return false;
                newConn.base_room_Info.Remove(model);
                deleteFg = newConn.SaveChanges() > 0;
            }

            return deleteFg;
        }

        /// <summary>
        /// 根据主键查找房间信息
        /// </summary>
        /// <param name="pk">主键</param>
        /// <returns>一个房间实体</returns>
        public base_room_Info GetRoomInfoModel(int pk)
        {
            base_room_Info model = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Lookup by primary key only, so deleted, disabled and temporary rooms are
                // returned as well.
                model = (from q in newConn.base_room_Info
                         where q.pk == pk
                         select q).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 根据订单单号查询信息
        /// </summary>
        /// <param name="ddno">订单单号</param>
        /// <returns>房间实体类</returns>
        public base_room_Info GetRoomInfoModel(string ddno)
        {
            base_room_Info model = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Only rooms whose i_op_type is 6 are considered. GetRoomInfoModelByddno drops
                // that condition, and getCzzlLbModelByDDNo filters on i_delete instead.
                model = (from q in newConn.base_room_Info where q.v_dd_no == ddno && q.i_op_type == 6 select q).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        /// <summary>
        /// 根据订单单号查询信息
        /// </summary>
        /// <param name="ddno">订单单号</param>
        /// <returns>房间实体类</returns>
        public base_room_Info GetRoomInfoModelByddno(string ddno)
        {

            base_room_Info model = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Matches any room whose v_dd_no equals ddno, whatever its other flags are. No
                // ordering is applied if several rooms share the number.
                model = (from q in newConn.base_room_Info
                         where q.v_dd_no == ddno
                         select q).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }


        /// <summary>
        /// 根据锁编号查询绑定的房间信息
        /// </summary>
        /// <param name="lockNo"></param>
        /// <returns></returns>
        public base_room_Info GetDorToRoomInfoModel(string lockNo)
        {
            base_room_Info model = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Returns the first room whose v_door_lock_room_no_code equals lockNo. No ordering
                // is applied, so with duplicate lock codes the row chosen is whichever the
                // database returns first.
                model = (from q in newConn.base_room_Info where q.v_door_lock_room_no_code == lockNo select q).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 查询符合条件的房间实体集合
        /// </summary>
        /// <returns>房间实体列表集合</returns>
        public List<base_room_Info> GetRoomInfoModelList()
        {
            List<base_room_Info> modelList = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                try
                {
                    // Any exception during the query is caught, and the method then returns null
                    // instead of a list. Callers must therefore check for null as well as for an
                    // empty list.
                    modelList = (from q in newConn.base_room_Info
                                 select q).ToList();
                }
                catch
                {

                }
            }
            return modelList;
        }
        /// <summary>
        /// 查询符合条件的房间实体集合
        /// </summary>
        /// <returns>房间实体列表集合</returns>
        public List<base_room_Info> GetRoomInfoStateModelList()
        {
            List<base_room_Info> modelList = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Keeps rooms whose i_status is 1 and whose i_op_type is neither 6 nor 1. The
                // filter is translated to SQL and runs in the database.
                modelList = newConn.base_room_Info.Where(q=>q.i_status == 1 && q.i_op_type != 6 && q.i_op_type != 1).ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 查询符合条件的房间实体集合
        /// </summary>
        /// <returns>房间实体列表集合</returns>
        public List<base_room_Info> GetRoomInfoModelList(int roomTypePk)
        {
            List<base_room_Info> modelList = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Returns enabled rooms (i_disable 0) of one type, matched on i_czlx_pk. Temporary
                // and deleted rooms are not excluded, because i_temp and i_delete are not checked.
                modelList = (from q in newConn.base_room_Info
                             where q.i_czlx_pk == roomTypePk
                             && q.i_disable == 0
                             select q).ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 查询临时房间
        /// </summary>
        /// <returns></returns>
        public List<base_room_Info> GetNoTempRoomInfoModelList()
        {
            List<base_room_Info> Models = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Returns rooms whose i_temp is 0, the same filter as GetNormalRoomInfoModelList.
                // getTempCzzlLBList returns the i_temp 1 rows instead.
                Models = (from p in newConn.base_room_Info
                          where p.i_temp == 0
                          select p).ToList();

            }
            return Models;
        }
        /// <summary>
        /// 查询空闲的房间状态
        /// </summary>
        /// <returns>房间实体列表集合</returns>
        public List<base_room_Info> GetFreeRoomInfoModelList()
        {
            List<base_room_Info> Models = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // A room counts as free when i_temp, i_disable and i_status are all 0. The
                // i_delete flag is not checked.
                Models = (from p in newConn.base_room_Info
                          where p.i_temp == 0 && p.i_disable == 0 && p.i_status == 0
                          select p).ToList();
            }
            return Models;
        }
        /// <summary>
        /// 查询符合条件的房间实体集合
        /// </summary>
        /// <returns>房间实体列表集合</returns>
        public List<base_room_Info> GetNormalRoomInfoModelList()
        {
            List<base_room_Info> modelList = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Same i_temp 0 filter as GetNoTempRoomInfoModelList, with no ordering applied.
                modelList = (from q in newConn.base_room_Info
                             where q.i_temp == 0
                             select q).ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 接口使用
        /// </summary>
        /// <param name="pk"></param>
        /// <param name="search"></param>
        /// <returns></returns>
        public List<base_room_Info> GetRoomInfoModelList(int pk, string search,int isDisable)
        {
            List<base_room_Info> modelList = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // All non-temporary rooms are loaded first, and the filters below run in memory.
                // String matching therefore follows .NET Contains, which is ordinal and
                // case-sensitive, rather than the database collation.
                modelList = (from p in newConn.base_room_Info
                             where p.i_temp == 0
                             select p).ToList();

                // A pk of 0 or less means every room type is kept.
                if (pk > 0)
                {
                    modelList = modelList.Where(p => p.i_czlx_pk == pk).OrderBy(p => p.i_pxxh).ToList();
                }
                // An isDisable of 0 keeps only enabled rooms. Any other value keeps disabled rooms
                // too.
                if (isDisable == 0)
                {
                    modelList = modelList.Where(p => p.i_disable == 0).OrderBy(p => p.i_pxxh).ToList();
                }

                if (!string.IsNullOrEmpty(search))
                {
                    // The search text is matched inside either v_no or v_name. Each applied filter
                    // reorders the list by i_pxxh, but when no filter applies the list stays in
                    // database order.
                    modelList = modelList.Where(p => p.v_no.Contains(search) || p.v_name.Contains(search)).OrderBy(p => p.i_pxxh).ToList();
                }
            }
            return modelList;
        }

        //根据包厢类型查询宾客房间
        public List<base_room_Info> GetGuestRoomInfoModelList(int typePK)
        {
            List<base_room_Info> Models = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Returns rooms of one type that are not deleted, not disabled and not temporary,
                // with no ordering.
                Models = (from p in newConn.base_room_Info
                          where p.i_czlx_pk == typePK && p.i_delete == 0 && p.i_disable == 0 && p.i_temp == 0
                          select p).ToList();

            }
            return Models;
        }
        /// <summary>
        ///  根据类型查询
        /// </summary>
        /// <param name="strNo">包厢名</param>
        /// <param name="isUse">0位只查询启用  1 查询全部</param>
        /// <returns></returns>
        public List<base_room_Info> getCzzlLBListByCzlxAndKeystring(int czlxPK, string keyString, int isUse)
        {
            List<base_room_Info> modelList = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // The SQL is built from fixed fragments. czlxPK is an int, so appending it as text
                // adds only digits, and the keyword is bound through ?keyLike rather than spliced
                // in.
                StringBuilder sb = new StringBuilder(@"select * from base_room_info where 1 = 1 ");
                List<MySqlParameter> parameters = new List<MySqlParameter>();
                string s = string.Format(@" and i_temp = 0  ");
                if (czlxPK > 0)
                {
                    s = s + " and i_czlx_pk = " + czlxPK.ToString();
                }
                if (!string.IsNullOrEmpty(keyString))
                {
                    s += @" and (v_no like ?keyLike or v_name like ?keyLike) ";
                    // The keyword is wrapped in % on both sides, so A1 matches any code or name
                    // containing A1. Any % or _ inside keyString also act as LIKE wildcards.
                    parameters.Add(new MySqlParameter("?keyLike", "%" + keyString + "%"));
                }
                if (isUse == 0)
                {
                    // With isUse 0, only enabled rooms are kept, and a room whose code equals
                    // keyString exactly is excluded. A null or empty keyword binds an empty
                    // string, so the parameter always has a value.
                    s += @" and i_disable = 0 and v_no != ?keyString ";
                    parameters.Add(new MySqlParameter("?keyString", keyString ?? ""));
                }
                s += @" ORDER BY i_pxxh";

                sb.Append(s);
                // SqlQuery maps the result columns onto base_room_Info by name, so the columns of
                // base_room_info must line up with the entity's properties. The results are
                // ordered by i_pxxh in SQL.
                modelList = newConn.base_room_Info.SqlQuery(sb.ToString(), parameters.ToArray()).ToList();
            }
            return modelList;
        }

        /// <summary>
        /// 根据光立编号查询
        /// </summary>
        /// <param name="glNo"></param>
        /// <returns></returns>
        public List<base_room_Info> getCzzlLBListByGLNo(string glNo)
        {
            List<base_room_Info> modelList = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // glNo is compared with both v_gl_no and v_no. A value that is one room's code and
                // another room's v_gl_no therefore returns both rooms. Deleted, temporary and
                // disabled rooms are left out.
                modelList = (from q in newConn.base_room_Info where q.i_delete == 0 && (q.v_gl_no == glNo || q.v_no == glNo) && q.i_temp == 0 && q.i_disable == 0 select q).ToList();
            }
            return modelList;
        }
        /// <summary>
        /// 根据类型主键查询
        /// </summary>
        /// <param name="pk">0 默认查询所有</param>
        /// <returns></returns>
        public List<base_room_Info> getCzzlLBListByLXPK(int pk)
        {
            List<base_room_Info> modelList = null;
            try
            {
                // A pk of 0 or less loads every room, including deleted, disabled and temporary
                // ones. Any exception during the query makes the method return null.
                using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
                {
                    if (pk > 0)
                    {
                        modelList = (from q in newConn.base_room_Info where q.i_czlx_pk == pk select q).ToList();
                    }
                    else
                    {
                        modelList = (from q in newConn.base_room_Info select q).ToList();
                    }
                }
            }
            catch
            {

            }
            return modelList;
        }

        /// <summary>
        /// 根据类型，状态主键查询
        /// </summary>
        /// <param name="type"></param>
        /// <param name="status">-1 查询所有</param>
        /// <returns></returns>
        public List<base_room_Info> getCzzlLBListByLXStatusPK(int type, int status)
        {
            List<base_room_Info> modelList = null;

            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // All four branches exclude deleted, disabled, temporary and i_op_type 6 rooms. A
                // type above 0 adds an i_czlx_pk filter, and a status above -1 adds an exact
                // i_status filter, so any negative status means all statuses. Example: type 0 with
                // status 1 returns every active, non-temporary room whose i_status is 1.
                if (type > 0)
                {
                    if (status > -1)
                    {
                        modelList = (from q in newConn.base_room_Info where q.i_czlx_pk == type && q.i_status == status && q.i_delete == 0 && q.i_disable == 0 && q.i_temp == 0 && q.i_op_type != 6 select q).ToList();
                    }
                    else
                    {
                        modelList = (from q in newConn.base_room_Info where q.i_czlx_pk == type && q.i_delete == 0 && q.i_disable == 0 && q.i_temp == 0 && q.i_op_type != 6 select q).ToList();
                    }
                }
                else
                {
                    if (status > -1)
                    {
                        modelList = (from q in newConn.base_room_Info where q.i_status == status && q.i_delete == 0 && q.i_temp == 0  && q.i_disable == 0 && q.i_op_type != 6 select q).ToList();
                    }
                    else
                    {
                        modelList = (from q in newConn.base_room_Info where q.i_delete == 0 && q.i_temp == 0 && q.i_op_type != 6 && q.i_disable == 0 select q).ToList();
                    }
                }

                // The result is sorted in memory by i_pxxh. Rooms with a null i_pxxh come first,
                // because nullable comparison treats null as the lowest value.
                modelList = modelList.OrderBy(e => e.i_pxxh).ToList();
            }

            return modelList;
        }
        /// <summary>
        /// 查询表中是否存在
        /// </summary>
        /// <returns>存在状态</returns>
        public bool isExistCzzlByNo(string strNo)
        {

            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Same check as IsExistRoomInfoNo: deleted and temporary rooms also count as
                // existing.
                base_room_Info model = (from q in newConn.base_room_Info
                                        where q.v_no == strNo
                                        select q).FirstOrDefault();
                if (model == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 查询房间排序
        /// </summary>
        /// <returns>表中存在</returns>
        public int getCzzlLBTablePxxh()
        {
            int ret = 0;
            List<base_room_Info> modelList = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Every room is loaded, and the highest i_pxxh is picked in memory. An empty table
                // returns 0.
                modelList = (from q in newConn.base_room_Info select q).ToList();
                if (modelList == null || modelList.Count == 0)
                {
                    return ret;
                }
                else
                {
                    // In descending order nulls come last, so the top value is null only when
                    // every room's i_pxxh is null, and 0 is then returned. Example: values 3, null
                    // and 7 return 7.
                    base_room_Info model = (from q in modelList orderby q.i_pxxh descending select q).FirstOrDefault();
                    if (model == null || model.i_pxxh == null)
                    {
                        return ret;
                    }
                    else
                    {
                        ret = (int)model.i_pxxh;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 根据区域id查询房间列表
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        public List<base_room_Info> getCzzlLBListByAreaPK(int pk)
        {
            List<base_room_Info> modelList = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // The first query loads every room. When pk is above 0, that list is replaced by
                // rooms whose i_czqy_pk equals pk, so a pk of 0 or less returns all rooms.
                modelList = (from q in newConn.base_room_Info select q).ToList();

                if (pk > 0)
                {
                    modelList = (from q in newConn.base_room_Info where q.i_czqy_pk == pk select q).ToList();
                }


            }
            return modelList;

        }

        /// <summary>
        /// 查询出临时房间
        /// </summary>
        /// <returns></returns>
        public List<base_room_Info> getTempCzzlLBList()
        {
            List<base_room_Info> modelList = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Returns temporary rooms (i_temp 1) that are not deleted. Disabled rooms are
                // still included.
                modelList = (from q in newConn.base_room_Info where q.i_delete == 0 && q.i_temp == 1 select q).ToList();
            }
            return modelList;
        }
        /// <summary>
        /// 根据包厢编码查询包厢信息
        /// </summary>
        /// <param name="strNo">包厢编码</param>
        /// <returns>包厢信息</returns>
        public base_room_Info getCzzlLbModelByNo(string strNo)
        {
            base_room_Info model = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Rooms whose i_delete is not 0 are skipped, but temporary and disabled rooms can
                // still match the code.
                model = newConn.base_room_Info.Where(q => q.i_delete == 0 && q.v_no == strNo).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        ///查询临时包厢中是否存在
        /// </summary>
        /// <param name="strNo"></param>
        /// <returns></returns>
        public base_room_Info getCzzlLbModelByTempNo(string strNo)
        {
            base_room_Info model = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Only non-temporary rooms (i_temp 0) are searched. Deleted rooms can still match,
                // because i_delete is not checked.
                model = newConn.base_room_Info.Where(q => q.i_temp == 0 && q.v_no == strNo).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 查询DD单号中是否存在
        /// </summary>
        /// <param name="strNo"></param>
        /// <returns></returns>
        public base_room_Info getCzzlLbModelByDDNo(string strNo)
        {
            base_room_Info model = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Matches a room that is not deleted by its order number, without the i_op_type
                // condition used by GetRoomInfoModel(string).
                model = newConn.base_room_Info.Where(q => q.i_delete == 0 && q.v_dd_no == strNo).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        #endregion
        #region 房间类型
        #region  增删改查

        /// <summary>
        /// 查询表中是否存在
        /// </summary>
        /// <returns>存在状态</returns>
        public bool IsExistRoomTypeNo(string no)
        {
            bool addFg = false;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Returns true as soon as any room type has exactly this code.
                base_room_type model = (from q in newConn.base_room_type
                                        where q.v_no == no
                                        select q).FirstOrDefault();
                if (model != null)
                {
                    return true;
                }
            }
            return addFg;


        }

        /// <summary>
        /// 查询表中最大主键
        /// </summary>
        /// <returns>最大主键</returns>
        public string GetRoomTypeMaxNo()
        {
            string strNo = "0";
            List<base_room_type> models = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // The highest code is found by numeric value, not text order. Codes that are not
                // numeric are skipped; when none is numeric the result is "1".
                models = (from p in newConn.base_room_type
                          select p).ToList();
                // An empty table returns "0".
                if (models.Count == 0)
                {
                    return strNo;
                }

            }
            int intNo = 0;
            foreach (base_room_type item in models)
            {
                int itemNo;
                // int.TryParse with default styles accepts surrounding spaces and a leading sign,
                // so " 12" still counts as 12. Because the test is a strict >, the first of
                // several equal values is kept. Example: codes 2, 10 and X give 10, so the result
                // is 11, with no zero padding.
                if (int.TryParse(item.v_no, out itemNo) && itemNo > intNo)
                {
                    intNo = itemNo;
                }
            }
            strNo = (intNo + 1).ToString();
            return strNo;
        }

        /// <summary>
        /// 添加一个房间类型
        /// </summary>
        /// <param name="model">添加实体</param>
        /// <returns>添加状态</returns>
        public bool AddRoomType(base_room_type model)
        {
            bool addFg = false;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {

                // The new room type is inserted as given. The method returns true when SaveChanges
                // reports at least one row written.
                newConn.base_room_type.Add(model);
                addFg = newConn.SaveChanges() > 0;
            }
            return addFg;
        }

        /// <summary>
        /// 修改一个房间类型
        /// </summary>
        /// <param name="model">修改实体</param>
        /// <returns>修改状态</returns>
        public bool UpdateRoomType(base_room_type model)
        {
            if (model == null)
                return false;
            bool modifyFg = false;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // As with rooms, every column is written from the model, so the caller must pass a
                // complete room type.
                newConn.base_room_type.Attach(model);
                newConn.Entry<base_room_type>(model).State = System.Data.Entity.EntityState.Modified;
                modifyFg = newConn.SaveChanges() > 0;
            }
            return modifyFg;
        }

        /// <summary>
        /// 删除一个房间类型
        /// </summary>
        /// <param name="pk">主键</param>
        /// <returns>删除状态</returns>
        public bool DeleteRoomType(int pk)
        {
            bool deleteFg = false;

            base_room_type model = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // The room type row is removed without checking whether any room still refers to
                // it through i_czlx_pk.
                model = (from q in newConn.base_room_type
                         where q.pk == pk
                         select q).FirstOrDefault();

                if (model == null)
                    return false;
                newConn.base_room_type.Remove(model);
                deleteFg = newConn.SaveChanges() > 0;
            }

            return deleteFg;
        }
        #endregion
        #region  查询

        /// <summary>
        /// 根据主键查找房间类型
        /// </summary>
        /// <param name="pk">主键</param>
        /// <returns>一个房间类型</returns>
        public base_room_type GetRoomTypeModel(int pk)
        {
            base_room_type model = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // FirstOrDefault yields null when no room type has this pk.
                model = (from q in newConn.base_room_type
                         where q.pk == pk
                         select q).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 根据编号查询房间类型
        /// </summary>
        /// <param name="No">编号</param>
        /// <returns>返回房间类型</returns>
        public base_room_type GetRoomTypeModelByNo(string No)
        {
            base_room_type model = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Exact match on v_no. The first match is returned if several types share a code.
                model = (from q in newConn.base_room_type
                         where q.v_no == No
                         select q).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }
        /// <summary>
        /// 查询符合条件的房间类型实体集合
        /// </summary>
        /// <returns>房间类型实体列表集合</returns>
        public List<base_room_type> GetRoomTypeModelList()
        {
            List<base_room_type> modelList = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Loads every room type with no filter or ordering.
                modelList = (from q in newConn.base_room_type
                             select q).ToList();
            }
            return modelList;
        }

        /// <summary>
        /// Returns room types whose i_guest_room_rule_pk is above 0. Types with 0 or a negative
        /// value are left out.
        /// </summary>
        public List<base_room_type> GetGuestRoomTypeModelList()
        {
            List<base_room_type> modelList = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                modelList = newConn.base_room_type.Where(q=>q.i_guest_room_rule_pk > 0).ToList();             
            }
            return modelList;
        }
        /// <summary>
        /// 查询表中是否存在
        /// </summary>
        /// <returns>存在状态</returns>
        public bool isExistTableType(string strNo)
        {

            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Same exact-code check as IsExistRoomTypeNo.
                base_room_type model = (from q in newConn.base_room_type
                                        where q.v_no == strNo
                                        select q).FirstOrDefault();
                if (model == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 服务费规则表 是否使用
        /// </summary>
        /// <param name="jsgzPk"></param>
        /// <returns></returns>
        public bool IsUseTimeRules(int jsgzPk)
        {
        

            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Returns true when at least one room type refers to this rule through
                // i_mr_jfgz_pk, and false when none does.
                base_room_type model = (from q in newConn.base_room_type
                                        where q.i_mr_jfgz_pk == jsgzPk
                                        select q).FirstOrDefault();
                if (model == null)
                {
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// 是否使用球房道具规则
        /// </summary>
        /// <param name="rulePk"></param>
        /// <returns></returns>
        public bool IsUseConsumRules(int rulePk)
        {


            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Returns true when at least one room type refers to this rule through
                // i_consum_rule_pk. DeleteRoomConsumeRule does not run this check itself.
                base_room_type model = (from q in newConn.base_room_type
                                        where q.i_consum_rule_pk == rulePk
                                        select q).FirstOrDefault();
                if (model == null)
                {
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// 前端查询使用
        /// </summary>
        /// <returns></returns>
        public List<base_room_type> GetRoomTypeListWebVersion()
        {
            List<base_room_type> modelList = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Same four-column projection as GetRoomAreaListWebVersion. The returned room
                // types carry only i_version, pk, v_no and v_name, and all other properties keep
                // their default values.
                modelList = (from q in newConn.base_room_type
                            select new
                            {
                                q.i_version,
                                q.pk,
                                q.v_no,
                                q.v_name
                            })
                            .ToList()
                            .Select(e => new base_room_type()
                            {

                                i_version = e.i_version,
                                pk = e.pk,
                                v_no = e.v_no,
                                v_name = e.v_name
                            })
                            .ToList();
            }
            return modelList;
        }
        #endregion
        #endregion
        #region 房间道具规则

        /// <summary>
        /// 添加一个房间道具规则
        /// </summary>
        /// <param name="model">添加实体</param>
        /// <returns>添加状态</returns>
        public bool AddRoomConsumeRule(base_room_consume_rule model)
        {
            bool addFg = false;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // The new consume rule is inserted as given. The method returns true when
                // SaveChanges reports at least one row written.
                newConn.base_room_consume_rule.Add(model);
                addFg = newConn.SaveChanges() > 0;
            }
            return addFg;
        }

        /// <summary>
        /// 修改一个房间道具规则
        /// </summary>
        /// <param name="model">修改实体</param>
        /// <returns>修改状态</returns>
        public bool UpdateRoomConsumeRule(base_room_consume_rule model)
        {
            if (model == null)
                return false;
            bool modifyFg = false;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // All columns of the consume rule are rewritten from the model, so a missing value
                // would overwrite the stored one.
                newConn.base_room_consume_rule.Attach(model);
                newConn.Entry<base_room_consume_rule>(model).State = System.Data.Entity.EntityState.Modified;
                modifyFg = newConn.SaveChanges() > 0;
            }
            return modifyFg;
        }

        /// <summary>
        /// 删除一个房间道具规则
        /// </summary>
        /// <param name="pk">主键</param>
        /// <returns>删除状态</returns>
        public bool DeleteRoomConsumeRule(int pk)
        {
            bool deleteFg = false;
            base_room_consume_rule model = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // The rule is deleted whether or not a room type still refers to it.
                // IsUseConsumRules is the separate check for that.
                model = (from q in newConn.base_room_consume_rule
                         where q.pk == pk
                         select q).FirstOrDefault();
                if (model == null)
                    return false;
                newConn.base_room_consume_rule.Remove(model);
                deleteFg = newConn.SaveChanges() > 0;
            }
            return deleteFg;
        }

        /// <summary>
        /// 查询符合条件的房间道具规则集合
        /// </summary>
        /// <returns>房间道具规则列表集合</returns>
        public List<base_room_consume_rule> GetRoomConsumeRuleModelList()
        {
            List<base_room_consume_rule> modelList = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Loads every consume rule with no filter or ordering.
                modelList = (from q in newConn.base_room_consume_rule
                             select q).ToList();
            }
            return modelList;
        }
        /// <summary>
        /// 根据主键查找房间道具规则
        /// </summary>
        /// <param name="pk">主键</param>
        /// <returns>一个房间道具规则</returns>
        public base_room_consume_rule GetRoomConsumeRuleModel(int pk)
        {
            base_room_consume_rule model = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // FirstOrDefault yields null when no rule has this pk.
                model = (from q in newConn.base_room_consume_rule
                         where q.pk == pk
                         select q).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// 根据编号查询房间道具规则
        /// </summary>
        /// <param name="No">编号</param>
        /// <returns>返回房间道具规则</returns>
        public base_room_consume_rule GetRoomConsumeRuleModelByName(string Name)
        {
            base_room_consume_rule model = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Matches the rule's v_name exactly, not a code. If several rules share a name,
                // the first row returned is used.
                model = (from q in newConn.base_room_consume_rule
                         where q.v_name == Name
                         select q).FirstOrDefault();
                if (model == null)
                {
                    return null;
                }
            }
            return model;
        }

        /// <summary>
        /// Performs the same name match as GetRoomConsumeRuleModelByName, reduced to true or false.
        /// </summary>
        public bool GetBoolConsumeRuleModel(string v_name)
        {
            bool result = false;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                base_room_consume_rule model = (from q in newConn.base_room_consume_rule
                                                where q.v_name == v_name
                                                select q).FirstOrDefault();
                if (model != null)
                {
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// 前端查询使用
        /// </summary>
        /// <returns></returns>
        public List<base_room_consume_rule> GetRoomConsumeRuleListWebVersion()
        {
            List<base_room_consume_rule> modelList = null;
            using (zenraren_vip_proEntitiesConn newConn = new zenraren_vip_proEntitiesConn())
            {
                // Projects only i_version, pk and v_name, because consume rules are looked up by
                // name here rather than by code.
                modelList = (from q in newConn.base_room_consume_rule
                            select new
                            {
                                q.i_version,
                                q.pk,
                                q.v_name
                            })
                            .ToList()
                            .Select(e => new base_room_consume_rule()
                            {

                                i_version = e.i_version,
                                pk = e.pk,
                                v_name = e.v_name
                            })
                            .ToList();
            }
            return modelList;
        }
        #endregion

        /// <summary>
        /// 清理房间开台手牌资料：房间的账单、金额、计费和开台状态恢复为空闲并保存（房间已无手牌挂靠时调用）
        /// </summary>
        /// <param name="room">房间</param>
        /// <returns>true 成功，false 失败</returns>
        public static bool ClearRoomHandInfo(base_room_Info room)
        {
            // This method is static, so it reaches the database through the shared Instance. A
            // null room returns false without any database call.
            if (room == null)
                return false;
            // v_hand_key becomes an empty string, while v_dd_no becomes null. Order-number lookups
            // such as GetRoomInfoModelByddno therefore stop finding this room.
            room.v_hand_key = "";
            room.v_dd_no = null;
            // Every money field is set back to 0 on the in-memory object. None of these values
            // reach the database until the save at the end of the method.
            room.f_sp_money = 0;
            room.f_room_money = 0;
            room.f_fwf_money = 0;
            room.f_dd_money = 0;
            room.f_yf_money = 0;
            room.f_kt_room_money = 0;
            // The billing rule, the billed and paused durations, the pause flag and the people
            // count all return to 0.
            room.i_jfgz_pk = 0;
            room.i_jfsc = 0;
            room.i_ztjf = 0;
            room.i_ztsc = 0;
            room.i_fwf_ztsc = 0;
            room.i_tzjfsc = 0;
            room.i_people = 0;
            // Setting i_op_type to 0 lets the room appear again in getCzzlLBListByLXStatusPK,
            // which excludes rooms whose i_op_type is 6.
            room.i_op_type = 0;
            room.i_op_status = 0;
            // A room that must be cleaned after use goes to waiting-for-cleaning (3), as at checkout.
            room.i_status = room.i_qingsao == 1 ? 3 : 0;
            // UpdateRoomInfo attaches the room and writes every column. Any other field already
            // changed on this object is therefore saved in the same statement. The room must not
            // be tracked by another open context, and the method returns UpdateRoomInfo's result.
            return Instance.UpdateRoomInfo(room);
        }
    }
}
