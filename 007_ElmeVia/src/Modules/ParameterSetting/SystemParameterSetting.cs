/*
 * Keeps a process-wide cache of system parameters. The cache maps the key strings held in the
 * public static fields to values stored as sys_basic_parameter rows through
 * SystemParameterSettingManager. A row is either bound to a site, whose number is looked up from
 * this machine's MAC address and stored in v_mac, or shared, with an empty v_mac. Reads go through
 * GetSystemParameterSettingForKey, which serves the static dictionary and reloads it from the
 * database on a miss; the two setters write the database row and then the cache. The init methods
 * insert missing rows with defaults, and the marketing start and end times are also copied into
 * PublicVariables while they are seeded.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElmeVia.Modules.ParameterSetting
{
    /// <summary>
    /// 类名：SystemParameterSetting
    /// <para>Description：系统参数设置管理类</para>
    /// <para>Create Time：2017-12-27 09:09:29</para>
    /// </summary>
    public class SystemParameterSetting
    {
        #region 变量

        /// <summary>
        /// 系统参数集合
        /// </summary>
        static Dictionary<string, string> dicSystemParameter = null;

        /// <summary>
        /// 打印方式
        /// <para>0为弹出打印预览窗口</para>
        /// <para>1为直接打印，不弹窗</para>
        /// <para>2为小票打印</para>
        /// </summary>
        public static string i_print_type = "6e46f2afb652bf21f4a79dfb60a7fcdc";

        /// <summary>
        /// 结账打印票据
        /// <para>0为不用打印</para>
        /// <para>1为打印</para>
        /// </summary>
        public static string i_automatic_receipt_printing = "8f862a18f5a49ccb0170d0f208fca184";

        /// <summary>
        /// 议价收银提示
        /// <para>1为收银时提示议价（改变应收样式）</para>
        /// </summary>
        public static string NOTICECONSFZCASHIERPRICE = "NOTICECONSFZCASHIERPRICE";

        /// <summary>
        /// 收银显示红包（代金券）明细金额
        /// </summary>
        public static string i_cashier_show_red_pack_detail = "i_cashier_show_red_pack_detail";

        /// <summary>
        /// 默认打印机
        /// </summary>
        public static string v_default_printer = "c4ca4238a0b923820dcc509a6f75849b";

        /// <summary>
        /// 打印份数
        /// </summary>
        public static string i_print_copies = "c81e728d9d4c2f636f067f89cc14862c";

        /// <summary>
        /// 账单页脚
        /// </summary>
        public static string v_bills_footnote = "40f33e6d54ba7ecbfa598074ba154de1";

        /// <summary>
        /// 商品打印极光IP
        /// </summary>
        public static string i_goods_ip_print = "c5f0a2e9521d7fc75137a8d3e8c6cd22";

        /// <summary>
        /// 商品打印极光默认IP
        /// </summary>
        public static string v_ip_address = "22893f6ecd3d83f066f2c880692da82e";

        /// <summary>
        /// 是否开启台球联动模式。
        /// <para>0表示不开启</para>
        /// <para>1表示开启</para>
        /// </summary>
        public static string i_enable_linkage_mode = "a00f869705607048a711e4f18f31fafc";

        /// <summary>
        /// 营销时段开始时间
        /// </summary>
        public static string t_marketing_start = "6f9a83ad56b51f0ecd98f9fd2f7c7d3b";

        /// <summary>
        /// 营销时段结束时间
        /// </summary>
        public static string t_marketing_end = "bc68fd6227556f8e140c5e698353db40";

        /// <summary>
        /// 每日清除计时计费调度时间
        /// </summary>
        public static string t_clear_scheduling_time = "e1827a61f6a6518c538be622db367430";

        /// <summary>
        /// 锁屏界面密码
        /// </summary>
        public static string i_lock_screen_pwd = "0cbcd99fb6ce5e05d48ae8c518206808";

        /// <summary>
        /// 是否启用出现提示弹窗框自动关闭
        /// <para>0为禁用</para>
        /// <para>1为启用</para>
        /// </summary>
        public static string i_auto_close_prompt_dialog_box = "8dafec24b0034b9312d7e3c99d9b0ffe";

        /// <summary>
        /// 是否启用支付平台设置
        /// <para>0为禁用</para>
        /// <para>1为启用</para>
        /// </summary>
        public static string i_enabled_payment_platform_setting = "42971bcdec56fa052be96cf46bd2ac7b";

        /// <summary>
        /// 是否启用扫码付功能
        /// <para>0为禁用</para>
        /// <para>1为启用</para>
        /// </summary>
        public static string i_enabled_payment_platform_paycode = "80b65c1009d50f194ae1452422b4d472";

        /// <summary>
        /// 支付平台Key值
        /// </summary>
        public static string v_payment_platform_paykey = "aafdedf97b2f3e4209605fab28d99c70";

        /// <summary>
        /// 显示修改收钱吧扫码付码(管理员独有)
        /// <para>0为隐藏</para>
        /// <para>1为显示</para>
        /// </summary>
        public static string i_payment_modify_sqb_paycode = "febcb17de64c72d35c924773f07311be";

        /// <summary>
        /// 系统账号是否会过期提示
        /// <para>0为不提前提示</para>
        /// <para>1为提前3天提示过期</para>
        /// </summary>
        public static string i_expired_reminder = "dff73e0f9e930a4cc96fdd2648f61396";

        /// <summary>
        /// 系统账号有效期(此密钥由系统自动设置维护)
        /// </summary>
        public static string i_expired_time = "cef98a6f6f5bca24d27ce91a99fc488f";

        /// <summary>
        /// 是否屏蔽收银端插件
        /// <para>0为不启用屏蔽</para>
        /// <para>1为启用屏蔽</para>
        /// </summary>
        public static string i_shield_cashier_plugin = "8074090bdbcb52e53bed949b91230c6f";

        /// <summary>
        /// 是否启用数据库目录大小检测
        /// <para>0为不启用</para>
        /// <para>1为启用</para>
        /// </summary>
        public static string i_enable_dbpath_check = "8386e1d1e62fa06087ed1933274af6e1";

        /// <summary>
        /// 是否启用系统文件大小检测
        /// <para>0为不启用</para>
        /// <para>1为启用</para>
        /// </summary>
        public static string i_enable_systempath_check = "5d176065fcb4a058eec64294e22d38f0";

        /// <summary>
        /// 是否启动应用程序目录大小检测
        /// <para>0为不启用</para>
        /// <para>1为启用</para>
        /// </summary>
        public static string i_enable_apppath_check = "ebb7e8b7c1c9f6b6391eef2c02074f26";

        /// <summary>
        /// 数据库目录大小
        /// </summary>
        public static string i_dbpath_size = "1e39e6ec8b9293cb419636e90e076433";

        /// <summary>
        /// 系统文件大小
        /// </summary>
        public static string i_systempath_size = "aa04f5ab92adfd96be62c2e760e3bc2d";

        /// <summary>
        /// 应用程序目录大小
        /// </summary>
        public static string i_apppath_size = "73c84977d2a99aff13a91b867e88d2e8";

        #endregion
        #region 获取某系统参数设置
        /// <summary>
        /// 获取某系统参数设置
        /// </summary>
        /// <param name="strKey">关键字</param>
        public static string GetSystemParameterSettingForKey(string strKey)
        {
            // Stays null when the key is found nowhere; that null is both the return value and the
            // placeholder cached further down.
            string shstrValue = null;
            // Any exception, including one from a dictionary still null after a failed reload,
            // ends in the empty outer catch, and the method then returns whatever shstrValue
            // holds, normally null.
            try
            {
                // Fast path: a key already in the cache is returned without a database call, even
                // when its cached value is null. Example: a first call for an unknown key stores
                // null below, so a second call for it returns null here without reloading.
                if (dicSystemParameter != null && dicSystemParameter.Count > 0 && dicSystemParameter.ContainsKey(strKey))
                {
                    shstrValue = dicSystemParameter[strKey];
                    return shstrValue;
                }

                //dicSystemParameter为缓存
                UpdateSystemParameterSettingFromDatabase();

                // Second look after the reload, which replaced the whole dictionary with the rows
                // visible to this site; a key present now is returned and stays cached for later
                // calls.
                if (dicSystemParameter != null && dicSystemParameter.Count > 0 && dicSystemParameter.ContainsKey(strKey))
                {
                    shstrValue = dicSystemParameter[strKey];
                    return shstrValue;
                }
                // Reached only when the key is still absent after the reload.
                if (shstrValue == null)
                {
                    try
                    {
                        // If the reload left dicSystemParameter null, this throws and the inner
                        // catch swallows it, so nothing is cached and the next call for the key
                        // reloads again.
                        if (!dicSystemParameter.ContainsKey(strKey))
                        {
                            // Caches null for the missing key so repeated lookups stop reaching
                            // the database; the placeholder disappears when
                            // UpdateSystemParameterSettingFromDatabase rebuilds the dictionary, or
                            // is overwritten by either setter.
                            dicSystemParameter.Add(strKey, null);
                        }
                    }
                    catch { }

                }

            }
            catch { }
            // Null means the key has no row, its stored value is null, or the lookup failed;
            // callers must handle all three the same way.
            return shstrValue;
        }
        #endregion
        #region 设置某系统参数设置
        /// <summary>
        /// 设置某系统参数设置
        /// </summary>
        public static bool SetSystemParameterSettingForKey(string strKey, string strValue)
        {
            // Becomes true once a row with the key is found and stays false when none matches,
            // since this method never inserts a row.
            bool flag = false;

            //获取当前客户端的站点编号
            string strSiteNo = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());

            // Rows for this client's site and the shared rows are searched.
            List<GarviTro.sys_basic_parameter> jccsListModel = GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsGetModelList(strSiteNo);
            // A null or empty list leaves flag false and the cache untouched; nothing here sits
            // inside a try, so exceptions from the site lookup or the manager reach the caller.
            if (jccsListModel != null && jccsListModel.Count > 0)
            {

                foreach (GarviTro.sys_basic_parameter dt in jccsListModel)
                {
                    // The key comparison is ordinal and case-sensitive, and only the first
                    // matching row in list order is changed because of the break below.
                    if (dt.v_key == strKey)
                    {
                        //更新
                        dt.v_value = strValue;

                        // The cache follows the database only when jccsUpdate reports success, so
                        // a failed update leaves the old cached value in place.
                        if (GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsUpdate(dt))
                        {
                            // The dictionary is created here when no earlier load built it.
                            if (dicSystemParameter == null)
                            {
                                dicSystemParameter = new Dictionary<string, string>();
                            }
                            // Adds or overwrites, so a null placeholder left by the getter is
                            // replaced by the new value.
                            if (!dicSystemParameter.ContainsKey(strKey))
                            {
                                dicSystemParameter.Add(strKey, strValue);
                            }
                            else
                            {
                                dicSystemParameter[strKey] = strValue;
                            }
                        }
                        // Set after the update attempt whatever jccsUpdate returned, so true here
                        // means a matching row was found.
                        flag = true;
                        break;
                    }
                }
            }

            // False means no row with this key exists for this site or among the shared rows.
            return flag;
        }
        #endregion
        #region 更新内存中系统参数设置

        /// <summary>
        /// 更新内存中系统参数设置
        /// </summary>
        public static void UpdateSystemParameterSettingFromDatabase()
        {
            // Any failure in the load is swallowed and leaves the previous dictionary unchanged,
            // because nothing is assigned until ToDictionary has finished.
            try
            {
                //获取当前Site_no
                string strSiteNo = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());

                // The list holds this site's rows together with the shared rows, so one key may
                // appear more than once.
                List<GarviTro.sys_basic_parameter> jccsListModel = GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsGetModelList(strSiteNo);
                // On a null or empty list the old dictionary is kept as it is, including any null
                // placeholders.
                if (jccsListModel != null && jccsListModel.Count > 0)
                {
                    //解决offLine版本体验版系统参数设置
                    jccsListModel = jccsListModel.GroupBy(m => m.v_key).Select(m => m.FirstOrDefault()).ToList();
                    // After the GroupBy above, each key keeps only its first row, since GroupBy
                    // keeps the order of first appearance; whether a site row or a shared row wins
                    // depends on the order jccsGetModelList returns. Example: rows (A, site, "1")
                    // then (A, shared, "0") give A = "1".
                    if (jccsListModel != null)
                    {
                        // Rows with a null or empty key are dropped; a null key would make
                        // ToDictionary throw and lose the whole reload.
                        jccsListModel = jccsListModel.Where(m => !string.IsNullOrEmpty(m.v_key)).ToList();
                    }
                    if (jccsListModel != null)
                    {
                        // Replaces the dictionary rather than merging, so cached values without a
                        // backing row, such as null placeholders, are discarded.
                        dicSystemParameter = jccsListModel.ToDictionary(m => m.v_key, m => m.v_value);
                    }
                }
            }
            catch { }
        }

        #endregion
        #region 初始化所有系统参数设置
        /// <summary>
        /// 初始化所有系统参数设置
        /// </summary>
        public static void InitAllSystemParameterSettingToDatabase()
        {
            //初始化打印机参数及其他系统参数
            InitOtherSystemParameterSettingToDatabase();
            //更新内存中系统参数设置
            UpdateSystemParameterSettingFromDatabase();
            //初始化文件目录检查系统参数
            InitFilePathSystemParameterSetting();
        }
        #endregion
        #region 初始化营销时段系统参数
        /// <summary>
        /// 初始化营销时段系统参数
        /// </summary>
        public static void InitMarketingParameterSettingToDatabase()
        {
            // Runs the same start and end seeding that InitOtherSystemParameterSettingToDatabase
            // also performs, so it can be called alone to refresh the marketing times in
            // PublicVariables.
            InitMarketingTimeToDatabase();
        }

        /// <summary>
        /// 初始化营销开始时间和结束时间，并写入当前营销时段
        /// </summary>
        private static void InitMarketingTimeToDatabase()
        {
            #region 营销开始时间
            // Existence is checked by key alone, so a row under any v_mac counts and no per-site
            // copy is created.
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKey(t_marketing_start))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = t_marketing_start;
                // The default start is midnight; times are kept as text in hours:minutes form.
                Model.v_value = "00:00";
                Model.v_mac = "";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
                // PublicVariables is set from the default just written, without reading the row
                // back.
                StaticVariables.PublicVariables.CurrentMarketingTimeStart = Model.v_value;
            }
            else
            {
                // jccsGetModel looks up by key only; when several rows share the key, which one
                // comes back depends on that manager.
                GarviTro.sys_basic_parameter Model_marketing_start = (GarviTro.sys_basic_parameter)GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsGetModel(t_marketing_start);
                // If no row comes back, PublicVariables keeps whatever it held before.
                if (Model_marketing_start != null)
                {
                    //开始时间为空则设置默认值
                    if (string.IsNullOrEmpty(Model_marketing_start.v_value))
                    {
                        Model_marketing_start.v_value = "00:00";
                        // An empty stored start is repaired in the database as well as in memory,
                        // so later loads also see 00:00.
                        GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsUpdate(Model_marketing_start);
                    }
                    StaticVariables.PublicVariables.CurrentMarketingTimeStart = Model_marketing_start.v_value;
                }
            }
            #endregion
            #region 营销结束时间
            // The end time goes through the same three cases as the start, with 12:00 as its
            // default.
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKey(t_marketing_end))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = t_marketing_end;
                Model.v_value = "12:00";
                Model.v_mac = "";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
                StaticVariables.PublicVariables.CurrentMarketingTimeEnd = Model.v_value;
            }
            else
            {
                GarviTro.sys_basic_parameter Model_marketing_end = (GarviTro.sys_basic_parameter)GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsGetModel(t_marketing_end);
                if (Model_marketing_end != null)
                {
                    //结束时间为空则设置默认值
                    if (string.IsNullOrEmpty(Model_marketing_end.v_value))
                    {
                        Model_marketing_end.v_value = "12:00";
                        GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsUpdate(Model_marketing_end);
                    }
                    // Start and end are copied independently; nothing here compares the two.
                    StaticVariables.PublicVariables.CurrentMarketingTimeEnd = Model_marketing_end.v_value;
                }
            }
            #endregion
        }
        #endregion
        #region 初始化打印机参数及其他系统参数
        /// <summary>
        /// 初始化打印机参数及其他系统参数
        /// </summary>
        private static void InitOtherSystemParameterSettingToDatabase()
        {
            //获取当前站点编号
            string strSiteNo = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());

            #region 结账打印票据
            // Per-site row: the check uses both key and site number, so each site gets its own
            // copy the first time this runs there. Example: machines of two sites leave two rows
            // for this key, one per site number in v_mac.
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKeyAndMac(i_automatic_receipt_printing, strSiteNo))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = i_automatic_receipt_printing;
                // Receipts print at checkout by default.
                Model.v_value = "1";
                Model.v_mac = strSiteNo;
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }
            #endregion
            #region 结账打印类型
            // The print type row is inserted with an empty value, so reads of it return an empty
            // string until it is set.
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKeyAndMac(i_print_type, strSiteNo))
            {
                GarviTro.sys_basic_parameter ModelType = new GarviTro.sys_basic_parameter();
                ModelType.v_key = i_print_type;
                ModelType.v_value = "";
                ModelType.v_mac = strSiteNo;
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(ModelType);
            }
            #endregion
            #region 默认打印机
            // The default printer, copy count, footnote, IP switch and IP address below follow the
            // same per-site pattern; only missing rows are added, and existing values are never
            // changed.
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKeyAndMac(v_default_printer, strSiteNo))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = v_default_printer;
                Model.v_value = "";
                Model.v_mac = strSiteNo;
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }
            #endregion
            #region 打印份数
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKeyAndMac(i_print_copies, strSiteNo))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = i_print_copies;
                // One copy by default.
                Model.v_value = "1";
                Model.v_mac = strSiteNo;
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }
            #endregion
            #region 账单页脚
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKeyAndMac(v_bills_footnote, strSiteNo))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = v_bills_footnote;
                Model.v_value = "";
                Model.v_mac = strSiteNo;
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }
            #endregion
            #region 商品打印IP开关
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKeyAndMac(i_goods_ip_print, strSiteNo))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = i_goods_ip_print;
                // IP printing of goods starts switched off.
                Model.v_value = "0";
                Model.v_mac = strSiteNo;
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }
            #endregion
            #region 商品打印极光IP
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKeyAndMac(v_ip_address, strSiteNo))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = v_ip_address;
                Model.v_value = "";
                Model.v_mac = strSiteNo;
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }
            #endregion
            #region 台球联动模式启用
            // From here on the checks use the key alone and write shared rows with an empty v_mac,
            // so one value serves every site.
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKey(i_enable_linkage_mode))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = i_enable_linkage_mode;
                Model.v_value = "0";
                Model.v_mac = "";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }
            #endregion
            #region 营销开始时间
            // Same marketing seeding as InitMarketingTimeToDatabase; running both still leaves one
            // row per key, because the second pass finds the row already present and only copies
            // its value.
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKey(t_marketing_start))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = t_marketing_start;
                Model.v_value = "00:00";
                Model.v_mac = "";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
                StaticVariables.PublicVariables.CurrentMarketingTimeStart = Model.v_value;
            }
            else
            {
                GarviTro.sys_basic_parameter Model_marketing_start = (GarviTro.sys_basic_parameter)GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsGetModel(t_marketing_start);
                if (Model_marketing_start != null)
                {
                    if (string.IsNullOrEmpty(Model_marketing_start.v_value))
                    {
                        Model_marketing_start.v_value = "00:00";
                        GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsUpdate(Model_marketing_start);
                    }
                    StaticVariables.PublicVariables.CurrentMarketingTimeStart = Model_marketing_start.v_value;
                }
            }
            #endregion
            #region 营销结束时间
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKey(t_marketing_end))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = t_marketing_end;
                Model.v_value = "12:00";
                Model.v_mac = "";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
                StaticVariables.PublicVariables.CurrentMarketingTimeEnd = Model.v_value;
            }
            else
            {
                GarviTro.sys_basic_parameter Model_marketing_end = (GarviTro.sys_basic_parameter)GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsGetModel(t_marketing_end);
                if (Model_marketing_end != null)
                {
                    if (string.IsNullOrEmpty(Model_marketing_end.v_value))
                    {
                        Model_marketing_end.v_value = "12:00";
                        GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsUpdate(Model_marketing_end);
                    }
                    StaticVariables.PublicVariables.CurrentMarketingTimeEnd = Model_marketing_end.v_value;
                }
            }
            #endregion
            #region 每日清除计时计费调度时间
            // The clearing time is seeded and repaired like the marketing times, but nothing is
            // copied into PublicVariables.
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKey(t_clear_scheduling_time))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = t_clear_scheduling_time;
                Model.v_value = "12:00";
                Model.v_mac = "";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }
            else
            {
                GarviTro.sys_basic_parameter ModelClearTime = (GarviTro.sys_basic_parameter)GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsGetModel(t_clear_scheduling_time);
                // Both conditions must hold, so a row that already has a value is left alone.
                if (ModelClearTime != null && string.IsNullOrEmpty(ModelClearTime.v_value))
                {
                    ModelClearTime.v_value = "12:00";
                    GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsUpdate(ModelClearTime);
                }
            }
            #endregion
            #region 启用出现提示窗口自动关闭
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKey(i_auto_close_prompt_dialog_box))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = i_auto_close_prompt_dialog_box;
                // Prompt dialogs do not close on their own by default.
                Model.v_value = "0";
                Model.v_mac = "";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }
            #endregion
            #region 锁屏界面密码
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKey(i_lock_screen_pwd))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = i_lock_screen_pwd;
                // The lock screen password row starts empty.
                Model.v_value = "";
                Model.v_mac = "";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }
            #endregion
            #region 启用支付平台设置
            // Unlike the shared keys above, this one checks for a row whose v_mac is exactly
            // empty, so site-bound rows do not satisfy it and lead into the move below.
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKeyAndMac(i_enabled_payment_platform_setting, ""))
            {
                // The value used when no earlier row exists.
                string strEnabledValue = "0";

                //移除按站点保存的旧记录，并沿用其值
                List<GarviTro.sys_basic_parameter> listPaymentSetting = GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsKeyGetModelList(i_enabled_payment_platform_setting);
                if (listPaymentSetting != null && listPaymentSetting.Count > 0)
                {
                    foreach (GarviTro.sys_basic_parameter item in listPaymentSetting)
                    {
                        // Each row overwrites strEnabledValue, so the last row in list order
                        // supplies the value. Example: rows valued 1 then 0 give a shared row of
                        // 0.
                        strEnabledValue = item.v_value;
                        // Each earlier row is deleted by its pk before the single shared row is
                        // added.
                        GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsDelete(item.pk);
                    }
                }

                // The new shared row satisfies the check above, so later runs skip this whole
                // block.
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = i_enabled_payment_platform_setting;
                Model.v_value = strEnabledValue;
                Model.v_mac = "";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }

            //扫码付功能
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKeyAndMac(i_enabled_payment_platform_paycode, ""))
            {
                // The pay-code switch row starts empty rather than 0.
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = i_enabled_payment_platform_paycode;
                Model.v_value = "";
                Model.v_mac = "";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }

            //判断是否含有支付平台Key
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKeyAndMac(v_payment_platform_paykey, ""))
            {
                // The platform key row starts empty until it is set.
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = v_payment_platform_paykey;
                Model.v_value = "";
                Model.v_mac = "";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }
            #endregion
        }
        #endregion
        #region 初始化文件目录检查系统参数
        /// <summary>
        /// 初始化文件目录检查系统参数
        /// </summary>
        private static void InitFilePathSystemParameterSetting()
        {
            #region 是否启用数据库目录大小检测
            // Each file-path row is shared and only added when missing. These rows are seeded
            // after the cache reload in InitAllSystemParameterSettingToDatabase, so on a fresh
            // database the first read of one misses the cache and triggers another reload.
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKey(i_enable_dbpath_check))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = i_enable_dbpath_check;
                // The database directory, system file and application directory checks all start
                // disabled.
                Model.v_value = "0";
                Model.v_mac = "";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }
            #endregion
            #region 是否启动系统文件大小检测
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKey(i_enable_systempath_check))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = i_enable_systempath_check;
                Model.v_value = "0";
                Model.v_mac = "";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }
            #endregion
            #region 是否启用应用程序目录大小检测
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKey(i_enable_apppath_check))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = i_enable_apppath_check;
                Model.v_value = "0";
                Model.v_mac = "";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }
            #endregion
            #region 数据库目录大小
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKey(i_dbpath_size))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = i_dbpath_size;
                // The recorded sizes all start at 0; no unit is set here.
                Model.v_value = "0";
                Model.v_mac = "";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }
            #endregion
            #region 系统文件大小
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKey(i_systempath_size))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = i_systempath_size;
                Model.v_value = "0";
                Model.v_mac = "";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }
            #endregion
            #region 应用程序目录大小
            if (!GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsIsExistDataByKey(i_apppath_size))
            {
                GarviTro.sys_basic_parameter Model = new GarviTro.sys_basic_parameter();
                Model.v_key = i_apppath_size;
                Model.v_value = "0";
                Model.v_mac = "";
                GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }
            #endregion
        }
        #endregion

        #region 设置系统其他信息
        /// <summary>
        /// 设置系统其他信息
        /// </summary>
        public static bool SetSysParamSettingForKey(string strKey, string strValue, string macAddr = "")
        {
            // Ends up as whatever the database update or add returned.
            var flag = false;
            string strSiteNo = "";
            // macAddr is stored as given in v_mac and is not mapped to a site number; the default
            // empty string makes the row shared.
            if (!string.IsNullOrEmpty(macAddr))
            {
                strSiteNo = macAddr;
            }
            // The cache is created here when no load has run yet, so the entry added below may be
            // its only one.
            if (dicSystemParameter == null)
            {
                dicSystemParameter = new Dictionary<string, string>();
            }
            // The row is found by key alone, so with several rows for the key only the one
            // jccsGetModel returns is changed.
            GarviTro.sys_basic_parameter Model = (GarviTro.sys_basic_parameter)GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsGetModel(strKey);
            if (Model != null)
            {
                Model.v_key = strKey;
                Model.v_value = strValue;
                // v_mac is rewritten too, so an update with the default empty macAddr turns an
                // existing per-site row into a shared one.
                Model.v_mac = strSiteNo;
                flag = GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsUpdate(Model);
            }
            else
            {
                // When no row exists a new one is inserted, whereas
                // SetSystemParameterSettingForKey only updates existing rows.
                Model = new GarviTro.sys_basic_parameter();
                Model.v_key = strKey;
                Model.v_value = strValue;
                Model.v_mac = strSiteNo;
                flag = GarviTro.BLL.SystemManagement.SystemParameterSettingManager.Instance.jccsAdd(Model);
            }

            //全局通用记录本机mac对应的参数
            if (!dicSystemParameter.ContainsKey(strKey))
            {
                // The cache is written whether or not the database call succeeded, so it may hold
                // a value the database does not.
                dicSystemParameter.Add(strKey, strValue);
            }
            else
            {
                dicSystemParameter[strKey] = strValue;
            }

            // True only when jccsUpdate or jccsAdd reported success.
            return flag;
        }
        #endregion
    }
}
