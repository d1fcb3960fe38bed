/*
 * Bundles the data passed to ticket printing: one ticket info model, its record rows, and a print
 * flag.
 */
using System.Collections.Generic;
using GarviTro;

namespace VallaNia.Modules.TicketInfoPrintManager.TicketInfoPrint
{
    public class TicketInfoPrintParam
    {
        public ticket_infor_surface ticketInfoModel { get; set; }
        public List<ticket_record_surface> TicketRecordSurfaceList { get; set; }

        /// <summary>
        /// 修正打印中数据为空的时候不打印
        /// </summary>
        public bool fillPrint { get; set; }
        public TicketInfoPrintParam()
        {
            // The flag starts false, so a caller must set it to true to turn it on.
            fillPrint = false;
        }
    }
}
