/*
 * Holds three string fields and has no constructor, so each field is null until it is assigned.
 */
using System.Web;

namespace BelleRa.Model.QianFang
{
    class QianFangParameterInfo
    {
        public string m_code;
        public string m_key;
        public string m_mchid;
    }
}
