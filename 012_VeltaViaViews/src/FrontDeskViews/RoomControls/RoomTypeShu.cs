using System.Collections.ObjectModel;
using VeltaVia.ViewModel;
using ElmeVia.Models.Model;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    /// <summary>
    /// 房间类型数组
    /// </summary>
    public class RoomTypeShu : ViewModelBase
    {
        /// <summary>
        /// 客房类型
        /// </summary>
        public base_room_type roomType { get; set; }

        /// <summary>
        /// 数量 渲染用
        /// </summary>
        public string count { get; set; }

        /// <summary>
        /// 文本属性，供viewmodel界面绑定
        /// </summary>
        public string StrCount
        {
            get { return count; }
            set
            {
                // Writing the count field directly raises no change event, so bound views update
                // only through this setter.
                count = value;
                this.OnPropertyChanged("StrCount");
            }
        }
        /// <summary>
        /// 每种房间列高度属性，供viewmodel界面绑定
        /// </summary>
        public int typeHeight;
        public int TypeHeight
        {
            get { return typeHeight; }
            set
            {
                // The public typeHeight field can also be set directly without notifying views.
                typeHeight = value;
                // The name string must match the property name exactly, or bound views will not
                // refresh.
                this.OnPropertyChanged("TypeHeight");
            }
        }
        /// <summary>
        /// 显示房间数据
        /// </summary>
        public ObservableCollection<ListBoxsModel> RoomDataList
        {
            get { return roomDataList; }
            set
            {
                // Each instance keeps its own backing list; assigning here replaces it for this
                // instance only, and this instance raises the change
                // event.
                roomDataList = value;
                this.OnPropertyChanged("RoomDataList");
            }
            
        }
        /// <summary>
        /// 当前触屏的房间号
        /// </summary>
        public ListBoxsModel sRoomDataModel
        {
            get { return sRoomDataModelValue; }
            set
            {
                // This starts as an empty model rather than null.
                sRoomDataModelValue = value;
                this.OnPropertyChanged("sRoomDataModel");
            }
        }
        /// <summary>
        /// 显示房间数据
        /// </summary>
        private ObservableCollection<ListBoxsModel> roomDataList = new ObservableCollection<ListBoxsModel>();
        /// <summary>
        /// 当前触屏的房间号
        /// </summary>
        ListBoxsModel sRoomDataModelValue = new ListBoxsModel();
    }
}
