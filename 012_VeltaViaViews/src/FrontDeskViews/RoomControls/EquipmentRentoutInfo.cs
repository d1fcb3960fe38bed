/*
 * Pairs a base_equipment_record with the string StrStaues. Each setter stores its value and then
 * calls OnPropertyChanged with the property's own name.
 */
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    public class EquipmentRentoutInfo : ViewModel.ViewModelBase
    {
        private base_equipment_record _EquipmentRecordModel;
        private string _StrStaues;

        /// <summary>
        /// 设备借出记录
        /// </summary>
        public base_equipment_record EquipmentRecordModel
        {
            get { return _EquipmentRecordModel; }
            set { _EquipmentRecordModel = value; this.OnPropertyChanged(nameof(EquipmentRecordModel)); }
        }

        /// <summary>
        /// nameof passes the spelling StrStaues exactly, so anything matching on the changed
        /// property's name must use that spelling.
        /// </summary>
        public string StrStaues
        {
            get { return _StrStaues; }
            set
            {
                _StrStaues = value;
                this.OnPropertyChanged(nameof(StrStaues));
            }
        }

    }
}
