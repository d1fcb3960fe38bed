/*
 * Holds three strings, page and page_size as strings, and a list of order records that the
 * constructor creates empty, so callers can iterate data without a null check.
 */
using System.Collections.Generic;

namespace BelleRa.Model.QianFang
{
    class QFPayQueryReturnInfo
    {
        public string resperr;
        public string respcd;
        public string respmsg;
        public string page;
        public string page_size;
        public List<QFOrderQueryDataInfo> data;

        public QFPayQueryReturnInfo()
        {
            resperr = "";
            respcd = "";
            respmsg = "";
            page = "";
            page_size = "";
            data = new List<QFOrderQueryDataInfo>();
        }
    }
}
