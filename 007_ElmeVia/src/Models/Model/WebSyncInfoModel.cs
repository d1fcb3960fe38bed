/*
 * Wraps one web_sjscjl record together with display strings for its status, operation type,
 * operation name, operator and time. Each is exposed through a property that calls
 * OnPropertyChanged when set.
 */
using GarviTro;
using VallaNia.Models.Model;

namespace ElmeVia.Models.Model
{
    public class WebSyncInfoModel : ViewModelBase
    {
        //sjscjl表
        public web_sjscjl webSjscjlModel;
        /// <summary>
        /// The backing fields are public. Writing one directly changes the value without calling
        /// OnPropertyChanged, so only assignments made through these properties notify.
        /// </summary>
        public web_sjscjl WebSjscjlModel
        {
            get { return webSjscjlModel; }
            set { webSjscjlModel = value; OnPropertyChanged("WebSjscjlModel"); }
        }
        //状态名称
        public string statusName;
        public string StatusName
        {
            get { return statusName; }
            set { statusName = value; OnPropertyChanged("StatusName"); }
        }
        //操作类型
        public string typeName;
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; OnPropertyChanged("TypeName"); }
        }
        //操作名称
        public string syncName;
        public string SyncName
        {
            get { return syncName; }
            set { syncName = value; OnPropertyChanged("SyncName"); }
        }

        //操作员
        public string operatorName;
        public string OperatorName
        {
            get { return operatorName; }
            set { operatorName = value; OnPropertyChanged("OperatorName"); }
        }
        //时间
        public string tTime;
        /// <summary>
        /// The time is held as text, so sorting or comparing it follows string order unless a
        /// caller converts it first.
        /// </summary>
        public string TTime
        {
            get { return tTime; }
            set { tTime = value; OnPropertyChanged("TTime"); }
        }

        /// <summary>
        /// 构造
        /// </summary>
        public WebSyncInfoModel()
        {

        }

    }
}
