/*
 * Builds the list of printers installed on this machine with the system default first, reading the
 * default through one shared PrintDocument whose settings start on that printer.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;

namespace ElmeVia.Modules.DeviceManager
{
    public class LocalSystemPrinter
    {
        /// <summary>
        /// Created once per process and only read here.
        /// </summary>
        static PrintDocument DefaultPrintDocment = new PrintDocument();

        /// <summary>
        /// 获取系统默认打印机
        /// </summary>
        public static String DefaultPrinter()
        {
            return DefaultPrintDocment.PrinterSettings.PrinterName;
        }
        /// <summary>
        /// 获取本地打印机列表(默认打印机排在首位)
        /// </summary>
        public static List<String> GetLocalPrinters()
        {
            List<string> printerList = new List<string>();
            printerList.Add(DefaultPrinter());
            foreach (string printerName in PrinterSettings.InstalledPrinters)
            {
                // Skips the default printer that was already added, so it appears once; for
                // example, installed {A, B} with default B gives [B, A].
                if (!printerList.Contains(printerName))
                {
                    printerList.Add(printerName);
                }
            }
            return printerList;
        }

    }
}
