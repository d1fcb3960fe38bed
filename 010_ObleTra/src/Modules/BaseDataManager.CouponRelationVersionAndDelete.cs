using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using QuaviNex;
using QuaviNex.Common;
using ObleTra.ParamManager;
using ObleTra.ParamManager.ResultParam;
using ObleTra.Common;
using JalneLio;
using System.Data;
using System.Collections.Concurrent;

namespace ObleTra.Modules
{
    public partial class BaseDataManager
    {
        #region 数据获取逻辑
        /// <summary>
        /// 增量获取数据，返回数据不一致时，返回被修改的数据
        /// </summary>
        /// <param name="dataString"></param>
        /// <returns></returns>
        public static List<string> parseUpdateDataVersionCouponRelationResult(string dataString)
        {
            List<string> infos = new List<string>();
            List<base_coupons_info> vehInfos = ThirdPartyPlatformManager.Instance.GetCouponsInfoModelList();
            // When the server sends no data or an empty list, nothing is reported, but every local
            // coupon with a positive version is still deleted through DeleteCouponsInfoByVersion.
            if (dataString == null)
            {//数据为空则返回现有的即可
                DeleteCouponsInfoByVersion(vehInfos);
                return infos;
            }
            List<VersionParam> lstVersion = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (lstVersion == null || lstVersion.Count == 0)
            {//数据为空则返回现有的即可
                DeleteCouponsInfoByVersion(vehInfos);
                return infos;
            }
            //更新变更数据
            if (vehInfos == null) vehInfos = new List<base_coupons_info>();
            //数据变更
            List<string> lstUpdate = lstVersion.Join(vehInfos,
                                    e => e.v_coupon_name,
                                    s => s.v_coupon_name,
                                    (a, b) => new { a, b }).Where(ab => ab.a.version.ToInt(0) != ab.b.i_version)
                                    .Select(ab => ab.a.v_coupon_name).ToList();
            //获取新增数据
            List<string> lstAdd = lstVersion.Select(e => e.v_coupon_name).Except(vehInfos.Select(e => e.v_coupon_name)).ToList();
            //获取删除数据
            List<string> lstDel = vehInfos.Select(e => e.v_coupon_name).Except(lstVersion.Select(e => e.v_coupon_name)).ToList();
            // Only entries that are no longer on the server's list are kept, so DeleteCouponsInfoByVersion can delete
            // versioned coupons among them but never touches the ones still listed.
            vehInfos = vehInfos.Where(e => lstDel.Contains(e.v_coupon_name)).ToList();
            infos.AddRange(lstUpdate);
            infos.AddRange(lstAdd);
            DeleteCouponsInfoByVersion(vehInfos);
            return infos;
        }
        /// <summary>
        /// 增量数据删除数据
        /// </summary>
        /// <param name="dataString"></param>
        public static void deleteCouponRelation(string dataString)
        {
            List<DataClientIdParam> dataList = JsonHelper.FromJson<List<DataClientIdParam>>(dataString);
            if (dataList == null || dataList.Count == 0)
            {
                return;
            }
            List<base_coupons_info> vehInfos = ThirdPartyPlatformManager.Instance.GetCouponsInfoModelList();
            if (vehInfos == null || vehInfos.Count == 0)
            {
                vehInfos = new List<base_coupons_info>();
            }
            //根据数据进行删除操作
            foreach (var item in dataList)
            {
                // Only the first local coupon with a matching cloud id is deleted, and ids with no
                // local match are skipped without logging.
                base_coupons_info vehInfo = vehInfos.FirstOrDefault(e => e.i_web_id == item.webId.ToInt(0));
                if (vehInfo == null) continue;
                // The log entry is written before the delete, so it is recorded even if the delete
                // then fails.
                string s = string.Format(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(10070), vehInfo.v_coupon_name);
                SystemLogger.InsertLoggerToSystem(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(10122), s, 0);
                ThirdPartyPlatformManager.Instance.DeleteCouponsInfo(vehInfo.pk);
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 更新日志
        /// </summary>
        /// <param name="devList"></param>
        private static void DeleteCouponsInfoByVersion(List<base_coupons_info> devList)
        {
            if (devList == null || devList.Count == 0)
            {
                return;
            }
            foreach (var item in devList)
            {
                // Only coupons with a positive version are deleted and logged. Those with a
                // version of zero or less are kept.
                if (item.i_version > 0)
                {
                    ThirdPartyPlatformManager.Instance.DeleteCouponsInfo(item.pk);
                    string s = string.Format(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(10138), bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(7778), bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(7790), item.v_coupon_name);
                    SystemLogger.InsertLoggerToSystem(bv6GyId7Syhk7ND0iT7.wGFf53dnMfMjoJP4oM9.tPUHD9NtKT(10122), s, 0);
                }
                else
                {
                    continue;
                }
            }
        }
        #endregion
    }
}
