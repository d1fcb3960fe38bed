/*
 * Edits the lock record tied to one hand record: shoe control, shoe box, shoe card, locker control
 * and locker box numbers. The window opens with a hand and its lock record. On load it fetches
 * every hand record and every lock record from HandManager and fills the text boxes from the two
 * current objects. Saving copies the text boxes back into the lock record and either adds it or
 * updates it through HandManager. The next buttons walk the hand list in the order it was
 * returned, finding or prefilling the next lock record and rebinding the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.LockView
{
    /// <summary>
    /// EditHandLockView.xaml 的交互逻辑
    /// </summary>
    public partial class EditHandLockView : WindowBase
    {
        public EditHandLockView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The hand and lock record currently on screen. Both must be set before load, since
        /// BindingShowHoldModel reads them without null checks; the next buttons replace them.
        /// </summary>
        base_hand_info current_model = null;
        base_hand_lock_info current_lock_model = null;

        /// <summary>
        /// Filled on load with all hand records and all lock records. Navigation finds the current
        /// hand by v_no in the first list and its lock record by v_hand_no in the second.
        /// </summary>
        List<base_hand_info> m_model_list = null;
        List<base_hand_lock_info> m_lock_model_list = null;

        /// <summary>
        /// Opens the editor on a given record pair; the parameterless constructor leaves both null.
        /// </summary>
        public EditHandLockView(base_hand_lock_info model, base_hand_info hand)
            : this()
        {
            current_lock_model = model;
            current_model = hand;
        }

        /// <summary>
        /// 保存信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // All five text boxes are trimmed and written into the lock record, and t_create is
            // reset to now on every save, for new and existing records alike.
            bool ret = false;
            if (current_lock_model != null)
            {
                current_lock_model.v_shoe_ctrl = tnHandShoeControlNo.Text.Trim();
                current_lock_model.v_lockers_ctrl = tnHandBoxControlNo.Text.Trim();

                current_lock_model.v_shoe_card_no = tnHandCardNo.Text.Trim();
                current_lock_model.v_shoe_box_no = tbHandShowNo.Text.Trim();
                current_lock_model.v_lockers_box_no = tnHandBoxNo.Text.Trim();
                current_lock_model.t_create = DateTime.Now;
                // A pk of 0 means the record is not yet stored, for example one prefilled by the
                // next buttons, so it is added; any other pk updates the stored row.
                if (current_lock_model.pk == 0)
                {

                    ret = HandManager.Instance.AddHandLock(current_lock_model);
                }
                else
                {
                    ret = HandManager.Instance.UpdateHandLockInfo(current_lock_model);
                }
            }
            // Only success is reported; ret stays false when there is no lock record.
            if (ret)
            {
                MessageBoxHelper.ShowMessageBox("保存成功!", "提示");
            }
        }


        /// <summary>
        /// Fills the form from current_model and current_lock_model. The two control-number boxes
        /// are overwritten only when the stored value is non-empty, so an empty value leaves
        /// whatever the box already held, such as the previous hand's entry after moving next.
        /// </summary>
        private void BindingShowHoldModel()
        {
            tbHandNo.Text = current_model.v_no;
            tbHandName.Text = current_model.v_name;
            tnHandTypeName.Text = current_model.v_type_name;
            if (!string.IsNullOrEmpty(current_lock_model.v_shoe_ctrl))
            {
                tnHandShoeControlNo.Text = current_lock_model.v_shoe_ctrl;
            }

            // Both box-number fields show the stored shoe and locker box numbers.
            tbHandShowNo.Text = current_lock_model.v_shoe_box_no;
            if (!string.IsNullOrEmpty(current_lock_model.v_lockers_ctrl))
            {
                tnHandBoxControlNo.Text = current_lock_model.v_lockers_ctrl;
            }

            tnHandBoxNo.Text = current_lock_model.v_lockers_box_no;
            tnHandCardNo.Text = current_lock_model.v_shoe_card_no; ;
        }



        /// <summary>
        /// 编辑下一个
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {

            // Finds the current hand's position by number. With 3 hands and the current one at
            // index 2, index < count - 1 fails and nothing changes; a number not in the list gives
            // -1 and also stays put. Nothing is saved here, so edits in the boxes are replaced by
            // the rebind.
            int count = m_model_list.Count;
            string sCurrentNo = current_model.v_no;
            int index = m_model_list.FindIndex(m => m.v_no == sCurrentNo);
            if (index != -1 && index < count - 1)
            {
                index++;
                current_model = m_model_list[index];
                if (current_model != null)
                {
                    string sNextNo = current_model.v_no;
                    // A missing lock record becomes a new unsaved one prefilled from the hand: the
                    // hand number goes into v_hand_no, v_lockers_box_no and v_shoe_box_no, and
                    // v_cabinet_lock_isn goes into v_shoe_card_no.
                    current_lock_model = m_lock_model_list.FirstOrDefault(m1 => m1.v_hand_no == sNextNo);
                    if (current_lock_model == null)
                    {
                        current_lock_model = new base_hand_lock_info();
                        current_lock_model.v_hand_no = current_model.v_no;
                        current_lock_model.v_lockers_box_no = current_model.v_no;
                        current_lock_model.v_shoe_card_no = current_model.v_cabinet_lock_isn;
                        current_lock_model.v_shoe_box_no = current_model.v_no;
                    }
                    BindingShowHoldModel();
                }
            }
        }
        /// <summary>
        /// 编辑下一个并保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNextSave_Click(object sender, RoutedEventArgs e)
        {
            bool ret = false;
            int count = m_model_list.Count;
            string sCurrentNo = current_model.v_no;
            // The index is taken before saving, from the hand shown when the button was pressed.
            int index = m_model_list.FindIndex(m => m.v_no == sCurrentNo);
            // Saves the current record as shown first, then moves to the next wristband; on the
            // last entry no move happens.
            if (current_lock_model != null)
            {
                current_lock_model.v_shoe_ctrl = tnHandShoeControlNo.Text.Trim();
                current_lock_model.v_lockers_ctrl = tnHandBoxControlNo.Text.Trim();

                current_lock_model.v_shoe_card_no = tnHandCardNo.Text.Trim();
                current_lock_model.v_shoe_box_no = tbHandShowNo.Text.Trim();
                current_lock_model.v_lockers_box_no = tnHandBoxNo.Text.Trim();
                current_lock_model.t_create = DateTime.Now;
                if (current_lock_model.pk == 0)
                {

                    ret = HandManager.Instance.AddHandLock(current_lock_model);
                }
                else
                {
                    ret = HandManager.Instance.UpdateHandLockInfo(current_lock_model);
                }
            }
            // Uses the same movement and prefill rules as btnNext_Click.
            if (index != -1 && index < count - 1)
            {
                index++;
                current_model = m_model_list[index];
                if (current_model != null)
                {
                    string sNextNo = current_model.v_no;
                    current_lock_model = m_lock_model_list.FirstOrDefault(m1 => m1.v_hand_no == sNextNo);
                    if (current_lock_model == null)
                    {
                        current_lock_model = new base_hand_lock_info();
                        current_lock_model.v_hand_no = current_model.v_no;
                        current_lock_model.v_lockers_box_no = current_model.v_no;
                        current_lock_model.v_shoe_card_no = current_model.v_cabinet_lock_isn;
                        current_lock_model.v_shoe_box_no = current_model.v_no;
                    }
                    BindingShowHoldModel();
                }
            }
            // The failure message depends only on the save result, not on whether a move happened.
            if (!ret)
            {
                MessageBoxHelper.ShowMessageBox("保存下一个失败!", "提示");
            }
        }   

        /// <summary>
        /// 显示界面信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void window_Base_Loaded(object sender, RoutedEventArgs e)
        {
            // Both lists are loaded here, before the first bind, and are not reloaded after saves.
            m_model_list = HandManager.Instance.GetHandModelList();
            m_lock_model_list = HandManager.Instance.GetHandLockList();
            BindingShowHoldModel();
        }

    }
}
