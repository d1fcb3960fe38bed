/*
 * Shows the user manual that matches the running software version in a DocumentViewer. When the
 * window loads, LoaderXpsDoc maps PublicVariables.CurrentVersion.CurrentSoftVersion to an XPS file
 * under LocalFiles. If that file exists, it opens it read-only and hands its fixed document
 * sequence to the viewer. A viewer Loaded handler then focuses the viewer and fits the page to its
 * width.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.IO;
using System.Windows.Xps.Packaging;
using GarviTro.VersionManager;
using VeltaVia.Modules.StaticVariables;
using System.Windows.Xps.Serialization;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.UserGuide
{
    /// <summary>
    /// UserGuideView.xaml 的交互逻辑
    /// </summary>
    public partial class UserGuideView : FenteTia.Template.WindowBase
    {
        public UserGuideView()
        {
            InitializeComponent();
        }

        private void LoaderXpsDoc()
        {
            // Fallback for versions without a case below. It is the same file as the Adult case.
            string strPath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "LocalFiles", "用户使用手册","成人版.xps");

            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.ZenrarenVipSoft_Adult:
                    strPath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "LocalFiles", "用户使用手册", "成人版.xps");
                    break;
                case SoftVersionType.ZenrarenVipSoft_AdultNoKa:
                    strPath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "LocalFiles", "用户使用手册", "简洁版.xps");
                    break;
                case SoftVersionType.ZenrarenVipSoft_AdultBedWithTV:
                    strPath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "LocalFiles", "用户使用手册", "床位版.xps");
                    break;
                case SoftVersionType.ZenrarenVipSoft_AdultWithHtmlTV:
                    strPath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "LocalFiles", "用户使用手册", "高端版.xps");
                    break;
                case SoftVersionType.ZenrarenVipSoft_ChineseMedicine:
                    // The slash in this name makes the path point to a file inside a subfolder of
                    // the manual folder.
                    strPath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "LocalFiles", "用户使用手册", "中医/美容版.xps");
                    break;
                case SoftVersionType.ZenrarenVipSoft_EleController:
                    strPath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "LocalFiles", "用户使用手册", "电控版.xps");
                    break;
            }

            // A missing file leaves the viewer empty, and no message is shown.
            if (File.Exists(strPath))
            {
                XpsDocument doc = new XpsDocument(strPath, FileAccess.Read);
                this.docViewUserGuide.Document = doc.GetFixedDocumentSequence();
                // Subscribed after the document is set, so the fit-to-width runs on a viewer that
                // already holds the pages.
                this.docViewUserGuide.Loaded += new RoutedEventHandler(docViewUserGuide_Loaded);
            }
        }
        void docViewUserGuide_Loaded(object sender, RoutedEventArgs e)
        {
            DocumentViewer docViewer = sender as DocumentViewer;
            // Gives the viewer keyboard focus so its keyboard navigation works without a click
            // first.
            Keyboard.Focus(docViewer);
            // Scales the page so that its width fills the viewer.
            docViewer.FitToWidth();

        }
        private Stream ConvertBytesToStream(byte[] byteArry)
        {
            // The caller owns the returned stream and is responsible for disposing it.
            Stream streamDoc = new MemoryStream(byteArry);
            return streamDoc;
        }

        private void wndUserGuideView_Loaded(object sender, RoutedEventArgs e)
        {
            LoaderXpsDoc();
        }
    }
}
