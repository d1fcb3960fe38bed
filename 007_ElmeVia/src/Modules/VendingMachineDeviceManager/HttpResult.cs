/*
 * Same shape as DeductionResult and ReverseResult, and reuses their Data class from this
 * namespace.
 */
namespace ElmeVia.Modules.VendingMachineDeviceManager
{
    public class HttpResult
    {
        public int code;
        public string message;
        public Data data;
    }
}
