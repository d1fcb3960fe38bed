/*
 * Holds a public and a private key as PEM text; both start null.
 */
namespace BelleRa.Model.JingDong
{
    class JingDongParameterInfo
    {
        public string m_publicKeyPem;
        public string m_privateKeyPem;
    }
}
