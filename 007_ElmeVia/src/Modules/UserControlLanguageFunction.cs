namespace ElmeVia.Modules
{
    /// <summary>
    /// 界面文字的语言转换。程序只带中文文字，没有其它语言的对照表，所以原文照样返回。
    /// </summary>
    public static class UserControlLanguageFunction
    {
        public static string ToLanguage(string text)
        {
            return text;
        }
    }
}
