/*
 * Bindable containers that group custom key settings under a module name. Every property setter
 * stores the value and then raises OnPropertyChanged with the property's own name, so bound views
 * refresh.
 */
using System.Collections.Generic;
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    public class TableCustomKey : ViewModelBase
    {
        private string moduleName;
        private List<CustomKeySetting> customKeyList;

        public string ModuleName
        {
            get => moduleName;
            set
            {
                moduleName = value;
                OnPropertyChanged(nameof(ModuleName));
            }
        }
        /// <summary>
        /// Only assigning a new list raises a change notification. Adding or removing items on the
        /// existing List&lt;T&gt; does not.
        /// </summary>
        public List<CustomKeySetting> CustomKeyList { get => customKeyList; set { customKeyList = value; OnPropertyChanged(nameof(CustomKeyList)); } }
        public TableCustomKey()
        {
        }
    }
    public class CustomKeySetting : ViewModelBase
    {
        private base_shortcut_key_set data;
        private string strKjj;
        private string name;
        /// <summary>
        /// The property is spelled strKJJ with a lowercase s, so bindings must match that exact
        /// casing.
        /// </summary>
        public string strKJJ { get => strKjj; set { strKjj = value; OnPropertyChanged(nameof(strKJJ)); } }
        public base_shortcut_key_set Data { get => data; set { data = value; OnPropertyChanged(nameof(Data)); } }
        public string Name { get => name; set { name = value; OnPropertyChanged(nameof(Name)); } }
        public CustomKeySetting()
        {
        }
    }
}
