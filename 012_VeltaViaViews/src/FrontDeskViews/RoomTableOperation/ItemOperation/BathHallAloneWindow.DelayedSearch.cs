using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using FenteTia.Template;
using QuaviNex.Log;
using ElmeVia.Models;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.RoomManager;
using VeltaVia.Modules.StaticVariables;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.XWPF.UserModel;
using GarviTro;

using FenteTia.Controls.Buttons;
using FenteTia.Controls.ListBoxs;
using LiveCharts;
using LiveCharts.Wpf;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// BathHallAloneWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BathHallAloneWindow : WindowBase
    {
        /// <summary>
        /// Waits until two seconds pass after the time in m_lastSearchInputTime, then runs the search once.
        /// m_lastSearchInputTime is re-read on every pass, so a later value postpones the search.
        /// </summary>
        private void PerformSearchIfCompleted()
        {
            while (true)
            {
                if (DateTime.Now <= m_lastSearchInputTime.AddSeconds(2))
                {
                    // Polls every half second, so the search fires between 2 and 2.5 seconds after
                    // the last recorded time. The calling thread is blocked the whole time.
                    Thread.Sleep(500);
                    continue;
                }
                else
                {
                    DoSearch();
                    // _isBusy is cleared only after DoSearch returns, so it stays set for the
                    // whole wait and search.
                    _isBusy = false;
                    break;      // ← 做完必须退出
                }
            }
            _isBusy = false;
        }
        private void DoSearch()
        {
            // 执行搜索逻辑
            string keyword = txtSearch.Text.Trim().ToUpper();
            // Skips the work when the trimmed, upper-cased text equals the last keyword searched,
            // e.g. "abc " after "ABC".
            if (_lastSearchText == keyword)
            {
                return;
            }

            ObservableCollection<AllProductInfoModel> tempAllProductInfoModelList = AllProductInfoModelList;
            List<AllProductInfoModel> tempAllProductInfoModelLists = null;
            if (!string.IsNullOrEmpty(keyword))
            {
                // The keyword is upper-cased but the fields are not, and Contains is
                // case-sensitive. A null Name, ShortCode or BarCodes throws here.
                tempAllProductInfoModelLists = (_allProductInfoList.Where(t => t.Name.Contains(keyword) || t.ShortCode.Contains(keyword) || t.BarCodes.Contains(keyword))).ToList();
            }
            else if (string.IsNullOrEmpty(keyword))
            {
                // An empty keyword shows the full _allProductInfoList list, still sorted below.
                tempAllProductInfoModelLists = _allProductInfoList;
            }
            if (tempAllProductInfoModelLists != null)
            {
                tempAllProductInfoModelLists = tempAllProductInfoModelLists.OrderBy(m => m.ShotNum).ToList();
            }
            // Builds a new collection instead of changing the old one, so anything bound to the
            // old instance is not updated.
            AllProductInfoModelList = new ObservableCollection<AllProductInfoModel>(tempAllProductInfoModelLists);
            listBoxsGoods.SelectedIndex = 0;
            txtSearch.GetFocus();
            // Stored last, so a search that throws earlier is not remembered and can run again.
            _lastSearchText = keyword;
        }
    }
}
