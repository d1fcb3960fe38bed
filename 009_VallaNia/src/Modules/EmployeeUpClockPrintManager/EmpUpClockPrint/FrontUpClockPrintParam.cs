/*
 * Holds the inputs for a front-desk print request as settable properties: an order number, a
 * prestore item list and two flags that start false.
 */
#define DEBUG
#define TRACE
#pragma warning disable 1591
#pragma warning disable 1587
#pragma warning disable 1574

#region using
using System.Collections.Generic;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using GarviTro;

#endregion

namespace VallaNia.Modules.EmployeeUpClockPrintManager.EmpUpClockPrint
{
    public class FrontUpClockPrintParam
    {
        /// <summary>
        /// 点菜单号
        /// </summary>
        public string ddNo { get; set; }
        /// <summary>
        /// 预结
        /// </summary>
        public List<bill_prestore_item> prestoreList { get; set; }
        /// <summary>
        /// 是否重打
        /// </summary>
        public bool isReprint { get; set; }
        /// <summary>
        /// true 点菜打印    false 重打
        /// </summary>
        public bool isOrderPrint { get; set; }

        /// <summary>
        /// Only the flags are set here; ddNo and prestoreList stay null until a caller assigns
        /// them.
        /// </summary>
        public FrontUpClockPrintParam()
        {
            // With both flags false, a new instance means neither reprint nor order print.
            isReprint = false;
            isOrderPrint = false;
        }
    }

}
