/*
 * Declares, inside a partial print-management class, a private delegate whose signature takes a
 * WPF PrintDialog and a DocumentPaginator, the pair needed to print paginated content through that
 * dialog.
 */
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.CheckoutManager;
using System.Windows.Documents;
using VeltaVia;
using System.Media;
using ElmeVia.Modules.CheckoutManager;
using System.Windows.Threading;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.MemberManager;

namespace VeltaVia.Modules.CheckoutManager
{
	/// <summary>
	/// 结账打印管理类
	/// </summary>
	public partial class CheckOutNewPrintManage
	{
		private delegate void PrintHandle(PrintDialog pdlg, System.Windows.Documents.DocumentPaginator paginator);
	}
	
}
