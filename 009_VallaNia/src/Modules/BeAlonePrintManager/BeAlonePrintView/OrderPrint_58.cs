/*
 * A WPF page used to print a transfer slip on 58mm paper; its constructor only builds the
 * components declared in its markup.
 */
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using System.Drawing.Imaging;
using System.Net.Sockets;
using VallaNia.Modules.BeAlonePrintManager.BeAlonePrint;
namespace VallaNia.Modules.BeAlonePrintManager.BeAlonePrintView
{
    /// <summary>
    /// 打印转让单，58mm页面
    /// </summary>
    public partial class OrderPrint_58 : Page
    {
        public OrderPrint_58()
        {
            InitializeComponent();
        }

    }
}
