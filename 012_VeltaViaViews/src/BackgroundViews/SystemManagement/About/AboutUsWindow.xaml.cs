/*
 * Fills the about window's agent labels when it loads. GetAgentInfo first clears the phone,
 * company and address labels and refills them from an INI file next to the executable. The Loaded
 * handler then lets non-empty values in PublicVariables.CurrentAgentInfo override the company and
 * phone. The address comes only from the INI file.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Diagnostics;
using QuaviNex.Common;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.About
{
    /// <summary>
    /// AboutUsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AboutUsWindow : FenteTia.Template.WindowBase
    {
        public AboutUsWindow()
        {
            InitializeComponent();
        }

        void wndAboutUs_Loaded(object sender, RoutedEventArgs e)
        {
            // Must run before the overrides below. For example, INI Company "A" with AgentCompany
            // "B" shows B, while an empty AgentCompany leaves A.
            this.GetAgentInfo();

            if (PublicVariables.CurrentAgentInfo != null && !string.IsNullOrEmpty(PublicVariables.CurrentAgentInfo.AgentCompany))
            {
                this.labelAgentCompanyName.Content = PublicVariables.CurrentAgentInfo.AgentCompany;
            }
            if (PublicVariables.CurrentAgentInfo != null && !string.IsNullOrEmpty(PublicVariables.CurrentAgentInfo.AgentTelphone))
            {
                this.labelAgentPhone.Content = PublicVariables.CurrentAgentInfo.AgentTelphone;
            }
        }

        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        void GetAgentInfo()
        {
            // The labels are blanked first so that a missing INI file or key leaves them empty.
            this.labelAgentPhone.Content = "";
            this.labelAgentCompanyName.Content = "";
            this.labelAgentAddress.Content = "";
        
            // Uses the folder of the running executable's main module, not the working directory.
            string sBaseDir = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            // Reads the keys Telphone, Company and Address from the AgentInfo section of this
            // file.
            string strCheckFile = sBaseDir + @"\LocalFiles\CountdownRegister.ini";

            if (System.IO.File.Exists(strCheckFile))
            {
                IniFileManager Install = new IniFileManager(strCheckFile);
                this.labelAgentPhone.Content = Install.iniReadValue("AgentInfo", "Telphone");
                this.labelAgentCompanyName.Content = Install.iniReadValue("AgentInfo", "Company");
                this.labelAgentAddress.Content = Install.iniReadValue("AgentInfo", "Address");
            }

        }

        void hLinkWebSite_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink aa = sender as Hyperlink;
            // Hands the link's absolute URI to Process.Start, which opens it with the system's
            // default handler.
            Process.Start(new ProcessStartInfo(aa.NavigateUri.AbsoluteUri));
        }

        /// <summary>
        /// Unlike the Loaded handler, copies the company and phone whenever CurrentAgentInfo
        /// exists, even when they are null or empty.
        /// </summary>
        void wndAboutUs_Loaded2()
        {
            if (PublicVariables.CurrentAgentInfo != null)
            {

                this.labelAgentCompanyName.Content = PublicVariables.CurrentAgentInfo.AgentCompany;
                this.labelAgentPhone.Content = PublicVariables.CurrentAgentInfo.AgentTelphone;
            }
        }


    }
}
