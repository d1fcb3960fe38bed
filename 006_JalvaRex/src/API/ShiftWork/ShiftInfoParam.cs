using System.Collections.Generic;

namespace JalvaRex.API.ShiftWork
{
    /// <summary>
    /// 交班信息参数
    /// </summary>
    public class ShiftInfoParam
    {
        /// <summary>
        /// 交班人信息
        /// </summary>
        public JBInfoParam jbInfo = null;
        /// <summary>
        /// 交班统计
        /// </summary>
        public List<SytjParam> sytj = null;
        /// <summary>
        /// 交班数据
        /// </summary>
        public JBDataParam jbData = null;
    }
}
