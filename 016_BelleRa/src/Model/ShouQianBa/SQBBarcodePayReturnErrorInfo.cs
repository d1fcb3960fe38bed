namespace BelleRa.Model.ShouQianBa
{
    class SQBBarcodePayReturnErrorInfo
    {
        public string result_code;
        public string error_code;
        public string error_message;
        public SQBBarcodePayReturnErrorInfo()
        {
            result_code = "";
            error_code = "";
            error_message = "";
        }
    }
}
