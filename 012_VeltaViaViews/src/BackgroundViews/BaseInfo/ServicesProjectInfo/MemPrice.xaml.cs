/*
 * A window that holds two decimal prices, raises a change notification whenever either is set, and
 * on Save passes both to the caller through a delegate before closing. The caller supplies the
 * callback through selectedMoneyDelegate, and the list it receives has two entries: MemPriceTwo
 * first, then MemPriceThree.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.ServicesProjectInfo
{
    /// <summary>
    /// MemPrice.xaml 的交互逻辑
    /// </summary>
    public partial class MemPrice : WindowBase
    {
        public decimal memPriceTwo;
        public decimal memPriceThree;
        /// <summary>
        /// Callback that receives the saved prices. It must be assigned before Save is clicked,
        /// because the handler invokes it directly.
        /// </summary>
        public SelectedDishesInfoDataGridViewRowDelegate selectedMoneyDelegate = null;

        public MemPrice()
        {
            InitializeComponent();
        }

        public decimal MemPriceTwo
        {
            get => memPriceTwo;
            set
            {
                memPriceTwo = value;
                OnPropertyChanged("MemPriceTwo");
            }
        }
        public decimal MemPriceThree
        {
            get => memPriceThree;
            set
            {
                memPriceThree = value;
                OnPropertyChanged("MemPriceThree");
            }
        }

        public delegate void SelectedDishesInfoDataGridViewRowDelegate(List<decimal> m_List);

        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            List<decimal> m_List = new List<decimal>();
            if (MemPriceTwo.ToString() == null)
            {
                MemPriceTwo = 0;
            }
            if (MemPriceThree.ToString() == null)
            {
                MemPriceThree = 0;
            }
            // Index 0 holds MemPriceTwo and index 1 holds MemPriceThree; this position is the only
            // thing the callback has to tell the two prices apart.
            m_List.Add(MemPriceTwo);
            m_List.Add(MemPriceThree);
            selectedMoneyDelegate(m_List);
            this.Close();
        }
    }
}
