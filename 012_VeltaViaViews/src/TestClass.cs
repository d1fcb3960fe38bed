/*
 * Plain data holder with no logic or change notification: four strings, a flag, an int and a
 * DateTime, all auto-properties.
 */
using System;

namespace VeltaVia.Views
{
    public class TestClass
    {
        public string Filed1 { get; set; }
        public string Filed2 { get; set; }
        public string Filed3 { get; set; }
        public string Filed4 { get; set; }
        public bool IsSeclectChecked { get; set; }
        public int FiledSex { get; set; }
        public DateTime FiledDate { get; set; }
    }
}
