/*
 * Lays out one CardPannelControl per ModuleControl in ModuleControls when loaded, giving each card
 * its model and the panel's click handler. This way, item clicks from every card reach the single
 * ModuleClickedEvent delegate.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace VeltaVia.Views.BackgroundViews.GuestRoomControls
{
    /// <summary>
    /// ModuleControlPanel.xaml 的交互逻辑
    /// </summary>
    public partial class ModuleControlPanel : UserControl
    {
        List<ModuleControl> _ModuleControls;
        /// <summary>
        /// 模块集合
        /// </summary>
        public List<ModuleControl> ModuleControls
        {
            get { return _ModuleControls; }
            set { _ModuleControls = value; }
        }

        /// <summary>
        /// 模块项点击事件
        /// </summary>
        public CardPannelControl.ModuleClickHandle ModuleClickedEvent;
        public ModuleControlPanel()
        {
            _ModuleControls = new List<ModuleControl>();
            InitializeComponent();
        }

        void ModuleControlPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // A null list leaves any existing cards in place.
            if (ModuleControls == null)
            {
                return;
            }
            this.wpModulePanel.Children.Clear();
            foreach (ModuleControl mcl in ModuleControls)
            {
                CardPannelControl cpc = new CardPannelControl();
                // The delegate is copied when each card is made, so ModuleClickedEvent must be set
                // before loading; reassigning it later does not reach existing cards.
                cpc.ModuleClickEvent = this.ModuleClickedEvent;
                cpc.ModuleModel = mcl;
                // Cards are cleared first, so loading again rebuilds a single set.
                this.wpModulePanel.Children.Add(cpc);
            }

        }
    }
}
