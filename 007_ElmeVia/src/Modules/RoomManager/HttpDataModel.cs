/*
 * Holds one settable string, sessionId, with no validation or other logic.
 */
namespace ElmeVia.Modules.RoomManager
{
    public class HttpDataModel
    {
        public string sessionId { get; set; }
    }

}
