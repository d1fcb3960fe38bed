/*
 * Holds the errorCode and errorMsg pair used by the other reply classes here, both starting empty.
 */
namespace BelleRa.Model.JingDong
{
    class JDReturnInfoError
    {
        public string errorCode = "";
        public string errorMsg = "";
    }
}
