/*
 * Represents one setting as a SetItem name paired with a SetValue, both held in plain properties.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class bzq_set
    {
        private String _SetItem;
        /// <summary>
        /// Under Required, SetItem must be non-empty and not whitespace-only, and it may hold at
        /// most 100 characters. SetValue may be null and may hold up to 500 characters.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")] 
        [StringLength(100, ErrorMessage = "{0}长度不能超过100")] 
        public String SetItem
        {
            get { return _SetItem; }
            set
            {
                _SetItem = value;
            }
        }

        private String _SetValue;
        [StringLength(500, ErrorMessage = "{0}长度不能超过500")] 
        public String SetValue
        {
            get { return _SetValue; }
            set
            {
                _SetValue = value;
            }
        }
    }
}
