/*
 * Lists coupon types in a window's grid and lets the user add, edit, delete or reload them.
 * RefreshData loads coupon records from ThirdPartyPlatformManager, along with goods, service items
 * and packages. It fills each coupon's item name from the matching list and wraps each record in a
 * CouponInfoModel row with a platform label. The add, edit and double-click handlers open
 * UpdateGroupCouponsServeWindow modally and then reload. Delete removes the record locally first
 * and only then removes its online relation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.WebManager;
using GarviTro.BLL.GoodsManagement;
using VeltaVia.ViewModel;
using GarviTro.BLL.MarketingProgramManagement;
using FenteTia.Template;
namespace VeltaVia.Views.BackgroundViews.MarketingProgram.ThirdPartyPlatform
{
    /// <summary>
    /// GroupCouponsServeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GroupCouponsServeWindow : WindowBase
    {
        /// <summary>
        /// Backing collection for the grid; RefreshData clears and refills this same instance
        /// rather than assigning a new one, while the setter swaps the instance and raises a change
        /// notice.
        /// </summary>
        ObservableCollection<CouponInfoModel> _groupCouponsServeModelList = new ObservableCollection<CouponInfoModel>();
        /// <summary>
        /// 数据列表
        /// </summary>
        public ObservableCollection<CouponInfoModel> CouponInfoModelList
        {
            get { return _groupCouponsServeModelList; }
            set { _groupCouponsServeModelList = value; OnPropertyChanged("CouponInfoModelList"); }
        }
        /// <summary>
        /// Current grid selection; the edit, delete and double-click handlers stop with an
        /// information message when it is null.
        /// </summary>
        CouponInfoModel _selectedCouponInfoModel;
        /// <summary>
        /// 选中列表
        /// </summary>
        public CouponInfoModel SelectedCouponInfoModel
        {
            get { return _selectedCouponInfoModel; }
            set { _selectedCouponInfoModel = value; OnPropertyChanged("SelectedCouponInfoModel"); }
        }
        public GroupCouponsServeWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 窗体Loaded事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The first fill of the grid happens when the window loads.
            RefreshData();
        }
        /// <summary>
        /// 刷新数据
        /// </summary>
        private void RefreshData()
        {
            // Cleared first so each refresh rebuilds the rows from scratch; without it, reloading
            // would append duplicates.
            CouponInfoModelList.Clear();
            List<GarviTro.base_coupons_info> couponsInfoModel = ThirdPartyPlatformManager.Instance.GetCouponsInfoModelList();
            // Each lookup list that comes back null is replaced by an empty list, so the name
            // lookups below never run against null.
            List<GarviTro.base_goods_info> goodsList = GoodsManagement.Instance.GetGoodsModelList();
            if (goodsList == null)
            {
                goodsList = new List<GarviTro.base_goods_info>();
            }
            List<GarviTro.base_server_item_info> serverList = GoodsManagement.Instance.GetServiceItemModelList();
            if (serverList == null)
            {
                serverList = new List<GarviTro.base_server_item_info>();
            }
            List<GarviTro.sale_package_data> packageList = MarketingProgramManager.Instance.GetPackageDataModelList();
            if (packageList == null)
            {
                packageList = new List<GarviTro.sale_package_data>();
            }
            // A null or empty coupon result leaves the grid empty after the Clear above.
            if (couponsInfoModel != null && couponsInfoModel.Count > 0)
            {
                foreach (var item in couponsInfoModel)
                {
                    CouponInfoModel cm = new CouponInfoModel();
                    //根据类型进行查询（1 商品、2 服务项目、3 套餐，与 UpdateGroupCouponsServeWindow 相同）
                    if (item.i_relation_type == 1 && goodsList != null && goodsList.Count > 0)
                    {
                        // Matches the goods number against the coupon's item code and takes the
                        // first hit; with no hit, or a relation type other than 1, 2 or 3,
                        // v_item_name keeps whatever the record already held.
                        var goods = goodsList.FirstOrDefault(e => e.v_no == item.v_item_code);
                        if (goods != null)
                        {
                            // Writes onto the coupon record itself, which is the same object later
                            // handed to the edit window as SelectedCouponInfo.
                            item.v_item_name = goods.v_name;
                        }
                    }
                    else if (item.i_relation_type == 2 && serverList != null && serverList.Count > 0)
                    {
                        // Same lookup as for goods, but over service items, for relation type 2.
                        var server = serverList.FirstOrDefault(e => e.v_no == item.v_item_code);
                        if (server != null)
                        {
                            item.v_item_name = server.v_name;
                        }
                    }
                    else if (item.i_relation_type == 3 && packageList != null && packageList.Count > 0)
                    {
                        // Same lookup over packages, for relation type 3.
                        var package = packageList.FirstOrDefault(e => e.v_no == item.v_item_code);
                        if (package != null)
                        {
                            item.v_item_name = package.v_name;
                        }
                    }
                    cm.CouponModel = item;
                    //是否支持美团核销、 抖音
                    if (item.i_mt_zxhx == 1 && item.i_dy_zxhx == 1)
                    {
                        cm.SupportPlatform = "美团、抖音";
                    }
                    else if (item.i_mt_zxhx == 1)
                    {
                        cm.SupportPlatform = "美团";
                    }
                    else if (item.i_dy_zxhx == 1)
                    {
                        cm.SupportPlatform = "抖音";
                    }
                    // Every row starts with a quantity of 1.
                    cm.Quantity = 1;
                    CouponInfoModelList.Add(cm);
                }
            }
        }
        /// <summary>
        /// 添加按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Opened without SelectedCouponInfo, so the dialog gets no existing record. ShowDialog
            // blocks until it closes, and the grid is reloaded whatever the dialog did.
            UpdateGroupCouponsServeWindow window = new UpdateGroupCouponsServeWindow();
            window.Owner = this;
            window.ShowDialog();
            RefreshData();
        }
        /// <summary>
        /// 修改按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedCouponInfoModel == null)
            {
                MessageBoxHelper.MsgboxInformation("请选择需要修改的卷种。", "提示");
                return;
            }
            UpdateGroupCouponsServeWindow window = new UpdateGroupCouponsServeWindow();
            // Passes the underlying record rather than the row wrapper, then reloads once the
            // modal dialog closes.
            window.SelectedCouponInfo = SelectedCouponInfoModel.CouponModel;
            window.Owner = this;
            window.ShowDialog();
            RefreshData();
        }
        /// <summary>
        /// 删除按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedCouponInfoModel == null)
            {
                MessageBoxHelper.MsgboxInformation("请选择需要删除的卷种。", "提示");
                return;
            }
            // Nothing is deleted unless the user confirms the question.
            if (MessageBoxHelper.MsgboxQuestion("确定删除选定的卷种吗？", "提示"))
            {
                // The local record is deleted by its pk first; the online relation is touched only
                // if this returns true.
                bool success = ThirdPartyPlatformManager.Instance.DeleteCouponsInfo(SelectedCouponInfoModel.CouponModel.pk);
                if (success)
                {
                    // A coupon whose i_web_id is null was never linked online, so there is no
                    // online link to remove.
                    if (SelectedCouponInfoModel.CouponModel.i_web_id.HasValue)
                    {
                        WebServiceManager.Instance.DeleteCouponRelation(SelectedCouponInfoModel.CouponModel.i_web_id.Value);
                    }
                    MessageBoxHelper.MsgboxQuestion("删除成功", "提示");
                    // Reloads so the deleted row disappears from the grid.
                    RefreshData();
                }
                else
                {
                    // On failure the grid is not reloaded and keeps its current rows.
                    MessageBoxHelper.MsgboxError("删除失败", "提示");
                }
            }
        }
        /// <summary>
        /// 刷新按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Reloads all four source lists and rebuilds every row.
            RefreshData();
        }
        /// <summary>
        /// 数据列表双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking a row behaves the same as the edit button, including the message
            // when nothing is selected.
            if (SelectedCouponInfoModel == null)
            {
                MessageBoxHelper.MsgboxInformation("请选择需要修改的卷种。", "提示");
                return;
            }
            UpdateGroupCouponsServeWindow window = new UpdateGroupCouponsServeWindow();
            window.SelectedCouponInfo = SelectedCouponInfoModel.CouponModel;
            window.Owner = this;
            window.ShowDialog();
            RefreshData();
        }
    }
    /// <summary>
    /// 卷
    /// </summary>
    public class CouponInfoModel : VeltaVia.ViewModel.ViewModelBase
    {
        /// <summary>
        /// Grid row wrapper: pairs one coupon record with its platform label and a quantity, and
        /// each setter raises a change notice so bound cells update.
        /// </summary>
        GarviTro.base_coupons_info _couponModel;
        /// <summary>
        /// 卷信息
        /// </summary>
        public GarviTro.base_coupons_info CouponModel
        {
            get { return _couponModel; }
            set { _couponModel = value; OnPropertyChanged("CouponModel"); }
        }
        string _supportPlatform;
        /// <summary>
        /// 支持的平台
        /// </summary>
        public string SupportPlatform
        {
            get { return _supportPlatform; }
            set { _supportPlatform = value; OnPropertyChanged("SupportPlatform"); }
        }
        int _quantity;
        /// <summary>
        /// 数量
        /// </summary>
        public int Quantity
        {
            get { return _quantity; }
            set { _quantity = value; OnPropertyChanged("Quantity"); }
        }
    }
}
