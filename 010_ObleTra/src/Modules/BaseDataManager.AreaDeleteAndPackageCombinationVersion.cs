/*
 * Reconciles local base data against a JSON list of code and version pairs. Room areas whose code
 * appears in the list are deleted. For package combinations, it returns the codes that are either
 * newer locally or missing locally, and deletes local packages absent from the list. Each deletion
 * is written to the system log.
 */
using NPOI.HSSF.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MarketingProgramManagement;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using QuaviNex.Common;

namespace ObleTra.Modules
{
    /// <summary>
    /// 基础基础数据业务逻辑管理
    /// </summary>
    public partial class BaseDataManager
    {
        /// <summary>
        /// 删除区块编码
        /// </summary>
        /// <param name="dataString"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void deleteArea(string dataString)
        {
            // Null input does nothing, and a parsed list that is null or empty stops before any
            // area is loaded.
            if (dataString==null)
            {
                return;
            }
            List<VersionParam> lvp = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (lvp == null || lvp.Count==0)
            {
                return;
            }
            // All room areas are loaded once, so each input code is matched in memory rather than
            // queried separately.
            List<base_room_area> listbra = new RoomInfoManager().GetRoomAreaModelList();
            if (listbra==null)
            {
                return;
            }
            foreach (VersionParam item in lvp)
            {
                List<base_room_area> listbras = new List<base_room_area>();
                // The item's no is matched against the area's v_no. Only the first matching area
                // is deleted, so other areas sharing that v_no remain.
                base_room_area area = listbra.FirstOrDefault(bra => bra.v_no == item.no);
                if (area!=null)
                {
                    listbras.Add(area);
                    // Deletion is by primary key, followed by one log entry per deleted area.
                    RoomInfoManager.Instance.DeleteRoomArea(area.pk); 
                    string v_error = string.Format("军马编号\t\"{0}\"\t省\t\"{1}\"\t市\t\"{2}\"\t对应的区块编码不存在，已删除该区块编码！", item.no, area.v_name, area.v_no);
                    SystemLogger.InsertLoggerToSystem("系统同步信息", v_error, 0);
                }
            }
        }


        /// <summary>
        /// 解析更新数据版本未匹配药包组合编码结果
        /// </summary>
        /// <param name="dataString"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> parseUpdateDataVersionPackageCombinationResult(string dataString)
        {
            List<string> deleteVList = new List<string>();
            // Local packages are loaded before the input is parsed, so null or empty input can
            // still clear them.
            List<sale_package_data> listsg = MarketingProgramManager.Instance.GetPackageDataWebVersionList(0);
            if (dataString == null)
            {
                // With no input, each local package with a positive version is deleted and an
                // empty list is returned.
                deletePackageCombinationList(listsg);
                return deleteVList;
            }
            List<VersionParam> versionparams = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (versionparams == null || versionparams.Count == 0)
            {
                deletePackageCombinationList(listsg);
                return deleteVList;
            }
            if (listsg == null)
            {
                listsg = new List<sale_package_data>();
            }
            // Collects the codes whose input version is below the local i_version. Example: input
            // A at "2" and B at "1", with local A at 3 and C at 1, gives [A].
            List<string> deleteVList1 = versionparams.Join(listsg,
            pac => pac.no, pg => pg.v_no,
            (vquery, query) => new { vquery, query }).Where(x => Convert.ToInt32(x.vquery.version) < x.query.i_version).Select(x => x.query.v_no).ToList();
            // Collects input codes with no local package, giving [B] in that example. Except also
            // removes duplicate codes.
            List<string> deleteVList2 = versionparams.Select(x => x.no).Except(listsg.Select(x => x.v_no)).ToList();
            List<string> others = listsg.Select(x => x.v_no).Except(versionparams.Select(x => x.no)).ToList();
            // Keeps only local packages whose code is absent from the input, C in the example.
            // These are deleted, while the collected codes are only returned.
            listsg = listsg.Where(x => others.Contains(x.v_no)).ToList<sale_package_data>();
            deleteVList.AddRange(deleteVList1);
            deleteVList.AddRange(deleteVList2);
            deletePackageCombinationList(listsg);
            return deleteVList;
        }

        /// <summary>
        /// 删除药包组合编码
        /// </summary>
        /// <param name="packageList"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void deletePackageCombinationList(List<sale_package_data> packageList)
        {
            if (packageList == null || packageList.Count == 0)
            {
                return;
            }
            foreach (var item in packageList)
            {
                // Packages with a null, zero or negative version are neither deleted nor logged.
                if (item.i_version != null && item.i_version>0)
                {
                    MarketingProgramManager.Instance.DeletePacageDetial(item);
                    string v_error = string.Format("{0} {1} \"{2}\" 组合编码\"{3}\" 的版本为1，需要重新营销！", "同步药包组合编码时", "药包组合编码", item.v_name, item.v_no);
                    SystemLogger.InsertLoggerToSystem("系统同步信息", v_error, 0);
                }
            }
        }
    }
}
