/*
 * Defines a WPF page class with a single empty public constructor, marked NoInlining so the JIT
 * never inlines that call.
 */
using System.Runtime.CompilerServices;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Report
{
    public class MemberBatchRechargeTime_80 : System.Windows.Controls.Page
    {
        #region 构造函数
        /// <summary>
        /// 页面构造函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemberBatchRechargeTime_80()
        {
        }
        #endregion
    }
}
