/*
 * When the current software version is BaoFangVersion, checks whether a room's bought time
 * (i_czkz_type 1) or its order deposit (i_czkz_type 2) has run out. If it has, the room's billing
 * is paused and saved, and the unpaid linked order gets the new i_jfsc. The display is shut off
 * and the lamp auto-close flag is handled. Every unpaused employee time rule under the same
 * s_room_member_id is then paused too.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.StaticVariables;

namespace ElmeVia.Modules.RulesManager
{
    public partial class PaymentRuleManager
    {
        /// <summary>
        /// Returns false when any precondition fails or nothing has run out, and true once the
        /// pause path has run, even if no employee rules exist.
        /// </summary>
        private bool HandleTaskStatus(base_room_Info model)
        {
            bool result = false;

            if (PublicVariables.CurrentVersion.CurrentSoftVersion != GarviTro.VersionManager.SoftVersionType.BaoFangVersion)
            {
                return result;
            }

            // A null i_czkz_type passes this check because null == 0 is false, but the HasValue
            // test below then skips the switch, so the method returns false.
            if (model.i_czkz_type == 0 || model.i_status == 0 || model.i_status > 2 || model.i_op_type == 1)
            {
                return result;
            }

            // At least one of i_tzjf or i_gbdk must be set; null values also get past this check.
            if (model.i_tzjf == 0 && model.i_gbdk == 0)
            {
                return result;
            }

            bool isAccountBuyTimeOut = false;
            decimal accountmoney = 0;

            if (model.i_czkz_type.HasValue)
            {
                switch (model.i_czkz_type.Value)
                {
                    case 1:
                        // The elapsed value is endTime minus kaitaiTime, both parsed from the
                        // helper's strings, minus i_ztsc. It is compared with i_tzjfsc × 60; for
                        // example, i_tzjfsc 30 gives 1800, so an elapsed value of 1900 marks the
                        // time as used up.
                        if (model.i_tzjfsc != 0)
                        {
                            string endTime = QuaviNex.ZenrarenDataTimeHelper.DataTimeToTimeLongString(DateTime.Now);

                            string kaitaiTime = QuaviNex.ZenrarenDataTimeHelper.DataTimeToTimeLongString(model.t_kaitai_time.Value);

                            //减去暂停时间 结束时间
                            long jtTotalTime = Int64.Parse(endTime) - Int64.Parse(kaitaiTime) - model.i_ztsc.Value;

                            // If i_tzjfsc is null, this is null and the lifted comparison below is
                            // false.
                            long? totalSchedulingTime = model.i_tzjfsc * 60;

                            if (totalSchedulingTime < jtTotalTime)
                            {
                                isAccountBuyTimeOut = true;//账号购买的时间用完
                            }
                        }
                        break;

                    case 2:
                        // The order is looked up by the room's member id; a missing order or a
                        // zero deposit leaves the time marked as not run out.
                        var billmodel = (GarviTro.bill_order_data)new GarviTro.BLL.data.OrderInfoManager().GetOrderDataByOrderId(model.s_room_member_id);//账单查询
                        if (billmodel == null || billmodel.f_deposit_money == 0)
                        {
                            break;
                        }

                        accountmoney = billmodel.f_deposit_money.Value;

                        // The deposit is only checked while time billing is active and not paused,
                        // or while close-door pay is on and has not yet auto-closed.
                        bool isTimePay = model.i_tzjf == 1 && model.i_ztjf == 0;
                        bool isCloseDoorPay = model.i_gbdk == 1 && model.i_auto_gbdk == 0;

                        if (isTimePay || isCloseDoorPay)
                        {
                            decimal ddMoney = model.f_dd_money.Value;
                            // Run out when the deposit is at most f_dd_money; for example, deposit
                            // 50 and f_dd_money 50 count as run out.
                            if (billmodel.f_deposit_money <= ddMoney)
                            {
                                isAccountBuyTimeOut = true;
                            }
                        }
                        break;
                }
            }

            if (!isAccountBuyTimeOut)
            {
                return result;
            }

            if (model.i_tzjf == 1)
            {
                // Raises i_jfsc to at least the full bought time; for example, i_tzjfsc 60 sets a
                // billed 3400 up to 3600.
                if (model.i_jfsc < model.i_tzjfsc * 60)
                {
                    model.i_jfsc = model.i_tzjfsc * 60;
                }

                model.i_ztjf = 1;
                model.t_zanting_time = DateTime.Now;

                new GarviTro.BLL.RoomManager.RoomInfoManager().HandlerTaskStatus(model.i_pk, model.i_ztjf.Value, model.t_zanting_time.Value, model.t_kaitai_time.Value, model.i_ztsc.Value, model.i_jfsc.Value);

                var orderData = (GarviTro.bill_order_data)new GarviTro.BLL.data.OrderInfoManager().GetOrderDataByOrderId(model.s_room_member_id);
                // The order is only updated while its i_status is 0 or 1, which matches the inline
                // note about an unpaid bill.
                if (orderData != null && (orderData.i_status == 0 || orderData.i_status == 1))
                {
                    orderData.i_jfsc = model.i_jfsc;
                    new GarviTro.BLL.data.OrderInfoManager().Update(orderData);//账单未支付成功就更新计费时间
                }

                DeviceManager.FourHardwareClass fourhardware = new DeviceManager.FourHardwareClass();
                fourhardware.KtLEDFourHardware(model, null, 0);//关闭显示

                ElmeVia.LogManagers.MyLogManager.WriteLog("RuleControl", string.Format("包房关门结算1 {0} {1} {2}", model.v_room_name, model.v_room_no, model.s_room_member_id), 0);
            }

            if (model.i_gbdk == 1 && model.i_auto_gbdk == 0)
            {
                if (!string.IsNullOrEmpty(model.s_lamp_ip) || new DeviceManager.FourHardwareClass().IsLampControlDevice(model))
                {
                    // Reloads the device settings so that i_host_lamp_control is current before it
                    // is read.
                    DeviceParamenterSetting.ReadSetting();

                    string pState = Convert.ToString(DeviceParamenterSetting.i_host_lamp_control);
                    // When it is "off", room light control is set up and the room's lights are
                    // switched. The room is then saved with i_auto_gbdk 2 and i_lamp_status 0;
                    // otherwise it is only flagged 1.
                    if (pState == "off")
                    {
                        TableInfoManager.InitRoomLightControl();
                        ElmeVia.Modules.RoomManager.TableInfoManager.IsRoomLightControlDevice(model, false, false);

                        var loginfo = string.Format("包房关门结算2-超时结算 {0} {1} {2} {3} {4} {5}",
                            model.v_room_name,
                            model.v_room_no,
                            model.s_room_member_id,
                            QuaviNex.ZenrarenDataTimeHelper.SecondsToTimeString(model.i_jfsc.Value, "HH:mm:ss"),
                            model.f_dd_money,
                            accountmoney);
                        ElmeVia.LogManagers.MyLogManager.WriteLog("RuleControl", loginfo, 0);

                        model.i_auto_gbdk = 2;
                        model.i_lamp_status = 0;
                        new GarviTro.BLL.RoomManager.RoomInfoManager().UpdateRoomInfo(model);
                    }
                    else
                    {
                        model.i_auto_gbdk = 1;
                    }

                    // Saves the auto-close flag in both branches, and in the "off" branch this
                    // runs after the full room update.
                    new GarviTro.BLL.RoomManager.RoomInfoManager().UpdateRoomAutoGbdk(model.i_pk, model.i_auto_gbdk.Value);
                }
            }

            //暂停此用户所有服务计费
            List<bill_order_emp_time_rules> ztList = new BillOrderEmpTimeRuleManager().GetBillOrderEmpTimeRuleList(model.s_room_member_id);

            // An empty rule list still counts as success, because the room itself was already
            // paused.
            if (ztList == null || ztList.Count == 0)
            {
                return true;
            }

            foreach (bill_order_emp_time_rules entity in ztList)
            {
                // Entries that are already paused are skipped so that their t_zanting_time is not
                // overwritten.
                if (entity.i_ztjf == 1)
                {
                    continue;
                }

                // Uses the same floor as the room, the bought minutes × 60, so the service time is
                // never billed below it.
                if (entity.i_jfsc < model.i_tzjfsc * 60)
                {
                    entity.i_jfsc = model.i_tzjfsc * 60;
                }

                entity.i_ztjf = 1;
                entity.t_zanting_time = DateTime.Now;

                new BillOrderEmpTimeRuleManager().HandlerTaskStatus(entity.i_pk, entity.i_ztjf.Value, entity.t_zanting_time.Value);

                // The staff lookup only feeds the log; a missing employee skips the log line, but
                // the pause has already been saved.
                var staff = (emp_staff_info)new EmployInfoManager().GetEmployeeInfoByEmpID(entity.i_emp_pk.Value);
                if (staff == null)
                {
                    continue;
                }

                ElmeVia.LogManagers.MyLogManager.WriteLog("RuleControl", string.Format("用户服务暂停计费结束:{0} {1} {2} {3} {4}", model.v_room_name, model.v_room_no, model.s_room_member_id, staff.s_emp_name, staff.s_emp_code), 0);
            }

            return true;
        }
    }
}
