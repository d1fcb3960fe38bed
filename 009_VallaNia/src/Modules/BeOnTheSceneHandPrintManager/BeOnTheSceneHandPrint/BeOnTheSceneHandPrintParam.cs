using System.Collections.Generic;
using VallaNia.Models.Model;

namespace VallaNia.Modules.BeOnTheSceneHandPrintManager.BeOnTheSceneHandPrint
{
    /// <summary>
    /// 在焦点车扫描下打印交接单实体类
    /// </summary>
    public class BeOnTheSceneHandPrintParam
    {
        /// <summary>
        /// 当前操作人名称
        /// </summary>
        public string CurrentUserName { get; set; }

        /// <summary>
        /// 待打印交接单数组
        /// </summary>
        public List<HandInfoModelClass> handInfoList { get; set; }
    }
}
