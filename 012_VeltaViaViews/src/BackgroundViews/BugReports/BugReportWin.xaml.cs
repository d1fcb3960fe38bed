/*
 * Shows an error text in a window whose details box the user can show or hide, growing or
 * shrinking the window by 100 units to fit it; the cancel button closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.Common;

namespace VeltaVia.Views.BackgroundViews.BugReports
{
	/// <summary>
	/// BugReportWin.xaml 的交互逻辑
	/// </summary>
	public partial class BugReportWin : Window
	{
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public BugReportWin(string err)
		{
			InitializeComponent();
			// The text is assigned after InitializeComponent because bugMessage_tbx only exists
			// once the XAML has been loaded.
			bugMessage_tbx.Text = err;
		}

		private void expanderSel_Click(object sender, RoutedEventArgs e)
		{
			if (bugMessage_tbx.Visibility == Visibility.Collapsed)
			{
				// Height and visibility change together so each click undoes the last, e.g. a
				// 300-high window becomes 400 while the box shows and 300 again once it is hidden.
				Height += 100;
				bugMessage_tbx.Visibility = Visibility.Visible;
			}
			else
			{
				Height -= 100;
				bugMessage_tbx.Visibility = Visibility.Collapsed;
			}
		}

		private void cancel_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}


		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "<挂起>")]
		private void BugReportWin_Closed(object sender, EventArgs e)
		{
			Close();
		}

		private void win_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}
	}
}
