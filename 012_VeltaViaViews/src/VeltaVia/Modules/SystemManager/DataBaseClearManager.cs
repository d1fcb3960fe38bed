/*
 * Turns a list of short table keys into the database table names they map to and returns those
 * names as a JSON string. Callers reach one shared instance through Instance and call GetTableList
 * on it. GetTableList walks the keys in input order and maps each recognised key through a switch.
 * Unrecognised keys are dropped without error. The resulting names are stored under a single
 * "tables" entry and serialised by JsonHelper. Apart from the cached instance, nothing is kept
 * between calls, so repeated calls with the same input give the same output.
 */
using System.Collections.Generic;
using System.Data.Common;
using QuaviNex.Common;
using System.Linq;
using QuaviNex;
using ElmeVia;
using System.IO.Compression;

namespace VeltaVia.Modules.SystemManager
{
    /// <summary>
    /// Has no instance fields, so the shared instance only serves as an entry point for the lookup
    /// and carries no per-caller data.
    /// </summary>
    public class DataBaseClearManager
    {

        /// <summary>
        /// Holds the one instance handed out by Instance. It stays null until the getter is first
        /// read and is never reset afterwards.
        /// </summary>
        private static DataBaseClearManager _instance = null;
        /// <summary>
        /// Creates the instance lazily on first access and then keeps returning that same object
        /// for the life of the process.
        /// </summary>
        public static DataBaseClearManager Instance
        {
            get
            {
                // Only the first read finds the field null and constructs the object. Every later
                // read skips this branch and returns the cached reference.
                if (_instance == null)
                {
                    _instance = new DataBaseClearManager();
                }
                return _instance;
            }
        }
        /// <summary>
        /// Maps each key in list to its table name and returns {"tables": [...]} as text produced
        /// by JsonHelper. For example, ["base_user", "bus_approvechange", "foo"] yields the names
        /// "t_base_user" and "t_bus_specialaccess", and "foo" is skipped. An empty list gives an
        /// empty "tables" array. A null list fails at the foreach before anything is returned.
        /// </summary>
        public string GetTableList(List<string> list)
        {
            // Collects the output names in the same order as their keys appear in the input.
            // Duplicate keys are not merged, so a key given twice produces its table name twice.
            List<string> names = new List<string>();
            // Each key is handled on its own. One unknown or misspelt key does not stop the
            // remaining keys from being mapped.
            foreach (var item in list)
            {
                // Matching is exact and case-sensitive, because a C# switch on a string compares
                // ordinally. A key that matches no case, including a null entry, falls out of the
                // switch with nothing added, since there is no default branch.
                switch (item)
                {
                    // Most cases simply prefix the key with "t_". A few map to a differently named
                    // table, so a new key cannot be assumed to follow the prefix rule; it needs
                    // its own case here.
                    case "base_cardstatus":
                        names.Add("t_base_cardstatus");
                        break;
                    case "base_area":
                        names.Add("t_base_area");
                        break;
                    case "base_device":
                        names.Add("t_base_device");
                        break;
                    case "base_department":
                        names.Add("t_base_department");
                        break;
                    case "base_glavariable":
                        names.Add("t_base_glavariable");
                        break;
                    case "base_menuauthority":
                        names.Add("t_base_menuauthority");
                        break;
                    case "base_persondepartment":
                        names.Add("t_base_persondepartment");
                        break;
                    case "base_person":
                        names.Add("t_base_person");
                        break;
                    case "base_policevideosource":
                        names.Add("t_base_policevideosource");
                        break;
                    case "base_relation":
                        names.Add("t_base_relation");
                        break;
                    case "base_roleauthority":
                        names.Add("t_base_roleauthority");
                        break;
                    case "base_role":
                        names.Add("t_base_role");
                        break;
                    case "base_user":
                        names.Add("t_base_user");
                        break;
                    // Here the key and table name differ beyond the prefix.
                    // "base_sourcevideosource" resolves to "t_base_videosource", not
                    // "t_base_sourcevideosource".
                    case "base_sourcevideosource":
                        names.Add("t_base_videosource");
                        break;
                    case "base_weavariable":
                        names.Add("t_base_weavariable");
                        break;
                    case "base_workpoint":
                        names.Add("t_base_workpoint");
                        break;
                    // This key does not follow the prefix rule. "bus_approvechange" resolves to
                    // "t_bus_specialaccess".
                    case "bus_approvechange":
                        names.Add("t_bus_specialaccess");
                        break;
                    case "bus_caseclue":
                        names.Add("t_bus_caseclue");
                        break;
                    case "bus_casefilebed":
                        names.Add("t_bus_casefilebed");
                        break;
                    case "bus_casefile":
                        names.Add("t_bus_casefile");
                        break;
                    case "bus_caseparty":
                        names.Add("t_bus_caseparty");
                        break;
                    case "bus_card_d":
                        names.Add("t_bus_card_d");
                        break;
                    case "bus_card_ds":
                        names.Add("t_bus_card_ds");
                        break;
                    case "bus_card_ss":
                        names.Add("t_bus_card_ss");
                        break;
                    case "bus_card_ss_d":
                        names.Add("t_bus_card_ss_d");
                        break;
                    case "bus_card":
                        names.Add("t_bus_card");
                        break;
                    case "bus_caretakingmain":
                        names.Add("t_bus_caretakingmain");
                        break;
                    case "bus_caretakingslave":
                        names.Add("t_bus_caretakingslave");
                        break;
                    // This key also maps to an unrelated table name. "bus_inmateinout" resolves to
                    // "t_bus_grantrecord".
                    case "bus_inmateinout":
                        names.Add("t_bus_grantrecord");
                        break;
                    case "bus_killimages":
                        names.Add("t_bus_killimages");
                        break;
                    case "bus_killrecord":
                        names.Add("t_bus_killrecord");
                        break;
                    case "bus_killtelephone":
                        names.Add("t_bus_killtelephone");
                        break;
                    case "bus_lockoperate":
                        names.Add("t_bus_lockoperate");
                        break;
                    case "bus_lockoperatesub":
                        names.Add("t_bus_lockoperatesub");
                        break;
                    case "bus_medical":
                        names.Add("t_bus_medical");
                        break;
                    case "bus_mediumchange":
                        names.Add("t_bus_mediumchange");
                        break;
                    case "bus_mediumin":
                        names.Add("t_bus_mediumin");
                        break;
                    case "bus_mediumtransport":
                        names.Add("t_bus_mediumtransport");
                        break;
                    case "bus_mobilepolicemedical":
                        names.Add("t_bus_mobilepolicemedical");
                        break;
                    case "bus_mobilepolicetransfer":
                        names.Add("t_bus_mobilepolicetransfer");
                        break;
                    case "bus_mobilepolicevideo":
                        names.Add("t_bus_mobilepolicevideo");
                        break;
                    case "bus_pop":
                        names.Add("t_bus_pop");
                        break;
                    case "bus_prisonerinmemory":
                        names.Add("t_bus_prisonerinmemory");
                        break;
                    case "bus_prisoner":
                        names.Add("t_bus_prisoner");
                        break;
                    case "bus_prisonerxx":
                        names.Add("t_bus_prisonerxx");
                        break;
                    case "bus_shutdownstate":
                        names.Add("t_bus_shutdownstate");
                        break;
                    case "bus_stateoperate":
                        names.Add("t_bus_stateoperate");
                        break;
                    case "bus_stateoperatesub":
                        names.Add("t_bus_stateoperatesub");
                        break;
                    case "bus_tally_main":
                        names.Add("t_bus_tally_main");
                        break;
                    case "bus_tally_slave":
                        names.Add("t_bus_tally_slave");
                        break;
                    case "bus_transferpoint":
                        names.Add("t_bus_transferpoint");
                        break;
                    case "bus_weaponoperate":
                        names.Add("t_bus_weaponoperate");
                        break;
                    case "bus_weaponoperatesub":
                        names.Add("t_bus_weaponoperatesub");
                        break;
                    // Case order has no effect on the result. This base_ key sits among the bus_
                    // keys and still resolves the same way.
                    case "base_deviceonline":
                        names.Add("t_base_deviceonline");
                        break;
                    case "bus_policeoperaterecord":
                        names.Add("t_bus_policeoperaterecord");
                        break;
                    case "bus_livealarm":
                        names.Add("t_bus_livealarm");
                        break;
                    case "base_video_prerecord":
                        names.Add("t_base_video_prerecord");
                        break;
                    // Because matching is case-sensitive, only the exact spelling "bus_Deterrent"
                    // with a capital D is accepted. "bus_deterrent" in lower case is dropped,
                    // while the similar key "bus_deterrentdevice" on the next case is matched in
                    // lower case.
                    case "bus_Deterrent":
                        names.Add("t_bus_Deterrent");
                        break;
                    case "bus_deterrentdevice":
                        names.Add("t_bus_deterrentdevice");
                        break;
                    case "base_operationlog":
                        names.Add("t_base_operationlog");
                        break;
                    case "bus_huijianjiankong":
                        names.Add("t_bus_huijianjiankong");
                        break;
                    case "bus_heyujiankong":
                        names.Add("t_bus_heyujiankong");
                        break;
                    case "bus_suspectinoutrecord":
                        names.Add("t_bus_suspectinoutrecord");//犯罪嫌疑人临时出入下官
                        break;
                    case "bus_cellcallrecord":
                        names.Add("t_bus_cellcallrecord");//监室点名日志
                        break;
                    case "bus_permissionrecord":
                        names.Add("t_bus_permissionrecord");//监室外出申请
                        break;
                    case "bus_upgradelog":
                        names.Add("t_bus_upgradelog");//系统升级日志
                        break;
                    case "base_location":
                        names.Add("t_base_location");//人员定位信息
                        break;
                    case "base_locationlog":
                        names.Add("t_base_locationlog");//人员定位日志
                        break;
                    case "bus_courtcode":
                        names.Add("t_bus_courtcode");//法院代码表
                        break;
                    case "bus_prokuraturecode":
                        names.Add("t_bus_prokuraturecode");//检察院代码表
                        break;
                    case "bus_casetype":
                        names.Add("t_bus_casetype");//案件类型表
                        break;
                    case "bus_customcode":
                        names.Add("t_bus_customcode");//自定义代码表
                        break;
                    case "bus_aigrouptype":
                        names.Add("t_bus_aigrouptype");
                        break;
                    case "bus_aiperson":
                        names.Add("t_bus_aiperson");
                        break;
                    case "base_sys_info_reminder":
                        names.Add("t_base_sys_info_reminder");//系统信息提醒表
                        break;
                    case "bus_test":
                        names.Add("t_bus_test");//测试
                        break;
                    case "bus_app_alarm":
                        names.Add("t_bus_app_alarm");//安卓app预警记录
                        break;
                    case "bus_inmaterehabilitation":
                        names.Add("t_bus_inmaterehabilitation");//罪犯回归信息表
                        break;
                    case "bus_ecg_data":
                        names.Add("t_bus_ecg_data");//罪犯心电数据修复表
                        break;
                    case "bus_utrasound":
                        names.Add("t_bus_utrasound");//超声手持设备话频
                        break;
                    case "bus_xcjsinfo":
                        names.Add("t_bus_xcjsinfo");//讯查警示设备检测数据
                        break;
                    case "base_alarminfocenter":
                        names.Add("t_base_alarminfocenter");//报警信息定制
                        break;
                }
            }
            // Wraps the names in a dictionary so the JSON output is an object with a named
            // property rather than a bare array.
            var result = new Dictionary<string, object>();
            // ToArray copies the collected names into a fixed-size array. The "tables" entry
            // therefore holds exactly the names gathered above, in input order, and is empty when
            // no key matched.
            result.Add("tables", names.ToArray());
            // The string layout, such as spacing and escaping, is whatever JsonHelper.ToJson
            // produces for a dictionary holding a string array. The method adds no formatting of
            // its own.
            return JsonHelper.ToJson(result);
        }
    }
}
