/*
 * WPF Page type for the 58-width layout; the constructor does nothing.
 */
using System.Windows.Controls;
using VallaNia.Models.Model;

namespace VallaNia.Modules.BeOnTheSceneHandPrintManager.BeOnTheSceneHandPrintView
{

    public class BeOnTheSceneHand_58 : Page
    {
        public BeOnTheSceneHand_58()
        {
        }
    }
}
