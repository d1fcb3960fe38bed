using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using GarviTro;
using GarviTro.VersionManager;
using VeltaVia.Modules.Common;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using VeltaVia.Views.FunctionViews;
using VeltaVia.Views.Login;

namespace VeltaVia.Modules.StaticVariables
{
    /// <summary>
    /// 公开变量
    /// </summary>
    // The login state the modules of ElmeVia read (user, shift, operator, version, shop) stands in the
    // base class, so one login is seen by both assemblies.
    public class PublicVariables : ElmeVia.Modules.StaticVariables.PublicVariables
    {
        #region 公开变量

        #region 系统变量

        /// <summary>
        /// 系统工作主机参数（工作主机地址:工作主机端口）
        /// </summary>
        public static string HostPort = "127.0.0.1:5000";

        /// <summary>
        /// 当前窗体
        /// </summary>
        public static Window CurrentWindow;

        /// <summary>
        /// 当前显示的窗体
        /// </summary>
        public static Window CurrentShowWindow;

        /// <summary>
        /// 缓存全部部门信息
        /// </summary>
        public static Dictionary<int, base_department_info> dicDepartInfoAll = new Dictionary<int, base_department_info>();

        /// <summary>
        /// 缓存系统操作员折扣
        /// </summary>
        public static Dictionary<int, sys_oper_dis_control> dicDiscount = new Dictionary<int, sys_oper_dis_control>();

        /// <summary>
        /// 缓存全部用户(操作员)
        /// </summary>
        public static Dictionary<int, base_user_account> dicUserAll = new Dictionary<int, base_user_account>();

        /// <summary>
        /// 缓存全部包房区域
        /// </summary>
        public static Dictionary<int, base_room_area> dicRoomAreaAll = new Dictionary<int, base_room_area>();

        /// <summary>
        /// 缓存全部包房类型
        /// </summary>
        public static Dictionary<int, base_room_type> dicRoomTypeAll = new Dictionary<int, base_room_type>();

        /// <summary>
        /// 全部服务项目
        /// </summary>
        public static Dictionary<int, base_server_item_info> dicServceItem = new Dictionary<int, base_server_item_info>();

        /// <summary>
        /// 系统当前模块所对应的功能编号（首次设置或登录时赋值）
        /// </summary>
        public static string CurrentFunctionCode = "";
        /// <summary>
        /// 当前授权数据
        /// </summary>
        public static LicenseData CurrentLicenseData = null;
        #endregion
        #region 客户端数据

        /// <summary>
        /// 客户端设置信息
        /// </summary>
        public static QuaviNex.ZenrarenMemLocalServiceProxy.ClientStation CurrentClientStation = new ClientStation();

        /// <summary>
        /// 当前打开的登录窗体
        /// </summary>
        public static Login CurrentLoginWindow;

        /// <summary>
        /// 当前打开的后台登录窗体
        /// </summary>
        public static BackgroundLogin CurrentBackgroundLoginWindow;

        /// <summary>
        /// 当前打开的钟房登录窗体
        /// </summary>
        public static ClockRoomLogin CurrentClockRoomLoginView;

        /// <summary>
        /// 排钟欢迎
        /// </summary>
        public static BathCenterLineUpLogin BathCenterLineUpLogin;

        /// <summary>
        /// 当前打开登录浴室大厅单台登录界面
        /// </summary>
        public static LoginBathLobbyAlone CurrentBathLobbyAloneLoginView;

        /// <summary>
        /// 客房选择员工登录界面（前台)
        /// </summary>
        public static GuestRoomReceptionLogin GuestRoomReceptionLoginView;

        /// <summary>
        /// 客房后台登录界面（后台)
        /// </summary>
        public static GuestRoomBackGroundLogin GuestRoomBackGroundLoginView;

        /// <summary>
        /// 当前打开客房前台无账号口令登陆窗体
        /// </summary>
        public static GuestRoomLogin CurrentGuestRoomLoginView;

        /// <summary>
        /// 当前客房下钟的技师
        /// </summary>
        public static ZenrarenAgentInfo CurrentAgentInfo;

        /// <summary>
        /// 系统是否在窗请求  0 未请求  1请求中
        /// </summary>
        public static bool IsLoading = false;

        /// <summary>
        /// 当前获取图片记载窗体
        /// </summary>
        public static Loading LoadingWindow = new Loading();



        /// <summary>
        /// 登陆窗体父级窗体句柄
        /// </summary>
        public static WindowInteropHelper LoginParentHelper;
        #endregion
        /// <summary>
        /// 当前客户端所安装的软件类型（WAE,RESORT,POS,HOSTEORY等）
        /// </summary>
        public static string CurrentSoftType = 12.ToString();

        /// <summary>
        /// 当前客户端的类型
        /// </summary>
        public static QuaviNex.Common.SoftVersion.ClientType CurrentClientType =
            QuaviNex.Common.SoftVersion.ClientType.前台管理;
        /// <summary>
        /// 当前客户端程序名称
        /// </summary>
        public static string SoftClientName = "";

        /// <summary>
        /// 当前前台的模式
        /// </summary>
        public enum RoomHandPattern
        {
            /// <summary>
            /// 包房
            /// </summary>
            RooomPattern,
            /// <summary>
            /// 包房&&手牌
            /// </summary>
            RooomHandPattern,
            /// <summary>
            /// 手牌
            /// </summary>
            HandPattern,
            /// <summary>
            /// 大厅里模式
            /// </summary>
            HandLobbyPattern,
            /// <summary>
            /// 足道员工自助模式
            /// </summary>
            FootTechHelpPattern,
            /// <summary>
            /// 员工自助点钟模式
            /// </summary>
            SelfHelPattern,
            /// <summary>
            /// 按钟房模式
            /// </summary>
            ClockMode,
            /// <summary>
            /// 寄鞋模式
            /// </summary>
            ShoeBarMode,
            /// <summary>
            /// 桑拿排钟模式
            /// </summary>
            BathCenterLineUp,
            /// <summary>
            /// 钟点模式
            /// </summary>
            HourPattern,
            /// <summary>
            /// 改写模式
            /// </summary>
            RewriteMode,
            /// <summary>
            /// 标准模式
            /// </summary>
            StandardMode
        }

        /// <summary>
        /// Stays null until it is assigned somewhere; callers should not assume it holds text.
        /// </summary>
        public static string CurrentVersionNumberStr;
        /// <summary>
        /// 当前前台体系模式
        /// </summary>
        public static RoomHandPattern CurrentReceptionPattern = RoomHandPattern.RooomPattern;

        /// <summary>
        /// 主界面是否最大佳化
        /// </summary>
        public static bool ShowMaxMainWindow = false;

        /// <summary>
        /// 停止自动读取IC卡的消息
        /// </summary>
        public static bool StopAutoReadICCard = false;

        /// <summary>
        /// 从界面获取通讯识别关键词
        /// </summary>
        public static string FingerprintDeviceFromView = "";

        /// <summary>
        /// Defaults to IntPtr.Zero until it is assigned.
        /// </summary>
        public static IntPtr ContextHandle;

        /// <summary>
        /// 启用手牌智能储物柜
        /// </summary>

        public static bool HasEnableSmartLock = false;

        /// <summary>
        /// 启用商品智能储物柜
        /// </summary>

        public static bool HasEnableShoeSmartLock = false;

        /// <summary>
        ///当前活动的TouchDevice
        /// </summary>
        public static TouchDevice CurrentTouchDevice = null;

        /// <summary>
        /// 员工模式下当前早或是晚班服务员
        /// </summary>
        public static emp_staff_info CurrentLoginEmp = null;

        /// <summary>
        /// 管家登录的状态 默认管家
        /// </summary>
        public static bool CurrentLoginMinister = true;

        /// <summary>
        /// 启动exe时的参数
        /// </summary>
        public static string StartExeParams = "";

        /// <summary>
        /// 自动派钟
        /// </summary>
        public static bool AutoSendSmartLockHand = false;

        /// <summary>
        /// 鞋吧二维码对应的storage与鞋吧对照
        /// </summary>
        public static Dictionary<string, string> DicHandShoeQRcode = new Dictionary<string, string>();

        /// <summary>
        /// 最后一个开锁编号
        /// </summary>
        public static string LastLockUniqueCode = "";

        /// <summary>
        /// 最后自动开门的开门时间
        /// </summary>
        public static DateTime LastAutoLockTime = DateTime.Now.AddMinutes(-10);


        /// <summary>
        /// 最后在手牌已读组的编号
        /// </summary>
        public static string LastGroupHandNo = "";

        /// <summary>
        /// 智能储物柜清柜锁
        /// </summary>
        public static bool IsSmartCleringLock = false;


        /// <summary>
        /// 智能柜群开之间的间隔(S)
        /// </summary>
        public static int GroupHandOffset = 5;

        #endregion

        /// <summary>
        /// 主界面
        /// </summary>
        public static Window MainView = new Window();

        /// <summary>
        /// 当前体验区包房视图选中纪录
        /// </summary>
        public static BathHallAloneWindow CurrentHallAloneView;

        /// <summary>
        /// 查找客户端子当前编辑的消费视图是否存在 
        /// </summary>
        public static RoomTableConsumptionWindow RoomTableConsView;

        /// <summary>
        /// 当前磁盘检查
        /// </summary>
        public static DiskTipCheckHelper CurrentDiskTipCheck;

        /// <summary>
        /// 上次操作时间（用于刷新计时图标）
        /// </summary>
        public static DateTime LastOperdateTime;

        /// <summary>
        /// 档口记录
        /// </summary>
        /// <summary>
        /// 登录时显示加载窗口，提示正在加载前台或后台的数据
        /// </summary>
        public static void ShowLoadingWindow(bool isFrontDesk)
        {
            IsLoading = true;
            LoadingWindow.ToolTipStr = isFrontDesk ? "正在加载前台数据..." : "正在加载后台数据...";
            LoadingWindow.StartLoading();
        }

        /// <summary>
        /// 登录结束后关闭加载窗口
        /// </summary>
        public static void CloseLoadingWindow()
        {
            IsLoading = false;
            LoadingWindow.Hide();
        }

        // 日志业务编号（f_no）：原文本不在本程序的源码中，每个常量存放它自己的名字
        public const string MODEL_MEMBERMANAGEMENT = "MODEL_MEMBERMANAGEMENT";
        public const string LogType_CoreOperation = "LogType_CoreOperation";

        public static bool PrintMethedTimeLength;
        /// <summary>
        /// 档口台账操作临时锁
        /// </summary>
        public static bool BillSiteOperateLock;

        /// <summary>
        /// 以实例方式调用的成员（菜单可见性）
        /// </summary>
        public static PublicVariables Instance { get; } = new PublicVariables();

        /// <summary>
        /// 当前登录的操作员是否拥有该菜单的权限（菜单编码记在操作员权限中）；没有权限时菜单不可用，不提示
        /// </summary>
        public bool FindMenuVisibility(string menuKey)
        {
            return GarviTro.BLL.SystemManagement.AuthorityManager.Instance.CheckCZYQX(menuKey, GarviTro.BLL.Login.LoginManager.Instance.getLoginerUserPK());
        }

        /// <summary>选择框里“全部”一项的文字</summary>
        public const string StrAll = Language.strAll;
        /// <summary>“全部”一项的编号</summary>
        public const int ZEROInt = 0;
        /// <summary>名称与金额之间的分隔符</summary>
        public const string StrAcionCode = ":";
        /// <summary>列表项之间的分隔符</summary>
        public const string StrCommaCode = ",";
        /// <summary>提示框标题</summary>
        public const string XMessageBoxTitle = "提示";

        /// <summary>提示框的大小</summary>
        public static System.Windows.Size MessageWindowSize = new System.Windows.Size(420, 260);
        public static System.Windows.Size TipWindowSize = new System.Windows.Size(360, 220);
        /// <summary>设备设置中“是”的取值</summary>
        public const string const_strBoolTrue = StringFlagLegend.IS_TRUE;
        /// <summary>绑定“无人”时的空文字</summary>
        public const string constEmptyBindingStr = "";

        /// <summary>
        /// 已预约房间的房号
        /// </summary>
        public static System.Collections.Generic.List<string> pkList = new System.Collections.Generic.List<string>();

        /// <summary>
        /// 预约保存后按预约记录重新取已预约房间的房号
        /// </summary>
        public static void pkListIsLock(object state)
        {
            var reservations = GarviTro.BLL.ReserveManagement.ReserveManager.Instance.GetReservationInfoModelList();
            lock (pkList)
            {
                pkList.Clear();
                if (reservations != null)
                {
                    pkList.AddRange(reservations.Where(r => !string.IsNullOrEmpty(r.v_room_no)).Select(r => r.v_room_no).Distinct());
                }
            }
        }

        /// <summary>
        /// 操作日志的文字：原文本不在本程序的源码中，每个常量存放它自己的名字
        /// </summary>
        public static class OperationDescription
        {
            public const string DeleteExpenseProject = "DeleteExpenseProject";
            public const string DeleteExpenseProjectTitle = "DeleteExpenseProjectTitle";
        }

        /// <summary>
        /// 程序内的固定取值
        /// </summary>
        public static class CurrentConst
        {
            /// <summary>
            /// 支付终端的设备标识：{0} 软件版本名称，{1} 不带横线的 MAC 地址，{2} 当前 Unix 秒
            /// </summary>
            public const string DEFAULT_UDID_YS_YX = "{0}-{1}-{2}";
        }

        /// <summary>
        /// 收银方式的支付类型（base_cashier_way.i_payment_type）：星支付收取的押金
        /// </summary>
        public enum TzxPayType
        {
            TpayDeposit = ElmeVia.Modules.EnumDefinition.PaymentWay.PaymentType.PaymentType_ZENRAREN
        }

        /// <summary>
        /// 并入服务项目的套餐明细行的列表类型文字（bill_prestore_item.i_item_list_type，与 PackageDataManager 写入的“之一”相同）
        /// </summary>
        public const string itemTypeZTJLChinese = "之一";

        /// <summary>
        /// 点单后的异步加载项目是否可以执行（加载过程中不再重复执行）
        /// </summary>
        public static bool isexecution = true;
    }
}
