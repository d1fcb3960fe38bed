/*
 * Prints a slip on a narrow roll printer for a hand tag being taken out. A configured printer name
 * and paper setting pick a 58 mm or 80 mm layout. A FixedPage template is then loaded and filled
 * with the time, the tag type and number, and either a QR code or a payment password from
 * PublicVariables.DicHandShoeQRcode, chosen by the current cabinet lock type. The work runs on the
 * WPF dispatcher in stages: PrintTakeShoes queues Print, Print queues one print call per copy, and
 * each of those queues the PrintDocument call. The static currentPrintName carries the printer
 * between these stages.
 */
using System;
using System.Collections.Generic;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Modules.PrintHelper
{
    public partial class TakeShoeQRPrintManager
    {
        /// <summary>
        /// Printer name from the latest Print call. FillDocument reads it for page margins, and
        /// PrintToCurrentPrinter reads it only when its queued call runs, so a later Print call
        /// made before then changes which printer that copy goes to.
        /// </summary>
        private static string currentPrintName = "";

        /// <summary>
        /// Signature shared by PrintToCurrentPrinter and PrintToNamedPrinter, so either can be
        /// queued through Dispatcher.BeginInvoke with the same argument list.
        /// </summary>
        private delegate void MyPrintDelegate(PrintDialog pdlg, DocumentPaginator paginator, string printName);

        public static void PrintTakeShoes(base_hand_info handModel)
        {
            if(handModel!=null)
            {
                // Reloads the tag record by its number so the printed details come from
                // HandManager rather than the caller's copy; a null model stays null and the page
                // then shows no tag section.
                handModel = HandManager.Instance.GetNoHandModel(handModel.v_no);
            }

            // Queued at Background priority on the UI thread, so the settings lookup and page
            // building run later, after pending input and rendering work, and this method returns
            // right after the reload.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                int printFormPageAmount = 1;

              

                string currentPrint = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
                // With the amount fixed at 1, printing happens only when a printer name is
                // configured; an empty or missing name prints nothing and logs nothing.
                if(printFormPageAmount==1 &&!string.IsNullOrEmpty( currentPrint))
                {
                    int currentCount = 1;
                    PageType pageType = PageType.Page210;

                    // The paper setting picks the width: null, unparsable text or any number other
                    // than 1 keeps Page210 (58 mm), while "1" selects Page300 (80 mm).
                    string pageTypeStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_pay_bills_page);
                    if(pageTypeStr!=null)
                    {
                        int ptype = 0;
                        int.TryParse(pageTypeStr,out ptype);
                        if(ptype==1)
                        {
                            pageType = PageType.Page300;
                        }
                    }

                    Print(handModel, currentPrint, currentCount, pageType);
                }
              
            }));
           
        }

        /// <summary>
        /// Builds a one-page document for the tag and queues printCount print calls that all share
        /// the same dialog and paginator.
        /// </summary>
        private static void Print(base_hand_info handModel, string printName, int printCount, PageType _pageType)
        {
            // Must be set before FillDocument, which takes the page margin for this printer from
            // it.
            currentPrintName = printName;
            FixedDocument document = new FixedDocument();
            DocumentViewer doc = new DocumentViewer();
            PrintDialog pdlg = new PrintDialog();

            if (_pageType == PageType.Page210)
            {
                // WPF units are 1/96 inch, so 58 mm becomes 58 × 96 / 25.4 ≈ 219.2 units wide; the
                // fixed height of 5000 units (about 1323 mm) gives one long page for the slip.
                document.DocumentPaginator.PageSize = new System.Windows.Size(58.0 * (96 / 25.4), 5000);
                doc.Width = 58.0 * (96 / 25.4);
                doc.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(58.0 * (96 / 25.4), 5000);

            }
            else
            {
                // 80 mm converts to 80 × 96 / 25.4 ≈ 302.4 units wide, with the same 5000-unit
                // height.
                document.DocumentPaginator.PageSize = new System.Windows.Size(80 * (96 / 25.4), 5000);
                doc.Width = 80 * (96 / 25.4);
                doc.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(80 * (96 / 25.4), 5000);

            }

            FillDocument(ref document, _pageType, handModel);

            doc.Document = document;

            for (int i = 0; i < printCount; i++)
            {
                // Passes null for the printer name; PrintToCurrentPrinter resolves the printer
                // from currentPrintName when the call runs.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new MyPrintDelegate(PrintToCurrentPrinter), pdlg, document.DocumentPaginator, null);
            }
        }

        /// <summary>
        /// Same page setup as the other overload, but the page is filled from takeOutHandInfo and
        /// each copy goes to the printName passed with the call rather than to the static field.
        /// </summary>
        private static void Print(bill_order_data order, List<base_hand_info> handmodelList, base_hand_info takeOutHandInfo, string printName, int printCount, PageType _pageType)
        {
            currentPrintName = printName;
            FixedDocument document = new FixedDocument();
            DocumentViewer doc = new DocumentViewer();
            PrintDialog pdlg = new PrintDialog();

            if (_pageType == PageType.Page210)
            {
                document.DocumentPaginator.PageSize = new System.Windows.Size(58.0 * (96 / 25.4), 5000);
                doc.Width = 58.0 * (96 / 25.4);
                doc.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(58.0 * (96 / 25.4), 5000);

            }
            else
            {
                document.DocumentPaginator.PageSize = new System.Windows.Size(80 * (96 / 25.4), 5000);
                doc.Width = 80 * (96 / 25.4);
                doc.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(80 * (96 / 25.4), 5000);

            }

            FillDocument(ref document, _pageType, takeOutHandInfo);

            doc.Document = document;

            for (int i = 0; i < printCount; i++)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new MyPrintDelegate(PrintToNamedPrinter), pdlg, document.DocumentPaginator, printName);
            }
        }

        /// <summary>
        /// Looks up the queue for currentPrintName as it stands when this runs; if none is found
        /// the copy is dropped without logging. Otherwise the dialog is pointed at that queue and
        /// printing is queued once more at Normal priority, with any exception written to the info
        /// log instead of being thrown.
        /// </summary>
        private static void PrintToCurrentPrinter(PrintDialog pdlg, System.Windows.Documents.DocumentPaginator paginator, string printName)
        {
            PrintQueue pq = PrintHelper.GetPrintQueue(currentPrintName);
            if (pq != null)
            {
                pdlg.PrintQueue = pq;
                Application.Current.Dispatcher.BeginInvoke((Action)delegate
                {
                    try
                    {
                        // The second argument is the job description shown in the print queue.
                        pdlg.PrintDocument(paginator, "零钱");
                    }
                    catch (System.Reflection.TargetInvocationException ex)
                    {
                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TakeShoeQRPrintManager), "打孔错误：" + ex.Message);
                    }
                    catch (AccessViolationException ex)
                    {
                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TakeShoeQRPrintManager), "打孔错误：" + ex.Message);
                    }
                    catch (Exception ex)
                    {
                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TakeShoeQRPrintManager), "打孔错误：" + ex.Message);
                    }

                });
            }
        }

        /// <summary>
        /// Same as PrintToCurrentPrinter, except the queue comes from the printName argument, so
        /// queued copies are unaffected by later changes to currentPrintName.
        /// </summary>
        private static void PrintToNamedPrinter(PrintDialog pdlg, System.Windows.Documents.DocumentPaginator paginator, string printName)
        {
            PrintQueue pq = PrintHelper.GetPrintQueue(printName);
            if (pq != null)
            {
                pdlg.PrintQueue = pq;
                Application.Current.Dispatcher.BeginInvoke((Action)delegate
                {
                    try
                    {
                        pdlg.PrintDocument(paginator, "零钱");
                    }
                    catch (System.Reflection.TargetInvocationException ex)
                    {
                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TakeShoeQRPrintManager), "打孔错误：" + ex.Message);
                    }
                    catch (AccessViolationException ex)
                    {
                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TakeShoeQRPrintManager), "打孔错误：" + ex.Message);
                    }
                    catch (Exception ex)
                    {
                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TakeShoeQRPrintManager), "打孔错误：" + ex.Message);
                    }

                });
            }
        }

        /// <summary>
        /// 绑定页面内容
        /// </summary>
        /// <param name="document"></param>
        private static void FillDocument(ref FixedDocument document, PageType _pageType, base_hand_info handinfo)
        {
            // The template path is read from the language resources; Page300 switches to the
            // pak_sys_18 entry and every other page type keeps pak_sys_17.
            Uri url = new Uri(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("pak_sys_17"), UriKind.Relative); ;
            if (_pageType == PageType.Page300)
            {
                url = new Uri(VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("pak_sys_18"), UriKind.Relative); ;
            }
            // If the resource does not load as a FixedPage, nothing is added and the document has
            // no pages to print.
            FixedPage page = Application.LoadComponent(url) as FixedPage;
            if (page != null)
            {
                page.Margin = PrintHelper.GetPrintThickNess(currentPrintName);
                // The order and shoe sections of the template are hidden, leaving only the time
                // and tag details on this slip.
                WrapPanel wbillorderinfo = page.FindName("wbillorderinfo") as WrapPanel;
                if (wbillorderinfo != null)
                {
                    wbillorderinfo.Visibility = Visibility.Collapsed;
                }
                WrapPanel whandshoeinfo = page.FindName("whandshoeinfo") as WrapPanel;
                if (whandshoeinfo != null)
                {
                    whandshoeinfo.Visibility = Visibility.Collapsed;
                }

                TextBlock datatimeshow = page.FindName("datatimeshow") as TextBlock;
                // Printed as local time on a 24-hour clock.
                if (datatimeshow != null)
                    datatimeshow.Text = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                //当前时间

                if (handinfo != null)
                {
                    WrapPanel handinfoshow = page.FindName("handinfoshow") as WrapPanel;
                    if (handinfoshow != null)
                    {
                        handinfoshow.Visibility = Visibility.Visible;
                        TextBlock handtype = page.FindName("handtype") as TextBlock;
                        if (handtype != null)
                            handtype.Text = "手牌类型：" + handinfo.v_type_name + "(" + handinfo.v_no;
                    }

                    // The QR lock types get a scannable code, and the plain lock types in the next
                    // branch get a password instead. Any other lock type shows only the tag type
                    // line.
                    if ((SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.RF009ProLock || SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.RF008QRLock ) ||
                        SmartCabinetLockManagment.CurrentCabinetLockType==CabinetLockType.RF003QRLock)
                    {
                        StackPanel imgPanel = page.FindName("imgPanel") as StackPanel;
                        if (imgPanel != null)
                        {
                            // The code or password appears only while DicHandShoeQRcode still
                            // holds an entry for the tag; the helpers remove it once used, so a
                            // later print for the same tag comes out without it.
                            if (PublicVariables.DicHandShoeQRcode.ContainsKey(handinfo.v_no))
                            {
                                fillImageSource(imgPanel, handinfo.v_no);
                                AddNoticeInfo(imgPanel);
                            }

                        }
                    }
                    else if((SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.RF008Lock || SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.RF008Lock_JY ||
                        SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.RF008Lock_WINER || SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.RF009Lock
                        || SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.RF003Lock) || SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.T57YALock)
                    {
                        StackPanel imgPanel = page.FindName("imgPanel") as StackPanel;
                        if (imgPanel != null)
                        {
                            if (PublicVariables.DicHandShoeQRcode.ContainsKey(handinfo.v_no))
                            {
                                paymentPassword(imgPanel, handinfo.v_no);
                                AddLockNoticeInfo(imgPanel);
                            }

                        }
                    }
                }

                // A FixedPage enters a FixedDocument only through a PageContent wrapper, filled
                // here via IAddChild.
                PageContent pageContent = new PageContent();
                ((System.Windows.Markup.IAddChild)pageContent).AddChild(page);
                document.Pages.Add(pageContent);
            }
        }

        /// <summary>
        /// Renders the stored string for the tag as a QR image, adds a label with the tag number,
        /// and removes the entry so it is used only once.
        /// </summary>
        private static void fillImageSource(StackPanel spStack, string v_no)
        {
            if (PublicVariables.DicHandShoeQRcode.ContainsKey(v_no))
            {
                string codeStr = PublicVariables.DicHandShoeQRcode[v_no];

                System.Drawing.Image gcodeImg = QuaviNex.Common.QrCodeGenerate.GenerateQRByThoughtWorks(codeStr);
                System.Drawing.Bitmap bit = new System.Drawing.Bitmap(gcodeImg);
                Image qrcodeImg = new Image();
                qrcodeImg.Margin = new Thickness(20, 20, 20, 0);
                qrcodeImg.VerticalAlignment = VerticalAlignment.Center;
                qrcodeImg.HorizontalAlignment = HorizontalAlignment.Center;
                // The image is sized to the bitmap's pixel dimensions taken as WPF units, and
                // Uniform stretch keeps its square shape.
                qrcodeImg.Width = bit.Width;
                qrcodeImg.Height = bit.Height;
                qrcodeImg.Stretch = System.Windows.Media.Stretch.Uniform;
                qrcodeImg.Source = VeltaVia.Modules.Common.ImageSourceHelper.BitmapToBitmapImage(bit);
                spStack.Children.Add(qrcodeImg);
                // Both GDI+ images are disposed only after BitmapToBitmapImage has built the WPF
                // source from the bitmap.
                gcodeImg.Dispose();
                bit.Dispose();
                PublicVariables.DicHandShoeQRcode.Remove(v_no);


                Label noLable = new Label();
                // The closing parenthesis pairs with the one opened after the tag type in
                // FillDocument, so the two lines together read as type (number).
                noLable.Content = "手牌号：" + v_no + ")";
                noLable.VerticalContentAlignment = VerticalAlignment.Center;
                noLable.HorizontalContentAlignment = HorizontalAlignment.Center;
                noLable.FontSize = 12;
                noLable.Margin = new Thickness(0, 0, 0, 20);
                spStack.Children.Add(noLable);
            }
        }

        private static void AddNoticeInfo(StackPanel imgPanel)
        {
            Label noticeLable = new Label();
            // The embedded line breaks wrap the notice to fit the narrow slip.
            noticeLable.Content = "请使用消费单(或小猪小\n程序)扫描需要取鞋的手\n牌号";
            
            noticeLable.VerticalContentAlignment = VerticalAlignment.Center;
            noticeLable.HorizontalContentAlignment = HorizontalAlignment.Center;
            noticeLable.FontSize = 12;
            noticeLable.Margin = new Thickness(0, 0, 0, 20);
            imgPanel.Children.Add(noticeLable);
        }

        /// <summary>
        /// Shows the stored value for the tag as a bold 22-point payment password and removes the
        /// entry, so it prints only once.
        /// </summary>
        private static void paymentPassword(StackPanel spStack,string v_no)
        {
            if (PublicVariables.DicHandShoeQRcode.ContainsKey(v_no))
            {
                string pwd= PublicVariables.DicHandShoeQRcode[v_no];
                PublicVariables.DicHandShoeQRcode.Remove(v_no);
                Label noLable = new Label();
                noLable.Content = "付款密码："+ pwd;

                noLable.VerticalContentAlignment = VerticalAlignment.Center;
                noLable.HorizontalContentAlignment = HorizontalAlignment.Center;
                noLable.FontSize = 22;
                noLable.FontWeight = FontWeights.Bold;
                spStack.Children.Add(noLable);
            }
        }


        private static void AddLockNoticeInfo(StackPanel imgPanel)
        {
            Label noticeLable = new Label();
            // The line break keeps the notice within the slip width.
            noticeLable.Content = "请输入付款密码取出贵重\n物品";
    
            noticeLable.VerticalContentAlignment = VerticalAlignment.Center;
            noticeLable.HorizontalContentAlignment = HorizontalAlignment.Center;
            noticeLable.FontSize = 12;
            noticeLable.Margin = new Thickness(0, 0, 0, 0);
            imgPanel.Children.Add(noticeLable);
        }
    }
}
