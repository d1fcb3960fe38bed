using System.Windows;
using System.Windows.Controls;
using VallaNia.Modules.MemIntegralOperationPrintManager.MemIntegralOperationPrint;
using GarviTro;

namespace VallaNia.Modules.MemIntegralOperationPrintManager.MemIntegralOperationView
{
    /// <summary>
    /// 积分操作58小票
    /// </summary>
    public partial class PointOperation_58 : Page
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public PointOperation_58()
        {
            //初始化成员
            this.InitializeComponent(); 
        }
        #endregion
        
    }
}
