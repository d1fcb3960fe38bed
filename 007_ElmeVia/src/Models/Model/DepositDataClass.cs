/*
 * Wraps a deposit record together with the RoomPk integer and the ZjNo string. Each setter stores
 * its value, then passes the property name to the inherited OnPropertyChanged.
 */
using System.Runtime.CompilerServices;
using GarviTro;

namespace ElmeVia.Models.Model
{
    public class DepositDataClass : VallaNia.Models.Model.ViewModelBase
    {
        private int _RoomPk;
        public int RoomPk
        {
            get { return _RoomPk; }
            set { _RoomPk = value; OnPropertyChanged("RoomPk"); }
        }
        private string _ZjNo;
        public string ZjNo
        {
            get { return _ZjNo; }
            set { _ZjNo = value; OnPropertyChanged("ZjNo"); }
        }

        private bill_deposit_data _DepositModel;
        public bill_deposit_data DepositModel
        {
            get { return _DepositModel; }
            set { _DepositModel = value; OnPropertyChanged("DepositModel"); }
        }
    }
}
