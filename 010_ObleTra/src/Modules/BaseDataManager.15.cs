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
            // Existing operators are read once. Every entry is matched against this snapshot, not
            // against rows written earlier in the same loop.
            var sys_oper_infos = OperatorManager.Instance.GetOperatorModelList();
            if (sys_oper_infos == null)
            {
                sys_oper_infos = new List<sys_oper_info>();
            }
            var base_department_infos = DepartmentManager.Instance.GetOperDepartmentModelList();
            // With no departments nothing can be placed, so the whole batch is dropped.
            if (base_department_infos == null || base_department_infos.Count() <= 0)
            {
                return;
            }
            foreach (var data in list)
            {
                sys_oper_info model = sys_oper_infos.FirstOrDefault(n => n.f_login_name == data.no);
                if (model == null)
                {
                    model = new sys_oper_info();
                    model.t_create_time = DateTime.Now;
                }
                model.f_login_name = data.no;
                model.f_name = data.name;
                // An operator whose dutyNo matches no department is skipped entirely. A new one is
                // never saved, and an existing one keeps its stored values even though its name
                // fields were already overwritten in memory.
                var firstOrDefault = base_department_infos.FirstOrDefault(n => n.f_mark_code == data.dutyNo);
                if (firstOrDefault == null)
                {
                    continue;
                }
                model.i_xzbm_pk = firstOrDefault.i_department_pk;
                model.f_duty_no = data.dutyNo;
                // Convert.ToInt32 turns null into 0 but throws on non-numeric text. An exception
                // here aborts the rest of the list, and operators already written stay written.
                model.i_version = Convert.ToInt32(data.version);
                model.f_phone = data.phone;
                model.i_sex = Convert.ToInt32(data.sex);
                // A null birthday becomes DateTime.MinValue.
                model.t_birthday = Convert.ToDateTime(data.birthday);
                model.f_idcard = data.idCard;
                model.f_address = data.address;
                model.f_email = data.email;
                model.i_state = Convert.ToInt32(data.state);
                model.i_cklsjl_flag = Convert.ToInt32(data.cklsjlFlag);
                model.i_tssq_flag = Convert.ToInt32(data.tssqFlag);
                model.i_zksq_flag = Convert.ToInt32(data.zksqFlag);
                model.f_remark = data.remark;
                // A freshly created model keeps the default key of zero, so a positive key means
                // the row was found in the snapshot and is updated rather than inserted.
                if (model.i_operator_pk > 0)
                {
                    var message = string.Format("修改（名称：{0} 用户：{1}）", model.f_name, model.f_login_name);
                    // The change is logged before the update is attempted, so the log entry exists
                    // even if the update fails.
                    SynchroIeamLoginLog("EYT606011", message, 0);
                    OperatorManager.Instance.UpdateByKey(model);
                    sys_oper_dis_control control = OperatorManager.Instance.GetModelForOperationId(model.i_operator_pk);
                    if (control != null)
                    {
                        control.f_free_money = Convert.ToDecimal(data.yhMoney);
                        control.f_zs_money = Convert.ToDecimal(data.zsMoney);
                        control.i_zk_money = Convert.ToInt32(data.zkMoney);
                        OperatorManager.Instance.UpdateByKey(control);
                    }
                    else
                    {
                        // Some existing operators may have no discount control row yet, so one is
                        // created for them with the same limits.
                        control = new sys_oper_dis_control();
                        control.i_yg_pk = model.i_operator_pk;
                        control.f_free_money = Convert.ToDecimal(data.yhMoney);
                        control.f_zs_money = Convert.ToDecimal(data.zsMoney);
                        control.i_zk_money = Convert.ToInt32(data.zkMoney);
                        OperatorManager.Instance.AddOrUpdateByKey(control);
                    }

                    base_user_account model0 = base_user_accountI().GetModelForOperationId(model.i_operator_pk);
                    if (model0 == null)
                    {
                        model0 = new base_user_account();
                        model0.i_operator_pk = model.i_operator_pk;
                        model0.f_customer_pk = Guid.NewGuid().ToString();
                        model0.f_login_code = model.f_login_name;
                        model0.f_login_name = model.f_name;
                        model0.f_password = data.password;
                        // A password is supplied only when the account is first created. An empty
                        // or null value falls back to the encrypted default.
                        if (string.IsNullOrEmpty(model0.f_password))
                        {
                            model0.f_password = EncryptHelper.Encrypt("<default-password>");
                        }
                        var resultORG = base_user_accountI().AddOrUpdateByKey(model0);
                    }
                    else
                    {
                        // Each update of an existing account gives it a new f_customer_pk. The
                        // stored password is left as it is, and data.password is ignored on this
                        // path.
                        model0.f_customer_pk = Guid.NewGuid().ToString();
                        model0.f_login_code = model.f_login_name;
                        model0.f_login_name = model.f_name;
                        base_user_accountI().UpdateByKey(model0);
                    }
                }
                else
                {
                    var message = string.Format("新增（名称：{0} 用户：{1}）", model.f_name, model.f_login_name);
                    SynchroIeamLoginLog("EYT606011", message, 0);
                    OperatorManager.Instance.AddOrUpdateByKey(model);
                    // The insert does not hand back the new key here, so the row is read again by
                    // login name. The discount control and login account both need i_operator_pk.
                    // If the re-read finds nothing, the operator stays without either.
                    model = OperatorManager.Instance.GetModelForLoginName(model.f_login_name);
                    if (model == null)
                    {
                        continue;
                    }
                    sys_oper_dis_control control = new sys_oper_dis_control();
                    control.i_yg_pk = model.i_operator_pk;
                    control.f_free_money = Convert.ToDecimal(data.yhMoney);
                    control.f_zs_money = Convert.ToDecimal(data.zsMoney);
                    control.i_zk_money = Convert.ToInt32(data.zkMoney);
                    OperatorManager.Instance.AddOrUpdateByKey(control);

                    base_user_account modelORG = new base_user_account();
                    modelORG.i_operator_pk = model.i_operator_pk;
                    modelORG.f_customer_pk = Guid.NewGuid().ToString();
                    modelORG.f_login_code = model.f_login_name;
                    modelORG.f_login_name = model.f_name;
                    modelORG.f_password = data.password;
                    if (string.IsNullOrEmpty(modelORG.f_password))
                    {
                        modelORG.f_password = EncryptHelper.Encrypt("<default-password>");
                    }
                    base_user_accountI().AddOrUpdateByKey(modelORG);
                }
            }
        }


        /// <summary>
        /// 解析要删除的系统用户
        /// </summary>
        /// <param name="dataString">字符串</param>
        public static void deleteOper(string dataString)
        {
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
                // Operators are matched by f_stop_version, not by login name, and only the first
                // match per entry is removed. A null strVersion converts to 0, and a non-numeric
                // one throws and stops the remaining entries.
                sys_oper_info sys = sys_oper_infos.FirstOrDefault(n => n.f_stop_version == Convert.ToInt32(data.strVersion));
                if (sys != null)
                {
                    // The log text is the same update message used for edits, with the user placed
                    // first.
                    var message = string.Format("修改（用户：{1} 名称：{0}）", sys.f_name, sys.f_login_name);
                    SynchroIeamLoginLog("EYT606011", message, 0);
                    // The operator row is removed before its account is looked up. The account
                    // lookup still works because the key is taken from the snapshot entry sys.
                    OperatorManager.Instance.DeleteOperaID(sys.i_operator_pk);
                    base_user_account model = base_user_accountI().GetModelForOperationId(sys.i_operator_pk);
                    if (model != null)
                    {
                        // Devices are notified with the account's f_customer_pk, so this has to
                        // happen before the account row is deleted below.
                        RabbitMQServiceCommon.ClientDeviceChangedStateRequest(SystemManager.Instance(), model.f_customer_pk);
                    }
                    base_user_accountI().DeleteOperaID(sys.i_operator_pk);
                }
            }
        }
    }
}
