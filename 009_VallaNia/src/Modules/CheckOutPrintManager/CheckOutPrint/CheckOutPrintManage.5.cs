/*
 * These static helpers of CheckOutPrintManage turn a BillCheckPrintModel into printed output,
 * using print sizes and QR sizes read by key from the "CheckOutPrint" section through
 * PublicInfoManager.GetDeviceParamSetting. Each Get…Mentod helper creates a bill form control,
 * sets its isMoneyBill flag and fills it with FillSourceDate. CheckOutPrintMethod sets four flags
 * from the parameter codes in BillCheckRew, and it builds a document only when code "010301" is
 * present. It then adds QR images and two form pages to a FixedDocument, orders those pages from
 * the inverted-bill setting and the bill's contents, and sends the document to a named print queue
 * when IsSendPrintData is set. PrintFormDetail and the Hand… methods instead pass one filled
 * control at a time to BaseUserControl.PrintEle.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using VallaNia.Models.Model;
using VallaNia.Common;
using VallaNia.Modules.GateQRCodePrintManager.GateQRCodePrint;
using System.Windows.Media.Imaging;
using QuaviNex.Log;
using ZXing.QrCode;
using ZXing;
using ZXing.Common;
using System.Drawing.Printing;
using System.Drawing;
using ZXing.Rendering;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Printing;
using System.Printing.Interop;
using static VallaNia.Models.Model.EnumManager;
using GarviTro.BLL.BaseDataManagement;
using System.Windows.Threading;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;

namespace VallaNia.Modules.CheckOutPrintManager.CheckOutPrint
{
    /// <summary>
    /// 账单打印管理
    /// </summary>
    public partial class CheckOutPrintManage
    {
        /// <summary>
        /// 打印文档委托
        /// </summary>
        private delegate void PrintDocumentHandler(PrintDialog pdlg, DocumentPaginator paginator);

        #region 私有函数

        #region 确认可以打印账单
        /// <summary>
        /// 确认可以打印账单
        /// </summary>
        ///// <param name="billCheckOutModel">账单打印model</param>
        ///// <returns></returns>
        private static string ConfirmCheckOutPrint(BillCheckPrintModel billCheckOutModel)
        {
            // The first failed check decides the message, and "Success" comes back only when both
            // checks pass.
            string returnMessage = "";

            // This runs first because the next check reads a list from BillOrderDataInfo and would
            // throw on null.
            if (billCheckOutModel.BillOrderDataInfo == null)
            {
                returnMessage = "账单数据为空";
                return returnMessage;
            }

            // The short-circuit || keeps Count from being read on a null list, and an empty list
            // gets the same message as a missing one.
            if (billCheckOutModel.BillOrderDataInfo.t_bill_order_d_ladder_price == null || billCheckOutModel.BillOrderDataInfo.t_bill_order_d_ladder_price.Count == 0)
            {
                returnMessage = "台桌数据为空";
                return returnMessage;
            }

            returnMessage = "Success";
            return returnMessage;
        }
        #endregion

        #region 获取账单明细表格
        /// <summary>
        /// 获取账单明细表格
        /// </summary>
        /// <param name="billCheckOutModel">账单model</param>
        /// <param name="timeWidth">时间宽度</param>
        /// <param name="timeHeight">时间高度</param>
        /// <returns></returns>
        private static ListDetailForm GetListDetailFormMentod(BillCheckPrintModel billCheckOutModel, int timeWidth, int timeHeight, bool isMoneyBill = false)
        {
            // isMoneyBill is set before FillSourceDate runs, so any use of the flag while filling
            // sees the caller's value. The default false gives the plain bill.
            ListDetailForm listDetailForm = new ListDetailForm();
            string returnMessage = "";
            PublicInfoManager.GetDeviceParamSetting("PrintManage", "isJudgeRequestParameter");
            listDetailForm.isMoneyBill = isMoneyBill;
            // FillSourceDate gets the caller's printWidth and printHeight values. Its returned
            // string stays in this method, so the caller gets only the filled control.
            returnMessage = listDetailForm.FillSourceDate(billCheckOutModel, timeWidth, timeHeight);
            return listDetailForm;
        }
        #endregion

        #region 获取账单明细表格打印扩展
        /// <summary>
        /// 获取账单明细表格打印扩展
        /// </summary>
        /// <param name="billCheckOutModel">账单model</param>
        /// <param name="timeWidth">时间宽度</param>
        /// <param name="timeHeight">时间高度</param>
        /// <returns></returns>
        private static ListDetailFormPrintExtend GetListDetailFormPrintExtendMentod(BillCheckPrintModel billCheckOutModel, int timeWidth, int timeHeight, bool isMoneyBill = false)
        {
            // This is built like GetListDetailFormMentod, but it uses the
            // ListDetailFormPrintExtend control, which prints as the extension page.
            ListDetailFormPrintExtend listDetailFormPrintExtend = new ListDetailFormPrintExtend();
            string returnMessage = "";
            PublicInfoManager.GetDeviceParamSetting("PrintManage", "isJudgeRequestParameter");
            listDetailFormPrintExtend.isMoneyBill = isMoneyBill;
            returnMessage = listDetailFormPrintExtend.FillSourceDate(billCheckOutModel, timeWidth, timeHeight);
            return listDetailFormPrintExtend;
        }
        #endregion

        #region 获取登录信息二维码
        /// <summary>
        /// 获取登录信息二维码
        /// </summary>
        /// <returns></returns>
        static void GetLoadQRCode(string QRCodeImage, EPrintType PrintType)
        {
            // The QR content, the print type and the raw PublicShowCodeValue setting string are
            // passed on unchanged, and no int parsing happens here.
            GateQRCodeManage.loadGateQRCodeChessAccount(QRCodeImage, PrintType, PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "PublicShowCodeValue"));
        }
        #endregion

        #region 获取生成的二维码图片
        /// <summary>
        /// 获取生成的二维码图片
        /// </summary>
        /// <returns></returns>
        static BitmapImage GetQRCode(string QRCodeImage)
        {
            // ZXing's BarcodeWriter renders a System.Drawing.Bitmap. Width and height both come
            // from PublicShowCodeValue parsed as an int, so the code is square, and a non-numeric
            // setting makes int.Parse throw. Margin is fixed at 1.
            var QRwrite = new BarcodeWriter();
            //设置二维码格式
            QRwrite.Format = BarcodeFormat.QR_CODE;
            //设置二维码相关信息  宽度 高度
            EncodingOptions QROption = new EncodingOptions
            {
                Width = int.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "PublicShowCodeValue")),
                Height = int.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "PublicShowCodeValue")),
                Margin = 1,
                PureBarcode = false,
            };
            //设置二维码属性
            QRwrite.Options = QROption;

            //生成二维码图片
            System.Drawing.Bitmap BaseImage = QRwrite.Write(QRCodeImage);
            // The GDI bitmap is converted to a WPF BitmapImage so it can be used as an
            // Image.Source on the bill form.
            return ImageSourceHelper.BitmapToBitmapImage(BaseImage);
        }
        #endregion

        #region 获取买定离手的账单明细表格
        /// <summary>
        /// 获取账单明细表格
        /// </summary>
        /// <param name="billCheckOutModel">账单model</param>
        /// <param name="timeWidth">时间宽度</param>
        /// <param name="timeHeight">时间高度</param>
        /// <returns></returns>
        private static ListDetailFormMoneyBill GetListDetailFormMoneyBillMentod(BillCheckPrintModel billCheckOutModel, int timeWidth, int timeHeight, bool isMoneyBill = false)
        {
            // This is the same construction pattern, here for the ListDetailFormMoneyBill control
            // that CheckOutPrintMethod puts on the first page.
            ListDetailFormMoneyBill listDetailFormMoneyBill = new ListDetailFormMoneyBill();
            string returnMessage = "";
            PublicInfoManager.GetDeviceParamSetting("PrintManage", "isJudgeRequestParameter");
            listDetailFormMoneyBill.isMoneyBill = isMoneyBill;
            returnMessage = listDetailFormMoneyBill.FillSourceDate(billCheckOutModel, timeWidth, timeHeight);
            return listDetailFormMoneyBill;
        }
        #endregion

        #region 获取买定离手的账单明细表格打印扩展
        /// <summary>
        /// 获取账单明细表格打印扩展
        /// </summary>
        /// <param name="billCheckOutModel">账单model</param>
        /// <param name="timeWidth">时间宽度</param>
        /// <param name="timeHeight">时间高度</param>
        /// <returns></returns>
        private static ListDetailFormPrintExtendMoneyBill GetListDetailFormPrintExtendMoneyBillMentod(BillCheckPrintModel billCheckOutModel, int timeWidth, int timeHeight, bool isMoneyBill = false)
        {
            // This is the same construction pattern for ListDetailFormPrintExtendMoneyBill, which
            // becomes the second page of the fixed document.
            ListDetailFormPrintExtendMoneyBill listDetailFormPrintExtendMoneyBill = new ListDetailFormPrintExtendMoneyBill();
            string returnMessage = "";
            PublicInfoManager.GetDeviceParamSetting("PrintManage", "isJudgeRequestParameter");
            listDetailFormPrintExtendMoneyBill.isMoneyBill = isMoneyBill;
            returnMessage = listDetailFormPrintExtendMoneyBill.FillSourceDate(billCheckOutModel, timeWidth, timeHeight);
            return listDetailFormPrintExtendMoneyBill;
        }
        #endregion

        #region 结账账单打印
        /// <summary>
        /// 结账账单打印
        /// </summary>
        /// <param name="billCheckOutModel">账单打印所需的账单model</param>
        /// <returns></returns>
        private static string CheckOutPrintMethod(BillCheckPrintModel billCheckOutModel, bool isMoneyBill = false)
        {
            // returnMessage stays empty unless the "010301" branch runs, so an empty result means
            // nothing was built. "已打印" means the document was built, whether or not it was sent.
            string returnMessage = "";
            #region 获取画布
            var isLight = false;
            var isPaymentDetail = false;
            var isDebt = false;
            var isShopWelcome = false;
            // The adapter turns the bill model into parameter rows. Their codes are compared as
            // strings here but as numbers in the FirstOrDefault lookups below.
            var parameterobject = BusinessFormParameterAdapter.SetBusinessFormParameterModelFunction(billCheckOutModel);
            if (parameterobject.BillCheckRew != null && parameterobject.BillCheckRew.Count > 0)
            {
                // Every row is checked against all four codes, so the order of rows and duplicate
                // rows do not change the flags.
                foreach (var item in parameterobject.BillCheckRew)
                {
                    if (item.ParameterCode.ToString() == "010301")
                    {
                        isLight = true;
                    }
                    if (item.ParameterCode.ToString() == "101307")
                    {
                        isPaymentDetail = true;
                    }
                    if (item.ParameterCode.ToString() == "200213")
                    {
                        isDebt = true;
                    }
                    if (item.ParameterCode.ToString() == "200214")
                    {
                        isShopWelcome = true;
                    }
                }
            }
            // The whole document build, QR generation and printing depend on this flag. Without
            // code "010301" the method only returns the empty message.
            if (isLight)
            {
                // The page size uses fixedDocumentWidth and fixedDocumentHeight, parsed as
                // doubles. A missing or non-numeric value throws before any page is built.
                FixedDocument document = new FixedDocument();
                document.DocumentPaginator.PageSize = new System.Windows.Size(double.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "fixedDocumentWidth")), double.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "fixedDocumentHeight")));
                FixedPage fpage_one = new FixedPage();
                // The form size comes from printWidth and printHeight, which are separate settings
                // from the document page size above.
                ListDetailFormMoneyBill ldf = GetListDetailFormMoneyBillMentod(billCheckOutModel, int.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "printWidth")), int.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "printHeight")), isMoneyBill);
                //三个客户二维码
                var DebtWeChat = parameterobject.BillCheckRew.FirstOrDefault(a => a.ParameterCode == 200213);
                var ShopWeChat = parameterobject.BillCheckRew.FirstOrDefault(a => a.ParameterCode == 200214);
                var SalesmanWeChat = parameterobject.BillCheckRew.FirstOrDefault(a => a.ParameterCode == 101307);
                // IsShowProperty is read with .Value, so a null value throws instead of counting
                // as hidden. Each container is shown or collapsed from its row's own setting.
                if (DebtWeChat.IsShowProperty.Value == true)
                {
                    ldf.FifthContainer.Visibility = Visibility.Visible;
                }
                else
                {
                    ldf.FifthContainer.Visibility = Visibility.Collapsed;
                }
                if (SalesmanWeChat.IsShowProperty.Value == true)
                {
                    ldf.SecondContainer.Visibility = Visibility.Visible;
                }
                else
                {
                    ldf.SecondContainer.Visibility = Visibility.Collapsed;
                }
                if (ShopWeChat.IsShowProperty.Value == true)
                {
                    ldf.ThirdContainer.Visibility = Visibility.Visible;
                }
                else
                {
                    ldf.ThirdContainer.Visibility = Visibility.Collapsed;
                }
                // These later checks can only collapse containers. For example, a debt row with
                // IsShowProperty true keeps FifthContainer visible only if code 200213 was found
                // or BuyerBuyingCreditInfo is not null.
                if (isDebt == false)
                {
                    if (billCheckOutModel.BuyerBuyingCreditInfo == null)
                    {
                        ldf.FifthContainer.Visibility = Visibility.Collapsed;
                    }
                }
                // Without code 101307 the first container is collapsed outright, because no
                // earlier step decides its visibility.
                if (isPaymentDetail == false)
                {
                    ldf.FirstContainer.Visibility = Visibility.Collapsed;
                }
                if (isShopWelcome == false)
                {
                    ldf.SixthContainer.Visibility = Visibility.Collapsed;
                }
                object systemName = "Windows 7 旗舰版 6.1";
                #region 拼接微信
                // ClearValue removes any locally set Width and Height on the four QR Image
                // elements. Their size then falls back to what the control itself defines, unless
                // the branch below sets it again.
                ldf.ShopWeChat.ClearValue(FrameworkElement.WidthProperty);
                ldf.ShopWeChat.ClearValue(FrameworkElement.HeightProperty);
                ldf.SecondWeChat.ClearValue(FrameworkElement.WidthProperty);
                ldf.SecondWeChat.ClearValue(FrameworkElement.HeightProperty);
                ldf.WeChat.ClearValue(FrameworkElement.WidthProperty);
                ldf.WeChat.ClearValue(FrameworkElement.HeightProperty);
                ldf.BuyerBuyingCreditInfoWeChat.ClearValue(FrameworkElement.WidthProperty);
                ldf.BuyerBuyingCreditInfoWeChat.ClearValue(FrameworkElement.HeightProperty);
                // Each GetQRCode call reads a QRCodeImage string from a sub-object of the model,
                // so ShopWelcome, SalesmanMark, PackageBillingInfo and BuyerBuyingCreditInfo must
                // all be non-null here.
                BitmapImage QRCodeImage = GetQRCode(billCheckOutModel.ShopWelcome.QRCodeImage);
                BitmapImage QRCodeImage1 = GetQRCode(billCheckOutModel.SalesmanMark.QRCodeImage);
                BitmapImage QRCodeImage2 = GetQRCode(billCheckOutModel.PackageBillingInfo.QRCodeImage);
                BitmapImage QRCodeImage3 = GetQRCode(billCheckOutModel.BuyerBuyingCreditInfo.QRCodeImage);
                if (systemName.ToString() == "未知 操作系统" || systemName.ToString() == "Windows XP|5.1.2600" || systemName.ToString() == "Windows Server 2003")
                {
                    ldf.WhitesPaceUpPC.Visibility = Visibility.Visible;
                    ldf.WhitesPaceUp.Visibility = Visibility.Collapsed;
                    ldf.ShopWeChat.Width = QRCodeImage.Width;
                    ldf.ShopWeChat.Height = QRCodeImage.Height;
                    ldf.SecondWeChat.Width = QRCodeImage1.Width;
                    ldf.SecondWeChat.Height = QRCodeImage1.Height;
                    ldf.WeChat.Width = QRCodeImage2.Width;
                    ldf.WeChat.Height = QRCodeImage2.Height;
                    ldf.BuyerBuyingCreditInfoWeChat.Width = QRCodeImage3.Width;
                    ldf.BuyerBuyingCreditInfoWeChat.Height = QRCodeImage3.Height;
                }
                else
                {
                    ldf.WhitesPaceUpPC.Visibility = Visibility.Collapsed;
                    ldf.WhitesPaceUp.Visibility = Visibility.Collapsed;
                }
                // The image sources are assigned after the size handling, whichever branch ran.
                ldf.ShopWeChat.Source = QRCodeImage;
                ldf.SecondWeChat.Source = QRCodeImage1;
                ldf.WeChat.Source = QRCodeImage2;
                ldf.BuyerBuyingCreditInfoWeChat.Source = QRCodeImage3;
                #endregion
                ((IAddChild)fpage_one).AddChild(ldf);
                PageContent pageContent_one = new PageContent();
                ((IAddChild)pageContent_one).AddChild(fpage_one);
                FixedPage fpage_two = new FixedPage();
                ListDetailFormPrintExtendMoneyBill ldfp = GetListDetailFormPrintExtendMoneyBillMentod(billCheckOutModel, int.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "printWidth")), int.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "printHeight")), isMoneyBill);
                ((IAddChild)fpage_two).AddChild(ldfp);
                PageContent pageContent_two = new PageContent();
                ((IAddChild)pageContent_two).AddChild(fpage_two);
                // Page one is always added first, and the branches below append more pages after
                // it.
                document.Pages.Add(pageContent_one);
                // The test is met when the open-room time's year equals the current year minus 115
                // and isCheckOutCardBillInverted is 1. The page order is then one, two, one, two.
                if ((billCheckOutModel.BillOrderDataInfo.t_open_room_time.Year == DateTime.Now.AddYears(-115).Year) && int.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "isCheckOutCardBillInverted")) == 1)
                {
                    document.Pages.Add(pageContent_two);
                    document.Pages.Add(pageContent_one);
                    document.Pages.Add(pageContent_two);
                }
                else
                {
                    // This branch needs BillItemInfoModels to be non-null for the Count check. It
                    // matches when ladder prices exist but no item models do, and it appends pages
                    // two, one, two.
                    if (int.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "isCheckOutCardBillInverted")) == 1 && billCheckOutModel.BillOrderDataInfo.t_bill_order_d_ladder_price.Count > 0 && billCheckOutModel.BillItemInfoModels.Count <= 0)
                    {
                        document.Pages.Add(pageContent_two);
                        document.Pages.Add(pageContent_one);
                        document.Pages.Add(pageContent_two);
                    }
                    else
                    {
                        if (int.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "isCheckOutCardBillInverted")) == 1 && isMoneyBill)
                        {
                            // For an inverted money bill with GoodsNumber above zero, only page
                            // two is appended, which gives one, two. Zero goods gives one, two,
                            // one, two.
                            if (billCheckOutModel.GoodsNumber > 0)
                            {
                                document.Pages.Add(pageContent_two);
                            }
                            else
                            {
                                document.Pages.Add(pageContent_two);
                                document.Pages.Add(pageContent_one);
                                document.Pages.Add(pageContent_two);
                            }
                        }
                        else
                        {
                            // In the non-inverted path page one is added again, and page two
                            // follows only if any goods, service or package amount is positive.
                            // For example, GoodsMoney 0 and ServerNumber 2 gives one, one, two.
                            document.Pages.Add(pageContent_one);
                            if (billCheckOutModel.GoodsMoney > 0 || billCheckOutModel.ServerNumber > 0 || billCheckOutModel.ServerMoney > 0 || billCheckOutModel.PackageNumber > 0 || billCheckOutModel.PackageMoney > 0)
                            {
                                document.Pages.Add(pageContent_two);
                            }
                        }
                    }
                }

                // 是否可以输出
                var queueName = PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "PrintQueryName");
                // When IsSendPrintData is false, the document is still built and the method still
                // reports "已打印", but no job reaches a printer.
                if (PublicInfoManager.ConfigSettingInfo.IsSendPrintData)
                {
                    // The dialog is never shown. The queue is assigned directly, so the job goes
                    // to the queue named by the PrintQueryName setting without user input.
                    PrintDialog printDialog = new PrintDialog();
                    PrintQueue queue = PublicInfoManager.GetPrintQueue(queueName);
                    printDialog.PrintQueue = queue;
                    // The paginator is taken through IDocumentPaginatorSource, and "账单打印" becomes
                    // the job's name in the print queue.
                    printDialog.PrintDocument(((IDocumentPaginatorSource)document).DocumentPaginator, "账单打印");
                }
                return "已打印";
            }

            return returnMessage;
            #endregion
        }
        #endregion

        #region 打印账单
        /// <summary>
        /// 打印账单
        /// </summary>
        ///// <param name="billCheckOutModel">账单打印model</param>
        ///// <returns></returns>
        static void PrintFormDetail(BillCheckPrintModel billCheckOutModel)
        {
            //打印账单明细表
            ListDetailForm listDetailForm = GetListDetailFormMentod(billCheckOutModel, int.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "printWidth")), int.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "printHeight")));
            // The size is read and truncated to int before GridHide runs, so PrintEle receives the
            // size the form had right after filling.
            int width = (int)listDetailForm.Width;
            int height = (int)listDetailForm.Height;
            listDetailForm.GridHide();
            BaseUserControl.BaseUserControl.PrintEle(listDetailForm, width, height);
            // The first form's reference is dropped before the extension form is built. The two
            // forms print as separate PrintEle jobs, in this order.
            listDetailForm = null;
            //打印账单明细表扩展（收银待查打印等）
            ListDetailFormPrintExtend listDetailFormPrintExtend = GetListDetailFormPrintExtendMentod(billCheckOutModel, int.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "printWidth")), int.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "printHeight")));
            width = (int)listDetailFormPrintExtend.Width;
            height = (int)listDetailFormPrintExtend.Height;
            listDetailFormPrintExtend.GridHide();
            BaseUserControl.BaseUserControl.PrintEle(listDetailFormPrintExtend, width, height);
        }
        #endregion

        #region 手工账单打印
        /// <summary>
        /// 手工账单打印
        /// </summary>
        ///// <param name="billCheckOutModel">账单打印model</param>
        ///// <returns></returns>
        static void HandPrintFormDetail(BillCheckPrintModel billCheckOutModel)
        {
            //打印账单明细表
            ListDetailForm listDetailForm = GetListDetailFormMentod(billCheckOutModel, int.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "printWidth")), int.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "printHeight")), true);
            int width = (int)listDetailForm.Width;
            int height = (int)listDetailForm.Height;
            listDetailForm.GridHide();
            BaseUserControl.BaseUserControl.PrintEle(listDetailForm, width, height);
        }
        #endregion

        #region 手工账单打印扩展
        /// <summary>
        /// 手工账单打印扩展
        /// </summary>
        ///// <param name="billCheckOutModel">账单打印model</param>
        ///// <returns></returns>
        static void HandPrintFormDetailExtend(BillCheckPrintModel billCheckOutModel)
        {
            //打印账单明细表扩展（收银待查打印等）
            ListDetailFormPrintExtend listDetailFormPrintExtend = GetListDetailFormPrintExtendMentod(billCheckOutModel, int.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "printWidth")), int.Parse(PublicInfoManager.GetDeviceParamSetting("CheckOutPrint", "printHeight")), true);
            int width = (int)listDetailFormPrintExtend.Width;
            int height = (int)listDetailFormPrintExtend.Height;
            listDetailFormPrintExtend.GridHide();
            BaseUserControl.BaseUserControl.PrintEle(listDetailFormPrintExtend, width, height);
        }
        #endregion

        #region 支付后冲点并且打印账单
        /// <summary>
        /// 支付后冲点并且打印账单
        /// </summary>
        ///// <param name="billCheckOutModel">账单打印model</param>
        ///// <returns></returns>
        static string PaidPunchAndPrintMethod(BillCheckPrintModel billCheckOutModel)
        {
            // No punch or print step runs here, and the method returns "Success" for any input,
            // including null.
            return "Success";

        }
        #endregion
        #endregion
    }
}
