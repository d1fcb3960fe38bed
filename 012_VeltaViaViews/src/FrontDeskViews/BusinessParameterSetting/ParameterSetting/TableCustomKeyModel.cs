/*
 * Holds three TableKeyModel slots in one bindable object. Each setter stores the reference and
 * raises OnPropertyChanged under that property's name, so a view bound to any slot refreshes when
 * the slot is replaced.
 */
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    public class TableCustomKeyModel : ViewModelBase
    {
        private TableKeyModel tableKeyModel;
        private TableKeyModel tableKeyModel0;
        private TableKeyModel tableKeyModel1;

        /// <summary>
        /// Edits inside a held TableKeyModel notify through that model itself, not through these
        /// properties.
        /// </summary>
        public TableKeyModel TableKeyModel { get => tableKeyModel; set { tableKeyModel = value; OnPropertyChanged(nameof(TableKeyModel)); } }
        public TableKeyModel TableKeyModel0 { get => tableKeyModel0; set { tableKeyModel0 = value; OnPropertyChanged(nameof(TableKeyModel0)); } }
        public TableKeyModel TableKeyModel1 { get => tableKeyModel1; set { tableKeyModel1 = value; OnPropertyChanged(nameof(TableKeyModel1)); } }

        public TableCustomKeyModel()
        {
        }
    }
}
