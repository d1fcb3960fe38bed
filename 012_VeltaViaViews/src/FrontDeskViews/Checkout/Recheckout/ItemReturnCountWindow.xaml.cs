/*
 * A modal dialog that asks for a quantity no greater than a known previous count. The caller sets
 * m_OldCount, m_InputType and delegateCountMethod before showing it. On load the old count fills
 * both text fields and the entry is selected. Confirm validates InputCount, then hands the value
 * to the delegate, stores it and closes.
 */
using System;
using System.Windows;
using FenteTia.Template;

namespace VeltaVia.Views.FrontDeskViews.Checkout.Recheckout
{
    /// <summary>
    /// ItemReturnCountWindow
    /// </summary>
    public partial class ItemReturnCountWindow : WindowBase
    {
        private decimal _InputCount;
        public Action<decimal> delegateCountMethod = null;
        /// <summary>
        /// Upper bound for the entry, and the value preloaded into both text fields on load.
        /// </summary>
        public decimal m_OldCount = 0;
        public decimal m_InputCount = 0;
        public int m_InputType = 0;

        public decimal InputCount
        {
            get { return _InputCount; }
            set { _InputCount = value; OnPropertyChanged("InputCount"); }
        }

        public ItemReturnCountWindow()
        {
            InitializeComponent();
        }

        private void ctrlNumKeyBoardWatermarkTextBox_ConfirmClick(object sender, RoutedEventArgs e)
        {
            // Accepts only values where 0 < InputCount <= m_OldCount. With m_OldCount 3, an entry
            // of 3 closes the window, while 0 or 4 shows a message and keeps it open.
            if (InputCount <= 0)
            {
                MessageBoxHelper.ShowMessage("", "");
            }
            else if (InputCount > m_OldCount)
            {
                MessageBoxHelper.ShowMessage("", "");
            }
            else
            {
                if (delegateCountMethod != null)
                {
                    delegateCountMethod(InputCount);
                }
                // The value is stored even when no delegate is set, so callers can still read
                // m_InputCount after the dialog closes.
                m_InputCount = InputCount;
                Close();
            }
        }

        private void ctrlNumKeyBoardPassowrd_ClearClick(object sender, RoutedEventArgs e)
        {
            txtCount.Text = "";
            txtCount.Focus();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only type 1 changes the label; any other value leaves its XAML content as it is.
            if (m_InputType == 1)
            {
                lbFillAmount.Content = "";
            }
            txtOldCount.Text = m_OldCount.ToString("");
            txtCount.Text = m_OldCount.ToString("");
            txtCount.Focus();
            txtCount.SelectAll();
        }
    }
}
