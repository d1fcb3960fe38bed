/*
 * Keeps the local payment-method table in line with server data sent as JSON. The version parser
 * compares server version entries with local rows; it returns the codes that are newer or missing
 * locally and deletes local rows the server no longer lists. The download parser writes each
 * received record into the table by updating or inserting it, keeps at most one default method,
 * and clears shortcut keys on repeated names. deleteCashier removes local rows whose code appears
 * in a server list. Every database change goes through CashierWayManager.Instance, and each write
 * is logged through SystemLogger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObleTra.ParamManager.ResultParam;

namespace ObleTra.Modules
{
    /// <summary>
    /// 包含基础模块下数据的下载等功能
    /// </summary>
    public partial class BaseDataManager
    {
        /// <summary>
        ///  解析获取支付方式版本返回结果
        /// </summary>
        /// <param name="dataString"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> parseUpdateDataVersionCashierResult(String dataString)
        {
            // Collects the codes to return: first those whose server version is higher than the
            // local one, then those the server has and the local table lacks.
            List<string> arrayList = new List<string>();
            List<GarviTro.base_cashier_way> caLists = GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetCashierWayModelListWebVersion();
            // A null payload means the server lists nothing, so all local rows are passed to
            // deleteRows and no codes are returned.
            if (dataString == null)
            {
                deleteRows(caLists);
                return arrayList;
            }
            List<VersionParam> list = QuaviNex.Common.JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (list == null || list.Count == 0)
            {
                deleteRows(caLists);
                return arrayList;
            }
            // A null local list is treated as empty, so every server code falls into delByRabbit
            // below.
            if (caLists == null)
            {
                caLists = new List<GarviTro.base_cashier_way>();
            }
            // Inner join on the code, so only codes present on both sides are compared. Example:
            // server A v3, B v1; local A v2, B v1 gives [A], because B's versions are equal.
            var updateByLe = (from x in list
                              join y in caLists on x.defaultPay equals y.v_payment_way
                              where Convert.ToInt32(x.version) > y.i_version
                              select x.defaultPay).ToList();
            // Codes on the server but not local. Example: server [A, C], local [A, D] gives [C].
            var delByRabbit = list.Select(x => x.defaultPay).Except(caLists.Select(x => x.v_payment_way)).ToList();
            // Codes local but not on the server. With the same example this gives [D], and caLists
            // is then narrowed to D's rows for deletion.
            var delByLocal = caLists.Select(x => x.v_payment_way).Except(list.Select(x => x.defaultPay)).ToList();
            caLists = caLists.Where(x => delByLocal.Contains(x.v_payment_way)).ToList();
            arrayList.AddRange(updateByLe);
            arrayList.AddRange(delByRabbit);
            // Deletion runs after the result list is built, so removed codes never appear in the
            // return value.
            deleteRows(caLists);
            return arrayList;
        }
        /// <summary>
        /// 删除需要更新的支付方式
        /// </summary>
        /// <param name="list"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void deleteRows(List<GarviTro.base_cashier_way> list)
        {
            // Rows with i_version of 0 or less are kept even when passed in.
            if (null == list || list.Count == 0) return;
            foreach (var item in list)
            {
                if (item.i_version > 0)
                {
                    GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.DeleteCashierWay(item.pk);
                    // The number and name fields of the log line are filled with empty strings;
                    // only the payment way and code carry values.
                    string content2 = string.Format(@"编号：{0} 名称={1}  支付方式代码={2} 代码={3}", "", "", item.v_payment_way, item.v_no);
                    Common.SystemLogger.InsertLoggerToSystem("(*)数据库同步异常修复", content2, 0);
                }
            }
        }

        /// <summary>
        /// 解析获取支付方式下载返回结果
        /// </summary>
        /// <param name="dataString"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultCashier(String dataString)
        {
            // Null or empty input, or JSON that yields no records, leaves the table untouched.
            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }
            List<API.DataManager.Param.CashierParam> list = QuaviNex.Common.JsonHelper.FromJson<List<API.DataManager.Param.CashierParam>>(dataString);
            if (list == null || list.Count == 0)
            {
                return;
            }
            List<GarviTro.base_cashier_way> caLists = GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetCashierWayModelList();
            if (caLists == null)
            {
                caLists = new List<GarviTro.base_cashier_way>();
            }
            GarviTro.base_cashier_way cashier = null;

            foreach (var item in list)
            {
                // Records are matched to local rows by item.no. An unmatched record gets a new row
                // with pk left unset, which the pk check below sends to AddCashierWay.
                cashier = caLists.FirstOrDefault(x => x.v_payment_way == item.no);
                if (null == cashier)
                {
                    cashier = new GarviTro.base_cashier_way();
                    cashier.t_create_time = DateTime.Now;
                }
                cashier.v_payment_way = item.no;
                // When this record is the default, every other local row with a non-null payment
                // way gets i_default_pay 0 and is saved. This happens before the record itself is
                // written, so only one default remains.
                if (Convert.ToInt32(item.defaultPay) == 1)
                {
                    var cashierWay = caLists.Where(x => x.v_payment_way != null).ToList();
                    foreach (var item2 in cashierWay)
                    {
                        if (item2.v_payment_way.Equals(item.no))
                        {
                            continue;
                        }
                        item2.i_default_pay = 0;
                        GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.UpdateCashierWay(item2);
                    }
                }
                cashier.i_default_pay = Convert.ToInt32(item.defaultPay);
                cashier.i_disable_flag = Convert.ToInt32(item.disableFlag);
                cashier.i_djq_use_ss_money = Convert.ToInt32(item.djqUseSsMoney);
                cashier.i_fksx = Convert.ToInt32(item.fksx);
                cashier.i_get_integral_flag = Convert.ToInt32(item.getIntegralFlag);
                cashier.i_mem_recharge = Convert.ToInt32(item.memRecharge);
                cashier.i_payment_type = Convert.ToInt32(item.paymentType);
                cashier.i_qydjq_dk = Convert.ToInt32(item.qydjqDk);
                cashier.i_sort_number = Convert.ToInt32(item.sortNumber);
                cashier.i_version = Convert.ToInt32(item.version);
                cashier.v_payment_way = item.name;
                cashier.v_shortcut_key = item.shortcutKey;
                cashier.f_djq_money = Convert.ToDecimal(item.djqMoney);
                cashier.f_shishou_momey = Convert.ToDecimal(item.shishouMomey);
                cashier.i_dy_coupon = Convert.ToInt32(item.onlineVerify);
                cashier.i_mt_coupon = Convert.ToInt32(item.meituanVerify);
                cashier.i_deposit_pay = Convert.ToInt32(item.depositPay);
                cashier.i_charge_on_account = Convert.ToInt32(item.gzPay);
                // A positive pk means the row came from the database, so it is updated; otherwise
                // it is inserted. The log entry is written before the database call.
                if (cashier.pk > 0)
                {
                    string content = "数据库更新：" + cashier.modelToString() + "|" + cashier.v_payment_way + "";
                    Common.SystemLogger.InsertLoggerToSystem("(*)数据库同步异常修复", content, 0);
                    GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.UpdateCashierWay(cashier);
                }
                else
                {
                    string content = "数据库新增：" + cashier.modelToString() + "|" + cashier.v_payment_way + "";
                    Common.SystemLogger.InsertLoggerToSystem("(*)数据库同步异常修复", content, 0);
                    GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.AddCashierWay(cashier);
                }
                // After each write the whole table is reread. Rows that repeat an earlier
                // v_payment_way have their shortcut key cleared and are saved, so a name keeps its
                // key only on its first row in list order.
                caLists = GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetCashierWayModelList();
                List<String> NumStr = new List<string>();
                foreach (var item3 in caLists)
                {
                    if (NumStr.Contains(item3.v_payment_way))
                    {
                        item3.v_shortcut_key = "";
                        GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.UpdateCashierWay(item3);
                        continue;
                    }
                    else
                    {
                        NumStr.Add(item3.v_payment_way );
                    }
                }
            }
        }

        /// <summary>
        /// 删除被用户侧减掉的支付方式
        /// </summary>
        /// <param name="dataString"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void deleteCashier(String dataString)
        {
            
            // Each entry's defaultPay is used as a payment-way code to look up a local row, not as
            // a default flag.
            List<ObleTra.ParamManager.ResultParam.VersionParam> list = QuaviNex.Common.JsonHelper.FromJson<List<ObleTra.ParamManager.ResultParam.VersionParam>>(dataString);
            if (list == null || list.Count == 0)
            {
                return;
            }
            List<GarviTro.base_cashier_way> caLists = GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetCashierWayModelList();
            if (caLists == null)
            {
                caLists = new List<GarviTro.base_cashier_way>();
            }
            GarviTro.base_cashier_way cashier = null;

            foreach (var item in list)
            {
                // Only the first local row with a matching code is deleted for each entry. Codes
                // with no local row are skipped silently.
                cashier = caLists.FirstOrDefault(x => x.v_payment_way == item.defaultPay);
                if (cashier != null)
                {
                    string content = "同步删除" + cashier.modelToString() + "|" + cashier.v_payment_way + "";
                    Common.SystemLogger.InsertLoggerToSystem("(*)数据库同步异常修复", content, 0);
                    // Unlike deleteRows, this deletes regardless of i_version.
                    GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.DeleteCashierWay(cashier.pk);
                    continue;
                }
            }
        }
    }
}
