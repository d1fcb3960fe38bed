/*
 * Title-display request: fixed version and command strings plus a TitleInfo body, whose title
 * starts empty and must be set.
 */
namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class ShowTitleSetParams
    {
        //版本号
        public string version;
        //命令
        public string cmd;
        //数据体
        public TitleInfo body;
        
        public ShowTitleSetParams()
        {
            version = "1.0";
            cmd = "ShowTitle";
            body = new TitleInfo();
        }
    }
}
