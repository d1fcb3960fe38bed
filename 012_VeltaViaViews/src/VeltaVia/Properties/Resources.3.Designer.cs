namespace VeltaVia.Properties
{
    public partial class Resources {

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_jiaoban {
            get {
                object obj = ResourceManager.GetObject("guestroom_jiaoban", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_jiezhang {
            get {
                object obj = ResourceManager.GetObject("guestroom_jiezhang", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_kerenruzhu {
            get {
                object obj = ResourceManager.GetObject("guestroom_kerenruzhu", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_lianfang {
            get {
                object obj = ResourceManager.GetObject("guestroom_lianfang", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_logo {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_logo", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_right_fangjianxuzhu {
            get {
                object obj = ResourceManager.GetObject("guestroom_right_fangjianxuzhu", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_right_kerenruzhu {
            get {
                object obj = ResourceManager.GetObject("guestroom_right_kerenruzhu", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_right_lianfang {
            get {
                object obj = ResourceManager.GetObject("guestroom_right_lianfang", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_right_yudingfangjian {
            get {
                object obj = ResourceManager.GetObject("guestroom_right_yudingfangjian", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_right_zhuanfang {
            get {
                object obj = ResourceManager.GetObject("guestroom_right_zhuanfang", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_right_修改房台信息 {
            get {
                object obj = ResourceManager.GetObject("guestroom_right__鍵盤繳換鍵", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_right_制门卡 {
            get {
                object obj = ResourceManager.GetObject("guestroom_right_制门卡", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_wanchengqingsao {
            get {
                object obj = ResourceManager.GetObject("guestroom_wanchengqingsao", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_yajindayin {
            get {
                object obj = ResourceManager.GetObject("guestroom_yajindayin", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_yudingfangjian {
            get {
                object obj = ResourceManager.GetObject("guestroom_yudingfangjian", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_zhangdandayin {
            get {
                object obj = ResourceManager.GetObject("guestroom_zhangdandayin", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap Guestroom_zhedie {
            get {
                object obj = ResourceManager.GetObject("Guestroom_zhedie", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap Guestroom_zhediexia {
            get {
                object obj = ResourceManager.GetObject("Guestroom_zhediexia", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_zhuanfang {
            get {
                object obj = ResourceManager.GetObject("guestroom_zhuanfang", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_关联手牌 {
            get {
                object obj = ResourceManager.GetObject("guestroom_关联手牌", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_删除 {
            get {
                object obj = ResourceManager.GetObject("guestroom_删除", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_制门卡 {
            get {
                object obj = ResourceManager.GetObject("guestroom_制门卡", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_刷新 {
            get {
                object obj = ResourceManager.GetObject("guestroom_刷新", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_加房 {
            get {
                object obj = ResourceManager.GetObject("guestroom_加房", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_单据撤销 {
            get {
                object obj = ResourceManager.GetObject("guestroom_单据撤销", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_历史入住记录 {
            get {
                object obj = ResourceManager.GetObject("guestroom_历史入住记录", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_反结账 {
            get {
                object obj = ResourceManager.GetObject("guestroom_反结账", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_发卡 {
            get {
                object obj = ResourceManager.GetObject("guestroom_发卡", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_发手牌 {
            get {
                object obj = ResourceManager.GetObject("guestroom_发手牌", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_发第二张卡 {
            get {
                object obj = ResourceManager.GetObject("guestroom_发第二张卡", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_同住 {
            get {
                object obj = ResourceManager.GetObject("guestroom_同住", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_售票 {
            get {
                object obj = ResourceManager.GetObject("guestroom_售票", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_增加制门卡 {
            get {
                object obj = ResourceManager.GetObject("guestroom_增加制门卡", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_头像 {
            get {
                object obj = ResourceManager.GetObject("guestroom_头像", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_密码 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_密码", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_密码深色 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_密码深色", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_手牌入账 {
            get {
                object obj = ResourceManager.GetObject("guestroom_手牌入账", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_扫描身份证 {
            get {
                object obj = ResourceManager.GetObject("guestroom_扫描身份证", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_押金 {
            get {
                object obj = ResourceManager.GetObject("guestroom_押金", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_换房 {
            get {
                object obj = ResourceManager.GetObject("guestroom_换房", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_服务提醒 {
            get {
                object obj = ResourceManager.GetObject("guestroom_服务提醒", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_洗浴前台右侧背景图 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_洗浴前台右侧背景图", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_洗浴前台背景 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_洗浴前台背景", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_洗浴后台管理 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_洗浴后台管理", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_洗浴后台管理背景_一级 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_洗浴后台管理背景_一级", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_洗浴后台背景_二级 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_洗浴后台背景_二级", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_洗浴客房管理二级 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_洗浴客房管理二级", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_洗浴客房管理系统 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_洗浴客房管理系统", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_清卡 {
            get {
                object obj = ResourceManager.GetObject("guestroom_清卡", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_留房结账 {
            get {
                object obj = ResourceManager.GetObject("guestroom_留房结账", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_白_服务 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_白_服务", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_白_设置 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_白_设置", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_白_键盘 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_白_鍵盤", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_维修 {
            get {
                object obj = ResourceManager.GetObject("guestroom_维修", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_维修房间 {
            get {
                object obj = ResourceManager.GetObject("guestroom_维修房间", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_补打 {
            get {
                object obj = ResourceManager.GetObject("guestroom_補打", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_解除维修 {
            get {
                object obj = ResourceManager.GetObject("guestroom_解除维修", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_解除锁定 {
            get {
                object obj = ResourceManager.GetObject("guestroom_解除锁定", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_读卡 {
            get {
                object obj = ResourceManager.GetObject("guestroom_读卡", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_账号 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_账号", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_账号深色 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_账号深色", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_锁定 {
            get {
                object obj = ResourceManager.GetObject("guestroom_锁定", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_锁定房间 {
            get {
                object obj = ResourceManager.GetObject("guestroom_锁定房间", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_键盘 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_鍵盤", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_键盘背景 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_鍵盤背景", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap GuestRoom_键盘背景图 {
            get {
                object obj = ResourceManager.GetObject("GuestRoom_鍵盤背景圖", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap guestroom_门锁码设置 {
            get {
                object obj = ResourceManager.GetObject("guestroom_門鎢碼設置", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        public static System.Drawing.Bitmap handinfo_下钟 {
            get {
                object obj = ResourceManager.GetObject("handinfo_下钟", vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
