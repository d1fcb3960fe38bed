/*
 * Shows a touch-screen picker with a paged bar of categories, a paged grid of service items and
 * goods below it, and a search box. On Loaded, loadGoodType builds ListClassInfo from
 * GoodsManagement: an "all" entry, then type-0 categories, then type-1 categories. GetListClassBar
 * then cuts that list into pages for GoodTypeList based on the bar's width. Choosing a category
 * fills ListBoxsShowInfo through one of three loaders; each loader sets the entry page to 1 and
 * calls ReLoadedRollerLine, which cuts out that page into AllProductInfoDataList and updates the
 * page labels. A click, a double tap or Enter in the search box hands SelectProductInfoData to
 * delegateSelectedEvent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.ListBoxs;
using FenteTia.Controls.TextBoxs;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.Common;
using ElmeVia.Models.Model;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using System.ComponentModel;
using QuaviNex;
using QuaviNex.Log;

namespace VeltaVia.Views.FrontDeskViews.TouchUserControl
{
    /// <summary>
    /// TouchCommodityInfoUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class TouchCommodityInfoUCtrl : UserControl, INotifyPropertyChanged
    {
        #region 变量属性
        private TabItem _tabItemsType = new TabItem();

        //所选中的tabitem类型
        public TabItem TabItemsType
        {
            get { return _tabItemsType; }
            set { _tabItemsType = value; OnPropertyChanged("TabItemsType"); }
        }

        /// <summary>
        /// Full, ordered category list built by loadGoodType; GetListClassBar replaces GoodTypeList
        /// with one page of it.
        /// </summary>
        List<GoodTypeItem> ListClassInfo = new List<GoodTypeItem>();

        private List<GoodTypeItem> _goodTypeList = new List<GoodTypeItem>();

        /// <summary>
        /// Categories on the current page of the bar. The setter raises PropertyChanged when
        /// GetListClassBar assigns a new list, whereas Clear and Add in loadGoodType change the
        /// list without notification.
        /// </summary>
        public List<GoodTypeItem> GoodTypeList
        {
            get { return _goodTypeList; }
            set { _goodTypeList = value; OnPropertyChanged("GoodTypeList"); }
        }

        private GoodTypeItem _selectGoodType;

        /// <summary>
        /// Category whose entries are shown. listBoxsTabItem_SelectionChanged reads this property
        /// rather than the event args, and GetListClassBar sets it to the first category of each
        /// page.
        /// </summary>
        public GoodTypeItem SelectGoodType
        {
            get { return _selectGoodType; }
            set { _selectGoodType = value; OnPropertyChanged("SelectGoodType"); }
        }

        private double _subClassBarHeight = 0;

        public double SubClassBarHeight
        {
            get { return _subClassBarHeight; }
            set { _subClassBarHeight = value; OnPropertyChanged("SubClassBarHeight"); }
        }

        /// <summary>
        /// Static, so every instance of this control reads and replaces the same collection.
        /// ReLoadedRollerLine and the search handler assign a fresh page to it, and the loaders
        /// clear it first.
        /// </summary>
        private static ObservableCollection<ListBoxsModel> _allProductInfoDataList = new ObservableCollection<ListBoxsModel>();

        /// <summary>
        /// 服务项目和项目集合
        /// </summary>
        public ObservableCollection<ListBoxsModel> AllProductInfoDataList
        {
            get
            {
                return _allProductInfoDataList;
            }
            set
            {
                _allProductInfoDataList = value; OnPropertyChanged("AllProductInfoDataList");
            }
        }

        //所选中的项目实例
        private ListBoxsModel _selectProductInfoData = new ListBoxsModel();

        /// <summary>
        /// Entry handed to delegateSelectedEvent. It starts as an empty model rather than null, and
        /// each page render selects the page's first entry.
        /// </summary>
        public ListBoxsModel SelectProductInfoData
        {
            get { return _selectProductInfoData; }
            set { _selectProductInfoData = value; OnPropertyChanged("SelectProductInfoData"); }
        }
        #endregion

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
        public delegate void OnSelectedEventDelegate(ListBoxsModel itemModel);
        /// <summary>
        /// Callback for a chosen entry. Clicks and double taps check it for null, but the Enter
        /// handler calls it directly, so it must be assigned before Enter is pressed while an entry
        /// is selected.
        /// </summary>
        public OnSelectedEventDelegate delegateSelectedEvent = null;

        //资源图片大小
        int resourceImageSize = 180;
        //条目的高度
        int itemsWrapPanelHeight = 100;
        //存放到用于页面显示的集合(根据筛选条件后的集合)
        List<ListBoxsModel> ListBoxsShowInfo = new List<ListBoxsModel>();
        //存放全部的集合
        List<ListBoxsModel> ListBoxsInfo = new List<ListBoxsModel>();
        //当前项目页码
        int currentItemsPageSize = 1;
        //每页项目数
        int PageViewCountItems = 25;
        /// <summary>
        /// 是否使用：为1时表示使用区域类型，为其他表示全部
        /// </summary>
        int IsUseAreaType = 0;
        /// <summary>
        /// s_sys_config中区域类型配置的值
        /// </summary>
        string[] AreaTypeList = null;
        /// <summary>
        /// 当前分类页码
        /// </summary>
        int currentClassPageSize = 1;
        /// <summary>
        /// 分类总页数
        /// </summary>
        int ClassTotalPageCount;
        /// <summary>
        /// 当前存放项目的页面总页数
        /// </summary>
        int TotalPageSizeCount = 0;

        /// <summary>
        /// Primary screen width divided by 1366 when the screen is wider, else 1.0. It scales fonts
        /// and bar heights; for example, 1920 / 1366 ≈ 1.406 turns a 13 pt font into about 18.3.
        /// </summary>
        private double mainWindowScaling = 1.0;

        //上一次选中的分类
        GoodTypeItem TabOldSelectGoodType = null;

        /// <summary>
        /// Making the control its own DataContext binds the XAML to the properties declared here.
        /// </summary>
        public TouchCommodityInfoUCtrl()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// InitPageData sets the scaling and the sub-bar height; loadGoodType then rebuilds the
        /// categories and selects the first one on page one of the bar.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitPageData();
            loadGoodType();
        }

        /// <summary>
        /// Passes three fixed labels to AddTabItemContent with indexes 0, 1 and 2 in list order;
        /// any exception is logged with its message and rethrown.
        /// </summary>
        public void LoadedItemsTyoe()
        {
            try
            {
                IEnumerable<base_goods_type> goodTypeTotal = GoodsManagement.Instance.GetTypeModelList(0)
                    .Where(o => o.v_parent_no != "0");
                IEnumerable<GarviTro.base_goods_type> itemTypeTotal = GoodsManagement.Instance.GetTypeModelList(1)
                    .Where(o => o.v_parent_no != "0");

                List<string> tabItemsString = new List<string>();
                tabItemsString.Add("全部");
                tabItemsString.Add("零售商品");
                tabItemsString.Add("服务套组");

                // Starts at -1 so the increment before each call gives the first label index 0.
                int i = -1;
                foreach (var str in tabItemsString)
                {
                    i++;
                    AddTabItemContent(str, i);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfoLog(this.GetType(), "服务项目" + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitPageData()
        {
            // Scaling only grows: screens 1366 pixels wide or narrower keep 1.0.
            if (SystemParameters.PrimaryScreenWidth > 1366)
            {
                mainWindowScaling = SystemParameters.PrimaryScreenWidth / 1366;
            }
            // Both the backing field and the property are set; only the property assignment raises
            // PropertyChanged for the binding.
            _subClassBarHeight = mainWindowScaling * 35;
            SubClassBarHeight = mainWindowScaling * 35;
        }

        /// <summary>
        /// Rebuilds both category lists from scratch: the "all" entry first, then type-0
        /// categories, then type-1 categories, each group in i_sort_num order, and finally shows
        /// page 1 of the bar. Failures are logged and rethrown.
        /// </summary>
        public void loadGoodType()
        {
            try
            {
                if (SystemParameters.PrimaryScreenWidth > 1366)
                {
                    mainWindowScaling = SystemParameters.PrimaryScreenWidth / 1366;
                }
                var fontsize = mainWindowScaling * 13;  //13 根据分辨率进行放大
                var toptabHeight = mainWindowScaling * 35;  //35 分类高度
                // At scale 1.0 the selected-category bar height is 35 - 5 - 5 = 25; at scale 1.4
                // it is 49 - 10 = 39.
                var subclabHeight = (mainWindowScaling * 35 - 5);
                var subclabHeightTop = subclabHeight - 5;

                // Clearing the shown entries here means GetListClassBar sees an empty list and
                // sets the entry page to 0, until a category loader sets it back to 1.
                GoodTypeList.Clear();
                ListBoxsShowInfo.Clear();
                ListClassInfo.Clear();


                // GoodType -1 makes listBoxsTabItem_SelectionChanged call LoadedAllItems. This is
                // the only entry created already selected and in the highlight colour.
                GoodTypeItem allItem = new GoodTypeItem
                {
                    GoodName = "全部",
                    GoodType = -1,
                    IsSelect = true,
                    SubClasFontSize = fontsize,
                    SubSelectedClassBarHeight = subclabHeightTop,
                    FontColor = "#FFD5A448"
                };
                GoodTypeList.Add(allItem);
                ListClassInfo.Add(allItem);

                // Rows whose v_parent_no is "0" are left out, so only rows with another parent
                // number become categories.
                List<base_goods_type> goodTypeTotal = GoodsManagement.Instance.GetTypeModelList(0)
                    .Where(o => o.v_parent_no != "0").ToList();
                List<GarviTro.base_goods_type> itemTypeTotal = GoodsManagement.Instance.GetTypeModelList(1)
                    .Where(o => o.v_parent_no != "0").ToList();

                if (goodTypeTotal != null)
                {
                    goodTypeTotal = goodTypeTotal.OrderBy(m => m.i_sort_num).ToList();
                    foreach (var item in goodTypeTotal)
                    {
                        // Area filtering applies only when IsUseAreaType is 1 and AreaTypeList is
                        // set. In that case the type's pk, as a string, must appear in the list or
                        // the type is skipped.
                        if (IsUseAreaType == 1)
                        {
                            if (AreaTypeList != null)
                            {
                                if (!AreaTypeList.Contains(item.pk.ToString()))
                                {
                                    continue;
                                }
                            }

                        }
                        GoodTypeItem serbt = new GoodTypeItem();
                        // Type-0 categories carry v_no as their number, which
                        // ReLoadedRollerLine(string) uses to fetch service items.
                        serbt.GoodTypeNo = item.v_no;
                        serbt.GoodType = 0;
                        if (!string.IsNullOrEmpty(item.v_name))
                        {
                            // Names over five characters are cut to four characters plus "...", so
                            // a six-character name keeps its first four; a five-character name
                            // stays whole.
                            if (item.v_name.Length > 5)
                            {
                                serbt.GoodName = item.v_name.Substring(0, 4) + "...";
                            }
                            else
                            {
                                serbt.GoodName = item.v_name;
                            }
                        }
                        serbt.SubClasFontSize = fontsize;
                        serbt.SubSelectedClassBarHeight = subclabHeightTop;
                        serbt.IsSelect = false;
                        serbt.FontColor = "#FFFFFF";
                        GoodTypeList.Add(serbt);
                        ListClassInfo.Add(serbt);
                    }
                }


                if (itemTypeTotal != null)
                {
                    itemTypeTotal = itemTypeTotal.OrderBy(u => u.i_sort_num).ToList();

                    foreach (var item in itemTypeTotal)
                    {
                        if (IsUseAreaType == 1)
                        {
                            if (AreaTypeList != null)
                            {
                                if (!AreaTypeList.Contains(item.pk.ToString()))
                                {
                                    continue;
                                }
                            }

                        }
                        GoodTypeItem stbi = new GoodTypeItem();
                        // Type-1 categories carry pk as text; selecting one converts it back to
                        // int for LoadedItemsRetailExhibition.
                        stbi.GoodTypeNo = item.pk.ToString();
                        stbi.GoodType = 1;
                        stbi.SubClasFontSize = fontsize;
                        stbi.SubSelectedClassBarHeight = subclabHeightTop;

                        if (!string.IsNullOrEmpty(item.v_name))
                        {
                            if (item.v_name.Length > 5)
                            {
                                stbi.GoodName = item.v_name.Substring(0, 4) + "...";
                            }
                            else
                            {
                                stbi.GoodName = item.v_name;
                            }
                        }
                        stbi.IsSelect = false;
                        stbi.FontColor = "#FFFFFF";
                        GoodTypeList.Add(stbi);
                        ListClassInfo.Add(stbi);
                    }
                }

                //默认第一个为全部
                currentClassPageSize = 1;
                // Bar paging restarts at page 1 after every rebuild.
                GetListClassBar();
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfoLog(this.GetType(), "商品分类加载异常：" + ex.Message);
                throw;
            }
        }
        /// <summary>
        /// tabitem左翻按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTabTurnLeft_Click(object sender, RoutedEventArgs e)
        {
            if (currentClassPageSize <= 1)
            {
                return;
            }
            currentClassPageSize -= 1;
            GetListClassBar();
        }
        /// <summary>
        /// tabitem右翻按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTabTurnRight_Click(object sender, RoutedEventArgs e)
        {
            // ClassTotalPageCount comes from the most recent GetListClassBar call, which also
            // bounds this button.
            if (currentClassPageSize >= ClassTotalPageCount)
            {
                return;
            }
            currentClassPageSize += 1;
            GetListClassBar();
        }

        /// <summary>
        /// 按分类栏宽度分页显示分类
        /// </summary>
        private void GetListClassBar()
        {
            // With no entries shown, the entry page is set to 0; ReLoadedRollerLine uses that
            // value, but the category paging below does not.
            if (ListBoxsShowInfo == null || ListBoxsShowInfo.Count == 0)
            {
                currentItemsPageSize = 0;
            }
            var tabBarWidth = listBoxsTabItem.ActualWidth;
            // Each category gets 84 pixels and one slot is held back, with at least one per page.
            // A 600 px bar gives floor(7.14) - 1 = 6 per page; a bar not yet laid out (width 0)
            // gives 1.
            var classCountValue = tabBarWidth / 84;
            int classCount = Math.Max(1, (int)Math.Floor(classCountValue) - 1);
            // Take then Skip cuts out page n: with 6 per page, page 2 is Take(12).Skip(6), the
            // seventh to twelfth categories. Assigning a new list raises PropertyChanged.
            GoodTypeList = new List<GoodTypeItem>(ListClassInfo
                .Take(classCount * currentClassPageSize).Skip(classCount * (currentClassPageSize - 1)));
            // Ceiling division: 14 categories at 6 per page make 2 full pages plus a remainder, so
            // 3 pages.
            if (ListClassInfo.Count % classCount == 0)
            {
                ClassTotalPageCount = ListClassInfo.Count / classCount;
            }
            else
            {
                ClassTotalPageCount = ListClassInfo.Count / classCount + 1;
            }

            if (GoodTypeList != null && GoodTypeList.Count > 0)
            {
                // Each page turn selects the page's first category, both in the list box and in
                // SelectGoodType.
                listBoxsTabItem.SelectedItem = GoodTypeList[0];
                SelectGoodType = GoodTypeList[0];
            }
        }

        /// <summary>
        /// 点击某类型  之后的行为事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBoxsTabItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Works from SelectGoodType rather than from e, so the property must already hold the
            // new category when this runs.
            if (SelectGoodType == null)
            {
                return;
            }
            // Flags the new category before clearing the previous one's flag; TabOldSelectGoodType
            // keeps it for the next change.
            SelectGoodType.IsSelect = true;
            if (TabOldSelectGoodType != null)
            {
                TabOldSelectGoodType.IsSelect = false;
            }
            TabOldSelectGoodType = SelectGoodType;
            // GoodType chooses the loader: -1 loads all entries, 0 loads service items by type
            // number, and any other value loads goods by numeric type id.
            if (SelectGoodType.GoodType == -1)
            {
                LoadedAllItems();
                return;
            }

            if (SelectGoodType.GoodType == 0)
            {
                ReLoadedRollerLine(SelectGoodType.GoodTypeNo);//加载条目列表
            }
            else
            {
                LoadedItemsRetailExhibition(SelectGoodType.GoodTypeNo.ConvertStringToInt());//加载条目列表
            }
        }

        /// <summary>
        /// 编辑属性框
        /// </summary>
        /// <param name="content"></param>
        /// <param name="ti"></param>
        private void AddTabItemContent(string content, int ti)
        {
            // Builds a TabItem with the label as header, 30 high, at least 67 wide, zero margin
            // and font size 14, with its index stored in Tag.
            TabItem item = new TabItem { Header = content, Height = 30, MinWidth = 67 };
            // Thickness is a value type, so the copy is edited and then assigned back to Margin.
            Thickness margin = item.Margin;
            margin.Top = 0;
            margin.Left = 0;
            margin.Right = 0;
            margin.Bottom = 0;
            item.Margin = margin;
            item.FontSize = 14;
            item.Tag = ti;
        }
        /// <summary>
        /// 切换筛选tab事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tcFilterTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void LoadedServiceGroupItems(int typeId)
        {
        }

        /// <summary>
        /// 加载全部项目
        /// </summary>
        private void LoadedAllItems()
        {
            // Only this loader clears and refills ListBoxsInfo, which the search box filters.
            // Searches therefore cover the full set from the last "all" load, not the current
            // category.
            AllProductInfoDataList.Clear();
            ListBoxsShowInfo.Clear();
            ListBoxsInfo.Clear();

            // Service items are added first and goods after, so the first pages of "all" list
            // services before goods.
            List<base_server_item_info> serviceItemModelList = GoodsManagement.Instance.GetServiceItemModelList();
            ListBoxsModel listbox = null;
            foreach (var m in serviceItemModelList)
            {
                listbox = new ListBoxsModel();
                GetServiceItemBar(m, listbox);
                ListBoxsShowInfo.Add(listbox);
            }
            var goodslist = GoodsManagement.Instance.GetGoodsModelList();

            // Goods whose i_show_touch is 0 are left out here and in LoadedItemsRetailExhibition;
            // service items have no such filter.
            foreach (var g in goodslist)
            {
                //不在触屏显示的商品跳过
                if (g.i_show_touch == 0)
                {
                    continue;
                }
                listbox = new ListBoxsModel();
                GetItemsRetailBar(g, listbox);
                ListBoxsShowInfo.Add(listbox);
            }
            // Copied after both loops, so ListBoxsInfo holds the same entries in the same order as
            // the shown list.
            ListBoxsInfo.AddRange(ListBoxsShowInfo);
            currentItemsPageSize = 1;
            ReLoadedRollerLine();
        }

        /// <summary>
        /// 根据服务项目类型加载全部数据 
        /// </summary>
        private void ReLoadedRollerLine(string fstTypeVNo)
        {
            // Replaces the shown entries with the service items of the given type number, leaving
            // ListBoxsInfo as it was, then renders page 1 through the parameterless overload.
            AllProductInfoDataList.Clear();
            ListBoxsShowInfo.Clear();

            List<GarviTro.base_server_item_info> serviceItemModelList = GoodsManagement.Instance.GetServiceItemModelList(fstTypeVNo);
            ListBoxsModel listbox = null;
            foreach (var m in serviceItemModelList)
            {
                listbox = new ListBoxsModel();
                GetServiceItemBar(m, listbox);
                ListBoxsShowInfo.Add(listbox);
            }
            currentItemsPageSize = 1;
            ReLoadedRollerLine();
        }

        /// <summary>
        /// 服务项目数据转换为模型
        /// </summary>
        /// <param name="m"></param>
        /// <param name="listbox"></param>
        private void GetServiceItemBar(base_server_item_info m, ListBoxsModel listbox)
        {
            // ItemsType 0 and the green colour mark a service item, and ServeItemData keeps the
            // source row on the model.
            listbox.Width = resourceImageSize;
            listbox.Height = itemsWrapPanelHeight;
            listbox.RoomName = m.v_name;
            listbox.RoomId = m.v_no;
            listbox.Colour = "#379B70";
            listbox.ItemsPinyin = m.v_short_code;
            listbox.ItemsBarcode = m.v_barcode;
            listbox.ItemsType = 0;//项目类型:0：服务项目1：商品
            listbox.ServeItemData = m;
            // ColorStr holds the retail price with two decimals, so 12.5 becomes "12.50".
            // f_retail_price is nullable, and .Value throws InvalidOperationException when it has
            // no value.
            listbox.ColorStr = m.f_retail_price.Value.ToString("F02");
        }

        /// <summary>
        /// Replaces the shown entries with the goods of the given type id that are visible on the
        /// touch screen, then renders page 1.
        /// </summary>
        private void LoadedItemsRetailExhibition(int firstClassificationId)
        {
            AllProductInfoDataList.Clear();
            ListBoxsShowInfo.Clear();

            List<GarviTro.base_goods_info> goodslist = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsModelList(firstClassificationId);
            ListBoxsModel listbox = null;
            foreach (var g in goodslist)
            {
                //不在触屏显示的商品跳过
                if (g.i_show_touch == 0)
                {
                    continue;
                }
                listbox = new ListBoxsModel();
                GetItemsRetailBar(g, listbox);
                ListBoxsShowInfo.Add(listbox);
            }
            currentItemsPageSize = 1;
            ReLoadedRollerLine();
        }

        /// <summary>
        /// 商品数据转换为模型
        /// </summary>
        /// <param name="m"></param>
        /// <param name="listbox"></param>
        private void GetItemsRetailBar(base_goods_info m, ListBoxsModel listbox)
        {
            // Same layout as GetServiceItemBar, but ItemsType 1 and the blue colour mark goods,
            // the row is kept in GoodsInfoData, and the price follows the same formatting and null
            // rule.
            listbox.Width = resourceImageSize;
            listbox.Height = itemsWrapPanelHeight;
            listbox.RoomName = m.v_name;
            listbox.RoomId = m.v_no;
            listbox.Colour = "#26A2D9";
            listbox.ItemsPinyin = m.v_short_code;
            listbox.ItemsBarcode = m.v_barcode;
            listbox.ItemsType = 1;//项目类型:0：服务项目1：商品
            listbox.GoodsInfoData = m;
            listbox.ColorStr = m.f_retail_price.Value.ToString("F02");
        }

        /// <summary>
        /// 滚动到下一个条目
        /// </summary>
        private void ReLoadedRollerLine()
        {
            // Renders one page of ListBoxsShowInfo using the shared page number and page size. An
            // empty list forces page 0, so Take(0) yields nothing and the labels read 0 and 0.
            if (ListBoxsShowInfo == null || ListBoxsShowInfo.Count == 0)
            {
                currentItemsPageSize = 0;
            }
            // With 25 per page and 60 entries, page 3 is Take(75).Skip(50), the last 10 entries;
            // the remainder check below gives 60 / 25 = 2 plus 1, so 3 pages.
            AllProductInfoDataList = new ObservableCollection<ListBoxsModel>(ListBoxsShowInfo
                .Take(PageViewCountItems * currentItemsPageSize).Skip(PageViewCountItems * (currentItemsPageSize - 1)));
            if (ListBoxsShowInfo.Count % PageViewCountItems == 0)
            {
                //余数为0
                TotalPageSizeCount = ListBoxsShowInfo.Count / PageViewCountItems;
            }
            else
            {
                TotalPageSizeCount = ListBoxsShowInfo.Count / PageViewCountItems + 1;
            }
            // These labels show the current page and the total, which the turn buttons use as
            // their bounds.
            TextBlockLeft.Text = currentItemsPageSize.ToString();
            TextBlockRight.Text = TotalPageSizeCount.ToString();

            if (AllProductInfoDataList != null && AllProductInfoDataList.Count > 0)
            {
                // Selecting the page's first entry in advance gives Enter in the search box an
                // entry to send.
                SelectProductInfoData = AllProductInfoDataList[0];
            }
        }
        /// <summary>
        /// 商品左翻按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTurnLeft_Click(object sender, RoutedEventArgs e)
        {
            // Also covers the empty case: page 0 is below 1, so nothing happens.
            if (currentItemsPageSize <= 1)
            {
                return;
            }
            currentItemsPageSize -= 1;
            ReLoadedRollerLine();
        }

        /// <summary>
        /// 商品右翻按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTurnRight_Click(object sender, RoutedEventArgs e)
        {
            // TotalPageSizeCount comes from the latest render; with no entries both values are 0
            // and the button does nothing.
            if (currentItemsPageSize >= TotalPageSizeCount)
            {
                return;
            }
            currentItemsPageSize += 1;
            ReLoadedRollerLine();
        }

        /// <summary>
        /// 窗口大小变更事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Returns early when either entry size is not positive; otherwise it fits as many
            // whole cells as the list allows and re-renders.
            if (resourceImageSize <= 0 || itemsWrapPanelHeight <= 0)
            {
                return;
            }
            var scollW = listBoxsGoods.ActualWidth;
            var scollH = listBoxsGoods.ActualHeight;
            //和size设置的外边距保持一致
            var countX = (int)(scollW / (resourceImageSize + 10));
            var countY = (int)(scollH / (itemsWrapPanelHeight + 10));
            // At least 1, so the modulo and division in the page counts never divide by zero.
            PageViewCountItems = Math.Max(1, countX * countY);
            // The page number is kept, so the same page index is redrawn with the new page size.
            ReLoadedRollerLine();
        }

        private void ListBoxsModel_TouchDown(object sender, TouchEventArgs e)
        {
            // Any touch selects the touched entry; the delegate fires only on a second touch
            // within 300 ms.
            var sWrapPanel = sender as WrapPanel;
            if (sWrapPanel != null)
            {
                if (sWrapPanel != null && sWrapPanel.DataContext != null)
                {
                    SelectProductInfoData = (sWrapPanel.DataContext as ListBoxsModel);
                }
            }

            // Timestamps are int milliseconds and can wrap; the unchecked subtraction and uint
            // cast still give the small gap across a wrap. A timestamp earlier than the stored one
            // becomes a huge value and counts as a new first tap.
            if (unchecked((uint)(e.Timestamp - _lastTouchDownTimestamp)) < 300)
            {
                if (SelectProductInfoData != null)
                {
                    if (delegateSelectedEvent != null)
                    {
                        delegateSelectedEvent(SelectProductInfoData);
                    }
                }
            }
            else
            {
                // Stored only when no double tap fired, so after a double tap the stored time
                // stays at the first tap, and a third touch within 300 ms of that tap fires again.
                _lastTouchDownTimestamp = e.Timestamp;
            }
        }

        /// <summary>
        /// Unlike touch, a single left click is enough: any ClickCount of 1 or more selects the
        /// entry under the pointer and fires the delegate.
        /// </summary>
        private void ListBoxsModel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (e.ClickCount < 1)
                {
                    return;
                }
                if (e.ClickCount >= 1)
                {
                    var sWrapPanel = sender as WrapPanel;
                    if (sWrapPanel != null)
                    {
                        if (sWrapPanel != null && sWrapPanel.DataContext != null)
                        {
                            SelectProductInfoData = (sWrapPanel.DataContext as ListBoxsModel);
                        }
                    }

                    if (SelectProductInfoData != null)
                    {
                        if (delegateSelectedEvent != null)
                        {
                            delegateSelectedEvent(SelectProductInfoData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Timestamp of the last touch that started a possible double tap; it starts at 0.
        /// </summary>
        int _lastTouchDownTimestamp;
        /// <summary>
        /// Enter sends the current SelectProductInfoData, which is normally the first entry of the
        /// filtered page. It then clears the text, and txtSearch_TextChanged restores page 1 of the
        /// shown list.
        /// </summary>
        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key)
            {
                if (SelectProductInfoData != null)
                {
                    delegateSelectedEvent(SelectProductInfoData);
                }
                txtSearch.Text = "";
            }
        }


        /// <summary>
        /// Filters ListBoxsInfo, not ListBoxsShowInfo, and renders page 1 of the matches with the
        /// same Take/Skip and page-count rules as ReLoadedRollerLine; the placeholder text is
        /// ignored.
        /// </summary>
        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            var searchKey = txtSearch.Text.Trim();
            // An empty or whitespace-only box shows page 1 of the current category again.
            if (string.IsNullOrEmpty(searchKey))
            {
                currentItemsPageSize = 1;
                ReLoadedRollerLine();
                return;
            }
            if (searchKey == "在此输入房间号/房间名/拼音/条码")
            {
                return;
            }

            currentItemsPageSize = 1;
            // An entry matches when the number, name or barcode contains the key (case-sensitive),
            // or when the pinyin code contains the upper-cased key, so "ab" looks for "AB".
            var resultList = ListBoxsInfo.Where(m => m.RoomId.Contains(searchKey) || m.RoomName.Contains(searchKey) ||
            m.ItemsPinyin.Contains(searchKey.ToUpper()) || m.ItemsBarcode.Contains(searchKey)).ToList();
            if (resultList == null || resultList.Count == 0)
            {
                // No matches give page 0, so the page is empty and both labels read 0.
                currentItemsPageSize = 0;
            }

            AllProductInfoDataList = new ObservableCollection<ListBoxsModel>(resultList
                .Take(PageViewCountItems * currentItemsPageSize).Skip(PageViewCountItems * (currentItemsPageSize - 1)));
            if (resultList.Count % PageViewCountItems == 0)
            {
                //余数为0
                TotalPageSizeCount = resultList.Count / PageViewCountItems;
            }
            else
            {
                TotalPageSizeCount = resultList.Count / PageViewCountItems + 1;
            }
            TextBlockLeft.Text = currentItemsPageSize.ToString();
            TextBlockRight.Text = TotalPageSizeCount.ToString();
            if (AllProductInfoDataList != null && AllProductInfoDataList.Count > 0)
            {
                // Keeps Enter pointing at the first match.
                SelectProductInfoData = AllProductInfoDataList[0];
            }
        }
    }

}
