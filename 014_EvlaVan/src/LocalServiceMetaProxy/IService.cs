namespace EvlaVan.LocalServiceMetaProxy
{


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName = "LocalServiceMetaProxy.IService")]
    public interface IService
    {


        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IService/DoWork", ReplyAction = "http://tempuri.org/IService/DoWorkResponse")]
        void DoWork();

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IService/GetDataSet", ReplyAction = "http://tempuri.org/IService/GetDataSetResponse")]
        System.Data.DataSet GetDataSet(out string err, string sql);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IService/GetDataTable", ReplyAction = "http://tempuri.org/IService/GetDataTableResponse")]
        System.Data.DataTable GetDataTable(out string err, string sql);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IService/ExecuteNonQuery", ReplyAction = "http://tempuri.org/IService/ExecuteNonQueryResponse")]
        int ExecuteNonQuery(out string err, string sql);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IService/checkLicenses", ReplyAction = "http://tempuri.org/IService/checkLicensesResponse")]
        bool checkLicenses(out string err, string sInfo);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IService/LoginServer", ReplyAction = "http://tempuri.org/IService/LoginServerResponse")]
        bool LoginServer(out string err, string sInfo);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IService/LogOutServer", ReplyAction = "http://tempuri.org/IService/LogOutServerResponse")]
        bool LogOutServer(out string err, string sInfo);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IService/KeepAlive", ReplyAction = "http://tempuri.org/IService/KeepAliveResponse")]
        int KeepAlive(out string err, string sInfo);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IService/GetServerDateTime", ReplyAction = "http://tempuri.org/IService/GetServerDateTimeResponse")]
        System.DateTime GetServerDateTime();

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IService/ConnKitchenMachineStatus", ReplyAction = "http://tempuri.org/IService/ConnKitchenMachineStatusResponse")]
        bool ConnKitchenMachineStatus(out string res, string guid, string status);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IService/GetSvrClientVersion", ReplyAction = "http://tempuri.org/IService/GetSvrClientVersionResponse")]
        string GetSvrClientVersion();

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IService/TransferFileByte", ReplyAction = "http://tempuri.org/IService/TransferFileByteResponse")]
        byte[] TransferFileByte(out long length, long position);

    }

}
