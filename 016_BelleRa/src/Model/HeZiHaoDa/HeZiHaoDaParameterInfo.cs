/*
 * Holds an app id and secret; unlike the reply classes, both start null.
 */
namespace BelleRa.Model.HeZiHaoDa
{
    class HeZiHaoDaParameterInfo
    {
        public string m_appID;
        public string m_appSecret;
    }
}
