/*
 * Three inventory scopes, All, Date and Depot, fixed at 0 to 2.
 */
namespace GarviTro.BLL.SystemManagement
{
    public enum EInvType
    {
        All=0,
        Date=1,
        Depot=2
    }
}
