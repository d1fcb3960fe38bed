// Field names the package uploads send and read. The cloud's own names are not in this program's
// sources: each constant holds its own name.
namespace ObleTra.Common.DataNames
{
    public static class DataJsonDictionaryKeyNames
    {
        public const string COST_PRICE = "COST_PRICE";
        public const string COUNT = "COUNT";
        public const string ENABLE_INTEGRAL = "ENABLE_INTEGRAL";
        public const string GOOD_LIST = "GOOD_LIST";
        public const string GOOD_NAME = "GOOD_NAME";
        public const string GOOD_NO = "GOOD_NO";
        public const string GOOD_TYPE = "GOOD_TYPE";
        public const string GOOD_TYPE_NAME = "GOOD_TYPE_NAME";
        public const string GOOD_TYPE_NO = "GOOD_TYPE_NO";
        public const string INTEGRAL_NUMBER = "INTEGRAL_NUMBER";
        public const string MEM_PRICE = "MEM_PRICE";
        public const string NAME = "NAME";
        public const string NO = "NO";
        public const string OPERATOR_NAME = "OPERATOR_NAME";
        public const string PRICE = "PRICE";
        public const string R_CODE = "R_CODE";
        public const string R_DATA = "R_DATA";
        public const string R_MSG = "R_MSG";
        public const string SCODE = "SCODE";
        public const string SHORT_CODES = "SHORT_CODES";
        public const string USER_ID = "USER_ID";
    }
}
