/*
 * Loads the shortcut-key settings, lets the user edit them in three bound lists, checks each edit
 * and saves the results. Window_Loaded calls InitKJMKJ, which reads the KeyGroup layout from an
 * embedded XML resource and matches each entry to a ShortCutKeyManager record by v_gnmk_no.
 * Matched entries go into FrontdeskList (three keys per row), OrderList or BillList (one key per
 * row). TextBoxEx_PreviewTextInput drops digit input, and each list's LostFocus handler checks the
 * box text against its own list before copying StrKJJ into the record's v_kjj. btnSave_Click then
 * sends every record to UpdateShortcutKeySet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using ElmeVia.Modules.StaticVariables;
using System.Xml;
using VeltaVia.Properties;
using GarviTro.BLL.BaseDataManagement;
using FenteTia.Controls.TextBoxs;
using GarviTro.VersionManager;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    /// <summary>
    /// CustomShortcutKeyForm.xaml 的交互逻辑
    /// </summary>
    public partial class CustomShortcutKeyForm : WindowBase
    {
        /// <summary>
        /// Holds the last key text, shared between TextBoxEx_PreviewTextInput and the three
        /// LostFocus handlers; each LostFocus handler overwrites it with the sender's text when the
        /// sender is a ZenrarenTextBoxEx.
        /// </summary>
        private String tempKeyStr = null;

        /// <summary>
        /// Filled only by InitKeyset; it holds the flat list of records, unlike the three grouped
        /// lists that InitKJMKJ fills.
        /// </summary>
        public ObservableCollection<CustomKeySetting> shortcutKeySetList;
        /// <summary>
        /// 快捷键列表
        /// </summary>
        public ObservableCollection<CustomKeySetting> ShortcutKeySetList
        {
            get { return shortcutKeySetList; }
            // Raises the change notification so XAML bindings pick up a replaced collection;
            // adding items to the existing collection notifies through ObservableCollection
            // itself.
            set { shortcutKeySetList = value; OnPropertyChanged(nameof(ShortcutKeySetList)); }
        }

        /// <summary>
        /// 当前操作的成员
        /// </summary>
        public TableCustomKeyModel selectDataItem = null;
        /// <summary>
        /// 当前操作的成员绑定
        /// </summary>
        public TableCustomKeyModel SelectDataItem
        {
            get { return selectDataItem; }
            set { selectDataItem = value; OnPropertyChanged(nameof(SelectDataItem)); }
        }

        private ObservableCollection<TableCustomKeyModel> _shortcutKeySetBaseDataList;
        /// <summary>
        /// 前台列表
        /// </summary>
        public ObservableCollection<TableCustomKeyModel> FrontdeskList
        {
            get { return _shortcutKeySetBaseDataList; }
            set { _shortcutKeySetBaseDataList = value; OnPropertyChanged(nameof(FrontdeskList)); }
        }

        /// <summary>
        /// 当前操作的成员
        /// </summary>
        public TableCustomKeyModel selectOrderItem = null;
        /// <summary>
        /// 当前操作的成员绑定
        /// </summary>
        public TableCustomKeyModel SelectOrderItem
        {
            get { return selectOrderItem; }
            set { selectOrderItem = value; OnPropertyChanged(nameof(SelectOrderItem)); }
        }

        private ObservableCollection<TableCustomKeyModel> _shortcutKeyOrderList;
        /// <summary>
        /// 下单列表
        /// </summary>
        public ObservableCollection<TableCustomKeyModel> OrderList
        {
            get { return _shortcutKeyOrderList; }
            set { _shortcutKeyOrderList = value; OnPropertyChanged(nameof(OrderList)); }
        }

        /// <summary>
        /// 当前操作的成员
        /// </summary>
        public TableCustomKeyModel selectBillItem = null;
        /// <summary>
        /// 当前操作的成员绑定
        /// </summary>
        public TableCustomKeyModel SelectBillItem
        {
            get { return selectBillItem; }
            set { selectBillItem = value; OnPropertyChanged(nameof(SelectBillItem)); }
        }

        private ObservableCollection<TableCustomKeyModel> _shortcutKeyBillList;
        /// <summary>
        /// 收银列表
        /// </summary>
        public ObservableCollection<TableCustomKeyModel> BillList
        {
            get { return _shortcutKeyBillList; }
            set { _shortcutKeyBillList = value; OnPropertyChanged(nameof(BillList)); }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public CustomShortcutKeyForm()
        {
            // The collections are created before InitializeComponent and DataContext so that
            // bindings never see null lists; they are assigned through the backing fields because
            // nothing is bound yet.
            shortcutKeySetList = new ObservableCollection<CustomKeySetting>();
            _shortcutKeySetBaseDataList = new ObservableCollection<TableCustomKeyModel>();
            _shortcutKeyOrderList = new ObservableCollection<TableCustomKeyModel>();
            _shortcutKeyBillList = new ObservableCollection<TableCustomKeyModel>();

            InitializeComponent();
            // Binding to the window itself lets the XAML reach the list and selection properties
            // declared here.
            DataContext = this;
        }

        #region 控件事件
        /// <summary>
        /// 鎴夸綆UI薊欎閿
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //鎬荤巼绠楁璐归绉﹂棿鏍煎紡
            InitKJMKJ();
        }

        /// <summary>
        /// 璇诲彇閿洶鍙傛暟
        /// </summary>
        private void InitKeyset()
        {
            //楠戞墜鍘诲湴涓嬭挋缁撴瀯鐢熸垚
            ShortcutKeySetList.Clear();
            //鑾峰彇鏁版嵁搴撲腑鐨勬墍鏈夋暟鎹
            var dataList = ShortCutKeyManager.Instance.GetShortcutKeySetModelList();
            //鐢熸垚蹇嵎閿厓绱
            if (dataList != null && dataList.Count > 0)
            {
                // Each record becomes a CustomKeySetting that wraps the record itself in Data, so
                // later edits to model.Data change the object returned by the manager.
                CustomKeySetting model = null;
                foreach (var item in dataList)
                {
                    model = new CustomKeySetting();
                    model.Data = item;
                    model.strKJJ = item.v_kjj;

                    // Only the ToolGoods version changes the list: records whose names contain any
                    // of three listed substrings are left out, and one substring in the remaining
                    // names is replaced.
                    switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                    {
                        case SoftVersionType.ToolGoods:
                            if (item.v_name.Contains("涓嬩竴椤") || item.v_name.Contains("涓婁竴椤") || item.v_name.Contains("鍙湁蹇"))
                            {
                                // continue inside the switch skips to the next record in the
                                // foreach, so this record is never added to ShortcutKeySetList.
                                continue;
                            }
                            else//鏇挎崲鐩樺簱榧犳爣鍙傛暟
                            {
                                if (item.v_name.Contains("鐩薄"))
                                {
                                    // The replacement changes v_name on the shared record, not on
                                    // a copy.
                                    model.Data.v_name = model.Data.v_name.Replace("鐩薄", "榧犳爣");
                                }
                            }
                            break;
                    }

                    ShortcutKeySetList.Add(model);
                }
            }
        }

        /// <summary>
        /// 淇濆瓨
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Counts only the updates that returned true, so the success message depends on at
            // least one record being written.
            int count = 0;
            //淇濆瓨鍓嶅彴鏍煎紡
            foreach (var item in FrontdeskList)
            {
                if (item.TableKeyModel != null)
                {
                    // Copies the edited text into the record before the update, so the value saved
                    // is StrKJJ even if LostFocus never committed it.
                    item.TableKeyModel.Data.v_kjj = item.TableKeyModel.StrKJJ;

                    // Each of a front-desk row's three slots is saved on its own when present; a
                    // row with only TableKeyModel set produces one update call.
                    bool status = ShortCutKeyManager.Instance.UpdateShortcutKeySet(item.TableKeyModel.Data);
                    if (status)
                    {
                        count += 1;
                    }
                }

                if (item.TableKeyModel0 != null)
                {
                    item.TableKeyModel0.Data.v_kjj = item.TableKeyModel0.StrKJJ;

                    bool status = ShortCutKeyManager.Instance.UpdateShortcutKeySet(item.TableKeyModel0.Data);
                    if (status)
                    {
                        count += 1;
                    }
                }

                if (item.TableKeyModel1 != null)
                {
                    item.TableKeyModel1.Data.v_kjj = item.TableKeyModel1.StrKJJ;

                    bool status = ShortCutKeyManager.Instance.UpdateShortcutKeySet(item.TableKeyModel1.Data);
                    if (status)
                    {
                        count += 1;
                    }
                }
            }
            //淇濆瓨涓嬪崟鏍煎紡
            foreach (var item in OrderList)
            {
                if (item.TableKeyModel != null)
                {
                    item.TableKeyModel.Data.v_kjj = item.TableKeyModel.StrKJJ;

                    bool status = ShortCutKeyManager.Instance.UpdateShortcutKeySet(item.TableKeyModel.Data);
                    if (status)
                    {
                        count += 1;
                    }
                }
            }
            //淇濆瓨鏀堕摱鏍煎紡
            foreach (var item in BillList)
            {
                if (item.TableKeyModel != null)
                {
                    item.TableKeyModel.Data.v_kjj = item.TableKeyModel.StrKJJ;

                    bool status = ShortCutKeyManager.Instance.UpdateShortcutKeySet(item.TableKeyModel.Data);
                    if (status)
                    {
                        count += 1;
                    }
                }
            }

            // When no update succeeds, including when all three lists are empty, no message is
            // shown.
            if (count > 0)
            {
                MessageBoxHelper.ShowWindow("淇濆瓨璁剧疆鎴愬姛", "鎻愮ず绐楀彛");
            }
        }

        /// <summary>
        /// 妫娴嬪尯鍒澶у皬鍐
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxEx_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// 鐒︾偣涓㈠け(鍓嶅彴蹇嵎閿)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxEx_LostFocus(object sender, RoutedEventArgs e)
        {
            // Nothing to check until a front-desk row is selected, since all three slots are read
            // from SelectDataItem.
            if (SelectDataItem == null)
            {
                return;
            }

            ZenrarenTextBoxEx node = sender as ZenrarenTextBoxEx;
            if (node != null)
            {
                // The box text replaces whatever TextBoxEx_PreviewTextInput stored, so the check
                // below uses what the box finally holds.
                this.tempKeyStr = node.Text;
            }

            // An empty entry or one longer than one character is not accepted as a key; every slot
            // whose StrKJJ differs from its saved v_kjj is cleared to "", and slots that still
            // match v_kjj keep their value.
            if (string.IsNullOrEmpty(this.tempKeyStr) || this.tempKeyStr.Length > 1)
            {
                if (SelectDataItem.TableKeyModel != null)
                {
                    if (SelectDataItem.TableKeyModel.StrKJJ != SelectDataItem.TableKeyModel.Data.v_kjj)
                    {
                        SelectDataItem.TableKeyModel.StrKJJ = "";
                    }

                }
                if (SelectDataItem.TableKeyModel0 != null)
                {
                    if (SelectDataItem.TableKeyModel0.StrKJJ != SelectDataItem.TableKeyModel0.Data.v_kjj)
                    {
                        SelectDataItem.TableKeyModel0.StrKJJ = "";
                    }
                }
                if (SelectDataItem.TableKeyModel1 != null)
                {
                    if (SelectDataItem.TableKeyModel1.StrKJJ != SelectDataItem.TableKeyModel1.Data.v_kjj)
                    {
                        SelectDataItem.TableKeyModel1.StrKJJ = "";
                    }
                }
            }
            else
            {
                if (SelectDataItem.TableKeyModel != null)
                {
                    // Only a slot whose StrKJJ differs from its committed v_kjj is checked; after
                    // a commit the two match, so leaving the box again does nothing.
                    if (SelectDataItem.TableKeyModel.StrKJJ != SelectDataItem.TableKeyModel.Data.v_kjj)
                    {
                        // Searches all three slots of every front-desk row for another function
                        // number (v_gnmk_no) already holding the typed key, starting with the same
                        // slot type. Example: typing "A" where another row's TableKeyModel0 has
                        // StrKJJ "A" finds that row in the second search.
                        var findExistKJJ = FrontdeskList.FirstOrDefault(c => c.TableKeyModel != null && c.TableKeyModel.Data.v_gnmk_no != SelectDataItem.TableKeyModel.Data.v_gnmk_no && c.TableKeyModel.StrKJJ == this.tempKeyStr);
                        if (findExistKJJ == null)
                        {
                            findExistKJJ = FrontdeskList.FirstOrDefault(c => c.TableKeyModel0 != null && c.TableKeyModel0.Data.v_gnmk_no != SelectDataItem.TableKeyModel.Data.v_gnmk_no && c.TableKeyModel0.StrKJJ == this.tempKeyStr);
                        }
                        if (findExistKJJ == null)
                        {
                            findExistKJJ = findExistKJJ = FrontdeskList.FirstOrDefault(c => c.TableKeyModel1 != null && c.TableKeyModel1.Data.v_gnmk_no != SelectDataItem.TableKeyModel.Data.v_gnmk_no && c.TableKeyModel1.StrKJJ == this.tempKeyStr);
                        }
                        // On a clash the slot is cleared and a message shown; otherwise the new
                        // key is copied into Data.v_kjj, which btnSave_Click later sends to the
                        // manager.
                        if (findExistKJJ != null && !String.IsNullOrEmpty(SelectDataItem.TableKeyModel.StrKJJ))
                        {
                            SelectDataItem.TableKeyModel.StrKJJ = "";
                            MessageBoxHelper.ShowWindow("蹇嵎閿噸澶", "鎻愮ず绐楀彛");
                        }
                        else
                        {
                            SelectDataItem.TableKeyModel.Data.v_kjj = SelectDataItem.TableKeyModel.StrKJJ;
                        }
                    }
                }
                // Same check for the middle slot, searching TableKeyModel0 first and then the
                // other two slot types.
                if (SelectDataItem.TableKeyModel0 != null)
                {
                    if (SelectDataItem.TableKeyModel0.StrKJJ != SelectDataItem.TableKeyModel0.Data.v_kjj)
                    {
                        var findExistKJJ = FrontdeskList.FirstOrDefault(c => c.TableKeyModel0 != null && c.TableKeyModel0.Data.v_gnmk_no != SelectDataItem.TableKeyModel0.Data.v_gnmk_no && c.TableKeyModel0.StrKJJ == this.tempKeyStr);
                        if (findExistKJJ == null)
                        {
                            findExistKJJ = FrontdeskList.FirstOrDefault(c => c.TableKeyModel != null && c.TableKeyModel.Data.v_gnmk_no != SelectDataItem.TableKeyModel0.Data.v_gnmk_no && c.TableKeyModel.StrKJJ == this.tempKeyStr);
                        }
                        if (findExistKJJ == null)
                        {
                            findExistKJJ = FrontdeskList.FirstOrDefault(c => c.TableKeyModel1 != null && c.TableKeyModel1.Data.v_gnmk_no != SelectDataItem.TableKeyModel0.Data.v_gnmk_no && c.TableKeyModel1.StrKJJ == this.tempKeyStr);
                        }
                        if (findExistKJJ != null && !String.IsNullOrEmpty(SelectDataItem.TableKeyModel0.StrKJJ))
                        {
                            SelectDataItem.TableKeyModel0.StrKJJ = "";
                            MessageBoxHelper.ShowWindow("蹇嵎閿噸澶", "鎻愮ず绐楀彛");
                        }
                        else
                        {
                            SelectDataItem.TableKeyModel0.Data.v_kjj = SelectDataItem.TableKeyModel0.StrKJJ;
                        }
                    }
                }
                // Same check for the third slot, searching TableKeyModel1 first, then
                // TableKeyModel and TableKeyModel0.
                if (SelectDataItem.TableKeyModel1 != null)
                {
                    if (SelectDataItem.TableKeyModel1.StrKJJ != SelectDataItem.TableKeyModel1.Data.v_kjj)
                    {
                        var findExistKJJ = FrontdeskList.FirstOrDefault(c => c.TableKeyModel1 != null && c.TableKeyModel1.Data.v_gnmk_no != SelectDataItem.TableKeyModel1.Data.v_gnmk_no && c.TableKeyModel1.StrKJJ == this.tempKeyStr);
                        if (findExistKJJ == null)
                        {
                            findExistKJJ = FrontdeskList.FirstOrDefault(c => c.TableKeyModel != null && c.TableKeyModel.Data.v_gnmk_no != SelectDataItem.TableKeyModel1.Data.v_gnmk_no && c.TableKeyModel.StrKJJ == this.tempKeyStr);
                        }
                        if (findExistKJJ == null)
                        {
                            findExistKJJ = findExistKJJ = FrontdeskList.FirstOrDefault(c => c.TableKeyModel0 != null && c.TableKeyModel0.Data.v_gnmk_no != SelectDataItem.TableKeyModel1.Data.v_gnmk_no && c.TableKeyModel0.StrKJJ == this.tempKeyStr);
                        }
                        if (findExistKJJ != null && !String.IsNullOrEmpty(SelectDataItem.TableKeyModel1.StrKJJ))
                        {
                            SelectDataItem.TableKeyModel1.StrKJJ = "";
                            MessageBoxHelper.ShowWindow("蹇嵎閿噸澶", "鎻愮ず绐楀彛");
                        }
                        else
                        {
                            SelectDataItem.TableKeyModel1.Data.v_kjj = SelectDataItem.TableKeyModel1.StrKJJ;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 棰勮濞妗嗚緭鍏ユ敼鍙樿緭鍏ユ紨缁
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxEx_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            //绉婚櫎涔嬪墠淇濆瓨鐨勫瓧绗
            this.tempKeyStr = "";
            //input杈撳叆鍐呭淇濆瓨
            int num = 0;
            // Any input that parses as an integer is refused: "5" empties the box and is marked
            // handled so it never reaches the text, while "a" is kept in tempKeyStr.
            if (Int32.TryParse(e.Text, out num))//濡傛灉杈撳叆鎴愬姛涓簄um鍒欒瑙嗙偣鎿嶄綔
            {
                var node = sender as ZenrarenTextBoxEx;
                if (node != null)
                {
                    // Emptying the box means the following LostFocus sees an empty string and
                    // clears the changed slot.
                    node.Text = "";
                }
                e.Handled = true;
            }
            else//涓嶧num淇濆瓨涓婚敭缁撴灉
            {
                this.tempKeyStr = e.Text;
            }
        }

        /// <summary>
        /// 鍒濆鍖栧己鍒堕敭闈
        /// </summary>
        private void InitKJMKJ()
        {
            // Each entry is one KeyGroup from the XML, holding only those keys whose KeyStr
            // matched a record in the database list.
            List<TableCustomKey> tableCustomKeyList = new List<TableCustomKey>();
            //瀛樺偍蹇嵎閿厓绱
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // Reading the layout from the embedded resource fixes the order of the rows; the
                // database records only supply Data and the current key.
                xmlDoc.LoadXml(Properties.Resources.ShortcutKey);
                XmlNodeList keyGroupNodes = xmlDoc.SelectNodes("ShortcutKey/KeyGroup");
                // A null list here, a missing Name or KeyStr attribute, or a child node without
                // attributes throws inside the try; the catch then sets the list to null, so no
                // row is added to any of the three lists.
                var dataList = ShortCutKeyManager.Instance.GetShortcutKeySetModelList();

                foreach (XmlNode item in keyGroupNodes)
                {
                    var ModuleName = item.Attributes["Name"].Value;
                    TableCustomKey model = new TableCustomKey();
                    model.ModuleName = ModuleName;
                    model.CustomKeyList = new List<CustomKeySetting>();
                    XmlNodeList keyNodes = item.ChildNodes;
                    foreach (XmlNode key in keyNodes)
                    {
                        var KeyName = key.Attributes["Name"].Value;
                        var keyStr = key.Attributes["KeyStr"].Value;

                        var v_gnmk_no = keyStr;
                        CustomKeySetting keySetModel = new CustomKeySetting();
                        keySetModel.Name = KeyName;
                        //鑾峰彇鏁版嵁搴撲腑鐨勬墍鏈夋暟鎹繘琛岃祴鍊
                        var curModel = dataList.FirstOrDefault(e => e.v_gnmk_no == v_gnmk_no);
                        // An XML key with no matching v_gnmk_no record is left out, so a group can
                        // end up with fewer keys than the XML lists.
                        if(curModel == null)
                        {
                            continue;
                        }
                        keySetModel.Data = curModel;
                        keySetModel.strKJJ = curModel.v_kjj;
                        model.CustomKeyList.Add(keySetModel);
                    }
                    tableCustomKeyList.Add(model);
                }
            }
            catch
            {
                tableCustomKeyList = null;
            }

            //娣诲姞涓涓瓑鍚屼簬TableCustomKey鐨勫厓绱
            if (tableCustomKeyList == null || tableCustomKeyList.Count == 0)
            {
                return;
            }

            // The three lists are never cleared here, so each call appends another full set of
            // rows.
            foreach (var icItem in tableCustomKeyList)
            {
                // Each module name is matched as an exact string, and a group whose name matches
                // none of the three is ignored.
                if (icItem.ModuleName == "鍓嶅彴蹇嵎閿厤缃")
                {
                    int count = 0,frontcount=0;
                    TableCustomKeyModel tableCustomKeyModel = null;
                    foreach (var item in icItem.CustomKeyList)
                    {
                        // The same ToolGoods filtering as in InitKeyset, but here the replacement
                        // changes only the displayed Name and leaves Data untouched.
                        switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                        {
                            case SoftVersionType.ToolGoods:
                                if (item.Name.Contains("涓嬩竴椤") || item.Name.Contains("涓婁竴椤") || item.Name.Contains("鍙湁蹇"))
                                {
                                    // A skipped key does not advance count, so the next key takes
                                    // its place in the row.
                                    continue;
                                }
                                else//鏇挎崲鐩樺簱榧犳爣鍙傛暟
                                {
                                    if (item.Name.Contains("鐩薄"))
                                    {
                                        item.Name = item.Name.Replace("鐩薄", "榧犳爣");
                                    }
                                }
                                break;
                        }

                        // count cycles 0, 1, 2 to place keys into a row's three slots, and
                        // frontcount indexes the row being filled. Example: seven keys give three
                        // rows, and the last row has only TableKeyModel set.
                        if (count == 0)
                        {
                            tableCustomKeyModel = new TableCustomKeyModel();

                            tableCustomKeyModel.TableKeyModel = new TableKeyModel();
                            tableCustomKeyModel.TableKeyModel.Name = item.Name;
                            tableCustomKeyModel.TableKeyModel.StrKJJ = item.strKJJ;
                            tableCustomKeyModel.TableKeyModel.Data = item.Data;

                            FrontdeskList.Add(tableCustomKeyModel);

                            count += 1;
                        }
                        else if (count == 1)
                        {

                            // FrontdeskList[frontcount] is the row added when count was 0; this
                            // assumes FrontdeskList was empty when the loop started, otherwise the
                            // index points at an earlier row.
                            FrontdeskList[frontcount].TableKeyModel0 = new TableKeyModel();
                            FrontdeskList[frontcount].TableKeyModel0.Name = item.Name;
                            FrontdeskList[frontcount].TableKeyModel0.StrKJJ = item.strKJJ;
                            FrontdeskList[frontcount].TableKeyModel0.Data = item.Data;

                            count += 1;
                        }
                        else if (count == 2)
                        {
                            FrontdeskList[frontcount].TableKeyModel1 = new TableKeyModel();
                            FrontdeskList[frontcount].TableKeyModel1.Name = item.Name;
                            FrontdeskList[frontcount].TableKeyModel1.StrKJJ = item.strKJJ;
                            FrontdeskList[frontcount].TableKeyModel1.Data = item.Data;
                            // After the third slot, count resets and frontcount moves on, so the
                            // next key starts a new row.
                            count = 0;

                            frontcount += 1;
                        }
                    }
                }
                else if (icItem.ModuleName == "涓嬪崟蹇嵎閿厤缃")
                {
                    // Order keys are not grouped, so every key gets its own row with only
                    // TableKeyModel set.
                    TableCustomKeyModel tableCustomKeyModel = null;
                    foreach (var item in icItem.CustomKeyList)
                    {
                        tableCustomKeyModel = new TableCustomKeyModel();

                        tableCustomKeyModel.TableKeyModel = new TableKeyModel();
                        tableCustomKeyModel.TableKeyModel.Name = item.Name;
                        tableCustomKeyModel.TableKeyModel.StrKJJ = item.strKJJ;
                        tableCustomKeyModel.TableKeyModel.Data = item.Data;

                        OrderList.Add(tableCustomKeyModel);
                    }
                }
                else if (icItem.ModuleName == "鏀堕摱蹇嵎閿厤缃")
                {
                    // Billing keys also get one row each, with only TableKeyModel set.
                    TableCustomKeyModel tableCustomKeyModel = null;
                    foreach (var item in icItem.CustomKeyList)
                    {
                        tableCustomKeyModel = new TableCustomKeyModel();

                        tableCustomKeyModel.TableKeyModel = new TableKeyModel();
                        tableCustomKeyModel.TableKeyModel.Name = item.Name;
                        tableCustomKeyModel.TableKeyModel.StrKJJ = item.strKJJ;
                        tableCustomKeyModel.TableKeyModel.Data = item.Data;
                        BillList.Add(tableCustomKeyModel);
                    }
                }
            }
        }

        /// <summary>
        /// 椤哄簭涓嬪崟鏇挎崲蹇嵎閿
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxExOrder_LostFocus(object sender, RoutedEventArgs e)
        {
            // Order keys are checked only within OrderList, and only TableKeyModel is used.
            if (SelectOrderItem == null)
            {
                return;
            }

            ZenrarenTextBoxEx node = sender as ZenrarenTextBoxEx;
            if (node != null)
            {
                this.tempKeyStr = node.Text;
            }

            // As in the front-desk handler, an empty or multi-character entry clears a changed key
            // back to "".
            if (string.IsNullOrEmpty(this.tempKeyStr) || this.tempKeyStr.Length > 1)
            {
                if (SelectOrderItem.TableKeyModel != null)
                {
                    if (SelectOrderItem.TableKeyModel.StrKJJ != SelectOrderItem.TableKeyModel.Data.v_kjj)
                    {
                        SelectOrderItem.TableKeyModel.StrKJJ = "";
                    }
                }
            }
            else
            {
                if (SelectOrderItem.TableKeyModel != null)
                {
                    if (SelectOrderItem.TableKeyModel.StrKJJ != SelectOrderItem.TableKeyModel.Data.v_kjj)
                    {
                        // Looks for another order row with a different v_gnmk_no whose StrKJJ
                        // equals the selected row's StrKJJ; every OrderList row has TableKeyModel
                        // set by InitKJMKJ, so it is read without a null check.
                        var findExistKJJ = OrderList.FirstOrDefault(c => c.TableKeyModel.Data.v_gnmk_no != SelectOrderItem.TableKeyModel.Data.v_gnmk_no && c.TableKeyModel.StrKJJ == SelectOrderItem.TableKeyModel.StrKJJ);
                        // Clashes count only when the other row's key is not empty, so two empty
                        // keys never count as a duplicate.
                        if (findExistKJJ != null && !String.IsNullOrEmpty(findExistKJJ.TableKeyModel.StrKJJ))
                        {
                            SelectOrderItem.TableKeyModel.StrKJJ = "";
                            MessageBoxHelper.ShowWindow("蹇嵎閿噸澶", "鎻愮ず绐楀彛");
                        }
                        else
                        {
                            // Commits the key into the record in memory; the database changes only
                            // when btnSave_Click runs.
                            SelectOrderItem.TableKeyModel.Data.v_kjj = SelectOrderItem.TableKeyModel.StrKJJ;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 鏀堕摱蹇嵎閿皟鏁
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxExBill_LostFocus(object sender, RoutedEventArgs e)
        {
            // Billing keys follow the same rules as order keys, checked only within BillList.
            if (SelectBillItem == null)
            {
                return;
            }

            ZenrarenTextBoxEx node = sender as ZenrarenTextBoxEx;
            if (node != null)
            {
                this.tempKeyStr = node.Text;
            }

            if (string.IsNullOrEmpty(this.tempKeyStr) || this.tempKeyStr.Length > 1)
            {
                if (SelectBillItem.TableKeyModel != null)
                {
                    if (SelectBillItem.TableKeyModel.StrKJJ != SelectBillItem.TableKeyModel.Data.v_kjj)
                    {
                        SelectBillItem.TableKeyModel.StrKJJ = "";
                    }
                }
            }
            else
            {
                if (SelectBillItem.TableKeyModel != null)
                {
                    if (SelectBillItem.TableKeyModel.StrKJJ != SelectBillItem.TableKeyModel.Data.v_kjj)
                    {
                        // Compares the selected row's StrKJJ with each other billing row that has
                        // a different v_gnmk_no.
                        var findExistKJJ = BillList.FirstOrDefault(c => c.TableKeyModel.Data.v_gnmk_no != SelectBillItem.TableKeyModel.Data.v_gnmk_no && c.TableKeyModel.StrKJJ == SelectBillItem.TableKeyModel.StrKJJ);
                        if (findExistKJJ != null && !String.IsNullOrEmpty(findExistKJJ.TableKeyModel.StrKJJ))
                        {
                            SelectBillItem.TableKeyModel.StrKJJ = "";
                            MessageBoxHelper.ShowWindow("蹇嵎閿噸澶", "鎻愮ず绐楀彛");
                        }
                        else
                        {
                            // Storing the key in v_kjj makes StrKJJ and v_kjj equal, so this key
                            // is not checked again on a later LostFocus.
                            SelectBillItem.TableKeyModel.Data.v_kjj = SelectBillItem.TableKeyModel.StrKJJ;
                        }
                    }
                }
            }
        }



        #endregion
    }
}
