/*
 * Builds and tears down bill printing. A static constructor seeds shared static fields, including
 * a starting print type, a source and the name string that PrintCheckBill_Model turns into a print
 * queue. PrintCheckBill_Model hands the data context to that queue and then passes it on with the
 * ids, reporting failures through a message call. ReleaseDocumentViewer and RemoveDataContext undo
 * viewer and element state after use.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Xps.Serialization;
using GarviTro.Common;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL;
using VallaNia.Common;
using VallaNia.Models.Model;
using static VallaNia.Models.Model.EnumManager;
using System.Printing;
using GarviTro;

namespace VallaNia.Modules.CheckOutPrintManager.CheckOutPrint
{
    public partial class CheckOutPrintManage
    {
        #region ================== 构造函数 ==================
        /// <summary>
        /// 构造函数
        /// </summary>
        public CheckOutPrintManage()
        {
        }

        /// <summary>
        /// Runs once before any static member is used, so every method here sees these fields
        /// already set.
        /// </summary>
        static CheckOutPrintManage()
        {
            // Starts empty; PrintCheckBill_Model resolves its queue from this value, so it has to
            // be set before a print can find one.
            NEMbHPvXWk = "";
            eYxb6rhlAW = new FixedDocument();
            NYHbc3VJZp = new DocumentViewer();
            T90bJ6UPSe = EPrintType.Report_58;
            E2Gb3vcce6 = (string)Pbtekpi3iHn3r1NAl0l(IQA7N2igZ1rpBNtpZ3A(), j90dN9iE8i8Ycf9eS9T());
            sLcbr36ZiP = CheckOutPrintSource.CheckOutSource_CS;
        }
        #endregion
        #region ================== 方法 ==================

        /// <summary>
        /// 单据打印
        /// </summary>
        private static void PrintCheckBill_Model(object dataContext, object ids)
        {
            try
            {
                // A null result skips the whole print with no message; a result that is not a
                // PrintQueue fails the cast and is silently swallowed by the outer catch.
                var printQueue = (PrintQueue)rglMkCiNYExQj55VdH8(NEMbHPvXWk);
                if (printQueue != null)
                {
                    // This call sits outside the inner try, so its exceptions reach only the
                    // silent outer catch.
                    C3ns2BiipTsg9XAyYwK(dataContext, printQueue);
                    try
                    {
                        // The trailing argument is the string for id 7458 followed by the value of
                        // t18boQhbNf.
                        kj2T64ilTD3NShuS0eZ(dataContext, ids, string.Concat(LookupString(7458), t18boQhbNf));
                    }
                    catch (TargetInvocationException ex)
                    {
                        // All three handlers do the same thing: they show the string for id 7468
                        // followed by the text taken from the exception.
                        EZ4i1DiB2Qp9PHDDnV0(i2bFr6ihqEaoucRX4jT(LxPWLhivtEGETdEeS1m(33554586)), string.Concat(LookupString(7468), (string)EvK4BbipS0PpESyKcha(ex)));
                    }
                    catch (AccessViolationException ex)
                    {
                        EZ4i1DiB2Qp9PHDDnV0(i2bFr6ihqEaoucRX4jT(LxPWLhivtEGETdEeS1m(33554586)), string.Concat(LookupString(7468), (string)EvK4BbipS0PpESyKcha(ex)));
                    }
                    catch (Exception ex)
                    {
                        EZ4i1DiB2Qp9PHDDnV0(i2bFr6ihqEaoucRX4jT(LxPWLhivtEGETdEeS1m(33554586)), string.Concat(LookupString(7468), (string)EvK4BbipS0PpESyKcha(ex)));
                    }
                }
            }
            catch { }
        }

        internal static string LookupString(int id)
        {
            // Looks up the string for the given id and casts the result to string.
            return (string)LEnXAXnt0OhyrVRAW5E.Uh21rlnqvq4ZSCjjvQ1.jtNvy4xBwT(id);
        }
        #endregion

        #region ================== 配置 ==================

        /// <summary>
        /// 释放文档查看器
        /// </summary>
        private static void ReleaseDocumentViewer(object viewer)
        {
            // A viewer that is not a DocumentViewerBase fails the cast below, and with no try here
            // that exception reaches the caller.
            if (viewer == null) return;
            ((DocumentViewerBase)viewer).Document = null;
            Iw4Os2iouNZViotmHgj(viewer, new Rect(0d, 0d, 0d, 0d));
            pbkCVDiPU7wtPK6m4e7(viewer);
            cIHDEgiSgdX2RCZ3AaW();
            ibdsTGiKtdFoX6ujXfb();
        }

        /// <summary>
        /// 清除绑定对象及其子级
        /// </summary>
        private static void RemoveDataContext(object dataContext)
        {
            try
            {
                if (dataContext == null) return;
                // The cast fails for non-DependencyObject input, and the catch below swallows that
                // silently.
                foreach (var item in LogicalTreeHelper.GetChildren((DependencyObject)dataContext))
                {
                    var ele = item as DependencyObject;
                    // Logical children can be plain objects such as text, which have no properties
                    // to clear.
                    if (ele == null) { continue; }
                    // Descendants are handled before the child itself, so clearing runs from the
                    // leaves upward.
                    RemoveDataContext(ele);
                    Gecq0ii8sKW6ljyi56D(ele);
                    ele.ClearValue(FrameworkElement.StyleProperty);
                    // ClearValue removes only local values, so inherited or default values take
                    // effect again.
                    ele.ClearValue(FrameworkElement.DataContextProperty);
                }
                // The root is handled last, after all of its children.
                Gecq0ii8sKW6ljyi56D(dataContext);
                var item2 = dataContext as UIElement;
                if (item2 != null)
                {
                    item2.ClearValue(UIElement.VisibilityProperty);
                    item2.ClearValue(UIElement.IsVisibleProperty);
                }
            }
            catch { }
        }
        #endregion
    }

}
