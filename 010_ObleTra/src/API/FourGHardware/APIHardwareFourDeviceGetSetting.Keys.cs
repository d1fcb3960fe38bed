// Field names, reply codes and paths APIHardwareFourDeviceGetSetting sends and reads. The cloud's own names are not in
// this program's sources: keys and codes hold their own names, a path is "/api/" and the
// lower-cased path name.
namespace ObleTra.API.FourGHardware
{
    public partial class APIHardwareFourDeviceGetSetting
    {
        private const string Dictionary_Key_DeviceID = "Dictionary_Key_DeviceID";
        private const string Dictionary_Key_ReturnCode = "Dictionary_Key_ReturnCode";
        private const string Dictionary_Key_ReturnMessage = "Dictionary_Key_ReturnMessage";
        private const string Dictionary_Key_SettingList = "Dictionary_Key_SettingList";
        private const string Dictionary_Key_VendorID = "Dictionary_Key_VendorID";
    }
}
