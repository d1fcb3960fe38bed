/*
 * Lists gift records in a grid and lets the user add, change or delete them. Add and change go
 * through the modal edit dialog. The window is its own DataContext, and its properties raise
 * OnPropertyChanged so bindings refresh when a value is replaced. After the add or modify dialog
 * closes, the whole list is reloaded through initData; delete reloads only when it succeeds.
 * Modify and delete need a record in SelecedGiftsData first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using QuaviNex.Log;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.PointManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using FenteTia.Controls.Buttons;

namespace VeltaVia.Views.BackgroundViews.PointManagement.GiftInfoManagement
{
    /// <summary>
    /// GiftsInfoManagerForm.xaml 的交互逻辑
    /// </summary>
    public partial class GiftsInfoManagerForm : WindowBase
    {
        #region 属性通知值

        private Visibility _IsBusyVisibility;
        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set
            {
                _IsBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        private List<mem_manage_gift> _GiftsDataLists;
        /// <summary>
        /// The setter replaces the whole list, which triggers the binding refresh; items are never
        /// changed in place here.
        /// </summary>
        public List<mem_manage_gift> GiftsDataLists
        {
            get
            {
                return _GiftsDataLists;
            }
            set
            {
                _GiftsDataLists = value;
                OnPropertyChanged("GiftsDataLists");
            }
        }

        public mem_manage_gift selecedGiftsData;

        /// <summary>
        /// Modify and delete read the chosen record from here; null means nothing is chosen.
        /// </summary>
        public mem_manage_gift SelecedGiftsData
        {
            get { return selecedGiftsData; }
            set
            {
                selecedGiftsData = value;
                OnPropertyChanged("SelecedGiftsData");
            }
        }

        #endregion

        public GiftsInfoManagerForm()
        {
            InitializeComponent();
            DataContext = this;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            initData();
        }

        private void initData()
        {
            try
            {
                GiftsDataLists = IntegralManager.Instance.GetIntegralGiftsModelList();
            }
            catch (Exception ex)
            {
                string tempMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                // A load failure is only logged, using the inner exception's message when there is
                // one. The list keeps its previous value and the user sees no message.
                LogHelper.WriteErrorLog(GetType(), Application.Current.Resources["GiftsInfoManagerLoaderror"].ToString() + tempMsg, ex);
            }
        }

        #region 操作提示框 Delete Add Modify
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            GiftsInfoEditForm win = new GiftsInfoEditForm();
            win.Owner = this;
            // ShowDialog blocks until the dialog closes, so the reload picks up every gift added
            // while it was open, or nothing if none were.
            win.ShowDialog();
            initData();
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            if (SelecedGiftsData == null)
            {
                MessageBoxHelper.Show(Application.Current.Resources["GiftsInfoManagerUpdateselectederror"].ToString());
                return;
            }

            // The chosen object itself is passed, and the dialog writes its edits directly onto
            // it.
            GiftsInfoEditForm win = new GiftsInfoEditForm(SelecedGiftsData);
            win.Owner = this;
            win.ShowDialog();
            initData();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (SelecedGiftsData == null)
            {
                MessageBoxHelper.Show(Application.Current.Resources["GiftsInfoManagerDeleteselectederror"].ToString());
                return;
            }

            // Nothing is deleted unless the user confirms.
            var azsResult = MessageBoxHelper.ShowAsk(Application.Current.Resources["DeletePromptsInformation"].ToString());
            if (azsResult)
            {
                // The record is read again by primary key. If it no longer exists, the method
                // returns silently. The log uses the number and name of this fresh copy.
                var giftProduct = IntegralManager.Instance.GetIntegralGiftsModel(SelecedGiftsData.pk);
                if (giftProduct == null)
                {
                    return;
                }
                azsResult = IntegralManager.Instance.DeleteIntegralGifts(giftProduct.pk);
                if (azsResult)
                {
                    // 删除成功
                    MessageBoxHelper.Show(Application.Current.Resources["DeleteSucceedPromptsInformation"].ToString());
                    // 插入日志
                    string stagLogCenter = string.Format(Application.Current.Resources["GiftsInfoManagerDeleteLog"].ToString(), PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, giftProduct.v_no, giftProduct.v_name);
                    SystemLogger.InsertLoggerToSystem(Application.Current.Resources["VipPointLogTitle"].ToString(), stagLogCenter, 0);
                    initData();
                }
                else
                {
                    MessageBoxHelper.Show(Application.Current.Resources["DeleteFailedPromptsInformation"].ToString());
                    return;
                }
            }
        }
        #endregion

        private void zenrarenDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click reuses the modify handler, which ignores its arguments. With nothing
            // chosen it shows the same prompt.
            btnModify_Click(null, null);
        }
    }
}
