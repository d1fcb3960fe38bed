/*
 * A WPF page used to print a transfer slip on 80mm paper; constructing it only initializes the
 * components declared in its markup, nothing else.
 */
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using System.Drawing.Imaging;
using System.Net.Sockets;
using System.Printing;
using VallaNia.Modules.BeAlonePrintManager.BeAlonePrint;
namespace VallaNia.Modules.BeAlonePrintManager.BeAlonePrintView
{
    /// <summary>
    /// 打印转让单,80mm页面
    /// </summary>
    public partial class OrderPrint_80 : Page
    {
        public OrderPrint_80()
        {
            InitializeComponent();
        }
        
    }
}
