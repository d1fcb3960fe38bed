/*
 * Two settlement kinds, UnitSettle at 0 and MemberSettle at 1.
 */
namespace GarviTro.BLL.BusinessManager
{
    public enum SettleEnum
    {
        UnitSettle,
        MemberSettle
    }
 }
