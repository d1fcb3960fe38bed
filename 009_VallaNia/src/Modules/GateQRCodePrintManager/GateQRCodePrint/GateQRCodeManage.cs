/*
 * Builds a one-page receipt holding a gate-access QR code and sends it to a named printer.
 * loadGateQRCodeChessAccount picks the 58 or 80 layout, asks the data server for the QR payload,
 * draws it into the page's image and sizes the document to the paper width. It then queues OnPrint
 * on the UI dispatcher. OnPrint reads the shared printerName field to pick the print queue and
 * queues a PrintJob that does the printing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Drawing.Imaging;
using System.Windows.Documents;
using System.Drawing;
using System.Reflection;
using System.Printing;
using System.Windows.Threading;
using VallaNia.Common;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using QuaviNex.Log;
using static VallaNia.Models.Model.EnumManager;
using QuaviNex;

namespace VallaNia.Modules.GateQRCodePrintManager.GateQRCodePrint
{
	public class GateQRCodeManage
	{
		public GateQRCodeManage()
		{
		}

		/// <summary>
		/// The print queue is looked up from printerName as it stands when this runs, not when it
		/// was queued, so a later call that changes the field first sends this job to the new
		/// printer. Nothing is printed when no queue is found.
		/// </summary>
		private static void OnPrint(object o, object s)
		{
			GateQRCodeManage.PrintJob printJob = new GateQRCodeManage.PrintJob();
			printJob.Dialog = (PrintDialog)o;
			printJob.Paginator = (DocumentPaginator)s;
			try
			{
				PrintQueue printQueue = PublicInfoManager.GetPrintQueue(GateQRCodeManage.printerName);
				if (printQueue != null)
				{
					printJob.Dialog.PrintQueue = printQueue;
					Application.Current.Dispatcher.BeginInvoke(new Action(printJob.Print), new object[0]);
				}
			}
			catch
			{
			}
		}

		public static void loadGateQRCodeChessAccount(string printname, EPrintType eType, string vddNo)
		{
			try
			{
				Uri uri = new Uri("GateQRCodePrintView/GateQRCode_58.xaml", UriKind.Relative);
				// Any type other than Report_80 keeps the 58 layout.
				if (eType == EPrintType.Report_80)
				{
					uri = new Uri("GateQRCodePrintView/GateQRCode_80.xaml", UriKind.Relative);
				}
				GateQRCodeManage.printerName = printname;
				GateQRCodeManage.printType = eType;
				FixedDocument fixedDocument = new FixedDocument();
				DocumentViewer documentViewer = new DocumentViewer();
				PrintDialog printDialog = new PrintDialog();
				FixedPage fixedPage = Application.LoadComponent(uri) as FixedPage;
				if (fixedPage != null)
				{
					try
					{
						string text = "";
						// An empty or null payload ends the method at the else branch below,
						// before any print is queued.
						string qrData = QuaviNex.Core.DataServerHelper.IServer.MakeAccessGateQrData(vddNo, ref text);
						Label label = fixedPage.FindName("lblGateQrCodeServerTitleTxt") as Label;
						if (label != null)
						{
							label.Visibility = Visibility.Visible;
						}
						System.Windows.Controls.Image image = fixedPage.FindName("imgKeFuQr") as System.Windows.Controls.Image;
						if (!string.IsNullOrEmpty(qrData))
						{
							QrCodeEncodingOptions qrCodeEncodingOptions = new QrCodeEncodingOptions();
							qrCodeEncodingOptions.DisableECI = true;
							qrCodeEncodingOptions.CharacterSet = "UTF-8";
							qrCodeEncodingOptions.Margin = 1;
							// The bitmap is encoded at the image control's size, cut to whole
							// pixels, so the code fills the slot laid out in the XAML.
							qrCodeEncodingOptions.Width = (int)image.Width;
							qrCodeEncodingOptions.Height = (int)image.Height;
							BarcodeWriter barcodeWriter = new BarcodeWriter();
							barcodeWriter.Format = BarcodeFormat.QR_CODE;
							barcodeWriter.Options = qrCodeEncodingOptions;
							Bitmap bitmap = barcodeWriter.Write(qrData);
							image.Visibility = Visibility.Visible;
							image.Source = ImageSourceHelper.BitmapToBitmapImage(bitmap);
						}
						else
						{
							return;
						}
					}
					catch (Exception ex)
					{
						throw ex;
					}
					PageContent pageContent = new PageContent();
					((System.Windows.Markup.IAddChild)pageContent).AddChild(fixedPage);
					fixedDocument.Pages.Add(pageContent);
				}
				if (eType == EPrintType.Report_58)
				{
					// Widths are millimetres in WPF units of 1/96 inch: 58 / 25.4 × 96 ≈ 219.21,
					// and 80 mm gives ≈ 302.36. Paginator, viewer and print ticket get the same
					// size so the layout matches the paper.
					fixedDocument.DocumentPaginator.PageSize = new System.Windows.Size(219.21259842519686, 5000.0);
					documentViewer.Width = 219.21259842519686;
					documentViewer.Height = 5000.0;
					printDialog.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000.0);
				}
				else
				{
					fixedDocument.DocumentPaginator.PageSize = new System.Windows.Size(302.3622047244095, 5000.0);
					documentViewer.Width = 302.3622047244095;
					documentViewer.Height = 5000.0;
					printDialog.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000.0);
				}
				documentViewer.Document = fixedDocument;
				// The delegate gets printDialog as its first argument and the paginator from the
				// array as its second; the viewer's Document is the fixedDocument set above.
				Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new GateQRCodeManage.PrintHandler(GateQRCodeManage.OnPrint), printDialog, new object[]
				{
					((IDocumentPaginatorSource)documentViewer.Document).DocumentPaginator
				});
			}
			catch
			{
			}
		}

		private static string printerName = "";

		private static EPrintType printType = EPrintType.Report_58;

		private delegate void PrintHandler(PrintDialog pdlg, DocumentPaginator paginator);

		/// <summary>
		/// Carries the dialog and paginator so printing can run later as a parameterless Action on
		/// the dispatcher.
		/// </summary>
		private sealed class PrintJob
		{
			public PrintJob()
			{
			}

			public void Print()
			{
				try
				{
					// Failures are logged with their message and do not reach the caller.
					Dialog.PrintDocument(Paginator, "门禁授权码打印");
				}
				catch (TargetInvocationException ex)
				{
					LogHelper.WriteInfoLog(typeof(GateQRCodeManage), "门禁授权码打印失败," + ex.Message);
				}
				catch (AccessViolationException ex2)
				{
					LogHelper.WriteInfoLog(typeof(GateQRCodeManage), "门禁授权码打印失败," + ex2.Message);
				}
				catch (Exception ex3)
				{
					LogHelper.WriteInfoLog(typeof(GateQRCodeManage), "门禁授权码打印失败," + ex3.Message);
				}
			}

			public PrintDialog Dialog;

			public DocumentPaginator Paginator;
		}
	}
}
