using System.Windows;
using System.Windows.Controls;
using GarviTro;
using VallaNia.Modules.MemRechagePrintManager.MemRechagePrint;

namespace VallaNia.Modules.MemRechagePrintManager.MemRechagePrintView
{
    /// <summary>
    /// 会员充值80小票模版
    /// </summary>
    public partial class MemberCharge_80 : Page
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public MemberCharge_80()
        {
            //初始化成员
            this.InitializeComponent(); 
        }
        #endregion

    }
}
