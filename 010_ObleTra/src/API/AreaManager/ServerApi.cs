// Names APIUpdateArea.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.AreaManager
{
    public static class ServerApi
    {
        public const string PARAM_NAME = "PARAM_NAME";
        public const string PARAM_NO = "PARAM_NO";
        public const string PARAM_SSCODE = "PARAM_SSCODE";
        public const string PARAM_SSCONO = "PARAM_SSCONO";
        public const string PARAM_SSCOPK = "PARAM_SSCOPK";
        public const string RESULT_CODE = "RESULT_CODE";
        public const string RESULT_DATA = "RESULT_DATA";
        public const string RESULT_MSG = "RESULT_MSG";
        public const string SUCCESS_CODE = "SUCCESS_CODE";
        public const string UPDATE_AREA = "UPDATE_AREA";
    }
}
