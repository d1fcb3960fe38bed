namespace VeltaVia.Modules.SmartDoorCardLock.SDK
{
    /// <summary>
    /// 门锁读卡信息的文字：程序未带门锁的语言文件，文字按原样返回。
    /// </summary>
    internal static class Language
    {
        public static string g_LoadString_Ex(string text)
        {
            return text;
        }
    }
}
