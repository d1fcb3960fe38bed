/*
 * Reconciles the payment settings stored on this machine with lists sent by a cloud platform. It
 * covers two kinds of rows: wallet merchant settings (zenraren_pay_basic_setting) and third-party
 * provider settings (zenraren_pay_other). For each kind, a version method compares cloud ids and
 * version strings with the local rows. It returns the ids whose full data is needed and deletes
 * local rows the cloud did not list. An update method parses full records and adds or updates
 * rows, and a delete method removes the rows the cloud names. Every method parses JSON with
 * JsonHelper, reads and writes through the ZENRARENPaymentManager singleton, and logs each change
 * through SystemLogger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using QuaviNex.Common;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;

namespace ObleTra.Modules
{
    /// <summary>
    /// Holds no state of its own: every call re-reads the current rows from the store behind
    /// ZENRARENPaymentManager.Instance, so calls see each other's writes only through that store.
    /// </summary>
    public class ZenrarenPayOtherDataManager
    {
        /// <summary>
        /// 解析支付宝微信运营商 更新支付相关数据版本号
        /// </summary>
        /// <param name="dataString"></param>
        public static List<string> parseUpdateDataVersionPayZenrarenResult(string dataString)
        {

            // The fetched list is used as a working copy. Each row matched below is removed from
            // it, so whatever is left at the end is a row the cloud did not mention, and delMerNo
            // deletes it. A null or empty result becomes an empty list so the lookups need no null
            // checks.
            List<zenraren_pay_basic_setting> zenrarenPayBasicSettingList = ((ZENRARENPaymentManager)ZENRARENPaymentManager.Instance).GetPayBasicSettingModelList();

            if (zenrarenPayBasicSettingList == null || zenrarenPayBasicSettingList.Count == 0)
            {
                zenrarenPayBasicSettingList = new List<zenraren_pay_basic_setting>();
            }

            List<string> result = new List<string>();

            // A null payload counts as a cloud list with nothing in it. Every local row with a
            // nonzero web id is deleted and no ids are returned.
            if (dataString == null)
            {
                delMerNo(zenrarenPayBasicSettingList);
                return result;
            }

            var jsonList = JsonHelper.FromJson<List<VersionParam>>(dataString);

            // JSON that parses to null or to an empty list has the same effect as a null payload:
            // all local rows with a cloud id are deleted.
            if (jsonList == null || jsonList.Count == 0)
            {
                delMerNo(zenrarenPayBasicSettingList);
                return result;
            }


            zenraren_pay_basic_setting tempSetting = null;

            foreach (var info in jsonList)
            {
                // An entry without a version is ignored entirely. Its local row stays in the
                // working list and is therefore deleted by delMerNo at the end.
                if (string.IsNullOrEmpty(info.version))
                {
                    continue;
                }

                // Matches by cloud id: webId is a string in the payload and is converted to int to
                // compare with the stored i_web_id.
                tempSetting = zenrarenPayBasicSettingList.FirstOrDefault(o => (o.i_web_id == info.webId.ConvertStringToInt()));

                // The cloud has a setting this machine lacks, so its id is returned for a full
                // fetch and there is nothing to remove from the working list.
                if (tempSetting == null)
                {
                    result.Add(info.webId);
                    continue;
                }

                // Versions are compared as strings. A stored 3 against cloud "3" counts as equal
                // and is not returned, while "03" or "4" differ and the id is returned. Example:
                // local rows web 5 v2 and web 7 v1 with cloud [{5,"2"},{9,"1"}]. Row 5 matches and
                // is removed, 9 is returned, and row 7 is left to be deleted.
                if (tempSetting.i_version.ToString() != info.version)
                {
                    result.Add(info.webId);
                }

                // Matched rows are taken out whether current or stale, so a stale row is only
                // reported here, never deleted.
                zenrarenPayBasicSettingList.Remove(tempSetting);
            }

            delMerNo(zenrarenPayBasicSettingList);

            return result;
        }

        /// <summary>
        /// Deletes each leftover row except those with i_web_id 0, which are kept. Each deletion is
        /// logged with the row's v_mac and merchant number before the store delete runs. The value
        /// returned by the delete is stored but never read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void delMerNo(List<zenraren_pay_basic_setting> zenrarenPayBasicSettingList)
        {
            if (zenrarenPayBasicSettingList == null || zenrarenPayBasicSettingList.Count == 0)
            {
                return;
            }


            bool vlaue = false;

            foreach (var info in zenrarenPayBasicSettingList)
            {
                if (info.i_web_id == 0)
                {
                    continue;
                }
                var tempString = string.Format("ZENRAREN_PC支付刷新数据，发现支付宝或者微信商户号配置的【{0}】商户号【{1}】云平台已经不存在了，delLocalIdentity", info.v_mac, info.v_merchant_no);
                SystemLogger.InsertLoggerToSystem("运行日志", tempString, 0);

                vlaue = ZENRARENPaymentManager.Instance.DeletePayBasicSetting(info.pk);
            }
        }



        /// <summary>
        /// 解析支付宝微信 更新支付相关数据
        /// </summary>
        /// <param name="dataString"></param>
        public static void parseUpdateDataResultPayZenraren(string dataString)
        {

            // Unlike the version method, null, empty or unparsable input does nothing here; no row
            // is deleted.
            List<ZenrarenPayParam> jsonList = null;

            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }

            jsonList = JsonHelper.FromJson<List<ZenrarenPayParam>>(dataString);

            if (jsonList == null || jsonList.Count == 0)
            {
                return;
            }

            List<zenraren_pay_basic_setting> zenrarenPayBasicSettingList = ((ZENRARENPaymentManager)ZENRARENPaymentManager.Instance).GetPayBasicSettingModelList();

            if (zenrarenPayBasicSettingList == null || zenrarenPayBasicSettingList.Count == 0)
            {
                zenrarenPayBasicSettingList = new List<zenraren_pay_basic_setting>();
            }

            zenraren_pay_basic_setting tempSetting = null;

            foreach (var info in jsonList)
            {
                // Rows are keyed by site: the payload's site is compared with v_mac, so the first
                // stored row with that MAC is reused. Otherwise a new row is built, and its
                // creation time is set only here, so later updates keep it.
                tempSetting = zenrarenPayBasicSettingList.FirstOrDefault(o => (o.v_mac == info.site));
                if (tempSetting == null)
                {
                    tempSetting = new zenraren_pay_basic_setting();
                    tempSetting.t_create_time = DateTime.Now;
                }

                // Every field is overwritten from the payload, including i_web_id and i_version. A
                // later version check then finds this row by id and sees the version as equal.
                tempSetting.i_web_id = (info.id.ConvertStringToInt());
                tempSetting.v_lp_no = (info.lpNo);
                tempSetting.v_merchant_no = (info.merchantNo);
                tempSetting.v_terminal_id = (info.terminalId);
                tempSetting.v_mac = (info.site);
                tempSetting.i_version = (info.version.ConvertStringToInt());

                string LogString;

                // A positive pk means the row came from the store, so it is updated. A row built
                // above has not been saved and is added instead.
                if (tempSetting.pk > 0)
                {
                    LogString = string.Format("ZENRAREN_PC支付刷新数据，云端更新自助机Mac【{0}】商户号【{1}】成功！"
                        , tempSetting.v_mac, tempSetting.v_merchant_no);

                    SystemLogger.InsertLoggerToSystem("运行日志", LogString, 0);

                    ZENRARENPaymentManager.Instance.UpdatePayBasicSetting(tempSetting);
                }
                else
                {
                    LogString = string.Format("ZENRAREN_PC支付刷新数据，云端新增自助机Mac【{0}】商户号【{1}】成功！"
                        , tempSetting.v_mac, tempSetting.v_merchant_no);

                    SystemLogger.InsertLoggerToSystem("运行日志", LogString, 0);

                    ZENRARENPaymentManager.Instance.AddPayBasicSetting(tempSetting);
                }
            }
        }


        /// <summary>
        /// 删除支付宝微信 相关数据
        /// </summary>
        /// <param name="dataString"></param>
        public static void deletePayZenraren(string dataString)
        {

            List<ZenrarenPayParam> jsonList = null;

            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }

            jsonList = JsonHelper.FromJson<List<ZenrarenPayParam>>(dataString);

            if (jsonList == null || jsonList.Count == 0)
            {
                return;
            }

            List<zenraren_pay_basic_setting> zenrarenPayBasicSettingList = ((ZENRARENPaymentManager)ZENRARENPaymentManager.Instance).GetPayBasicSettingModelList();

            if (zenrarenPayBasicSettingList == null || zenrarenPayBasicSettingList.Count == 0)
            {
                zenrarenPayBasicSettingList = new List<zenraren_pay_basic_setting>();
            }

            zenraren_pay_basic_setting tempSetting = null;

            foreach (var info in jsonList)
            {
                // Only the site of each entry is used. An entry whose site has no stored row is
                // skipped, and otherwise the first row with that MAC is deleted, whatever the
                // merchant number.
                tempSetting = zenrarenPayBasicSettingList.FirstOrDefault(o => (o.v_mac == info.site));

                if (tempSetting == null)
                {
                    continue;
                }


                string LogString = String.Format("ZENRAREN5.0_PC删除支付宝微信信息刷新数据，Mac【{0}】商户号【{1}】成功！"
                    , tempSetting.v_mac, tempSetting.v_merchant_no);

                SystemLogger.InsertLoggerToSystem("运行日志", LogString, 0);

                ZENRARENPaymentManager.Instance.DeletePayBasicSetting(tempSetting.pk);

            }
        }

        /// <summary>
        /// 解析运营商更新数据版本  ZENRAREN5.0
        /// </summary>
        /// <param name="dataString"></param>
        public static List<string> parseUpdateDataVersionPayOtherResult(string dataString)
        {

            // Provider rows are read per merchant key. The key is the system parameter
            // payMerchantKey under the client node key, converted to int.
            string tempMarkey = GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.xtszGetModelValue(SystemParameterSettingModel.payMerchantKey, ZenrarenClientKeyMark.NodeKey);

            int merKey = tempMarkey.ConvertStringToInt();

            List<zenraren_pay_other> zenrarenPayotherList = ZENRARENPaymentManager.Instance.getOtherModel(merKey);

            if (zenrarenPayotherList == null || zenrarenPayotherList.Count == 0)
            {
                zenrarenPayotherList = new List<zenraren_pay_other>();
            }

            List<string> result = new List<string>();

            // A null payload returns here without deleting anything. An empty or unparsable list
            // still reaches delMerNoYS below and may delete rows.
            if (dataString == null)
            {
                return result;
            }


            var jsonList = JsonHelper.FromJson<List<VersionParam>>(dataString);

            if (jsonList == null || jsonList.Count == 0)
            {
                delMerNoYS(zenrarenPayotherList);
                return result;
            }



            zenraren_pay_other tempSetting = null;

            foreach (var info in jsonList)
            {
                // As with wallet settings, an entry without a version is skipped and leaves its
                // row open to deletion.
                if (string.IsNullOrEmpty(info.version))
                {
                    continue;
                }

                // The lookup, the string version comparison and the removal from the working list
                // mirror the wallet version method, but run on provider rows.
                tempSetting = zenrarenPayotherList.FirstOrDefault(o => (o.i_web_id == info.webId.ConvertStringToInt()));

                if (tempSetting == null)
                {
                    result.Add(info.webId);
                    continue;
                }

                if (tempSetting.i_version.ToString() != info.version)
                {
                    result.Add(info.webId);
                }

                zenrarenPayotherList.Remove(tempSetting);
            }

            delMerNoYS(zenrarenPayotherList);

            return result;
        }

        /// <summary>
        /// Deletes only leftover rows of type 13 that have a nonzero web id. Rows of any other type
        /// are never removed here, even when the cloud no longer lists them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void delMerNoYS(List<zenraren_pay_other> zenrarenPayotherList)
        {
            if (zenrarenPayotherList == null || zenrarenPayotherList.Count == 0)
            {
                return;
            }


            bool vlaue = false;

            foreach (var info in zenrarenPayotherList)
            {
                if (info.i_web_id == 0 || info.i_type != 13)
                {
                    continue;
                }
                var tempString = string.Format("ZENRAREN_PC运营商刷新数据，发现【{0}】运营商编号【{1}】云平台已经不存在了，delLocalIdentity", info.v_mac, info.v_merchant_no);
                SystemLogger.InsertLoggerToSystem("运行日志", tempString, 0);

                vlaue = ZENRARENPaymentManager.Instance.DeletePayOther(info.pk);
            }
        }

        /// <summary>
        /// 解析运营商数据更新
        /// </summary>
        /// <param name="dataString"></param>
        public static void parseUpdateDataResultPayOther(string dataString)
        {
            List<ZenrarenPayOtherParam> jsonList = null;

            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }

            jsonList = JsonHelper.FromJson<List<ZenrarenPayOtherParam>>(dataString);

            if (jsonList == null || jsonList.Count == 0)
            {
                return;
            }


            GarviTro.zenraren_pay_other tempPayOther = null;

            bool response;

            foreach (var info in jsonList)
            {

                // int.Parse throws on a ptType that is not an integer, which stops processing of
                // all remaining entries.
                bool isJifen = int.Parse(info.ptType) == 13;


                // Type 13 rows are looked up by type and site, so each machine MAC can have its
                // own row. Every other type is looked up by type alone, which gives one row per
                // type.
                if (isJifen)
                {
                    tempPayOther = ZENRARENPaymentManager.Instance.getOtherModel(int.Parse(info.ptType), info.site);
                }
                else
                {
                    tempPayOther = ZENRARENPaymentManager.Instance.getTypeOtherModel(int.Parse(info.ptType));
                }

                if (tempPayOther == null)
                {
                    // A new row gets its type and site only when it is created. An existing row
                    // keeps its stored v_mac, except under type 13, which rewrites it below.
                    tempPayOther = new GarviTro.zenraren_pay_other();
                    tempPayOther.t_create_time = DateTime.Now;
                    tempPayOther.i_type = int.Parse(info.ptType);
                    tempPayOther.v_mac = info.site;
                }

                // The cloud id and version are kept, as for wallet settings, so the version sync
                // can match the row and remove it once the cloud no longer lists it.
                tempPayOther.i_web_id = info.id.ConvertStringToInt();
                tempPayOther.i_version = info.version.ConvertStringToInt();

                // Each case copies the payload fields it needs into the row's columns. The same
                // column holds different data by type: v_code is a store code for 4, 7, 8, 12 and
                // 16, but a terminal id for 11, 13, 15, 18, 20, 21 and 26. Private keys appear in
                // the log only as ******.
                bool isSupported = true;

                var tempString = "";

                switch (int.Parse(info.ptType))
                {
                    case 3:
                        {
                            tempString = string.Format("终端号【{0}】密钥【{1}】", info.terminalId, "******");
                            tempPayOther.v_terminal_no = info.terminalId;
                            tempPayOther.v_terminal_key = info.privateKey;
                            break;
                        }
                    case 4:
                    // Types 4 and 12 store the same three fields: merchant number, store code and
                    // terminal id.
                    case 12:
                        {
                            tempString = string.Format("商户号【{0}】门店编号【{1}】终端号【{2}】", info.merchantNo, info.storeCode, info.terminalId);
                            tempPayOther.v_merchant_no = info.merchantNo;
                            tempPayOther.v_code = info.storeCode;
                            tempPayOther.v_terminal_no = info.terminalId;
                            break;
                        }
                    case 7:
                        {
                            tempString = string.Format("商户号【{0}】门店编号【{1}】", info.merchantNo, info.storeCode);
                            tempPayOther.v_merchant_no = info.merchantNo;
                            tempPayOther.v_code = info.storeCode;
                            // For type 7 the app id and key are fixed literal values, not payload
                            // fields.
                            tempPayOther.v_app_id = "YOUR_APP_ID";
                            tempPayOther.v_key = "YOUR_APP_KEY";
                            break;
                        }
                    case 8:
                        {
                            tempString = string.Format("商户号【{0}】公钥【{1}】私钥【{2}】门店编号【{3}】", info.merchantNo, info.publicKey, "******", info.storeCode);
                            tempPayOther.v_merchant_no = info.merchantNo;
                            tempPayOther.v_terminal_key = info.publicKey;
                            tempPayOther.v_key = info.privateKey;
                            tempPayOther.v_code = info.storeCode;
                            break;
                        }
                    case 9:
                        {
                            tempString = string.Format("商户号【{0}】门店编号【{1}】服务编号【{2}】密钥【{3}】", info.merchantNo, info.storeCode, info.serviceNo, "******");
                            tempPayOther.v_merchant_no = info.merchantNo;
                            tempPayOther.v_code = info.storeCode;
                            tempPayOther.v_app_id = info.serviceNo;
                            tempPayOther.v_key = info.privateKey;
                            break;
                        }
                    case 10:
                        {
                            tempString = string.Format("商户号【{0}】公钥【{1}】私钥【{2}】", info.merchantNo, info.publicKey, "******");
                            tempPayOther.v_merchant_no = info.merchantNo;
                            tempPayOther.v_terminal_key = info.publicKey;
                            tempPayOther.v_key = info.privateKey;
                            break;
                        }
                    case 11:
                        {
                            tempString = string.Format("终端号【{0}】", info.terminalId);
                            tempPayOther.v_code = info.terminalId;
                            break;
                        }
                    case 13:
                        {
                            tempString = string.Format("商户号【{0}】终端号【{1}】密钥【{2}】Mac【{3}】", info.merchantNo, info.terminalId, "******", info.site);
                            tempPayOther.v_merchant_no = info.merchantNo;
                            tempPayOther.v_code = info.terminalId;
                            tempPayOther.v_key = info.privateKey;
                            tempPayOther.v_mac = info.site;
                            break;
                        }
                    case 14:
                        {
                            tempString = string.Format("商户号【{0}】终端号【{1}】密钥【{2}】", info.merchantNo, info.terminalId, "******");
                            // Type 14 keeps the merchant number in v_code, not v_merchant_no. The
                            // terminal id goes to v_terminal_no, the private key to
                            // v_terminal_key, and the app id and key are fixed literals.
                            tempPayOther.v_code = info.merchantNo;
                            tempPayOther.v_app_id = "YOUR_OTHER_APP_ID";
                            tempPayOther.v_key = "YOUR_OTHER_APP_KEY";
                            tempPayOther.v_terminal_no = info.terminalId;
                            tempPayOther.v_terminal_key = info.privateKey;
                            break;
                        }
                    case 15:
                        {
                            tempString = string.Format("商户号【{0}】终端号【{1}】", info.merchantNo, info.terminalId);
                            tempPayOther.v_merchant_no = info.merchantNo;
                            tempPayOther.v_code = info.terminalId;
                            break;
                        }
                    case 16:
                        {
                            tempString = string.Format("商户号【{0}】门店编号【{1}】密钥【{2}】", info.merchantNo, info.storeCode, "******");
                            tempPayOther.v_merchant_no = info.merchantNo;
                            tempPayOther.v_code = info.storeCode;
                            tempPayOther.v_key = info.privateKey;
                            break;
                        }
                    case 17:
                        {
                            tempString = string.Format("商户号【{0}】", info.merchantNo);
                            tempPayOther.v_merchant_no = info.merchantNo;
                            break;
                        }
                    case 18:
                        {
                            tempString = string.Format("商户号【{0}】终端号【{1}】", info.merchantNo, info.terminalId);
                            tempPayOther.v_merchant_no = info.merchantNo;
                            tempPayOther.v_code = info.terminalId;
                            break;
                        }
                    case 19:
                        {
                            tempString = string.Format("商户号【{0}】", info.merchantNo);
                            tempPayOther.v_merchant_no = info.merchantNo;
                            break;
                        }
                    case 20:
                        {
                            tempString = string.Format("商户号【{0}】服务编号【{1}】终端号【{2}】", info.merchantNo, info.serviceNo, info.terminalId);
                            // Type 20 logs the merchant number but stores only the service number
                            // (in v_app_id) and the terminal id (in v_code).
                            tempPayOther.v_app_id = info.serviceNo;
                            tempPayOther.v_code = info.terminalId;
                            break;
                        }
                    case 21:
                        {
                            tempString = string.Format("商户号【{0}】终端号【{1}】机构号【{2}】密钥【{3}】", info.merchantNo, info.terminalId, info.agencyNum, "******");
                            // Type 21, like type 26 below, logs the merchant number and agency
                            // number but stores only the terminal id.
                            tempPayOther.v_code = info.terminalId;
                            break;
                        }
                    case 23:
                        {
                            tempString = string.Format("商户号【{0}】终端号【{1}】密钥【{2}】设备号【{3}】服务编号【{4}】", info.merchantNo, info.terminalId, "******", info.deviceId, info.serviceNo);
                            // Type 23 puts the terminal id in v_app_id, the service number in
                            // v_terminal_no and the key in v_private_key. The device id appears
                            // only in the log.
                            tempPayOther.v_app_id = info.terminalId;
                            tempPayOther.v_merchant_no = info.merchantNo;
                            tempPayOther.v_private_key = info.privateKey;
                            tempPayOther.v_terminal_no = info.serviceNo;
                            break;
                        }
                    case 25:
                        {
                            tempString = string.Format("商户号【{0}】终端号【{1}】密钥【{2}】", info.merchantNo, info.terminalId, "******");
                            // Type 25 uses the same column layout as type 23 but has no service
                            // number.
                            tempPayOther.v_app_id = info.terminalId;
                            tempPayOther.v_merchant_no = info.merchantNo;
                            tempPayOther.v_private_key = info.privateKey;
                            break;
                        }
                    case 26:
                        {
                            tempString = string.Format("商户号【{0}】终端号【{1}】密钥【{2}】机构号【{3}】", info.merchantNo, info.terminalId, "******", info.agencyNum);
                            tempPayOther.v_code = info.terminalId;
                            break;
                        }
                    default:
                        {
                            // Types not listed above are skipped, for example 1, 2, 5, 6, 22, 24
                            // or anything above 26, so nothing is added or updated for them.
                            isSupported = false;
                            break;
                        }
                }

                if (!isSupported)
                {
                    continue;
                }


                // The detail string built by the switch is wrapped into the final log line. The
                // add or update result is assigned to response but never checked.
                if (tempPayOther.pk > 0)
                {
                    tempString = string.Format("ZENRAREN5.0_PC运营商刷新数据，云端更新运营商{0}成功！", tempString);

                    SystemLogger.InsertLoggerToSystem("运行日志", tempString, 0);

                    response = ZENRARENPaymentManager.Instance.UpdatePayOther(tempPayOther);
                }
                else
                {
                    tempString = string.Format("ZENRAREN5.0_PC运营商刷新数据，云端新增运营商{0}成功！", tempString);

                    SystemLogger.InsertLoggerToSystem("运行日志", tempString, 0);

                    response = ZENRARENPaymentManager.Instance.AddPayOther(tempPayOther);
                }

            }


        }

        /// <summary>
        /// 删除第三方运营商 相关数据
        /// </summary>
        /// <param name="dataString"></param>
        public static void deletePayOtherZenraren(string dataString)
        {

            // Uses the same payload type as the wallet delete, but only the merchant number and
            // site are read from each entry.
            List<ZenrarenPayParam> jsonList = null;

            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }

            jsonList = JsonHelper.FromJson<List<ZenrarenPayParam>>(dataString);

            if (jsonList == null || jsonList.Count == 0)
            {
                return;
            }

            // The rows come from the same merchant-key lookup as the provider version method, so
            // rows stored under another merchant key are never candidates for deletion.
            List<zenraren_pay_other> payOtherList = ((ZENRARENPaymentManager)ZENRARENPaymentManager.Instance).getOtherModel(SystemParameterSettingManager.Instance.xtszGetModelValue(SystemParameterSettingModel.payMerchantKey, ZenrarenClientKeyMark.NodeKey).ConvertStringToInt());

            if (payOtherList == null || payOtherList.Count == 0)
            {
                payOtherList = new List<zenraren_pay_other>();
            }

            zenraren_pay_other tempSetting = null;

            foreach (var info in jsonList)
            {
                // An entry deletes at most one row, the first whose merchant number and site both
                // match. Entries with no such row are skipped silently.
                tempSetting = payOtherList.FirstOrDefault(o => (o.v_merchant_no == info.merchantNo && o.v_mac == info.site));
                if (tempSetting == null)
                {
                    continue;
                }

                var LogString = String.Format("ZENRAREN5.0_PC删除支付宝微信信息刷新数据，Mac【{0}】商户号【{1}】成功！"
                    , tempSetting.v_mac, tempSetting.v_merchant_no);

                SystemLogger.InsertLoggerToSystem("运行日志", LogString, 0);

                ZENRARENPaymentManager.Instance.DeletePayOther(tempSetting.pk);

            }
        }
    }
}
