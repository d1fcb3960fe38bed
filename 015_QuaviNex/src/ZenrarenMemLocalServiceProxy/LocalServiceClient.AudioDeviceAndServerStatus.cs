namespace QuaviNex.ZenrarenMemLocalServiceProxy {
    
    
    public partial class LocalServiceClient : System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>, QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService {
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnInitAudoDeviceCompleted(object state) {
            if ((this.InitAudoDeviceCompleted != null)) {
                System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.InitAudoDeviceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitAudoDeviceAsync() {
            this.InitAudoDeviceAsync(null);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitAudoDeviceAsync(object userState) {
            if ((this.onBeginInitAudoDeviceDelegate == null)) {
                this.onBeginInitAudoDeviceDelegate = new System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.BeginOperationDelegate(this.OnBeginInitAudoDevice);
            }
            if ((this.onEndInitAudoDeviceDelegate == null)) {
                this.onEndInitAudoDeviceDelegate = new System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.EndOperationDelegate(this.OnEndInitAudoDevice);
            }
            if ((this.onInitAudoDeviceCompletedDelegate == null)) {
                this.onInitAudoDeviceCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnInitAudoDeviceCompleted);
            }
            base.InvokeAsync(this.onBeginInitAudoDeviceDelegate, null, this.onEndInitAudoDeviceDelegate, this.onInitAudoDeviceCompletedDelegate, userState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SendAudioDeviceData(QuaviNex.ZenrarenMemLocalServiceProxy.AudioDeviceTask audioDeviceModel) {
            base.Channel.SendAudioDeviceData(audioDeviceModel);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSendAudioDeviceData(QuaviNex.ZenrarenMemLocalServiceProxy.AudioDeviceTask audioDeviceModel, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSendAudioDeviceData(audioDeviceModel, callback, asyncState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndSendAudioDeviceData(System.IAsyncResult result) {
            base.Channel.EndSendAudioDeviceData(result);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginSendAudioDeviceData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            QuaviNex.ZenrarenMemLocalServiceProxy.AudioDeviceTask audioDeviceModel = ((QuaviNex.ZenrarenMemLocalServiceProxy.AudioDeviceTask)(inValues[0]));
            return this.BeginSendAudioDeviceData(audioDeviceModel, callback, asyncState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndSendAudioDeviceData(System.IAsyncResult result) {
            this.EndSendAudioDeviceData(result);
            return null;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSendAudioDeviceDataCompleted(object state) {
            if ((this.SendAudioDeviceDataCompleted != null)) {
                System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.SendAudioDeviceDataCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SendAudioDeviceDataAsync(QuaviNex.ZenrarenMemLocalServiceProxy.AudioDeviceTask audioDeviceModel) {
            this.SendAudioDeviceDataAsync(audioDeviceModel, null);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SendAudioDeviceDataAsync(QuaviNex.ZenrarenMemLocalServiceProxy.AudioDeviceTask audioDeviceModel, object userState) {
            if ((this.onBeginSendAudioDeviceDataDelegate == null)) {
                this.onBeginSendAudioDeviceDataDelegate = new System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.BeginOperationDelegate(this.OnBeginSendAudioDeviceData);
            }
            if ((this.onEndSendAudioDeviceDataDelegate == null)) {
                this.onEndSendAudioDeviceDataDelegate = new System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.EndOperationDelegate(this.OnEndSendAudioDeviceData);
            }
            if ((this.onSendAudioDeviceDataCompletedDelegate == null)) {
                this.onSendAudioDeviceDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSendAudioDeviceDataCompleted);
            }
            base.InvokeAsync(this.onBeginSendAudioDeviceDataDelegate, new object[] {
                        audioDeviceModel}, this.onEndSendAudioDeviceDataDelegate, this.onSendAudioDeviceDataCompletedDelegate, userState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetAudioDeviceOnLineState(QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice audioDevice) {
            return base.Channel.GetAudioDeviceOnLineState(audioDevice);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetAudioDeviceOnLineState(QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice audioDevice, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetAudioDeviceOnLineState(audioDevice, callback, asyncState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool EndGetAudioDeviceOnLineState(System.IAsyncResult result) {
            return base.Channel.EndGetAudioDeviceOnLineState(result);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginGetAudioDeviceOnLineState(object[] inValues, System.AsyncCallback callback, object asyncState) {
            QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice audioDevice = ((QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice)(inValues[0]));
            return this.BeginGetAudioDeviceOnLineState(audioDevice, callback, asyncState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndGetAudioDeviceOnLineState(System.IAsyncResult result) {
            bool retVal = this.EndGetAudioDeviceOnLineState(result);
            return new object[] {
                    retVal};
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnGetAudioDeviceOnLineStateCompleted(object state) {
            if ((this.GetAudioDeviceOnLineStateCompleted != null)) {
                System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetAudioDeviceOnLineStateCompleted(this, new QuaviNex.ZenrarenMemLocalServiceProxy.GetAudioDeviceOnLineStateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetAudioDeviceOnLineStateAsync(QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice audioDevice) {
            this.GetAudioDeviceOnLineStateAsync(audioDevice, null);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetAudioDeviceOnLineStateAsync(QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice audioDevice, object userState) {
            if ((this.onBeginGetAudioDeviceOnLineStateDelegate == null)) {
                this.onBeginGetAudioDeviceOnLineStateDelegate = new System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.BeginOperationDelegate(this.OnBeginGetAudioDeviceOnLineState);
            }
            if ((this.onEndGetAudioDeviceOnLineStateDelegate == null)) {
                this.onEndGetAudioDeviceOnLineStateDelegate = new System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.EndOperationDelegate(this.OnEndGetAudioDeviceOnLineState);
            }
            if ((this.onGetAudioDeviceOnLineStateCompletedDelegate == null)) {
                this.onGetAudioDeviceOnLineStateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAudioDeviceOnLineStateCompleted);
            }
            base.InvokeAsync(this.onBeginGetAudioDeviceOnLineStateDelegate, new object[] {
                        audioDevice}, this.onEndGetAudioDeviceOnLineStateDelegate, this.onGetAudioDeviceOnLineStateCompletedDelegate, userState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Collections.Generic.Dictionary<string, bool> GetAllAudoDeviceState(QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice[] audioDevices) {
            return base.Channel.GetAllAudoDeviceState(audioDevices);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetAllAudoDeviceState(QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice[] audioDevices, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetAllAudoDeviceState(audioDevices, callback, asyncState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.Collections.Generic.Dictionary<string, bool> EndGetAllAudoDeviceState(System.IAsyncResult result) {
            return base.Channel.EndGetAllAudoDeviceState(result);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginGetAllAudoDeviceState(object[] inValues, System.AsyncCallback callback, object asyncState) {
            QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice[] audioDevices = ((QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice[])(inValues[0]));
            return this.BeginGetAllAudoDeviceState(audioDevices, callback, asyncState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndGetAllAudoDeviceState(System.IAsyncResult result) {
            System.Collections.Generic.Dictionary<string, bool> retVal = this.EndGetAllAudoDeviceState(result);
            return new object[] {
                    retVal};
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnGetAllAudoDeviceStateCompleted(object state) {
            if ((this.GetAllAudoDeviceStateCompleted != null)) {
                System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetAllAudoDeviceStateCompleted(this, new QuaviNex.ZenrarenMemLocalServiceProxy.GetAllAudoDeviceStateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetAllAudoDeviceStateAsync(QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice[] audioDevices) {
            this.GetAllAudoDeviceStateAsync(audioDevices, null);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetAllAudoDeviceStateAsync(QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice[] audioDevices, object userState) {
            if ((this.onBeginGetAllAudoDeviceStateDelegate == null)) {
                this.onBeginGetAllAudoDeviceStateDelegate = new System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.BeginOperationDelegate(this.OnBeginGetAllAudoDeviceState);
            }
            if ((this.onEndGetAllAudoDeviceStateDelegate == null)) {
                this.onEndGetAllAudoDeviceStateDelegate = new System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.EndOperationDelegate(this.OnEndGetAllAudoDeviceState);
            }
            if ((this.onGetAllAudoDeviceStateCompletedDelegate == null)) {
                this.onGetAllAudoDeviceStateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAllAudoDeviceStateCompleted);
            }
            base.InvokeAsync(this.onBeginGetAllAudoDeviceStateDelegate, new object[] {
                        audioDevices}, this.onEndGetAllAudoDeviceStateDelegate, this.onGetAllAudoDeviceStateCompletedDelegate, userState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string[] GetDataUpdateStatus(string localMac, string type) {
            return base.Channel.GetDataUpdateStatus(localMac, type);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetDataUpdateStatus(string localMac, string type, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetDataUpdateStatus(localMac, type, callback, asyncState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string[] EndGetDataUpdateStatus(System.IAsyncResult result) {
            return base.Channel.EndGetDataUpdateStatus(result);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginGetDataUpdateStatus(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string localMac = ((string)(inValues[0]));
            string type = ((string)(inValues[1]));
            return this.BeginGetDataUpdateStatus(localMac, type, callback, asyncState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndGetDataUpdateStatus(System.IAsyncResult result) {
            string[] retVal = this.EndGetDataUpdateStatus(result);
            return new object[] {
                    retVal};
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnGetDataUpdateStatusCompleted(object state) {
            if ((this.GetDataUpdateStatusCompleted != null)) {
                System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetDataUpdateStatusCompleted(this, new QuaviNex.ZenrarenMemLocalServiceProxy.GetDataUpdateStatusCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetDataUpdateStatusAsync(string localMac, string type) {
            this.GetDataUpdateStatusAsync(localMac, type, null);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetDataUpdateStatusAsync(string localMac, string type, object userState) {
            if ((this.onBeginGetDataUpdateStatusDelegate == null)) {
                this.onBeginGetDataUpdateStatusDelegate = new System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.BeginOperationDelegate(this.OnBeginGetDataUpdateStatus);
            }
            if ((this.onEndGetDataUpdateStatusDelegate == null)) {
                this.onEndGetDataUpdateStatusDelegate = new System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.EndOperationDelegate(this.OnEndGetDataUpdateStatus);
            }
            if ((this.onGetDataUpdateStatusCompletedDelegate == null)) {
                this.onGetDataUpdateStatusCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetDataUpdateStatusCompleted);
            }
            base.InvokeAsync(this.onBeginGetDataUpdateStatusDelegate, new object[] {
                        localMac,
                        type}, this.onEndGetDataUpdateStatusDelegate, this.onGetDataUpdateStatusCompletedDelegate, userState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetDataUpdateStatus(string localMac, string signaling, string type) {
            base.Channel.SetDataUpdateStatus(localMac, signaling, type);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginSetDataUpdateStatus(string localMac, string signaling, string type, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSetDataUpdateStatus(localMac, signaling, type, callback, asyncState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndSetDataUpdateStatus(System.IAsyncResult result) {
            base.Channel.EndSetDataUpdateStatus(result);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginSetDataUpdateStatus(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string localMac = ((string)(inValues[0]));
            string signaling = ((string)(inValues[1]));
            string type = ((string)(inValues[2]));
            return this.BeginSetDataUpdateStatus(localMac, signaling, type, callback, asyncState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndSetDataUpdateStatus(System.IAsyncResult result) {
            this.EndSetDataUpdateStatus(result);
            return null;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSetDataUpdateStatusCompleted(object state) {
            if ((this.SetDataUpdateStatusCompleted != null)) {
                System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.SetDataUpdateStatusCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetDataUpdateStatusAsync(string localMac, string signaling, string type) {
            this.SetDataUpdateStatusAsync(localMac, signaling, type, null);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetDataUpdateStatusAsync(string localMac, string signaling, string type, object userState) {
            if ((this.onBeginSetDataUpdateStatusDelegate == null)) {
                this.onBeginSetDataUpdateStatusDelegate = new System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.BeginOperationDelegate(this.OnBeginSetDataUpdateStatus);
            }
            if ((this.onEndSetDataUpdateStatusDelegate == null)) {
                this.onEndSetDataUpdateStatusDelegate = new System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.EndOperationDelegate(this.OnEndSetDataUpdateStatus);
            }
            if ((this.onSetDataUpdateStatusCompletedDelegate == null)) {
                this.onSetDataUpdateStatusCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSetDataUpdateStatusCompleted);
            }
            base.InvokeAsync(this.onBeginSetDataUpdateStatusDelegate, new object[] {
                        localMac,
                        signaling,
                        type}, this.onEndSetDataUpdateStatusDelegate, this.onSetDataUpdateStatusCompletedDelegate, userState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartCheckWebSystemStatus(string scode) {
            base.Channel.StartCheckWebSystemStatus(scode);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginStartCheckWebSystemStatus(string scode, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginStartCheckWebSystemStatus(scode, callback, asyncState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndStartCheckWebSystemStatus(System.IAsyncResult result) {
            base.Channel.EndStartCheckWebSystemStatus(result);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginStartCheckWebSystemStatus(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string scode = ((string)(inValues[0]));
            return this.BeginStartCheckWebSystemStatus(scode, callback, asyncState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndStartCheckWebSystemStatus(System.IAsyncResult result) {
            this.EndStartCheckWebSystemStatus(result);
            return null;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnStartCheckWebSystemStatusCompleted(object state) {
            if ((this.StartCheckWebSystemStatusCompleted != null)) {
                System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.StartCheckWebSystemStatusCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartCheckWebSystemStatusAsync(string scode) {
            this.StartCheckWebSystemStatusAsync(scode, null);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartCheckWebSystemStatusAsync(string scode, object userState) {
            if ((this.onBeginStartCheckWebSystemStatusDelegate == null)) {
                this.onBeginStartCheckWebSystemStatusDelegate = new System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.BeginOperationDelegate(this.OnBeginStartCheckWebSystemStatus);
            }
            if ((this.onEndStartCheckWebSystemStatusDelegate == null)) {
                this.onEndStartCheckWebSystemStatusDelegate = new System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.EndOperationDelegate(this.OnEndStartCheckWebSystemStatus);
            }
            if ((this.onStartCheckWebSystemStatusCompletedDelegate == null)) {
                this.onStartCheckWebSystemStatusCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnStartCheckWebSystemStatusCompleted);
            }
            base.InvokeAsync(this.onBeginStartCheckWebSystemStatusDelegate, new object[] {
                        scode}, this.onEndStartCheckWebSystemStatusDelegate, this.onStartCheckWebSystemStatusCompletedDelegate, userState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ServerInfo GetServerDeviceInfo() {
            return base.Channel.GetServerDeviceInfo();
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetServerDeviceInfo(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetServerDeviceInfo(callback, asyncState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ServerInfo EndGetServerDeviceInfo(System.IAsyncResult result) {
            return base.Channel.EndGetServerDeviceInfo(result);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginGetServerDeviceInfo(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginGetServerDeviceInfo(callback, asyncState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndGetServerDeviceInfo(System.IAsyncResult result) {
            QuaviNex.ZenrarenMemLocalServiceProxy.ServerInfo retVal = this.EndGetServerDeviceInfo(result);
            return new object[] {
                    retVal};
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnGetServerDeviceInfoCompleted(object state) {
            if ((this.GetServerDeviceInfoCompleted != null)) {
                System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetServerDeviceInfoCompleted(this, new QuaviNex.ZenrarenMemLocalServiceProxy.GetServerDeviceInfoCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetServerDeviceInfoAsync() {
            this.GetServerDeviceInfoAsync(null);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetServerDeviceInfoAsync(object userState) {
            if ((this.onBeginGetServerDeviceInfoDelegate == null)) {
                this.onBeginGetServerDeviceInfoDelegate = new System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.BeginOperationDelegate(this.OnBeginGetServerDeviceInfo);
            }
            if ((this.onEndGetServerDeviceInfoDelegate == null)) {
                this.onEndGetServerDeviceInfoDelegate = new System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.EndOperationDelegate(this.OnEndGetServerDeviceInfo);
            }
            if ((this.onGetServerDeviceInfoCompletedDelegate == null)) {
                this.onGetServerDeviceInfoCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetServerDeviceInfoCompleted);
            }
            base.InvokeAsync(this.onBeginGetServerDeviceInfoDelegate, null, this.onEndGetServerDeviceInfoDelegate, this.onGetServerDeviceInfoCompletedDelegate, userState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartVendingMachineService() {
            base.Channel.StartVendingMachineService();
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginStartVendingMachineService(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginStartVendingMachineService(callback, asyncState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndStartVendingMachineService(System.IAsyncResult result) {
            base.Channel.EndStartVendingMachineService(result);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginStartVendingMachineService(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginStartVendingMachineService(callback, asyncState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndStartVendingMachineService(System.IAsyncResult result) {
            this.EndStartVendingMachineService(result);
            return null;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnStartVendingMachineServiceCompleted(object state) {
            if ((this.StartVendingMachineServiceCompleted != null)) {
                System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.StartVendingMachineServiceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartVendingMachineServiceAsync() {
            this.StartVendingMachineServiceAsync(null);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartVendingMachineServiceAsync(object userState) {
            if ((this.onBeginStartVendingMachineServiceDelegate == null)) {
                this.onBeginStartVendingMachineServiceDelegate = new System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.BeginOperationDelegate(this.OnBeginStartVendingMachineService);
            }
            if ((this.onEndStartVendingMachineServiceDelegate == null)) {
                this.onEndStartVendingMachineServiceDelegate = new System.ServiceModel.ClientBase<QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService>.EndOperationDelegate(this.OnEndStartVendingMachineService);
            }
            if ((this.onStartVendingMachineServiceCompletedDelegate == null)) {
                this.onStartVendingMachineServiceCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnStartVendingMachineServiceCompleted);
            }
            base.InvokeAsync(this.onBeginStartVendingMachineServiceDelegate, null, this.onEndStartVendingMachineServiceDelegate, this.onStartVendingMachineServiceCompletedDelegate, userState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool FacePass(string memNo, ref System.DateTime dateTime) {
            return base.Channel.FacePass(memNo, ref dateTime);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginFacePass(string memNo, ref System.DateTime dateTime, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginFacePass(memNo, ref dateTime, callback, asyncState);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool EndFacePass(ref System.DateTime dateTime, System.IAsyncResult result) {
            return base.Channel.EndFacePass(ref dateTime, result);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginFacePass(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string memNo = ((string)(inValues[0]));
            System.DateTime dateTime = ((System.DateTime)(inValues[1]));
            return this.BeginFacePass(memNo, ref dateTime, callback, asyncState);
        }
    }
}
