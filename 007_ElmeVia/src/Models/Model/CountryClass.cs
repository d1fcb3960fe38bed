/*
 * Holds a country code and name; each setter stores its value, then passes the property name to
 * the inherited OnPropertyChanged.
 */
using System.Runtime.CompilerServices;

namespace ElmeVia.Models.Model
{
    public class CountryClass : VallaNia.Models.Model.ViewModelBase
    {
        private string _Code;
        public string Code { get { return _Code; } set { _Code = value; OnPropertyChanged("Code"); } }
        private string _CountryName;
        public string CountryName { get { return _CountryName; } set { _CountryName = value; OnPropertyChanged("CountryName"); } }
    }
}
