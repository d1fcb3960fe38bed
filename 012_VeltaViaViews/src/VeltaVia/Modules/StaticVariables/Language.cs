namespace VeltaVia.Modules.StaticVariables
{
    /// <summary>
    /// 界面文字：strAll 是选择框里“全部”一项；其余原文本不在本程序的源码中，存放它自己的名字
    /// </summary>
    public static class Language
    {
        public const string strAll = "全部";
        public const string strExportShiftInfo = "strExportShiftInfo";
        public const string strExportShiftReportCenter = "strExportShiftReportCenter";
        public const string strShiftPrint = "strShiftPrint";
    }
}
