/*
 * Selects what a customer display shows. The implicit values run from Clear (0) to Change (4).
 */
namespace VeltaVia.Modules.OutsideDevice
{
    public enum CustomerDispiayType { Clear,Price,Total,Recive,Change};
}
