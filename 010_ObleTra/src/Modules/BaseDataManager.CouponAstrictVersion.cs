/*
 * Compares coupon restriction versions sent by the server as JSON against the local coupon-type
 * cashier ways. The public method returns a list of coupon codes built from that comparison. It
 * passes the local entries the server no longer lists to the private delete method, which removes
 * their restriction batches and logs each removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL;
using System.Transactions;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using ObleTra.ParamManager;
using QuaviNex.Common;
using System.Data;
using GarviTro.BLL.MarketingProgramManagement;
using System.Runtime.CompilerServices;

namespace ObleTra.Modules
{
    /// <summary>
    /// 基础数据管理中心
    /// </summary>
    public partial class BaseDataManager
    {
        /// <summary>
        /// 对优惠券返回结果类型进行处理
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> parseUpdateDataVersionCouponAstrictResult(string dataString)
        {
            List<string> results = new List<string>();
            List<base_cashier_way> localLst = CashierWayManager.Instance.GetCashierWayYHQListWebVersion();
            // A null payload and an empty parsed list are handled the same way: every local coupon
            // goes to deletion and an empty list is returned.
            if (dataString == null)
            {
                DeleteCouponLimitsByVersion(localLst);
                return results;
            }
            List<ParamManager.ResultParam.VersionParam> lst = JsonHelper.FromJson<List<ParamManager.ResultParam.VersionParam>>(dataString);
            if (lst == null || lst.Count == 0)
            {
                DeleteCouponLimitsByVersion(localLst);
                return results;
            }
            // If there are no local entries, every server code lands in otherList and nothing is
            // deleted.
            if (localLst == null)
            {
                localLst = new List<base_cashier_way>();
            }
            #region 处理放在cashier_way中的优惠券版本信息

            // Matches each server code against local payment ways and keeps the local code when
            // the versions agree, for example server version "3" against local version 3.
            List<string> sameVersionList = lst.Join(localLst, y => y.no, p => p.v_payment_way, (y, p) => new { y, p }).Where(p => p.p.i_yhq_version == GarviTro.Common.DataExtensions.ConvertStringToInt(p.y.version)).Select(p => p.p.v_no).ToList();
            // Server codes that have no local entry with the same code.
            List<string> otherList = lst.Select(p => p.no).Except(localLst.Select(p => p.v_no)).ToList();

            List<string> removedNoList = localLst.Select(p => p.v_no).Except(lst.Select(p => p.no)).ToList();
            // Keeps only local coupons whose code the server no longer lists, and only these reach
            // DeleteCouponLimitsByVersion. For example, local A, B, C against server A, C leaves B.
            localLst = localLst.Where(q => removedNoList.Contains(q.v_no)).ToList();
            results.AddRange(sameVersionList);
            results.AddRange(otherList);
            DeleteCouponLimitsByVersion(localLst);
            return results;
            #endregion
        }

        /// <summary>
        /// 清除优惠券相关辅助数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DeleteCouponLimitsByVersion(List<base_cashier_way> aboutToDelCashierWayYhqLst)
        {
            #region 清除优惠券相关辅助数据
            if (aboutToDelCashierWayYhqLst != null && aboutToDelCashierWayYhqLst.Count > 0)
            {
                foreach (var item in aboutToDelCashierWayYhqLst)
                {
                    // Entries with version 0 or below are skipped: nothing is deleted and nothing
                    // is logged.
                    if (item.i_yhq_version > 0)
                    {
                        MarketingProgramManager.Instance.DeleteBatchCouponsAstrict(item.pk);
                        string detailStr = string.Format("系统删除优惠券:[优惠券名称：{0},种类:{1},版本号:{2},唯一码:{3}]", "未发现", "1", item.v_payment_way, item.v_no);
                        // Writes one marketing-program system log line for each deleted entry.
                        ObleTra.Common.SystemLogger.InsertLoggerToSystem(SystemLog.MARKETING_PROGRAM, detailStr, 0);
                    }
                }
            }
            #endregion
        }
    }
}
