using System.ComponentModel;

namespace CalneZa.UI
{
    /// <summary>
    /// PUTabControl绑定项的数据模型
    /// </summary>
    public class PUTabItemModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string assiciatedItem;

        /// <summary>
        /// 关联的PUTabItem的Uid
        /// </summary>
        public string AssiciatedItem
        {
            get { return assiciatedItem; }
            set
            {
                assiciatedItem = value;
                OnPropertyChanged("AssiciatedItem");
            }
        }

        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
