namespace VallaNia.Models.Model
{
    /// <summary>
    /// Model
    /// </summary>
    public class AllProductInfoModel : ViewModelBase
    {
        public object Productinfo { get; set; }
        public string Name { get; set; }
        public string No { get; set; }
        public string ShortCode { get; set; }
        public decimal Price { get; set; }
        public string TypeName { get; set; }
        public string TypeNo { get; set; }
        public string Unit { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int ShotNum { get; set; }

        /// <summary>
        /// 0 表示菜品,1挂账 2营销随机赠送
        /// </summary>
        public int type;
        public string ServerTime;
        /// <summary>
        /// 0 表示菜品,1挂账
        /// </summary>
        public int Type
        {
            get { return type; }
            set
            {
                type = value;
                // Raises the change notice so that bound screens refresh. Writing to the public
                // field directly raises nothing.
                OnPropertyChanged("Type");
            }
        }
        private string barCodes;
        public string BarCodes
        {
            get
            {
                return barCodes;
            }
            set
            {
                barCodes = value;

                OnPropertyChanged("BarCodes");
            }
        }
        private bool isChecked;
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            { 
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// 售出对象的 guid
        /// </summary>
        public string Id { get; set; }
    }
}
