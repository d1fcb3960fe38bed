namespace QuaviNex.ZenrarenMemLocalServiceProxy {
    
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
}
