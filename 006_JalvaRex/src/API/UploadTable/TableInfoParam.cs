/*
 * Groups lists of table types, areas and profiles; all three lists stay null until they are
 * assigned.
 */
using System.Collections.Generic;

namespace JalvaRex.API.UploadTable
{
    public class TableInfoParam
    {
        public List<TableTypeParam> type;
        public List<TableAreaParam> area;
        public List<TableProfileParam> profile;

        public TableInfoParam()
        {
        }
    }
}
