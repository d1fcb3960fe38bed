/*
 * Holds one row of an inventory report as values a view can bind to. For most stock categories
 * (Sys, Sale, Input, Return, User, Offset, Give, Last, Damaged) it keeps a quantity, a unit price
 * and an amount, along with text that identifies the item and a brush for the row's text colour.
 * Each property with a backing field stores the value and then calls OnPropertyChanged from
 * ViewModelBase with its own name. The auto-properties near the end store values without any call.
 * The class computes nothing itself, so whoever fills a row must assign every value it needs.
 */
using System.Windows.Media;
using VallaNia.Models.Model;

namespace ElmeVia.Models.Model
{
    /// <summary>
    /// Unset decimals read as 0, and unset strings read as null, except TypeName, so a row that is
    /// only partly filled shows zeros for its missing figures.
    /// </summary>
    public class InventoryReportModel : ViewModelBase
    {
        public string Name
        {
            get { return name; }
            // No equality check comes before the notification, so assigning the same value again
            // still calls OnPropertyChanged; every setter in this class works the same way.
            set
            {
                name = value;
                // This literal must match the property name exactly, because it is the only link
                // between the setter and its name. If the property is renamed and this string is
                // not, the call passes a name that no property has.
                OnPropertyChanged("Name");
            }
        }
        /// <summary>
        /// Unlike Name, its backing field starts as an empty string, so TypeName reads as "" rather
        /// than null before anything assigns it.
        /// </summary>
        public string TypeName
        {
            get { return typeName; }
            set
            {
                typeName = value;
                OnPropertyChanged("TypeName");
            }
        }

        public string Barcode
        {
            get { return barcode; }
            set
            {
                barcode = value;
                OnPropertyChanged("Barcode");
            }
        }
        public string UnitName
        {
            get { return unitName; }
            set
            {
                unitName = value;
                OnPropertyChanged("UnitName");
            }
        }

        /// <summary>
        /// Money is not derived from Number and Price in any group. For example, setting SysNumber
        /// to 3 and SysPrice to 2.50 leaves SysMoney at 0 until something assigns 7.50 to it, so
        /// callers must keep each trio consistent themselves.
        /// </summary>
        public decimal SysNumber
        {
            get { return sysNumber; }
            set
            {
                sysNumber = value;
                OnPropertyChanged("SysNumber");
            }
        }

        public decimal SysPrice
        {
            get { return sysPrice; }
            set
            {
                sysPrice = value;
                OnPropertyChanged("SysPrice");
            }
        }

        public decimal SysMoney
        {
            get { return sysMoney; }
            set
            {
                sysMoney = value;
                OnPropertyChanged("SysMoney");
            }
        }

        public decimal SaleNumber
        {
            get { return saleNumber; }
            set
            {
                saleNumber = value;
                OnPropertyChanged("SaleNumber");
            }
        }

        public decimal SalePrice
        {
            get { return salePrice; }
            set
            {
                salePrice = value;
                OnPropertyChanged("SalePrice");
            }
        }

        public decimal SaleMoney
        {
            get { return saleMoney; }
            set
            {
                saleMoney = value;
                OnPropertyChanged("SaleMoney");
            }
        }

        public decimal InputNumber
        {
            get { return inputNumber; }
            set
            {
                inputNumber = value;
                OnPropertyChanged("InputNumber");
            }
        }
        public decimal InputPrice
        {
            get { return inputPrice; }
            set
            {
                inputPrice = value;
                OnPropertyChanged("InputPrice");
            }
        }

        public decimal InputMoney
        {
            get { return inputMoney; }
            set
            {
                inputMoney = value;
                OnPropertyChanged("InputMoney");
            }
        }
        public decimal ReturnNumber
        {
            get { return returnNumber; }
            set
            {
                returnNumber = value;
                OnPropertyChanged("ReturnNumber");
            }
        }
        public decimal ReturnPrice
        {
            get { return returnPrice; }
            set
            {
                returnPrice = value;
                OnPropertyChanged("ReturnPrice");
            }
        }

        public decimal ReturnMoney
        {
            get { return returnMoney; }
            set
            {
                returnMoney = value;
                OnPropertyChanged("ReturnMoney");
            }
        }

        public decimal UserNumber
        {
            get { return userNumber; }
            set
            {
                userNumber = value;
                OnPropertyChanged("UserNumber");
            }
        }

        public decimal UserPrice
        {
            get { return userPrice; }
            set
            {
                userPrice = value;
                OnPropertyChanged("UserPrice");
            }
        }

        public decimal UserMoney
        {
            get { return userMoney; }
            set
            {
                userMoney = value;
                OnPropertyChanged("UserMoney");
            }
        }

        /// <summary>
        /// Nothing here restricts sign or range, so any decimal, including a negative offset, is
        /// stored exactly as given; this holds for every numeric property in the class.
        /// </summary>
        public decimal OffsetNumber
        {
            get { return offsetNumber; }
            set
            {
                offsetNumber = value;
                OnPropertyChanged("OffsetNumber");
            }
        }
        public decimal OffsetMoney
        {
            get { return offsetMoney; }
            set
            {
                offsetMoney = value;
                OnPropertyChanged("OffsetMoney");
            }
        }

        public decimal OffsetPrice
        {
            get { return offsetPrice; }
            set
            {
                offsetPrice = value;
                OnPropertyChanged("OffsetPrice");
            }
        }

        /// <summary>
        /// UpNumber, DownNumber and OverNumber carry only a quantity and have no price or money
        /// property alongside them.
        /// </summary>
        public decimal UpNumber
        {
            get { return upNumber; }
            set
            {
                upNumber = value;
                OnPropertyChanged("UpNumber");
            }
        }

        public decimal DownNumber
        {
            get { return downNumber; }
            set
            {
                downNumber = value;
                OnPropertyChanged("DownNumber");
            }
        }

        public decimal GiveNumber
        {
            get { return giveNumber; }
            set
            {
                giveNumber = value;
                OnPropertyChanged("GiveNumber");
            }
        }
        public decimal GiveMoney
        {
            get { return giveMoney; }
            set
            {
                giveMoney = value;
                OnPropertyChanged("GiveMoney");
            }
        }

        public decimal OverNumber
        {
            get { return overNumber; }
            set
            {
                overNumber = value;
                OnPropertyChanged("OverNumber");
            }
        }

        /// <summary>
        /// GivePrice is declared apart from GiveNumber and GiveMoney, but it belongs with them as
        /// the unit price of the Give group.
        /// </summary>
        public decimal GivePrice
        {
            get { return givePrice; }
            set
            {
                givePrice = value;
                OnPropertyChanged("GivePrice");
            }
        }
        public decimal LastNumber
        {
            get { return lastNumber; }
            set
            {
                lastNumber = value;
                OnPropertyChanged("LastNumber");
            }
        }

        public decimal LastPrice
        {
            get { return lastPrice; }
            set
            {
                lastPrice = value;
                OnPropertyChanged("LastPrice");
            }
        }
        public decimal LastMoney
        {
            get { return lastMoney; }
            set
            {
                lastMoney = value;
                OnPropertyChanged("LastMoney");
            }
        }

        /// <summary>
        /// Despite the Str suffix, this holds a System.Windows.Media SolidColorBrush object rather
        /// than a colour name, so it can be used directly as a foreground. It stays null unless
        /// something assigns it.
        /// </summary>
        public SolidColorBrush FontColorStr
        {
            get { return fontColorStr; }
            set
            {
                fontColorStr = value;
                OnPropertyChanged("FontColorStr");
            }
        }

        /// <summary>
        /// These are the backing fields for the notifying properties. Writing to them directly from
        /// inside the class skips OnPropertyChanged, so go through the properties whenever a change
        /// should be announced.
        /// </summary>
        private string name;
        private string barcode;
        private string unitName;
        private decimal sysNumber;
        private decimal sysPrice;
        private decimal sysMoney;
        private decimal saleNumber;
        private decimal salePrice;
        private decimal saleMoney;
        private decimal inputNumber;
        private decimal inputPrice;
        private decimal inputMoney;
        private decimal returnNumber;
        private decimal returnPrice;
        private decimal returnMoney;
        private decimal userNumber;
        private decimal userPrice;
        private decimal userMoney;
        private decimal offsetNumber;
        private decimal offsetMoney;
        private decimal offsetPrice;

        private decimal upNumber;
        private decimal downNumber;
        private decimal giveNumber;
        private decimal giveMoney;
        private decimal overNumber;
        private decimal givePrice;
        private decimal lastNumber;
        private decimal lastPrice;
        private decimal lastMoney;
        private SolidColorBrush fontColorStr;


        /// <summary>
        /// From here on the properties are auto-implemented, so setting them calls nothing. Any
        /// listener that relies on OnPropertyChanged will not learn of changes to the Damaged
        /// values or the account figures below.
        /// </summary>
        public decimal DamagedNumber { get; set; }

        public decimal DamagedPrice { get; set; }
        public decimal DamagedMoney { get; set; }



        /// <summary>
        /// Neither this nor RealTimeAccount is tied to the Sys, Last or transfer values in code;
        /// each is a separate stored number that the filler must set.
        /// </summary>
        public decimal PlaceAccount { get; set; }   //库存数量 For:商品实时报表
        public decimal TransInAccount { get; set; }
        public decimal TransOutAccount { get; set; }
        /// <summary>
        /// The transfer quantities and their costs are kept separately, and the cost is not
        /// computed from the quantity anywhere in this class.
        /// </summary>
        public decimal TransOutMoney { get; set; } //存储出库成本，用来计算盘损
        public decimal TransInMoney { get; set; } //存储入库成本，用来计算盘损
        public decimal RealTimeAccount { get; set; }
        /// <summary>
        /// This field is declared apart from the other fields and is the only string field given an
        /// initial value; everything else relies on the language defaults.
        /// </summary>
        private string typeName = "";
    }
}
