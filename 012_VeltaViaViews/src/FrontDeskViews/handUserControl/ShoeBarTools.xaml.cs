/*
 * A toolbar control that routes each button click by the clicked button's element name. A click on
 * BtnCancelVipHand opens a modal CommodityExpendWindow owned by the current window, and any other
 * name is passed to handToolBarDalegate. loadShortcutKeyText rewrites two buttons' captions
 * through a shortcut-key lookup keyed by their function codes.
 */
using System.Windows;
using System.Windows.Controls;
using static VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager;

namespace VeltaVia.Views.FrontDeskViews.handUserControl
{
    /// <summary>
    /// ShoeBarTools.xaml 的交互逻辑
    /// </summary>
    public partial class ShoeBarTools : UserControl
    {
        public delegate void HandToolBarDalegate(string toolBtnName);
        /// <summary>
        /// The host assigns this; while it is null, clicks that are not handled in the switch do
        /// nothing.
        /// </summary>
        public HandToolBarDalegate handToolBarDalegate = null;
        public ShoeBarTools()
        {
            InitializeComponent();
        }

        private void BtnHand_Click(object sender, RoutedEventArgs e)
        {
            FenteTia.Controls.Buttons.ZenrarenButtonEx item = sender as FenteTia.Controls.Buttons.ZenrarenButtonEx;
            if (item == null)
                return;
            var mfunctionCode = item.Name;
            switch (mfunctionCode)
            {
                case "BtnCancelVipHand":
                    {
                        VeltaVia.Views.FrontDeskViews.CommodityExpend.CommodityExpendWindow ff = new CommodityExpend.CommodityExpendWindow();
                        ff.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
                        ff.ShowDialog();

                        // Returning here keeps this button's name from reaching the delegate.
                        return;
                    }
            }
            //获取哪一个按钮的点击事件
            if (handToolBarDalegate != null)
                handToolBarDalegate(mfunctionCode);
        }


        /// <summary>
        /// 加载快捷键
        /// </summary>
        public void loadShortcutKeyText()
        {
            // Passes the button's function code and current caption, and the returned text
            // replaces the caption.
            btnBusinessParameterSetting.Content = loadShortCutKeysDic(this.btnBusinessParameterSetting.FunctionCode, this.btnBusinessParameterSetting.Content.ToString(), 0);
            btnExit.Content = loadShortCutKeysDic(this.btnExit.FunctionCode, this.btnExit.Content.ToString(), 0);
        }
    }
}
