/*
 * Declares a WPF Page subclass whose only member is an empty constructor, adding no data or
 * behaviour to Page.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using VallaNia.Modules.BellSendClockPrintManager.BellSendClockPrint;

namespace VallaNia.Modules.BellSendClockPrintManager.BellSendClockPrintView
{
    public class NextBellPrint_58 : Page
    {
        public NextBellPrint_58()
        {
        }
    }
}
