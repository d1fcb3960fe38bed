/*
 * Routes front-desk button presses to room operations and reprints a bill for the selected room.
 * DealButtonEvent matches the pressed button's label string, with many actions reachable by two or
 * three labels. It then either passes the currently selected RoomTableListUCtrls.RoomDataModel to
 * a room helper or opens a modal dialog owned by PublicVariables.CurrentWindow, and afterwards
 * refreshes the table list. RePrintYinJian reads the same selected room and loads its hand records
 * by room pk. It builds a keyed payload with the static member data and current commodity list,
 * serializes it to JSON for PrintManager.PrintBillAdvance, and logs the operator taken from
 * PublicVariables.CurrentUser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;

using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.ClockRowRulesManager;
using GarviTro.VersionManager;
using VeltaVia.Views.FrontDeskViews.MeteringConsumption;
using QuaviNex.Common;
using ElmeVia.Modules.PrintManagerHelper;
using VeltaVia.Modules.MemberManager;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ClockTelegraph;

namespace VeltaVia.Views.FrontDeskViews.FrontDeskViews
{
    /// <summary>
    /// RoomTableModelFrontMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTableModelFrontMainWindow
    {
        /// <summary>
        /// Dispatches on exact, case-sensitive string equality against the button label. A label
        /// that matches no branch does nothing except the table refresh at the end.
        /// </summary>
        private void DealButtonEvent(string strName)
        {
            if (strName == "会员入场" || strName == "转台")
            {
                // This early return is the only path that skips UpdateTableInfoListUIControl at
                // the end, so with no room selected these two labels leave the list untouched.
                if (RoomTableListUCtrls.RoomDataModel == null || RoomTableListUCtrls.RoomDataModel.Data == null)
                {
                    return;
                }
                // The running software version picks between the SendOutHandWindow dialog and the
                // SendOutHandView dialog. In both cases the selected room's v_no is copied into
                // m_strRoomNo before the dialog is shown.
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.投罐钟)
                {
                    SendOutHandWindow dt = new SendOutHandWindow();
                    dt.Owner = PublicVariables.CurrentWindow;
                    if (RoomTableListUCtrls.RoomDataModel != null && RoomTableListUCtrls.RoomDataModel.Data != null)
                    {
                        dt.m_strRoomNo = RoomTableListUCtrls.RoomDataModel.Data.v_no;
                    }
                    // ShowDialog is modal, so the refresh at the end of this method runs only
                    // after the dialog closes.
                    dt.ShowDialog();
                }
                else
                {
                    SendOutHandView dt = new SendOutHandView();
                    dt.Owner = PublicVariables.CurrentWindow;
                    if (RoomTableListUCtrls.RoomDataModel != null && RoomTableListUCtrls.RoomDataModel.Data != null)
                    {
                        dt.m_strRoomNo = RoomTableListUCtrls.RoomDataModel.Data.v_no;
                    }
                    dt.ShowDialog();
                }
            }
            else if (strName == "挂房" || strName == "功能按钮01")
            {
                // The selected model goes to the helpers as it is and may be null when no room is
                // selected; only the "寄存销售" branch unwraps it first.
                GuaRoom(RoomTableListUCtrls.RoomDataModel);
            }
            else if (strName == "转房" || strName == "功能按钮02")
            {
                // The second argument is passed as true for both labels that reach this branch.
                TransRoom(RoomTableListUCtrls.RoomDataModel, true);
            }
            else if (strName == "服务记录")
            {
                SeviceRecord(RoomTableListUCtrls.RoomDataModel);
            }
            else if (strName == "房内消费")
            {
                Xiaofei(RoomTableListUCtrls.RoomDataModel);
            }
            else if (strName == "寄存销售" || strName == "功能按钮03")
            {
                // roomInfo stays null when no room or room data is selected, and JiCunXiaoShou
                // receives that null.
                GarviTro.base_room_Info roomInfo = null;
                if (RoomTableListUCtrls.RoomDataModel != null && RoomTableListUCtrls.RoomDataModel.Data != null)
                {
                    roomInfo = RoomTableListUCtrls.RoomDataModel.Data;
                }
                JiCunXiaoShou(roomInfo);
            }
            else if (strName == "开台" || strName == "功能按钮04")
            {
                KaiTai(RoomTableListUCtrls.RoomDataModel);
            }
            else if (strName == "加时" || strName == "功能按钮05")
            {
                EnterTimeChange(RoomTableListUCtrls.RoomDataModel);
            }
            else if (strName == "结账")
            {
                FinancialForm(RoomTableListUCtrls.RoomDataModel);
            }
            else if (strName == "时钟异常")
            {
                VeltaVia.Views.FrontDeskViews.HandOperation.TimeManageWindow wdt = new TimeManageWindow();
                wdt.Owner = PublicVariables.CurrentWindow;
                wdt.ShowDialog();
            }
            else if (strName == "换班下工" || strName == "功能按钮06")
            {
                // The HandType argument decides which mode LockHandWindow opens in; the
                // "功能按钮17"/"功能按钮18" and "功能按钮19"/"功能按钮20" branches reuse the same window with
                // other values.
                LockHandWindow wdt = new LockHandWindow(VeltaVia.Views.FrontDeskViews.HandOperation.LockHandWindow.HandType.CheckoutHnad );
                wdt.Owner = PublicVariables.CurrentWindow;
                wdt.ShowDialog();
            }
            else if (strName == "会员卡账" || strName == "功能按钮07")
            {
                handleHuiYuanKaZhang();
            }
            else if (strName == "服务中心")
            {
                dealServiceCenter(RoomTableListUCtrls.RoomDataModel);
            }
            else if (strName == "重打印印鉴" || strName == "功能按钮08")
            {
                RePrintYinJian();
            }
            else if (strName == "功能按钮09" || strName == "功能按钮10")
            {
                showBusinessParameterSetting();
            }
            else if (strName == "功能按钮11" || strName == "功能按钮12")
            {
                handleOperationA();
            }
            else if (strName == "功能按钮13" || strName == "功能按钮14")
            {
                handleOperationB();
            }
            else if (strName == "功能按钮15" || strName == "功能按钮16")
            {
                handleOperationC();
            }
            else if (strName == "功能按钮17" || strName == "功能按钮18")
            {
                LockHandWindow wdt = new LockHandWindow(VeltaVia.Views.FrontDeskViews.HandOperation.LockHandWindow.HandType.TheTechnician);
                wdt.Owner = PublicVariables.CurrentWindow;
                // The log entry is written before the dialog opens, so it is recorded even if the
                // operator cancels. Both labels in this pair log under the "功能按钮17" key.
                string strLoggerContent = string.Format("操作人:{0}({1})", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("功能按钮17", strLoggerContent);
                wdt.ShowDialog();
            }
            else if (strName == "功能按钮19" || strName == "功能按钮20")
            {
                LockHandWindow wdt = new LockHandWindow(VeltaVia.Views.FrontDeskViews.HandOperation.LockHandWindow.HandType.ChangeTechnician);
                wdt.Owner = PublicVariables.CurrentWindow;
                string strLoggerContent = string.Format("操作人:{0}({1})", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("功能按钮19", strLoggerContent);
                wdt.ShowDialog();
            }
            else if (strName == "退出系统" || strName == "功能按钮21" || strName == "功能按钮22")
            {
                exitTzxSystem();
            }
            else if (strName == "功能按钮23")
            {
                // Logs the operator, then triggers the clock operation directly without any dialog
                // or room selection.
                string strLoggerContent = string.Format("操作人:{0}({1})", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("功能按钮24", strLoggerContent);
                ClockTelegraphOperation.bzqClockJinJiAnNiu();
            }
            else if (strName == "功能按钮25")
            {
                // Unlike the neighbouring branches, this call writes no log entry.
                ClockRowRulesManagment.bzqClockCuiZhong();
            }
            else if (strName == "计量")
            {
                // The metering window is opened with no room data passed in, and the log entry
                // precedes ShowDialog.
                MeteringConsumptionWindow WBusinessWdt = new MeteringConsumptionWindow();
                WBusinessWdt.Owner = PublicVariables.CurrentWindow;
                string strLoggerContent = string.Format("操作人:{0}({1})", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("计量", strLoggerContent);
                WBusinessWdt.ShowDialog();
            }
            // Runs after every branch, including labels that matched nothing, so the room table
            // reflects any changes the dialogs made.
            UpdateTableInfoListUIControl();
        }
        /// <summary>
        /// Reprints the bill for the selected room in one of two ways. If the room has a v_dd_no,
        /// it always prints, using that number when no hand records exist. If v_dd_no is null, it
        /// prints only when hand records exist. With no room selected it does nothing.
        /// </summary>
        private void RePrintYinJian()
        {
            if (RoomTableListUCtrls.RoomDataModel != null && RoomTableListUCtrls.RoomDataModel.Data != null && RoomTableListUCtrls.RoomDataModel.Data.v_dd_no != null)
            {
                List<string> handInfoConntList = new List<string>();
                List<string> allDiscontHandToday = new List<string>();
                // Loads the hand records linked to the room by its pk. A null or empty result
                // selects the fallback payload below.
                List<GarviTro.base_hand_info> handDataInfos = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetRoomPkHandInfoModelList(RoomTableListUCtrls.RoomDataModel.Data.pk);
                if (handDataInfos == null || handDataInfos.Count == 0)
                {
                    // Fallback payload: the room's own v_dd_no is the bill number,
                    // bolIsShowYangCha is false, and both number lists are sent empty. shiFuCount
                    // 0 and isExitChangeElapsedTime false are fixed in every payload in this
                    // method.
                    Dictionary<string, Object> dic = new Dictionary<string, object>();
                    dic.Add("v_yj_no", RoomTableListUCtrls.RoomDataModel.Data.v_dd_no);
                    dic.Add("bolIsShowYangCha", false);
                    dic.Add("validManNos", handInfoConntList);
                    dic.Add("member", MemberManager.MemberData);
                    dic.Add("ListZuoHaoYiKou", allDiscontHandToday);
                    dic.Add("shiFuCount", 0);
                    dic.Add("isExitChangeElapsedTime", false);
                    dic.Add("listversion19JiaoGuiItems", ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList);
                    PrintManager.PrintBillAdvance(JsonHelper.ToJson(dic));
                }
                else
                {
                    string strShowNo = "";
                    // handInfoConntList keeps each distinct v_zuhao_no, while allDiscontHandToday
                    // keeps every v_dd_no including repeats. For example, zuhao values 1, 1, 2
                    // give validManNos [1, 2], and ListZuoHaoYiKou gets three entries.
                    foreach (GarviTro.base_hand_info model in handDataInfos)
                    {
                        if (!handInfoConntList.Contains(model.v_zuhao_no))
                        {
                            handInfoConntList.Add(model.v_zuhao_no);
                        }
                        // strShowNo takes the first non-empty v_dd_no in list order. Records with
                        // v_dd_no null, "A", "B" yield "A"; if all are empty, the payload carries
                        // "".
                        if (string.IsNullOrEmpty(strShowNo))
                        {
                            strShowNo = model.v_dd_no;
                        }
                        allDiscontHandToday.Add(model.v_dd_no);
                    }
                    Dictionary<string, Object> dic = new Dictionary<string, object>();
                    dic.Add("v_yj_no", strShowNo);
                    dic.Add("bolIsShowYangCha", true);
                    dic.Add("validManNos", handInfoConntList);
                    dic.Add("member", MemberManager.MemberData);
                    dic.Add("ListZuoHaoYiKou", allDiscontHandToday);
                    dic.Add("shiFuCount", 0);
                    dic.Add("isExitChangeElapsedTime", false);
                    dic.Add("listversion19JiaoGuiItems", ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList);
                    PrintManager.PrintBillAdvance(JsonHelper.ToJson(dic));
                }
                UpdateTableInfoListUIControl();
				// The log names the room's v_dd_no, not the number actually printed, which can
				// differ when hand records exist.
				string strLoggerContent = string.Format("操作人:{0}({1}),房间号:{2}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, RoomTableListUCtrls.RoomDataModel.Data.v_dd_no);
                VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("重打印印鉴", strLoggerContent);
            }
            else if (RoomTableListUCtrls.RoomDataModel != null && RoomTableListUCtrls.RoomDataModel.Data != null && RoomTableListUCtrls.RoomDataModel.Data.v_dd_no == null)
            {
                // This branch handles a room whose v_dd_no is null. If no hand records exist,
                // nothing is printed, refreshed or logged here.
                List<GarviTro.base_hand_info> handDataInfos = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetRoomPkHandInfoModelList(RoomTableListUCtrls.RoomDataModel.Data.pk);
                if (handDataInfos != null && handDataInfos.Count > 0)
                {
                    string strShowNo = "";
                    List<string> handInfoConntList = new List<string>();
                    List<string> allDiscontHandToday = new List<string>();
                    // The local list names are swapped relative to the first branch, but the
                    // dictionary keys below map them the same way. validManNos receives distinct
                    // v_zuhao_no values and ListZuoHaoYiKou receives every v_dd_no.
                    foreach (GarviTro.base_hand_info model in handDataInfos)
                    {
                        if (!allDiscontHandToday.Contains(model.v_zuhao_no))
                        {
                            allDiscontHandToday.Add(model.v_zuhao_no);
                        }
                        if (string.IsNullOrEmpty(strShowNo))
                        {
                            strShowNo = model.v_dd_no;
                        }
                        handInfoConntList.Add(model.v_dd_no);
                    }
                    // Each key is added once, so Dictionary.Add cannot throw on a duplicate key.
                    // The serialized JSON keeps the same key set across all three print paths.
                    Dictionary<string, Object> dic = new Dictionary<string, object>();
                    dic.Add("v_yj_no", strShowNo);
                    dic.Add("bolIsShowYangCha", true);
                    dic.Add("validManNos", allDiscontHandToday);
                    dic.Add("member", MemberManager.MemberData);
                    dic.Add("ListZuoHaoYiKou", handInfoConntList);
                    dic.Add("shiFuCount", 0);
                    dic.Add("isExitChangeElapsedTime", false);
                    dic.Add("listversion19JiaoGuiItems", ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList);
                    PrintManager.PrintBillAdvance(JsonHelper.ToJson(dic));

                    UpdateTableInfoListUIControl();
                    // With no v_dd_no on the room, the log identifies it by the first hand
                    // record's v_room_no instead.
                    string strLoggerContent = string.Format("操作人:{0}({1}),房间号:{2}", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, handDataInfos[0].v_room_no);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("重打印印鉴", strLoggerContent);
                }
            }
        }

    }
}
