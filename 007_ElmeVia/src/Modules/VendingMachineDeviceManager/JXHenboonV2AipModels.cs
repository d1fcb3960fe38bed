/*
 * Parameter and result classes with public fields only; both result types wrap the shared Data
 * class, whose single balance field is a string.
 */
namespace ElmeVia.Modules.VendingMachineDeviceManager
{
    public class DeductionParam
    {
        public string request_no;
        public string card_no;
        public string machine_id;
        /// <summary>
        /// Held as a string, while shelf_index is an int.
        /// </summary>
        public string price;
        public int shelf_index;
        public string goods_name;
    }

    public class DeductionResult
    {
        public int code;
        public string message;
        public Data data;
    }

    public class Data
    {
        public string balance;
    }

    public class ReverseParam
    {
        public string deduction_request_no;
        public string request_no;
        public string card_no;
        public string machine_id;
        public string price;
    }

    public class ReverseResult
    {
        public int code;
        public string message;
        public Data data;
    }
}
