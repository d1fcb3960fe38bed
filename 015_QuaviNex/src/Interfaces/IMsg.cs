/*
 * Receivers implement UpdateMessage to take a new message text.
 */
namespace QuaviNex.Interfaces
{
    public interface IMsg
    {
        void UpdateMessage(string msg);
    }

}
