namespace VeltaVia.Properties
{
    public partial class Resources {

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_jiaoban {
            get {
                object obj = ResourceManager.GetObject("guestroom_jiaoban", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_jiezhang {
            get {
                object obj = ResourceManager.GetObject("guestroom_jiezhang", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_kerenruzhu {
            get {
                object obj = ResourceManager.GetObject("guestroom_kerenruzhu", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_lianfang {
            get {
                object obj = ResourceManager.GetObject("guestroom_lianfang", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_logo {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_right_fangjianxuzhu {
            get {
                object obj = ResourceManager.GetObject("guestroom_right_fangjianxuzhu", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_right_kerenruzhu {
            get {
                object obj = ResourceManager.GetObject("guestroom_right_kerenruzhu", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_right_lianfang {
            get {
                object obj = ResourceManager.GetObject("guestroom_right_lianfang", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_right_yudingfangjian {
            get {
                object obj = ResourceManager.GetObject("guestroom_right_yudingfangjian", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_right_zhuanfang {
            get {
                object obj = ResourceManager.GetObject("guestroom_right_zhuanfang", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_right_修改房台信息 {
            get {
                object obj = ResourceManager.GetObject("guestroom_right__鍵盤繳換鍵", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_right_制门卡 {
            get {
                object obj = ResourceManager.GetObject("guestroom_right_制门卡", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_wanchengqingsao {
            get {
                object obj = ResourceManager.GetObject("guestroom_wanchengqingsao", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_yajindayin {
            get {
                object obj = ResourceManager.GetObject("guestroom_yajindayin", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_yudingfangjian {
            get {
                object obj = ResourceManager.GetObject("guestroom_yudingfangjian", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_zhangdandayin {
            get {
                object obj = ResourceManager.GetObject("guestroom_zhangdandayin", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap Guestroom_zhedie {
            get {
                object obj = ResourceManager.GetObject("Guestroom_zhedie", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap Guestroom_zhediexia {
            get {
                object obj = ResourceManager.GetObject("Guestroom_zhediexia", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_zhuanfang {
            get {
                object obj = ResourceManager.GetObject("guestroom_zhuanfang", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_关联手牌 {
            get {
                object obj = ResourceManager.GetObject("guestroom_关联手牌", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_删除 {
            get {
                object obj = ResourceManager.GetObject("guestroom_删除", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_制门卡 {
            get {
                object obj = ResourceManager.GetObject("guestroom_制门卡", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_刷新 {
            get {
                object obj = ResourceManager.GetObject("guestroom_刷新", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_加房 {
            get {
                object obj = ResourceManager.GetObject("guestroom_加房", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_单据撤销 {
            get {
                object obj = ResourceManager.GetObject("guestroom_单据撤销", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_历史入住记录 {
            get {
                object obj = ResourceManager.GetObject("guestroom_历史入住记录", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_反结账 {
            get {
                object obj = ResourceManager.GetObject("guestroom_反结账", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_发卡 {
            get {
                object obj = ResourceManager.GetObject("guestroom_发卡", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_发手牌 {
            get {
                object obj = ResourceManager.GetObject("guestroom_发手牌", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_发第二张卡 {
            get {
                object obj = ResourceManager.GetObject("guestroom_发第二张卡", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_同住 {
            get {
                object obj = ResourceManager.GetObject("guestroom_同住", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_售票 {
            get {
                object obj = ResourceManager.GetObject("guestroom_售票", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_增加制门卡 {
            get {
                object obj = ResourceManager.GetObject("guestroom_增加制门卡", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_头像 {
            get {
                object obj = ResourceManager.GetObject("guestroom_头像", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_密码 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_密码", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_密码深色 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_密码深色", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_手牌入账 {
            get {
                object obj = ResourceManager.GetObject("guestroom_手牌入账", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_扫描身份证 {
            get {
                object obj = ResourceManager.GetObject("guestroom_扫描身份证", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_押金 {
            get {
                object obj = ResourceManager.GetObject("guestroom_押金", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_换房 {
            get {
                object obj = ResourceManager.GetObject("guestroom_换房", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_服务提醒 {
            get {
                object obj = ResourceManager.GetObject("guestroom_服务提醒", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_洗浴前台右侧背景图 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_洗浴前台右侧背景图", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_洗浴前台背景 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_洗浴前台背景", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_洗浴后台管理 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_洗浴后台管理", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_洗浴后台管理背景_一级 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_洗浴后台管理背景_一级", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_洗浴后台背景_二级 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_洗浴后台背景_二级", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_洗浴客房管理二级 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_洗浴客房管理二级", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_洗浴客房管理系统 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_洗浴客房管理系统", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_清卡 {
            get {
                object obj = ResourceManager.GetObject("guestroom_清卡", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_留房结账 {
            get {
                object obj = ResourceManager.GetObject("guestroom_留房结账", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_白_服务 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_白_服务", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_白_设置 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_白_设置", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_白_键盘 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_白_鍵盤", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_维修 {
            get {
                object obj = ResourceManager.GetObject("guestroom_维修", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_维修房间 {
            get {
                object obj = ResourceManager.GetObject("guestroom_维修房间", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_补打 {
            get {
                object obj = ResourceManager.GetObject("guestroom_補打", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_解除维修 {
            get {
                object obj = ResourceManager.GetObject("guestroom_解除维修", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_解除锁定 {
            get {
                object obj = ResourceManager.GetObject("guestroom_解除锁定", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_读卡 {
            get {
                object obj = ResourceManager.GetObject("guestroom_读卡", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_账号 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_账号", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_账号深色 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_账号深色", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_锁定 {
            get {
                object obj = ResourceManager.GetObject("guestroom_锁定", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_锁定房间 {
            get {
                object obj = ResourceManager.GetObject("guestroom_锁定房间", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_键盘 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_鍵盤", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_键盘背景 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_鍵盤背景", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_键盘背景图 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_鍵盤背景圖", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_门锁码设置 {
            get {
                object obj = ResourceManager.GetObject("guestroom_門鎢碼設置", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap handinfo_下钟 {
            get {
                object obj = ResourceManager.GetObject("handinfo_下钟", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
