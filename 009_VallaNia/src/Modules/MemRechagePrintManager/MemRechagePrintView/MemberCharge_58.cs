using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using VallaNia.Modules.MemRechagePrintManager.MemRechagePrint;
using GarviTro;

namespace VallaNia.Modules.MemRechagePrintManager.MemRechagePrintView
{
    /// <summary>
    /// 会员充值58小票模版
    /// </summary>
    public partial class MemberCharge_58 : Page
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public MemberCharge_58()
        {
            //初始化成员
            this.InitializeComponent();  
        }
        #endregion
    }
}
