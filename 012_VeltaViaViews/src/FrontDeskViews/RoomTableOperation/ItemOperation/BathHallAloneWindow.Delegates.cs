/*
 * Declares two delegate types for the partial BathHallAloneWindow class. The public one takes an
 * ObservableCollection of PrestoreItemModel. The private one takes a PrintDialog together with a
 * DocumentPaginator.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using ElmeVia.Models.Model;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// BathHallAloneWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BathHallAloneWindow : WindowBase
    {
        #region 保存后要刷新的对象

        /// <summary>
        /// 打印窗口刷新委托
        /// </summary>
        /// <param name="PrestoreItemList"></param>
        public delegate void SellProductModelListDelegate(ObservableCollection<PrestoreItemModel> PrestoreItemList);

        #endregion

        #region 服务

        /// <summary>
        /// Pairs the dialog with its paginator so that both reach the target method through a
        /// single delegate invocation.
        /// </summary>
        private delegate void PrintDocumentDelegate(PrintDialog pdlg, DocumentPaginator paginator);
        #endregion
    }
}
