/*
 * Builds the goods-category tree and product list for the room/table consumption window, and
 * filters that list by tree selection or by search text. On load, the product list is copied and
 * sorted by ShotNum, an empty tree collection is created and 加载商品分类菜单 is queued on the dispatcher.
 * The tree builders append root nodes to m_GoodsTypeTreeList by recursing through type records
 * linked by v_parent_no. When m_ProductLoadType is 1 and kspidids is set, only listed types are
 * kept. Tree selection and search both replace AllProductInfoModelList with a ShotNum-ordered
 * subset of listAllProductInfoAll, and Enter after a search adds the first listed product through
 * the double-click path, gated by btnSearchSelect.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using FenteTia.Controls.Loadings;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// RoomTableConsumptionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTableConsumptionWindow : WindowBase
    {
        /// <summary>
        /// 页面加载
        /// </summary>
        private void Window_Loaded()
        {
            //获取所有的商品
            listAllProductInfoAll = CommodityManger.AllProductInfoList.ToList();
            // Sorting here keeps the master list in ShotNum order, and each filter below sorts its
            // own subset again by the same key.
            listAllProductInfoAll = listAllProductInfoAll.OrderBy(c => c.ShotNum).ToList(); 

            m_GoodsTypeTreeList = new ObservableCollection<TreeViewModel>();
            // BeginInvoke queues the call, so tree building runs after Window_Loaded returns
            // rather than inside it, which is why m_GoodsTypeTreeList must be created on the line
            // above first.
            Application.Current.Dispatcher.BeginInvoke(new Action(加载商品分类菜单), new object[0]);
        }        

        /// <summary>
        /// 初始化父级菜品分类
        /// </summary>
        private void InitAllGoodsTree()
        {
            //创建树状结构
            TreeViewModel viewModel = new TreeViewModel();
            // Both nodes get ItemType 2, so SelectedItemChanged matches products by TypeName equal
            // to the node Name instead of by type number. For example, selecting the parent shows
            // products whose TypeName is "自定义商品", not the products of its "其他商品" child. Both nodes
            // also share Pk -1 and No "9999".
            viewModel.Name = "自定义商品";
            viewModel.No = "9999";
            viewModel.Pk = -1;
            viewModel.ItemType = 2;
            TreeViewModel model2 = new TreeViewModel();
            model2.Name = "其他商品";
            model2.No = "9999";
            model2.Pk = -1;
            model2.ItemType = 2;
            viewModel.ChildList = new ObservableCollection<TreeViewModel>();
            viewModel.ChildList.Add(model2);
            // The root is appended without clearing the collection, so calling this method twice
            // adds the custom root twice.
            m_GoodsTypeTreeList.Add(viewModel);
        }

        /// <summary>
        /// 初始化子级菜单分类
        /// </summary>
        private void InitSonGoodsTree()
        {
            try
            {
                #region MyRegion
                //基础菜品第一层
                base_goods_type goodType = ElmeVia.Modules.CheckoutManager.CommodityManger.AllItemTypes.Where(s => s.i_level == 1).FirstOrDefault();
                //第2层
                List<base_goods_type> goodsTypeList = ElmeVia.Modules.CheckoutManager.CommodityManger.AllItemTypes.Where(c => c.i_level != 1).OrderBy(c => c.i_level).ToList();
                // Only the first type with i_level 1 becomes the root, and if there is none
                // nothing is added. The remaining list excludes level-1 types and is handed whole
                // to SetSonGoodsType, which finds children by matching v_parent_no.
                if (goodType != null)
                {
                    TreeViewModel viewModel = new TreeViewModel();
                    viewModel.Name = goodType.v_name;
                    viewModel.No = goodType.v_no;
                    viewModel.Pk = (int)goodType.pk;
                    // ItemType 0 marks nodes built from the cached CommodityManger types, while
                    // InitItemType builds the same shape with ItemType 1. SelectedItemChanged
                    // treats both alike, since only 2 is handled differently.
                    viewModel.ItemType = 0;
                    viewModel.TreeMode = goodType; //菜品类别
                    viewModel.ChildList = new ObservableCollection<TreeViewModel>();
                    //查找商品分类
                    SetSonGoodsType(goodType, goodsTypeList, viewModel);

                    // With the m_ProductLoadType == 1 filter active, a root whose children were all
                    // filtered out is left out of the tree entirely, so no empty category is
                    // shown.
                    if (this.m_ProductLoadType == 1 && this.kspidids != null)
                    {
                        if (viewModel.ChildList == null || viewModel.ChildList.Count() == 0)
                        {
                            // Returning here skips the Add below, so the tree gets no root from
                            // this method.
                            return;
                        }
                    }
                    m_GoodsTypeTreeList.Add(viewModel);
                }
                #endregion

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 设置子级菜品分类
        /// </summary>
        /// <param name="goodType"></param>
        /// <param name="goodsTypeList"></param>
        /// <param name="viewModel"></param>
        private void SetSonGoodsType(base_goods_type goodType, List<base_goods_type> goodsTypeList, TreeViewModel viewModel)
        {
            // Children are those whose v_parent_no equals the parent's v_no. For example, a type
            // with v_no "01" collects every type with v_parent_no "01", and each of those recurses
            // with the same full list, so nesting can go any number of levels deep.
            var data_list = goodsTypeList.Where(p => p.v_parent_no == goodType.v_no).ToList();
            foreach (base_goods_type goods_list_Model in data_list)
            {
                if (this.m_ProductLoadType == 1)
                {
                    if (this.kspidids != null)
                    {
                        // Only child types whose pk, as a string, is in kspidids are kept; a
                        // skipped type also drops its whole subtree, because the recursion below
                        // is never reached for it.
                        if (!this.kspidids.Contains(goods_list_Model.pk.ToString()))
                        {
                            continue;
                        }
                    }
                }
                TreeViewModel newViewModel = new TreeViewModel();
                newViewModel.Name = goods_list_Model.v_name;
                newViewModel.No = goods_list_Model.v_no;
                newViewModel.Pk = (int)goods_list_Model.pk;
                newViewModel.ItemType = 0;
                newViewModel.TreeMode = goods_list_Model;
                newViewModel.ChildList = new ObservableCollection<TreeViewModel>();
                // Each node gets an empty ChildList before recursing, so leaf nodes hold empty
                // lists rather than null.
                viewModel.ChildList.Add(newViewModel);
                SetSonGoodsType(goods_list_Model, goodsTypeList, newViewModel);
            }
        }

        /// <summary>
        /// 初始化商品
        /// </summary>
        private void InitItemType()
        {
            try
            {
                // The types are read from GoodsManagement rather than from the cached
                // CommodityManger list, with GetGoodsTypeModelList called twice. The full list,
                // including the root itself, is passed to SetItemType.
                base_goods_type goodType = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModelList().FirstOrDefault(c => c.i_level == 1);
                //第2层
                List<base_goods_type> goodsTypeList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModelList();
                if (goodType != null)
                {
                    TreeViewModel viewModel = new TreeViewModel();
                    viewModel.Name = goodType.v_name;
                    viewModel.No = goodType.v_no;
                    viewModel.Pk = (int)goodType.pk;
                    viewModel.TreeMode = goodType; //菜品类别
                    viewModel.ItemType = 1;
                    viewModel.ChildList = new ObservableCollection<TreeViewModel>();
                    //查找商品分类
                    SetItemType(goodType, goodsTypeList, viewModel);
                    if (this.m_ProductLoadType == 1 && this.kspidids != null)
                    {
                        if (viewModel.ChildList == null || viewModel.ChildList.Count() == 0)
                        {
                            return;
                        }
                    }
                    m_GoodsTypeTreeList.Add(viewModel);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 设置商品
        /// </summary>
        /// <param name="goodType"></param>
        /// <param name="goodsTypeList"></param>
        /// <param name="viewModel"></param>
        private void SetItemType(base_goods_type goodType, List<base_goods_type> goodsTypeList, TreeViewModel viewModel)
        {
            var data_list = goodsTypeList.Where(p => p.v_parent_no == goodType.v_no).ToList();
            foreach (base_goods_type goodsInfoModel in data_list)
            {
                if (this.m_ProductLoadType == 1)
                {
                    if (this.kspidids != null)
                    {
                        if (!this.kspidids.Contains(goodsInfoModel.pk.ToString()))
                        {
                            continue;
                        }
                    }
                }
                TreeViewModel newViewModel = new TreeViewModel();
                newViewModel.Name = goodsInfoModel.v_name;
                newViewModel.No = goodsInfoModel.v_no;
                newViewModel.Pk = (int)goodsInfoModel.pk;
                newViewModel.ItemType = 1;
                newViewModel.TreeMode = goodsInfoModel;
                newViewModel.ChildList = new ObservableCollection<TreeViewModel>();
                viewModel.ChildList.Add(newViewModel);
                // Unlike SetSonGoodsType, the recursive call receives only the direct children of
                // this type, so its v_parent_no match runs against that narrowed list instead of
                // the full one.
                List<base_goods_type> flist = goodsTypeList.Where(p => p.v_parent_no == goodsInfoModel.v_no).ToList();
                SetItemType(goodsInfoModel, flist, newViewModel);
            }
        }

        /// <summary>
        /// 选中商品类别
        /// </summary>
        private void treeGoodsType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedItemChanged();
        }

        /// <summary>
        /// 选中商品类别
        /// </summary>
        private void SelectedItemChanged()
        {
            // The mask is shown first, and every exit path below collapses it again. That includes
            // the early return for no selection and the catch, which discards any exception and
            // leaves the product list as it was.
            LoadingMask.Visibility = Visibility.Visible;
            try
            {
                TreeViewModel treeViewModel = (TreeViewModel)treeGoodsType.SelectedItem;
                if (treeViewModel == null)
                {
                    LoadingMask.Visibility = Visibility.Collapsed;
                    return;
                }
                // ItemType 2 marks the custom nodes from InitAllGoodsTree, whose products are
                // matched by type name rather than by type number.
                if (treeViewModel.ItemType == 2)
                {
                    //其他商品
                    List<AllProductInfoModel> listAllProduceInfoModel = listAllProductInfoAll.Where(c => c.TypeName == treeViewModel.Name).ToList();
                    if (listAllProduceInfoModel != null)
                    {
                        listAllProduceInfoModel = listAllProduceInfoModel.OrderBy(c => c.ShotNum).ToList();
                    }
                    this.AllProductInfoModelList = new ObservableCollection<AllProductInfoModel>(listAllProduceInfoModel);
                }
                else
                {
                    List<string> selectGoodsTypeNo = new List<string>();
                    // For example, a node with No "01", a child "0101" and a grandchild "010101"
                    // gives {"01","0101","010101"}, and every product whose TypeNo is one of these
                    // is shown. Types removed by the kspidids filter have no node, so their
                    // numbers are never collected.
                    selectGoodsTypeNo = GetSelectTypeGoodsNo(treeViewModel, selectGoodsTypeNo);
                    List<AllProductInfoModel> listAllProduceInfoModel = listAllProductInfoAll.Where(c => selectGoodsTypeNo.Contains(c.TypeNo)).ToList();
                    if (listAllProduceInfoModel != null)
                    {
                        listAllProduceInfoModel = listAllProduceInfoModel.OrderBy(c => c.ShotNum).ToList();
                    }
                    this.AllProductInfoModelList = new ObservableCollection<AllProductInfoModel>(listAllProduceInfoModel);
                }
                LoadingMask.Visibility = Visibility.Collapsed;
            }
            catch
            {
                LoadingMask.Visibility = Visibility.Collapsed;
            }
            finally
            {
                LoadingMask.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 获取选中商品分类的编号
        /// </summary>
        /// <returns></returns>
        private List<string> GetSelectTypeGoodsNo(TreeViewModel treeViewModel, List<string> selectGoodsTypeNo)
        {
            // The traversal is pre-order, parent before children, and it appends into the caller's
            // list and returns that same instance, so the assignment in SelectedItemChanged keeps
            // the same object.
            selectGoodsTypeNo.Add(treeViewModel.No);
            if (treeViewModel.ChildList != null && treeViewModel.ChildList.Count > 0)
            {
                foreach (TreeViewModel childViewModel in treeViewModel.ChildList)
                {
                    GetSelectTypeGoodsNo(childViewModel, selectGoodsTypeNo);
                }
            }
            return selectGoodsTypeNo;
        }

        #region 查询

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSearch_OnSearch(object sender, SearchEventArgs e)
        {
            string searchString = txtSearch.Text.Trim();
            // The upper-cased copy is used for the Name and ShortCode checks, while TypeName and
            // No are compared against the trimmed text as typed.
            string searchStringName = searchString.ToUpper();
            // With blank text the current product list is left unchanged.
            if (!string.IsNullOrEmpty(searchString))
            {
                // A product matches if its Name contains the upper-cased text, its TypeName
                // contains the text, its upper-cased ShortCode contains the upper-cased text, or
                // its No equals the text exactly. For example, "ab" matches ShortCode "xabq" but
                // matches No only when No is exactly "ab".
                List<AllProductInfoModel> listAllProduceInfoModel = listAllProductInfoAll.Where(c => c.Name.Contains(searchStringName) || c.TypeName.Contains(searchString) || c.ShortCode.ToUpper().Contains(searchStringName) || c.No == searchString).ToList();
                if (listAllProduceInfoModel != null)
                {
                    listAllProduceInfoModel = listAllProduceInfoModel.OrderBy(c => c.ShotNum).ToList();
                }
                this.AllProductInfoModelList = new ObservableCollection<AllProductInfoModel>(listAllProduceInfoModel);
            }
            // This runs even for blank text, so an empty search still selects the first item of
            // the current list and sets btnSearchSelect.
            if (this.AllProductInfoModelList != null && this.AllProductInfoModelList.Count > 0)
            {
                listBoxsGoods.SelectedIndex = 0;
                btnSearchSelect = true;
            }
            txtSearch.Select();
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSearch_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (this.AllProductInfoModelList == null || this.AllProductInfoModelList.Count == 0)
                {
                    return;
                }
                // The first product in the list is taken, not the item selected in listBoxsGoods.
                ProductInfoModel = this.AllProductInfoModelList.FirstOrDefault();
                // btnSearchSelect is set only by a search, so only the first Enter after a search
                // adds a product. Clearing the flag means later Enter presses just reset
                // ProductInfoModel until the next search.
                if (btnSearchSelect == true)
                {
                    listItem_MouseDoubleClick(null, null);
                    btnSearchSelect = false;
                }
            }
        }



        #endregion

        /// <summary>
        /// The handler acts only on ProductInfoModel and ignores sender and e, which is why the
        /// Enter handler can pass nulls. Nothing happens when no product is set.
        /// </summary>
        private void listItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.ProductInfoModel != null)
            {
                // Adding goes through TzxAddServerGridButton_OnMouseDowen with a null argument, so that handler must
                // accept a null sender.
                this.TzxAddServerGridButton_OnMouseDowen(null);
            }
        }
    }
}
