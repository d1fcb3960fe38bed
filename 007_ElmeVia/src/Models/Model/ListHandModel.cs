/*
 * Holds the display and billing state of one room or hand entry as a bindable object for WPF
 * views. Each property has a backing field, and its setter stores the value and then raises
 * OnPropertyChanged with the property's name as a string, so bound controls refresh on assignment.
 * No setter compares the old and new values, so assigning an equal value still raises a
 * notification. Nothing here derives one property from another: totals, colours and status text
 * are all set by the code that fills the model.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using GarviTro;
using ElmeVia.Modules.CheckoutManager;
using VallaNia.Models.Model;

namespace ElmeVia.Models.Model
{
    /// <summary>
    /// OnPropertyChanged comes from ViewModelBase. Each name string passed to it must match its
    /// property name exactly, or bindings to a renamed property stop refreshing without any error.
    /// </summary>
    public class ListHandModel : ViewModelBase
    {
        string roomId;
        string roomName;
        string roomIsn;
        string consInfo;
        string useDuration;
        string peopleNumber;
        string colorStr;
        int width;
        int height;
        string fontSize;
        string textConsInfo;
        string itemsPinyin;
        Brush colour;
        string status;
        bool isCheckBox;
        string handNameAndNo;
        /// <summary>
        /// Public field behind SellProductInfoModelList. Assigning it directly skips the change
        /// notification, so views keep showing the old collection until the property itself is set.
        /// </summary>
        public ObservableCollection<SellProductInfoModel> sellProductInfoModelList;

        List<PrestoreItemModel> sellPrestoreItemModelList;

        /// <summary>
        /// Public and starting at zero. Writing this field instead of TotalMoney leaves bound
        /// totals stale.
        /// </summary>
        public decimal totalMoney = 0;
        int cornerRadius;
        /// <summary>
        /// Like roomJfMoney below, this is public and starts at zero, and direct writes bypass the
        /// FwfJfMoney and RoomJfMoney notifications.
        /// </summary>
        public decimal fwfJfMoney = 0;
        public decimal roomJfMoney = 0;//积分消费
        bool showHandTimeImg;
        /// <summary>
        /// Stored by reference. Changing members of the held object does not pass through the Data
        /// or HandData setters, so no "Data" or "HandData" notification is raised for it.
        /// </summary>
        base_room_Info data;
        base_hand_info handData;

        private string hideConInfor;

        /// <summary>
        /// Kept apart from ConsInfo and TextConsInfo. Setting one of these text properties does not
        /// update the others.
        /// </summary>
        public string HideConInfor
        {
            get { return hideConInfor; }
            set
            {
                hideConInfor = value;
                OnPropertyChanged("HideConInfor");
            }
        }

        private string depositMoney;

        public string DepositMoney
        {
            get { return depositMoney; }
            set
            {
                depositMoney = value;
                OnPropertyChanged("DepositMoney");
            }
        }

        private string handStatus;

        /// <summary>
        /// Independent of Status. A view bound to one does not see changes made to the other, so
        /// callers that change state set each one they need.
        /// </summary>
        public string HandStatus
        {
            get { return handStatus; }
            set { handStatus = value; OnPropertyChanged("HandStatus"); }
        }

        private string handInfor;

        public string HandInfor
        {
            get { return handInfor; }
            set { handInfor = value; OnPropertyChanged("HandInfor"); }
        }

        private string zupaiStatus;

        public string ZupaiStatus
        {
            get { return zupaiStatus; }
            set { zupaiStatus = value; OnPropertyChanged("ZupaiStatus"); }
        }

        private string sendHandTime;

        public string SendHandTime
        {
            get { return sendHandTime; }
            set { sendHandTime = value; OnPropertyChanged("SendHandTime"); }
        }

        private string durationTime;

        public string DurationTime
        {
            get { return durationTime; }
            set { durationTime = value; OnPropertyChanged("DurationTime"); }
        }

        private string zupai;

        public string Zupai
        {
            get { return zupai; }
            set { zupai = value; OnPropertyChanged("Zupai"); }
        }

        /// <summary>
        /// Plain flag with no link to Zupai or ZupaiStatus. Those are set separately.
        /// </summary>
        private bool isGroup;

        public bool IsGroup
        {
            get { return isGroup; }
            set { isGroup = value; OnPropertyChanged("IsGroup"); }
        }

        public base_room_Info Data
        {
            get { return data; }
            set { data = value; OnPropertyChanged("Data"); }
        }

        public base_hand_info HandData
        {
            get { return handData; }
            set { handData = value; OnPropertyChanged("HandData"); }
        }

        public string RoomId
        {
            get { return roomId; }
            set { roomId = value; OnPropertyChanged("RoomId"); }
        }

        public string RoomIsn
        {
            get { return roomIsn; }
            set { roomIsn = value; OnPropertyChanged("RoomIsn"); }
        }

        public string RoomName
        {
            get { return roomName; }
            set { roomName = value; OnPropertyChanged("RoomName"); }
        }

        public string ConsInfo
        {
            get { return consInfo; }
            set { consInfo = value; OnPropertyChanged("ConsInfo"); }
        }

        public string UseDuration
        {
            get { return useDuration; }
            set { useDuration = value; OnPropertyChanged("UseDuration"); }
        }

        public string PeopleNumber
        {
            get { return peopleNumber; }
            set { peopleNumber = value; OnPropertyChanged("PeopleNumber"); }
        }

        /// <summary>
        /// A text form of the colour, kept apart from the Colour brush. Setting one does not change
        /// the other, so a view bound to each needs both assigned.
        /// </summary>
        public string ColorStr
        {
            get { return colorStr; }
            set { colorStr = value; OnPropertyChanged("ColorStr"); }
        }

        /// <summary>
        /// Width and Height are whole numbers while FontSize is text. A binding that needs a number
        /// from FontSize relies on conversion at the view.
        /// </summary>
        public int Width
        {
            get { return width; }
            set { width = value; OnPropertyChanged("Width"); }
        }

        public int Height
        {
            get { return height; }
            set { height = value; OnPropertyChanged("Height"); }
        }

        public string FontSize
        {
            get { return fontSize; }
            set { fontSize = value; OnPropertyChanged("FontSize"); }
        }


        public string TextConsInfo
        {
            get { return textConsInfo; }
            set { textConsInfo = value; OnPropertyChanged("TextConsInfo"); }
        }

        public string ItemsPinyin
        {
            get { return itemsPinyin; }
            set { itemsPinyin = value; OnPropertyChanged("ItemsPinyin"); }
        }

        /// <summary>
        /// 客房颜色
        /// </summary>
        public Brush Colour
        {
            get { return colour; }
            set { colour = value; OnPropertyChanged("Colour"); }
        }

        /// <summary>
        /// 客房状态
        /// </summary>
        public string Status
        {
            get { return status; }
            set { status = value; OnPropertyChanged("Status"); }
        }
        private string guid;
        /// <summary>
        /// 关联消费明细的唯一标识
        /// </summary>
        public string Guid
        {
            get { return guid; }
            set { guid = value; OnPropertyChanged("Guid"); }
        }
        /// <summary>
        /// 客房消费物品
        /// </summary>
        public ObservableCollection<SellProductInfoModel> SellProductInfoModelList
        {
            get { return sellProductInfoModelList; }
            set { sellProductInfoModelList = value; OnPropertyChanged("SellProductInfoModelList"); }
        }

        /// <summary>
        /// 预存商品
        /// </summary>
        public List<PrestoreItemModel> SellPrestoreItemModelList
        {
            get { return sellPrestoreItemModelList; }
            set { sellPrestoreItemModelList = value; OnPropertyChanged("SellPrestoreItemModelList"); }
        }

        /// <summary>
        /// 消费总额
        /// </summary>
        public decimal TotalMoney
        {
            get { return totalMoney; }
            set { totalMoney = value; OnPropertyChanged("TotalMoney"); }
        }


        /// <summary>
        /// 光晕半径
        /// </summary>
        public int CornerRadius
        {
            get { return cornerRadius; }
            set { cornerRadius = value; OnPropertyChanged("CornerRadius"); }
        }

        /// <summary>
        /// 服务费折合积分
        /// </summary>
        public decimal FwfJfMoney
        {
            get { return fwfJfMoney; }
            set { fwfJfMoney = value; OnPropertyChanged("FwfJfMoney"); }
        }
        /// <summary>
        /// 房费折合积分
        /// </summary>
        public decimal RoomJfMoney
        {
            get { return roomJfMoney; }
            set { roomJfMoney = value; OnPropertyChanged("RoomJfMoney"); }
        }

        /// <summary>
        /// 是否显示房钟
        /// </summary>
        public bool ShowHandTimeImg
        {
            get { return showHandTimeImg; }
            set { showHandTimeImg = value; OnPropertyChanged("ShowHandTimeImg"); }
        }

        /// <summary>
        /// Plain selection flag. Setting it raises "IsCheckBox" even when the value is unchanged,
        /// so handlers that react to it may run repeatedly.
        /// </summary>
        public bool IsCheckBox
        {
            get { return isCheckBox; }
            set { isCheckBox = value; OnPropertyChanged("IsCheckBox"); }
        }

        public string HandNameAndNo
        {
            get { return handNameAndNo; }
            set { handNameAndNo = value; OnPropertyChanged("HandNameAndNo"); }
        }

        /// <summary>
        /// 商品消耗库存表
        /// </summary>
        private List<bill_prestore_item> billPrestoreItemList;

        /// <summary>
        /// Like SellPrestoreItemModelList, this is a plain List. Adding or removing entries raises
        /// nothing, so callers assign a new list when bound views must refresh.
        /// </summary>
        public List<bill_prestore_item> BillPrestoreItemList
        {
            get { return billPrestoreItemList; }
            set { billPrestoreItemList = value; OnPropertyChanged("BillPrestoreItemList"); }
        }
    }

}
