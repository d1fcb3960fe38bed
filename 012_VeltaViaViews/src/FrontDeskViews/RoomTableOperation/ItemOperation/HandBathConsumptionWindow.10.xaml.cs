/*
 * Adds to the partial consumption window a private delegate type whose signature pairs a print
 * dialog with a document paginator.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// HandBathConsumptionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HandBathConsumptionWindow : WindowBase
    {
        private delegate void PrintDocumentDelegate(PrintDialog pdlg, DocumentPaginator paginator);
    }
}
