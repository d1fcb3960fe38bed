/*
 * WPF Page type for the 80-width layout; the constructor does nothing.
 */
using System.Windows.Controls;
using VallaNia.Models.Model;

namespace VallaNia.Modules.BeOnTheSceneHandPrintManager.BeOnTheSceneHandPrintView
{

    public class BeOnTheSceneHand_80 : Page
    {
        public BeOnTheSceneHand_80()
        {
        }
    }
}
