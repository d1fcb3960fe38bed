/*
 * Keeps local duty and room-area records in line with JSON lists from a server, matching each
 * local v_no against the incoming no. The duty methods add or update records, or delete the listed
 * ones, and log every change through SystemLogger before calling DutyManager. For areas, one
 * method compares versions and returns the numbers that differ or exist only on the server. It
 * also removes local areas the server no longer lists. A separate method adds or updates areas
 * from a full area list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using QuaviNex.Common;
using ObleTra.API.DataManager.Param;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using System.Runtime.CompilerServices;
using GarviTro.Common;

namespace ObleTra.Modules
{
    public partial class BaseDataManager
    {
        /// <summary>
        /// 解析并更新职务数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultDuty(string dataString)
        {
            // Blank input returns before parsing, and a null or empty parsed list also leaves the
            // store untouched.
            if (IsBlankStr(dataString)) return;
            List<DutyParam> values = JsonHelper.FromJson<List<DutyParam>>(dataString);
            if (values == null || values.Count == 0)
            {
                return;
            }

            // This list is read once before the loop, and the loop never adds new models to it.
            List<base_duty_info> oldModels = DutyManager.Instance.GetDutyInfoModelList();
            if (oldModels == null)
            {
                oldModels = new List<base_duty_info>();
            }
            foreach (DutyParam info in values)
            {
                base_duty_info model = null;
                model = oldModels.FirstOrDefault(a => a.v_no == info.no);

                // A missing number means an insert, so only new records get a creation time and
                // updated records keep theirs.
                bool isAdd = (model == null);
                if (isAdd)
                {
                    model = new base_duty_info();
                    model.t_create_time = DateTime.Now;
                }

                // The old name is kept before it is overwritten so the rename check below can
                // compare it.
                string oldName = model.v_name;

                model.v_name = info.name;
                model.v_no = info.no;
                model.i_version = info.version.ToInt(0);

                model.i_sort_num = info.sortNum.ToInt(0);

                string logAction = Local.Str(8626);
                string log;

                if (isAdd)
                {
                    // In both branches the log entry is written before the store call.
                    log = Local.Str(8698, model.v_name, model.v_no);
                    SystemLogger.InsertLoggerToSystem(logAction, log, 0);
                    DutyManager.Instance.AddDutyInfo(model);
                }
                else
                {
                    log = Local.Str(8642, model.v_name, model.v_no);
                    SystemLogger.InsertLoggerToSystem(logAction, log, 0);
                    DutyManager.Instance.UpdateDutyInfo(model);

                    // Stored user duty names are refreshed only on a real rename; for example,
                    // renaming "A" to "B" calls UpdateUserDutyName("B", pk), while an unchanged
                    // name skips it.
                    if (oldName != model.v_name)
                        DutyManager.Instance.UpdateUserDutyName(model.v_name, model.pk);
                }
            }
        }

        /// <summary>
        /// 删除职务
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void deleteDuty(string dataString)
        {
            // The string goes straight to the JSON parser, and a null or empty result returns
            // without touching the store.
            List<VersionParam> values = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (values == null || values.Count == 0)
            {
                return;
            }

            List<base_duty_info> models = DutyManager.Instance.GetDutyInfoModelList();
            if (models == null)
            {
                models = new List<base_duty_info>();
            }

            foreach (VersionParam info in values)
            {
                base_duty_info model = null;
                model = models.FirstOrDefault(a => a.v_no == info.no);

                // Numbers with no local record are skipped; matches are deleted by their primary
                // key after logging.
                if (model != null)
                {
                    string logAction = Local.Str(8626);
                    string log = Local.Str(8754, model.v_name, model.v_no);
                    SystemLogger.InsertLoggerToSystem(logAction, log, 0);

                    DutyManager.Instance.DeleteDutyInfo(model.pk);
                }
            }
        }

        /// <summary>
        /// 比对功能区域版本，返回需要更新的区域编号
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> parseUpdateDataVersionAreaResult(string dataString)
        {
            // Collects the area numbers whose full data must still be fetched; it is empty when
            // the server sends nothing.
            List<string> list = new List<string>();
            List<base_room_area> dbModels = RoomInfoManager.Instance.GetRoomAreaListWebVersion();
            // With no data every local area goes to deletion, which still keeps areas whose
            // version is not positive.
            if (dataString == null)
            {
                //删除本地多余的模型
                DeleteRoomAreasByVersion(dbModels);
                return list;
            }

            List<VersionParam> queryModels = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (queryModels == null || queryModels.Count == 0)
            {
                //删除本地多余的模型
                DeleteRoomAreasByVersion(dbModels);
                return list;
            }

            if (dbModels == null)
            {
                dbModels = new List<base_room_area>();
            }

            // Areas are matched by server number against the local number; only
            // areas present on both sides with a differing version are queued for refresh.
            List<string> updateList = queryModels.Join(dbModels, a => a.no, b => b.v_no, (a, b) => new { query = a, model = b })
                       .Where(a => a.query.version.ToInt(0) != a.model.i_version)
                       .Select(a => a.query.no).ToList();
            // Numbers present on the server but absent locally are new areas that also need
            // fetching.
            List<string> updateList_other = queryModels.Select(a => a.no)
                .Except(dbModels.Select(a => a.v_no)).ToList();

            // For example, with server {A1 v2, A2 v1} and local {A1 v1, A3 v3, A4 v0}, updateList
            // is [A1], updateList_other is [A2] and deleteList is [A3, A4]. Only A3 is removed,
            // since A4 has version 0, and the method returns [A1, A2].
            List<string> deleteList = dbModels.Select(a => a.v_no).Except(queryModels.Select(a => a.no)).ToList();
            // dbModels is narrowed to just the records that should be deleted before it is passed
            // on.
            dbModels = dbModels.Where(a => deleteList.Contains(a.v_no)).ToList();

            list.AddRange(updateList);
            list.AddRange(updateList_other);

            //删除本地多余的模型
            DeleteRoomAreasByVersion(dbModels);

            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DeleteRoomAreasByVersion(List<base_room_area> dbModels)
        {
            // Accepts a null or empty list, so callers can pass the raw query result.
            if (dbModels == null || dbModels.Count == 0) return;

            foreach (base_room_area model in dbModels)
            {
                // Only areas with a positive version are deleted; a null or zero version keeps the
                // record.
                if (model.i_version.GetValueOrDefault(0) > 0)
                {
                    // Here the record is deleted before the log entry is written, the reverse of
                    // the other methods.
                    RoomInfoManager.Instance.DeleteRoomArea(model.pk);

                    string logAction = Local.Str(8896);
                    string log = Local.Str(8814, Local.Str(7778), Local.Str(7790), model.v_name, model.v_no);
                    SystemLogger.InsertLoggerToSystem(logAction, log, 0);
                }
            }
        }

        /// <summary>
        /// 解析并更新功能区域数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultArea(string dataString)
        {
            if (IsBlankStr(dataString)) return;
            List<AreaParam> values = JsonHelper.FromJson<List<AreaParam>>(dataString);
            if (values == null || values.Count == 0)
            {
                return;
            }

            // Unlike the version check, this uses GetRoomAreaModelList for the existing records.
            List<base_room_area> oldModels = RoomInfoManager.Instance.GetRoomAreaModelList();
            if (oldModels == null)
            {
                oldModels = new List<base_room_area>();
            }

            foreach (AreaParam info in values)
            {
                base_room_area model = null;
                // Areas are looked up by number, so updates and
                // the version comparison use the same key.
                model = oldModels.FirstOrDefault(a => a.v_no == info.no);

                // A new area gets its creation time here, while existing areas keep the stored
                // one.
                bool isAdd = (model == null);

                if (isAdd)
                {
                    model = new base_room_area();
                    model.t_create_time = DateTime.Now;
                }
                model.v_name = info.name;
                model.v_no = info.no;
                model.i_version = info.version.ToInt(0);

                string logAction = Local.Str(8968);
                string log;

                if (isAdd)
                {
                    log = Local.Str(8984, model.v_name, model.v_no);
                    SystemLogger.InsertLoggerToSystem(logAction, log, 0);
                    RoomInfoManager.Instance.AddRoomArea(model);
                }
                else
                {
                    log = Local.Str(8912, model.v_name, model.v_no);
                    SystemLogger.InsertLoggerToSystem(logAction, log, 0);
                    RoomInfoManager.Instance.UpdateRoomArea(model);
                    // The name update runs on every update, whether or not the name changed.
                    RoomInfoManager.Instance.UpdateRoomAreaName(model.v_name, model.pk);
                }
            }
        }
    }
}
