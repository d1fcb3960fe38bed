using System.Windows.Documents;
using VallaNia.Models.Model;
using VallaNia.Modules.BackItemPrintManager.BackItemPrint;

namespace VallaNia.Modules.BackItemPrintManager.GoodTypeReturnPrint
{
    public partial class GoodTypeReturnPrintManager
    {
        /// <summary>
        /// 生成退单页面：按出品类型分好的退单与整单退单用同一张退单模板（BackItemPrint.xaml / BackItemPrint80.xaml）
        /// </summary>
        private void CalcPage80(ref FixedDocument fd, EnumManager.EPrintType printType, BillsReceiptModel model, int pageCount)
        {
            BackItemPrintManage.BuildReceiptPage(ref fd, printType, model);
        }
    }
}
