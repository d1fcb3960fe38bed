namespace VallaNia.Modules.BathCenterLineUpPrintManager.BathCenterLineUpPrintManage
{
    /// <summary>
    /// 桑拿房排号单的打印布局
    /// </summary>
    public static class BathLineUpPrintMethod
    {
        /// <summary>
        /// 58mm 排号单布局
        /// </summary>
        public const string PrintLayoutUrl58 = "/VallaNia;component/Modules/BathCenterLineUpPrintManager/BathCenterLineUpPrintView/LineUpPrint_58.xaml";

        /// <summary>
        /// 80mm 排号单布局
        /// </summary>
        public const string PrintLayoutUrl80 = "/VallaNia;component/Modules/BathCenterLineUpPrintManager/BathCenterLineUpPrintView/LineUpPrint_80.xaml";
    }
}
