/*
 * Stores display settings for one line-up entry: widths, hand size, corner radii, two colours, a
 * digit count and a line-up record. Each setter stores the value and then calls OnPropertyChanged
 * from ViewModelBase with the property's own name, so anything bound to the instance can pick up
 * the change. No property depends on another, and calls may come in any order.
 */
using System.Windows;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// 水牌前台排钟显示类
    /// </summary>
    public class BathCenterLineClass : ViewModel.ViewModelBase
    {
        /// <summary>
        /// 左侧固定宽度
        /// </summary>
        private string leftWidth;
        /// <summary>
        /// Width is held as a string, not a number, so any assigned text is stored and passed on
        /// unchecked.
        /// </summary>
        public string LeftWidth
        {
            get { return leftWidth; }
            set
            {
                // The value is stored and announced on every assignment, even when it equals the
                // current one.
                leftWidth = value;
                // This literal must match the property name exactly; renaming LeftWidth without
                // updating it would leave bound listeners unaware of changes.
                OnPropertyChanged("LeftWidth");
            }
        }

        /// <summary>
        /// 右侧固定宽度
        /// </summary>
        private string rightWidth;
        public string RightWidth
        {
            get { return rightWidth; }
            set
            {
                rightWidth = value;
                OnPropertyChanged("RightWidth");
            }
        }

        /// <summary>
        /// 手牌宽度
        /// </summary>
        private string handWidth;
        public string HandWidth
        {
            get { return handWidth; }
            set
            {
                handWidth = value;
                OnPropertyChanged("HandWidth");
            }
        }

        /// <summary>
        /// 手牌高度
        /// </summary>
        private string handHeight;
        public string HandHeight
        {
            get { return handHeight; }
            set
            {
                handHeight = value;
                OnPropertyChanged("HandHeight");
            }
        }

        /// <summary>
        /// 左边圆角
        /// </summary>
        private CornerRadius leftHandRadius;
        /// <summary>
        /// CornerRadius is a System.Windows value type, so the getter returns a copy; changing that
        /// copy does not change this property or send a notification.
        /// </summary>
        public CornerRadius LeftHandRadius
        {
            get { return leftHandRadius; }
            set
            {
                leftHandRadius = value;
                OnPropertyChanged("LeftHandRadius");
            }
        }

        /// <summary>
        /// 右边圆角
        /// </summary>
        private CornerRadius rightHandRadius;
        public CornerRadius RightHandRadius
        {
            get { return rightHandRadius; }
            set
            {
                rightHandRadius = value;
                OnPropertyChanged("RightHandRadius");
            }
        }

        /// <summary>
        /// 左侧背景色
        /// </summary>
        private string color;
        public string Color
        {
            get { return color; }
            set
            {
                color = value;
                OnPropertyChanged("Color");
            }
        }

        /// <summary>
        /// 右侧背景色
        /// </summary>
        private string rightColor;
        public string RightColor
        {
            get { return rightColor; }
            set
            {
                rightColor = value;
                OnPropertyChanged("RightColor");
            }
        }

        /// <summary>
        /// 钟牌上面要显示的数字个数
        /// </summary>
        private int num;
        public int Num
        {
            get { return num; }
            set
            {
                // There is no range check, so zero or negative counts are stored and announced
                // like any other value.
                num = value;
                OnPropertyChanged("Num");
            }
        }

        /// <summary>
        /// 钟牌对象
        /// </summary>
        private GarviTro.base_hand_line_up handLineUpModel;
        public GarviTro.base_hand_line_up HandLineUpModel
        {
            get { return handLineUpModel; }
            set
            {
                // Only replacing the reference is announced; changes made inside the assigned
                // object raise no notification from this class.
                handLineUpModel = value;
                OnPropertyChanged("HandLineUpModel");
            }
        }
    }
}
