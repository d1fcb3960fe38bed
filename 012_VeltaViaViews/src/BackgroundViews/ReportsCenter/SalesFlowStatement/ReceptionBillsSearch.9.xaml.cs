/*
 * Adds to the ReceptionBillsSearch partial class a private delegate type whose signature takes a
 * print dialog and a document paginator.
 */
using System.Data.Entity;
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.ViewModel;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    public partial class ReceptionBillsSearch
    {
        private delegate void PrintDocumentHandler(System.Windows.Controls.PrintDialog pdlg, System.Windows.Documents.DocumentPaginator paginator); //声明委托

    }
}
