/*
 * Stores a number and a name for an occupancy type. Each setter saves the value to its backing
 * field and then calls OnPropertyChanged with the matching property name.
 */
using VallaNia.Models.Model;

namespace ElmeVia.Models.Model
{
    public class OccupancyTypeClass : ViewModelBase
    {
        private int _No;
        private string _Name;
        public int No
        {
            get { return _No; }
            set
            {
                _No = value;
                OnPropertyChanged("No");
            }
        }

        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                OnPropertyChanged("Name");
            }
        }
    }
}
