/*
 * Holds three bindable view models that wrap entity records for WPF data binding. Each property
 * setter stores the new value and then calls OnPropertyChanged from ViewModelBase with the
 * property's own name, so bound controls refresh. The classes share no state, and each instance is
 * filled in by whoever creates it.
 */
using System.Windows;

using VeltaVia.Common;

using VallaNia.Models.Model;

using GarviTro;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure
{
    /// <summary>
    /// Pairs a room area record with its area category parameter record and a print mode string,
    /// all three starting as null.
    /// </summary>
    public class RoomAreaItemInfo : ViewModelBase
    {
        #region 实体类
        /// <summary>
        /// 包房区域实体类
        /// </summary>
        private base_room_area _RoomArea = null;
        public base_room_area RoomArea
        {
            get { return _RoomArea; }
            set { _RoomArea = value; OnPropertyChanged("RoomArea"); }
        }

        /// <summary>
        /// 钟房区域分类实体类
        /// </summary>
        private base_hand_type_parameter _RoomAreaParameter = null;
        public base_hand_type_parameter RoomAreaParameter
        {
            get { return _RoomAreaParameter; }
            set { _RoomAreaParameter = value; OnPropertyChanged("RoomAreaParameter"); }
        }
        #endregion

        public RoomAreaItemInfo()
            : base()
        {
        }

        private string _printMode;
        public string printMode
        {
            get { return _printMode; }
            set
            {
                _printMode = value;
                OnPropertyChanged("printMode");
            }
        }
    }

    /// <summary>
    /// Wraps a room area record with an IsSelect flag that starts false, and both properties raise
    /// a change notification when set.
    /// </summary>
    public class RoomAreaInfoModel : ViewModelBase
    {
        #region 实体类
        /// <summary>
        /// 包房区域实体类
        /// </summary>
        private base_room_area _RoomArea = null;
        public base_room_area RoomArea
        {
            get { return _RoomArea; }
            set { _RoomArea = value; OnPropertyChanged("RoomArea"); }
        }
        #endregion

        private bool _IsSelect = false;
        public bool IsSelect
        {
            get { return _IsSelect; }
            set { _IsSelect = value; OnPropertyChanged("IsSelect"); }
        }

        public RoomAreaInfoModel()
            : base()
        { }
    }

    public class GoodTypeInfoModel : ViewModelBase
    {
        /// <summary>
        /// 商品类型实体类
        /// </summary>
        private base_goods_type _GoodType = null;
        public base_goods_type GoodTypeModel
        {
            get { return _GoodType; }
            // The notification passes the property name GoodTypeModel, not the field name, so
            // renaming the property means changing this string too, or bindings stop updating.
            set { _GoodType = value; OnPropertyChanged("GoodTypeModel"); }
        }

        /// <summary>
        /// 商品类型打印机实体类
        /// </summary>
        private base_good_type_print _GoodTypePrint = null;
        public base_good_type_print GoodTypePrintModel
        {
            get { return _GoodTypePrint; }
            set { _GoodTypePrint = value; OnPropertyChanged("GoodTypePrintModel"); }
        }

        /// <summary>
        /// 是否打印
        /// </summary>
        private string _IsPrint = "";
        public string IsPrint
        {
            get { return _IsPrint; }
            set { _IsPrint = value; OnPropertyChanged("IsPrint"); }
        }

        public GoodTypeInfoModel()
            : base()
        {
            // Sets the field rather than the property, so no change notification fires during
            // construction. The flag is text, so a new item reads "False" instead of the empty
            // initializer value.
            _IsPrint = "False";
        }
    }
}
