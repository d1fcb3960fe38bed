/*
 * Rings a bell device for an applicant. The public async void overload awaits a private sender,
 * which logs the device number and asks a shared delegate for a ring result and a tune. On success
 * it waits one second, queues a text line giving install place, device number and tune, and stores
 * that line as the device's main-screen info. Exceptions inside the sender are caught and dropped.
 */
using AxAldeTec;
using BribeRo.SelvoDorDeviceAPI;
using System;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using BribeRo.StaticVariables;
using BribeRo.DelegateModel;
using QuaviNex.Common;
using QuaviNex.Log;

namespace BribeRo.Model.SelvoDor
{
    public partial class JXDBellBusinessManager
    {

        /// <summary>
        /// Being async void, this returns to the caller at the first incomplete await, and callers
        /// cannot await it or catch its exceptions.
        /// </summary>
        public async void BellOperation(string devicePort, string deviceNo, AxBZQ_JXD_WIFI jxd_ax_ole_bzq, string reultMsg, string soundMsg, string buzhangCard, bool isMainScreen)
        {
            #region 申请者主机响铃

            await this.SendBellDeviceMsgAsync(devicePort, deviceNo, jxd_ax_ole_bzq, reultMsg, soundMsg, buzhangCard, isMainScreen);

            #endregion
        }


        private async Task SendBellDeviceMsgAsync(string devicePort, string deviceNo, AxBZQ_JXD_WIFI jxd_ax_ole_bzq, string reultMsg, string soundMsg, string buzhangCard, bool isMainScreen)
        {
            try
            {
                Logger.Write(LogLevel.Info, "SendBellDeviceMsg deviceNo:" + deviceNo);
            }
            catch
            {
            }

            try
            {
                // A bell version of 0 makes the sender return before the delegate or the light
                // strip is touched.
                if (BribeRo.StaticVariables.PublicVariables.BellVsrsion == 0)
                {
                    return;
                }

                string s = "";

                int size = 0;

                int error = 0;

                var bellDeviceOpenRoomResult = new BellDeviceOpenRoomResult();

                // The device number serves as both the IP address and the device ID of the
                // request.
                bellDeviceOpenRoomResult.bellDeviceInfo.strDeviceIPAddress = deviceNo;
                bellDeviceOpenRoomResult.bellDeviceInfo.strDeviceID = deviceNo;

                bellDeviceOpenRoomResult.strBzCardID = buzhangCard;

                string beat = "";

                // A result of 0 means success. The delegate also fills the error code and the tune
                // text through out parameters.
                int res = MiriRix.bellMainScreenDelegate(bellDeviceOpenRoomResult, out error, out beat);

                if (res == 0)
                {
                    int multiple = soundMsg.Length;

                    multiple = multiple > 1 ? multiple : 1;

                    await Task.Delay(1000);

                    Console.WriteLine(beat);

                    s = "安装地点：" + devicePort + "   设备号：" + deviceNo + "   响铃音乐：" + beat;

                    // Size counts bytes in the system default encoding, not characters, so
                    // non-ASCII text yields more than its length.
                    size = Encoding.Default.GetByteCount(s);

                    this.AddBellMsgTask(s, size);

                    // When an entry exists and is not null, its text is replaced in place.
                    // Otherwise a new entry is added for the device.
                    try
                    {
                        //设备信息描述修改
                        if (this.m_equInitialInfoMsg.ContainsKey(deviceNo) && this.m_equInitialInfoMsg[deviceNo] != null)
                        {
                            this.m_equInitialInfoMsg[deviceNo].MainScreenInfo = s;
                        }
                        else
                        {
                            BellMainScreenInfoMsg model = new BellMainScreenInfoMsg();

                            model.DeviceNo = deviceNo;

                            model.MainScreenInfo = s;

                            this.m_equInitialInfoMsg.Add(deviceNo, model);
                        }
                    }
                    catch
                    {
                    }
                }

                // This step runs whatever the delegate returned. It passes on the error code from
                // that call.
                if (BribeRo.StaticVariables.PublicVariables.BellHasLightStrip)
                {
                    SendBellLightStripDevice(devicePort, deviceNo, jxd_ax_ole_bzq, error);
                }
                beat = null;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Like the other overload, this is fire-and-forget and only forwards the room-use state.
        /// </summary>
        public async void BellOperation(string devicePort, string deviceNo, AxBZQ_JXD_WIFI jxd_ax_ole_bzq, int roomUseState)
        {
            #region 发送返回值

            await this.SendRoomUseStateAsync(devicePort, deviceNo, jxd_ax_ole_bzq, roomUseState);

            #endregion
        }
    }
}
