/*
 * Holds the input for a clock print request: one bill_prestore_item record and a flag saying
 * whether the print is a reprint.
 */
namespace VallaNia.Modules.AddClockPrintManager.AddClockPrint
{
    public class AddClockPrintParam
    {
        /// <summary>
        /// 时钟打印实体
        /// </summary>
        public GarviTro.bill_prestore_item prestoreItemModel { get; set; }

        /// <summary>
        /// 是否为重印
        /// </summary>
        public bool isReprint { get; set; }

        /// <summary>
        /// Leaves prestoreItemModel null and isReprint false, so callers must set both after
        /// construction.
        /// </summary>
        public AddClockPrintParam()
        {
        }
    }
}
