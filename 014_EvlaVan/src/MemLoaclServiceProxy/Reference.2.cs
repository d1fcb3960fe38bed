namespace EvlaVan.MemLoaclServiceProxy {
    using System.Runtime.Serialization;
    using System;
    
    
    /// <summary>
    /// <para>
    /// 授权状态
    /// </para>
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ELicenseStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract"
        )]
    public enum ELicenseStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Expired = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Exceptioned = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SiteOver = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TrialOut = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Invalid = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Normal = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HardwareInvalid = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WaitForActive = 8,
    }

    /// <summary>
    /// 包间激励钟类型(类型：0 上钟, 1 下钟, 2 返钟, 3 换钟)
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ERowClock", Namespace = "http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract")]
    public enum ERowClock : int
    {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpperBell = 0,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        DownBell = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReturnBackBell = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ChangeBell = 3,
    }

    /// <summary>
    /// <para>
    /// 软件授权状态
    /// </para>
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ESoftRegisterState", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract"
        )]
    public enum ESoftRegisterState : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GenuineVersion = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TrialVersion = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidVersion = 2,
    }
    
    /// <summary>
    /// <para>
    /// 员工工作状态
    /// </para>
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EStaffWorkStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract"
        )]
    public enum EStaffWorkStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Normal = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Locked = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Busy = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OffWork = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rest = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vacation = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotWork = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Resign = 8,
    }
    
    /// <summary>
    /// <para>
    /// 技师性别
    /// </para>
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ETechnicianGender", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract"
        )]
    public enum ETechnicianGender : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Male = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Female = 2,
    }
}


namespace EvlaVan.MemLoaclServiceProxy {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MemLoaclServiceProxy.ILocalService")]
    public interface ILocalService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetLicense", ReplyAction="http://tempuri.org/ILocalService/GetLicenseResponse")]
        LicenseData GetLicense(ClientStation station);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/ClearAllStation", ReplyAction="http://tempuri.org/ILocalService/ClearAllStationResponse")]
        void ClearAllStation();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/LoginServer", ReplyAction="http://tempuri.org/ILocalService/LoginServerResponse")]
        LicenseData LoginServer(ClientStation station);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/LogoutServer", ReplyAction="http://tempuri.org/ILocalService/LogoutServerResponse")]
        void LogoutServer(ClientStation station);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/KeepLiveToServer", ReplyAction="http://tempuri.org/ILocalService/KeepLiveToServerResponse")]
        bool KeepLiveToServer(string mac_address);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/AddShopToZenrarenCloud", ReplyAction="http://tempuri.org/ILocalService/AddShopToZenrarenCloudResponse")]
        ShopInfoData AddShopToZenrarenCloud(ShopInfoData sourceshopInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/BingdingShopInfo", ReplyAction="http://tempuri.org/ILocalService/BingdingShopInfoResponse")]
        ShopInfoData BingdingShopInfo(string shopNo, string agentTelphone);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/RemoveBingdingShop", ReplyAction="http://tempuri.org/ILocalService/RemoveBingdingShopResponse")]
        bool RemoveBingdingShop();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetTime", ReplyAction="http://tempuri.org/ILocalService/GetTimeResponse")]
        string GetTime();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetShopAgentInfo", ReplyAction="http://tempuri.org/ILocalService/GetShopAgentInfoResponse")]
        ZenrarenAgentInfo GetShopAgentInfo();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/StartCheckShopStatus", ReplyAction="http://tempuri.org/ILocalService/StartCheckShopStatusResponse")]
        void StartCheckShopStatus(string dogId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/OpenTable", ReplyAction="http://tempuri.org/ILocalService/OpenTableResponse")]
        void OpenTable(string ddNo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetCurrentUserWork", ReplyAction="http://tempuri.org/ILocalService/GetCurrentUserWorkResponse")]
        System.Collections.Generic.Dictionary<int, ServerStaffWorkModel[]> GetCurrentUserWork();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/StartCurrentUserWork", ReplyAction="http://tempuri.org/ILocalService/StartCurrentUserWorkResponse")]
        void StartCurrentUserWork();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetServerWordUserSort", ReplyAction="http://tempuri.org/ILocalService/GetServerWordUserSortResponse")]
        ServerStaffWorkModel[] GetServerWordUserSort(int i_server_pk);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetNextWordUser", ReplyAction="http://tempuri.org/ILocalService/GetNextWordUserResponse")]
        ServerStaffWorkModel GetNextWordUser(int i_server_pk);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/SetWordUserBell", ReplyAction="http://tempuri.org/ILocalService/SetWordUserBellResponse")]
        void SetWordUserBell(ERowClock eRowClock, int staff_pk, int i_server_pk, bool isChooseClock);
        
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
        BellDrviceDataRetrunModel GetBellDrviceDataDownloadRes();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/UpdateBellDeviceList", ReplyAction="http://tempuri.org/ILocalService/UpdateBellDeviceListResponse")]
        void UpdateBellDeviceList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/GetSvrClientVersion", ReplyAction="http://tempuri.org/ILocalService/GetSvrClientVersionResponse")]
        string GetSvrClientVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILocalService/TransferFileByte", ReplyAction="http://tempuri.org/ILocalService/TransferFileByteResponse")]
        byte[] TransferFileByte(out long length, long position);
    }
}
