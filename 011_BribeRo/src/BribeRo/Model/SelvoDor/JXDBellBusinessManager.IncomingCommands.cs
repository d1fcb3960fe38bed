/*
 * Turns one text command from a bell device into calls on the MiriRix delegates and into a
 * screen-and-sound reply for that device. JXDBellCommand parses the command into an IP, a device
 * ID and a payload of '||'-separated rows of ';'-separated fields. It stamps the device in the
 * caller's dictionary and pulls card IDs from the whole payload. Each row is dispatched on its
 * command parameter, and only the last row's values are sent through SendMsgToBellDevice. The
 * reply is then cached per device in ResultMessages, so an identical repeated command replays it
 * without calling a delegate again.
 */
using AxAldeTec;
using BribeRo.SelvoDorDeviceAPI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BribeRo.DelegateModel;
using BribeRo.StaticVariables;
using QuaviNex.Log;

namespace BribeRo.Model.SelvoDor
{
    public partial class JXDBellBusinessManager
    {
        /// <summary>
        /// Handles a single raw command. The caller's device-to-time dictionary is passed by ref
        /// and changed in place: the device ID is stamped with the current time, and a video-new
        /// row also stamps its MAC address. msgStr stays empty unless the command has fewer than
        /// four '-' parts or a row names an unknown command. The reply reaches the device through
        /// jxd_ax_ole_bzq, never through a return value. Exceptions raised while parsing,
        /// dispatching or sending are caught inside and shown on the device as an error text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void JXDBellCommand(string command, AxBZQ_JXD_WIFI jxd_ax_ole_bzq, ref Dictionary<string, DateTime> device_dic, out string msgStr)
        {
            // The incoming command is logged before any parsing, inside its own empty catch, so a
            // logging failure cannot stop the command from being handled.
            try
            {
                Common.Common.WriteLog(QuaviNex.Common.LogLevel.Info, "收到门铃命令" + command);
            }
            catch { }
            // These are declared outside the main try so the catch block can put the IP and device
            // ID into its error text; if the exception comes before parsing they are still empty
            // there. msgStr is assigned here so the out parameter is set on every return path.
            string deviceid = "";
            string ipaddress = "";
            string deviceAddress = "";
            msgStr = "";
            try
            {
                string[] params_ = command.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                if (params_ == null || params_.Length < 4)
                {
                    // With fewer than four parts the command is rejected. Only msgStr reports it:
                    // nothing is sent to the device, the device is not stamped in device_dic, and
                    // the reply cache is left as it was.
                    msgStr = "错误！ComAis的" + command + "命令没执行";
                    return;
                }
                // The first two parts must be the IP and the device ID in that order. The IP is
                // used only to address the reply and the error text.
                ipaddress = params_[0];
                deviceid = params_[1];
                // deviceAddress holds the device ID, not the IP. Every request object below
                // receives it in bellDeviceInfo.strDeviceIPAddress.
                deviceAddress = deviceid;
                // Stamps the device's last command time in the caller's dictionary. The key is
                // added the first time and overwritten afterwards, so it is never added twice.
                if (!device_dic.ContainsKey(deviceid))
                {
                    device_dic.Add(deviceid, System.DateTime.Now);
                }
                else
                {
                    device_dic[deviceid] = System.DateTime.Now;
                }
                // The payload is every part from the fourth on, joined with nothing between them,
                // so any '-' inside the payload is lost. Example: parts [ip, D7, x, "a;b", "c"]
                // give the payload "a;bc".
                string dataDetailStr = "";
                if (params_.Length >= 4)
                {
                    for (int i = 3; i < params_.Length; i++)
                    {
                        dataDetailStr += params_[i];
                    }
                }
                // These locals are declared outside the row loop and survive from row to row. A
                // later row that sets nothing keeps the earlier row's screen and sound text. Once
                // useCachedResult turns true, it stays true for the remaining rows of this call.
                bool supportSubControls = false;
                string screenText = "";
                string soundText = "";
                bool useCachedResult = false;
                string macAddress = "";
                int rowIndex = 0;
                // data_arry holds the rows, split on '||', while data_ele_arry below holds the ';'
                // fields of the whole payload regardless of rows. Example: "a;b||c;d" gives rows
                // ["a;b", "c;d"] and fields ["a", "b||c", "d"].
                string[] data_arry = dataDetailStr.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
                string BZCard = "";
                string JSCard = "";
                string KRCard = "";
                string technicianCardID = "";
                string[] data_ele_arry = dataDetailStr.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                // The guest, model and staff card IDs, the technician card and the MAC address are
                // taken once from the fields of the whole payload and shared by every row. Only
                // technicianCardID is replaced per row inside the loop.
                SplitBZCardAndKRCardID(data_ele_arry, out BZCard, out KRCard, out JSCard, out technicianCardID, out macAddress);
                // An empty field list is answered at once with empty screen and sound text and no
                // main-screen update. The method then returns before the reply cache is written.
                if (data_ele_arry == null || data_ele_arry.Length == 0)
                {
                    SendMsgToBellDevice(ipaddress, deviceid, jxd_ax_ole_bzq, screenText, soundText, "", false);
                    return;
                }
                // In bell version 1, a goods command with more than one row is rebuilt into one
                // merged row set before dispatch. The check looks for the goods command anywhere
                // in the raw command string, not in a parsed field. mergeOrderInfo then makes the
                // goods case use its count-and-pair parsing instead of groups of six.
                bool mergeOrderInfo = false;
                if (PublicVariables.BellVsrsion == 1 && command.Contains(BellDeviceConstant.BELL_CMD_GOODS) && data_arry.Length > 1)
                {
                    StringBuilder builder = new StringBuilder();
                    List<string> fristLineHeaderInfo = new List<string>();
                    int rowID = 0;
                    foreach (string str in data_arry)
                    {
                        string[] rowData = str.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        int i = 0;
                        foreach (string ele in rowData)
                        {
                            if (i > 3)
                            {
                                if (rowID == 0)
                                {
                                    builder.Append(ele + BellDeviceConstant.BELLCONSUMEMAIN_STR_TITLE_TECHINFO_ROW);
                                }
                            }
                            else if (i == 0 && rowID == 0)
                            {
                                fristLineHeaderInfo.Add(ele);
                            }
                            else if (i > 0)
                            {
                                // A field carrying the staff-number marker is kept only once
                                // across all rows. It is rewritten as the marker followed by the
                                // row count: with three rows it becomes the marker plus "3", and
                                // later marker fields are skipped.
                                if (ele.Contains(BellDeviceConstant.BELL_STR_10_STAFFNUMBER))
                                {
                                    if (fristLineHeaderInfo.FirstOrDefault(m => m.Contains(BellDeviceConstant.BELL_STR_10_STAFFNUMBER)) == null)
                                    {
                                        fristLineHeaderInfo.Add(BellDeviceConstant.BELL_STR_10_STAFFNUMBER + data_arry.Count().ToString());
                                    }
                                }
                                else
                                {
                                    fristLineHeaderInfo.Add(ele);
                                }
                            }
                            ++i;
                        }
                        ++rowID;
                    }
                    // The merged text is the header fields followed by the first row's trailing
                    // fields, each followed by the row-separator constant. It is then split on
                    // '||' again, and how many rows this yields depends on that constant.
                    StringBuilder sb = new StringBuilder();
                    foreach (string fristLineElement in fristLineHeaderInfo)
                    {
                        sb.Append(fristLineElement + BellDeviceConstant.BELLCONSUMEMAIN_STR_TITLE_TECHINFO_ROW);
                    }
                    sb.Append(builder.ToString());
                    data_arry = sb.ToString().Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
                    mergeOrderInfo = true;
                }
                // If the split leaves no rows, the device gets the empty default reply and the
                // cache is not written.
                if (data_arry == null || data_arry.Count() == 0)
                {
                    SendMsgToBellDevice(ipaddress, deviceid, jxd_ax_ole_bzq, screenText, soundText, "", false);
                    return;
                }
                rowIndex = 0;

                // rowIndex counts rows from 1 so the last row can be recognised. Every row runs
                // its delegate, but only the last row's reply is sent.
                foreach (string row in data_arry)
                {
                    // Each row gets a '||' prefix before its ';' split. Its first field therefore
                    // always starts with '||' and the field array is never empty. GetKeyValue and
                    // GetParamValue receive the fields in this form.
                    string dataRow = "||" + row;
                    rowIndex += 1;
                    string[] data_arry_ = dataRow.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    // The technician card is read again from each row, replacing the value
                    // SplitBZCardAndKRCardID produced for the whole payload.
                    technicianCardID = GetKeyValue(data_arry_, KeyType.TechnicianKey);
                    if (data_arry_ != null && data_arry_.Length != 0)
                    {
                        int iRet = 0;
                        // The command name comes from this row's fields, while the cache check
                        // below compares the whole raw command string.
                        string commandFunc = GetParamValue(data_arry_, BellDeviceConstant.BELL_PARAM_KEY_COMMAND);
                        bool updateMainScreen = false;
                        // Reply cache check. A main-screen command removes the device's cached
                        // reply. Any other command replays the cached screen text, sound text and
                        // main-screen flag when the raw command string, IP included, matches the
                        // cached one exactly; the delegate call below is then skipped. A different
                        // command falls through and is processed normally. Errors here are
                        // swallowed.
                        if (ResultMessages.ContainsKey(deviceid))
                        {
                            try
                            {
                                if (commandFunc == BellDeviceConstant.BELL_CMD_MAIN)
                                {
                                    ResultMessages.Remove(deviceid);
                                }
                                else
                                {
                                    BellResultMsg lastResult = ResultMessages[deviceid];
                                    if (lastResult != null && command == lastResult.BellMessage)
                                    {
                                        useCachedResult = true;
                                        screenText = lastResult.ReslutTextMessage;
                                        soundText = lastResult.ReslutSoundMessage;
                                        updateMainScreen = lastResult.UpdateMainScreen;
                                    }
                                }
                            }
                            catch { }
                        }
                        if (!useCachedResult)
                        {
                            // Each case builds a request from the device ID and the card IDs,
                            // calls one MiriRix delegate and turns its result into screenText and
                            // soundText; an iRet of 0 means success. updateMainScreen starts false
                            // for each row, and only the cases that set it ask SendMsgToBellDevice
                            // for a main-screen update. Cases that leave soundText untouched keep
                            // whatever an earlier row or the cache put there.
                            switch (commandFunc)
                            {
                                // The main-screen command shows the generic success text and
                                // removes the device's entry from ResultFlags. The removal is
                                // wrapped, so a failure there is ignored.
                                case BellDeviceConstant.BELL_CMD_MAIN:
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_6_SUCCESSMSG;
                                    updateMainScreen = true;
                                    try
                                    {
                                        ResultFlags.Remove(deviceid);
                                    }
                                    catch { }
                                    break;
                                // Open room sends JSCard as strBzCardID. On success the screen
                                // text is the delegate's message, then the new-auth marker, then
                                // m_sBellAuthDataStr when the returned flag is true or
                                // m_sJsBellAuthDataStr when it is false. On failure
                                // BuildAuthDataStr(255) follows the marker instead, and the
                                // message is logged. Neither path sets soundText or asks for a
                                // main-screen update.
                                case BellDeviceConstant.BELL_CMD_OPENROOM:
                                    var bellDeviceOpenRoomResult = new BellDeviceOpenRoomResult();
                                    bellDeviceOpenRoomResult.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    bellDeviceOpenRoomResult.bellDeviceInfo.strDeviceID = deviceid;
                                    bellDeviceOpenRoomResult.strBzCardID = JSCard;
                                    var message = "";
                                    bool supportOpenRoomImei = false;
                                    iRet = MiriRix.bellFunctionDelegate(bellDeviceOpenRoomResult, out supportOpenRoomImei, out message);
                                    if (iRet == 0)
                                    {
                                        if (supportOpenRoomImei)
                                        {
                                            screenText = message + BellDeviceConstant.BELL_STR_VALUE_RESULT_NEWAUTH + m_sBellAuthDataStr;
                                        }
                                        else
                                        {
                                            screenText = message + BellDeviceConstant.BELL_STR_VALUE_RESULT_NEWAUTH + m_sJsBellAuthDataStr;
                                        }
                                    }
                                    else
                                    {
                                        screenText = message + BellDeviceConstant.BELL_STR_VALUE_RESULT_NEWAUTH + BuildAuthDataStr(255);
                                        LogHelper.WriteLog(typeof(JXDBellBusinessManager), BellDeviceConstant.BELL_STR_VALUE_OPENROOM_MSG + message);
                                    }
                                    break;
                                // Change room goes through delegateBellDeviceOpenRoom, with JSCard
                                // as strBzCardID and BZCard as strKeRenCardID. The delegate's
                                // message is shown only on failure and is never spoken.
                                case BellDeviceConstant.BELL_CMD_CHANGEROOM:
                                    var bellDeviceChangeRoom = new BellDeviceOpenRoomResult();
                                    bellDeviceChangeRoom.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    bellDeviceChangeRoom.bellDeviceInfo.strDeviceID = deviceid;
                                    bellDeviceChangeRoom.strBedNumber = "";
                                    bellDeviceChangeRoom.strBzCardID = JSCard;
                                    bellDeviceChangeRoom.strKeRenCardID = BZCard;
                                    var message_2 = "";
                                    iRet = MiriRix.delegateBellDeviceOpenRoom(bellDeviceChangeRoom, out message_2);
                                    if (iRet == 0)
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_CHANGEROOM_SUCCESS;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_CHANGEROOM_SUCCESS;
                                    }
                                    else
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_CHANGEROOM_FAIL + message_2;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_5_FAILMSG;
                                    }
                                    updateMainScreen = true;
                                    break;
                                // Rush room fills both strBuZhangNumber and strJiShiNumber with
                                // JSCard, and sends BZCard as the guest card. Only the success
                                // screen text passes through HandleEncoding; the sound text is
                                // always the plain constant.
                                case BellDeviceConstant.BELL_CMD_RUSHROOM:
                                    var backRoom = new ReturnRoomResult();
                                    backRoom.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    backRoom.bellDeviceInfo.strDeviceID = deviceid;
                                    backRoom.strBedNumber = "";
                                    backRoom.strBuZhangNumber = JSCard;
                                    backRoom.strKeRenCardID = BZCard;
                                    backRoom.strRoomNumber = "";
                                    backRoom.strJiShiNumber = JSCard;
                                    var message_3 = "";
                                    iRet = MiriRix.delegateBellBackRoom(backRoom, out message_3);
                                    if (iRet == 0)
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_RUSHROOM_SUCCESS;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_RUSHROOM_SUCCESS;
                                        screenText = HandleEncoding(screenText);
                                    }
                                    else
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_RUSHROOMERROR;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_RUSHROOMERROR;
                                    }
                                    updateMainScreen = true;
                                    break;
                                // Service reward and the minibar case below build the same
                                // cleaning request with JSCard as the waiter card. Both call
                                // delegateBellDeviceClean and show the same success and error
                                // texts.
                                case BellDeviceConstant.BELL_CMD_SERVICEREWARD:
                                    var cleanInfo = new CleanInfoResult();
                                    cleanInfo.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    cleanInfo.bellDeviceInfo.strDeviceID = deviceid;
                                    cleanInfo.strBedNumber = "";
                                    cleanInfo.strWaiterCardID = JSCard;
                                    iRet = MiriRix.delegateBellDeviceClean(cleanInfo);
                                    if (iRet == 0)
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_SEND_MSG_SUCCESS;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_SEND_MSG_SUCCESS;
                                    }
                                    else
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_SENDMSGERROR;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_SENDMSGERROR;
                                    }
                                    updateMainScreen = true;
                                    break;
                                // Technician status passes the HEJIAOSHOUJIANHAO parameter as the
                                // second argument of bellDeviceChangeRoomDelegate, with an empty
                                // third argument. The dial case further down calls the same
                                // delegate with these two swapped.
                                case BellDeviceConstant.BELL_CMD_TECHNICIANSTATUS:
                                    var soundT = GetParamValue(data_arry_, BellDeviceConstant.BELL_PARAM_KEY_HEJIAOSHOUJIANHAO);
                                    var bellDeviceChangeRoomDelegateValue = new TechnicianStatusResult();
                                    bellDeviceChangeRoomDelegateValue.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    bellDeviceChangeRoomDelegateValue.bellDeviceInfo.strDeviceID = deviceid;
                                    bellDeviceChangeRoomDelegateValue.strBuZhangNumber = JSCard;
                                    bellDeviceChangeRoomDelegateValue.strRoomNumber = "";
                                    bellDeviceChangeRoomDelegateValue.strKeRenCardID = BZCard;
                                    bellDeviceChangeRoomDelegateValue.strJiShiNumber = JSCard;
                                    iRet = MiriRix.bellDeviceChangeRoomDelegate(bellDeviceChangeRoomDelegateValue, soundT, "", BZCard);
                                    if (iRet == 0)
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_TECHSTATUS_SUCCESS;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_TECHSTATUS_SUCCESS;
                                        screenText = HandleEncoding(screenText);
                                    }
                                    else
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_TECHSTATUS_FAIL;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_TECHSTATUS_FAIL;
                                    }
                                    updateMainScreen = true;
                                    break;
                                // Mobile working, temp sing and the reserved commands only set a
                                // fixed screen text. No delegate runs, soundText is not set and
                                // the main screen is not updated.
                                case BellDeviceConstant.BELL_CMD_MOBILEWORKING:
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_FUNCTION_NOTSUPPORT;
                                    break;
                                case BellDeviceConstant.BELL_CMD_MINIBAR:
                                    var send = new CleanInfoResult();
                                    send.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    send.bellDeviceInfo.strDeviceID = deviceid;
                                    send.strBedNumber = "";
                                    send.strWaiterCardID = JSCard;
                                    iRet = MiriRix.delegateBellDeviceClean(send);
                                    if (iRet == 0)
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_SEND_MSG_SUCCESS;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_SEND_MSG_SUCCESS;
                                    }
                                    else
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_SENDMSGERROR;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_SENDMSGERROR;
                                    }
                                    updateMainScreen = true;
                                    break;
                                // Up clock sends CLOCK_TYPE_SHANG_ZHONG with the row's technician
                                // card, BZCard as the guest card, KRCard as the model number and
                                // the DIAN_TYPE parameter as the clock type text. On failure the
                                // delegate's message is appended to the screen text only, not to
                                // the sound text.
                                case BellDeviceConstant.BELL_CMD_UPCLOCK:
                                    string clockMessage = "";
                                    var bellOperationClockResult = new BellOperationClockResult();
                                    bellOperationClockResult.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    bellOperationClockResult.bellDeviceInfo.strDeviceID = deviceid;
                                    bellOperationClockResult.zenraRenClockTypeEnum = ZENRARENClockTypeEnum.CLOCK_TYPE_SHANG_ZHONG;
                                    bellOperationClockResult.strTechnicianStaffCardID = technicianCardID;
                                    bellOperationClockResult.strGuestCardID = BZCard;
                                    bellOperationClockResult.strBedNumber = "";
                                    bellOperationClockResult.strModelNo = KRCard;
                                    bellOperationClockResult.strOperationClockType = GetParamValue(data_arry_, BellDeviceConstant.BELL_PARAM_KEY_DIAN_TYPE);
                                    var message3 = "";
                                    iRet = MiriRix.delegateBellDeviceOperationClock(ZENRARENClockTypeEnum.CLOCK_TYPE_SHANG_ZHONG, bellOperationClockResult, out message3, out clockMessage);
                                    if (iRet == 0)
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_1_SUCCESS;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_1_SUCCESS;
                                        screenText = HandleEncoding(screenText);
                                    }
                                    else
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_2_NOTSUCCESS + message3;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_2_NOTSUCCESS;
                                    }
                                    updateMainScreen = true;
                                    break;
                                // Add clock sends CLOCK_TYPE_JIA_ZHONG with the row's
                                // ADDCLOCK_ENDTIME parameter as strAddClockTimes and an empty
                                // clock type text. Otherwise it fills the request the same way up
                                // clock does.
                                case BellDeviceConstant.BELL_CMD_JOBCLOCK:
                                    string endTime = "";
                                    string addClockEndTime = GetParamValue(data_arry_, BellDeviceConstant.BELL_PARAM_KEY_ADDCLOCK_ENDTIME);
                                    var addClockResult = new BellOperationClockResult();
                                    addClockResult.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    addClockResult.bellDeviceInfo.strDeviceID = deviceid;
                                    addClockResult.zenraRenClockTypeEnum = ZENRARENClockTypeEnum.CLOCK_TYPE_JIA_ZHONG;
                                    addClockResult.strTechnicianStaffCardID = technicianCardID;
                                    addClockResult.strGuestCardID = BZCard;
                                    addClockResult.strBedNumber = "";
                                    addClockResult.strModelNo = KRCard;
                                    addClockResult.strOperationClockType = "";
                                    addClockResult.strAddClockTimes = addClockEndTime;
                                    var message4 = "";
                                    iRet = MiriRix.delegateBellDeviceOperationClock(ZENRARENClockTypeEnum.CLOCK_TYPE_JIA_ZHONG, addClockResult, out message4, out endTime);
                                    if (iRet == 0)
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_JIAZHONG_SUCCESS;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_JIAZHONG_SUCCESS;
                                        screenText = HandleEncoding(screenText);
                                    }
                                    else
                                    {
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_JIAZHONG_FAIL;
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_JIAZHONG_FAIL + message4;
                                    }
                                    updateMainScreen = true;
                                    break;
                                // Down clock uses delegateDownBellClock, which also returns an end
                                // time and a podium message. An empty end time gives the plain
                                // success text. Otherwise the end time, with its space constants
                                // removed and colon constants replaced, is appended to the success
                                // prefix; it is spoken as is and shown through FormatScreenText.
                                case BellDeviceConstant.BELL_CMD_DOWNCLOCK:
                                    string endTime1 = "";
                                    var bellOperationClockResult1 = new BellOperationClockResult();
                                    bellOperationClockResult1.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    bellOperationClockResult1.bellDeviceInfo.strDeviceID = deviceid;
                                    bellOperationClockResult1.zenraRenClockTypeEnum = ZENRARENClockTypeEnum.CLOCK_TYPE_XIA_ZHONG;
                                    bellOperationClockResult1.strTechnicianStaffCardID = technicianCardID;
                                    bellOperationClockResult1.strGuestCardID = BZCard;
                                    string msgStr_1 = "";
                                    string curPodiumMessage = "";
                                    iRet = MiriRix.delegateDownBellClock(ZENRARENClockTypeEnum.CLOCK_TYPE_XIA_ZHONG, bellOperationClockResult1, out msgStr_1, out endTime1, out curPodiumMessage);
                                    if (iRet == 0)
                                    {
                                        if (string.IsNullOrEmpty(endTime1))
                                        {
                                            screenText = BellDeviceConstant.DOWNCLOCK_MSG_SUCCESS;
                                            soundText = BellDeviceConstant.DOWNCLOCK_MSG_SUCCESS;
                                        }
                                        else
                                        {
                                            endTime1 = endTime1.Replace(BellDeviceConstant.BELL_STR_VALUE_SPACE, "");
                                            string downClockText = BellDeviceConstant.DOWNCLOCK_BUZHANG_MSG_SUCCESS_WITH_START + endTime1.Replace(BellDeviceConstant.BELLCONSUMEMAIN_STR_KEYINFO_COLON, BellDeviceConstant.BELLCONSUMEMAIN_NULL_CHAR_SPACE);
                                            soundText = downClockText;
                                            screenText = FormatScreenText(downClockText);

                                            // In any bell version other than 0, the podium message
                                            // is also pushed to the main screen at the IP before
                                            // this row's own reply is sent.
                                            if (PublicVariables.BellVsrsion != 0)
                                            {
                                                SendMainScreenMsgToBellDevice(ipaddress, curPodiumMessage, jxd_ax_ole_bzq, BellDeviceConstant.BELL_STR_VALUE_6_SUCCESSMSG, "", "", true);
                                            }
                                        }
                                        // Both success paths pass the screen text through
                                        // HandleEncoding, and the end-time path applies it after
                                        // FormatScreenText. The sound text is not encoded on
                                        // either path.
                                        screenText = HandleEncoding(screenText);
                                    }
                                    else
                                    {
                                        // On failure, a non-empty reason from the delegate is
                                        // shown after the reason prefix while a fixed failure text
                                        // is spoken. With no reason, both texts are the plain
                                        // failure constant.
                                        if (!string.IsNullOrEmpty(msgStr_1))
                                        {
                                            screenText = BellDeviceConstant.DOWNCLOCK_BUZHANG_MSG_SUCCESS_REASON + msgStr_1;
                                            soundText = BellDeviceConstant.DOWNCLOCK_BUZHANG_MSG_FAIL;
                                        }
                                        else
                                        {
                                            screenText = BellDeviceConstant.DOWNCLOCK_MSG_FAIL;
                                            soundText = screenText;
                                        }
                                    }
                                    updateMainScreen = true;
                                    break;
                                case BellDeviceConstant.BELL_CMD_TEMPSING:
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_TEMPSING_NOTSUPPORT;
                                    break;
                                // Dispatching asks for technicians by count: the female, male and
                                // any-sex counts are passed as strings taken straight from the
                                // row, and no technician card is set. The returned
                                // supportSubControls picks between two success texts.
                                case BellDeviceConstant.BELL_CMD_DIPATCHING:
                                    string femaleJishis = GetParamValue(data_arry_, BellDeviceConstant.BELL_PARAM_KEY_FEMALEJISHIS);
                                    string maleJishis = GetParamValue(data_arry_, BellDeviceConstant.BELL_PARAM_KEY_MALEJISHIS);
                                    string allJishis = GetParamValue(data_arry_, BellDeviceConstant.BELL_PARAM_KEY_NULLSEXJISHIS);
                                    var bellDeviceDispatchingTechnician = new DispatchingTechnicianResult();
                                    bellDeviceDispatchingTechnician.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    bellDeviceDispatchingTechnician.bellDeviceInfo.strDeviceID = deviceid;
                                    bellDeviceDispatchingTechnician.zenraRenDispatchingTechnicianTypeEnum = ZENRARENDispatchingTechnicianTypeEnum.DISP_TYPE_PAI_ZHONG;
                                    bellDeviceDispatchingTechnician.strBzCardID = JSCard;
                                    bellDeviceDispatchingTechnician.strKeRenCardID = BZCard;
                                    bellDeviceDispatchingTechnician.strBedNumber = "";
                                    bellDeviceDispatchingTechnician.strModelNo = KRCard;
                                    bellDeviceDispatchingTechnician.strMaleJiShiCount = maleJishis;
                                    bellDeviceDispatchingTechnician.strFeMaleJiShiCount = femaleJishis;
                                    bellDeviceDispatchingTechnician.strAnyJiShiCount = allJishis;
                                    bellDeviceDispatchingTechnician.strJiShiType = "";
                                    var message5 = "";
                                    iRet = MiriRix.delegateBellDeviceDispatchingTechnician(ZENRARENDispatchingTechnicianTypeEnum.DISP_TYPE_PAI_ZHONG, bellDeviceDispatchingTechnician, out supportSubControls, out message5);
                                    if (iRet == 0)
                                    {
                                        if (!supportSubControls)
                                        {
                                            screenText = BellDeviceConstant.BELL_STR_VALUE_10_SENDMSG_SUCCESS;
                                        }
                                        else
                                        {
                                            screenText = BellDeviceConstant.BELL_STR_VALUE_2_SENDMSG_SUCCESS;
                                        }
                                        // The sound text is derived before HandleEncoding, with
                                        // colon constants replaced by the space constant, so the
                                        // spoken text is not the encoded one.
                                        soundText = screenText.Replace(BellDeviceConstant.BELLCONSUMEMAIN_STR_KEYINFO_COLON, BellDeviceConstant.BELLCONSUMEMAIN_NULL_CHAR_SPACE);
                                        screenText = HandleEncoding(screenText);
                                    }
                                    else
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_3_SENDMSGERROR + message5;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_3_SENDMSGERROR;
                                    }
                                    updateMainScreen = true;
                                    break;
                                // Designating, point clock and call clock differ only in the
                                // dispatching type they send, and each passes the row's technician
                                // card. When supportSubControls is true, the delegate's message is
                                // appended to the screen after SPLITOR_1 but left out of the sound
                                // text.
                                case BellDeviceConstant.BELL_CMD_DESIGNATING:
                                    var bellDeviceSelectTechnician = new DispatchingTechnicianResult();
                                    bellDeviceSelectTechnician.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    bellDeviceSelectTechnician.bellDeviceInfo.strDeviceID = deviceid;
                                    bellDeviceSelectTechnician.zenraRenDispatchingTechnicianTypeEnum = ZENRARENDispatchingTechnicianTypeEnum.DISP_TYPE_XUAN_ZHONG;
                                    bellDeviceSelectTechnician.strBzCardID = JSCard;
                                    bellDeviceSelectTechnician.strKeRenCardID = BZCard;
                                    bellDeviceSelectTechnician.strBedNumber = "";
                                    bellDeviceSelectTechnician.strTechnicianStaffCardID = technicianCardID;
                                    bellDeviceSelectTechnician.strModelNo = KRCard;
                                    var message7 = "";
                                    iRet = MiriRix.delegateBellDeviceDispatchingTechnician(ZENRARENDispatchingTechnicianTypeEnum.DISP_TYPE_XUAN_ZHONG, bellDeviceSelectTechnician, out supportSubControls, out message7);
                                    if (iRet == 0)
                                    {
                                        if (!supportSubControls)
                                        {
                                            screenText = BellDeviceConstant.BELL_STR_VALUE_10_SENDMSG_SUCCESS;
                                            soundText = screenText;
                                        }
                                        else
                                        {
                                            screenText = BellDeviceConstant.BELL_STR_VALUE_2_SENDMSG_SUCCESS;
                                            soundText = screenText.Replace(BellDeviceConstant.BELLCONSUMEMAIN_STR_KEYINFO_COLON, BellDeviceConstant.BELLCONSUMEMAIN_NULL_CHAR_SPACE);
                                            if (!string.IsNullOrEmpty(message7))
                                            {
                                                screenText = screenText + BellDeviceConstant.BELL_STR_MSG_SPLITOR_1 + message7;
                                            }
                                        }
                                        screenText = HandleEncoding(screenText);
                                    }
                                    else
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_4_SENDMSGERROR + message7;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_4_SENDMSGERROR;
                                    }
                                    updateMainScreen = true;
                                    break;
                                // Turn off shows its fixed text and updates the main screen
                                // without calling any delegate.
                                case BellDeviceConstant.BELL_CMD_TURNOFF:
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_14_TURNOFF;
                                    updateMainScreen = true;
                                    break;
                                // Dispatched query appends one entry per returned technician:
                                // prefix, number, suffix and a sex text, ZERO for sex 0 and OTHER
                                // for any other value. It builds on the screenText the row starts
                                // with, which is empty unless an earlier row or the cache filled
                                // it. A success with no technicians shows the empty text. All
                                // three outcomes go through HandleEncoding, and soundText is not
                                // set.
                                case BellDeviceConstant.BELL_CMD_QUERYDISPATCHED:
                                    var dispatchedQuery = new TechnicianStatusResult();
                                    dispatchedQuery.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    dispatchedQuery.bellDeviceInfo.strDeviceID = deviceid;
                                    dispatchedQuery.strBuZhangNumber = JSCard;
                                    dispatchedQuery.strRoomNumber = "";
                                    dispatchedQuery.strKeRenCardID = BZCard;
                                    dispatchedQuery.strJiShiNumber = "";
                                    List<TechnicianInfoResult> dispatchedTechs;
                                    iRet = MiriRix.bellDeviceQueryDispatchedTechDelegate(dispatchedQuery, out dispatchedTechs);
                                    if (iRet == 0 && dispatchedTechs != null && dispatchedTechs.Count > 0)
                                    {
                                        foreach (TechnicianInfoResult dispatchedTech in dispatchedTechs)
                                        {
                                            screenText = screenText + BellDeviceConstant.BELL_STR_TECH_NUMBER_PREFIX + dispatchedTech.uintJiShiNumber.ToString() + BellDeviceConstant.BELL_STR_TECH_NUMBER_SUFFIX;
                                            if (dispatchedTech.ISex != 0)
                                            {
                                                screenText = screenText + BellDeviceConstant.BELL_STR_TECH_SEX_OTHER;
                                            }
                                            else
                                            {
                                                screenText = screenText + BellDeviceConstant.BELL_STR_TECH_SEX_ZERO;
                                            }
                                        }
                                    }
                                    else if (iRet != 0)
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_QUERYDISPATCHED_FAIL;
                                    }
                                    else
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_QUERYDISPATCHED_EMPTY;
                                    }
                                    screenText = HandleEncoding(screenText);
                                    updateMainScreen = true;
                                    break;
                                case BellDeviceConstant.BELL_CMD_RESERVED_1:
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_RESERVED_1_MSG;
                                    break;
                                case BellDeviceConstant.BELL_CMD_POINTCLOCK:
                                    var pointClockTechnician = new DispatchingTechnicianResult();
                                    pointClockTechnician.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    pointClockTechnician.bellDeviceInfo.strDeviceID = deviceid;
                                    pointClockTechnician.zenraRenDispatchingTechnicianTypeEnum = ZENRARENDispatchingTechnicianTypeEnum.DISP_TYPE_DIAN_ZHONG;
                                    pointClockTechnician.strBzCardID = JSCard;
                                    pointClockTechnician.strKeRenCardID = BZCard;
                                    pointClockTechnician.strBedNumber = "";
                                    pointClockTechnician.strTechnicianStaffCardID = technicianCardID;
                                    pointClockTechnician.strModelNo = KRCard;
                                    var pointClockMessage = "";
                                    iRet = MiriRix.delegateBellDeviceDispatchingTechnician(ZENRARENDispatchingTechnicianTypeEnum.DISP_TYPE_DIAN_ZHONG, pointClockTechnician, out supportSubControls, out pointClockMessage);
                                    if (iRet == 0)
                                    {
                                        if (!supportSubControls)
                                        {
                                            screenText = BellDeviceConstant.BELL_STR_VALUE_10_SENDMSG_SUCCESS;
                                            soundText = screenText;
                                        }
                                        else
                                        {
                                            screenText = BellDeviceConstant.BELL_STR_VALUE_2_SENDMSG_SUCCESS;
                                            soundText = screenText.Replace(BellDeviceConstant.BELLCONSUMEMAIN_STR_KEYINFO_COLON, BellDeviceConstant.BELLCONSUMEMAIN_NULL_CHAR_SPACE);
                                            if (!string.IsNullOrEmpty(pointClockMessage))
                                            {
                                                screenText = screenText + BellDeviceConstant.BELL_STR_MSG_SPLITOR_1 + pointClockMessage;
                                            }
                                        }
                                        screenText = HandleEncoding(screenText);
                                    }
                                    else
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_POINTCLOCK_SENDMSGERROR + pointClockMessage;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_POINTCLOCK_SENDMSGERROR;
                                    }
                                    updateMainScreen = true;
                                    break;
                                case BellDeviceConstant.BELL_CMD_CALLCLOCK:
                                    var callClockTechnician = new DispatchingTechnicianResult();
                                    callClockTechnician.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    callClockTechnician.bellDeviceInfo.strDeviceID = deviceid;
                                    callClockTechnician.zenraRenDispatchingTechnicianTypeEnum = ZENRARENDispatchingTechnicianTypeEnum.DISP_TYPE_CALL_ZHONG;
                                    callClockTechnician.strBzCardID = JSCard;
                                    callClockTechnician.strKeRenCardID = BZCard;
                                    callClockTechnician.strBedNumber = "";
                                    callClockTechnician.strTechnicianStaffCardID = technicianCardID;
                                    callClockTechnician.strModelNo = KRCard;
                                    var callClockMessage = "";
                                    iRet = MiriRix.delegateBellDeviceDispatchingTechnician(ZENRARENDispatchingTechnicianTypeEnum.DISP_TYPE_CALL_ZHONG, callClockTechnician, out supportSubControls, out callClockMessage);
                                    if (iRet == 0)
                                    {
                                        if (!supportSubControls)
                                        {
                                            screenText = BellDeviceConstant.BELL_STR_VALUE_10_SENDMSG_SUCCESS;
                                            soundText = screenText;
                                        }
                                        else
                                        {
                                            screenText = BellDeviceConstant.BELL_STR_VALUE_2_SENDMSG_SUCCESS;
                                            soundText = screenText.Replace(BellDeviceConstant.BELLCONSUMEMAIN_STR_KEYINFO_COLON, BellDeviceConstant.BELLCONSUMEMAIN_NULL_CHAR_SPACE);
                                            if (!string.IsNullOrEmpty(callClockMessage))
                                            {
                                                screenText = screenText + BellDeviceConstant.BELL_STR_MSG_SPLITOR_1 + callClockMessage;
                                            }
                                        }
                                        screenText = HandleEncoding(screenText);
                                    }
                                    else
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_CALLCLOCK_SENDMSGERROR + callClockMessage;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_CALLCLOCK_SENDMSGERROR;
                                    }
                                    updateMainScreen = true;
                                    break;
                                case BellDeviceConstant.BELL_CMD_RESERVED_2:
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_RESERVED_2_MSG;
                                    break;
                                case BellDeviceConstant.BELL_CMD_ECHO:
                                    screenText = BellDeviceConstant.BELL_CMD_ECHO;
                                    break;
                                // Goods order sends JSCard and BZCard with an empty technician
                                // card. Version 0, or a merged multi-row order, is parsed from a
                                // goods count and ID/count pairs; other versions are parsed as
                                // groups of six fields.
                                case BellDeviceConstant.BELL_CMD_GOODS:
                                    var goodsOrder = new GoodsOrderRes();
                                    goodsOrder.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    goodsOrder.bellDeviceInfo.strDeviceID = deviceid;
                                    goodsOrder.strBzCardID = JSCard;
                                    goodsOrder.strKeRenCardID = BZCard;
                                    goodsOrder.strTechnicianStaffCardID = "";
                                    if (PublicVariables.BellVsrsion == 0 || mergeOrderInfo)
                                    {
                                        // A zero or unparsable goods count ends the case at once
                                        // with the failure text. There is no delegate call, no
                                        // sound text and no main-screen update.
                                        int goodsCount = 0;
                                        int.TryParse(GetParamValue(data_arry_, BellDeviceConstant.BELL_PARAM_KEY_GOODS_COUNT), out goodsCount);
                                        if (goodsCount == 0)
                                        {
                                            screenText = BellDeviceConstant.BELL_STR_VALUE_GOODS_FAIL;
                                            break;
                                        }
                                        // Pairs start at field index 2, ID first and count second,
                                        // with their tags stripped. For a count of 2, the IDs are
                                        // fields 2 and 4 and the counts are fields 3 and 5. A pair
                                        // is dropped only when both values are 0, and a value that
                                        // fails to parse counts as 0.
                                        int goodsIndex = 2;
                                        for (int goodsNo = 0; goodsNo < goodsCount; goodsNo++)
                                        {
                                            GoodsInfo goodsInfo = new GoodsInfo();
                                            uint goodsID = 0u;
                                            uint.TryParse(data_arry_[goodsIndex].Replace(BellDeviceConstant.BELL_STR_GOODS_ID_TAG, ""), out goodsID);
                                            goodsInfo.nGoodsID = goodsID;
                                            goodsIndex++;
                                            uint goodsNumber = 0u;
                                            uint.TryParse(data_arry_[goodsIndex].Replace(BellDeviceConstant.BELL_STR_GOODS_COUNT_TAG, ""), out goodsNumber);
                                            goodsInfo.nGoodsCount = goodsNumber;
                                            if (goodsInfo.nGoodsID != 0u || goodsInfo.nGoodsCount != 0u)
                                            {
                                                goodsOrder.GoodsInfos.Add(goodsInfo);
                                            }
                                            goodsIndex++;
                                        }
                                    }
                                    else
                                    {
                                        // Fields are taken six at a time and any remainder is
                                        // ignored: 14 fields give 2 groups covering fields 0 to
                                        // 11. Within each group the ID and number are looked up by
                                        // key, so their position inside the group does not matter.
                                        int groupCount = data_arry_.Length / 6;
                                        for (int groupNo = 0; groupNo < groupCount; groupNo++)
                                        {
                                            string[] goodsGroup = data_arry_.Skip(groupNo * 6).Take(6).ToArray();
                                            GoodsInfo groupGoodsInfo = new GoodsInfo();
                                            uint groupGoodsID = 0u;
                                            uint.TryParse(GetParamValue(goodsGroup, BellDeviceConstant.BELL_PARAM_KEY_GOODS_ID), out groupGoodsID);
                                            groupGoodsInfo.nGoodsID = groupGoodsID;
                                            uint groupGoodsCount = 0u;
                                            uint.TryParse(GetParamValue(goodsGroup, BellDeviceConstant.BELL_PARAM_KEY_GOODS_NUM), out groupGoodsCount);
                                            groupGoodsInfo.nGoodsCount = groupGoodsCount;
                                            if (groupGoodsInfo.nGoodsID != 0u || groupGoodsInfo.nGoodsCount != 0u)
                                            {
                                                goodsOrder.GoodsInfos.Add(groupGoodsInfo);
                                            }
                                        }
                                    }
                                    // The failure message from delegateBellDeviceGoodsBill is
                                    // appended to the screen text but not spoken.
                                    string goodsMessage = "";
                                    iRet = MiriRix.delegateBellDeviceGoodsBill(goodsOrder, out goodsMessage);
                                    if (iRet == 0)
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_GOODS_SUCCESS;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_GOODS_SUCCESS;
                                        screenText = HandleEncoding(screenText);
                                    }
                                    else
                                    {
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_GOODS_FAIL;
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_GOODS_FAIL + goodsMessage;
                                    }
                                    updateMainScreen = true;
                                    break;
                                // Change technician has two forms. With no technician card in the
                                // row, JSCard stands in for it, and the single card sent is the
                                // JISHI_ID parameter, or JSCard when that is empty. With a
                                // technician card, JSCard is sent as the main card along with the
                                // outgoing (JISHI_ID) and incoming (IN_JISHI_ID) cards.
                                case BellDeviceConstant.BELL_CMD_CHANGETECH:
                                    string changeJishiID = GetParamValue(data_arry_, BellDeviceConstant.BELL_PARAM_KEY_JISHI_ID);
                                    if (string.IsNullOrEmpty(technicianCardID))
                                    {
                                        technicianCardID = JSCard;
                                        var toChangeJishiResult = new ChangeTechnicianResult();
                                        toChangeJishiResult.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                        toChangeJishiResult.bellDeviceInfo.strDeviceID = deviceid;
                                        if (string.IsNullOrEmpty(changeJishiID))
                                        {
                                            changeJishiID = technicianCardID;
                                        }
                                        toChangeJishiResult.strTechnicianStaffCardID = changeJishiID;
                                        iRet = MiriRix.delegateBellDeviceChangeTechnician(toChangeJishiResult);
                                    }
                                    else
                                    {
                                        changeJishiID = JSCard;
                                        string strOutTechnicianStaffCardID = GetParamValue(data_arry_, BellDeviceConstant.BELL_PARAM_KEY_JISHI_ID);
                                        string strInTechnicianStaffCardID = GetParamValue(data_arry_, BellDeviceConstant.BELL_PARAM_KEY_IN_JISHI_ID);
                                        var userChangeJishiStatus = new ChangeTechnicianResult();
                                        userChangeJishiStatus.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                        userChangeJishiStatus.bellDeviceInfo.strDeviceID = deviceid;
                                        userChangeJishiStatus.strTechnicianStaffCardID = changeJishiID;
                                        userChangeJishiStatus.strOutTechnicianStaffCardID = strOutTechnicianStaffCardID;
                                        userChangeJishiStatus.strInTechnicianStaffCardID = strInTechnicianStaffCardID;

                                        // Equal outgoing and incoming cards, including both empty,
                                        // count as success without calling the delegate.
                                        if (strOutTechnicianStaffCardID == strInTechnicianStaffCardID)
                                        {
                                            iRet = 0;
                                        }
                                        else
                                        {
                                            iRet = MiriRix.delegateBellDeviceChangeTechnician(userChangeJishiStatus);
                                        }
                                    }
                                    // The sound text is copied from the screen text after
                                    // HandleEncoding, so on success the spoken text is the encoded
                                    // one. Return technician and to clock below do the same.
                                    if (iRet == 0)
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_CHANGEINFO_COMSUCCESS;
                                        screenText = HandleEncoding(screenText);
                                    }
                                    else
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_CHANGEINFOSUCCESSERROR;
                                    }
                                    updateMainScreen = true;
                                    soundText = screenText;
                                    break;
                                // Return technician sends the JISHI_ID parameter as
                                // strJiShiNumber, JSCard as strBuZhangNumber and BZCard as the
                                // guest card.
                                case BellDeviceConstant.BELL_CMD_RETURNTECH:
                                    string changeJishiID1 = GetParamValue(data_arry_, BellDeviceConstant.BELL_PARAM_KEY_JISHI_ID);
                                    var toChangeJishiResult_ = new ReturnTechnicianResult();
                                    toChangeJishiResult_.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    toChangeJishiResult_.bellDeviceInfo.strDeviceID = deviceid;
                                    toChangeJishiResult_.strBedNumber = "";
                                    toChangeJishiResult_.strBuZhangNumber = JSCard;
                                    toChangeJishiResult_.strKeRenCardID = BZCard;
                                    toChangeJishiResult_.strRoomNumber = "";
                                    toChangeJishiResult_.strJiShiNumber = changeJishiID1;
                                    iRet = MiriRix.delegateBellBackTechnician(toChangeJishiResult_);
                                    if (iRet == 0)
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_5_SENDMSG_SUCCESS;
                                        screenText = HandleEncoding(screenText);
                                    }
                                    else
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_5_SENDMSG_ERROR;
                                    }
                                    updateMainScreen = true;
                                    soundText = screenText;
                                    break;
                                // Change mode sends KRCard as the new model number, together with
                                // the guest card and the row's technician card. Neither result
                                // text is encoded.
                                case BellDeviceConstant.BELL_CMD_CHANGEMODE:
                                    var jsBell = new ChangeModeResult();
                                    jsBell.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    jsBell.bellDeviceInfo.strDeviceID = deviceid;
                                    jsBell.strBedNumber = "";
                                    jsBell.strKeRenCardID = BZCard;
                                    jsBell.strNewModelNo = KRCard;
                                    jsBell.strJishiCardID = technicianCardID;
                                    iRet = MiriRix.delegateBellDeviceChangeMode(jsBell);
                                    if (iRet == 0)
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_REMARK_SUCCESS_WITHOUT_LOGIC;
                                    }
                                    else
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_REMARK_FAIL_WITHOUT_LOGIC;
                                    }
                                    updateMainScreen = true;
                                    soundText = screenText;
                                    break;
                                // To clock calls delegateBellDeviceOperationClock with
                                // CLOCK_TYPE_XIA_ZHONG, the same type down clock uses but through
                                // a different delegate. Its second output text is appended to the
                                // success text when not empty. On failure, a non-empty error
                                // message follows the server-error prefix.
                                case BellDeviceConstant.BELL_CMD_TOCLOCK:
                                    string soundT1 = "";
                                    var tempBellOperationClockResult = new BellOperationClockResult();
                                    tempBellOperationClockResult.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    tempBellOperationClockResult.bellDeviceInfo.strDeviceID = deviceid;
                                    tempBellOperationClockResult.zenraRenClockTypeEnum = ZENRARENClockTypeEnum.CLOCK_TYPE_XIA_ZHONG;
                                    tempBellOperationClockResult.strTechnicianStaffCardID = technicianCardID;
                                    tempBellOperationClockResult.strGuestCardID = BZCard;
                                    string strMsgStr = "";
                                    iRet = MiriRix.delegateBellDeviceOperationClock(ZENRARENClockTypeEnum.CLOCK_TYPE_XIA_ZHONG, tempBellOperationClockResult, out strMsgStr, out soundT1);
                                    if (iRet == 0)
                                    {
                                        if (string.IsNullOrEmpty(soundT1))
                                        {
                                            screenText = BellDeviceConstant.BELL_STR_VALUE_TOCLOCK_SUCCESS;
                                        }
                                        else
                                        {
                                            screenText = BellDeviceConstant.BELL_STR_VALUE_SUCCESSTOCLOCKINFO_AND_SHOWTIME + soundT1;
                                        }
                                        screenText = HandleEncoding(screenText);
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(strMsgStr))
                                        {
                                            screenText = BellDeviceConstant.BELL_STR_VALUE_TOCLOCKERRORINFO_SERVERERROR_SPLITOR + strMsgStr;
                                        }
                                        else
                                        {
                                            screenText = BellDeviceConstant.BELL_STR_VALUE_SENDMSG_FAIL;
                                        }
                                    }
                                    updateMainScreen = true;
                                    soundText = screenText;
                                    break;
                                // Technician query shows the status text returned by the delegate.
                                // In bell versions other than 0, the title marker and SPLITOR_1 in
                                // that text become '\r' separators. On failure, the returned text
                                // follows the check-error prefix and goes through
                                // FormatScreenText. Neither path uses HandleEncoding.
                                case BellDeviceConstant.BELL_CMD_QUERYTECH:
                                    string techStatus = "";
                                    int topBell = 0;
                                    var obj = new TechnicianStatusResult();
                                    obj.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    obj.bellDeviceInfo.strDeviceID = deviceid;
                                    obj.strBedNumber = "";
                                    obj.strBuZhangNumber = JSCard;
                                    obj.strKeRenCardID = BZCard;
                                    obj.strJiShiNumber = technicianCardID;
                                    obj.strRoomNumber = "";
                                    iRet = MiriRix.delegateTechnicianStatusDelegate(obj, out topBell, out techStatus);
                                    if (iRet == 0)
                                    {
                                        if (PublicVariables.BellVsrsion != 0)
                                        {
                                            techStatus = techStatus.Replace(BellDeviceConstant.BELLCONSUMEMAIN_STR_TITLE_CHECKQUERYRESULT, '\r'.ToString());
                                            techStatus = techStatus.Replace(BellDeviceConstant.BELL_STR_MSG_SPLITOR_1, '\r'.ToString());
                                        }
                                        screenText = techStatus;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_QUERY_SUCCESS;
                                    }
                                    else
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_CHECKERROR + techStatus;
                                        screenText = FormatScreenText(screenText);
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_QUERY_FAIL;
                                    }
                                    updateMainScreen = true;
                                    break;
                                // Coming-soon, upper-bell and sort queries show the delegate's
                                // text, with SPLITOR_1 turned into '\r' in versions other than 0.
                                // Only coming-soon and upper-bell successes update the main
                                // screen; a sort success and every failure do not.
                                case BellDeviceConstant.BELL_CMD_QUERYCOMING:
                                    string msgStr1 = "";
                                    var obj_1 = new TechnicianStatusResult();
                                    obj_1.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    obj_1.bellDeviceInfo.strDeviceID = deviceid;
                                    obj_1.strKeRenCardID = BZCard;
                                    obj_1.strBuZhangNumber = JSCard;
                                    obj_1.strRoomNumber = "";
                                    iRet = MiriRix.bellDeviceQueryComingSoonDownBellDelegate(obj_1, out msgStr1);
                                    if (iRet == 0)
                                    {
                                        if (PublicVariables.BellVsrsion != 0)
                                        {
                                            msgStr1 = msgStr1.Replace(BellDeviceConstant.BELL_STR_MSG_SPLITOR_1, '\r'.ToString());
                                        }
                                        screenText = msgStr1;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_QUERY_SUCCESS;
                                        updateMainScreen = true;
                                        break;
                                    }
                                    // A failed coming-soon query shows the delegate's text after
                                    // the check-error prefix, formatted through FormatScreenText.
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_CHECKERROR + msgStr1;
                                    screenText = FormatScreenText(screenText);
                                    soundText = BellDeviceConstant.BELL_STR_VALUE_QUERY_FAIL;
                                    break;
                                case BellDeviceConstant.BELL_CMD_QUERYUPPER:
                                    string msgStr2 = "";
                                    var obj_2 = new TechnicianStatusResult();
                                    obj_2.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    obj_2.bellDeviceInfo.strDeviceID = deviceid;
                                    obj_2.strBuZhangNumber = JSCard;
                                    obj_2.strKeRenCardID = BZCard;
                                    obj_2.strRoomNumber = "";
                                    obj_2.strJiShiNumber = technicianCardID;
                                    iRet = MiriRix.bellDeviceQueryUpperBellDelegate(obj_2, out msgStr2);
                                    if (iRet == 0)
                                    {
                                        if (PublicVariables.BellVsrsion != 0)
                                        {
                                            msgStr2 = msgStr2.Replace(BellDeviceConstant.BELL_STR_MSG_SPLITOR_1, '\r'.ToString());
                                        }
                                        screenText = msgStr2;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_QUERY_SUCCESS;
                                        updateMainScreen = true;
                                        break;
                                    }
                                    // A failed upper-bell query shows only the query-failed text
                                    // and leaves soundText as it was.
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_QUERY_FAIL;
                                    break;
                                case BellDeviceConstant.BELL_CMD_QUERYSORT:
                                    var obj_3 = new TechnicianStatusResult();
                                    obj_3.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    obj_3.bellDeviceInfo.strDeviceID = deviceid;
                                    obj_3.strBedNumber = "";
                                    obj_3.strBuZhangNumber = JSCard;
                                    obj_3.strKeRenCardID = BZCard;
                                    obj_3.strJiShiNumber = technicianCardID;
                                    obj_3.strRoomNumber = "";
                                    string msgStr3 = "";
                                    iRet = MiriRix.bellSortTechDelegate(obj_3, out msgStr3);
                                    if (iRet == 0)
                                    {
                                        if (PublicVariables.BellVsrsion != 0)
                                        {
                                            msgStr3 = msgStr3.Replace(BellDeviceConstant.BELL_STR_MSG_SPLITOR_1, '\r'.ToString());
                                        }
                                        screenText = msgStr3;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_QUERY_SUCCESS;
                                        break;
                                    }
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_QUERY_FAIL;
                                    break;
                                case BellDeviceConstant.BELL_CMD_RESERVED_3:
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_RESERVED_3_MSG;
                                    break;
                                // Booking query differs from the dispatched query: it clears
                                // screenText before listing and stores each technician in p before
                                // building the text.
                                case BellDeviceConstant.BELL_CMD_QUERYBOOK:
                                    var obj_4 = new TechnicianStatusResult();
                                    obj_4.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    obj_4.bellDeviceInfo.strDeviceID = deviceid;
                                    obj_4.strBuZhangNumber = JSCard;
                                    obj_4.strRoomNumber = "";
                                    obj_4.strKeRenCardID = BZCard;
                                    obj_4.strJiShiNumber = technicianCardID;
                                    List<TechnicianInfoResult> techs;
                                    iRet = MiriRix.bellDeviceQueryReservationTechDelegate(obj_4, out techs);
                                    // One slot per returned technician. Sex 1 stays 1 and any
                                    // other value is stored as 2.
                                    T_COMMAND_PARAM_JI_SHI p = default(T_COMMAND_PARAM_JI_SHI);
                                    if (iRet == 0 && techs != null && techs.Count > 0)
                                    {
                                        // Both arrays are sized to the returned count, so
                                        // techIndex stays in range for every technician in the
                                        // list.
                                        p.JiShi_Number = new uint[techs.Count];
                                        p.JiShi_Sex = new uint[techs.Count];
                                        int techIndex = 0;
                                        screenText = "";
                                        foreach (var item in techs)
                                        {
                                            p.JiShi_Number[techIndex] = item.uintJiShiNumber;
                                            if (item.ISex == 1)
                                            {
                                                p.JiShi_Sex[techIndex] = 1u;
                                            }
                                            else
                                            {
                                                p.JiShi_Sex[techIndex] = 2u;
                                            }
                                            screenText = screenText + BellDeviceConstant.BELL_STR_TECH_NUMBER_PREFIX + p.JiShi_Number[techIndex].ToString() + BellDeviceConstant.BELL_STR_TECH_NUMBER_SUFFIX;
                                            // Sex is read back from the stored slot, so sex 1
                                            // shows the OTHER text and every other value, 0
                                            // included, shows ZERO. The dispatched query shows
                                            // OTHER for any non-zero value, so a technician with
                                            // sex 2 reads differently in the two queries.
                                            if (p.JiShi_Sex[techIndex] == 1u)
                                            {
                                                screenText = screenText + BellDeviceConstant.BELL_STR_TECH_SEX_OTHER;
                                            }
                                            else
                                            {
                                                screenText = screenText + BellDeviceConstant.BELL_STR_TECH_SEX_ZERO;
                                            }
                                            ++techIndex;
                                        }
                                        // A successful booking query lists each booked
                                        // technician's number and sex on the screen.
                                        screenText = HandleEncoding(screenText);
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_QUERY_SUCCESS;
                                        updateMainScreen = true;
                                        break;
                                    }
                                    // A failure, or a success with no technicians, shows and
                                    // speaks the query-failed text.
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_QUERY_FAIL;
                                    soundText = BellDeviceConstant.BELL_STR_VALUE_QUERY_FAIL;
                                    break;
                                // Member balance query sends the MEMBER_CARDID parameter as both
                                // the VIP card ID and the VIP number, with the MEMBER_CARDPWD
                                // parameter as the password. The delegate fills outMsgInfo by ref,
                                // and that text is shown on success. Neither outcome updates the
                                // main screen.
                                case BellDeviceConstant.BELL_CMD_QUERYBALUFORCUSTOMER:
                                    string outMsgInfo = "";
                                    string memberVIPCardID = GetParamValue(data_arry_, BellDeviceConstant.BELL_PARAM_KEY_MEMBER_CARDID);
                                    string pwd = GetParamValue(data_arry_, BellDeviceConstant.BELL_PARAM_KEY_MEMBER_CARDPWD);
                                    var queryVIPInfo = new QueryVIPInfo();
                                    queryVIPInfo.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    queryVIPInfo.bellDeviceInfo.strDeviceID = deviceid;
                                    queryVIPInfo.strRoomNumber = "";
                                    queryVIPInfo.strBedNumber = "";
                                    queryVIPInfo.strKeRenShouPaiID = "";
                                    queryVIPInfo.strVIPCardID = memberVIPCardID;
                                    queryVIPInfo.strVIPNumber = memberVIPCardID;
                                    queryVIPInfo.strVIPPhoneNumber = "";
                                    queryVIPInfo.strVIPCardPassword = pwd;
                                    iRet = MiriRix.delegateBellDeviceQueryVIPInfo(queryVIPInfo, ref outMsgInfo);
                                    if (iRet == 0)
                                    {
                                        screenText = outMsgInfo;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_QUERY_SUCCESS;
                                        break;
                                    }
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_QUERYMEMBEREROR;
                                    soundText = BellDeviceConstant.BELL_STR_VALUE_QUERY_FAIL;
                                    break;
                                case BellDeviceConstant.BELL_CMD_RESERVED_4:
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_RESERVED_4_MSG;
                                    break;
                                case BellDeviceConstant.BELL_CMD_RESERVED_5:
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_RESERVED_5_MSG;
                                    break;
                                case BellDeviceConstant.BELL_CMD_RESERVED_6:
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_RESERVED_6_MSG;
                                    break;
                                // Consumption query sends BZCard as the guest tag ID and shows the
                                // delegate's text whether it succeeds or fails. Only success
                                // updates the main screen.
                                case BellDeviceConstant.BELL_CMD_QUERYCONSUME:
                                    string outMsgInfo2 = "";
                                    var queryConsumptionInfo = new QueryConsumptionInfo();
                                    queryConsumptionInfo.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    queryConsumptionInfo.bellDeviceInfo.strDeviceID = deviceid;
                                    queryConsumptionInfo.strRoomNumber = "";
                                    queryConsumptionInfo.strBedNumber = "";
                                    queryConsumptionInfo.strKeRenShouPaiID = BZCard;
                                    iRet = MiriRix.delegateBellDeviceQueryConsumption(queryConsumptionInfo, ref outMsgInfo2);
                                    if (iRet == 0)
                                    {
                                        screenText = outMsgInfo2;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_QUERY_SUCCESS;
                                        updateMainScreen = true;
                                        break;
                                    }
                                    screenText = outMsgInfo2;
                                    soundText = BellDeviceConstant.BELL_STR_VALUE_QUERY_FAIL;
                                    break;
                                // The sending text set first is always replaced, by the delegate's
                                // message on success or by the failure text otherwise. The main
                                // screen is not updated.
                                case BellDeviceConstant.BELL_CMD_THREE:
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_THREE_SENDING;
                                    var floorCallInfo = new BellDeviceOpenRoomResult();
                                    floorCallInfo.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    floorCallInfo.bellDeviceInfo.strDeviceID = deviceid;
                                    floorCallInfo.strBzCardID = JSCard;
                                    var msgInfo1 = "";
                                    bool supportOpenRoomImei2 = false;
                                    iRet = MiriRix.bellFloorDelegate(floorCallInfo, out supportOpenRoomImei2, out msgInfo1);
                                    if (iRet == 0)
                                    {
                                        screenText = msgInfo1;
                                        break;
                                    }
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_THREE_FAIL;
                                    break;
                                // Incoming only acknowledges with the generic success text and
                                // explicitly asks for no main-screen update.
                                case BellDeviceConstant.BELL_CMD_INCOM:
                                    updateMainScreen = false;
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_6_SUCCESSMSG;
                                    break;
                                // The dial case sends the DIALWI_SOUND parameter as the third
                                // argument of bellDeviceChangeRoomDelegate and reuses the
                                // technician-status texts.
                                case BellDeviceConstant.BELL_CMD_DIALWI:
                                    string soundText_3 = GetParamValue(data_arry_, BellDeviceConstant.BELL_PARAM_KEY_DIALWI_SOUND);
                                    var dialRequest = new TechnicianStatusResult();
                                    dialRequest.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    dialRequest.bellDeviceInfo.strDeviceID = deviceid;
                                    dialRequest.strBuZhangNumber = JSCard;
                                    dialRequest.strRoomNumber = "";
                                    dialRequest.strKeRenCardID = BZCard;
                                    dialRequest.strJiShiNumber = JSCard;
                                    iRet = MiriRix.bellDeviceChangeRoomDelegate(dialRequest, "", soundText_3, BZCard);
                                    if (iRet == 0)
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_TECHSTATUS_SUCCESS;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_TECHSTATUS_SUCCESS;
                                        screenText = HandleEncoding(screenText);
                                    }
                                    else
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_TECHSTATUS_FAIL;
                                        soundText = BellDeviceConstant.BELL_STR_VALUE_TECHSTATUS_FAIL;
                                    }
                                    updateMainScreen = true;
                                    break;
                                // VIP-arrive service call. On success in bell versions other than
                                // 0, bellMessageDelegate is also called with the device ID and the
                                // arrival text. The main screen is explicitly not updated, unlike
                                // the clean-room call below.
                                case BellDeviceConstant.BELL_CMD_PALYIT:
                                    var serviceVipArrive = new ServiceCallInfoResult();
                                    serviceVipArrive.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    serviceVipArrive.bellDeviceInfo.strDeviceID = deviceid;
                                    serviceVipArrive.strRoomNumber = "";
                                    serviceVipArrive.strBedNumber = "";
                                    serviceVipArrive.strServiceTypeNumber = BellDeviceConstant.BELL_STR_VALUE_1_SERVICECALLVIPARRIVETYPE;
                                    iRet = MiriRix.delegateBellDeviceServiceCall(serviceVipArrive);
                                    if (iRet == 0)
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_SENDMSG_SUCCESS;
                                        screenText = HandleEncoding(screenText);
                                        if (PublicVariables.BellVsrsion != 0)
                                        {
                                            MiriRix.bellMessageDelegate(deviceid, BellDeviceConstant.BELL_STR_VALUE_1_SERVICECALLVIPARRIVE);
                                        }
                                    }
                                    else
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_SEND_MSG_FAIL;
                                    }
                                    updateMainScreen = false;
                                    break;
                                // Clean-room service call. The failure text is not encoded and
                                // soundText is not set.
                                case BellDeviceConstant.BELL_CMD_CLEAR:
                                    var cleanServiceVipArrive = new ServiceCallInfoResult();
                                    cleanServiceVipArrive.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    cleanServiceVipArrive.bellDeviceInfo.strDeviceID = deviceid;
                                    cleanServiceVipArrive.strRoomNumber = "";
                                    cleanServiceVipArrive.strBedNumber = "";
                                    cleanServiceVipArrive.strServiceTypeNumber = BellDeviceConstant.BELL_STR_VALUE_2_SERVICECALLCLEANROOMTYPE;
                                    iRet = MiriRix.delegateBellDeviceServiceCall(cleanServiceVipArrive);
                                    if (iRet == 0)
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_2_SERVICECALLCLEANROOM;
                                        screenText = HandleEncoding(screenText);
                                    }
                                    else
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_3_SERVICECALLCLEANROOM;
                                    }
                                    updateMainScreen = true;
                                    break;
                                // Video new stamps the payload's MAC address in device_dic with a
                                // time one hour before now, whereas the device ID was stamped with
                                // the current time. It then logs the time, MAC and command and
                                // calls RestBellDeviceMsg for that MAC.
                                case BellDeviceConstant.BELL_CMD_VIDEONEW:
                                    if (!device_dic.ContainsKey(macAddress))
                                    {
                                        device_dic.Add(macAddress, System.DateTime.Now.AddHours(-1));
                                    }
                                    else
                                    {
                                        device_dic[macAddress] = System.DateTime.Now.AddHours(-1);
                                    }
                                    BellDeviceLog(string.Concat(new string[5] { DateTime.Now.ToString(BellDeviceConstant.BELL_VALUE_4_DATE_TIME_STR), BellDeviceConstant.BELL_VALUE_5_COLON_SYMBOL, macAddress, BellDeviceConstant.BELL_VALUE_6_SYMBOL_SR, command }));
                                    RestBellDeviceMsg(macAddress);
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_6_SUCCESSMSG;
                                    break;
                                // The video-ready text is set before the service call. A failure
                                // therefore shows the same text unencoded, while success shows it
                                // through HandleEncoding; the main screen is updated either way.
                                case BellDeviceConstant.BELL_CMD_VIDEOREADY:
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_VIDEOREADY;
                                    var serviceCallRoomVideoReady = new ServiceCallInfoResult();
                                    serviceCallRoomVideoReady.bellDeviceInfo.strDeviceIPAddress = deviceAddress;
                                    serviceCallRoomVideoReady.bellDeviceInfo.strDeviceID = deviceid;
                                    serviceCallRoomVideoReady.strRoomNumber = "";
                                    serviceCallRoomVideoReady.strBedNumber = "";
                                    serviceCallRoomVideoReady.strServiceTypeNumber = BellDeviceConstant.BELL_STR_VALUE_4_SERVICECALLROOMVIDEOR;
                                    iRet = MiriRix.delegateBellDeviceServiceCall(serviceCallRoomVideoReady);
                                    if (iRet == 0)
                                    {
                                        screenText = BellDeviceConstant.BELL_STR_VALUE_VIDEOREADY;
                                        screenText = HandleEncoding(screenText);
                                    }
                                    updateMainScreen = true;
                                    break;
                                // An unknown command shows the unsupported prefix followed by the
                                // command name and adds an error to msgStr. The error is appended,
                                // so each unknown row adds one more.
                                default:
                                    screenText = BellDeviceConstant.BELL_STR_VALUE_21_FOOL_UNSUPPORT + commandFunc;
                                    msgStr = msgStr + "错误！ComAis的" + command + "命令没执行";
                                    break;
                            }
                        }
                        // An empty screen text, for example from a query delegate that succeeds
                        // but returns nothing, is replaced by the generic success text so the
                        // row's reply is not blank.
                        if (string.IsNullOrEmpty(screenText))
                        {
                            screenText = BellDeviceConstant.BELL_STR_VALUE_6_SUCCESSMSG;
                        }
                        // Only the last row sends. With three rows, the reply goes out when
                        // rowIndex reaches 3, carrying whatever the loop left in screenText,
                        // soundText and updateMainScreen, plus JSCard.
                        if (rowIndex == data_arry.Length)
                        {
                            SendMsgToBellDevice(ipaddress, deviceid, jxd_ax_ole_bzq, screenText, soundText, JSCard, updateMainScreen);
                        }
                    }
                }
                // The raw command and the final reply are stored as the device's cached result,
                // replacing any earlier entry. UpdateMainScreen is stored as true whatever the row
                // used, so a replayed reply always asks for a main-screen update. A main-screen
                // command also reaches this point, so the cache it removed is refilled with its
                // own reply. Cache errors are swallowed.
                try
                {
                    if (!ResultMessages.ContainsKey(deviceid))
                    {
                        BellResultMsg s_bell_result_msg = new BellResultMsg();
                        s_bell_result_msg.BellMessage = command;
                        s_bell_result_msg.ReslutTextMessage = screenText;
                        s_bell_result_msg.ReslutSoundMessage = soundText;
                        s_bell_result_msg.UpdateMainScreen = true;
                        ResultMessages.Add(deviceid, s_bell_result_msg);
                    }
                    else
                    {
                        BellResultMsg s_bell_result_msg = new BellResultMsg();
                        s_bell_result_msg.BellMessage = command;
                        s_bell_result_msg.ReslutTextMessage = screenText;
                        s_bell_result_msg.ReslutSoundMessage = soundText;
                        s_bell_result_msg.UpdateMainScreen = true;
                        ResultMessages[deviceid] = s_bell_result_msg;
                    }
                }
                catch { }
            }
            catch (Exception ex)
            {
                // Any exception from parsing, dispatch or sending ends here. The error text
                // carries the IP and device ID, which are empty if parsing had not reached them.
                // It is sent straight to the control through SendDataToDevice at an x position
                // computed from the screen width, not through SendMsgToBellDevice. This path
                // neither writes the reply cache nor sets msgStr.
                string error = string.Concat(new string[] { BellDeviceConstant.BELL_VALUE_IP_SYMBOL, ipaddress, BellDeviceConstant.BELL_VALUE_10_MOBILE_SYMBOL, deviceid, BellDeviceConstant.BELL_VALUE_7_SYMBOL_Error });
                int xRealPosition = GetTextXPosition(GetScreenWidth(), error);
                SendDataToDevice(jxd_ax_ole_bzq, error, xRealPosition);
                // The exception details go to the bell log, and the error text with its x position
                // goes to the common log.
                BellDeviceLog(BellDeviceConstant.BELLErrorMSG + GetExceptionMessage(ex));
                Common.Common.WriteLog(QuaviNex.Common.LogLevel.Info, BellDeviceConstant.BELLInternalExceptionLog + error + BellDeviceConstant.BELLInternalExceptionLog_X + xRealPosition.ToString());
            }
        }
    }
}
