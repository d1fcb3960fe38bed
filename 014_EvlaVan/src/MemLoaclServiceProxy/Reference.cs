namespace EvlaVan.MemLoaclServiceProxy {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MemLoaclServiceProxy.ILocalService")]
    public interface ILocalService {

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetLicense", ReplyAction="http://tempuri.org/ILocalService/GetLicenseResponse")]
        EvlaVan.MemLoaclServiceProxy.LicenseData GetLicense(EvlaVan.MemLoaclServiceProxy.ClientStation station);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/ClearAllStation", ReplyAction="http://tempuri.org/ILocalService/ClearAllStationResponse")]
        void ClearAllStation();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/LoginServer", ReplyAction="http://tempuri.org/ILocalService/LoginServerResponse")]
        EvlaVan.MemLoaclServiceProxy.LicenseData LoginServer(EvlaVan.MemLoaclServiceProxy.ClientStation station);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/LogoutServer", ReplyAction="http://tempuri.org/ILocalService/LogoutServerResponse")]
        void LogoutServer(EvlaVan.MemLoaclServiceProxy.ClientStation station);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/KeepLiveToServer", ReplyAction="http://tempuri.org/ILocalService/KeepLiveToServerResponse")]
        bool KeepLiveToServer(string mac_address);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/AddShopToZenrarenCloud", ReplyAction="http://tempuri.org/ILocalService/AddShopToZenrarenCloudResponse")]
        EvlaVan.MemLoaclServiceProxy.ShopInfoData AddShopToZenrarenCloud(EvlaVan.MemLoaclServiceProxy.ShopInfoData sourceshopInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/BingdingShopInfo", ReplyAction="http://tempuri.org/ILocalService/BingdingShopInfoResponse")]
        EvlaVan.MemLoaclServiceProxy.ShopInfoData BingdingShopInfo(string shopNo, string agentTelphone);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/RemoveBingdingShop", ReplyAction="http://tempuri.org/ILocalService/RemoveBingdingShopResponse")]
        bool RemoveBingdingShop();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetTime", ReplyAction="http://tempuri.org/ILocalService/GetTimeResponse")]
        string GetTime();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetShopAgentInfo", ReplyAction="http://tempuri.org/ILocalService/GetShopAgentInfoResponse")]
        EvlaVan.MemLoaclServiceProxy.ZenrarenAgentInfo GetShopAgentInfo();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/StartCheckShopStatus", ReplyAction="http://tempuri.org/ILocalService/StartCheckShopStatusResponse")]
        void StartCheckShopStatus(string dogId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/OpenTable", ReplyAction="http://tempuri.org/ILocalService/OpenTableResponse")]
        void OpenTable(string ddNo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetCurrentUserWork", ReplyAction="http://tempuri.org/ILocalService/GetCurrentUserWorkResponse")]
        System.Collections.Generic.Dictionary<int, EvlaVan.MemLoaclServiceProxy.ServerStaffWorkModel[]> GetCurrentUserWork();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/StartCurrentUserWork", ReplyAction="http://tempuri.org/ILocalService/StartCurrentUserWorkResponse")]
        void StartCurrentUserWork();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetServerWordUserSort", ReplyAction="http://tempuri.org/ILocalService/GetServerWordUserSortResponse")]
        EvlaVan.MemLoaclServiceProxy.ServerStaffWorkModel[] GetServerWordUserSort(int i_server_pk);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetNextWordUser", ReplyAction="http://tempuri.org/ILocalService/GetNextWordUserResponse")]
        EvlaVan.MemLoaclServiceProxy.ServerStaffWorkModel GetNextWordUser(int i_server_pk);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/SetWordUserBell", ReplyAction="http://tempuri.org/ILocalService/SetWordUserBellResponse")]
        void SetWordUserBell(EvlaVan.MemLoaclServiceProxy.ERowClock eRowClock, int staff_pk, int i_server_pk, bool isChooseClock);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/ResetWordUserBell", ReplyAction="http://tempuri.org/ILocalService/ResetWordUserBellResponse")]
        bool ResetWordUserBell(int i_server_pk, int staff_pk, int index);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/AdjustmentWordUserQueue", ReplyAction="http://tempuri.org/ILocalService/AdjustmentWordUserQueueResponse")]
        bool AdjustmentWordUserQueue(int i_server_pk, int staff_pk, bool upperQueue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/InstallBellDevice", ReplyAction="http://tempuri.org/ILocalService/InstallBellDeviceResponse")]
        bool InstallBellDevice();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/UnInstallBellDevice", ReplyAction="http://tempuri.org/ILocalService/UnInstallBellDeviceResponse")]
        bool UnInstallBellDevice();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/ConnectionBellDevice", ReplyAction="http://tempuri.org/ILocalService/ConnectionBellDeviceResponse")]
        bool ConnectionBellDevice(string ipAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/DownloadData", ReplyAction="http://tempuri.org/ILocalService/DownloadDataResponse")]
        void DownloadData(int dateType, string[] deviceNos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/DownWelcom", ReplyAction="http://tempuri.org/ILocalService/DownWelcomResponse")]
        void DownWelcom(string[] deviceNos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/DownRecommend", ReplyAction="http://tempuri.org/ILocalService/DownRecommendResponse")]
        void DownRecommend(string[] deviceNos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/SendText", ReplyAction="http://tempuri.org/ILocalService/SendTextResponse")]
        bool SendText(string deviceNo, string content);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/SendSound", ReplyAction="http://tempuri.org/ILocalService/SendSoundResponse")]
        bool SendSound(string deviceNo, string content);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetBellDrviceDataDownloadRes", ReplyAction="http://tempuri.org/ILocalService/GetBellDrviceDataDownloadResResponse")]
        EvlaVan.MemLoaclServiceProxy.BellDrviceDataRetrunModel GetBellDrviceDataDownloadRes();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/UpdateBellDeviceList", ReplyAction="http://tempuri.org/ILocalService/UpdateBellDeviceListResponse")]
        void UpdateBellDeviceList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetSvrClientVersion", ReplyAction="http://tempuri.org/ILocalService/GetSvrClientVersionResponse")]
        string GetSvrClientVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/TransferFileByte", ReplyAction="http://tempuri.org/ILocalService/TransferFileByteResponse")]
        byte[] TransferFileByte(out long length, long position);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ILocalServiceChannel : EvlaVan.MemLoaclServiceProxy.ILocalService, System.ServiceModel.IClientChannel {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class LocalServiceClient : System.ServiceModel.ClientBase<EvlaVan.MemLoaclServiceProxy.ILocalService>, EvlaVan.MemLoaclServiceProxy.ILocalService {
        
        public LocalServiceClient() {
        }
        
        public LocalServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public LocalServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LocalServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LocalServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public EvlaVan.MemLoaclServiceProxy.LicenseData GetLicense(EvlaVan.MemLoaclServiceProxy.ClientStation station) {
            return base.Channel.GetLicense(station);
        }
        
        public void ClearAllStation() {
            base.Channel.ClearAllStation();
        }
        
        public EvlaVan.MemLoaclServiceProxy.LicenseData LoginServer(EvlaVan.MemLoaclServiceProxy.ClientStation station) {
            return base.Channel.LoginServer(station);
        }
        
        public void LogoutServer(EvlaVan.MemLoaclServiceProxy.ClientStation station) {
            base.Channel.LogoutServer(station);
        }
        
        public bool KeepLiveToServer(string mac_address) {
            return base.Channel.KeepLiveToServer(mac_address);
        }
        
        public EvlaVan.MemLoaclServiceProxy.ShopInfoData AddShopToZenrarenCloud(EvlaVan.MemLoaclServiceProxy.ShopInfoData sourceshopInfo) {
            return base.Channel.AddShopToZenrarenCloud(sourceshopInfo);
        }
        
        public EvlaVan.MemLoaclServiceProxy.ShopInfoData BingdingShopInfo(string shopNo, string agentTelphone) {
            return base.Channel.BingdingShopInfo(shopNo, agentTelphone);
        }
        
        public bool RemoveBingdingShop() {
            return base.Channel.RemoveBingdingShop();
        }
        
        public string GetTime() {
            return base.Channel.GetTime();
        }
        
        public EvlaVan.MemLoaclServiceProxy.ZenrarenAgentInfo GetShopAgentInfo() {
            return base.Channel.GetShopAgentInfo();
        }
        
        public void StartCheckShopStatus(string dogId) {
            base.Channel.StartCheckShopStatus(dogId);
        }
        
        public void OpenTable(string ddNo) {
            base.Channel.OpenTable(ddNo);
        }
        
        public System.Collections.Generic.Dictionary<int, EvlaVan.MemLoaclServiceProxy.ServerStaffWorkModel[]> GetCurrentUserWork() {
            return base.Channel.GetCurrentUserWork();
        }
        
        public void StartCurrentUserWork() {
            base.Channel.StartCurrentUserWork();
        }
        
        public EvlaVan.MemLoaclServiceProxy.ServerStaffWorkModel[] GetServerWordUserSort(int i_server_pk) {
            return base.Channel.GetServerWordUserSort(i_server_pk);
        }
        
        public EvlaVan.MemLoaclServiceProxy.ServerStaffWorkModel GetNextWordUser(int i_server_pk) {
            return base.Channel.GetNextWordUser(i_server_pk);
        }
        
        public void SetWordUserBell(EvlaVan.MemLoaclServiceProxy.ERowClock eRowClock, int staff_pk, int i_server_pk, bool isChooseClock) {
            base.Channel.SetWordUserBell(eRowClock, staff_pk, i_server_pk, isChooseClock);
        }
        
        public bool ResetWordUserBell(int i_server_pk, int staff_pk, int index) {
            return base.Channel.ResetWordUserBell(i_server_pk, staff_pk, index);
        }
        
        public bool AdjustmentWordUserQueue(int i_server_pk, int staff_pk, bool upperQueue) {
            return base.Channel.AdjustmentWordUserQueue(i_server_pk, staff_pk, upperQueue);
        }
        
        public bool InstallBellDevice() {
            return base.Channel.InstallBellDevice();
        }
        
        public bool UnInstallBellDevice() {
            return base.Channel.UnInstallBellDevice();
        }
        
        public bool ConnectionBellDevice(string ipAddress) {
            return base.Channel.ConnectionBellDevice(ipAddress);
        }
        
        public void DownloadData(int dateType, string[] deviceNos) {
            base.Channel.DownloadData(dateType, deviceNos);
        }
        
        public void DownWelcom(string[] deviceNos) {
            base.Channel.DownWelcom(deviceNos);
        }
        
        public void DownRecommend(string[] deviceNos) {
            base.Channel.DownRecommend(deviceNos);
        }
        
        public bool SendText(string deviceNo, string content) {
            return base.Channel.SendText(deviceNo, content);
        }
        
        public bool SendSound(string deviceNo, string content) {
            return base.Channel.SendSound(deviceNo, content);
        }
        
        public EvlaVan.MemLoaclServiceProxy.BellDrviceDataRetrunModel GetBellDrviceDataDownloadRes() {
            return base.Channel.GetBellDrviceDataDownloadRes();
        }
        
        public void UpdateBellDeviceList() {
            base.Channel.UpdateBellDeviceList();
        }
        
        public string GetSvrClientVersion() {
            return base.Channel.GetSvrClientVersion();
        }
        
        public byte[] TransferFileByte(out long length, long position) {
            return base.Channel.TransferFileByte(out length, position);
        }
    }
}
