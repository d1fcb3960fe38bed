/*
 * Runs a full-screen advertising window for the second screen. When the window loads, it first
 * chooses a monitor from the system screen list and moves the window there. It then reads its
 * settings and media lists from DoubleScreenManager, shows the shop name, and either cycles images
 * on a timer or plays videos one after another, depending on playTypes. A separate 100 ms timer
 * scrolls slogan text across a canvas. Each media kind keeps its own index field, which wraps back
 * to 0 at the end of its list. Set playTypes and isShowToHomeScreen before the Loaded event fires,
 * because both are read only at that point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using VeltaVia.Modules;
using VeltaVia.Modules.DoubleScreenView;
using GarviTro;
using System.Windows.Forms;

namespace VeltaVia.Views.FrontDeskViews.DoubleScreen
{
    /// <summary>
    /// MainScreeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainScreeWindow : Window
    {
        /// <summary>
        /// 播放枚举类型：图片、视频.
        /// </summary>
        public enum PlayTypes
        {
            PlayImg,
            PlayVideo
        }
        /// <summary>
        /// 播放类型
        /// </summary>
        public PlayTypes playTypes = PlayTypes.PlayImg;

        /// <summary>
        /// 是否显示到主屏幕上面
        /// </summary>
        public bool isShowToHomeScreen = false;

        /// <summary>
        /// 图片数据列表
        /// </summary>
        private List<base_gl_double_screen> imgDataList = null;
        /// <summary>
        /// 视频数据列表
        /// </summary>
        private List<base_gl_double_screen> videoDataList = null;
        /// <summary>
        /// 文字标题数据列表
        /// </summary>
        private List<base_gl_double_screen> sloganInfoDataList =null;


        /// <summary>
        /// 当前播放图片下标
        /// </summary>
        private int defaultImgIndex = 0;
        /// <summary>
        /// 当前视频下标
        /// </summary>
        private int defaultVideoIndex = 0;
        /// <summary>
        /// 当前标题下标
        /// </summary>
        private int defalutSloganInfoIndex = 0;
         /// <summary>
         /// 标题宣传动画执行定时器对象
        /// </summary>
        DispatcherTimer sloganInfoTimers;
        /// <summary>
        ///  图片广告切换定时器对象
        /// </summary>
        DispatcherTimer imgTimers;
        /// <summary>
        /// 构造函数
        /// </summary>
        public MainScreeWindow()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 窗口加载.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DBMainScreenWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ///显示主窗口
            ShowMainScreeWindow();

            // 加载界面信息
            loeadViewInfo();
        }

        /// <summary>
        /// 加载界面信息
        /// </summary>
        public void loeadViewInfo()
        {
            //加载双屏显示设置
            DoubleScreenManager.loeadDoubleScreenSetting();

            //加载店名
            this.txtShopName.Text = DoubleScreenManager.ShopName;


            // Only one of the two panels is made visible. If playTypes holds neither value,
            // neither panel's visibility is changed and no media starts, but the slogans still
            // run.
            if (playTypes == PlayTypes.PlayImg)
            {
                //播放图片
                gridPlayImg.Visibility = Visibility.Visible;
                gridMediaElement.Visibility = Visibility.Collapsed;

                //加载广告图片
                loadAdImgInfo();
            }
            else if (playTypes == PlayTypes.PlayVideo)
            {
                //播放视频
                gridPlayImg.Visibility = Visibility.Collapsed;
                gridMediaElement.Visibility = Visibility.Visible;

                //播放广告视频
                playAdVideoInfo();
            }

            //加载显示宣传标题
            loadSloganOnsoleInfo();
        }


        /// <summary>
        ///  //加载显示宣传标题
        /// </summary>
        private void loadSloganOnsoleInfo()
        {
            //获取宣传标题
            this.sloganInfoDataList = DoubleScreenManager.glDoubleScreensSloganList;

            // With no slogans the method returns before the timer is created, so the label is
            // never placed and does not scroll.
            if (this.sloganInfoDataList == null || this.sloganInfoDataList.Count == 0) 
            {
                return;
            }

            //设置开始
            labSloganInfo.Content = this.sloganInfoDataList[defalutSloganInfoIndex].v_name;
            // The label starts at the right edge of the canvas. Right is set to the container
            // width plus the label width and is used as a countdown. When both Left and Right are
            // set, the Canvas positions the element by Left, so Right does not affect where the
            // label is drawn.
            Canvas.SetLeft(labSloganInfo,this.canvasContainer.ActualWidth);
            Canvas.SetRight(labSloganInfo, this.canvasContainer.ActualWidth+labSloganInfo.ActualWidth);

            //动画执行
            if(sloganInfoTimers == null)
            {
                // The timer is created only once, so the Tick handler is attached once even if
                // loeadViewInfo runs again. A later call only restarts the existing timer.
                sloganInfoTimers = new DispatcherTimer();                
                sloganInfoTimers.Interval = TimeSpan.FromMilliseconds(100);
                sloganInfoTimers.Tick += new EventHandler(ticker_tick);
                sloganInfoTimers.Start();
            }
            else
            {
                sloganInfoTimers.Start();
            }
        }

        /// <summary>
        ///  标题切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ticker_tick(object sender, EventArgs e)
        {
            double right= Canvas.GetRight(this.labSloganInfo);
            // Each tick moves the label 10 px left and lowers the countdown by 10. That is 100 px
            // per second at a 100 ms interval. Example: an 800 px canvas and a 200 px label give
            // Right = 1000, so the slogan changes after 100 ticks, about 10 seconds.
            if (right > 0)
            {
                double left = Canvas.GetLeft(this.labSloganInfo);
                left -= 10;

                right -=10;
                Canvas.SetLeft(this.labSloganInfo,left);
                Canvas.SetRight(this.labSloganInfo, right);
            }
            else
            {
                defalutSloganInfoIndex ++;

                // The index wraps after the last slogan. With 3 slogans the index goes 2 → 3 → 0,
                // so the index used for the lookup below stays in range.
                if (defalutSloganInfoIndex == this.sloganInfoDataList.Count)
                {
                    defalutSloganInfoIndex = 0;
                }

                //设置开始
                labSloganInfo.Content = this.sloganInfoDataList[defalutSloganInfoIndex].v_name;
                Canvas.SetLeft(labSloganInfo, this.canvasContainer.ActualWidth);
                Canvas.SetRight(labSloganInfo, this.canvasContainer.ActualWidth + labSloganInfo.ActualWidth);
            }
        }

        /// <summary>
        /// 播放广告视频
        /// </summary>
        private void playAdVideoInfo()
        {
            //获取视频广告数据
            videoDataList = DoubleScreenManager.glDoubleScreensVideoList;

            // With no videos the method returns, and the media element is left without a source.
            if (videoDataList == null || videoDataList.Count == 0)
            {
                return;
            }

            //播放视频
            playVideo();

        }

        /// <summary>
        /// 播放视频
        /// </summary>
        private void playVideo()
        {
            // The index is wrapped before use, in case it already equals the list count.
            if (defaultVideoIndex == videoDataList.Count)
            {
                defaultVideoIndex = 0;
            }

            // new Uri(string) requires an absolute path or URI. A relative v_file_path throws
            // UriFormatException at this point.
            mediaElement.Source = new Uri(videoDataList[defaultVideoIndex].v_file_path);
            // Manual loaded behaviour means the video plays only when Play is called in code, here
            // and in the Loaded and MediaEnded handlers.
            mediaElement.LoadedBehavior = MediaState.Manual;

            // 载入与结束播放事件
            this.mediaElement.Loaded += new RoutedEventHandler(mediaElement_loaded);
            // The MediaEnded handler drives the rotation. It loads the next video each time one
            // finishes, so playVideo only has to start the first one.
            this.mediaElement.MediaEnded += new RoutedEventHandler(mediaElement_MediaEnded);
            this.mediaElement.Play();
        }

        /// <summary>
        ///  播放结束后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            MediaElement media = sender as MediaElement;

            // The current video is rewound and stopped before the source is swapped, so the
            // element starts the next file from its beginning.
            media.Position = TimeSpan.Zero;
            //播放结束后，重新播放                     
            media.Stop();

            //下标加1
            defaultVideoIndex++;

            // Example with 3 videos: after the video at index 2 ends, the index becomes 3, which
            // wraps to 0, so playback loops back to the first video.
            if (defaultVideoIndex == videoDataList.Count)
            {
                defaultVideoIndex = 0;
            }

            mediaElement.Source = new Uri(videoDataList[defaultVideoIndex].v_file_path);
            mediaElement.LoadedBehavior = MediaState.Manual;
            mediaElement.Play();
        }

        /// <summary>
        ///  载入结束后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mediaElement_loaded(object sender, RoutedEventArgs e)
        {
            MediaElement media = sender as MediaElement;
            // Starts playback once the element is in the visual tree, because under Manual
            // behaviour a source set earlier does not play by itself.
            media.Play();
        }

        /// <summary>
        /// 加载广告图片
        /// </summary>
        private void loadAdImgInfo()
        {
            //获取图片
            this.imgDataList = DoubleScreenManager.glDoubleScreensImgList;

            // With no images the method returns before showing anything or creating the timer.
            if (this.imgDataList == null||this.imgDataList.Count == 0) 
            {
                return;
            }

            //广告切换
            switchImg(null,null);

            //设置切换时间间隔
            if (imgTimers == null)
            {
                 // The first image has already been shown by the direct call to switchImg just
                 // above, so the timer only handles the changes that follow.
                 imgTimers = new DispatcherTimer();

                //设置切换时间
                imgTimers.Interval = TimeSpan.FromSeconds(DoubleScreenManager.SwitchAdvertisingInterval);

                //开启定时器
                imgTimers.Tick += new EventHandler(switchImg);
                // The interval is read from SwitchAdvertisingInterval only when the timer is
                // created. When the method runs again, the existing timer restarts with the
                // interval it already had.
                imgTimers.Start();
            }
            else
            {
                imgTimers.Start();
            }
        }

        /// <summary>
        ///  广告图片切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void switchImg(object sender, EventArgs e)
        {
            // defaultImgIndex points at the next image to show. It is wrapped here and increased
            // at the end of the method. With 3 images the shown indexes run 0, 1, 2, 0, and so on.
            if (defaultImgIndex == imgDataList.Count)
            {
                defaultImgIndex = 0;
            }

            //广告切换
            string path = imgDataList[defaultImgIndex].v_file_path;

            // If the file is not on disk, the packaged default.png resource is shown in its place,
            // so the slot does not stay blank.
            if (!System.IO.File.Exists(path))
            {
                imgPlay.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Resources/AdvertisementImg/default.png",UriKind.RelativeOrAbsolute)); 
            }
            else
            {
                imgPlay.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));                
            }
         
            //设置显示类型            
            if(DoubleScreenManager.AdvertisingShowType == 0)//等比例不变形伸展
            {
                // AdvertisingShowType values 0, 1 and 2 pick a stretch mode. Any other value
                // leaves the previous Stretch setting in place.
                imgPlay.Stretch = Stretch.Uniform;
            }
            else if (DoubleScreenManager.AdvertisingShowType == 1)//图片不拉伸，原样显示
            {
                imgPlay.Stretch = Stretch.None;
            }
            else if(DoubleScreenManager.AdvertisingShowType == 2)//等比例填充整个区域
            {
                imgPlay.Stretch = Stretch.UniformToFill;
            }

            //设置下标
            defaultImgIndex++;

        }
        /// <summary>
        /// 显示主屏幕
        /// </summary>
        private void ShowMainScreeWindow()
        {
            // Screen choice: with one screen, index is 0. With two, the non-primary screen is
            // picked, and isShowToHomeScreen flips the choice to the primary one. With more than
            // two, index stays 0, which is whichever screen the system lists first.
            int index = 0;

            System.Windows.Forms.Screen[] arrayScreen = System.Windows.Forms.Screen.AllScreens;

            // With no screens reported, the method returns and leaves the window's position and
            // style unchanged.
            if (arrayScreen.Length == 0) 
            {
                return;
            }
            else if (arrayScreen.Length == 1)
            {
                index = 0;
            }
            else if (arrayScreen.Length == 2)
            {
                if (arrayScreen[0].Primary)//0号为默认屏幕,在1号屏幕最大化窗口
                {
                    index = 1;
                }
                else if (!arrayScreen[0].Primary)//1号为主屏幕
                {
                    index = 0;
                }

                //指定显示到主屏幕上
                if (isShowToHomeScreen)
                {
                    if (index == 1)
                    {
                        index = 0;
                    }
                    else if (index == 0)
                    {
                        index = 1;
                    }
                }
            }
         
            //窗口大小
            this.WindowStyle = WindowStyle.None;
            this.WindowStartupLocation = WindowStartupLocation.Manual;
            // The window is moved to the top-left corner of the chosen screen before it is
            // maximized. Maximizing therefore fills that screen and not the screen where the
            // window opened.
            this.Left = arrayScreen[index].Bounds.Left;
            this.Top = arrayScreen[index].Bounds.Top;
            
            if (!isShowToHomeScreen)
            {
                //最大化窗口              
                this.WindowState = WindowState.Maximized;
                
                //窗口不显示任何标题
                this.WindowStyle = WindowStyle.None;
            }
            else
            {
                //显示到主窗口上
                this.WindowState = WindowState.Normal;
            }
        }
    }
}
