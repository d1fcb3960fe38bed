/*
 * Public calls that drive bell devices, each handing work to a delegate or async helper defined
 * elsewhere: resetting a device, pushing download data, sending the tail of a colon-separated
 * message, and starting the manager.
 */
using AxAldeTec;
using System;
using QuaviNex.Common;
using BribeRo.StaticVariables;

namespace BribeRo.Model.SelvoDor
{
    public partial class JXDBellBusinessManager
    {
        /// <summary>
        /// Returns void, so callers cannot await it; a failure in logging or in the reset call is
        /// swallowed, leaving no sign that the reset failed.
        /// </summary>
        public async void ResetBell(string deviceNo)
        {
            try
            {
                Logger.Write(LogLevel.Debug, "准备更新设备:" + deviceNo);
            }
            catch
            { }
            try
            {
                if (StaticVariables.PublicVariables.BellVsrsion != 0)
                {
                    // A result of 0 is followed by a 10 ms pause; any other result returns at
                    // once.
                    if (MiriRix.bellResetMsgDelegate(deviceNo) == 0)
                    {
                        await System.Threading.Tasks.Task.Delay(10);//先延迟一下，先让状态稳定
                    }
                }
            }
            catch
            {
            }
        }
        public async System.Threading.Tasks.Task AddNewBell(string deviceNo, int type, string msgContent)
        {
            // With no await, the delegate runs synchronously and the returned task is already
            // complete.
            MiriRix.bellDownloadDataDelegate(deviceNo, type, msgContent);
        }
        public async void Decode1527(string deviceNo, int type, string msgContent)
        {
            // The cut starts after the last ':', so "A:B:12" gives "12". If no ':' is
            // present, the whole content is used.
            string msg = msgContent.Substring(msgContent.LastIndexOf(":") + 1);
            // No catch here, so an exception from the send escapes this void method unobserved.
            await SendTypedMessageAsync(deviceNo, type, msg);
        }
        public async void Start()
        {
            try
            {
                // Any exception from startup is discarded, so Start gives its caller no error.
                await StartAsync();
            }
            catch
            {
            }
        }
    }
}
