using System.ComponentModel;

namespace VallaNia.Models.Model
{
    /// <summary>
    ///  实现INotifyPropertyChanged接口的基类
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {

        /// <summary>
        /// The event stays null until a handler subscribes, such as a WPF binding.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
         public void OnPropertyChanged(string propertyName) 
         { 
             // With no subscriber, raising is skipped instead of invoking a null delegate.
             if (PropertyChanged != null) 
             { 
                 PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); 
             } 
         }
         public ViewModelBase() 
         { 
         }
    }
}
