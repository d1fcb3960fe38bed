/*
 * Synchronizes operator records from JSON payloads into local storage: one method inserts or
 * updates operators together with their discount controls and login accounts, and the other
 * deletes operators and their accounts. Both load the full operator list once before looping and
 * match each incoming entry to it by number (v_no). The update path also needs the department list
 * to resolve each operator's department key. For a newly inserted operator, the stored row is read
 * back by number to get its key before its discount control and account are created.
 */
using System.Collections.Generic;
using System;
using GarviTro;
using System.Transactions;
using NPOI.SS.Formula.Functions;
using System.Linq;
using QuaviNex.Common;
using ObleTra.ParamManager;
using Newtonsoft.Json;
using ObleTra.API.DataManager.Param;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.Login;
using ObleTra.Common;

namespace ObleTra.Modules
{
    public partial class BaseDataManager
    {
        /// <summary>
        /// 解析要更新的系统用户
        /// </summary>
        /// <param name="dataString">字符串</param>
        public static void parseUpdateDataResultOper(string dataString)
        {
            // A null or empty payload makes the whole call a no-op.
            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }
            var list = JsonHelper.FromJson<List<ParamManager.ResultParam.OperInfoParam>>(dataString);
            if (list == null)
            {
                return;
            }
            if (list.Count() <= 0)
            {
                return;
            }
            // Entries are matched against this snapshot only, so rows inserted during the loop are
            // not seen by later entries with the same number.
            var sys_oper_infos = OperatorManager.Instance.GetOperatorModelList();
            if (sys_oper_infos == null)
            {
                sys_oper_infos = new List<sys_oper_info>();
            }
            var base_department_infos = DepartmentManager.Instance.GetOperDepartmentModelList();
            // With no departments no entry could be resolved, so the method returns before
            // touching any operator.
            if (base_department_infos == null || base_department_infos.Count() <= 0)
            {
                return;
            }
            foreach (var data in list)
            {
                // A matched model is overwritten in place; an unmatched one starts with only a
                // creation time, and the pk > 0 test below then decides update versus insert.
                sys_oper_info model = sys_oper_infos.FirstOrDefault(n => n.v_no == data.no);
                if (model == null)
                {
                    model = new sys_oper_info();
                    model.t_create_time = DateTime.Now;
                }
                model.v_no = data.no;
                model.v_name = data.name;
                // The department is found by matching its number to the entry's dutyNo; with no
                // match the entry is skipped and nothing is saved for it.
                var firstOrDefault = base_department_infos.FirstOrDefault(n => n.v_no == data.dutyNo);
                if (firstOrDefault == null)
                {
                    continue;
                }
                model.i_xzbm_pk = firstOrDefault.pk;
                model.v_duty = data.dutyNo;
                // A null value converts to 0 (DateTime.MinValue for the birthday); text that
                // cannot be parsed throws and ends the call, leaving earlier entries already
                // saved.
                model.i_version = Convert.ToInt32(data.version);
                model.v_phone = data.phone;
                model.i_sex = Convert.ToInt32(data.sex);
                model.t_birthday = Convert.ToDateTime(data.birthday);
                model.v_id_card = data.idCard;
                model.v_address = data.address;
                model.v_email = data.email;
                model.i_state = Convert.ToInt32(data.state);
                model.i_cklsjl_flag = Convert.ToInt32(data.cklsjlFlag);
                model.i_tssq_flag = Convert.ToInt32(data.tssqFlag);
                model.i_zksq_flag = Convert.ToInt32(data.zksqFlag);
                model.v_remark = data.remark;
                // A positive key means the model came from the snapshot, so it is updated rather
                // than inserted.
                if (model.pk > 0)
                {
                    var message = string.Format("修改（名称：{0} 用户：{1}）", model.v_name, model.v_no);
                    SystemLogger.InsertLoggerToSystem("EYT606011", message, 0);
                    OperatorManager.Instance.UpdateOperatorModel(model);
                    // Each operator key has at most one discount control read here; it is updated
                    // if found, otherwise created with the same three amounts.
                    sys_oper_dis_control control = OperatorManager.Instance.GetUserZKByUserPK(model.pk);
                    if (control != null)
                    {
                        control.f_free_money = Convert.ToDecimal(data.yhMoney);
                        control.f_zs_money = Convert.ToDecimal(data.zsMoney);
                        control.i_zk_money = Convert.ToInt32(data.zkMoney);
                        OperatorManager.Instance.YgzkUpdate(control);
                    }
                    else
                    {
                        control = new sys_oper_dis_control();
                        control.i_yg_pk = model.pk;
                        control.f_free_money = Convert.ToDecimal(data.yhMoney);
                        control.f_zs_money = Convert.ToDecimal(data.zsMoney);
                        control.i_zk_money = Convert.ToInt32(data.zkMoney);
                        OperatorManager.Instance.YgzkAdd(control);
                    }

                    // An existing account keeps its password and only gets a new guid plus the
                    // current number and name; a missing one is created as in the insert branch.
                    base_user_account model0 = LoginManager.Instance.GetModelByUserPK(model.pk);
                    if (model0 == null)
                    {
                        model0 = new base_user_account();
                        model0.i_operator_pk = model.pk;
                        model0.v_guid_no = Guid.NewGuid().ToString();
                        model0.v_no = model.v_no;
                        model0.v_name = model.v_name;
                        // The payload password is stored as given; only the fallback value passes
                        // through EncryptHelper.
                        model0.v_password = data.password;
                        if (string.IsNullOrEmpty(model0.v_password))
                        {
                            model0.v_password = EncryptHelper.Encrypt("<default-password>");
                        }
                        var resultORG = LoginManager.Instance.AddAccount(model0);
                    }
                    else
                    {
                        // The guid is regenerated on every update, so it changes each time the
                        // operator is synced.
                        model0.v_guid_no = Guid.NewGuid().ToString();
                        model0.v_no = model.v_no;
                        model0.v_name = model.v_name;
                        LoginManager.Instance.UpdateAccount(model0);
                    }
                }
                else
                {
                    var message = string.Format("新增（名称：{0} 用户：{1}）", model.v_name, model.v_no);
                    SystemLogger.InsertLoggerToSystem("EYT606011", message, 0);
                    OperatorManager.Instance.AddOperatorModel(model);
                    // The added model's key is not read from the add call; the row is fetched
                    // again by number, and if it cannot be found no control or account is created.
                    model = OperatorManager.Instance.GetOperatorModel(model.v_no);
                    if (model == null)
                    {
                        continue;
                    }
                    sys_oper_dis_control control = new sys_oper_dis_control();
                    control.i_yg_pk = model.pk;
                    control.f_free_money = Convert.ToDecimal(data.yhMoney);
                    control.f_zs_money = Convert.ToDecimal(data.zsMoney);
                    control.i_zk_money = Convert.ToInt32(data.zkMoney);
                    OperatorManager.Instance.YgzkAdd(control);

                    // The new account takes the operator's key, number and name, with the same
                    // password fallback as the update branch.
                    base_user_account modelORG = new base_user_account();
                    modelORG.i_operator_pk = model.pk;
                    modelORG.v_guid_no = Guid.NewGuid().ToString();
                    modelORG.v_no = model.v_no;
                    modelORG.v_name = model.v_name;
                    modelORG.v_password = data.password;
                    if (string.IsNullOrEmpty(modelORG.v_password))
                    {
                        modelORG.v_password = EncryptHelper.Encrypt("<default-password>");
                    }
                    LoginManager.Instance.AddAccount(modelORG);
                }
            }
        }


        /// <summary>
        /// 解析要删除的系统用户
        /// </summary>
        /// <param name="dataString">字符串</param>
        public static void deleteOper(string dataString)
        {
            // Unlike the update method there is no empty-string check before parsing; the null and
            // count checks below handle empty results.
            var list = JsonHelper.FromJson<List<ParamManager.ResultParam.VersionParam>>(dataString);
            if (list == null)
            {
                return;
            }
            if (list.Count() <= 0)
            {
                return;
            }
            var sys_oper_infos = OperatorManager.Instance.GetOperatorModelList();
            if (sys_oper_infos == null)
            {
                sys_oper_infos = new List<sys_oper_info>();
            }
            foreach (var data in list)
            {
                // Operators are matched by number, and only the first match per entry is removed.
                sys_oper_info sys = sys_oper_infos.FirstOrDefault(n => n.v_no == data.no);
                if (sys != null)
                {
                    // The placeholders are swapped in the format, so the user number is printed
                    // before the name.
                    var message = string.Format("修改（用户：{1} 名称：{0}）", sys.v_name, sys.v_no);
                    SystemLogger.InsertLoggerToSystem("EYT606011", message, 0);
                    // The operator row is removed before its account; the account is found by the
                    // key of the snapshot entry sys.
                    OperatorManager.Instance.DeleteOperatorModel(sys.pk);
                    // The account is looked up by operator key, so it is removed even though its
                    // own row is not loaded here.
                    LoginManager.Instance.DeleteAccountByUserPK(sys.pk);
                }
            }
        }
    }
}
