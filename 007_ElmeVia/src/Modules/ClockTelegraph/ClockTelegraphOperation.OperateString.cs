/*
 * Builds the lines a clock-telegraph device shows when a card is presented, and returns whether
 * that card may operate the room. The card is checked with getBzOperation first, then with
 * getEmployeeInfo. If neither finds a staff record, the lines describe the room and end with a
 * refusal, and the result is false. Otherwise the room bound to the device's IP address is looked
 * up, and the lines show the card holder, the room status and, for status 1, billing time and a
 * settlement total. The log text builds up through ref arguments and is written once at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL.BillsManagement;

namespace ElmeVia.Modules.ClockTelegraph
{
    public partial class ClockTelegraphOperation
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetOperateString(string strDeviceID, string strDeviceIPAddress, string cardNo, out bool isBzCard, out string res)
        {
            // Starts false, so any path that does not reach the success branch (unknown card,
            // uninitialised room, exception) returns false.
            bool flag = false;
            isBzCard = false;
            // Log text that each lookup below appends to through ref, so the final log shows every
            // step for this device.
            string text = string.Format("设备IP：{0}，设备编号：{1}；", strDeviceIPAddress, strDeviceID);
            res = "";
            List<string> list = new List<string>();
            try
            {
                // Only a hit here sets isBzCard; a card found later by getEmployeeInfo still goes
                // on to the room branch, but with isBzCard left false.
                GarviTro.emp_staff_info bzOperation = getBzOperation(cardNo, ref text, true);
                if (bzOperation != null)
                {
                    isBzCard = true;
                }
                else
                {
                    bzOperation = getEmployeeInfo(cardNo, ref text, 1, false, true);
                    if (bzOperation == null)
                    {
                        // Unknown card: the two blank entries after the heading, and the two below
                        // when no room is found, keep the refusal notice at the same line position
                        // on the display either way.
                        list.Add("非管理卡");
                        list.Add("\r\n");
                        list.Add("\r\n");
                        base_room_Info roomInfo = getBzqRoomInfo(strDeviceIPAddress, ref text);
                        if (roomInfo == null)
                        {
                            list.Add("\r\n");
                            list.Add("\r\n");
                        }
                        else
                        {
                            list.Add(AllInfomation(roomInfo));
                            int? status = roomInfo.i_status;
                            // Checks the value first and HasValue second, so a null status falls
                            // through to the unknown-status line instead of matching 0.
                            if (status.GetValueOrDefault() == 0 && status.HasValue)
                            {
                                list.Add("房间已空闲");
                            }
                            else if (status.GetValueOrDefault() == 3 && status.HasValue)
                            {
                                list.Add("房间已预订");
                            }
                            else if (status.GetValueOrDefault() == 4 && status.HasValue)
                            {
                                list.Add("房间维修状态");
                            }
                            else if (status.GetValueOrDefault() == 1 && status.HasValue)
                            {
                                list.Add("房间占用中");
                            }
                            else
                            {
                                list.Add("房间状态未知");
                            }
                        }
                        list.Add("该房间当前不允许用户操作！");
                        flag = false;
                    }
                }
                // Reached by a card from either lookup, because bzOperation now holds whichever
                // record was found.
                if (bzOperation != null)
                {
                    base_room_Info bzqRoomInfo = getBzqRoomInfo(strDeviceIPAddress, ref text);
                    if (bzqRoomInfo == null)
                    {
                        // The text is logged here and again at the end, so this path writes the
                        // log twice.
                        WriteLog(text);
                        list.Add(bzOperation.v_job_card);
                        list.Add(bzOperation.v_name);
                        list.Add("\r\n");
                        // Dashes take the place of the room name and number, so the lines keep the
                        // same shape as when a room is found.
                        list.Add("----------------");
                        list.Add("----------------");
                        list.Add("该房间未初始化");
                        flag = false;
                    }
                    else
                    {
                        list.Add(bzOperation.v_job_card);
                        list.Add(bzOperation.v_name);
                        list.Add("房间：" + bzqRoomInfo.v_name);
                        list.Add(AllInfomation(bzqRoomInfo));
                        int? i_status = bzqRoomInfo.i_status;
                        if (i_status.GetValueOrDefault() == 0 && i_status.HasValue)
                        {
                            list.Add("房间已空闲");
                            list.Add("允许开台操作");
                        }
                        else if (i_status.GetValueOrDefault() == 3 && i_status.HasValue)
                        {
                            list.Add("房间已预订");
                            list.Add("允许预订处理");
                        }
                        else if (i_status.GetValueOrDefault() == 4 && i_status.HasValue)
                        {
                            list.Add("房间维修状态");
                            list.Add("允许维修处理");
                        }
                        else if (i_status.GetValueOrDefault() == 1 && i_status.HasValue)
                        {
                            string billingTime = "";
                            // Elapsed time since t_kaitai_time is truncated to whole units, e.g.
                            // 45 minutes gives "45分钟" and 150 minutes gives TotalHours 2.5, shown
                            // as "2小时".
                            TimeSpan timeSpan = DateTime.Now - bzqRoomInfo.t_kaitai_time.Value;
                            if (timeSpan.TotalMinutes < 60.0)
                            {
                                timeSpan = DateTime.Now - bzqRoomInfo.t_kaitai_time.Value;
                                billingTime = (int)timeSpan.TotalMinutes + "分钟";
                            }
                            else
                            {
                                timeSpan = DateTime.Now - bzqRoomInfo.t_kaitai_time.Value;
                                billingTime = (int)timeSpan.TotalHours + "小时";
                            }
                            // The settlement starts at f_dd_money, or at 0 when it has no value,
                            // and prestored item costs are added to it.
                            decimal settleMoney = 0m;
                            if (bzqRoomInfo.f_dd_money.HasValue)
                            {
                                settleMoney = bzqRoomInfo.f_dd_money.Value;
                            }
                            List<bill_prestore_item> roomItems = (new BillsManager()).GetoomHandPrestoreItemModelList(bzqRoomInfo.pk, false);
                            if (roomItems != null)
                            {
                                // Null entries are dropped before summing, so the lambda below
                                // never dereferences a null item.
                                roomItems = roomItems.Where((bill_prestore_item a) => a != null).ToList();
                            }
                            if (roomItems != null && roomItems.Count > 0)
                            {
                                decimal total = 0m;
                                roomItems.ForEach(delegate (bill_prestore_item m)
                                {
                                    // If either price or amount is null, the product is null and
                                    // adds 0; for example, price 12 and amount 3 add 36.
                                    total += (m.f_price * m.f_amount).GetValueOrDefault();
                                });
                                settleMoney += total;
                            }
                            list.Add("房间账单信息：");
                            list.Add("房间计费时间：" + billingTime);
                            list.Add("结算价格：" + settleMoney);
                        }
                        // Set for every status, including unknown ones, once a card holder and a
                        // room are both found.
                        flag = true;
                    }
                }
                text += "处理完成";
            }
            catch (Exception)
            {
                // On an exception the partial lines already added are still joined into res, while
                // the result is false.
                text += "结果异常!";
                flag = false;
            }
            WriteLog(text);
            res = ListToString(list);
            return flag;
        }

        /// <summary>
        /// 房间信息（编号、名称）
        /// </summary>
        private static string AllInfomation(base_room_Info roomInfo)
        {
            return string.Format("{0} {1}", roomInfo.v_no, roomInfo.v_name);
        }

        /// <summary>
        /// 报钟器显示行：逐行拼接
        /// </summary>
        private static string ListToString(List<string> list)
        {
            // Each entry becomes one display line, so a blank "\r\n" entry yields extra empty
            // lines.
            return string.Join("\r\n", list);
        }
    }
}
