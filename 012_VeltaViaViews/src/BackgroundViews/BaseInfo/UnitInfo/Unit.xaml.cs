/*
 * Lists all goods units in a grid and lets the operator add, edit or delete them. Add and edit
 * open EditUnit as a modal child and reload the list once it closes. Delete first checks that no
 * goods use the unit, then removes it locally, notifies the web service and writes a system log
 * entry. A busy indicator bound to IsBusyVisibility covers the initial load.
 */
using FenteTia.Template;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using QuaviNex.Log;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.UnitInfo
{
    /// <summary>
    /// Unit.xaml 的交互逻辑
    /// </summary>
    public partial class Unit : WindowBase
    {
        /// <summary>
        /// Starts Visible in the constructor and is collapsed by GoodsUnitDataRefresh whether
        /// loading succeeds or throws.
        /// </summary>
        private Visibility _isBusyVisibility;
        /// <summary>
        /// 是不是在在加载
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set { _isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }


        /// <summary>
        /// Replaced as a whole on each refresh; the setter's change notification is what makes the
        /// grid rebind.
        /// </summary>
        private List<base_goods_unit> _goodsUnitDataLists;

        public List<base_goods_unit> GoodsUnitDataLists
        {
            get { return _goodsUnitDataLists; }
            set { _goodsUnitDataLists = value; OnPropertyChanged("GoodsUnitDataLists"); }
        }


        public Unit()
        {
            InitializeComponent();
            this.DataContext = this;

            IsBusyVisibility = Visibility.Visible;
        }


        #region 事件


        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            GoodsUnitDataRefresh();
        }

        /// <summary>
        /// If loading throws, the previous list stays displayed and the error is logged, using the
        /// inner exception's message when there is one.
        /// </summary>
        private void GoodsUnitDataRefresh()
        {
            try
            {                
                GoodsUnitDataLists = GoodsManagement.Instance.GetGoodsUnitModelList();

                IsBusyVisibility = Visibility.Collapsed;

            }
            catch (Exception ex)
            {
                #region 隐藏加载中提示窗口
                IsBusyVisibility= Visibility.Collapsed;
                #endregion

                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "GetData:" + message, ex);


            }
        }

        private void tzxButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            var ui= new EditUnit();
            ui.Owner = this;
            // ShowDialog blocks until EditUnit closes, so the refresh covers every unit added
            // during that session, even several.
            ui.ShowDialog();
            GoodsUnitDataRefresh();
        }

        private void tzxButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            var m = tzxDataGrid.SelectedItem as base_goods_unit;
            // Nothing selected shows a prompt and opens no dialog.
            if (m == null)
            {
                MessageBoxHelper.ShowMessage("请选择其中一项。", "提示");
                return;
            }
            // The selected object itself is handed over, so EditUnit changes the same instance the
            // grid shows.
            var ui = new EditUnit(m);
            ui.Owner = this;
            ui.ShowDialog();
            GoodsUnitDataRefresh();
        }

        private void tzxButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            var m = tzxDataGrid.SelectedItem as base_goods_unit;
            if (m == null)
            {
                MessageBoxHelper.ShowMessage("请选择其中一项。", "提示");
                return;
            }

            var result = MessageBoxHelper.ShowDialogMessage("要删除所选项吗？", "提示");
            if (result)
            {
                // Re-reads the unit by key; if it no longer exists, the handler ends without any
                // message.
                base_goods_unit bG = GoodsManagement.Instance.GetGoodsUnitModel(m.pk);
                if (bG != null)
                {
                    #region 商品数据验证 1.商品中 是否有商品使用该商品单位

                    // result is reused for the usage check; true blocks deletion.
                    result = GoodsManagement.Instance.HasGoodsUnitData(m.pk);
                    if (result)
                    {
                        MessageBoxHelper.ShowMessage("该商品单位已经被商品使用，不可删除。", "提示");
                        return;
                    }
                    #endregion


                    result = GoodsManagement.Instance.DeleteGoodsUnit(bG.pk);
                    if (result)
                    {
                        // The web notification uses the unit number of the freshly read record and
                        // is sent only after a successful local delete.
                        ElmeVia.Modules.WebManager.WebServiceManager.Instance.DeleteUnit(bG.v_no);
                        MessageBoxHelper.ShowMessage("删除成功!",  "提示");
                        String log = string.Format("{0}({1})操作员删除了商品单位({2})。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, bG.v_name);
                        SystemLogger.InsertLoggerToSystem("用户资料", log, 0);


                        GoodsUnitDataRefresh();

                    }
                    else
                    {
                        MessageBoxHelper.ShowMessage("未能成功删除!",  "提示");
                    }
                }
            }
        }


        private void tzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Nulls are passed because the edit handler uses neither argument. A double-click
            // therefore behaves like the Edit button, including the prompt when nothing is
            // selected.
            this.tzxButtonEdit_Click(null, null);
        }

        private void tzxDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
          
                // GetIndex is zero-based, so the first row's header shows 1.
                e.Row.Header = e.Row.GetIndex() + 1;
            
        }



        #endregion
     
  
    }
}
