/*
 * Declares a WPF Page subclass whose only member is an empty constructor, so it holds no state of
 * its own.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using VallaNia.Modules.BellSendClockPrintManager.BellSendClockPrint;

namespace VallaNia.Modules.BellSendClockPrintManager.BellSendClockPrintView
{
    public class ClockNetBell_58 : Page
    {
        public ClockNetBell_58()
        {
        }
    }
}
