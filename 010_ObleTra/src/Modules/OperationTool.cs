// Names MemberDataManager.SmsAndMemberParams.cs uses for the fields and values of its cloud requests and replies;
// SUCCESS_EXECUTE goes where the log takes a bill number: the entry belongs to no bill.
namespace ObleTra.Modules
{
    public static class OperationTool
    {
        public static class OperationResultEnum
        {
            public const int SUCCESS_EXECUTE = 0;
        }
    }
}
