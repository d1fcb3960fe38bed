// Service contract of the local data/licence service, as the LocalServiceClient partials and
// DataServerHelper call it (sync and Begin/End forms of each operation).
namespace QuaviNex.ZenrarenMemLocalServiceProxy {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ZenrarenMemLocalServiceProxy.ILocalService")]
    public interface ILocalService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/OpenAccessGate", ReplyAction="http://tempuri.org/ILocalService/OpenAccessGateResponse")]
        void OpenAccessGate(string deviceNo, string gateNo, ref string errorMsg);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/OpenAccessGate", ReplyAction="http://tempuri.org/ILocalService/OpenAccessGateResponse")]
        System.IAsyncResult BeginOpenAccessGate(string deviceNo, string gateNo, ref string errorMsg, System.AsyncCallback callback, object asyncState);
        
        void EndOpenAccessGate(ref string errorMsg, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/ManualOperateGate", ReplyAction="http://tempuri.org/ILocalService/ManualOperateGateResponse")]
        void ManualOperateGate(string deviceNo, string gateNo, int operateType, ref string errorMsg);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/ManualOperateGate", ReplyAction="http://tempuri.org/ILocalService/ManualOperateGateResponse")]
        System.IAsyncResult BeginManualOperateGate(string deviceNo, string gateNo, int operateType, ref string errorMsg, System.AsyncCallback callback, object asyncState);
        
        void EndManualOperateGate(ref string errorMsg, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/MakeAccessGateQrData", ReplyAction="http://tempuri.org/ILocalService/MakeAccessGateQrDataResponse")]
        string MakeAccessGateQrData(string card, ref string errorMsg);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/MakeAccessGateQrData", ReplyAction="http://tempuri.org/ILocalService/MakeAccessGateQrDataResponse")]
        System.IAsyncResult BeginMakeAccessGateQrData(string card, ref string errorMsg, System.AsyncCallback callback, object asyncState);
        
        string EndMakeAccessGateQrData(ref string errorMsg, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetTurnstileGates", ReplyAction="http://tempuri.org/ILocalService/GetTurnstileGatesResponse")]
        TurnstileModel[] GetTurnstileGates();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetTurnstileGates", ReplyAction="http://tempuri.org/ILocalService/GetTurnstileGatesResponse")]
        System.IAsyncResult BeginGetTurnstileGates(System.AsyncCallback callback, object asyncState);
        
        TurnstileModel[] EndGetTurnstileGates(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetAccessGateConnStatus", ReplyAction="http://tempuri.org/ILocalService/GetAccessGateConnStatusResponse")]
        bool GetAccessGateConnStatus();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetAccessGateConnStatus", ReplyAction="http://tempuri.org/ILocalService/GetAccessGateConnStatusResponse")]
        System.IAsyncResult BeginGetAccessGateConnStatus(System.AsyncCallback callback, object asyncState);
        
        bool EndGetAccessGateConnStatus(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/OperateLightsDevice", ReplyAction="http://tempuri.org/ILocalService/OperateLightsDeviceResponse")]
        void OperateLightsDevice(string deviceNo, string switchNo, bool isOpenLight);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/OperateLightsDevice", ReplyAction="http://tempuri.org/ILocalService/OperateLightsDeviceResponse")]
        System.IAsyncResult BeginOperateLightsDevice(string deviceNo, string switchNo, bool isOpenLight, System.AsyncCallback callback, object asyncState);
        
        void EndOperateLightsDevice(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/SetBussinessTime", ReplyAction="http://tempuri.org/ILocalService/SetBussinessTimeResponse")]
        void SetBussinessTime(string startTime, string endTime);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/SetBussinessTime", ReplyAction="http://tempuri.org/ILocalService/SetBussinessTimeResponse")]
        System.IAsyncResult BeginSetBussinessTime(string startTime, string endTime, System.AsyncCallback callback, object asyncState);
        
        void EndSetBussinessTime(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetGoodsInventory", ReplyAction="http://tempuri.org/ILocalService/GetGoodsInventoryResponse")]
        System.Collections.Generic.Dictionary<int, decimal> GetGoodsInventory(int[] goods);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetGoodsInventory", ReplyAction="http://tempuri.org/ILocalService/GetGoodsInventoryResponse")]
        System.IAsyncResult BeginGetGoodsInventory(int[] goods, System.AsyncCallback callback, object asyncState);
        
        System.Collections.Generic.Dictionary<int, decimal> EndGetGoodsInventory(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/InitAudoDevice", ReplyAction="http://tempuri.org/ILocalService/InitAudoDeviceResponse")]
        void InitAudoDevice();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/InitAudoDevice", ReplyAction="http://tempuri.org/ILocalService/InitAudoDeviceResponse")]
        System.IAsyncResult BeginInitAudoDevice(System.AsyncCallback callback, object asyncState);
        
        void EndInitAudoDevice(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/SendAudioDeviceData", ReplyAction="http://tempuri.org/ILocalService/SendAudioDeviceDataResponse")]
        void SendAudioDeviceData(QuaviNex.ZenrarenMemLocalServiceProxy.AudioDeviceTask audioDeviceModel);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/SendAudioDeviceData", ReplyAction="http://tempuri.org/ILocalService/SendAudioDeviceDataResponse")]
        System.IAsyncResult BeginSendAudioDeviceData(QuaviNex.ZenrarenMemLocalServiceProxy.AudioDeviceTask audioDeviceModel, System.AsyncCallback callback, object asyncState);
        
        void EndSendAudioDeviceData(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetAudioDeviceOnLineState", ReplyAction="http://tempuri.org/ILocalService/GetAudioDeviceOnLineStateResponse")]
        bool GetAudioDeviceOnLineState(QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice audioDevice);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetAudioDeviceOnLineState", ReplyAction="http://tempuri.org/ILocalService/GetAudioDeviceOnLineStateResponse")]
        System.IAsyncResult BeginGetAudioDeviceOnLineState(QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice audioDevice, System.AsyncCallback callback, object asyncState);
        
        bool EndGetAudioDeviceOnLineState(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetAllAudoDeviceState", ReplyAction="http://tempuri.org/ILocalService/GetAllAudoDeviceStateResponse")]
        System.Collections.Generic.Dictionary<string, bool> GetAllAudoDeviceState(QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice[] audioDevices);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetAllAudoDeviceState", ReplyAction="http://tempuri.org/ILocalService/GetAllAudoDeviceStateResponse")]
        System.IAsyncResult BeginGetAllAudoDeviceState(QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice[] audioDevices, System.AsyncCallback callback, object asyncState);
        
        System.Collections.Generic.Dictionary<string, bool> EndGetAllAudoDeviceState(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetDataUpdateStatus", ReplyAction="http://tempuri.org/ILocalService/GetDataUpdateStatusResponse")]
        string[] GetDataUpdateStatus(string localMac, string type);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetDataUpdateStatus", ReplyAction="http://tempuri.org/ILocalService/GetDataUpdateStatusResponse")]
        System.IAsyncResult BeginGetDataUpdateStatus(string localMac, string type, System.AsyncCallback callback, object asyncState);
        
        string[] EndGetDataUpdateStatus(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/SetDataUpdateStatus", ReplyAction="http://tempuri.org/ILocalService/SetDataUpdateStatusResponse")]
        void SetDataUpdateStatus(string localMac, string signaling, string type);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/SetDataUpdateStatus", ReplyAction="http://tempuri.org/ILocalService/SetDataUpdateStatusResponse")]
        System.IAsyncResult BeginSetDataUpdateStatus(string localMac, string signaling, string type, System.AsyncCallback callback, object asyncState);
        
        void EndSetDataUpdateStatus(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/StartCheckWebSystemStatus", ReplyAction="http://tempuri.org/ILocalService/StartCheckWebSystemStatusResponse")]
        void StartCheckWebSystemStatus(string scode);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/StartCheckWebSystemStatus", ReplyAction="http://tempuri.org/ILocalService/StartCheckWebSystemStatusResponse")]
        System.IAsyncResult BeginStartCheckWebSystemStatus(string scode, System.AsyncCallback callback, object asyncState);
        
        void EndStartCheckWebSystemStatus(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetServerDeviceInfo", ReplyAction="http://tempuri.org/ILocalService/GetServerDeviceInfoResponse")]
        ServerInfo GetServerDeviceInfo();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetServerDeviceInfo", ReplyAction="http://tempuri.org/ILocalService/GetServerDeviceInfoResponse")]
        System.IAsyncResult BeginGetServerDeviceInfo(System.AsyncCallback callback, object asyncState);
        
        ServerInfo EndGetServerDeviceInfo(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/StartVendingMachineService", ReplyAction="http://tempuri.org/ILocalService/StartVendingMachineServiceResponse")]
        void StartVendingMachineService();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/StartVendingMachineService", ReplyAction="http://tempuri.org/ILocalService/StartVendingMachineServiceResponse")]
        System.IAsyncResult BeginStartVendingMachineService(System.AsyncCallback callback, object asyncState);
        
        void EndStartVendingMachineService(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/FacePass", ReplyAction="http://tempuri.org/ILocalService/FacePassResponse")]
        bool FacePass(string memNo, ref System.DateTime dateTime);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/FacePass", ReplyAction="http://tempuri.org/ILocalService/FacePassResponse")]
        System.IAsyncResult BeginFacePass(string memNo, ref System.DateTime dateTime, System.AsyncCallback callback, object asyncState);
        
        bool EndFacePass(ref System.DateTime dateTime, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/UpDispatchSequenceEmpInfo", ReplyAction="http://tempuri.org/ILocalService/UpDispatchSequenceEmpInfoResponse")]
        void UpDispatchSequenceEmpInfo(int empPk);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/UpDispatchSequenceEmpInfo", ReplyAction="http://tempuri.org/ILocalService/UpDispatchSequenceEmpInfoResponse")]
        System.IAsyncResult BeginUpDispatchSequenceEmpInfo(int empPk, System.AsyncCallback callback, object asyncState);
        
        void EndUpDispatchSequenceEmpInfo(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetLicense", ReplyAction="http://tempuri.org/ILocalService/GetLicenseResponse")]
        LicenseData GetLicense(ClientStation station);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetLicense", ReplyAction="http://tempuri.org/ILocalService/GetLicenseResponse")]
        System.IAsyncResult BeginGetLicense(ClientStation station, System.AsyncCallback callback, object asyncState);
        
        LicenseData EndGetLicense(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/ClearAllStation", ReplyAction="http://tempuri.org/ILocalService/ClearAllStationResponse")]
        void ClearAllStation();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/ClearAllStation", ReplyAction="http://tempuri.org/ILocalService/ClearAllStationResponse")]
        System.IAsyncResult BeginClearAllStation(System.AsyncCallback callback, object asyncState);
        
        void EndClearAllStation(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/LoginServer", ReplyAction="http://tempuri.org/ILocalService/LoginServerResponse")]
        LicenseData LoginServer(ClientStation station);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/LoginServer", ReplyAction="http://tempuri.org/ILocalService/LoginServerResponse")]
        System.IAsyncResult BeginLoginServer(ClientStation station, System.AsyncCallback callback, object asyncState);
        
        LicenseData EndLoginServer(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/LogoutServer", ReplyAction="http://tempuri.org/ILocalService/LogoutServerResponse")]
        void LogoutServer(ClientStation station);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/LogoutServer", ReplyAction="http://tempuri.org/ILocalService/LogoutServerResponse")]
        System.IAsyncResult BeginLogoutServer(ClientStation station, System.AsyncCallback callback, object asyncState);
        
        void EndLogoutServer(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/KeepLiveToServer", ReplyAction="http://tempuri.org/ILocalService/KeepLiveToServerResponse")]
        bool KeepLiveToServer(string mac_address);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/KeepLiveToServer", ReplyAction="http://tempuri.org/ILocalService/KeepLiveToServerResponse")]
        System.IAsyncResult BeginKeepLiveToServer(string mac_address, System.AsyncCallback callback, object asyncState);
        
        bool EndKeepLiveToServer(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetOnlineClient", ReplyAction="http://tempuri.org/ILocalService/GetOnlineClientResponse")]
        ClientStation[] GetOnlineClient();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetOnlineClient", ReplyAction="http://tempuri.org/ILocalService/GetOnlineClientResponse")]
        System.IAsyncResult BeginGetOnlineClient(System.AsyncCallback callback, object asyncState);
        
        ClientStation[] EndGetOnlineClient(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/AddShopToZenrarenCloud", ReplyAction="http://tempuri.org/ILocalService/AddShopToZenrarenCloudResponse")]
        ShopInfoData AddShopToZenrarenCloud(ShopInfoData sourceshopInfo);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/AddShopToZenrarenCloud", ReplyAction="http://tempuri.org/ILocalService/AddShopToZenrarenCloudResponse")]
        System.IAsyncResult BeginAddShopToZenrarenCloud(ShopInfoData sourceshopInfo, System.AsyncCallback callback, object asyncState);
        
        ShopInfoData EndAddShopToZenrarenCloud(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/BingdingShopInfo", ReplyAction="http://tempuri.org/ILocalService/BingdingShopInfoResponse")]
        ShopInfoData BingdingShopInfo(string shopNo, string agentTelphone);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/BingdingShopInfo", ReplyAction="http://tempuri.org/ILocalService/BingdingShopInfoResponse")]
        System.IAsyncResult BeginBingdingShopInfo(string shopNo, string agentTelphone, System.AsyncCallback callback, object asyncState);
        
        ShopInfoData EndBingdingShopInfo(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/RemoveBingdingShop", ReplyAction="http://tempuri.org/ILocalService/RemoveBingdingShopResponse")]
        bool RemoveBingdingShop();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/RemoveBingdingShop", ReplyAction="http://tempuri.org/ILocalService/RemoveBingdingShopResponse")]
        System.IAsyncResult BeginRemoveBingdingShop(System.AsyncCallback callback, object asyncState);
        
        bool EndRemoveBingdingShop(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetTime", ReplyAction="http://tempuri.org/ILocalService/GetTimeResponse")]
        string GetTime();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetTime", ReplyAction="http://tempuri.org/ILocalService/GetTimeResponse")]
        System.IAsyncResult BeginGetTime(System.AsyncCallback callback, object asyncState);
        
        string EndGetTime(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetShopAgentInfo", ReplyAction="http://tempuri.org/ILocalService/GetShopAgentInfoResponse")]
        ZenrarenAgentInfo GetShopAgentInfo();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetShopAgentInfo", ReplyAction="http://tempuri.org/ILocalService/GetShopAgentInfoResponse")]
        System.IAsyncResult BeginGetShopAgentInfo(System.AsyncCallback callback, object asyncState);
        
        ZenrarenAgentInfo EndGetShopAgentInfo(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetShopInfo", ReplyAction="http://tempuri.org/ILocalService/GetShopInfoResponse")]
        void GetShopInfo();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetShopInfo", ReplyAction="http://tempuri.org/ILocalService/GetShopInfoResponse")]
        System.IAsyncResult BeginGetShopInfo(System.AsyncCallback callback, object asyncState);
        
        void EndGetShopInfo(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/StartCheckShopStatus", ReplyAction="http://tempuri.org/ILocalService/StartCheckShopStatusResponse")]
        void StartCheckShopStatus(string dogId);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/StartCheckShopStatus", ReplyAction="http://tempuri.org/ILocalService/StartCheckShopStatusResponse")]
        System.IAsyncResult BeginStartCheckShopStatus(string dogId, System.AsyncCallback callback, object asyncState);
        
        void EndStartCheckShopStatus(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/OpenTable", ReplyAction="http://tempuri.org/ILocalService/OpenTableResponse")]
        void OpenTable(string ddNo);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/OpenTable", ReplyAction="http://tempuri.org/ILocalService/OpenTableResponse")]
        System.IAsyncResult BeginOpenTable(string ddNo, System.AsyncCallback callback, object asyncState);
        
        void EndOpenTable(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetCurrentUserWork", ReplyAction="http://tempuri.org/ILocalService/GetCurrentUserWorkResponse")]
        System.Collections.Generic.Dictionary<int, ServerStaffWorkModel[]> GetCurrentUserWork();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetCurrentUserWork", ReplyAction="http://tempuri.org/ILocalService/GetCurrentUserWorkResponse")]
        System.IAsyncResult BeginGetCurrentUserWork(System.AsyncCallback callback, object asyncState);
        
        System.Collections.Generic.Dictionary<int, ServerStaffWorkModel[]> EndGetCurrentUserWork(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/StartCurrentUserWork", ReplyAction="http://tempuri.org/ILocalService/StartCurrentUserWorkResponse")]
        void StartCurrentUserWork();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/StartCurrentUserWork", ReplyAction="http://tempuri.org/ILocalService/StartCurrentUserWorkResponse")]
        System.IAsyncResult BeginStartCurrentUserWork(System.AsyncCallback callback, object asyncState);
        
        void EndStartCurrentUserWork(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetServerWordUserSort", ReplyAction="http://tempuri.org/ILocalService/GetServerWordUserSortResponse")]
        ServerStaffWorkModel[] GetServerWordUserSort(int i_server_pk);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetServerWordUserSort", ReplyAction="http://tempuri.org/ILocalService/GetServerWordUserSortResponse")]
        System.IAsyncResult BeginGetServerWordUserSort(int i_server_pk, System.AsyncCallback callback, object asyncState);
        
        ServerStaffWorkModel[] EndGetServerWordUserSort(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetNextWordUser", ReplyAction="http://tempuri.org/ILocalService/GetNextWordUserResponse")]
        ServerStaffWorkModel GetNextWordUser(int i_server_pk);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetNextWordUser", ReplyAction="http://tempuri.org/ILocalService/GetNextWordUserResponse")]
        System.IAsyncResult BeginGetNextWordUser(int i_server_pk, System.AsyncCallback callback, object asyncState);
        
        ServerStaffWorkModel EndGetNextWordUser(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/SetWordUserBell", ReplyAction="http://tempuri.org/ILocalService/SetWordUserBellResponse")]
        void SetWordUserBell(ERowClock eRowClock, int staff_pk, int i_server_pk, bool isChooseClock);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/SetWordUserBell", ReplyAction="http://tempuri.org/ILocalService/SetWordUserBellResponse")]
        System.IAsyncResult BeginSetWordUserBell(ERowClock eRowClock, int staff_pk, int i_server_pk, bool isChooseClock, System.AsyncCallback callback, object asyncState);
        
        void EndSetWordUserBell(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/ResetWordUserBell", ReplyAction="http://tempuri.org/ILocalService/ResetWordUserBellResponse")]
        bool ResetWordUserBell(int i_server_pk, int staff_pk, int index);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/ResetWordUserBell", ReplyAction="http://tempuri.org/ILocalService/ResetWordUserBellResponse")]
        System.IAsyncResult BeginResetWordUserBell(int i_server_pk, int staff_pk, int index, System.AsyncCallback callback, object asyncState);
        
        bool EndResetWordUserBell(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/AdjustmentWordUserQueue", ReplyAction="http://tempuri.org/ILocalService/AdjustmentWordUserQueueResponse")]
        bool AdjustmentWordUserQueue(int i_server_pk, int staff_pk, bool upperQueue);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/AdjustmentWordUserQueue", ReplyAction="http://tempuri.org/ILocalService/AdjustmentWordUserQueueResponse")]
        System.IAsyncResult BeginAdjustmentWordUserQueue(int i_server_pk, int staff_pk, bool upperQueue, System.AsyncCallback callback, object asyncState);
        
        bool EndAdjustmentWordUserQueue(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/InstallBellDevice", ReplyAction="http://tempuri.org/ILocalService/InstallBellDeviceResponse")]
        bool InstallBellDevice();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/InstallBellDevice", ReplyAction="http://tempuri.org/ILocalService/InstallBellDeviceResponse")]
        System.IAsyncResult BeginInstallBellDevice(System.AsyncCallback callback, object asyncState);
        
        bool EndInstallBellDevice(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/UnInstallBellDevice", ReplyAction="http://tempuri.org/ILocalService/UnInstallBellDeviceResponse")]
        bool UnInstallBellDevice();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/UnInstallBellDevice", ReplyAction="http://tempuri.org/ILocalService/UnInstallBellDeviceResponse")]
        System.IAsyncResult BeginUnInstallBellDevice(System.AsyncCallback callback, object asyncState);
        
        bool EndUnInstallBellDevice(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/ConnectionBellDevice", ReplyAction="http://tempuri.org/ILocalService/ConnectionBellDeviceResponse")]
        bool ConnectionBellDevice(string ipAddress);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/ConnectionBellDevice", ReplyAction="http://tempuri.org/ILocalService/ConnectionBellDeviceResponse")]
        System.IAsyncResult BeginConnectionBellDevice(string ipAddress, System.AsyncCallback callback, object asyncState);
        
        bool EndConnectionBellDevice(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/DownloadData", ReplyAction="http://tempuri.org/ILocalService/DownloadDataResponse")]
        void DownloadData(int dateType, string[] deviceNos);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/DownloadData", ReplyAction="http://tempuri.org/ILocalService/DownloadDataResponse")]
        System.IAsyncResult BeginDownloadData(int dateType, string[] deviceNos, System.AsyncCallback callback, object asyncState);
        
        void EndDownloadData(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/DownWelcom", ReplyAction="http://tempuri.org/ILocalService/DownWelcomResponse")]
        void DownWelcom(string[] deviceNos);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/DownWelcom", ReplyAction="http://tempuri.org/ILocalService/DownWelcomResponse")]
        System.IAsyncResult BeginDownWelcom(string[] deviceNos, System.AsyncCallback callback, object asyncState);
        
        void EndDownWelcom(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/DownRecommend", ReplyAction="http://tempuri.org/ILocalService/DownRecommendResponse")]
        void DownRecommend(string[] deviceNos);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/DownRecommend", ReplyAction="http://tempuri.org/ILocalService/DownRecommendResponse")]
        System.IAsyncResult BeginDownRecommend(string[] deviceNos, System.AsyncCallback callback, object asyncState);
        
        void EndDownRecommend(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/SendText", ReplyAction="http://tempuri.org/ILocalService/SendTextResponse")]
        bool SendText(string deviceNo, string content);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/SendText", ReplyAction="http://tempuri.org/ILocalService/SendTextResponse")]
        System.IAsyncResult BeginSendText(string deviceNo, string content, System.AsyncCallback callback, object asyncState);
        
        bool EndSendText(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/SendSound", ReplyAction="http://tempuri.org/ILocalService/SendSoundResponse")]
        bool SendSound(string deviceNo, string content);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/SendSound", ReplyAction="http://tempuri.org/ILocalService/SendSoundResponse")]
        System.IAsyncResult BeginSendSound(string deviceNo, string content, System.AsyncCallback callback, object asyncState);
        
        bool EndSendSound(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetBellDrviceDataDownloadRes", ReplyAction="http://tempuri.org/ILocalService/GetBellDrviceDataDownloadResResponse")]
        BellDrviceDataRetrunModel GetBellDrviceDataDownloadRes();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetBellDrviceDataDownloadRes", ReplyAction="http://tempuri.org/ILocalService/GetBellDrviceDataDownloadResResponse")]
        System.IAsyncResult BeginGetBellDrviceDataDownloadRes(System.AsyncCallback callback, object asyncState);
        
        BellDrviceDataRetrunModel EndGetBellDrviceDataDownloadRes(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/UpdateBellDeviceList", ReplyAction="http://tempuri.org/ILocalService/UpdateBellDeviceListResponse")]
        void UpdateBellDeviceList();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/UpdateBellDeviceList", ReplyAction="http://tempuri.org/ILocalService/UpdateBellDeviceListResponse")]
        System.IAsyncResult BeginUpdateBellDeviceList(System.AsyncCallback callback, object asyncState);
        
        void EndUpdateBellDeviceList(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetSvrClientVersion", ReplyAction="http://tempuri.org/ILocalService/GetSvrClientVersionResponse")]
        string GetSvrClientVersion();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetSvrClientVersion", ReplyAction="http://tempuri.org/ILocalService/GetSvrClientVersionResponse")]
        System.IAsyncResult BeginGetSvrClientVersion(System.AsyncCallback callback, object asyncState);
        
        string EndGetSvrClientVersion(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/TransferFileByte", ReplyAction="http://tempuri.org/ILocalService/TransferFileByteResponse")]
        byte[] TransferFileByte(out long length, long position);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/TransferFileByte", ReplyAction="http://tempuri.org/ILocalService/TransferFileByteResponse")]
        System.IAsyncResult BeginTransferFileByte(long position, System.AsyncCallback callback, object asyncState);
        
        byte[] EndTransferFileByte(out long length, System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/NoticeSiteOperate", ReplyAction="http://tempuri.org/ILocalService/NoticeSiteOperateResponse")]
        QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus NoticeSiteOperate(QuaviNex.ZenrarenMemLocalServiceProxy.SiteBillStateModel siteBillState);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/NoticeSiteOperate", ReplyAction="http://tempuri.org/ILocalService/NoticeSiteOperateResponse")]
        System.IAsyncResult BeginNoticeSiteOperate(QuaviNex.ZenrarenMemLocalServiceProxy.SiteBillStateModel siteBillState, System.AsyncCallback callback, object asyncState);
        
        QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus EndNoticeSiteOperate(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/DeleteSiteBill", ReplyAction="http://tempuri.org/ILocalService/DeleteSiteBillResponse")]
        void DeleteSiteBill(string mac);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/DeleteSiteBill", ReplyAction="http://tempuri.org/ILocalService/DeleteSiteBillResponse")]
        System.IAsyncResult BeginDeleteSiteBill(string mac, System.AsyncCallback callback, object asyncState);
        
        void EndDeleteSiteBill(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetSiteBills", ReplyAction="http://tempuri.org/ILocalService/GetSiteBillsResponse")]
        QuaviNex.ZenrarenMemLocalServiceProxy.SiteBillStateModel[] GetSiteBills();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetSiteBills", ReplyAction="http://tempuri.org/ILocalService/GetSiteBillsResponse")]
        System.IAsyncResult BeginGetSiteBills(System.AsyncCallback callback, object asyncState);
        
        QuaviNex.ZenrarenMemLocalServiceProxy.SiteBillStateModel[] EndGetSiteBills(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/LockMember", ReplyAction="http://tempuri.org/ILocalService/LockMemberResponse")]
        void LockMember(QuaviNex.ZenrarenMemLocalServiceProxy.SiteMemberModel siteMemberModel);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/LockMember", ReplyAction="http://tempuri.org/ILocalService/LockMemberResponse")]
        System.IAsyncResult BeginLockMember(QuaviNex.ZenrarenMemLocalServiceProxy.SiteMemberModel siteMemberModel, System.AsyncCallback callback, object asyncState);
        
        void EndLockMember(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/UnlockMember", ReplyAction="http://tempuri.org/ILocalService/UnlockMemberResponse")]
        void UnlockMember(string siteMac);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/UnlockMember", ReplyAction="http://tempuri.org/ILocalService/UnlockMemberResponse")]
        System.IAsyncResult BeginUnlockMember(string siteMac, System.AsyncCallback callback, object asyncState);
        
        void EndUnlockMember(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetSiteMemberStatus", ReplyAction="http://tempuri.org/ILocalService/GetSiteMemberStatusResponse")]
        QuaviNex.ZenrarenMemLocalServiceProxy.SiteMemberModel GetSiteMemberStatus(string memNo);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetSiteMemberStatus", ReplyAction="http://tempuri.org/ILocalService/GetSiteMemberStatusResponse")]
        System.IAsyncResult BeginGetSiteMemberStatus(string memNo, System.AsyncCallback callback, object asyncState);
        
        QuaviNex.ZenrarenMemLocalServiceProxy.SiteMemberModel EndGetSiteMemberStatus(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetServerDateTime", ReplyAction="http://tempuri.org/ILocalService/GetServerDateTimeResponse")]
        System.DateTime GetServerDateTime();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/GetServerDateTime", ReplyAction="http://tempuri.org/ILocalService/GetServerDateTimeResponse")]
        System.IAsyncResult BeginGetServerDateTime(System.AsyncCallback callback, object asyncState);
        
        System.DateTime EndGetServerDateTime(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/InitAccessGate", ReplyAction="http://tempuri.org/ILocalService/InitAccessGateResponse")]
        void InitAccessGate();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/InitAccessGate", ReplyAction="http://tempuri.org/ILocalService/InitAccessGateResponse")]
        System.IAsyncResult BeginInitAccessGate(System.AsyncCallback callback, object asyncState);
        
        void EndInitAccessGate(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/OpenOnlineBox", ReplyAction="http://tempuri.org/ILocalService/OpenOnlineBoxResponse")]
        void OpenOnlineBox(string handNo);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/ILocalService/OpenOnlineBox", ReplyAction="http://tempuri.org/ILocalService/OpenOnlineBoxResponse")]
        System.IAsyncResult BeginOpenOnlineBox(string handNo, System.AsyncCallback callback, object asyncState);
        
        void EndOpenOnlineBox(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/upDataEmpInfo", ReplyAction="http://tempuri.org/ILocalService/upDataEmpInfoResponse")]
        void upDataEmpInfo(int staffPk);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/SendBZQSoundRemind", ReplyAction="http://tempuri.org/ILocalService/SendBZQSoundRemindResponse")]
        void SendBZQSoundRemind(object bzqInfo, string content);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/OperateLampControl", ReplyAction="http://tempuri.org/ILocalService/OperateLampControlResponse")]
        void OperateLampControl(string moduleNumber, string switchNo, bool isOpenLight, string reserved1, string reserved2);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ILocalServiceChannel : QuaviNex.ZenrarenMemLocalServiceProxy.ILocalService, System.ServiceModel.IClientChannel {
    }
}
