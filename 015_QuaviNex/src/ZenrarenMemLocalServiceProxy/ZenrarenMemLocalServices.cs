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
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CheckouOver = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Closed = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CommitOrder = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConsumptionOnHold = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Editing = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FinishTodCheckout = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FrontDeskOperation = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PaySuccess = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StillBilling = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Successful = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnlockToConsume = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        sync = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        单据冻结 = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        预存成功 = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BILL_OPERATING = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BILL_UNKNOW = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        他人修改 = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        修改 = 20,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EMemCardType", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract" + "")]
    public enum EMemCardType : int {
        
        // mem_data.i_card_type 的会员卡种类；本版本的会员资料不写这一种类，取值与已使用的种类互不相同
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnlyMem = 101,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EKALX_SD = 102,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        计时卡 = 103,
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
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DJ使用 = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LockBills = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MemberOnUse = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MemberOperation = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnAvailable = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ethecheckout = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        全局最新消费 = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        冻结 = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        结算 = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MemberStatus_MemEdit = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MemberStatus_Check = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MemberStatus_ExpenseInput = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MemberStatus_Jie1Zhang1KaiShouHuan = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MemberStatus_KaiShouHuan = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MemberStatus_MemDianCan = 21,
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
