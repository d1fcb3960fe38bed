using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Spatial;

namespace GarviTro
{
    /// <summary>
    /// Class inv_supplier_type.
    /// </summary>
    public class inv_supplier_type
    {
        /// <summary>
        /// As with the supplier record, Required on this int never fails; 0 is a valid value to the
        /// validator.
        /// </summary>
        private int _pk ;
        /// <summary>
        /// Gets or sets the pk.
        /// </summary>
        /// <value>pk.</value>
        /// 
        [Required(ErrorMessage = "您需要填写{0}！")]

        public int pk
        {
            get { return _pk; }
            set { _pk = value; }
        }

        /// <summary>
        /// Unlike the supplier record, v_no here is Required. Null or an empty string fails
        /// validation, since Required rejects empty strings by default.
        /// </summary>
        private string _v_no ;
        /// <summary>
        /// Gets or sets the v_no.
        /// </summary>
        /// <value>v_no.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        [Required(ErrorMessage = "您需要填写{0}！")]

        public string v_no
        {
            get { return _v_no; }
            set { _v_no = value; }
        }

        /// <summary>
        /// v_name must be present and at most 255 characters; the order of the two attributes does
        /// not change which checks run.
        /// </summary>
        private string _v_name ;
        /// <summary>
        /// Gets or sets the v_name.
        /// </summary>
        /// <value>v_name.</value>
        /// 
        [Required(ErrorMessage = "您需要填写{0}！")]

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_name
        {
            get { return _v_name; }
            set { _v_name = value; }
        }

        private string _v_remark ;
        /// <summary>
        /// Gets or sets the v_remark.
        /// </summary>
        /// <value>v_remark.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_remark
        {
            get { return _v_remark; }
            set { _v_remark = value; }
        }

        
    }
}
