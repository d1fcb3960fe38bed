/*
 * Builds the JSON text for a batch member upload, and turns several basic lookup tables into
 * arrays of key/value rows. getUploeadMember loads member types, member records, card payment
 * records, staff records and auxiliary records through MemberProfileManager.Instance. It passes
 * them to getBasicParameters, _InputMemberCardTypeInfo and getMemberProfile, then serializes the
 * three results as one JSON object. Each get...Data helper casts the upload record passed as
 * object, copies its operator key and name plus WebSystemManager.Instance.getScode() into every
 * row, and then adds the table's own columns. Every dictionary key comes from
 * ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt with a fixed integer, and the helpers
 * reuse the same integers for the shared columns.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using ObleTra.EvsaNo;

namespace ObleTra.API.BatchUploadManager
{
    /// <summary>
    /// 接口常规数据上传操作类
    /// </summary>
    public partial class APIBatchUploadData
    {
        /// <summary>
        /// 获取批量数据上传会员Json数据
        /// </summary>
        public static string getUploeadMember(web_sjscjl jlModel)
        {
            // Sections are added with Add, so if two of the MTDecrypt calls returned the same
            // text, an ArgumentException would stop the whole build before anything is serialized.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(33672), getBasicParameters(jlModel));
            // The member-type list is loaded on its own and passed to _InputMemberCardTypeInfo, so the
            // member-data section is built from this one snapshot. Judging by the method name,
            // deleted types are included.
            List<mem_type> lxListAll = MemberProfileManager.Instance.GetAllAndDeleteLxModelList();
            dic.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(33700), _InputMemberCardTypeInfo(jlModel, lxListAll));

            // All four lists are fetched just before the getMemberProfile call and passed in as
            // arguments, so the member section is built from these in-memory lists taken in one
            // pass.
            List<mem_data> memList = MemberProfileManager.Instance.getAllZLZhiWenList();
            List<mem_handlecard_pay_record> handlePayList = MemberProfileManager.Instance.GetCardPayRecordModelList();
            List<mem_market_staff_record> markmemList = MemberProfileManager.Instance.GetMarletStaffRecordList();
            List<mem_auxiliary_information> auxiMemList = MemberProfileManager.Instance.GetAuxiliaryInformationModelList();
            dic.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(33724), getMemberProfile(jlModel, memList, handlePayList, markmemList, auxiMemList));
            // SerializeObject produces a single JSON object whose property names are the MTDecrypt
            // results and whose values are whatever the three builders returned.
            return JsonConvert.SerializeObject(dic);
        }

        /// <summary>
        /// Turns each payment-way row into one dictionary: the three shared fields first, then the
        /// row's own columns. o is cast to web_sjscjl only inside the loop, so a wrong object type
        /// fails only when the list has at least one row.
        /// </summary>
        private static Array getBaseBrenchData(object o, List<base_cashier_way> lxList)
        {
            List<Dictionary<string, object>> lxListNew = new List<Dictionary<string, object>>();

            // The null check short-circuits before Count is read, so a null list skips the loop
            // and falls through to the empty result, just as an empty list does.
            if (lxList != null && lxList.Count > 0)
            {
                foreach (base_cashier_way item in lxList)
                {
                    Dictionary<string, object> lxItem = new Dictionary<string, object>();
                    // The operator key and name are read again from the cast record for every row,
                    // so all rows from one call carry the same operator.
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(7358), ((web_sjscjl)o).i_operator_pk);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(7386), ((web_sjscjl)o).v_operator_name);
                    // getScode() is called once per row rather than once per call, and each row
                    // stores whatever it returns at that moment.
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(14870), WebSystemManager.Instance.getScode());
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(6828), item.v_no);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(6836), item.v_payment_way);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(79428), item.i_payment_type);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(79454), item.i_fksx);
                    // The two money columns are read through .Value and formatted with the format
                    // string from MTDecrypt(14946), so they reach the JSON as text. Every other
                    // column keeps its raw type.
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(79466), item.f_djq_money.Value.ToString(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(14946)));
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(79486), item.f_shishou_momey.Value.ToString(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(14946)));
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(71650), item.i_sort_number);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(79514), item.v_shortcut_key);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(79540), item.i_disable_flag);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(79566), item.i_get_integral_flag);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(79600), item.i_default_pay);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(79624), item.i_mem_recharge);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(79650), item.i_qydjq_dk);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(79668), item.i_djq_use_ss_money);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(79698), item.i_delete);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(79714), item.i_dy_coupon);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(79742), item.i_mt_coupon);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(79772), item.i_deposit_pay);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(79796), item.i_charge_on_account);
                    lxListNew.Add(lxItem);
                }
            }
            // ToArray gives a Dictionary<string, object>[] that is returned as Array, and Json.NET
            // writes it as a JSON array of objects. A null or empty input yields a zero-length
            // array, never null.
            return lxListNew.ToArray();
        }

        /// <summary>
        /// Uses the same row shape as getBaseBrenchData, with number, name and remark taken from
        /// each goods unit. The MTDecrypt(6836) key holds v_name here but v_payment_way in the
        /// payment-way rows.
        /// </summary>
        private static Array getBaseGoodsUnitData(object o, List<base_goods_unit> lxList)
        {
            List<Dictionary<string, object>> lxListNew = new List<Dictionary<string, object>>();

            if (lxList != null && lxList.Count > 0)
            {
                foreach (base_goods_unit item in lxList)
                {
                    Dictionary<string, object> lxItem = new Dictionary<string, object>();
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(7358), ((web_sjscjl)o).i_operator_pk);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(7386), ((web_sjscjl)o).v_operator_name);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(14870), WebSystemManager.Instance.getScode());
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(6828), item.v_no);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(6836), item.v_name);
                    // Within these builders, the remark column is the only one keyed by
                    // MTDecrypt(120).
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(120), item.v_remark);
                    lxListNew.Add(lxItem);
                }
            }
            return lxListNew.ToArray();
        }

        /// <summary>
        /// Builds rows from department records: the shared fields, number and name, then parent
        /// number and sort number. The last two use the same MTDecrypt keys (36366, 36386) as the
        /// goods-type rows built further down.
        /// </summary>
        private static Array getBaseBranchUintData(object o, List<base_department_info> lxList)
        {
            List<Dictionary<string, object>> lxListNew = new List<Dictionary<string, object>>();

            if (lxList != null && lxList.Count > 0)
            {
                foreach (base_department_info item in lxList)
                {
                    Dictionary<string, object> lxItem = new Dictionary<string, object>();
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(7358), ((web_sjscjl)o).i_operator_pk);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(7386), ((web_sjscjl)o).v_operator_name);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(14870), WebSystemManager.Instance.getScode());
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(6828), item.v_no);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(6836), item.v_name);
                    // v_parent_no is copied exactly as stored. Nothing here checks that the parent
                    // number matches another row in the list.
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(36366), item.v_parent_no);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(36386), item.i_sort_num);
                    lxListNew.Add(lxItem);
                }
            }
            return lxListNew.ToArray();
        }

        /// <summary>
        /// Duty rows match the department rows except for the parent number: shared fields, number,
        /// name, and sort number under MTDecrypt(36386).
        /// </summary>
        private static Array getBaseDutyData(object o, List<base_duty_info> lxList)
        {
            List<Dictionary<string, object>> lxListNew = new List<Dictionary<string, object>>();

            if (lxList != null && lxList.Count > 0)
            {
                foreach (base_duty_info item in lxList)
                {
                    Dictionary<string, object> lxItem = new Dictionary<string, object>();
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(7358), ((web_sjscjl)o).i_operator_pk);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(7386), ((web_sjscjl)o).v_operator_name);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(14870), WebSystemManager.Instance.getScode());
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(6828), item.v_no);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(6836), item.v_name);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(36386), item.i_sort_num);
                    lxListNew.Add(lxItem);
                }
            }
            return lxListNew.ToArray();
        }

        /// <summary>
        /// Room areas carry only the shared fields plus number and name, the smallest row shape in
        /// this set.
        /// </summary>
        private static Array getBaseRoomareaData(object o, List<base_room_area> lxList)
        {
            List<Dictionary<string, object>> lxListNew = new List<Dictionary<string, object>>();

            if (lxList != null && lxList.Count > 0)
            {
                foreach (base_room_area item in lxList)
                {
                    Dictionary<string, object> lxItem = new Dictionary<string, object>();
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(7358), ((web_sjscjl)o).i_operator_pk);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(7386), ((web_sjscjl)o).v_operator_name);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(14870), WebSystemManager.Instance.getScode());
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(6828), item.v_no);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(6836), item.v_name);
                    lxListNew.Add(lxItem);
                }
            }
            return lxListNew.ToArray();
        }

        /// <summary>
        /// Takes base_goods_type records. Each row has the department-style columns (number, name,
        /// parent number, sort number) plus i_support_mem_card and i_small_items under keys 36404
        /// and 36436.
        /// </summary>
        private static Array getBaseRoomTyeData(object o, List<base_goods_type> lxList)
        {
            List<Dictionary<string, object>> lxListNew = new List<Dictionary<string, object>>();

            if (lxList != null && lxList.Count > 0)
            {
                foreach (base_goods_type item in lxList)
                {
                    Dictionary<string, object> lxItem = new Dictionary<string, object>();
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(7358), ((web_sjscjl)o).i_operator_pk);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(7386), ((web_sjscjl)o).v_operator_name);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(14870), WebSystemManager.Instance.getScode());
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(6828), item.v_no);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(6836), item.v_name);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(36366), item.v_parent_no);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(36386), item.i_sort_num);
                    // These two flags appear only in the goods-type rows, so anything reading this
                    // array must expect two more properties than in the department rows.
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(36404), item.i_support_mem_card);
                    lxItem.Add(ZenrarenCommonV2_DLL.Utils.EncodingAESUtils.MTDecrypt(36436), item.i_small_items);
                    lxListNew.Add(lxItem);
                }
            }
            // As in the other builders, a list with no rows gives a zero-length array, so the
            // serialized value is [] rather than null.
            return lxListNew.ToArray();
        }
    }
}
