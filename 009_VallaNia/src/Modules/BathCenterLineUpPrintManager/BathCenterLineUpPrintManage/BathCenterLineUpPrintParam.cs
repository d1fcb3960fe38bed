/*
 * Carries two string values as a plain parameter object for a printout, with no logic of its own.
 */
namespace VallaNia.Modules.BathCenterLineUpPrintManager.BathCenterLineUpPrintManage
{
    /// <summary>
    /// 技师排钟打印参数
    /// </summary>
    public class BathCenterLineUpPrintParam
    {
        /// <summary>
        /// 手牌号
        /// </summary>
        public string handNo { get; set; }

        /// <summary>
        /// Both properties go unchecked and stay null until a caller sets them.
        /// </summary>
        public string totalNo { get; set; }
    }
}
