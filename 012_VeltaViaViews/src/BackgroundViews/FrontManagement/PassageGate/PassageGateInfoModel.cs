/*
 * Holds one passage gate row for display: the gate record, the device record and a status text.
 * Each setter raises OnPropertyChanged without comparing old and new values, so assigning the same
 * object again still notifies bound views.
 */
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.PassageGate
{
    /// <summary>
    /// 通道闸Model，包含闸机信息和设备信息
    /// </summary>
    public class PassageGateInfoModel : ViewModelBase
    {
        /// <summary>
        /// 闸机信息
        /// </summary>
        private base_mdz_info _mdzInfo;
        public base_mdz_info MdzInfo
        {
            get { return _mdzInfo; }
            set
            {
                _mdzInfo = value;
                OnPropertyChanged(nameof(MdzInfo));
            }
        }
        /// <summary>
        /// 设备信息
        /// </summary>
        private base_mdz_device_info _mdzDeviceInfo;
        public base_mdz_device_info MdzDeviceInfo
        {
            get { return _mdzDeviceInfo; }
            set
            {
                _mdzDeviceInfo = value;
                OnPropertyChanged(nameof(MdzDeviceInfo));
            }
        }

        /// <summary>
        /// 闸门状态
        /// </summary>
        private string _state;
        /// <summary>
        /// Plain text that is filled in by PassageGateManageWindow.Window_Loaded, either 异常 or 复位.
        /// Nothing here checks the value.
        /// </summary>
        public string State
        {
            get { return _state; }
            set
            {
                _state = value;
                OnPropertyChanged(nameof(State));
            }
        }
    }
}
