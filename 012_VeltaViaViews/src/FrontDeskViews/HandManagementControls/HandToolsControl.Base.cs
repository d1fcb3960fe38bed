/*
 * Adjusts the hand tools toolbar after load and refreshes the text on its buttons. When the
 * control loads, UserControl_Loaded reads the running soft version. Under T102Version it collapses
 * the group management and hand exchange room buttons, and it does this after the constructor's
 * InitControl has already set visibility. loadShortcutKeyText sends each button's FunctionCode and
 * current caption, with 0, to ShortCutKeysToolStripManager.loadShortCutKeysDic. For most buttons
 * it writes the returned text back as the new caption. Each caption is read through
 * Content.ToString(), so every listed button must already have content.
 */
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GarviTro;
using VeltaVia.Modules.ForegroundManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.HandManagementControls
{
   public  partial  class HandToolsControl
    {
        /// <summary>
        /// Loaded fires after the constructor, so anything collapsed here wins over what
        /// InitControl chose for the same button. For example, in RooomHandPattern InitControl
        /// never hides btngroupManagement, but T102Version still collapses it here. In WPF, Loaded
        /// can fire again if the control is removed and put back in a visual tree. That is harmless
        /// because this handler only collapses.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.T102Version:
                    {
                        btngroupManagement.Visibility = System.Windows.Visibility.Collapsed;
                        BtnHandExchangeRoom.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    break;
                // TeaVersion, and any version with no case of its own, keeps the visibility
                // InitControl set.
                case GarviTro.VersionManager.SoftVersionType.TeaVersion:
                    break;
            }
        }


        /// <summary>
        /// Each call gets the button's current caption as input, so calling this twice passes the
        /// already-returned text back in rather than the caption from markup.
        /// </summary>
        public void loadShortcutKeyText()
        {
            //前台按钮功能的快捷键;
            btnHairhand.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnHairhand.FunctionCode, btnHairhand.Content.ToString(), 0);
            btninhand.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btninhand.FunctionCode, btninhand.Content.ToString(), 0);
            btnhandback.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnhandback.FunctionCode, btnhandback.Content.ToString(), 0);
            btnHandtransfer.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnHandtransfer.FunctionCode, btnHandtransfer.Content.ToString(), 0);
            btngroupManagement.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btngroupManagement.FunctionCode, btngroupManagement.Content.ToString(), 0);
            btnConsumerReturn.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnConsumerReturn.FunctionCode, btnConsumerReturn.Content.ToString(), 0);
            btnDocumentsQuery.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnDocumentsQuery.FunctionCode, btnDocumentsQuery.Content.ToString(), 0);
            MemTimesConsumption.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(MemTimesConsumption.FunctionCode, MemTimesConsumption.Content.ToString(), 0);
            btnPreBill.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnPreBill.FunctionCode, btnPreBill.Content.ToString(), 0);
            btnReCheckOut.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnReCheckOut.FunctionCode, btnReCheckOut.Content.ToString(), 0);
            btncloseanaccount.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btncloseanaccount.FunctionCode, btncloseanaccount.Content.ToString(), 0);
            btnShift.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnShift.FunctionCode, btnShift.Content.ToString(), 0);
            btnBusinessParameterSetting.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnBusinessParameterSetting.FunctionCode, btnBusinessParameterSetting.Content.ToString(), 0);
            btnExit.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(btnExit.FunctionCode, btnExit.Content.ToString(), 0);
            // For these three buttons the returned text is not assigned, so their captions stay as
            // they were before the call.
            ShortCutKeysToolStripManager.loadShortCutKeysDic(btnGoodsComms.FunctionCode, btnGoodsComms.Content.ToString(), 0);
            ShortCutKeysToolStripManager.loadShortCutKeysDic(btnGoodComs.FunctionCode, btnGoodComs.Content.ToString(), 0);
            ShortCutKeysToolStripManager.loadShortCutKeysDic(MemRecharge.FunctionCode, MemRecharge.Content.ToString(), 0);
        }

        private void menu_Close(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
