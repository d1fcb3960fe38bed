using NPOI.SS.Formula.Functions;

namespace VeltaVia.Modules.CheckoutManager
{
    /// <summary>
    /// 客房打印设置
    /// 兼容分站点结账和集团结账
    /// 2020-07-14
    /// </summary>
    public partial class CheckOutNewPrintManage
    {
        #region 打印设置

        #region 表格

        /// <summary>
        /// 服务器IP
        /// </summary>
        private static string sReportServerIP;

        /// <summary>
        /// 当前报表地址Main
        /// </summary>
        private static string sRerportUrlMain;

        /// <summary>
        /// 报表类型
        /// </summary>
        private static EPrintType eReportType;

        #endregion

        #endregion
    }
}
