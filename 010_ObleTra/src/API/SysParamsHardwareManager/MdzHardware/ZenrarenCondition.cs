// Names APIUpdateMdzSysParamsHardware.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.SysParamsHardwareManager.MdzHardware
{
    public static class ZenrarenCondition
    {
        public const string i_operator_pk = "i_operator_pk";
        public const string i_uid = "i_uid";
        public const string i_web_id = "i_web_id";
        public const string v_id = "v_id";
        public const string v_operator_name = "v_operator_name";
        public const string v_remark = "v_remark";
        public const string v_update_data = "v_update_data";
    }
}
