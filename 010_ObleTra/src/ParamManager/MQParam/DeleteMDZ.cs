/*
 * Holds one string id, set to empty rather than null.
 */
using System;

namespace ObleTra.ParamManager.MQParam
{
    public class DeleteMDZ
    {
        public String id;

        public DeleteMDZ()
        {
            id = "";
        }
    }
}
