namespace VeltaVia
{
    /// <summary>
    /// 登录窗口所用图片的路径
    /// </summary>
    public static class PathHelper
    {
        /// <summary>默认的软件图标，与 TimeMan 登录背景同一目录</summary>
        public const string LogoIconPath = "../../Resources/Icons/TimeMan/TimeManIcon.png";
    }
}
