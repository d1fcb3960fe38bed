using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.MainView
{
    /// <summary>
    /// 门店开启服务实体
    /// </summary>
    public class ShopOpenFwModel : ViewModelBase
    {
        private string name;

        /// <summary>
        /// 服务名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// Holds display text rather than a date: either yyyy-MM-dd, or "-" for the SMS balance
        /// row.
        /// </summary>
        private string time;
        /// <summary>
        /// 到期时间
        /// </summary>
        public string Time
        {
            get { return time; }
            set { time = value; OnPropertyChanged("Time"); }
        }

        /// <summary>
        /// Holds a day count with the "天" suffix, "当日", or an SMS balance with the "条" suffix.
        /// </summary>
        private string _SyTime;
        /// <summary>
        /// 剩余时间
        /// </summary>
        public string SyTime
        {
            get { return _SyTime; }
            set { _SyTime = value; OnPropertyChanged("SyTime"); }
        }

    }

    /// <summary>
    /// 门店服务实体
    /// </summary>
    public class ShopOpenFwInfo
    {
        /// <summary>
        /// 1 聚点收银 2 移动POS 3 语音账号 4 会员管理 5 短信提醒 6 远程访问
        /// 7 服务授权 8 派车送货 9 服务管理 10 顾客扫码点单 11 送货机
        /// </summary>
        public string fwType { get; set; }

        /// <summary>
        /// Compared as an integer: 0 means never opened. 1 and 3 both qualify for the expiry
        /// reminder.
        /// </summary>
        public string status { get; set; }


        public string zfType { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public string outDate { get; set; }
    }
}
