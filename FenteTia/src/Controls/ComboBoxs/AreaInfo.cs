using System.Collections.Generic;

namespace FenteTia.Controls.ComboBoxs
{
    /// <summary>省份及其下的城市</summary>
    public class Province
    {
        public string Name { get; set; }

        public List<City> Child { get; set; }
    }

    /// <summary>城市及其下的区县</summary>
    public class City
    {
        public string Name { get; set; }

        public List<County> Child { get; set; }
    }

    /// <summary>区县</summary>
    public class County
    {
        /// <summary>区划代码</summary>
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
