/*
 * Declares a WPF page type whose only member is an empty public constructor, which the JIT is told
 * never to inline.
 */
using System.Runtime.CompilerServices;
namespace VeltaVia.Views.BackgroundViews.MemberManagement.Report
{
    public class MemberCardOperation_80 : System.Windows.Controls.Page
    {
        #region 构造函数
        /// <summary>
        /// 页面构造函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemberCardOperation_80()
        {
        }
        #endregion
    }
}
