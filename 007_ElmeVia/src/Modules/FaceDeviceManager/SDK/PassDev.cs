/*
 * Body of a password-change request, defaulting to no password required and empty old and new
 * passwords.
 */
namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class PassDev
    {
        public int status;//0：不需要密码；1：将修改为需要密码
        public string old_pass;//原密码。首次设置密码原密码为空
        public string new_pass;//新密码。原密码为空，且status为0时可为空
        public PassDev()
        {
            status = 0;
            old_pass = "";
            new_pass = "";
        }
    }
}
