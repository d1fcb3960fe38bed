/*
 * A bindable key entry holding a name, a StrKJJ string and a base_shortcut_key_set record. Each
 * setter raises OnPropertyChanged after storing its new value.
 */
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    public class TableKeyModel : ViewModelBase
    {
        private string name;
        private string strKjj;
        private base_shortcut_key_set data;

        public string Name { get => name; set { name = value; OnPropertyChanged(nameof(Name)); } }

        /// <summary>
        /// Spelled StrKJJ here, unlike strKJJ on CustomKeySetting, so bindings must use each
        /// class's own casing.
        /// </summary>
        public string StrKJJ { get => strKjj; set { strKjj = value; OnPropertyChanged(nameof(StrKJJ)); } }
        public base_shortcut_key_set Data { get => data; set { data = value; OnPropertyChanged(nameof(Data)); } }

        public TableKeyModel()
        {
        }
    }
}
