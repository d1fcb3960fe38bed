using System.Windows;
using System.Windows.Controls;
using GarviTro;
using System.Drawing.Imaging;
using System.Net.Sockets;
using System.Printing;

namespace VallaNia.Modules.BathCenterLineUpPrintManager.BathCenterLineUpPrintView
{
    /// <summary>
    /// 打印桑拿房排号单，80mm页面
    /// </summary>
    public class LineUpPrint_80 : Page
    {

    }
}
