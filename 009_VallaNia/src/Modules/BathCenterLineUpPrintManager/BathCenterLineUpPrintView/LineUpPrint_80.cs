using System.Windows;
using System.Windows.Controls;
using GarviTro;
using QuaviNex.HelpClass;
using System.Drawing.Imaging;
using com.google.zxing;
using com.google.zxing.common;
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
