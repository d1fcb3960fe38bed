/*
 * Names the two receipt print formats, Report_58 and Report_80, by the numbers 58 and 80 used in
 * their comments.
 */
using System.Windows;
using System.Windows.Controls;
using QuaviNex.Log;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Common;

namespace ElmeVia.Modules.CheckOutPrint.CheckOutPrintManager
{
    public enum EPrintType
    {
        /// <summary>
        /// 58小票
        /// </summary>
        Report_58,
        /// <summary>
        /// 80小票
        /// </summary>
        Report_80
    }
}
