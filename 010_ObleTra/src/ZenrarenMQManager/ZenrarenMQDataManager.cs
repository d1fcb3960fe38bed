/*
 * Applies data-sync messages to local storage. Controller (MDZ) and door records are upserted or
 * deleted by their web id. System-initialisation commands are dispatched by a hashed code, and
 * each code either queues whole tables for re-initialisation or runs one targeted purge routine.
 * Every public method takes a JSON string or parsed condition, and returns early on null or empty
 * input. initializationSystemData runs each per-code routine in request order, then clears all
 * queued tables in one batch, and only then rewinds the update pull start date and requests a
 * fresh version check.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.EmployeeManagement;
using ObleTra.Common;
using ObleTra.ParamManager.MQParam;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Common;
using QuaviNex.Log;
using ObleTra.ParamManager.MQParam.InitParam;
using ObleTra.EvsaNo;
using ObleTra.API;

namespace ObleTra.ZenrarenMQManager
{
    /// <summary>
    /// Stateless static handlers. Each call reloads the current record lists from
    /// AccessGateManager, SystemDataManager, MemberProfileManager or EmployeeManager, so no state
    /// is kept between calls.
    /// </summary>
    public class ZenrarenMQDataManager
    {
        #region 参数
        /// <summary>
        /// 更新设备
        /// </summary>
        /// <param name="dataString"></param>
        public static void updateMDZU(string dataString)
        {
            // Each element is a loose key/value map, and every field is read through
            // WebSystemManager.getDicValue. Numeric fields are converted from their string form.
            List<Dictionary<string, object>> paramList = JsonHelper.FromJson<List<Dictionary<string, object>>>(dataString);
            if (paramList == null || paramList.Count == 0)
            {
                return;
            }


            List<base_mdz_info> mdzInfoSetModelList = AccessGateManager.Instance.GetMdzInfoSetModelList();

            // A null or empty list is replaced so the FirstOrDefault lookups below simply miss,
            // and every entry is then inserted as new.
            if (mdzInfoSetModelList == null || mdzInfoSetModelList.Count == 0)
            {
                mdzInfoSetModelList = new List<base_mdz_info>();
            }

            base_mdz_info baseMdzInfo = null;
            foreach (var dic in paramList)
            {
                // Matching is done in three steps: first by server web id; then by a local record
                // not yet linked to the server (i_web_id 0) with the same v_id; otherwise a new
                // record is created. For example, web_id 12 with id "A1" and no record holding 12
                // claims a local record with i_web_id 0 and v_id "A1", which then gets i_web_id
                // 12.
                baseMdzInfo = mdzInfoSetModelList.FirstOrDefault(v => v.i_web_id == WebSystemManager.getDicValue(dic, "web_id").ConvertStringToInt());
                if (baseMdzInfo == null)
                {
                    baseMdzInfo = mdzInfoSetModelList.FirstOrDefault(v => v.i_web_id == 0 && v.v_id == WebSystemManager.getDicValue(dic, "id"));
                }
                if (baseMdzInfo == null)
                {
                    baseMdzInfo = new base_mdz_info();
                }
                // All synced fields are overwritten on matched records too, so the incoming
                // payload fully replaces the local values.
                baseMdzInfo.i_web_id = WebSystemManager.getDicValue(dic, "web_id").ConvertStringToInt();
                baseMdzInfo.v_id = WebSystemManager.getDicValue(dic, "id");
                baseMdzInfo.v_ip_address = WebSystemManager.getDicValue(dic, "ip_address");
                baseMdzInfo.i_port = WebSystemManager.getDicValue(dic, "port").ConvertStringToInt();
                baseMdzInfo.v_remark = WebSystemManager.getDicValue(dic, "remark");
                baseMdzInfo.i_version = WebSystemManager.getDicValue(dic, "version").ConvertStringToInt();
                // A positive pk means the record came from storage and is updated in place. A new
                // object still has the default pk and is inserted. Inserted records are not added
                // to mdzInfoSetModelList.
                if (baseMdzInfo.pk > 0)
                {
                    AccessGateManager.Instance.UpdateMdzInfoSet(baseMdzInfo);
                }
                else
                {
                    AccessGateManager.Instance.AddMdzInfoSet(baseMdzInfo);
                }
            }
        }

        /// <summary>
        /// 删除设备数据
        /// </summary>
        /// <param name="dataString"></param>
        public static void deleteMDZ(string dataString)
        {
            // Each DeleteMDZ carries the server id as a string. It is compared with the local
            // i_web_id, not with the local pk.
            List<DeleteMDZ> paramList = JsonHelper.FromJson<List<DeleteMDZ>>(dataString);
            List<base_mdz_info> mdzInfoSetModelList = null;
            base_mdz_info baseMdzInfo = null;

            if (paramList == null || paramList.Count == 0)
            {
                return;
            }
            mdzInfoSetModelList = AccessGateManager.Instance.GetMdzInfoSetModelList();
            if (mdzInfoSetModelList == null || mdzInfoSetModelList.Count == 0)
            {
                mdzInfoSetModelList = new List<base_mdz_info>();
            }

            foreach (var cmd in paramList)
            {
                // Ids with no matching local record are skipped silently. Only the first record
                // with that web id is deleted, by its local pk.
                baseMdzInfo = mdzInfoSetModelList.FirstOrDefault(v => v.i_web_id == cmd.id.ConvertStringToInt());
                if (baseMdzInfo != null)
                {
                    AccessGateManager.Instance.DeleteMdzInfoSet(baseMdzInfo.pk);
                }
            }
        }

        /// <summary>
        /// 更新设备门数据
        /// </summary>
        /// <param name="dataString"></param>
        public static void updateMDZUDoor(string dataString)
        {
            // Each entry describes one door. controller_web_id names the owning controller, and
            // door_id with door_flag identify the door on that controller.
            var o = JsonHelper.FromJson<List<Dictionary<string, object>>>(dataString);
            if (o == null || o.Count == 0)
            {
                return;
            }

            List<base_mdz_info> mdzInfoSetModelList = AccessGateManager.Instance.GetMdzInfoSetModelList();
            if (mdzInfoSetModelList == null || mdzInfoSetModelList.Count == 0)
            {
                mdzInfoSetModelList = new List<base_mdz_info>();
            }

            // Door records are loaded once per call and searched in memory. Records inserted
            // during this call are not added back to this list.
            List<base_mdz_device_info> mdzDeviceInfoSetModelList = AccessGateManager.Instance.GetMdzInfoDeviceSetToInfoModelList();
            if (mdzDeviceInfoSetModelList == null || mdzDeviceInfoSetModelList.Count == 0)
            {
                mdzDeviceInfoSetModelList = new List<base_mdz_device_info>();
            }

            base_mdz_device_info mdzDeviceInfo = null;
            base_mdz_info mdzInfo = null;
            foreach (var dicOne in o)
            {
                mdzInfo = mdzInfoSetModelList.FirstOrDefault(v =>
                    v.i_web_id == WebSystemManager.getDicValue(dicOne, "controller_web_id").ConvertStringToInt());
                // A door whose controller is not stored locally cannot be linked to a parent pk,
                // so the entry is skipped, not saved orphaned.
                if (mdzInfo == null)
                {
                    continue;
                }

                // Lookups are always limited to the parent controller's pk. The first try matches
                // the door's server web id.
                mdzDeviceInfo = mdzDeviceInfoSetModelList.FirstOrDefault(v => v.i_mdz_info_pk == mdzInfo.pk
                    && v.i_web_id == WebSystemManager.getDicValue(dicOne, "web_id").ConvertStringToInt());
                if (mdzDeviceInfo == null)
                {
                    // Fallback for a door created locally and not yet synced (i_web_id 0). It is
                    // identified by door number and door flag under the same controller, and then
                    // adopts the server web id below.
                    mdzDeviceInfo = mdzDeviceInfoSetModelList.FirstOrDefault(v => v.i_mdz_info_pk == mdzInfo.pk
                        && v.i_web_id == 0
                        && v.v_no == WebSystemManager.getDicValue(dicOne, "door_id")
                        && v.i_door_flag == WebSystemManager.getDicValue(dicOne, "door_flag").ConvertStringToInt());
                }
                if (mdzDeviceInfo == null)
                {
                    mdzDeviceInfo = new base_mdz_device_info();
                }
                // create_time1 is a numeric timestamp string converted through
                // HttpRequestManager.LongTimeStampToDateTime. The creation time is overwritten on
                // updates as well as on inserts.
                mdzDeviceInfo.t_create_time = HttpRequestManager.LongTimeStampToDateTime(WebSystemManager.getDicValue(dicOne, "create_time1").ConvertStringTolong());
                mdzDeviceInfo.i_web_id = WebSystemManager.getDicValue(dicOne, "web_id").ConvertStringToInt();
                mdzDeviceInfo.i_door_flag = WebSystemManager.getDicValue(dicOne, "door_flag").ConvertStringToInt();
                mdzDeviceInfo.v_no = WebSystemManager.getDicValue(dicOne, "door_id");
                // The parent link always points to the local pk of the controller found above,
                // never to the server controller id.
                mdzDeviceInfo.i_mdz_info_pk = mdzInfo.pk;
                mdzDeviceInfo.i_version = WebSystemManager.getDicValue(dicOne, "version").ConvertStringToInt();

                // Same upsert rule as for controllers: a positive pk means update, otherwise
                // insert.
                if (mdzDeviceInfo.pk > 0)
                {
                    AccessGateManager.Instance.UpdateMdzInfoDeviceSet(mdzDeviceInfo);
                }
                else
                {
                    AccessGateManager.Instance.AddMdzInfoDeviceSet(mdzDeviceInfo);
                }
            }
        }

        /// <summary>
        /// Deletes door records whose local i_web_id matches a server id in the payload. Unknown
        /// ids are ignored, and each matched record is deleted by its local pk.
        /// </summary>
        public static void deleteMDZDoor(string dataString)
        {
            List<DeleteMDZ> paramList = JsonHelper.FromJson<List<DeleteMDZ>>(dataString);
            List<base_mdz_device_info> mdzDeviceInfoSetModelList = null;
            base_mdz_device_info mdzDeviceInfo = null;


            if (paramList == null || paramList.Count == 0)
            {
                return;
            }
            mdzDeviceInfoSetModelList = AccessGateManager.Instance.GetMdzInfoDeviceSetToInfoModelList();
            if (mdzDeviceInfoSetModelList == null || mdzDeviceInfoSetModelList.Count == 0)
            {
                mdzDeviceInfoSetModelList = new List<base_mdz_device_info>();
            }

            foreach (var dic in paramList)
            {
                mdzDeviceInfo = mdzDeviceInfoSetModelList.FirstOrDefault(v => v.i_web_id == dic.id.ConvertStringToInt());
                if (mdzDeviceInfo != null)
                {
                    AccessGateManager.Instance.DeleteMdzInfoDeviceSet(mdzDeviceInfo.pk);
                }
            }
        }
        #endregion

        #region 外部数据更新
        #region 初始化系统数据   
        /// <summary>
        /// 初始化系统数据
        /// </summary>
        /// <param name="dataString"></param>
        public static void initializationSystemData(string dataString)
        {
            // Each InitSystemParam pairs a code naming a data area with a condition that limits
            // what is purged for that area.
            List<InitSystemParam> paramList = JsonHelper.FromJson<List<InitSystemParam>>(dataString);
            if (paramList == null || paramList.Count == 0)
            {
                return;
            }

            // tableNames collects tables for a single batch re-initialisation after the loop.
            // Duplicates are possible if one code appears twice in the payload. tableNameList is
            // passed by ref to InitDataBaseFormTable.
            List<string> tableNames = new List<string>();
            List<string> tableNameList = new List<string>();
            foreach (var dic in paramList)
            {

                // Codes are compared by their 32-bit FNV-1a hash, not as strings. Cases that only
                // break are recognised codes with no local action here. Codes matching no case
                // fall to default and are ignored. Routines called from cases run right away
                // inside the loop, in payload order, before the batched table clear.
                switch (GetCodeHash(dic.code))
                {
                    case 2578732490:
                        tableNames.Add("biz_arear_out_record_info");
                        tableNames.Add("biz_area_in_point_info");
                        break;
                    case 1414074499:
                        tableNames.Add("biz_area_out_point_info");
                        break;
                    case 4050328826:
                        tableNames.Add("biz_charge_record_info");
                        break;
                    case 3458526317:
                        tableNames.Add("biz_charge_terminal_status_info");
                        break;
                    case 3229852222:
                        break;

                    case 2087213115:
                        tableNames.Add("biz_controller_o_c_r_info");
                        break;

                    case 1859367043:
                        // Member types take their keep/remove list from condition.relationList
                        // instead of a time or mode filter.
                        initMemType(dic.condition.relationList);
                        break;

                    case 4067253540:
                        // The second argument picks which one of six record categories
                        // InitMemRecord clears. The same routine handles several codes with
                        // different numbers.
                        InitMemRecord(dic.condition, 2);
                        break;

                    case 1397296880:
                        tableNames.Add("biz_daily_status_info");
                        break;

                    case 2113467693:
                        tableNames.Add("biz_device_capture_info");
                        break;

                    case 275689471:
                        // The same commission routine serves several codes, told apart only by the
                        // type number passed on to EmployeeManager.initEmployeeCommission.
                        initEmpCommission(dic.condition, 0);
                        break;

                    case 372436377:
                        break;
                    case 338881139:
                        break;
                    case 3196296984:
                        break;
                    case 3424971079:
                        tableNames.Add("me_record");
                        break;
                    case 1606238700:
                        initBusinessData(dic.condition);
                        break;
                    case 2012801979:
                        tableNames.Add("mem_recharge_settle");
                        break;
                    case 4016773588:
                        InitMemRecord(dic.condition, 1);
                        break;
                    case 322103520:
                        break;
                    case 2063134836:
                        tableNames.Add("biz_device_info");
                        break;
                    case 191801376:
                        initEmpCommission(dic.condition, 3);
                        break;
                    case 3949663112:
                        break;
                    case 102589498:
                        break;
                    case 2640576162:
                        break;
                    case 2561954871:
                        break;
                    case 4067106445:
                        break;
                    case 85811879:
                        break;
                    case 208578995:
                        break;
                    case 225356614:
                        initEmpCommission(dic.condition, 1);
                        break;
                    case 242134233:
                        initEmpCommission(dic.condition, 2);
                        break;
                    case 258911852:
                        break;
                    case 309244709:
                        initEmpData(dic.condition);
                        break;
                    case 393279899:
                        break;
                    case 426688042:
                        initEmpCommission(dic.condition, 4);
                        break;
                    case 443465661:
                        break;
                    case 1385760526:
                        tableNames.Add("biz_elec_lock_car_number_info");
                        tableNames.Add("biz_elec_lock_charge_type_info");
                        tableNames.Add("op_revenue_info");
                        break;
                    case 1419315764:
                        break;
                    case 1436093383:
                        break;
                    case 1447629737:
                        tableNames.Add("mem_car_info");
                        break;
                    case 1469648621:
                        break;
                    case 1497962594:
                        tableNames.Add("mem_card_buildup");
                        break;
                    case 2070435496:
                        tableNames.Add("base_dis_rule_discount_info");
                        break;
                    case 2096690074:
                        tableNames.Add("mem_data");
                        break;
                    case 2103990734:
                        tableNames.Add("mem_type");
                        break;
                    case 2478066776:
                        tableNames.Add("mem_file");
                        break;
                    case 2595510109:
                        tableNames.Add("mem_file_fiv");
                        break;
                    case 2747578384:
                        break;
                    case 2797911241:
                        break;
                    case 3246629841:
                        break;
                    case 3341082984:
                        tableNames.Add("mem_help");
                        break;
                    case 3357860603:
                        tableNames.Add("mem_help_detail");
                        break;
                    case 3441748698:
                        tableNames.Add("mem_help_title");
                        break;
                    case 3966440731:
                        tableNames.Add("mem_help_title_other");
                        break;
                    case 3983218350:
                        initMemberData(dic.condition);
                        break;
                    case 3999995969:
                        InitMemRecord(dic.condition, 5);
                        break;
                    case 4033551207:
                        InitMemRecord(dic.condition, 6);
                        break;
                    case 4084031159:
                        InitMemRecord(dic.condition, 3);
                        break;
                    case 4117586397:
                        InitMemRecord(dic.condition, 4);
                        break;
                    default:
                        break;
                }
            }

            // Runs once after all codes are processed, so table clears from every code in the
            // payload happen together, after any targeted purges.
            GarviTro.BLL.SystemManagement.SystemDataManager.Instance.InitDataBaseFormTable(tableNames, ref tableNameList);

            // The rewind is done before getWebUpdateDataVersion, so the next data pull starts from
            // the earlier date.
            APIGetUpdateData.startDate = APIGetUpdateData.startDate.AddHours(-7);//初始化后推7个小时再进行拉取

            APIGetUpdateData.getWebUpdateDataVersion();
        }

        /// <summary>
        /// 计算编码的哈希值
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static uint GetCodeHash(string text)
        {
            // A null code hashes to 0. A non-null code, even an empty one, starts from the FNV
            // offset basis 2166136261, so "" and null give different hashes.
            uint hash = 0;
            if (text != null)
            {
                hash = 2166136261u;
                for (int i = 0; i < text.Length; i++)
                {
                    // FNV-1a step: XOR in the whole 16-bit UTF-16 char, then multiply by the FNV
                    // prime. The product wraps modulo 2^32, since C# arithmetic is unchecked by
                    // default. Example: "a" (97) gives 0x811C9DC5 ^ 0x61 = 0x811C9DA4, and times
                    // 16777619 that becomes 3826002220 (0xE40C292C).
                    hash = (text[i] ^ hash) * 16777619u;
                }
            }
            return hash;
        }

        /// <summary>
        /// 初始化监控记录
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="type"></param>
        public static void InitMemRecord(InitSystemConditionParam condition, int type)
        {
            // A null condition does nothing, so a code without a condition clears no records.
            if (condition == null)
            {
                return;
            }

            bool isAllTime = false;
            // Only "0" means clear all records of the category. Every other value, including null,
            // falls through to the time-range delete.
            if (condition.modelType == "0")
            {
                isAllTime = true;
            }
            if (isAllTime)
            {
                // Exactly one of the six flags is true for type 1 to 6. For example, type 3 passes
                // (false, false, true, false, false, false). Any other type passes all false.
                SystemDataManager.Instance.DeleteMemRecord(type == 1, type == 2, type == 3, type == 4, type == 5, type == 6);
            }
            else
            {
                // start and end are numeric timestamp strings. Unlike initBusinessData, they are
                // not checked for empty values before conversion.
                DateTime startTime = HttpRequestManager.LongTimeStampToDateTime(condition.start.ConvertStringTolong());
                DateTime endTime = HttpRequestManager.LongTimeStampToDateTime(condition.end.ConvertStringTolong());
                SystemDataManager.Instance.DeleteMemRecord(startTime, endTime, type == 1, type == 2, type == 3, type == 4, type == 5, type == 6);
            }
        }

        /// <summary>
        /// 初始化基础数据
        /// </summary>
        /// <param name="relationList"></param>
        public static void initMemType(List<InitSystemRelationParam> relationList)
        {
            // The whole routine is wrapped so a failure is only logged. Changes made before the
            // exception stay in place.
            try
            {
                if (relationList == null || relationList.Count == 0)
                {
                    return;
                }

                // The returned list is the working set. Types kept by the relation list are taken
                // out of it, and whatever is left is deleted afterwards.
                List<mem_type> oldMemType = MemberProfileManager.Instance.GetAllAndDeleteLxModelList();
                if (oldMemType == null)
                {
                    return;
                }

                string msg = string.Format("系统启动初始化，检测到会员类型数据！", new object[0]);
                SystemLogger.InsertLoggerToSystem("系统操作日志", msg, 0);
                mem_type type = null;
                foreach (var relation in relationList)
                {
                    // Relations are matched to stored types by v_no. Relations naming an unknown
                    // type are ignored.
                    type = oldMemType.FirstOrDefault(o => o.v_no == relation.no);
                    if (type == null)
                    {
                        continue;
                    }

                    // remove "0" marks the type with i_delete = 1, saves it through lxUpdate, and
                    // takes it out of oldMemType so the DeleteType loop below spares it.
                    if (relation.remove == "0")
                    {
                        oldMemType.Remove(type);
                        type.i_delete = 1;
                        MemberProfileManager.Instance.lxUpdate(type);

                        msg = string.Format("系统启动初始化，删除会员类型：{0}，编号：{1}！", type.v_name, type.v_no);
                        SystemLogger.InsertLoggerToSystem("系统操作日志", msg, 0);
                    }
                }

                //多余的全部删除
                foreach (var mem in oldMemType)
                {
                    // This reaches every stored type not matched by a relation with remove "0".
                    // Unmatched types and those with any other remove value are both deleted by
                    // number.
                    MemberProfileManager.Instance.DeleteType(mem.v_no);
                }

                List<string> noList = new List<string>();
                noList.Add("base_member_management_info");

                List<string> arrayList = new List<string>();
                msg = string.Format("会员类型数据检测成功！", new object[0]);
                SystemLogger.InsertLoggerToSystem("系统操作日志", msg, 0);

                // After the types change, the base_member_management_info table is re-initialised
                // through the same batch routine used for table codes.
                SystemDataManager.Instance.InitDataBaseFormTable(noList, ref arrayList);

            }
            catch (Exception err)
            {
                LogHelper.WriteDebugLog(typeof(ZenrarenMQDataManager), "会员类型初始化错误" + err.Message);
                string msg = string.Format("系统启动初始化，会员类型数据发生错误！", new object[0]);
                SystemLogger.InsertLoggerToSystem("系统操作日志", msg, 0);
            }
        }

        /// <summary>
        /// 初始化业务数据
        /// </summary>
        /// <param name="condition"></param>
        public static void initBusinessData(InitSystemConditionParam condition)
        {
            if (condition == null)
            {
                return;
            }
            DateTime startTime;
            DateTime endTime;
            bool isAllTime = false;
            // modelType "0" means every record. Only "1" is handled as a date range, and any other
            // value returns without change.
            if (condition.modelType == "0")
            {
                isAllTime = true;
            }

            bool out1 = false;
            // commission "1" is passed on to both delete calls as their extra flag. Any other
            // value passes false.
            if (condition.commission == "1")
            {
                out1 = true;
            }

            if (isAllTime)
            {
                SystemDataManager.Instance.DeleteAllBllData(out1);
                return;
            }

            if (condition.modelType != "1")
            {
                return;
            }

            // A date-range purge needs both bounds. If either is missing or empty, nothing is
            // deleted.
            if (string.IsNullOrEmpty(condition.start) || string.IsNullOrEmpty(condition.end))
            {
                return;
            }

            startTime = HttpRequestManager.LongTimeStampToDateTime(condition.start.ConvertStringTolong());
            endTime = HttpRequestManager.LongTimeStampToDateTime(condition.end.ConvertStringTolong());

            SystemDataManager.Instance.DeleteBllDataByDate(startTime, endTime, out1);
        }

        /// <summary>
        /// 初始化会员数据
        /// </summary>
        /// <param name="condition"></param>
        public static void initMemberData(InitSystemConditionParam condition)
        {
            if (condition == null)
            {
                return;
            }

            DateTime startTime;
            DateTime endTime;

            // Each mode picks a set of members and deletes them one at a time by member number and
            // card number. An unknown modelType deletes nothing.
            switch (condition.modelType)
            {
                case "0"://按全部
                    List<mem_data> mem_data = MemberProfileManager.Instance.getAllZLList();
                    if (mem_data != null && mem_data.Count > 0)
                    {
                        foreach (var o in mem_data)
                        {
                            MemberProfileManager.Instance.zlDeleteByNo(o.v_no, o.v_card_no);
                        }
                    }
                    break;
                case "1"://按时间
                    if (string.IsNullOrEmpty(condition.start) || string.IsNullOrEmpty(condition.end))
                    {
                        // Missing bounds end the method without deleting, like in
                        // initBusinessData.
                        return;
                    }
                    startTime = HttpRequestManager.LongTimeStampToDateTime(condition.start.ConvertStringTolong());
                    endTime = HttpRequestManager.LongTimeStampToDateTime(condition.end.ConvertStringTolong());
                    List<mem_data> mem_data4 = MemberProfileManager.Instance.getMemberListByCreateDate(startTime, endTime);
                    if (mem_data4 != null && mem_data4.Count > 0)
                    {
                        foreach (var o in mem_data4)
                        {
                            MemberProfileManager.Instance.zlDeleteByNo(o.v_no, o.v_card_no);
                        }
                    }
                    break;
                case "2":
                    // Mode "2" selects members by the member-type number in condition.modelNo.
                    List<mem_data> mem_data1 = MemberProfileManager.Instance.getMemberListByMemberTypeNo(condition.modelNo);
                    if (mem_data1 != null && mem_data1.Count > 0)
                    {
                        foreach (var o in mem_data1)
                        {
                            MemberProfileManager.Instance.zlDeleteByNo(o.v_no, o.v_card_no);
                        }
                    }
                    break;
                case "3":
                    // Mode "3" parses condition.money as a decimal and selects members through
                    // getMemberListByBalance.
                    List<mem_data> mem_data2 = MemberProfileManager.Instance.getMemberListByBalance(condition.money.ConvertStringToDecimal());
                    if (mem_data2 != null && mem_data2.Count > 0)
                    {
                        foreach (var o in mem_data2)
                        {
                            MemberProfileManager.Instance.zlDeleteByNo(o.v_no, o.v_card_no);
                        }
                    }
                    break;
                case "4":
                    // Mode "4" parses condition.value as a decimal and selects members through
                    // getMemberListByJiFen.
                    List<mem_data> mem_data3 = MemberProfileManager.Instance.getMemberListByJiFen(condition.value.ConvertStringToDecimal());
                    if (mem_data3 != null && mem_data3.Count > 0)
                    {
                        foreach (var o in mem_data3)
                        {
                            MemberProfileManager.Instance.zlDeleteByNo(o.v_no, o.v_card_no);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 初始化员工数据
        /// </summary>
        /// <param name="condition"></param>
        public static void initEmpData(InitSystemConditionParam condition)
        {
            if (condition == null)
            {
                return;
            }

            // The current employee list is loaded before the switch and is needed to turn numbers
            // into records. If it is null, the method returns even for mode "0".
            List<emp_staff_info> oldEmpList = EmployeeManager.Instance.GetEmployeeAllInfoModelList();
            if (oldEmpList == null)
            {
                return;
            }

            switch (condition.modelType)
            {
                case "0": //按全部
                    // Mode "0" passes null instead of a list of employees to
                    // EmployeeManager.InitEmployeeInfoModelList.
                    EmployeeManager.Instance.InitEmployeeInfoModelList(null);
                    break;
                case "6": //按选择
                    List<emp_staff_info> delList = new List<emp_staff_info>();
                    // Mode "6" resolves each employee number in condition.noList against the
                    // stored list. Unknown numbers are skipped, and duplicates in noList add the
                    // same record twice.
                    foreach (var no in condition.noList)
                    {
                        emp_staff_info delete = oldEmpList.FirstOrDefault(o => o.v_no == no);
                        if (delete != null)
                        {
                            delList.Add(delete);
                        }
                    }

                    // If no number resolved, InitEmployeeInfoModelList is not called at all,
                    // instead of being called with an empty list.
                    if (delList.Count > 0)
                    {
                        EmployeeManager.Instance.InitEmployeeInfoModelList(delList);
                    }
                    break;
            }
        }

        /// <summary>
        /// 初始化员工提成
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="type"></param>
        public static void initEmpCommission(InitSystemConditionParam condition, int type)
        {
            if (condition == null)
            {
                return;
            }

            List<emp_staff_info> oldEmpList = EmployeeManager.Instance.GetEmployeeAllInfoModelList();
            if (oldEmpList == null)
            {
                return;
            }

            // The default window runs from 2010-01-01 to fifty years after now. It applies
            // whenever a mode gives no bound, and mode "0" always uses it.
            DateTime startTime = "2010-01-01".ConvertStringToDateTime();
            DateTime endTime = DateTime.Now.AddYears(50);
            switch (condition.modelType)
            {
                case "0":
                    EmployeeManager.Instance.initEmployeeCommission(null, type, startTime, endTime);
                    break;

                // Mode "1" replaces each bound only when supplied. For example, a start with no
                // end runs from that start to now plus fifty years, for all employees.
                case "1":
                    if (!string.IsNullOrEmpty(condition.start))
                        startTime = HttpRequestManager.LongTimeStampToDateTime(condition.start.ConvertStringTolong());
                    if (!string.IsNullOrEmpty(condition.end))
                        endTime = HttpRequestManager.LongTimeStampToDateTime(condition.end.ConvertStringTolong());
                    EmployeeManager.Instance.initEmployeeCommission(null, type, startTime, endTime);
                    break;
                // Mode "6" limits the action to the listed employees but keeps the default time
                // window, even if start and end are supplied.
                case "6":
                    {
                        List<emp_staff_info> delList = new List<emp_staff_info>();
                        foreach (var no in condition.noList)
                        {
                            emp_staff_info delete = oldEmpList.FirstOrDefault(o => o.v_no == no);
                            if (delete != null)
                            {
                                delList.Add(delete);
                            }
                        }

                        if (delList.Count > 0)
                        {
                            EmployeeManager.Instance.initEmployeeCommission(delList, type, startTime, endTime);
                        }
                    }
                    break;
                // Mode "9" combines modes "1" and "6": supplied bounds narrow the window, and a
                // non-empty number list narrows the employees. A null or empty list applies the
                // call to all employees (null list).
                case "9":
                    if (!string.IsNullOrEmpty(condition.start))
                        startTime = HttpRequestManager.LongTimeStampToDateTime(condition.start.ConvertStringTolong());
                    if (!string.IsNullOrEmpty(condition.end))
                        endTime = HttpRequestManager.LongTimeStampToDateTime(condition.end.ConvertStringTolong());
                    if (condition.noList == null || condition.noList.Count == 0)
                    {
                        EmployeeManager.Instance.initEmployeeCommission(null, type, startTime, endTime);
                    }
                    else
                    {
                        List<emp_staff_info> delList = new List<emp_staff_info>();
                        foreach (var no in condition.noList)
                        {
                            emp_staff_info delete = oldEmpList.FirstOrDefault(o => o.v_no == no);
                            if (delete != null)
                            {
                                delList.Add(delete);
                            }
                        }

                        // As in mode "6", no call is made when none of the listed numbers match a
                        // stored employee.
                        if (delList.Count > 0)
                        {
                            EmployeeManager.Instance.initEmployeeCommission(delList, type, startTime, endTime);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion		
        #endregion

    }
}
