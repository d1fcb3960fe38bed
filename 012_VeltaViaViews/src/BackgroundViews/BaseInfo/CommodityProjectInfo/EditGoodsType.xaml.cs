/*
 * A WPF dialog that adds or edits one goods or service type record. The constructor used picks the
 * mode: a null model means add, and a supplied model means edit, which changes that model in
 * place. m_serverType chooses between service types (i_type 0) and goods types (i_type 1). The
 * caller sets it before loading when adding, and the Loaded handler derives it from the model when
 * editing. The Loaded handler fills the bound properties, and the save handler validates the name,
 * writes through the goods-management business layer, notifies the web service manager and writes
 * a system log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using System.Data;
using VeltaVia.Modules;
using System.Text.RegularExpressions;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo
{
    /// <summary>
    /// EditGoodsType.xaml 的交互逻辑
    /// </summary>
    public partial class EditGoodsType : WindowBase
    {
        /// <summary>
        /// 父节点编号
        /// </summary>
        private string parentNo;

        /// <summary>
        /// base_goods_type Model
        /// </summary>
        private GarviTro.base_goods_type _goodstypeModel;

        /// <summary>
        /// When true the dialog works on service types (i_type 0), otherwise on goods types (i_type
        /// 1). Changing it after the window has loaded does not redo the visibility or numbering
        /// set up in the Loaded handler.
        /// </summary>
        public bool m_serverType;

        /// <summary>
        /// Each bound property raises OnPropertyChanged so that values set in code, such as the
        /// reset after an add, show up in the XAML bindings.
        /// </summary>
        public int TypeNo
        {
            get { return typeNo; }
            set
            {
                this.typeNo = value;
                this.OnPropertyChanged("TypeNo");
            }
        }

        private int typeNo;

        public string TypeName
        {
            get { return typeName; }
            set
            {
                this.typeName = value;
                this.OnPropertyChanged("TypeName");
            }
        }

        private string typeName = "";

        public int TypeSortNume
        {
            get { return typeSortNume; }
            set
            {
                this.typeSortNume = value;
                this.OnPropertyChanged("TypeSortNume");
            }
        }

        private int typeSortNume;

        public bool IsSupportMemCard
        {
            get { return isSupportMemCard; }
            set
            {
                this.isSupportMemCard = value;
                this.OnPropertyChanged("IsSupportMemCard");
            }
        }

        private bool isSupportMemCard;

        public EditGoodsType()
        {
            _goodstypeModel = null;
            m_serverType = false;
            InitializeComponent();
            // Binds the XAML to this window's own properties (TypeNo, TypeName, TypeSortNume,
            // IsSupportMemCard).
            this.DataContext = this;
        }

        public EditGoodsType(string pNo)
            : this()
        {
            // The parent number is set only through this constructor and becomes v_parent_no of a
            // newly added type; in the other constructors it stays null.
            parentNo = pNo;
        }

        public EditGoodsType(GarviTro.base_goods_type bType)
            : this()
        {
            // A non-null model switches every later step into edit mode.
            this._goodstypeModel = bType;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Names that are empty or only whitespace are rejected before any database work.
            if (string.IsNullOrEmpty(TypeName.Trim()))
            {
                MessageBoxHelper.Show("类型名称不能为空!", "友情提示");
                return;
            }
            bool re_value = true;
            if (this._goodstypeModel == null)
            {
                // Maps the mode to the stored type code: 0 for services, 1 for goods, the same
                // codes InitData queries and the new record's i_type gets.
                int infoType = 0;
                if (!m_serverType)
                {
                    infoType = 1;
                }
                // If a type with the proposed number already exists for this type code, the number
                // is replaced with the value from MaxGetGoodsTypeNo, converted to int, before the
                // insert.
                GarviTro.base_goods_type goodsTypeModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModel(this.TypeNo.ToString(), infoType);
                if (goodsTypeModel != null)
                {
                    TypeNo = GarviTro.Common.DataExtensions.ConvertStringToInt(GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.MaxGetGoodsTypeNo(infoType));
                }
                GarviTro.base_goods_type goodsType = new GarviTro.base_goods_type
                {
                    i_sort_num = TypeSortNume,
                    i_support_mem_card = IsSupportMemCard == true ? 1 : 0,
                    i_small_items = (checkBoxSmallItems.IsChecked == true ? 1 : 0),
                    t_create_time = DateTime.Now,
                    v_name = TypeName.Trim(),
                    v_no = TypeNo.ToString(),
                    v_operater = "",
                    v_remark = "",
                    v_parent_no = parentNo,
                };
                if (!m_serverType)
                {
                    goodsType.i_type = 1;
                }
                else
                {
                    goodsType.i_type = 0;
                }

                // The web service manager is notified only after the local insert reports success,
                // so a failed insert leaves both sides untouched and the window open.
                re_value = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.AddGoodsType(goodsType);
                if (re_value == true)
                {
                    string titles = "商品";
                    if (m_serverType)
                    {
                        titles = "服务";
                        ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddServiceType(goodsType.v_no);
                    }
                    else
                    {
                        ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddGoodType(goodsType.v_no);
                    }
                    MessageBoxHelper.Show(titles + "类型添加成功!", "友情提示");
                    string strContent = string.Format(titles + "类型添加日志<操作员:{0},工号:{1},新" + titles + "类型编号:{2}>操作", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, goodsType.v_name);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.v_location_id, strContent, 0);

                    // The window stays open for another entry, so the form moves on: for example,
                    // after saving number 1005 with sort 3, the next proposal is 1006 with sort 4,
                    // an empty name and the card flag set.
                    TypeSortNume += 1;
                    IsSupportMemCard = true;
                    TypeName = "";
                    TypeNo += 1;
                }
            }
            else
            {
                // The old name has to be captured before it is overwritten, because it is used to
                // find the items still filed under this type.
                string oldName = _goodstypeModel.v_name;

                _goodstypeModel.i_sort_num = TypeSortNume;
                _goodstypeModel.i_support_mem_card = IsSupportMemCard == true ? 1 : 0;
                _goodstypeModel.i_small_items = (checkBoxSmallItems.IsChecked == true ? 1 : 0);
                _goodstypeModel.v_name = TypeName.Trim();
                // An existing v_no is kept; the form number is used only when the model has none.
                _goodstypeModel.v_no = _goodstypeModel.v_no ?? TypeNo.ToString();
                _goodstypeModel.v_operater = "";
                _goodstypeModel.v_remark = "";

                re_value = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.UpdateGoodsType(_goodstypeModel);
                if (re_value == true)
                {
                    string titles = "商品";
                    if (m_serverType)
                    {
                        titles = "服务";
                    }
                    if (m_serverType)
                    {
                        ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateServiceType(_goodstypeModel.v_no);
                        // Items are looked up by the type's pk together with the old name. Each
                        // item whose stored type name differs from the new name gets the new name,
                        // is saved and is pushed to the web service; items that already match are
                        // skipped.
                        var serverList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemList(_goodstypeModel.pk, oldName);
                        if (serverList != null && serverList.Count > 0)
                        {
                            foreach (var item in serverList)
                            {
                                if (item.v_type_name == _goodstypeModel.v_name)
                                {
                                    continue;
                                }
                                item.v_type_name = _goodstypeModel.v_name;
                                GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.UpdateServiceItem(item);
                                ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateServiceInfo(item.v_no);
                            }
                        }
                    }
                    else
                    {
                        ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateGoodType(_goodstypeModel.v_no);
                        // Same propagation as for services, but through the goods item list and
                        // the goods update calls.
                        var goodsList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsItemList(_goodstypeModel.pk, oldName);
                        if (goodsList != null && goodsList.Count > 0)
                        {
                            foreach (var item in goodsList)
                            {
                                if (item.v_type_name == _goodstypeModel.v_name)
                                {
                                    continue;
                                }
                                item.v_type_name = _goodstypeModel.v_name;
                                GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.UpdateGoods(item);
                                ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateGoodInfo(item.v_no);
                            }
                        }
                    }
                    MessageBoxHelper.Show(titles + "信息编辑成功!", "友情提示");
                    // The original number in this log entry is read from TextBoxNo, which is
                    // read-only in edit mode, so it still shows the loaded number.
                    string strContent = string.Format(titles + "类型编辑日志<操作员:{0},工号:{1},原" + titles + "类型编号;{2},旧名称;{3},新名称;{4}>操作", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, this.TextBoxNo.Text, oldName, _goodstypeModel.v_name);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.v_location_id, strContent, 0);
                    // The window closes only after a successful update; if the update fails it
                    // stays open with the edits still in the form.
                    this.Close();
                }
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Proposes the number and sort order for a new type from the existing types of the current
        /// kind, and hides the small-items box for goods types.
        /// </summary>
        private void InitData()
        {
            List<GarviTro.base_goods_type> list = new List<GarviTro.base_goods_type>();
            if (m_serverType)
            {
                list = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetTypeModelList(0);
            }
            else
            {
                list = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetTypeModelList(1);
                checkBoxSmallItems.Visibility = Visibility.Collapsed;
            }
            if (list != null && list.Count > 0)
            {
                // The highest number is chosen by numeric value, not by text: for v_no values
                // "998", "1003" and "1010", 1010 is picked and TypeNo becomes 1011. If that v_no
                // does not parse, TryParse leaves 0 and TypeNo becomes 1.
                var tempGoodsType = list.OrderByDescending(p => GarviTro.Common.DataExtensions.ConvertStringToInt(p.v_no)).FirstOrDefault();
                int noValue = 0;
                int.TryParse(tempGoodsType.v_no, out noValue);
                TypeNo = noValue + 1;

                // With descending order on a nullable int, nulls go last, so temp has a null sort
                // number only when every type lacks one; sort values 2, null and 5 give 6.
                var temp = list.OrderByDescending(p => p.i_sort_num).FirstOrDefault();
                if (temp.i_sort_num == null)
                {
                    TypeSortNume = 1;
                }
                else
                {
                    TypeSortNume = temp.i_sort_num.Value + 1;
                }
            }
            else
            {
                // With no existing types of this kind, numbering starts from a fixed value for
                // each kind, and the sort order starts at 1.
                if (m_serverType)
                {
                    TypeNo = 2002;
                    TypeSortNume = 1;
                }
                else
                {
                    TypeNo = 1002;
                    TypeSortNume = 1;
                }
            }
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // SetTitle runs first, so the collapses below for goods types override its
                // version-based visibility.
                SetTitle();
                if (this._goodstypeModel == null)
                {
                    if (m_serverType)
                    {
                        this.WindowTitle = "添加服务类型";
                    }
                    else
                    {
                        checkBoxSmallItems.Visibility = Visibility.Collapsed;
                    }
                    InitData();
                    // New types start with member-card support turned on.
                    this.IsSupportMemCard = true;
                }
                else
                {
                    // The number cannot be changed while editing, since the edit keeps the model's
                    // existing v_no.
                    this.TextBoxNo.IsReadOnly = true;
                    // In edit mode the kind comes from the stored record, overriding whatever the
                    // caller set in m_serverType.
                    if (_goodstypeModel.i_type == 0)
                    {
                        m_serverType = true;
                        this.WindowTitle = "添加服务类型";
                    }
                    else
                    {
                        checkBoxSmallItems.Visibility = Visibility.Collapsed;
                    }
                    TypeName = _goodstypeModel.v_name;
                    // An edit is expected to carry a support flag. Reading .Value on a null flag
                    // throws, and the catch below logs the failure and closes the window.
                    IsSupportMemCard = _goodstypeModel.i_support_mem_card.Value == 1 ? true : false;
                    int noInt = 0;
                    // A v_no that does not parse leaves TypeNo at 0.
                    int.TryParse(_goodstypeModel.v_no, out noInt);

                    TypeNo = noInt;
                    if (_goodstypeModel.i_sort_num != null)
                    {
                        TypeSortNume = _goodstypeModel.i_sort_num.Value;
                    }
                    else
                    {
                        // A missing sort number is shown as 0.
                        TypeSortNume = 0;
                    }
                    // The box is checked only when the stored flag is exactly 1; null or any other
                    // value leaves it unchecked.
                    checkBoxSmallItems.IsChecked = _goodstypeModel.i_small_items == 1;
                }
                textBoxName.Focus();
            }
            catch (Exception ex)
            {
                // Any failure while loading is logged, preferring the inner exception's message,
                // and the dialog closes instead of showing a half-filled form.
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(EditGoodsType), "窗体加载失败" + message, ex);
                this.Close();
            }
        }

        private void SetTitle()
        {
            // Shows or hides the small-items box based on the current software version; for
            // versions not listed here the visibility stays as declared in XAML.
            switch (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.CD_MANAGE_SYSTEM:
                    checkBoxSmallItems.Visibility = Visibility.Collapsed;
                    break;
                case GarviTro.VersionManager.SoftVersionType.CDBZ_MANAGE_SYSTEM:
                    checkBoxSmallItems.Visibility = Visibility.Visible;
                    break;
                case GarviTro.VersionManager.SoftVersionType.SPGQ_MANAGE_SYSTEM:
                    checkBoxSmallItems.Visibility = Visibility.Collapsed;
                    break;
                case GarviTro.VersionManager.SoftVersionType.SPBZ_MANAGE_SYSTEM:
                    checkBoxSmallItems.Visibility = Visibility.Visible;
                    break;
                case GarviTro.VersionManager.SoftVersionType.FWBZ_MANAGE_SYSTEM:
                    checkBoxSmallItems.Visibility = Visibility.Visible;
                    break;
                case GarviTro.VersionManager.SoftVersionType.LXB_MANAGE_SYSTEM:
                    checkBoxSmallItems.Visibility = Visibility.Collapsed;
                    break;
                default:
                    break;
            }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Regex regex = new Regex(@"^[^<>]*$");
        }

        private void textBoxName_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void textBoxName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
        }

        private void textBoxName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void textBoxName_LostFocus(object sender, RoutedEventArgs e)
        {
            string str = textBoxName.InputValue;
            // Once the text in InputValue reaches MaxLength, Text is cut back to its first
            // MaxLength characters.
            if (str.Length >= this.textBoxName.MaxLength)
            {
                this.textBoxName.Text = this.textBoxName.Text.Substring(0, this.textBoxName.MaxLength);
            }
        }

        /// <summary>
        /// 限制输入字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool IsLimitAllowSpecial(string str)
        {
            // 是否允许特殊字符    全角符号
            bool rs = false;
            // 判断包含特殊字符
            rs = StringExtendClass.IsSpecialChar(str);
            return rs;
        }
    }
}
