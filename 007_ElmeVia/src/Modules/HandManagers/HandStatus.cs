/*
 * Integer status codes 0 to 3, plus -1 named as covering all statuses.
 */
namespace ElmeVia.Modules.HandManagers
{
    public enum HandStatus
    {
        HandStatusAll = -1,
        HandStatusKongXian = 0,
        HandStatusShiYong = 1,
        HandStatusWeixiu = 2,
        HandStatusSuoDing = 3,
    }
}
