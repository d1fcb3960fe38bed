// Names APIUpdateUnit.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.UnitManager
{
    public static class ParamParam_DataTransfer
    {
        public const string NAME = "NAME";
        public const string NO = "NO";
        public const string OPERATOR_NAME = "OPERATOR_NAME";
        public const string OPERATOR_PK = "OPERATOR_PK";
        public const string REMARK = "REMARK";
        public const string SCODE = "SCODE";
    }
}
