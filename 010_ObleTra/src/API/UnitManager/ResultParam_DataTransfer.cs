// Names APIUpdateUnit.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.UnitManager
{
    public static class ResultParam_DataTransfer
    {
        public const string RESULT_INFO_CODE = "RESULT_INFO_CODE";
        public const string RESULT_INFO_DATA = "RESULT_INFO_DATA";
        public const string RESULT_INFO_DETAIL = "RESULT_INFO_DETAIL";
    }
}
