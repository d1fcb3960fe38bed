/*
 * A form supplies its system buttons; the close and help handlers receive the clicked button.
 */
namespace QuaviNex.Interfaces
{
    public interface ISystemButtons
    {
        IButtonInfo[] GetSystemButtons();
        void DoClose(IButtonInfo button);
        void DoHelp(IButtonInfo button);
    }
}
