namespace QuaviNex.ZenrarenMemLocalServiceProxy {
    public partial class LocalServiceClient : System.ServiceModel.ClientBase<ILocalService>, ILocalService {
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> SendAudioDeviceDataCompleted;
        public event System.EventHandler<GetAudioDeviceOnLineStateCompletedEventArgs> GetAudioDeviceOnLineStateCompleted;
        public event System.EventHandler<GetAllAudoDeviceStateCompletedEventArgs> GetAllAudoDeviceStateCompleted;
        public event System.EventHandler<GetDataUpdateStatusCompletedEventArgs> GetDataUpdateStatusCompleted;
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> SetDataUpdateStatusCompleted;
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> StartCheckWebSystemStatusCompleted;
        public event System.EventHandler<GetServerDeviceInfoCompletedEventArgs> GetServerDeviceInfoCompleted;
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> StartVendingMachineServiceCompleted;
        public event System.EventHandler<FacePassCompletedEventArgs> FacePassCompleted;
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> UpDispatchSequenceEmpInfoCompleted;
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LicenseData GetLicense(ClientStation station) {
            return base.Channel.GetLicense(station);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetLicense(ClientStation station, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetLicense(station, callback, asyncState);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public LicenseData EndGetLicense(System.IAsyncResult result) {
            return base.Channel.EndGetLicense(result);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginGetLicense(object[] inValues, System.AsyncCallback callback, object asyncState) {
            ClientStation station;
            station = ((ClientStation)(inValues[0]));
            return this.BeginGetLicense(station, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndGetLicense(System.IAsyncResult result) {
            LicenseData retVal;
            retVal = this.EndGetLicense(result);
            return new object[] { retVal };
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnGetLicenseCompleted(object state) {
            if ((this.GetLicenseCompleted != null)) {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e;
                e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetLicenseCompleted(this, new GetLicenseCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetLicenseAsync(ClientStation station) {
            this.GetLicenseAsync(station, null);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetLicenseAsync(ClientStation station, object userState) {
            if ((this.onBeginGetLicenseDelegate == null)) {
                this.onBeginGetLicenseDelegate = new BeginOperationDelegate(this.OnBeginGetLicense);
            }
            if ((this.onEndGetLicenseDelegate == null)) {
                this.onEndGetLicenseDelegate = new EndOperationDelegate(this.OnEndGetLicense);
            }
            if ((this.onGetLicenseCompletedDelegate == null)) {
                this.onGetLicenseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetLicenseCompleted);
            }
            base.InvokeAsync(this.onBeginGetLicenseDelegate, new object[] {
                        station}, this.onEndGetLicenseDelegate, this.onGetLicenseCompletedDelegate, userState);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ClearAllStation() {
            base.Channel.ClearAllStation();
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginClearAllStation(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginClearAllStation(callback, asyncState);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndClearAllStation(System.IAsyncResult result) {
            base.Channel.EndClearAllStation(result);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginClearAllStation(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginClearAllStation(callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndClearAllStation(System.IAsyncResult result) {
            this.EndClearAllStation(result);
            return null;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnClearAllStationCompleted(object state) {
            if ((this.ClearAllStationCompleted != null)) {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e;
                e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.ClearAllStationCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ClearAllStationAsync() {
            this.ClearAllStationAsync(null);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ClearAllStationAsync(object userState) {
            if ((this.onBeginClearAllStationDelegate == null)) {
                this.onBeginClearAllStationDelegate = new BeginOperationDelegate(this.OnBeginClearAllStation);
            }
            if ((this.onEndClearAllStationDelegate == null)) {
                this.onEndClearAllStationDelegate = new EndOperationDelegate(this.OnEndClearAllStation);
            }
            if ((this.onClearAllStationCompletedDelegate == null)) {
                this.onClearAllStationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnClearAllStationCompleted);
            }
            base.InvokeAsync(this.onBeginClearAllStationDelegate, null, this.onEndClearAllStationDelegate, this.onClearAllStationCompletedDelegate, userState);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LicenseData LoginServer(ClientStation station) {
            return base.Channel.LoginServer(station);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginLoginServer(ClientStation station, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLoginServer(station, callback, asyncState);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public LicenseData EndLoginServer(System.IAsyncResult result) {
            return base.Channel.EndLoginServer(result);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginLoginServer(object[] inValues, System.AsyncCallback callback, object asyncState) {
            ClientStation station;
            station = ((ClientStation)(inValues[0]));
            return this.BeginLoginServer(station, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndLoginServer(System.IAsyncResult result) {
            LicenseData retVal;
            retVal = this.EndLoginServer(result);
            return new object[] { retVal };
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnLoginServerCompleted(object state) {
            if ((this.LoginServerCompleted != null)) {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e;
                e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.LoginServerCompleted(this, new LoginServerCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LoginServerAsync(ClientStation station) {
            this.LoginServerAsync(station, null);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LoginServerAsync(ClientStation station, object userState) {
            if ((this.onBeginLoginServerDelegate == null)) {
                this.onBeginLoginServerDelegate = new BeginOperationDelegate(this.OnBeginLoginServer);
            }
            if ((this.onEndLoginServerDelegate == null)) {
                this.onEndLoginServerDelegate = new EndOperationDelegate(this.OnEndLoginServer);
            }
            if ((this.onLoginServerCompletedDelegate == null)) {
                this.onLoginServerCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnLoginServerCompleted);
            }
            base.InvokeAsync(this.onBeginLoginServerDelegate, new object[] {
                        station}, this.onEndLoginServerDelegate, this.onLoginServerCompletedDelegate, userState);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LogoutServer(ClientStation station) {
            base.Channel.LogoutServer(station);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginLogoutServer(ClientStation station, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLogoutServer(station, callback, asyncState);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndLogoutServer(System.IAsyncResult result) {
            base.Channel.EndLogoutServer(result);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginLogoutServer(object[] inValues, System.AsyncCallback callback, object asyncState) {
            ClientStation station;
            station = ((ClientStation)(inValues[0]));
            return this.BeginLogoutServer(station, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndLogoutServer(System.IAsyncResult result) {
            this.EndLogoutServer(result);
            return null;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnLogoutServerCompleted(object state) {
            if ((this.LogoutServerCompleted != null)) {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e;
                e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.LogoutServerCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LogoutServerAsync(ClientStation station) {
            this.LogoutServerAsync(station, null);
        }
    }
}
