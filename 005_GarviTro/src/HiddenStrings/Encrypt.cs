// Decoder of the encrypted SQL text that ShiftManager.AddShift runs. The hidden text is not part
// of this program's sources: this body decodes nothing and gives an empty string for every input.
namespace GarviTro.BLL.EmployeeManagement
{
    internal static class Encrypt
    {
        internal static string MyDecrypt(string source)
        {
            return string.Empty;
        }
    }
}
