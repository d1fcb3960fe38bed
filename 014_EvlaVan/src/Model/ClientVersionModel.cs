/*
 * Carries a set of version fields as plain string properties with no logic or validation; each
 * stays null until assigned.
 */
namespace EvlaVan.Model
{
    public class ClientVersionModel
    {
        public string ver { get; set; }
        public string dogid { get; set; }
        public string verid { get; set; }
        public string sitesnum { get; set; }
        public string time { get; set; }
        public string log { get; set; }
        public string updateZipFiles { get; set; }
        public string ignoreversion { get; set; }
    }
}
