/*
 * Keeps login, shift, operator, version, shop and runtime state in static fields, so any code can
 * read or change it without passing objects around. The static constructor resets the flags and
 * creates the version object, the list and the dictionaries before any static member is first
 * used. The instance constructor fills CurrentUser through LoginManager, but only while it is
 * still null.
 */
using System;
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.Login;
using GarviTro.VersionManager;

namespace ElmeVia.Modules.StaticVariables
{
    public class PublicVariables
    {
        /// <summary>
        /// 当前登录的用户
        /// </summary>
        public static base_user_account CurrentUser;
        public static GarviTro.emp_shift CurrentShiftModel;
        /// <summary>
        /// 当前登录操作员的权限
        /// </summary>
        public static sys_oper_dis_control CurrentOperator;
        /// <summary>
        /// 当前版本的信息
        /// </summary>
        public static VersionManage CurrentVersion;
        /// <summary>
        /// 当前营销时间段
        /// </summary>
        public static String CurrentMarketingTimeStart;
        public static String CurrentMarketingTimeEnd;
        /// <summary>
        /// 当前商户对象
        /// </summary>
        public static sys_shop_reg_info CurrentShopData;
        /// <summary>
        /// 是否允许向BOSS中心传递数据
        /// </summary>
        public static bool IsAllowUpdateBossData;
        /// <summary>
        /// 下载数据库切换的判断变量
        /// </summary>
        public static bool DownloadDataDBMode = false;
        /// <summary>
        /// 表示主端启动成功了
        /// </summary>
        public static bool BzqStartSuccessed = true;

        /// <summary>
        /// 报钟器守护程序的文件路径；未设置时不启动守护程序
        /// </summary>
        public static string Current_BZQ_Watch_FileName;

        /// <summary>
        /// 提示中对账单明细的称呼
        /// </summary>
        public static string COMMODITY_NAME = "项目";

        /// <summary>
        /// 正在结账处理的账单列表
        /// </summary>
        public static List<string> CheckingOutOrderList;

        /// <summary>
        /// 记录当前人脸识别时间
        /// </summary>
        public static Dictionary<string, DateTime> CurrentFacePassDatas;

        /// <summary>
        /// 挨桌点餐用WS服务
        /// </summary>
        public static Dictionary<string, string> CurrentWSClientMap;

        #region 构造函数
        /// <summary>
        /// Field initializers such as DownloadDataDBMode and BzqStartSuccessed run first, and this
        /// body then sets them to the same values again. The marketing time strings,
        /// CurrentShopData and Current_BZQ_Watch_FileName are not touched here and stay null until
        /// other code sets them.
        /// </summary>
        static PublicVariables()
        {
            CurrentUser = null;
            CurrentShiftModel = null;
            CurrentOperator = null;
            CurrentVersion = new VersionManage();
            IsAllowUpdateBossData = false;
            DownloadDataDBMode = false;
            BzqStartSuccessed = true;
            // The collections are created up front, so callers can add to them without checking
            // for null.
            CheckingOutOrderList = new List<string>();
            CurrentFacePassDatas = new Dictionary<string, DateTime>();
            CurrentWSClientMap = new Dictionary<string, string>();
        }

        /// <summary>
        /// Creating an instance has a side effect. The first construction while CurrentUser is null
        /// loads the login model for the fixed code "0099". Later constructions leave an existing
        /// user as it is.
        /// </summary>
        public PublicVariables()
        {
            if (PublicVariables.CurrentUser == null)
                PublicVariables.CurrentUser = LoginManager.Instance.GetLoginModel("0099");
        }
        #endregion

    }
}
