/*
 * Provides paired lookups for eight kinds of base data, each returning a list of rows for the
 * authorization object passed in. Each overload with an out parameter first calls
 * GetVersionParamSelf with a fixed key string and the caller's CreditCode. When the returned
 * version is "0", the call goes to the inherited GetBaseTypeDataList; for any other version, rows
 * are read from the local dbEntity context. When no version record comes back, those overloads
 * return an empty list and leave br null. The overloads without an out parameter skip the version
 * check and go straight to the inherited generic fetch.
 */
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.ParamManager;

namespace ObleTra.Modules
{
    public partial class BaseDataManager
    {
        /// <summary>
        /// 获取单位信息
        /// </summary>
        /// <param name="transfinite">授权对象</param>
        /// <param name="br">提示语</param>
        public List<GarviTro.base_duty_info> GetDutyInfo(Transfinite transfinite, out base_brief br)
        {
            // br is assigned first so every exit path leaves it set; only the version "0" branch
            // can replace it, and the empty list is what callers get when no version record
            // exists.
            br = null; List<GarviTro.base_duty_info> list = new List<GarviTro.base_duty_info>();
            // The version lookup reads transfinite.CreditCode, so transfinite must not be null;
            // here the key is the same as the table name read below.
            ResultParam.VersionParam vParam = GetVersionParamSelf("base_duty_info", transfinite.CreditCode);
            if (vParam != null)
            {
                // The version is compared as a string, so only the exact text "0" selects the
                // inherited fetch; any other value, such as "1" or "00", falls through to the
                // local table read.
                if (vParam.version == "0")
                { return base.GetBaseTypeDataList<BaseType.BaseDutyInfo, GarviTro.base_duty_info>(transfinite, out br); }
                else
                {
                    // The whole table is loaded with no filter by CreditCode or web id, unlike the
                    // coupon lookup further down.
                    list = dbEntity.base_duty_info.ToList();
                }
            }
            // Holds either the empty starting list, when no version record was found, or the rows
            // from the local table.
            return list;
        }
        /// <summary>
        /// 获取单位信息
        /// </summary>
        /// <param name="transfinite">授权信息</param>
        /// <returns>单位信息</returns>
        public List<GarviTro.base_duty_info> GetDutyInfo(Transfinite transfinite)
        {
            // No version check happens here; without an out parameter, no prompt text from the
            // generic fetch reaches the caller.
            return base.GetBaseTypeDataList<BaseType.BaseDutyInfo, GarviTro.base_duty_info>(transfinite);
        }



        /// <summary>
        /// 获取分区数据
        /// </summary>
        /// <param name="transfinite">授权对象</param>
        /// <param name="br">提示语</param>
        public List<GarviTro.base_room_area> GetRoomArea(Transfinite transfinite, out base_brief br)
        {
            // Follows the same flow as the duty lookup: br stays null and the list stays empty
            // unless a version record keyed "base_room_area" is found.
            br = null; List<GarviTro.base_room_area> list = new List<GarviTro.base_room_area>();
            ResultParam.VersionParam vParam = GetVersionParamSelf("base_room_area", transfinite.CreditCode);
            if (vParam != null)
            {
                if (vParam.version == "0")
                { return base.GetBaseTypeDataList<BaseType.BaseRoomArea, GarviTro.base_room_area>(transfinite, out br); }
                else
                {
                    // Loads every room area row from the local context, whatever the caller's
                    // CreditCode.
                    list = dbEntity.base_room_area.ToList();
                }
            }
            return list;
        }
        /// <summary>
        /// 获取分区数据
        /// </summary>
        /// <param name="transfinite">授权信息</param>
        /// <returns>分区数据</returns>
        public List<GarviTro.base_room_area> GetRoomArea(Transfinite transfinite)
        {
            // Always uses the inherited fetch with the BaseType.BaseRoomArea marker, whatever the
            // version record says.
            return base.GetBaseTypeDataList<BaseType.BaseRoomArea, GarviTro.base_room_area>(transfinite);
        }


        /// <summary>
        /// 获取套餐信息
        /// </summary>
        /// <param name="transfinite">授权对象</param>
        /// <param name="br">提示语</param>
        public List<GarviTro.sale_package_data> GetPealPackage(Transfinite transfinite, out base_brief br)
        {
            // The version key is the package table name, and the rows returned are
            // sale_package_data entities.
            br = null; List<GarviTro.sale_package_data> list = new List<GarviTro.sale_package_data>();
            ResultParam.VersionParam vParam = GetVersionParamSelf("sale_package_data", transfinite.CreditCode);
            if (vParam != null)
            {
                if (vParam.version == "0")
                { return base.GetBaseTypeDataList<BaseType.SalePackage, GarviTro.sale_package_data>(transfinite, out br); }
                else
                {
                    // Loads the full package table unfiltered.
                    list = dbEntity.sale_package_data.ToList();
                }
            }
            return list;
        }
        /// <summary>
        /// 获取套餐信息
        /// </summary>
        /// <param name="transfinite">授权信息</param>
        /// <returns>套餐信息</returns>
        public List<GarviTro.sale_package_data> GetPealPackage(Transfinite transfinite)
        {
            // Bypasses GetVersionParamSelf, so the local package table is never read through this
            // overload.
            return base.GetBaseTypeDataList<BaseType.SalePackage, GarviTro.sale_package_data>(transfinite);
        }


        /// <summary>
        /// 获取套餐属性信息
        /// </summary>
        /// <param name="transfinite">授权对象</param>
        /// <param name="br">提示语</param>
        public List<GarviTro.sale_discount_package> GetPealPackageFeeType(Transfinite transfinite, out base_brief br)
        {
            // The key names the discount-package table, and the rows returned are
            // sale_discount_package entities.
            br = null; List<GarviTro.sale_discount_package> list = new List<GarviTro.sale_discount_package>();
            ResultParam.VersionParam vParam = GetVersionParamSelf("sale_discount_package", transfinite.CreditCode);
            if (vParam != null)
            {
                if (vParam.version == "0")
                { return base.GetBaseTypeDataList<BaseType.SaleDiscountPackage, GarviTro.sale_discount_package>(transfinite, out br); }
                else
                {
                    // Loads every discount-package row without filtering.
                    list = dbEntity.sale_discount_package.ToList();
                }
            }
            return list;
        }
        /// <summary>
        /// 获取套餐属性信息
        /// </summary>
        /// <param name="transfinite">授权信息</param>
        /// <returns>套餐属性信息</returns>
        public List<GarviTro.sale_discount_package> GetPealPackageFeeType(Transfinite transfinite)
        {
            // Goes straight to the inherited fetch with the BaseType.SaleDiscountPackage marker.
            return base.GetBaseTypeDataList<BaseType.SaleDiscountPackage, GarviTro.sale_discount_package>(transfinite);
        }



        /// <summary>
        /// 获取支付方式数据
        /// </summary>
        /// <param name="transfinite">授权对象</param>
        /// <param name="br">提示语</param>
        public List<GarviTro.base_cashier_way> GetCashierWay(Transfinite transfinite, out base_brief br)
        {
            // The version key "base_cashier_way_v3" differs from the table name read below, so the
            // version record and the local table are found under different names.
            br = null; List<GarviTro.base_cashier_way> list = new List<GarviTro.base_cashier_way>();
            ResultParam.VersionParam vParam = GetVersionParamSelf("base_cashier_way_v3", transfinite.CreditCode);
            if (vParam != null)
            {
                if (vParam.version == "0")
                { return base.GetBaseTypeDataList<BaseType.BaseCashierWay, GarviTro.base_cashier_way>(transfinite, out br); }
                else
                {
                    // Loads every cashier-way row from the local context.
                    list = dbEntity.base_cashier_way.ToList();
                }
            }
            return list;
        }
        /// <summary>
        /// 获取支付方式数据
        /// </summary>
        /// <param name="transfinite">授权信息</param>
        /// <returns>支付方式数据</returns>
        public List<GarviTro.base_cashier_way> GetCashierWay(Transfinite transfinite)
        {
            // Uses the inherited fetch without consulting the "_v3" version record.
            return base.GetBaseTypeDataList<BaseType.BaseCashierWay, GarviTro.base_cashier_way>(transfinite);
        }


        /// <summary>
        /// 获取卡券基础数据
        /// </summary>
        /// <param name="transfinite">授权对象</param>
        /// <param name="br">提示语</param>
        public List<GarviTro.base_coupons_info> GetBaseCouponsInfo(Transfinite transfinite, out base_brief br)
        {
            // As with the cashier-way lookup, the version key carries a "_v3" suffix that the
            // table name lacks.
            br = null; List<GarviTro.base_coupons_info> list = new List<GarviTro.base_coupons_info>();
            ResultParam.VersionParam vParam = GetVersionParamSelf("base_coupons_info_v3", transfinite.CreditCode);
            if (vParam != null)
            {
                if (vParam.version == "0")
                { return base.GetBaseTypeDataList<BaseType.BaseCouponsInfo, GarviTro.base_coupons_info>(transfinite, out br); }
                else
                {
                    // The web id arrives on the version record as text and is converted to a
                    // nullable int before it is used in the query.
                    int? webId = vParam.webId.ConvertStringToInt();
                    // This is the only local read that filters rows: a version record with webId
                    // "12" yields only the coupon rows whose i_web_id is 12.
                    list = dbEntity.base_coupons_info.Where(o => o.i_web_id == webId).ToList();
                }
            }
            return list;
        }
        /// <summary>
        /// 获取卡券基础数据
        /// </summary>
        /// <param name="transfinite">授权信息</param>
        /// <returns>卡券基础数据</returns>
        public List<GarviTro.base_coupons_info> GetBaseCouponsInfo(Transfinite transfinite)
        {
            // Skips the web-id filter entirely, because the version record is never read on this
            // path.
            return base.GetBaseTypeDataList<BaseType.BaseCouponsInfo, GarviTro.base_coupons_info>(transfinite);
        }


        /// <summary>
        /// 获取部门信息
        /// </summary>
        /// <param name="transfinite">授权对象</param>
        /// <param name="br">提示语</param>
        public List<GarviTro.base_department_info> GetBaseDepartment(Transfinite transfinite, out base_brief br)
        {
            // Same flow again, keyed by the department table name and the caller's CreditCode.
            br = null; List<GarviTro.base_department_info> list = new List<GarviTro.base_department_info>();
            ResultParam.VersionParam vParam = GetVersionParamSelf("base_department_info", transfinite.CreditCode);
            if (vParam != null)
            {
                if (vParam.version == "0")
                { return base.GetBaseTypeDataList<BaseType.BaseDepartmentInfo, GarviTro.base_department_info>(transfinite, out br); }
                else
                {
                    // Loads all department rows unfiltered.
                    list = dbEntity.base_department_info.ToList();
                }
            }
            return list;
        }
        /// <summary>
        /// 获取部门信息
        /// </summary>
        /// <param name="transfinite">授权信息</param>
        /// <returns>部门信息</returns>
        public List<GarviTro.base_department_info> GetBaseDepartment(Transfinite transfinite)
        {
            // Goes directly to the inherited fetch with the BaseType.BaseDepartmentInfo marker.
            return base.GetBaseTypeDataList<BaseType.BaseDepartmentInfo, GarviTro.base_department_info>(transfinite);
        }


        /// <summary>
        /// 获取系统运营商
        /// </summary>
        /// <param name="transfinite">授权对象</param>
        /// <param name="br">提示语</param>
        public List<GarviTro.sys_oper_info> GetSysOperInfo(Transfinite transfinite, out base_brief br)
        {
            // The last pair follows the same pattern, keyed by "sys_oper_info".
            br = null; List<GarviTro.sys_oper_info> list = new List<GarviTro.sys_oper_info>();
            ResultParam.VersionParam vParam = GetVersionParamSelf("sys_oper_info", transfinite.CreditCode);
            if (vParam != null)
            {
                if (vParam.version == "0")
                { return base.GetBaseTypeDataList<BaseType.SysOperInfo, GarviTro.sys_oper_info>(transfinite, out br); }
                else
                {
                    // Loads every row of the local sys_oper_info table.
                    list = dbEntity.sys_oper_info.ToList();
                }
            }
            return list;
        }
        /// <summary>
        /// 获取系统运营商
        /// </summary>
        /// <param name="transfinite">授权信息</param>
        /// <returns>系统运营商数据</returns>
        public List<GarviTro.sys_oper_info> GetSysOperInfo(Transfinite transfinite)
        {
            // Like the other overloads without an out parameter, this one always returns whatever
            // the inherited GetBaseTypeDataList yields for BaseType.SysOperInfo.
            return base.GetBaseTypeDataList<BaseType.SysOperInfo, GarviTro.sys_oper_info>(transfinite);
        }
    }
}
