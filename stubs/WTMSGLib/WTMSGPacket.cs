// Stands in for the packet library of the clock devices, which is not served. The clock-telegraph
// replies only use its field separator, written between the fields of the text sent back to a device.
namespace WTMSGLib
{
    /// <summary>
    /// Clock-device packet text.
    /// </summary>
    public class WTMSGPacket
    {
        /// <summary>
        /// Written between the fields of a reply.
        /// </summary>
        public const string Separator = ",";
    }
}
