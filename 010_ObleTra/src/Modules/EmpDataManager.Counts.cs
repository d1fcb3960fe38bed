/*
 * Counts the entries of a collection, each turned to text, that meet one rule: a code from 1 to 4,
 * the exact text "はい", or text containing "☑".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using NPOI.OpenXmlFormats.Dml;
using NPOI.SS.Formula.Functions;
using GarviTro.Common;

namespace ObleTra.Modules
{
    //人員データの調査人数に関するデータの更新・読込・転記を取り扱う
    public partial class EmpDataManager
    {
        public int CountBetween(IEnumerable<object> collection)
        {
            // Both bounds are inclusive, so "1" and "4" count, while "0" and "5" do not.
            return collection.Select( o => o.ToString().ConvertStringToInt() ).Where(currentCode => currentCode >= 1 && currentCode <= 4).Count();
        }
        public int CountYes(IEnumerable<object> collection)
        {
            return collection.Select(o => o.ToString())
                .Where(cText => cText == "はい").Count();
        }

        public int CountCheckedRestingDay(IEnumerable<object> collection)
        {
            // The mark may appear anywhere in the text.
            return collection.Select(o => o.ToString())
                .Where(cText => cText.Contains("☑")).Count();
        }

    }
}
