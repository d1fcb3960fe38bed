/*
 * Holds one goods-type entry as a bindable object: a type number, a name, an integer type code, a
 * selection flag, and display settings for the sub-class bar height, font size and font colour.
 * Each setter stores the value and then calls the inherited OnPropertyChanged with the property's
 * own name. None of them compares against the old value, so every assignment triggers the call,
 * even one that repeats the current value.
 */
using VeltaVia.ViewModel;
using ElmeVia;
using ElmeVia.Models;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// 商品类型
    /// </summary>
    public class GoodTypeItem : ViewModelBase
    {
        //商品类型编号
        private string goodTypeNo;

        public string GoodTypeNo
        {
            get { return goodTypeNo; }
            set
            {
                goodTypeNo = value;
                // The string passed must spell the property name exactly, because it is the only
                // thing naming which property changed.
                OnPropertyChanged("GoodTypeNo");
            }
        }

        private string goodName;

        public string GoodName
        {
            get { return goodName; }
            set
            {
                goodName = value;
                OnPropertyChanged("GoodName");
            }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        private bool isSelect;

        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                OnPropertyChanged("IsSelect");
            }
        }
        /// <summary>
        /// This integer code is stored separately from the string GoodTypeNo, and nothing in this
        /// class keeps the two consistent.
        /// </summary>
        private int goodType;

        public int GoodType
        {
            get { return goodType; }
            set
            {
                goodType = value;
                OnPropertyChanged("GoodType");
            }
        }

        /// <summary>
        /// 子类菜单bar
        /// </summary>
        private double subSelectedClassBarHeight;

        /// <summary>
        /// No range check is made, so zero or negative heights are stored as given.
        /// </summary>
        public double SubSelectedClassBarHeight
        {
            get { return subSelectedClassBarHeight; }
            set
            {
                subSelectedClassBarHeight = value;
                OnPropertyChanged("SubSelectedClassBarHeight");
            }
        }

        /// <summary>
        /// 子类菜单字体大小
        /// </summary>
        private double subClasFontSize;

        public double SubClasFontSize
        {
            get { return subClasFontSize; }
            set
            {
                subClasFontSize = value;
                OnPropertyChanged("SubClasFontSize");
            }
        }
        private string fontColor;

        /// <summary>
        /// Kept as a plain string, and this class does no parsing or validation of it.
        /// </summary>
        public string FontColor 
        {
            get { return fontColor; }
            set { fontColor = value; OnPropertyChanged("FontColor"); }
        }

    }
}
