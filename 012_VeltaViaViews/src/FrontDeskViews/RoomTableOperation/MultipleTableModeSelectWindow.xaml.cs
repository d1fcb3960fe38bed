/*
 * Shows a dialog that asks whether a table is handled on its own or together with its related
 * tables, with the title and button captions set by the chosen mode. The caller sets
 * m_modeCurrentUseRoom and m_eMultipleTableMode before the window loads, because Window_Loaded
 * reads them to fill the captions and the related-table list. The Yes and No handlers, also
 * reached through the Enter and plus keys, store the choice in m_bMultipleSelected and
 * m_CancelTable and close the window. The caller reads those fields back afterwards.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;


namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation
{
    /// <summary>
    /// MultipleTableModeSelectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MultipleTableModeSelectWindow : WindowBase
    {
        public GarviTro.base_room_Info m_modeCurrentUseRoom;
        /// <summary>
        /// The numeric values are fixed at 0 to 2. In this window the mode changes only the title
        /// and the button captions that FillDataToControls sets.
        /// </summary>
        public enum MultipleTableMode
        {
            MultipleTableMode_OrderDishes = 0,//先吃后付
            MultipleTableMode_CheckOut = 1,//并台结账
            MultipleTableMode_PreprintBills = 2,//预打发票
        }
        public MultipleTableMode m_eMultipleTableMode;
        /// <summary>
        /// True only after the Yes path. It stays false after No or when the window is closed any
        /// other way.
        /// </summary>
        public bool m_bMultipleSelected;
        /// <summary>
        /// Starts true so that closing the window without either button reports a cancel. Both
        /// button handlers clear it.
        /// </summary>
        public bool m_CancelTable;

        public MultipleTableModeSelectWindow()
        {
            m_modeCurrentUseRoom = null;
            m_eMultipleTableMode = MultipleTableMode.MultipleTableMode_OrderDishes;
            m_bMultipleSelected = false;
            m_CancelTable = true;

            InitializeComponent();
            // Binding against the window itself lets the XAML reach its public members.
            this.DataContext = this;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            FillDataToControls();
        }

        private void FillDataToControls()
        {
            switch (m_eMultipleTableMode)
            {
                case MultipleTableMode.MultipleTableMode_OrderDishes:
                    this.Title = "并台模式选择";
                    this.zenrarenButtonUnitSet.Content = "分台结账";
                    this.zenrarenButtonMultiple.Content = "并台结账";
                    break;
                case MultipleTableMode.MultipleTableMode_CheckOut:
                    this.Title = "并台模式选择";
                    this.zenrarenButtonUnitSet.Content = "确认退出";
                    this.zenrarenButtonMultiple.Content = "并台结账";
                    break;
                case MultipleTableMode.MultipleTableMode_PreprintBills:
                    this.Title = "并台模式选择";
                    this.zenrarenButtonUnitSet.Content = "分台预打";
                    this.zenrarenButtonMultiple.Content = "并台预打";
                    break;
                default:
                    break;
            }
            // Without a current room, the two table text boxes keep whatever the XAML gives them.
            if (m_modeCurrentUseRoom != null)
            {
                this.ZenrarenTextBoxExSelectTable.Text = m_modeCurrentUseRoom.v_name;
                this.ZenrarenTextBoxExRelevanceTable.Text = "";
                List<base_room_Info> relevanceListModle = null;
                // A room with a v_gl_no is looked up by that value. Otherwise its own v_no is used
                // as the lookup key.
                if(!string.IsNullOrEmpty(m_modeCurrentUseRoom.v_gl_no))
                {
                    relevanceListModle = RoomInfoManager.Instance.getCzzlLBListByGLNo(m_modeCurrentUseRoom.v_gl_no);
                }
                else
                {
                    relevanceListModle = RoomInfoManager.Instance.getCzzlLBListByGLNo(m_modeCurrentUseRoom.v_no);
                }
                
                if (relevanceListModle != null && relevanceListModle.Count > 0)
                {
                    string relevanceStr = "";
                    foreach (base_room_Info bri in relevanceListModle)
                    {
                        // Only rooms with status 1 or 2 that also carry a v_dd_no are listed. All
                        // other rooms are skipped.
                        if ((bri.i_status == 1 || bri.i_status==2))
                        {
                            if (string.IsNullOrEmpty(bri.v_dd_no))
                            {
                                continue;
                            }
                            // Builds a comma-separated list. For example, the names A and then B
                            // give "A,B", with no leading or trailing comma.
                            if (string.IsNullOrEmpty(relevanceStr) == false)
                            {
                                relevanceStr += ",";
                            }
                            relevanceStr += bri.v_name;
                        }
                    }
                    this.ZenrarenTextBoxExRelevanceTable.Text = relevanceStr;
                }
            }
        }

        private void Button_Yes_Click(object sender, RoutedEventArgs e)
        {
            m_bMultipleSelected = true;
            m_CancelTable = false;
            this.Close();
        }
        private void Button_No_Click(object sender, RoutedEventArgs e)
        {
            m_bMultipleSelected = false;
            m_CancelTable = false;
            this.Close();
        }

        /// <summary>
        /// Plus on either the keypad or the main keyboard takes the No path, and Enter takes the
        /// Yes path. The handlers are called with null arguments, which they do not read. Other
        /// keys do nothing here.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            switch(e.Key)
            {
                case Key.Add:
                case Key.OemPlus: 
                    {
                        Button_No_Click(null, null);
                    }
                    break;
                case Key.Return: 
                    {
                        Button_Yes_Click(null, null);
                    }
                    break;
            }
        }
    }
}
