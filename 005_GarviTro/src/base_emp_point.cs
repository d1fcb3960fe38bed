using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// 员工积分; the system data reset clears it with the other employee consumption data.
    /// </summary>
    public class base_emp_point
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
    }
}
