// Names MemberDataManager.cs uses for the fields and values of its cloud requests and replies;
// DELETE goes where the log takes a bill number: a deletion belongs to no bill.
namespace ObleTra.Modules
{
    public static class OperateType
    {
        public const int DELETE = 0;
    }
}
