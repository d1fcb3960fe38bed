namespace QuaviNex.ZenrarenMemLocalServiceProxy {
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
        private string BoosAssistantStatusField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasOpenBoosAssistantField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LicenseInfoField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus LicenseStatusField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private QuaviNex.ZenrarenMemLocalServiceProxy.RegShopInfo SoftRegInfoField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private QuaviNex.ZenrarenMemLocalServiceProxy.ESoftRegisterState SoftVersionField;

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
        public string BoosAssistantStatus {
            get {
                return this.BoosAssistantStatusField;
            }
            set {
                if ((object.ReferenceEquals(this.BoosAssistantStatusField, value) != true)) {
                    this.BoosAssistantStatusField = value;
                    this.RaisePropertyChanged("BoosAssistantStatus");
                }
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
        public QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus LicenseStatus {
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
        public QuaviNex.ZenrarenMemLocalServiceProxy.RegShopInfo SoftRegInfo {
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
        public QuaviNex.ZenrarenMemLocalServiceProxy.ESoftRegisterState SoftVersion {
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
namespace QuaviNex.ZenrarenMemLocalServiceProxy {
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
