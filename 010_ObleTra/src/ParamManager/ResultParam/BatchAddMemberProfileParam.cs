/*
 * Status and message strings plus a list of VersionParam entries.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
namespace ObleTra.ParamManager.ResultParam
{
    public class BatchAddMemberProfileParam
    {
        public string status = "";

        public string message = "";

        /// <summary>
        /// Has no initializer, so it is null until assigned.
        /// </summary>
        public List<VersionParam> baseDataGeneralList;
    }
}
