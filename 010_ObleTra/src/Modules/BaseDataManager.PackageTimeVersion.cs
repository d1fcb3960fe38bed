/*
 * Reconciles a JSON list of package versions against the locally stored package list fetched with
 * argument 1. It returns the package numbers to refresh and deletes local entries that the JSON no
 * longer lists. Null or empty input sends the whole local list to deletion.
 * DeletePackagesByVersion deletes and logs only entries whose i_version is positive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro.BLL.MarketingProgramManagement;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using GarviTro;
using QuaviNex.Common;

namespace ObleTra.Modules
{
    /// <summary>
    /// 基础数据管理
    /// 基础数据管理
    /// </summary>
    public partial class BaseDataManager
    {
        /// <summary>
        /// 修改基础数据版本发红包时间返回的结果
        /// 修改基础数据版本发红包时间返回的结果
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> parseUpdateDataVersionPackageTimeResult(string dataString)
        {
            List<string> result = new List<string>();
            // Fetched before the null checks so the null and empty input paths can still clear
            // local entries.
            List<sale_package_data> UpdatePackageList = MarketingProgramManager.Instance.GetPackageDataWebVersionList(1);
            // Null input is treated as an empty listing, so local entries with positive i_version
            // are deleted and an empty result is returned.
            if (dataString == null)
            {
                DeletePackagesByVersion(UpdatePackageList);
                return result;
            }
            List<VersionParam> versionParams = JsonHelper.FromJson<List<VersionParam>>(dataString);
            // JSON that deserializes to null or an empty list takes the same path as null input.
            if (versionParams == null || versionParams.Count == 0)
            {
                DeletePackagesByVersion(UpdatePackageList);
                return result;
            }
            // A null local list becomes empty so Join and Except below work, and then every input
            // number counts as new.
            if (UpdatePackageList == null)
            {
                UpdatePackageList = new List<sale_package_data>();
            }
            //需要更新版本的包
            List<string> noPackageList = versionParams.Join(UpdatePackageList, a => a.no, v => v.v_no, (a, v) => new VersionParam { name = a.name, no = a.no, status = a.status }).Where(a => !string.IsNullOrEmpty(a.status)).Select(a => a.no).ToList();
            //新增的红包数据
            List<string> newPackageList = versionParams.Select(a => a.no).Except(UpdatePackageList.Select(v => v.v_no)).ToList();
            //比较所有大版本红包和这次红包已有的
            List<string> deletePackageList = UpdatePackageList.Select(v => v.v_no).Except(versionParams.Select(a => a.no)).ToList();
            // Narrows the local list to entries whose v_no the server no longer lists, so only
            // those reach DeletePackagesByVersion; with server [A,B] and local [B,C], only C remains
            // here.
            UpdatePackageList = UpdatePackageList.Where(a => deletePackageList.Contains(a.v_no)).ToList();
            // Matched numbers with a non-empty status come first, then new numbers. For input A
            // and B, both with status "1", and local B and C, the result is [B, A] and C is
            // deleted.
            result.AddRange(noPackageList);
            result.AddRange(newPackageList);
            DeletePackagesByVersion(UpdatePackageList);
            return result;
        }

        /// <summary>
        /// 删除需要更新版本的红包
        /// </summary>
        /// <param name="list"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DeletePackagesByVersion(List<sale_package_data> list)
        {
            if (list == null || list.Count == 0)
            {
                return;
            }
            foreach (sale_package_data item in list)
            {
                // Entries with an i_version of zero or less are skipped, so they are neither
                // deleted nor logged.
                if (item.i_version > 0)
                {
                    MarketingProgramManager.Instance.DeletePacageDetial(item);
                    string descrcipton = string.Format("删除{0} {1} 不需要更新的版本时间！", item.v_name, item.v_no);
                    SystemLogger.InsertLoggerToSystem("未使用", descrcipton, 0);
                }
            }
        }
    }
}
