/*
 * Finds a named print queue on the local print server and works out a left page margin for receipt
 * printing. GetPrintThickNess first uses a margin stored in the device settings. Only when that
 * value is missing, unparsable or not positive does it call GetPrintQueue and derive a margin from
 * the printer's default paper width.
 */
using System;
using System.Linq;
using System.Printing;
using ElmeVia.Modules.ParameterSetting;
using System.Windows;

namespace VeltaVia.Modules.PrintHelper
{
    public class PrintHelper
    {
        /// <summary>
        /// Returns null when the local print server cannot be created, when a queue list comes back
        /// null, or when no queue matches the given name.
        /// </summary>
        public static PrintQueue GetPrintQueue(String printerName)
        {
            PrintQueue priQue = null;

            // Get the PrintQueue of the given PrintName
            LocalPrintServer localPrintServer = null;

            // A failure while constructing the print server is swallowed, so callers get null
            // rather than an exception.
            try
            {
                localPrintServer = new LocalPrintServer();
            }
            catch
            {
                localPrintServer = null;
            }
            if (localPrintServer == null)
                return priQue;

            var printQueues = localPrintServer.GetPrintQueues();
            if (printQueues == null)
                return priQue;

            // Local queues are matched on Name. Only if none matches are connected network queues
            // searched, and those are matched on FullName instead.
            priQue = printQueues.FirstOrDefault(q => q.Name == printerName);

            if (priQue == null)
            {
                var connectedPrintQueues = localPrintServer.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Connections });
                if (connectedPrintQueues != null)
                {
                    priQue = connectedPrintQueues.FirstOrDefault(q => q.FullName == printerName);
                }
            }
            return priQue;
        }

        /// <summary>
        /// The returned thickness only ever sets the left side; top, right and bottom stay 0.
        /// printName is used only when no positive configured margin exists.
        /// </summary>
        public static Thickness GetPrintThickNess(String printName)
        {
            //Thickness
            Thickness thickNess = new Thickness(0, 0, 0, 0);
            String checkOutLeft = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.f_checkout_bills_margin_left);

            double checkOutLeftValue = 0;

            if (!string.IsNullOrEmpty(checkOutLeft))
            {
                // A value that does not parse leaves checkOutLeftValue at 0, which sends control
                // to the printer-derived branch below.
                double.TryParse(checkOutLeft, out checkOutLeftValue);
            }

            if (checkOutLeftValue > 0)
            {
                //如果设置存在，取设置值
                thickNess = new Thickness(checkOutLeftValue, 0, 0, 0);
            }
            else
            {
                double leftValue = 0;
                var printQueue = GetPrintQueue(printName);
                if (printQueue != null
                    && printQueue.DefaultPrintTicket != null
                    && printQueue.DefaultPrintTicket.PageMediaSize != null)
                {
                    // PageMediaSize widths are in WPF device-independent units of 1/96 inch.
                    // Example: a width of 302 is above 230, so the margin is 302 - 280 = 22; a
                    // width of 219 takes the other branch, giving 219 - 195 = 24.
                    double printWidth = printQueue.DefaultPrintTicket.PageMediaSize.Width.Value;
                    if (printWidth > 230)
                    {
                        //80小票机
                        leftValue = printWidth - 280;
                    }
                    else
                    {
                        //58小票机
                        leftValue = printWidth - 195;
                    }

                    //如果leftValue > 350，则leftValue取0
                    if (leftValue > 350)
                    {
                        leftValue = 0;
                    }

                    // Widths narrower than the subtracted amount give negative results, which are
                    // clamped to 0. A wide page such as 794 gives 514, and the check above resets
                    // it to 0.
                    if (leftValue < 0)
                    {
                        leftValue = 0;
                    }
                }
                else
                {
                    leftValue = 0;
                }
                thickNess = new Thickness(leftValue, 0, 0, 0);
            }
            return thickNess;
        }
    }
}
