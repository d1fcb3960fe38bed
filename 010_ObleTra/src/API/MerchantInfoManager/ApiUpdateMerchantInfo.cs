/*
 * Declares one static entry point that receives a web_sjscjl model.
 */
using GarviTro;
using QuaviNex;
using System.Runtime.CompilerServices;
namespace ObleTra.API.MerchantInfoManager
{
    public class APIUpdateMerchantInfo
    {
        /// <summary>
        /// NoInlining stops the JIT from inlining this call, so it keeps its own stack frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateMerchantInfo(web_sjscjl jlModel) 
        {
            
        }
    }
}
