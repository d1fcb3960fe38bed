/*
 * Lets the user pick one or more goods categories in a dialog. On load, categories are fetched
 * from GoodsManagement into a master list (_goodTypeQuickLists), and the grid is bound to
 * GoodTypeDataLists, which the type combo box and the search box replace with filtered copies of
 * that master list. The checkbox handler keeps m_SelectItemList in step with each row's IsSelect
 * flag, so picks persist across filtering because the rows are the same objects. Save closes with
 * DialogResult true only when at least one category is picked, and the caller reads
 * m_SelectItemList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using System.Data;
using GarviTro.BLL.GoodsManagement;
using QuaviNex.Log;
using GarviTro;
using FenteTia.Template;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.CouponManagement
{
    /// <summary>
    /// SelectGoodTypeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectGoodsTypeWindow : WindowBase
    {
        public SelectGoodsTypeWindow()
        {
            _goodTypeQuickLists = new ObservableCollection<GoodTypeInfo>();
            _goodTypeDataLists = new ObservableCollection<GoodTypeInfo>();
            _selectModel = null;
            m_SelectItemList = new List<GoodTypeInfo>();
            InitializeComponent();
            // Binding paths in the XAML resolve against the window itself, so the window's own
            // properties feed the grid and the busy indicator.
            this.DataContext = this;
            IsBusyVisibility = Visibility.Visible;
            this.CloseStoryBoard = true;
            
        }

        ObservableCollection<GoodTypeInfo> _goodTypeQuickLists;
        private Visibility _isBusyVisibility;
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set { _isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }
        private ObservableCollection<GoodTypeInfo> _goodTypeDataLists;
        public ObservableCollection<GoodTypeInfo> GoodTypeDataLists
        {
            get { return _goodTypeDataLists; }
            set { _goodTypeDataLists = value;OnPropertyChanged("GoodTypeDataLists"); }
        }
        private GoodTypeInfo _selectModel;
        public GoodTypeInfo SelectModel
        {
            get { return _selectModel; }
            set { _selectModel = value; OnPropertyChanged("SelectModel"); }
        }
        /// <summary>
        /// 加载窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The list must be filled before the index is set, because the selection handler
            // filters _goodTypeQuickLists.
            InitComoBoxType();
            cmbType.SelectedIndex = 0;
           
        }
        /// <summary>
        /// Converts each fetched category into a GoodTypeInfo, with IsSelect left false, and
        /// appends it to the bound GoodTypeDataLists. A null result leaves both lists empty, and
        /// any exception is logged rather than shown to the user.
        /// </summary>
        private void InitComoBoxType()
        {
            try
            {
                List<base_goods_type> list = GoodsManagement.Instance.GetGoodsTypeModelListNoAllType();
                if (list == null) { return; }
                foreach (base_goods_type item in list)
                {
                    GoodTypeInfo goodTypeInfo = new GoodTypeInfo();
                    goodTypeInfo.i_type =(int)item.i_type;
                    goodTypeInfo.pk = (int)item.pk;
                    goodTypeInfo.v_name = item.v_name;
                    goodTypeInfo.v_no = item.v_no;
                    GoodTypeDataLists.Add(goodTypeInfo);
                }
                // After this line both fields refer to one collection object, so the master list
                // is the same instance the grid shows until a filter assigns a new collection.
                _goodTypeQuickLists = GoodTypeDataLists;
            }
            catch (Exception ex)
            {

                // The inner exception's message is preferred when there is one, since it usually
                // holds the underlying cause.
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "查询商品类别信息出现异常:" + message, ex);
            }
        }


        /// <summary>
        /// Holds the checked rows. It is public so the opener can read it after ShowDialog returns
        /// true.
        /// </summary>
        public List<GoodTypeInfo> m_SelectItemList;

        /// <summary>
        /// Handles both Checked and Unchecked. It acts on the row that owns the sender, falling
        /// back to the grid's current row, SelectModel.
        /// </summary>
        private void checkbox_Checked(object sender, RoutedEventArgs e)
        {
            FenteTia.Controls.CheckBoxs.ZenrarenCheckBox checkBox = sender as FenteTia.Controls.CheckBoxs.ZenrarenCheckBox;
            if (checkBox == null) return;
            GoodTypeInfo row = checkBox.DataContext as GoodTypeInfo ?? SelectModel;
            if (row == null)
                return;
            if (row.IsSelect)
            {
                // GoodTypeInfo does not override Equals, so this is a reference check, and it
                // stops the same row from being added twice.
                if (!m_SelectItemList.Contains(row))
                {
                    m_SelectItemList.Add(row);
                }
            }
            else
            {
                // Removal matches on v_no and i_type, not on reference. If nothing matches,
                // FirstOrDefault yields null, Remove returns false and the list is unchanged.
                GoodTypeInfo selectGoodTypeInfo= m_SelectItemList.Where(y => y.v_no == row.v_no && y.i_type == row.i_type).FirstOrDefault();
                m_SelectItemList.Remove(selectGoodTypeInfo);
            }
        }

        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            if (m_SelectItemList.Count == 0)
            {
                MessageBoxHelper.ShowMsgWarning("请先选择商品类别", "提示");
                return;
            }
            this.DialogResult = true;
        }

        private void itemType_type_OnSearch(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {
            // Search always filters the full master list and ignores the current combo type. The
            // match is a case-sensitive substring check on name or number, so an empty search text
            // matches every row.
            var list = _goodTypeQuickLists.Where(y => y.v_name.Contains(textSearch.Text) || y.v_no.Contains(textSearch.Text)).ToList();
            GoodTypeDataLists = new ObservableCollection<GoodTypeInfo>(list);
        }

        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (cmbType.SelectedIndex)
            {
                case 0://全部商品

                    // Restores the master instance itself rather than a copy.
                    GoodTypeDataLists = _goodTypeQuickLists;
                    break;
                case 1:
                    // Index 1 keeps rows with i_type 0 and index 2 keeps rows with i_type 1; any
                    // other index leaves the grid as it is.
                    GoodTypeDataLists = new ObservableCollection<GoodTypeInfo>(_goodTypeQuickLists.Where(y => y.i_type == 0).ToList());
                    break;
                case 2:
                    GoodTypeDataLists = new ObservableCollection<GoodTypeInfo>(_goodTypeQuickLists.Where(y => y.i_type == 1).ToList());
                    break;
                default:
                    break;
            }
        }


    }

    /// <summary>
    /// One selectable grid row. checkbox_Checked reads IsSelect to decide whether the row is added
    /// to or removed from the selection.
    /// </summary>
    public class GoodTypeInfo
    {
        public bool IsSelect { get; set; }
        public int i_type { get; set; }
        public string v_no { get; set; }
        public string v_name { get; set; }
        public int pk { get; set; }
    }
}
