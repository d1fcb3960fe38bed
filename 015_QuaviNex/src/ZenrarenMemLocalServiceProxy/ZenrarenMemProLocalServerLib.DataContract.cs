namespace QuaviNex.ZenrarenMemLocalServiceProxy {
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
        private EStaffWorkStatus StaffStausField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string current_serverField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ETechnicianGender staff_genderField;
        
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
        
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::System.ComponentModel.PropertyChangedEventHandler propertyChangedField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.extensionDataField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ClockCount {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.ClockCountField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this.ClockCountField.Equals(value) != true)) {
                    this.ClockCountField = value;
                    this.RaisePropertyChanged("ClockCount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ClockIndex {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.ClockIndexField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this.ClockIndexField.Equals(value) != true)) {
                    this.ClockIndexField = value;
                    this.RaisePropertyChanged("ClockIndex");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IndexCount {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.IndexCountField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this.IndexCountField.Equals(value) != true)) {
                    this.IndexCountField = value;
                    this.RaisePropertyChanged("IndexCount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsVerificationClockIn {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.IsVerificationClockInField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this.IsVerificationClockInField.Equals(value) != true)) {
                    this.IsVerificationClockInField = value;
                    this.RaisePropertyChanged("IsVerificationClockIn");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ServerIndex {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.ServerIndexField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this.ServerIndexField.Equals(value) != true)) {
                    this.ServerIndexField = value;
                    this.RaisePropertyChanged("ServerIndex");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EStaffWorkStatus StaffStaus {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.StaffStausField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this.StaffStausField.Equals(value) != true)) {
                    this.StaffStausField = value;
                    this.RaisePropertyChanged("StaffStaus");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string current_server {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.current_serverField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((object.ReferenceEquals(this.current_serverField, value) != true)) {
                    this.current_serverField = value;
                    this.RaisePropertyChanged("current_server");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ETechnicianGender staff_gender {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.staff_genderField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this.staff_genderField.Equals(value) != true)) {
                    this.staff_genderField = value;
                    this.RaisePropertyChanged("staff_gender");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string staff_name {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.staff_nameField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((object.ReferenceEquals(this.staff_nameField, value) != true)) {
                    this.staff_nameField = value;
                    this.RaisePropertyChanged("staff_name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string staff_no {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.staff_noField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((object.ReferenceEquals(this.staff_noField, value) != true)) {
                    this.staff_noField = value;
                    this.RaisePropertyChanged("staff_no");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int staff_pk {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.staff_pkField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this.staff_pkField.Equals(value) != true)) {
                    this.staff_pkField = value;
                    this.RaisePropertyChanged("staff_pk");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string work_remak {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.work_remakField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((object.ReferenceEquals(this.work_remakField, value) != true)) {
                    this.work_remakField = value;
                    this.RaisePropertyChanged("work_remak");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string work_status {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.work_statusField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((object.ReferenceEquals(this.work_statusField, value) != true)) {
                    this.work_statusField = value;
                    this.RaisePropertyChanged("work_status");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add {
                System.ComponentModel.PropertyChangedEventHandler PropertyChanged = this.propertyChangedField;
                System.ComponentModel.PropertyChangedEventHandler PropertyChanged2;
                do {
                    PropertyChanged2 = PropertyChanged;
                    System.ComponentModel.PropertyChangedEventHandler PropertyChanged3 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(PropertyChanged2, value)));
                    PropertyChanged = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedField, PropertyChanged3, PropertyChanged2);
                }
                    while ((object.ReferenceEquals(PropertyChanged, PropertyChanged2) != true));
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove {
                System.ComponentModel.PropertyChangedEventHandler PropertyChanged = this.propertyChangedField;
                System.ComponentModel.PropertyChangedEventHandler PropertyChanged2;
                do {
                    PropertyChanged2 = PropertyChanged;
                    System.ComponentModel.PropertyChangedEventHandler PropertyChanged3 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(PropertyChanged2, value)));
                    PropertyChanged = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedField, PropertyChanged3, PropertyChanged2);
                }
                    while ((object.ReferenceEquals(PropertyChanged, PropertyChanged2) != true));
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler PropertyChanged = this.propertyChangedField;
            if ((PropertyChanged != null)) {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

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
        
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::System.ComponentModel.PropertyChangedEventHandler propertyChangedField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.extensionDataField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DownloadCompleted {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.DownloadCompletedField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this.DownloadCompletedField.Equals(value) != true)) {
                    this.DownloadCompletedField = value;
                    this.RaisePropertyChanged("DownloadCompleted");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DownloadContent {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.DownloadContentField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((object.ReferenceEquals(this.DownloadContentField, value) != true)) {
                    this.DownloadContentField = value;
                    this.RaisePropertyChanged("DownloadContent");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal DownloadProcess {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.DownloadProcessField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this.DownloadProcessField.Equals(value) != true)) {
                    this.DownloadProcessField = value;
                    this.RaisePropertyChanged("DownloadProcess");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add {
                System.ComponentModel.PropertyChangedEventHandler PropertyChanged = this.propertyChangedField;
                System.ComponentModel.PropertyChangedEventHandler PropertyChanged2;
                do {
                    PropertyChanged2 = PropertyChanged;
                    System.ComponentModel.PropertyChangedEventHandler PropertyChanged3 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(PropertyChanged2, value)));
                    PropertyChanged = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedField, PropertyChanged3, PropertyChanged2);
                }
                    while ((object.ReferenceEquals(PropertyChanged, PropertyChanged2) != true));
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove {
                System.ComponentModel.PropertyChangedEventHandler PropertyChanged = this.propertyChangedField;
                System.ComponentModel.PropertyChangedEventHandler PropertyChanged2;
                do {
                    PropertyChanged2 = PropertyChanged;
                    System.ComponentModel.PropertyChangedEventHandler PropertyChanged3 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(PropertyChanged2, value)));
                    PropertyChanged = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedField, PropertyChanged3, PropertyChanged2);
                }
                    while ((object.ReferenceEquals(PropertyChanged, PropertyChanged2) != true));
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler PropertyChanged = this.propertyChangedField;
            if ((PropertyChanged != null)) {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SiteBillStateModel", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract" +
        "")]
    [System.SerializableAttribute()]
    public class SiteBillStateModel : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SiteBillIPField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SiteBillMacField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SiteBillNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EBillStatus SiteBillStatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime SiteBillTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SiteCumputerNameField;
        
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::System.ComponentModel.PropertyChangedEventHandler propertyChangedField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.extensionDataField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SiteBillIP {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.SiteBillIPField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((object.ReferenceEquals(this.SiteBillIPField, value) != true)) {
                    this.SiteBillIPField = value;
                    this.RaisePropertyChanged("SiteBillIP");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SiteBillMac {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.SiteBillMacField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((object.ReferenceEquals(this.SiteBillMacField, value) != true)) {
                    this.SiteBillMacField = value;
                    this.RaisePropertyChanged("SiteBillMac");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SiteBillNo {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.SiteBillNoField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((object.ReferenceEquals(this.SiteBillNoField, value) != true)) {
                    this.SiteBillNoField = value;
                    this.RaisePropertyChanged("SiteBillNo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EBillStatus SiteBillStatus {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.SiteBillStatusField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this.SiteBillStatusField.Equals(value) != true)) {
                    this.SiteBillStatusField = value;
                    this.RaisePropertyChanged("SiteBillStatus");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime SiteBillTime {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.SiteBillTimeField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this.SiteBillTimeField.Equals(value) != true)) {
                    this.SiteBillTimeField = value;
                    this.RaisePropertyChanged("SiteBillTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SiteCumputerName {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.SiteCumputerNameField;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((object.ReferenceEquals(this.SiteCumputerNameField, value) != true)) {
                    this.SiteCumputerNameField = value;
                    this.RaisePropertyChanged("SiteCumputerName");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add {
                System.ComponentModel.PropertyChangedEventHandler PropertyChanged = this.propertyChangedField;
                System.ComponentModel.PropertyChangedEventHandler PropertyChanged2;
                do {
                    PropertyChanged2 = PropertyChanged;
                    System.ComponentModel.PropertyChangedEventHandler PropertyChanged3 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(PropertyChanged2, value)));
                    PropertyChanged = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedField, PropertyChanged3, PropertyChanged2);
                }
                    while ((object.ReferenceEquals(PropertyChanged, PropertyChanged2) != true));
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove {
                System.ComponentModel.PropertyChangedEventHandler PropertyChanged = this.propertyChangedField;
                System.ComponentModel.PropertyChangedEventHandler PropertyChanged2;
                do {
                    PropertyChanged2 = PropertyChanged;
                    System.ComponentModel.PropertyChangedEventHandler PropertyChanged3 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(PropertyChanged2, value)));
                    PropertyChanged = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedField, PropertyChanged3, PropertyChanged2);
                }
                    while ((object.ReferenceEquals(PropertyChanged, PropertyChanged2) != true));
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler PropertyChanged = this.propertyChangedField;
            if ((PropertyChanged != null)) {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
namespace QuaviNex.ZenrarenMemLocalServiceProxy {
    [System.Runtime.Serialization.DataContractAttribute(Name="ETechnicianGender", Namespace="http://schemas.datacontract.org/2004/07/ZenrarenMemProLocalServerLib.DataContract")]
    public enum ETechnicianGender : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Male = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Female = 1,
    }
    
}
