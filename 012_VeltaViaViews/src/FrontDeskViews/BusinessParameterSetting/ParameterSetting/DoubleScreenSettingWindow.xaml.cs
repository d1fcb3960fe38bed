/*
 * Edits the dual-screen display settings for the current site: one setting record, plus three
 * child lists (images, video/audio/executable files, and media text). The record is found by the
 * site number resolved from this machine's MAC address; on first use, a new record is built from
 * the control defaults and inserted. Every child-list button writes its change to
 * DoubleScreenSettingManager at once and then reloads the list. Save writes only the main record's
 * fields back. All handlers share selectModel, whose pk keys every child query, so Window_Loaded
 * must have set it before any button or radio handler runs.
 */
using System;
using System.Linq;
using System.Windows;
using QuaviNex.Common;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.StaticVariables;
using System.Collections.Generic;
using GarviTro;
using System.IO;
using System.Windows.Controls;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    /// <summary>
    /// DoubleScreenSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DoubleScreenSettingWindow : WindowBase
    {
        /// <summary>
        /// 广告列表
        /// </summary>
        private List<base_gl_double_screen> _doubleScreensImgOrAdvertising;
        /// <summary>
        /// 广告列表
        /// </summary>
        public List<base_gl_double_screen> DoubleScreensImgOrAdvertising
        {
            // Holds either the type 0 (image) rows or the type 1 (video/audio/executable) rows,
            // depending on which show-type radio button is checked.
            get { return this._doubleScreensImgOrAdvertising; }
            set
            {
                this._doubleScreensImgOrAdvertising = value;
                // Handlers here replace the whole list instead of editing it in place, so raising
                // the change from this setter is what lets a binding on this property show the
                // reloaded rows.
                base.OnPropertyChanged("DoubleScreensImgOrAdvertising");
            }
        }

        /// <summary>
        /// 当前选中的图片或广告
        /// </summary>
        private base_gl_double_screen _selectImgOrAdvertising;
        /// <summary>
        /// 当前选中的图片或广告
        /// </summary>
        public base_gl_double_screen SelectImgOrAdvertising
        {
            // Read by the delete, up and down buttons of the image/advertising list; null means no
            // row is chosen.
            get { return this._selectImgOrAdvertising; }
            set
            {
                this._selectImgOrAdvertising = value;
                base.OnPropertyChanged("SelectImgOrAdvertising");
            }
        }

        /// <summary>
        /// 媒体文本
        /// </summary>
        private List<base_gl_double_screen> _doubleScreensMedia;
        /// <summary>
        /// 媒体文本
        /// </summary>
        public List<base_gl_double_screen> DoubleScreensMedia
        {
            // Holds only the type 2 (media text) rows of the current setting record.
            get { return this._doubleScreensMedia; }
            set
            {
                this._doubleScreensMedia = value;
                base.OnPropertyChanged("DoubleScreensMedia");
            }
        }

        /// <summary>
        /// 当前选中媒体文本
        /// </summary>
        private base_gl_double_screen _selectMedia;
        /// <summary>
        /// 当前选中的媒体文本
        /// </summary>
        public base_gl_double_screen SelectMedia
        {
            // Read by the media text delete and move buttons; null means no row is chosen.
            get { return this._selectMedia; }
            set
            {
                this._selectMedia = value;
                base.OnPropertyChanged("SelectMedia");
            }
        }

        public DoubleScreenSettingWindow()
        {
            // Both lists are created before InitializeComponent, so the properties return empty
            // lists rather than null until Window_Loaded fills them.
            this._doubleScreensImgOrAdvertising = new List<base_gl_double_screen>();
            this._doubleScreensMedia = new List<base_gl_double_screen>();
            InitializeComponent();
        }

        /// <summary>
        /// 当前选中的对象 
        /// </summary>
        base_double_screen_setting selectModel = null;

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The combo box items are boxed ints 1 to 100, so setting SelectedItem to an int such
            // as 30 matches the item by value.
            for (int i = 1; i <= 100; i++)
            {
                this.cbNoCutAdvertisingTime.Items.Add(i);
            }            
            // 30 is the default chosen before any record is read; the stored value replaces it
            // when a record exists, and a new record keeps it.
            this.cbNoCutAdvertisingTime.SelectedItem = 30;
            for (int i = 1; i <= 100; i++)
            {
                this.cbCutAdvertisingTime.Items.Add(i);
            }
            // 3 is the default for the cut time, applied in the same way as the no-cut default
            // above.
            this.cbCutAdvertisingTime.SelectedItem = 3;

            //切换图片广告类型
            this.radioButtonShowTypeImg.Checked += RadioButtonImg_Checked;
            // The handlers are attached before the radio buttons are set below, so each IsChecked
            // = true in this method fires a handler that reloads DoubleScreensImgOrAdvertising.
            this.radioButtonAdvertising.Checked += RadioButtonAdvertising_Checked;

            // This site number is both the lookup key for the setting record and the value written
            // into v_mac when a new record is created.
            string siteNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            // A null result means this site has no setting record yet, which leads to the insert
            // branch below.
            this.selectModel = DoubleScreenSettingManager.Instance.GetDoubleScreenSetModel(siteNo);

            if (this.selectModel != null)
            {
                // The stored flags are ints, where 1 means on; any other value leaves the check
                // box unchecked.
                this.zenrarenCheckBoxOpenDoubleScreen.IsChecked = selectModel.i_open_double_screen == 1;
                this.cbNoCutAdvertisingTime.SelectedItem = selectModel.i_no_cut_advertising_time;
                // The image mode is checked first as the default, which fires
                // RadioButtonImg_Checked and loads the type 0 rows.
                this.radioButtonShowTypeImg.IsChecked = true;

                this.DoubleScreensImgOrAdvertising = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(selectModel.pk, 0);

                // Show type 1 switches to the type 1 rows and checks the advertising radio, whose
                // handler loads the same type 1 list again; any other value stays in image mode.
                if (selectModel.i_show_type == 1)
                {
                    this.DoubleScreensImgOrAdvertising = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(selectModel.pk, 1);
                    this.radioButtonAdvertising.IsChecked = true;
                }
                this.cbCutAdvertisingTime.SelectedItem = selectModel.i_cut_advertising_time;
                // Adaptive is the default for the display type: 1 selects middle, 2 selects
                // scaling, and any other value stays adaptive. btnSave_Click writes back with the
                // same 0/1/2 mapping.
                this.radioButtonAdvertisingAdaptive.IsChecked = true;
                if (selectModel.i_advertising_show_type == 1)
                {
                    this.radioButtonAdvertisingMiddle.IsChecked = true;
                }
                else if (selectModel.i_advertising_show_type == 2)
                {
                    this.radioButtonAdvertisingScaling.IsChecked = true;
                }


                // The media text list is loaded once here and is not affected by the
                // image/advertising radio buttons.
                this.DoubleScreensMedia = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(selectModel.pk, 2);

                this.zenrarenCheckBoxOrderMealShowImage.IsChecked = (selectModel.i_order_meal_show_image == 1);
                this.ZenrarenTextBoxExServeItemPath.Text = selectModel.v_serve_item_path;
                // The serve item display type uses the same mapping as the advertising display
                // type: 0 adaptive, 1 middle, 2 scaling.
                this.radioButtonServeAdaptive.IsChecked = true;
                if (selectModel.i_serve_itme_show_type == 1)
                {
                    this.radioButtonServeMiddle.IsChecked = true;
                }
                else if (selectModel.i_serve_itme_show_type == 2)
                {
                    this.radioButtonServeScaling.IsChecked = true;
                }
                this.zenrarenCheckBoxShowModel.IsChecked = (selectModel.i_show_model == 1);
            }
            else
            {
                // First-time setup: the record is filled from the controls' current defaults, e.g.
                // no-cut time 30, cut time 3 and show type 0, then inserted so that later child
                // rows have a parent record.
                base_double_screen_setting model = new base_double_screen_setting();
                // Assigned before the radio button is checked below, so the handler that fires
                // finds a non-null model.
                this.selectModel = model;
                model.i_open_double_screen = (bool)this.zenrarenCheckBoxOpenDoubleScreen.IsChecked ? 1 : 0;
                model.i_no_cut_advertising_time = (int)this.cbNoCutAdvertisingTime.SelectedItem;
                model.i_show_type = 0;
                // Checking image mode here fires RadioButtonImg_Checked, which reads
                // selectModel.pk of the row that is not yet inserted at this point.
                this.radioButtonShowTypeImg.IsChecked = true;
                if ((bool)this.radioButtonAdvertising.IsChecked)
                {
                    model.i_show_type = 1;
                }
                model.i_cut_advertising_time =(int) this.cbCutAdvertisingTime.SelectedItem;
                model.i_advertising_show_type = 0;
                if ((bool)this.radioButtonAdvertisingMiddle.IsChecked)
                {
                    model.i_advertising_show_type = 1;
                }
                else if ((bool)this.radioButtonAdvertisingScaling.IsChecked)
                {
                    model.i_advertising_show_type = 2;
                }

                model.i_order_meal_show_image = (bool)this.zenrarenCheckBoxOrderMealShowImage.IsChecked ? 1 : 0;
                model.v_serve_item_path = this.ZenrarenTextBoxExServeItemPath.Text;
                model.i_serve_itme_show_type = 0;
                if ((bool)this.radioButtonServeMiddle.IsChecked)
                {
                    model.i_serve_itme_show_type = 1;
                }
                else if ((bool)this.radioButtonServeScaling.IsChecked)
                {
                    model.i_serve_itme_show_type = 2;
                }
                model.i_show_model = (bool)this.zenrarenCheckBoxShowModel.IsChecked ? 1 : 0;

                // Stores the same site number that was used for the lookup above.
                model.v_mac = siteNo;
                model.t_create_time = DateTime.Now;
                model.v_operate_name = PublicVariables.CurrentUser.v_name;
                model.i_operate_pk = PublicVariables.CurrentUser.pk;

                // Child rows added later take their i_double_screen_pk from selectModel.pk, so
                // they depend on this inserted record.
                DoubleScreenSettingManager.Instance.AddDoubleScreenSet(model);
                this.selectModel = model;
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Save reads every control back into selectModel using the same encodings
            // Window_Loaded uses, then issues one update; the child lists are not written here
            // because their buttons already stored each change.
            this.selectModel.i_open_double_screen = (bool)this.zenrarenCheckBoxOpenDoubleScreen.IsChecked ? 1 : 0;
            this.selectModel.i_no_cut_advertising_time = (int)this.cbNoCutAdvertisingTime.SelectedItem;
            this.selectModel.i_show_type = 0;
            // Show type is 1 only when the advertising radio is checked; otherwise it is 0.
            if ((bool)this.radioButtonAdvertising.IsChecked)
            {
                this.selectModel.i_show_type = 1;
            }

            this.selectModel.i_cut_advertising_time = (int)this.cbCutAdvertisingTime.SelectedItem;
            this.selectModel.i_advertising_show_type = 0;
            // Middle gives 1, scaling gives 2, and neither checked (adaptive) gives 0.
            if ((bool)this.radioButtonAdvertisingMiddle.IsChecked)
            {
                this.selectModel.i_advertising_show_type = 1;
            }
            else if ((bool)this.radioButtonAdvertisingScaling.IsChecked)
            {
                this.selectModel.i_advertising_show_type = 2;
            }

            this.selectModel.i_order_meal_show_image = (bool)this.zenrarenCheckBoxOrderMealShowImage.IsChecked ? 1 : 0;
            // The text box value is saved as it stands, so a typed path overrides a folder chosen
            // earlier with btnSelectDirectory_Click.
            this.selectModel.v_serve_item_path = this.ZenrarenTextBoxExServeItemPath.Text;
            this.selectModel.i_serve_itme_show_type = 0;
            if ((bool)this.radioButtonServeMiddle.IsChecked)
            {
                this.selectModel.i_serve_itme_show_type = 1;
            }
            else if ((bool)this.radioButtonServeScaling.IsChecked)
            {
                this.selectModel.i_serve_itme_show_type = 2;
            }
            this.selectModel.i_show_model = (bool)this.zenrarenCheckBoxShowModel.IsChecked ? 1 : 0;

            // The update runs before the message box, and the window closes only after the user
            // dismisses the message.
            DoubleScreenSettingManager.Instance.UpdateDoubleScreenSet(this.selectModel);
            MessageBoxHelper.ShowDialog("保存成功!", "提示");
            this.Close();
        }

        /// <summary>
        /// 添加广告
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog;
            // In advertising mode the picker accepts images, video, audio and executable files; in
            // image mode it accepts image files only.
            if ((bool)this.radioButtonAdvertising.IsChecked)
            {
                dialog = new System.Windows.Forms.OpenFileDialog
                {
                    Filter = "图片文件|*.jpg;*.jpeg;*.png;*.bmp|视频文件|*.wmv;*.avi;*.mpg;*.mpeg;*.rm;*.rmvb;*.mp4|音频文件|*.mp3|可执行文件|*.exe;*.bat;*.com;*.cmd",
                    Multiselect = false,
                    RestoreDirectory = true,
                };
            }
            else
            {
                dialog = new System.Windows.Forms.OpenFileDialog
                {
                    Filter = "图片文件|*.jpg;*.jpeg;*.png;*.bmp",
                    Multiselect = false,
                    RestoreDirectory = true,
                };
            }

            // If the dialog is cancelled, nothing is added.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                base_gl_double_screen model = new base_gl_double_screen();
                model.i_type = 0;
                // v_no is first taken from GetMaxNo for type 0 and then overwritten with the type
                // 1 value in advertising mode; both are scoped to this parent record. v_no is the
                // order key that the up and down buttons swap.
                model.v_no = DoubleScreenSettingManager.Instance.GetMaxNo(this.selectModel.pk, 0).ToString();
                if ((bool)this.radioButtonAdvertising.IsChecked)
                {
                    model.i_type = 1;
                    model.v_no = DoubleScreenSettingManager.Instance.GetMaxNo(this.selectModel.pk, 1).ToString();
                }
                model.i_operate_pk = PublicVariables.CurrentUser.pk;
                model.v_operate_name = PublicVariables.CurrentUser.v_name;
                model.t_create_time = DateTime.Now;
                // For a picked file C:\ads\promo.mp4, v_name becomes "promo" and v_file_path
                // becomes the full path; only the path is stored, and the file itself stays where
                // it is.
                model.v_name = Path.GetFileNameWithoutExtension(dialog.FileName);
                model.v_file_path = Path.GetFullPath(dialog.FileName);
                model.i_double_screen_pk = this.selectModel.pk;
                DoubleScreenSettingManager.Instance.AddGlDoubleScreenSet(model);
                // The type 0 reload is replaced by the type 1 reload in advertising mode, so the
                // list ends up matching the checked radio button.
                this.DoubleScreensImgOrAdvertising = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(this.selectModel.pk, 0);
                if ((bool)this.radioButtonAdvertising.IsChecked)
                {
                    this.DoubleScreensImgOrAdvertising = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(this.selectModel.pk, 1);
                }
            }
        }

        /// <summary>
        /// 删除广告
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, this returns silently, unlike the move buttons, which show a
            // prompt.
            if (this.SelectImgOrAdvertising == null)
            { return; }

            // Only the selected row is deleted; the remaining rows keep their v_no values and are
            // not renumbered.
            bool result = DoubleScreenSettingManager.Instance.DeleteGlDoubleScreenSet(this.SelectImgOrAdvertising.pk);

            if (!result)
            {
                MessageBoxHelper.ShowDialog("未知错误!","提示");
            }
            else
            {
                MessageBoxHelper.ShowDialog("删除成功!", "提示");
                // The list is reloaded only after a successful delete, in whichever mode is
                // currently checked.
                this.DoubleScreensImgOrAdvertising = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(this.selectModel.pk, 0);
                if ((bool)this.radioButtonAdvertising.IsChecked)
                {
                    this.DoubleScreensImgOrAdvertising = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(this.selectModel.pk, 1);
                }
            }
        }

        

        /// <summary>
        /// 向上移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            // Moving up swaps the v_no of the selected row with the row above it in the currently
            // loaded list.
            if (this.SelectImgOrAdvertising == null)
            {
                MessageBoxHelper.ShowDialog("请选择您要操作的项!","提示");
                return;
            }
            else
            {
                if (this.DoubleScreensImgOrAdvertising == null || DoubleScreensImgOrAdvertising.Count == 0)
                {
                    return;
                }
                // Rows are compared by pk, so the first-row check does not depend on object
                // identity.
                if (this.DoubleScreensImgOrAdvertising.FirstOrDefault().pk == this.SelectImgOrAdvertising.pk)
                {
                    MessageBoxHelper.ShowDialog("您选择的是第一条数据,无法上移!", "提示");
                    return;
                }
                // index <= 0 also covers a selected row that is no longer in the loaded list
                // (index -1).
                int index = this.DoubleScreensImgOrAdvertising.FindIndex(item => item.pk == this.SelectImgOrAdvertising.pk);
                if (index <= 0)
                {
                    return;
                }
                // Example: if the selected row has v_no "5" and the row above has "3", the
                // selected row is saved with "3" and the other row with "5". The two updates are
                // separate calls.
                string temp = this.SelectImgOrAdvertising.v_no;
                base_gl_double_screen cur = this.DoubleScreensImgOrAdvertising[index - 1];
                this.SelectImgOrAdvertising.v_no = cur.v_no;
                DoubleScreenSettingManager.Instance.UpdateGlDoubleScreenSet(this.SelectImgOrAdvertising);
                cur.v_no = temp;
                DoubleScreenSettingManager.Instance.UpdateGlDoubleScreenSet(cur);

                // The list is reloaded from the manager rather than reordered in memory, so the
                // new order comes from the stored v_no values.
                this.DoubleScreensImgOrAdvertising = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(this.selectModel.pk, 0);
                if ((bool)this.radioButtonAdvertising.IsChecked)
                {
                    this.DoubleScreensImgOrAdvertising = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(this.selectModel.pk, 1);
                }
            }
        }

        /// <summary>
        /// 向下移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            // Moving down mirrors btnUp_Click, swapping v_no with the next row instead of the
            // previous one.
            if (this.SelectImgOrAdvertising == null)
            {
                MessageBoxHelper.ShowDialog("请选择您要操作的项!","提示");
                return;
            }
            else
            {
                // Once the last row is excluded here, index + 1 below stays inside the list
                // whenever the selected row is found.
                if(this.DoubleScreensImgOrAdvertising.Last().pk == this.SelectImgOrAdvertising.pk)
                {
                    MessageBoxHelper.ShowDialog("您选择的是最后一条数据,无法下移!", "提示");
                    return;
                }
                int index = this.DoubleScreensImgOrAdvertising.FindIndex(item => item.pk == this.SelectImgOrAdvertising.pk);
                if (index < 0)
                {
                    return;
                }
                // The same two-step swap as in btnUp_Click, with each side of the swap persisted
                // by its own update.
                string temp = this.SelectImgOrAdvertising.v_no;
                base_gl_double_screen cur = this.DoubleScreensImgOrAdvertising[index + 1];
                this.SelectImgOrAdvertising.v_no = cur.v_no;
                DoubleScreenSettingManager.Instance.UpdateGlDoubleScreenSet(this.SelectImgOrAdvertising);
                cur.v_no = temp;
                DoubleScreenSettingManager.Instance.UpdateGlDoubleScreenSet(cur);

                this.DoubleScreensImgOrAdvertising = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(this.selectModel.pk, 0);
                if ((bool)this.radioButtonAdvertising.IsChecked)
                {
                    this.DoubleScreensImgOrAdvertising = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(this.selectModel.pk, 1);
                }
            }
        }

        /// <summary>
        /// 添加媒体文本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddAdvertising_Click(object sender, RoutedEventArgs e)
        {
            // The text is entered in a modal AddAdvertisingWindow owned by this window; its flag
            // signals that the user confirmed.
            AddAdvertisingWindow dialog = new AddAdvertisingWindow();
            dialog.Owner = this;
            dialog.ShowDialog();
            if (dialog.flag)
            {
                // Media text rows are type 2 and store the entered text in v_name, with no file
                // path.
                base_gl_double_screen model = new base_gl_double_screen();
                model.i_type = 2;
                model.i_operate_pk = PublicVariables.CurrentUser.pk;
                model.v_operate_name = PublicVariables.CurrentUser.v_name;
                model.t_create_time = DateTime.Now;
                // The order number is taken from GetMaxNo for type 2 under this parent record,
                // separate from the numbering of the image and advertising rows.
                model.v_no = DoubleScreenSettingManager.Instance.GetMaxNo(this.selectModel.pk, 2).ToString();
                model.v_name = dialog.AdvertisingInfo;
                model.i_double_screen_pk = this.selectModel.pk;
                DoubleScreenSettingManager.Instance.AddGlDoubleScreenSet(model);
                this.DoubleScreensMedia = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(this.selectModel.pk, 2);
            }
        }

        /// <summary>
        /// 删除媒体文本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelAdvertising_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors btnDel_Click for the media text list, always reloading type 2 rows after a
            // successful delete.
            if (this.SelectMedia == null)
            { return; }

            bool result = DoubleScreenSettingManager.Instance.DeleteGlDoubleScreenSet(this.SelectMedia.pk);

            if (!result)
            {
                MessageBoxHelper.ShowDialog("未知错误!", "提示");
            }
            else
            {
                MessageBoxHelper.ShowDialog("删除成功!", "提示");
                this.DoubleScreensMedia = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(this.selectModel.pk, 2);
            }
        }

        /// <summary>
        /// 媒体文本上移
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpAdvertising_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors btnUp_Click for the media text list, swapping v_no with the previous row.
            if (this.SelectMedia == null)
            {
                MessageBoxHelper.ShowDialog("请选择您要操作的项!", "提示");
                return;
            }
            else
            {
                if (this.DoubleScreensMedia == null || DoubleScreensMedia.Count == 0)
                {
                    return;
                }
                // The first row of the media list cannot move up; it is matched by pk against the
                // selection.
                if (this.DoubleScreensMedia.FirstOrDefault().pk == this.SelectMedia.pk)
                {
                    MessageBoxHelper.ShowDialog("您选择的是第一条数据,无法上移!", "提示");
                    return;
                }
                int index = this.DoubleScreensMedia.FindIndex(item => item.pk == this.SelectMedia.pk);
                if (index <= 0)
                {
                    return;
                }
                string temp = this.SelectMedia.v_no;
                base_gl_double_screen cur = this.DoubleScreensMedia[index - 1];
                this.SelectMedia.v_no = cur.v_no;
                DoubleScreenSettingManager.Instance.UpdateGlDoubleScreenSet(this.SelectMedia);
                cur.v_no = temp;
                DoubleScreenSettingManager.Instance.UpdateGlDoubleScreenSet(cur);

                this.DoubleScreensMedia = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(this.selectModel.pk, 2);
            }
        }

        /// <summary>
        /// 媒体文本下移
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDownAdvertising_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors btnDown_Click for the media text list, swapping v_no with the next row.
            if (this.SelectMedia == null)
            {
                MessageBoxHelper.ShowDialog("请选择您要操作的项!", "提示");
                return;
            }
            else
            {
                // Excluding the last row keeps index + 1 inside the list for a found selection.
                if (this.DoubleScreensMedia.Last().pk == this.SelectMedia.pk)
                {
                    MessageBoxHelper.ShowDialog("您选择的是最后一条数据,无法下移!", "提示");
                    return;
                }
                int index = this.DoubleScreensMedia.FindIndex(item => item.pk == this.SelectMedia.pk);
                if (index < 0)
                {
                    return;
                }
                string temp = this.SelectMedia.v_no;
                base_gl_double_screen cur = this.DoubleScreensMedia[index + 1];
                this.SelectMedia.v_no = cur.v_no;
                DoubleScreenSettingManager.Instance.UpdateGlDoubleScreenSet(this.SelectMedia);
                cur.v_no = temp;
                DoubleScreenSettingManager.Instance.UpdateGlDoubleScreenSet(cur);

                this.DoubleScreensMedia = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(this.selectModel.pk, 2);
            }
        }

        /// <summary>
        /// 图片类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButtonImg_Checked(object sender, RoutedEventArgs e)
        {
            // Runs whenever the image radio becomes checked, including the programmatic checks in
            // Window_Loaded, and reloads the type 0 rows for selectModel.pk.
            ImgOrAdvertising.Header = "图片广告";
            DoubleScreensImgOrAdvertising = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(selectModel.pk, 0);
        }

        /// <summary>
        /// 广告类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButtonAdvertising_Checked(object sender, RoutedEventArgs e)
        {
            // Reloads the type 1 rows, the only list type btnAdd_Click offers video, audio and
            // executable files for.
            ImgOrAdvertising.Header = "视频 / 音频 / 可执行文件";
            DoubleScreensImgOrAdvertising = DoubleScreenSettingManager.Instance.GetGlDoubleScreenSetList(selectModel.pk, 1);
        }

        /// <summary>
        /// 选择路径
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectDirectory_Click(object sender, RoutedEventArgs e)
        {
            // The folder picker allows creating a new folder from within the dialog.
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "请选择文件夹";
            dialog.ShowNewFolderButton = true;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Unlike the other fields, the chosen folder is saved immediately. The update also
                // writes all other selectModel fields as they were last set by Window_Loaded or
                // btnSave_Click, not the current state of the controls.
                this.selectModel.v_serve_item_path = dialog.SelectedPath;
                DoubleScreenSettingManager.Instance.UpdateDoubleScreenSet(this.selectModel);
                // The text box is updated after the save, so a later Save writes the same path
                // again unless the user edits it.
                this.ZenrarenTextBoxExServeItemPath.Text = dialog.SelectedPath;
            }

        }
    }

}
