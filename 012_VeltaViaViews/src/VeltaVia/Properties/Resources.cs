namespace VeltaVia.Properties {
    using System;
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_Front_button_通道闸管理 {
            get {
                // The key must match the resource name exactly, character for character.
                // ResourceManager compares names case-sensitively unless IgnoreCase is set, so a
                // key that differs only in case is treated as missing. The second argument is the
                // culture used for the lookup. If the key is absent, GetObject returns null and
                // this property returns null. An entry of another type throws InvalidCastException
                // at the cast.
                object obj = ResourceManager.GetObject("MainWindow_Front_button_通道闸管理", resourceCulture);
                // GetObject builds a fresh Bitmap on every call, so each read allocates a new GDI+
                // image that the caller is responsible for. Code that reads the property
                // repeatedly, for example on every repaint, should cache the result.
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_Marketing_button_价格方案 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_Marketing_button_价格方案", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_Marketing_button_减免方案 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_Marketing_button_减免方案", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_Marketing_button_团购券关联品项服务 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_Marketing_button_团购券关联品项服务", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_Marketing_button_抖音平台 {
            get {
                // This key includes "button" and is a separate entry from
                // "MainWindow_Marketing_抖音平台" further down. Renaming or merging one does not
                // change the other.
                object obj = ResourceManager.GetObject("MainWindow_Marketing_button_抖音平台", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_Marketing_button_组合套餐 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_Marketing_button_组合套餐", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_Marketing_button_美团平台 {
            get {
                // This key includes "button" and is a separate entry from
                // "MainWindow_Marketing_美团平台". Each key resolves on its own.
                object obj = ResourceManager.GetObject("MainWindow_Marketing_button_美团平台", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_Marketing_抖音平台 {
            get {
                // This is distinct from the "MainWindow_Marketing_button_抖音平台" entry. Both keys
                // must stay in the resource file for both properties to return an image.
                object obj = ResourceManager.GetObject("MainWindow_Marketing_抖音平台", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_Marketing_空背景 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_Marketing_空背景", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_Marketing_美团平台 {
            get {
                // This is distinct from the "MainWindow_Marketing_button_美团平台" entry, and both are
                // looked up independently.
                object obj = ResourceManager.GetObject("MainWindow_Marketing_美团平台", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_mem_button_会员充次消费明细 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_mem_button_会员充次消费明细", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_mem_button_会员套餐充次 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_mem_button_会员套餐充次", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_mem_button_会员服务类型充次 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_mem_button_会员服务类型充次", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_mem_button_售票统计报表 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_mem_button_售票统计报表", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_mem_button_批量会员管理 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_mem_button_批量会员管理", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_Report_button_办卡充值提成表 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_Report_button_办卡充值提成表", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_Report_button_反结账数据查询 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_Report_button_反结账数据查询", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_Report_button_手牌转账明细 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_Report_button_手牌转账明细", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_Report_button_未交班数据查询 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_Report_button_未交班数据查询", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_Report_button_部长开房记录表 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_Report_button_部长开房记录表", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_Report_button_部长派工记录表 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_Report_button_部长派工记录表", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_Report_button_验券记录 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_Report_button_验券记录", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_sys_button_其他支付 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_sys_button_其他支付", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_sys_button_增值服务 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_sys_button_增值服务", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_sys_button_声电设备设置 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_sys_button_声电设备设置", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_sys_button_报钟器和柜锁设置 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_sys_button_报钟器和柜锁设置", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_sys_button_播报参数设置 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_sys_button_播报参数设置", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_sys_button_硬件参数设置 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_sys_button_硬件参数设置", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_sys_button_移动端打印设置 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_sys_button_移动端打印设置", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_sys_button_站点管理_后台 {
            get {
                // The key contains two underscores around the final word. Both belong to the
                // resource name and must be kept.
                object obj = ResourceManager.GetObject("MainWindow_sys_button_站点管理_后台", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_zenraren_logo {
            get {
                // The key mixes cases, with "MainWindow" followed by lowercase "zenraren_logo".
                // Exact spelling is required for the lookup to succeed.
                object obj = ResourceManager.GetObject("MainWindow_zenraren_logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_web_云端参数设置 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_web_云端参数设置", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_web_打开云端后台 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_web_打开云端后台", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_web_数据同步日志 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_web_数据同步日志", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_云端后台 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_云端后台", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_云端服务未选中 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_云端服务未选中", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_云端服务选中 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_云端服务选中", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_会员密码修改 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_会员密码修改", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap mainWindow_会员管理 {
            get {
                // The key starts with a lowercase "mainWindow". Because the lookup is
                // case-sensitive, changing it to "MainWindow" here without renaming the resource
                // makes this property return null.
                object obj = ResourceManager.GetObject("mainWindow_会员管理", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_修改房台信息 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_修改房台信息", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_修改押金 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_修改押金", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap mainWindow_其他 {
            get {
                // The key uses a lowercase "mainWindow" prefix, unlike most entries in this class.
                // The key has to keep that casing to be found.
                object obj = ResourceManager.GetObject("mainWindow_其他", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap mainWindow_其他操作 {
            get {
                // The lowercase "mainWindow" prefix is part of the resource name and has to stay
                // as written.
                object obj = ResourceManager.GetObject("mainWindow_其他操作", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_助工操作 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_助工操作", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_反充次 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_反充次", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_员工状态 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_员工状态", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_员工项目提成 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_员工项目提成", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_快速入账 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_快速入账", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_房台转账 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_房台转账", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_打印消费单据 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_打印消费单据", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_技师下钟 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_技师下钟", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_技师加钟 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_技师加钟", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_报钟器状态 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_报钟器状态", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_更新服务状态 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_更新服务状态", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_洗浴排队 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_洗浴排队", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap mainWindow_消费管理 {
            get {
                // The lowercase "mainWindow" prefix must match the resource file exactly, or the
                // lookup returns null.
                object obj = ResourceManager.GetObject("mainWindow_消费管理", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_设置维修 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_设置维修", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_陪练管理 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_陪练管理", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MainWindow_默认背景图 {
            get {
                object obj = ResourceManager.GetObject("MainWindow_默认背景图", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap mem_default {
            get {
                // This image is looked up under the short key "mem_default". Callers that show it
                // when no other member image is available get null if this entry is removed.
                object obj = ResourceManager.GetObject("mem_default", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap mem_无储值活动 {
            get {
                object obj = ResourceManager.GetObject("mem_无储值活动", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap mem_金币 {
            get {
                object obj = ResourceManager.GetObject("mem_金币", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] MemberImportsDataTemplates {
            get {
                // The import template is stored as raw bytes. Each GetObject call gives the caller
                // its own array, so writing it to disk or changing it does not affect later reads.
                // A missing key gives null, and the cast then passes null through without
                // throwing.
                object obj = ResourceManager.GetObject("MemberImportsDataTemplates", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap memberManager_会员转账 {
            get {
                // The prefix here is "memberManager" rather than "MainWindow". The key must match
                // that exact spelling.
                object obj = ResourceManager.GetObject("memberManager_会员转账", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.IO.UnmanagedMemoryStream similar to System.IO.MemoryStream.
        /// </summary>
        public static System.IO.UnmanagedMemoryStream MsgSound {
            get {
                // GetStream returns a stream over the embedded bytes, and each read of this
                // property opens a new one. The caller owns it and should dispose of it after
                // playback. The result is null if no resource named "MsgSound" exists. GetStream
                // throws InvalidOperationException if the entry exists but is not a stream
                // resource.
                return ResourceManager.GetStream("MsgSound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string MySqlScript {
            get {
                // The whole setup script comes back as one string. A missing key yields null
                // rather than an empty string, so callers that run the script should check for
                // null first.
                return ResourceManager.GetString("MySqlScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap NavBar_logo {
            get {
                // This follows the same rule as the other images: it is null when the key is
                // absent, and each read creates a new Bitmap.
                object obj = ResourceManager.GetObject("NavBar_logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
