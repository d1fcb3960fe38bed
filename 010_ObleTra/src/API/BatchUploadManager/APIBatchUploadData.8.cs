/*
 * Builds the batch upload payloads for departments, operators and device parameters. Each method
 * loads full lists through the manager classes, matches related rows in memory and adds one
 * dictionary per record to a list, which it returns as an array. Most string fields go through
 * base64Encode, while numeric keys and flags are added as they are. The first department name and
 * code come from the shared jccsInfo rather than from the row being processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GarviTro;
using GarviTro.BLL;
using ObleTra.Common;
using Newtonsoft.Json;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.Login;

namespace ObleTra.API.BatchUploadManager
{
    public partial class APIBatchUploadData
    {

        /// <summary>
        /// 批量获取部门资料
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static Array WwwZenrarenComBatchUpdateDepartmentList(object o)
        {
            // Each dictionary becomes one department record, so the result is an empty array when
            // the manager returns null or no rows.
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            List<GarviTro.base_department_info> departModels = new DepartmentManager().GetOperDepartmentModelList();
            if (departModels != null && departModels.Count > 0)
            {
                foreach (base_department_info depart in departModels)
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();

                    dic.Add("department_pk", depart.pk);

                    // The first department name and code come from jccsInfo, so every department
                    // row carries the same pair.
                    dic.Add("first_department_name", base64Encode(jccsInfo.first_department_name));

                    // A null, empty or whitespace code is replaced by "1" before encoding. For
                    // example, "  " is sent as the encoding of "1", while "A01" is sent as is.
                    dic.Add("first_department_code", base64Encode(
                                                    string.IsNullOrWhiteSpace(jccsInfo.first_department_code) ?
                                                    "1" : jccsInfo.first_department_code));

                    dic.Add("oper_pk", depart.i_operater_pk);

                    dic.Add("parent_code", base64Encode(depart.v_parent_no));

                    dic.Add("oper_code", base64Encode(depart.v_no));

                    dic.Add("oper_name", base64Encode(depart.v_name));

                    // The sort number and the pk values are added without base64Encode; only the
                    // text fields are encoded.
                    dic.Add("sort_num", depart.i_sort_num);

                    dic.Add("memo", base64Encode(depart.v_remark));

                    list.Add(dic);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// 批量获取操作员资料
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static Array WwwZenrarenComBatchUpdateOperatorList(Object o)
        {
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            List<sys_oper_info> modelList = new OperatorManager().GetOperatorModelList();
            List<GarviTro.base_department_info> departModels = new DepartmentManager().GetOperDepartmentModelList();
            List<sys_oper_dis_control> discount = new OperatorManager().GetDiscountModelList();
            List<base_user_account> userList = new LoginManager().GetAccountModelList();
            // An operator is only emitted when its department is found, so with no departments at
            // all the method returns an empty array before any other work.
            if (departModels == null || departModels.Count == 0)
            {
                return list.ToArray();
            }
            if (modelList != null && modelList.Count > 0)
            {
                foreach (sys_oper_info oper in modelList)
                {
                    // Each lookup scans its whole list once per operator and takes the first
                    // match. If there are duplicate keys, the later rows are ignored.
                    sys_oper_dis_control discountModel = discount.FirstOrDefault(w => w.i_discount_pk == oper.i_discount_pk);
                    base_department_info departModel = departModels.FirstOrDefault(w => w.pk == oper.i_xzbm_pk);
                    base_user_account account = userList.FirstOrDefault(w => w.v_no == oper.s_jgid);

                    // An operator whose i_xzbm_pk matches no department is left out of the result
                    // entirely.
                    if (departModel == null)
                    {
                        continue;
                    }

                    Dictionary<string, object> dic = new Dictionary<string, object>();

                    dic.Add("first_department_code", base64Encode(
                                                    string.IsNullOrWhiteSpace(jccsInfo.first_department_code) ?
                                                    "1" : jccsInfo.first_department_code));

                    dic.Add("first_department_name", base64Encode(jccsInfo.first_department_name));

                    dic.Add("oper_code", base64Encode(oper.s_jgid));

                    dic.Add("oper_name", base64Encode(oper.v_name));

                    dic.Add("pass_word", base64Encode(oper.s_pass));

                    dic.Add("tel", base64Encode(oper.v_phone));

                    dic.Add("oper_memo", base64Encode(oper.v_email));

                    dic.Add("department_code", base64Encode(departModel.v_no));
                    dic.Add("identity_card", base64Encode(oper.v_id_card));
                    // The cast to object lets the convertDate result and the empty-string fallback
                    // share one conditional expression.
                    dic.Add("birthday", oper.t_birthday.HasValue ? (object)convertDate(oper.t_birthday.Value) : "");

                    // When no discount row matches, the defaults are zk_money 100 and "0.00" for
                    // both money fields. Otherwise the stored amounts are formatted to two
                    // decimals, so 5 becomes "5.00".
                    if (discountModel != null)
                    {
                        dic.Add("zk_money", discountModel.i_zk_money);
                        dic.Add("free_money", discountModel.f_free_money.Value.ToString("0.00"));
                        dic.Add("zs_money", discountModel.f_zs_money.Value.ToString("0.00"));
                    }
                    else
                    {
                        dic.Add("zk_money", 100);
                        dic.Add("free_money", 0.ToString("0.00"));
                        dic.Add("zs_money", 0.ToString("0.00"));
                    }
                    dic.Add("zk_pk", oper.i_discount_pk);
                    dic.Add("zksq_flag", oper.i_zksq_flag);
                    dic.Add("tssq_flag", oper.i_tssq_flag);
                    dic.Add("cklsjl_flag", oper.i_cklsjl_flag);
                    dic.Add("oper_state", oper.i_state);
                    dic.Add("department_pk", oper.i_xzbm_pk);
                    dic.Add("sex", oper.i_sex);


                    // The account is matched on v_no equal to the operator's s_jgid. When none is
                    // found, the encoded empty string still adds the key, so every record has the
                    // same set of keys.
                    if (account != null)
                    {
                        dic.Add("account", base64Encode(account.v_no));
                    }
                    else
                    {
                        dic.Add("account", base64Encode(""));
                    }

                    dic.Add("modual_pk_string", base64Encode(oper.modual_ids));

                    list.Add(dic);
                }
            }
            return list.ToArray();
        }


        /// <summary>
        /// 批量获取设备参数
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static Array WwwZenrarenComBatchUpdateAllDeviceParameterList(Object o)
        {
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            List<base_basic_device_parameter> modelList = new DeviceParamenterSettingManager().jccsGetTotalModelList();

            // Only devices that have a row for the first entry of m_strMacParameter are listed.
            // The full list loaded above supplies the values for every parameter type.
            List<base_basic_device_parameter> macModelList = new DeviceParamenterSettingManager().jccsGetModelListByKey(ObleTra.Common.ParameterSetting.m_strMacParameter[0]);

            // When no device has that first parameter type, an empty array is returned.
            if (macModelList == null || macModelList.Count <= 0)
            {
                return list.ToArray();
            }

            foreach (base_basic_device_parameter macModel in macModelList)
            {
                // A device whose mac is the empty string is skipped, so it adds no record.
                if (macModel.v_mac == "")
                {
                    continue;
                }

                // 一个设备的参数信息，包括运行设置，业务设置，其他设置等所有设备参数
                Dictionary<string, object> toReturn = new Dictionary<string, object>();

                // The key name is literally "macModel.s_mac", and the value is the encoded mac
                // address.
                toReturn.Add("macModel.s_mac", base64Encode(macModel.v_mac));

                List<Dictionary<string, object>> paraTypeGroup = new List<Dictionary<string, object>>();

                string[] macParameters = ObleTra.Common.ParameterSetting.m_strMacParameter;
                // The group follows the order of m_strMacParameter. Types that have no row for
                // this mac are left out, so a group can hold fewer entries than the array.
                for (int index = 0; index < macParameters.Length; index++)
                {
                    string paraKey = macParameters[index];

                    // Rows are matched on both mac and para_type, and the first match is used for
                    // each pair.
                    base_basic_device_parameter tempModel = modelList.FirstOrDefault(w => w.v_mac == macModel.v_mac && w.para_type == paraKey);

                    if (tempModel == null)
                    {
                        continue;
                    }

                    Dictionary<string, object> tempDic = new Dictionary<string, object>();

                    tempDic.Add("para_type", tempModel.para_type);

                    // Unlike the mac, para_type and the value are added without base64Encode.
                    tempDic.Add("key_value", tempModel.v_value);

                    paraTypeGroup.Add(tempDic);
                }

                toReturn.Add("paraTypeGroup", paraTypeGroup);
                list.Add(toReturn);
            }
            return list.ToArray();
        }

    }
}
