// Names APIMemberProfileReverseTime.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.MemberManager.MemberData
{
    public static class APIParameterName
    {
        public const string card_json = "card_json";
        public const string f_price = "f_price";
        public const string flag = "flag";
        public const string gift_detail_json = "gift_detail_json";
        public const string message = "message";
        public const string operator_name = "operator_name";
        public const string operator_pk = "operator_pk";
        public const string recharge_time = "recharge_time";
        public const string reverse_time = "reverse_time";
        public const string reverse_time_json = "reverse_time_json";
        public const string scode = "scode";
        public const string type = "type";
        public const string v_good_name = "v_good_name";
        public const string v_good_no = "v_good_no";
        public const string v_good_type_name = "v_good_type_name";
        public const string v_hy_lx_no = "v_hy_lx_no";
        public const string v_no = "v_no";
    }
}
