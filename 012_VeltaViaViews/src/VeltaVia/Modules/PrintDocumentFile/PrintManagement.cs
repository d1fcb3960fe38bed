/*
 * Sends a file to a printer by starting the handler registered for its print shell verb in a
 * hidden window, then blocks the caller until that process exits.
 */
using System;
using System.Windows;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Controls;
using System.Diagnostics;

namespace VeltaVia.Modules.PrintDocumentFile
{
    public class PrintManagement
    {
        public static void PDFFilePrint(string filePath, string printName)
        {
            PrintDocument printDoc = new PrintDocument();
            Process p = new Process();
            p.StartInfo = new ProcessStartInfo()
            {
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                UseShellExecute = true,
                FileName = filePath,
                Verb = "print",
                Arguments = "/p \"" + (filePath ?? "").Replace("\"", "") + "\" \"" + (printName ?? "").Replace("\"", "") + "\""
            };
            p.Start();
            p.WaitForExit();
        }
    }
}
