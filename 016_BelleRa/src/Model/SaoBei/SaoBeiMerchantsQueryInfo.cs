/*
 * Holds four string fields and has no constructor, so each field is null until it is assigned.
 */
namespace BelleRa.Model.SaoBei
{
    class SaoBeiMerchantsQueryInfo
    {
        public string m_merchant_no;
        public string m_inst_no;
        public string m_access_token;  
        public string m_trace_no;
    }
}
