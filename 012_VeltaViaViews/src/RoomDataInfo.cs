/*
 * Holds the data for one room as a ViewModelBase subclass. Each of its six string properties
 * stores the assigned value in a private field and then calls OnPropertyChanged with the
 * property's own name.
 */
using VeltaVia.ViewModel;

namespace VeltaVia.Views
{
    public class RoomDataInfo : ViewModelBase
    {
        #region 进行房间操作时所需相关数据实体
        private string roomId;

        public string RoomId
        {
            get { return roomId; }
            // The field is assigned before the call, so a listener reading RoomId sees the new
            // value. The call runs on every assignment, with no check for an unchanged value.
            set { roomId = value; this.OnPropertyChanged("RoomId"); }
        }

        private string roomName;

        public string RoomName
        {
            get { return roomName; }
            set { roomName = value; this.OnPropertyChanged("RoomName"); }
        }
        private string conInfo;

        public string ConsInfo
        {
            get { return conInfo; }
            // The name passed is the property name ConsInfo, not the field name conInfo, because
            // listeners match on the property name.
            set { conInfo = value; this.OnPropertyChanged("ConsInfo"); }
        }
        private string useDuration;

        public string UseDuration
        {
            get { return useDuration; }
            set { useDuration = value; this.OnPropertyChanged("UseDuration"); }
        }
        private string peopleNum;

        public string PeopleNumber
        {
            get { return peopleNum; }
            set { peopleNum = value; this.OnPropertyChanged("PeopleNumber"); }
        }
        private string colorStr;

        public string ColorStr
        {
            get { return colorStr; }
            set { colorStr = value; this.OnPropertyChanged("ColorStr"); }
        }

        #endregion
    }
}
