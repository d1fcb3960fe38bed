/*
 * Body holding the title text, which starts as an empty string.
 */
namespace ElmeVia.Modules.FaceDeviceManager.SDK
{
    public class TitleInfo
    {
        public string title;//底部标题, 1-15 字符串
        public TitleInfo()
        {
            title = "";
        }
    }
}
