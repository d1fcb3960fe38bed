namespace QuaviNex.ZenrarenMemLocalServiceProxy {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EBillStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract" + "")]
    public enum EBillStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoneBill = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PlaceOrder = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CheckoutBill = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ELicenseStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract" + "")]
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
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Deactivated = 9,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EMemberStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract" + "")]
    public enum EMemberStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CheckOut = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Recharge = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ChargeTimes = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RedRecharge = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AntiSettlement = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 6,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ERowClock", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract" + "")]
    public enum ERowClock : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpperBell = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DownBell = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReturnBackBell = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ChangeBell = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EStaffWorkStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract" + "")]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ETaskState", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract" + "")]
    public enum ETaskState : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PLAY = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        STOP = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PAUSE = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RESUME = 3,
    }
}
