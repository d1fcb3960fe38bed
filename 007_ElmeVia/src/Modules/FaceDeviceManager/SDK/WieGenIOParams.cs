/*
 * Request that pairs the fixed WgOutput command and version with a new WieGneType body from its
 * default constructor.
 */
namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class WieGenIOParams
    {
        //版本号
        public string version;
        //命令
        public string cmd;
        //数据体
        public WieGneType body;
        
        public WieGenIOParams()
        {
            version = "1.0";
            cmd = "WgOutput";
            body = new WieGneType();
        }
    }
}
