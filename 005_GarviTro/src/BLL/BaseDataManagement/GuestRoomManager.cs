/*
 * Reads and writes the hotel room tables through an Entity Framework context: per-machine
 * key/value settings, pricing rules, holiday dates, check-in and booking records, and room-change
 * records. Each instance method opens its own short-lived zenraren_vip_proEntitiesConn, runs one
 * query or one SaveChanges, and disposes it before returning, so no entity or context is shared
 * between calls and returned objects are no longer tracked. Writes report success as "SaveChanges
 * affected at least one row", and lookups return null or an empty list when nothing matches. Two
 * static helpers need no database: one turns a rule and a day category into a price, the other
 * maps a booking status code to a display label.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarviTro.BLL.BaseDataManagement
{
    /// <summary>
    /// 客房基本参数设置
    /// </summary>
  public class GuestRoomManager
    {
      /// <summary>
      /// Created once when the type is first used; the class keeps no fields besides this one, so
      /// callers can share it freely.
      /// </summary>
      private static GuestRoomManager instance = new GuestRoomManager();
      public static GuestRoomManager Instance { get { return instance; } }

      /// <summary>
      /// 客房基本参数设置缓存
      /// </summary>
      /// <param name="model"></param>
      /// <returns></returns>
      public bool Addjccs(guest_room_basic_parameter model)
      {
          // Stays false unless SaveChanges reports at least one affected row.
          bool flag = false;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Add marks the model as new, so SaveChanges issues an INSERT for it.
              db.guest_room_basic_parameter.Add(model);
              flag = db.SaveChanges() > 0;
          }
          return flag;
      }
      /// <summary>
      /// 客房基本参数设置缓存
      /// </summary>
      /// <param name="model"></param>
      /// <returns></returns>
      public bool Updatejccs(guest_room_basic_parameter model)
      {
          // A null model is rejected up front, before any context is opened.
          if (model == null)
          {
              return false;
          }
          bool flag = false;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Attach then forcing Modified writes every mapped column from the passed object,
              // with no prior read; properties the caller left unset are written as they are, so
              // the model should be fully loaded first, for example from GetjccsModel.
              db.guest_room_basic_parameter.Attach(model);
              db.Entry<guest_room_basic_parameter>(model).State = System.Data.Entity.EntityState.Modified;
              flag = db.SaveChanges() > 0;
          }
          return flag;
      }
      /// <summary>
      /// 客房基本参数设置缓存
      /// </summary>
      /// <param name="pk"></param>
      /// <returns></returns>
      public bool Deletejccs(int pk)
      {
          bool flag = false;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Delete needs a tracked entity, so the row is loaded by primary key first; that is
              // one query plus the DELETE.
              var query = from inquiry in db.guest_room_basic_parameter
                          where inquiry.pk == pk
                          select inquiry;

              guest_room_basic_parameter def = query.FirstOrDefault<guest_room_basic_parameter>();
              // A missing key returns false without calling SaveChanges, the same result as a
              // delete that removed nothing.
              if (def == null)
              {
                  return false;
              }

              db.guest_room_basic_parameter.Remove(def);

              flag = db.SaveChanges() > 0;
          }
          return flag;
      }
      /// <summary>
      /// 客房基本参数设置缓存
      /// </summary>
      /// <param name="pk"></param>
      /// <returns></returns>
      public guest_room_basic_parameter GetjccsModel(int pk)
      {
          guest_room_basic_parameter def = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              var query = from inquiry in db.guest_room_basic_parameter
                          where inquiry.pk == pk
                          select inquiry;

              // FirstOrDefault yields null when no row has this pk; the entity is returned after
              // the context is disposed, so it is detached.
              def = query.FirstOrDefault<guest_room_basic_parameter>();
              if (def == null)
              {
                  return null;
              }
          }
          return def;
      }
      /// <summary>
      /// 客房基本参数设置缓存
      /// </summary>
      /// <param name="strMacAddress"></param>
      /// <returns></returns>
      public List<guest_room_basic_parameter> GetjccsModelList(string strMacAddress)
      {
          List<guest_room_basic_parameter> list = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Returns both the rows for this machine and the shared rows stored under v_mac
              // "ALL", so the same v_key can appear twice, once per scope; the query sets no
              // order, so callers that need the machine value to win must pick it themselves.
              var query = from inquiry in db.guest_room_basic_parameter
                          where inquiry.v_mac == strMacAddress || inquiry.v_mac == "ALL"
                          select inquiry;

              list = query.ToList<guest_room_basic_parameter>();
          }
          return list;
      }
      /// <summary>
      /// 值是否存在,ALL表示所有计算机值相同就为约束值
      /// </summary>
      /// <param name="strKey"></param>
      /// <param name="strMacAddress"></param>
      /// <returns></returns>
      public bool jccsIsExistDataByKey(string strKey, string strMacAddress = "ALL")
      {
          List<guest_room_basic_parameter> list = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Matches v_mac exactly, without falling back to "ALL": with the default argument
              // only shared rows count, and with a MAC address only that machine's rows count.
              var query = from inquiry in db.guest_room_basic_parameter
                          where inquiry.v_key == strKey && inquiry.v_mac == strMacAddress
                          select inquiry;

              list = query.ToList<guest_room_basic_parameter>();
              // An empty result means the key does not exist in that scope; the list exists only
              // to count matches.
              if (list == null || list.Count == 0)
              {
                  return false;
              }
          }
          return true;
      }
      /// <summary>
      /// 返回设值
      /// </summary>
      /// <param name="strKey"></param>
      /// <param name="strMacAddress"></param>
      /// <returns></returns>
      public string jccsExistDataByKey(string strKey, string strMacAddress = "ALL")
      {
          string result = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Same exact key and scope match as jccsIsExistDataByKey, but returns the stored
              // text instead of a flag.
              var query = from inquiry in db.guest_room_basic_parameter
                          where inquiry.v_key == strKey && inquiry.v_mac == strMacAddress
                          select inquiry;

              // If several rows share the key and scope, FirstOrDefault takes one with no defined
              // order; when none match, the method returns null.
              guest_room_basic_parameter item = query.FirstOrDefault<guest_room_basic_parameter>();
              if (item != null)
              {
                  result = item.v_value;
              }
          }
          return result;
      }
      /// <summary>
      /// 添加客房计价系统规则
      /// </summary>
      /// <param name="model"></param>
      /// <returns></returns>
      public bool AddGuestRoomRule(guest_room_rule_info model)
      {
          bool flag = false;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Inserts a new pricing rule row; the result is true once SaveChanges reports the
              // insert.
              db.guest_room_rule_info.Add(model);
              flag = db.SaveChanges() > 0;
          }
          return flag;
      }

      /// <summary>
      /// 修改客房计价系统规则
      /// </summary>
      /// <param name="model"></param>
      /// <returns></returns>
      public bool UpdateGuestRoomRule(guest_room_rule_info model)
      {
          if (model == null)
          {
              return false;
          }
          bool flag = false;;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Like Updatejccs, this overwrites every column of the rule row from the passed
              // object without reading it first.
              db.guest_room_rule_info.Attach(model);
              db.Entry<guest_room_rule_info>(model).State = System.Data.Entity.EntityState.Modified;
              flag = db.SaveChanges() > 0;
          }
          return flag;
      }
      /// <summary>
      /// 删除客房计价系统规则
      /// </summary>
      /// <param name="pk"></param>
      /// <returns></returns>
      public bool DeleteGuestRoomRule(int pk)
      {
          bool flag = false;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Loads the rule by primary key so it can be removed; a missing pk returns false.
              var query = from inquiry in db.guest_room_rule_info
                          where inquiry.pk == pk
                          select inquiry;

              guest_room_rule_info def = query.FirstOrDefault<guest_room_rule_info>();
              if (def == null)
              {
                  return false;
              }

              db.guest_room_rule_info.Remove(def);

              flag = db.SaveChanges() > 0;
          }
          return flag;
      }

      /// <summary>
      /// 获取客房计价系统规则 
      /// </summary>
      /// <param name="pk"></param>
      /// <returns></returns>
      public guest_room_rule_info GetGuestRoomRuleModel(int pk)
      {
          guest_room_rule_info def = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              var query = from inquiry in db.guest_room_rule_info
                          where inquiry.pk == pk
                          select inquiry;

              // Returns the rule detached from its disposed context, or null when pk is not found.
              def = query.FirstOrDefault<guest_room_rule_info>();
              if (def == null)
              {
                  return null;
              }
          }
          return def;
      }

      /// <summary>
      /// 获取客房计价系统规则列表 
      /// </summary>
      /// <returns></returns>
      public List<guest_room_rule_info> GetGuestRoomRuleList()
      {
          List<guest_room_rule_info> defList = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Loads the whole rule table into memory with no filter or order; ToList returns an
              // empty list, not null, when the table is empty.
              defList = db.guest_room_rule_info.ToList<guest_room_rule_info>();
              if (defList == null)
              {
                  return null;
              }
          }
          return defList;
      }

      /// <summary>
      /// 获取规则价格
      /// </summary>
      public static decimal getRuleInfoRoomPrice(guest_room_rule_info ruleInfo, int roomTypeMoney, bool isClockRoom = false, bool isAddBed = false)
      {
          // Any roomTypeMoney other than 0, 1 or 2 matches no case and leaves the price at 0.
          decimal roomPrice = 0;
          // 0 reads the f_normal_* columns, 1 the f_weekend_* columns and 2 the f_holidays_*
          // columns; each chosen nullable column must hold a value, because .Value throws
          // InvalidOperationException on null.
          switch (roomTypeMoney)
          {
              case 0:
                  // The hourly price replaces the base price rather than being added to it; the
                  // extra-bed price is then added to whichever one was chosen.
                  roomPrice = ruleInfo.f_normal_room_price.Value;
                  if (isClockRoom)
                  {
                      roomPrice = ruleInfo.f_normal_hour_room_price.Value;
                  }
                  if (isAddBed)
                  {
                      // Worked example: normal price 200, hourly 80, extra bed 50; with
                      // isClockRoom and isAddBed both true the result is 80 + 50 = 130, and with
                      // only isAddBed it is 200 + 50 = 250.
                      roomPrice += ruleInfo.f_normal_bed_room_price.Value;
                  }
                  break;
              case 1:
                  // Same pattern for the weekend columns: the hourly price replaces the base, then
                  // the extra bed is added.
                  roomPrice = ruleInfo.f_weekend_room_price.Value;
                  if (isClockRoom)
                  {
                      roomPrice = ruleInfo.f_weekend_hour_room_price.Value;
                  }
                  if (isAddBed)
                  {
                      roomPrice += ruleInfo.f_weekend_bed_room_price.Value;
                  }
                  break;
              case 2:
                  // Same pattern for the holiday columns; the ruleInfo argument itself must not be
                  // null in any of the three cases.
                  roomPrice = ruleInfo.f_holidays_room_price.Value;
                  if (isClockRoom)
                  {
                      roomPrice = ruleInfo.f_holidays_hour_room_price.Value;
                  }
                  if (isAddBed)
                  {
                      roomPrice += ruleInfo.f_holidays_bed_room_price.Value;
                  }
                  break;
          }
          return roomPrice;
      }

      /// <summary>
      /// 添加节假日
      /// </summary>
      /// <param name="model"></param>
      /// <returns></returns>
      public bool AddHolidaysTime(guest_room_holidays_time model)
      {
          bool flag = false;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Inserts one holiday date entry; the result is true once SaveChanges reports the
              // insert.
              db.guest_room_holidays_time.Add(model);
              flag = db.SaveChanges() > 0;
          }
          return flag;
      }

      /// <summary>
      /// 修改节假日
      /// </summary>
      /// <param name="model"></param>
      /// <returns></returns>
      public bool UpdateHolidaysTime(guest_room_holidays_time model)
      {
          if (model == null)
          {
              return false;
          }
          bool flag = false; ;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Overwrites every column of the holiday row from the passed object, as the other
              // update methods do.
              db.guest_room_holidays_time.Attach(model);
              db.Entry<guest_room_holidays_time>(model).State = System.Data.Entity.EntityState.Modified;
              flag = db.SaveChanges() > 0;
          }
          return flag;
      }

      /// <summary>
      /// 删除节假日
      /// </summary>
      /// <param name="pk"></param>
      /// <returns></returns>
      public bool DeleteHolidaysTime(int pk)
      {
          bool flag = false;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Loads the holiday row by pk before removing it; a missing pk returns false.
              var query = from inquiry in db.guest_room_holidays_time
                          where inquiry.pk == pk
                          select inquiry;

              guest_room_holidays_time def = query.FirstOrDefault<guest_room_holidays_time>();
              if (def == null)
              {
                  return false;
              }

              db.guest_room_holidays_time.Remove(def);

              flag = db.SaveChanges() > 0;
          }
          return flag;
      }
      /// <summary>
      /// 获取节假日
      /// </summary>
      /// <param name="pk"></param>
      /// <returns></returns>
      public guest_room_holidays_time GetHolidaysTimeModel(int pk)
      {
          guest_room_holidays_time def = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              var query = from inquiry in db.guest_room_holidays_time
                          where inquiry.pk == pk
                          select inquiry;

              // Returns the holiday row detached, or null when pk is not found.
              def = query.FirstOrDefault<guest_room_holidays_time>();
              if (def == null)
              {
                  return null;
              }
          }
          return def;
      }

      /// <summary>
      /// 获取节假日列表
      /// </summary>
      /// <returns></returns>
      public List<guest_room_holidays_time> GetHolidaysTimeModelList()
      {
          List<guest_room_holidays_time> defList = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Returns every holiday row with no filter or order; the list is empty, not null,
              // when the table is empty.
              defList = db.guest_room_holidays_time.ToList<guest_room_holidays_time>();
          }
          return defList;
      }

      /// <summary>
      /// 添加客房入住单
      /// </summary>
      /// <param name="model"></param>
      /// <returns></returns>
      public bool AddGuestRoomInfo(guest_room_checking_in_info model)
      {
          bool flag = false;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Inserts one check-in or booking record; both kinds share this table and are told
              // apart by i_type.
              db.guest_room_checking_in_info.Add(model);
              flag = db.SaveChanges() > 0;
          }
          return flag;
      }

      /// <summary>
      /// 修改客房入住单
      /// </summary>
      /// <param name="model"></param>
      /// <returns></returns>
      public bool UpdateGuestRoomInfo(guest_room_checking_in_info model)
      {
          if (model == null)
          {
              return false;
          }
          bool flag = false; ;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Overwrites the whole record from the passed object, so status, time and money
              // fields not loaded by the caller are written as they are.
              db.guest_room_checking_in_info.Attach(model);
              db.Entry<guest_room_checking_in_info>(model).State = System.Data.Entity.EntityState.Modified;
              flag = db.SaveChanges() > 0;
          }
          return flag;
      }

      /// <summary>
      /// 删除客房入住单
      /// </summary>
      /// <param name="pk"></param>
      /// <returns></returns>
      public bool DeleteGuestRoomInfo(int pk)
      {
          bool flag = false;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Loads the record by pk before removing it; a missing pk returns false.
              var query = from inquiry in db.guest_room_checking_in_info
                          where inquiry.pk == pk
                          select inquiry;

              guest_room_checking_in_info def = query.FirstOrDefault<guest_room_checking_in_info>();
              if (def == null)
              {
                  return false;
              }

              db.guest_room_checking_in_info.Remove(def);

              flag = db.SaveChanges() > 0;
          }
          return flag;
      }

      /// <summary>
      /// 获取客房入住单 
      /// </summary>
      /// <param name="pk"></param>
      /// <returns></returns>
      public guest_room_checking_in_info GetGuestRoomInfoModel(int pk)
      {
          guest_room_checking_in_info def = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              var query = from inquiry in db.guest_room_checking_in_info
                          where inquiry.pk == pk
                          select inquiry;

              // Returns the record by primary key, detached, or null.
              def = query.FirstOrDefault<guest_room_checking_in_info>();
              if (def == null)
              {
                  return null;
              }
          }
          return def;
      }
      /// <summary>
      /// 获取入住单号入店单
      /// </summary>
      /// <param name="ddno"></param>
      /// <returns></returns>
      public guest_room_checking_in_info GetDdNoGuestRoomInfoModel(string ddno)
      {
          guest_room_checking_in_info def = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // v_dd_no is not the key here, so several records can share it; this returns only
              // one of them, with no defined order. GetDdNoGuestRoomInfoModelList returns them
              // all.
              var query = from inquiry in db.guest_room_checking_in_info
                          where inquiry.v_dd_no == ddno
                          select inquiry;

              def = query.FirstOrDefault<guest_room_checking_in_info>();
              if (def == null)
              {
                  return null;
              }
          }
          return def;
      }
      /// <summary>
      /// 获取入住单号入店单列表
      /// </summary>
      /// <param name="ddno"></param>
      /// <returns></returns>
      public List<guest_room_checking_in_info> GetDdNoGuestRoomInfoModelList(string ddno)
      {
          List<guest_room_checking_in_info> def = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Returns every record that carries this order number, or an empty list.
              var query = from inquiry in db.guest_room_checking_in_info
                          where inquiry.v_dd_no == ddno
                          select inquiry;

              def = query.ToList<guest_room_checking_in_info>();
              if (def == null)
              {
                  return null;
              }
          }
          return def;
      }
      /// <summary>
      /// 获取预订账单入住单号入店单
      /// </summary>
      /// <param name="ydno"></param>
      /// <returns></returns>
      public guest_room_checking_in_info GetYdDdNoGuestRoomInfoModel(string ydno)
      {
          guest_room_checking_in_info def = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Looks up by the booking number v_yd_dd_no instead of v_dd_no, returning one match
              // or null.
              var query = from inquiry in db.guest_room_checking_in_info
                          where inquiry.v_yd_dd_no == ydno
                          select inquiry;

              def = query.FirstOrDefault<guest_room_checking_in_info>();
              if (def == null)
              {
                  return null;
              }
          }
          return def;
      }
      /// <summary>
      /// 获取某个时间段范围内已住的客房
      /// </summary>
      /// <param name="startDate"></param>
      /// <param name="endDate"></param>
      /// <returns></returns>
      public List<guest_room_checking_in_info> GetTimeGuestRoomInfoModel(DateTime startDate, DateTime endDate)
      {
          List<guest_room_checking_in_info> defList = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Keeps i_type 1 and status 1 records whose stay overlaps the range, with both ends
              // inclusive: a record is dropped only when it starts after endDate or ends before
              // startDate. For a stay from the 10th to the 12th, a query from the 12th to the 14th
              // includes it because the ends touch.
              var query = from inquiry in db.guest_room_checking_in_info
                          where inquiry.i_type == 1 && inquiry.i_yd_order_status == 1 && !(inquiry.t_start_time > endDate || inquiry.t_end_time < startDate)
                          select inquiry;

              defList = query.ToList<guest_room_checking_in_info>();
              if (defList == null)
              {
                  return null;
              }
          }
          return defList;
      }
      /// <summary>
      /// 获取某个时间段范围内预订的客房
      /// </summary>
      /// <param name="startDate"></param>
      /// <param name="endDate"></param>
      /// <returns></returns>
      public List<guest_room_checking_in_info> GetYdTimeGuestRoomInfoModel(DateTime startDate, DateTime endDate)
      {
          List<guest_room_checking_in_info> defList = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Same filter as GetTimeGuestRoomInfoModel but with strict comparisons, so a stay
              // that only touches the range is left out. The 10th-to-12th stay queried from the
              // 12th to the 14th is excluded here, because t_end_time <= startDate holds.
              var query = from inquiry in db.guest_room_checking_in_info
                          where inquiry.i_type == 1 && inquiry.i_yd_order_status == 1 && !(inquiry.t_start_time >= endDate || inquiry.t_end_time <= startDate)
                          select inquiry;

              defList = query.ToList<guest_room_checking_in_info>();
              if (defList == null)
              {
                  return null;
              }
          }
          return defList;
      }

      /// <summary>
      /// 获取客房入住单列表 
      /// </summary>
      /// <returns></returns>
      public List<guest_room_checking_in_info> GetGuestRoomInfoModelList()
      {
          List<guest_room_checking_in_info> defList = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Loads every record of every type with no filter; on a large table this reads it
              // all into memory.
              defList = db.guest_room_checking_in_info.ToList<guest_room_checking_in_info>();
          }
          return defList;
      }
      /// <summary>
      /// 获取客房入住单列表 
      /// </summary>
      /// <returns></returns>
      public List<guest_room_checking_in_info> GetGuestRoomInfoModelList(int type)
      {
          List<guest_room_checking_in_info> defList = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Filters by i_type only; the status and time fields are not checked.
              var query = from inquiry in db.guest_room_checking_in_info
                          where inquiry.i_type == type
                          select inquiry;

              defList = query.ToList<guest_room_checking_in_info>();
          }
          return defList;
      }
      /// <summary>
      /// 获取客房入住单列表 
      /// </summary>
      /// <returns></returns>
      public List<guest_room_checking_in_info> GetGuestRoomInfoModelList(int type, DateTime startTime ,DateTime endTime)
      {
          List<guest_room_checking_in_info> defList = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Both bounds on t_create_time are inclusive, and they are compared as full DateTime
              // values, so an endTime at midnight leaves out records created later that day.
              var query = from inquiry in db.guest_room_checking_in_info
                          where inquiry.i_type == type && inquiry.t_create_time >= startTime && inquiry.t_create_time <= endTime
                          select inquiry;

              defList = query.ToList<guest_room_checking_in_info>();
          }
          return defList;
      }
      /// <summary>
      /// 获取客房入住单列表 
      /// </summary>
      /// <returns></returns>
      public List<guest_room_checking_in_info> GetGuestRoomInfoModelList(int type, string ddno)
      {
          List<guest_room_checking_in_info> defList = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Needs both the type and the exact order number to match; an unknown order number
              // gives an empty list.
              var query = from inquiry in db.guest_room_checking_in_info
                          where inquiry.i_type == type  && inquiry.v_dd_no == ddno
                          select inquiry;

              defList = query.ToList<guest_room_checking_in_info>();
          }
          return defList;
      }
      /// <summary>
      /// 根据日期获取预订记录
      /// </summary>
      /// <param name="startDate"></param>
      /// <param name="endDate"></param>
      /// <returns></returns>
      public List<guest_room_checking_in_info> GetReserveGuestRoomInfoModelList(DateTime startDate, DateTime endDate, string name)
      {
          List<guest_room_checking_in_info> defList = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // A null or empty name skips the name filter and returns every matching booking in
              // the range.
              if (string.IsNullOrEmpty(name))
              {
                  // Uses the same inclusive overlap test as GetTimeGuestRoomInfoModel, but keeps
                  // every status except 2 instead of only status 1.
                  var query = from inquiry in db.guest_room_checking_in_info
                              where inquiry.i_type == 1 && inquiry.i_yd_order_status != 2 && !(inquiry.t_start_time > endDate || inquiry.t_end_time < startDate)
                              select inquiry;
                  defList = query.ToList<guest_room_checking_in_info>();
              }
              else
              {
                  // The single search text is compared exactly, with no partial matching, against
                  // both the booker's name and the booker's mobile number, so one input box can
                  // search by either.
                  var query = from inquiry in db.guest_room_checking_in_info
                              where inquiry.i_type == 1 && inquiry.i_yd_order_status != 2 && !(inquiry.t_start_time > endDate || inquiry.t_end_time < startDate) &&
                              (inquiry.v_yd_name == name || inquiry.v_yd_mobile == name)
                              select inquiry;
                  defList = query.ToList<guest_room_checking_in_info>();
              }
              if (defList == null)
              {
                  return null;
              }
          }
          return defList;
      }
      /// <summary>
      /// 根据日期获取预订记录
      /// </summary>
      /// <param name="startDate"></param>
      /// <param name="endDate"></param>
      /// <returns></returns>
      public List<guest_room_checking_in_info> GetReserveGuestRoomInfoModelLists(DateTime startDate, DateTime endDate)
      {
          List<guest_room_checking_in_info> defList = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Keeps every i_type 1 record that overlaps the range inclusively, whatever its
              // i_yd_order_status.
              var query = from inquiry in db.guest_room_checking_in_info
                          where inquiry.i_type == 1 && !(inquiry.t_start_time > endDate || inquiry.t_end_time < startDate)
                          select inquiry;

              defList = query.ToList<guest_room_checking_in_info>();
              if (defList == null)
              {
                  return null;
              }
          }
          return defList;
      }
      /// <summary>
      /// 根据日期获取入住记录
      /// </summary>
      /// <param name="startDate"></param>
      /// <param name="endDate"></param>
      /// <returns></returns>
      public List<guest_room_checking_in_info> GetGuestRoomInfoModelLists(DateTime startDate, DateTime endDate)
      {
          List<guest_room_checking_in_info> defList = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Same query as GetReserveGuestRoomInfoModelLists: i_type 1 and inclusive overlap
              // with no status filter.
              var query = from inquiry in db.guest_room_checking_in_info
                          where inquiry.i_type == 1 && !(inquiry.t_start_time > endDate || inquiry.t_end_time < startDate)
                          select inquiry;

              defList = query.ToList<guest_room_checking_in_info>();
              if (defList == null)
              {
                  return null;
              }
          }
          return defList;
      }
       
      /// <summary>
      /// 添加账单转房单
      /// </summary>
      /// <param name="model"></param>
      /// <returns></returns>
      public bool  AddChangeRoomModel(guest_room_change_room model)
      {
          bool flag = false;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Inserts one room-change row tied to a bill through v_bill_no.
              db.guest_room_change_room.Add(model);
              flag = db.SaveChanges() > 0;
          }
          return flag;
      }
      /// <summary>
      /// 更新账单转房单
      /// </summary>
      /// <param name="model"></param>
      /// <returns></returns>
      public bool UpdateChangeRoomModel(guest_room_change_room model)
      {

          if (model == null)
          {
              return false;
          }
          bool flag = false; ;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Overwrites the whole room-change row from the passed object without reading it
              // first.
              db.guest_room_change_room.Attach(model);
              db.Entry<guest_room_change_room>(model).State = System.Data.Entity.EntityState.Modified;
              flag = db.SaveChanges() > 0;
          }
          return flag;
      }
      /// <summary>
      /// 删除账单转房单
      /// </summary>
      /// <param name="pk"></param>
      /// <returns></returns>
      public bool DeleteChangeRoomModel(int pk)
      {
          bool flag = false;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              // Loads the room-change row by pk before removing it; a missing pk returns false.
              var query = from inquiry in db.guest_room_change_room
                          where inquiry.pk == pk
                          select inquiry;

              guest_room_change_room def = query.FirstOrDefault<guest_room_change_room>();
              if (def == null)
              {
                  return false;
              }

              db.guest_room_change_room.Remove(def);

              flag = db.SaveChanges() > 0;
          }
          return flag;
      }
      /// <summary>
      /// Returns the latest room-change row for a bill, by t_create_time, or null when the bill has
      /// none.
      /// </summary>
      public guest_room_change_room getChangeRoomModel(string ddno)
      {
          guest_room_change_room def = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              var query = from inquiry in db.guest_room_change_room
                          where inquiry.v_bill_no == ddno
                          select inquiry;

              // Sorting by t_create_time descending and then taking the first row picks the newest
              // change; the second Where repeats the filter already in the query and does not
              // narrow the result further.
              def = query.OrderByDescending(p => p.t_create_time).Where(p => p.v_bill_no == ddno).FirstOrDefault<guest_room_change_room>();
          }
          return def;
      }
      /// <summary>
      /// Returns every room-change row for the bill in no set order, or an empty list.
      /// </summary>
      public List<guest_room_change_room> getChangeRoomList(string ddno)
      {
          List<guest_room_change_room> def = null;
          using (zenraren_vip_proEntitiesConn db = new zenraren_vip_proEntitiesConn())
          {
              var query = from inquiry in db.guest_room_change_room
                          where inquiry.v_bill_no == ddno
                          select inquiry;

              def = query.ToList<guest_room_change_room>();
          }
          return def;
      }
      /// <summary>
      /// 获取预订状态字符串
      /// </summary>
      /// <param name="i_yd_order_status"></param>
      /// <returns></returns>
      public static string getReserveStatusName(int i_yd_order_status)
      {
          // Any code that matches no case, including codes outside ReserveStatus, keeps this
          // default label.
          string name = "预约";
          switch (i_yd_order_status)
          {
              // DefaultOrder and Order fall through to the same label, so the UI cannot tell them
              // apart.
              case (int)ReserveStatus.DefaultOrder:
              case (int)ReserveStatus.Order:
                  name = "预约";
                  break;
              case (int)ReserveStatus.ReceiptNot:
                  name = "未入账";
                  break;
              case (int)ReserveStatus.Receipt:
                  name = "已入账";
                  break;
              case (int)ReserveStatus.Refund:
                  name = "已退餐";
                  break;
              case (int)ReserveStatus.End:
                  name = "预约结束";
                  break;
          }
          return name;
      }
    }
}
