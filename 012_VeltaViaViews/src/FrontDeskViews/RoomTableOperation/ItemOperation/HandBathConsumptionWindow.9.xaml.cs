using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro;
using System.Windows.Threading;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Models.Model;
using System.Collections.ObjectModel;
using FenteTia.Template;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// HandBathConsumptionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HandBathConsumptionWindow : WindowBase
    {
        #region 事件
        /// <summary>
        /// Rebuilds the shown list from _mixProductInfoModelList for the current search text, then selects the
        /// first match and refocuses the search box.
        /// </summary>
        private void SearchGoods()
        {
            // _keyInputBuffer holds the last normalized text, so retyping the same text after trimming
            // and upper-casing does no new filtering.
            if (_keyInputBuffer == txtSearch.Text.Trim().ToUpper())
            { }
            else
            {
                List<AllProductInfoModel> tempList = null;
                if (!String.IsNullOrEmpty(txtSearch.Text.Trim().ToUpper()))
                {
                    string searchText = txtSearch.Text.Trim().ToUpper();
                    // Matching is a case-sensitive substring test on the upper-cased text, so No,
                    // ShortCode and BarCodes only match where they hold the same upper-case
                    // characters.
                    tempList = _mixProductInfoModelList.Where(x => x.No.Contains(searchText) || x.ShortCode.Contains(searchText) || x.BarCodes.Contains(searchText)).ToList();
                }
                else if (String.IsNullOrEmpty(txtSearch.Text.Trim().ToUpper()))
                {
                    tempList = _mixProductInfoModelList;
                }
                if(tempList!=null)
                {
                    tempList = tempList.OrderBy(p => p.ShotNum).ToList();
                }
                AllProductInfoModelList = new ObservableCollection<AllProductInfoModel>(tempList);
                listBoxsGoods.SelectedIndex = 0;
                txtSearch.GetFocus();
                // Store the text only after the list is rebuilt, so the next call compares against
                // what is shown.
                _keyInputBuffer = txtSearch.Text.Trim().ToUpper();
            }
        }
        #endregion
    }
}
