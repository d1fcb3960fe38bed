namespace VeltaVia.Properties {
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    public partial class Resources {
        
        public static System.Drawing.Bitmap handinfo_加钟 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423368), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap handinfo_手牌操作 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423394), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap handinfo_更换房间 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423424), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap handOperate_在场手牌 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423454), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap handOperate_客流统计 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423490), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap handOperate_快速入账 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423526), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap handOperate_设置维修 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423562), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap i_capture {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423598), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap i_face {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423620), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap icon_play {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423636), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap icon_支付 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423658), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap img失败 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423676), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap img成功 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423690), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap keyboard_0 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423704), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap keyboard_1 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423728), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap keyboard_2 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423752), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap keyboard_3 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423776), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap keyboard_4 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423800), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap keyboard_5 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423824), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap keyboard_6 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423848), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap keyboard_7 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423872), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap keyboard_8 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423896), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap keyboard_9 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423920), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap keyboard_C {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423944), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap keyboard_清除 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423968), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap login_account {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(423994), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Login_Bakground {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424024), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Login_bk {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424058), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap login_close {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424078), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap login_keypad {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424104), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap login_keypadBorder {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424132), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Login_logo {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424172), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap login_pwd {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424196), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap login_shop {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424218), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Login_top {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424242), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Login_top_mf {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424264), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Login_top_zy {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424292), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Login_zenraren_logo {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424320), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Login_xb {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424352), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Login_zf_kf {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424372), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Login_zf_xy {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424398), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap login_提示 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424424), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathCenterLineUp_主页 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424444), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathCenterLineUp_关闭 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424496), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathCenterLineUp_刷新 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424548), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathCenterLineUp_助工操作 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424600), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathCenterLineUp_取消排队 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424656), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathCenterLineUp_呼叫 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424712), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathCenterLineUp_天之星logo {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424764), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathCenterLineUp_恢复 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424826), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathCenterLineUp_排队 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424878), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathCenterLineUp_撤销 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424930), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathCenterLineUp_暂停 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(424982), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathCenterLineUp_背景 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(425034), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathCenterLineUp_背景2 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(425086), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathCenterLineUp_设置 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(425140), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathCenterLineUp_设置1 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(425192), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathCenterLineUp_退出 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(425246), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathCenterLineUp_顶部 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(425298), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathLobbyAlone_logo_2 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(425350), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathLobbyAlone_大厅背景二级 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(425406), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathRoomLobbyAlone_大厅背景二级 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(425462), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LoginBathRoomLobbyAlone_大厅落单背景 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(425526), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MainWindow_Front_button_IP音响管理 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(425590), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MainWindow_Front_button_下钟打印配置 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(425654), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MainWindow_Front_button_打印单据设置 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(425718), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MainWindow_Front_button_报钟器商品打印配置 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(425782), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MainWindow_Front_button_报钟器管理 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                object obj = ResourceManager.GetObject(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(425852), vL0pPzDwAr7);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
