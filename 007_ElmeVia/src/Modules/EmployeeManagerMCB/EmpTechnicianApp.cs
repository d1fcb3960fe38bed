/*
 * Routes incoming queue messages for the technician app to the matching employee, clock, order and
 * item handlers. InitTechnicianApp assigns delegateMQMsgAPP to
 * ZenrarenMQManager.delegateMQMsgMACAPP, so a call through that field reaches this handler, and
 * then calls LoadCallBellMsg. delegateMQMsgAPP compares msgType against the DictZenrarenMsgReceive
 * constants, parses msgContent as a JSON list whose element type depends on the message type, and
 * hands values from the list's first entry to one handler.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using QuaviNex;
using QuaviNex.Common;
using ObleTra;
using ObleTra.ZenrarenMQManager;
using GarviTro;
using System.Windows.Threading;
using ElmeVia.Modules.ClockTelegraph;
using ElmeVia.Modules.SchedulingManager;
using ObleTra.ParamManager.MQParam;

using ElmeVia.Modules.ParameterSetting;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    public partial class EmpTechnicianApp
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitTechnicianApp()
        {
            // Plain assignment replaces any handler already stored in this field instead of adding
            // to it.
            ZenrarenMQManager.delegateMQMsgMACAPP = delegateMQMsgAPP;
            LoadCallBellMsg();
        } //end func

        /// <summary>
        /// Both dictionaries start as null, so any reader must allow for null until they are
        /// assigned.
        /// </summary>
        private static Dictionary<string, string> m_CallDict = null;
        private static Dictionary<string, string> m_CallMsgDict = null;

        /// <summary>
        /// The if/else chain runs at most one branch: the first constant equal to msgType wins, and
        /// an unmatched type does nothing. Each branch acts only when the parsed list is non-null
        /// and non-empty, and it reads only index 0. For example, a two-entry list is handled for
        /// its first entry only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void delegateMQMsgAPP(DelegateMQMsg model)
        {
            string msgType = model.msgType;
            // Each of these lists is filled only inside its own branch, and the rest stay null.
            List<EmpTechnicianAppClockParam> empTempList = null;
            List<EmpTechnicianAppClockParam> empUpdateList = null;
            List<AppJiaClockParam> addClockList = null;
            List<EmpTechnicianAppClockParam> empClockList = null;
            List<AppHuanEmpParam> huanList = null;
            List<AppHuanItemParam> huanItemList = null;
            List<AppDKU> dukorderList = null;
            List<EmpTechnicianAppClockParam> empEditList = null;
            List<AppOrderInfoParam> orderUpList = null;

            if (msgType == DictZenrarenMsgReceive.logout_MQMsg)
            {
                // This message's content holds a list whose first entry carries its own nested
                // msgContent string, and that string is what gets passed on.
                dukorderList = JsonHelper.FromJson<List<AppDKU>>(model.msgContent);
                if (dukorderList != null && dukorderList.Count > 0)
                {
                    APP_DKY(dukorderList[0].msgContent);            /*处理打卡信息*/
                }
            }
            else if (msgType == DictZenrarenMsgReceive.delete_MQMsg)
            {
                // Only the employee number of the first entry is used.
                empTempList = JsonHelper.FromJson<List<EmpTechnicianAppClockParam>>(model.msgContent);
                if (empTempList != null && empTempList.Count > 0)
                {
                    DelTempEmp(empTempList[0].empNo);
                }
            }
            else if (msgType == DictZenrarenMsgReceive.updateemp_MQMsg)
            {
                empUpdateList = JsonHelper.FromJson<List<EmpTechnicianAppClockParam>>(model.msgContent);
                if (empUpdateList != null && empUpdateList.Count > 0)
                {
                    UpdateTempEmp(empUpdateList[0].empNo);
                }
            }
            else if (msgType == DictZenrarenMsgReceive.add_MQMsg)
            {
                // Four fields of the first entry are passed, in this order: employee, service,
                // clock number, yxyNo.
                addClockList = JsonHelper.FromJson<List<AppJiaClockParam>>(model.msgContent);
                if (addClockList != null && addClockList.Count > 0)
                {
                    AddWorkAndClockInfo(addClockList[0].empNo, addClockList[0].serviceNo, addClockList[0].clockNum, addClockList[0].yxyNo);
                }
            }
            else if (msgType == DictZenrarenMsgReceive.updateclockinfo_MQMsg)
            {
                empClockList = JsonHelper.FromJson<List<EmpTechnicianAppClockParam>>(model.msgContent);
                if (empClockList != null && empClockList.Count > 0)
                {
                    EditWorkAndClockInfo(empClockList[0].empNo);
                }
            }
            else if (msgType == DictZenrarenMsgReceive.exchangeemp_MQMsg)
            {
                // The old employee number comes from the top level of the entry. The clock type,
                // gender and new employee number come from its nested newInfo object.
                huanList = JsonHelper.FromJson<List<AppHuanEmpParam>>(model.msgContent);
                if (huanList != null && huanList.Count > 0)
                {
                    ChangeChufangEmp(huanList[0].oldEmpNo, huanList[0].newInfo.clockType, huanList[0].newInfo.empMale, huanList[0].newInfo.empNo);
                }
            }
            else if (msgType == DictZenrarenMsgReceive.updateorderitem_MQMsg)
            {
                // The employee number and serverNo of the first entry are passed on.
                huanItemList = JsonHelper.FromJson<List<AppHuanItemParam>>(model.msgContent);
                if (huanItemList != null && huanItemList.Count > 0)
                {
                    BathHuancai(huanItemList[0].empNo, huanItemList[0].serverNo);
                }
            }
            else if (msgType == DictZenrarenMsgReceive.getempbathhandworkinfo_MQMsg)
            {
                empEditList = JsonHelper.FromJson<List<EmpTechnicianAppClockParam>>(model.msgContent);
                if (empEditList != null && empEditList.Count > 0)
                {
                    UpdateEmpInfo(empEditList[0].empNo);
                }
            }
            else if (msgType == DictZenrarenMsgReceive.updateitem_MQMsg)
            {
                // Unlike the other branches, this one passes the whole first entry rather than
                // selected fields.
                orderUpList = JsonHelper.FromJson<List<AppOrderInfoParam>>(model.msgContent);
                if (orderUpList != null && orderUpList.Count > 0)
                {
                    ModOrderAndTimeBill(orderUpList[0]);
                }
            }
        } //end func
    } //class end
} //namespace end
