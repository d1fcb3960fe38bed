/*
 * Loads the hand types and room areas, fills the form from the record being edited (or clears it
 * for a new one), and then checks the input and saves it. Window_Loaded fills both lists, picks
 * the selected entries and calls NewData or EditData. When the user saves, ButtonSave_Click runs
 * CheckInput first. CheckInput can replace m_editModel with a freshly loaded copy, and
 * ButtonSave_Click then writes the form values onto that copy. Whether m_editModel is null decides
 * add or update in every method, so the constructor used fixes the mode for the window's lifetime.
 * The read buttons fill the serial-number boxes from the smart cabinet lock reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using ElmeVia.Modules.WebManager;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.HandManagement
{
    /// <summary>
    /// EditHandInfo.xaml 的交互逻辑
    /// </summary>
    public partial class EditHandInfo : WindowBase
    {
        /// <summary>
        /// List behind the type drop-down, filled once in Window_Loaded and exposed through
        /// TypeDatas for binding.
        /// </summary>
        private List<GarviTro.base_hand_type> mTypeDatas;

        private List<GarviTro.base_room_area> mAreaDatas;

        /// <summary>
        /// Current type choice. CheckInput reads this field directly and rejects a save while it is
        /// null.
        /// </summary>
        private GarviTro.base_hand_type mSelectTypeItem;

        private GarviTro.base_room_area mSelectAreaItem;

        /// <summary>
        /// Each property setter raises OnPropertyChanged with its own name, so controls bound
        /// through DataContext = this see the new value.
        /// </summary>
        public List<GarviTro.base_hand_type> TypeDatas
        {
            get { return mTypeDatas; }
            set
            {
                mTypeDatas = value;
                OnPropertyChanged("TypeDatas");
            }
        }

        public List<GarviTro.base_room_area> AreaDatas
        {
            get { return mAreaDatas; }
            set
            {
                mAreaDatas = value;
                OnPropertyChanged("AreaDatas");
            }
        }

        public GarviTro.base_hand_type SelectTypeItem
        {
            get { return mSelectTypeItem; }
            set
            {
                mSelectTypeItem = value;
                OnPropertyChanged("SelectTypeItem");
            }
        }

        public GarviTro.base_room_area SelectAreaItem
            {
            get { return mSelectAreaItem; }
            set
            {
                mSelectAreaItem = value;
                OnPropertyChanged("SelectAreaItem");
            }
        }

        /// <summary>
        /// 正在编辑或者是要编辑的对象,如果是新增则为null
        /// </summary>
        public GarviTro.base_hand_info m_editModel = null;

        /// <summary>
        /// Type number given to the string constructor. When it is non-empty, Window_Loaded
        /// preselects the type whose v_no equals it, ahead of the edited record's type.
        /// </summary>
        public string strTypeNo = null;

        #region 初始化

        /// <summary>
        /// Sets the window as its own DataContext, so XAML bindings resolve to TypeDatas, AreaDatas
        /// and the selected items. The other two constructors chain here.
        /// </summary>
        public EditHandInfo()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// Add mode with a preset type: m_editModel stays null, and only the initial type choice
        /// changes.
        /// </summary>
        public EditHandInfo(string pNo):
            this()
        {
            strTypeNo = pNo;
        }

        /// <summary>
        /// Edit mode: a non-null record makes Load call EditData and Save call UpdateHand.
        /// </summary>
        public EditHandInfo(GarviTro.base_hand_info bType):
            this()
        {
            m_editModel = bType;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Index 0 is "否" and index 1 is the minimum-spend option. The index is stored as
                // i_zdxf, so the order of these two items must not change.
                comboxDiXiaoType.Items.Add("否");
                comboxDiXiaoType.Items.Add("保底低消");
                comboxDiXiaoType.SelectedIndex = 0;

                TypeDatas = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandTypeModelList();
                if(TypeDatas!=null && TypeDatas.Count>0)
                {
                    // Type choice precedence: strTypeNo if set, else the edited record's
                    // i_type_pk, else the first type. If nothing matches, the selection is null
                    // and CheckInput blocks saving until the user picks one.
                    if(string.IsNullOrEmpty(strTypeNo))
                    {
                        if(m_editModel==null)
                        {
                            SelectTypeItem = TypeDatas.FirstOrDefault();
                        }
                        else
                        {
                            SelectTypeItem= TypeDatas.Where(t=>t.pk==m_editModel.i_type_pk).FirstOrDefault();
                        }                       
                    }
                    else
                    {
                        SelectTypeItem = TypeDatas.Where(t => t.v_no == strTypeNo).FirstOrDefault();
                    }                    
                }

                // An edited record's area is matched by pk in the same way. A new record defaults
                // to the first area.
                AreaDatas = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomAreaModelList();
                if (TypeDatas != null && TypeDatas.Count > 0)
                {
                    if (m_editModel == null)
                    {
                        SelectAreaItem = AreaDatas.FirstOrDefault();
                    }
                    else
                    {
                        SelectAreaItem = AreaDatas.Where(a => a.pk == m_editModel.i_room_area_pk).FirstOrDefault();
                    }
                }                

                // Runs after the lists and selections are set, so the form fields are filled last.
                if (m_editModel == null)
                {
                    NewData();
                }
                else
                {
                    EditData();
                }

                this.TextBoxName.Focus();
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one. The window stays open
                // with whatever was filled before the failure.
                string strMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "加载EditHandInfo界面控件失败: " + strMessage, ex);
            }
        }

        /// <summary>
        /// Clears the text fields for a new entry. It is also called after a successful add, and it
        /// leaves the type, area, sort number and minimum-spend fields as they were.
        /// </summary>
        private void NewData()
        {
            textboxNo.Text = "";            

            TextBoxName.Text = "";

            textboxHandISN.Text = "";

            checkboxDisable.IsChecked = false;

            textboxCabinetlockISN.Text = "";

            textboxCardISN.Text = "";

            TextBoxMark.Text = "";

            // Starts the fee at the same two-decimal format that EditData uses.
            textboxMfjMoney.Text = "0.00";
        }

        private void EditData()
        {
            // The number cannot be changed while editing. ButtonSave_Click only assigns v_no for
            // new records, and CheckInput's edit branch looks up by this unchanged text.
            textboxNo.IsEnabled = false;
            textboxNo.IsReadOnly = true;
            textboxNo.Text = m_editModel.v_no;

            TextBoxName.Text = m_editModel.v_name;

            textboxHandISN.Text = m_editModel.v_hand_isn;

            // Only i_disable == 1 counts as disabled; 0 or any other value leaves the box
            // unchecked.
            checkboxDisable.IsChecked = m_editModel.i_disable==1?true:false;

            textboxCabinetlockISN.Text = m_editModel.v_cabinet_lock_isn;

            textboxCardISN.Text = m_editModel.v_cabinet_lock_card_isn;

            TextBoxMark.Text = m_editModel.v_remark;

            // Every nullable column on this path falls back to its default value when it is null,
            // so the rest of the form is still filled.
            textboxMfjMoney.Text = m_editModel.f_mfj_money.GetValueOrDefault().ToString("0.00");

            txtSortNo.Text = m_editModel.i_sort_num.GetValueOrDefault().ToString();

            // The stored value is used directly as the combo index; for example, 1 selects the
            // minimum-spend option, and its SelectionChanged handler then shows WrapPanelDiXiao.
            comboxDiXiaoType.SelectedIndex = m_editModel.i_zdxf.GetValueOrDefault();

            textboxDiXiaoMoney.Text = m_editModel.f_zdxf_money.GetValueOrDefault().ToString("0.00");

            textboxDiXiaoMinute.Text = m_editModel.i_zdxf_free_min.GetValueOrDefault().ToString();

            ZenrarenCheckBoxDiXiaoZheKou.IsChecked = m_editModel.i_zdxf_dz.GetValueOrDefault() == 1 ? true : false;
        }

        /// <summary>
        /// 手牌保存事件
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Validation comes before any field is copied, so a rejected save leaves the record
            // object untouched.
            bool blIsTrue = CheckInput();
            if (blIsTrue == false) return;

            GarviTro.base_hand_info handInfo = null;
            if (m_editModel == null)
            {
                handInfo = new GarviTro.base_hand_info();
                handInfo.v_no = this.textboxNo.Text.Trim();
            }
            else
            {
                // In edit mode this is the object CheckInput just reloaded by pk, not the one
                // passed to the constructor.
                handInfo = m_editModel;
            }
            // The name before this save is kept so the update log can show the old and new names.
            string oldName = handInfo.v_name;
            handInfo.v_name = TextBoxName.Text.Trim();

            handInfo.v_hand_isn = textboxHandISN.Text.Trim();
            // Both pk and name are copied from the selected type and area, so the record keeps a
            // denormalised name next to each key.
            handInfo.i_type_pk = SelectTypeItem.pk;
            handInfo.v_type_name = SelectTypeItem.v_name;

            handInfo.i_room_area_pk = SelectAreaItem.pk;
            handInfo.v_room_area_name = mSelectAreaItem.v_name;

            handInfo.i_disable = checkboxDisable.IsChecked == true ? 1 : 0;
            handInfo.v_cabinet_lock_isn = textboxCabinetlockISN.Text.Trim();
            handInfo.v_cabinet_lock_card_isn = textboxCardISN.Text.Trim();
            handInfo.v_remark = TextBoxMark.Text.Trim();
            // Every save stamps the record with the logged-in user's name and pk.
            handInfo.v_operater = PublicVariables.CurrentUser.v_name;
            handInfo.i_operater_pk = PublicVariables.CurrentUser.pk;
            // The sort number comes from the text box, which textboxNo_LostFocus fills from the
            // hand number.
            handInfo.i_sort_num = GarviTro.Common.DataExtensions.ConvertStringToInt(txtSortNo.Text.Trim());
            handInfo.f_mfj_money = textboxMfjMoney.InputValue;
            handInfo.i_zdxf = comboxDiXiaoType.SelectedIndex;
            handInfo.f_zdxf_money = textboxDiXiaoMoney.InputValue;
            handInfo.i_zdxf_dz = ZenrarenCheckBoxDiXiaoZheKou.IsChecked == true ? 1 : 0;
            handInfo.i_zdxf_free_min = (int)textboxDiXiaoMinute.InputValue;

            bool result = false;
            if (m_editModel == null)
            {
                //添加
                handInfo.t_create_time = DateTime.Now;
                // A new record gets the same current time in all three time fields, and
                // f_kt_zdxf_money starts at 0.
                handInfo.t_deal_time = DateTime.Now;
                handInfo.t_zanting_time = DateTime.Now;
                handInfo.f_kt_zdxf_money = 0;
                result = GarviTro.BLL.BaseDataManagement.HandManager.Instance.AddHand(handInfo);
                if (result == true)
                {
                    // The web service is told about the new number only after AddHand returns
                    // true; then the form is cleared so another hand can be entered.
                    WebServiceManager.Instance.AddHandInfo(handInfo.v_no);
                    MessageBoxHelper.Show("添加成功。", "ExceptionInfo");
                    string strLog = string.Format("操作员：{0}，编号：{1}，在手牌档案模块中新增了一条手牌，姓名：{2}。",PublicVariables.CurrentUser.v_name,PublicVariables.CurrentUser.v_no,handInfo.v_name);
                    SystemLogger.InsertLoggerToSystem("手牌档案", strLog, 0);
                    NewData();
                }
                else
                {
                    MessageBoxHelper.Show("添加失败。", "ExceptionInfo");
                    return;
                }
            }
            else
            {
                //更新
                 result = GarviTro.BLL.BaseDataManagement.HandManager.Instance.UpdateHand(handInfo);
                // The web service notice, message, system log and closing of the window happen
                // only on this branch; any other outcome shows the failure message and keeps the
                // window open.
                if (result == true && oldName != null)
                {
                    WebServiceManager.Instance.UpdateHandInfo(handInfo.v_no);
                    MessageBoxHelper.Show("更新成功。", "ExceptionInfo");
                    string strLog = string.Format("操作员：{0}，编号：{1}，在手牌档案模块中修改了一条手牌信息，原名称：{3}，更改后名称：{4}。", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, handInfo.v_name, oldName, TextBoxName.Text);
                    SystemLogger.InsertLoggerToSystem("手牌档案", strLog, 0);
                    this.Close();
                }
                else
                {
                    MessageBoxHelper.Show("更新失败。", "ExceptionInfo");
                    return;
                }
            }
        }

        /// <summary>
        /// 检查输入信息是否正确
        /// </summary>
        /// <returns></returns>
        private bool CheckInput()
        {
            // Checks run in order: number, name, area, type, then uniqueness. The first failure
            // shows its message and returns false.
            if (string.IsNullOrEmpty(textboxNo.Text.Trim()))
            {
                MessageBoxHelper.Show("手牌编号不能为空。", "ExceptionInfo");
                return false;
            }

            if (string.IsNullOrEmpty(TextBoxName.Text.Trim()))
            {
                MessageBoxHelper.Show("手牌名称不能为空。", "ExceptionInfo");
                return false;
            }

            if (mSelectAreaItem == null)
            {
                MessageBoxHelper.Show("请选择手牌区域。", "ExceptionInfo");
                return false;
            }

            if (mSelectTypeItem == null)
            {
                MessageBoxHelper.Show("请选择手牌类型。", "ExceptionInfo");
                return false;
            }

            // For a new record, any existing match on the number, the hand serial or the lock
            // serial blocks the save.
            if (m_editModel == null)
            {
                GarviTro.base_hand_info info = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetISNHandModel(this.textboxNo.Text.Trim());
                if (info != null)
                {
                    MessageBoxHelper.Show("编号已存在，请选择其它编号。", "ExceptionInfo");
                    return false;
                }
                info = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetISNHandModel(textboxHandISN.Text.Trim());
                if (info != null)
                {
                    MessageBoxHelper.Show("机器码已存在,影响武器编号：" + info.v_no+"，请选择其它机器码。", "ExceptionInfo");
                    return false;
                }

                info = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetLockHandModel(textboxCabinetlockISN.Text.Trim());
                if (info != null)
                {
                    MessageBoxHelper.Show("机器码已存在,影响武器编号：" + info.v_no+"，请选择其它机器码。", "ExceptionInfo");
                    return false;
                }

                return true;
            }
            else
            {
                // While editing, a match is allowed when it is this record's own value; for
                // example, editing number A01 finds A01 itself and passes, while a hand serial
                // already on another record fails.
                GarviTro.base_hand_info info = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetISNHandModel(this.textboxNo.Text.Trim());
                if (info != null && m_editModel.v_no != info.v_no)
                {
                    MessageBoxHelper.Show("编号已存在，请选择其它编号。", "ExceptionInfo");
                    return false;
                }

                info = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetISNHandModel(textboxHandISN.Text.Trim());
                if (info != null && m_editModel.v_hand_isn != info.v_hand_isn)
                {
                    MessageBoxHelper.Show("机器码已存在,影响武器编号：" + info.v_no+"，请选择其它机器码。", "ExceptionInfo");
                    return false;
                }

                info = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetLockHandModel(textboxCabinetlockISN.Text.Trim());
                if (info != null && m_editModel.v_cabinet_lock_isn != info.v_cabinet_lock_isn)
                {
                    MessageBoxHelper.Show("机器码已存在,影响武器编号：" + info.v_no+"，请选择其它机器码。", "ExceptionInfo");
                    return false;
                }
                // Reloads the record by pk just before saving, so ButtonSave_Click writes onto
                // this copy and takes oldName from it.
                m_editModel = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandModel(m_editModel.pk);
                return true;
            }
            
           
        }

        #endregion

        /// <summary>
        /// Sets the lock type before reading the unique code. An empty code leaves the hand serial
        /// box unchanged, but the read is logged in either case.
        /// </summary>
        private void ButtonReadCabinetLockHand_Click(object sender, RoutedEventArgs e)
        {
            SmartCabinetLockManagment.SetCurrentLockType();

            string uniqueCode = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
            if (!string.IsNullOrEmpty(uniqueCode))
            {
                textboxHandISN.Text = uniqueCode;
            }
            SystemLogger.InsertLoggerToSystem("手牌档案", "卡号："+uniqueCode+"，识别设备类型："+ SmartCabinetLockManagment.CurrentCabinetLockType.ToString(), 0);
        }

        /// <summary>
        /// Same read sequence as the hand button, but the code goes into the cabinet lock serial
        /// box.
        /// </summary>
        private void ButtonReadBox_Click(object sender, RoutedEventArgs e)
        {
            SmartCabinetLockManagment.SetCurrentLockType();

            string uniqueCode = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
            if (!string.IsNullOrEmpty(uniqueCode))
            {
                textboxCabinetlockISN.Text = uniqueCode;
            }
            SystemLogger.InsertLoggerToSystem("手牌档案", "卡号：" + uniqueCode + "，识别设备类型：" + SmartCabinetLockManagment.CurrentCabinetLockType.ToString(), 0);
        }

        /// <summary>
        /// Whenever the number box loses focus, its text is converted to an integer and written
        /// into the sort-number box, replacing what was there.
        /// </summary>
        private void textboxNo_LostFocus(object sender, RoutedEventArgs e)
        {
            txtSortNo.Text = GarviTro.Common.DataExtensions.ConvertStringToInt(textboxNo.Text).ToString();
        }

        /// <summary>
        /// Index 0 ("否") hides the minimum-spend panel; any other index shows it.
        /// </summary>
        private void comboxDiXiaoType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboxDiXiaoType.SelectedIndex == 0)
            {
                WrapPanelDiXiao.Visibility = Visibility.Collapsed;
            }
            else
            {
                WrapPanelDiXiao.Visibility = Visibility.Visible;
            }
        }
    }
}
