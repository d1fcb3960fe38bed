using System.Windows;
using System.Windows.Controls;
using GarviTro;
using System.Drawing.Imaging;

namespace VallaNia.Modules.BathCenterLineUpPrintManager.BathCenterLineUpPrintView
{
    /// <summary>
    /// 打印桑拿房排号单，58mm页面
    /// </summary>
    public class LineUpPrint_58 : Page
    {

    }
}
