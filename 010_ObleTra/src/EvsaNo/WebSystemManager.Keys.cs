// Field names, reply codes and API paths the API classes read from WebSystemManager. The cloud's
// own names are not in this program's sources: keys and codes hold their own names, paths are
// "/api/" and the lower-cased path name.
namespace ObleTra.EvsaNo
{
    public partial class WebSystemManager
    {
        public const string BILL_NO_KEY_NAME = "BILL_NO_KEY_NAME";
        public const string DATA_KEY_NAME = "DATA_KEY_NAME";
        public const string Decimal_Format = "0.00";
        public const string EXCHANGE_KEY_NAME = "EXCHANGE_KEY_NAME";
        public const string EXCHANGE_NO_KEY_NAME = "EXCHANGE_NO_KEY_NAME";
        public const string HAND_KEY_NAME = "HAND_KEY_NAME";
        public const string HAND_NO_KEY_NAME = "HAND_NO_KEY_NAME";
        public const string HTTP_UPLOAD_TIME = "HTTP_UPLOAD_TIME";
        public const string ID_KEY_NAME = "ID_KEY_NAME";
        public const string INTERFACE_KEY_NAME = "INTERFACE_KEY_NAME";
        public const string KEY_DATA = "KEY_DATA";
        public const string KEY_NAME_3 = "KEY_NAME_3";
        public const string KEY_NAME_5 = "KEY_NAME_5";
        public const string PARAM_KEY_FW_VERSION = "PARAM_KEY_FW_VERSION";
        public const string RESPOND_RESULT_CODE_KEY = "RESPOND_RESULT_CODE_KEY";
        public const string RESPOND_RESULT_CODE_SUCCESS = "RESPOND_RESULT_CODE_SUCCESS";
        public const string RESPOND_RESULT_MSG_KEY = "RESPOND_RESULT_MSG_KEY";
        public const string RESULT_DATA = "RESULT_DATA";
        public const string RESULT_MSG = "RESULT_MSG";
        public const string RESULT_PARAM_DATA = "RESULT_PARAM_DATA";
        public const string RESULT_PARAM_ERROR_CODE = "RESULT_PARAM_ERROR_CODE";
        public const string RESULT_STATUS = "RESULT_STATUS";
        public const string RTZXAPI_DATA = "RTZXAPI_DATA";
        public const string RTZXAPI_MSG = "RTZXAPI_MSG";
        public const string RTZXAPI_STATUS = "RTZXAPI_STATUS";
        public const string RTZXAPI_STATUS_OK = "RTZXAPI_STATUS_OK";
        public const string SHOP_KEY_NAME = "SHOP_KEY_NAME";
        public const string SIP_PORT_ONE_OF_SPLIT = "SIP_PORT_ONE_OF_SPLIT";
        public const string TZX_ERROR_INFO = "TZX_ERROR_INFO";
        public const string TZX_ERROR_TYPE = "TZX_ERROR_TYPE";
        public const string ZENRAREN_API_RESULT_200 = "ZENRAREN_API_RESULT_200";
        public const string ZENRAREN_HTTP_API_BATCH_MEMBER_PROFILE_CLEAR_TYPE = "/api/member/batchClearType?hylxNo={0}&type={1}";
        public const string ZENRAREN_HTTP_API_FILE_PATH = "/api/file_path";
        public const string ZENRAREN_HTTP_API_FW_UPDATE = "/api/fw_update";
        public const string ZENRAREN_HTTP_API_FW_VERSION = "/api/fw_version";
        public const string ZENRAREN_HTTP_API_MEMBER_URL_SjscOpenCard = "/api/member_url_sjscopencard";
        public const string ZENRAREN_HTTP_API_MEMBER_URL_UpdateMemberProfileCoupon = "/api/member_url_updatememberprofilecoupon";
        public const string ZENRAREN_HTTP_API_PATH = "/api/path";
        public const string ZENRAREN_HTTP_API_PATH_UPLOAD_MEMBER_DATA = "/api/path_upload_member_data";
        public const string ZENRAREN_HTTP_API_PATH_UPLOAD_PUBLIC_DATA = "/api/path_upload_public_data";
        public const string ZENRAREN_HTTP_API_PENDINGORDERCHECKOUTREQUEST = "/api/pendingordercheckoutrequest";
        public const string ZENRAREN_HTTP_API_SUFFIX_DATA_JSON = "/api/suffix_data_json";
        public const string ZENRAREN_HTTP_API_VERSION = "/api/version";
        public const string ZENRAREN_HTTP_CODE = "ZENRAREN_HTTP_CODE";
        public const string ZENRAREN_HTTP_DATA = "ZENRAREN_HTTP_DATA";
        public const string ZENRAREN_HTTP_MSG = "ZENRAREN_HTTP_MSG";
        public const string ZENRAREN_RETURN_KEY_ERRORCODE = "ZENRAREN_RETURN_KEY_ERRORCODE";
        public const string ZENRAREN_RETURN_KEY_ERRORMESSAGE = "ZENRAREN_RETURN_KEY_ERRORMESSAGE";
        public const string ZENRAREN_RETURN_KEY_WEBID = "ZENRAREN_RETURN_KEY_WEBID";
        public const string ZENRAREN_RET_ERROR_CODE_00 = "ZENRAREN_RET_ERROR_CODE_00";
        public const string ZENRAREN_UP_SUCCESS_CODE = "ZENRAREN_UP_SUCCESS_CODE";
        public const string c_ids = "c_ids";
        public const string c_scode = "c_scode";
        public const string c_yhid = "c_yhid";
        public const string c_yhmc = "c_yhmc";

        /// <summary>
        /// Paths of the cloud's server-side services (goods rebate upload).
        /// </summary>
        public class ServerParam
        {
            public string GOODSREBATEUPLOAD = "/api/goodsrebateupload";
        }

        public ServerParam getServerParam()
        {
            return new ServerParam();
        }
    }
}
