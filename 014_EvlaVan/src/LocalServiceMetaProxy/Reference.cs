namespace EvlaVan.LocalServiceMetaProxy {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LocalServiceMetaProxy.IService")]
    public interface IService {

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/DoWork", ReplyAction="http://tempuri.org/IService/DoWorkResponse")]
        void DoWork();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetDataSet", ReplyAction="http://tempuri.org/IService/GetDataSetResponse")]
        System.Data.DataSet GetDataSet(out string err, string sql);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetDataTable", ReplyAction="http://tempuri.org/IService/GetDataTableResponse")]
        System.Data.DataTable GetDataTable(out string err, string sql);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/ExecuteNonQuery", ReplyAction="http://tempuri.org/IService/ExecuteNonQueryResponse")]
        int ExecuteNonQuery(out string err, string sql);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/checkLicenses", ReplyAction="http://tempuri.org/IService/checkLicensesResponse")]
        bool checkLicenses(out string err, string sInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/LoginServer", ReplyAction="http://tempuri.org/IService/LoginServerResponse")]
        bool LoginServer(out string err, string sInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/LogOutServer", ReplyAction="http://tempuri.org/IService/LogOutServerResponse")]
        bool LogOutServer(out string err, string sInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/KeepAlive", ReplyAction="http://tempuri.org/IService/KeepAliveResponse")]
        int KeepAlive(out string err, string sInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetServerDateTime", ReplyAction="http://tempuri.org/IService/GetServerDateTimeResponse")]
        System.DateTime GetServerDateTime();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/ConnKitchenMachineStatus", ReplyAction="http://tempuri.org/IService/ConnKitchenMachineStatusResponse")]
        bool ConnKitchenMachineStatus(out string res, string guid, string status);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/GetSvrClientVersion", ReplyAction="http://tempuri.org/IService/GetSvrClientVersionResponse")]
        string GetSvrClientVersion();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/TransferFileByte", ReplyAction="http://tempuri.org/IService/TransferFileByteResponse")]
        byte[] TransferFileByte(out long length, long position);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IServiceChannel : EvlaVan.LocalServiceMetaProxy.IService, System.ServiceModel.IClientChannel {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ServiceClient : System.ServiceModel.ClientBase<EvlaVan.LocalServiceMetaProxy.IService>, EvlaVan.LocalServiceMetaProxy.IService {
        
        public ServiceClient() {
        }
        
        public ServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void DoWork() {
            base.Channel.DoWork();
        }
        
        public System.Data.DataSet GetDataSet(out string err, string sql) {
            return base.Channel.GetDataSet(out err, sql);
        }
        
        public System.Data.DataTable GetDataTable(out string err, string sql) {
            return base.Channel.GetDataTable(out err, sql);
        }
        
        public int ExecuteNonQuery(out string err, string sql) {
            return base.Channel.ExecuteNonQuery(out err, sql);
        }
        
        public bool checkLicenses(out string err, string sInfo) {
            return base.Channel.checkLicenses(out err, sInfo);
        }
        
        public bool LoginServer(out string err, string sInfo) {
            return base.Channel.LoginServer(out err, sInfo);
        }
        
        public bool LogOutServer(out string err, string sInfo) {
            return base.Channel.LogOutServer(out err, sInfo);
        }
        
        public int KeepAlive(out string err, string sInfo) {
            return base.Channel.KeepAlive(out err, sInfo);
        }
        
        public System.DateTime GetServerDateTime() {
            return base.Channel.GetServerDateTime();
        }
        
        public bool ConnKitchenMachineStatus(out string res, string guid, string status) {
            return base.Channel.ConnKitchenMachineStatus(out res, guid, status);
        }
        
        public string GetSvrClientVersion() {
            return base.Channel.GetSvrClientVersion();
        }
        
        public byte[] TransferFileByte(out long length, long position) {
            return base.Channel.TransferFileByte(out length, position);
        }
    }
}
