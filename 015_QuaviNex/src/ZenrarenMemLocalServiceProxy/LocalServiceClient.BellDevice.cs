using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.ServiceModel;

namespace QuaviNex.ZenrarenMemLocalServiceProxy
{
    public partial class LocalServiceClient : ClientBase<ILocalService>, ILocalService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UnInstallBellDevice()
        {
            return Channel.UnInstallBellDevice();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginUnInstallBellDevice(AsyncCallback callback, object asyncState)
        {
            return Channel.BeginUnInstallBellDevice(callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool EndUnInstallBellDevice(IAsyncResult result)
        {
            return Channel.EndUnInstallBellDevice(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IAsyncResult OnBeginUnInstallBellDevice(object[] inValues, AsyncCallback callback, object asyncState)
        {
            return BeginUnInstallBellDevice(callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object[] OnEndUnInstallBellDevice(IAsyncResult result)
        {
            var retVal = EndUnInstallBellDevice(result);
            return new object[1]
            {
                retVal
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUnInstallBellDeviceCompleted(object state)
        {
            if (UnInstallBellDeviceCompleted != null)
            {
                var e = (InvokeAsyncCompletedEventArgs)state;
                UnInstallBellDeviceCompleted(this, new UnInstallBellDeviceCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnInstallBellDeviceAsync()
        {
            UnInstallBellDeviceAsync(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnInstallBellDeviceAsync(object userState)
        {
            if (onBeginUnInstallBellDeviceDelegate == null) onBeginUnInstallBellDeviceDelegate = OnBeginUnInstallBellDevice;
            if (onEndUnInstallBellDeviceDelegate == null) onEndUnInstallBellDeviceDelegate = OnEndUnInstallBellDevice;
            if (onUnInstallBellDeviceCompletedDelegate == null) onUnInstallBellDeviceCompletedDelegate = OnUnInstallBellDeviceCompleted;
            InvokeAsync(onBeginUnInstallBellDeviceDelegate, null, onEndUnInstallBellDeviceDelegate, onUnInstallBellDeviceCompletedDelegate, userState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConnectionBellDevice(string ipAddress)
        {
            return Channel.ConnectionBellDevice(ipAddress);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginConnectionBellDevice(string ipAddress, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginConnectionBellDevice(ipAddress, callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool EndConnectionBellDevice(IAsyncResult result)
        {
            return Channel.EndConnectionBellDevice(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IAsyncResult OnBeginConnectionBellDevice(object[] inValues, AsyncCallback callback, object asyncState)
        {
            var ipAddress = (string)inValues[0];
            return BeginConnectionBellDevice(ipAddress, callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object[] OnEndConnectionBellDevice(IAsyncResult result)
        {
            var retVal = EndConnectionBellDevice(result);
            return new object[1]
            {
                retVal
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnConnectionBellDeviceCompleted(object state)
        {
            if (ConnectionBellDeviceCompleted != null)
            {
                var e = (InvokeAsyncCompletedEventArgs)state;
                ConnectionBellDeviceCompleted(this, new ConnectionBellDeviceCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConnectionBellDeviceAsync(string ipAddress)
        {
            ConnectionBellDeviceAsync(ipAddress, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConnectionBellDeviceAsync(string ipAddress, object userState)
        {
            if (onBeginConnectionBellDeviceDelegate == null) onBeginConnectionBellDeviceDelegate = OnBeginConnectionBellDevice;
            if (onEndConnectionBellDeviceDelegate == null) onEndConnectionBellDeviceDelegate = OnEndConnectionBellDevice;
            if (onConnectionBellDeviceCompletedDelegate == null) onConnectionBellDeviceCompletedDelegate = OnConnectionBellDeviceCompleted;
            InvokeAsync(onBeginConnectionBellDeviceDelegate, new object[1]
            {
                ipAddress
            }, onEndConnectionBellDeviceDelegate, onConnectionBellDeviceCompletedDelegate, userState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DownloadData(int dateType, string[] deviceNos)
        {
            Channel.DownloadData(dateType, deviceNos);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginDownloadData(int dateType, string[] deviceNos, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginDownloadData(dateType, deviceNos, callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void EndDownloadData(IAsyncResult result)
        {
            Channel.EndDownloadData(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IAsyncResult OnBeginDownloadData(object[] inValues, AsyncCallback callback, object asyncState)
        {
            var dateType = (int)inValues[0];
            var deviceNos = (string[])inValues[1];
            return BeginDownloadData(dateType, deviceNos, callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object[] OnEndDownloadData(IAsyncResult result)
        {
            EndDownloadData(result);
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDownloadDataCompleted(object state)
        {
            if (DownloadDataCompleted != null)
            {
                var e = (InvokeAsyncCompletedEventArgs)state;
                DownloadDataCompleted(this, new AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DownloadDataAsync(int dateType, string[] deviceNos)
        {
            DownloadDataAsync(dateType, deviceNos, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DownloadDataAsync(int dateType, string[] deviceNos, object userState)
        {
            if (onBeginDownloadDataDelegate == null) onBeginDownloadDataDelegate = OnBeginDownloadData;
            if (onEndDownloadDataDelegate == null) onEndDownloadDataDelegate = OnEndDownloadData;
            if (onDownloadDataCompletedDelegate == null) onDownloadDataCompletedDelegate = OnDownloadDataCompleted;
            InvokeAsync(onBeginDownloadDataDelegate, new object[2]
            {
                dateType,
                deviceNos
            }, onEndDownloadDataDelegate, onDownloadDataCompletedDelegate, userState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DownWelcom(string[] deviceNos)
        {
            Channel.DownWelcom(deviceNos);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginDownWelcom(string[] deviceNos, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginDownWelcom(deviceNos, callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void EndDownWelcom(IAsyncResult result)
        {
            Channel.EndDownWelcom(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IAsyncResult OnBeginDownWelcom(object[] inValues, AsyncCallback callback, object asyncState)
        {
            var deviceNos = (string[])inValues[0];
            return BeginDownWelcom(deviceNos, callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object[] OnEndDownWelcom(IAsyncResult result)
        {
            EndDownWelcom(result);
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDownWelcomCompleted(object state)
        {
            if (DownWelcomCompleted != null)
            {
                var e = (InvokeAsyncCompletedEventArgs)state;
                DownWelcomCompleted(this, new AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DownWelcomAsync(string[] deviceNos)
        {
            DownWelcomAsync(deviceNos, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DownWelcomAsync(string[] deviceNos, object userState)
        {
            if (onBeginDownWelcomDelegate == null) onBeginDownWelcomDelegate = OnBeginDownWelcom;
            if (onEndDownWelcomDelegate == null) onEndDownWelcomDelegate = OnEndDownWelcom;
            if (onDownWelcomCompletedDelegate == null) onDownWelcomCompletedDelegate = OnDownWelcomCompleted;
            InvokeAsync(onBeginDownWelcomDelegate, new object[1]
            {
                deviceNos
            }, onEndDownWelcomDelegate, onDownWelcomCompletedDelegate, userState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DownRecommend(string[] deviceNos)
        {
            Channel.DownRecommend(deviceNos);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginDownRecommend(string[] deviceNos, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginDownRecommend(deviceNos, callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void EndDownRecommend(IAsyncResult result)
        {
            Channel.EndDownRecommend(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IAsyncResult OnBeginDownRecommend(object[] inValues, AsyncCallback callback, object asyncState)
        {
            var deviceNos = (string[])inValues[0];
            return BeginDownRecommend(deviceNos, callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object[] OnEndDownRecommend(IAsyncResult result)
        {
            EndDownRecommend(result);
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDownRecommendCompleted(object state)
        {
            if (DownRecommendCompleted != null)
            {
                var e = (InvokeAsyncCompletedEventArgs)state;
                DownRecommendCompleted(this, new AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DownRecommendAsync(string[] deviceNos)
        {
            DownRecommendAsync(deviceNos, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DownRecommendAsync(string[] deviceNos, object userState)
        {
            if (onBeginDownRecommendDelegate == null) onBeginDownRecommendDelegate = OnBeginDownRecommend;
            if (onEndDownRecommendDelegate == null) onEndDownRecommendDelegate = OnEndDownRecommend;
            if (onDownRecommendCompletedDelegate == null) onDownRecommendCompletedDelegate = OnDownRecommendCompleted;
            InvokeAsync(onBeginDownRecommendDelegate, new object[1]
            {
                deviceNos
            }, onEndDownRecommendDelegate, onDownRecommendCompletedDelegate, userState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SendText(string deviceNo, string content)
        {
            return Channel.SendText(deviceNo, content);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginSendText(string deviceNo, string content, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginSendText(deviceNo, content, callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool EndSendText(IAsyncResult result)
        {
            return Channel.EndSendText(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IAsyncResult OnBeginSendText(object[] inValues, AsyncCallback callback, object asyncState)
        {
            var deviceNo = (string)inValues[0];
            var content = (string)inValues[1];
            return BeginSendText(deviceNo, content, callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object[] OnEndSendText(IAsyncResult result)
        {
            var retVal = EndSendText(result);
            return new object[1]
            {
                retVal
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSendTextCompleted(object state)
        {
            if (SendTextCompleted != null)
            {
                var e = (InvokeAsyncCompletedEventArgs)state;
                SendTextCompleted(this, new SendTextCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendTextAsync(string deviceNo, string content)
        {
            SendTextAsync(deviceNo, content, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendTextAsync(string deviceNo, string content, object userState)
        {
            if (onBeginSendTextDelegate == null) onBeginSendTextDelegate = OnBeginSendText;
            if (onEndSendTextDelegate == null) onEndSendTextDelegate = OnEndSendText;
            if (onSendTextCompletedDelegate == null) onSendTextCompletedDelegate = OnSendTextCompleted;
            InvokeAsync(onBeginSendTextDelegate, new object[2]
            {
                deviceNo,
                content
            }, onEndSendTextDelegate, onSendTextCompletedDelegate, userState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SendSound(string deviceNo, string content)
        {
            return Channel.SendSound(deviceNo, content);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginSendSound(string deviceNo, string content, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginSendSound(deviceNo, content, callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool EndSendSound(IAsyncResult result)
        {
            return Channel.EndSendSound(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IAsyncResult OnBeginSendSound(object[] inValues, AsyncCallback callback, object asyncState)
        {
            var deviceNo = (string)inValues[0];
            var content = (string)inValues[1];
            return BeginSendSound(deviceNo, content, callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object[] OnEndSendSound(IAsyncResult result)
        {
            var retVal = EndSendSound(result);
            return new object[1]
            {
                retVal
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSendSoundCompleted(object state)
        {
            if (SendSoundCompleted != null)
            {
                var e = (InvokeAsyncCompletedEventArgs)state;
                SendSoundCompleted(this, new SendSoundCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendSoundAsync(string deviceNo, string content)
        {
            SendSoundAsync(deviceNo, content, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendSoundAsync(string deviceNo, string content, object userState)
        {
            if (onBeginSendSoundDelegate == null) onBeginSendSoundDelegate = OnBeginSendSound;
            if (onEndSendSoundDelegate == null) onEndSendSoundDelegate = OnEndSendSound;
            if (onSendSoundCompletedDelegate == null) onSendSoundCompletedDelegate = OnSendSoundCompleted;
            InvokeAsync(onBeginSendSoundDelegate, new object[2]
            {
                deviceNo,
                content
            }, onEndSendSoundDelegate, onSendSoundCompletedDelegate, userState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BellDrviceDataRetrunModel GetBellDrviceDataDownloadRes()
        {
            return Channel.GetBellDrviceDataDownloadRes();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginGetBellDrviceDataDownloadRes(AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetBellDrviceDataDownloadRes(callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public BellDrviceDataRetrunModel EndGetBellDrviceDataDownloadRes(IAsyncResult result)
        {
            return Channel.EndGetBellDrviceDataDownloadRes(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IAsyncResult OnBeginGetBellDrviceDataDownloadRes(object[] inValues, AsyncCallback callback, object asyncState)
        {
            return BeginGetBellDrviceDataDownloadRes(callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object[] OnEndGetBellDrviceDataDownloadRes(IAsyncResult result)
        {
            var retVal = EndGetBellDrviceDataDownloadRes(result);
            return new object[1]
            {
                retVal
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGetBellDrviceDataDownloadResCompleted(object state)
        {
            if (GetBellDrviceDataDownloadResCompleted != null)
            {
                var e = (InvokeAsyncCompletedEventArgs)state;
                GetBellDrviceDataDownloadResCompleted(this, new GetBellDrviceDataDownloadResCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetBellDrviceDataDownloadResAsync()
        {
            GetBellDrviceDataDownloadResAsync(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetBellDrviceDataDownloadResAsync(object userState)
        {
            if (onBeginGetBellDrviceDataDownloadResDelegate == null) onBeginGetBellDrviceDataDownloadResDelegate = OnBeginGetBellDrviceDataDownloadRes;
            if (onEndGetBellDrviceDataDownloadResDelegate == null) onEndGetBellDrviceDataDownloadResDelegate = OnEndGetBellDrviceDataDownloadRes;
            if (onGetBellDrviceDataDownloadResCompletedDelegate == null) onGetBellDrviceDataDownloadResCompletedDelegate = OnGetBellDrviceDataDownloadResCompleted;
            InvokeAsync(onBeginGetBellDrviceDataDownloadResDelegate, null, onEndGetBellDrviceDataDownloadResDelegate, onGetBellDrviceDataDownloadResCompletedDelegate, userState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateBellDeviceList()
        {
            Channel.UpdateBellDeviceList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginUpdateBellDeviceList(AsyncCallback callback, object asyncState)
        {
            return Channel.BeginUpdateBellDeviceList(callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public void EndUpdateBellDeviceList(IAsyncResult result)
        {
            Channel.EndUpdateBellDeviceList(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IAsyncResult OnBeginUpdateBellDeviceList(object[] inValues, AsyncCallback callback, object asyncState)
        {
            return BeginUpdateBellDeviceList(callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object[] OnEndUpdateBellDeviceList(IAsyncResult result)
        {
            EndUpdateBellDeviceList(result);
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUpdateBellDeviceListCompleted(object state)
        {
            if (UpdateBellDeviceListCompleted != null)
            {
                var e = (InvokeAsyncCompletedEventArgs)state;
                UpdateBellDeviceListCompleted(this, new AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateBellDeviceListAsync()
        {
            UpdateBellDeviceListAsync(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateBellDeviceListAsync(object userState)
        {
            if (onBeginUpdateBellDeviceListDelegate == null) onBeginUpdateBellDeviceListDelegate = OnBeginUpdateBellDeviceList;
            if (onEndUpdateBellDeviceListDelegate == null) onEndUpdateBellDeviceListDelegate = OnEndUpdateBellDeviceList;
            if (onUpdateBellDeviceListCompletedDelegate == null) onUpdateBellDeviceListCompletedDelegate = OnUpdateBellDeviceListCompleted;
            InvokeAsync(onBeginUpdateBellDeviceListDelegate, null, onEndUpdateBellDeviceListDelegate, onUpdateBellDeviceListCompletedDelegate, userState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetSvrClientVersion()
        {
            return Channel.GetSvrClientVersion();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BeginGetSvrClientVersion(AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetSvrClientVersion(callback, asyncState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string EndGetSvrClientVersion(IAsyncResult result)
        {
            return Channel.EndGetSvrClientVersion(result);
        }
    }
}
