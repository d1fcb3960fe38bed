using AxAldeTec;
using BribeRo.SelvoDorDeviceAPI;
using System;
using QuaviNex.Log;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Controls.Primitives;
using BribeRo.Model.Common;

namespace BribeRo.Model.SelvoDor
{
    public partial class JXDBellBusinessManager
    {
        private readonly object wifiControlSync = new object();

        /// <summary>
        ///6字节协议呼叫
        /// </summary>
        public async void SendMsgToBellDevice(string devicePort, string deviceNo, AxBZQ_JXD_WIFI jxd_ax_ole_bzq, string reultMsg, string soundMsg, string buzhangCard, bool isMainScreen)
        {
            // async void can't be awaited by callers, so this try/catch is the only place a
            // failure in the background send is seen; callers get no signal back and the failure
            // is only written to the log.
            try
            {
                await Task.Run(() => SendMsgToBellDeviceAsync(devicePort, deviceNo, jxd_ax_ole_bzq, reultMsg, soundMsg, buzhangCard, isMainScreen));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex);
            }
        }

        /// <summary>
        /// 设置第三方程序显示屏
        /// </summary>
        public void SetMainScreenOCX(AxBZQ_JXD_WIFI jxd_ax_ole_bzq)
        {
            // The control stored here is used by SendDeviceMessageAsync, SendTypedMessageAsync and
            // ResetBellDeviceMsgAsync; those methods rely on it having been set here first.
            wifiControl = jxd_ax_ole_bzq;
            InitMainScreen();
        }
        // A second SendMsgToBellDeviceAsync / SendBellDeviceMsgAsync stands in
        // JXDBellBusinessManager.MainScreenSend.cs / .BellOperation.cs and is the one built: it sends through senddata, the
        // member the WiFi bell control has. This copy drives a 6-byte call protocol (SetLedNo,
        // SetBellMsg, SendMsgASC, ...) that the control does not offer.
#if false
        /// <summary>
        /// 6字节协议呼叫
        /// </summary>
        private async Task SendMsgToBellDeviceAsync(string devicePort, string deviceNo, AxBZQ_JXD_WIFI jxd_ax_ole_bzq, string reultMsg, string soundMsg, string buzhangCard, bool isMainScreen)
        {
            // result is never changed, so the block always runs and no branch depends on it.
            int result = 0;
            if (result == 0)
            {
                //设置显示屏自动适应
                jxd_ax_ole_bzq.SetScreenMode(0, 4);
                //1.传输卡号信息
                string hadNum = deviceNo;

                // The LED number is set before any message settings, and every SendMsgASC call in
                // this class is made after its SetLedNo.
                jxd_ax_ole_bzq.SetLedNo(hadNum, 0);
                //2.设置呼叫响度  1-2为呼叫，0-1为表头
                jxd_ax_ole_bzq.SetVol(2, 3, Convert.ToInt32(reultMsg.Find("hjyd").Value));
                jxd_ax_ole_bzq.SetVol(2, 4, Convert.ToInt32(reultMsg.Find("hjyd").Value));
                //3.设置呼叫头 参数顺序 1.0 号头   2-8 禁用   
                jxd_ax_ole_bzq.SetBellVoice(3, 100, soundMsg);
                //4.铃声是否播放，循环播放
                jxd_ax_ole_bzq.SetBellPlay(1, 1);
                // The ring is turned on and then off again in the same call; only the second
                // SetBellPlay call is the setting that gets sent.
                jxd_ax_ole_bzq.SetBellPlay(1, 0);
                //5.是否语音播报(0.8)
                jxd_ax_ole_bzq.SetVoiceCh(1, 4, 0);
                // The -15 adjustment is applied only when the message goes to the main screen;
                // other bells keep their default position.
                if (isMainScreen)
                {
                    jxd_ax_ole_bzq.SetVerHorAdj(0, 4, -15);
                }
                // Line 0 of field 4 is cleared first so text left from an earlier call does not
                // show above the new message.
                jxd_ax_ole_bzq.SetBellMsg("", 0, 4);
                jxd_ax_ole_bzq.SetBellMsg(reultMsg, 1, 4);
                if (string.IsNullOrEmpty(buzhangCard))
                {

                    jxd_ax_ole_bzq.SetBellMsg("", 0, 3);
                    // deviceNo.Substring(4, 4) throws ArgumentOutOfRangeException when deviceNo is
                    // shorter than 8 characters; the exception goes up through Task.Run and is
                    // only logged by the public wrapper, so nothing is sent for that call.
                    jxd_ax_ole_bzq.SetBellMsg(deviceNo.Substring(4, 4), 1, 3);
                }
                else
                {
                    // With a card given, line 0 of field 3 shows that card; without one it is
                    // cleared, and in both cases line 1 shows four characters of deviceNo starting
                    // at index 4.
                    jxd_ax_ole_bzq.SetBellMsg(buzhangCard, 0, 3);
                    jxd_ax_ole_bzq.SetBellMsg(deviceNo.Substring(4, 4), 1, 3);
                }
                //6 协议号段 128协议
                jxd_ax_ole_bzq.SetDeviceType(1);
                // The device type and message mode are set after all content and before
                // SendMsgASC, so every setting above goes out with command 5.
                jxd_ax_ole_bzq.SetMsgMode(1);
                //发送命令
                jxd_ax_ole_bzq.SendMsgASC(5, hadNum);
                //删除呼叫器ID号
                jxd_ax_ole_bzq.SendMsgASC(17, hadNum);
            }

        }
#endif


        /// <summary>
        /// 6字节协议呼叫
        /// </summary>
        public async void SendMainScreenMsgToBellDevice(string devicePort, string deviceNo, AxBZQ_JXD_WIFI jxd_ax_ole_bzq, string reultMsg, string soundMsg, string buzhangCard, bool isMainScreen)
        {
            try
            {
                // Same pattern as SendMsgToBellDevice: fire and forget, with errors only logged.
                await Task.Run(() => SendBellDeviceMsgAsync(devicePort, deviceNo, jxd_ax_ole_bzq, reultMsg, soundMsg, buzhangCard, isMainScreen));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex);
            }
        }

        // A second SendMsgToBellDeviceAsync / SendBellDeviceMsgAsync stands in
        // JXDBellBusinessManager.MainScreenSend.cs / .BellOperation.cs and is the one built: it sends through senddata, the
        // member the WiFi bell control has. This copy drives a 6-byte call protocol (SetLedNo,
        // SetBellMsg, SendMsgASC, ...) that the control does not offer.
#if false
        /// <summary>
        /// 6字节协议呼叫
        /// </summary>
        private async Task SendBellDeviceMsgAsync(string devicePort, string deviceNo, AxBZQ_JXD_WIFI jxd_ax_ole_bzq, string reultMsg, string soundMsg, string buzhangCard, bool isMainScreen)
        {
            int result = 0;
            if (result == 0)
            {
                //设置显示屏自动适应
                jxd_ax_ole_bzq.SetScreenMode(0, 4);
                //1.传输卡号信息
                string hadNum = deviceNo;
                jxd_ax_ole_bzq.SetLedNo(hadNum, 0);
                //2.设置呼叫响度  1-2为呼叫，0-1为表头
                jxd_ax_ole_bzq.SetVol(2, 3, Convert.ToInt32(reultMsg.Find("zdxd").Value));
                jxd_ax_ole_bzq.SetVol(2, 4, Convert.ToInt32(reultMsg.Find("zdxd").Value));
                //3.设置呼叫头 参数顺序 1.0 号头   2-8 禁用   
                jxd_ax_ole_bzq.SetBellVoice(3, 100, soundMsg);
                //4.铃声是否播放，循环播放
                jxd_ax_ole_bzq.SetBellPlay(1, 1);
                jxd_ax_ole_bzq.SetBellPlay(1, 0);
                //5.是否语音播报(0.8)
                jxd_ax_ole_bzq.SetVoiceCh(1, 4, 0);
                if (isMainScreen)
                {
                    jxd_ax_ole_bzq.SetVerHorAdj(0, 4, -15);
                }

                jxd_ax_ole_bzq.SetBellMsg("", 0, 4);

                jxd_ax_ole_bzq.SetBellMsg(reultMsg, 1, 4);
                if (string.IsNullOrEmpty(buzhangCard))
                {
                    jxd_ax_ole_bzq.SetBellMsg("", 0, 3);
                    jxd_ax_ole_bzq.SetBellMsg(deviceNo.Substring(4, 4), 1, 3);
                }
                else
                {
                    jxd_ax_ole_bzq.SetBellMsg(buzhangCard, 0, 3);
                    jxd_ax_ole_bzq.SetBellMsg(deviceNo.Substring(4, 4), 1, 3);
                }

                //6 协议号段 128协议
                jxd_ax_ole_bzq.SetDeviceType(1);
                jxd_ax_ole_bzq.SetMsgMode(1);
                //发送命令
                jxd_ax_ole_bzq.SendMsgASC(5, hadNum);
                //删除呼叫器ID号
                jxd_ax_ole_bzq.SendMsgASC(17, hadNum);
                // Only this sender logs the device number after sending, which makes main screen
                // calls show up in the log.
                LogHelper.WriteLog(deviceNo + "呼叫发送指令");
            }

        }
#endif

        /// <summary>
        ///灯带控制
        /// </summary>
        public async void SendBellLightStripDevice(string devicePort, string deviceNo, AxBZQ_JXD_WIFI jxd_ax_ole_bzq, int roomUseState)
        {
            try
            {
                await Task.Run(() => SendRoomUseStateAsync(devicePort, deviceNo, jxd_ax_ole_bzq, roomUseState));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex);
            }

        }


        /// <summary>
        ///灯带控制
        /// </summary>
        private async Task SendRoomUseStateAsync(string devicePort, string deviceNo, AxBZQ_JXD_WIFI jxd_ax_ole_bzq, int roomUseState)
        {
            int result = 0;
            if (result == 0)
            {
                //1.传输卡号信息
                var hadNum = deviceNo;

                lock (wifiControlSync)
                {
                    jxd_ax_ole_bzq.SetLedNo(hadNum, 0);

                    //2.呼叫类型设为0
                    jxd_ax_ole_bzq.SetCallType(1, 0, 1);
                    // All four channels have their call type reset to 0 first and are then set to
                    // roomUseState, so no channel keeps its earlier state.
                    jxd_ax_ole_bzq.SetCallType(1, 0, 2);
                    jxd_ax_ole_bzq.SetCallType(1, 0, 3);
                    jxd_ax_ole_bzq.SetCallType(1, 0, 4);

                    // 设置呼叫器状态值 3.空房  4.请稍后 9.呼叫 10.即将到达
                    jxd_ax_ole_bzq.SetCallType(roomUseState, 1, 1);
                    jxd_ax_ole_bzq.SetCallType(roomUseState, 1, 2);
                    jxd_ax_ole_bzq.SetCallType(roomUseState, 1, 3);
                    jxd_ax_ole_bzq.SetCallType(roomUseState, 1, 4);
                    //按键对应灯长亮以及闪烁
                    jxd_ax_ole_bzq.SetLightType(int.Parse(roomUseState.ToString()), 1, 1, 1, 4);
                    // roomUseState is already an int, so int.Parse(roomUseState.ToString()) gives back
                    // the same value.
                    jxd_ax_ole_bzq.SetLightType(int.Parse(roomUseState.ToString()), 1, 2, 1, 4);
                    jxd_ax_ole_bzq.SetLightType(int.Parse(roomUseState.ToString()), 1, 3, 1, 4);
                    jxd_ax_ole_bzq.SetLightType(int.Parse(roomUseState.ToString()), 1, 4, 1, 4);
                    int flash = 0;
                    // Only states 3, 4, 9 and 10 map to a flash value, giving 0, 1, 2 and 3 in that
                    // order; any other state keeps flash at 0, which lights the same as an empty room.
                    if (int.Parse(roomUseState.ToString()) == 3)
                    {
                        //3.空房 4.请稍后 9.呼叫 10.即将到达
                        flash = 0;
                    }
                    else if (int.Parse(roomUseState.ToString()) == 4)
                    {
                        //3.空房 4.请稍后 9.呼叫 10.即将到达
                        flash = 1;
                    }
                    else if (int.Parse(roomUseState.ToString()) == 9)
                    {
                        //3.空房 4.请稍后 9.呼叫 10.即将到达
                        flash = 2;
                    }
                    else if (int.Parse(roomUseState.ToString()) == 10)
                    {
                        //3.空房 4.请稍后 9.呼叫 10.即将到达
                        flash = 3;
                    }
                    // The same flash value is written to all four channels, so every indicator light
                    // on the device shows one state.
                    jxd_ax_ole_bzq.SetLightValue(flash, 3, 1, 1);
                    jxd_ax_ole_bzq.SetLightValue(flash, 3, 1, 2);
                    jxd_ax_ole_bzq.SetLightValue(flash, 3, 1, 3);
                    jxd_ax_ole_bzq.SetLightValue(flash, 3, 1, 4);

                    //5.协议号段 1A协议
                    jxd_ax_ole_bzq.SetDeviceType(1);
                    jxd_ax_ole_bzq.SetMsgMode(1);
                    //发送命令
                    jxd_ax_ole_bzq.SendMsgASC(15, hadNum);
                    // The log line is written after command 15 has been sent but before command 18.
                    LogHelper.WriteLog(deviceNo + "取消呼叫指令");
                    //删除呼叫器ID号
                    jxd_ax_ole_bzq.SendMsgASC(18, hadNum);
                }
            }
        }

        /// <summary>
        ///往指定卡号发送灯带控制消息
        /// </summary>
        public async void SendJXDMessage(string deviceNo, string msgContent)
        {
            try
            {
                await Task.Run(() => SendDeviceMessageAsync(deviceNo, msgContent));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("SendJXDMessage" + ex);
            }
        }

        /// <summary>
        ///6字节呼叫只发送卡号
        /// </summary>
        private async Task SendDeviceMessageAsync(string deviceNo, string msgContent)
        {
            var result = 0;
            // result stays 0, so the else branch and its log line never run, and the logged
            // "result" is always 0.
            if (result == 0)
            {
                //1.传输卡号信息
                var hadNum = deviceNo;

                LogHelper.WriteLog("发送灯带数据端口命名结果：" + result);
                // Unlike the callers above, this uses the shared wifiControl, so it needs
                // SetMainScreenOCX to have been called; until then wifiControl is null and the
                // call fails, and the failure is only logged.
                lock (wifiControlSync)
                {
                    wifiControl.SetLedNo(hadNum, 0);
                    //1为房台
                    wifiControl.SetDeviceType(1);
                    //发送命令
                    wifiControl.SendMsgASC(7, "");
                    //删除呼叫器ID号
                    wifiControl.SendMsgASC(17, hadNum);
                }
            }
            else
            {
                LogHelper.WriteLog("6字节呼叫没有返回，卡号：" + deviceNo + ",端口：" + result);
            }
        }


        /// <summary>
        ///向指定设备发送灯带吧文本
        /// </summary>
        public async void SendDataToJXDDevice(string deviceNo, int type, string msgContent)
        {
            try
            {
                await Task.Run(() => SendTypedMessageAsync(deviceNo, type, msgContent));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex);
            }
        }

        /// <summary>
        ///重置音字号
        /// </summary>
        public async void RestBellDeviceMsg(string deviceNo)
        {
            try
            {
                await Task.Run(() => ResetBellDeviceMsgAsync(deviceNo));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex);
            }
        }

        /// <summary>
        ///重置音字号
        /// </summary>
        private async Task ResetBellDeviceMsgAsync(string deviceNo)
        {
            var result = 0;
            if (result == 0)
            {
                //1.传输卡号信息
                var hadNum = deviceNo;

                lock (wifiControlSync)
                {
                    wifiControl.SetLedNo(hadNum, 0);
                    //发送音字前先删除呼叫ID号
                    wifiControl.SendMsgASC(17, hadNum);
                    // Command 17 is sent before 10 so the caller ID is removed before the reset takes
                    // effect.
                    wifiControl.SendMsgASC(10, hadNum);
                }

                LogHelper.WriteLog("重置音字幕发送命令");
            }
        }

        /// <summary>
        ///发送音字幕设备数据
        /// </summary>
        private async Task SendTypedMessageAsync(string deviceNo, int type, string msgContent)
        {
            var result = 0;
            if (result == 0)
            {
                //1.传输卡号信息
                var hadNum = deviceNo;
                lock (wifiControlSync)
                {
                    wifiControl.SetLedNo(hadNum, 0);

                    wifiControl.SetMsgMode(1);
                    // type goes straight to SetDeviceType, so the caller chooses which kind of device
                    // reads command 28.
                    wifiControl.SetDeviceType(type);
                    //发送命令
                    wifiControl.SendMsgASC(28, msgContent);
                }

                LogHelper.WriteLog("发送音字幕发送命令");
            }
            else
            {
                LogHelper.WriteLog("与服务器没有连接成功：" + deviceNo + ",端口：" + result);
            }
        }
    }


}
