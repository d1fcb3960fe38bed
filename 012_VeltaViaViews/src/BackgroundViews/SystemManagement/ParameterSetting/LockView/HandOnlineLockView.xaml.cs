/*
 * Shows the hand-lock assignment for each hand record and lets the user open edit and export
 * dialogs. Refresh loads the hand, lock and hand-type lists from HandManager, fills the type tree
 * with one item per type, then calls showLockInfo for the current type key. Choosing a type in the
 * tree stores its key in typepk and rebuilds the grid through showLockInfo. The edit and export
 * dialogs are modal, and each is followed by Refresh so the grid reloads from the manager. Both
 * typepk and the search box text persist between rebuilds, so a refresh keeps the same type and
 * filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using QuaviNex.Log;
using System.Windows.Input;


namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.LockView
{
    /// <summary>
    /// HandOnlineLockView.xaml 的交互逻辑
    /// </summary>
    public partial class HandOnlineLockView
    {
        /// <summary>
        /// Bound busy indicator; the setter raises change notification so the view updates whenever
        /// it is set.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set
            {
                isBusyVisibility = value;
                OnPropertyChanged(nameof(IsBusyVisibility));
            }
        }

        /// <summary>
        /// Backing list for the grid's rows; showLockInfo clears it and fills it in place.
        /// </summary>
        private List<base_hand_lock_info> handLockList;

        public List<base_hand_lock_info> HandLockDataLists
        {
            get { return handLockList; }
            set
            {
                handLockList = value;
                OnPropertyChanged(nameof(HandLockDataLists));
            }
        }

        private string SelectModelKey = null;

        /// <summary>
        /// Key of the selected hand type; it is 0 when nothing is selected or the selected item has
        /// no Tag, and 0 is passed to the manager as is.
        /// </summary>
        private int typepk = 0;

        List<base_hand_info> mHandLists = null;

        /// <summary>
        /// Saved lock records, fetched by their own call in Refresh; showLockInfo matches hands
        /// against these by hand number.
        /// </summary>
        private List<base_hand_lock_info> mLockList = null;

        private Visibility isBusyVisibility = Visibility.Visible;

        public HandOnlineLockView()
        {
            InitializeComponent();

            // The view is its own binding source, so the XAML binds to IsBusyVisibility and
            // HandLockDataLists on this instance.
            DataContext = this;

            IsBusyVisibility = Visibility.Visible;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Refresh();
        }
        void Refresh()
        {
            try
            {
                mHandLists = HandManager.Instance.GetHandModelList();

                HandLockDataLists = HandManager.Instance.GetHandLockList();
                // If this call returns null, an empty list takes its place so the lookups in
                // showLockInfo still work and find no match.
                mLockList = HandManager.Instance.GetHandLockList();

                if (mLockList == null)
                {
                    mLockList = new List<base_hand_lock_info>();
                }
                var handTypeList = HandManager.Instance.GetHandTypeModelList();
                if (handTypeList == null)
                {
                    // Without types, the tree and grid are left as they were and nothing further
                    // is loaded.
                    return;
                }
                handTypeTreeView.Items.Clear();

                TreeViewItem itemHandType = null;

                foreach (var model in handTypeList)
                {
                    itemHandType = new TreeViewItem();
                    itemHandType.Header = model.v_name;
                    // The Tag holds the type model, which the selection handler reads back to get
                    // its pk and number.
                    itemHandType.Tag = model;
                    handTypeTreeView.Items.Add(itemHandType);
                }
                // Reuses the last selected type key, so after an edit or export the same type is
                // shown again.
                showLockInfo(typepk);
            }
            catch (Exception ee)
            {
                // The inner exception's message is logged when there is one, because it usually
                // holds the underlying cause.
                var message = ee.InnerException == null ? ee.Message : ee.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "初始化手牌隔离列表失败：" + message, ee);
            }
        }

        private void HandTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            IsBusyVisibility = Visibility.Visible;
            TreeViewItem itemclk = null;
            if (tzxHandTreeView.SelectedItem == null)
            {
                typepk = 0;
            }
            else
            {
                itemclk = tzxHandTreeView.SelectedItem as TreeViewItem;
                if (itemclk != null)
                {
                    if (itemclk.Tag == null)
                    {
                        typepk = 0;
                    }
                    else
                    {
                        // This assumes every Tag set on a tree item is a base_hand_type, as
                        // Refresh does.
                        base_hand_type basecomputerinfomodel = itemclk.Tag as base_hand_type;
                        typepk = basecomputerinfomodel.pk;
                        SelectModelKey = basecomputerinfomodel.v_no;
                    }
                }
            }
            showLockInfo(typepk);
        }

        private void showLockInfo(int typepk)
        {
            try
            {
                var handTypeList = HandManager.Instance.GetHandTypeModelList();
                IsBusyVisibility = Visibility.Visible;
                // The grid stays bound to the same list instance, which is refilled rather than
                // replaced.
                if (HandLockDataLists == null)
                {
                    HandLockDataLists = new List<base_hand_lock_info>();
                }
                HandLockDataLists.Clear();
                var list = HandManager.Instance.GetHandInfoModelListNoDisable(typepk);
                string txt = tzxTextBoxExSearch.Text.Trim();
                if (!string.IsNullOrEmpty(txt))
                {
                    // The match is a plain substring test on hand number or name, so case must
                    // match: with the text "A1", a hand numbered "A12" is kept and one numbered
                    // "a12" is not.
                    list = list.Where(e => e.v_no.Contains(txt) || e.v_name.Contains(txt)).ToList();
                }

                if (handTypeList != null)
                {

                    foreach (var ids in list)
                    {

                        var hhz = handTypeList.FirstOrDefault(e => e.pk == ids.i_type_pk);

                        // When a hand's stored type name differs from the current type's name, the
                        // change is written back through the manager, and the local copy is also
                        // updated for display.
                        if (hhz != null && ids.v_type_name != hhz.v_name)
                        {
                            HandManager.Instance.UpdateHandType(ids.pk, hhz.v_name);
                        }

                        if (hhz != null)
                        {
                            ids.v_type_name = hhz.v_name;
                        }

                        var model = mLockList.FirstOrDefault(e => e.v_hand_no == ids.v_no); ;
                        if (model == null)
                        {
                            model = new base_hand_lock_info();
                            model.v_hand_no = ids.v_no;
                            model.v_lockers_box_no = ids.v_no;
                            model.v_shoe_box_no = ids.v_no;
                            model.v_shoe_card_no = ids.v_cabinet_lock_isn;
                        }

                        HandLockDataLists.Add(model);
                    }
                }
                // The grid's items are refreshed by hand because changing the list in place raises
                // no change notification.
                this.tzxDataGrid.Items.Refresh();
                IsBusyVisibility = Visibility.Collapsed;
            }
            catch (Exception ee)
            {
                var message = ee.InnerException == null ? ee.Message : ee.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "获取正式席位数据失败：" + message, ee);
            }
        }

        private void TzxDataGrid_OnLoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row is labelled 1 and the tenth is labelled 10.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void ButtonModify_OnClick(object sender, RoutedEventArgs e)
        {
            var selectModel = tzxDataGrid.SelectedItem as base_hand_lock_info;
            if (selectModel == null)
            {
                return;
            }
            // The hand model is null when no loaded hand has this number; the editor receives it
            // that way.
            var handModel = mHandLists.FirstOrDefault(x => x.v_no == selectModel.v_hand_no);
            var handLockModel = selectModel;
            EditHandLockView editView =
                  new EditHandLockView(handLockModel, handModel);
            editView.Owner = this;
            editView.ShowDialog();
            // The whole view is reloaded after the dialog closes, whatever the user did in it.
            Refresh();
        }

        private void ButtonExport_OnClick(object sender, RoutedEventArgs e)
        {
            ExportLockView exportView = new ExportLockView();
            exportView.Owner = this;
            exportView.ShowDialog();
            Refresh();
        }
        private void TzxTextBoxExSearch_OnKeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Double-clicking a row does the same as the modify button.
        /// </summary>
        private void TzxDataGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var selectModel = tzxDataGrid.SelectedItem as base_hand_lock_info;
            if (selectModel == null)
            {
                return;
            }
            var handModel = mHandLists.FirstOrDefault(x => x.v_no == selectModel.v_hand_no);
            var handLockModel = selectModel;
            EditHandLockView editView =
                  new EditHandLockView(handLockModel, handModel);
            editView.Owner = this;
            editView.ShowDialog();
            Refresh();
        }
    }
}
