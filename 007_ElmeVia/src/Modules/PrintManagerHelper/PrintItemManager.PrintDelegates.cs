/*
 * Two private delegate signatures for printing a DocumentPaginator through a PrintDialog; one also
 * takes a printer name string that defaults to empty.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using QuaviNex.Log;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;

namespace ElmeVia.Modules.PrintManagerHelper
{
    public partial class PrintItemManager
    {
        private delegate void PrintDocumentWithNameHandler(PrintDialog pdlg, DocumentPaginator paginator, string curretnPrintName = "");
        private delegate void PrintDocumentHandler(PrintDialog pdlg, DocumentPaginator paginator);
    }
}
