using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace FenteTia.Controls.ComboBoxs
{
    /// <summary>
    /// 省、市、区县三级选择：选省后列出其城市，选市后列出其区县。
    /// </summary>
    public class AreaSelectControl : UserControl
    {
        private readonly ComboBox comboBoxProvince;

        private readonly ComboBox comboBoxCity;

        private readonly ComboBox comboBoxCounty;

        private List<Province> provinces;

        public AreaSelectControl()
        {
            comboBoxProvince = new ComboBox { DisplayMemberPath = "Name", MinWidth = 100 };
            comboBoxCity = new ComboBox { DisplayMemberPath = "Name", MinWidth = 100 };
            comboBoxCounty = new ComboBox { DisplayMemberPath = "Name", MinWidth = 100 };
            comboBoxProvince.SelectionChanged += delegate
            {
                Province province = comboBoxProvince.SelectedItem as Province;
                comboBoxCity.ItemsSource = province == null ? null : province.Child;
            };
            comboBoxCity.SelectionChanged += delegate
            {
                City city = comboBoxCity.SelectedItem as City;
                comboBoxCounty.ItemsSource = city == null ? null : city.Child;
            };
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(comboBoxProvince);
            panel.Children.Add(comboBoxCity);
            panel.Children.Add(comboBoxCounty);
            Content = panel;
        }

        /// <summary>可选的省份（含城市、区县）</summary>
        public List<Province> Provinces
        {
            get { return provinces; }
            set
            {
                provinces = value;
                comboBoxProvince.ItemsSource = value;
            }
        }

        /// <summary>选中的省份名称</summary>
        public string Province
        {
            get { return SelectedName(comboBoxProvince); }
            set { comboBoxProvince.SelectedItem = provinces == null ? null : provinces.FirstOrDefault(p => p.Name == value); }
        }

        /// <summary>选中的城市名称</summary>
        public string City
        {
            get { return SelectedName(comboBoxCity); }
            set
            {
                List<City> cities = comboBoxCity.ItemsSource as List<City>;
                comboBoxCity.SelectedItem = cities == null ? null : cities.FirstOrDefault(c => c.Name == value);
            }
        }

        /// <summary>选中的区县名称</summary>
        public string County
        {
            get { return SelectedName(comboBoxCounty); }
            set
            {
                List<County> counties = comboBoxCounty.ItemsSource as List<County>;
                comboBoxCounty.SelectedItem = counties == null ? null : counties.FirstOrDefault(c => c.Name == value);
            }
        }

        private static string SelectedName(ComboBox comboBox)
        {
            object item = comboBox.SelectedItem;
            if (item is Province)
            {
                return ((Province)item).Name;
            }
            if (item is City)
            {
                return ((City)item).Name;
            }
            if (item is County)
            {
                return ((County)item).Name;
            }
            return string.Empty;
        }
    }
}
