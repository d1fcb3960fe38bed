/*
 * Edits the single company record. On load it asks CompanyManager whether a record exists, copies
 * the first one into the text boxes and remembers its pk, and that existence check decides whether
 * Save updates or adds. Save requires a non-blank company name and builds a sys_comp_info from the
 * boxes. On success it updates the registration helper's store name, writes a system log entry and
 * closes the window. On failure it shows an error and stays open.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.RegisterSoft;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.Company
{
    /// <summary>
    /// CompanyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CompanyWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// True when a record existed at load. It makes buttonSave_Click call GsxxUpdate instead of
        /// GsxxAdd.
        /// </summary>
        private bool BEditMode = false;

        /// <summary>
        /// Key of the loaded record, sent back with updates. It stays 0 when nothing was loaded.
        /// </summary>
        private int PK = 0;

        public CompanyWindow()
        {
          

            InitializeComponent();

            // Turns off the base window's ShowMaximize and ShowMin flags and fixes the size, so
            // the form opens centered at its designed dimensions.
            this.ShowMaximize = false;

            this.ShowMin = false;

            this.ResizeMode = System.Windows.ResizeMode.NoResize;

            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
        }

        void winCompanyInfo_Loaded(object sender, RoutedEventArgs e)
        {
            TextBoxCompanyName.SelectAll();

            bool bExists = GarviTro.BLL.SystemManagement.CompanyManager.Instance.isExistGsxx();
            if (bExists)
            {
                var storeInfo = GarviTro.BLL.SystemManagement.CompanyManager.Instance.getGsxxLBList().FirstOrDefault();
                if (storeInfo != null)
                {
                    this.TextBoxCompanyName.Text = storeInfo.v_company;
                    this.TextBoxAddress.Text = storeInfo.v_company_address;
                    this.TextBoxEmail.Text = storeInfo.v_company_email;
                    this.TextBoxMobile.Text = storeInfo.v_company_no;
                    this.TextBoxPrincipal.Text = storeInfo.v_company_principal;
                    this.TextBoxPhone.Text = storeInfo.v_company_tel;
                    this.PK = storeInfo.pk;
                }
            }
            // Set even if the list came back empty, in which case Save would send an update with
            // PK 0.
            BEditMode = bExists;
        }

        void buttonSave_Click(object sender, RoutedEventArgs e)
        {
            // Trim is used only for this check: "   " is rejected, but " abc " is saved with its
            // spaces.
            if (string.IsNullOrEmpty(this.TextBoxCompanyName.Text.Trim()))
            {
                MessageBoxHelper.ShowError("输入的公司名称不能为空", "提示");
                this.TextBoxCompanyName.Focus();
                return;
            }
            GarviTro.sys_comp_info gsInfo = new GarviTro.sys_comp_info();
            gsInfo.v_company = this.TextBoxCompanyName.Text;
            gsInfo.v_company_address = this.TextBoxAddress.Text;
            gsInfo.v_company_email = this.TextBoxEmail.Text;
            gsInfo.v_company_no = this.TextBoxMobile.Text;
            gsInfo.v_company_principal = this.TextBoxPrincipal.Text;
            gsInfo.v_company_tel = this.TextBoxPhone.Text;
         
            bool bRet = false;
            if (BEditMode)
            {
                // Only updates carry the key; new records are sent with pk left at its default.
                gsInfo.pk = this.PK;
                bRet = GarviTro.BLL.SystemManagement.CompanyManager.Instance.GsxxUpdate(gsInfo);
            }
            else
            {
                bRet = GarviTro.BLL.SystemManagement.CompanyManager.Instance.GsxxAdd(gsInfo);
            }
            if (bRet)
            {
                
                // Updated only after a successful save, so it matches the name that was actually
                // stored.
                ZenrarenRegisterHelper.m_strStoreName = gsInfo.v_company;//兼容软件注册

                MessageBoxHelper.ShowInformation("保存成功", "提示");

                // Reads PublicVariables.CurrentUser fields without a null check, so a logged-in
                // user is assumed.
                string strLogDesc = string.Format("操作人:{0} 工号:{1} 更改公司信息:公司名称:{2} 法定代表人:{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, gsInfo.v_company, gsInfo.v_company_principal);
                SystemLogger.InsertLoggerToSystem("修改公司信息", strLogDesc);

                this.Close();
            }
            else
            {
                MessageBoxHelper.ShowError("保存失败", "提示");
            }
        }

    }
}
