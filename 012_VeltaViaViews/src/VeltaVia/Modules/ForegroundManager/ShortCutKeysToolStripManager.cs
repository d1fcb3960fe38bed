/*
 * Keeps three process-wide maps from toolbar function code to bound shortcut text, one for each of
 * three toolbar groups (type 0, 1 and 2 in the lookup methods). It also keeps three fixed maps
 * from code to display label. loadToolStripShortCutKeys reads the embedded shortcut XML, matches
 * each entry against the stored shortcut rows, inserts any row that is missing, and copies the
 * stored shortcut into the map chosen by the module name. It then fills the label maps. The
 * remaining methods only read or write rows: they add a shortcut to a caption, turn a WPF key
 * event into key text, resolve shortcut text back to a code, and test a binding. Until a load has
 * finished, the maps stay empty, so captions come back unchanged and shortcut resolution returns
 * null.
 */
using System;
using System.Linq;
using System.Xml;
using System.Windows.Input;
using System.Collections.Generic;

using VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting;
using QuaviNex.Common;
using GarviTro;
using GarviTro.BLL;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Modules.ForegroundManager
{
    /// <summary>
    /// 工具栏快捷键管理
    /// </summary>
    public class ShortCutKeysToolStripManager
    {

        static bool isSonCTRL = false;

        /// <summary>
        /// 主页快捷键字典
        /// </summary>
        public static Dictionary<string, string> frontKeyDic = new Dictionary<string, string>();
        /// <summary>
        /// 预定快捷键字典
        /// </summary>
        public static Dictionary<string, string> orderKeyDic = new Dictionary<string, string>();
        /// <summary>
        /// 出入场快捷键字典
        /// </summary>
        public static Dictionary<string, string> billKeyDic = new Dictionary<string, string>();


        /// <summary>
        /// Fixed maps from function code to label for the B, C and D codes, filled only by
        /// loeadKeyInfoDic. responseShortcutKey returns a code only if it appears in the matching
        /// map here, so a shortcut bound to a code missing from these maps is never resolved.
        /// </summary>
        public static Dictionary<string, string> frontKeyInfoDic = new Dictionary<string, string>();
        public static Dictionary<string, string> orderKeyInfoDic = new Dictionary<string, string>();
        public static Dictionary<string, string> billKeyInfoDic = new Dictionary<string, string>();

        #region 获取当前功能对应的快捷键按钮Name属性值

        /// <summary>
        /// 获取当前功能对应的快捷键按钮Name属性值
        /// </summary>
        /// <param name="strToolStripButtonName">按钮Name属性值</param>
        /// <returns>快捷键</returns>
        public static String getToolStripShortCutKeysByToolStripButtonName(String strToolStripButtonName)
        {
            // Returns an empty string for every button name. dicWritingToDatabase stores this as
            // the shortcut of each row it creates, so those rows start with no key bound.
            String strKeys = "";
            return strKeys;
        }

        #endregion

        #region 加载自定义快捷键

        /// <summary>
        /// 加载自定义快捷键
        /// </summary>
        public static void loadToolStripShortCutKeys()
        {
            // Collects one TableCustomKey per top-level XML element. It is set to null on any
            // exception, so the method returns before touching the shared maps.
            List<TableCustomKey> list = new List<TableCustomKey>();
            try
            {
                //获取快捷键
                XmlDocument doc = new XmlDocument();
                // The XML comes from an embedded resource string, so the set of modules and
                // functions is fixed at build time; the database supplies only the shortcut text
                // for each code.
                doc.LoadXml(Properties.Resources.ShortcutKey);
                // Each selected element is one toolbar module. Its v_Key attribute is the module
                // name that is later compared with the exact toolbar strings below, and its
                // children are the individual functions.
                XmlNodeList nodes = doc.SelectNodes("ShortcutKey/元素");
                //查询数据库的出厂快捷键
                List<base_shortcut_key_set> list_Select = GarviTro.BLL.BaseDataManagement.ShortCutKeyManager.Instance.GetShortcutKeySetModelList();
                foreach (XmlNode item in nodes)
                {
                    // If the v_Key attribute is missing, the indexer returns null and the .Value
                    // access throws. That exception lands in the catch and abandons the whole
                    // load.
                    string name = item.Attributes["v_Key"].Value;
                    TableCustomKey tableCustomKey = new TableCustomKey();
                    tableCustomKey.ModuleName = name;
                    tableCustomKey.CustomKeyList = new List<CustomKeySetting>();

                    //获取菜单栏的自定义键值
                    XmlNodeList childNodes = item.ChildNodes;
                    foreach (XmlNode childItem in childNodes)
                    {
                        string sonName = childItem.Attributes["v_Key"].Value;
                        CustomKeySetting customKeySetting = new CustomKeySetting();
                        // The child's Name attribute is the function code (v_gnmk_no) that keys
                        // the shared maps; v_Key only becomes the label.
                        string strMenuName = childItem.Attributes["Name"].Value;
                        customKeySetting.Name = sonName;
                        // FirstOrDefault takes the first stored row with this code. If several
                        // rows share a code, the others are ignored.
                        base_shortcut_key_set model = list_Select.FirstOrDefault(e => e.v_gnmk_no == strMenuName);
                        // A function listed in the XML but absent from the database gets a new row
                        // with an empty shortcut. The row is stamped with the current user and
                        // with the site number resolved from this machine's MAC address.
                        if (model == null)
                        {
                            model = new base_shortcut_key_set();
                            model.i_operater_pk = PublicVariables.CurrentUser.pk;
                            model.v_operater = PublicVariables.CurrentUser.v_name;
                            model.v_mac_address = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
                            model.v_kjj = "";
                            model.v_name = customKeySetting.Name;
                            model.v_gnmk_no = strMenuName;
                            GarviTro.BLL.BaseDataManagement.ShortCutKeyManager.Instance.AddShortcutKeySet(model);
                            // Adding the new row to the in-memory list means a later child with
                            // the same code finds it and does not insert a second row.
                            list_Select.Add(model);
                        }
                        customKeySetting.Data = model;
                        // The shortcut text is copied from the row, so a newly created row
                        // contributes an empty string and the function shows no shortcut.
                        customKeySetting.strKJJ = model.v_kjj;
                        tableCustomKey.CustomKeyList.Add(customKeySetting);
                    }
                    list.Add(tableCustomKey);
                }
            }
            catch
            {
                // Rows inserted before the exception stay in the database. Only the in-memory maps
                // are left untouched, and loeadKeyInfoDic is not called on this path.
                list = null;
            }
            // An XML with no matching elements also returns early, leaving every map as it was.
            if (list == null || list.Count == 0)
            {
                return;
            }


            foreach (TableCustomKey tableCustomKeyitem in list)
            {
                // Module names must match exactly, including the inner spaces. Any other module
                // name is skipped, so its functions reach no map.
                if(tableCustomKeyitem.ModuleName == "Toolbar1- 业 务 操 作")
                {
                    foreach (CustomKeySetting item in tableCustomKeyitem.CustomKeyList)
                    {
                        // This is an upsert: existing codes take the latest stored shortcut and
                        // new codes are added. Codes no longer in the XML keep their old entry
                        // because nothing is removed, so calling the load again refreshes values
                        // without a duplicate-key exception.
                        if (frontKeyDic.ContainsKey(item.Data.v_gnmk_no))
                        {
                            if (frontKeyDic[item.Data.v_gnmk_no] != item.Data.v_kjj)
                            {
                                frontKeyDic[item.Data.v_gnmk_no] = item.Data.v_kjj;
                            }
                        }
                        else
                        {
                            frontKeyDic.Add(item.Data.v_gnmk_no, item.Data.v_kjj);
                        }
                    }
                }
                else if (tableCustomKeyitem.ModuleName == "Toolbar2- 临时出入场")
                {
                    // The second module fills orderKeyDic, which the type 1 lookups read.
                    foreach (CustomKeySetting item in tableCustomKeyitem.CustomKeyList)
                    {
                        if (orderKeyDic.ContainsKey(item.Data.v_gnmk_no))
                        {
                            if (orderKeyDic[item.Data.v_gnmk_no] != item.Data.v_kjj)
                            {
                                orderKeyDic[item.Data.v_gnmk_no] = item.Data.v_kjj;
                            }
                        }
                        else
                        {
                            orderKeyDic.Add(item.Data.v_gnmk_no, item.Data.v_kjj);
                        }
                    }
                }
                else if (tableCustomKeyitem.ModuleName == "Toolbar3- 业 务 操 作")
                {
                    // The third module fills billKeyDic, which the type 2 lookups and
                    // PressToolStripButtonKey read.
                    foreach (CustomKeySetting item in tableCustomKeyitem.CustomKeyList)
                    {
                        if (billKeyDic.ContainsKey(item.Data.v_gnmk_no))
                        {
                            if (billKeyDic[item.Data.v_gnmk_no] != item.Data.v_kjj)
                            {
                                billKeyDic[item.Data.v_gnmk_no] = item.Data.v_kjj;
                            }
                        }
                        else
                        {
                            billKeyDic.Add(item.Data.v_gnmk_no, item.Data.v_kjj);
                        }
                    }
                }
            }

            // The label maps are filled only after a successful parse, so responseShortcutKey
            // resolves no codes until a load has completed.
            loeadKeyInfoDic();
        }

        /// <summary>
        /// Adds fixed labels for codes B1 to B24, C1 to C12 and D1 to D11. Each add is guarded by
        /// ContainsKey, so repeated calls never throw and never overwrite a label that is already
        /// present.
        /// </summary>
        public static void loeadKeyInfoDic()
        {
            if (!frontKeyInfoDic.ContainsKey("B1"))
            {
                frontKeyInfoDic.Add("B1", "到期提醒");
            }
            if (!frontKeyInfoDic.ContainsKey("B2"))
            {
                frontKeyInfoDic.Add("B2", "会员身份验证");
            }
            if (!frontKeyInfoDic.ContainsKey("B3"))
            {
                frontKeyInfoDic.Add("B3", "交班");
            }
            if (!frontKeyInfoDic.ContainsKey("B4"))
            {
                frontKeyInfoDic.Add("B4", "领类型和充类型相同彩蛋");
            }
            if (!frontKeyInfoDic.ContainsKey("B5"))
            {
                frontKeyInfoDic.Add("B5", "数据库初始化");
            }
            if (!frontKeyInfoDic.ContainsKey("B6"))
            {
                frontKeyInfoDic.Add("B6", "入场补录");
            }
            if (!frontKeyInfoDic.ContainsKey("B7"))
            {
                frontKeyInfoDic.Add("B7", "会员购票");
            }
            if (!frontKeyInfoDic.ContainsKey("B8"))
            {
                frontKeyInfoDic.Add("B8", "账户冲账");
            }
            if (!frontKeyInfoDic.ContainsKey("B9"))
            {
                frontKeyInfoDic.Add("B9", "票重打");
            }
            if (!frontKeyInfoDic.ContainsKey("B10"))
            {
                frontKeyInfoDic.Add("B10", "领金额和充金额相同彩蛋");
            }
            if (!frontKeyInfoDic.ContainsKey("B11"))
            {
                frontKeyInfoDic.Add("B11", "演示");
            }
            if (!frontKeyInfoDic.ContainsKey("B12"))
            {
                frontKeyInfoDic.Add("B12", "预定");
            }
            if (!frontKeyInfoDic.ContainsKey("B13"))
            {
                frontKeyInfoDic.Add("B13", "会员服务");
            }
            if (!frontKeyInfoDic.ContainsKey("B14"))
            {
                frontKeyInfoDic.Add("B14", "红票");
            }
            if (!frontKeyInfoDic.ContainsKey("B15"))
            {
                frontKeyInfoDic.Add("B15", "销售退货");
            }
            if (!frontKeyInfoDic.ContainsKey("B16"))
            {
                frontKeyInfoDic.Add("B16", "业务查询");
            }
            if (!frontKeyInfoDic.ContainsKey("B17"))
            {
                frontKeyInfoDic.Add("B17", "临停续费");
            }
            if (!frontKeyInfoDic.ContainsKey("B18"))
            {
                frontKeyInfoDic.Add("B18", "建档开卡");
            }
            if (!frontKeyInfoDic.ContainsKey("B19"))
            {
                frontKeyInfoDic.Add("B19", "账户充值");
            }
            if (!frontKeyInfoDic.ContainsKey("B20"))
            {
                frontKeyInfoDic.Add("B20", "查验认证");
            }
            if (!frontKeyInfoDic.ContainsKey("B21"))
            {
                frontKeyInfoDic.Add("B21", "OBU启用");
            }
            if (!frontKeyInfoDic.ContainsKey("B22"))
            {
                frontKeyInfoDic.Add("B22", "OBU读写");
            }
            if (!frontKeyInfoDic.ContainsKey("B23"))
            {
                frontKeyInfoDic.Add("B23", "OBU注销");
            }
            if (!frontKeyInfoDic.ContainsKey("B24"))
            {
                frontKeyInfoDic.Add("B24", "OBU充值");
            }

            //出入场快捷键
            if (!orderKeyInfoDic.ContainsKey("C1"))
            {
                orderKeyInfoDic.Add("C1", "入场");
            }
            if (!orderKeyInfoDic.ContainsKey("C2"))
            {
                orderKeyInfoDic.Add("C2", "修改车牌");
            }
            if (!orderKeyInfoDic.ContainsKey("C3"))
            {
                orderKeyInfoDic.Add("C3", "出场");
            }
            if (!orderKeyInfoDic.ContainsKey("C4"))
            {
                orderKeyInfoDic.Add("C4", "相机截图");
            }
            if (!orderKeyInfoDic.ContainsKey("C5"))
            {
                orderKeyInfoDic.Add("C5", "注销卡");
            }
            if (!orderKeyInfoDic.ContainsKey("C6"))
            {
                orderKeyInfoDic.Add("C6", "记录查询");
            }
            if (!orderKeyInfoDic.ContainsKey("C7"))
            {
                orderKeyInfoDic.Add("C7", "黑名单");
            }
            if (!orderKeyInfoDic.ContainsKey("C8"))
            {
                orderKeyInfoDic.Add("C8", "时间修改");
            }
            if (!orderKeyInfoDic.ContainsKey("C9"))
            {
                orderKeyInfoDic.Add("C9", "车辆导入");
            }
            if (!orderKeyInfoDic.ContainsKey("C10"))
            {
                orderKeyInfoDic.Add("C10", "补录");
            }
            if (!orderKeyInfoDic.ContainsKey("C11"))
            {
                orderKeyInfoDic.Add("C11", "轨迹查询");
            }
            if (!orderKeyInfoDic.ContainsKey("C12"))
            {
                orderKeyInfoDic.Add("C12", "车辆调入");
            }

            //出入场验证码
            if (!billKeyInfoDic.ContainsKey("D1"))
            {
                billKeyInfoDic.Add("D1", "入口抬杆");
            }
            if (!billKeyInfoDic.ContainsKey("D2"))
            {
                billKeyInfoDic.Add("D2", "入口查询电子券");
            }
            if (!billKeyInfoDic.ContainsKey("D3"))
            {
                billKeyInfoDic.Add("D3", "入口打印过磅");
            }
            if (!billKeyInfoDic.ContainsKey("D4"))
            {
                billKeyInfoDic.Add("D4", "入口注销商家单");
            }
            if (!billKeyInfoDic.ContainsKey("D5"))
            {
                billKeyInfoDic.Add("D5", "入口注销员工单");
            }
            if (!billKeyInfoDic.ContainsKey("D6"))
            {
                billKeyInfoDic.Add("D6", "入口注销临时票");
            }
            if (!billKeyInfoDic.ContainsKey("D7"))
            {
                billKeyInfoDic.Add("D7", "入口注销预定单");
            }
            if (!billKeyInfoDic.ContainsKey("D8"))
            {
                billKeyInfoDic.Add("D8", "出口抬杆");
            }
            if (!billKeyInfoDic.ContainsKey("D9"))
            {
                billKeyInfoDic.Add("D9", "出口收费");
            }
            if (!billKeyInfoDic.ContainsKey("D10"))
            {
                billKeyInfoDic.Add("D10", "出口查询电子券");
            }
            if (!billKeyInfoDic.ContainsKey("D11"))
            {
                billKeyInfoDic.Add("D11", "出口打印过磅");
            }
        }

        #region Load方式

        /// <summary>
        /// Load方式
        /// </summary>
        public static void dicWritingToDatabase(Dictionary<String, String> dictionaryKey, List<base_shortcut_key_set> kjjszModelList)
        {
            // Writes one shortcut row per dictionary key unless kjjszModelList already holds a row
            // with the resulting code. Only the keys of dictionaryKey are used; its values are
            // never read.
            base_shortcut_key_set shortcut_key_setModel = null;
            base_shortcut_key_set shortcut_key_setByKeyWord = null;
            foreach (String strToolStripButtonName in dictionaryKey.Keys)
            {
                // A fresh model is built for each key, starting with the key itself as the code.
                // The switch then replaces the code and sets the label for known button names.
                shortcut_key_setModel = new base_shortcut_key_set();
                shortcut_key_setModel.v_gnmk_no = strToolStripButtonName;
                shortcut_key_setModel.i_operater_pk = PublicVariables.CurrentUser.pk;
                shortcut_key_setModel.v_operater = PublicVariables.CurrentUser.v_name;
                // The site number is looked up from the MAC address again on every iteration.
                shortcut_key_setModel.v_mac_address = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
                // This call yields an empty string, so each inserted row starts with no shortcut.
                shortcut_key_setModel.v_kjj = getToolStripShortCutKeysByToolStripButtonName(strToolStripButtonName);
                // Example: key ToolStripButton_HandOverClass becomes code B3 with its label. A key
                // not listed in the switch, such as B3 itself, keeps the key as its code and gets
                // no name.
                switch (strToolStripButtonName)
                {
                    case "ToolStripButton_Faceshow":
                        shortcut_key_setModel.v_name = "到期提醒";
                        shortcut_key_setModel.v_gnmk_no = "B1";
                        break;

                    case "ToolStripButton_IdentityConfirmation":
                        shortcut_key_setModel.v_name = "会员身份验证";
                        shortcut_key_setModel.v_gnmk_no = "B2";
                        break;

                    case "ToolStripButton_HandOverClass":
                        shortcut_key_setModel.v_name = "交班";
                        shortcut_key_setModel.v_gnmk_no = "B3";
                        break;

                    case "ToolStripButton_AcceptReceive":
                        shortcut_key_setModel.v_name = "领类型和充类型相同彩蛋";
                        shortcut_key_setModel.v_gnmk_no = "B4";
                        break;

                    case "ToolStripButton_DataInitialization":
                        shortcut_key_setModel.v_name = "数据库初始化";
                        shortcut_key_setModel.v_gnmk_no = "B5";
                        break;

                    case "ToolStripButton_IncomingRecord":
                        shortcut_key_setModel.v_name = "入场补录";
                        shortcut_key_setModel.v_gnmk_no = "B6";
                        break;

                    case "ToolStripButton_MemberShipBuyTicket":
                        shortcut_key_setModel.v_name = "会员购票";
                        shortcut_key_setModel.v_gnmk_no = "B7";
                        break;

                    case "ToolStripButton_MemberChongZhang":
                        shortcut_key_setModel.v_name = "账户冲账";
                        shortcut_key_setModel.v_gnmk_no = "B8";
                        break;

                    case "ToolStripButton_ticketReprinting":
                        shortcut_key_setModel.v_name = "票重打";
                        shortcut_key_setModel.v_gnmk_no = "B9";
                        break;

                    case "ToolStripButton_AcceptRechargeSum":
                        shortcut_key_setModel.v_name = "领金额和充金额相同彩蛋";
                        shortcut_key_setModel.v_gnmk_no = "B10";
                        break;

                    case "ToolStripButton_demonstration":
                        shortcut_key_setModel.v_name = "演示";
                        shortcut_key_setModel.v_gnmk_no = "B11";
                        break;

                    case "ToolStripButton_BookingSale":
                        shortcut_key_setModel.v_name = "预定";
                        shortcut_key_setModel.v_gnmk_no = "B12";
                        break;

                    case "ToolStripButton_MemberShipCardThreadedUsing":
                        shortcut_key_setModel.v_name = "会员服务";
                        shortcut_key_setModel.v_gnmk_no = "B13";
                        break;

                    case "ToolStripButton_RedTicketReceive":
                        shortcut_key_setModel.v_name = "红票";
                        shortcut_key_setModel.v_gnmk_no = "B14";
                        break;

                    case "ToolStripButton_SaleRefund":
                        shortcut_key_setModel.v_name = "销售退货";
                        shortcut_key_setModel.v_gnmk_no = "B15";
                        break;

                    case "ToolStripButton_BusinessQuery":
                        shortcut_key_setModel.v_name = "业务查询";
                        shortcut_key_setModel.v_gnmk_no = "B16";
                        break;

                    case "ToolStripButton_TemporaryStopFees":
                        shortcut_key_setModel.v_name = "临停续费";
                        shortcut_key_setModel.v_gnmk_no = "B17";
                        break;

                    case "ToolStripButton_CreditCardOpener":
                        shortcut_key_setModel.v_name = "建档开卡";
                        shortcut_key_setModel.v_gnmk_no = "B18";
                        break;

                    case "ToolStripButton_AccountTopUp":
                        shortcut_key_setModel.v_name = "账户充值";
                        shortcut_key_setModel.v_gnmk_no = "B19";
                        break;

                    case "ToolStripButton_HuiYuanYanZheng":
                        shortcut_key_setModel.v_name = "查验认证";
                        shortcut_key_setModel.v_gnmk_no = "B20";
                        break;

                    case "ToolStripButton_ObuQiYong":
                        shortcut_key_setModel.v_name = "OBU启用";
                        shortcut_key_setModel.v_gnmk_no = "B21";
                        break;

                    case "ToolStripButton_ObuDuXie":
                        shortcut_key_setModel.v_name = "OBU读写";
                        shortcut_key_setModel.v_gnmk_no = "B22";
                        break;

                    case "ToolStripButton_ObuZhuXiao":
                        shortcut_key_setModel.v_name = "OBU注销";
                        shortcut_key_setModel.v_gnmk_no = "B23";
                        break;

                    case "ToolStripButton_ObuChongZhi":
                        shortcut_key_setModel.v_name = "OBU充值";
                        shortcut_key_setModel.v_gnmk_no = "B24";
                        break;

                    // This button maps into the C range, to the same code that orderKeyInfoDic
                    // labels as C9.
                    case "ToolStripButton_CarDataUpload":
                        shortcut_key_setModel.v_name = "车辆导入";
                        shortcut_key_setModel.v_gnmk_no = "C9";
                        break;

                    default:
                        break;
                }
                // The existence check compares the mapped code, not the original key, so a button
                // name whose code is already stored is skipped. A null or empty list means every
                // key is inserted.
                if (kjjszModelList != null && kjjszModelList.Count > 0)
                {
                    shortcut_key_setByKeyWord = kjjszModelList.FirstOrDefault(e => e.v_gnmk_no == shortcut_key_setModel.v_gnmk_no);
                    if (shortcut_key_setByKeyWord != null)
                    {
                        continue;
                    }
                }
                GarviTro.BLL.BaseDataManagement.ShortCutKeyManager.Instance.AddShortcutKeySet(shortcut_key_setModel);
            }
        }

        #endregion

        /// <summary>
        /// 获取当前对应功能字典
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="Name">zh</param>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public static string loadShortCutKeysDic(string key,string Name,int type)
        {
            // The type selects the map: 0 for frontKeyDic, 1 for orderKeyDic and 2 for billKeyDic.
            // Any other type returns Name unchanged. Example: Name "Query", key "B16" and
            // frontKeyDic["B16"] = "F6" give "Query(F6)"; a missing or empty shortcut leaves Name
            // as it is.
            if (type == 0)
            {
                // An empty map means no load has filled it yet, so the caption is returned without
                // a shortcut.
                if (frontKeyDic == null || frontKeyDic.Count == 0)
                {
                    return Name;
                }
                if (frontKeyDic.ContainsKey(key))
                {
                    if (!String.IsNullOrEmpty(frontKeyDic[key]))
                    {
                        Name += "(" + frontKeyDic[key] + ")";
                    }
                }
            } else if (type == 1)
            {
                if (orderKeyDic == null || orderKeyDic.Count == 0)
                {
                    return Name;
                }
                if (orderKeyDic.ContainsKey(key))
                {
                    if (!String.IsNullOrEmpty(orderKeyDic[key]))
                    {
                        Name += "(" + orderKeyDic[key] + ")";
                    }
                }
            } else if (type == 2)
            {
                if (billKeyDic == null || billKeyDic.Count == 0)
                {
                    return Name;
                }
                if (billKeyDic.ContainsKey(key))
                {
                    if (!String.IsNullOrEmpty(billKeyDic[key]))
                    {
                        Name += "(" + billKeyDic[key] + ")";
                    }
                }
            }
            
            return Name;
        }

        #endregion

        #region Tunnel KeyEvent

        /// <summary>
        /// 处理全部工具栏按钮键盘事件
        /// </summary>
        /// <param name="e">e</param>
        /// <returns>按钮Name属性值</returns>
        public static String DealAllToolStripButtonKeysEvent(KeyEventArgs e)
        {
            String strToolStripButtonName = null;

            // Converts the WPF Key to its enum integer. In System.Windows.Input.Key, A is 44 and Z
            // is 69, so this range covers the letters and Enum.GetName yields "A" through "Z".
            int keyValue = Convert.ToInt32(e.Key);
            if (keyValue >= 44 && keyValue <= 69)
            {
                strToolStripButtonName = Enum.GetName(typeof(Key), keyValue);

            }
            else
            {
                // Other keys map to single punctuation strings. Decimal and OemPeriod both give
                // ".", and Divide and Oem102 both give "/". Digits, function keys and any key not
                // listed here leave the result null.
                switch (e.Key)
                {
                    case Key.Decimal:
                        strToolStripButtonName = ".";
                        break;

                    case Key.Subtract:
                        strToolStripButtonName = "-";
                        break;

                    case Key.Add:
                        strToolStripButtonName = "+";
                        break;

                    case Key.Oem102:
                        strToolStripButtonName = "/";
                        break;

                    case Key.Multiply:
                        strToolStripButtonName = "*";
                        break;

                    case Key.Divide:
                        strToolStripButtonName = "/";
                        break;

                    case Key.Oem4:
                        strToolStripButtonName = "[";
                        break;

                    case Key.Oem6:
                        strToolStripButtonName = "]";
                        break;

                    case Key.Oem1:
                        strToolStripButtonName = ";";
                        break;

                    case Key.Oem7:
                        strToolStripButtonName = "'";
                        break;

                    case Key.OemComma:
                        strToolStripButtonName = ",";
                        break;

                    case Key.OemPeriod:
                        strToolStripButtonName = ".";
                        break;

                    case Key.Oem5:
                        strToolStripButtonName = "\\";
                        break;

                    case Key.Oem3:
                        strToolStripButtonName = "`";
                        break;

                    default:
                        break;
                }
            }
            // Modifier state in e is never read, so Ctrl+A and A produce the same text.
            return strToolStripButtonName;
        }

        /// <summary>
        /// 处理全部工具栏按钮键盘事件
        /// </summary>
        /// <param name="strShortcutKey">快捷键</param>
        /// <param name="type">类型</param>
        /// <returns>按钮Name属性值</returns>
        public static String responseShortcutKey(String strShortcutKey, int type)
        {
            String strShortcutKeyTemp = strShortcutKey;
            String strToolStripButtonName = null;
            // Null or empty input returns null without reading any map.
            if (String.IsNullOrEmpty(strShortcutKeyTemp))
            {
                return strToolStripButtonName;
            }

            if (type == 0)
            {
                // Reverse lookup: ContainsValue and FirstOrDefault both scan the map linearly, and
                // if two codes share a shortcut the first in enumeration order wins. The code is
                // returned only if the matching label map also knows it. Example:
                // frontKeyDic["B3"] = "F3" with input "F3" and type 0 returns "B3".
                if (frontKeyDic.ContainsValue(strShortcutKeyTemp))
                {
                    string keyDic = frontKeyDic.FirstOrDefault(e => e.Value == strShortcutKeyTemp).Key;
                    // This guard rejects an entry whose code is an empty string, even though its
                    // shortcut matched.
                    if (!String.IsNullOrEmpty(keyDic))
                    {
                        if (frontKeyInfoDic.ContainsKey(keyDic))
                        {
                            strToolStripButtonName = keyDic;
                        }
                    }
                }
            }
            else if (type == 1)
            {
                // Same reverse lookup against orderKeyDic, checked against the C labels.
                if (orderKeyDic.ContainsValue(strShortcutKeyTemp))
                {
                    string keyDic = orderKeyDic.FirstOrDefault(e => e.Value == strShortcutKeyTemp).Key;
                    if (!String.IsNullOrEmpty(keyDic))
                    {
                        if (orderKeyInfoDic.ContainsKey(keyDic))
                        {
                            strToolStripButtonName = keyDic;
                        }
                    }
                }
            }
            else if (type == 2)
            {
                // Same reverse lookup against billKeyDic, checked against the D labels.
                if (billKeyDic.ContainsValue(strShortcutKeyTemp))
                {
                    string keyDic = billKeyDic.FirstOrDefault(e => e.Value == strShortcutKeyTemp).Key;
                    if (!String.IsNullOrEmpty(keyDic))
                    {
                        if (billKeyInfoDic.ContainsKey(keyDic))
                        {
                            strToolStripButtonName = keyDic;
                        }
                    }
                }
            }
            
            return strToolStripButtonName;
        }

        /// <summary>
        /// 结账界面快捷键对应的工具按钮能否执行：该按钮在结账工具栏上绑定了快捷键时为 true
        /// </summary>
        /// <param name="buttonKey">按钮编码</param>
        public static bool PressToolStripButtonKey(string buttonKey)
        {
            // The short-circuit order matters: ContainsKey must come before the indexer, which
            // would throw KeyNotFoundException for an unknown code.
            return !String.IsNullOrEmpty(buttonKey) && billKeyDic.ContainsKey(buttonKey) && !String.IsNullOrEmpty(billKeyDic[buttonKey]);
        }

        /// <summary>
        /// 判断当前自定义的快捷键和系统被占用的快捷键是否冲突
        /// </summary>
        /// <param name="key">属性</param>
        /// <param name="value">键</param>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public static bool isByVerifying(string key, string value, int type)
        {
            // Returns true only when the selected map holds key with a non-empty shortcut equal to
            // value. The comparison is ordinal and case-sensitive, and only this key's own binding
            // is examined, not the bindings of other codes. A missing key, an empty stored
            // shortcut or an unknown type gives false. Example: orderKeyDic["C1"] = "F2" makes
            // ("C1", "F2", 1) true and ("C1", "f2", 1) false.
            bool b = false;
            if (type == 0)
            {
                if (frontKeyDic.ContainsKey(key))
                {
                    if (!String.IsNullOrEmpty(frontKeyDic[key])) {
                        if (frontKeyDic[key] == value)
                        {
                            b = true;
                        }
                    }
                }
            }
            else if (type == 1)
            {
                if (orderKeyDic.ContainsKey(key) && !String.IsNullOrEmpty(orderKeyDic[key]))
                {
                    if (orderKeyDic[key] == value)
                    {
                        b = true;
                    }
                }
            }
            else if (type == 2)
            {
                if (billKeyDic.ContainsKey(key) && !String.IsNullOrEmpty(billKeyDic[key]))
                {
                    if (billKeyDic[key] == value)
                    {
                        b = true;
                    }
                }
            }
            return b;
        }
        #endregion
    }
}
