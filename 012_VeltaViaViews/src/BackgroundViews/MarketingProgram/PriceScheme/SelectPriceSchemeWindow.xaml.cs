/*
 * Lets the user tick enabled price schemes, enter an amount for each, and return them to the
 * caller through the delegatPriceScheme callback. Loading skips disabled schemes and wraps the
 * rest in PriceSchemeModel rows. Confirming checks every ticked row first, then writes each
 * entered amount into its entity and passes the list to the callback before the window closes. The
 * callback has to be assigned after construction, because the constructor sets it to null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules;
using VeltaVia.Modules.Common;
using VeltaVia.ViewModel;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.PriceScheme
{
    /// <summary>
    ///SelectPriceSchemeWindow 的交互逻辑
    /// </summary>
    public partial class SelectPriceSchemeWindow : WindowBase
    {
        private ObservableCollection<PriceSchemeModel> _priceSchememList;

        public ObservableCollection<PriceSchemeModel> PriceSchememList
        {
            get { return _priceSchememList; }
            set
            {
                _priceSchememList = value;
                OnPropertyChanged("PriceSchememList");
            }
        }



        public SelectPriceSchemeWindow()
        {
            InitializeComponent();

            PriceSchememList = new ObservableCollection<PriceSchemeModel>();
            // The window is its own binding source, so the XAML can bind to PriceSchememList.
            DataContext = this;

            delegatPriceScheme = null;
        }


        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PriceSchemeWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.PriceSchememList.Clear();
            List<base_item_price_scheme> list = PriceSchemeManager.Instance.getPriceSchemeList();
            if (list != null && list.Count > 0)
            {
                PriceSchemeModel priceSchemeModel;
                foreach (base_item_price_scheme scheme in list)
                {
                    // Only i_enable 0 is skipped; any other value is listed.
                    if (scheme.i_enable == 0) continue;
                    priceSchemeModel = new PriceSchemeModel();
                    priceSchemeModel.ItemPriceScheme = scheme;
                    this.PriceSchememList.Add(priceSchemeModel);
                }
            }
        }


        /// <summary>
        /// Receives the chosen entities with f_amount already replaced by the entered amount.
        /// </summary>
        public Action<List<base_item_price_scheme>> delegatPriceScheme;
        /// <summary>
        /// 选择按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAffirm_Click(object sender, RoutedEventArgs e)
        {
            List<base_item_price_scheme> listpriceScheme = new List<base_item_price_scheme>();
            List<PriceSchemeModel> listChecked = new List<PriceSchemeModel>();
            foreach (PriceSchemeModel modelPriceScheme in this.PriceSchememList)
            {
                // Unticked rows and rows with PayNum of 0 or less are dropped silently, without an
                // error.
                if (!modelPriceScheme.IsSelect) continue;
                if (modelPriceScheme.PayNum <= 0) continue;
                // One row over its limit stops the whole confirm before any entity is changed, and
                // the window stays open. For example, f_amount 50 with PayNum 60 shows the error.
                if (modelPriceScheme.PayNum > modelPriceScheme.ItemPriceScheme.f_amount)
                {
                    MessageBoxHelper.ShowErrMsgBox("最大支付金额超出充值折扣大小!");
                    return;
                }
                listChecked.Add(modelPriceScheme);
            }
            // Once every ticked row has passed, the entered amount is written into the shared
            // entity. For example, a scheme with f_amount 100 and PayNum 30 now carries 30.
            foreach (PriceSchemeModel modelChecked in listChecked)
            {
                modelChecked.ItemPriceScheme.f_amount = modelChecked.PayNum;
                listpriceScheme.Add(modelChecked.ItemPriceScheme);
            }
            // The callback runs only when at least one row passed the checks and a handler was
            // assigned.
            if (listpriceScheme != null && listpriceScheme.Count > 0 && delegatPriceScheme != null)
            {
                delegatPriceScheme(listpriceScheme);
            }
            // The window closes even when nothing was picked; in that case the callback is not
            // called.
            base.Close();
        }

    }
}
