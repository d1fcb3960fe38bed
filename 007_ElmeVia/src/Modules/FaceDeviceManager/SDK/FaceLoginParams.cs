/*
 * Holds the type, module and user_info fields for a login request, all null until set.
 */
namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class FaceLoginParams
    {
        // 请求类型
        public string type;
        // 请求模块，参照模块<关键字>
        public string module;
        // 用户名
        public string user_info;

        public FaceLoginParams()
        {
        }
    }
}
