/*
 * Plain data holder for a reservation: status, name and info as three settable strings, with no
 * validation.
 */
using NPOI.HSSF.Record.Crypto;

namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
    public class Reservation
    {
        public string Status { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
    }
}
