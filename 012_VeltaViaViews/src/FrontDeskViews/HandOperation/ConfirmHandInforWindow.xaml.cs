/*
 * Asks the operator to confirm a hand tag by entering its internal code, with the tag's number and
 * name shown for reference. The caller must set HandInfor before showing the window, because
 * Loaded reads it. After the window closes, the caller checks isDetermine: true means a matching
 * code was entered. The save button accepts only the internal code, while pressing Enter also
 * accepts the tag number.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;


namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// ConfirmHandInforWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ConfirmHandInforWindow : WindowBase
    {
        //手牌信息
        private base_hand_info handInfo;
        public base_hand_info HandInfor
        {
            set
            {
                handInfo = value;
                OnPropertyChanged("HandInfor");
            }
            get
            {
                return handInfo;
            }
        }


        //判断是否确认输入正确
        public bool isDetermine = false;

        public ConfirmHandInforWindow()
        {
            InitializeComponent();
        }

        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        { 
            // Input is trimmed before comparison, so leading or trailing spaces don't cause a
            // mismatch.
            if (this.HandInfor.v_hand_isn == this.TextBoxsHandInternalCode.Text.Trim())
            {
                this.isDetermine = true;
                this.Close();
            }
            else
            {
                MessageBoxHelper.ShowMessageBoxInfo("输入错误，请重新输入或退出。", "提示");
                // Selecting all the text lets the next typing replace the wrong entry.
                this.TextBoxsHandInternalCode.SelectAll();
            }
        }

        private void ConfirmHandInfo_Loaded(object sender, RoutedEventArgs e)
        {
            LabelsHandNo.Content = HandInfor.v_no;
            LabelsHandName.Content = HandInfor.v_name;
            // The field starts filled with the tag's own internal code, fully selected and
            // focused.
            TextBoxsHandInternalCode.Text = HandInfor.v_hand_isn;
            TextBoxsHandInternalCode.Focus();
            TextBoxsHandInternalCode.SelectAll();
        }

        private void TextBoxsHandInternalCode_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                string code = this.TextBoxsHandInternalCode.Text.Trim();
                // On Enter, either value matches. For example, typing the tag number and pressing
                // Enter confirms, although the save button would reject that same entry.
                if (code == this.HandInfor.v_hand_isn || code == this.HandInfor.v_no)
                {
                    this.isDetermine = true;
                    this.Close();
                }
                else
                {
                    MessageBoxHelper.ShowMessageBoxInfo("输入错误，请重新输入或退出。", "提示");
                    this.TextBoxsHandInternalCode.SelectAll();
                }
            }
        }
    }
}
