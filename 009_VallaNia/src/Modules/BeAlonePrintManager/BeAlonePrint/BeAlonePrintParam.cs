using System.Collections.Generic;
using GarviTro;

namespace VallaNia.Modules.BeAlonePrintManager.BeAlonePrint
{
    /// <summary>
    /// 转让单打印参数
    /// </summary>
    public class BeAlonePrintParam
    {
        /// <summary>
        /// Only isXFRZ gets a default; ddno and prestoreItemList stay null until set, and Print
        /// shows its message when the list is null.
        /// </summary>
        public BeAlonePrintParam()
        {
            isXFRZ = false;
        }
        /// <summary>
        /// 消费入账单号
        /// </summary>
        public string ddno { get; set; }
        /// <summary>
        /// 打印项目
        /// </summary>
        public List<bill_prestore_item> prestoreItemList { get; set; }

        /// <summary>
        /// 消费入账界面特殊设置
        /// </summary>
        public bool isXFRZ { get; set; }
    }
}
