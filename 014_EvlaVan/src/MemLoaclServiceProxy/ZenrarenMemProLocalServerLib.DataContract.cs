namespace EvlaVan.MemLoaclServiceProxy {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LicenseData", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract" +
        "")]
    [System.SerializableAttribute()]
    public class LicenseData : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasOpenBoosAssistantField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LicenseInfoField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EvlaVan.MemLoaclServiceProxy.ELicenseStatus LicenseStatusField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EvlaVan.MemLoaclServiceProxy.RegShopInfo SoftRegInfoField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EvlaVan.MemLoaclServiceProxy.ESoftRegisterState SoftVersionField;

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
        public bool HasOpenBoosAssistant {
            get {
                return this.HasOpenBoosAssistantField;
            }
            set {
                if ((this.HasOpenBoosAssistantField.Equals(value) != true)) {
                    this.HasOpenBoosAssistantField = value;
                    this.RaisePropertyChanged("HasOpenBoosAssistant");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LicenseInfo {
            get {
                return this.LicenseInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.LicenseInfoField, value) != true)) {
                    this.LicenseInfoField = value;
                    this.RaisePropertyChanged("LicenseInfo");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public EvlaVan.MemLoaclServiceProxy.ELicenseStatus LicenseStatus {
            get {
                return this.LicenseStatusField;
            }
            set {
                if ((this.LicenseStatusField.Equals(value) != true)) {
                    this.LicenseStatusField = value;
                    this.RaisePropertyChanged("LicenseStatus");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public EvlaVan.MemLoaclServiceProxy.RegShopInfo SoftRegInfo {
            get {
                return this.SoftRegInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.SoftRegInfoField, value) != true)) {
                    this.SoftRegInfoField = value;
                    this.RaisePropertyChanged("SoftRegInfo");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public EvlaVan.MemLoaclServiceProxy.ESoftRegisterState SoftVersion {
            get {
                return this.SoftVersionField;
            }
            set {
                if ((this.SoftVersionField.Equals(value) != true)) {
                    this.SoftVersionField = value;
                    this.RaisePropertyChanged("SoftVersion");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
namespace EvlaVan.MemLoaclServiceProxy {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RegShopInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract" +
        "")]
    [System.SerializableAttribute()]
    public class RegShopInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RegDaysField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RegStyleField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SiteCountField;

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
        public string RegDays {
            get {
                return this.RegDaysField;
            }
            set {
                if ((object.ReferenceEquals(this.RegDaysField, value) != true)) {
                    this.RegDaysField = value;
                    this.RaisePropertyChanged("RegDays");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RegStyle {
            get {
                return this.RegStyleField;
            }
            set {
                if ((this.RegStyleField.Equals(value) != true)) {
                    this.RegStyleField = value;
                    this.RaisePropertyChanged("RegStyle");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SiteCount {
            get {
                return this.SiteCountField;
            }
            set {
                if ((this.SiteCountField.Equals(value) != true)) {
                    this.SiteCountField = value;
                    this.RaisePropertyChanged("SiteCount");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
namespace EvlaVan.MemLoaclServiceProxy {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ShopInfoData", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract" +
        "")]
    [System.SerializableAttribute()]
    public class ShopInfoData : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AccountCodeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int BindingStatusField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EvlaVan.MemLoaclServiceProxy.ESoftRegisterState ESoftRegisterField;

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
        public EvlaVan.MemLoaclServiceProxy.ESoftRegisterState ESoftRegister {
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

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
namespace EvlaVan.MemLoaclServiceProxy {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ZenrarenAgentInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract" +
        "")]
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

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
namespace EvlaVan.MemLoaclServiceProxy {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServerStaffWorkModel", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract" +
        "")]
    [System.SerializableAttribute()]
    public class ServerStaffWorkModel : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal ClockCountField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ClockIndexField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IndexCountField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsVerificationClockInField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ServerIndexField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EvlaVan.MemLoaclServiceProxy.EStaffWorkStatus StaffStausField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string current_serverField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EvlaVan.MemLoaclServiceProxy.ETechnicianGender staff_genderField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string staff_nameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string staff_noField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int staff_pkField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string work_remakField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string work_statusField;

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
        public decimal ClockCount {
            get {
                return this.ClockCountField;
            }
            set {
                if ((this.ClockCountField.Equals(value) != true)) {
                    this.ClockCountField = value;
                    this.RaisePropertyChanged("ClockCount");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ClockIndex {
            get {
                return this.ClockIndexField;
            }
            set {
                if ((this.ClockIndexField.Equals(value) != true)) {
                    this.ClockIndexField = value;
                    this.RaisePropertyChanged("ClockIndex");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IndexCount {
            get {
                return this.IndexCountField;
            }
            set {
                if ((this.IndexCountField.Equals(value) != true)) {
                    this.IndexCountField = value;
                    this.RaisePropertyChanged("IndexCount");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsVerificationClockIn {
            get {
                return this.IsVerificationClockInField;
            }
            set {
                if ((this.IsVerificationClockInField.Equals(value) != true)) {
                    this.IsVerificationClockInField = value;
                    this.RaisePropertyChanged("IsVerificationClockIn");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ServerIndex {
            get {
                return this.ServerIndexField;
            }
            set {
                if ((this.ServerIndexField.Equals(value) != true)) {
                    this.ServerIndexField = value;
                    this.RaisePropertyChanged("ServerIndex");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public EvlaVan.MemLoaclServiceProxy.EStaffWorkStatus StaffStaus {
            get {
                return this.StaffStausField;
            }
            set {
                if ((this.StaffStausField.Equals(value) != true)) {
                    this.StaffStausField = value;
                    this.RaisePropertyChanged("StaffStaus");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string current_server {
            get {
                return this.current_serverField;
            }
            set {
                if ((object.ReferenceEquals(this.current_serverField, value) != true)) {
                    this.current_serverField = value;
                    this.RaisePropertyChanged("current_server");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public EvlaVan.MemLoaclServiceProxy.ETechnicianGender staff_gender {
            get {
                return this.staff_genderField;
            }
            set {
                if ((this.staff_genderField.Equals(value) != true)) {
                    this.staff_genderField = value;
                    this.RaisePropertyChanged("staff_gender");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string staff_name {
            get {
                return this.staff_nameField;
            }
            set {
                if ((object.ReferenceEquals(this.staff_nameField, value) != true)) {
                    this.staff_nameField = value;
                    this.RaisePropertyChanged("staff_name");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string staff_no {
            get {
                return this.staff_noField;
            }
            set {
                if ((object.ReferenceEquals(this.staff_noField, value) != true)) {
                    this.staff_noField = value;
                    this.RaisePropertyChanged("staff_no");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int staff_pk {
            get {
                return this.staff_pkField;
            }
            set {
                if ((this.staff_pkField.Equals(value) != true)) {
                    this.staff_pkField = value;
                    this.RaisePropertyChanged("staff_pk");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string work_remak {
            get {
                return this.work_remakField;
            }
            set {
                if ((object.ReferenceEquals(this.work_remakField, value) != true)) {
                    this.work_remakField = value;
                    this.RaisePropertyChanged("work_remak");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string work_status {
            get {
                return this.work_statusField;
            }
            set {
                if ((object.ReferenceEquals(this.work_statusField, value) != true)) {
                    this.work_statusField = value;
                    this.RaisePropertyChanged("work_status");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
namespace EvlaVan.MemLoaclServiceProxy {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BellDrviceDataRetrunModel", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract" +
        "")]
    [System.SerializableAttribute()]
    public class BellDrviceDataRetrunModel : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {

        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DownloadCompletedField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DownloadContentField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal DownloadProcessField;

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
        public bool DownloadCompleted {
            get {
                return this.DownloadCompletedField;
            }
            set {
                if ((this.DownloadCompletedField.Equals(value) != true)) {
                    this.DownloadCompletedField = value;
                    this.RaisePropertyChanged("DownloadCompleted");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DownloadContent {
            get {
                return this.DownloadContentField;
            }
            set {
                if ((object.ReferenceEquals(this.DownloadContentField, value) != true)) {
                    this.DownloadContentField = value;
                    this.RaisePropertyChanged("DownloadContent");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal DownloadProcess {
            get {
                return this.DownloadProcessField;
            }
            set {
                if ((this.DownloadProcessField.Equals(value) != true)) {
                    this.DownloadProcessField = value;
                    this.RaisePropertyChanged("DownloadProcess");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
