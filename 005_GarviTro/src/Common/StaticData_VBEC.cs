namespace GarviTro.Common
{
    /// <summary>
    /// JSON field names of the staff-app (hand device) requests: each J_ name is its field name.
    /// </summary>
    public static class StaticData_VBEC
    {
        public const string J_dat = "dat";
        public const string J_returncode = "returncode";
        public const string J_returnmsg = "returnmsg";
        public const string J_v_did = "v_did";
        public const string J_v_list = "v_list";
        public const string J_v_name = "v_name";
        public const string J_v_no = "v_no";
        public const string J_v_scode = "v_scode";
        public const string J_v_zuhao_no = "v_zuhao_no";
    }
}
