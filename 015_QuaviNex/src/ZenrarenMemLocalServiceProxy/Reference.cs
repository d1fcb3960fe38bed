namespace QuaviNex.ZenrarenMemLocalServiceProxy {
    using System.Runtime.Serialization;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ShopInfoData", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract")]
    [System.SerializableAttribute()]
    public class ShopInfoData : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AccountCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int BindingStatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ESoftRegisterState ESoftRegisterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EnterpriseIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HardwareIsMatchField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LicenseJsonStrField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ResErrorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShopAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShopAreaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShopCityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShopCountyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShopFeastCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShopIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ShopModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShopNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShopProvinceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShopTelphoneField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AccountCode {
            get {
                return this.AccountCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.AccountCodeField, value) != true)) {
                    this.AccountCodeField = value;
                    this.RaisePropertyChanged("AccountCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BindingStatus {
            get {
                return this.BindingStatusField;
            }
            set {
                if ((this.BindingStatusField.Equals(value) != true)) {
                    this.BindingStatusField = value;
                    this.RaisePropertyChanged("BindingStatus");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ESoftRegisterState ESoftRegister {
            get {
                return this.ESoftRegisterField;
            }
            set {
                if ((this.ESoftRegisterField.Equals(value) != true)) {
                    this.ESoftRegisterField = value;
                    this.RaisePropertyChanged("ESoftRegister");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EnterpriseId {
            get {
                return this.EnterpriseIdField;
            }
            set {
                if ((object.ReferenceEquals(this.EnterpriseIdField, value) != true)) {
                    this.EnterpriseIdField = value;
                    this.RaisePropertyChanged("EnterpriseId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HardwareIsMatch {
            get {
                return this.HardwareIsMatchField;
            }
            set {
                if ((this.HardwareIsMatchField.Equals(value) != true)) {
                    this.HardwareIsMatchField = value;
                    this.RaisePropertyChanged("HardwareIsMatch");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LicenseJsonStr {
            get {
                return this.LicenseJsonStrField;
            }
            set {
                if ((object.ReferenceEquals(this.LicenseJsonStrField, value) != true)) {
                    this.LicenseJsonStrField = value;
                    this.RaisePropertyChanged("LicenseJsonStr");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ResError {
            get {
                return this.ResErrorField;
            }
            set {
                if ((object.ReferenceEquals(this.ResErrorField, value) != true)) {
                    this.ResErrorField = value;
                    this.RaisePropertyChanged("ResError");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShopAddress {
            get {
                return this.ShopAddressField;
            }
            set {
                if ((object.ReferenceEquals(this.ShopAddressField, value) != true)) {
                    this.ShopAddressField = value;
                    this.RaisePropertyChanged("ShopAddress");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShopArea {
            get {
                return this.ShopAreaField;
            }
            set {
                if ((object.ReferenceEquals(this.ShopAreaField, value) != true)) {
                    this.ShopAreaField = value;
                    this.RaisePropertyChanged("ShopArea");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShopCity {
            get {
                return this.ShopCityField;
            }
            set {
                if ((object.ReferenceEquals(this.ShopCityField, value) != true)) {
                    this.ShopCityField = value;
                    this.RaisePropertyChanged("ShopCity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShopCounty {
            get {
                return this.ShopCountyField;
            }
            set {
                if ((object.ReferenceEquals(this.ShopCountyField, value) != true)) {
                    this.ShopCountyField = value;
                    this.RaisePropertyChanged("ShopCounty");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShopFeastCode {
            get {
                return this.ShopFeastCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.ShopFeastCodeField, value) != true)) {
                    this.ShopFeastCodeField = value;
                    this.RaisePropertyChanged("ShopFeastCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShopId {
            get {
                return this.ShopIdField;
            }
            set {
                if ((object.ReferenceEquals(this.ShopIdField, value) != true)) {
                    this.ShopIdField = value;
                    this.RaisePropertyChanged("ShopId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ShopMode {
            get {
                return this.ShopModeField;
            }
            set {
                if ((this.ShopModeField.Equals(value) != true)) {
                    this.ShopModeField = value;
                    this.RaisePropertyChanged("ShopMode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShopName {
            get {
                return this.ShopNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ShopNameField, value) != true)) {
                    this.ShopNameField = value;
                    this.RaisePropertyChanged("ShopName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShopProvince {
            get {
                return this.ShopProvinceField;
            }
            set {
                if ((object.ReferenceEquals(this.ShopProvinceField, value) != true)) {
                    this.ShopProvinceField = value;
                    this.RaisePropertyChanged("ShopProvince");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShopTelphone {
            get {
                return this.ShopTelphoneField;
            }
            set {
                if ((object.ReferenceEquals(this.ShopTelphoneField, value) != true)) {
                    this.ShopTelphoneField = value;
                    this.RaisePropertyChanged("ShopTelphone");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ZenrarenAgentInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract")]
    [System.SerializableAttribute()]
    public class ZenrarenAgentInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AgentCompanyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AgentNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AgentTelphoneField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AgentCompany {
            get {
                return this.AgentCompanyField;
            }
            set {
                if ((object.ReferenceEquals(this.AgentCompanyField, value) != true)) {
                    this.AgentCompanyField = value;
                    this.RaisePropertyChanged("AgentCompany");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AgentName {
            get {
                return this.AgentNameField;
            }
            set {
                if ((object.ReferenceEquals(this.AgentNameField, value) != true)) {
                    this.AgentNameField = value;
                    this.RaisePropertyChanged("AgentName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AgentTelphone {
            get {
                return this.AgentTelphoneField;
            }
            set {
                if ((object.ReferenceEquals(this.AgentTelphoneField, value) != true)) {
                    this.AgentTelphoneField = value;
                    this.RaisePropertyChanged("AgentTelphone");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
