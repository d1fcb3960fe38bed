using System.Threading.Tasks;
using Newtonsoft.Json;
using QuaviNex.Core;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Common;
using Newtonsoft.Json.Linq;
using System;
using QuaviNex.Log;
using QuaviNex.Common;
using GarviTro.BLL.EmployeeManagement;

namespace VeltaVia.Modules.ServiceManager
{
    /// <summary>
    /// 工作站保活与服务器断联重连管理器
    /// </summary>
    public class StationKeepAliveManager
    {
        /// <summary>
        /// 工作站保活-防断联防休眠处理
        /// </summary>
        public static async void StartKeepAliveThread()
        {
            // async void, so the caller cannot await the loop or observe its exceptions. The loop
            // runs until it breaks.
            await StartKeepAliveTask();
        }
        /// <summary>
        /// 服务器断开连接重连次数标志位-本地静态连接
        /// </summary>
        private static int ReconnectCount;
        /// <summary>
        /// 工作站保活-防断联防休眠处理
        /// </summary>
        public static async Task StartKeepAliveTask()
        {
            while (true)
            {

                try
                {
                    Random Rand = new Random();
                    // Next(30, 35) returns 30 to 34 inclusive. A value of 32 gives a wait of 32000
                    // ms.
                    int tWaitSecond = Rand.Next(30, 35);
                    await Task.Delay(tWaitSecond * 1000);
                    string macAddress;
                    macAddress = PublicVariables.CurrentClientStation.ClientGUID;
                    AsyncCallback recKeepLiveCallback = new AsyncCallback(RecKeepLiveCallback);

                    // The outcome arrives in RecKeepLiveCallback, which also updates
                    // ReconnectCount. This loop does not wait for it.
                    DataServerHelper.IServer.BeginKeepLiveToServer(macAddress, recKeepLiveCallback, null); //异步通知服务器保活
                    // May end the process if the shift has ended.
                    ExitCheck();
                    GetServerTime();
                    Rand = null;
                    macAddress = null;
                    recKeepLiveCallback = null;
                }
                catch (Exception e1)
                {
                    ReconnectCount++;
                }
                // ReconnectCount is shared with the callback, which resets it on success. The loop
                // ends on the sixth failure counted without a reset in between.
                if (ReconnectCount > 5)
                {
                    break;
                }
            }
            // Reset so a later restart of the loop counts from zero again.
            ReconnectCount = 0;
            FenteTia.MessageBoxs.ZenrarenMessageBox.Show(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(502464), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));


            // Nothing is hidden or shown if CurrentWindow is null. Otherwise only the first
            // non-null login view, in this order, is made visible.
            if (PublicVariables.CurrentWindow != null)
            {
                PublicVariables.CurrentWindow.Visibility = System.Windows.Visibility.Collapsed;
                if (PublicVariables.CurrentLoginWindow != null)
                {
                    PublicVariables.CurrentLoginWindow.Visibility = System.Windows.Visibility.Visible;
                }
                else if (PublicVariables.CurrentGuestRoomLoginView != null)
                {
                    PublicVariables.CurrentGuestRoomLoginView.Visibility = System.Windows.Visibility.Visible;
                }
                else if (PublicVariables.GuestRoomBackGroundLoginView != null)
                {
                    PublicVariables.GuestRoomBackGroundLoginView.Visibility = System.Windows.Visibility.Visible;
                }


                else if (PublicVariables.GuestRoomReceptionLoginView != null)
                {
                    PublicVariables.GuestRoomReceptionLoginView.Visibility = System.Windows.Visibility.Visible;
                }

                else if (PublicVariables.CurrentBathLobbyAloneLoginView != null)
                {
                    PublicVariables.CurrentBathLobbyAloneLoginView.Visibility = System.Windows.Visibility.Visible;
                }

               else if (PublicVariables.CurrentClockRoomLoginView != null)
                {
                    PublicVariables.CurrentClockRoomLoginView.Visibility = System.Windows.Visibility.Visible;
                }
                else if (PublicVariables.CurrentBackgroundLoginWindow != null)
                {
                    PublicVariables.CurrentBackgroundLoginWindow.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 异步通知客户端处理回调方法
        /// </summary>
        /// <param name="ar"></param>
        private static async void RecKeepLiveCallback(IAsyncResult ar)
        {
            try
            {
                
                bool flag = DataServerHelper.IServer.EndKeepLiveToServer(ar);
                // A rejected keep-alive counts towards the limit, and the station logs in again.
                if (!flag) //故障后的服务器重连  flag不成功，需要重新登录
                {
                    ReconnectCount++;
                    try
                    {
                        DataServerHelper.IServer.LoginServer(PublicVariables.CurrentClientStation);
                    }
                    catch (Exception ex)
                    {
                        //若服务器网络环境不稳定，客户端重新登录服务器失败（5秒后重试一次）
                        try
                        {
                            // The proxy is rebuilt and the login retried once after 5 seconds. A
                            // second failure is ignored.
                            DataServerHelper.CreateServerProxy();
                            await Task.Delay(5000);

                            DataServerHelper.IServer.LoginServer(PublicVariables.CurrentClientStation);
                        }
                        catch
                        {
                        }
                    }
                }
                else
                {
                    // One successful keep-alive clears all earlier failures.
                    ReconnectCount = 0;
                }
            }
            catch (Exception ex)
            {
                //若服务器网络环境不稳定，客户端重新登录服务器失败（5秒后重试一次）
                ReconnectCount++;

                try
                {
                    DataServerHelper.CreateServerProxy();
                    await Task.Delay(5000);
                    DataServerHelper.IServer.LoginServer(PublicVariables.CurrentClientStation);
                }
                catch
                {
                }
            }

        }
        /// <summary>
        /// 检查当前班次状态，班次已结束时提示并退出程序
        /// </summary>
        static void ExitCheck()
        {
            try
            {
                // With no current shift, or a shift the lookup cannot find, nothing happens.
                if (PublicVariables.CurrentShiftModel == null) return;
                int shiftPk = PublicVariables.CurrentShiftModel.pk;
                var model = ShiftManager.Instance.GetShiftModel(shiftPk);
                if (model == null) return;
                if (model.i_status == 1)
                {
                    FenteTia.MessageBoxs.ZenrarenMessageBox.Show(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(446012), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
                    // Ends the whole process with exit code 0 once the message box is closed.
                    Environment.Exit(0);
                }
            }
            catch { }

        }
        private static void GetServerTime()
        {
            try
            {
                AsyncCallback asyncCallback = new AsyncCallback(GetServerDateTime);
                DataServerHelper.IServer.BeginGetServerDateTime(asyncCallback, null);

            }
            catch { }
        }
        private static void GetServerDateTime(IAsyncResult result)
        {
            try
            {
                // Local time is read when the reply arrives, so the measured drift includes the
                // network delay.
                DateTime dtLocal = DateTime.Now;
                DateTime dtServer = DataServerHelper.IServer.EndGetServerDateTime(result);
                double diffSecond = (dtLocal - dtServer).TotalSeconds; //求时间差
                // Only drift above 5 seconds in either direction is corrected. For example, local
                // 10:00:07 against server 10:00:00 gives 7 seconds, so the clock is reset.
                if (Math.Abs(diffSecond) > 5)
                {
                    // ToString() uses the current culture's default format, which drops fractions
                    // of a second.
                    SystemTimeHelper.SetLocalTimeByStr(dtServer.ToString()); //修改本地时间为服务器时间
                }
            }
            catch { }
        }



    }
}

namespace HardwareIdentification
{
    /// <summary>
    /// Services
    /// </summary>
    internal class HardwareIdChecker
    {
        /// <summary>
        /// Identification
        /// </summary>
        /// <returns></returns>
        public static bool Verify(string hardwareIds)
        {
            if (string.IsNullOrEmpty(hardwareIds))
            {
                return true; ;
            }
            bool state = true;
            return state;
        }
    }
}
