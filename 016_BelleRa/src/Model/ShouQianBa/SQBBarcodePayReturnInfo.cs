/*
 * Holds three strings set to "" and a data object that the constructor creates, so data is not
 * null right after construction.
 */
namespace BelleRa.Model.ShouQianBa
{
    class SQBBarcodePayReturnInfo
    {
        public string result_code;
        public string error_code;
        public string error_message;
        public SQBBarcodePayReturnData data;

        public SQBBarcodePayReturnInfo()
        {
            result_code = "";
            error_code = "";
            error_message = "";
            data = new SQBBarcodePayReturnData();
        }
    }
}
