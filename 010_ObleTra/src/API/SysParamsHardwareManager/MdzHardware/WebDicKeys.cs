// Names APIUpdateMdzSysParamsHardware.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.SysParamsHardwareManager.MdzHardware
{
    public static class WebDicKeys
    {
        public const string ColumnID = "ColumnID";
        public const string Info = "Info";
        public const string ReturnInfo = "ReturnInfo";
        public const string ReturnMsg = "ReturnMsg";
        public const string ReturnSucceed = "ReturnSucceed";
        public const string i_version = "i_version";
        public const string i_web_id = "i_web_id";
    }
}
