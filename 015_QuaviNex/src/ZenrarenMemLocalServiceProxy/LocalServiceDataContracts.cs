// Data contracts of the local service that the LocalServiceClient operations take or return
// (audio devices, site member locks, server disk information, access gates), with the members
// their callers read and write.
namespace QuaviNex.ZenrarenMemLocalServiceProxy {
    using System.Runtime.Serialization;
    
    
    [DataContract(Name="EPlayType", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract")]
    public enum EPlayType : int {
        
        [EnumMember()]
        AuidoText = 0,
        
        [EnumMember()]
        AuidoMp3File = 1,
        
        [EnumMember()]
        ImmediatePlay = 2,
    }
    
    [DataContract(Name="AudioDevice", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract")]
    public class AudioDevice {
        
        [DataMember()]
        public string DeviceName { get; set; }
        
        [DataMember()]
        public string DevicePwd { get; set; }
        
        [DataMember()]
        public string DeviceIP { get; set; }
        
        [DataMember()]
        public string DeviceCallNo { get; set; }
    }
    
    [DataContract(Name="AudioDeviceTask", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract")]
    public class AudioDeviceTask : AudioDevice {
        
        [DataMember()]
        public int DeviceVolume { get; set; }
        
        [DataMember()]
        public EPlayType PlayType { get; set; }
        
        [DataMember()]
        public ETaskState TaskState { get; set; }
        
        [DataMember()]
        public string PlayContent { get; set; }
    }
    
    [DataContract(Name="SiteMemberModel", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract")]
    public class SiteMemberModel {
        
        [DataMember()]
        public string MemberNo { get; set; }
        
        [DataMember()]
        public string MemberCardNo { get; set; }
        
        [DataMember()]
        public string SiteMemeberMac { get; set; }
        
        [DataMember()]
        public string SiteMemeberIP { get; set; }
        
        [DataMember()]
        public System.DateTime LockTime { get; set; }
        
        [DataMember()]
        public EMemberStatus SiteMemStatus { get; set; }
        
        [DataMember()]
        public string LockSiteNo { get; set; }
        
        [DataMember()]
        public string LockSiteName { get; set; }
    }
    
    [DataContract(Name="DiskInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract")]
    public class DiskInfo {
        
        [DataMember()]
        public bool IsServerDBDisk { get; set; }
        
        [DataMember()]
        public string ServerDBPath { get; set; }
        
        [DataMember()]
        public long DiskTotalSpace { get; set; }
        
        [DataMember()]
        public long DiskFreeSpace { get; set; }
    }
    
    [DataContract(Name="ServerInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract")]
    public class ServerInfo {
        
        [DataMember()]
        public System.Collections.Generic.List<DiskInfo> DiskInfoList { get; set; }
    }
    
    [DataContract(Name="TurnstileModel", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract")]
    public class TurnstileModel {
        
        [DataMember()]
        public string ControllSN { get; set; }
        
        [DataMember()]
        public int GateNum { get; set; }
        
        [DataMember()]
        public string RefreshTime { get; set; }
    }
}
