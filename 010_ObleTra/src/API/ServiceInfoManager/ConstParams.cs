// Names APIBatchUpdateServerCommissionInfo.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.ServiceInfoManager
{
    public static class ConstParams
    {
        public const string Const_Key_Web_Message = "Const_Key_Web_Message";
        public const string Const_Key_Web_PackageNo = "Const_Key_Web_PackageNo";
        public const string Const_Key_Web_UpdateDataResult = "Const_Key_Web_UpdateDataResult";
    }
}
