/*
 * Builds a list of other rooms that can be merged into a selected room, and links the ticked ones
 * to it. SelectRoomInfo must be set by the caller before the window loads; otherwise the load
 * handler returns and the list stays empty. Load collects rooms that have a check-in record into
 * an unfiltered master list, and the query button refilters that list by room type and room number
 * text. The check box handlers maintain a separate list of ticked rows, and OK writes shared link
 * fields to those rooms and to the selected room through RoomInfoManager.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;


namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
    public partial class UnitedRoomWindow : WindowBase
    {
        #region 绑定数据源
        /// <summary>
        /// 房间类型列表
        /// </summary>
        private List<base_room_type> roomTypeList;
        public List<base_room_type> RoomTypeList
        {
            get { return roomTypeList; }
            // Raising the notification on assignment lets bindings refresh the grid; changes
            // inside the list itself are not announced by this setter.
            set { roomTypeList = value; OnPropertyChanged("RoomTypeList"); }
        }

        /// <summary>
        ///  选择房间类类型
        /// </summary>
        private base_room_type selectRoomTypeModel;
        public base_room_type SelectRoomTypeModel
        {
            get { return selectRoomTypeModel; }
            set
            {
                selectRoomTypeModel = value;
                OnPropertyChanged("SelectRoomTypeModel");
            }
        }

        /// <summary>
        /// 客房入住消费类列表
        /// </summary>
        private List<RoomCheckInforClass> mRoomCheckInforClassList = new List<RoomCheckInforClass>();
        public List<RoomCheckInforClass> RoomCheckInforClassList
        {
            get { return mRoomCheckInforClassList; }
            set { mRoomCheckInforClassList = value; OnPropertyChanged("RoomCheckInforClassList"); }
        }

        /// <summary>
        /// Built once on load; every query starts again from this list, so filters from earlier
        /// queries do not stack.
        /// </summary>
        List<RoomCheckInforClass> mRoomCheckInforClassList_Single = new List<RoomCheckInforClass>();

        //选择已选中的集合
        List<RoomCheckInforClass> mRoomCheckInforClassList_Ck = new List<RoomCheckInforClass>(); 

        /// <summary>
        /// Public so the opener can assign it before the window is shown; the load handler and OK
        /// both read it.
        /// </summary>
        public RoomInforClass SelectRoomInfo;
        #endregion
        public UnitedRoomWindow()
        {
            InitializeComponent();
        }
    

        private void UnitedRoomWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if(SelectRoomInfo==null)
            {
                return;
            }
            this.textBoxBillNo.Text = this.SelectRoomInfo.RoomInfoModel.v_dd_no;
            this.textBoxRoomName.Text = this.SelectRoomInfo.RoomInfoModel.v_name;
            this.textBoxOperator.Text = this.SelectRoomInfo.RoomCheckInfo.v_operater;

            this.RoomTypeList = RoomInfoManager.Instance.GetGuestRoomTypeModelList();

            List<base_room_Info> mRoomInfoModel = RoomInfoManager.Instance.GetRoomInfoModelList();

            // Only rooms with i_op_status 0 and i_status 1 remain candidates.
            mRoomInfoModel = mRoomInfoModel.Where(p => p.i_op_status == 0 && p.i_status == 1).ToList();



            List<base_room_Info> mRoomInfoModelList = new List<base_room_Info>();

            // Keeps only rooms whose i_czlx_pk matches a guest room type, grouped in room type
            // order; rooms of any other type are dropped.
            foreach (var item in this.RoomTypeList)
            {
                mRoomInfoModelList.AddRange(mRoomInfoModel.Where(p => p.i_czlx_pk == item.pk));
            }

            foreach (base_room_Info item in mRoomInfoModelList)
            {

               
                // The selected room itself is skipped so it cannot be offered for merging into
                // itself.
                if (item.pk == this.SelectRoomInfo.RoomInfoModel.pk)
                {
                    continue;
                }
                if (item.i_op_status != 0 || item.i_status != 1)
                {
                    continue;
                }

                guest_room_checking_in_info mGuest_Room_Checking_in_InfoModel = GuestRoomManager.Instance.GetDdNoGuestRoomInfoModel(item.v_dd_no);


                // Rooms without a check-in record for their v_dd_no are not offered.
                if (mGuest_Room_Checking_in_InfoModel == null)
                {
                    continue;
                }



                RoomCheckInforClass mRoomCheckInforClass = new RoomCheckInforClass();
                mRoomCheckInforClass.CheckInfoModel = mGuest_Room_Checking_in_InfoModel;
                mRoomCheckInforClass.RoomInfoModel = item;
                mRoomCheckInforClass.IsChecked = false;
               

                mRoomCheckInforClassList_Single.Add(mRoomCheckInforClass);
            }
            // The master list instance itself is shown, until a query replaces it with filtered
            // copies.
            RoomCheckInforClassList = mRoomCheckInforClassList_Single;
        }
        private void chbCheckAll_CheckedChanged(object sender, RoutedEventArgs e)
        {
            //全选时，选中
            mRoomCheckInforClassList_Ck.Clear();
            // Ticks only the rows currently shown, which after a query is just the filtered
            // subset.
            foreach (RoomCheckInforClass item in this.RoomCheckInforClassList)
            {
                item.IsChecked = true;
                mRoomCheckInforClassList_Ck.Add(item);
            }
        }

        /// <summary>
        /// Rows hidden by a query keep their IsChecked value, but the ticked list is emptied
        /// regardless.
        /// </summary>
        private void chbCheckAll_UnCheckedChanged(object sender, RoutedEventArgs e)
        {
            //反选时，全部赋值为不选中
            mRoomCheckInforClassList_Ck.Clear();
            foreach (RoomCheckInforClass item in this.RoomCheckInforClassList)
            {
                item.IsChecked = false;
            }
        }
        private void chbCheckSingle_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // Reads the grid's current row rather than the sender, then looks up the shown row
            // with the same room pk.
            RoomCheckInforClass select = this.TzxDataGrid.SelectedItem as RoomCheckInforClass;
            if (select == null)
            {
               
            }
            else
            {
              
                RoomCheckInforClass newModel = this.RoomCheckInforClassList.FirstOrDefault(p => p.RoomInfoModel.pk == select.RoomInfoModel.pk);
               
                if (newModel == null)
                {
                    return;
                }
                //在单个被选中，要把该选中的值赋给已选中的对象
                if (newModel.IsChecked == true)
                {
                    //如果没有就添加
                    if (!mRoomCheckInforClassList_Ck.Contains(newModel))
                    {
                        mRoomCheckInforClassList_Ck.Add(newModel);
                    }
                }

                //要把非该选中的值移除掉了
                else
                {
                    //如果含有就移除
                    if (mRoomCheckInforClassList_Ck.Contains(newModel))
                    {
                        mRoomCheckInforClassList_Ck.Remove(newModel);
                    }

                }
            }
        }

        /// <summary>
        /// 合并查询查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonQuady(object sender, RoutedEventArgs e)
        {
            RoomCheckInforClassList = mRoomCheckInforClassList_Single;
            if (SelectRoomTypeModel != null)
            {
                // For example, with a type whose pk is 3 selected, only rooms with i_czlx_pk 3
                // stay.
                RoomCheckInforClassList = RoomCheckInforClassList.Where(p => p.RoomInfoModel.i_czlx_pk == this.SelectRoomTypeModel.pk).ToList();
            }
            if (!string.IsNullOrEmpty(this.textBoxRoomNo.Text))
            {
                // Substring match, so "10" keeps rooms 101 and 210 alike.
                RoomCheckInforClassList = RoomCheckInforClassList.Where(p => p.RoomInfoModel.v_no.Contains(this.textBoxRoomNo.Text)).ToList();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 保存并退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // At least one ticked room is required before anything is written.
            if (mRoomCheckInforClassList_Ck.Count == 0)
            {
                MessageBoxHelper.ShowMessageBoxInfo("请至少选中一房间加入并房", "提示");
                return;
            }

            // A selected room with no v_gl_no becomes the main room with op status 1 and op type
            // 4, and its own v_no is used as the link value; a room that already has a v_gl_no
            // keeps its status and passes that value on.
            if (string.IsNullOrEmpty(SelectRoomInfo.RoomInfoModel.v_gl_no))
            {
                SelectRoomInfo.RoomInfoModel.i_op_status = 1;
                SelectRoomInfo.RoomInfoModel.i_op_type = 4;

            }
            bool IsSave = true;
            foreach (RoomCheckInforClass item in mRoomCheckInforClassList_Ck)
            {

                // Each merged room gets op status 2, op type 4, and the link value chosen above.
                item.RoomInfoModel.i_op_status = 2;
                item.RoomInfoModel.i_op_type = 4;
                if (string.IsNullOrEmpty(SelectRoomInfo.RoomInfoModel.v_gl_no))
                {
                    item.RoomInfoModel.v_gl_no = SelectRoomInfo.RoomInfoModel.v_no;
                }
                else
                {
                    //使用主房间的房间号
                    item.RoomInfoModel.v_gl_no = SelectRoomInfo.RoomInfoModel.v_gl_no;
                }

                // The &= keeps IsSave false once any update fails, yet every update is still
                // attempted, and earlier successful updates stay saved; results true, false, true
                // give false.
                IsSave &= RoomInfoManager.Instance.UpdateRoomInfo(item.RoomInfoModel);
            }
            // The selected room is written last, even when none of its fields were changed above.
            IsSave &= RoomInfoManager.Instance.UpdateRoomInfo(this.SelectRoomInfo.RoomInfoModel);

            // Only when every update reports success does the window show the success message and
            // close; otherwise it stays open after the failure message.
            if (IsSave)
            {
                MessageBoxHelper.ShowMessageBoxInfo("合房成功", "提示");
                this.Close();
            }
            else
            {
                MessageBoxHelper.ShowMessageBoxInfo("合房失败", "提示");
            }
        }
    }
}
