/*
 * Fills a status bar with operator, server, version, company, shop, licence, support phone,
 * assistant and backup state. It binds to its own properties. On Loaded, it registers its refresh
 * method as WelleNorServerHelper's callback and refreshes at once. It then starts a one-minute
 * DispatcherTimer that repeats the refresh. Each refresh reads static and singleton sources and
 * assigns the notifying properties in a fixed order. It also sets the boss-data permission flag in
 * two PublicVariables classes. Exceptions are swallowed, so a failing step leaves every later
 * property at its previous value.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.SystemManagement;

namespace VeltaVia.Views.FrontDeskViews.FrontUserControl
{
    /// <summary>
    /// Interaction logic for FrontStatusBarUCtrl.xaml
    /// </summary>
    public partial class FrontStatusBarUCtrl : UserControl, INotifyPropertyChanged
    {
        #region 属性
        public string Operater
        {
            get => _Operater; set
            {
                _Operater = value;
                RaisePropertyChanged(nameof(Operater));
            }
        }
        private string _Operater;
        public string ServerAddress
        {
            get => _ServerAddress; set
            {
                _ServerAddress = value;
                RaisePropertyChanged(nameof(ServerAddress));
            }
        }
        private string _ServerAddress;
        public string ServicePhone
        {
            get => _ServicePhone; set
            {
                _ServicePhone = value;
                RaisePropertyChanged(nameof(ServicePhone));
            }
        }
        private string _ServicePhone;
        public string AppVersion
        {
            get => _AppVersion; set
            {
                _AppVersion = value;
                RaisePropertyChanged(nameof(AppVersion));
            }
        }
        private string _AppVersion;
        public string BossAssistant
        {
            get => _BossAssistant; set
            {
                _BossAssistant = value;
                RaisePropertyChanged(nameof(BossAssistant));
            }
        }
        private string _BossAssistant;
        /// <summary>
        /// The change is raised with a literal name instead of nameof, so renaming this property
        /// also needs that string changed.
        /// </summary>
        public string BakStatus { get => _BakStatus; set { _BakStatus = value; RaisePropertyChanged("BakStatus"); } }
        private string _BakStatus;
        public string StoreInformation { get => _StoreInformation; set { _StoreInformation = value; RaisePropertyChanged(nameof(StoreInformation)); } }
        private string _StoreInformation;
        public string ShopInformation { get => _ShopInformation; set { _ShopInformation = value; RaisePropertyChanged(nameof(ShopInformation)); } }
        private string _ShopInformation;

        public string LicenseInfo { get => _LicenseInfo; set { _LicenseInfo = value; RaisePropertyChanged(nameof(LicenseInfo)); } }
        private string _LicenseInfo;

        public Visibility LicenseVisiblity { get => _LicenseVisiblity; set { _LicenseVisiblity = value; RaisePropertyChanged(nameof(LicenseVisiblity)); } }
        /// <summary>
        /// Defaults to Visible.
        /// </summary>
        private Visibility _LicenseVisiblity = Visibility.Visible;
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        public FrontStatusBarUCtrl()
        {
            InitializeComponent();
            this.DataContext = this;
        }
        public DispatcherTimer timerDispatcher = null;
        /// <summary>
        /// Loaded can fire more than once. The null check keeps a single timer, while the callback
        /// registration and the immediate refresh repeat each time.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Plain assignment replaces any handler already stored there, so only this control's
            // refresh is reachable through that callback.
            WelleNorServerHelper.RefreshReadBossMessage = new WelleNorServerHelper.ReFreshReadBossMessageHandler(RefreshReadBossMessageMethod);
            // An immediate refresh keeps the bar from staying empty until the first one-minute
            // tick.
            TimerRefresHandInfo_Tick(null, null);
            if (timerDispatcher == null)
            {
                timerDispatcher = new DispatcherTimer();
                // 60000 ms is one refresh per minute.
                timerDispatcher.Interval = TimeSpan.FromMilliseconds(60000);
                timerDispatcher.Tick += TimerRefresHandInfo_Tick;
                timerDispatcher.Start();
            }
           
        }
        public void TimerRefresHandInfo_Tick(object sender, EventArgs e)
        {
            try
            {
                RefreshReadBossMessageMethod();
            }
            catch
            {
            }
        }
        private void RefreshReadBossMessageMethod()
        {
            try
            {
                // All steps share one try block. An exception at any point ends this refresh, and
                // the remaining properties keep their earlier values.
                this.Operater = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;

                this.ServerAddress = GarviTro.Common.EfConstantHelper.GetServerHost();
                // A null or empty host means the database is local, so a fixed label is shown
                // instead.
                if (string.IsNullOrEmpty(this.ServerAddress))
                {
                    this.ServerAddress = "本机数据库";
                }

                // This is the default support number. It is replaced below when the current agent
                // has a non-empty telephone.
                this.ServicePhone = "4000000000";
                this.AppVersion = "软件版本:" + PublicVariables.CurrentVersionNumberStr;
                this.BossAssistant = "贵宾助手";
                // Only the first company record is used. With no records, StoreInformation keeps
                // its previous value.
                var companyInfo = CompanyManager.Instance.getGsxxLBList().FirstOrDefault();
                if (companyInfo != null)
                {
                    this.StoreInformation = companyInfo.v_company;
                }
                var shopModel = SoftShopManagement.Instance.GetShopInfoModel();
                if (shopModel != null)
                {
                    this.ShopInformation = "门店:" + shopModel.v_shop_no;
                }
                // LicenseInfo is updated only for a licence whose SoftVersion is not
                // InvalidVersion. Otherwise the last value stays displayed.
                if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentLicenseData != null)
                {
                    if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentLicenseData.SoftVersion != QuaviNex.ZenrarenMemLocalServiceProxy.ESoftRegisterState.InvalidVersion)//只有非基本版之外的才显示
                    {
                        this.LicenseInfo = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentLicenseData.LicenseInfo;
                    }
                }
                if (PublicVariables.CurrentAgentInfo != null && !string.IsNullOrEmpty(VeltaVia.Modules.StaticVariables.PublicVariables.CurrentAgentInfo.AgentTelphone))
                {
                    ServicePhone = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentAgentInfo.AgentTelphone;
                }

                // Both PublicVariables flags are set to the same value, so the two modules agree.
                // When the feature is off, BossAssistant keeps the plain label assigned earlier in
                // this refresh.
                if (PublicVariables.CurrentLicenseData.HasOpenBoosAssistant)
                {
                    PublicVariables.IsAllowUpdateBossData = true;
                    ElmeVia.Modules.StaticVariables.PublicVariables.IsAllowUpdateBossData = true;
                    BossAssistant = "贵宾助手·开启";
                }
                else
                {
                    PublicVariables.IsAllowUpdateBossData = false;
                    ElmeVia.Modules.StaticVariables.PublicVariables.IsAllowUpdateBossData = false;
                }

                // Status codes map as follows: 1 means data expired, 2 means the automatic backup
                // did not complete, and any other value, for example 0, shows "已备份".
                var bakupStatus = ElmeVia.Modules.CloudServerHelper.CloudServerHelper.GetNeedBackupDataStatus();
                var bakupStatusStr = "已备份";
                if (bakupStatus == 1)
                {
                    bakupStatusStr = "系统数据过期，5天自动备份";
                }
                else if (bakupStatus == 2)
                {
                    bakupStatusStr = "5天自动备份未完成，联系4000000000帮忙解决";
                }
                this.BakStatus = bakupStatusStr;
            }
            catch
            {
            }
        }
    }
}
