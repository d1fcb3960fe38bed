// Field names, reply codes and paths APIDeleteHardwareFourRoom sends and reads. The cloud's own names are not in
// this program's sources: keys and codes hold their own names, a path is "/api/" and the
// lower-cased path name.
namespace ObleTra.API.FourGHardware
{
    public partial class APIDeleteHardwareFourRoom
    {
        private const string Dictionary_Key_ReturnCode = "Dictionary_Key_ReturnCode";
        private const string Dictionary_Key_ReturnMessage = "Dictionary_Key_ReturnMessage";
    }
}
