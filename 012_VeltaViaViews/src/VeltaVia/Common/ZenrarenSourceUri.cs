namespace VeltaVia
{
    /// <summary>
    /// 大厅独立登录所用的资源地址、界面文字和取值
    /// </summary>
    public static class ZenrarenSourceUri
    {
        private const string ImagePath = "pack://application:,,,/VeltaVia;component/Resources/Images/";

        public static class Login
        {
            public static class CommonLoginImage
            {
                public const string BathLobbyAloneBackGroud_jpg_Uri = ImagePath + "Login/BathLobbyAloneBackGroud.jpg";
                public const string Bath_logo_png = ImagePath + "Login/Bath_logo.png";
                public const string SwimingPoolLoginImageBg_jpg_Uri = ImagePath + "Login/SwimingPoolLoginImageBg.jpg";
                public const string Swimming_dialog = ImagePath + "Login/Swimming_dialog.png";
                public const string Swimming_logo_png = ImagePath + "Login/Swimming_logo.png";
                public const string FootTechLoginImageBg_jpg_Uri = ImagePath + "Login/FootTechLoginImageBg.jpg";
                public const string FootTech_dialog = ImagePath + "Login/FootTech_dialog.png";
            }
        }

        public static class Icon
        {
            public static class CommonIconUri
            {
                public const string SteamBathLogin = ImagePath + "Icon/SteamBathLogin.ico";
            }
        }

        /// <summary>版本名称（原文本不在本程序的源码中，存放它自己的名字）</summary>
        public static class VersionName
        {
            public static class CommonVersionName
            {
                public const string SteamBathVersionName = "SteamBathVersionName";
                public const string SwimmingPoolVersionName = "SwimmingPoolVersionName";
            }
        }

        /// <summary>设置中保存的是/否取值</summary>
        public static class Status
        {
            public static class CommonValue
            {
                public const string TrueValueStr = "1";
                public const string FalseValueStr = "0";
            }
        }

        /// <summary>数字键盘按钮上的文字</summary>
        public static class Common
        {
            public static class CommonText
            {
                public const string NormalBtnNumOneValue = "1";
                public const string NormalBtnNumTwoValue = "2";
                public const string NormalBtnNumThreeValue = "3";
                public const string NormalBtnNumFourValue = "4";
                public const string NormalBtnNumFiveValue = "5";
                public const string NormalBtnNumSixValue = "6";
                public const string NormalBtnNumSevenValue = "7";
                public const string NormalBtnNumeightValue = "8";
                public const string NormalBtnNumNineValue = "9";
                public const string NormalBtnNumZeroValue = "0";
            }
        }

        public static class Sql
        {
            public static class SoftModuleDicEntity
            {
                /// <summary>配置项的键</summary>
                public const string KeyDicName = "KeyDicName";
            }
        }
    }
}
