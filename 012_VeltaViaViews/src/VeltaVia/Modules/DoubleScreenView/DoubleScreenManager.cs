/*
 * Keeps the customer-facing second-screen settings in static fields and switches between three
 * windows: a main display, a single-service view and a checkout view. Each Show method first
 * reloads the settings for this machine's site and returns if the feature is off. It then hides
 * the other two windows, and either creates its own window or refreshes and re-shows the cached
 * instance. Hiding keeps an instance for reuse; only a close call with false closes it and clears
 * the field. CheckoutStartTime arms a one-shot timer that switches back to the main display after
 * the no-service interval.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Views.FrontDeskViews.DoubleScreen;

namespace VeltaVia.Modules.DoubleScreenView
{
    /// <summary>
    /// All members are static, so every caller shares one set of settings and one instance of each
    /// window.
    /// </summary>
    public class DoubleScreenManager
    {
        /// <summary>
        /// 店名
        /// </summary>
        public static string ShopName = null;

        /// <summary>
        /// 是否开启双屏模式
        /// </summary>
        public static bool IsOpenDoubleScreen = false;
        /// <summary>
        /// 是否开启无服务展示状态
        /// </summary>
        public static bool IsOpenNoDoubleScreen = false;
        /// <summary>
        /// 展示方式
        /// 0 展示内容
        /// 1 只展示图片
        /// </summary>
        public static int ShowSettingType = 0;
        /// <summary>
        /// 无服务切换服务时间(单位秒)
        /// </summary>
        public static int NoServeSwitchAdvertisingInterval = 30;
        /// <summary>
        /// 服务切换间隔时间(单位秒)
        /// </summary>
        public static int SwitchAdvertisingInterval = 3;
        /// <summary>
        /// 图片轮播(0)
        /// 视频播放(1)
        /// 口号滚动(2)
        /// </summary>
        public static int AdvertisingShowType = 0;

        /// <summary>
        /// 服务状态0
        /// 点单状态1
        /// </summary>
        public static int ServeShowType = 0;
        /// <summary>
        /// 图片设置
        /// </summary>
        public static List<base_gl_double_screen> glDoubleScreensImgList = null;
        /// <summary>
        /// 视频设置
        /// </summary>
        public static List<base_gl_double_screen> glDoubleScreensVideoList = null;
        /// <summary>
        /// 口号设置
        /// </summary>
        public static List<base_gl_double_screen> glDoubleScreensSloganList = null;

        /// <summary>
        /// 点单图片展示开启状态
        /// </summary>
        public static bool isOrderItem = false;
        /// <summary>
        /// 点单图片路径
        /// </summary>
        public static string OrderItemImagePath = null;
        /// <summary>
        /// 加载双屏展示的基础信息
        /// </summary>
        public static void loeadDoubleScreenSetting()
        {
            sys_shop_reg_info model = SoftShopManagement.Instance.GetShopInfoModel();
            // The shop name is updated only when a shop record exists; otherwise it keeps its
            // previous value.
            if (model != null)
            {
                ShopName = model.v_shop_name;
            }
            // The site number is looked up from this machine's MAC address, so each terminal reads
            // its own settings record.
            string siteNo = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            base_double_screen_setting doubleScreenModel = DoubleScreenSettingManager.Instance.GetDoubleScreenSetModel(siteNo);
            // With no settings record, every field keeps its previous value, including
            // IsOpenDoubleScreen.
            if (doubleScreenModel == null)
            {
                return;
            }
            // Only the value 1 counts as on; null or any other number turns the flag off.
            IsOpenDoubleScreen = (doubleScreenModel.i_open_double_screen == 1) ? true : false;
            IsOpenNoDoubleScreen = (doubleScreenModel.i_show_model == 1) ? true : false;
            // A null column keeps the previous or default value; callers wrap only their window
            // work in try/catch, not this load.
            ShowSettingType = (int)(doubleScreenModel.i_show_type ?? ShowSettingType);
            // The value is in seconds; for example, 30 becomes a 30000 ms timer in
            // CheckoutStartTime.
            NoServeSwitchAdvertisingInterval = (int)(doubleScreenModel.i_no_cut_advertising_time ?? NoServeSwitchAdvertisingInterval);
            SwitchAdvertisingInterval = (int)(doubleScreenModel.i_cut_advertising_time ?? SwitchAdvertisingInterval);
            AdvertisingShowType = (int)(doubleScreenModel.i_advertising_show_type ?? AdvertisingShowType);

            // These lines load the image, video and slogan lists (types 0, 1 and 2) for this
            // settings record, replacing the lists on every reload.
            glDoubleScreensImgList = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(doubleScreenModel.pk, 0);
            glDoubleScreensVideoList = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(doubleScreenModel.pk, 1);
            glDoubleScreensSloganList = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(doubleScreenModel.pk, 2);

            // When set, this forces the single-service window into image mode, whatever
            // ShowSettingType says.
            isOrderItem = (doubleScreenModel.i_order_meal_show_image == 1) ? true : false;
            OrderItemImagePath = doubleScreenModel.v_serve_item_path;
            ServeShowType = (int)(doubleScreenModel.i_serve_itme_show_type ?? ServeShowType);
        }


        #region 主文本滚动展示窗口
        /// <summary>
        /// 主文view
        /// </summary>
        public static MainScreeWindow m_mainScreeWindow = null;
        /// <summary>
        /// 显示双屏展示窗口
        /// </summary>
        public static void ShowDoubleScreenView()
        {
            // Settings are reloaded on every show, so changes saved elsewhere take effect on the
            // next switch.
            loeadDoubleScreenSetting();
            // When the feature is off, this returns without hiding or closing anything, so windows
            // already shown stay as they are.
            if (!IsOpenDoubleScreen)
            {
                return;
            }

            try
            {
                //展示大窗口
                closeDoubleScreenAloneView();
                // Both calls use the default bHide = true, so the other windows are hidden and
                // kept, not closed.
                closeDoubleScreenCheckView();

                // The window is built once; later calls reuse the cached instance.
                if (m_mainScreeWindow == null)
                {
                    MainScreeWindow mainScreeWindow = new MainScreeWindow();

                    //赋予全局变量
                    mainScreeWindow.isShowToHomeScreen = IsOpenNoDoubleScreen;
                    // ShowSettingType 1 selects images; 0 or any other value selects video.
                    mainScreeWindow.playTypes = (ShowSettingType == 1) ? MainScreeWindow.PlayTypes.PlayImg : MainScreeWindow.PlayTypes.PlayVideo;

                    //展示
                    mainScreeWindow.Show();
                    // The window is cached only after Show succeeds. If Show throws, the field
                    // stays null and the next call builds a new window.
                    m_mainScreeWindow = mainScreeWindow;
                }
                else
                {
                    //赋予全局变量
                    m_mainScreeWindow.isShowToHomeScreen = IsOpenNoDoubleScreen;
                    m_mainScreeWindow.playTypes = (ShowSettingType == 1) ? MainScreeWindow.PlayTypes.PlayImg : MainScreeWindow.PlayTypes.PlayVideo;

                    //刷新
                    m_mainScreeWindow.loeadViewInfo();
                    //展示
                    m_mainScreeWindow.Show();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so a failed switch leaves the windows in whatever
                // state they reached.
                LogHelper.WriteInfoLog(typeof(DoubleScreenManager), "ShowDoubleScreenView" + ex.Message);
            }
        }
        /// <summary>
        /// 隐藏展示窗口内容 (隐藏：true 关闭：false)
        /// </summary>
        /// <param name="bHide"></param>
        private static void closeDoubleSceenShowView(bool bHide = true)
        {
            try
            {
                if (m_mainScreeWindow == null)
                {
                    return;
                }
                // Hiding keeps the instance so the matching Show method can refresh it instead of
                // rebuilding it.
                if (bHide)
                {
                    m_mainScreeWindow.Hide();
                }
                else
                {
                    m_mainScreeWindow.Close();
                    // The field is cleared after Close because a closed WPF window cannot be shown
                    // again; the next Show creates a new one.
                    m_mainScreeWindow = null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfoLog(typeof(DoubleScreenManager), "closeDoubleSceenShowView" + ex.Message);
            }
        }
        #endregion

        #region 单个服务项目
        //单个服务项目
        public static BeAloneWindow m_beAloneWindow = null;
        /// <summary>
        /// 显示单个服务项目
        /// </summary>
        public static void ShowDoubleScreenAloneView()
        {
            loeadDoubleScreenSetting();
            if (!IsOpenDoubleScreen)
            {
                return;
            }

            try
            {
                //展示大窗口
                closeDoubleSceenShowView();
                // The other two windows are hidden before this one is shown, the same order as in
                // ShowDoubleScreenView.
                closeDoubleScreenCheckView();
                
                if (m_beAloneWindow == null)
                {
                    BeAloneWindow beAloneWindow = new BeAloneWindow();

                    //赋予全局变量
                    beAloneWindow.isShowToHomeScreen = IsOpenNoDoubleScreen;
                    //判断是否开启点单展示图片
                    if (isOrderItem)
                    {
                        // Order-item image mode overrides ShowSettingType.
                        beAloneWindow.playTypes = MainScreeWindow.PlayTypes.PlayImg;
                    }
                    else
                    {
                        beAloneWindow.playTypes = (ShowSettingType == 1) ? MainScreeWindow.PlayTypes.PlayImg : MainScreeWindow.PlayTypes.PlayVideo;
                    }

                    //展示
                    beAloneWindow.Show();
                    m_beAloneWindow = beAloneWindow;

                }
                else
                {

                    m_beAloneWindow.isShowToHomeScreen = IsOpenNoDoubleScreen;

                    // A reused window gets the same play-type choice as a new one, taken from
                    // freshly loaded settings.
                    if (isOrderItem)
                    {
                        m_beAloneWindow.playTypes = MainScreeWindow.PlayTypes.PlayImg;
                    }
                    else
                    {
                        m_beAloneWindow.playTypes = (ShowSettingType == 1) ? MainScreeWindow.PlayTypes.PlayImg : MainScreeWindow.PlayTypes.PlayVideo;
                    }

                    //刷新
                    m_beAloneWindow.loeadViewInfo();
                    //展示
                    m_beAloneWindow.Show();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfoLog(typeof(DoubleScreenManager), "ShowDoubleScreenAloneView" + ex.Message);
            }
        }
        /// <summary>
        /// 隐藏单个服务项目界面(隐藏：true 关闭：false)
        /// </summary>
        /// <param name="bHide"></param>
        public static void closeDoubleScreenAloneView(bool bHide = true)
        {
            try
            {
                if (m_beAloneWindow == null)
                {
                    return;
                }
                if (bHide)
                {
                    m_beAloneWindow.Hide();
                }
                else
                {
                    m_beAloneWindow.Close();
                    // The reference is dropped so the next ShowDoubleScreenAloneView builds a new
                    // window.
                    m_beAloneWindow = null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfoLog(typeof(DoubleScreenManager), "closeDoubleScreenAloneView" + ex.Message);
            }
        }
        #endregion

        #region 服务中断,账单进入结账环节
        //服务中断,账单进入结账环节
        public static CheckOutWindow m_checkOutWindow = null;

        /// <summary>
        /// 显示环节界面
        /// </summary>
        public static void ShowDoubleScreenCheckView()
        {
            loeadDoubleScreenSetting();
            if (!IsOpenDoubleScreen)
            {
                return;
            }

            try
            {
                //展示大窗口
                closeDoubleSceenShowView();
                closeDoubleScreenAloneView();
                // The checkout window gets only the home-screen flag; no play type is set for it.
                if (m_checkOutWindow == null)
                {
                    CheckOutWindow checkOutWindow = new CheckOutWindow();

                    //赋予全局变量
                    checkOutWindow.isShowToHomeScreen = IsOpenNoDoubleScreen;

                    //展示
                    checkOutWindow.Show();
                    m_checkOutWindow = checkOutWindow;
                }
                else
                {
                    //赋予全局变量
                    m_checkOutWindow.isShowToHomeScreen = IsOpenNoDoubleScreen;
                    //刷新
                    m_checkOutWindow.loeadViewInfo();
                    //展示
                    m_checkOutWindow.Show();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfoLog(typeof(DoubleScreenManager), "ShowDoubleScreenCheckView" + ex.Message);
            }
        }
        /// <summary>
        /// 隐藏环节展示内容(隐藏：true 关闭：false)
        /// </summary>
        /// <param name="bHide"></param>
        public static void closeDoubleScreenCheckView(bool bHide = true)
        {
            try
            {
                if (m_checkOutWindow == null)
                {
                    return;
                }
                if (bHide)
                {
                    m_checkOutWindow.Hide();
                }
                else
                {
                    m_checkOutWindow.Close();
                    // The reference is dropped so the next ShowDoubleScreenCheckView builds a new
                    // window.
                    m_checkOutWindow = null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfoLog(typeof(DoubleScreenManager), "closeDoubleScreenCheckView" + ex.Message);
            }
        }
        #endregion

        #region 结账倒计时
        /// <summary>
        /// A single timer is shared by all calls and created on first use.
        /// </summary>
        static DispatcherTimer CheckoutStartTimer = null;
        /// <summary>
        /// 结账环节倒计时开始
        /// </summary>
        public static void CheckoutStartTime()
        {
            // Settings are reloaded first so the interval reflects the current no-service setting.
            loeadDoubleScreenSetting();
            if (!IsOpenDoubleScreen)
            {
                return;
            }

            if (CheckoutStartTimer == null)
            {
                CheckoutStartTimer = new DispatcherTimer();
                // The interval converts seconds to milliseconds; for example, 30 gives 30000 ms
                // before the main view returns.
                CheckoutStartTimer.Interval = TimeSpan.FromMilliseconds(NoServeSwitchAdvertisingInterval * 1000);
                CheckoutStartTimer.Tick += CheckoutStartTimer_Tick;
                CheckoutStartTimer.Start();
            }
            else
            {
                // On later calls the existing timer gets the new interval and is started again, so
                // the Tick handler is attached only once.
                CheckoutStartTimer.Interval = TimeSpan.FromMilliseconds(NoServeSwitchAdvertisingInterval * 1000);
                CheckoutStartTimer.Start();
            }

        }

        /// <summary>
        /// The timer is one-shot: it stops itself and then shows the main view, which reloads
        /// settings and does nothing if the feature has been turned off meanwhile.
        /// </summary>
        private static void CheckoutStartTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer dis = sender as DispatcherTimer;
            dis.Stop();
            ShowDoubleScreenView();
        }
        #endregion
    }
}
