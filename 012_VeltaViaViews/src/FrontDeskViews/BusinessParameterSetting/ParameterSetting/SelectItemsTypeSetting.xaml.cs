/*
 * A WPF dialog that lets the user tick goods types, goods categories and a hand-type node for one
 * of several saved device settings, chosen by m_showType. On Loaded it reads that setting's
 * comma-separated list into strSelectList and caches every goods type record, then builds the
 * tree. The type root, the category root and the hand-type node each get a nested subtree, and
 * each node's check state comes from the saved list. Saving walks the tree depth-first, joins the
 * keys of checked nodes and writes them back under the same setting key. m_showType must be set
 * before the window loads, because reading, building and saving all branch on it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using QuaviNex.Log;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ParameterSetting;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    /// <summary>
    ///     SelectItemsTypeSetting.xaml 的交互逻辑
    /// </summary>
    public partial class SelectItemsTypeSetting : WindowBase
    {
        /// <summary>
        /// Only the top-level nodes live here; children hang off each node's ChildList, and
        /// Cb_Checked searches only this top level.
        /// </summary>
        private ObservableCollection<TreeViewModel> _goodsTypeTreeLists;

        /// <summary>
        /// Bound to the busy indicator; LoadTree shows it and the dispatched tree build hides it
        /// again, on success or failure.
        /// </summary>
        private Visibility _isBusyVisibility;

        private List<base_hand_type> _handList = new List<base_hand_type>();

        private bool _isCheckAll;

        /// <summary>
        /// Public so the opener can pick the mode before showing the window; HandType is used if
        /// the opener leaves it unset.
        /// </summary>
        public showType m_showType = showType.HandType;

        /// <summary>
        /// Stays null when the setting is empty, and null means "nothing saved", so every node
        /// starts checked.
        /// </summary>
        public string[] strSelectList = null;

        /// <summary>
        /// Full goods type list cached at load so Cb_Checked can look up a clicked node's i_type by
        /// its pk.
        /// </summary>
        private List<base_goods_type> _goodsAllList = new List<base_goods_type>();

        public ObservableCollection<TreeViewModel> GoodsTypeTreeLists
        {
            get => _goodsTypeTreeLists;
            set
            {
                _goodsTypeTreeLists = value;
                OnPropertyChanged("GoodsTypeTreeLists");
            }
        }

        public Visibility IsBusyVisibility
        {
            get => _isBusyVisibility;
            set
            {
                _isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        public bool IsCheckAll
        {
            get => _isCheckAll;
            set
            {
                _isCheckAll = value;
                OnPropertyChanged("IsCheckAll");
            }
        }

        public SelectItemsTypeSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The saved list must be read before the tree is built, because every node's initial check
        /// state is computed from strSelectList.
        /// </summary>
        private void SelectItemsTypeSetting_Loaded(object sender, RoutedEventArgs e)
        {
            SetStringFromFalg();
            LoadTree();
        }

        private void SetStringFromFalg()
        {
            // The items key is the default, so ItemsType, which has no branch below, reads
            // v_select_Items_type_show; each later matching branch overwrites the value.
            var value = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_Items_type_show);
            if (m_showType == showType.ReductionType)
                value = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_reduction_Items_type_show);
            if (m_showType == showType.RoomMoneyType)
                value = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_reduction_room_money_type_show);
            if (m_showType == showType.OrderPrint)
                value = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_order_print_item_type_show);
            if (m_showType == showType.TuiOrderPrint)
                value = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_order_print_tui_item_type_show);
            if (m_showType == showType.ItemTypeVoice)
                value = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_item_type_voice);
            if (m_showType == showType.HandType)
                value = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_hand_type_show);
            // A saved "5,7,-1," splits into "5", "7", "-1" and a trailing empty entry, which never
            // matches a node key.
            if (!string.IsNullOrEmpty(value)) {
                strSelectList = value.Split(',');
            }
            _goodsAllList = GoodsManagement.Instance.GetGoodsTypeModelList();
        }

        #region ========加载========

        private void LoadTree()
        {
            // The indicator is raised before the build is queued, so it is visible while the tree
            // is filled.
            IsBusyVisibility = Visibility.Visible;
            // The pool thread only posts the build back to the UI dispatcher, so the tree itself
            // is built on the UI thread.
            Task.Factory.StartNew(LoadTreeGoodsTypeList);
        }

        private void LoadHandTypeTree()
        {
            // These two modes get no hand-type node, so it can't be saved for them.
            if (m_showType == showType.ReductionType || m_showType == showType.RoomMoneyType)
                return;
            var model = new TreeViewModel {
                Name = "手牌类型",
                No = "handtype",
                Pk = -1,
                ItemType = 2
            };
            // Saving writes Pk "-1" in pk modes and No "handtype" in the print and voice modes, so
            // both forms count as checked here; "220101_1" is also accepted.
            if (strSelectList == null) {
                model.IsChecked = true;
            } else if (strSelectList.Contains("220101_1") || strSelectList.Contains("-1")) {
                model.IsChecked = true;
            } else if ((m_showType == showType.OrderPrint || m_showType == showType.TuiOrderPrint || m_showType == showType.ItemTypeVoice) && strSelectList.Contains("handtype")) {
                model.IsChecked = true;
            } else {
                model.IsChecked = false;
            }
            GoodsTypeTreeLists.Add(model);
        }

        private void LoadGoodsTypeTree()
        {
            try {
                // The root is the first record with parent number "0" and i_type 0; the list below
                // is ordered by i_sort_num so children appear in sort order.
                var goodsTypeOne = GoodsManagement.Instance.GetTypeModelList(0).Where(m => m.v_parent_no == "0" && m.i_type == 0).FirstOrDefault();
                var list = GoodsManagement.Instance.GetTypeModelList(0).OrderBy(m => m.i_sort_num).ToList();
                if (goodsTypeOne != null) {
                    var model = new TreeViewModel {
                        Name = goodsTypeOne.v_name,
                        No = goodsTypeOne.v_no,
                        Pk = goodsTypeOne.pk,
                        ItemType = 0,
                        TreeMode = goodsTypeOne,
                        ChildList = new ObservableCollection<TreeViewModel>()
                    };

                    if (strSelectList == null) {
                        model.IsChecked = true;
                    } else if (strSelectList.Contains(goodsTypeOne.pk.ToString())) {
                        model.IsChecked = true;
                    } else if ((m_showType == showType.OrderPrint || m_showType == showType.TuiOrderPrint || m_showType == showType.ItemTypeVoice) && strSelectList.Contains(goodsTypeOne.v_no)) {
                        model.IsChecked = true;
                    } else {
                        model.IsChecked = false;
                    }
                    // Fills the ChildList recursively before the root is added, so the whole
                    // subtree is present once the root appears.
                    GetGoodsTypeGallery(goodsTypeOne, list, model);
                    GoodsTypeTreeLists.Add(model);
                    // Selects whichever top-level node was added first; LoadGoodsCategoryTree
                    // repeats this, leaving the first root selected.
                    GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                }
            }
            catch (Exception ex) {
                // The exception reaches the inner catch of the dispatched build, which logs it and
                // hides the busy indicator.
                throw ex;
            }
        }

        private void GetGoodsTypeGallery(base_goods_type goodsTypeOne, List<base_goods_type> list, TreeViewModel model)
        {
            // Children are matched only by v_parent_no equal to the parent's v_no, with no i_type
            // filter; parent numbers must form a tree, since every child is recursed into.
            var dtype0 = list.Where(m => m.v_parent_no == goodsTypeOne.v_no).ToList();
            foreach (var type in dtype0) {
                var typeModel = new TreeViewModel {
                    Name = type.v_name,
                    No = type.v_no,
                    Pk = type.pk,
                    ItemType = 0,
                    TreeMode = type
                };
                if (strSelectList == null) {
                    typeModel.IsChecked = true;
                } else if (strSelectList.Contains(type.pk.ToString())) {
                    typeModel.IsChecked = true;
                } else if ((m_showType == showType.OrderPrint || m_showType == showType.TuiOrderPrint || m_showType == showType.ItemTypeVoice) && strSelectList.Contains(type.v_no)) {
                    typeModel.IsChecked = true;
                } else {
                    typeModel.IsChecked = false;
                }
                typeModel.ChildList = new ObservableCollection<TreeViewModel>();
                model.ChildList.Add(typeModel);
                // Recursing on each child builds the tree depth-first, e.g. root A, child B, B's
                // child C, then A's next child.
                GetGoodsTypeGallery(type, list, typeModel);
            }
        }
        #endregion

        #region ========加载========
        /// <summary>
        ///     加载商品分类
        /// </summary>
        private void LoadTreeGoodsTypeList()
        {
            try {
                // Background priority runs after rendering, so the busy indicator is drawn before
                // the build starts.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => {
                    try {
                    // Each build replaces the collection, and the property setter raises the
                    // change notice so the bound tree shows it.
                    GoodsTypeTreeLists = new ObservableCollection<TreeViewModel>();
                    // Voice mode shows only the category tree; the other modes show the type tree,
                    // the category tree and the hand-type node, in that order.
                    if (m_showType == showType.ItemTypeVoice) {
                        LoadGoodsCategoryTree();
                    } else {
                        LoadGoodsTypeTree();
                        LoadGoodsCategoryTree();
                        LoadHandTypeTree();
                    }
                    IsBusyVisibility = Visibility.Collapsed;
                    }
                    catch (Exception exc) {
                        IsBusyVisibility = Visibility.Collapsed;
                        // The inner exception's message is logged when there is one, otherwise the
                        // exception's own message.
                        var errMsg = exc.InnerException == null ? exc.Message : exc.InnerException.Message;
                        LogHelper.WriteErrorLog(GetType(), "设置加载树发生异常：" + errMsg, exc);
                    }
                }));
            }
            catch (Exception ex) {
                // Catches only failures in posting to the dispatcher; errors inside the build run
                // later and go to the inner catch.
                IsBusyVisibility = Visibility.Collapsed;
                var msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "设置加载树发生异常：" + msg, ex);
            }
        }

        /// <summary>
        ///     加载商品大类
        /// </summary>
        private void LoadGoodsCategoryTree()
        {
            try {
                // The category root is the first record with parent "0" and i_type 1, taken from
                // the unsorted full list.
                var goodsTypeOne = GoodsManagement.Instance.GetGoodsTypeModelList().Where(m => m.v_parent_no == "0" && m.i_type == 1).FirstOrDefault();
                var list = GoodsManagement.Instance.GetGoodsTypeModelList();
                if (goodsTypeOne != null) {
                    var model = new TreeViewModel {
                        Name = goodsTypeOne.v_name,
                        No = goodsTypeOne.v_no,
                        Pk = goodsTypeOne.pk,
                        TreeMode = goodsTypeOne,
                        ItemType = 1,
                        ChildList = new ObservableCollection<TreeViewModel>()
                    };

                    if (strSelectList == null) {
                        model.IsChecked = true;
                    } else if (strSelectList.Contains(goodsTypeOne.pk.ToString())) {
                        model.IsChecked = true;
                    } else if ((m_showType == showType.OrderPrint || m_showType == showType.TuiOrderPrint || m_showType == showType.ItemTypeVoice) && strSelectList.Contains(goodsTypeOne.v_no)) {
                        model.IsChecked = true;
                    } else {
                        model.IsChecked = false;
                    }
                    GetGoodsCategoryGallery(goodsTypeOne, list, model);
                    GoodsTypeTreeLists.Add(model);
                    GoodsTypeTreeLists.FirstOrDefault().IsSelected = true;
                }
            }
            catch (Exception ex) {
                throw ex;
            }
        }

        private void GetGoodsCategoryGallery(base_goods_type goodsTypeOne, List<base_goods_type> list, TreeViewModel model)
        {
            // Unlike GetGoodsTypeGallery, children must also have i_type 1, so only category
            // records enter this subtree.
            var dtype0 = list.Where(m => m.v_parent_no == goodsTypeOne.v_no && m.i_type == 1).ToList();
            foreach (var type in dtype0) {
                var typeModel = new TreeViewModel {
                    Name = type.v_name,
                    No = type.v_no,
                    Pk = type.pk,
                    ItemType = 1,
                    TreeMode = type
                };
                if (strSelectList == null) {
                    typeModel.IsChecked = true;
                } else if (strSelectList.Contains(type.pk.ToString())) {
                    typeModel.IsChecked = true;
                } else if ((m_showType == showType.OrderPrint || m_showType == showType.TuiOrderPrint || m_showType == showType.ItemTypeVoice) && strSelectList.Contains(type.v_no)) {
                    typeModel.IsChecked = true;
                } else {
                    typeModel.IsChecked = false;
                }
                typeModel.ChildList = new ObservableCollection<TreeViewModel>();
                model.ChildList.Add(typeModel);
                GetGoodsCategoryGallery(type, list, typeModel);
            }
        }
        #endregion


        #region ========点击========
        /// <summary>
        ///     保存
        /// </summary>
        private void ZenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Both strings grow with a trailing comma per checked node, e.g. roots pk 5 and child
            // pk 7 plus the hand node give "5,7,-1,".
            var strValue = "";
            var strValueName = "";
            foreach (var model in _goodsTypeTreeLists)
                GetStrValue(model, ref strValue, ref strValueName);
            // If nothing is checked the hint is shown and the dialog stays open, so no empty
            // setting is saved.
            if (string.IsNullOrEmpty(strValue)) {
                MessageBoxHelper.ShowHRMsg("至少需要选择一个", MessageBoxHelper.MsgType.Hint);
            } else {
                // Each mode writes to the same key it was read from in SetStringFromFalg.
                switch (m_showType) {
                    case showType.HandType:
                        FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_hand_type_show, strValue);
                        // Only HandType and ItemsType write an operation log, naming the current
                        // user, their number and the chosen node names.
                        var handMsg = string.Format("{0}(编号:{1}),修改选择手牌类型为：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, strValueName);
                        SystemLogger.InsertLoggerToSystem("手动添加操作日志", handMsg, 0);
                        break;
                    case showType.ItemsType:
                        FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_Items_type_show, strValue);
                        var msg = string.Format("{0}(编号:{1}),修改选择商品类型为：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, strValueName);
                        SystemLogger.InsertLoggerToSystem("手动添加操作日志", msg, 0);
                        break;
                    case showType.ReductionType:
                        FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.v_reduction_Items_type_show, strValue);
                        break;
                    case showType.RoomMoneyType:
                        FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.v_reduction_room_money_type_show, strValue);
                        break;
                    case showType.OrderPrint:
                        FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.v_order_print_item_type_show, strValue);
                        break;
                    case showType.TuiOrderPrint:
                        FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.v_order_print_tui_item_type_show, strValue);
                        break;
                    case showType.ItemTypeVoice:
                        FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.v_item_type_voice, strValue);
                        break;
                }
                // The dialog closes only after a non-empty save.
                Close();
            }
        }

        private void GetStrValue(TreeViewModel model, ref string strValue, ref string strValueName)
        {
            if (model.IsChecked) {
                // Print and voice modes store node numbers (No); the others store Pk, matching the
                // lookups used when the tree is built.
                if (m_showType == showType.OrderPrint || m_showType == showType.TuiOrderPrint || m_showType == showType.ItemTypeVoice) {
                    strValue = strValue + model.No + ",";
                    strValueName = strValueName + model.Name + ",";
                } else {
                    strValue = strValue + model.Pk.ToString() + ",";
                    strValueName = strValueName + model.Name + ",";
                }
            }
            // Children are visited even when the parent is unchecked, so a checked child under an
            // unchecked parent is still saved.
            if (model.ChildList != null && model.ChildList.Count > 0) {
                foreach (var m in model.ChildList)
                    GetStrValue(m, ref strValue, ref strValueName);
            }
        }
        /// <summary>
        /// Copies the node's check state to every descendant, so checking or unchecking a root
        /// applies to its whole subtree.
        /// </summary>
        private void IsCheckSubItem(TreeViewModel model)
        {
            if (model.ChildList != null && model.ChildList.Count > 0) {
                foreach (var m in model.ChildList) {
                    m.IsChecked = model.IsChecked;
                    IsCheckSubItem(m);
                }
            }
        }
        #endregion

        #region ========全选========
        private void Cb_Checked(object sender, RoutedEventArgs e)
        {
            var item = sender as CheckBox;
            if (item == null || item.Tag == null) return;
            // The checkbox Tag must hold the node's Pk as an int; a match is found only among
            // top-level nodes.
            var model = _goodsTypeTreeLists.Where(m => m.Pk == Convert.ToInt32(item.Tag)).FirstOrDefault();
            if (model != null) {
                // Only roots whose No is "goodstypeall" or "goodscategoryroot" push their state
                // down; the hand node ("handtype") has no children to push to.
                if (model.No == "goodstypeall" || model.No == "goodscategoryroot") {
                    IsCheckSubItem(model);
                }
            } else {
                // A child node that becomes checked is looked up in the cached list to get its
                // i_type.
                if (item.IsChecked != null && item.IsChecked.Value) {
                    var typeModel = _goodsAllList.Where(m => m.pk == Convert.ToInt32(item.Tag)).FirstOrDefault();
                    // An i_type 0 child checks the "goodscategoryroot" node and an i_type 1 child
                    // checks "goodstypeall", so the matching top-level node shows as checked.
                    if (typeModel.i_type == 0) {
                        model = _goodsTypeTreeLists.FirstOrDefault(m => m.No == "goodscategoryroot");
                        if (model != null) {
                            model.IsChecked = true;
                        }
                    } else {
                        if (typeModel.i_type == 1) {
                            model = _goodsTypeTreeLists.FirstOrDefault(m => m.No == "goodstypeall");
                            if (model != null) {
                                model.IsChecked = true;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Picks the setting key that is read and saved. OrderPrint, TuiOrderPrint and
        /// ItemTypeVoice store node numbers, and the other modes store Pk values.
        /// </summary>
        public enum showType
        {
            HandType = 0,
            ItemsType = 1,
            ReductionType = 2,
            RoomMoneyType = 3,
            OrderPrint = 4,
            TuiOrderPrint = 5,
            ItemTypeVoice = 6
        }
    }
}
