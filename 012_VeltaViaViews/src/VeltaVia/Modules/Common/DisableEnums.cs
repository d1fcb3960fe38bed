namespace VeltaVia.Modules.Common
{
    public enum DiskType
    {
        ServiceDisk,//服务器硬盘序列号
        ClientDisk, //客户端硬盘序列号
    }

    /// <summary>
    /// NoneError is first, so a default DiskErrorType value is NoneError.
    /// </summary>
    public enum DiskErrorType
    {
        NoneError,          //无权限
        DBDiskError,        //数据库更换
        AppDiskError,       //程序更换
        SystemDiskError     //系统更换
    }
}
