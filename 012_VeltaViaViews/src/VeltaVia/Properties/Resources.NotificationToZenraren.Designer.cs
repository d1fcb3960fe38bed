namespace VeltaVia.Properties {
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    public partial class Resources {
        
        public static System.Drawing.Bitmap notification_bk_image {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429100), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap Parameter_Setting_17 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429146), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap Parameter_Setting_下钟打印配置 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429190), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap Parameter_Setting_会员凭证打印配置 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429242), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap Parameter_Setting_双屏设置 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429298), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap Parameter_Setting_取鞋单打印配置 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429346), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap Parameter_Setting_商品分类打印 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429400), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap Parameter_Setting_手牌颜色 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429452), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap Parameter_Setting_报钟器上钟打印配置 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429500), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap Parameter_Setting_报钟器打印配置 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429558), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap Parameter_Setting_派钟打印配置 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429612), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap Parameter_Setting_界面设置 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429664), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap Parameter_Setting_站点管理_前台 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429712), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap Parameter_Setting_结账单设置 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429766), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap Parameter_Setting_落单打印配置 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429816), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap PointManager_积分兑换优惠券 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429868), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap Progress_bar_同步进度条 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429912), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap radio_checked {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429952), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap radio_uncheck {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(429982), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap roomTable_休息 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430012), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap roomTable_开台_zy {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430040), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap roomTable_待钟 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430074), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap roomTable_时间 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430102), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap roomTable_服务 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430130), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap roomTable_添加陪练 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430158), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap roomTable_清除陪练 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430190), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap roomTable_灯 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430222), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap SelfHelp_shezhi {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430248), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static string ShortcutKey {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430282), resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap Storage_导出详情列表 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430308), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap SystemManager_使用手册 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430340), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap SystemManager_关于我们 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430380), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap SystemManager_星支付 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430420), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap SystemManager_注册软件 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430458), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static string TableList {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430498), resourceCulture);
            }
        }
        
        public static byte[] template_lock {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430520), resourceCulture);
                return ((byte[])(e));
            }
        }
        
        public static System.IO.UnmanagedMemoryStream TipSound {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetStream(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430550), resourceCulture);
            }
        }
        
        public static byte[] TipSound1 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430570), resourceCulture);
                return ((byte[])(e));
            }
        }
        
        public static System.Drawing.Bitmap ToolStrip_交班 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430592), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap ToolStrip_交班打印 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430620), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap ToolStrip_保存 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430652), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap ToolStrip_删菜 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430680), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap ToolStrip_刷新 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430708), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap ToolStrip_应用 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430736), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap ToolStrip_打印 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430764), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap ToolStrip_添加 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430792), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap ToolStrip_确定 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430820), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap ToolStrip_退出 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430848), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap zenraren_account {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430876), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap zenraren_background {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430902), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap zenraren_black_word_logo {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430934), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap zenraren_close {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430976), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap zenraren_logo {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(430998), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap zenraren_minimize {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431018), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap zenraren_pwd {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431046), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap zenraren_setup {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431064), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap zenraren_shop {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431086), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap zenraren_white_word_logo {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431106), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap zenraren_锁屏背景 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431148), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap tzxreturnpay_剩余退款金额 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431168), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap tzxreturnpay_退款总金额 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431210), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap 上一条 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431250), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap 下一条 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431260), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap 今日单据 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431270), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap 今日提醒 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431282), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap 今日流水 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431294), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap 会员刷卡 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431306), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap 余额调整 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(431318), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
        
        public static System.Drawing.Bitmap 作废 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object e = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(264768), resourceCulture);
                return ((System.Drawing.Bitmap)(e));
            }
        }
    }
}
