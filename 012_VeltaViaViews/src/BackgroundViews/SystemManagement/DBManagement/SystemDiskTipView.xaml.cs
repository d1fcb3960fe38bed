/*
 * Fills a disk warning dialog from the shared PublicVariables.CurrentDiskTipCheck.DiskTipModels
 * list. For each of three error types (database, system and application disk), it takes the first
 * matching entry and writes its text into that section's labels. If no entry matches, it collapses
 * that section.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.DBManagement
{
    /// <summary>
    /// SystemDiskTipView.xaml 的交互逻辑
    /// </summary>
    public partial class SystemDiskTipView : FenteTia.Template.WindowBase
    {
        public SystemDiskTipView()
        {
            this.InitializeComponent();
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // The list is read once, on load, and must already be populated and non-null, or
            // FirstOrDefault throws.
            var tipList = PublicVariables.CurrentDiskTipCheck.DiskTipModels;

            // Only the first entry of each error type is shown; later entries of the same type are
            // ignored.
            var dbModel = tipList.FirstOrDefault(e1 => e1.EDiskErrorType == DiskErrorType.DBDiskError);
            if (dbModel != null)
            {
                // The single spaces pad the text away from the label edges.
                this.labeDbPath.Content = " " + dbModel.DiskRemark + " ";

                this.labelDbTip.Content = " " + dbModel.DiskTip + " ";
            }
            else
            {
                // Collapsed removes the panel from layout, so the remaining sections close up.
                this.spDBPanel.Visibility = Visibility.Collapsed;
            }

            var systemModel = tipList.FirstOrDefault(e1 => e1.EDiskErrorType == DiskErrorType.SystemDiskError);
            if (systemModel != null)
            {
                string diskStr = "";
                // ServiceDisk gets the data-disk prefix, and every other disk type falls through
                // to the operating-system-disk prefix.
                if (systemModel.EDiskType == DiskType.ServiceDisk)
                {
                    diskStr = "HIS数据盘";
                }
                else
                {
                    diskStr = "操作系统盘";
                }

                this.labelSystemPath.Content = " " + diskStr + systemModel.DiskRemark + " 磁盘上 ";

                this.labelSystemTip.Content = " " + systemModel.DiskTip + " ";
            }
            else
            {
                this.spSystemPanel.Visibility = Visibility.Collapsed;
            }

            var appModel = tipList.FirstOrDefault(e1 => e1.EDiskErrorType == DiskErrorType.AppDiskError);
            if (appModel != null)
            {
                string diskStr = "";
                if (appModel.EDiskType == DiskType.ServiceDisk)
                {
                    diskStr = "HIS数据盘";
                }
                else
                {
                    diskStr = "操作系统盘";
                }

                // Unlike the system row, which uses DiskRemark, this row shows DiskName after the
                // prefix.
                this.labelAppPath.Content = " " + diskStr + appModel.DiskName + " 磁盘上 ";

                this.labelAppTip.Content = " " + appModel.DiskTip + " ";
            }
            else
            {
                this.spAppPanel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Closing changes no state; the dialog only informs the user.
        /// </summary>
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
