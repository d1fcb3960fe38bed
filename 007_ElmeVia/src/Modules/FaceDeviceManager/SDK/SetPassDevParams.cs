/*
 * Wraps a PassDev body with fixed version and command strings, so one object describes a whole
 * password-setting request.
 */
namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class SetPassDevParams
    {
        //版本号
        public string version;
        //命令
        public string cmd;
        //数据体
        public PassDev body;
        public SetPassDevParams()
        {
            version = "1.0";
            cmd = "SetPassword";
            body = new PassDev();
        }
    }
}
