/*
 * This code shows a window that lists sale packages and the goods inside the selected one, and
 * defines the row type for those goods. Window_Loaded calls GetDataSop, which fills
 * dataGridPackage from MarketingProgramManager and selects the first row. That selection raises
 * dataGridPackage_SelectionChanged, which loads the package detail on a pool thread, turns each
 * detail into a GoodItemInfo and hands the list to dataGridPackageItem through the Dispatcher. The
 * add, update and delete handlers each end by calling GetDataSop again, and the public flag
 * isCombinationPackage decides which list, editor window and web call they use.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using QuaviNex.Log;
using FenteTia.Controls.DataGrids;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MarketingProgramManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.PackageManagement
{
    /// <summary>
    /// 商户商品Class
    /// </summary>
    public class GoodItemInfo : base_goods_info
    {
        /// <summary>
        /// Plain storage with no change notification, so a bound grid sees new values only when it
        /// re-reads the row.
        /// </summary>
        private bool m_IsSelect;
        public bool IsSelect
        {
            get { return m_IsSelect; }
            set { m_IsSelect = value; }
        }
        /// <summary>
        ///  数量
        /// </summary>
        private int m_i_count;

        public int i_count
        {
            get { return m_i_count; }
            set { m_i_count = value; }
        }
        /// <summary>
        /// 分类
        /// </summary>
        private int m_type;

        public int type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// Label derived from type: 0 gives 商品 and any other value gives 服务. For example, a detail
        /// whose i_type is 1 or 2 shows 服务.
        /// </summary>
        public string v_type
        {
            get
            {
                if (type == 0)
                    return "商品";
                else
                    return "服务";
            }
        }

        /// <summary>
        /// 折扣(%)
        /// </summary>
        private decimal m_zdktc;
        public decimal zdktc
        {
            get { return m_zdktc; }
            set { m_zdktc = value; }
        }

        /// <summary>
        /// 方折扣(%)
        /// </summary>
        private decimal m_fzdktc;
        public decimal fzdktc
        {
            get { return m_fzdktc; }
            set { m_fzdktc = value; }
        }
        /// <summary>
        /// 基本提成(%)  普通券时删除该列值为空
        /// </summary>
        private decimal m_jbtc;

        public decimal jbtc
        {
            get { return m_jbtc; }
            set { m_jbtc = value; }
        }
        /// <summary>
        /// 呼叫提成（点呼） 普通券时删除该列值为空
        /// </summary>
        private decimal m_calltc;

        public decimal calltc
        {
            get { return m_calltc; }
            set { m_calltc = value; }
        }

        /// <summary>
        /// 选批提成   普通券时删除该列值为空
        /// </summary>
        private decimal m_selecttc;

        public decimal selecttc
        {
            get { return m_selecttc; }
            set { m_selecttc = value; }
        }
        /// <summary>
        /// 加铃提成   普通券时删除该列值为空
        /// </summary>
        private decimal m_addBelltc;

        public decimal addBelltc
        {
            get { return m_addBelltc; }
            set { m_addBelltc = value; }
        }


        /// <summary>
        /// Recomputed on every read as retail price times count, with the price cast to decimal.
        /// For example, price 12.5 and count 3 give 37.5. Nothing is raised when i_count changes,
        /// so a bound cell does not refresh by itself.
        /// </summary>
        public decimal f_totalMoney
        {
            get
            {
                return (decimal)this.f_retail_price * i_count;
            }
        }
        private bool m_isModify;

        /// <summary>
        /// The property is spelled isModofy, but its backing field is m_isModify.
        /// </summary>
        public bool isModofy    //是否已经修改过
        {
            get { return m_isModify; }
            set { m_isModify = value; }
        }
    }
    /// <summary>
    /// 套餐管理
    /// </summary>
    public partial class PackageManagementWindow
    {

        #region 当前加载状态
        private Visibility m_isBusyVisibility = Visibility.Collapsed;    //是否忙
        /// <summary>
        /// The setter raises OnPropertyChanged so that the bound busy indicator updates. The
        /// background detail load sets this property only through the Dispatcher.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get
            {
                return m_isBusyVisibility;
            }
            set
            {
                m_isBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }
        #endregion


        /// <summary>
        /// A public mode flag that the owner sets after construction and before the window loads.
        /// It is read again on every reload, add, update and delete. It picks package list 0 or 1,
        /// the editor window, and which web service delete is called.
        /// </summary>
        public bool isCombinationPackage = false; //是否是前三次赠送券

        /// <summary>
        /// 构造函数
        /// </summary>
        public PackageManagementWindow()
        {
            this.m_isBusyVisibility = Visibility.Collapsed;
            isCombinationPackage = false;
            this.InitializeComponent();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="title"></param>
        public PackageManagementWindow(string title)
            : this()
        {
            // A null or empty title keeps the title set in XAML. In normal mode Window_Loaded
            // overwrites the title anyway.
            if (!string.IsNullOrEmpty(title))
                this.Title = title;
        }
        #region 添加
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the editor closes, so the reload on the last line runs
            // afterwards whether or not anything was saved.
            if (isCombinationPackage)
            {//前三次抽的券
                AddPackageInterfaceWindow win = new AddPackageInterfaceWindow();
                win.Owner = this;
                win.ShowDialog();
            }
            else
            {
                // 创建一个AddWindow弹出窗体
                AddPackageWindow win = new AddPackageWindow();
                win.Owner = this;
                win.ShowDialog();
            }
            GetDataSop();
        }
        #endregion


        #region 窗体加载事件
        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only normal mode forces the title. Combination mode keeps the title from the
            // constructor or from XAML.
            if(!isCombinationPackage)
               this.Title = "消费送券";
            GetDataSop();
        }
        #endregion

        #region 数据加载
        /// <summary>
        /// 数据加载
        /// </summary>
        private void GetDataSop()
        {
            try
            {
                // Combination mode asks the manager for list kind 0 and normal mode asks for kind
                // 1. Assigning ItemsSource replaces the whole list.
                if (isCombinationPackage)
                {
                    this.dataGridPackage.ItemsSource =
                  MarketingProgramManager.Instance.GetPackageDataModelList(0);  //得到套餐列表（满赠）
                }
                else
                {
                    this.dataGridPackage.ItemsSource =
                   MarketingProgramManager.Instance.GetPackageDataModelList(1);  //得到套餐列表（满赠）
                }
                // Selecting the first row raises SelectionChanged, so the detail grid follows each
                // reload without a separate call.
                this.dataGridPackage.SelectedIndex = 0;

            }
            catch (Exception ex)
            {
                // The log text prefers the inner exception's message, while the full exception is
                // still passed to the logger.
                string strEx = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "窗体初始化异常原因如下：" + strEx, ex);
            }
        }
        #endregion

        #region 选择项改变
        /// <summary>
        /// 选择项改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridPackage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The item is null when no row is selected or the row is not a sale_package_data. In
            // that case the detail grid is simply cleared.
            sale_package_data packageData = dataGridPackage.SelectedItem as sale_package_data;
            if (packageData == null)    //是否为空
            {
                dataGridPackageItem.ItemsSource = null;
            }
            else
            {
                // The busy indicator is shown before the task starts. Each exit path inside the
                // task hides it again through the Dispatcher.
                IsBusyVisibility = Visibility.Visible;
                // 在线程池里工作
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                    // 获取选中套餐的明细
                    List<sale_package_detail> listPackageDetialData = MarketingProgramManager.Instance.GetPackageDetailModelListByPackageNo(packageData.v_no);
                    // A null result ends the task after hiding the busy indicator, and the detail
                    // grid keeps whatever it showed before.
                    if (listPackageDetialData == null)  //是否为空判断
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(delegate { IsBusyVisibility = Visibility.Collapsed; }));
                        return;
                    }
                    List<GoodItemInfo> listGoodItems = new List<GoodItemInfo>();    //商户商品消息
                    foreach (var detail in listPackageDetialData)   //根据套餐明细添加商品信息
                    {
                        // Each detail row is copied into a GoodItemInfo, with i_type and i_count
                        // cast to int. The discount and commission fields stay at 0. For example,
                        // i_count 2 and f_price 10 show a total of 20.
                        listGoodItems.Add(new GoodItemInfo
                        {
                            v_no = detail.v_good_no,
                            v_name = detail.v_good_name,
                            type = (int)detail.i_type,
                            i_count = (int)detail.i_count,
                            f_retail_price = detail.f_price,
                            v_type_name = detail.v_good_type_name
                        });
                    }
                    // 更新UI
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate
                    {
                        dataGridPackageItem.ItemsSource = listGoodItems;
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteErrorLog(this.GetType(), "加载套餐明细异常原因如下：" + ex.Message, ex);
                        // On any exception the error is logged, the detail grid is emptied and the
                        // busy indicator is hidden on the UI thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                        {
                            dataGridPackageItem.ItemsSource = null;
                            IsBusyVisibility = Visibility.Collapsed;
                        }));
                    }
                });
            }
        }

        #endregion

        #region 删除功能
        /// <summary>
        /// 删除功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Confirmation is asked before the selection is checked, so answering yes with no row
            // selected just returns.
            if (!MessageBoxHelper.ShowYesNo("是否要删除?","提醒"))
                return;

            sale_package_data packageData = dataGridPackage.SelectedItem as sale_package_data;
            if (packageData == null)
                return;
            // Only packages with i_combination_time_Package equal to 0 are checked for coupons,
            // via GetCouponsGLPXList with 3 and the package number. Any non-empty result blocks
            // deletion, and other packages go straight to deletion.
            if (packageData.i_combination_time_Package == 0) //判断是否已经生成优惠券，如果生成不允许删除
            {
                List<base_coupons_info> listcoupons = ThirdPartyPlatformManager.Instance.GetCouponsGLPXList(3, packageData.v_no);
                if (listcoupons != null && listcoupons.Count > 0)
                {
                    MessageBoxHelper.ShowTip("该套餐已生成优惠券，不允许删除", "提醒");
                    return;
                }
            }
            // The local delete runs first. The web service removal and the system log entry happen
            // only when it returns true, while the reload below runs in both cases.
            bool bl = MarketingProgramManager.Instance.DeletePacageDetial(packageData);
            if (bl)
            {
                MessageBoxHelper.ShowTip("删除成功", "提醒");
                if (isCombinationPackage)
                {
                    WebServiceManager.Instance.DeleteCombinationPackage(packageData.v_no);
                }
                else
                {
                    WebServiceManager.Instance.DeleteTimePackage(packageData.v_no);
                }

                // The log entry records the current user's fields and the package's fields under
                // the 优惠券 category.
                string StLog = string.Format("部门代码：{0}，账号：{1}，删除代金券，活动编号：{2}，活动名称：{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, packageData.v_name, packageData.v_no);
                SystemLogger.InsertLoggerToSystem("优惠券", StLog);

            }
            GetDataSop();

        }
        #endregion
        #region 修改功能
        /// <summary>
        /// 修改功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Editing opens the same dialog as adding, but passes in the selected package and sets
            // m_isEdit to true. Nothing happens when no package is selected.
            sale_package_data packageData = dataGridPackage.SelectedItem as sale_package_data;
            if (packageData == null)
                return;

            if (isCombinationPackage)
            {//前三次抽的券
                AddPackageInterfaceWindow win = new AddPackageInterfaceWindow();
                win.m_packageDataModel = packageData;
                win.m_isEdit = true;
                win.Owner = this;
                win.ShowDialog();
            }
            else
            {
                // 创建一个AddWindow弹出窗体
                AddPackageWindow win = new AddPackageWindow();
                win.m_packageDataModel = packageData;
                win.m_isEdit = true;
                win.Owner = this;
                win.ShowDialog();
            }
            GetDataSop();
        }
        #endregion

        #region 列表双击事件
        /// <summary>
        /// 列表双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridPackage_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click reuses the update handler. The null arguments are fine because that
            // handler never reads sender or e.
            btnUpdate_Click(null, null);
        }
        #endregion
    }
}
