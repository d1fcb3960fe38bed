// Names APIAddRoomType.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.RoomTypeManager
{
    public static class TorbetraStringSoftResource
    {
        public const string i_mr_jfgz_add_wait_time = "i_mr_jfgz_add_wait_time";
        public const string i_mr_jfgz_pk = "i_mr_jfgz_pk";
        public const string v_AddRoomType_Info_url = "v_AddRoomType_Info_url";
        public const string v_guest_room_rule_pk = "v_guest_room_rule_pk";
        public const string v_kx_jfgz_name = "v_kx_jfgz_name";
        public const string v_kx_jfgz_pk = "v_kx_jfgz_pk";
        public const string v_mr_jfgz_add_way = "v_mr_jfgz_add_way";
        public const string v_mr_jfgz_name = "v_mr_jfgz_name";
        public const string v_name = "v_name";
        public const string v_no = "v_no";
        public const string v_operator_name = "v_operator_name";
        public const string v_operator_pk = "v_operator_pk";
        public const string v_pm_score = "v_pm_score";
        public const string v_scode = "v_scode";
    }
}
