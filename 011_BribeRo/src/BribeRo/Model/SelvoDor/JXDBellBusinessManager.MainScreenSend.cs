/*
 * Builds a text message for a bell device and sends it through the ActiveX control, optionally
 * with a sound code. When the bell version is non-zero and the call is for the main screen, it
 * then asks a delegate for the room list and queues that list as a second message after a
 * one-second pause. It also caches the list per device and may drive a light strip. MainScreenSend
 * wraps SendMsgToBellDeviceAsync, and every exception inside is swallowed, so failures never reach
 * the caller.
 */
using AxAldeTec;
using BribeRo.SelvoDorDeviceAPI;
using System;
using System.Text;
using System.Threading.Tasks;
using QuaviNex.Common;
using QuaviNex.Log;
using BribeRo.DelegateModel;
using BribeRo.Model.Common;
using BribeRo.StaticVariables;

namespace BribeRo.Model.SelvoDor
{
    public partial class JXDBellBusinessManager
    {
        /// <summary>
        /// Being async void, the caller cannot await this or see when sending and the pauses
        /// finish.
        /// </summary>
        public async void MainScreenSend(
          string devicePort,
          string deviceNo,
          AxBZQ_JXD_WIFI jxd_ax_ole_bzq,
          string reultMsg,
          string soundMsg,
          string buzhangCard,
          bool isMainScreen)
        {
            await this.SendMsgToBellDeviceAsync(devicePort, deviceNo, jxd_ax_ole_bzq, reultMsg, soundMsg, buzhangCard, isMainScreen);
        }

        private async Task SendMsgToBellDeviceAsync(
          string devicePort,
          string deviceNo,
          AxBZQ_JXD_WIFI jxd_ax_ole_bzq,
          string reultMsg,
          string soundMsg,
          string buzhangCard,
          bool isMainScreen)
        {
            try
            {
                // For example, port "1" and device "05" give the prefix "ZQ_AP011=05-", which both
                // the first message and the room-list message start with.
                string prefix = "ZQ_AP01" + devicePort + "=" + deviceNo + "-";
                string message = "";
                // With a sound message whose sound code comes back empty, the text is sent
                // without a sound code.
                if (!string.IsNullOrEmpty(soundMsg))
                {
                    string soundCode = SoundDictionaryHelper.GetSoundChar(soundMsg);
                    if (!string.IsNullOrEmpty(soundCode))
                    {
                        // On bell version 0, text without "@" goes through PadMessage with a width
                        // of 28 before the sound code is appended.
                        if (PublicVariables.BellVsrsion == 0 && !reultMsg.Contains("@"))
                        {
                            message = prefix + this.PadMessage(reultMsg, 28) + soundCode;
                        }
                        else
                            message = prefix + reultMsg + soundCode;
                    }
                    else
                        message = prefix + reultMsg;
                }
                else
                    message = prefix + reultMsg;
                // On non-zero versions each "@" becomes a carriage return (char 13). On version 0
                // it is kept as is.
                if (PublicVariables.BellVsrsion != 0)
                    message = message.Replace("@", Convert.ToChar(13).ToString());
                // The byte length under Encoding.Default is passed to senddata, and it can differ
                // from message.Length for multibyte characters.
                int byteCount = Encoding.Default.GetByteCount(message);
                jxd_ax_ole_bzq.senddata(message, byteCount);
                try
                {
                    Logger.Write(LogLevel.Info, "--------发送门铃消息" + message + "----------端口线程数：" + byteCount.ToString());
                }
                catch
                {
                }
                // This step runs only after the first message has been handed to senddata.
                if (PublicVariables.BellVsrsion != 0 && isMainScreen)
                {
                    BellDeviceOpenRoomResult e = new BellDeviceOpenRoomResult();
                    e.bellDeviceInfo.strDeviceIPAddress = deviceNo;
                    e.bellDeviceInfo.strDeviceID = deviceNo;
                    e.strBzCardID = buzhangCard;
                    string bellAllRooms = "";
                    int i = 0;
                    // The room list is queued and cached only when the delegate returns 0. Its out
                    // value i is used by the light strip call below in either case.
                    if (MiriRix.bellMainScreenDelegate(e, out i, out bellAllRooms) == 0)
                    {
                        int soundLength = soundMsg.Length;
                        if (soundLength < 1)
                            soundLength = 1;
                        // One second passes before the room list goes out, and it is queued
                        // through AddBellMsgTask rather than sent directly.
                        await Task.Delay(1000);
                        Console.WriteLine(bellAllRooms);
                        message = prefix + bellAllRooms;
                        byteCount = Encoding.Default.GetByteCount(message);
                        this.AddBellMsgTask(message, byteCount);
                        try
                        {
                            // An existing but null entry is left unchanged. A missing device gets
                            // a new entry holding this main-screen message.
                            if (this.m_equInitialInfoMsg.ContainsKey(deviceNo))
                            {
                                if (this.m_equInitialInfoMsg[deviceNo] != null)
                                    this.m_equInitialInfoMsg[deviceNo].MainScreenInfo = message;
                            }
                            else
                            {
                                var bellMainScreenInfo = new BellMainScreenInfoMsg();
                                bellMainScreenInfo.DeviceNo = deviceNo;
                                bellMainScreenInfo.MainScreenInfo = message;
                                this.m_equInitialInfoMsg.Add(deviceNo, bellMainScreenInfo);
                            }
                        }
                        catch
                        {
                        }
                    }
                    // This runs for every main-screen call on a non-zero version, whatever the
                    // delegate returned.
                    if (PublicVariables.BellHasLightStrip)
                        this.SendBellLightStripDevice(devicePort, deviceNo, this.wifiControl, i);
                    bellAllRooms = null;
                }
                // Every path that reaches here waits one more second before the task completes.
                await Task.Delay(1000);
            }
            catch
            {
            }
        }
    }
}
