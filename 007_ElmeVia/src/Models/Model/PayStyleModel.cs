/*
 * Describes one payment-method tile as bindable state: icon and name text, background and text
 * colour strings, a numeric key and a number, the underlying cashier-way record, an integer flag
 * and a bitmap fill. Every setter stores its value and then calls the inherited OnPropertyChanged
 * with the property's name as a literal, so the view refreshes one property at a time.
 */
using GarviTro;
using System.Windows.Media.Imaging;
using VallaNia.Models.Model;

namespace ElmeVia.Models.Model
{  
    /// <summary>
    /// 自定义支付方式列表实体(账单模块 ucPayStyle.xaml)
    /// </summary>
    public class PayStyleModel : ViewModelBase
    {
        //支付方式ICO
        private string _payStyleIco;
        //支付方式名称
        private string _payStyleName;
        //渐变背景色
        private string _bkColor;
        //前景色
        private string _fontColor;
        //方式键值
        private int _payId;
        //编号
        private int _num;
        //支付方式实体
        private base_cashier_way _payWay;
        //弹出窗口值
        private int _imageFlag;
        //背景填充贴图
        private BitmapImage _rectangleFill;

        /// <summary>
        /// 支付方式ICO属性
        /// </summary>
        public string PayStyleIco
        {
            get { return _payStyleIco; }
            set
            {
                _payStyleIco = value;
                OnPropertyChanged("PayStyleIco");
            }
        }
        /// <summary>
        /// 支付方式名称属性
        /// </summary>
        public string PayStyleName
        {
            get { return _payStyleName; }
            set
            {
                _payStyleName = value;
                OnPropertyChanged("PayStyleName");
            }
        }
        /// <summary>
        /// 渐变背景色属性
        /// </summary>
        public string BkColor
        {
            get { return _bkColor; }
            set
            {
                // Colours are kept as raw strings. This setter does no parsing or checking of the
                // text.
                _bkColor = value;
                OnPropertyChanged("BkColor");
            }
        }
        /// <summary>
        /// 前景色属性
        /// </summary>
        public string FontColor
        {
            get { return _fontColor; }
            set
            {
                _fontColor = value;
                OnPropertyChanged("FontColor");
            }
        }
        /// <summary>
        /// 方式键值属性
        /// </summary>
        public int PayId
        {
            get { return _payId; }
            set
            {
                // PayId and Num are independent ints, both 0 until set. PayId is not read from
                // PayWay.
                _payId = value;
                OnPropertyChanged("PayId");
            }
        }
        /// <summary>
        /// 编号属性
        /// </summary>
        public int Num
        {
            get { return _num; }
            set
            {
                _num = value;
                OnPropertyChanged("Num");
            }
        }
        /// <summary>
        /// 支付方式实体属性
        /// </summary>
        public base_cashier_way PayWay
        {
            get { return _payWay; }
            set
            {
                // Stores the reference only. Later changes made inside the base_cashier_way object
                // raise no PayWay notice from this class.
                _payWay = value;
                OnPropertyChanged("PayWay");
            }
        }
        /// <summary>
        /// 弹出窗口值
        /// </summary>
        public int ImageFlag
        {
            get { return _imageFlag; }
            set
            {
                // ImageFlag is stored as given. No other property here reads it or changes with
                // it.
                _imageFlag = value;
                OnPropertyChanged("ImageFlag");
            }
        }
        /// <summary>
        /// 背景填充贴图
        /// </summary>
        public BitmapImage RectangleFill
        {
            get { return _rectangleFill; }
            set
            {
                // A WPF BitmapImage belongs to the thread that created it unless it is frozen. One
                // loaded off the UI thread must be frozen before it is assigned here.
                _rectangleFill = value;
                OnPropertyChanged("RectangleFill");
            }
        }
    }
}
