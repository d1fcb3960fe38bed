/*
 * Answers card-reader requests from clock-control devices: a member lookup with a password check,
 * a guest-group lookup by card, a list of staff whose timed service ends soon, and a check of what
 * kind of staff card was swiped. Each method starts a log string with the device IP and ID,
 * appends what happened, and writes it to the system log under the "钟控" category. Results go back
 * to the caller as a bool, with details in ref or out strings or lists. The guest and coming-soon
 * queries first map the device IP to a room through getBzqRoomInfo. Those two queries and the
 * member lookup catch exceptions, log them and return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;

namespace ElmeVia.Modules.ClockTelegraph
{
    /// <summary>
    /// 钟控公用操作方法类
    /// </summary>
    public partial class ClockTelegraphOperation
    {
        /// <summary>
        /// 查询会员信息
        /// </summary>
        /// <param name="strDeviceID">设备唯一编号</param>
        /// <param name="strDeviceIPAddress">ip地址</param>
        /// <param name="strVIPCardID">会员卡片ID</param>
        /// <param name="strVIPCardPassword">会员密码</param>
        /// <param name="strVIPInfo">输出显示会员内容</param>
        /// <returns>成功返回true，否则返回false</returns>
        public bool QueryMemberVIPInfo(string strDeviceID, string strDeviceIPAddress, string strVIPCardID, string strVIPCardPassword, ref string strVIPInfo)
        {
            // Becomes true only when a card record is found, and goes back to false if the
            // password does not match.
            bool bRet = false;
            // Holds the card-number suffix, which is later put after strVIPInfo, so the log reads,
            // for example, "会员密码错误会员卡号:123".
            string strOutPutInfo = string.Concat("会员卡号:", strVIPCardID);
            try
            {
                mem_data memData = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModelByCardNoModel(strVIPCardID);
                if (memData != null)
                {
                    bRet = true;
                    //判断会员密码是否正确
                    if (!string.IsNullOrEmpty(memData.v_password) && memData.v_password != strVIPCardPassword)
                    {
                        // Only a non-empty stored password is checked, and it must match exactly;
                        // a record with no password accepts any entered password.
                        bRet = false;
                        strVIPInfo = "会员密码错误";
                    }
                    if (bRet)
                    {
                        // strVIPInfo is a ref parameter, so these lines append to whatever the
                        // caller passed in. With name "Li", type "金卡" and balance 100, three lines
                        // are added: 会员：Li / 卡类型：金卡 / 余额：100.
                        strVIPInfo = string.Concat(strVIPInfo, "会员：", memData.v_name);
                        strVIPInfo = string.Concat(strVIPInfo, Environment.NewLine, "卡类型：", memData.v_hy_lx_name);
                        strVIPInfo = string.Concat(strVIPInfo, Environment.NewLine, "余额：", memData.f_total_money.ToString());
                    }
                }
                else
                {
                    // An unknown card replaces the caller's text with this note and returns false.
                    strVIPInfo = "，该卡可能是新开卡";
                }
            }
            catch (Exception exce)
            {
                // On an exception the note is appended to the existing text rather than replacing
                // it.
                strVIPInfo = string.Concat(strVIPInfo, "查询会员信息出现错误");
                bRet = false;
            }
            strOutPutInfo = string.Concat(strVIPInfo, strOutPutInfo);
            string strLogInfo = string.Format("查询会员信息，设备IP:{0}，设备编号:{1}，{2}", strDeviceIPAddress, strDeviceID, strOutPutInfo);
            // Every outcome reaches this log call, including a wrong password, an unknown card and
            // an exception.
            LogManager.SystemLogger.InsertLoggerToSystem("钟控", strLogInfo, 0);
            return bRet;
        }


        /// <summary>
        /// 查询客人组
        /// </summary>
        /// <param name="strDeviceID">设备唯一编号</param>
        /// <param name="strDeviceIPAddress">设备IP地址</param>
        /// <param name="strKeRenCardID">客人组 客人卡号</param>
        /// <param name="gusts">客人列表</param>
        /// <param name="rooms">房间列表</param>
        /// <returns></returns>
        public bool QueryGustGroup(string strDeviceID, string strDeviceIPAddress, string strKeRenCardID,
            out List<string> gusts, out List<string> rooms)
        {
            string strOutPutInfo = string.Format("查询客人组，设备IP:{0}，设备编号:{1}", strDeviceIPAddress, strDeviceID);

            // Both lists are created before any early return, so the caller never receives null
            // out lists.
            gusts = new List<string>();
            rooms = new List<string>();
            bool bRet = false;
            string strErr = "";

            try
            {
                string strRoomNoInfo = "";

                #region 判断是否指定房间
                // Maps the device IP to its room; if none is found, only the prefix is logged and
                // the method returns false with empty lists.
                base_room_Info roomInfo = getBzqRoomInfo(strDeviceIPAddress, ref strErr);
                if (roomInfo == null)
                {
                    LogManager.SystemLogger.InsertLoggerToSystem("钟控", strOutPutInfo, 0);
                    return bRet;
                }

                strRoomNoInfo = roomInfo.v_no;
                #endregion


                #region 是否有客人
                //判断是在钟控客人表里，是否有该卡编号的客人，如果有返回钟控客人信息
                if (isHnadInfo(strKeRenCardID))
                {
                    #region 取客人信息
                    // Looks up the guest record for this card in the resolved room; a null result
                    // is logged with the card number and returns false.
                    base_hand_info hand_Info = getHandInfo(strKeRenCardID, roomInfo, ref strErr, null);
                    if (hand_Info == null)
                    {
                        strOutPutInfo = string.Concat(strOutPutInfo, ",找不到客人", strKeRenCardID);
                        LogManager.SystemLogger.InsertLoggerToSystem("钟控", strOutPutInfo, 0);

                        return bRet;
                    }
                    #endregion

                    #region 取客人客组信息
                    //取同组客人信息，如果取不到，就只返回该客人
                    List<base_hand_info> listZuHaoNoInfo = new GarviTro.BLL.BaseDataManagement.HandManager().GetZuHaoNoHandModel(hand_Info.v_zuhao_no);
                    // With no group members found, the method falls back to the swiped guest alone
                    // and still reports success.
                    if (listZuHaoNoInfo == null || listZuHaoNoInfo.Count == 0)
                    {
                        strOutPutInfo = string.Concat(strOutPutInfo, ",找不到指定信息客人", strKeRenCardID);
                        gusts.Add(hand_Info.v_no);
                        rooms.Add(hand_Info.v_room_no);
                        LogManager.SystemLogger.InsertLoggerToSystem("钟控", strOutPutInfo, 0);
                        bRet = true;
                        return bRet;
                    }

                    // Both lists are filled in the same order, so gusts[i] and rooms[i] describe
                    // the same guest.
                    foreach (base_hand_info item in listZuHaoNoInfo)
                    {
                        gusts.Add(item.v_no);
                        rooms.Add(item.v_room_no);
                        strOutPutInfo = string.Concat(strOutPutInfo, ",找到客人：", item.v_no, "，房间号：", item.v_room_no, "。其他信息：");
                    }
                    bRet = true;
                    #endregion
                }
                #endregion
            }
            catch (Exception exce)
            {
                // The lists may already be partly filled when this path returns false.
                strOutPutInfo = string.Concat(strOutPutInfo, "执行方法IsDownBell出现错误");
                bRet = false;
            }
            // The early returns above write their own log entries, so this call runs only when the
            // method reaches the end; that includes a card that isHnadInfo rejects, which leaves
            // bRet false and both lists empty.
            LogManager.SystemLogger.InsertLoggerToSystem("钟控", strOutPutInfo, 0);

            return bRet;
        }

        /// <summary>
        /// Lists the staff whose current timed service ends in the future, soonest start first, as
        /// one text line per person; returns true if at least one line was written.
        /// </summary>
        public bool QueryComingSoonDownBell(string strDeviceID, string strDeviceIPAddress, string strBuZhangCardID,
            out string result)
        {
            result = "";
            bool bRet = false;
            string strOutPutInfo = string.Format("查询即将下钟，设备IP:{0}，设备编号:{1}", strDeviceIPAddress, strDeviceID);
            try
            {
                int iCount = 0;
                // The log string is passed by ref, so the helpers append their messages straight
                // into it.
                base_room_Info roomInfo = getBzqRoomInfo(strDeviceIPAddress, ref strOutPutInfo);
                if (roomInfo == null)
                {
                    WriteLog(strOutPutInfo);
                    return bRet;
                }

                emp_staff_info empInfo = getBzOperation(strBuZhangCardID, ref strOutPutInfo, true);

                //判断该钟口是否有权限（即站上是否有该钟口卡），绑定指定钟控区域的卡片才能供该卡使用
                if (empInfo == null)
                {
                    try
                    {
                        if (strOutPutInfo.Contains("钟口卡:"))
                        {
                            // When the card check fails, result takes the helper's message from
                            // one character after where "钟口卡:" begins; the empty catch hides any
                            // failure here.
                            result = strOutPutInfo.Substring(strOutPutInfo.IndexOf("钟口卡:") + 1);
                        }
                    }
                    catch
                    {
                    }
                    WriteLog(strOutPutInfo);
                    return bRet;
                }

                // Keeps employees that have a start time and i_type 1, ordered by start time. The
                // LINQ query is deferred, so Count() and the foreach each run through it again.
                List<emp_staff_info> listEmpData = new EmployeeManager().GetEmployeeInfoModelList();

                var bzq =
                    from a in listEmpData
                    where a.t_alone_time != null && a.i_type == 1
                    orderby a.t_alone_time
                    select a;
                if (bzq != null)
                {
                    if (bzq.Count() == 0)
                    {
                        // No candidates means a log note only; bRet stays false and result stays
                        // empty.
                        strOutPutInfo = string.Concat(strOutPutInfo, string.Format("诶？这个钟控设备上没有服务哦！"));
                    }
                    else
                    {
                        strOutPutInfo = string.Concat(strOutPutInfo, string.Format("我帮工作人员查询了服务人员覆盖范围的下钟"));
                        double minutes;
                        string typename;
                        int iMaxCount;
                        foreach (emp_staff_info item in bzq)
                        {
                            //只统计做钟点服务的员工
                            if (item.i_service_time == null)
                            {
                                // Staff with no service length cannot have an end time, so they
                                // are skipped.
                                continue;
                            }

                            DateTime time = item.t_alone_time.Value;
                            // End time is start plus service minutes; for example, a 14:00 start
                            // with i_service_time 60 gives 15:00.
                            time = time.AddMinutes((double)item.i_service_time.Value);

                            //一单钟最多显示15个，否则最多显示3个
                            iMaxCount = 3;
                            // BaoZhongQiStringNum equal to 1 raises the cap from 3 to 15 entries.
                            if (BaoZhongQiStringNum == 1)
                            {
                                iMaxCount = 15;
                            }

                            //已经超时的不再显示
                            if (!(time > DateTime.Now))
                            {
                                // Services whose end time is now or already past are left out.
                                continue;
                            }

                            if (iCount >= iMaxCount)
                            {
                                // Once the cap is reached the loop keeps running but adds nothing
                                // more; iCount counts only entries that were written.
                                continue;
                            }

                            bRet = true;
                            iCount++;

                            TimeSpan diff = time.Subtract(DateTime.Now);
                            minutes = diff.TotalMinutes;
                            // Remaining minutes keep at most one decimal place: 12.46 becomes
                            // "12.5" and 12.0 becomes "12".
                            typename = minutes.ToString("0.#");

                            // The staff number is right-aligned to width 4, so "7" becomes "   7".
                            result = string.Concat(result, "员工编号:", item.v_no.PadLeft(4, ' '));

                            // Gender 0 is shown as 男, and any other value as 女.
                            if (item.i_gender == 0)
                            {
                                result = string.Concat(result, "，男");
                            }
                            else
                            {
                                result = string.Concat(result, "，女");
                            }

                            if (BaoZhongQiStringNum == 1)
                            {
                                result = string.Concat(result, "，一单钟员工,剩余:", typename, "分钟");
                                int iAddTime = Convert.ToInt32(item.i_fj_service_time);
                                // The added-time note appears only when the converted value is
                                // positive.
                                if (iAddTime > 0)
                                {
                                    result = string.Concat(result, "，加钟:", iAddTime.ToString(), "分钟");
                                }
                            }
                            else
                            {
                                result = string.Concat(result, ";剩余:", typename, "分钟");
                            }

                            // Each entry ends with "\n" in result, and the log gets one "；" per
                            // entry.
                            result = string.Concat(result, "\n");
                            strOutPutInfo = string.Concat(strOutPutInfo, "；");
                        }
                    }

                }
            }
            catch (Exception exce)
            {
                // bRet keeps any true already set, and any entries written before the exception
                // stay in result.
                strOutPutInfo = string.Concat(strOutPutInfo, "执行方法ComingSoonDownBell出现错误");
            }
            // The log ends with the full result text.
            strOutPutInfo = string.Concat(strOutPutInfo, result);

            WriteLog(strOutPutInfo);
            return bRet;
        }

        public bool GetEmpType(string strDeviceID, string strDeviceIPAddress, string strBuZhangCardID, out string result)
        {
            bool bRet = false;
            result = "";
            string strOutPutInfo = string.Format("查询员工类型，设备IP:{0}，设备编号:{1}", strDeviceIPAddress, strDeviceID);
            strOutPutInfo = string.Concat(strOutPutInfo, "钟控卡编号:", strBuZhangCardID, "，结果：");
            // A null return means the card is not accepted; the method then returns false with
            // "卡片无效".
            emp_staff_info empInfo = getEmployeeInfo(strBuZhangCardID, ref strOutPutInfo, 1, false, true);
            if (empInfo == null)
            {
                result = "卡片无效";
                strOutPutInfo = string.Concat(strOutPutInfo, "钟控卡编号:", strBuZhangCardID, "，结果：", result);
                bRet = false;
            }
            else
            {
                // Flags are checked in order: i_bz_flag 1 wins even if i_js_flag is also 1, and a
                // card with neither flag gets the assistant sound.
                if (empInfo.i_bz_flag == 1)
                {
                    result = "卡片有效,布钟声音";
                }
                else if (empInfo.i_js_flag == 1)
                {
                    result = "卡片有效,解钟声音";
                }
                else
                {
                    result = "卡片有效,助理声音";
                }
                strOutPutInfo = string.Concat(strOutPutInfo, "钟控卡编号:", strBuZhangCardID, "，结果：", result);
                bRet = true;
            }
            // This method has no try/catch, so an exception from the employee lookup reaches the
            // caller and nothing is logged.
            WriteLog(strOutPutInfo);
            return bRet;
        }


    }
}
