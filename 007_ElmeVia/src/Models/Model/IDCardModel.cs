/*
 * Carries the fields read from an identity or pass card: the holder's personal details, issue and
 * validity data, and a photo. Every property is a private field plus a setter that stores the
 * value and then notifies the inherited OnPropertyChanged with the property's name, whether or not
 * the value changed. Dates and codes are kept as raw strings with no parsing or format check, so
 * an empty or malformed value is stored as given.
 */
using System.Drawing;
using VallaNia.Models.Model;

namespace ElmeVia.Models.Model
{
    /// <summary>
    /// 身份证及泰达通卡模型
    /// </summary>
    public class IDCardModel : ViewModelBase
    {
        private string _name;

        /// <summary>
        /// 使用人姓名
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        private string _cnname;

        /// <summary>
        /// 使用人中文名
        /// </summary>
        public string CnName
        {
            get { return _cnname; }
            set
            {
                _cnname = value;
                OnPropertyChanged("CnName");
            }
        }

        private string _sex;

        /// <summary>
        /// 使用人性别
        /// </summary>
        public string Sex
        {
            get { return _sex; }
            set
            {
                _sex = value;
                OnPropertyChanged("Sex");
            }
        }

        private string _peoplenation;

        /// <summary>
        /// 使用人民族
        /// </summary>
        public string PeopleNation
        {
            get { return _peoplenation; }
            set
            {
                _peoplenation = value;
                OnPropertyChanged("PeopleNation");
            }
        }

        /// <summary>
        /// Kept separately from PeopleNation; setting either leaves the other unchanged, so a
        /// reader filling both must supply matching values.
        /// </summary>
        private string _peoplenationcode;

        /// <summary>
        /// 使用人民族代码
        /// </summary>
        public string PeopleNationCode
        {
            get { return _peoplenationcode; }
            set
            {
                _peoplenationcode = value;
                OnPropertyChanged("PeopleNationCode");
            }
        }

        private string _birthday;

        /// <summary>
        /// 使用人生日
        /// </summary>
        public string Birthday
        {
            get { return _birthday; }
            set
            {
                _birthday = value;
                OnPropertyChanged("Birthday");
            }
        }

        /// <summary>
        /// The field name differs from the property name; notification uses Number, the name
        /// bindings see, so a rename must change this string, not the field.
        /// </summary>
        private string _peoplecode;

        /// <summary>
        /// 使用人身份证号码
        /// </summary>
        public string Number
        {
            get { return _peoplecode; }
            set
            {
                _peoplecode = value;
                OnPropertyChanged("Number");
            }
        }

        private string _signdate;

        /// <summary>
        /// 签发日期
        /// </summary>
        public string Signdate
        {
            get { return _signdate; }
            set
            {
                _signdate = value;
                OnPropertyChanged("Signdate");
            }
        }

        /// <summary>
        /// Stands beside ValidtermOfStart and ValidtermOfEnd with no link between them, so setting
        /// the two ends does not update this value, nor the reverse.
        /// </summary>
        private string _validtermofdate;

        /// <summary>
        /// 有限期限
        /// </summary>
        public string ValidtermOfDate
        {
            get { return _validtermofdate; }
            set
            {
                _validtermofdate = value;
                OnPropertyChanged("ValidtermOfDate");
            }
        }

        private string _samid;

        /// <summary>
        /// 签发机关
        /// </summary>
        public string Samid
        {
            get { return _samid; }
            set
            {
                _samid = value;
                OnPropertyChanged("Samid");
            }
        }

        private string _validtermofstart;

        /// <summary>
        /// 有效期起始日期
        /// </summary>
        public string ValidtermOfStart
        {
            get { return _validtermofstart; }
            set
            {
                _validtermofstart = value;
                OnPropertyChanged("ValidtermOfStart");
            }
        }

        private string _validtermofend;

        /// <summary>
        /// 有效期结束日期
        /// </summary>
        public string ValidtermOfEnd
        {
            get { return _validtermofend; }
            set
            {
                _validtermofend = value;
                OnPropertyChanged("ValidtermOfEnd");
            }
        }

        private string _address;

        /// <summary>
        /// 使用人地址
        /// </summary>
        public string Address
        {
            get { return _address; }
            set
            {
                _address = value;
                OnPropertyChanged("Address");
            }
        }

        /// <summary>
        /// A single bool chooses between the two card kinds, so false covers every card that is not
        /// an identity card, and the default after construction is false.
        /// </summary>
        private bool _isidcard;

        /// <summary>
        /// 是否身份证 否则是通行证
        /// </summary>
        public bool IsIdCard
        {
            get { return _isidcard; }
            set
            {
                _isidcard = value;
                OnPropertyChanged("IsIdCard");
            }
        }

        /// <summary>
        /// The class never disposes this Image, and assigning a new one only replaces the
        /// reference, so the code that creates an image stays responsible for its lifetime. It is
        /// not built from PhotoSnapshotByte, so both must be set to stay in step.
        /// </summary>
        private Image _photosnapshot;

        /// <summary>
        /// 照片缩略图
        /// </summary>
        public Image PhotoSnapshot
        {
            get { return _photosnapshot; }
            set { _photosnapshot = value; OnPropertyChanged("PhotoSnapshot"); }
        }

        /// <summary>
        /// The array is stored by reference, not copied, so later changes to the caller's array
        /// show through here without any notification.
        /// </summary>
        private byte[] _photosnapshotbyte;

        /// <summary>
        /// 照片缩略图字节数组
        /// </summary>
        public byte[] PhotoSnapshotByte
        {
            get { return _photosnapshotbyte; }
            set
            {
                _photosnapshotbyte = value;
                OnPropertyChanged("PhotoSnapshotByte");
            }
        }
    }
}
