/*
 * Shows a window where a shop manages its link to one of two external coupon platforms, chosen
 * through the public PlatformType field. On load, a shop-level status check decides between an
 * "open service" panel and a per-platform binding query. A bound platform shows its name, logo and
 * authorization expiry. The bind handler and the save (unbind) handler each request a platform
 * URL, open it in the browser, then call Window_Loaded again to refresh the panels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FenteTia.Template;
using GarviTro.Common;
using ElmeVia.Modules.WebManager;
using QuaviNex.Common;
using ElmeVia.Modules.ThirdParty;
using ElmeVia.Models.Model.CouponVerification;
using ObleTra.API.MemberManager.MemberData;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.ThirdPartyPlatform
{
    /// <summary>
    /// ThirdPartyPlatformWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ThirdPartyPlatformWindow : WindowBase
    {
        /// <summary>
        /// Read only in Window_Loaded and the click handlers, so the creator must set it before the
        /// window is shown; otherwise the first platform type applies.
        /// </summary>
        public ThirdPartyPlatformType PlatformType = ThirdPartyPlatformType.TiktokPlatform;

        public ThirdPartyPlatformWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // Sets the title before any network call, so it appears even when a later step returns
            // early.
            switch (PlatformType)
            {
                case ThirdPartyPlatformType.TiktokPlatform:
                    WindowTitle = "抖音生活服务";
                    break;
                case ThirdPartyPlatformType.MeituanPlatform:
                    WindowTitle = "美团";
                    break;
                default:
                    
                    break;
            }

            // Shop-level gate: a null result is treated like status "0", meaning the service is
            // not opened.
            var model = ThirdPartyCouponVerification.GetThirdPartyPlatformStatusForShopInfo();
            if (model == null || model.status == "0")
            {
                // Not opened: the open-service grid and explanatory text are shown, and the bind
                // button is hidden because binding cannot proceed yet.
                gridOpenServer.Visibility = Visibility.Visible;
                gridServerInfo.Visibility = Visibility.Hidden;
                btnBind.Visibility = Visibility.Hidden;
                txtServerInfo.Visibility = Visibility.Visible;
            }
            else
            {
                // Any status other than "0" or "1" falls to the else branch and gets the same
                // not-opened layout.
                if (model.status == "1")
                {
                    switch (PlatformType)
                    {
                        case ThirdPartyPlatformType.TiktokPlatform:
                            WindowTitle = "抖音生活服务";
                            string infoTikTok = "";
                            // The binding query runs only when the reply is non-empty and the ref
                            // info string comes back empty; otherwise no panel is changed and the
                            // layout from the XAML or a previous load stays as it was.
                            string tikTokCallBackStr = WebServiceManager.Instance.GetBindThirdPartyPlatformStatus(WebService.ThirdPartyPlatformTiktok, ref infoTikTok);
                            if (!string.IsNullOrEmpty(tikTokCallBackStr) && string.IsNullOrEmpty(infoTikTok))
                            {
                                var tikTokInfoModel = JsonHelper.FromJson<ThirdPartyPlatformInfoModel>(tikTokCallBackStr);

                                // A reply that does not parse leaves the panels untouched and ends
                                // the load handler.
                                if (tikTokInfoModel == null)
                                {
                                    return;
                                }

                                // Status "1" means this platform is bound to the shop, so the
                                // details grid replaces the open-service grid.
                                if (tikTokInfoModel.status == "1")
                                {
                                    gridOpenServer.Visibility = Visibility.Hidden;
                                    gridServerInfo.Visibility = Visibility.Visible;
                                    txtPlatformName.Text = "抖音生活服务";
                                    wpImage.Source = new BitmapImage(new Uri(@"/Images/抖音平台.png", UriKind.Relative));
                                    // serviceStatus "0" marks an expired authorization, shown in
                                    // red instead of a date.
                                    if (tikTokInfoModel.serviceStatus == "0")
                                    {
                                        txtTime.Text = "授权过期";
                                        txtTime.Foreground = Brushes.Red;
                                    }
                                    else
                                    {
                                        // expirationDate arrives as a string, is turned into epoch
                                        // milliseconds, then shown as a local date, for example
                                        // "2024-03-05".
                                        txtTime.Text = ConvertLongToDateTime(tikTokInfoModel.expirationDate.ConvertStringTolong()).ToString("yyyy-MM-dd");
                                        txtTime.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00FF59"));
                                    }
                                    // For this platform the unbind panel stays hidden even when
                                    // bound, unlike the second branch, which shows it.
                                    wpUnbindBtn.Visibility = Visibility.Hidden;
                                }
                                else
                                {
                                    // Not bound: the open-service grid is reused but with the bind
                                    // button visible and the not-opened text hidden.
                                    gridOpenServer.Visibility = Visibility.Visible;
                                    gridServerInfo.Visibility = Visibility.Hidden;
                                    btnBind.Visibility = Visibility.Visible;
                                    txtServerInfo.Visibility = Visibility.Hidden;
                                }
                            }
                            
                            break;
                        case ThirdPartyPlatformType.MeituanPlatform:
                            WindowTitle = "美团";
                            string infoMt = "";
                            // Same flow as the first platform, using the second platform's service
                            // constant.
                            string mtCallBackStr = WebServiceManager.Instance.GetBindThirdPartyPlatformStatus(WebService.ThirdPartyPlatformMeituan, ref infoMt);
                            if (!string.IsNullOrEmpty(mtCallBackStr) && string.IsNullOrEmpty(infoMt))
                            {
                                var mtInfoModel = JsonHelper.FromJson<ThirdPartyPlatformInfoModel>(mtCallBackStr);

                                if (mtInfoModel == null)
                                {
                                    return;
                                }

                                if (mtInfoModel.status == "1")
                                {
                                    gridOpenServer.Visibility = Visibility.Hidden;
                                    gridServerInfo.Visibility = Visibility.Visible;
                                    txtPlatformName.Text = "美团";
                                    wpImage.Source = new BitmapImage(new Uri(@"/Images/美团平台.png", UriKind.Relative));
                                    if (mtInfoModel.serviceStatus == "0")
                                    {
                                        txtTime.Text = "授权过期";
                                        txtTime.Foreground = Brushes.Red;
                                    }
                                    else
                                    {
                                        txtTime.Text = ConvertLongToDateTime(mtInfoModel.expirationDate.ConvertStringTolong()).ToString("yyyy-MM-dd");
                                        txtTime.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00FF59"));
                                    }

                                    // A bound account on this platform exposes the unbind panel,
                                    // whose save button runs tzxButtonSave_Click.
                                    wpUnbindBtn.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    gridOpenServer.Visibility = Visibility.Visible;
                                    gridServerInfo.Visibility = Visibility.Hidden;
                                    btnBind.Visibility = Visibility.Visible;
                                    txtServerInfo.Visibility = Visibility.Hidden;
                                }
                            }

                            break;
                        default:

                            break;
                    }
                }
                else
                {
                    gridOpenServer.Visibility = Visibility.Visible;
                    gridServerInfo.Visibility = Visibility.Hidden;
                    btnBind.Visibility = Visibility.Hidden;
                    txtServerInfo.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Unbind handler: requests an unbind for the current platform and opens the returned
        /// authUrl in the browser.
        /// </summary>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var tip = "";

                var platformType = "";
                // If PlatformType matched neither value, platformType stays empty and is still
                // sent to the service.
                if (PlatformType == ThirdPartyPlatformType.TiktokPlatform)
                {
                    platformType = WebService.ThirdPartyPlatformTiktok;
                }
                else if (PlatformType == ThirdPartyPlatformType.MeituanPlatform)
                {
                    platformType = WebService.ThirdPartyPlatformMeituan;
                }

                //调用webservice 通知平台解绑
                var callBackStr = WebServiceManager.Instance.GetThirdPartyPlatformUnBind(platformType, ref tip);
                // An empty reply is the failure path; tip is expected to carry the message shown
                // to the user.
                if (!string.IsNullOrEmpty(callBackStr))
                {
                    var model = JsonHelper.FromJson<ThirdPartyPlatformModel>(callBackStr);

                    if (model == null)
                    {
                        // A reply that does not parse exits silently, without a message or a
                        // refresh.
                        return;
                    }

                    //打开浏览器跳转网页 获取授权
                    WebServiceManager.Instance.OpenThirdPartyPlatform(model.authUrl);
                }
                else
                {
                    MessageBoxHelper.ShowError(tip);
                    return;
                }

                // Reruns the load logic with null arguments to redraw the panels; this works
                // because Window_Loaded never reads sender or e.
                Window_Loaded(null, null);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Bind handler: same sequence as the unbind handler but calls the bind endpoint, and is
        /// reached from the not-bound layout where btnBind is visible.
        /// </summary>
        private void btnBind_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var tip = "";

                var platformType = "";
                if (PlatformType == ThirdPartyPlatformType.TiktokPlatform)
                {
                    platformType = WebService.ThirdPartyPlatformTiktok;
                }
                else if (PlatformType == ThirdPartyPlatformType.MeituanPlatform)
                {
                    platformType = WebService.ThirdPartyPlatformMeituan;
                }

                //调用webservice 通知平台绑定
                var callBackStr = WebServiceManager.Instance.ThirdPartyPlatformBind(platformType, ref tip);
                if (!string.IsNullOrEmpty(callBackStr))
                {
                    var model = JsonHelper.FromJson<ThirdPartyPlatformModel>(callBackStr);

                    if (model == null)
                    {
                        return;
                    }

                    //打开浏览器跳转网页 获取授权
                    WebServiceManager.Instance.OpenThirdPartyPlatform(model.authUrl);
                }
                else
                {
                    MessageBoxHelper.ShowError(tip);
                    return;
                }

                // Refreshes the layout right after the authorization page is opened.
                Window_Loaded(null, null);

            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Treats d as milliseconds since 1970-01-01, with that start date shifted into the
        /// machine's local time zone; for example d = 86,400,000 yields one day after that start.
        /// </summary>
        private DateTime ConvertLongToDateTime(long d)
        {
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            DateTime target = dtStart.AddMilliseconds(d);
            return target;
        }

        /// <summary>
        /// Nested in the window class, so callers refer to it through ThirdPartyPlatformWindow when
        /// setting PlatformType.
        /// </summary>
        public enum ThirdPartyPlatformType
        {
            TiktokPlatform,
            MeituanPlatform
        }
    }
}
