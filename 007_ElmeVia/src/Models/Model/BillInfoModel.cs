/*
 * Holds one bill's summary fields as properties. Each setter stores the value and then calls
 * OnPropertyChanged with the property's name. None of them validate, convert or compare with the
 * old value, so assigning the same value still makes the call.
 */
using GarviTro;
using VallaNia.Models.Model;

namespace ElmeVia.Models.Model
{
    public class BillInfoModel : ViewModelBase
    {
        private string m_Id;
        private string m_Name;
        private string m_StartTime;
        private string m_DDNo;
        private decimal m_TotalMoney;
        private string m_MarketName;

        public string Id{
            get { return m_Id; }
            set
            {
                m_Id = value;
                // The literal must match the property name, so renaming Id without changing it
                // breaks that pairing; the same holds for every setter below.
                OnPropertyChanged("Id");
            }
        }


        public string Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;
                OnPropertyChanged("Name");
            }
        }
        
        /// <summary>
        /// Kept as text, so no date parsing or format check happens here; whatever string is
        /// assigned is stored as is.
        /// </summary>
        public string StartTime
        {
            get { return m_StartTime; }
            set
            {
                m_StartTime = value;
                OnPropertyChanged("StartTime");
            }
        }

        public string DDNo
        {
            get { return m_DDNo; }
            set
            {
                m_DDNo = value;
                OnPropertyChanged("DDNo");
            }
        }

        /// <summary>
        /// The only numeric field of the bill; the others, including Id and DDNo, are plain
        /// strings.
        /// </summary>
        public decimal TotalMoney
        {
            get { return m_TotalMoney; }
            set
            {
                m_TotalMoney = value;
                OnPropertyChanged("TotalMoney");
            }
        }

        public string MarketName
        {
            get { return m_MarketName; }
            set
            {
                m_MarketName = value;
                OnPropertyChanged("MarketName");
            }
        }
    }
}
