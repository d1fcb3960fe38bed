/*
 * A WPF window that adds a new supplier record or edits an existing one. On Loaded it fills the
 * type and area lists, suggests the next supplier number and, in edit mode, copies the given
 * record into the fields. Save checks the number, the name and the type, then BuildSupplierInfo
 * either creates a new object or writes into the record that was passed in, and the result goes to
 * InventoryManager's add or update call, with a system log entry on success. Side buttons open
 * dialogs that add types or areas, or delete one after confirmation when no supplier data uses it,
 * and then reload the list. The window is its own DataContext, so XAML bindings read the four
 * public properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using GarviTro.BLL.InventoryManagement;
using QuaviNex.Log;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.Supplier
{
    /// <summary>
    /// SupplierEdit.xaml 的交互逻辑
    /// </summary>
    public partial class SupplierEdit : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Rebuilt by LoadSupplierTypes. After each successful load it ends with an extra entry
        /// whose pk is -1.
        /// </summary>
        private ObservableCollection<inv_supplier_type> _supplierTypes;
        private inv_supplier_type _selectSupplierItem;
        private ObservableCollection<inv_supplier_area> _supplierAreas;
        private inv_supplier_area _selectSupplierArea;
        /// <summary>
        /// Null means add mode and non-null means edit mode. In edit mode BuildSupplierInfo writes
        /// into this same object, so its fields are overwritten before UpdateSupplierInfo is
        /// called, whatever that call returns.
        /// </summary>
        private inv_supplier_info _supplierInfo;

        public ObservableCollection<inv_supplier_type> SupplierTypes
        {
            get
            {
                return this._supplierTypes;
            }
            set
            {
                this._supplierTypes = value;
                // The setter replaces the whole collection, so it raises a change notification for
                // the bound combo to pick up the new list.
                base.OnPropertyChanged("\u155a\u1bbd\u0fe6\u17a6\u1bff\u188f");
            }
        }

        public inv_supplier_type SelectSupplierItem
        {
            get
            {
                return this._selectSupplierItem;
            }
            set
            {
                // Save refuses to continue while this is null, and BuildSupplierInfo reads pk and
                // v_name from it.
                this._selectSupplierItem = value;
                base.OnPropertyChanged("ᕚ᯽ྦྷ᝟᯽៷ꭉ");
            }
        }

        public ObservableCollection<inv_supplier_area> SupplierAreas
        {
            get
            {
                return this._supplierAreas;
            }
            set
            {
                this._supplierAreas = value;
                base.OnPropertyChanged("áš᯽ྦྷ᝟᯽៷ꭉ");
            }
        }

        public inv_supplier_area SelectSupplierArea
        {
            get
            {
                return this._selectSupplierArea;
            }
            set
            {
                // This may stay null. BuildSupplierInfo then leaves the record's area fields as
                // they were.
                this._selectSupplierArea = value;
                base.OnPropertyChanged("ᕚ᯽ྴ᜕ᯧᢝ");
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public SupplierEdit()
        {
            this._supplierInfo = null;
            // The controls must exist before anything touches them. Setting DataContext to the
            // window itself lets the bindings resolve against its properties.
            this.InitializeComponent();
            base.DataContext = this;
        }

        public SupplierEdit(inv_supplier_info model) : this()
        {
            // The chained this() call runs first, so the model is stored after the components are
            // built. It is read later in the Loaded handler.
            this._supplierInfo = model;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Fields are checked in order: number, name, then type. The first failure shows a
            // message, moves focus to that field and returns without saving.
            if (string.IsNullOrEmpty(this.txbNo.InputValue.ToString()))
            {
                base.ShowMsgBox("喅咑册唛吱呵呎咵喂呕呾咁咥唕呥咡呌", "哔咺咂喈咬咾呆喊");
                this.txbNo.Focus();
                return;
            }
            if (string.IsNullOrEmpty(this.txbName.InputValue))
            {
                base.ShowMsgBox("唆呇喝呯呬呈咸唘咷呈喌咚呄呮", "哔咺咂喈咬咾呆喊");
                this.txbName.Focus();
                return;
            }
            if (this.SelectSupplierItem == null)
            {
                base.ShowMsgBox("喅咑册唛吱呵呎咵喂呕呾咁咥呚喌噴呥", "哔咺咂喈咬咾呆喊");
                this.cmbxType.Focus();
                return;
            }
            // This runs only after the type check, because BuildSupplierInfo dereferences
            // SelectSupplierItem.
            inv_supplier_info inv_supplier_info = this.BuildSupplierInfo();
            if (this._supplierInfo == null)
            {
                // When AddSupplierInfo returns false, the method ends with no message and the
                // fields are kept.
                if (InventoryManager.Instance.AddSupplierInfo(inv_supplier_info))
                {
                    base.ShowMsgBox("喅咑册唛吱呵呎咵喂呕呾咁咥呥呬噴咾喈呥呬丁呾嗚呚咯喟", "哔咺咂喈咬咾呆喊");
                    // The window stays open in add mode for another entry. The text fields are
                    // cleared, but the type, area and deal-style selections are kept, and
                    // _supplierInfo stays null, so the next Save adds again.
                    this.txbName.Text = "";
                    this.txbRemark.Text = "";
                    this.txbTaxCode.Text = "";
                    this.txbAccount.Text = "";
                    this.txbAddr.Text = "";
                    this.txbBank.Text = "";
                    this.txbContact.Text = "";
                    this.txbName.Text = "";
                    this.txbNo.Text = "";
                    this.txbRemark.Text = "";
                    this.txbTaxCode.Text = "";
                    this.txbTelphone.Text = "";
                    // This queries the supplier list again, so the suggested number takes in the
                    // record just added.
                    this.LoadNextSupplierNo();
                    // Placeholders 0 to 3 receive the operator's name, the operator's number, the
                    // supplier's name and the supplier's number.
                    string logContent = string.Format("喏呀咭呭咉噴丄噷嗀吋咂呞嘆佛叿啤啐啳痚啪啳合咯咠呭咉噴丄噷嗀吋咂呞咰云可与呆呌呕噷合包叫含也", new object[]
                    {
                        PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no,
                        inv_supplier_info.v_name,
                        inv_supplier_info.v_no
                    });
                    SystemLogger.InsertLoggerToSystem("唆呇喝呯呬呈咲哜呷喉吾喌吪呬", logContent, 0);
                    return;
                }
            }
            else
            {
                // In edit mode the window closes only when the update succeeds. On false it stays
                // open with no message.
                if (InventoryManager.Instance.UpdateSupplierInfo(inv_supplier_info))
                {
                    // In edit mode inv_supplier_info and _supplierInfo are the same object, so
                    // this v_no is the number just entered, not the one from before the edit.
                    string logContent = string.Format("喑呂咰云可与呆呌呕噷合包叫含也呯嘭噴吋叝嚯嘆佛叿啤啐啳痚啪啳合咯咠呭咉噴下嗍噷咦咜叁嘙哯咾呆呥呬呯唁吋叝嚯嘆痚啐叿啤啳合咯咠呭咉噴行吱嘹下嗍昶丯嗤肌叏唅咯咠呭咉噴行嘆佛叿啤啐啳哜嘴咅丄", new object[]
                    {
                        PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no,
                        inv_supplier_info.v_name,
                        this._supplierInfo.v_no
                    });
                    SystemLogger.InsertLoggerToSystem("唆呇喝呯呬呈咲哜呷喉吾喌吪呬", logContent, 0);
                    base.Close();
                    return;
                }
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written to the model here, because BuildSupplierInfo is called only from
            // Save.
            base.Close();
        }

        private void SupplierEdit_Loaded(object sender, RoutedEventArgs e)
        {
            // Types and areas are loaded first so that FillSupplierInfo can find matching items by
            // pk. The number suggestion also runs in edit mode, but FillSupplierInfo then
            // overwrites txbNo.
            this.LoadSupplierTypes();
            this.LoadSupplierAreas();
            this.LoadNextSupplierNo();
            if (this._supplierInfo != null)
            {
                this.FillSupplierInfo();
            }
        }

        private void LoadSupplierTypes()
        {
            try
            {
                List<inv_supplier_type> supplierTypeModelList = InventoryManager.Instance.GetSupplierTypeModelList();
                // If the manager returns null, the ObservableCollection constructor throws
                // ArgumentNullException and the catch below logs it.
                this.SupplierTypes = new ObservableCollection<inv_supplier_type>(supplierTypeModelList);
                if (this.SupplierTypes != null && this.SupplierTypes.Count > 0)
                {
                    // The first real type becomes the default. If the list is empty, the previous
                    // selection is left as it was.
                    this.SelectSupplierItem = this.SupplierTypes.FirstOrDefault();
                }
                else
                {
                    this.SupplierTypes = new ObservableCollection<inv_supplier_type>();
                }
                // The entry is appended after the default has been chosen, so it is last and never
                // the default. It is added even to an empty list.
                inv_supplier_type item = new inv_supplier_type();
                item.pk = -1;
                this.SupplierTypes.Add(item);
            }
            catch (Exception ex)
            {
                // The inner exception's message is used when one exists, because it usually holds
                // the underlying cause.
                string text = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(SupplierEdit), "哘呈呷咞呇噴喌咑呯呤噴哜呥咴咰嘆" + text, ex);
            }
        }

        private void LoadSupplierAreas()
        {
            try
            {
                List<inv_supplier_area> supplierAreaModelList = InventoryManager.Instance.GetSupplierAreaModelList();
                // Same steps as LoadSupplierTypes: the first area is selected by default and an
                // entry with pk -1 is appended.
                this.SupplierAreas = new ObservableCollection<inv_supplier_area>(supplierAreaModelList);
                if (this.SupplierAreas != null && this.SupplierAreas.Count > 0)
                {
                    this.SelectSupplierArea = this.SupplierAreas.FirstOrDefault();
                }
                else
                {
                    this.SupplierAreas = new ObservableCollection<inv_supplier_area>();
                }
                inv_supplier_area item = new inv_supplier_area();
                item.pk = -1;
                this.SupplierAreas.Add(item);
            }
            catch (Exception ex)
            {
                string text = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(SupplierEdit), "哘呈呷咞呇噴喌咑呯呤噴哜呥咴咰嗬" + text, ex);
            }
        }

        /// <summary>
        /// The suggestion is one more than the number of the supplier whose v_no has the highest
        /// integer value. For example, "0099" gives "100". If that v_no is not an integer, TryParse leaves
        /// 0 and the suggestion is "1".
        /// </summary>
        private void LoadNextSupplierNo()
        {
            string text = "";
            // There is no try block here, so an exception from the manager propagates to the
            // caller: the Loaded handler or Save.
            List<inv_supplier_info> supplierInfoModelList = InventoryManager.Instance.GetSupplierInfoModelList();
            if (supplierInfoModelList == null || supplierInfoModelList.Count == 0)
            {
                // This fixed text is used only when no supplier exists yet.
                text = "唛叨哭啧";
            }
            else
            {
                int lastNo = 0;
                // The list is non-empty in this branch, so FirstOrDefault returns an element and
                // not null.
                string v_no = supplierInfoModelList.OrderByDescending((inv_supplier_info e) => GarviTro.Common.DataExtensions.ConvertStringToInt(e.v_no)).FirstOrDefault().v_no;
                int.TryParse(v_no, out lastNo);
                text = (lastNo + 1).ToString();
            }
            // This writes Text, and Save later reads it back through InputValue.
            this.txbNo.Text = text;
        }

        private void FillSupplierInfo()
        {
            this.txbName.Text = this._supplierInfo.v_name;
            this.txbRemark.Text = this._supplierInfo.v_remark;
            this.txbTaxCode.Text = this._supplierInfo.v_tax_code;
            this.txbAccount.Text = this._supplierInfo.v_bank_account;
            this.txbAddr.Text = this._supplierInfo.v_address;
            this.txbBank.Text = this._supplierInfo.v_bank_name;
            this.txbContact.Text = this._supplierInfo.v_contact_name;
            this.txbNo.Text = this._supplierInfo.v_no;
            this.txbRemark.Text = this._supplierInfo.v_remark;
            this.txbTaxCode.Text = this._supplierInfo.v_tax_code;
            this.txbTelphone.Text = this._supplierInfo.v_telphone;
            // This is a precondition: the record must have i_deal_style set, because Value on a
            // null Nullable throws InvalidOperationException. The stored index is used directly as
            // the combo position.
            this.cmbxDealStyle.SelectedIndex = this._supplierInfo.i_deal_style.Value;
            if (this._supplierAreas != null && this._supplierAreas.Count > 0)
            {
                // Matching is by pk. If no area matches, FirstOrDefault gives null and the area
                // selection is cleared, which Save allows.
                this.SelectSupplierArea = (from e in this._supplierAreas
                                           where e.pk == this._supplierInfo.i_supplier_area
                                           select e).FirstOrDefault<inv_supplier_area>();
            }
            if (this._supplierTypes != null && this._supplierTypes.Count > 0)
            {
                // If no type matches, the selection becomes null and Save will stop at the type
                // check until the user picks one.
                this.SelectSupplierItem = (from e in this._supplierTypes
                                           where e.pk == this._supplierInfo.i_supplier_type
                                           select e).FirstOrDefault<inv_supplier_type>();
            }
        }

        private void cmbxType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the bound selection becomes null, the combo is forced to index -1 so that it
            // shows nothing.
            if (this.SelectSupplierItem == null)
            {
                this.cmbxType.SelectedIndex = -1;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            AddSupplierType addSupplierType = new AddSupplierType();
            addSupplierType.Owner = this;
            // ShowDialog blocks until the dialog closes. The list is then reloaded whatever the
            // dialog result, and the selection returns to the first type.
            addSupplierType.ShowDialog();
            this.LoadSupplierTypes();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless the user confirms.
            if (base.ShowMsgBoxYesNo("喅吹呥咴咰呇昶呆咯喖嗎哜呭噴呥咴咰呇吶哤呥呷吔噴吱呆呌呕呵呹噶吋哤呥喘哥哭呑昷咡哯呁呯呎呷噶", "哔咺咂喈咬咾呆喊"))
            {
                Button btn = sender as Button;
                if (btn != null && btn.Tag != null)
                {
                    int typeId = 0;
                    // The button's Tag holds the type's pk. A non-numeric Tag leaves typeId at 0,
                    // and a value of 0 skips the deletion.
                    int.TryParse(btn.Tag.ToString(), out typeId);
                    if (typeId != 0)
                    {
                        // A type still used by supplier data is not deleted. A message is shown
                        // and the list stays as it is.
                        if (InventoryManager.Instance.HasSupplierTypeData(typeId))
                        {
                            base.ShowMsgBox("呀呂噴噶msg呀呂呍噶呅呠呥呉呬呞噴噶呭呕吋吩嚝呉噴呬咾哜吋喕哤呥呦噴噶咾呕丁呆吋吩嚝吭咀哜唅亱讧吿呯呁呯呎呷噶", "哔咺咂喈咬咾呆喊");
                            return;
                        }
                        InventoryManager.Instance.DeleteSupplierType(typeId);
                        // After deletion the list is reloaded and the selection resets to the
                        // first remaining type.
                        this.LoadSupplierTypes();
                    }
                }
            }
        }

        private void cmbxArea_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.SelectSupplierArea == null)
            {
                this.cmbxArea.SelectedIndex = -1;
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            AddSupplierArea addSupplierArea = new AddSupplierArea();
            addSupplierArea.Owner = this;
            addSupplierArea.ShowDialog();
            // As with types, the list is reloaded after the dialog closes, and the selection
            // resets to the first area.
            this.LoadSupplierAreas();
        }

        /// <summary>
        /// Works the same way for the region combo: the Tag holds the selected region's pk. The
        /// check before deletion calls HasSupplierAreaData.
        /// </summary>
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            if (base.ShowMsgBoxYesNo("喅吹呥咴咰呇昶呆咯喖嗎哜呭噴呥咴咰呇吶哤呥呷吔噴吱呆呌呕呵呹噶吋哤呥喘哥哭呑昷咡哯呁呯呎呷噶", "哔咺咂喈咬咾呆喊"))
            {
                Button btn = sender as Button;
                if (btn != null && btn.Tag != null)
                {
                    int areaId = 0;
                    int.TryParse(btn.Tag.ToString(), out areaId);
                    if (areaId != 0)
                    {
                        if (InventoryManager.Instance.HasSupplierAreaData(areaId))
                        {
                            base.ShowMsgBox("咱呇咾呤呄呎咓哜呥呦噴噶咾呕丁呆吋吩嚝呉噴呬咾哜吋喑呥嗍昶呉噴呜咀呥呦噴噶吋吩嚝哯呁呯呎呷噶", "哔咺咂喈咬咾呆喊");
                            return;
                        }
                        InventoryManager.Instance.DeleteSupplierArea(areaId);
                        this.LoadSupplierAreas();
                    }
                }
            }
        }

        private inv_supplier_info BuildSupplierInfo()
        {
            inv_supplier_info inv_supplier_info = null;
            // Only a new record gets a creation time. In edit mode the existing creation time is
            // kept.
            if (this._supplierInfo == null)
            {
                inv_supplier_info = new inv_supplier_info();
                inv_supplier_info.t_create_time = new DateTime?(DateTime.Now);
            }
            else
            {
                inv_supplier_info = this._supplierInfo;
            }
            // From here every field is overwritten from the controls, in both modes.
            inv_supplier_info.v_no = this.txbNo.InputValue.ToString();
            inv_supplier_info.i_supplier_type = new int?(this.SelectSupplierItem.pk);
            inv_supplier_info.v_supplier_type = this.SelectSupplierItem.v_name;
            // With no area selected, a new record keeps null area fields and an edited one keeps
            // its old area.
            if (this.SelectSupplierArea != null)
            {
                inv_supplier_info.i_supplier_area = new int?(this.SelectSupplierArea.pk);
                inv_supplier_info.v_supplier_area = this.SelectSupplierArea.v_name;
            }
            // The deal style is stored as the combo index, matching how FillSupplierInfo restores
            // it. It is -1 when nothing is selected.
            inv_supplier_info.i_deal_style = new int?(this.cmbxDealStyle.SelectedIndex);
            inv_supplier_info.i_operator_pk = PublicVariables.CurrentUser.i_operator_pk;
            // Both timestamps are reset to the current time on every save, whether the record is
            // new or edited.
            inv_supplier_info.t_modify = new DateTime?(DateTime.Now);
            inv_supplier_info.t_record = new DateTime?(DateTime.Now);
            inv_supplier_info.v_address = this.txbAddr.InputValue;
            inv_supplier_info.v_bank_account = this.txbAccount.InputValue;
            inv_supplier_info.v_bank_name = this.txbBank.InputValue;
            inv_supplier_info.v_contact_name = this.txbContact.InputValue;
            inv_supplier_info.v_telphone = this.txbTelphone.InputValue;
            inv_supplier_info.v_name = this.txbName.InputValue;
            inv_supplier_info.v_operator = PublicVariables.CurrentUser.v_name;
            inv_supplier_info.v_remark = this.txbRemark.InputValue;
            // The short name is derived again from the current name on each save, so it follows
            // any rename.
            inv_supplier_info.v_short_name = VeltaVia.Modules.Common.PinYinLogogramToString.GetSpellCode(inv_supplier_info.v_name);
            inv_supplier_info.v_tax_code = this.txbTaxCode.InputValue;
            return inv_supplier_info;
        }
    }
}
