namespace QuaviNex.ZenrarenMemLocalServiceProxy
{
    public partial class LocalServiceClient : System.ServiceModel.ClientBase<ILocalService>, ILocalService
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LogoutServerAsync(ClientStation station, object userState)
        {
            if ((this.onBeginLogoutServerDelegate == null)) {
                this.onBeginLogoutServerDelegate = new BeginOperationDelegate(this.OnBeginLogoutServer);
            }
            if ((this.onEndLogoutServerDelegate == null)) {
                this.onEndLogoutServerDelegate = new EndOperationDelegate(this.OnEndLogoutServer);
            }
            if ((this.onLogoutServerCompletedDelegate == null)) {
                this.onLogoutServerCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnLogoutServerCompleted);
            }
            this.InvokeAsync(this.onBeginLogoutServerDelegate, new object[] {
                        station}, this.onEndLogoutServerDelegate, this.onLogoutServerCompletedDelegate, userState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool KeepLiveToServer(string mac_address)
        {
            return base.Channel.KeepLiveToServer(mac_address);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginKeepLiveToServer(string mac_address, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginKeepLiveToServer(mac_address, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool EndKeepLiveToServer(System.IAsyncResult result)
        {
            return base.Channel.EndKeepLiveToServer(result);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginKeepLiveToServer(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string mac_address = ((string)(inValues[0]));
            return this.BeginKeepLiveToServer(mac_address, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndKeepLiveToServer(System.IAsyncResult result)
        {
            bool retVal = this.EndKeepLiveToServer(result);
            return new object[] {
                    retVal};
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnKeepLiveToServerCompleted(object state)
        {
            if ((this.KeepLiveToServerCompleted != null))
            {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.KeepLiveToServerCompleted(this, new KeepLiveToServerCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void KeepLiveToServerAsync(string mac_address)
        {
            this.KeepLiveToServerAsync(mac_address, null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void KeepLiveToServerAsync(string mac_address, object userState)
        {
            if ((this.onBeginKeepLiveToServerDelegate == null))
            {
                this.onBeginKeepLiveToServerDelegate = new BeginOperationDelegate(this.OnBeginKeepLiveToServer);
            }
            if ((this.onEndKeepLiveToServerDelegate == null))
            {
                this.onEndKeepLiveToServerDelegate = new EndOperationDelegate(this.OnEndKeepLiveToServer);
            }
            if ((this.onKeepLiveToServerCompletedDelegate == null))
            {
                this.onKeepLiveToServerCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnKeepLiveToServerCompleted);
            }
            this.InvokeAsync(this.onBeginKeepLiveToServerDelegate, new object[] {
                        mac_address}, this.onEndKeepLiveToServerDelegate, this.onKeepLiveToServerCompletedDelegate, userState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ClientStation[] GetOnlineClient()
        {
            return base.Channel.GetOnlineClient();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetOnlineClient(System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetOnlineClient(callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ClientStation[] EndGetOnlineClient(System.IAsyncResult result)
        {
            return base.Channel.EndGetOnlineClient(result);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginGetOnlineClient(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginGetOnlineClient(callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndGetOnlineClient(System.IAsyncResult result)
        {
            ClientStation[] retVal = this.EndGetOnlineClient(result);
            return new object[] {
                    retVal};
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnGetOnlineClientCompleted(object state)
        {
            if ((this.GetOnlineClientCompleted != null))
            {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetOnlineClientCompleted(this, new GetOnlineClientCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetOnlineClientAsync()
        {
            this.GetOnlineClientAsync(null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetOnlineClientAsync(object userState)
        {
            if ((this.onBeginGetOnlineClientDelegate == null))
            {
                this.onBeginGetOnlineClientDelegate = new BeginOperationDelegate(this.OnBeginGetOnlineClient);
            }
            if ((this.onEndGetOnlineClientDelegate == null))
            {
                this.onEndGetOnlineClientDelegate = new EndOperationDelegate(this.OnEndGetOnlineClient);
            }
            if ((this.onGetOnlineClientCompletedDelegate == null))
            {
                this.onGetOnlineClientCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetOnlineClientCompleted);
            }
            this.InvokeAsync(this.onBeginGetOnlineClientDelegate, null, this.onEndGetOnlineClientDelegate, this.onGetOnlineClientCompletedDelegate, userState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ShopInfoData AddShopToZenrarenCloud(ShopInfoData sourceshopInfo)
        {
            return base.Channel.AddShopToZenrarenCloud(sourceshopInfo);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginAddShopToZenrarenCloud(ShopInfoData sourceshopInfo, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginAddShopToZenrarenCloud(sourceshopInfo, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ShopInfoData EndAddShopToZenrarenCloud(System.IAsyncResult result)
        {
            return base.Channel.EndAddShopToZenrarenCloud(result);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginAddShopToZenrarenCloud(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            ShopInfoData sourceshopInfo = ((ShopInfoData)(inValues[0]));
            return this.BeginAddShopToZenrarenCloud(sourceshopInfo, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndAddShopToZenrarenCloud(System.IAsyncResult result)
        {
            ShopInfoData retVal = this.EndAddShopToZenrarenCloud(result);
            return new object[] {
                    retVal};
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnAddShopToZenrarenCloudCompleted(object state)
        {
            if ((this.AddShopToZenrarenCloudCompleted != null))
            {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.AddShopToZenrarenCloudCompleted(this, new AddShopToZenrarenCloudCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddShopToZenrarenCloudAsync(ShopInfoData sourceshopInfo)
        {
            this.AddShopToZenrarenCloudAsync(sourceshopInfo, null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddShopToZenrarenCloudAsync(ShopInfoData sourceshopInfo, object userState)
        {
            if ((this.onBeginAddShopToZenrarenCloudDelegate == null))
            {
                this.onBeginAddShopToZenrarenCloudDelegate = new BeginOperationDelegate(this.OnBeginAddShopToZenrarenCloud);
            }
            if ((this.onEndAddShopToZenrarenCloudDelegate == null))
            {
                this.onEndAddShopToZenrarenCloudDelegate = new EndOperationDelegate(this.OnEndAddShopToZenrarenCloud);
            }
            if ((this.onAddShopToZenrarenCloudCompletedDelegate == null))
            {
                this.onAddShopToZenrarenCloudCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnAddShopToZenrarenCloudCompleted);
            }
            this.InvokeAsync(this.onBeginAddShopToZenrarenCloudDelegate, new object[] {
                        sourceshopInfo}, this.onEndAddShopToZenrarenCloudDelegate, this.onAddShopToZenrarenCloudCompletedDelegate, userState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ShopInfoData BingdingShopInfo(string shopNo, string agentTelphone)
        {
            return base.Channel.BingdingShopInfo(shopNo, agentTelphone);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginBingdingShopInfo(string shopNo, string agentTelphone, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginBingdingShopInfo(shopNo, agentTelphone, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ShopInfoData EndBingdingShopInfo(System.IAsyncResult result)
        {
            return base.Channel.EndBingdingShopInfo(result);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginBingdingShopInfo(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string shopNo = ((string)(inValues[0]));
            string agentTelphone = ((string)(inValues[1]));
            return this.BeginBingdingShopInfo(shopNo, agentTelphone, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndBingdingShopInfo(System.IAsyncResult result)
        {
            ShopInfoData retVal = this.EndBingdingShopInfo(result);
            return new object[] {
                    retVal};
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnBingdingShopInfoCompleted(object state)
        {
            if ((this.BingdingShopInfoCompleted != null))
            {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.BingdingShopInfoCompleted(this, new BingdingShopInfoCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void BingdingShopInfoAsync(string shopNo, string agentTelphone)
        {
            this.BingdingShopInfoAsync(shopNo, agentTelphone, null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void BingdingShopInfoAsync(string shopNo, string agentTelphone, object userState)
        {
            if ((this.onBeginBingdingShopInfoDelegate == null))
            {
                this.onBeginBingdingShopInfoDelegate = new BeginOperationDelegate(this.OnBeginBingdingShopInfo);
            }
            if ((this.onEndBingdingShopInfoDelegate == null))
            {
                this.onEndBingdingShopInfoDelegate = new EndOperationDelegate(this.OnEndBingdingShopInfo);
            }
            if ((this.onBingdingShopInfoCompletedDelegate == null))
            {
                this.onBingdingShopInfoCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnBingdingShopInfoCompleted);
            }
            this.InvokeAsync(this.onBeginBingdingShopInfoDelegate, new object[] {
                        shopNo,
                        agentTelphone}, this.onEndBingdingShopInfoDelegate, this.onBingdingShopInfoCompletedDelegate, userState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool RemoveBingdingShop()
        {
            return base.Channel.RemoveBingdingShop();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginRemoveBingdingShop(System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginRemoveBingdingShop(callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool EndRemoveBingdingShop(System.IAsyncResult result)
        {
            return base.Channel.EndRemoveBingdingShop(result);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginRemoveBingdingShop(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginRemoveBingdingShop(callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndRemoveBingdingShop(System.IAsyncResult result)
        {
            bool retVal = this.EndRemoveBingdingShop(result);
            return new object[] {
                    retVal};
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnRemoveBingdingShopCompleted(object state)
        {
            if ((this.RemoveBingdingShopCompleted != null))
            {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.RemoveBingdingShopCompleted(this, new RemoveBingdingShopCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RemoveBingdingShopAsync()
        {
            this.RemoveBingdingShopAsync(null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RemoveBingdingShopAsync(object userState)
        {
            if ((this.onBeginRemoveBingdingShopDelegate == null))
            {
                this.onBeginRemoveBingdingShopDelegate = new BeginOperationDelegate(this.OnBeginRemoveBingdingShop);
            }
            if ((this.onEndRemoveBingdingShopDelegate == null))
            {
                this.onEndRemoveBingdingShopDelegate = new EndOperationDelegate(this.OnEndRemoveBingdingShop);
            }
            if ((this.onRemoveBingdingShopCompletedDelegate == null))
            {
                this.onRemoveBingdingShopCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRemoveBingdingShopCompleted);
            }
            this.InvokeAsync(this.onBeginRemoveBingdingShopDelegate, null, this.onEndRemoveBingdingShopDelegate, this.onRemoveBingdingShopCompletedDelegate, userState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetTime()
        {
            return base.Channel.GetTime();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetTime(System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetTime(callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndGetTime(System.IAsyncResult result)
        {
            return base.Channel.EndGetTime(result);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginGetTime(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginGetTime(callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndGetTime(System.IAsyncResult result)
        {
            string retVal = this.EndGetTime(result);
            return new object[] {
                    retVal};
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnGetTimeCompleted(object state)
        {
            if ((this.GetTimeCompleted != null))
            {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetTimeCompleted(this, new GetTimeCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetTimeAsync()
        {
            this.GetTimeAsync(null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetTimeAsync(object userState)
        {
            if ((this.onBeginGetTimeDelegate == null))
            {
                this.onBeginGetTimeDelegate = new BeginOperationDelegate(this.OnBeginGetTime);
            }
            if ((this.onEndGetTimeDelegate == null))
            {
                this.onEndGetTimeDelegate = new EndOperationDelegate(this.OnEndGetTime);
            }
            if ((this.onGetTimeCompletedDelegate == null))
            {
                this.onGetTimeCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetTimeCompleted);
            }
            this.InvokeAsync(this.onBeginGetTimeDelegate, null, this.onEndGetTimeDelegate, this.onGetTimeCompletedDelegate, userState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ZenrarenAgentInfo GetShopAgentInfo()
        {
            return base.Channel.GetShopAgentInfo();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetShopAgentInfo(System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetShopAgentInfo(callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ZenrarenAgentInfo EndGetShopAgentInfo(System.IAsyncResult result)
        {
            return base.Channel.EndGetShopAgentInfo(result);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginGetShopAgentInfo(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginGetShopAgentInfo(callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndGetShopAgentInfo(System.IAsyncResult result)
        {
            ZenrarenAgentInfo retVal = this.EndGetShopAgentInfo(result);
            return new object[] {
                    retVal};
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnGetShopAgentInfoCompleted(object state)
        {
            if ((this.GetShopAgentInfoCompleted != null))
            {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetShopAgentInfoCompleted(this, new GetShopAgentInfoCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetShopAgentInfoAsync()
        {
            this.GetShopAgentInfoAsync(null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetShopAgentInfoAsync(object userState)
        {
            if ((this.onBeginGetShopAgentInfoDelegate == null))
            {
                this.onBeginGetShopAgentInfoDelegate = new BeginOperationDelegate(this.OnBeginGetShopAgentInfo);
            }
            if ((this.onEndGetShopAgentInfoDelegate == null))
            {
                this.onEndGetShopAgentInfoDelegate = new EndOperationDelegate(this.OnEndGetShopAgentInfo);
            }
            if ((this.onGetShopAgentInfoCompletedDelegate == null))
            {
                this.onGetShopAgentInfoCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetShopAgentInfoCompleted);
            }
            this.InvokeAsync(this.onBeginGetShopAgentInfoDelegate, null, this.onEndGetShopAgentInfoDelegate, this.onGetShopAgentInfoCompletedDelegate, userState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetShopInfo()
        {
            base.Channel.GetShopInfo();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetShopInfo(System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetShopInfo(callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndGetShopInfo(System.IAsyncResult result)
        {
            base.Channel.EndGetShopInfo(result);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginGetShopInfo(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginGetShopInfo(callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndGetShopInfo(System.IAsyncResult result)
        {
            this.EndGetShopInfo(result);
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnGetShopInfoCompleted(object state)
        {
            if ((this.GetShopInfoCompleted != null))
            {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetShopInfoCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetShopInfoAsync()
        {
            this.GetShopInfoAsync(null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetShopInfoAsync(object userState)
        {
            if ((this.onBeginGetShopInfoDelegate == null))
            {
                this.onBeginGetShopInfoDelegate = new BeginOperationDelegate(this.OnBeginGetShopInfo);
            }
            if ((this.onEndGetShopInfoDelegate == null))
            {
                this.onEndGetShopInfoDelegate = new EndOperationDelegate(this.OnEndGetShopInfo);
            }
            if ((this.onGetShopInfoCompletedDelegate == null))
            {
                this.onGetShopInfoCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetShopInfoCompleted);
            }
            this.InvokeAsync(this.onBeginGetShopInfoDelegate, null, this.onEndGetShopInfoDelegate, this.onGetShopInfoCompletedDelegate, userState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartCheckShopStatus(string dogId)
        {
            base.Channel.StartCheckShopStatus(dogId);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginStartCheckShopStatus(string dogId, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginStartCheckShopStatus(dogId, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndStartCheckShopStatus(System.IAsyncResult result)
        {
            base.Channel.EndStartCheckShopStatus(result);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private System.IAsyncResult OnBeginStartCheckShopStatus(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string dogId = ((string)(inValues[0]));
            return this.BeginStartCheckShopStatus(dogId, callback, asyncState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object[] OnEndStartCheckShopStatus(System.IAsyncResult result)
        {
            this.EndStartCheckShopStatus(result);
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnStartCheckShopStatusCompleted(object state)
        {
            if ((this.StartCheckShopStatusCompleted != null))
            {
                System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ILocalService>.InvokeAsyncCompletedEventArgs)(state));
                this.StartCheckShopStatusCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartCheckShopStatusAsync(string dogId)
        {
            this.StartCheckShopStatusAsync(dogId, null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartCheckShopStatusAsync(string dogId, object userState)
        {
            if ((this.onBeginStartCheckShopStatusDelegate == null))
            {
                this.onBeginStartCheckShopStatusDelegate = new BeginOperationDelegate(this.OnBeginStartCheckShopStatus);
            }
            if ((this.onEndStartCheckShopStatusDelegate == null))
            {
                this.onEndStartCheckShopStatusDelegate = new EndOperationDelegate(this.OnEndStartCheckShopStatus);
            }
            if ((this.onStartCheckShopStatusCompletedDelegate == null))
            {
                this.onStartCheckShopStatusCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnStartCheckShopStatusCompleted);
            }
            this.InvokeAsync(this.onBeginStartCheckShopStatusDelegate, new object[] {
                        dogId}, this.onEndStartCheckShopStatusDelegate, this.onStartCheckShopStatusCompletedDelegate, userState);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OpenTable(string ddNo)
        {
            base.Channel.OpenTable(ddNo);
        }
    }
}
