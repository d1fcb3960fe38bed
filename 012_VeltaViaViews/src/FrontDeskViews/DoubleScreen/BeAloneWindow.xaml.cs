/*
 * Drives a borderless customer-facing window that plays advertising images or videos, scrolls
 * slogan text along the bottom and mirrors the current order's items and totals. When the window
 * loads, InitializeWindow picks the monitor and loeadViewInfo reads the DoubleScreenManager
 * settings. It then hands SellProductModelList to three ordering views as their callback, starts
 * the image or video rotation and starts the slogan ticker. The static beAloneWindow field holds
 * the last constructed instance, so the static InitializeOrderImageSource can show a product's
 * picture from outside. DispatcherTimers and the MediaEnded event drive the rotations, each
 * keeping its own index field that wraps to zero.
 */
using CalneZa.UI;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules;
using VeltaVia.Modules.DoubleScreenView;
using VeltaVia.ViewModel;
using VeltaVia.Views.FrontDeskViews.FrontUserControl;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using VeltaVia.Views.FrontDeskViews.TouchUserControl;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using AllProductInfoModel = VallaNia.Models.Model.AllProductInfoModel;
using StaffCommissionModel = VallaNia.Models.Model.StaffCommissionModel;

namespace VeltaVia.Views.FrontDeskViews.DoubleScreen
{
    /// <summary>
    /// BeAloneWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BeAloneWindow : Window
    {
        //是否显示到首屏
        public bool isShowToHomeScreen = false;

        /// <summary>
        /// Read by loeadViewInfo during Loaded, so it must be set before the window is shown to
        /// switch from images to video.
        /// </summary>
        public MainScreeWindow.PlayTypes playTypes = MainScreeWindow.PlayTypes.PlayImg;

        /// <summary>
        /// These three lists are taken by reference from DoubleScreenManager when each rotation
        /// starts; the indices below point into them.
        /// </summary>
        List<base_gl_double_screen> glDoubleScreensImgList = null;

        List<base_gl_double_screen> glDoubleScreensVideoList = null;

        List<base_gl_double_screen> glDoubleScreensSloganList = null;

        /// <summary>
        /// Each index is wrapped back to 0 before use, because it can reach Count after the last
        /// item or exceed it if the list was reloaded shorter.
        /// </summary>
        int imgNumber = 0;
        int videoNumber = 0;
        int sloganNumber = 0;

        /// <summary>
        /// Set by every constructor call, so it points at the newest window; the static image
        /// method and timer_Tick write through it.
        /// </summary>
        public static BeAloneWindow beAloneWindow;

        /// <summary>
        /// Registers the new window as the static instance that the static
        /// InitializeOrderImageSource writes to.
        /// </summary>
        public BeAloneWindow()
        {
            InitializeComponent();
            beAloneWindow = this;
        }

        /// <summary>
        /// Positioning runs first so the window is on the chosen screen before content and timers
        /// start.
        /// </summary>
        public void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeWindow();
            loeadViewInfo();
        }
        
        /// <summary>
        /// Created once on the first slogan start; later calls only restart it.
        /// </summary>
        DispatcherTimer dispatcherSloganTimer;
        /// <summary>
        /// 加载显示不同信息
        /// </summary>
        public void loeadViewInfo()
        {
            // Settings are reloaded on every load, so the shop name, play lists and flags read
            // below reflect the latest configuration.
            DoubleScreenManager.loeadDoubleScreenSetting();

            txtShopName.Text = DoubleScreenManager.ShopName;                                   

            // Each assignment replaces any earlier handler on these static delegates, so only the
            // most recently loaded window receives cart updates.
            RoomTableConsumptionWindow.sellProductModelListDelegate = new RoomTableConsumptionWindow.SellProductModelListDelegate(SellProductModelList);
            ProductListUCtrl.sellProductModelListDelegate = new ProductListUCtrl.SellProductModelListDelegate(SellProductModelList);
            TouchCommodityListControl.sellProductModelListDelegate = new TouchCommodityListControl.SellProductModelListDelegate(SellProductModelList);

            //获取图片或者视频
            if (playTypes == MainScreeWindow.PlayTypes.PlayImg)
            {
                gridPlayImg.Visibility = Visibility.Visible;
                gridMediaElement.Visibility = Visibility.Hidden;

                // In order-item mode the product picture replaces the advertising rotation.
                if (!DoubleScreenManager.isOrderItem)
                {
                    InitializeImgSource();
                }
                else
                {
                    // With a null product this call only reloads the settings and returns, so the
                    // image stays empty until a product is passed in from elsewhere.
                    InitializeOrderImageSource(null);
                }


            }
            else if (playTypes == MainScreeWindow.PlayTypes.PlayVideo)
            {
                gridPlayImg.Visibility = Visibility.Hidden;
                gridMediaElement.Visibility = Visibility.Visible;

                InitializeVideoSource();
            }

            //在轮播图下显示文本信息
            footboardSloganInit();
        }
        /// <summary>
        /// 在轮播图下显示文本信息，轮播文本系统设置页面绑定
        /// </summary>
        private void  footboardSloganInit()
        {
            // An empty or missing slogan list leaves the ticker stopped and the label unchanged.
            glDoubleScreensSloganList = DoubleScreenManager.glDoubleScreensSloganList;

            if (glDoubleScreensSloganList == null || glDoubleScreensSloganList.Count == 0)
            {
                return;
            }

            if (sloganNumber >= glDoubleScreensSloganList.Count)
            {
                sloganNumber = 0;
            }

            labSloganInfo.Content = glDoubleScreensSloganList[sloganNumber].v_name;            

            // The label starts just past the right edge; Right is set to container width plus
            // label width and then serves as the distance still to travel. For an 800 px container
            // and a 200 px label Right starts at 1000 and reaches 0 after 100 ticks, about 10
            // seconds.
            Canvas.SetLeft(labSloganInfo, canvasContainer.ActualWidth);
            Canvas.SetRight(labSloganInfo, canvasContainer.ActualWidth + labSloganInfo.ActualWidth);

            if (dispatcherSloganTimer == null)
            {
                dispatcherSloganTimer = new DispatcherTimer();
                dispatcherSloganTimer.Interval = TimeSpan.FromMilliseconds(100);
                // Every 100 ms the label moves 10 px left, which is 100 px per second; once Right
                // is no longer positive the next slogan is loaded and restarts at the right edge.
                dispatcherSloganTimer.Tick += (e,i)=> 
                {
                    if (Canvas.GetRight(labSloganInfo) > 0)
                    {
                        double Left = Canvas.GetLeft(labSloganInfo);
                        Left -= 10;

                        double Right = Canvas.GetRight(labSloganInfo);
                        Right -= 10;

                        Canvas.SetLeft(labSloganInfo, Left);
                        Canvas.SetRight(labSloganInfo, Right);
                    }
                    else
                    {
                        sloganNumber++;
                        // Only equality is checked here because the index grows by one per slogan;
                        // the top of the method handles a list that shrank.
                        if (sloganNumber == glDoubleScreensSloganList.Count)
                        {
                            sloganNumber = 0;
                        }

                        labSloganInfo.Content = glDoubleScreensSloganList[sloganNumber].v_name;

                        Canvas.SetLeft(labSloganInfo, canvasContainer.ActualWidth);
                        Canvas.SetRight(labSloganInfo, canvasContainer.ActualWidth + labSloganInfo.ActualWidth);                        
                    }
                };
                dispatcherSloganTimer.Start();

            }
            else
            {
                dispatcherSloganTimer.Start();
            }

        }

        /// <summary>
        /// 销售商品信息
        /// </summary>
        /// <param name="selectproductinfolist"></param>
        /// <param name="productinfomodels"></param>
        private void SellProductModelList(ObservableCollection<PrestoreItemModel> selectproductinfolist, ObservableCollection<SellProductInfoModel> productinfomodels = null)
        {
            // If both collections are passed, the prestore list wins; if both are null nothing
            // changes. Each branch shows one grid and hides the other, then fills the bill number,
            // remark and totals.
            if (selectproductinfolist != null)
            {
                //产品类型
                dataGridSelectItemList.Visibility = Visibility.Visible;
                dataGridItemList.Visibility = Visibility.Hidden;
                dataGridSelectItemList.ItemsSource = selectproductinfolist;

                //显示总条数和总金额
                DispalyTotalOrConsumptionMoney(selectproductinfolist);
            }
            else if (productinfomodels != null)
            {
                //普通类型
                dataGridSelectItemList.Visibility = Visibility.Hidden;
                dataGridItemList.Visibility = Visibility.Visible;
                dataGridItemList.ItemsSource = productinfomodels;

                DispalyTotalOrConsumptionMoney(productinfomodels);
            }
        }

        /// <summary>
        /// 显示总条数和总金额
        /// </summary>
        /// <param name="prestoreitemmodels"></param>
        private void DispalyTotalOrConsumptionMoney(ObservableCollection<PrestoreItemModel> prestoreitemmodels)
        {
            // Totals are only written when the second screen feature is on and either a second
            // monitor exists or single-monitor display is allowed.
            if (!DoubleScreenManager.IsOpenDoubleScreen)
            {
                return;
            }


            System.Windows.Forms.Screen[] sc = System.Windows.Forms.Screen.AllScreens;
            if (sc.Length <= 1 && !DoubleScreenManager.IsOpenNoDoubleScreen)
            {
                return;
            }

            //显示单号
            if (prestoreitemmodels.Count == 0)
            {
                return;
            }
            // The bill number comes from the first item; all items are taken to belong to the same
            // bill.
            txtddno.Text = prestoreitemmodels[0].BillPrestoreItem.v_bills_no;

            bill_order_data bill_order = BillsManager.Instance.GetBillOrderDataModel(prestoreitemmodels[0].BillPrestoreItem.v_bills_no);

            if (bill_order != null)
            {
                //显示备注
                txtRemark.Text = bill_order.v_mark;
            }

            //显示总商品个数
            txtTotalNum.Text = prestoreitemmodels.Count().ToString();

            //显示总商品价格
            if (bill_order != null && bill_order.f_money.HasValue)
            {
                txtTotalMoney.Text = bill_order.f_money.Value.ToString("F2");

                //显示消费金额
                txtConsumptionMoney.Text = bill_order.f_money.Value.ToString("F2");
            }
        }
        /// <summary>
        /// Same display checks as the prestore overload, but the bill number comes from
        /// OrderBillManager.CurrentBillsNo and the money is summed from the rows.
        /// </summary>
        private void DispalyTotalOrConsumptionMoney(ObservableCollection<SellProductInfoModel> productinfomodels)
        {
            if (!DoubleScreenManager.IsOpenDoubleScreen)
            {
                return;
            }


            System.Windows.Forms.Screen[] sc = System.Windows.Forms.Screen.AllScreens;
            if (sc.Length <= 1 && !DoubleScreenManager.IsOpenNoDoubleScreen)
            {
                return;
            }

            //显示单号
            txtddno.Text = OrderBillManager.CurrentBillsNo;

            bill_order_data bill_order = BillsManager.Instance.GetBillOrderDataModel(OrderBillManager.CurrentBillsNo);
            if(bill_order != null)
            {
                //显示备注
                txtRemark.Text = bill_order.v_mark;
            }

            //显示总商品个数
            txtTotalNum.Text = productinfomodels.Count().ToString();

            //显示总商品价格
            txtTotalMoney.Text = productinfomodels.Sum(e => e.AfterDiscountPrice).ToString("F2");

            //显示消费金额
            txtConsumptionMoney.Text = productinfomodels.Sum(e => e.AfterDiscountPrice).ToString("F2");
        }

        /// <summary>
        /// Requires a constructed window in beAloneWindow. The picture file is OrderItemImagePath
        /// followed by the product number and .png, so a folder path ending in imgs/ and number A01
        /// give imgs/A01.png. A missing file shows the bundled logo and keeps the current stretch;
        /// any exception shows the logo stretched to fill.
        /// </summary>
        public static void InitializeOrderImageSource(AllProductInfoModel ProductInfoModel)
        {
            DoubleScreenManager.loeadDoubleScreenSetting();

            try
            {
                // A null product or an unset image folder returns before the display checks, after
                // settings were already reloaded.
                if (string.IsNullOrEmpty(DoubleScreenManager.OrderItemImagePath) || ProductInfoModel == null)
                {
                    return;
                }
                if (!DoubleScreenManager.IsOpenDoubleScreen)
                {
                    return;
                }

                System.Windows.Forms.Screen[] sc = System.Windows.Forms.Screen.AllScreens;
                if (sc.Length <= 1 && !DoubleScreenManager.IsOpenNoDoubleScreen)
                {
                    //如果当前不在屏幕上，界面不加载
                    return;
                }

                // Nothing changes when the product has no number or order-item mode is off.
                if (!string.IsNullOrEmpty(ProductInfoModel.No) && DoubleScreenManager.isOrderItem == true)
                {
                    string imagePath = string.Format("{0}{1}.png", DoubleScreenManager.OrderItemImagePath, ProductInfoModel.No);

                    if (!System.IO.File.Exists(imagePath))
                    {
                        beAloneWindow.imgPlay.Source = new BitmapImage(new Uri("/Image/bg_img-logo.png", UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        beAloneWindow.imgPlay.Source = new BitmapImage(new Uri(imagePath, UriKind.RelativeOrAbsolute));

                        // ServeShowType 0, 1 and 2 map to Uniform, None and UniformToFill; any
                        // other value keeps the previous stretch.
                        if (DoubleScreenManager.ServeShowType == 0)
                        {
                            beAloneWindow.imgPlay.Stretch = Stretch.Uniform;
                        }
                        else if (DoubleScreenManager.ServeShowType == 1)
                        {
                            beAloneWindow.imgPlay.Stretch = Stretch.None;
                        }
                        else if (DoubleScreenManager.ServeShowType == 2)
                        {
                            beAloneWindow.imgPlay.Stretch = Stretch.UniformToFill;
                        }
                    }
                }
            }
            catch (Exception)
            {
                beAloneWindow.imgPlay.Source = new BitmapImage(new Uri("/Image/bg_img-logo.png", UriKind.RelativeOrAbsolute));
                beAloneWindow.imgPlay.Stretch = Stretch.UniformToFill;
            }
        }

        /// <summary>
        /// 获取视频
        /// </summary>
        private void InitializeVideoSource()
        {
            // Without videos the media element keeps no source and nothing plays.
            glDoubleScreensVideoList = DoubleScreenManager.glDoubleScreensVideoList;

            if (glDoubleScreensVideoList == null || glDoubleScreensVideoList.Count == 0)
            {
                return;
            }

            playVideo();
        }

        /// <summary>
        /// 播放视频
        /// </summary>
        private void playVideo()
        {
            // videoNumber can reach Count after the last video, or pass it when the list was
            // reloaded shorter, so it is wrapped back to 0 before it is used as an index.
            if (videoNumber >= glDoubleScreensVideoList.Count)
            {
                videoNumber = 0;
            }

            // new Uri(string) needs an absolute path here; a relative path would throw
            // UriFormatException.
            mediaElement.Source = new Uri(glDoubleScreensVideoList[videoNumber].v_file_path);
            // Manual loaded behavior is what lets the Play call here and in the handlers control
            // playback.
            mediaElement.LoadedBehavior = MediaState.Manual;
            mediaElement.Loaded += MediaElement_Loaded;
            mediaElement.MediaEnded += MediaElement_MediaEnded;
            mediaElement.Play();

        }

        /// <summary>
        /// 视频播完后播放下一个
        /// </summary>
        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Rewinding and stopping the finished clip resets the element before the next source
            // is assigned.
            MediaElement media = sender as MediaElement;
            //重头开始播放
            media.Position = TimeSpan.Zero;
            media.Stop();

            // Advances cyclically: with three videos the index goes 0, 1, 2, then back to 0.
            videoNumber++;
            if (videoNumber == glDoubleScreensVideoList.Count)
            {
                videoNumber = 0;
            }
            mediaElement.Source = new Uri(glDoubleScreensVideoList[videoNumber].v_file_path);
            mediaElement.LoadedBehavior = MediaState.Manual;

            mediaElement.Play();
        }

        /// <summary>
        /// Starts playback once the element is loaded, covering a Play call made before the element
        /// was ready.
        /// </summary>
        private void MediaElement_Loaded(object sender, RoutedEventArgs e)
        {
            MediaElement media = sender as MediaElement;
            media.Play();

        }

        /// <summary>
        /// 获取图片
        /// </summary>
        private void InitializeImgSource()
        {
            glDoubleScreensImgList = DoubleScreenManager.glDoubleScreensImgList;

            if (glDoubleScreensImgList == null || glDoubleScreensImgList.Count == 0)
            {
                return;
            }

            // Shows the first image at once instead of waiting one full interval.
            timer_Tick(null, null);


            //轮播图片
            if (dispatcherTimer == null)
            {
                dispatcherTimer = new DispatcherTimer();
                // The interval is read only when the timer is created; later calls restart it with
                // the same interval even if the setting changed.
                dispatcherTimer.Interval = TimeSpan.FromSeconds(DoubleScreenManager.SwitchAdvertisingInterval);
                dispatcherTimer.Tick += timer_Tick;
                dispatcherTimer.Start();
            }
            else
            {
                dispatcherTimer.Start();
            }
        }

        DispatcherTimer dispatcherTimer;

        /// <summary>
        /// Shows the image at imgNumber, then advances, so the field always names the next image.
        /// With three images the ticks show 0, 1, 2, and the fourth tick wraps the index to 0.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (imgNumber >= glDoubleScreensImgList.Count)
            {
                imgNumber = 0;
            }

            string filePath = glDoubleScreensImgList[imgNumber].v_file_path;

            // A missing file shows the bundled logo so the rotation keeps its rhythm.
            if (!System.IO.File.Exists(filePath))
            {
                beAloneWindow.imgPlay.Source = new BitmapImage(new Uri("/Image/bg_img-logo.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                beAloneWindow.imgPlay.Source = new BitmapImage(new Uri(filePath, UriKind.RelativeOrAbsolute));
            }
            // AdvertisingShowType 0, 1 and 2 map to Uniform, None and UniformToFill; the stretch
            // applies to the logo too.
            if (DoubleScreenManager.AdvertisingShowType == 0)
            {
                imgPlay.Stretch = Stretch.Uniform;
            }
            else if (DoubleScreenManager.AdvertisingShowType == 1)
            {
                imgPlay.Stretch = Stretch.None;
            }
            else if (DoubleScreenManager.AdvertisingShowType == 2)
            {
                imgPlay.Stretch = Stretch.UniformToFill;
            }

            imgNumber++;
        }

        /// <summary>
        /// With one screen the window uses it; with two it uses the non-primary one, swapped to the
        /// primary one when isShowToHomeScreen is set; with three or more it stays on the first
        /// screen; with none it returns without placing the window.
        /// </summary>
        private void InitializeWindow()
        {
            //0主屏  1副屏
            int screenNumber = 0;

            System.Windows.Forms.Screen[] sc = System.Windows.Forms.Screen.AllScreens;

            if (sc.Length == 0)
            {
                return;
            }

            if (sc.Length == 1)
            {
                //单屏
                screenNumber = 0;
            }
            else if (sc.Length == 2)
            {
                //双屏
                if (sc[0].Primary)
                {
                    //第一个为主屏
                    screenNumber = 1;
                }
                else if (!sc[0].Primary)
                {
                    //第二个为主屏
                    screenNumber = 0;
                }

                //如果显示在首屏桌面上,double界面和Main界面反过 
                if (isShowToHomeScreen)
                {
                    if (screenNumber == 1)
                    {
                        screenNumber = 0;
                    }
                    else if (screenNumber == 0)
                    {
                        screenNumber = 1;
                    }
                }
            }
            //一发现窗口显示界面就去掉窗口的统一外观，不然显示不出来
            this.WindowStyle = WindowStyle.None;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            // The window's top-left corner goes to the chosen screen's bounds; that only works
            // with the manual startup location set above.
            this.Left = sc[screenNumber].Bounds.Left;
            this.Top = sc[screenNumber].Bounds.Top;

            // On the customer screen the window fills the monitor without borders; shown on the
            // home screen it keeps its normal size.
            if (!isShowToHomeScreen)
            {
                //全屏
                this.WindowState = System.Windows.WindowState.Maximized;
                this.WindowStyle = WindowStyle.None;
            }
            else
            {
                this.WindowState = System.Windows.WindowState.Normal;
            }
        }
    }
}
