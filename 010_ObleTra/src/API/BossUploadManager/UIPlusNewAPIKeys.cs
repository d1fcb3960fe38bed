// Names APIUpdateTableStatusManager.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.BossUploadManager
{
    public static class UIPlusNewAPIKeys
    {
        public const string AttrName = "AttrName";
        public const string BillsNo = "BillsNo";
        public const string Bukuan = "Bukuan";
        public const string Continue = "Continue";
        public const string DdNo = "DdNo";
        public const string GlNo = "GlNo";
        public const string HandOrderPks = "HandOrderPks";
        public const string HasPrint = "HasPrint";
        public const string Money = "Money";
        public const string Name = "Name";
        public const string OpStatus = "OpStatus";
        public const string OpType = "OpType";
        public const string OrderPks = "OrderPks";
        public const string Pk = "Pk";
        public const string Remark = "Remark";
        public const string RoomStatus = "RoomStatus";
        public const string ZtJf = "ZtJf";
    }
}
