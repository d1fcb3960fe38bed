/*
 * Sleep-setting request that pairs fixed version and command strings with a SleepTime body, whose
 * time starts at zero.
 */
namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class SleepSetParams
    {
        //版本号
        public string version;
        //命令
        public string cmd;
        //数据体
        public SleepTime body;
        
        public SleepSetParams()
        {
            version = "1.0";
            cmd = "SleepSet";
            body = new SleepTime();
        }
    }
}
