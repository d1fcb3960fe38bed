/*
 * Keeps two static print settings that every instance of this partial class shares.
 */
using Newtonsoft.Json;
using NPOI.HSSF.Record;
using System.Windows;
using System.Windows.Controls;
using ElmeVia;
using ElmeVia.Models;
using ElmeVia.Models.Model;
using GarviTro;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckOutNewPrintManage
    {
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        static string rentItemNamePrint = "";

        /// <summary>
        /// Holds Report_58 until other code assigns a different print type.
        /// </summary>
        static EPrintType printType = EPrintType.Report_58;
    }
}
