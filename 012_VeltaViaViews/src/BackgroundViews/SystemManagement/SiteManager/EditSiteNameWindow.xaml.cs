/*
 * Dialog that renames one site: the caller assigns m_station before showing it, Loaded copies the
 * number and name into the text boxes, and Save writes the new name back and hands number and name
 * to ClientSiteManager.
 */
using System.Windows;

using FenteTia.Template;
using FenteTia.Controls.TextBoxs;
using FenteTia.Controls.Buttons;
using VeltaVia.Modules.LogManager;
using FenteTia.Modules;

using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;

using VeltaVia.Modules.StaticVariables;
using System.Windows.Controls;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.SiteManager
{
    /// <summary>
    /// 编辑站点名称的窗口类
    /// </summary>
    public partial class EditSiteNameWindow : WindowBase
    {
        public base_serve_station m_station = null;
        /// <summary>
        /// 编辑站点名称的窗口类构造函数
        /// </summary>
        public EditSiteNameWindow()
        {
            InitializeComponent();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            TextBoxNo.Text = m_station.v_no;
            TextBoxName.Text = m_station.v_name;
        }

        private void TzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Mutates the shared object, so the opening list sees the new name even before it
            // refreshes.
            m_station.v_name = TextBoxName.Text;

            ClientSiteManager.Instance.modifySiteNameValue(m_station.v_no, m_station.v_name);
            // Closes without checking the outcome of the modify call.
            this.Close();
        }
    }
}
