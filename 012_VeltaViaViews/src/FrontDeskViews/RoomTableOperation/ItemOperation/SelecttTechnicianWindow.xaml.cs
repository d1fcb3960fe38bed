/*
 * Dialog that picks how a technician is assigned, stored as a numeric code in type. The caller may
 * set typeName before showing it to preselect a radio button. Window_Loaded also shows the call
 * and select options for two software versions. Saving maps the checked radio button to type and
 * closes, and the caller reads type afterwards; typeName is never updated by this window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VeltaVia.ViewModel;
using FenteTia.Template;
using VeltaVia.Modules.StaticVariables;
using GarviTro.VersionManager;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// SelecttTechnicianWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelecttTechnicianWindow : WindowBase
    {
        public SelecttTechnicianWindow()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 类型（0：轮班；1：点钟，2：加班，3：呼叫，4：挑选）
        /// </summary>
        public int type = 0;

        /// <summary>
        /// Label used only at load time to choose which radio button starts checked. An
        /// unrecognised label falls back to 轮班.
        /// </summary>
        public string typeName = "轮班";

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Checks run in order and stop at the first checked button. If the label handlers have
            // unchecked every option, nothing matches and type keeps its earlier value, which is 0
            // by default.
            if (radioButtonLZ.IsChecked == true)
            {
                type = 0;
            }
            else if (radioButtonDZ.IsChecked == true)
            {
                type = 1;
            }
            else if (radioButtonJB.IsChecked == true)
            {
                type = 2;
            }
            else if (radioButtonCall.IsChecked == true)
            {
                type = 3;
            }
            else if (radioButtonSelect.IsChecked == true)
            {
                type = 4;
            }
            // type changes only when this handler runs, so a window closed another way leaves type
            // as the caller set it.
            Close();
        }


        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // gridCall and gridSelect are made visible only for WHJS_HZ and WHJS. For other
            // versions their visibility is not touched here.
            switch (Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.WHJS_HZ:
                case GarviTro.VersionManager.SoftVersionType.WHJS:
                    {
                        this.gridCall.Visibility = Visibility.Visible;
                        this.gridSelect.Visibility = Visibility.Visible;
                    }
                    break;
            }

            // Maps the label to a button, with 加钟 selecting radioButtonJB. For example, typeName
            // 点钟 checks radioButtonDZ, which Save then maps to type 1.
            switch (typeName)
            {
                case "轮班": radioButtonLZ.IsChecked = true; break;
                case "点钟": radioButtonDZ.IsChecked = true; break;
                case "加钟": radioButtonJB.IsChecked = true; break;
                case "呼叫": radioButtonCall.IsChecked = true; break;
                case "挑选": radioButtonSelect.IsChecked = true; break;
                default:
                    radioButtonLZ.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Clicking a label toggles its radio button, so a second click on the checked option
        /// unchecks it and can leave no option checked.
        /// </summary>
        private void labelSelect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (radioButtonSelect.IsChecked == true)
            {
                radioButtonSelect.IsChecked = false;
            }
            else
            {
                radioButtonSelect.IsChecked = true;
            }
        }

        /// <summary>
        /// Same toggle for the call option.
        /// </summary>
        private void labelCall_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (radioButtonCall.IsChecked == true)
            {
                radioButtonCall.IsChecked = false;
            }
            else
            {
                radioButtonCall.IsChecked = true;
            }
        }

        /// <summary>
        /// Same toggle for radioButtonJB, which Save maps to type 2.
        /// </summary>
        private void labeljb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (radioButtonJB.IsChecked == true)
            {
                radioButtonJB.IsChecked = false;
            }
            else
            {
                radioButtonJB.IsChecked = true;
            }
        }

        /// <summary>
        /// Same toggle for radioButtonDZ, which Save maps to type 1.
        /// </summary>
        private void labeldz_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (radioButtonDZ.IsChecked == true)
            {
                radioButtonDZ.IsChecked = false;
            }
            else
            {
                radioButtonDZ.IsChecked = true;
            }
        }

        /// <summary>
        /// Same toggle for radioButtonLZ. Unchecking it leaves type unchanged on save if nothing
        /// else is checked.
        /// </summary>
        private void labellz_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (radioButtonLZ.IsChecked == true)
            {
                radioButtonLZ.IsChecked = false;
            }
            else
            {
                radioButtonLZ.IsChecked = true;
            }
        }

    }
}
