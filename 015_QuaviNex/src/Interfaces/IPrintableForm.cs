/*
 * A form lists its print buttons; DoPrint receives whichever one was chosen.
 */
namespace QuaviNex.Interfaces
{
    public interface IPrintableForm
    {
        IButtonInfo[] GetPrintableButtons();
        void DoPrint(IButtonInfo button);
    }

}
