/*
 * Holds one eagerly created PriceSchemeManager, exposed through the read-only Instance property.
 */
namespace GarviTro.BLL.BaseDataManagement
{
  public partial class PriceSchemeManager
    {

        private static PriceSchemeManager instance = new PriceSchemeManager();
       
        public static PriceSchemeManager Instance
        {
            get { return instance; }
        }
    }
}
