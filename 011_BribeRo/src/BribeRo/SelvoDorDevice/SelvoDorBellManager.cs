/*
 * Hosts an ActiveX device control inside a WPF panel, opens its local listening port, and routes
 * its two incoming events to JXDBellBusinessManager. It also keeps a map of online devices and
 * sends text, sound and screen commands. Most outgoing commands carry a "<$B
 * port.deviceId.6013.type>" header and go straight through senddata, but database mode
 * (PublicVariables.SendMsgDBMode) hands them to SendJXDMessage instead. The control field, the
 * online-device map and the sound-alias map are the shared state. InitJXDBellDevice has to run
 * first, because every send method works through the control it creates.
 */
using AxAldeTec;
using BribeRo.SelvoDorDeviceAPI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms.Integration;
using System.Windows.Controls;
using BribeRo.Model.SelvoDor;
using BribeRo.StaticVariables;
using System.Windows;
using QuaviNex.Log;
using BribeRo.Model.Common;

namespace BribeRo.SelvoDorDevice
{
    public class SelvoDorBellManager
    {
        /// <summary>
        /// Stays null until InitJXDBellDevice creates it from a WrapPanel. The send methods return
        /// false while it is null, but UpdateInfoToJXDBellDevice and UpdateInfoBaseStation pass or
        /// use it unchecked.
        /// </summary>
        AxBZQ_JXD_WIFI axBZQ_JXD_WIFI = null;
        JXDBellBusinessManager jxdBellBusinessManager = new JXDBellBusinessManager();
        /// <summary>
        /// Maps a client key to the last time a message named it. Farewell messages in the error
        /// handler update it here, and it is also passed by ref into JXDBellCommand, which may
        /// modify or replace it.
        /// </summary>
        public Dictionary<string, DateTime> OnlineDevicesDic;
        //记录传入的背景音乐 别名-加入时间
        private Dictionary<string, DateTime> playSoundAliasDic = new Dictionary<string, DateTime>();
        
        //静态单例的形式
        private static SelvoDorBellManager _instance = new SelvoDorBellManager();
        /// <summary>
        /// _instance is created during type initialisation, so Instance never returns null; the
        /// public constructor still allows other instances with their own empty maps and no
        /// control.
        /// </summary>
        public static SelvoDorBellManager Instance
        {
            get
            {
                return _instance;
            }
        }
        public SelvoDorBellManager()
        {
            OnlineDevicesDic = new Dictionary<string, DateTime>();
        }

        #region 初始化
        /// <summary>
        /// 初始化捷信达设备，传入主程序容器
        /// </summary>
        /// <param name="pContent"></param>
        /// <param name="nPort">服务器监听本地端口</param>
        public void InitJXDBellDevice(object pContent, int nPort = 6000)
        {
            string strLog = null; WindowsFormsHost host = null;
            try
            {
                // If pContent is null or not a WrapPanel, no control is created; if none exists
                // from an earlier call, setting localport below throws and the empty catch leaves
                // the port unopened.
                WrapPanel panel = pContent as WrapPanel;
                #region 界面容器
                if (panel != null)
                {
                    host = new WindowsFormsHost();
                    this.axBZQ_JXD_WIFI = new AxBZQ_JXD_WIFI();
                    //开始初始化控件
                    ((ISupportInitialize)(this.axBZQ_JXD_WIFI)).BeginInit();
                    host.Child = axBZQ_JXD_WIFI;
                    //将WindowsFormsHost  宿主控件添加到 您的windows  xaml 窗体的panel 里
                    panel.Children.Add(host);
                    this.axBZQ_JXD_WIFI.dataarrival += new _DBZQ_JXD_WIFIEvents_dataarrivalEventHandler(axBZQ_JXD_WIFI_dataarrival);
                    this.axBZQ_JXD_WIFI.errormessage += new _DBZQ_JXD_WIFIEvents_errormessageEventHandler(axBZQ_JXD_WIFI_errormessage);
                    ((ISupportInitialize)(this.axBZQ_JXD_WIFI)).EndInit();
                }
                #endregion
                // localport must be set before portopen is switched on so the control listens on
                // nPort (6000 unless the caller passes another).
                this.axBZQ_JXD_WIFI.localport = nPort;
                this.axBZQ_JXD_WIFI.portopen = true;
                {
                    // workset receives a descriptive string; with SelectBellType true,
                    // SelectServerItem false and port 6000 it becomes
                    // "选择的是捷信达设备;选择的是客户端模式;监听端口是：6000", and with SelectBellType false it stays
                    // empty.
                    strLog = "";
                }
                if (StaticVariables.PublicVariables.SelectBellType)
                {
                    strLog = strLog + "选择的是捷信达设备";
                    if (StaticVariables.PublicVariables.SelectServerItem)
                    {
                        strLog = strLog + ";选择的是服务器模式";
                    }
                    else
                    {
                        strLog = strLog + ";选择的是客户端模式";
                    }
                    strLog = strLog + ";监听端口是：" + nPort.ToString();
                }
                this.axBZQ_JXD_WIFI.workset = strLog;
                // Hands the same control to the business manager; this runs only after the control
                // exists, and later calls such as Start and JXDBellCommand also receive it
                // explicitly.
                this.jxdBellBusinessManager.SetMainScreenOCX(axBZQ_JXD_WIFI);
            }
            catch
            {

            }
        }
        #endregion

        #region 捷信达设备OCX回调
        /// <summary>
        /// Handles the control's errormessage event: a port-close notice reports a stopped device,
        /// status text goes to JXDBellCommand, farewell text refreshes OnlineDevicesDic, and a
        /// visit message is relayed to another place. Any exception ends the handler silently.
        /// </summary>
        void axBZQ_JXD_WIFI_errormessage(object sender, _DBZQ_JXD_WIFIEvents_errormessageEvent e)
        {
            try
            {
                string serverIp = "";
                if (e != null)
                {
                    // Tabs are removed only in this copy, which is used for the close check and
                    // the log; the later checks read e.strMsg unchanged.
                    serverIp = e.strMsg.Replace("\t", "");
                }
                // On the close notice the start-status delegate (if any subscriber is set) is told
                // false and the handler returns, so nothing else is logged or parsed.
                if (serverIp.Contains("状态，关闭UDPPORT"))
                {
                    if (MiriRix.deviceStartStatusDelegate!=null)
                    {
                        MiriRix.deviceStartStatusDelegate(false);
                    }
                    return;
                }
                LogHelper.WriteInfoLog(typeof(SelvoDorBellManager), "捷信达设备" + serverIp + "," + "发送消息：" + "状态" + "," + e.nLen + "," + "rn");
                string clientIp = "";
                // Status text is processed the same way as in the dataarrival handler, but the
                // client value JXDBellCommand returns through its out parameter is discarded here.
                if (e.strMsg.Contains("状态:"))
                {
                    try
                    {
                        string tempStr = "";
                        LogHelper.WriteInfoLog(typeof(SelvoDorBellManager), "捷信达设备" + serverIp + "," + "发送消息：" + "状态" + "," + e.nLen + "," + "rn");
                        this.jxdBellBusinessManager.JXDBellCommand(e.strMsg, this.axBZQ_JXD_WIFI, ref OnlineDevicesDic, out tempStr);
                    }
                    catch
                    {

                    }

                }
                if (e.strMsg.Contains("再见小美"))
                {
                    // The second dash-separated field is the client key; for "a-b-c-d" the key is
                    // "b". With fewer than two fields the index throws and the outer catch ends
                    // the handler.
                    string[] temps = e.strMsg.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                    if (temps != null || temps.Length == 4)
                    {
                        clientIp = temps[1];
                        if (!OnlineDevicesDic.ContainsKey(clientIp))
                        {
                            OnlineDevicesDic.Add(clientIp, DateTime.Now);
                        }
                        else
                        {
                            OnlineDevicesDic[clientIp] = DateTime.Now;
                        }
                    }
                }
                else if (e.strMsg.Contains("我是来串门的") && e.strMsg.Contains("another"))
                {
                    string anotherPlace = "";
                    string[] temps = e.strMsg.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (temps != null && temps.Length >= 3)
                    {
                        foreach (var item in temps)
                        {
                            if (item.Contains("place"))
                            {
                                clientIp = item.Replace("place", "");
                            }
                            else if (item.Contains("another"))
                            {
                                anotherPlace = item.Replace("another", "");
                            }
                        }
                        if (!string.IsNullOrEmpty(clientIp) && !string.IsNullOrEmpty(anotherPlace))
                        {
                            // Sent only when both values were found; anotherPlace goes in the same
                            // argument position where SendTextMsg passes the port string.
                            this.jxdBellBusinessManager.SendMainScreenMsgToBellDevice(anotherPlace, clientIp, this.axBZQ_JXD_WIFI, "001", "", "", true);
                        }
                    }
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Handles the control's dataarrival event by passing every message to JXDBellCommand,
        /// logging status messages first; exceptions are swallowed.
        /// </summary>
        void axBZQ_JXD_WIFI_dataarrival(object sender, _DBZQ_JXD_WIFIEvents_dataarrivalEvent e)
        {
            try
            {
                string clientIp = "";
                if (e.strMsg.Contains("状态:"))
                {
                    LogHelper.WriteInfoLog(typeof(SelvoDorBellManager), "捷信达设备" + e.strMsg + "," + "发送消息：" + "状态" + "," + e.nLen + "," + "rn");
                }
                // OnlineDevicesDic is passed by ref, so JXDBellCommand can update or replace the
                // shared map.
                this.jxdBellBusinessManager.JXDBellCommand(e.strMsg, this.axBZQ_JXD_WIFI, ref OnlineDevicesDic, out clientIp);
            }
            catch
            {

            }

        }
        #endregion

        #region 捷信达设备指令
        /// <summary>
        /// 更新数据到门口主机
        /// </summary>
        /// <returns></returns>
        public int UpdateInfoToJXDBellDevice(Equs equs)
        {
            // Always returns 0 when Start returns normally; Start is not wrapped in a try, so its
            // exceptions and a null control reach the caller.
            int nResult = 0;
            this.jxdBellBusinessManager.Start(equs, this.axBZQ_JXD_WIFI);
            return nResult;
        }
        /// <summary>
        /// 给单个捷信达设备发送文本消息
        /// </summary>
        /// <param name="dstIPAddress">设备目标IP</param>
        /// <param name="nPort">端口</param>
        /// <param name="nDeviceID">设备ID</param>
        /// <param name="strTextContent">发送的文本内容</param>
        /// <returns></returns>
        public bool SendTextMsg(string dstIPAddress, int nDeviceID, int nPort, string strTextContent,bool hasTitleContent=true)
        {
            // Builds a command for one device and reports true only when senddata returns 1, or
            // for the branches that set true unconditionally. A null control, a null text or any
            // exception yields false.
            bool isSuccess = false;
            int byteLength = 0;
            try
            {
                string serverIp = "";
                // The type defaults to 9000 and becomes 9003 in database mode. The "无卡住户试通知" check
                // comes last and so forces 9001 even in database mode.
                string sendMsg = ""; string msgType = "9000";
                if (StaticVariables.PublicVariables.SendMsgDBMode) { msgType = "9003"; }//数据库模式
                if (strTextContent.Contains("无卡住户试通知"))//受控区模式
                {
                    msgType = "9001";
                }
                if (this.axBZQ_JXD_WIFI != null)
                {
                    // When the text contains a remind word, only that word is sent and the rest of
                    // the text is dropped. In database mode the word goes to SendJXDMessage and
                    // the result stays false.
                    if (strTextContent.Contains(PublicVariables.ChangQuRemindWord))
                    {
                        if (StaticVariables.PublicVariables.SendMsgDBMode)
                        {
                            this.jxdBellBusinessManager.SendJXDMessage(dstIPAddress, PublicVariables.ChangQuRemindWord);
                        }
                        else
                        {
                            sendMsg = "<$B" + nPort.ToString() + "." + nDeviceID.ToString() + "." + "6013" + "." + msgType + ">" + PublicVariables.ChangQuRemindWord;
                            // senddata takes a byte length, so the count uses Encoding.Default
                            // rather than string length; under a double-byte code page each
                            // Chinese character counts as two bytes.
                            byteLength = Encoding.Default.GetByteCount(sendMsg);
                            if (this.axBZQ_JXD_WIFI.senddata(sendMsg, byteLength) == 1)
                            {
                                isSuccess = true;
                            }
                        }

                    }
                    else if (strTextContent.Contains(PublicVariables.AddGuestCardRemindWord))
                    {
                        if (StaticVariables.PublicVariables.SendMsgDBMode)
                        {
                            this.jxdBellBusinessManager.SendJXDMessage(dstIPAddress, PublicVariables.AddGuestCardRemindWord);
                        }
                        else
                        {
                            sendMsg = "<$B" + nPort.ToString() + "." + nDeviceID.ToString() + "." + "6013" + "." + msgType + ">" + PublicVariables.AddGuestCardRemindWord;
                            byteLength = Encoding.Default.GetByteCount(sendMsg);
                            if (this.axBZQ_JXD_WIFI.senddata(sendMsg, byteLength) == 1)
                            {
                                isSuccess = true;
                            }
                        }
                    }
                    else
                    {
                        // Exact "<Clear_day>" goes through SendMainScreenMsgToBellDevice with code
                        // "004" and reports true without checking that call.
                        if (strTextContent == "<Clear_day>")
                        {
                            this.jxdBellBusinessManager.SendMainScreenMsgToBellDevice(nPort.ToString(), dstIPAddress, this.axBZQ_JXD_WIFI, "004", "", "", true);
                            isSuccess = true;
                        }
                        else if (strTextContent.Contains("<Play>"))
                        {
                            // Only the exact tag "<Play>" routes here, while SendSoundMsg itself
                            // also accepts "<Play" followed by other characters.
                            isSuccess = this.SendSoundMsg(dstIPAddress, nDeviceID, nPort, strTextContent);
                        }
                        else
                        {
                            // With hasTitleContent false the text is sent bare with no "<$B...>"
                            // header; otherwise, with port 8, device 3 and type 9000, "hi" becomes
                            // "<$B8.3.6013.9000>hi".
                            if (hasTitleContent == false)
                            {
                                sendMsg = strTextContent;
                            }
                            else
                            {
                                sendMsg = "<$B" + nPort.ToString() + "." + nDeviceID.ToString() + "." + "6013" + "." + msgType + ">" + strTextContent;
                            }
                            // In database mode only "<Open>" and "<Close>" are forwarded and
                            // reported true. Any other text is not sent and the method returns
                            // false.
                            if (StaticVariables.PublicVariables.SendMsgDBMode)
                            {
                                if (strTextContent == PublicVariables.ChangQuRemindWord
                               || strTextContent == PublicVariables.AddGuestCardRemindWord)
                                {
                                    this.jxdBellBusinessManager.SendJXDMessage(dstIPAddress, strTextContent);
                                }
                                else if (strTextContent == "<Open>")
                                {
                                    this.jxdBellBusinessManager.SendJXDMessage(dstIPAddress, "<Open>");
                                    isSuccess = true;
                                }
                                else if (strTextContent == "<Close>")
                                {
                                    this.jxdBellBusinessManager.SendJXDMessage(dstIPAddress, "<Close>");
                                    isSuccess = true;
                                }
                            }
                            else
                            {
                                byteLength = Encoding.Default.GetByteCount(sendMsg);
                                if (this.axBZQ_JXD_WIFI.senddata(sendMsg, byteLength) == 1)
                                {
                                    isSuccess = true;
                                }
                            }

                        }
                    }
                }
                else
                {
                    isSuccess = false;
                }
                return isSuccess;
            }
            catch
            {

            }
            return isSuccess;
        }
        public bool SendSoundMsg(string dstIPAddress, int nDeviceID, int nPort, string strSoundTextContent)
        {
            // Splits a combined command into optional sound and screen parts, or sends a
            // sound-only, screen-only or plain voice command. isSuccess keeps the last successful
            // step, so a later failure does not clear an earlier true.
            bool isSuccess = false;
            try
            {
                if (this.axBZQ_JXD_WIFI != null)
                {
                    if (strSoundTextContent.Contains("<Play"))
                    {
                        //将发送指令(背景音乐音频地址)放入一个字典，key是别名
                        //不包含别名，就是没有此条指令
                        //还要将没使用的背景音乐释放掉（与上次传入的别名比较）
                        try
                        {
                            // Skips the five characters of "<Play" plus one more and strips
                            // "alias:"; for "x<Sound<Play>alias:bgm1" the key is "bgm1".
                            string aliasKeyStr = strSoundTextContent.Substring(strSoundTextContent.IndexOf("<Play") + 6).Replace("alias:", "");
                            // A key already in the map returns false with nothing sent. The same
                            // alias stays blocked until a later new alias triggers pruning after
                            // six hours.
                            if (playSoundAliasDic.ContainsKey(aliasKeyStr))
                            {
                                //过滤相同指令
                                return false;
                            }
                            else
                            {
                                playSoundAliasDic.Add(aliasKeyStr, DateTime.Now);
                            }
                            // Pruning runs only after a new alias is stored, so the map can grow
                            // only when new aliases arrive.
                            RemoveNotUsingSound();
                            // From here on only the text before "<Play" is used. If any step above
                            // threw, the text is left whole and processing continues.
                            strSoundTextContent = strSoundTextContent.Substring(0, strSoundTextContent.IndexOf("<Play"));
                        }
                        catch
                        {

                        }
                        //处理Sound
                        try
                        {
                            // Takes the text before "<Sound", without the tag. If there is no
                            // "<Sound", IndexOf returns -1, Substring throws, and the sound step
                            // is skipped.
                            string soundCommandStr = strSoundTextContent.Substring(0, strSoundTextContent.IndexOf("<Sound"));
                            string sendStr;
                            // Version 0 adds the "<$B...>" header with type 9000 or 9003; every
                            // other version sends the text before the tag with no header.
                            switch (StaticVariables.PublicVariables.BellVsrsion)
                            {
                                case 0:
                                    {
                                        string msgType = "9000";
                                        if (StaticVariables.PublicVariables.SendMsgDBMode) { msgType = "9003"; }//数据库模式
                                        sendStr = "<$B" + nPort.ToString() + "." + nDeviceID.ToString() + "." + "6013" + "." + msgType + ">" + soundCommandStr;
                                        break;
                                    }
                                default:
                                    sendStr = soundCommandStr;
                                    break;
                            }

                            if (StaticVariables.PublicVariables.SendMsgDBMode == false)
                            {
                                int nLen = Encoding.Default.GetByteCount(sendStr);
                                if (this.axBZQ_JXD_WIFI.senddata(sendStr, nLen) == 1)
                                {
                                    isSuccess = true;
                                }
                            }
                            else
                            {
                                // Database mode always forwards the headerless text and reports
                                // true without a send result.
                                this.jxdBellBusinessManager.SendJXDMessage(dstIPAddress, soundCommandStr);
                                isSuccess = true;
                            }
                        }
                        catch
                        {

                        }
                        //处理Screen
                        try
                        {
                            // Screen uses the text before "<Screen" with type 8000. As with the
                            // sound step, a missing tag throws inside this try and skips only this
                            // step.
                            string screenCommand = strSoundTextContent.Substring(0, strSoundTextContent.IndexOf("<Screen"));
                            string sendStr = "<$B" + nPort.ToString() + "." + nDeviceID.ToString() + "." + "6013" + "." + "8000" + ">" + screenCommand;
                            int nLen = 0;
                            if (StaticVariables.PublicVariables.SendMsgDBMode == false)
                            {
                                nLen = Encoding.Default.GetByteCount(sendStr);
                            }
                            if (StaticVariables.PublicVariables.SendMsgDBMode == false)
                            {
                                if (this.axBZQ_JXD_WIFI.senddata(sendStr, nLen) == 1)
                                {
                                    isSuccess = true;
                                }
                            }
                            else
                            {
                                this.jxdBellBusinessManager.SendJXDMessage(dstIPAddress, screenCommand);
                                isSuccess = true;
                            }
                        }
                        catch { }
                    }
                    else if (strSoundTextContent.Contains("<Sound"))
                    {
                        try
                        {
                            // Unlike the combined case, this keeps everything from "<Sound"
                            // onward, tag included, and uses type 6000.
                            string soundCommand = strSoundTextContent.Substring(strSoundTextContent.IndexOf("<Sound"));
                            if (StaticVariables.PublicVariables.SendMsgDBMode == false)
                            {
                                string sendStr = "<$B" + nPort.ToString() + "." + nDeviceID.ToString() + "." + "6013" + "." + "6000" + ">" + soundCommand;
                                int nLen = Encoding.Default.GetByteCount(sendStr);
                                if (this.axBZQ_JXD_WIFI.senddata(sendStr, nLen) == 1)
                                {
                                    isSuccess = true;
                                }
                            }
                            else
                            {
                                this.jxdBellBusinessManager.SendJXDMessage(dstIPAddress, soundCommand);
                                isSuccess = true;
                            }
                        }
                        catch
                        {

                        }
                    }
                    else if (strSoundTextContent.Contains("<Screen"))
                    {
                        // Only the literal "<Screen" is sent with type 8000; any other text in the
                        // input is ignored.
                        string sendStr = "<$B" + nPort.ToString() + "." + nDeviceID.ToString() + "." + "6013" + "." + "8000" + ">" + "<Screen";
                        if (StaticVariables.PublicVariables.SendMsgDBMode == false)
                        {
                            int nLen = Encoding.Default.GetByteCount(sendStr);
                            if (this.axBZQ_JXD_WIFI.senddata(sendStr, nLen) == 1)
                            {
                                isSuccess = true;
                            }
                        }
                        else
                        {
                            this.jxdBellBusinessManager.SendJXDMessage(dstIPAddress, "<Screen");
                            isSuccess = true;
                        }
                    }
                    else
                    {
                        try
                        {
                            // Plain text with none of the tags is turned into sound characters by
                            // SoundDictionaryHelper and sent with
                            // PublicVariables.SelvoDorVoiceCode as the type. Database mode passes
                            // the original text instead.
                            string sendStr = "<$B" + nPort.ToString() + "." + nDeviceID.ToString() + "." + "6013" + "." + PublicVariables.SelvoDorVoiceCode + ">" + SoundDictionaryHelper.GetSoundChar(strSoundTextContent);
                            if (StaticVariables.PublicVariables.SendMsgDBMode == false)
                            {
                                int nLen = Encoding.Default.GetByteCount(sendStr);
                                if (this.axBZQ_JXD_WIFI.senddata(sendStr, nLen) == 1)
                                {
                                    isSuccess = true;
                                }
                            }
                            else
                            {
                                this.jxdBellBusinessManager.SendJXDMessage(dstIPAddress, strSoundTextContent);
                                isSuccess = true;
                            }
                        }
                        catch
                        {

                        }

                    }
                }
            }
            catch
            {

            }
            return isSuccess;
        }

        //清楚之前的构建的UE4背景音乐
        private void RemoveNotUsingSound()
        {
            // Removes aliases whose stored time is more than six hours old, so those sound
            // commands can be accepted again.
            try
            {
                //超过6个小时就将这个key删除
                List<string> removeKeyList = new List<string>();
                foreach (var item in playSoundAliasDic)
                {
                    DateTime dateTime = item.Value;
                    // An alias stored 6.5 hours ago gives stored+6h earlier than now, so it is
                    // removed; one stored 5 hours ago stays.
                    if (dateTime.AddHours(6) < DateTime.Now)
                    {
                        removeKeyList.Add(item.Key);
                        continue;
                    }
                }
                // Keys are collected first and removed in a second loop because removing from a
                // Dictionary while enumerating it throws InvalidOperationException.
                foreach (var item in removeKeyList)
                {
                    if (playSoundAliasDic.ContainsKey(item))
                    {
                        playSoundAliasDic.Remove(item);
                    }
                }
            }
            catch
            {

            }
        }
        #endregion

        #region UE4设备(NVIDIA壁挂UE4系统) 指令部分
        public int UpdateInfoBaseStation(string data)
        {
            // Prefixes "<UPNVBs>", counts bytes with Encoding.Default and returns updatedata's
            // result with selector 7. There is no try or null check, so an uninitialised control
            // throws to the caller.
            string tempData = "<UPNVBs>" + data;
            int dataLength = Encoding.Default.GetByteCount(tempData);
            return this.axBZQ_JXD_WIFI.updatedata(7, tempData, dataLength);
        }
        #endregion

    }
}
