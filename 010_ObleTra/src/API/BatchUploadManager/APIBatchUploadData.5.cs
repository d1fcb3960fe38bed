/*
 * Deserializes JSON lists of version entries sent by the client and copies each entry's version
 * number (and, for some record types, its web id) onto the matching local record: payment basic
 * settings, other payment methods, sale and discount packages, cashier ways and coupon types. Each
 * handler takes the JSON as an object that must be a string, returns early on a null list, skips
 * entries with no matching record, and saves each matched record with its own update call. The
 * handlers share no state and can run in any order.
 */
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using ObleTra.ParamManager.ResultParam;
using GarviTro.Common;

namespace ObleTra.API.BatchUploadManager
{
    /// <summary>
    /// 客户端上传数据
    /// </summary>
    public partial class APIBatchUploadData
    {
        /// <summary>
        /// 支付基础设置--案场版本号
        /// </summary>
        private static void UpdatePayBasicSettingVersion(object param)
        {
            // The (string) cast throws if param holds anything other than a string.
            var vlist = QuaviNex.Common.JsonHelper.FromJson<List<DataClientIdParam>>((string)param);
            if (vlist == null || vlist.Count <= 0) return;
            // All basic settings are loaded once and matched in memory by i_web_id. A null result
            // becomes an empty list, so every entry is then skipped rather than failing.
            var list = ((ZENRARENPaymentManager)MethodFactory.GetPaymentByCode()).GetPayBasicSettingModelList();
            if (list == null)
                list = new List<zenraren_pay_basic_setting>();
            foreach (var item in vlist)
            {
                // The entry's webId string is converted before comparing; for example, webId "12"
                // matches the setting whose i_web_id is 12.
                var itemModel = list.FirstOrDefault(it => it.i_web_id == item.webId.ConvertStringToInt());
                if (itemModel == null) continue;
                itemModel.i_version = item.version.ConvertStringToInt();
                // This is the same converted value the record was just matched on, so i_web_id
                // keeps its value.
                itemModel.i_web_id = item.webId.ConvertStringToInt();
                MethodFactory.GetPaymentByCode().updatePayBasicSetting(itemModel);
            }
        }

        /// <summary>
        /// 付款方式--其他--案场版本号
        /// </summary>
        private static void UpdatePayOtherVersion(object param)
        {
            var vlist = QuaviNex.Common.JsonHelper.FromJson<List<DataClientIdParam>>((string)param);
            // An empty list is not returned early here, but the loop below simply does nothing.
            if (vlist == null) return;
            var clientId = GetClientIdSetting().Parseint();
            // Only records for the client id read from the settings are candidates. A null result
            // ends the call before any entry is examined.
            var list = ((ZENRARENPaymentManager)MethodFactory.GetPaymentByCode()).getOtherModel(clientId);
            if (list == null) return;
            foreach (var item in vlist)
            {
                var m = list.FirstOrDefault(it => it.i_web_id == item.webId.ConvertStringToInt());
                if (m == null)
                {
                    // Finding no local record for an entry skips that entry, and later entries in
                    // the list are still written.
                    continue;
                }
                m.i_version = item.version.ConvertStringToInt();
                m.i_web_id = item.webId.ConvertStringToInt();
                MethodFactory.GetPaymentByCode().updatePayOther(m);
            }
        }

        /// <summary>
        /// 促销套餐--案场版本号
        /// </summary>
        private static void UpdatePackageDataVersion(object param)
        {
            // The record is found by the entry's no and only i_version changes.
            // UpdateSalePackageDataVersion runs the same steps on the same record type.
            var vlist = QuaviNex.Common.JsonHelper.FromJson<List<VersionParam>>((string)param);
            if (vlist == null || vlist.Count <= 0) return;
            foreach (var item in vlist)
            {
                var m = MethodFactory.GetPrice().GetSalePackageDataModel(item.no);
                if (m == null) continue;
                m.i_version = item.version.ConvertStringToInt();
                MethodFactory.GetPrice().updateSalePackageData(m);
            }
        }

        /// <summary>
        /// 促销套餐--案场版本号
        /// </summary>
        private static void UpdateSalePackageDataVersion(object param)
        {
            var vlist = QuaviNex.Common.JsonHelper.FromJson<List<VersionParam>>((string)param);
            if (vlist == null || vlist.Count <= 0) return;
            foreach (var item in vlist)
            {
                var m = MethodFactory.GetPrice().GetSalePackageDataModel(item.no);
                if (m == null) continue;
                m.i_version = item.version.ConvertStringToInt();
                MethodFactory.GetPrice().updateSalePackageData(m);
            }
        }

        /// <summary>
        /// 折上折套餐--案场版本号
        /// </summary>
        private static void UpdateDiscountPackageVersion(object param)
        {
            var vlist = QuaviNex.Common.JsonHelper.FromJson<List<VersionParam>>((string)param);
            if (vlist == null || vlist.Count <= 0) return;
            foreach (var item in vlist)
            {
                // Discount packages are looked up by no, like sale packages, but are read and
                // saved through their own pair of price calls.
                var m = MethodFactory.GetPrice().GetSaleDiscountPackageModel(item.no);
                if (m == null) continue;
                m.i_version = item.version.ConvertStringToInt();
                MethodFactory.GetPrice().updateSaleDiscountPackage(m);
            }
        }

        /// <summary>
        /// 收款通道--案场版本号
        /// </summary>
        private static void UpdateCashierWayVersion(object param)
        {
            var vlist = QuaviNex.Common.JsonHelper.FromJson<List<VersionParam>>((string)param);
            if (vlist == null || vlist.Count <= 0) return;
            foreach (var item in vlist)
            {
                var m = MethodFactory.GetBaseDictionaryData().GetCashierWayModel(item.no);
                if (m == null) continue;
                // Cashier ways keep this version in i_yhq_version, not i_version.
                m.i_yhq_version = item.version.ConvertStringToInt();
                MethodFactory.GetBaseDictionaryData().updateCashierWay(m);
            }
        }

        /// <summary>
        /// 储值卡--案场版本号
        /// </summary>
        private static void UpdateCouponsTypeVersion(object param)
        {
            var vlist = QuaviNex.Common.JsonHelper.FromJson<List<DataClientIdParam>>((string)param);
            if (vlist == null || vlist.Count <= 0) return;
            foreach (var item in vlist)
            {
                // The lookup uses the client-side id, and the server's web id is then written onto
                // the record. For example, clientId "5", webId "120" and version "3" give record 5
                // the values i_web_id 120 and i_version 3.
                var m = MethodFactory.GetBaseDictionaryData().GetCouponsTypeModel(item.clientId.ConvertStringToInt());
                if (m == null) continue;
                m.i_web_id = item.webId.ConvertStringToInt();
                m.i_version = item.version.ConvertStringToInt();
                MethodFactory.GetBaseDictionaryData().updateCouponsType(m);
            }
        }
    }
}
